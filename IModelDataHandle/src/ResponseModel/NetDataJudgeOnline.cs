namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// forceFlage is the string "1" to force an update and "0" otherwise.
    /// </summary>
    public class NetDataJudgeOnline
    {
        /// <summary>
        /// 是否强制更新 0否 1是
        /// </summary>
        public string forceFlage;

        /// <summary>
        /// 版本ID
        /// </summary>
        public string id;

        /// <summary>
        /// 版本号
        /// </summary>
        public string version;

        /// <summary>
        /// 文件md5
        /// </summary>
        public string md5;

        /// <summary>
        /// 安装包路径
        /// </summary>
        public string url;

        /// <summary>
        /// 更新描述
        /// </summary>
        public string remarks;

        /// <summary>
        /// 更新日期
        /// </summary>
        public string updateDate;
    }
}
