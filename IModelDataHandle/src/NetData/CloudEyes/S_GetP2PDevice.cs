/*
 * P2P device reply in which data wraps a BODY object of connection settings: token, SDK version,
 * STUN and TURN addresses and credentials, and a custom-P2P flag.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetP2PDevice : NetDataBase
    {
        /// <summary>
        /// _ID is the type's full name from typeof, not a short literal like most replies here.
        /// </summary>
        public static string _ID = typeof(S_GetP2PDevice).ToString();
        public static string _URL = _proURLs + "/device/getP2PDevice";
        public GetP2PDeviceData data;
    }
    
    public class GetP2PDeviceData
    {
        public GetP2PDeviceBody BODY;
    }

    /// <summary>
    /// Every field starts as an empty string except StunUrl, which starts as null.
    /// </summary>
    public class GetP2PDeviceBody
    {
        public string P2PToken = "";
        public string SDKVersion = "";
        public string StunUrl;
        public string StunUrl2 = "";
        public string StunCredential = "";
        public string TurnUrl = "";
        public string TurnUsername = "";
        public string TurnCredential = "";
        public string CustomP2PEnabled = "";
    }
}
