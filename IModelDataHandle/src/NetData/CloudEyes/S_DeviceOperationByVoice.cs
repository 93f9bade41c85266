/*
 * Voice-driven device operation call under the cloudBroadcast path of _proURLs, with no response
 * fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_DeviceOperationByVoice : NetDataBase
    {
        public static string _ID = "deviceOperationByVoice";
        public static string _URL = _proURLs + "/devicePro/cloudBroadcast/deviceOperationByVoice";
    }
}
