/*
 * String constants naming the pages that routing navigates to. Each value is spelled exactly like
 * its constant, so a page name string can be compared against them directly.
 */
namespace DrareTra.Enums
{
    /// <summary>
    /// 路由对应页面名称 
    /// </summary>
    public class PageName
    {
        public const string WorkBenchCtl = "WorkBenchCtl";
        public const string PreViewCtl = "PreViewCtl";
        public const string PlayBackCtl = "PlayBackCtl";
        public const string ElectronicMapPage = "ElectronicMapPage";
        public const string MessagesCenterCtrl = "MessagesCenterCtrl";
        public const string MoreAppCtrl = "MoreAppCtrl";
        public const string AICenterCtrl = "AICenterCtrl";
        public const string ManagementCenterCtl = "ManagementCenterCtl";
        public const string ShareViewCtrl = "ShareViewCtrl";
        public const string SettingCtl = "SettingCtl";
        public const string CloudPlaybackDeviceTree = "CloudPlaybackDeviceTree";
    }
}
