/*
 * Face deletion call whose identifier is deleteFace although its path ends in deleteUserFace.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_DeleteFace : NetDataBase
    {
        public static string _ID = "deleteFace";
        public static string _URL = _aiproURLs + "/face/deleteUserFace";
    }
}
