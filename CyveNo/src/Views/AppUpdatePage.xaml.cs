/*
 * Update prompt page whose minimize and close buttons act on whichever window hosts it; the update
 * button forwards to the view model in its DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// AppUpdatePage.xaml 的交互逻辑
    /// </summary>
    public partial class AppUpdatePage : UserControl
    {
        public AppUpdatePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(sender as Button).WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 立即更新：由页面的升级信息(vm_UpdateDeviceInfo)启动升级程序
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModels.vm_UpdateDeviceInfo)?.btnOK_Click(sender, e);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // The cancel button's caption decides the outcome. With "暂不更新" only the host window
            // closes; any other caption shuts the application down and ends the process with exit
            // code 0.
            if (btnCanel.Content.ToString() == "暂不更新")
            {
                Window.GetWindow(sender as Button).Close();
            }
            else
            {
                Application.Current.Shutdown();
                System.Environment.Exit(0);
            }
        }
    }
}
