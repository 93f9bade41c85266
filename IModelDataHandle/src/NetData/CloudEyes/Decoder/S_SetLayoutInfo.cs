/*
 * Reply model for creating or saving a TV wall layout, with the result in the string data.
 */
namespace IModelDataHandle.NetData.CloudEyes.Decoder
{
    /// <summary>
    /// 新建或保存电视墙方案应答，data 为方案 id
    /// </summary>
    public class S_SetLayoutInfo : NetDataBase
    {
        public string data;

        public static string _ID = "setLayoutInfo";
        public static string _URL = _proURLs + "/decoder/setLayoutInfo";
    }
}
