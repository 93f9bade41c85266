/*
 * Models for choosing devices in a live broadcast. RealTimeBroadcastModel is a checkable device
 * row whose state text follows a numeric state type. CheckBoxEnable carries a device's code, name
 * and status flags as plain fields. CloudRadioDeviceStatusModel is a serialisable status record
 * keyed by uid.
 */
using System;
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast
{
    public class RealTimeBroadcastModel : ViewModelBase
    {
        bool _isSingleChecked;
        ImageSource _deviceStateImg;
        string _deviceCode;
        string _deviceName;
        string _deviceState;
        int _deviceStateType;
        int _deviceOnlineState;

        public bool IsSingleChecked
        {
            get { return _isSingleChecked; }
            set { _isSingleChecked = value; OnPropertyChanged(() => IsSingleChecked); }
        }

        public ImageSource DeviceStateImg
        {
            get { return _deviceStateImg; }
            set { _deviceStateImg = value; OnPropertyChanged(() => DeviceStateImg); }
        }

        public string DeviceCode
        {
            get { return _deviceCode; }
            set { _deviceCode = value; OnPropertyChanged(() => DeviceCode); }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; OnPropertyChanged(() => DeviceName); }
        }

        public string DeviceState
        {
            get { return _deviceState; }
            set { _deviceState = value; OnPropertyChanged(() => DeviceState); }
        }

        public int DeviceStateType
        {
            get { return _deviceStateType; }
            set
            {
                _deviceStateType = value;
                OnPropertyChanged(() => DeviceStateType);
                // Only 0 sets a non-empty text; 1 and every other value clear it. Each assignment
                // therefore overwrites any DeviceState set earlier.
                switch (DeviceStateType)
                {
                    case 0:
                        DeviceState = "连接成功";
                        break;

                    case 1:
                        DeviceState = "";
                        break;

                    default:
                        DeviceState = "";
                        break;
                }
            }
        }

        /// <summary>
        /// Only raises a notification; it does not change DeviceState or DeviceStateImg.
        /// </summary>
        public int DeviceOnlineState
        {
            get { return _deviceOnlineState; }
            set { _deviceOnlineState = value; OnPropertyChanged(() => DeviceOnlineState); }
        }
    }

    /// <summary>
    /// Public fields with no change notification, so values changed after binding do not refresh a
    /// view.
    /// </summary>
    public class CheckBoxEnable
    {
        public string deviceCode;
        public string deviceName;
        public bool onLineStatus;
        public bool cloudStatus;
        public bool IsEnable;

    }
    /// <summary>
    /// Marked Serializable for .NET serialisation; status is nullable, so a missing value stays
    /// null instead of reading as 0, which means online.
    /// </summary>
    [Serializable]
    public class CloudRadioDeviceStatusModel
    {
        /// <summary>
        /// 0在线 1离线
        /// </summary>
        public int? status;
        /// <summary>
        /// 广播对象UID
        /// </summary>
        public string uid;
    }
}
