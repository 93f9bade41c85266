/*
 * Dialog for the filter conditions of the message list, dragged by its grid and closed by its
 * button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MessageFilteringWindow.xaml 的交互逻辑: 消息列表的筛选条件
    /// </summary>
    public partial class MessageFilteringWindow : Window
    {
        public MessageFilteringWindow(DateTime beginDate, DateTime endDate, string deviceCode, string msgType)
        {
            InitializeComponent();
            // The view model gets the window itself and the current filter values, so it starts
            // from the filter already in use.
            this.DataContext = new MessageFilteringWindowVM(this, beginDate, endDate, deviceCode, msgType);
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
