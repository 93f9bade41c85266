namespace IModelDataHandle.ResponseModel.VideoGather
{
    /// <summary>
    /// 一种数量的路数: numType 1剩余 2已用 3总数
    /// </summary>
    public class VideoGatherNumDto
    {
        public string numType;

        /// <summary>
        /// 智能路数
        /// </summary>
        public int smartNum;

        /// <summary>
        /// 基础路数
        /// </summary>
        public int baseNum;

        public int totalNum;
    }
}
