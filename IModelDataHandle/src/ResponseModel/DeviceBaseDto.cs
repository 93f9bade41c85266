namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Base device fields used by PageDto lists.
    /// </summary>
    public class DeviceBaseDto
    {
        /// <summary>
        /// 设备名
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 设备型号
        /// </summary>
        public string deviceModel;

        /// <summary>
        /// 纬度
        /// </summary>
        public string latitude;

        /// <summary>
        /// 位置
        /// </summary>
        public string location;

        /// <summary>
        /// 厂商
        /// </summary>
        public string factoryId;

        /// <summary>
        /// 经度
        /// </summary>
        public string longitude;

        /// <summary>
        /// 在线状态
        /// </summary>
        public bool onlineStatus;

        /// <summary>
        /// 云存储状态
        /// </summary>
        public bool cloudStatus;

        /// <summary>
        /// 图片云存储状态
        /// </summary>
        public bool picCloudStatus;

        /// <summary>
        /// 三方可用状态
        /// </summary>
        public bool bandStatus;

        /// <summary>
        /// 设备来源标识 2手机 3萤石 4国标
        /// </summary>
        public int deviceSource;

        /// <summary>
        /// 版本信息
        /// </summary>
        public int fwVersion;

    }
}
