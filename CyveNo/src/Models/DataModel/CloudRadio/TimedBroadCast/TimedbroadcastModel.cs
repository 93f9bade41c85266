/*
 * Row model for a timed broadcast task. Setting OpearType writes its enum name into Status and
 * decides whether the row's operation button is enabled.
 */
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.TimedBroadCast
{
    public class TimedbroadcastModel : ViewModelBase
    {
        string _taskId;
        string _phone;
        string _playDuration;
        string _status;
        /// <summary>
        /// Caption of the cancel action; it stays the same until it is assigned.
        /// </summary>
        string _cancelStr = "取消播报";
        string _createTime;
        string _bcTime;
        string _bcName;

        public string TaskId
        {
            get { return _taskId; }
            set { _taskId = value; OnPropertyChanged(() => TaskId); }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; OnPropertyChanged(() => Phone); }
        }

        public string PlayDuration
        {
            get { return _playDuration; }
            set { _playDuration = value; OnPropertyChanged(() => PlayDuration); }
        }

        public string Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged(() => Status); }
        }

        public string CancelStr
        {
            get { return _cancelStr; }
            set { _cancelStr = value; OnPropertyChanged(() => CancelStr); }
        }

        public string CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; OnPropertyChanged(() => CreateTime); }
        }

        public string BcTime
        {
            get { return _bcTime; }
            set { _bcTime = value; OnPropertyChanged(() => BcTime); }
        }

        public string BcName
        {
            get { return _bcName; }
            set { _bcName = value; OnPropertyChanged(() => BcName); }
        }

        bool _isOperaEnable = true;
        /// <summary>
        /// 操作按钮是否可用
        /// </summary>
        public bool IsOperaEnable
        {
            get { return _isOperaEnable; }
            set { _isOperaEnable = value; OnPropertyChanged(() => IsOperaEnable); }
        }

        /// <summary>
        /// The field initialiser skips the setter, so Status stays null and IsOperaEnable stays
        /// true until OpearType is first assigned.
        /// </summary>
        OpearType _opearType = OpearType.待执行;
        /// <summary>
        /// 任务状态
        /// </summary>
        public OpearType OpearType
        {
            get { return _opearType; }
            set 
            { 
                _opearType = value;
                // Status gets the member name of the new value; for example, 执行中 becomes the text
                // "执行中".
                Status = this.OpearType.ToString();
                // Enabled only for 待执行, 执行中 and 取消中; every other state, including values with no
                // named member, disables the button.
                IsOperaEnable = value == OpearType.待执行 || value == OpearType.执行中 || value == OpearType.取消中 ? true : false;
            }
        }
    }
}
