using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Paged cascade-code result; useDeviceCount and deviceCount are totals for the whole result,
    /// not per page.
    /// </summary>
    public class CasacdeCodeNew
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
        /// 已用总能力
        /// </summary>
        public int useDeviceCount;

        /// <summary>
        /// 总设备数
        /// </summary>
        public int deviceCount;

        /// <summary>
        /// 区域级联编码列表
        /// </summary>
        public string cascadeRegion;

        /// <summary>
        /// 设备级联编码列表
        /// </summary>
        public string cascadeDevice;

        /// <summary>
        /// 级联编码 集合
        /// </summary>
        public List<CascadeCodeList> cascadeCodeList;

    }
}
