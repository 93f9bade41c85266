/*
 * Holds one patrol daily record: row index, record id, device code, captured frame and time text.
 * Video quality appears three ways: as message text, as a raw code and as a VideoQualityChoice
 * value. Each setter stores the value and calls OnPropertyChanged. The nested enum gives the
 * quality codes names.
 */
using System;
using System.Linq;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.Patrol
{
    /// <summary>
    /// 统计视频回放界面数据模型
    /// </summary>
    public class DailyModel : ViewModelBase
    {
        //序号
        private int _index;
        /// <summary>
        /// An int here, unlike the string Index of message records, so it orders numerically.
        /// </summary>
        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                OnPropertyChanged(() => this.Index);
            }
        }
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
        //设备码
        private string _deviceCode;
        public string DeviceCode
        {
            get => _deviceCode;
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => this.DeviceCode);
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
        /// <summary>
        /// Set independently of VideoQuality; nothing here converts between them. A fresh instance
        /// holds 0, which is Blur's number, while VideoQuality starts at Normal.
        /// </summary>
        private int _videoQualityCode;
        public int VideoQualityCode
        {
            get => _videoQualityCode;
            set
            {
                _videoQualityCode = value;
                OnPropertyChanged(() => this.VideoQualityCode);
            }
        }

        /// <summary>
        /// Casting a code gives the matching member; for example, (VideoQualityChoice)7 is
        /// NoPictrue. An unlisted code such as 6 still casts without error, and its ToString is
        /// "6".
        /// </summary>
        private VideoQualityChoice _videoQuality = VideoQualityChoice.Normal;
        public VideoQualityChoice VideoQuality
        {
            get => _videoQuality;
            set
            {
                _videoQuality = value;
                OnPropertyChanged(() => this.VideoQuality);
            }
        }

        //视频质量诊断code
        public enum VideoQualityChoice
        {
            /// <summary>
            /// -1 marks no diagnosed problem. The numbers run 0 to 5 and then jump to 7, so 6 has
            /// no name.
            /// </summary>
            Normal = -1,
            /// <summary>模糊</summary>
            Blur = 0,
            /// <summary>偏色</summary>
            Color = 1,
            /// <summary>噪声点(雪花)</summary>
            Snow = 2,
            /// <summary>过/欠曝光</summary>
            OverExposure = 3,
            /// <summary>遮挡</summary>
            Shelter = 4,
            /// <summary>视频抖动</summary>
            Stripe = 5,
            /// <summary>视频冻结</summary>
            NoPictrue = 7
        }
    }
}
