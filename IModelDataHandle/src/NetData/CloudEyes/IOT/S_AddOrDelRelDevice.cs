/*
 * Reply model for linking cameras to an IoT device or unlinking them; it has only the static
 * command id and endpoint.
 */
namespace IModelDataHandle.NetData.CloudEyes.IOT
{
    /// <summary>
    /// 为iot设备添加或删除联动的摄像头
    /// </summary>
    public class S_AddOrDelRelDevice : NetDataBase
    {
        public S_AddOrDelRelDevice()
        {

        }
        //cmd id
        public static string _ID = "addOrDelRelDevice";
        public static string _URL = _proURLs + "/iot/device/addOrDelRelDevice";
    }
}
