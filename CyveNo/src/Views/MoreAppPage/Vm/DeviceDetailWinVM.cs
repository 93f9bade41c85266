/*
 * Holds the text for a device detail window: name, code, path and an online or offline status.
 * Each setter raises a property-change notification so bound controls refresh. The constructor
 * fills all four values from its arguments and turns the numeric status into a label. The load and
 * closing commands are settable properties that nothing in this class assigns.
 */
using CyveNo.ViewModels;

namespace CyveNo.Views.MoreAppPage.Vm
{
    /// <summary>
    /// 设备详情窗口 ViewModel
    /// </summary>
    public class DeviceDetailWinVM : ViewModelBase
    {
        /// <summary>
        /// 设备状态
        /// </summary>
        public string DeviceStatus
        {
            get { return _deviceStatus; }
            set
            {
                _deviceStatus = value;
                // The notification fires on every assignment, even when the new value equals the
                // old one.
                OnPropertyChanged(() => DeviceStatus);

            }
        }
        /// <summary>
        /// 设备路径
        /// </summary>
        public string DevicePath
        {
            get { return _devicePath; }
            set
            {
                _devicePath = value;
                OnPropertyChanged(() => DevicePath);

            }
        }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);

            }
        }
        /// <summary>
        /// 设备编码
        /// </summary>
        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);

            }
        }


        #region 命令
        //加载命令
        public CommandBase Window_LoadedCommand { get; set; }

        //窗体关闭命令
        public CommandBase Window_ClosingCommand { get; set; }

        #endregion

       



        /// <summary>
        /// The backing fields start as empty strings until the constructor overwrites all four
        /// through the setters.
        /// </summary>
        private string _deviceStatus = "";
        private string _devicePath = "";
        private string _deviceName = "";
        private string _deviceCode = "";

        public DeviceDetailWinVM(string deviceName,string deviceCode,string devicePath,int deviceStatus)
        {
            // Assigning through the properties rather than the fields raises a change notification
            // for each value.
            DeviceName = deviceName;
            DeviceCode = deviceCode;
            DevicePath = devicePath;
            // Only 1 maps to "在线" (online); any other value, such as 0 or 2, gives "离线" (offline).
            DeviceStatus = deviceStatus == 1 ? "在线" : "离线";
        }
       
    }
}
