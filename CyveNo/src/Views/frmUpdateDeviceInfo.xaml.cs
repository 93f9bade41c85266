/*
 * Shows the app update dialog and lets it be dragged. Its close button reads the cancel-button
 * caption of the embedded update control. While that caption is the cancel text, only this dialog
 * closes; any other caption shuts down the whole application.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Models;
using CyveNo.Views.CloudVideoPlay.Strategy;

namespace CyveNo.Views
{
    /// <summary>
    /// frmUpdateDeviceInfo.xaml 的交互逻辑
    /// </summary>
    public partial class frmUpdateDeviceInfo : Window
    {
        public frmUpdateDeviceInfo()
        {
            InitializeComponent();
        }

        private void frmUpdateDeviceInfo_Load(object sender, RoutedEventArgs e)
        {

        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // This is an exact string match, so any other caption takes the shutdown branch. A
            // null Content would throw when ToString is called.
            if (uc_AppUpdateCtl.btnCanel.Content.ToString() == "取消")//页面没有升级
            {
                this.Close();
            }
            else//页面正在升级或升级失败
            {
                Application.Current.Shutdown();
                // After Shutdown has been requested, the main window is also closed explicitly.
                Application.Current.MainWindow.Close();//关闭主界面
            }
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
