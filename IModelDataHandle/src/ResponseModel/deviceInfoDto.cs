namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// The picture-storage flag here is named picStatus, while the other device DTOs name it
    /// picCloudStatus.
    /// </summary>
    public class DeviceInfoDto
    {
        /// <summary>
        /// 设备Id
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 设备区域
        /// </summary>
        public string deviceRegion;


        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备型号
        /// </summary>
        public string deviceModel;

        /// <summary>
        /// 以当前账号为根分析后 的设备分析路径和名称
        /// </summary>
        public string analysisTime;

        /// <summary>
        /// 1 用户版 2 集团(旧) 3 资源池版 4 融合版(b) 5 集团(新)
        /// </summary>
        public int cloudType;

        /// <summary>
        /// 纬度
        /// </summary>
        public string latitude;

        /// <summary>
        /// Location text.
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
        public bool picStatus;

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
