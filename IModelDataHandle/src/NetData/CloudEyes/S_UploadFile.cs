/*
 * Describes the log-upload command by its id, a fixed test address and a URL read once from the
 * UploadFileURL app setting, which is null if that key is absent.
 */
using IModelDataHandle.ResponseModel;
using System.Configuration;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 日志上报
    /// </summary>
    public class S_UploadFile : NetDataBase
    {
        public S_UploadFile()
        {
        }
        //cmd id
        public static string _ID = "uploadFile";
        //电信云眼的任务处理请求url
        public static string _URL = ConfigurationManager.AppSettings["UploadFileURL"];
        //测试地址
        public static string _testURL = "https://upload-test.example/diagnoseAnaly/logAnalysis/uploadFile";
    }
}
