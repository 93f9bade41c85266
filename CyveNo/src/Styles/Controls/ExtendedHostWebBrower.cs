using CefSharp.Wpf;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// The Chromium browser control of the pages that talk to the client through its browser host
    /// (keyboard handler, host calls).
    /// </summary>
    public class ExtendedHostWebBrower : ChromiumWebBrowser
    {
    }
}
