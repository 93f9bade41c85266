using System;
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetFileUrlById : NetDataBase
    {
        public S_GetFileUrlById()
        {
        }
        //cmd id
        public static String _ID = "getFileUrlById";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/cloud/getFileUrlById";

        /// <summary>
        /// Empty url means no playable address, in the same way as S_GetDeviceMediaUrl.
        /// </summary>
        public String url;  //视频播放流地址（返回空则为设备离线）

        /// <summary>
        /// Newer replies carry the address under data, with the video cipher of an encrypted file.
        /// </summary>
        public FileUrlData data;
    }

    public class FileUrlData
    {
        public String url;
        /// <summary>
        /// XXTea-encrypted "x:key:v" for decoding an encrypted recording.
        /// </summary>
        public String videoCipher;
    }
}
