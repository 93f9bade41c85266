/*
 * Code-behind for the car search view. The constructor creates a CarSearchVM for this control and
 * makes it the DataContext, which the VM property reads back. Clicking a result card opens a modal
 * detail window for that card's item. The search button raises NotifyCarSearchScroll through the
 * shared event manager. A set of handlers opens a key selection dialog and copies its chosen value
 * into the carNumber text box.
 */
using Lierda.WPFHelper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyveNo.Views.CarSearch.VM;

namespace CyveNo.Views.CarSearch
{
    /// <summary>
    /// CarSearchCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class CarSearchCtrl : UserControl
    {
        public CarSearchCtrl()
        {
            // InitializeComponent runs first so the named XAML elements exist before the view
            // model is given this control.
            InitializeComponent();

            VM = new VM.CarSearchVM(this);
        }

        #region 属性

        /// <summary>
        /// 视图模型
        /// </summary>
        public VM.CarSearchVM VM
        {
            get
            {
                // Returns null when the DataContext is unset or holds another type, because the as
                // cast does not throw.
                return this.DataContext as VM.CarSearchVM;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
        /// <summary>
        /// 卡片click效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each card's Border carries its bound item as DataContext, so the detail window
            // receives the clicked CarSearchDetailModel; the sender is expected to be a Border.
            CarCaptureDetailWindow carCaptureDetail = new CarCaptureDetailWindow((sender as Border).DataContext as VM.CarSearchDetailModel);
            // ShowDialog blocks this handler until the detail window closes.
            carCaptureDetail.ShowDialog();
        }
        /// <summary>
        /// Scroll以及model属性
        /// </summary>
        public class CarSearchScrollModel
        {
            /// <summary>
            /// 可见区域高度
            /// </summary>
            public double ViewportHeight;
            /// <summary>
            /// 滚动条当前的位置
            /// </summary>
            public double VerticalOffset;
            /// <summary>
            /// 滚动条位置的变化
            /// </summary>
            public double VerticalChange;
            /// <summary>
            /// 可见区域宽度
            /// </summary>
            public double ViewportWidth;
            /// <summary>
            /// itemSource高度
            /// </summary>
            public double itemHeight;
            /// <summary>
            /// itemSource宽度
            /// </summary>
            public double itemWidth;
            /// <summary>
            /// itemSource个数
            /// </summary>
            public int itemCount;
        }
        /// <summary>
        /// 滚动条位置变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstFileManager_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// 鼠标滚轮滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstFileManager_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            
        }

        /// <summary>
        /// 搜索按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // No payload is sent, so NotifyCarSearchScroll listeners receive a null argument.
            DrareTra.Event.EventMgr.TriggerEvent(Event.EventId.NotifyCarSearchScroll, null);
        }

        #region  key
        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the dialog and clears the selection, so the next opening starts with
            // nothing chosen; carNumber keeps its text.
            carKeyDialog.IsOpen = false;
            this.uc_CarAI.SelectedValue = null;
        }
        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The chosen value is copied into carNumber before the dialog closes, and the
            // selection itself is kept.
            this.carNumber.Text = this.uc_CarAI.SelectedValue;
            carKeyDialog.IsOpen = false;
        }
        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            carKeyDialog.IsOpen = true;
            // With StaysOpen false, the dialog closes by itself when the user clicks outside it,
            // and then neither OK nor Cancel runs.
            carKeyDialog.StaysOpen = false;
        }

        #endregion
    }
}
