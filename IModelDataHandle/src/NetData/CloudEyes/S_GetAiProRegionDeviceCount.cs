using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// Device count per cloud-radio (AI pro) region code.
    /// </summary>
    public class S_GetAiProRegionDeviceCount : NetDataBase
    {
        public static string _ID = "getAiProRegionDeviceCount";
        public static string _URL = _aiproURLs + "/tree/AIProRegion/getDeviceCountByRegionIds";

        public List<RegionDeviceCountDto> data;
    }
}
