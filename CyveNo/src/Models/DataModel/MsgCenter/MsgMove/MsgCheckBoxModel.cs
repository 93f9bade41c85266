/*
 * Backs one message-type check box: its label text, its checked state and a public msgType.
 */
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.MsgCenter.MsgMove
{
    /// <summary>
    /// 消息框
    /// </summary>
    public class MsgCheckBoxModel : ViewModelBase
    {
        private string _content = "";
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // The event fires before OnPropertyChanged and on every assignment, even when the
                // value is unchanged; handlers receive this model.
                DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyMsgCheckBoxChecked, this);
                OnPropertyChanged(() => this.IsChecked);
            }
        }

        public int msgType = -1; //默认为-1
    }
}
