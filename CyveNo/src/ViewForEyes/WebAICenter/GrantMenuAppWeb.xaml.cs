/*
 * Hosts a CefSharp ChromiumWebBrowser that loads app pages when the application's event bus asks
 * it to. The constructor installs popup, request, download and context-menu handlers on the
 * browser. It also subscribes to three events: one supplies a URL to load, one shows or hides a
 * loading overlay, and one reports the host window being maximized or restored so the page zoom
 * can be reset. Each event handler moves onto the control's dispatcher before it touches the
 * browser or the overlay. The nested handler classes mostly return CEF's default answers; the ones
 * that change behaviour turn popups into in-place navigation and empty every right-click menu.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Wpf;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Config;
using CyveNo.Event;
using CyveNo.Styles.Controls;
using Task = System.Threading.Tasks.Task;
using CyveNo.Views;
using WebBrowser = System.Windows.Forms.WebBrowser;

namespace CyveNo.ViewForEyes.WebAICenter
{
    /// <summary>
    /// GrantMenuAppWeb.xaml 的交互逻辑
    /// </summary>
    public partial class GrantMenuAppWeb : System.Windows.Controls.UserControl
    {
        public GrantMenuAppWeb()
        {
            // InitializeComponent creates the webBrowser and uc_LoadingUserCtl fields from the
            // XAML, so it must run before any handler is assigned or any listener can fire.
            InitializeComponent();
            // With this handler, links that would open a new window load in this same browser
            // instead.
            webBrowser.LifeSpanHandler = new LifeSpanHandler();
            webBrowser.RequestHandler = new RequestHandler();
            webBrowser.DownloadHandler = new CyveNo.Config.DownloadFileHandle();
            // The menu handler clears every context menu, so right-clicking the page shows
            // nothing.
            webBrowser.MenuHandler = new MenuHandler();
            //通知播放【最大化，最小化】
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);

            // The payload is converted with ToString and used as the new address; see
            // CallBackMoreAppLoadUrl.
            EventMgr.AddListener(EventId.NotifyMenuWebAppLoadUrl, CallBackMoreAppLoadUrl);
            // The payload is read as a boolean that shows or hides the loading overlay.
            EventMgr.AddListener(EventId.NotifyMenuWebAppPageChooseApp, CallBackMoreAppPageChooseApp);
        }

        private void uc_MoreAppWeb_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void uc_MoreAppWeb_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread and rethrows any
        /// exception raised there, so the catch below logs it together with the requested URL.
        /// </summary>
        private void CallBackMoreAppLoadUrl(object pArg)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    // A null payload leaves both the current page and the overlay unchanged.
                    if (pArg == null)
                        return;

                    // Setting Address starts the navigation and returns without waiting for the
                    // page to finish loading.
                    webBrowser.Address = pArg.ToString();

                    // The overlay is hidden 3000 ms after the address is set, whether or not the
                    // page has finished loading, and the UI thread is not blocked meanwhile. The
                    // inner Dispatcher.Invoke is needed because the code after the delay runs off
                    // the UI thread.
                    Task.Run(async () =>
                    {
                        await Task.Delay(3000);
                        Dispatcher.Invoke(() => { uc_LoadingUserCtl.Visibility = Visibility.Collapsed; });
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"打开网页页面【{pArg}】发生异常：{ex}", LogType.Error, "", "");
            }
        }

        /// <summary>
        /// 应用选中加载提醒
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackMoreAppPageChooseApp(object pArg)
        {
            // Null is ignored, so the overlay keeps its current state.
            if (pArg == null) return;

            Dispatcher.Invoke(() =>
            {
                // Convert.ToBoolean accepts a bool or a convertible value such as the string
                // "True". True makes the overlay Visible and false collapses it.
                uc_LoadingUserCtl.Visibility = Convert.ToBoolean(pArg)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Resets the page zoom when the host window changes state: level 0 when maximized, -1 when
        /// restored, and nothing for Minimized. The argument must be a boxed WindowState, because
        /// the unboxing cast below accepts no other type.
        /// </summary>
        private void HandleWindowMaxOrNormal(object obj)
        {
            WindowState windowState = (WindowState) obj;
            if (windowState == WindowState.Maximized)
            {
                Dispatcher.Invoke(() =>
                {
                    // Zooming is skipped while the browser has no address, that is, before any
                    // page has been requested.
                    if (webBrowser.Address != null)
                    {
                        // Zoom level 0 is Chromium's default 100% scale.
                        webBrowser.SetZoomLevel(0);
                    }
                });
            }
            else if (windowState == WindowState.Normal)
            {
                Dispatcher.Invoke(() =>
                {
                    if (webBrowser.Address != null)
                    {
                        // The wait runs in a thread-pool task, so the polling does not block the
                        // dispatcher.
                        Task.Run(async () =>
                        {
                            await IsLoading(webBrowser); //等待页面加载完成 后调用 SetZoomLevel 方法来缩放
                            // Chromium's zoom factor is 1.2 raised to the zoom level, so -1 shows
                            // the page at about 83%.
                            webBrowser.SetZoomLevel(-1);
                        });
                    }
                });
            }
        }

        //等待加载完毕后再缩放
        public async Task<bool> IsLoading(ChromiumWebBrowser webBrowser)
        {
            // Polls the underlying CEF browser every 500 ms until IsLoading turns false, and keeps
            // polling for as long as the page reports that it is loading. The result is always
            // true, so callers await it only for the delay.
            while (webBrowser.GetBrowser().IsLoading)
            {
                await Task.Delay(500);
            }

            return true;
        }

        private void webBrowser_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            //隐藏javascript错误提示  
            e.Handled = true;
        }

        /// <summary>
        /// These handlers take WinForms WebBrowser event types and have empty bodies, so any event
        /// wired to them has no effect.
        /// </summary>
        private void webBrowser_NewWindow(object sender, CancelEventArgs e)
        {
        }

        private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }

        /// <summary>  
        /// 网页缩放  
        /// </summary>  
        /// <param name="axIWebBrowser2">WebBrowser 控件</param>  
        /// <param name="factor">缩放系数，>100为放大，<100为缩小</param>  
        public void Zoom(SHDocVw.IWebBrowser2 axIWebBrowser2, int factor)
        {
            // ExecWB takes its arguments as objects passed by ref, so the factor is boxed first.
            // For example, a factor of 125 asks the control for 125% optical zoom.
            object pvaIn = factor;
            try
            {
                object pvaOut = IntPtr.Zero;
                // OLECMDEXECOPT_DONTPROMPTUSER applies the zoom without showing a dialog. Any
                // exception from the call is swallowed, which leaves the current zoom unchanged.
                axIWebBrowser2.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref pvaIn,
                    ref pvaOut);
            }
            catch (Exception)
            {
            }
        }



        #region //IRequestHandler

        /// <summary>
        /// These methods on the control mirror IRequestHandler with fixed answers, while the
        /// browser uses the nested RequestHandler instance assigned in the constructor. Returning
        /// false here lets the navigation proceed.
        /// </summary>
        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request,
            bool userGesture, bool isRedirect)
        {
            return false;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl,
            WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        /// <summary>
        /// Returning null leaves resource loading to CEF's default handling.
        /// </summary>
        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser,
            IFrame frame,
            IRequest request, bool isNavigation, bool isDownload, string requestInitiator,
            ref bool disableDefaultHandling)
        {
            return null;
        }

        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl,
            bool isProxy, string host,
            int port, string realm, string scheme, IAuthCallback callback)
        {
            return false;
        }

        public bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize,
            IRequestCallback callback)
        {
            return false;
        }

        /// <summary>
        /// In CefSharp, returning false from OnCertificateError cancels the request instead of
        /// continuing past the certificate error.
        /// </summary>
        public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode,
            string requestUrl,
            ISslInfo sslInfo, IRequestCallback callback)
        {
            return false;
        }

        public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy,
            string host, int port,
            System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates,
            ISelectClientCertificateCallback callback)
        {
            return false;
        }

        public void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath)
        {
        }

        public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status)
        {
        }

        /// <summary>
        /// This is the request handler installed on the browser. Every method returns a fixed
        /// answer without inspecting its arguments, so apart from GetDownloadHandler all
        /// navigation, authentication and certificate decisions are left to CEF's defaults or
        /// declined.
        /// </summary>
        internal class RequestHandler : IRequestHandler
        {
            public bool GetAuthCredentials(IWebBrowser browser, bool isProxy, string host, int port, string realm, string scheme, ref string username, ref string password)
            {
                return false;
            }

            /// <summary>
            /// Returning false cancels the authentication request, so pages asking for HTTP or
            /// proxy credentials receive none.
            /// </summary>
            public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
            {
                return false;
            }

            public bool GetDownloadHandler(IWebBrowser browser, string mimeType, string fileName, long contentLength, ref IDownloadHandler handler)
            {
                // Returns true without assigning handler, which leaves the ref argument as the
                // caller passed it.
                return true;
            }

            public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            {
                return null;
            }

            public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
            {
                // Returning false allows every navigation, including redirects.
                return false;
            }

            public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
            {
                return false;
            }

            public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
            {
                return false;
            }

            public void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath)
            {
            }

            public bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
            {
                return false;
            }

            public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status)
            {
            }

            public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public void OnResourceResponse(IWebBrowser browser, string url, int status, string statusText, string mimeType, System.Net.WebHeaderCollection headers)
            {
            }

            public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {
                // The callback is disposed without any certificate being chosen, and then false is
                // returned.
                callback.Dispose();
                return false;
            }
        }

        #endregion

        #region //ILifeSpanHandler

        /// <summary>
        /// Controls the browser's lifetime; its only non-default behaviour is in OnBeforePopup.
        /// </summary>
        internal class LifeSpanHandler : ILifeSpanHandler
        {
            public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
                // Returning false lets CEF continue closing the browser normally.
                return false;
            }

            public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl,
                string targetFrameName,
                WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures,
                IWindowInfo windowInfo,
                IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                // The out parameter must be assigned on every path; null means no separate browser
                // object is supplied for the popup.
                newBrowser = null;
                // The cast fails for any host that is not a WPF ChromiumWebBrowser, and chromeBrowser is then
                // null.
                ChromiumWebBrowser chromeBrowser = chromiumWebBrowser as ChromiumWebBrowser;
                // The popup's target URL replaces the current page in the originating browser. For
                // example, a link with target="_blank" navigates in place.
                chromeBrowser.Load(targetUrl);

                // Returning true cancels creation of the popup window, so only the in-place load
                // remains.
                return true;
            }
        }

        #endregion

        #region MenuHandler

        /// <summary>
        /// 浏览器右键菜单(取消右键)
        /// </summary>
        public class MenuHandler : IContextMenuHandler
        {
            /// <summary>
            /// 当菜单显示前被调用。
            /// </summary>
            /// <param name="chromiumWebBrowser"></param>
            /// <param name="browser"></param>
            /// <param name="frame"></param>
            /// <param name="parameters"></param>
            /// <param name="model"></param>
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                //清除所有菜单栏
                model.Clear();
            }
            /// <summary>
            /// 当菜单项被执行时调用。
            /// </summary>
            /// <param name="chromiumWebBrowser"></param>
            /// <param name="browser"></param>
            /// <param name="frame"></param>
            /// <param name="parameters"></param>
            /// <param name="commandId"></param>
            /// <param name="eventFlags"></param>
            /// <returns></returns>
            public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                // Returning false leaves command handling to CEF; with the model cleared, no
                // command can be chosen.
                return false;
            }
            /// <summary>
            /// 当菜单已被释放和隐藏时调用。
            /// </summary>
            /// <param name="chromiumWebBrowser"></param>
            /// <param name="browser"></param>
            /// <param name="frame"></param>
            public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
            {
                
            }
            /// <summary>
            /// 用于菜单创建。
            /// </summary>
            /// <param name="chromiumWebBrowser"></param>
            /// <param name="browser"></param>
            /// <param name="frame"></param>
            /// <param name="parameters"></param>
            /// <param name="model"></param>
            /// <param name="callback"></param>
            /// <returns></returns>
            public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                // Returning false lets CEF show its default menu, which has no items after
                // OnBeforeContextMenu has cleared it.
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Raises NotifyBackToMenu with the main-menu title string as its payload; this control
        /// does not react to the event itself.
        /// </summary>
        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
        }
    }
}
