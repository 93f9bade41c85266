namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// 设备数量信息 用于统计上课区域设备数量情况
    /// </summary>
    public class DeviceCountDto
    {
        /// <summary>
        /// 对应的客户区域Id
        /// </summary>
        public long cusRegionId;

        /// <summary>
        /// 设备数量
        /// </summary>
        public int deviceCount;
    }
}
