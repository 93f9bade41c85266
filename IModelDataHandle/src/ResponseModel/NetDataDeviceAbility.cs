using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Device ability; most flags are strings, and channelAbility holds one ability per bit.
    /// </summary>
    public class NetDataDeviceAbility
    {
        /// <summary>
        /// //设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// //设备类别
        /// </summary>
        public string deviceType;

        /// <summary>
        /// //语音播放标识
        /// </summary>
        public string voicePlayFlag;

        /// <summary>
        /// //设备版本
        /// </summary>
        public string deviceVersion;

        /// <summary>
        /// //设备型号
        /// </summary>
        public string deviceModel;

        /// <summary>
        /// //设备Cte编码
        /// </summary>
        public string cTei;

        /// <summary>
        /// //设备3A能力
        /// </summary>
        public string ptzAbility;

        /// <summary>
        /// //电子变倍标识
        /// </summary>
        public string zoomFlag;

        /// <summary>
        /// //电子聚焦标识
        /// </summary>
        public string focalFlag;

        /// <summary>
        /// //是否支持国标
        /// </summary>
        public string gat1400;

        /// <summary>
        /// 与设备一起购买的能力??
        /// </summary>
        public int bingSelf;

        /// <summary>
        /// 摄像机通道能力，能力以二进制编码每一个位代表一个具体能力项目
        /// </summary>
        public int channelAbility;

        public string sdkVersion;

        public AiAblityDTO aiAblity;

        /// <summary>
        /// 设备状态(是否锁定)，0为锁定,1为未锁定
        /// </summary>
        public int deviceStatus = 1;

    }
}
