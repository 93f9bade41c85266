/*
 * Shows the app's current version prefixed with "v". The close and OK buttons both just close the
 * window that hosts the page, and the minimize button minimizes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// CheckUpdateSuccessPage.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateSuccessPage : UserControl
    {
        public CheckUpdateSuccessPage()
        {
            InitializeComponent();
            // If reading the version throws, for example when the setting is absent and ToString
            // is called on null, the exception is swallowed and the label keeps its XAML content.
            try
            {
                lblCurrentVersion.Content = "v" + System.Configuration.ConfigurationManager.AppSettings["windowAppVersion"].ToString();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 最小化
        /// </summary>
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(sender as Button).WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(sender as Button).Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(sender as Button).Close();
        }
    }
}
