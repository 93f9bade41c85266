/*
 * Alert list reply whose data is a list of NetDataAlertInfoDto rows, with the row type declared
 * next to it.
 */
using System.Collections.Generic;
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAlertInfoList : NetDataBase
    {
        public static string _ID = "getAlertInfoList";
        public static string _URL = _proURLs + "/alert/alertinfo/getAlertInfoList";
        public List<NetDataAlertInfoDto> data;
    }

    /// <summary>
    /// status and alertType are integers while both timestamps stay strings, so any date handling
    /// must parse them first.
    /// </summary>
    public class NetDataAlertInfoDto
    {
        public string id;
        public string deviceCode; 
        public string deviceName; 
        public int status; 
        public string content;
        public int alertType; 
        public string createTime; 
        public string updateTime;
    }
}
