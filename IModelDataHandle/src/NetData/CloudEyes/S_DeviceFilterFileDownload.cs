/*
 * Command id, endpoint and reply for fetching the download address of an exported filter file.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 获取设备筛选导出文件的下载地址
    /// </summary>
    public class S_DeviceFilterFileDownload : NetDataBase
    {
        /// <summary>
        /// 下载地址
        /// </summary>
        public string data;

        public S_DeviceFilterFileDownload()
        {

        }
        //cmd id
        public static string _ID = "deviceFilterFileDownload";
        /// <summary>
        /// This path sits under /device/filter, unlike the /deviceFilter paths of select, count and
        /// export.
        /// </summary>
        public static string _URL = _proURLs + "/device/filter/fileDownload";
    }
}
