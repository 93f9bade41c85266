/*
 * Shows a confirmation dialog that asks the user to let the client sign in to a third-party app
 * with the current phone number, and then launches that app. Each constructor takes one of two app
 * descriptions and turns it into a MenuDetailModel, and Load shows the app's name, icon and
 * prompt. On OK, accessMethod chooses the route. Methods 0 and 1 post thirdAppId and appEnterUrl
 * to the server and open the returned URL either in an in-app window or in the system browser,
 * depending on openType. Method 2 starts the app's URI scheme or falls back to its install page.
 * Server replies arrive through EventMgr, and each reply callback removes its own listener before
 * handling the reply.
 */
using System;
using System.CodeDom;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Views;
using CyveNo.Views.WorkBenchs;
using Window = System.Windows.Window;

namespace CyveNo.ViewForEyes.WebAICenter
{
    /// <summary>
    /// GrantMenuWindow.xaml 的交互逻辑
    ///授权icon+“使用已登录的手机号码登录是否授权icon对应的信息：
    /// 暂时定制功能，集成应用中心应用
    /// </summary>
    public partial class GrantMenuWindow : Window
    {
        //菜单数据
        private ViewForEyes.VM.MenuDetailModel m_MenuDetailModel = null;
        /// <summary>
        /// Filled from the model in MoreAppWin_Load and used in every message and log line, so it
        /// stays empty until the window has loaded.
        /// </summary>
        public string m_menuName = "";
        /// <summary>
        /// Static, so one value is shared by every instance of this window.
        /// </summary>
        public static string m_menuId = "";

        /// <summary>
        /// The model is stored as given; with a null model, Load and OK do nothing.
        /// </summary>
        public GrantMenuWindow(ViewForEyes.VM.MenuDetailModel menuDetailModel)
        {
            InitializeComponent();
            this.m_MenuDetailModel = menuDetailModel;
        }

        /// <summary>
        /// Copies the application fields into a new MenuDetailModel, mapping appId to menuId,
        /// appName to menuName and Icon to menuIcon, so the rest of the window reads a single model
        /// type.
        /// </summary>
        public GrantMenuWindow(Views.WorkBenchs.ApplicationDetailModel menuDetailModel)
        {
            InitializeComponent();
            this.m_MenuDetailModel = new ViewForEyes.VM.MenuDetailModel();
            this.m_MenuDetailModel.accessMethod = menuDetailModel.accessMethod;
            this.m_MenuDetailModel.installationPath = menuDetailModel.installationPath;
            this.m_MenuDetailModel.installregeditPath = menuDetailModel.installregeditPath;
            this.m_MenuDetailModel.installUrl = menuDetailModel.installUrl;
            this.m_MenuDetailModel.menuId = menuDetailModel.appId;
            this.m_MenuDetailModel.menuIcon = menuDetailModel.Icon;
            this.m_MenuDetailModel.appEnterUrl = menuDetailModel.appEnterUrl;
            this.m_MenuDetailModel.menuName = menuDetailModel.appName;
            this.m_MenuDetailModel.openType = menuDetailModel.openType;
            this.m_MenuDetailModel.thirdAppId = menuDetailModel.thirdAppId;
            this.m_MenuDetailModel.urlSchema = menuDetailModel.urlSchema;
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoreAppWin_Load(object sender, RoutedEventArgs e)
        {
            // This check covers the first constructor, which can store null.
            if (m_MenuDetailModel != null)
            {
                //显示菜单名称
                txtAppName.Text = m_menuName = m_MenuDetailModel.menuName;
                //图标地址
                ImgAppIcon.Source = m_MenuDetailModel.menuIcon;
                //文字内容
                lblGrantContent.Content = "授权星辰云眼使用本手机号码登录" + m_MenuDetailModel.menuName;
            }
        }

        /// <summary>
        /// DragMove works only while the left button is down, which is why the button state is
        /// checked first.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Begin dragging the window
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false makes the caller's ShowDialog return false.
            this.DialogResult = false;
            this.Close();
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private static bool IsWebAddress(string address)
        {
            Uri uri;
            return Uri.TryCreate(address, UriKind.Absolute, out uri) &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private static bool IsAppSchemeAddress(string address)
        {
            Uri uri;
            return Uri.TryCreate(address, UriKind.Absolute, out uri) && !uri.IsFile && !uri.IsUnc;
        }


        private void CallBackGetMenuUrl(object pArg)
        {
            // Removing the listener first means only one S_GetMenuUrl reply is handled here.
            EventMgr.RemoveListener(S_GetMenuUrl._ID, CallBackGetMenuUrl);
            if (pArg == null)
                return;
            S_GetMenuUrl _Result = pArg as S_GetMenuUrl;

            // Code 0 is success, 1000 means the user has not subscribed to the service, and any
            // other code is shown through NetDataCommon.ShowNetMsg.
            if (_Result.code == 0)
            {
                if (_Result.data == null || string.IsNullOrWhiteSpace(_Result.data))
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("获取" + m_menuName + "地址为空，请重试。", "授权登录失败");
                    return;
                }
                // Process.Start below passes the string to the shell, so only an absolute http or
                // https address reaches it; any other address is logged and reported instead.
                if (!IsWebAddress(_Result.data))
                {
                    LogHelper.WriteLog(m_menuName + "WEB地址无效：" + _Result.data, LogType.Error, "", "");
                    CyveNo.ViewModels.MessageBox_Ext.Show("获取" + m_menuName + "地址无效，请重试。", "授权登录失败");
                    return;
                }
                //打开URL
                Process.Start(_Result.data);
                LogHelper.WriteLog(m_menuName + "WEB地址：" + _Result.data, LogType.Info, "", "");
            }
            else if (_Result.code == 1000)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("您尚未开通" + m_menuName + "业务，暂无法登录。", "授权登录失败");
            }
            else
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(_Result);
                return;
            }
        }

