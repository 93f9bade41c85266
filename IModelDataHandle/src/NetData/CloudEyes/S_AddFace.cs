/*
 * Add-face call whose address joins _BaseURLs with two literal path segments.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_AddFace : NetDataBase
    {
        public static string _ID = "addFace";
        public static string _URL = _BaseURLs+"/proapp"+"/face/addFace";
    }
}
