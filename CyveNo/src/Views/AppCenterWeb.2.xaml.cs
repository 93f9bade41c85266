/*
 * Hosts a CefSharp ChromiumWebBrowser whose pages arrive through the EventMgr event bus.
 * Construction installs custom lifespan, request, download and context-menu handlers and exposes
 * the ScriptCallbackManager singleton to page script as jsObj. Three listeners drive the view. A
 * URL event sets the browser address and hides the loading overlay two seconds later. An
 * app-choice event toggles that overlay. A window-state event changes the page zoom. Listeners are
 * added in the constructor and on Loaded and removed on Unloaded, and every UI change they make
 * goes through the Dispatcher.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using DrareTra.Helpers;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.VM;
using CefSharp;
using CefSharp.Wpf;
using IWebBrowser2 = SHDocVw.IWebBrowser2;
using OLECMDID = SHDocVw.OLECMDID;
using OLECMDEXECOPT = SHDocVw.OLECMDEXECOPT;
namespace CyveNo.Views
{

    /// <summary>
    /// AppCenterWeb.xaml 的交互逻辑
    /// </summary>
    public partial class AppCenterWeb : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// GDI GetDeviceCaps indices for logical pixels per inch, horizontally and vertically.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;
        /// <summary>
        /// 获取指定设备指定索引的能力
        /// </summary>
        /// <param name="hdc">设备环境句柄</param>
        /// <param name="nIndex">能力索引</param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll")]
        public static extern bool SetProcessDPIAware();

        /// <summary>
        /// 获取设备上下文
        /// </summary>
        /// <param name="Hwnd"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        private static extern IntPtr GetDC(IntPtr Hwnd);

        /// <summary>
        /// 释放占有的DC
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="hDC"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// 获取所有显示器上的缩放比
        /// </summary>
        /// <returns></returns>
        private System.Drawing.PointF GetCurrentDIPScale()
        {
            // Falls back to a 1:1 scale when any native call throws.
            System.Drawing.PointF result = new System.Drawing.PointF(1f, 1f);
            try
            {
                // Marks the process DPI-aware so GetDeviceCaps reports the real screen DPI rather
                // than a virtualised 96.
                SetProcessDPIAware();
                // A zero window handle yields the device context of the whole screen. It must be
                // released with the same handle below.
                IntPtr hdc = GetDC(IntPtr.Zero);
                int iDpiX = GetDeviceCaps(hdc, LOGPIXELSX);  //96，窗口缩放比100%
                int iDpiY = GetDeviceCaps(hdc, LOGPIXELSY);
                // Scale is DPI divided by the 96-DPI baseline, e.g. 144 DPI gives 1.5, meaning
                // 150% scaling.
                result.X = (float)iDpiX / 96;
                result.Y = (float)iDpiY / 96;
                ReleaseDC(IntPtr.Zero, hdc);
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("GetCurrentDIPScale异常！" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
            return result;
        }
        #region 构造函数
        public AppCenterWeb()
        {


            InitializeComponent();

            // The failure panel starts hidden and is shown only by the exception path of the URL
            // callback.
            spLoadUrlFail.Visibility= Visibility.Collapsed;

            // Handlers are assigned before any address is set, so they apply from the first
            // navigation onward.
            webBrowser.LifeSpanHandler = new LifeSpanHandler();
            webBrowser.RequestHandler = new RequestHandler();
            webBrowser.DownloadHandler = new DownloadFileHandle();
            webBrowser.MenuHandler = new MenuHandler();

            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyAppCenterLoadUrl, CallBackAppCenterLoadUrl);
            EventMgr.AddListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);

            obj =  ScriptCallbackManager.GetInstance();
            // Legacy binding makes jsObj available to page script without the page first asking to
            // bind it. The true argument registers it as asynchronous, so its methods return
            // promises in script.
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            webBrowser.JavascriptObjectRepository.Register("jsObj", obj, true, BindingOptions.DefaultBinder);

        }
        #endregion        
        #region 控件事件
        private void uc_AppCenterWeb_Loaded(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyAppCenterLoadUrl, CallBackAppCenterLoadUrl);
            EventMgr.AddListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
        }
        /// <summary>
        /// Removes the same three handlers so the event bus stops calling into a control that has
        /// left the visual tree.
        /// </summary>
        private void uc_AppCenterWeb_Unloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.RemoveListener(EventId.NotifyAppCenterLoadUrl, CallBackAppCenterLoadUrl);
            EventMgr.RemoveListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
        }        
        #endregion
        #region 自定义回调函数
        /// <summary>
        /// Holds the registered script object for the lifetime of the control.
        /// </summary>
        private object obj = null;

        private void CallBackAppCenterLoadUrl(object pArg)
        {
            try
            {
                // Invoke marshals synchronously to the UI thread, so the callback works when the
                // event is raised from another thread.
                this.Dispatcher.Invoke(delegate
                {
                    if (pArg != null)
                    {
                        webBrowser.Address =pArg.ToString();
                        // The overlay is hidden after a fixed 2000 ms, whether or not the page has
                        // finished loading. The wait runs on the thread pool so the UI thread
                        // stays free.
                        Task.Run(async () =>
                        {
                                await Task.Delay(2000);
                                this.Dispatcher.Invoke(delegate
                                {
                                    
                                    uc_LoadingUserCtl.Visibility = Visibility.Collapsed;

                                });
                        });
                    }
                });

            }
            catch (Exception ex)
            {
                // Shows the failure panel and logs the requested URL with the exception.
                spLoadUrlFail.Visibility = Visibility.Visible;
                LogHelper.WriteLog("打开网页页面【" + pArg.ToString() + "】发生异常：" + ex.ToString(), DrareTra.Helpers.LogType.Error);


            }
        }
        private void CallBackMoreAppPageChooseApp(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            this.Dispatcher.Invoke(delegate
            {

                // A value that converts to true shows the loading overlay; false hides it.
                uc_LoadingUserCtl.Visibility = Convert.ToBoolean(pArg) == true ? Visibility.Visible : Visibility.Collapsed;
            });
        }
        private void HandleWindowMaxOrNormal(object obj)
        {
            // The event argument is expected to be a boxed WindowState.
            WindowState windowState = (WindowState)obj;
            if (windowState == WindowState.Maximized)
            {
                this.Dispatcher.Invoke(delegate
                {
                    if (webBrowser.Address != null)
                    {
                        // Level 0 is Chromium's default 100% zoom. Each step scales by a factor of
                        // 1.2, so level -1 below is about 83%.
                        webBrowser.SetZoomLevel(0);//元素放大页面缩小，数值为正整数，元素缩小，页面放大，数值为负数
                    }

                });
            }
            else if (windowState == WindowState.Normal)
            {
                this.Dispatcher.Invoke(delegate
                {
                    if (webBrowser.Address != null)
                    {
                        //取消全屏和最大化，页面加载使用
                        Task.Run(async () =>
                        {
                            // Polls until the page stops loading, then applies zoom level -1 from
                            // the background task.
                            await IsLoading(webBrowser);//此方法是判断页面是否加载完毕
                            webBrowser.SetZoomLevel(-1);
                        });

                    }

                });
            }
        }

        /// <summary>
        /// Checks IsLoading every 500 ms and returns only after it turns false. The result is
        /// always true.
        /// </summary>
        public async Task<bool> IsLoading(ChromiumWebBrowser webBrowser)
        {

            while (webBrowser.GetBrowser().IsLoading)
            {
                await Task.Delay(500);
            }
            return true;
        }
        #endregion

        #region webBrowser响应函数集合
        private void webBrowser_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }
        /// <summary>
        /// Marking a WinForms script error as handled suppresses the browser's script-error dialog.
        /// </summary>
        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            e.Handled = true;
        }

        private void webBrowser_NewWindow(object sender, CancelEventArgs e)
        {

        }

        private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {

        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }
        #endregion

        #region 下载文件处理类
        /// <summary>
        /// Almost every member returns CEF's default answer. Returning false from OnBeforeBrowse
        /// lets navigation proceed, and a null resource handler leaves request handling to CEF.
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

                // For CEF, false here cancels the request that hit the certificate error.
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

            public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {

                // The callback is not used, so it is disposed. Returning false leaves
                // client-certificate selection to CEF's default behaviour.
                callback.Dispose();
                return false;
            }
        }
        #endregion
        #region 生命期处理类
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

            /// <summary>
            /// Links that would open a new window are loaded into the existing browser instead.
            /// Returning true cancels the popup, and newBrowser must still be assigned because it
            /// is an out parameter.
            /// </summary>
            public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {

                var chrome = chromiumWebBrowser as ChromiumWebBrowser;
                newBrowser = null;//return true to cancel creation of popup window, or false to allow it.
                chrome.Load(targetUrl);

                return true;


            }
        }
        #endregion
        #region 缩放
        /// <summary>
        /// 缩放网页
        /// </summary>
        /// <param name="axIWebBrowser2">WebBrowser核心浏览器</param>
        /// <param name="factor">缩放值</param>
        public void Zoom(IWebBrowser2 axIWebBrowser2, int factor)
        {
            // ExecWB takes its argument by reference as an object, so the factor is boxed first.
            // Optical zoom treats it as a percentage, e.g. 125 means 125%. This targets an
            // IWebBrowser2 (IE) instance, not the Chromium control.
            object factor1 = factor;
            try
            {
                axIWebBrowser2.ExecWB(OLECMDID.OLECMDID_OPTICAL_ZOOM, OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref factor1, IntPtr.Zero);

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("Zoom异常！" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
        }
        #endregion

        #region 右键菜单
        public class MenuHandler : IContextMenuHandler
        {
            /// <summary>
            /// Clearing the model removes every item, so right-clicking a page shows no menu.
            /// RunContextMenu returns false, leaving CEF's default display of the now-empty model.
            /// </summary>
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                //To disable the menu then call clear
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
        #endregion
    }
}
