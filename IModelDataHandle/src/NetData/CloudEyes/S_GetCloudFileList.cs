using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCloudFileList : NetDataBase
    {
        public S_GetCloudFileList()
        {
        }
        //cmd id
        public static string _ID = "getCloudFileList";
        //电信云眼的任务处理请求url
        public static string _URL = _proURLs + "/cloud/getCloudFileList";

        /// <summary>
        /// An array, unlike the List used by the other replies; it is null if the reply has no file
        /// list.
        /// </summary>
        public NetDataVideoCloud[] fileList;

        /// <summary>
        /// Newer replies carry the list under data; fileList above is the older form.
        /// </summary>
        public CloudFileListData data;
    }

    public class CloudFileListData
    {
        public NetDataVideoCloud[] fileList;
    }
}
