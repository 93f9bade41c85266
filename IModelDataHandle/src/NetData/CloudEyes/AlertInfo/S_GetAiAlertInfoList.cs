/*
 * Holds one page of AI alerts from getAiAlertInfoList as AlertInfoDto items with page values; _URL
 * joins _proURLs and the path once, when the type initializes.
 */
using IModelDataHandle.ResponseModel.AlertInfo;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetAiAlertInfoList : NetDataBase
    {
        public List<AlertInfoDto> data;

        public int pageSize;

        public int pageNo;

        public long total;

        public S_GetAiAlertInfoList()
        {

        }
        //cmd id
        public static string _ID = "getAiAlertInfoList";
        public static string _URL = _proURLs + "/alert/alertinfo/getAiAlertInfoList";

    }
}
