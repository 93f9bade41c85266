/*
 * Reply shape for the video security code call, returned entirely as flat string fields: camera
 * and dormancy status, videoSecretName, videoSecretKey, ddns, device type and a voice play flag.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GetTroopVideoSecurityCode_Pro : NetDataBase
    {
        public static string _ID = "getTroopVideoSecurityCode";
        public static string _URL = _proURLs + "/videoPro/getTroopVideoSecurityCode";
        public string cameraStatus;
        public string dormancyStatus;
        public string videoSecretName;
        public string videoSecretKey;
        public string ddns;
        public string deviceType;
        public string voicePlayFlag;
    }
}
