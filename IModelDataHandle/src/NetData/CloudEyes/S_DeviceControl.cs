/*
 * Names the deviceControl command with its /device path; the class declares no reply fields, only
 * the static id and URL.
 */
using IModelDataHandle.ResponseModel;
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_DeviceControl : NetDataBase
    {
        public S_DeviceControl()
        {
        }
        //cmd id
        public static String _ID = "deviceControl";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/device/deviceControl";


    }
}
