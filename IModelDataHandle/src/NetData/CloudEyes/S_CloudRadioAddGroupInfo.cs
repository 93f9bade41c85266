/*
 * Reply for adding a cloud radio group, returning a GroupId data object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioAddGroupInfo : NetDataBase
    {
        public static string _ID = "CloudRadioAddGroupInfo";
        public static string _URL = _aiproURLs + "/group/addGroupInfo";
        public GroupId data;
    }
}
