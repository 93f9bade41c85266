namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Both status members are nullable.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备在线状态
        /// </summary>
        public bool? onlineStatus;

        /// <summary>
        /// 设备发送状态 代表了这个设备播放的情况如何
        /// </summary>
        public int? sendStatus;


    }
}
