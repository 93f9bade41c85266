/*
 * Hosts a CefSharp Chromium browser in a WPF user control that shows a management-center web page,
 * whose address is fetched from the server. On first load, InitLoad shows a loading overlay and
 * posts an address request. CallBackGetVcpCameraUrl receives the reply through the event manager.
 * On success, CallBackMoreAppLoadUrl appends the role and an optional redirect as query parameters
 * and navigates the browser; on failure the overlay is hidden, a retry panel can appear and a
 * message is shown. Window maximize/restore events change the page zoom, a refresh event repeats
 * the address request, and nested CEF handlers redirect popups, clear the context menu and route
 * downloads.
 */
using CefSharp;
using CefSharp.Wpf;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views
{
    /// <summary>
    /// ManagementCenterWeb.xaml 的交互逻辑
    /// </summary>
    public partial class ManagementCenterWeb : UserControl
    {
        /// <summary>
        /// Optional redirect target passed to the constructor; when it is not blank it is appended
        /// as a redirect query parameter after roleId.
        /// </summary>
        private string m_redirect;

        public ManagementCenterWeb(string redirect = "")
        {
            // InitializeComponent must run first, because webBrowser is created by the XAML; the
            // handlers below are attached before any Address is assigned.
            InitializeComponent();
            m_redirect = redirect;
            webBrowser.LifeSpanHandler = new LifeSpanHandler();//解决CEF弹出页面新窗口问题
            webBrowser.RequestHandler = new RequestHandler();
            webBrowser.DownloadHandler = new DownloadFileHandle();//处理文件下载功能
            webBrowser.MenuHandler = new MenuHandler();//禁用页面右键菜单
            ScriptCallbackManager scriptCallbackManager = ScriptCallbackManager.GetInstance();
            // Legacy binding makes the registered object available to page script without the page
            // having to request the binding itself; isAsync means script calls on jsObj return
            // promises.
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            webBrowser.JavascriptObjectRepository.Register("jsObj", scriptCallbackManager, isAsync: true, options: BindingOptions.DefaultBinder);
            //通知当前窗口的最大或者正常化状态发生改变时（（主界面窗口状态改变））
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            //通知管理中心页面进行刷新
            EventMgr.AddListener(EventId.NotifyRefreshWebToLogin, HandleRefreshWebToLogin);
        }

        #region 获取屏幕分辨率和缩放比例

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(
                IntPtr hdc, // handle to DC
                int nIndex // index of capability
              );

        /// <summary>
        /// GetDeviceCaps indexes for the logical pixels per inch along the horizontal and vertical
        /// axes.
        /// </summary>
        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;

        [DllImport("user32.dll")]
        public static extern bool SetProcessDPIAware();

        [DllImport("User32.dll")]
        private static extern IntPtr GetDC(IntPtr Hwnd);
        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Divides the screen's logical DPI by the 96 DPI baseline, so 144 DPI gives a scale of 1.5
        /// on each axis. SetProcessDPIAware is called first so the device context reports the real
        /// DPI. Any exception returns the default scale of 1 by 1.
        /// </summary>
        private PointF GetCurrentDIPScale() {
            PointF result = new PointF(1, 1);
            try
            {
                SetProcessDPIAware();
                // A zero window handle asks for the device context of the whole screen, which is
                // released again after both readings.
                IntPtr hDC = GetDC(IntPtr.Zero);
                int dpix = GetDeviceCaps(hDC, LOGPIXELSX);
                int dpiy = GetDeviceCaps(hDC, LOGPIXELSY);
                result.X = (float)(dpix / 96.0);
                result.Y = (float)(dpiy / 96.0);
                ReleaseDC(IntPtr.Zero, hDC);
                return result;
            }
            catch (Exception)
            {
            }
            return result;
        }

        #endregion

        #region 加载页面

        private void uc_MoreAppWeb_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-adds the listeners that Unloaded removes, so a control that is shown again reacts
            // to window state and refresh events again.
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyRefreshWebToLogin, HandleRefreshWebToLogin);
            CommonBase commonUserBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            InitLoad();
        }

        private void uc_MoreAppWeb_Unloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.RemoveListener(EventId.NotifyRefreshWebToLogin, HandleRefreshWebToLogin);
        }

        /// <summary>
        /// Work runs through the UI invoke helper. The overlay is shown and the address requested
        /// only while the browser has no address yet, so showing the control again does not reload
        /// an already loaded page.
        /// </summary>
        public void InitLoad()
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取管理中心WEB地址", () =>
            {
                if (string.IsNullOrWhiteSpace(webBrowser.Address))
                {//第一次加载的时候加载页面地址
                    CallBackMoreAppPageChooseApp(true);
                    GetManagementCenterWebUrl();
                }
                if (uc_LoadingUserCtl.Visibility == Visibility.Visible)
                {
                    // Queues a second UI call, with 3000 as its timing argument, that collapses
                    // the loading overlay.
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("隐藏管理中心Loading页面", () =>
                    {
                        uc_LoadingUserCtl.Visibility = Visibility.Collapsed;
                    }, 3000);
                }
            });
        }

        //获取管理中心WEB地址
        private void GetManagementCenterWebUrl()
        {
            // The listener is registered before the post is sent, and the callback removes it, so
            // each request is paired with one handled reply.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetVcpCameraUrl._ID, CallBackGetVcpCameraUrl);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetVcpCameraUrl._ID, IModelDataHandle.NetData.CloudEyes.S_GetVcpCameraUrl._URL, "");
        }

        /// <summary>
        /// Code 0 with a non-blank data string navigates to that address. Code 0 with blank data,
        /// code 1000 and every other code hide the overlay, show the retry panel if no page is
        /// loaded, log a failure event and show a message. A payload that is not an
        /// S_GetVcpCameraUrl returns without touching the view.
        /// </summary>
        public void CallBackGetVcpCameraUrl(object pArg)
        {
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetVcpCameraUrl._ID, CallBackGetVcpCameraUrl);
            S_GetVcpCameraUrl response = pArg as S_GetVcpCameraUrl;
            if (response is null)
            {
                return;
            }
            if (response.code == 0)
            {
                if (response.data == null || string.IsNullOrWhiteSpace(response.data))
                {
                    CallBackMoreAppPageChooseApp(false);
                    TalleViaLogHelper.AddTalleViaLog(null, "70000", "", "pc_Administration_fail");
                    MessageBox_Ext.Show($"获取管理中心地址为空，请重试。", "授权登录失败");
                    return;
                }
                else
                {
                    TalleViaLogHelper.AddTalleViaLog(null, "70000", "", "pc_Administration_in");
                    CallBackMoreAppLoadUrl(response.data);
                    LogHelper.WriteLog($"管理中心WEB地址：{response.data}", LogType.Debug);
                }
            }
            else if (response.code == 1000)
            {
                #region 没有开通业务
                CallBackMoreAppPageChooseApp(false);
                TalleViaLogHelper.AddTalleViaLog(null, "70000", "", "pc_Administration_fail");
                MessageBox_Ext.Show($"您尚未开通管理中心业务，暂无法登录。", "授权登录失败");
                #endregion
            }
            else
            {
                #region 其他状态码的场景
                CallBackMoreAppPageChooseApp(false);
                TalleViaLogHelper.AddTalleViaLog(null, "70000", "", "pc_Administration_fail");
                // Any code other than 0 or 1000 is reported through the shared network message
                // display instead of a fixed text.
                NetDataCommon.ShowNetMsg(response);
                #endregion
            }
        }

        /// <summary>
        /// 加载管理中心html
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackMoreAppLoadUrl(object pArg)
        {
            try
            {
                if (pArg == null) { return; }
                string addr = pArg.ToString();
                if (!string.IsNullOrWhiteSpace(addr))
                {
                    if (addr.LastOrDefault() != '&')
                    {
                        addr += "&";
                    }
                    if (!string.IsNullOrWhiteSpace(m_redirect))
                    {
                        //设备管理页面
                        addr += string.Format("roleId={0}&redirect={1}", LoginUserModel.roleId, m_redirect);
                    }
                    else
                    {
                        addr += string.Format("roleId={0}", LoginUserModel.roleId);
                    }
                    
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"回调管理中心WEB地址：{addr}", () =>
                {
                    // Assigning Address starts navigation. The overlay is then collapsed through
                    // the same delayed call used in InitLoad.
                    webBrowser.Address = addr;
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("隐藏管理中心Loading页面", () =>
                    {
                        uc_LoadingUserCtl.Visibility = Visibility.Collapsed;
                    }, 3000);
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"打开网页页面【{pArg.ToString()}】发生异常：{ex.ToString()}", LogType.Error);
            }
        }


        //管理中心页面选择应用操作（加载HTML成功的话，就隐藏应用选择按钮的透明背景）
        private void CallBackMoreAppPageChooseApp(object pArg)
        {
            // The argument is treated as a boolean. True shows the loading overlay and hides the
            // failure panel; false hides the overlay and shows the failure panel. The failure
            // panel is changed only while the browser has no address, so a failed refresh leaves
            // an already loaded page in view.
            if (pArg == null) { return; }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载管理中心失败", () =>
            {
                uc_LoadingUserCtl.Visibility = System.Convert.ToBoolean(pArg) ? Visibility.Visible : Visibility.Collapsed;
                if (string.IsNullOrWhiteSpace(webBrowser.Address))
                {
                    spLoadUrlFail.Visibility = System.Convert.ToBoolean(pArg) ? Visibility.Collapsed : Visibility.Visible;
                }
            });
        }
        #endregion

        #region 事件处理

        //处理当前窗口的最大或者正常化状态发生改变
        private void HandleWindowMaxOrNormal(object obj)
        {
            // The payload is cast to WindowState; states other than Maximized and Normal change
            // nothing. CEF zoom levels scale by a factor of 1.2 per step: Maximized sets level 0,
            // which is 100%, and Normal sets level -1, about 83%, so more of the page fits.
            WindowState state = (WindowState)obj;
            if (state == WindowState.Maximized)
            {//大屏（缩小）
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变管理中心WEB页面", () =>
                {
                    if (webBrowser.Address != null)
                    {
                        webBrowser.SetZoomLevel(0);
                    }
                });
            }
            else if (state == WindowState.Normal)
            {//小屏（显示完整页面）
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变管理中心WEB页面", () =>
                {
                    if (webBrowser.Address != null)
                    {
                        // Task.Run keeps the polling wait off the UI thread; the zoom level is set
                        // once the page reports that it has stopped loading.
                        Task.Run(async () =>
                        {
                            await IsLoading(webBrowser);
                            webBrowser.SetZoomLevel(-1);
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Polls the underlying CEF browser every 500 ms until it no longer reports that it is
        /// loading. It always returns true and has no timeout.
        /// </summary>
        public async Task<bool> IsLoading(ChromiumWebBrowser webBrowser) 
        {
            while (webBrowser.GetBrowser().IsLoading) {
                await Task.Delay(500);
            }
            return true;
        }

        //通知管理中心页面进行刷新
        private void HandleRefreshWebToLogin(object obj)
        {
            // Only the string "0" triggers a refresh, which requests a fresh address and navigates
            // again; any other payload is ignored.
            if (obj == null) { return; }
            if(obj as string == "0")
            {
                //刷新业务页面
                GetManagementCenterWebUrl();
                LogHelper.WriteLog("通知管理中心页面进行刷新",LogType.Debug);
            }
        }

        #endregion      

        #region 常规事件处理

        private void webBrowser_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void Window_Error(object sender, System.Windows.Forms.HtmlElementErrorEventArgs e)
        {
            // Marking the script error as handled keeps the WinForms browser from raising its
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
        /// Applies optical zoom through the Internet Explorer browser COM interface, where factor
        /// is a percentage such as 100; any COM failure is swallowed.
        /// </summary>
        public void Zoom(SHDocVw.IWebBrowser2 axIWebBrowser2, int factor)
        {
            object zoomFactor = factor;
            try
            {
                object output = IntPtr.Zero;
                axIWebBrowser2.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref zoomFactor, ref output);
            }
            catch (Exception)
            {
            }
        }

        //解决CEF弹出页面新窗口问题
        internal class LifeSpanHandler : ILifeSpanHandler
        {
            public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
                // Returning false lets the browser close normally.
                return false;
            }

            /// <summary>
            /// Instead of opening a new window, loads the popup's target URL in this same browser
            /// and returns true to cancel the popup. newBrowser is set to null because an out
            /// parameter must be assigned.
            /// </summary>
            public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                newBrowser = null;

                var chromeBrowser = (ChromiumWebBrowser)chromiumWebBrowser;
                chromeBrowser.Load(targetUrl);

                return true;
            }

            public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }
        }

        internal class RequestHandler : IRequestHandler
        {
            public bool GetAuthCredentials(IWebBrowser browser, bool isProxy, string host, int port, string realm, string scheme, ref string username, ref string password)
            {
                // Returning false cancels the authentication challenge instead of supplying
                // credentials.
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
                // Returning null leaves resource requests to CEF's default handling.
                return null;
            }

            public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
            {
                // Returning false lets every navigation go ahead.
                return false;
            }

            public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
            {
                // Returning false without calling the callback cancels any request that has a
                // certificate error.
                return false;
            }

            public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
            {
                // Returning false leaves link opening from tabs to CEF's default behavior.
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
                // The callback is disposed unused and false is returned, leaving client
                // certificate selection to CEF's default.
                callback.Dispose();
                return false;
            }
        }

        //禁用页面右键菜单
        public class MenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                // Clearing the model before the menu is shown removes every entry, so no context
                // menu appears.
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
    //cef下载文件处理类
    class DownloadFileHandle : IDownloadHandler
    {
        /// <summary>
        /// Saves the file under the Downloads folder of the user profile using the suggested file
        /// name. The true argument asks CEF to show the save dialog, so the user can change the
        /// path. The using block disposes the callback after Continue, and a callback that is
        /// already disposed is skipped.
        /// </summary>
        void IDownloadHandler.OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            //默认下载到电脑下载目录，并弹出保存对话框
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    callback.Continue(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads\" + downloadItem.SuggestedFileName, true);
                }
            }
        }

        /// <summary>
        /// Progress updates are not handled, so no progress or cancellation is reported.
        /// </summary>
        void IDownloadHandler.OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            
        }
    }
}
