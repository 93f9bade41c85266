/*
 * Reply giving per-region device counts for the AI region tree, as a list of NetDataDeviceCountDto
 * entries.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAIDeviceCountByRegions : NetDataBase
    {
        public static string _ID = "getAIDeviceCountByRegions";
        public static string _URL = _aiproURLs+"/tree/AIRegion/getDeviceCountByRegions";
        public List<NetDataDeviceCountDto> data;
    }
}
