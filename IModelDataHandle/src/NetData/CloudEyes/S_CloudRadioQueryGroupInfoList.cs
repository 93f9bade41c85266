/*
 * Reply listing cloud radio groups, with the result wrapped in one CloudRadioQueryGroupInfoList
 * data object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioQueryGroupInfoList : NetDataBase
    {
        public static string _ID = "CloudRadioQueryGroupInfoList";
        public static string _URL = _aiproURLs + "/group/queryGroupInfoList";
        public CloudRadioQueryGroupInfoList data;
    }
}
