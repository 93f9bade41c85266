/*
 * Code-behind for a popup that passes clicks on to its view model. A message row sends its bound
 * item to ShowMsgExcute, and a row's icon button sends its item to DeleteExcute. The label raises
 * a message-center switch event with no payload.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using CyveNo.Views.MessageSend.VM;
using DrareTra.Event;
using CyveNo.Event;

namespace CyveNo.Views.MessageSend
{
    public partial class MessageBoxBar : Popup
    {
        public MessageBoxBarVM VM
        {
            get
            {
                // Returns null whenever DataContext holds anything other than a MessageBoxBarVM,
                // so the handlers below rely on the constructor having set it.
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
            VM = new MessageBoxBarVM(this);
        }

        private void msg_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var msgObj = sender as Grid;
            // The Grid's DataContext is the message item the row is bound to, so the view model
            // acts on the clicked message.
            VM.ShowMsgExcute(msgObj.DataContext);
        }

        private void IconButton_Click(object sender, RoutedEventArgs e)
        {
            var msgObj = sender as CALVOTEC.Views.Controls.IconButton;
            VM.DeleteExcute(msgObj.DataContext);

        }

        private void Label_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifySwitchMessageCenterMsg, null);
        }
    }
}
