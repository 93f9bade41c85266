/*
 * Reply shape for the face switch query, whose only payload is an integer status.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GetFaceSwitch_Pro : NetDataBase
    {
        public static string _ID = "getFaceSwitch";
        public static string _URL = _proURLs + "/ai/getFaceSwitch";
        public int status;
    }
}
