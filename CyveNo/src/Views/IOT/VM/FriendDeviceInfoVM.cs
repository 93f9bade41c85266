/*
 * Holds the bindable display fields for one device entry: name, code, snapshot image, source,
 * online flag, tree location and tree type. Each setter stores the value and then raises a change
 * notification through ViewModelBase, so any bound view refreshes.
 */
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.IOT.VM
{
    public class FriendDeviceInfoVM : ViewModelBase
    {
        private string deviceName;
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; OnPropertyChanged(() => DeviceName); }
        }

        private string deviceCode;
        public string DeviceCode
        {
            get { return deviceCode; }
            set { deviceCode = value; OnPropertyChanged(() => DeviceCode); }
        }
        private ImageSource snapImgUrl;
        public ImageSource SnapImgUrl
        {
            get { return snapImgUrl; }
            set { snapImgUrl = value;OnPropertyChanged(() => SnapImgUrl); }
        }
        private int? deviceSource;
        public int? DeviceSource
        {
            get { return deviceSource; }
            set { deviceSource = value; OnPropertyChanged(() => DeviceSource); }
        }

        private bool onlineStatus;
        public bool OnlineStatus
        {
            get { return onlineStatus; }
            // Also notifies OnlineStatusStr, because that text is computed from this flag and has
            // no setter of its own to raise the change.
            set { onlineStatus = value; OnPropertyChanged(() => OnlineStatus); OnPropertyChanged(() => OnlineStatusStr); }
        }
        /// <summary>
        /// Read-only, so it changes only through the OnlineStatus setter's notification.
        /// </summary>
        public string OnlineStatusStr => OnlineStatus ? "在线" : "离线";
        /// <summary>
        /// Starts as an empty string rather than null, so a binding that reads it before any
        /// assignment gets "".
        /// </summary>
        private string deviceTreeLocation = "";
        public string DeviceTreeLocation
        {
            get { return deviceTreeLocation; }
            set { deviceTreeLocation = value; OnPropertyChanged(() => DeviceTreeLocation); }
        }
        private string treeType;
        public string TreeType
        {
            get { return treeType; }
            set { treeType = value;OnPropertyChanged(() => TreeType); }
        }
    }
}
