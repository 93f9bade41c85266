using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// 账号设备列表 响应
    /// </summary>
    public class PageDto
    {
        /// <summary>
        /// 返回列表 ?
        /// </summary>
        public List<DeviceBaseDto> list;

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
    }
}
