using DrareTra.Helpers;

namespace CyveNo.Models
{
    /// <summary>
    /// 搜索对象实体实体
    /// </summary>
    public class SearchTreeModel
    {
        /// <summary>
        /// 设备名称/wifi热点
        /// </summary>
        public string searchContent { get; set; }
        /// <summary>
        /// 关键自搜索类型
        /// </summary>
        public string searchType { get; set; }
    }
}
