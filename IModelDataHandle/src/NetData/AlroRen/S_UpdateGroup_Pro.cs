/*
 * Group update call that reads back an integer groupId.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_UpdateGroup_Pro : NetDataBase
    {
        public static string _ID = "updateGroupInfo";
        public static string _URL = _proURLs + "/groupUser/updateGroupInfo";
        public int groupId;
    }
}
