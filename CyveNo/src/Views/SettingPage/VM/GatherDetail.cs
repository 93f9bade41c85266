namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// 视频集中监控一个套餐的路数明细
    /// </summary>
    public class GatherDetail
    {
        /// <summary>
        /// 套餐名称
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 基础路数
        /// </summary>
        public string Basic { get; set; }

        /// <summary>
        /// 智能路数
        /// </summary>
        public string Smart { get; set; }
    }
}
