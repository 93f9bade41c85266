/*
 * Holds one page of alerts from getAlertInfoListV3; the fields match S_GetAiAlertInfoList, and
 * only the command id and endpoint path differ.
 */
using IModelDataHandle.ResponseModel.AlertInfo;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    public class S_GetAlertInfoListV3 : NetDataBase
    {
        public List<AlertInfoDto> data;

        public int pageSize;

        public int pageNo;

        public long total;

        public S_GetAlertInfoListV3()
        {

        }
        //cmd id
        public static string _ID = "getAlertInfoListV3";
        public static string _URL = _proURLs + "/alert/alertinfo/getAlertInfoListV3";

    }
}
