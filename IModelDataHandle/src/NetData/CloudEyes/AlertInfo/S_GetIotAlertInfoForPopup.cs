/*
 * Gives the same IOTAlertInfoDetailDto reply as S_GetIotAlertInfo, under its own command id and a
 * different endpoint path.
 */
namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    /// <summary>
    /// IoT 告警弹窗详情应答(按告警 id 查询)
    /// </summary>
    public class S_GetIotAlertInfoForPopup : NetDataBase
    {
        public IOTAlertInfoDetailDto data;

        public static string _ID = "getIotAlertInfoForPopup";
        public static string _URL = _proURLs + "/alert/alertinfo/getIotAlertInfoForPopup";
    }
}
