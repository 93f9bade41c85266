namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// mediaId identifies the file and sequence gives the play order; fileSize is a string.
    /// </summary>
    public class BcInfoMedia
    {
        /// <summary>
        /// 媒体id
        /// </summary>
        public long mediaId;

        /// <summary>
        /// 顺序播放
        /// </summary>
        public int sequence;

        /// <summary>
        /// 播放时长
        /// </summary>
        public double playDuration;

        /// <summary>
        /// 文件大小
        /// </summary>
        public string fileSize;

        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName;
    }
}
