/*
 * Names the updateAlertReceiveSwitch command and its URL; the class declares nothing beyond the
 * static id and URL, so any reply data comes from NetDataBase.
 */
using IModelDataHandle.ResponseModel.AlertInfo;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_UpdateAlertReceiveSwitch : NetDataBase
    {
        public S_UpdateAlertReceiveSwitch()
        {

        }
        //cmd id
        public static string _ID = "updateAlertReceiveSwitch";
        public static string _URL = _proURLs + "/alert/alertinfo/updateAlertReceiveSwitch";

    }
}
