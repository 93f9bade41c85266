/*
 * History row for a live broadcast task, made of text fields and two row buttons. Each row creates
 * its own button models, but their commands call static handlers that find the row again from the
 * clicked control. The button's parent must be a StackPanel whose DataContext is this model. If
 * any step of that lookup fails the handler returns silently, and any exception is swallowed.
 */
using System.Windows.Controls;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast
{
    public class RealTimeBroadcastHistoryModel : ViewModelBase
    {

        string _taskId;
        string _startTime;
        string _playDuration;
        string _phone;
        string _failNum;
        string _successNum;
        string _deviceNum;

        public string TaskId
        {
            get { return _taskId; }
            set { _taskId = value; OnPropertyChanged(() => TaskId); }
        }

        public string StartTime
        {
            get { return _startTime; }
            set { _startTime = value; OnPropertyChanged(() => StartTime); }
        }

        public string PlayDuration
        {
            get { return _playDuration; }
            set { _playDuration = value; OnPropertyChanged(() => PlayDuration); }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; OnPropertyChanged(() => Phone); }
        }

        public string FailNum
        {
            get { return _failNum; }
            set { _failNum = value; OnPropertyChanged(() => FailNum); }
        }

        public string SuccessNum
        {
            get { return _successNum; }
            set { _successNum = value; OnPropertyChanged(() => SuccessNum); }
        }

        public string DeviceNum
        {
            get { return _deviceNum; }
            set { _deviceNum = value; OnPropertyChanged(() => DeviceNum); }
        }
        #region 按钮

        /// <summary>
        /// Built in a field initialiser, which cannot reference instance members, so the command's
        /// handler has to be static.
        /// </summary>
        IconTextButtonModel _recordTextButton = new IconTextButtonModel
        {
            Text = "录音回放",
            Command = new CommandBase(SelectItem_RecordBtn_Excute)
        };
        /// <summary>
        /// 回放按钮
        /// </summary>
        public IconTextButtonModel RecordTextButton
        {
            get { return _recordTextButton; }
        }
        /// <summary>
        /// 回放操作
        /// </summary>
        /// <param name="sender"></param>

        static void SelectItem_RecordBtn_Excute(object sender)
        {
            try
            {
                // A sender that is not a Button ends the handler here.
                Button btn = sender as Button;
                if (btn == null)
                    return;
                // The button must be a direct child of a StackPanel in the row template; placing
                // it inside another container makes the lookup fail.
                StackPanel panel = btn.Parent as StackPanel;
                if (panel == null)
                    return;
                // The StackPanel's DataContext is the only way the static handler learns which
                // history entry was clicked.
                RealTimeBroadcastHistoryModel model = panel.DataContext as RealTimeBroadcastHistoryModel;
                if (model == null)
                    return;
            }
            catch (System.Exception)
            {
            }
        }

        IconTextButtonModel _detailTextButton = new IconTextButtonModel
        {
            Text = "详情",
            Command = new CommandBase(SelectItem_DetailBtn_Excute)
        };

        /// <summary>
        /// 详情按钮
        /// </summary>
        public IconTextButtonModel DetailTextButton
        {
            get { return _detailTextButton; }
        }
        /// <summary>
        /// 详情操作
        /// </summary>
        /// <param name="sender"></param>

        static void SelectItem_DetailBtn_Excute(object sender)
        {
            // Same lookup as the playback handler: Button, then its parent StackPanel, then that
            // panel's DataContext as this model.
            try
            {
                Button btn = sender as Button;
                if (btn == null)
                    return;
                StackPanel panel = btn.Parent as StackPanel;
                if (panel == null)
                    return;
                RealTimeBroadcastHistoryModel model = panel.DataContext as RealTimeBroadcastHistoryModel;
                if (model == null)
                    return;
            }
            catch (System.Exception)
            {
            }
        }
        #endregion 按钮
    }
}
