/*
 * Reply shape for the getSingleDeviceInfo call, holding the whole device record in one
 * NetDataSingleDevice object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GetSingleDeviceInfo_Pro : NetDataBase
    {
        public static string _ID = "getSingleDeviceInfo";
        public static string _URL = _proURLs + "/devicePro/getSingleDeviceInfo";
        public NetDataSingleDevice deviceInfo;
    }
}
