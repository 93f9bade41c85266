/*
 * Reply for the catchPatDetails call. It gives the device code and name at the top level and the
 * picture in one PicInfo body.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CatchPatDetails : NetDataBase
    {
        public static string _ID = "catchPatDetails";
        public static string _URL = _aiproURLs + "/face/catchPatDetails";
        public string deviceCode;
        public string deviceName;
        public PicInfo body;
    }
}
