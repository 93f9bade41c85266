/*
 * Group device reply for cloud radio. It shares its address and response shape with
 * S_CloudRadioGetGroupDeviceWithUidInfo and differs only in _ID.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioGetGroupDeviceInfo : NetDataBase
    {
        public static string _ID = "getCloudRadioGroupDeviceInfo";
        public static string _URL = _aiproURLs + "/group/getGroupDeviceInfo";
        public GetGroupDeviceInfo data;
    }
}
