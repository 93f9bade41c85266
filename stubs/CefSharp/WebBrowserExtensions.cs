// Stand-in for CefSharp (CefSharp.dll): the extension methods CyveNo calls on a browser. With no
// engine behind the stand-in, script and zoom requests go to the browser host, which drops them.
using System;

namespace CefSharp
{
    public static class WebBrowserExtensions
    {
        /// <summary>
        /// When GetBrowser or its main frame gives null, this stub does nothing, whereas CefSharp
        /// throws when script cannot yet run in the main frame.
        /// </summary>
        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
            var b = browser.GetBrowser();
            if (b != null && b.MainFrame != null) b.MainFrame.ExecuteJavaScriptAsync(script);
        }

        public static void ExecuteScriptAsync(this IFrame frame, string script)
        {
            if (frame == null) throw new ArgumentNullException("frame");
            frame.ExecuteJavaScriptAsync(script);
        }

        public static void SetZoomLevel(this IWebBrowser browser, double zoomLevel)
        {
            var host = browser.GetBrowserHost();
            if (host != null) host.SetZoomLevel(zoomLevel);
        }

        public static IBrowserHost GetBrowserHost(this IWebBrowser browser)
        {
            var b = browser.GetBrowser();
            return b == null ? null : b.GetHost();
        }

        public static void ShowDevTools(this IWebBrowser browser)
        {
            var host = browser.GetBrowserHost();
            if (host != null) host.ShowDevTools();
        }

        public static void ShowDevTools(this IBrowser browser)
        {
            var host = browser.GetHost();
            if (host != null) host.ShowDevTools();
        }

        public static void Reload(this IWebBrowser browser, bool ignoreCache = false)
        {
            var b = browser.GetBrowser();
            if (b != null) b.Reload(ignoreCache);
        }

        public static void Back(this IWebBrowser browser)
        {
            var b = browser.GetBrowser();
            if (b != null) b.GoBack();
        }

        public static void Forward(this IWebBrowser browser)
        {
            var b = browser.GetBrowser();
            if (b != null) b.GoForward();
        }
    }
}
