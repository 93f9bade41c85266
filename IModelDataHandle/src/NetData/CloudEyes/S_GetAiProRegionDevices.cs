using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// One page of the devices under a cloud-radio (AI pro) region.
    /// </summary>
    public class S_GetAiProRegionDevices : NetDataBase
    {
        public static string _ID = "getAiProRegionDevices";
        public static string _URL = _aiproURLs + "/tree/AIProRegion/getRegionDevices";

        public aiDevicePageRespDto data;
    }
}
