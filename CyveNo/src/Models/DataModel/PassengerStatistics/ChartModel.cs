/*
 * Holds one sampled entry for the statistics playback view: record id, captured frame image, time
 * text and video quality message. Each setter calls OnPropertyChanged after storing the value.
 */
using System;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.PassengerStatistics
{
    /// <summary>
    /// 统计视频回放界面数据模型
    /// </summary>
    public class ChartModel:ViewModelBase
    {
        //样本ID
        private string _recordId;
        public string RecordId
        {
            get => _recordId;
            set
            {
                _recordId = value;
                OnPropertyChanged(() => this.RecordId);
            }
        }
        //截帧图片
        private System.Windows.Media.ImageSource _patrolPic;
        public System.Windows.Media.ImageSource PatrolPic
        {
            get => _patrolPic;
            set
            {
                _patrolPic = value;
                OnPropertyChanged(() => this.PatrolPic);
            }
        }
        //时间
        private string _dateTime;
        /// <summary>
        /// Time is held as a preformatted string, so no parsing or time-zone handling happens here.
        /// Within the class the name DateTime means this property, not System.DateTime.
        /// </summary>
        public string DateTime
        {
            get => _dateTime;
            set
            {
                _dateTime = value;
                OnPropertyChanged(() => this.DateTime);
            }
        }

        //视频质量诊断
        private string _videoQualityMsg;
        public string VideoQualityMsg
        {
            get => _videoQualityMsg;
            set
            {
                _videoQualityMsg = value;
                OnPropertyChanged(() => this.VideoQualityMsg);
            }
        }
    }
}
