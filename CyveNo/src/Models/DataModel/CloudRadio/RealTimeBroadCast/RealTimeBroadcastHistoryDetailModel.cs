/*
 * History detail row for one device in a live broadcast. Setting RadioStatus fills Status with the
 * enum name and picks a colour string to match.
 */
using System;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast
{
    public class RealTimeBroadcastHistoryDetailModel : ViewModelBase
    {
        string _id;
        string _deviceCode;
        string _deviceName;
        RadioStatus _radioStatus;
        string _status;
        string _statusColor;

        public string Id
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged(() => Id); }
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

        public RadioStatus RadioStatus
        {
            get { return _radioStatus; }
            set
            {
                _radioStatus = value;
                Status = value.ToString();
                // Only the zero value maps to green "#00FF2C"; every other value, including
                // undefined ones, maps to red "#FF001F". RadioStatus itself raises no
                // notification, so the view updates through Status and StatusColor.
                StatusColor = Convert.ToInt32(value) == 0 ? "#00FF2C" : "#FF001F";
            }
        }

        public string Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged(() => Status); }
        }

        public string StatusColor
        {
            get { return _statusColor; }
            set { _statusColor = value; OnPropertyChanged(() => StatusColor); }
        }
    }
}
