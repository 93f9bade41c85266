/*
 * Backs the message filter dialog. SelectCmd reads the begin and end times from the window's two
 * time controls and the device code from its text box. It rejects an end earlier than the begin,
 * publishes the conditions as a MsgSeletorModel through NotifyMsgSetCondition, and closes the
 * dialog with DialogResult true. A WindowCloing listener is registered when the window loads and
 * removed when it closes.
 */
using System.Windows;
using DrareTra.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views.MessagesCenter.Vms
{
    public class MsgSeletorVM : ViewModelBase
    {
        /// <summary>
        /// The dialog this view model reads from and closes; its time controls and text box are
        /// read directly instead of through bindings.
        /// </summary>
        private MsgSeletorWindow m_MsgSeletorWindow;

        public CommandBase Window_LoadedCommand { set; get; }
        public CommandBase Window_ClosingCommand { set; get; }
 
        public CommandBase SelectCmd { set; get; }

        public MsgSeletorVM(MsgSeletorWindow msgSeletorWindow)
        {
            m_MsgSeletorWindow = msgSeletorWindow;
            Window_LoadedCommand = new CommandBase(WindowsLoad);
            Window_ClosingCommand = new CommandBase(WindowsClosed);
            SelectCmd = new CommandBase(SelectCmdExcute);


        }

        private void WindowsLoad(object obj)
        {
            EventMgr.AddListener(Event.EventId.WindowCloing, WindowCloing);
        }

        private void WindowsClosed(object obj)
        {
            EventMgr.RemoveListener(Event.EventId.WindowCloing, WindowCloing);
        }


        private void SelectCmdExcute(object obj)
        {
            var begin = m_MsgSeletorWindow.beginTimeCtrl.Vm.DTime;
            var end = m_MsgSeletorWindow.endTimeCtrl.Vm.DTime;
            // Equal times pass; only an end strictly earlier than the begin is rejected.
            if (end < begin)
            {
                MessageBox_Ext.Show("开始时间大于结束时间");
                return;
            }
            var model = new MsgSeletorModel();
            model.beginDate = begin;
            model.endDate = end;
            model.deviceCode = m_MsgSeletorWindow.deviceCode.Text;
            EventMgr.TriggerEvent(Event.EventId.NotifyMsgSetCondition, model);
            // DialogResult true tells the code that called ShowDialog that conditions were
            // applied.
            m_MsgSeletorWindow.DialogResult = true;
            m_MsgSeletorWindow.Close();

        }

        private void WindowCloing(object pArgs)
        {
           
        }
    }
}
