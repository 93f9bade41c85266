/*
 * Embeds the web electronic map in a CefSharp browser and wires it to the application's event
 * system. Construction registers listeners for "GridTipsShow" and the locate-to-node event, then
 * fetches a sign-on token asynchronously. Once the token arrives, the browser gets its handlers,
 * its address and the "jsObj" script bridge on the UI dispatcher. The first FrameLoadEnd marks the
 * map as loaded one second later through the static IsCompletedLoadMap flag. MenuHandler removes
 * the page's context menu, and LifeSpanHandler turns popups into navigation inside the same
 * browser.
 */
using CefSharp;
using CefSharp.Wpf;
using CefSharp.Wpf.Experimental;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.VM;
using CyveNo.Event;

namespace CyveNo.Views.ElectronicMapPage
{
    /// <summary>
    /// WebElectronicMapPage.xaml 的交互逻辑
    /// </summary>
    public partial class WebElectronicMapPage : UserControl
    {
        /// <summary>
        /// 这里定义成静态属性，是因为首次登陆时该对象会被初始化两次，致使对象中的该属性被设置成true，为了防止重复调试forcspot重复登陆，所以给一个默认为false的静态属性来阻止
        /// </summary>
        public static bool IsCompletedLoadMap = false;//地图首次加载完毕标示
        public WebElectronicMapPage()
        {
            InitializeComponent();
            EventMgr.AddListener("GridTipsShow", new EventCallBack(GridTipsShow));
            EventMgr.AddListener(EventId.NotifyLocateToMapSelectedNode, new EventCallBack(LocateTo));
            GetTokenCode();
        }

        /// <summary>
        /// Set from ScriptCallbackManager.GetInstance() and exposed to page script under the name
        /// "jsObj".
        /// </summary>
        object scriptCallbackManager;//用来操作地图上面的方法
        /// <summary>
        /// Because this is async void, the constructor returns before the token arrives, and an
        /// exception thrown here is not observed by the constructor.
        /// </summary>
        private async void GetTokenCode()
        {
            string tokencode = await FreeSignOnManager.GetTokenCodeByToken();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                webBrowser.MenuHandler = new MenuHandler();
                webBrowser.RequestHandler = new CefSharp.Handler.RequestHandler();
                webBrowser.LifeSpanHandler = new LifeSpanHandler();
                webBrowser.DownloadHandler = new DownloadFileHandle();
                webBrowser.WpfKeyboardHandler = new WpfImeKeyboardHandler(webBrowser);
                // The URL is MapPrefix from app settings plus the token and the role. For example,
                // prefix P, token T and roleId 3 give P?tokenCode=T&roleId=3.
                webBrowser.Address = ConfigurationManager.AppSettings["MapPrefix"].ToString() + "?tokenCode=" + tokencode + $"&roleId={LoginUserModel.roleId}";
                webBrowser.FrameLoadEnd += WebBrowser_FrameLoadEnd;
                scriptCallbackManager = ScriptCallbackManager.GetInstance();
                webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;//直接绑定对象的属性和方法
                // With legacy binding, jsObj is available to each page without the page calling
                // CefSharp.BindObjectAsync. isAsync exposes its methods to script as
                // promise-returning calls.
                webBrowser.JavascriptObjectRepository.Register("jsObj", scriptCallbackManager, isAsync: true, options: BindingOptions.DefaultBinder);
            }));
        }

        /// <summary>
        /// 该属性继承当前载体CEF中的属性值
        /// </summary>
        public bool CanGoBack
        {
            get { return webBrowser.CanGoBack; }
        }

        /// <summary>
        /// 该属性继承当前载体CEF中的属性值
        /// </summary>
        public bool CanGoForward
        {
            get { return webBrowser.CanGoForward; }
        }

        public void Back()
        {
            webBrowser.Back();
        }

        public void Forward()
        {
            webBrowser.Forward();
        }

        public void Reload()
        {
            webBrowser.Reload();
        }

        /// <summary>
        /// CEF的WebView加载完时触发
        /// </summary>
        private void WebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            //CEF载入完毕后，按照正常概率来说不应该被触发的事件，却在某些时候重复加载被触发了，加上这句代码目的是过滤掉被重复触发多余的方法执行
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Unsubscribing on the first call means later FrameLoadEnd events, which are
                // raised once per frame and again on reloads, never reach this method.
                webBrowser.FrameLoadEnd -= WebBrowser_FrameLoadEnd;
            }));

            // The flag becomes true only after a 1000 ms wait, giving the map's script time to
            // register. It is static and is never reset here, so later instances see it already
            // true.
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("强制等待，让地图渲染注册事件",
                () =>
                {
                    IsCompletedLoadMap = true;
                }
            , 1000);

            Debug.WriteLine("CEF载入 FrameLoadEnd");
        }

        /// <summary>
        /// 显示选择地图
        /// </summary>
        public void GridTipsShow(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置默认背景", () =>
            {
                GridTips.Visibility = (Boolean)pArg ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            });
        }

        public void LocateTo(object obj)
        {
            // Anything that is not a DeviceItem is ignored.
            DeviceItem device = obj as DeviceItem;
            if (device == null)
                return;

            // The "GridTipsShow" event is raised with false only when both coordinates are present
            // and non-blank, which hides the tips overlay through GridTipsShow. A device without a
            // position leaves the overlay as it is.
            if (device.latitude != null && device.longitude != null && !string.IsNullOrWhiteSpace(device.latitude.ToString()) && !string.IsNullOrWhiteSpace(device.longitude.ToString()))
                EventMgr.TriggerEvent("GridTipsShow", false, false);
        }

        /// <summary>
        /// 回调取回的坐标
        /// </summary>
        private void CallBackModifyPoint(object obj)
        {
            // Backslashes are doubled first, so the backslashes added for quotes and line breaks
            // are not doubled again. For example, it's becomes it\'s, which keeps the
            // single-quoted JavaScript string intact. A null obj yields null, which interpolates
            // as sendMsg('').
            string point = obj?.ToString().Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
            webBrowser.ExecuteScriptAsync($"sendMsg('{point}')");
        }
    }

    /// <summary>
    /// 右键菜单管理
    /// </summary>
    public class MenuHandler : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Clearing the model leaves no items, so no context menu appears on the page.
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {

        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
    }

    /// <summary>
    /// 窗口打开处理
    /// </summary>
    class LifeSpanHandler : ILifeSpanHandler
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
        /// Instead of opening a new window, the popup's target URL is loaded into the current
        /// browser, and newBrowser stays null.
        /// </summary>
        public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            newBrowser = null;
            var _Wb = chromiumWebBrowser as ChromiumWebBrowser;

            _Wb.Load(targetUrl);
            //请求被处理 通知CEF不要创建的新窗口
            return true;
        }
    }
}
