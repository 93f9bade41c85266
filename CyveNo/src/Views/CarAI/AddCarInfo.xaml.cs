/*
 * Code-behind for a dialog window that hands its data work to an AddCarInfoVM, built with a
 * reference to this window and set as the DataContext; the window itself only handles closing and
 * dragging.
 */
using IModelDataHandle;
using CALVOTEC.Views.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CyveNo.Models.DataModel.CarAI;
using CyveNo.Views.CarAI.VM;

namespace CyveNo.Views.CarAI
{
    /// <summary>
    /// AddCarInfo.xaml 的交互逻辑
    /// </summary>
    public partial class AddCarInfo : Window
    {
        private int selectCarNumber;

        public AddCarInfo(int type)
        {
            InitializeComponent();
            // Each constructor differs only in which AddCarInfoVM overload it builds: a type code
            // alone, an existing CarDBManageModel, or that model together with diku.
            AddCarInfoVM addCarInfoVM = new AddCarInfoVM(this, type);
            this.DataContext = addCarInfoVM;
        }

        public AddCarInfo(CarDBManageModel carDBManageModel)
        {
            InitializeComponent();
            AddCarInfoVM addCarInfoVM = new AddCarInfoVM(this, carDBManageModel);
            this.DataContext = addCarInfoVM;
        }

        public AddCarInfo(CarDBManageModel carDBManageModel,int diku)
        {
            InitializeComponent();
            AddCarInfoVM addCarInfoVM = new AddCarInfoVM(this, diku, carDBManageModel);
            this.DataContext = addCarInfoVM;
        }


        /// <summary>
        /// 关闭事件执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // A DialogResult of false tells the caller of ShowDialog that the window was
            // cancelled; WPF throws if the window was not opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check keeps presses of other
            // buttons from raising.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }

}
