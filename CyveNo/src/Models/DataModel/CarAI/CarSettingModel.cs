/*
 * Settings row for a plate-recognition device. It holds the device name, UID, online-status text,
 * recognition text and the list mode chosen for the device, and each property raises a change
 * notification through the base view model.
 */
using Lierda.WPFHelper;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CarAI
{
    public class CarSettingModel : ViewModelBase
    {
        /// <summary>
        /// The numeric values 0, 1 and 2 are fixed explicitly, so the choice can be stored or sent
        /// as an integer; Close means neither list applies.
        /// </summary>
        public enum CarConfigChoice
        {
            /// <summary>
            /// 不设置
            /// </summary>
            Close = 0,
            /// <summary>
            /// 黑名单
            /// </summary>
            Black = 1,
            /// <summary>
            /// 白名单
            /// </summary>
            White = 2
        }

        string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; OnPropertyChanged(() => DeviceName); }
        }

        string _uid;
        public string UID
        {
            get { return _uid; }
            set { _uid = value; OnPropertyChanged(() => UID); }
        }

        string _onLineStatusText;
        public string OnLineStatusText
        {
            get { return _onLineStatusText; }
            set { _onLineStatusText = value; OnPropertyChanged(() => OnLineStatusText); }
        }

        string _recognitionText;
        public string RecognitionText
        {
            get { return _recognitionText; }
            set { _recognitionText = value; OnPropertyChanged(() => RecognitionText); }
        }

        /// <summary>
        /// Until it is set, this holds Close, the enum's zero value.
        /// </summary>
        CarConfigChoice _carConfig;
        public CarConfigChoice CarConfig
        {
            get { return _carConfig; }
            set { _carConfig = value; OnPropertyChanged(() => CarConfig); }
        }
    }
}
