/*
 * Reads one alert count from getUserAlertTotal; data is a long that stays 0 if the reply never
 * sets it.
 */
using IModelDataHandle.ResponseModel.AlertInfo;

namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    public class S_GetUserAlertTotal : NetDataBase
    {
        public long data;
        public S_GetUserAlertTotal()
        {

        }
        //cmd id
        public static string _ID = "getUserAlertTotal";
        //电信云眼的任务处理请求url
        public static string _URL = _proURLs + "/alert/alertinfo/getUserAlertTotal";
    }            
}
