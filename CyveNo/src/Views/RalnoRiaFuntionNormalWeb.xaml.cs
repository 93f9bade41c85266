/*
 * Hosts a CefSharp ChromiumWebBrowser for one page address passed to the constructor, and replaces
 * the browser's popup, request, download, context-menu and keyboard handlers with the nested
 * classes below. The address is set on the UI thread by InitLoad, and only when the browser has no
 * address yet. A .NET object is registered so page script can read a native child-window handle.
 * That handle is captured when the browser finishes initializing and is kept in a static field.
 * The control also subscribes to the main window's maximize/normal event and switches the page
 * zoom level between 0 and -1 in response.
 */
using CefSharp;
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CefSharp.Wpf;
using KeyType = CefSharp.KeyType;
using CyveNo.Function;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// RalnoRiaFuntionNormalWeb.xaml 的交互逻辑
    /// </summary>
    public partial class RalnoRiaFuntionNormalWeb : UserControl
    {
        /// <summary>
        /// Address given at construction; InitLoad loads it and also uses it in the error log text.
        /// </summary>
        private string m_Url;
        /// <summary>
        /// Static, so every instance shares it and it holds whatever the most recently initialized
        /// browser wrote. Until webBrowser_IsBrowserInitializedChanged first sets it, it is null,
        /// and getBrowserWnd returns that null to script.
        /// </summary>
        private static string m_WebHandler;
        /// <summary>
        /// Kept in a field so the same instance that is registered with the JavaScript repository
        /// can be reached from the initialization handler.
        /// </summary>
        private RalnoRiaFuntionNormalWeb.OnCefQuery cefQuery;

        public RalnoRiaFuntionNormalWeb(string url)
        {
            InitializeComponent();
           
            this.m_Url = url;
            // The handlers are attached here, before InitLoad sets an address, so they are in
            // place for the first navigation.
            this.webBrowser.LifeSpanHandler = new LifeSpanHandler();
            this.webBrowser.RequestHandler = new RequestHandler();
            this.webBrowser.DownloadHandler = new DownloadFileHandle();
            this.webBrowser.MenuHandler = new MenuHandler();
            this.webBrowser.KeyboardHandler = new KeyboardHandler();

            webBrowser.JavascriptObjectRepository.ResolveObject += JavascriptObjectRepository_ResolveObject;
            // With legacy binding on, objects registered below are exposed to page script without
            // the page having to call a bind function first.
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            // The object below is registered with isAsync false, and CefSharp's synchronous
            // binding goes through WCF, so this global setting has to be on for that binding to
            // work.
            CefSharp.CefSharpSettings.WcfEnabled = true;
            cefQuery = new OnCefQuery();
            // Page script reaches the object as cefQuerySharp. Because the binding is synchronous,
            // its methods return their values directly to the calling script.
            webBrowser.JavascriptObjectRepository.Register("cefQuerySharp", cefQuery, false, BindingOptions.DefaultBinder);

            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
        }

        private void JavascriptObjectRepository_ResolveObject(object sender, CefSharp.Event.JavascriptBindingEventArgs e)
        {
        }

        /// <summary>
        /// Paired with the Unloaded handler, which removes the subscription: it is added again here
        /// when the control re-enters the visual tree, and then the page load is started.
        /// </summary>
        private void uc_MoreAppWeb_Loaded(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            InitLoad();
        }

        private void uc_MoreAppWeb_Unloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
        }

        /// <summary>
        /// The work is dispatched through AsyncExecuteUIHelper because the browser's Address must
        /// be set on the UI thread.
        /// </summary>
        public void InitLoad()
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化加载web地址", () =>
            {
                try
                {
                    // Setting Address only when it is empty means repeated Loaded events do not
                    // reload the page or throw away where the user has navigated.
                    if (string.IsNullOrWhiteSpace(webBrowser.Address))
                    {
                        webBrowser.Address = this.m_Url;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("打开网页页面【" + m_Url + "】发生异常：" + ex.ToString(), LogType.ERROR);
                }
            });
        }

        /// <summary>
        /// The object that page script sees as cefQuerySharp. getBrowserWnd hands back the shared
        /// handle string captured at initialization, as decimal text.
        /// </summary>
        public class OnCefQuery
        {
            private System.Windows.Window m_Window;
            public string getBrowserWnd()
            {
                return RalnoRiaFuntionNormalWeb.m_WebHandler;
            }

            public IntPtr GetCoverWndHandle()
            {
                WindowInteropHelper wndHelper = new WindowInteropHelper(this.m_Window);
                return wndHelper.Handle;
            }
        }

        /// <summary>
        /// 主窗口顶层封面大小改变触发改变管理中心WEB页面
        /// </summary>
        /// <param name="obj"></param>
        private void HandleWindowMaxOrNormal(object obj)
        {
            // The event payload is cast directly, so anything other than a WindowState throws
            // here. A Minimized state matches neither branch and changes nothing.
            System.Windows.WindowState pWndState = (System.Windows.WindowState)obj;
            //最大化设置缩放
            if (pWndState == System.Windows.WindowState.Maximized)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变管理中心WEB页面", () =>
                {
                    //根据当前LoadUrl设置缩放、在重新加载的时候回重置为0
                    if (this.webBrowser.Address != null)
                    {
                        // In Chromium, zoom level 0 is a factor of 1.0, that is 100%.
                        this.webBrowser.SetZoomLevel(0);
                    }
                });
            }
            else if (pWndState == System.Windows.WindowState.Normal)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变管理中心WEB页面", () =>
                {
                    //根据当前LoadUrl设置缩放、在重新加载的时候回重置为0
                    if (this.webBrowser.Address != null)
                    {
                        // The wait runs on a thread-pool thread so the UI is not blocked while
                        // polling. Level -1 is applied only after the current load ends; in
                        // Chromium the factor is 1.2^level, so 1.2^-1 gives about 83%.
                        Task.Run(async () =>
                        {
                            await IsLoading(webBrowser);
                            this.webBrowser.SetZoomLevel(-1);
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Polls the browser's IsLoading flag every 500 ms with no upper limit on the wait. It
        /// returns true as soon as the flag is false, and at once if it is already false.
        /// </summary>
        public async Task<bool> IsLoading(ChromiumWebBrowser webBrowser)
        {
            while (webBrowser.GetBrowser().IsLoading)
            {
                await Task.Delay(500);
            }
            return true;
        }

        #region 网页相关方法

        private void webBrowser_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_Error(object sender, System.Windows.Forms.HtmlElementErrorEventArgs e)
        {
            // Marking the error as handled stops it from being reported any further by the
            // WinForms WebBrowser.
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
        /// Acts on an Internet Explorer COM browser, not on the Chromium control. The factor is
        /// boxed into an object because ExecWB takes its input by ref as object, and any COM
        /// exception is swallowed.
        /// </summary>
        public void Zoom(SHDocVw.IWebBrowser2 axIWebBrowser2, int factor)
        {
            object zoomsize = factor;
            try
            {
                /*该函数执行一个指令，指令ID为63，ID对应为缩放大小属性，IE8特有。
                 * 参数2代表是不需要提示用户可选择的参数
                 * 参数3执行的参数
                 * nShdocvw.IWebBrowser2.ExecWB(OLECMDID.OLECMDID_OPTICAL_ZOOM, 2, 50, IntPtr.Zero);
                 * 参数表示，缩小为50%
                 * */
                object pvaOut = IntPtr.Zero;
                axIWebBrowser2.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref zoomsize, ref pvaOut);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region LifeSpanhandler
        /// <summary>
        /// OnBeforePopup reroutes every popup request into this same browser. Returning false from
        /// DoClose lets the normal close go ahead.
        /// </summary>
        internal class LifeSpanHandler : ILifeSpanHandler
        {
            public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
                return false;
            }

            public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                ((ChromiumWebBrowser)chromiumWebBrowser).Load(targetUrl);
                newBrowser = null;
                // Returning true cancels creation of the popup window after the target URL has
                // been loaded into the current browser; newBrowser must still be assigned because
                // it is an out parameter.
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Clearing the model in OnBeforeContextMenu leaves the menu with no items, so no context
        /// menu appears. Returning false from the other methods keeps CEF's default handling.
        /// </summary>
        public class MenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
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
                return false;
            }
        }

        /// <summary>
        /// F12 opens DevTools and F5 reloads using the cache (false means the cache is not
        /// ignored). Returning false from both methods passes the key on to the page.
        /// </summary>
        internal class KeyboardHandler : IKeyboardHandler
        {
            public bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
            {
                return false;
            }

            public bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
            {
                if (windowsKeyCode == (int)System.Windows.Forms.Keys.F12)
                {
                    browser.ShowDevTools();
                }
                else if (windowsKeyCode == (int)System.Windows.Forms.Keys.F5)
                {
                    browser.Reload(false);
                }
                return false;
            }
        }

        #region RequestHandler

        /// <summary>
        /// Every member returns false, null or nothing, which leaves CEF's default behaviour in
        /// place. For example, false from OnBeforeBrowse lets navigation continue, and null from
        /// GetResourceRequestHandler means requests get default resource handling.
        /// </summary>
        internal class RequestHandler : IRequestHandler
        {
            public bool GetAuthCredentials(IWebBrowser browser, bool isProxy, string host, int port, string realm, string scheme, ref string username, ref string password)
            {
                return false;
            }

            public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
            {
                return false;
            }

            public bool GetDownloadHandler(IWebBrowser browser, string mimeType, string fileName, long contentLength, ref IDownloadHandler handler)
            {
                return true;
            }

            public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            {
                return null;
            }

            public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
            {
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

            public void OnResourceResponse(IWebBrowser browser, string url, int status, string statusText, string mimeType, WebHeaderCollection headers)
            {
            }

            public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {
                callback.Dispose();
                return false;
            }
        }

        #endregion

        #region private

        #region webBrowser相关检测
        /// <summary>
        /// Runs when browser initialization changes. It takes the browser host's top window handle,
        /// asks FindWindowEx for its first child window (no class or title filter), and stores that
        /// child handle as decimal text in the shared static field for script to read.
        /// </summary>
        private void webBrowser_IsBrowserInitializedChanged(object sender, EventArgs e)
        {
            var host = webBrowser.GetBrowserHost();
            IntPtr winhandle = host.GetWindowHandle();

            try
            {
                // A zero host handle means there is no native window yet, so nothing is stored.
                if (winhandle != IntPtr.Zero)
                {
                    //先从父程序中拿到窗体句柄
                    m_WebHandler = FreeSignOnManager.FindWindowEx(winhandle, IntPtr.Zero, null, null).ToString();
                    cefQuery.getBrowserWnd();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LogHelper.WriteLog("获取窗口句柄失败：" + ex.ToString(), LogType.ERROR);
            }
        }
        #endregion
        #endregion
    }
}
