// Stand-in for CefSharp (CefSharp.dll, the Chromium Embedded Framework wrapper), which NuGet does
// not serve here. There is no browser engine behind it: only the types and members CyveNo uses.
using System;
using CefSharp.Event;

namespace CefSharp
{
    /// <summary>The browser control as the handlers and extension methods see it.</summary>
    public interface IWebBrowser : IDisposable
    {
        string Address { get; }
        bool CanGoBack { get; }
        bool CanGoForward { get; }
        IJavascriptObjectRepository JavascriptObjectRepository { get; }
        IRequestHandler RequestHandler { get; set; }
        ILifeSpanHandler LifeSpanHandler { get; set; }
        IDownloadHandler DownloadHandler { get; set; }
        IContextMenuHandler MenuHandler { get; set; }
        IDragHandler DragHandler { get; set; }
        IKeyboardHandler KeyboardHandler { get; set; }
        event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        void Load(string url);
        IBrowser GetBrowser();
    }

    /// <summary>One browser instance (the page host behind a control).</summary>
    public interface IBrowser : IDisposable
    {
        bool IsLoading { get; }
        IFrame MainFrame { get; }
        IBrowserHost GetHost();
        void Reload(bool ignoreCache = false);
        void GoBack();
        void GoForward();
    }

    /// <summary>The native side of a browser: its window, zoom and developer tools.</summary>
    public interface IBrowserHost : IDisposable
    {
        IntPtr GetWindowHandle();
        void ShowDevTools(IWindowInfo windowInfo = null, int inspectElementAtX = 0, int inspectElementAtY = 0);
        void SetZoomLevel(double zoomLevel);
    }

    public interface IFrame : IDisposable
    {
        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
    }

    public interface IJavascriptObjectRepository : IDisposable
    {
        JavascriptBindingSettings Settings { get; }
        event EventHandler<JavascriptBindingEventArgs> ResolveObject;
        void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null);
    }

    public class JavascriptBindingSettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }

    public class BindingOptions
    {
        public static BindingOptions DefaultBinder
        {
            get { return new BindingOptions(); }
        }
    }

    /// <summary>A function handed over from page script; it can be called back later.</summary>
    public interface IJavascriptCallback : IDisposable
    {
        bool CanExecute { get; }
        System.Threading.Tasks.Task<JavascriptResponse> ExecuteAsync(params object[] parms);
    }

    public class JavascriptResponse
    {
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
    }

    /// <summary>Process-wide switches that CefSharp reads before the first browser is made.</summary>
    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
        public static bool WcfEnabled { get; set; }
    }

    public interface ICookieManager : IDisposable
    {
        bool DeleteCookies(string url = null, string name = null, IDeleteCookiesCallback callback = null);
    }

    public interface IDeleteCookiesCallback : IDisposable
    {
        void OnComplete(int numDeleted);
    }
}

namespace CefSharp.Event
{
    public class JavascriptBindingEventArgs : EventArgs
    {
    }
}
