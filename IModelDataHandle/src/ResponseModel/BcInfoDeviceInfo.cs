namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Device code and name only.
    /// </summary>
    public class   BcInfoDeviceInfo
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

    }
}
