using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 可绑定的视频汇聚服务套餐（分页, 可按接入号 accNum 查询）
    /// </summary>
    public class S_GetVideoGatherList : NetDataBase
    {
        public List<VideoGatherPackageDto> data;

        public S_GetVideoGatherList()
        {

        }
        //cmd id
        public static string _ID = "getVideoGatherList";
        public static string _URL = _proURLs + "/videoGather/getVideoGatherList";
    }

    /// <summary>
    /// 视频汇聚服务套餐
    /// </summary>
    public class VideoGatherPackageDto
    {
        /// <summary>
        /// 1 基础版, 2 智能版
        /// </summary>
        public int VideoGatherType;

        /// <summary>
        /// 接入号
        /// </summary>
        public string accNum;

        /// <summary>
        /// 产品接入号
        /// </summary>
        public string subAccNum;

        public string createTime;

        /// <summary>
        /// 开通路数
        /// </summary>
        public int openCount;

        /// <summary>
        /// 可用路数
        /// </summary>
        public int noCount;

        public string crmPackageId;

        public string packageId;

        public string orderId;

        public string source;
    }
}
