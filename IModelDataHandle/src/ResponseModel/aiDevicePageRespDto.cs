/*
 * Page of Devices entries, each a code, name, status and online flag, with page number, size,
 * total count and total pages.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// AI设备统计响应Dto
    /// </summary>
    public class aiDevicePageRespDto
    {
        public List<Devices> deviceList;
        public int pageNo;
        public int pageSize;
        public int totalCount;
        public int totalPage;
    }
}
