/*
 * Reply of the paged device filter export records: data carries the total, the page size and
 * number, and the files of this page.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 设备筛选导出记录（分页）
    /// </summary>
    public class S_SelectFileReportList : NetDataBase
    {
        public FileReportListDto data;

        public S_SelectFileReportList()
        {

        }
        //cmd id
        public static string _ID = "selectFileReportList";
        public static string _URL = _proURLs + "/device/filter/selectFileReportList";
    }

    public class FileReportListDto
    {
        /// <summary>
        /// This is the total across all pages; the page count is total divided by pageSize, rounded
        /// up. For example, 45 with a size of 20 gives 3.
        /// </summary>
        public long total;

        public int pageSize;

        public int pageNo;

        public List<FileReportInfo> list;
    }

    /// <summary>
    /// 一个导出文件; status 1 为已生成可下载
    /// </summary>
    public class FileReportInfo
    {
        public long id;

        public string fileName;

        public string createDateTime;

        public string statusName;

        /// <summary>
        /// Check for 1 before offering the download; statusName is the text to show.
        /// </summary>
        public int status;
    }
}
