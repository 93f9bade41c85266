/*
 * Reply for updating a cloud radio group. It returns a GroupId object, the same payload type used
 * for group creation.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioUpdateGroupInfo : NetDataBase
    {
        public static string _ID = "cloudRadioUpdateGroupInfo";
        public static string _URL = _aiproURLs + "/group/updateGroupInfo";
        public GroupId data;
    }
}
