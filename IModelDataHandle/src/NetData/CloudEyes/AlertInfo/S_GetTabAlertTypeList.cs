/*
 * Holds AlertTabInfo items from getTabAlertTypeList; unlike the other alert commands here, its
 * path is under /alert/conf, not /alert/alertinfo.
 */
using IModelDataHandle.ResponseModel.AlertInfo;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetTabAlertTypeList : NetDataBase
    {
        public List<AlertTabInfo> data;
        public S_GetTabAlertTypeList()
        {

        }
        //cmd id
        public static string _ID = "getTabAlertTypeList";
        public static string _URL = _proURLs + "/alert/conf/getTabAlertTypeList";
    }
}
