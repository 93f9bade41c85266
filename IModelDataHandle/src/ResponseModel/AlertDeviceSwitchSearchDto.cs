namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Switch state for one device as returned by a search.
    /// </summary>
    public class AlertDeviceSwitchSearchDto
    {
        /// <summary>
        /// 开关状态描述ID
        /// </summary>
        public int switchStatus;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

    }


}
