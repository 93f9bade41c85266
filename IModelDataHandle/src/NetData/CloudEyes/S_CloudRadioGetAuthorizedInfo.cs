/*
 * Reply for fetching cloud radio authorization info, carried in a single GetInfoData object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioGetAuthorizedInfo : NetDataBase
    {
        public static string _ID = "CloudRadioGetAuthorizedInfo";
        public static string _URL = _aiproURLs + "/user/log/getInfo";
        public GetInfoData data;
    }
}
