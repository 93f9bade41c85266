/*
 * Window of receive switches for each alarm subtype, driven by a NotifyMsgTypeVM that is given the
 * window; the code-behind only lets the title drag it.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// NotifyMsgTypeWindow.xaml 的交互逻辑: 每个告警小类一个接收开关
    /// </summary>
    public partial class NotifyMsgTypeWindow : Window
    {
        public NotifyMsgTypeWindow()
        {
            InitializeComponent();
            this.DataContext = new NotifyMsgTypeVM(this);
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
