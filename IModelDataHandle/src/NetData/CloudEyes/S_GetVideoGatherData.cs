/*
 * Reply of the video-gather route statistics: a list of VideoGatherNumDto with one entry per
 * numType. Read each count by its numType, not by list position.
 */
using System.Collections.Generic;
using IModelDataHandle.ResponseModel.VideoGather;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 视频集中监控路数统计: 每种数量（numType 1剩余 2已用 3总数）一条
    /// </summary>
    public class S_GetVideoGatherData : NetDataBase
    {
        public List<VideoGatherNumDto> data;

        public S_GetVideoGatherData()
        {

        }
        //cmd id
        public static string _ID = "getVideoGatherData";
        public static string _URL = _proURLs + "/videoGather/getVideoGatherData";
    }
}
