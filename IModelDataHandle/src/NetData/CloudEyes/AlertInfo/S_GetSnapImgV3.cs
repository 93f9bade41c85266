/*
 * Holds the getSnapImgV3 reply, where data is a single string rather than a model object, at the
 * /alert/alertinfo path.
 */
using IModelDataHandle.ResponseModel.AlertInfo;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetSnapImgV3 : NetDataBase
    {
        public string data;

        public S_GetSnapImgV3()
        {

        }
        //cmd id
        public static string _ID = "getSnapImgV3";
        public static string _URL = _proURLs + "/alert/alertinfo/getSnapImgV3";

    }
}
