namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// 设备到期账号 信息
    /// </summary>
    public class NetDataDeviceDto
    {
        /// <summary>
        /// //设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// //设备名称
        /// </summary>
        public string name;

        /// <summary>
        /// 0离线 1在线
        /// </summary>
        public int? onlineStatus;

        /// <summary>
        /// 0 否  1 是
        /// </summary>
        public int? cloudStatus;

        /// <summary>
        /// 0 正常 1 不可操作
        /// </summary>
        public int? optionStatus;
    }
}
