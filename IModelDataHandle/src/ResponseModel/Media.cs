namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Like BcInfoMedia, with a format code and a nullable duration.
    /// </summary>
    public class Media
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName;

        /// <summary>
        /// 文件大小
        /// </summary>
        public string fileSize;

        /// <summary>
        /// 文件格式
        /// </summary>
        public int mediaFormat;

        /// <summary>
        /// 文件id
        /// </summary>
        public long mediaId;

        /// <summary>
        /// 文件播放连续
        /// </summary>
        public double? playDuration;

        /// <summary>
        ///播放次序
        /// </summary>
        public int sequence;
    }
}
