/*
 * Reply for the getUrlByTk call, whose url field arrives encrypted and is decrypted in place by
 * Init using NetConfig.appsecret.
 */
using DrareTra.Helpers;
using DrareTra.Net;
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GetUrlByTk_Pro : NetDataBase
    {
        public static string _ID = "getUrlByTk";
        public static string _URL = _proURLs + "/groupUser/getUrlByTk";
        public string url;
        public override void Init()
        {
            // Init overwrites the received value, so it has to run exactly once, while url still
            // holds the encrypted text.
            this.url = XXTeaHelper.Decrypt(url, NetConfig.appsecret);
        }
    }
}
