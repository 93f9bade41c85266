/*
 * Hosts a CefSharp browser that loads the electronic map web page from the server base URL. The
 * constructor subscribes to the "GridTipsShow" and locate-to-node events, then installs the
 * handlers. The context menu handler empties every right-click menu. The popup handler turns
 * new-window requests into navigation of the same browser. The constructor also binds the script
 * callback singleton as "jsObj" so page script can call into .NET. After the first frame finishes
 * loading, a one-second wait sets the static IsCompletedLoadMap flag, which other code can poll
 * before sending commands to the map.
 */
using CefSharp;
using CefSharp.Wpf;
using IModelDataHandle;
using Microsoft.Maps.MapControl.WPF;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Styles.Controls;
using CyveNo.VM;


namespace CyveNo.Views.ElectronicMapPage
{
    /// <summary>
    /// WebElectronicMapPage.xaml 的交互逻辑
    /// 
    /// </summary>
    public partial class WebElectronicMapPage : UserControl
    {
        //回调函数对象
       private object obj;
        /// <summary>
        /// 判读地图是否加载完成
        /// </summary>
        public static bool IsCompletedLoadMap = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WebElectronicMapPage()
        {
            this.InitializeComponent();
            //监听事件
            EventMgr.AddListener("GridTipsShow", GridTipsShow);
            EventMgr.AddListener(EventId.NotifyLocateToMapSelectedNode, LocateTo);

            //cef中的网页右键菜单
            this.webBrowser.MenuHandler = new MenuHandler();
            //资源请求
            this.webBrowser.RequestHandler = new CefSharp.Handler.RequestHandler();
            //窗口打开处理
            this.webBrowser.LifeSpanHandler = new LifeSpanHandler();


            // Hands file downloads from the page to DownloadFileHandle.
            this.webBrowser.DownloadHandler = new DownloadFileHandle();
            // Setting Address starts navigation to the map page under NetDataBase._BaseURLs.
            this.webBrowser.Address = NetDataBase._BaseURLs + "/vcpbs/web/emap-pc/index.html";

            this.webBrowser.FrameLoadEnd += WebBrowser_FrameLoadEnd;
       
            //js回调对象
            obj = ScriptCallbackManager.GetInstance();
            // Legacy binding is turned on before Register, so "jsObj" is bound when the page loads
            // and script does not have to request it.
            this.webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            // The true argument registers the object for async binding, so script calls to its
            // methods return promises.
            this.webBrowser.JavascriptObjectRepository.Register("jsObj", obj, true, BindingOptions.DefaultBinder);
        }

        /// <summary>
        /// The handler runs on a CEF thread. It detaches itself on the UI thread so that later
        /// frame loads do not restart the wait.
        /// </summary>
        private void WebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => {
                this.webBrowser.FrameLoadEnd -= WebBrowser_FrameLoadEnd;
            });

            //强制等待，让地图渲染注册事件
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("强制等待，让地图渲染注册事件", () =>
            {
                // The flag is static and shared by every instance, and nothing in this class
                // resets it. It becomes true about 1000 ms after the first load end.
                IsCompletedLoadMap = true;
            }, 1 * 1000);
        }

        /// <summary>
        /// 默认背景
        /// </summary>
        /// <param name="pArg"></param>
        public void GridTipsShow(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置默认背景", () =>
            {
                if ((bool)pArg)
                {
                    this.GridTips.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GridTips.Visibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// 定位到
        /// </summary>
        /// <param name="obj"> 点位信息 </param>
        public void LocateTo(object obj)
        {
            // Any argument that is not a DeviceItem is ignored.
            var deviceItem = obj as DeviceItem;
            if (deviceItem == null)
                return;

            // The tips panel is hidden only when both coordinates are non-null and their string
            // forms are not blank. Raising the event reaches every "GridTipsShow" listener, not
            // only this page.
            if (deviceItem.latitude != null && deviceItem.longitude != null && !string.IsNullOrWhiteSpace(deviceItem.latitude.ToString()) && !string.IsNullOrWhiteSpace(deviceItem.longitude.ToString()))
            {
                EventMgr.TriggerEvent("GridTipsShow", false);
            }

        }
        
        /// <summary>
        /// 设备修改发送
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackModifyPoint(object obj)
        {
            // The value's string form is serialized as a JSON string literal, so quotes are
            // escaped; for example, obj "a" runs sendMsg("a") in the page.
            webBrowser.ExecuteScriptAsync(string.Format("sendMsg({0})", JsonConvert.SerializeObject(Convert.ToString(obj))));
        }
        
    }

    /// <summary>
    /// 右键菜单管理
    /// </summary>
    public class MenuHandler : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Removing every item leaves nothing to display, so right-clicking the map shows no
            // menu.
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            // Returning false leaves command handling to CEF.
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {

        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // False lets CEF run its default menu, which is empty after OnBeforeContextMenu.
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
            // newBrowser stays null because no separate browser is created.
            newBrowser = null;
            var _Wb = chromiumWebBrowser as ChromiumWebBrowser;

            // The popup's target URL replaces the current page in the same control.
            _Wb.Load(targetUrl);
            //请求被处理 通知CEF不要创建的新窗口
            return true;
        }
    }
}
