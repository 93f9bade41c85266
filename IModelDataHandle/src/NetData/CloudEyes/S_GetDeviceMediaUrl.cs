using IModelDataHandle.ResponseModel;
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetDeviceMediaUrl : NetDataBase
    {
        public S_GetDeviceMediaUrl()
        {
        }
        //cmd id
        public static String _ID = "getDeviceMediaUrl";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/video/getDeviceMediaUrl";

        /// <summary>
        /// An empty url is taken to mean the device is offline, not that the call failed.
        /// </summary>
        public String url;  //视频播放流地址（返回空则为设备离线）
        public int deviceSource;//设备或视频类型 3 爱看硬件 1 融讯
        /// <summary>
        /// Stays 0 when the reply has no firmware version.
        /// </summary>
        public int fwVersion = 0;//固件版本号
        /// <summary>
        /// -1 means the reply did not say whether the stream is live or playback.
        /// </summary>
        public int type = -1;//直播回放

        /// <summary>
        /// Newer replies carry the address under data.
        /// </summary>
        public DeviceMediaUrlData data;
    }

    public class DeviceMediaUrlData
    {
        public String url;
    }
}
