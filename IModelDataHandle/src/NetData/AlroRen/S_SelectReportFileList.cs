/*
 * Reply model for the paged export-record list. Its data gives the page number and a list of
 * exported files, each with a name, creation time and status.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 消息导出记录（分页）
    /// </summary>
    public class S_SelectReportFileList : NetDataBase
    {
        public ReportFileListDto data;

        public S_SelectReportFileList()
        {

        }
        //cmd id
        public static string _ID = "selectReportFileList";
        public static string _URL = _proURLs + "/report/selectReportFileList";
    }

    public class ReportFileListDto
    {
        public int pageNo;

        /// <summary>
        /// FileInfo is the class declared below in this namespace, not System.IO.FileInfo.
        /// </summary>
        public List<FileInfo> list;
    }

    /// <summary>
    /// 一个导出文件
    /// </summary>
    public class FileInfo
    {
        public string id;

        public string fileName;

        public string createDateTime;

        public string statusName;
    }
}
