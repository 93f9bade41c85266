/*
 * Code-behind for the real-time broadcast setup control. The constructor creates its view model
 * with the control itself as owner, makes that model the DataContext and runs the model's load
 * step at once. The back button raises the shared back-to-menu event.
 */
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AddRealTimeBroadcast.xaml 的交互逻辑
    /// </summary>
    public partial class AddRealTimeBroadcast : System.Windows.Controls.UserControl
    {
        public AddRealTimeBroadcastVM VM
        {
            get { return this.DataContext as AddRealTimeBroadcastVM; }
            set { this.DataContext = value; }
        }

        public AddRealTimeBroadcast()
        {
            InitializeComponent();
            // Setting VM assigns the DataContext, and the load call on the next line reads the
            // model back through the getter.
            this.VM = new AddRealTimeBroadcastVM(this);
            this.VM.WindowLoad_Excute(null);
        }

        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
        }

        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
