/*
 * P2P registration reply. data holds METHOD, SEQID and CODE strings plus a BODY with the client
 * identity, signaling settings and expiry time.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetP2PDeviceRegister : NetDataBase
    {
        public static string _ID = typeof(S_GetP2PDeviceRegister).ToString();
        public static string _URL = _proURLs + "/device/getP2PDeviceRegister";
        public GetP2PDeviceRegisterData data;
    }
    
    /// <summary>
    /// CODE is kept as a string, so status checks compare text rather than numbers.
    /// </summary>
    public class GetP2PDeviceRegisterData
    {
        public string METHOD;
        public string SEQID;
        public string CODE;
        public GetP2PDeviceRegisterBody BODY;
    }

    /// <summary>
    /// Every field here starts as an empty string, so an unassigned one reads as empty rather than
    /// null.
    /// </summary>
    public class GetP2PDeviceRegisterBody
    {
        public string ClientID = "";
        public string ClientToken = "";
        public string SignalingAddr = "";
        public string SignalingEncType = "";
        public string SignalingEncKey = "";
        public string SignalingEncLoad = "";
        public string SignalingTimeOut = "";
        public string ExpiryTime = "";
    }
}
