/*
 * Reads a single url from the getResourceByChannelId reply at the /channel path; unlike most
 * replies here, it has no data wrapper.
 */
using IModelDataHandle.ResponseModel;
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetResourceByChannelId : NetDataBase
    {
        public S_GetResourceByChannelId()
        {
        }
        //cmd id
        public static String _ID = "getResourceByChannelId";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/channel/getResourceByChannelId";

        public String url;  //视频播放流地址（返回空则为设备离线）
    }
}
