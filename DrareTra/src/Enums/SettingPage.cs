namespace DrareTra.Enums
{
    /// <summary>
    /// 配置路由对应页面名称 
    /// </summary>
    public class SettingPage
    {
        /// <summary>
        /// 设置菜单
        /// </summary>
        public const string SettingsMenuCtl = "SettingsMenuCtl";

        /// <summary>
        /// 设置菜单无数据
        /// </summary>
        public const string SettingsMenuNotDataCtl = "SettingsMenuNotDataCtl";

        /// <summary>
        /// 检查更新
        /// </summary>
        public const string CheckUpdateVersionCtl = "CheckUpdateVersionCtl";
     

        /// <summary>
        /// 云套餐
        /// </summary>
        public const string CloudSetMealCtl = "CloudSetMealCtl";


        /// <summary>
        /// APP更新releaseNote描述
        /// </summary>
        public const string AppUpdateCtl = "AppUpdateCtl";

        /// <summary>
        /// 问题反馈
        /// </summary>
        public const string ProblemFeedbackCtl = "ProblemFeedbackCtl";
    }
}
