/*
 * Holds the getImgByIds reply as a Dictionary of string keys to string values in data, under the
 * /alert/alertinfo path.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetImgByIds : NetDataBase
    {
        public Dictionary<string, string> data;

        public S_GetImgByIds()
        {

        }
        //cmd id
        public static string _ID = "getImgByIds";
        public static string _URL = _proURLs + "/alert/alertinfo/getImgByIds";
    }
}
