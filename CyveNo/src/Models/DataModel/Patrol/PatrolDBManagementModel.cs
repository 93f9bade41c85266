/*
 * Describes one device row for patrol library management: name, UID, and online, cloud and
 * automatic patrol switch states, each as display text plus a flag. It also holds subscribe and
 * operate text, a status flag and a device route. Every property setter stores the value and then
 * calls OnPropertyChanged. This class never keeps a text value and its flag in step, so callers
 * set both.
 */
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.Patrol
{
    public class PatrolDBManagementModel:ViewModelBase
    {
        /// <summary>
        /// 设备名
        /// </summary>
        private string _deviceName;
        /// <summary>
        /// Strings start null, so each text stays unset until a caller fills it.
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => this.DeviceName);
            }
        }
        /// <summary>
        /// 设备UID
        /// </summary>
        private string _uid;
        public string UID
        {
            get { return _uid; }
            set
            {
                _uid = value;
                OnPropertyChanged(() => this.UID);
            }
        }

        /// <summary>
        /// 是否在线状态提示：在线、离线
        /// </summary>
        private string _onLineStatusText;
        public string OnLineStatusText
        {
            get => _onLineStatusText;
            set
            {
                _onLineStatusText = value;
                OnPropertyChanged(() => this.OnLineStatusText);
            }
        }
        /// <summary>
        /// 是否在线状态
        /// </summary>
        private bool _onLineStatus;
        /// <summary>
        /// Bool flags default to false, so OnLineStatus, CloudStatus, AISwitchStatus and Status all
        /// start false until assigned.
        /// </summary>
        public bool OnLineStatus
        {
            get => _onLineStatus;
            set
            {
                _onLineStatus = value;
                OnPropertyChanged(() => this.OnLineStatus);
            }
        }

        /// <summary>
        /// 布云台状态提示：已布云台,未布云台
        /// </summary>
        private string _cloudStatusText;
        public string CloudStatusText
        {
            get => _cloudStatusText;
            set
            {
                _cloudStatusText = value;
                OnPropertyChanged(() => this.CloudStatusText);
            }
        }
        /// <summary>
        /// 布云台状态
        /// </summary>
        private bool _cloudStatus;
        public bool CloudStatus
        {
            get => _cloudStatus;
            set
            {
                _cloudStatus = value;
                OnPropertyChanged(() => this.CloudStatus);
            }
        }

        /// <summary>
        /// 自动巡检开关:开,关 或者 开启中,关闭中 也可以是 开启失败,关闭失败
        /// </summary>
        private string _aiSwitchStatusText;
        /// <summary>
        /// The text can carry in-progress and failure wording, while AISwitchStatus is a plain
        /// bool. The bool alone cannot express a pending or failed change; only the text does.
        /// </summary>
        public string AISwitchStatusText
        {
            get => _aiSwitchStatusText;
            set
            {
                _aiSwitchStatusText = value;
                OnPropertyChanged(() => this.AISwitchStatusText);
            }
        }
        /// <summary>
        /// 自动巡检开关状态
        /// </summary>
        private bool _aiSwitchStatus;
        public bool AISwitchStatus
        {
            get => _aiSwitchStatus;
            set
            {
                _aiSwitchStatus = value;
                OnPropertyChanged(() => this.AISwitchStatus);
            }
        }

        /// <summary>
        /// 订阅状态
        /// </summary>
        private string _subscribeStatus;

        public string SubscribeStatus
        {
            get { return _subscribeStatus; }
            // Every assignment notifies, even when the new text equals the old.
            set { _subscribeStatus = value;
                OnPropertyChanged(() => this.SubscribeStatus);
            }
        }



        /// <summary>
        /// 操作状态
        /// </summary>
        private string _operateStatus;
        public string OperateStatus
        {
            get { return _operateStatus; }
            set
            {
                _operateStatus = value;
                OnPropertyChanged(() => this.OperateStatus);
            }
        }

        /// <summary>
        /// Independent of the subscribe and operate text; assigning one never changes the other.
        /// </summary>
        private bool _status;
        public bool Status
        {
            get { return _status; }
            set { _status = value;
                OnPropertyChanged(() => this.Status);
            }
        }

        /// <summary>
        /// Stored exactly as given, with no validation or parsing.
        /// </summary>
        private string _deviceRoute;

        public string DeviceRoute
        {
            get { return _deviceRoute; }
            set { 
                _deviceRoute = value;  
                OnPropertyChanged(() => this.DeviceRoute);
            }
        }



    }
}
