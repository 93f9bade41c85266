/*
 * Holds one entry of the video list: the identifiers sent when that entry is requested, its
 * yyyy-MM-dd date for display, and the URL and duration in seconds stored after a request
 * succeeds.
 */
namespace CyveNo.ViewModels
{
    /// <summary>
    /// 视频照片列表项
    /// </summary>
    public class VideoPhotoItem : ViewModelBase
    {
        public string recordId;
        private string dateTime;
        public string VideoDateTime
        {
            get { return dateTime; }
            set
            {
                dateTime = value;
                OnPropertyChanged(() => VideoDateTime);
            }
        }
        /// <summary>
        /// Raises change notification; within these two classes it is set only for the first entry
        /// when the list loads.
        /// </summary>
        private bool _isSelected;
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
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName;
        /// <summary>
        /// 视屏播放地址
        /// </summary>
        public string videoUrl;
        /// <summary>
        /// 视频时长
        /// </summary>
        public string videoDuration;
        /// <summary>
        /// 查询当前时间秒
        /// </summary>
        public string dateTimeSecond;
    }
}
