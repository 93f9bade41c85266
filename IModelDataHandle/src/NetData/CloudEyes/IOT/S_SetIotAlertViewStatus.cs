/*
 * Reply model for marking an IoT alert as read. It has no data field, only the static command id
 * and endpoint.
 */
namespace IModelDataHandle.NetData.CloudEyes.IOT
{
    /// <summary>
    /// 设置iot告警为已读（id 为告警id）
    /// </summary>
    public class S_SetIotAlertViewStatus : NetDataBase
    {
        public S_SetIotAlertViewStatus()
        {

        }
        //cmd id
        public static string _ID = "setIotAlertViewStatus";
        public static string _URL = _proURLs + "/iot/alert/setIotAlertViewStatus";
    }
}
