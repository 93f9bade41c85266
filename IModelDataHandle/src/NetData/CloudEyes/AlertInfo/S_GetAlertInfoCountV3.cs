/*
 * Holds the getAlertInfoCountV3 reply, whose data is one MsgNotReadTotalCountDto; _URL appends the
 * /alert/alertinfo path to _proURLs.
 */
using IModelDataHandle.ResponseModel.AlertInfo;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetAlertInfoCountV3 : NetDataBase
    {
        public MsgNotReadTotalCountDto data;

        public S_GetAlertInfoCountV3()
        {

        }
        //cmd id
        public static string _ID = "getAlertInfoCountV3";
        public static string _URL = _proURLs + "/alert/alertinfo/getAlertInfoCountV3";

    }
}
