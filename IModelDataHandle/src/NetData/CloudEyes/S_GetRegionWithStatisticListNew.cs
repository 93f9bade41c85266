/*
 * Reply listing regions with device statistics as RegionDeviceCountDto entries, taken from the New
 * variant of the region path.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetRegionWithStatisticListNew : NetDataBase
    {
        public static string _ID = "getRegionWithStatisticListNew";
        public static string _URL = _proURLs + "/region/getRegionWithStatisticListNew";
        public List<RegionDeviceCountDto> data;
    }
}
