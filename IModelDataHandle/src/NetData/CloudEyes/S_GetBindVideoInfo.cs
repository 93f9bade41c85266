/*
 * Reply of the bound video-gather lookup: data wraps one bindVideoInfo describing the package a
 * device is bound to. Because of the extra wrapper level, callers read data.bindVideoInfo, and
 * either level may be null.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 查询设备已绑定的视频汇聚服务
    /// </summary>
    public class S_GetBindVideoInfo : NetDataBase
    {
        public BindVideoInfoDataDto data;

        public S_GetBindVideoInfo()
        {

        }
        //cmd id
        public static string _ID = "getBindVideoInfo";
        public static string _URL = _proURLs + "/videoGather/getBindVideoInfo";
    }

    public class BindVideoInfoDataDto
    {
        public BindVideoInfoDto bindVideoInfo;
    }

    /// <summary>
    /// 设备已绑定的视频汇聚服务套餐
    /// </summary>
    public class BindVideoInfoDto
    {
        /// <summary>
        /// 1 基础版, 2 智能版
        /// </summary>
        public int videoGatherType;

        public string accNum;

        public string subAccNum;

        public string createTime;

        public string endTime;

        /// <summary>
        /// Route counts are int here, while GatherBindVideoGather carries the same names as
        /// strings.
        /// </summary>
        public int openCount;

        public int noCount;
    }
}
