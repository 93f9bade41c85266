/*
 * Hosts a CefSharp ChromiumWebBrowser inside a WPF user control and opens the one URL given at
 * construction. The constructor installs handlers that turn popups into navigations in the same
 * browser and empty the context menu. It then exposes the shared ScriptCallbackManager to page
 * scripts as jsObj. InitLoad, run on Loaded, sets the address only if none is set yet and hides
 * the loading overlay, showing a failure panel instead if that throws. A window-state listener on
 * the event manager resets the zoom to 0 when the main window is maximized and, once loading
 * finishes, to -1 when it returns to normal.
 */
using CefSharp;
using CefSharp.Wpf;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Net;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Styles.Controls;
using CyveNo.VM;
using CyveNo.Views.WorkBenchs;

namespace CyveNo.Views
{
    /// <summary>
    /// WorkBenchNormalWeb.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchNormalWeb : UserControl
    {
        /// <summary>
        /// URL passed to the constructor; InitLoad applies it only while the browser has no
        /// address, and it appears in the error log.
        /// </summary>
        private string m_Url;
       
        public WorkBenchNormalWeb(string url)
        {
            InitializeComponent();
            this.m_Url = url;
            // LifeSpanHandler redirects popups into this same browser, and MenuHandler empties the
            // right-click menu.
            this.webBrowser.LifeSpanHandler = new LifeSpanHandler();
            this.webBrowser.RequestHandler = new RequestHandler();
            this.webBrowser.DownloadHandler = new DownloadFileHandle();
            this.webBrowser.MenuHandler = new MenuHandler();
            ScriptCallbackManager instance = ScriptCallbackManager.GetInstance();
            // Legacy binding is enabled before Register, and the object is registered with isAsync
            // true, so its methods return promises to page script.
            this.webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            this.webBrowser.JavascriptObjectRepository.Register("jsObj", instance, true, BindingOptions.DefaultBinder);
            // The listener is registered here and again on every Loaded, so it is back in place
            // after the control has been unloaded and reloaded.
            EventMgr.AddListener(EventId.WindowMaxOrNormal, new EventCallBack(this.HandleWindowMaxOrNormal));
        }

        private void uc_MoreAppWeb_Loaded(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(EventId.WindowMaxOrNormal, new EventCallBack(this.HandleWindowMaxOrNormal));
            this.InitLoad();
        }
        private void uc_MoreAppWeb_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unregisters the window-state handler when the control leaves the visual tree.
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, new EventCallBack(this.HandleWindowMaxOrNormal));
        }


        public void InitLoad()
        {
            // Both the load step and the failure fallback are passed to the UI helper with a label
            // string describing the step.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化加载web地址", () =>
            {
                try
                {
                    // Keeps an address that is already set, so reloading the control does not
                    // navigate to m_Url again.
                    if (string.IsNullOrWhiteSpace(this.webBrowser.Address))
                        this.webBrowser.Address = this.m_Url;
                    // If the overlay is already hidden, an earlier load has handled it and nothing
                    // more is scheduled.
                    if (this.uc_LoadingUserCtl.Visibility != Visibility.Visible)
                        return;
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("隐藏web-Loading页面", () =>
                    {
                        this.uc_LoadingUserCtl.Visibility = Visibility.Hidden;
                    }, 3000);
                }
                catch (Exception ex)
                {
                    // Logs the URL with the full exception text, then swaps the loading overlay
                    // for the failure panel.
                    DrareTra.Helpers.LogHelper.WriteLog("打开网页页面【" + this.m_Url + "】发生异常：" + ex.ToString(), DrareTra.Helpers.LogType.Error, "", "");
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载管理中心失败", () =>
                    {
                        this.uc_LoadingUserCtl.Visibility = Visibility.Hidden;
                        this.spLoadUrlFail.Visibility = Visibility.Visible;
                    });
                }
            });
        }

        private void HandleWindowMaxOrNormal(object obj)
        {
            // The event payload must be a boxed WindowState; any other type throws
            // InvalidCastException here.
            WindowState windowState = (WindowState)obj;
            // When maximized, zoom level 0 is applied, which is the browser's default 100% scale.
            if (windowState == WindowState.Maximized)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变WEB页面", () =>
                {
                    // With no address nothing has been loaded yet, so the zoom is skipped.
                    if (this.webBrowser.Address == null)
                        return;
                    this.webBrowser.SetZoomLevel(0.0);
                });
            }
            else
            {
                // Minimized and any other state leave the zoom unchanged.
                if (windowState != WindowState.Normal)
                    return;
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变WEB页面", () =>
                {
                    if (this.webBrowser.Address == null)
                        return;
                    // The wait runs on a pool thread so the 500 ms polling does not block the UI;
                    // level -1 is one Chromium step below default, about 83%, because each level
                    // scales by 1.2.
                    Task.Run(async () =>
                    {
                        await this.IsLoading(this.webBrowser);
                        this.webBrowser.SetZoomLevel(-1.0);
                    });
                });
            }
        }

        /// <summary>
        /// Polls the underlying browser every 500 ms until it stops loading, then returns true; it
        /// never returns false, so callers use it only as a wait.
        /// </summary>
        public async Task<bool> IsLoading(ChromiumWebBrowser webBrowser)
        {
            while (webBrowser.GetBrowser().IsLoading)
                await Task.Delay(500);
            return true;
        }

        private void webBrowser_KeyDown(object sender, KeyEventArgs e)
        {
           
        }

        private void Window_Error(object sender, System.Windows.Forms.HtmlElementErrorEventArgs e)
        {
            // Marking the script error as handled stops the WinForms WebBrowser from showing its
            // error dialog.
            e.Handled = true;
        }

        private void webBrowser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
           
        }

        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            
        }



        /// <summary>
        /// Sets the optical zoom of an Internet Explorer WebBrowser through ExecWB without
        /// prompting; factor is boxed because the COM call takes a ref object, and any exception is
        /// swallowed.
        /// </summary>
        public void Zoom(SHDocVw.IWebBrowser2 axIWebBrowser2, int factor)
        {
            object pvarzoomOut = factor;
            try
            {
                axIWebBrowser2.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref pvarzoomOut, IntPtr.Zero);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Except for GetDownloadHandler, which returns true, every callback returns false, null or
        /// nothing, so CEF applies its default handling for navigation, authentication,
        /// certificates and resources.
        /// </summary>
        internal class RequestHandler : IRequestHandler
        {
            public bool GetAuthCredentials(IWebBrowser browser, bool isProxy, string host, int port, string realm, string scheme, ref string username, ref string password)
            {
                return false;
            }

            public bool GetAuthCredentials(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, CefSharp.IAuthCallback callback)
            {
                return false;
            }

            public bool GetDownloadHandler(IWebBrowser browser, string mimeType, string fileName, long contentLength, ref IDownloadHandler handler)
            {
                return true;
            }

            public IResourceRequestHandler GetResourceRequestHandler(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            {
                // Null means no custom resource handler for this request.
                return null;
            }

            public bool OnBeforeBrowse(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, bool userGesture, bool isRedirect)
            {
                return false;
            }

            public bool OnCertificateError(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, CefSharp.IRequestCallback callback)
            {
                // Returning false leaves the certificate error unhandled here, so CEF cancels the
                // request.
                return false;
            }

            public void OnDocumentAvailableInMainFrame(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser)
            {
            }

            public bool OnOpenUrlFromTab(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, string targetUrl, CefSharp.WindowOpenDisposition targetDisposition, bool userGesture)
            {
                return false;
            }

            public void OnPluginCrashed(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, string pluginPath)
            {
            }

            public bool OnQuotaRequest(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, string originUrl, long newSize, CefSharp.IRequestCallback callback)
            {
                return false;
            }

            public void OnRenderProcessTerminated(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.CefTerminationStatus status)
            {
            }

            public void OnRenderViewReady(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser)
            {
            }

            public void OnResourceResponse(IWebBrowser browser, string url, int status, string statusText, string mimeType, WebHeaderCollection headers)
            {
            }

            public bool OnSelectClientCertificate(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {
                // The callback is disposed without selecting a certificate, and false hands the
                // choice back to CEF's default behavior.
                callback.Dispose();
                return false;
            }
        }

        internal class LifeSpanHandler : ILifeSpanHandler
        {
            public bool DoClose(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser)
            {
                // False lets the browser close normally.
                return false;
            }

            public void OnAfterCreated(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser)
            {
            }

            public void OnBeforeClose(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser)
            {
            }

            /// <summary>
            /// Loads any popup target into the current browser instead; returning true cancels
            /// creation of a new window, and newBrowser stays null. The cast requires the WPF
            /// ChromiumWebBrowser.
            /// </summary>
            public bool OnBeforePopup(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, string targetUrl, string targetFrameName, CefSharp.WindowOpenDisposition targetDisposition, bool userGesture, CefSharp.IPopupFeatures popupFeatures, CefSharp.IWindowInfo windowInfo, CefSharp.IBrowserSettings browserSettings, ref bool noJavascriptAccess, out CefSharp.IWebBrowser newBrowser)
            {
                newBrowser = null;
                ((ChromiumWebBrowser)chromiumWebBrowser).Load(targetUrl);
                return true;
            }
        }

        public class MenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                // Removing every item leaves CEF nothing to show, so right-clicking opens no menu.
                model.Clear();
            }

            public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                return false;
            }

            public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
            {
            }

            public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                // False keeps CEF's default menu rendering for the model, which is empty after
                // OnBeforeContextMenu.
                return false;
            }
        }

    }
}
