/*
 * Reply model for false-alarm feedback; it has only the static command id and endpoint, no data.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 告警误报反馈应答（请求带告警 id）
    /// </summary>
    public class S_SubmitErrorAlert : NetDataBase
    {
        public static string _ID = "submitErrorAlert";
        public static string _URL = _proURLs + "/alert/submitErrorAlert";
    }
}
