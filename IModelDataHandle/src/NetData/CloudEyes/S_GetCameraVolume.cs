/*
 * Camera volume reply under _proURLs, with its payload in one CameraVolumeRespDto.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCameraVolume : NetDataBase
    {
        public static string _ID = "getCameraVolume";
        public static string _URL = _proURLs + "/device/getCameraVolume";
        public CameraVolumeRespDto data;
    }
}
