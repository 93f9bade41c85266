/*
 * Reply model for deleting a TV wall layout; its data is a plain string.
 */
namespace IModelDataHandle.NetData.CloudEyes.Decoder
{
    /// <summary>
    /// 删除电视墙方案应答
    /// </summary>
    public class DeleteTvWall : NetDataBase
    {
        public string data;

        public static string _ID = "deleteTvWall";
        public static string _URL = _proURLs + "/decoder/deleteLayoutInfo";
    }
}
