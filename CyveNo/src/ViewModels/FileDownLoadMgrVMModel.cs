/*
 * Holds the state of one row in a file download list and reports changes to WPF bindings through
 * INotifyPropertyChanged. Each property setter stores the value in its backing field, then calls
 * OnPropertyChanged with the property's own name, which raises PropertyChanged so bound controls
 * re-read the value. Percent, progress, speed, size and times are held as strings, so callers
 * format them before assigning. Several members are plain public fields with no property, and
 * changing them raises no event.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// The setters never compare old and new values, so assigning a property its current value
    /// still raises PropertyChanged.
    /// </summary>
    public class FileDownLoadMgrVMModel : INotifyPropertyChanged
    {
        /// <summary>
        /// These backing fields are public, so code that writes a field directly instead of going
        /// through its property changes the value without raising PropertyChanged, and bound views
        /// keep showing the old value.
        /// </summary>
        public string _id;
        public int _rowId;
        public ImageSource _videoPic;
        public string _devicecode;
        public int _filetype;
        public string _filepath;
        public string _datetime;
        public string _deviceName;
        public string _starttime;
        public string _endtime;
        public string _filename;
        public string _filesize;
        public string _downloadprogress;
        public string _downloadpercent;
        /// <summary>
        /// Unlike the fields above, these four flags are private, so they can only change through
        /// their properties, and each of those properties notifies.
        /// </summary>
        private bool _isVideoPicShow;
        private bool _isShownDownLoadImg;
        private bool _isShownDownLoadLblTip;
        private bool _isShownViewLblTip;

        public bool _isItemChecked;
        public string _downloadSpeed;
        public long _downloadTime;

        /// <summary>
        /// DownLoadUrl, DownLoadStatus and ImageUrl have no property wrapper, so assigning them
        /// never notifies a binding.
        /// </summary>
        public string DownLoadUrl;
        public int DownLoadStatus;
        public string ImageUrl;

        public int RowId
        {
            get { return _rowId; }
            set
            {
                _rowId = value;
                // The string passed must match the property name exactly, including case, because
                // bindings are matched by name; a misspelt name makes no error and simply leaves
                // the bound control unrefreshed.
                OnPropertyChanged("RowId");
            }
        }
        public bool _isSecert;
        public bool isSecert
        {
            get { return _isSecert; }
            set
            {
                _isSecert = value;
                // The event name is the lowercase isSecert, the same spelling as the property, so
                // any binding to it must use that spelling too.
                OnPropertyChanged("isSecert");
            }
        }
        /// <summary>
        /// Key and Iv are plain fields like DownLoadUrl, so changing them raises no change event.
        /// </summary>
        public string Key;
        public string Iv;
        public ImageSource VideoPic
        {
            get { return _videoPic; }
            set
            {
                _videoPic = value;
                OnPropertyChanged("VideoPic");
            }
        }
        public bool IsItemChecked
        {
            get { return _isItemChecked; }
            set
            {
                _isItemChecked = value;
                OnPropertyChanged("IsItemChecked");
            }
        }
        public string DownloadSpeed
        {
            get { return _downloadSpeed; }
            set
            {
                _downloadSpeed = value;
                OnPropertyChanged("DownloadSpeed");
            }
        }
        /// <summary>
        /// Unlike the nearby download figures, which are strings, this value is a raw long, and
        /// each change is announced under the name DownloadTime.
        /// </summary>
        public long DownloadTime
        {
            get { return _downloadTime; }
            set
            {
                _downloadTime = value;
                OnPropertyChanged("DownloadTime");
            }
        }
        public string DownLoadPercent
        {
            get { return _downloadpercent; }
            set
            {
                _downloadpercent = value;
                OnPropertyChanged("DownLoadPercent");
            }
        }

        public string DownLoadProgress
        {
            get { return _downloadprogress; }
            set
            {
                _downloadprogress = value;
                OnPropertyChanged("DownLoadProgress");
            }
        }

        public string DT
        {
            get { return _datetime; }
            set
            {
                _datetime = value;
                OnPropertyChanged("DT");
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }
        public string StartTime
        {
            get { return _starttime; }
            set
            {
                _starttime = value;
                OnPropertyChanged("StartTime");
            }
        }
        public string EndTime
        {
            get { return _endtime; }
            set
            {
                _endtime = value;
                OnPropertyChanged("EndTime");
            }
        }
        public string FileName
        {
            get { return _filename; }
            set
            {
                _filename = value;
                OnPropertyChanged("FileName");
            }
        }
        public string FileSize
        {
            get { return _filesize; }
            set
            {
                _filesize = value;
                OnPropertyChanged("FileSize");
            }
        }
        public string ID
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }
        public int FileType
        {
            get { return _filetype; }
            set
            {
                _filetype = value;
                OnPropertyChanged("FileType");
            }
        }
        public string DeviceCode
        {
            get { return _devicecode; }
            set
            {
                _devicecode = value;
                OnPropertyChanged("DeviceCode");
            }
        }

        public string FilePath
        {
            get { return _filepath; }
            set
            {
                _filepath = value;
                OnPropertyChanged("FilePath");
            }
        }

        public bool IsVideoPicShow
        {
            get { return _isVideoPicShow; }
            set
            {
                _isVideoPicShow = value;
                OnPropertyChanged("IsVideoPicShow");
            }
        }
        public bool IsShownDownLoadImg
        {
            get { return _isShownDownLoadImg; }
            set
            {
                _isShownDownLoadImg = value;
                OnPropertyChanged("IsShownDownLoadImg");
            }
        }

        public bool IsShownDownLoadLblTip
        {
            get { return _isShownDownLoadLblTip; }
            set
            {
                _isShownDownLoadLblTip = value;
                OnPropertyChanged("IsShownDownLoadLblTip");
            }
        }

        public bool IsShownViewLblTip
        {
            get { return _isShownViewLblTip; }
            set
            {
                _isShownViewLblTip = value;
                OnPropertyChanged("IsShownViewLblTip");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate into a local before testing it, so a handler removed on another
        /// thread between the null check and the call cannot lead to invoking null. With no
        /// subscribers the method does nothing. The event's sender is always this row.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
