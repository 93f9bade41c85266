// Stand-in for CefSharp (CefSharp.dll): the handler interfaces and the objects handed to them.
// A handler interface lists only what CyveNo's handlers implement explicitly or what CyveNo calls;
// the handlers' other methods are CefSharp's callbacks, which no engine calls here.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public interface IRequestHandler
    {
    }

    public interface IResourceRequestHandler : IDisposable
    {
    }

    public interface ILifeSpanHandler
    {
    }

    public interface IContextMenuHandler
    {
    }

    public interface IKeyboardHandler
    {
    }

    public interface IDragHandler
    {
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback : IDisposable
    {
    }

    public interface IRequest
    {
    }

    public interface IRequestCallback : IDisposable
    {
    }

    public interface IAuthCallback : IDisposable
    {
    }

    public interface ISslInfo
    {
    }

    public interface ISelectClientCertificateCallback : IDisposable
    {
    }

    public interface IPopupFeatures
    {
    }

    public interface IWindowInfo : IDisposable
    {
    }

    public interface IBrowserSettings : IDisposable
    {
    }

    public interface IContextMenuParams : IDisposable
    {
    }

    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IRunContextMenuCallback : IDisposable
    {
    }

    public interface IDragData : IDisposable
    {
        bool IsFile { get; }
        IList<string> FileNames { get; }
    }

    public struct DraggableRegion
    {
    }
}

namespace CefSharp.Handler
{
    /// <summary>
    /// The default request handler: lets every request through.
    /// </summary>
    public class RequestHandler : IRequestHandler
    {
    }
}
