namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 按 voiceName 取自定义提示音的下载地址；录音尚未生成时 data 为空串
    /// </summary>
    public class S_GetCusVoiceUrl : NetDataBase
    {
        public static string _ID = "getCusVoiceUrl";
        public static string _URL = _proURLs + "/voice/getCusVoiceUrl";

        public string data;
    }
}
