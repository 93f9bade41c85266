/*
 * Hosts a CefSharp browser that shows pages named by app-wide EventMgr events, appending the
 * user's role and current skin to each URL. The constructors install handlers that open popups in
 * the same view and clear the context menu. They also expose ScriptCallbackManager to page script
 * as "jsObj". The control keeps its EventMgr listeners only while it is in the visual tree:
 * Unloaded removes them and Loaded adds them again. Other listeners switch the loading overlay,
 * set the zoom when the window is maximized or restored, and pass the base64 string from
 * construction on to the page.
 */
using CefSharp;
using CefSharp.Wpf;
using System.Windows;
using System.Windows.Controls;
using System;
using DrareTra.Event;
using DrareTra.Helpers;
using System.ComponentModel;
using CyveNo.ViewModels;
using SHDocVw;
using IWebBrowser = CefSharp.IWebBrowser;
using CyveNo.VM;
using CefSharp.Enums;
using System.Drawing;
using Newtonsoft.Json.Linq;
using DrareTra;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Runtime.InteropServices;
using CefSharp.Wpf.Experimental;
using System.Windows.Forms;
using CyveNo.Event;
using System.Security.Cryptography.X509Certificates;

namespace CyveNo.Views
{
    /// <summary>
    /// appcenterweb.xaml 的交互逻辑
    /// </summary>
    public partial class AppCenterWeb : System.Windows.Controls.UserControl
    {
        
        /// <summary>
        /// GDI call paired with the GetDC/ReleaseDC imports below; indices 88 and 90 ask for
        /// logical pixels per inch horizontally and vertically.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;
        /// <summary>
        /// 控制窗体声明WinDows API
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetProcessDPIAware();

        [DllImport("User32.dll")]
        static extern IntPtr GetDC(IntPtr Hwnd);

        [DllImport("User32.dll")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        //获取系统缩放值
        private PointF GetCurrentDIPScale()
        {
            // Starts at 1.0 on both axes, so a failure anywhere below still returns an unscaled
            // factor.
            PointF result = new PointF(1.0f, 1.0f);
            try
            {
                // Marking the process DPI aware makes GetDeviceCaps report the real screen DPI
                // instead of a value virtualized to 96.
                SetProcessDPIAware();
                IntPtr desktop = GetDC(IntPtr.Zero);
                int LogicalPixelsX = GetDeviceCaps(desktop, LOGPIXELSX);
                int LogicalPixelsY = GetDeviceCaps(desktop, LOGPIXELSY);

                // 96 DPI is 100% scaling; for example 144 logical pixels per inch gives 144 / 96 =
                // 1.5.
                result.X = LogicalPixelsX / 96.0f;
                result.Y = LogicalPixelsY / 96.0f;
                ReleaseDC(IntPtr.Zero, desktop);

                return result;
            }
            catch (Exception err)
            {
                DrareTra.Helpers.LogHelper.WriteLog("GetCurrentDIPScale异常！" + err.ToString(), DrareTra.Helpers.LogType.Error);
            }
            return result;
        }

        /// <summary>
        /// Held as object and cast back to ScriptCallbackManager where its load flag is polled.
        /// </summary>
        object scriptCallbackManager;
        /// <summary>
        /// Image data sent on to the page when NotifySendCloudImagesDataToWebWiew fires; it stays
        /// empty unless passed to the constructor.
        /// </summary>
        string base64Str="";
        /// <summary>
        /// A call with no argument binds to the parameterless constructor below, not to this one,
        /// so only a caller that passes a string gets the drag and IME handlers set here.
        /// </summary>
        public AppCenterWeb(string strBase64="")
        {
            this.InitializeComponent();
            base64Str = strBase64;
            this.spLoadUrlFail.Visibility = Visibility.Collapsed;
            webBrowser.LifeSpanHandler = new LifeSpanHandler();
            webBrowser.RequestHandler = new RequestHandler();
            webBrowser.DownloadHandler = new DownloadFileHandle();
            webBrowser.MenuHandler = new MenuHandler();
            webBrowser.DragHandler  = new CustomDragHandler();

            webBrowser.WpfKeyboardHandler = new WpfImeKeyboardHandler(webBrowser); //处理输入法问题兼容问题
           
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyAppCenterLoadUrl, CallBackAppCenterLoadUrl);
            EventMgr.AddListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
            EventMgr.AddListener(EventId.NotifySendCloudImagesDataToWebWiew, CallBackSendCloudImagesDataToWebWiew);

            scriptCallbackManager = ScriptCallbackManager.GetInstance();
            // Legacy binding lets the page use the registered object without binding it first; the
            // third argument registers "jsObj" for asynchronous calls, so its methods return
            // promises in script.
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            webBrowser.JavascriptObjectRepository.Register("jsObj", scriptCallbackManager, true);
        }

