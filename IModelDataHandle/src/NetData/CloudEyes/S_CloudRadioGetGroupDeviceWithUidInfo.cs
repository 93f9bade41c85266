/*
 * Has the same address and GetGroupDeviceInfo payload as S_CloudRadioGetGroupDeviceInfo, and is
 * told apart from it only by its own _ID value.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioGetGroupDeviceWithUidInfo : NetDataBase
    {
        public static string _ID = "getCloudRadioGroupDeviceWithUidInfo";
        public static string _URL = _aiproURLs + "/group/getGroupDeviceInfo";
        public GetGroupDeviceInfo data;
    }
}
