/*
 * Car device list reply that shares the address of S_GetAIDeviceListByPage but reads deviceList as
 * a top-level array.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCarAIDeviceList : NetDataBase
    {
        public static string _ID = "getCarAIDeviceList";
        public static string _URL = _aiproURLs+"/tree/AIRegion/getDeviceListByPage";
        public NetDataDeviceList[] deviceList;
    }
}
