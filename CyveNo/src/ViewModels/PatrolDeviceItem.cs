
/*
 * One row of the patrol device list: its bound properties raise change notices, while StatusCode
 * and SquaredNum are plain fields the control page uses to track which device is playing in which
 * screen slot.
 */
namespace CyveNo.ViewModels
{
    public class PatrolDeviceItem : ViewModelBase
    {
        /// <summary>
        /// 编号
        /// </summary>
        private int _Number;

        /// <summary>
        /// 分组名称
        /// </summary>
        private string _GroupName;

        /// <summary>
        /// 分组ID
        /// </summary>
        private string _GroupId;

        /// <summary>
        /// 设备名称
        /// </summary>
		private string _DeviceName;

        /// <summary>
        /// 状态
        /// </summary>
        private string _Status;

        /// <summary>
        /// 通道Code
        /// </summary>
        private string _DeviceCode;

        /// <summary>
        /// 轮巡次数
        /// </summary>
        private int _PatrolTimes;

        /// <summary>
        /// 状态
        /// 0 等待轮巡
        /// 1 正在巡检
        /// 2 结束
        /// </summary>
        public int StatusCode;

        /// <summary>
        /// Zero-based play block id; the status text shows it plus one as the screen number.
        /// </summary>
        public int SquaredNum;

        /// <summary>
        /// 1-based position that runs across all groups when the list is built.
        /// </summary>
        public int Number
        {
            get => _Number;
            set
            {
                _Number = value;
                OnPropertyChanged(() => Number);
            }
        }

        public string GroupName
        {
            get => _GroupName;
            set
            {
                _GroupName = value;
                OnPropertyChanged(() => GroupName);
            }
        }

        public string GroupId
        {
            get => _GroupId;
            set
            {
                _GroupId = value;
                OnPropertyChanged(() => GroupId);
            }
        }


        public string DeviceName
        {
            get => _DeviceName;
            set
            {
                _DeviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }

        public string Status
        {
            get => _Status;
            set
            {
                _Status = value;
                OnPropertyChanged(() => Status);
            }
        }

        /// <summary>
        /// The key used to match status updates to this row and, when a lock changes, to find the
        /// device.
        /// </summary>
        public string DeviceCode
        {
            get => _DeviceCode;
            set
            {
                _DeviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }

        /// <summary>
        /// Copied into the PatrolDetailTable row and the detail item when a run is saved.
        /// </summary>
        public int PatrolTimes
        {
            get => _PatrolTimes;
            set
            {
                _PatrolTimes = value;
                OnPropertyChanged(() => PatrolTimes);
            }
        }
    }
}
