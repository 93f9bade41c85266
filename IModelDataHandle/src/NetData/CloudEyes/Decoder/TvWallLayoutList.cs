/*
 * Paged TV wall layout reply: data holds a total count and the layouts, each an id with its stored
 * JSON.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.Decoder
{
    /// <summary>
    /// 电视墙方案分页列表应答
    /// </summary>
    public class TvWallLayoutList : NetDataBase
    {
        public TvWallLayoutPage data;

        public static string _ID = "tvWallLayoutList";
        public static string _URL = _proURLs + "/decoder/layoutInfoList";
    }

    public class TvWallLayoutPage
    {
        /// <summary>
        /// A string, not a number, so a caller that needs the count must parse it.
        /// </summary>
        public string totalCount;
        public List<TvWallLayout> list;
    }

    /// <summary>
    /// 一个方案：tvWallLayoutData 为整个电视墙对象的 JSON
    /// </summary>
    public class TvWallLayout
    {
        public string id;
        public string tvWallLayoutData;
    }
}
