/*
 * Reply for the addDeviceToBc call, with its result nested in an AddDeviceToBC data object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_AddDeviceToBc : NetDataBase
    {
        public static string _ID = "addDeviceToBc";
        public static string _URL = _aiproURLs + "/bc/addDeviceToBc";
        public AddDeviceToBC data;
    }
}
