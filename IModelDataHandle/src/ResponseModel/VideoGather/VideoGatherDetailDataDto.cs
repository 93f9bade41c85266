/*
 * Carries the channel counts per cost package as a list, each entry with its base and smart
 * counts.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel.VideoGather
{
    public class VideoGatherDetailDataDto
    {
        public List<VideoGatherDetailDto> videoGatherDetail;
    }

    /// <summary>
    /// 一个套餐的路数
    /// </summary>
    public class VideoGatherDetailDto
    {
        public string costPackageName;

        public int baseNum;

        public int smartNum;
    }
}
