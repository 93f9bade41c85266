/*
 * Holds the command id and endpoint for submitting a message export; the reply carries no data
 * field.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 提交消息导出任务
    /// </summary>
    public class S_ExportMsg : NetDataBase
    {
        public S_ExportMsg()
        {

        }
        //cmd id
        public static string _ID = "exportMsg";
        public static string _URL = _proURLs + "/report/exportMsg";
    }
}
