/*
 * Group deletion call on _proURLs, declaring no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_DeleteGroup : NetDataBase
    {
        public static string _ID = "deleteGroup";
        public static string _URL = _proURLs + "/group/deleteGroup";
    }
}
