/*
 * Face sending call on the _proURLs base with no response fields.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_SendFace_Pro : NetDataBase
    {
        public static string _ID = "sendFace";
        public static string _URL = _proURLs + "/ai/sendFace";
    }
}
