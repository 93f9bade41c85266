namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// One page of devices from the cloud side.
    /// </summary>
    public class EndCloudPageDto
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int pageNo;

        /// <summary>
        /// 页大小
        /// </summary>
        public int pageSize;

        /// <summary>
        /// 总 数量
        /// </summary>
        public int totalCount;

        /// <summary>
        /// 总 页码
        /// </summary>
        public int totalPage;

        /// <summary>
        /// 云端在线设备列表
        /// </summary>
        public DeviceInfoDto[] endCloudDeviceList;
    }
}
