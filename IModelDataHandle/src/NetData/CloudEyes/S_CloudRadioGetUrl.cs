/*
 * Reply for the getUrl media call, with its payload wrapped in a GetUrl object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioGetUrl : NetDataBase
    {
        public static string _ID = "cloudRadioGetUrl";

        public static string _URL = _aiproURLs + "/media/getUrl";

        public GetUrl data;
    }
}
