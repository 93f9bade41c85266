/*
 * View model for a device detail window. It exposes name, code, path and a status label as
 * notifying strings that all start empty, and has command slots for the window's load and close.
 */
using CyveNo.ViewModels;

namespace CyveNo.Views.MoreAppPage.Vm
{
    public class DeviceDetailWinVM : ViewModelBase
    {

        private string _deviceStatus = "";
        public string DeviceStatus
        {
            get { return _deviceStatus; }
            set { _deviceStatus = value; this.OnPropertyChanged(() => DeviceStatus); }
        }


        private string _devicePath = "";
        public string DevicePath
        {
            get { return _devicePath; }
            set { _devicePath = value; this.OnPropertyChanged(() => DevicePath); }
        }


        private string _deviceName = "";
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; this.OnPropertyChanged(() => DeviceName); }
        }

        private string _deviceCode = "";
        public string DeviceCode
        {
            get { return _deviceCode; }
            set { _deviceCode = value; this.OnPropertyChanged(() => DeviceCode); }
        }

        /// <summary>
        /// These commands are not assigned in the constructor and stay null unless set from
        /// outside.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        public DeviceDetailWinVM(string deviceName, string deviceCode, string devicePath, int deviceStatus)
        {
            DeviceName = deviceName;
            DeviceCode = deviceCode;
            DevicePath = devicePath;
            // Only a status of 1 maps to the first label. Every other value, including 0 and
            // negatives, maps to the second.
            DeviceStatus = deviceStatus == 1 ? "在线" : "离线";
        }
    }
}
