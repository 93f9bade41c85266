/*
 * Dialog for filtering messages by time span and device code. MsgSeletorVM, given the window
 * itself, holds the logic; the code-behind only drags the window by its grid and closes it.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgSeletorWindow.xaml 的交互逻辑: 按时间段与设备码筛选消息
    /// </summary>
    public partial class MsgSeletorWindow : Window
    {
        public MsgSeletorWindow()
        {
            InitializeComponent();
            this.DataContext = new MsgSeletorVM(this);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
