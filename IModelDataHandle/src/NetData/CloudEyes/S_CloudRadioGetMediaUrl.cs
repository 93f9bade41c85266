/*
 * Reply for the getMediaUrl call, with its payload wrapped in a GetMediaUrl object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioGetMediaUrl : NetDataBase
    {
        public static string _ID = "cloudRadioGetMediaUrl";
        public static string _URL = _aiproURLs + "/media/getMediaUrl";
        public GetMediaUrl data;
    }
}
