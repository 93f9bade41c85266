/*
 * Reply to the export-file download request, holding the file's download address in data and keyed
 * by _ID.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 获取导出文件（id）的下载地址
    /// </summary>
    public class S_FileDownload : NetDataBase
    {
        /// <summary>
        /// 下载地址
        /// </summary>
        public string data;

        public S_FileDownload()
        {

        }
        //cmd id
        public static string _ID = "fileDownload";
        /// <summary>
        /// Built once when the static fields initialize, so a later change to _proURLs does not
        /// change this URL.
        /// </summary>
        public static string _URL = _proURLs + "/report/fileDownload";
    }
}
