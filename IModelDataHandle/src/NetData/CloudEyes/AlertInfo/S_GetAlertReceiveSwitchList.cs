/*
 * Reads the alert receive switches: data wraps an AlertSwtich, whose alertSwitchList holds
 * AlertSwitchList entries, each with an alert type, a status and a display name, all read as plain
 * values.
 */
using IModelDataHandle.ResponseModel.AlertInfo;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetAlertReceiveSwitchList : NetDataBase
    {
        public AlertSwtich data;

        public S_GetAlertReceiveSwitchList()
        {

        }
        //cmd id
        public static string _ID = "getAlertReceiveSwitchList";
        public static string _URL = _proURLs + "/alert/alertinfo/getAlertReceiveSwitchList";

    }

    public class AlertSwtich
    {
        public List<AlertSwitchList> alertSwitchList;
    }
    public class AlertSwitchList 
    {
        public int alertType;
        public int status;
        public string alertName;
    }
}
