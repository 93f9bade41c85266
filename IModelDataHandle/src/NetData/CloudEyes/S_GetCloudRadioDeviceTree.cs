/*
 * Cloud radio device tree reply from the getCusRegions path, reading regions as an array of
 * AICusRegionDto.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCloudRadioDeviceTree : NetDataBase
    {
        public static string _ID = "getCusRegions";

        public static string _URL = _aiproURLs + "/tree/AICusRegion/getCusRegions";

        public AICusRegionDto[] data;
    }
}
