/*
 * Holds the id, endpoint and typed reply for the play address fetched after a playback seek.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 本地录像拖动后取播放地址：与 S_GetTimeRecordUrl 同一接口，开始时间为拖动到的位置；独立的
    /// id 使拖动的应答不被正常取址的监听收走。
    /// </summary>
    public class S_GetTimeRecordUrlForSeek : NetDataBase
    {
        /// <summary>
        /// The reply has the same shape as the regular local recording address reply.
        /// </summary>
        public ResponseModel.NetDataLocalRecordUrl data;

        public static string _ID = "getTimeRecordUrlForSeek";
        public static string _URL = _proURLs + "/record/getRecordUrl";
    }
}
