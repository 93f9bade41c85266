/*
 * Command id and endpoint for switching an iot device's linked camera snapshot and video popup;
 * the reply adds no fields.
 */
namespace IModelDataHandle.NetData.CloudEyes.IOT
{
    /// <summary>
    /// 设置iot设备联动的摄像头是否抓拍、是否弹出视频
    /// </summary>
    public class S_SetIotCapAndVideo : NetDataBase
    {
        public S_SetIotCapAndVideo()
        {

        }
        //cmd id
        public static string _ID = "setIotCapAndVideo";
        public static string _URL = _proURLs + "/iot/device/setIotCapAndVideo";
    }
}
