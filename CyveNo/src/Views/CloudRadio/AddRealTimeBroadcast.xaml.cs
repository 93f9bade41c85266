/*
 * Code-behind for the add-real-time-broadcast view. It makes an AddRealTimeBroadcastVM, sets it as
 * the DataContext and runs its load handler at once. It runs the view model's closing handler when
 * the control is unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CyveNo.Views.CloudRadio.VM;


using DrareTra.Event;
using CyveNo.Event;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AddRealTimeBroadcast.xaml 的交互逻辑
    /// </summary>
    public partial class AddRealTimeBroadcast : UserControl
    {
        public AddRealTimeBroadcastVM VM
        {
            get
            {
                return this.DataContext as AddRealTimeBroadcastVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public AddRealTimeBroadcast()
        {
            this.InitializeComponent();
            this.VM = new AddRealTimeBroadcastVM(this);
            // The load handler runs in the constructor, before the control is loaded into the
            // visual tree, and gets a null argument.
            this.VM.WindowLoad_Excute(null);
            // Closing is handled by UserControl_Unloaded on the UI thread.
            System.GC.SuppressFinalize(this);
        }

        ~AddRealTimeBroadcast()
        {
            this.VM.WindowClosing_Excute(null);
        }

        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the main menu by raising the app-wide back-to-menu event with the "主菜单"
            // target.
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单", false);

        }

        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unload is where the view model's closing handler actually runs, on the UI thread.
            this.VM.WindowClosing_Excute(null);
        }
    }
}
