/*
 * Same address and QryDevicePerDto payload as S_QryDevicePer, separated from it only by its _ID.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_QryDevicePerBeforeLive : NetDataBase
    {
        public static string _ID = "S_QryDevicePerBeforeLive";
        public static string _URL = _proURLs + "/device/qryDevicePer";
        public QryDevicePerDto data;
    }
}
