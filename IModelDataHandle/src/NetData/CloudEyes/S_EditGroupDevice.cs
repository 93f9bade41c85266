/*
 * Group device edit call on _proURLs that declares no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_EditGroupDevice : NetDataBase
    {
        public static string _ID = "editGroupDevice";
        public static string _URL = _proURLs + "/group/editGroupDevice";
    }
}
