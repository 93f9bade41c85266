/*
 * Serves as a bindable row for the file download list. Each property setter stores the value in
 * its backing field and then raises PropertyChanged with the property's name, so WPF bindings
 * refresh. Most backing fields are public, so code can also write them directly without
 * notification. DownLoadUrl, DownLoadStatus and ImageUrl are plain fields that never notify.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 文件下载管理视图模型
    /// </summary>
    public class FileDownLoadMgrVMModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Writing these public fields directly changes the value without raising PropertyChanged,
        /// so a bound view keeps the old value until the matching property setter is used.
        /// </summary>
        public string _id;
        public int _rowId;

        public ImageSource _videoPic;
        public string _devicecode;
        public int _filetype;
        public string _filepath;
        public string _datetime;
        public string _deviceName; // 设备名称
        public string _starttime;
        public string _endtime;
        public string _filename;
        public string _filesize;
        public string _downloadprogress;
        /// <summary>
        /// Progress and percent are kept as preformatted strings; the setter only stores and
        /// notifies, so whoever sets them does the formatting.
        /// </summary>
        public string _downloadpercent; // 下载百分比

        // 封面图片是否显示
        private bool _isVideoPicShow;
        // 图标提示及状态是否显示
        private bool _isShownDownLoadImg;
        // 文件提示文字是否显示
        private bool _isShownDownLoadLblTip;
        // 查看文字是否显示
        private bool _isShownViewLblTip;
        // 是否选中
        public bool _isItemChecked;
        // 下载速度
        public string _downloadSpeed;
        public long _downloadTime;

        // 下载Url
        public string DownLoadUrl;
        // 下载状态
        public int DownLoadStatus;
        // 封面图片Url
        public string ImageUrl;

        /// <summary>
        /// The string passed to OnPropertyChanged must match the property name exactly; if a
        /// property is renamed and the string is not, bound controls stop refreshing.
        /// </summary>
        public int RowId
        {
            set
            {
                this._rowId = value;
                this.OnPropertyChanged("RowId");
            }
            get
            {
                return this._rowId;
            }
        }


        /// <summary>
        /// Holds the cover image object itself, not its address.
        /// </summary>
        public ImageSource VideoPic
        {
            set { this._videoPic = value; this.OnPropertyChanged("VideoPic"); }
            get
            {
                return this._videoPic;
            }
        }

        /// <summary>
        /// Stores the value and notifies on every set, even when the new value equals the old one.
        /// </summary>
        public bool IsItemChecked
        {
            set { this._isItemChecked = value; this.OnPropertyChanged("IsItemChecked"); }
            get
            {
                return this._isItemChecked;
            }
        }

        public string DownloadSpeed
        {
            set { this._downloadSpeed = value; this.OnPropertyChanged("DownloadSpeed"); }
            get
            {
                return this._downloadSpeed;
            }
        }

        /// <summary>
        /// Shown value is the stored long as is; the setter does no conversion.
        /// </summary>
        public long DownloadTime
        {
            set { this._downloadTime = value; this.OnPropertyChanged("DownloadTime"); }
            get
            {
                return this._downloadTime;
            }
        }

        public string DownLoadPercent
        {
            set { this._downloadpercent = value; this.OnPropertyChanged("DownLoadPercent"); }
            get
            {
                return this._downloadpercent;
            }
        }

        public string DownLoadProgress
        {
            set { this._downloadprogress = value; this.OnPropertyChanged("DownLoadProgress"); }
            get
            {
                return this._downloadprogress;
            }
        }

        /// <summary>
        /// Backed by _datetime, but bindings must use the name DT, which is the string raised here.
        /// </summary>
        public string DT
        {
            set { this._datetime = value; this.OnPropertyChanged("DT"); }
            get
            {
                return this._datetime;
            }
        }

        public string DeviceName
        {
            set { this._deviceName = value; this.OnPropertyChanged("DeviceName"); }
            get
            {
                return this._deviceName;
            }
        }

        public string StartTime
        {
            set { this._starttime = value; this.OnPropertyChanged("StartTime"); }
            get
            {
                return this._starttime;
            }
        }

        public string EndTime
        {
            set { this._endtime = value; this.OnPropertyChanged("EndTime"); }
            get
            {
                return this._endtime;
            }
        }

        public string FileName
        {
            set { this._filename = value; this.OnPropertyChanged("FileName"); }
            get
            {
                return this._filename;
            }
        }

        public string FileSize
        {
            set { this._filesize = value; this.OnPropertyChanged("FileSize"); }
            get
            {
                return this._filesize;
            }
        }

        public string ID
        {
            set { this._id = value; this.OnPropertyChanged("ID"); }
            get
            {
                return this._id;
            }
        }

        /// <summary>
        /// The file type is stored as a plain int; this class gives its values no meaning.
        /// </summary>
        public int FileType
        {
            set { this._filetype = value; this.OnPropertyChanged("FileType"); }
            get
            {
                return this._filetype;
            }
        }

        public string DeviceCode
        {
            set { this._devicecode = value; this.OnPropertyChanged("DeviceCode"); }
            get
            {
                return this._devicecode;
            }
        }

        public string FilePath
        {
            set { this._filepath = value; this.OnPropertyChanged("FilePath"); }
            get
            {
                return this._filepath;
            }
        }

        /// <summary>
        /// Setting this through the property, not the private field, is what lets a bound cover
        /// image react.
        /// </summary>
        public bool IsVideoPicShow
        {
            set { this._isVideoPicShow = value; this.OnPropertyChanged("IsVideoPicShow"); }
            get
            {
                return this._isVideoPicShow;
            }
        }

        public bool IsShownDownLoadImg
        {
            set { this._isShownDownLoadImg = value; this.OnPropertyChanged("IsShownDownLoadImg"); }
            get
            {
                return this._isShownDownLoadImg;
            }
        }

        public bool IsShownDownLoadLblTip
        {
            set { this._isShownDownLoadLblTip = value; this.OnPropertyChanged("IsShownDownLoadLblTip"); }
            get
            {
                return this._isShownDownLoadLblTip;
            }
        }

        public bool IsShownViewLblTip
        {
            set { this._isShownViewLblTip = value; this.OnPropertyChanged("IsShownViewLblTip"); }
            get
            {
                return this._isShownViewLblTip;
            }
        }

        //定义接口要求实现的事件
        public event PropertyChangedEventHandler PropertyChanged;

        //定义实现接口的方法
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised; otherwise each handler
            // receives this object and the changed property's name.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
