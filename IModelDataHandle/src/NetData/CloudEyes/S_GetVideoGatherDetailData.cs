/*
 * Command id, endpoint and reply for the per-package detail of video-gather monitoring; data is a
 * single VideoGatherDetailDataDto rather than a list.
 */
using IModelDataHandle.ResponseModel.VideoGather;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 视频集中监控按套餐的明细
    /// </summary>
    public class S_GetVideoGatherDetailData : NetDataBase
    {
        public VideoGatherDetailDataDto data;

        public S_GetVideoGatherDetailData()
        {

        }
        //cmd id
        public static string _ID = "getVideoGatherDetailData";
        public static string _URL = _proURLs + "/videoGather/getVideoGatherDetailData";
    }
}
