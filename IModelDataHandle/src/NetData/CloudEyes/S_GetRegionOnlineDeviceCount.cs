/*
 * Reply giving online device counts per region, as a list of DeviceOnlineCountDto entries.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetRegionOnlineDeviceCount : NetDataBase
    {
        public static string _ID = "getRegionOnlineDeviceCount";
        public static string _URL = _proURLs + "/region/getRegionOnlineDeviceCount";
        public List<DeviceOnlineCountDto> data;
    }
}
