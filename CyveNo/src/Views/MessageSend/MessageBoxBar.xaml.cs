/*
 * Code-behind for a message bar that binds to a shared view model, registers itself in the view
 * model's static popup field, and passes the DataContext of clicked message items or delete
 * buttons to the view model. A label click raises a message-center switch event instead.
 */
using CALVOTEC.Views.Controls;
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Views.MessageSend.VM;
using CyveNo.Event;
namespace CyveNo.Views.MessageSend
{
    public partial class MessageBoxBar
    {
        public MessageBoxBarVM VM
        {
            get
            {
                return DataContext as MessageBoxBarVM;
            }
            set
            {
                DataContext = value;
            }
        }

        public MessageBoxBar()
        {
            InitializeComponent();

            // Set before the DataContext so the shared view model holds this control; a newer bar
            // overwrites the reference.
            MessageBoxBarVM.popup = this;
            VM = MessageBoxBarVM.GetInstance();
        }

        private void msg_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            // The item's DataContext goes to the view model unchanged.
            VM.ShowMsgExcute(fe.DataContext);
        }

        private void IconButton_Click(object sender, RoutedEventArgs e)
        {
            IconButton ib = sender as IconButton;
            VM.DeleteExcute(ib.DataContext);
        }

        private void Label_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifySwitchMessageCenterMsg, null, false);
        }
    }
}
