namespace IModelDataHandle.NetData.CloudEyes.IOT
{
    /// <summary>
    /// iot设备详情
    /// </summary>
    public class IotDeviceDetailDto
    {
        public string deviceCode;

        public string deviceName;

        public string deviceModel;

        /// <summary>
        /// 在线状态 1在线
        /// </summary>
        public int onlineStatus;

        /// <summary>
        /// 设备位置
        /// </summary>
        public string location;

        public string longitude;

        public string latitude;

        /// <summary>
        /// 设备类型, "3" 为毫米波设备
        /// </summary>
        public string deviceType;

        /// <summary>
        /// 设备的CTEI码
        /// </summary>
        public string ctei;

        public string imei;

        /// <summary>
        /// 设备的两个MAC地址
        /// </summary>
        public string MAC1;

        public string MAC2;
    }
}
