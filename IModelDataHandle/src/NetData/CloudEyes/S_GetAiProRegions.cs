using System.Collections.Generic;
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// Flat list of the cloud-radio (AI pro) regions of a user; the tree is rebuilt from pid and
    /// level.
    /// </summary>
    public class S_GetAiProRegions : NetDataBase
    {
        public static string _ID = "getAiProRegions";
        public static string _URL = _aiproURLs + "/tree/AIProRegion/getRegions";

        public List<AICusRegionDto> data;
    }
}
