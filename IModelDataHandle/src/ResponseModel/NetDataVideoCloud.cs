namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Defaults are empty strings and a size of -1, so a missing value can be told apart from zero.
    /// </summary>
    public class NetDataVideoCloud
    {
        /// <summary>
        /// 文件项ID
        /// </summary>
        public string id = "";

        /// <summary>
        /// 文件项名称
        /// </summary>
        public string name = "";

        /// <summary>
        /// 文件类型
        /// </summary>
        public string iconUrl = "";

        /// <summary>
        /// 文件大小
        /// </summary>
        public long size = -1;

        /// <summary>
        /// 文件创建时间，空为目录
        /// </summary>
        public string createDate = "";

        /// <summary>
        /// 文件最近操作时间
        /// </summary>
        public string lastOpTime = "";

        /// <summary>
        /// 文件进操作者
        /// </summary>
        public string people = "";

        /// <summary>
        /// Has no explicit default, so it starts at 0.
        /// </summary>
        public long progress;

        /// <summary>
        /// 文件开始操作时间
        /// </summary>
        public string startTime = "";

        /// <summary>
        /// 文件结束操作时间
        /// </summary>
        public string endTime = "";

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode = "";
    }
}
