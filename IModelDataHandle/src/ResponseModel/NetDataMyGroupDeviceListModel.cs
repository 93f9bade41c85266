namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Device in a shared group; factoryId and deviceTypeId are object.
    /// </summary>
    public class NetDataMyGroupDeviceListModel
    {
        public object deviceTypeId;

        public string deviceArea;

        public object factoryId;

        public string latitude;

        public string cteiCode;

        public string deviceCode;

        public string deviceName;

        public string deviceModel;

        public string location;


        /// <summary>
        /// //创建者
        /// </summary>
        public string importAccount;

        /// <summary>
        /// //创建时间
        /// </summary>
        public string importTime;

        /// <summary>
        /// 设备密码
        /// </summary>
        public string devicePassword;

        /// <summary>
        /// 经度
        /// </summary>
        public string longitude;

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool onlineStatus;

        /// <summary>
        /// 是否使用云能力
        /// </summary>
        public bool cloudStatus;

        /// <summary>
        /// 是否打开用能力开关
        /// </summary>
        public bool bandStatus;

        /// <summary>
        /// 设备来源
        /// </summary>
        public int deviceSource;

        /// <summary>
        /// 语音播放标识
        /// </summary>
        public string voicePlayFlag;

        /// <summary>
        /// 设备版本
        /// </summary>
        public string deviceVersion;

        /// <summary>
        /// 云台能力支持标识
        /// </summary>
        public string ptzAbility;

        /// <summary>
        /// 设备返回状态
        /// </summary>
        public int deviceType;

        /// <summary>
        /// 设备功能集
        /// </summary>
        public NetDataFeatureSet featureSet;

        /// <summary>
        /// 水印
        /// </summary>
        public object waterMark;

        /// <summary>
        /// 代表了机器型号
        /// </summary>
        public int fwVersion;

    }
}
