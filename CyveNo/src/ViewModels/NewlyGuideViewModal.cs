namespace CyveNo.ViewModels
{
    /// <summary>
    /// 新手引导窗口(NewlyGuideWindow)的数据上下文；页面切换与默认首页的选择由窗口自身处理
    /// </summary>
    public class NewlyGuideViewModal : ViewModelBase
    {
    }
}
