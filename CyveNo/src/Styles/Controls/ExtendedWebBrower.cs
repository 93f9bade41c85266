using CefSharp.Wpf;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// The Chromium browser control that the web pages of the client (work bench, app centre,
    /// management centre, granted menus) are shown in.
    /// </summary>
    public class ExtendedWebBrower : ChromiumWebBrowser
    {
    }
}
