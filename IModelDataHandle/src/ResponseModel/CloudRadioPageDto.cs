using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// One page of broadcast devices.
    /// </summary>
    public class CloudRadioPageDto
    {
        /// <summary>
        /// 分页列表
        /// </summary>
        public List<CloudRadioDeviceBaseDto> deviceList;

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
