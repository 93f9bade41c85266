/*
 * Reply shape for the picture list call. total and num arrive as strings rather than numbers, the
 * picture entries sit in body, and sortArr holds string keys.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GetPictureList_Pro : NetDataBase
    {
        public static string _ID = "getPictureList";
        public static string _URL = _proURLs + "/car/getPictureList";
        public string total;
        public string num;
        public List<string> sortArr;
        public List<PicInfo> body;
    }
}
