/*
 * Keeps the name of the page now shown in one static field; IsPage compares names exactly.
 */
namespace DrareTra
{
    /// <summary>
    /// 当前显示的页面(路由名，见 Enums.PageName)
    /// </summary>
    public class PageHelper
    {
        public static string CurrentPage;

        public static bool IsPage(string pPageName)
        {
            return CurrentPage == pPageName;
        }
    }
}
