using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CyveNo.Styles.Controls;
using CyveNo.Views.FaceCaptureViews.VM;

namespace CyveNo.Views.FaceCaptureViews
{
    /// <summary>
    /// FaceCaptureCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FaceCaptureCtrl : UserControl
    {
       
        /// <summary>
        /// 显示虚拟机
        /// </summary>
        public FaceCaptureVM VM
        {
            get { return DataContext as FaceCaptureVM; }
            set { DataContext = value; }
        }


        /// <summary>
        /// 构造
        /// </summary>
        public FaceCaptureCtrl()
        {
            InitializeComponent();
            VM = new FaceCaptureVM();
        }

        #region 事件
        private void PressedButtonEx_Click(object sender, RoutedEventArgs e)
        {
            Grid grid = (sender as ToggleButton).Parent as Grid;
            // The expanded width is 150; the collapsed width 42 expands, and any other width
            // collapses to 42.
            if (42 == grid.Width)
            {
                grid.Width = 150;
            }
            else
            {
                grid.Width = 42;
            }
        }
        #endregion
    }
}