        /// <summary>
        /// Restores the listeners that Unloaded removed, so a control that leaves the visual tree
        /// and comes back still answers events.
        /// </summary>
        private void uc_AppCenterWeb_Loaded(object sender, RoutedEventArgs e)
        {
            // EventMgr ignores a listener that is already registered, so the first load adds none.
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyAppCenterLoadUrl, CallBackAppCenterLoadUrl);
            EventMgr.AddListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
            EventMgr.AddListener(EventId.NotifySendCloudImagesDataToWebWiew, CallBackSendCloudImagesDataToWebWiew);
        }

        //加载完毕后事件
        private void WebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // The handler detaches itself on the UI thread, so this work runs only after the first
            // frame finishes loading.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("处理登录框加载完毕事件，此时取消监听", () =>
            {
                webBrowser.FrameLoadEnd -= WebBrowser_FrameLoadEnd;
            });


            // Polls the script object's flag every 20 ms until the page reports its cloud-image
            // hook is ready, then waits another 500 ms; the delegate does nothing more after that.
            AsyncExecuteHelper.CreateTask("等待网页加载完成后，传递图片参数", () =>
            {
                while (!(scriptCallbackManager as ScriptCallbackManager).m_IsLoadSetCloudImagesEvent)
                {
                    Thread.Sleep(20);
                }
                Thread.Sleep(500);
            });
        }

        private void CallBackSendCloudImagesDataToWebWiew(object obj)
        {
            // Re-raises the stored base64 string as a new event for whichever listener passes it
            // to the web view.
            EventMgr.TriggerEvent(EventId.NotifyWebWiewSetCloudImagesData, base64Str);
        }

        private void uc_AppCenterWeb_Unloaded(object sender, RoutedEventArgs e)
        {
            // Each listener added in the constructor or Loaded is removed here, so EventMgr keeps
            // no references to an unloaded control.
            EventMgr.RemoveListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.RemoveListener(EventId.NotifyAppCenterLoadUrl, CallBackAppCenterLoadUrl);
            EventMgr.RemoveListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);
            EventMgr.RemoveListener(EventId.NotifySendCloudImagesDataToWebWiew, CallBackSendCloudImagesDataToWebWiew);
        }

        private void CallBackAppCenterLoadUrl(object pArg)
        {
            try
            {
                // The event may fire off the UI thread; Invoke runs the work on the dispatcher and
                // passes any exception back to the catch below.
                this.Dispatcher.Invoke(() =>
                {
                    if (pArg == null)
                    {
                        return;
                    }
                    string strUrl = pArg.ToString();
                    if (!string.IsNullOrWhiteSpace(strUrl))
                    {
                        // Adds "&" before the two parameters unless one is already last; for
                        // example "page?id=3" becomes "page?id=3&roleId=<role>&theme=<skin>". An
                        // argument that is empty or only whitespace is loaded unchanged.
                        if (strUrl.LastOrDefault() != '&')
                        {
                            strUrl += "&";
                        }
                        strUrl += string.Format("roleId={0}&theme={1}", DrareTra.LoginUserModel.roleId, SkinHelper.GetCurrentSkinStyle());
                    }
                    webBrowser.Address = strUrl;
                    DrareTra.Helpers.LogHelper.WriteLog("打开网页页面【" + webBrowser.Address + "】", DrareTra.Helpers.LogType.Info);
                    // The overlay is hidden after a fixed 2 seconds, whether or not the page has
                    // finished loading.
                    Task.Run(async () =>
                    {
                        await Task.Delay(2000);
                        this.Dispatcher.Invoke(() =>
                        {
                           uc_LoadingUserCtl.Visibility = Visibility.Collapsed;
                        });
                    });
                });
            }
            catch (Exception err)
            {
                // On failure the error panel is shown and the URL is logged.
                spLoadUrlFail.Visibility = Visibility.Visible;
                DrareTra.Helpers.LogHelper.WriteLog("打开网页页面【"+ pArg.ToString()+"】发生异常："+err.ToString(), DrareTra.Helpers.LogType.Error);
            }
        }

        private void CallBackMoreAppPageChooseApp(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            this.Dispatcher.Invoke(() =>
            {
                // The argument goes through Convert.ToBoolean, so true, a non-zero number or the
                // string "True" shows the overlay; a value it cannot convert throws.
                uc_LoadingUserCtl.Visibility = Convert.ToBoolean(pArg) ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        private void HandleWindowMaxOrNormal(object obj)
        {
            // Unboxing expects a WindowState; states other than Maximized and Normal, such as
            // Minimized, change nothing.
            WindowState state = (WindowState)obj;
            if (state == WindowState.Maximized)
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (webBrowser.Address != null)
                    {
                        // Zoom level 0 is Chromium's 100%.
                        webBrowser.SetZoomLevel(0);
                    }
                });
            }
            else if (state == WindowState.Normal)
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (webBrowser.Address != null)
                    {
                        // On restore the zoom is set only after loading ends; level -1 is about
                        // 83%, since Chromium scales by 1.2 per level.
                        Task.Run(async () =>
                        {
                            await IsLoading(webBrowser);
                            webBrowser.SetZoomLevel(-1);
                        });
                    }
                });
                 
            }
        }

        public async Task<bool> IsLoading(ChromiumWebBrowser webBrowser)
        {
            // Polls the underlying browser every 500 ms and always returns true once it is no
            // longer loading.
            while (webBrowser.GetBrowser().IsLoading == true)
            {
                await Task.Delay(500);//一定要让busy loop有内容，不然死循环。
            }
            return true;
        }

        private void webBrowser_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        //脚本错误事件
        private void Window_Error(object sender, System.Windows.Forms.HtmlElementErrorEventArgs e)
        {
            // Marking the script error handled stops the WinForms WebBrowser from showing its own
            // error prompt.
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
        /// 调整网页大小
        /// </summary>
        /// <param name="axIWebBrowser2"></param>
        /// <param name="factor">缩放比例</param>
        public void Zoom(SHDocVw.IWebBrowser2 axIWebBrowser2, int factor)
        {
            // ExecWB takes the zoom as a boxed percentage by reference, so 125 means 125%; an
            // error is logged and not thrown.
            object _Zoom = factor;
            //zoom
            try
            {
                axIWebBrowser2.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref _Zoom, System.IntPtr.Zero);
            }
            catch (Exception err)
            {
                DrareTra.Helpers.LogHelper.WriteLog("Zoom异常！" + err.ToString(), DrareTra.Helpers.LogType.Error);
            }
        }


        //禁止手动弹出下载对话框
        internal class RequestHandler : IRequestHandler
        {
            public bool GetAuthCredentials(IWebBrowser browser, bool isProxy, string host, int port, string realm, string scheme, ref string username, ref string password)
            {
                // Returning false from both overloads cancels the authentication request, so no
                // credentials are supplied.
                return false;
            }

            public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
            {
                return false;
            }

            public bool GetDownloadHandler(IWebBrowser browser, string mimeType, string fileName, long contentLength, ref IDownloadHandler handler)
            {
                // Returns true for any MIME type, file name or size.
                return true;
            }

            public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            {
                // Null means no custom resource handler, so CEF handles every request itself.
                return null;
            }

            public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
            {
                // False lets every navigation continue.
                return false;
            }

            public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
            {
                // False cancels a request that hits a certificate error, so the page is not
                // loaded.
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
                // False denies storage quota requests.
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
                // dispose if you have more than one certificate to prevent memory leaks
                ((IDisposable)callback).Dispose();
                // The callback is disposed before returning false, so CEF does its default
                // certificate selection.
                return false;
            }
        }

        internal class LifeSpanHandler : ILifeSpanHandler
        {
            public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
                // False lets the browser close normally.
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
                // The popup's URL is loaded into this same browser, and returning true cancels the
                // new window, so links that open a window navigate in place.
                newBrowser = null;

                var control = (ChromiumWebBrowser)chromiumWebBrowser;

                control.Load(targetUrl);

                return true;
            }
        }

        /// <summary>
        /// 禁止右键菜单
        /// </summary>
        public class MenuHandler : IContextMenuHandler
        {
            /// <summary>
            /// 禁用右键菜单
            /// </summary>
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                // Clearing the model leaves no items, so no context menu appears.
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
                // False lets CEF run the now-empty menu itself.
                return false;
            }
        }

        public class CustomDragHandler : IDragHandler
        {
            public bool OnDragEnter(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData, DragOperationsMask mask)
            {
                // Returns false in every case, image or not, so CEF keeps its default drag
                // handling.
                if (dragData.IsFile)
                {
                     // 检查文件类型是否为图片
                    if (dragData.FileNames.Any(f => f.EndsWith(".png") || f.EndsWith(".jpg") || f.EndsWith(".bmp")))
                     {
                         // 进行拖拽操作
                         return false;
                     }
                }
                    return false;
            }

            public void OnDraggableRegionsChanged(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IList<DraggableRegion> regions)
            {

            }

            public void OnDragDrop(IWebBrowser chromiumWebBrowser, IBrowser browser, IDragData dragData)
            {
                if (dragData.IsFile)
                {
                        // 检查文件类型是否为图片
                    if (dragData.FileNames.Any(f => f.EndsWith(".png") || f.EndsWith(".jpg") || f.EndsWith(".bmp")))
                        {
                            // 处理拖拽操作
                            // 获取文件路径
                            string filePath = dragData.FileNames.FirstOrDefault();
                            // The first listed path is read only if it still exists on disk when
                            // the drop is handled.
                            if (filePath != null && File.Exists(filePath))
                            {
                                 // 将图片文件读取为字节数组
                                byte[] imageBytes = File.ReadAllBytes(filePath);

                                // The whole file becomes base64 and is embedded as a data URI
                                // labelled image/png, which is then appended as an img element at
                                // the end of the page body.
                                string base64 = Convert.ToBase64String(imageBytes);
                                // 在网页中创建 img 元素并显示图片
                                chromiumWebBrowser.ExecuteScriptAsync("var img = document.createElement('img'); img.src = 'data:image/png;base64," + base64 + "'; document.body.appendChild(img);");

                            }
                        } 
                }
            }
        }

        // members carried over from AppCenterWeb.2.xaml.cs, a repeat of this class left out of the build
        public AppCenterWeb()
        {


            // Sets up a subset of the other constructor: no drag or IME handler, no
            // NotifySendCloudImagesDataToWebWiew listener until Loaded adds one, and base64Str
            // stays empty.
            InitializeComponent();

            spLoadUrlFail.Visibility= Visibility.Collapsed;

            webBrowser.LifeSpanHandler = new LifeSpanHandler();
            webBrowser.RequestHandler = new RequestHandler();
            webBrowser.DownloadHandler = new DownloadFileHandle();
            webBrowser.MenuHandler = new MenuHandler();

            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.NotifyAppCenterLoadUrl, CallBackAppCenterLoadUrl);
            EventMgr.AddListener(EventId.NotifyMoreAppPageChooseApp, CallBackMoreAppPageChooseApp);

            scriptCallbackManager =  ScriptCallbackManager.GetInstance();
            webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            // Same registration as the other constructor, but with CefSharp's default binder
            // passed explicitly.
            webBrowser.JavascriptObjectRepository.Register("jsObj", scriptCallbackManager, true, BindingOptions.DefaultBinder);

        }
    }
}
