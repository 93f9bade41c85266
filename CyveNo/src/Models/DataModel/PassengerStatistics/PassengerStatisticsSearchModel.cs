/*
 * Describes one device row for passenger statistics search: name, UID, and text-and-flag pairs for
 * online, cloud and AI switch states. It also holds subscribe and operate text, a status flag and
 * a device route. Every property setter calls OnPropertyChanged. SearchDate is a public field and
 * stores silently.
 */
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.PassengerStatistics
{
    public class PassengerStatisticsSearchModel : ViewModelBase
    {
        private string _deviceName;
        /// <summary>
        /// A field, not a property, so WPF bindings cannot use it and setting it raises no change
        /// notification.
        /// </summary>
        public string SearchDate;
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
        /// The UID backing field sits just outside the region while its property is inside. Region
        /// markers only affect folding, not behavior.
        /// </summary>
        private string _uid;
        #region 设备信息
        public string UID
        {
            get { return _uid; }
            set
            {
                _uid = value;
                OnPropertyChanged(() => this.UID);
            }
        }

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
        /// Each status text has a boolean twin that is set separately. This class never derives one
        /// from the other, so callers must assign both to keep them matching.
        /// </summary>
        private bool _onLineStatus;
        public bool OnLineStatus
        {
            get => _onLineStatus;
            set
            {
                _onLineStatus = value;
                OnPropertyChanged(() => this.OnLineStatus);
            }
        }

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

        private string _aiSwitchStatusText;
        public string AISwitchStatusText
        {
            get => _aiSwitchStatusText;
            set
            {
                _aiSwitchStatusText = value;
                OnPropertyChanged(() => this.AISwitchStatusText);
            }
        }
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
        /// Subscribe and operate states are text only, with no boolean twin, unlike the online,
        /// cloud and AI switch pairs above.
        /// </summary>
        private string _subscribeStatus;

        public string SubscribeStatus
        {
            get { return _subscribeStatus; }
            set
            {
                _subscribeStatus = value;
                OnPropertyChanged(() => this.SubscribeStatus);
            }
        }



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
        /// Like the other flags, Status defaults to false, so a new row reads as off until
        /// assigned.
        /// </summary>
        private bool _status;
        public bool Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged(() => this.Status);
            }
        }

        /// <summary>
        /// Plain string, stored as given with no validation or splitting.
        /// </summary>
        private string _deviceRoute;

        public string DeviceRoute
        {
            get { return _deviceRoute; }
            set
            {
                _deviceRoute = value;
                OnPropertyChanged(() => this.DeviceRoute);
            }
        }
        #endregion

    }
}
