/*
 * Names the updateDeviceLocationInfo command and its /device URL; no reply fields are declared
 * beyond the static id and URL.
 */
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_UpdateDeviceLocationInfo : NetDataBase
    {
        public S_UpdateDeviceLocationInfo()
        {
        }
        //cmd id
        public static String _ID = "updateDeviceLocationInfo";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/device/updateDeviceLocationInfo";
    }
}
