/*
 * Reply of the tag-based device filter: one page of matching devices, the uuId of this filter run,
 * and the lastId cursor for the next page.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 按标签筛选设备应答；按 lastId 游标分页，lastId 为 -1 表示没有更多
    /// </summary>
    public class S_DeviceFilterSelect : NetDataBase
    {
        public DeviceFilterSelectDto data;

        //cmd id
        public static string _ID = "deviceFilterSelect";
        public static string _URL = _proURLs + "/deviceFilter/select";
    }

    public class DeviceFilterSelectDto
    {
        /// <summary>
        /// 本次筛选的标识，统计总数时带上
        /// </summary>
        public string uuId;
        /// <summary>
        /// Send this back with the next select request to continue after this page, and stop once
        /// it is -1.
        /// </summary>
        public long lastId;
        public List<DeviceFilterItemDto> deviceFilterList;
    }

    public class DeviceFilterItemDto
    {
        public string deviceCode;
        public string deviceName;
        public string fullPath;
        /// <summary>
        /// 1在线 其他离线
        /// </summary>
        public int onlineStatus;
    }
}
