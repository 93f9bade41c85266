/*
 * Reply listing the date folders in a device's cloud storage.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 云存日期目录应答：请求带 deviceCode；每个目录名为有云存的日期 yyyyMMdd。
    /// </summary>
    public class S_GetFolderList : NetDataBase
    {
        public static string _ID = "getFolderList";
        public static string _URL = _proURLs + "/cloud/getFolderList";

        /// <summary>
        /// This sits at top level rather than under data; parse each name with the yyyyMMdd
        /// pattern.
        /// </summary>
        public CloudFolder[] folderList;
    }

    public class CloudFolder
    {
        /// <summary>
        /// yyyyMMdd
        /// </summary>
        public string name;
    }
}
