    /*
     * Holds the getAlertInfoDetailV3 reply as one AlertInfoDetailDto in data; the command id and
     * _URL are static fields set once per type.
     */
    using IModelDataHandle.ResponseModel.AlertInfo;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetAlertInfoDetailV3 : NetDataBase
    {
        public AlertInfoDetailDto data;

        public S_GetAlertInfoDetailV3()
        {

        }
        //cmd id
        public static string _ID = "getAlertInfoDetailV3";
        public static string _URL = _proURLs + "/alert/alertinfo/getAlertInfoDetailV3";

    }
}
