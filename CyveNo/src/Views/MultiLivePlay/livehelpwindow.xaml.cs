/*
 * Help dialog: besides loading its XAML, its only behaviour is closing itself when the close
 * button handler runs.
 */
using System.Windows;



namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// 帮助窗体
    /// </summary>
    public partial class LiveHelpWindow : Window
    {
        public LiveHelpWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 关闭帮助弹窗 
        /// </summary>
        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
