namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 云台/聚焦指令应答：请求带 deviceCode、type、speed、ptzCmd（UP、LEFT_UP、FOCUS_NEAR…）与
    /// action（0 开始，1 停止）。
    /// </summary>
    public class S_ExecutePTZ : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "executePTZ";
        public static string _URL = _proURLs + "/device/executePTZ";
    }
}
