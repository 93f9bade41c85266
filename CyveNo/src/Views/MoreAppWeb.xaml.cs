/*
 * Hosts a Chromium browser that shows the web page of one AI application, picked by the type and
 * id passed to the constructor. The constructor installs handlers that open popups in the same
 * browser and empty the context menu. It also exposes a script object to the page and posts a
 * request for the page URL; the reply event either sets the address or shows a failure panel.
 * Other EventMgr events load a given URL, toggle a loading overlay, rezoom on window maximize or
 * restore, fetch the URL again when a refresh for this type is announced, and close the host
 * window. Listeners are dropped on unload and added again on load.
 */
using CefSharp;
using IModelDataHandle.NetData.CloudEyes;
using Newtonsoft.Json.Linq;
using SHDocVw;
using IWebBrowser = CefSharp.IWebBrowser;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;
using CyveNo.VM;
using CefSharp.Wpf;

namespace CyveNo.Views
{
    public partial class MoreAppWeb : UserControl
    {
        /// <summary>
        /// GetDeviceCaps reads a property of a device context; with the two index constants below
        /// it returns logical pixels per inch along each axis.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;
        [DllImport("user32.dll")]
        public static extern bool SetProcessDPIAware();
        [DllImport("User32.dll")]
        private static extern IntPtr GetDC(IntPtr Hwnd);
        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        #region-----------------------------------缩放--------------------------------
        /// <summary>
        /// Returns the display scale as DPI divided by 96 on each axis: 144 DPI gives 1.5, and 96
        /// gives 1.0. It reads the screen device context obtained with a zero window handle and
        /// releases it afterwards. If any call throws, the warning is logged and the default (1, 1)
        /// is returned.
        /// </summary>
        private System.Drawing.PointF GetCurrentDIPScale()
        {
            System.Drawing.PointF dpi = new System.Drawing.PointF(1f, 1f);
            try
            {
                // Called before the DPI is read so that the values are not the virtualized 96 a
                // DPI-unaware process would see.
                SetProcessDPIAware();
                IntPtr hDC = GetDC(IntPtr.Zero);
                int dpix = GetDeviceCaps(hDC, LOGPIXELSX);
                int dpiy = GetDeviceCaps(hDC, LOGPIXELSY);
                dpi.X = (float)dpix / 96f;
                dpi.Y = (float)dpiy / 96f;
                ReleaseDC(IntPtr.Zero, hDC);
                return dpi;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("GetCurrentDIPScale异常！" + ex.ToString(), LogType.WARN);
            }
            return dpi;
        }

        #endregion-----------------------------------缩放--------------------------------

        /// <summary>
        /// The object the page reaches in script as jsObj, held for the control's lifetime.
        /// </summary>
        ScriptCallbackManager  scriptCallbackManager;
        /// <summary>
        /// aiType and aiId identify the AI application whose page is shown. They are stored before
        /// the URL request because GetAiWebUrl sends them.
        /// </summary>
        public MoreAppWeb(string aiType, string aiId)
        {
            InitializeComponent();
            spLoadUrlFail.Visibility = Visibility.Collapsed;

            // Set before the browser loads anything: popups open in this browser, downloads are
            // handed to DownloadFileHandle, and right-click menus are emptied.
            webBrowser.LifeSpanHandler = new LifeSpanHandler();
            webBrowser.RequestHandler = new RequestHandler();
            webBrowser.DownloadHandler = new DownloadFileHandle();
            webBrowser.MenuHandler = new MenuHandler();

            // Each listener is registered in the constructor, released on unload and added again on
            // load. The S_GetAiWebUrl listener only removes itself, after its response.
            EventMgr.AddListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyMoreAppLoadUrl, CallBackMoreAppLoadUrl);
            EventMgr.AddListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
            // Added before GetAiWebUrl below sends the request, so a listener is already in place
            // when the reply arrives.
            EventMgr.AddListener(S_GetAiWebUrl._ID, CallBackGetAiWebUrl);
            EventMgr.AddListener(EventId.NotifyRefreshWebToLogin, HandleRefreshWebToLogin);

            scriptCallbackManager = new ScriptCallbackManager();

            // Legacy binding lets the page use jsObj without first calling
            // CefSharp.BindObjectAsync. For this to take effect, the object has to be registered
            // before the browser is created.
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            // Async binding makes each script call on jsObj return a promise in the page instead
            // of blocking the renderer.
            webBrowser.JavascriptObjectRepository.Register("jsObj", scriptCallbackManager, isAsync: true, options: BindingOptions.DefaultBinder);
            m_aiType = aiType;
            m_aiId=aiId;

            GetAiWebUrl();
        }

