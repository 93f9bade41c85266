using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Statistics for one did, with a total.
    /// </summary>
    public class AiFunction
    {
        /// <summary>
        /// did
        /// </summary>
        public string did;

        /// <summary>
        /// 数据列表
        /// </summary>
        public List<StatisticDto> statisticList;

        /// <summary>
        /// 总人数
        /// </summary>
        public int totalNum;
    }
}
