/*
 * Command id and endpoint for setting a device's volume; the reply adds no payload fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 设置设备音量应答：请求带 deviceCode、volumeSize（0~100），与 S_GetCameraVolume 成对。
    /// </summary>
    public class S_SetCameraVolume : NetDataBase
    {
        public static string _ID = "setCameraVolume";
        public static string _URL = _proURLs + "/device/setCameraVolume";
    }
}