        private void uc_MoreAppWeb_Loaded(object sender, RoutedEventArgs e)
        {
            // EventMgr ignores a listener that is already registered, so the first load adds none.
            EventMgr.AddListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyMoreAppLoadUrl, CallBackMoreAppLoadUrl);
            EventMgr.AddListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
            EventMgr.AddListener(EventId.NotifyRefreshWebToLogin, HandleRefreshWebToLogin);
        }

        /// <summary>
        /// Dropping listeners on unload stops events from reaching a control that is no longer
        /// shown. The S_GetAiWebUrl listener is left untouched here.
        /// </summary>
        private void uc_MoreAppWeb_Unloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.RemoveListener(EventId.NotifyMoreAppLoadUrl, CallBackMoreAppLoadUrl);
            EventMgr.RemoveListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
            EventMgr.RemoveListener(EventId.NotifyRefreshWebToLogin, HandleRefreshWebToLogin);
        }

        #region=====================================================打开网页页面======================================================

        /// <summary>
        /// Navigates to the URL carried by the event on the UI thread. It then hides the loading
        /// overlay after a fixed three seconds, not when loading actually ends. A null argument
        /// does nothing, and an exception from the dispatched work is logged and shows the failure
        /// panel.
        /// </summary>
        private void CallBackMoreAppLoadUrl(object pArg)
        {
            try
            {

                this.Dispatcher.Invoke(() =>
                {
                    if (pArg != null)
                    {
                        // Setting Address starts navigation. The overlay timer below runs on a
                        // pool thread and goes back through the dispatcher to change visibility.
                        webBrowser.Address = pArg.ToString();
                        var task = Task.Run(async () =>
                        {
                            // 等待加载完成
                            await Task.Delay(3000);

                            this.Dispatcher.Invoke(() =>
                            {
                                uc_LoadingUserCtl.Visibility = Visibility.Collapsed;
                            });
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                spLoadUrlFail.Visibility = Visibility.Visible;
                LogHelper.WriteLog("打开网页页面【" + pArg.ToString() + "】发生异常：" + ex.ToString(), LogType.WARN);
            }
        }
        /// <summary>
        /// Shows the loading overlay when the argument converts to true and hides it when it
        /// converts to false. A null argument is ignored, and a value Convert.ToBoolean cannot read
        /// throws inside the dispatched call.
        /// </summary>
        private void CallBackMoreAppPageChooseApp(object pArg)
        {
            if(pArg==null)
            {
                return;
            }
            this.Dispatcher.Invoke(()=>
            {
                uc_LoadingUserCtl.Visibility = Convert.ToBoolean(pArg)? Visibility.Visible:Visibility.Collapsed;
            });
        }

        /// <summary>
        /// This handler unregisters itself first, so it only handles one response. A refresh
        /// registers it again before sending its request.
        /// </summary>
        private void CallBackGetAiWebUrl(object pArg)
        {
            EventMgr.RemoveListener(S_GetAiWebUrl._ID, CallBackGetAiWebUrl);
            if (pArg == null)
            {
                return;
            }
            // A payload of any other type becomes null here.
            S_GetAiWebUrl response = pArg as S_GetAiWebUrl;
            // Code 0 is treated as success, and data as the page URL.
            if (response != null&& response.code == 0)
            {
                if(response.data!=null)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置Web-url", () =>
                    {
                        webBrowser.Address = response.data;
                    });
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("显示请求失败背景", () =>
                    {
                        spLoadUrlFail.Visibility = Visibility.Visible;
                    });
                    LogHelper.WriteLog("获取的Web-url为空", LogType.WARN);
                }
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("显示请求失败背景", () =>
                {
                    spLoadUrlFail.Visibility = Visibility.Visible;
                });
                LogHelper.WriteLog("获取的S_GetAiWebUrl为空", LogType.WARN);
                // Only a non-zero code reaches the message display and the ERROR log entry with
                // the whole response serialized as JSON.
                if (response.code != 0)
                {
                    NetDataCommon.ShowNetMsg(response);
                    LogHelper.WriteLog("s_GetAiWebUrl接口请求异常！" + JsonHelper.JsonSerializerByObj(response), LogType.ERROR);
                }
            }
        }
        //ai应用类型或ai应用配置的类型
        private string m_aiType = "";
        //ai应用id
        private string m_aiId = "";
        #endregion=====================================================打开网页页面======================================================

        #region-----------------------------------------网页窗口最大最小化-----------------------------
        /// <summary>
        /// Expects a boxed WindowState. Maximized resets the zoom to level 0 at once, while Normal
        /// applies level -1 only after the current load finishes. Any other state, such as
        /// Minimized, changes nothing, and both branches skip zooming while the browser has no
        /// address.
        /// </summary>
        private void HandleWindowMaxOrNormal(object obj)
        {
            var windowState = (System.Windows.WindowState)obj;
            if (windowState == System.Windows.WindowState.Maximized)
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (webBrowser.Address != null)
                    {
                        webBrowser.SetZoomLevel(0);  //webBrowser控件的展示大小为 100%
                    }
                });
            }
            else if (windowState == System.Windows.WindowState.Normal)
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (webBrowser.Address != null)
                    {
                        // The wait runs on a pool thread so that polling does not block the UI
                        // thread.
                        var task = Task.Run(async () =>
                        {
                            await IsLoading(webBrowser);
                            webBrowser.SetZoomLevel(-1);//webBrowser控件的展示大小为 80%
                        });

                    }
                });
            }

        }

        /// <summary>
        /// 判断网页是否加载完
        /// </summary>
        /// <param name="webBrowser"></param>
        /// <returns></returns>
        public async Task<bool> IsLoading(ChromiumWebBrowser webBrowser)
        {
            // Polls every 500 ms until the browser reports it is no longer loading, then returns
            // true. It never returns false, so callers use it only as a wait.
            while (webBrowser.GetBrowser().IsLoading)
            {
                await Task.Delay(500);
            }
            return true;

        }
        #endregion-----------------------------------------网页窗口最大最小化-----------------------------

        //获取Ai应用web-url
        private void GetAiWebUrl()
        {
            // The request body carries the application type, the id and the current skin theme.
            // The reply comes back as the S_GetAiWebUrl._ID event, which CallBackGetAiWebUrl
            // handles only while its listener is registered.
            Dictionary<string, string> aiUrlParams = new Dictionary<string, string>();

            aiUrlParams.Add("aiType", m_aiType);
            aiUrlParams.Add("aiId", m_aiId);
            aiUrlParams.Add("theme",SkinHelper.GetCurrentSkinStyle());//当前主题样式
            HttpMgr.SendPost(S_GetAiWebUrl._ID, S_GetAiWebUrl._URL, aiUrlParams);
        }
        /// <summary>
        /// 处理刷新登录状态，刷新页面
        /// </summary>
        private void HandleRefreshWebToLogin(object obj)
        {
            if (obj == null)
            {
                return;
            }
            
            string aitype = obj as string;//通知刷新的类型
            // Reacts only when the announced type equals this control's m_aiType, so controls
            // showing other applications ignore the notification.
            if (aitype == m_aiType)
            {
                // Registered again first because CallBackGetAiWebUrl removed itself after the
                // previous reply; without this step the new URL would never be applied.
                EventMgr.AddListener(S_GetAiWebUrl._ID, CallBackGetAiWebUrl);
                GetAiWebUrl();
                LogHelper.WriteLog("通知ai应用" + aitype + "页面进行刷新", LogType.INFO);
            }
        }
        private void CallBackNotifyBackToMenu(object obj)
        {
            // Closes the window hosting this control only when the argument's text equals the
            // exact string compared here; any other value does nothing.
            if (obj != null&&obj.ToString()== "返回AI服务")
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("返回AI服务关闭当前窗口", () =>
                {
                    Window.GetWindow(this).Close();
                });
            }
        }

        private void webBrowser_KeyDown(object sender, KeyEventArgs e)
        {
        }
        
        private void Window_Error(object sender, System.Windows.Forms.HtmlElementErrorEventArgs e)
        {
            // Marking the script error as handled keeps the WinForms browser from showing its
            // error dialog.
            e.Handled = true;
        }

        private void webBrowser_NewWindow(object sender, CancelEventArgs e)
        {
        }

        private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {

        }

        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Sets optical zoom on a COM WebBrowser through ExecWB, where factor is a percentage such
        /// as 100. It does not act on the Chromium control, and failures are only logged.
        /// </summary>
        public void Zoom(IWebBrowser2 axIWebBrowser2, int factor)
        {
            object vIn = factor;
            try
            {
                object vOut = IntPtr.Zero;
                axIWebBrowser2.ExecWB(OLECMDID.OLECMDID_OPTICAL_ZOOM, OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref vIn,
                    ref vOut);   //缩放
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("Zoom异常！" + ex.ToString(), LogType.WARN);
            }
        }

        /// <summary>
        /// Request handler whose answers mostly keep CefSharp's defaults. False from OnBeforeBrowse
        /// and OnOpenUrlFromTab lets navigation go on, and a null resource handler means default
        /// resource handling. False from the auth, certificate and quota callbacks cancels those
        /// requests.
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

            public void OnResourceResponse(IWebBrowser browser, string url, int status, string statusText, string mimeType, System.Net.WebHeaderCollection headers)
            {
            }

            public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {
                // The callback is disposed without being used, and returning false leaves client
                // certificate selection to default handling.
                callback.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Life-span handler: DoClose returning false lets the browser close normally, and popups
        /// are redirected into this same browser.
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

            //弹出窗口在当前页面打开
            public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                // The out parameter has to be assigned; null means no separate browser is created.
                newBrowser = null;
                ((ChromiumWebBrowser)chromiumWebBrowser).Load(targetUrl);
                // Returning true cancels the popup, so only the Load above, in the existing
                // browser, takes effect.
                return true;
            }
        }

        /// <summary>
        /// Context-menu handler that removes every item before the menu is shown, so right-clicking
        /// the page offers no commands.
        /// </summary>
        public class MenuHandler : IContextMenuHandler
        {
            //清空右键菜单
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                model.Clear();
            }

            public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                // False leaves command handling to the default.
                return false;
            }

            public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
            {
            }

            public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                // False uses the default menu display, working with the model already emptied
                // above.
                return false;
            }
        }
    }
}
