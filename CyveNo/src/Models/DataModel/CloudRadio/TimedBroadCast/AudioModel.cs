/*
 * Holds one audio item's media id, list order, play length and file size on top of the inherited
 * CameraItemVM members. Each setter stores the value and then passes a lambda naming the property
 * to OnPropertyChanged.
 */
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.TimedBroadCast
{
    /// <summary>
    /// 语音数据模型
    /// </summary>
    public class AudioModel : CameraItemVM
    {
        /// <summary>
        /// Every setter here assigns without comparing, so writing an equal value still calls
        /// OnPropertyChanged.
        /// </summary>
        private string _mediaId;
        /// <summary>
        /// 媒体Id
        /// </summary>
        public string MediaId
        {
            get => _mediaId;
            set
            {
                _mediaId = value;
                OnPropertyChanged(() => this.MediaId);
            }
        }

        /// <summary>
        /// Sequence is kept as a string, so an ordinal string comparison ranks "10" ahead of "9";
        /// parse it before ordering numerically.
        /// </summary>
        private string _sequence;
        /// <summary>
        /// 列表排序
        /// </summary>
        public string Sequence
        {
            get => _sequence;
            set
            {
                _sequence = value;
                OnPropertyChanged(() => this.Sequence);
            }
        }

        private double _playDuration;
        /// <summary>
        /// 播放长度
        /// </summary>
        public double PlayDuration
        {
            get => _playDuration;
            set
            {
                _playDuration = value;
                OnPropertyChanged(() => this.PlayDuration);
            }
        }

        private double _fileSize;
        /// <summary>
        /// 文件大小
        /// </summary>
        public double FileSize
        {
            get => _fileSize;
            set
            {
                _fileSize = value;
                OnPropertyChanged(() => this.FileSize);
            }
        }
    }
}
