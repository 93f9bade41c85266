/*
 * Reply model for one IoT alert's detail, looked up by alert id; data is filled as an
 * IOTAlertInfoDetailDto.
 */
namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    /// <summary>
    /// 根据告警id获取iot告警详情
    /// </summary>
    public class S_GetIotAlertInfo : NetDataBase
    {
        public IOTAlertInfoDetailDto data;

        public S_GetIotAlertInfo()
        {

        }
        //cmd id
        public static string _ID = "getIotAlertInfo";
        public static string _URL = _proURLs + "/iot/alert/getIotAlertInfo";
    }
}
