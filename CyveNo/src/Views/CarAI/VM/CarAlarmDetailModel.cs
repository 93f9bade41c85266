using CyveNo.ViewModels;

namespace CyveNo.Views.CarAI.VM
{
    /// <summary>
    /// Detail of one plate alarm. Only the two images notify the view when they change.
    /// </summary>
    public class CarAlarmDetailModel : ViewModelBase
    {
        /// <summary>
        /// 消息id
        /// </summary>
        public string msgId { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 背景图片
        /// </summary>
        public System.Windows.Media.ImageSource CarImageUrl
        {
            get { return _carImageUrl; }
            // Only this image and BgImageUrl raise change notification; the string and flag
            // properties are read once when bound, so later changes to them do not refresh the
            // view.
            set { _carImageUrl = value; this.OnPropertyChanged(() => CarImageUrl); }
        }

        /// <summary>
        /// 底图
        /// </summary>
        public System.Windows.Media.ImageSource BgImageUrl
        {
            get { return _bgImageUrl; }
            set { _bgImageUrl = value; this.OnPropertyChanged(() => BgImageUrl); }
        }

        /// <summary>
        /// 产生告警摄像头编码
        /// </summary>
        public string DeviceCode { get; set; }

        /// <summary>
        /// 告警发生时间
        /// </summary>
        public string AlarmTime { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 是否黑名单
        /// </summary>
        public bool IsBlackType { get; set; }

        /// <summary>
        /// 告警人员姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        private System.Windows.Media.ImageSource _carImageUrl;
        private System.Windows.Media.ImageSource _bgImageUrl;
    }
}
