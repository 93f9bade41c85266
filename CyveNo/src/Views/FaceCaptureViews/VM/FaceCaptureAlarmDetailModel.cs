/*
 * Holds one face-capture record for display: an object ID, the device code and name, the capture
 * time as text, a face picture, a background picture and a selection flag. Each setter stores its
 * value and then raises a property change so bound views refresh. The event view model creates
 * these items with placeholder pictures and later swaps in the downloaded pictures through the two
 * image setters.
 */
using IModelDataHandle.NetData.CloudEyes;
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceCaptureViews.VM
{
    /// <summary>
    /// 人脸抓拍数据模型
    /// </summary>
    public class FaceCaptureAlarmDetailModel : ViewModelBase
    {
        /// <summary>
        /// Filled from the ObjectID of the first sub item of a capture record.
        /// </summary>
        private string _objectID;
        /// <summary>
        /// ObjectID
        /// </summary>
        public string ObjectID
        {
            get
            {
                return _objectID;
            }
            set
            {
                _objectID = value;
                OnPropertyChanged(() => ObjectID);
            }
        }

        private string _deviceCode;
        /// <summary>
        /// 设备Code
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return _deviceCode;
            }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }

        private string _deviceName;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }
        /// <summary>
        /// Holds a decoded ImageSource rather than an address. It starts as a local placeholder
        /// icon and is replaced once the face picture bytes arrive; the change notification makes
        /// the bound image redraw.
        /// </summary>
        private ImageSource _catchPatImageUrl;
        /// <summary>
        /// 抓拍人脸图片地址     
        /// </summary>
        public ImageSource CatchPatImageUrl
        {
            get
            {
                return _catchPatImageUrl;
            }
            set
            {
                _catchPatImageUrl = value;
                OnPropertyChanged(() => CatchPatImageUrl);
            }
        }
        /// <summary>
        /// Like the face picture, this starts as the placeholder icon and is replaced by the
        /// downloaded background picture.
        /// </summary>
        private ImageSource _bgImageUrl;
        /// <summary>
        /// 抓拍背景图片地址
        /// </summary>
        public ImageSource BgImageUrl
        {
            get
            {
                return _bgImageUrl;
            }
            set
            {
                _bgImageUrl = value;
                OnPropertyChanged(() => BgImageUrl);
            }
        }
        /// <summary>
        /// Stored as text in the yyyyMMdd HH:mm:ss form. The list is sorted by comparing these
        /// strings, and the fixed-width layout makes text order match time order.
        /// </summary>
        private string _captureTime;
        /// <summary>
        /// 抓拍时间
        /// </summary>
        public string CaptureTime
        {
            get
            {
                return _captureTime;
            }
            set
            {
                _captureTime = value;
                OnPropertyChanged(() => CaptureTime);
            }
        }
        private bool _isSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }
    }
}
