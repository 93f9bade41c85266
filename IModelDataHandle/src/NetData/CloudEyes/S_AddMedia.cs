/*
 * Media addition call on _aiproURLs, with no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_AddMedia : NetDataBase
    {
        public static string _ID = "addMedia";
        public static string _URL = _aiproURLs + "/media/addMedia";
    }
}
