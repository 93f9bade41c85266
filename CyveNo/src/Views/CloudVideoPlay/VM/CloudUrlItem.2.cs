/*
 * Pairs a cloud video URL with its file ID; both start null.
 */
namespace CyveNo.Views.CloudVideoPlay.VM
{
    /// <summary>
    /// 云视频返回的文件URL结合
    /// </summary>
    public class CloudUrlItem
    {
        public string cloudUrl=null;
        public string fileId = null;
    }
}
