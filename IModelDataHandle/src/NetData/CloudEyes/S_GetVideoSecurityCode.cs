using IModelDataHandle.ResponseModel;
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetVideoSecurityCode : NetDataBase
    {
        public S_GetVideoSecurityCode()
        {
        }
        //cmd id
        public static String _ID = "getVideoSecurityCode";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/video/getVideoSecurityCode";

        /// <summary>
        /// Null when the reply omits it; the known codes run from 0 to 7.
        /// </summary>
        public int? deviceType; //设备类型， 设备类型 0-视频425max 1-门锁 2-摄像头 3-爱看usb 4-爱看wifi 5-eyemini 6爱看云台chuiya 7微画质摄像头
        public int? voicePlayFlag;  // 0,不支持语音播放 1支持
        /// <summary>
        /// Not nullable, so a missing status reads as 0, which means off.
        /// </summary>
        public int cameraStatus;  // 移动侦测状态 0未开启 1开启
        public int dormancyStatus;  // 视频休眠状态 0未开启 1开启
        //ddns信息
        public string videoSecretName;
        /// <summary>
        /// Secret material from the reply; keep it out of logs.
        /// </summary>
        public string videoSecretKey;
        public string ddns;
    }
}
