/*
 * Cloud radio authorization call on _aiproURLs, with no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioAuthorized : NetDataBase
    {
        public static string _ID = "CloudRadioAuthorized";
        public static string _URL = _aiproURLs + "/user/log/authorized";
    }
}
