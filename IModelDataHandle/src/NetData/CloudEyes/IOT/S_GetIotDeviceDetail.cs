/*
 * Reply model for IoT device details looked up by device code. Its data is a list of
 * IotDeviceDetailDto, since several device codes can be asked for at once.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.IOT
{
    /// <summary>
    /// 按设备码（deviceCodes）查询iot设备详情
    /// </summary>
    public class S_GetIotDeviceDetail : NetDataBase
    {
        public List<IotDeviceDetailDto> data;

        public S_GetIotDeviceDetail()
        {

        }
        //cmd id
        public static string _ID = "getIotDeviceDetail";
        public static string _URL = _proURLs + "/iot/device/getIotDeviceDetail";
    }
}