        /// <summary>
        /// 超轻量级访问第三方应用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With a null model the method does nothing and the dialog stays open. Otherwise, the
            // three-address check that follows rejects only the case where all three addresses are
            // blank.
            if (m_MenuDetailModel != null)
            {
                //端外方式：优先级顺序回退地址->第三方应用地址->应用下载地址(mgop处理)
                if (string.IsNullOrWhiteSpace(m_MenuDetailModel.appEnterUrl) &&
                    string.IsNullOrWhiteSpace(m_MenuDetailModel.urlSchema) &&
                    string.IsNullOrWhiteSpace(m_MenuDetailModel.installUrl))
                {
                    // The dialog still closes with a true result after the message.
                    CyveNo.ViewModels.MessageBox_Ext.Show("协议地址和第三方应用地址为空");
                    this.DialogResult = true;
                    return;
                }
                // Methods 0 and 1 take the server route, which needs appEnterUrl; urlSchema and
                // installUrl are not used on this path.
                if (m_MenuDetailModel.accessMethod == 0 || m_MenuDetailModel.accessMethod == 1)
                {
                    if (string.IsNullOrWhiteSpace(m_MenuDetailModel.appEnterUrl))
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show("第三方应用地址为空");
                        this.DialogResult = true;
                        return;
                    }
                    // The listener is registered before the post is sent, and CallBackGetAppUrl
                    // removes it again when the reply arrives.
                    EventMgr.AddListener(S_GetAppUrl._ID, CallBackGetAppUrl);
                    System.Collections.Generic.Dictionary<string, string> _dir =
                        new System.Collections.Generic.Dictionary<string, string>();
                    _dir.Add("appServiceId", m_MenuDetailModel.thirdAppId);
                    _dir.Add("appEnterUrl", m_MenuDetailModel.appEnterUrl);
                    // Sends thirdAppId under the key appServiceId together with appEnterUrl; the
                    // result comes back as an S_GetAppUrl event.
                    HttpMgr.SendPost(S_GetAppUrl._ID, S_GetAppUrl._URL, _dir);
                }
                else if (m_MenuDetailModel.accessMethod == 2)
                {
                    try
                    {
                        // The scheme must contain "://" and parse as an absolute URI that is not a
                        // file. A value such as "mailto:x" has no "://", so it falls through to
                        // installUrl.
                        if (!string.IsNullOrWhiteSpace(m_MenuDetailModel.urlSchema) &&
                            m_MenuDetailModel.urlSchema.Contains("://") &&
                            IsAppSchemeAddress(m_MenuDetailModel.urlSchema))
                        {
                            LogHelper.WriteLog(m_menuName + "urlSchema地址：" + m_MenuDetailModel.urlSchema, LogType.Info, "", "");
                            // Process.Start passes the URI to the shell, which launches the
                            // program registered for its scheme.
                            Process.Start(m_MenuDetailModel.urlSchema);
                        }
                        else if (!string.IsNullOrWhiteSpace(m_MenuDetailModel.installUrl) &&
                                 IsWebAddress(m_MenuDetailModel.installUrl))
                        {
                            LogHelper.WriteLog(m_menuName + "installUrl地址：" + m_MenuDetailModel.installUrl, LogType.Info, "", "");
                            Process.Start(m_MenuDetailModel.installUrl);
                        }
                        else
                        {
                            CyveNo.ViewModels.MessageBox_Ext.Show("协议地址和应用下载地址为空");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any launch failure, such as a scheme with no registered program, is
                        // shown as the exception message.
                        CyveNo.ViewModels.MessageBox_Ext.Show(ex.Message);
                    }
                    
                }
                else
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("暂不支持此种打开方式");
                }
                // Every path with a model ends with DialogResult true, including the early returns
                // above, so the dialog closes.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// 获取行业APPURL回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetAppUrl(object pArg)
        {
            // Like CallBackGetMenuUrl, this callback is removed before the reply is handled; the
            // stored model's openType then decides where the returned URL opens.
            EventMgr.RemoveListener(S_GetAppUrl._ID, CallBackGetAppUrl);
            if (pArg == null)
                return;
            S_GetAppUrl _Result = pArg as S_GetAppUrl;
            if (_Result.code == 0)
            {
                if (_Result.data == null || string.IsNullOrWhiteSpace(_Result.data))
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("获取" + m_menuName + "地址为空，请重试。", "授权登录失败");
                    return;
                }
                // openType 0 opens the URL inside the client, 1 opens it in the system browser,
                // and any other value does nothing.
                if (m_MenuDetailModel.openType == 0)
                {
                    // The window is built and shown inside the helper's delegate, under the label
                    // passed as the first argument.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("端内打开行业应用", () =>
                    {
                        //打开URL
                        Views.WorkBenchs.WorkBenchAppWindow win = new Views.WorkBenchs.WorkBenchAppWindow(m_menuName, 1230);
                        // The AppCenterWeb control is constructed before the two events below are
                        // raised, so any listeners it registers during construction can receive
                        // the overlay flag and the URL.
                        CyveNo.Views.AppCenterWeb webBrowserWindow = new Views.AppCenterWeb();
                        webBrowserWindow.Tag = m_menuName;
                        EventMgr.TriggerEvent(EventId.NotifyMoreAppPageChooseApp, true); //应用选中加载提醒
                        EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl,
                            _Result.data);
                        win.contentControl.Children.Add(webBrowserWindow);
                        // ShowDialog blocks this delegate until the in-app window is closed.
                        win.ShowDialog();
                        return;
                    });
                }
                else if (m_MenuDetailModel.openType == 1)
                {
                    try
                    {
                        //打开URL
                        LogHelper.WriteLog(m_menuName + "WEB地址：" + _Result.data, LogType.Info, "", "");
                        // The server URL is started only when it is an absolute http or https
                        // address; it is logged before this check.
                        if (IsWebAddress(_Result.data))
                        {
                            Process.Start(_Result.data);
                        }
                        else
                        {
                            CyveNo.ViewModels.MessageBox_Ext.Show("获取" + m_menuName + "地址无效，请重试。", "授权登录失败");
                        }
                    }
                    catch (Exception ex)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show(ex.Message);
                    }
                }
            }
            else if (_Result.code == 1000)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("您尚未开通" + m_menuName + "业务，暂无法登录。", "授权登录失败");
            }
            else
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(_Result);
                return;
            }
        }
    }
}
