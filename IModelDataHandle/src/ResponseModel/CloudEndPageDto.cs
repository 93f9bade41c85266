namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// One page of online devices newly added at the root.
    /// </summary>
    public class CloudEndPageDto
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
        /// 根目录新增在线设备
        /// </summary>
        public DeviceInfoDto[] cloudEndDeviceList;
    }
}
