/*
 * Voice gateway reply whose data carries wss, sessionId and token strings in
 * GetGatewayByVoiceData.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetGatewayByVoice : NetDataBase
    {
        public static string _ID = "getGatewayByVoice";
        public static string _URL = _proURLs + "/devicePro/cloudBroadcast/getGatewayByVoice";
        public GetGatewayByVoiceData data;
    }
    
    
    
    /// <summary>
    /// All three fields have no initializer, so each is null until assigned.
    /// </summary>
    public class GetGatewayByVoiceData
    {
        public string wss;
        public string sessionId;
        public string token;
    }
}
