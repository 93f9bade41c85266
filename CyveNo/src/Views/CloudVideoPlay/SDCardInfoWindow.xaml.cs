/*
 * Shows a window bound to an SDCarInfoVM built from the given device code; its only handler closes
 * the window.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay
{
    /// <summary>
    /// SDCardInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SDCardInfoWindow : Window
    {
        public SDCardInfoWindow(string devicode)
        { 
          SDCarInfoVM sDCarInfoVM=new SDCarInfoVM(devicode);
          // The DataContext is assigned before InitializeComponent, so bindings created while the
          // XAML loads already see the view model.
          this.DataContext = sDCarInfoVM;

            InitializeComponent();
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
