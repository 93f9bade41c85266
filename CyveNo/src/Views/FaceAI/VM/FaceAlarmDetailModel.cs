using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceAI.VM
{
    /// <summary>
    /// 人脸告警详情模型
    /// </summary>
    public class FaceAlarmDetailModel : ViewModelBase
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string msgId { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Despite the Url suffix, the two image properties hold loaded images and raise change
        /// notifications, so they can be set after the model is bound. The plain properties do not
        /// notify.
        /// </summary>
        private ImageSource _catchPatImageUrl;
        /// <summary>
        /// 抓拍图片
        /// </summary>
        public ImageSource CatchPatImageUrl
        {
            get { return _catchPatImageUrl; }
            set { _catchPatImageUrl = value; OnPropertyChanged(() => CatchPatImageUrl); }
        }

        private ImageSource _imageUrl;
        /// <summary>
        /// 人脸库图片
        /// </summary>
        public ImageSource ImageUrl
        {
            get { return _imageUrl; }
            set { _imageUrl = value; OnPropertyChanged(() => ImageUrl); }
        }

        /// <summary>
        /// 相似度
        /// </summary>
        public string Similarity { get; set; }

        /// <summary>
        /// 设备码
        /// </summary>
        public string DeviceCode { get; set; }

        /// <summary>
        /// 告警时间
        /// </summary>
        public string AlarmTime { get; set; }
    }
}
