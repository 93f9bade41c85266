/*
 * Small draggable dialog that builds its NotifyFreqVM from the message-push id passed in, holds it
 * as DataContext, and closes from its close button.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// NotifyFreqWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NotifyFreqWindow : Window
    {
        public NotifyFreqVM VM
        {
            get
            {
                return this.DataContext as NotifyFreqVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public NotifyFreqWindow(string MsgPushId)
        {
            InitializeComponent();

            // The window passes itself and the id to the view model; VM stays null until this
            // assignment.
            this.VM = new NotifyFreqVM(this, MsgPushId);
        }

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
