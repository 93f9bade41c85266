/*
 * Shows a consent dialog that lets the user authorize a phone-number login to a third-party menu
 * application, then opens that application in one of several ways. Either constructor fills a
 * MenuDetailModel, and the Load handler uses it to show the icon and consent text. The OK handler
 * branches on accessMethod: methods 0 and 1 post a request and hand the reply to CallBackGetAppUrl
 * through EventMgr, while method 2 starts a protocol or download URI locally. The callback then
 * either embeds the returned address in a workbench window or opens it in the browser, depending
 * on openType.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Function;
using CyveNo.ViewForEyes.VM;
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using System.Windows.Controls;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using CyveNo.ViewModels;
using System.Security.Cryptography;
using CyveNo.Views.WorkBenchs;
using CyveNo.Views;

namespace CyveNo.ViewForEyes.WebAICenter
{
    /// <summary>
    /// CountryGrantMenuWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CountryGrantMenuWindow : Window
    {
        /// <summary>
        /// Holds every value the handlers read, whichever constructor filled it; m_menuName is
        /// copied from it on load and reused in messages, log lines and window tags.
        /// </summary>
        private MenuDetailModel m_MenuDetailModel;
        public string m_menuName = "";

        public static string m_menuId = "";

        public CountryGrantMenuWindow(MenuDetailModel menuDetailModel)
        {
            InitializeComponent();

            this.m_MenuDetailModel = menuDetailModel;
        }

        /// <summary>
        /// 兼容工作窗口调用概览菜单
        /// </summary>
        /// <param name="menuDetailModel"></param>
        public CountryGrantMenuWindow(ApplicationDetailModel menuDetailModel)
        {
            InitializeComponent();

            // Maps the application model onto the menu model field by field, so the rest of the
            // window only works with MenuDetailModel; appId becomes menuId, Icon becomes menuIcon
            // and appName becomes menuName.
            this.m_MenuDetailModel = new MenuDetailModel();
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
            this.m_MenuDetailModel.privacyPolicy = menuDetailModel.privacyPolicy;
            this.m_MenuDetailModel.serviceAgreement = menuDetailModel.serviceAgreement;
        }

        /// <summary>
        /// 载入授权应用信息展示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoreAppWin_Load(object sender, RoutedEventArgs e)
        {
            if (this.m_MenuDetailModel != null)
            {
                m_menuName = this.m_MenuDetailModel.menuName;

                this.ImgAppIcon.Source = m_MenuDetailModel.menuIcon;
                this.lblGrantContent.Content = $"授权天翼云眼使用本手机号码登录{m_MenuDetailModel.menuName}";
            }

            //缺少隐私政策或服务协议时隐藏同意区域
            if (string.IsNullOrWhiteSpace(m_MenuDetailModel.privacyPolicy) || string.IsNullOrWhiteSpace(m_MenuDetailModel.serviceAgreement))
            {
                spAgreeContent.Visibility = Visibility.Collapsed;
                btnOK.IsEnabled = true;
            }
        }

        //窗口拖动功能
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so the state is checked before
            // calling it.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        //关闭窗口
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        //最小化窗口
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        //取消
        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        #region 调用平台提供的免密登录

        /// <summary>
        /// 获取菜单域名时候进行跳转
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMenuUrl(object pArg)
        {
            // Unregisters itself first so each registration handles a single reply, and a later
            // response for the same ID does not reach this instance again.
            EventMgr.RemoveListener(S_GetMenuUrl._ID, CallBackGetMenuUrl);
            if (pArg == null)
            {
                return;
            }

            S_GetMenuUrl info = (pArg as S_GetMenuUrl);
            // A code of 0 means success and carries the address in data, and 1000 means the user
            // has not subscribed. Any other code is passed to the shared network message display.
            if (info.code == 0)
            {

                if (info.data == null || string.IsNullOrWhiteSpace(info.data))
                {
                    MessageBox_Ext.Show($"获取{m_menuName}地址为空，请重试。", "授权登录失败");
                    return;
                }
                Uri menuUri;
                // Only absolute http or https addresses are started, so a returned string such as
                // a file path is reported as invalid instead of being executed.
                if (!TryGetWebUri(info.data, out menuUri))
                {
                    MessageBox_Ext.Show($"获取{m_menuName}地址无效，请重试。", "授权登录失败");
                    return;
                }
                System.Diagnostics.Process.Start(info.data);
                LogHelper.WriteLog($"{m_menuName}WEB地址：{info.data}", LogType.INFO);
            }
            else if (info.code == 1000)
            {
                MessageBox_Ext.Show($"您尚未开通{m_menuName}业务，暂无法登录。", "授权登录失败");
            }
            else
            {
                NetDataCommon.ShowNetMsg(info);
            }
        }

        /// <summary>
        /// 请求第三方应用的地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_MenuDetailModel != null)
            {
                //缺少数据配置无法请求
                if (string.IsNullOrWhiteSpace(m_MenuDetailModel.appEnterUrl) && string.IsNullOrWhiteSpace(m_MenuDetailModel.urlSchema) && string.IsNullOrWhiteSpace(m_MenuDetailModel.installUrl))
                {
                    MessageBox_Ext.Show("协议地址和第三方应用地址为空");
                    // Setting DialogResult on a window shown with ShowDialog also closes it, so
                    // each exit path that sets it ends the dialog.
                    this.DialogResult = true;
                    return;
                }

                //AccessMethod 打开类型：0跳转行业应用，1弹窗行业应用，2协议打开客户端
                if (m_MenuDetailModel.accessMethod == 0 || m_MenuDetailModel.accessMethod == 1)
                {
                    if (string.IsNullOrWhiteSpace(m_MenuDetailModel.appEnterUrl))
                    {
                        MessageBox_Ext.Show("第三方应用地址为空");
                        this.DialogResult = true;
                        return;
                    }

                    // The listener must be registered before SendPost so the reply, delivered
                    // under the S_GetAppUrl ID, reaches CallBackGetAppUrl; the address is opened
                    // there, not here.
                    EventMgr.AddListener(S_GetAppUrl._ID, CallBackGetAppUrl);
                    Dictionary<string, string> dics = new Dictionary<string, string>();
                    dics.Add("appServiceId", m_MenuDetailModel.thirdAppId);
                    dics.Add("appEnterUrl", m_MenuDetailModel.appEnterUrl);

                    HttpMgr.SendPost(S_GetAppUrl._ID, S_GetAppUrl._URL, dics);
                }
                else if (m_MenuDetailModel.accessMethod == 2)
                {
                    try
                    {
                        //URLSchema(6.4)默认为空，有传，则调用URLSchema(6.4)接口，否则调用installUrl(6.6)字段
                        if (!string.IsNullOrWhiteSpace(m_MenuDetailModel.urlSchema) && m_MenuDetailModel.urlSchema.Contains("://") && IsAppUri(m_MenuDetailModel.urlSchema))
                        {
                            LogHelper.WriteLog($"{m_menuName}urlSchema地址：{m_MenuDetailModel.urlSchema}", LogType.INFO);
                            System.Diagnostics.Process.Start(m_MenuDetailModel.urlSchema);
                        }
                        else
                        {
                            // A non-blank installUrl that fails IsAppUri is reported as invalid
                            // and not started; a blank one leads to the message that both
                            // addresses are empty.
                            if (!string.IsNullOrWhiteSpace(m_MenuDetailModel.installUrl) && !IsAppUri(m_MenuDetailModel.installUrl))
                            {
                                MessageBox_Ext.Show("应用下载地址无效");
                            }
                            else if (!string.IsNullOrWhiteSpace(m_MenuDetailModel.installUrl))
                            {
                                LogHelper.WriteLog($"{m_menuName}installUrl地址：{m_MenuDetailModel.installUrl}", LogType.INFO);
                                System.Diagnostics.Process.Start(m_MenuDetailModel.installUrl);
                            }
                            else
                            {
                                MessageBox_Ext.Show("协议地址和应用下载地址为空");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from Process.Start, such as a scheme with no registered handler,
                        // are shown to the user rather than propagated.
                        MessageBox_Ext.Show(ex.Message);
                    }
                }
                else
                {
                    MessageBox_Ext.Show("暂不支持此种打开方式");
                }

                // Reached after every branch above, including the error messages, so the dialog
                // closes even though the app address for methods 0 and 1 arrives later in
                // CallBackGetAppUrl.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// 获得行业应用应用URL
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetAppUrl(object pArg)
        {
            // One-shot, like CallBackGetMenuUrl: it is removed before the reply is read, so the
            // next OK click must register it again.
            EventMgr.RemoveListener(S_GetAppUrl._ID, CallBackGetAppUrl);
            if (pArg == null)
            {
                return;
            }
            S_GetAppUrl info = (pArg as S_GetAppUrl);
            if (info.code == 0)
            {
                if (info.data == null || string.IsNullOrWhiteSpace(info.data))
                {
                    MessageBox_Ext.Show($"获取{m_menuName}地址为空，请重试。","授权登录失败");
                    return;
                }

                // Only openType 0 and 1 are handled; a successful reply with any other value
                // produces no action and no message.
                if (this.m_MenuDetailModel.openType == 0)
                {//openType 业务打开方式：0内嵌页面打开;1系统默认浏览器打开

                    // The window work is dispatched through the UI helper because it creates and
                    // focuses WPF windows.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("端内打开行业应用", () =>
                    {
                        // An existing workbench window is looked up by menu name, so opening the
                        // same application again reuses its window instead of creating a second
                        // one.
                        Window workBenchWindow = AppWindowApiHelper.GetCurrentWindow(m_menuName);

                        if (workBenchWindow == null)
                        {
                            WorkBenchAppWindow workBenchAppWindow = new WorkBenchAppWindow(m_menuName, 1230);
                            AppCenterWeb appCenterWeb = new AppCenterWeb("");
                            appCenterWeb.Tag = this.m_menuName;

                            // These events carry the selected-app flag and the returned address to
                            // listeners outside this window, and the new web control is then added
                            // to the workbench content.
                            EventMgr.TriggerEvent(EventId.NotifyMoreAppPageChooseApp, true, false);
                            EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, info.data, false);
                            workBenchAppWindow.contentControl.Children.Add(appCenterWeb);
                            workBenchAppWindow.Tag = this.m_menuName;

                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(workBenchAppWindow);
                        }
                        else
                        {
                            // For a window that is already open, only the load-URL event is raised
                            // before the window is brought to the foreground.
                            EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, info.data, false);
                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(workBenchWindow);
                        }
                    });
                }
                else if(this.m_MenuDetailModel.openType == 1)
                {
                    try
                    {
                        LogHelper.WriteLog($"{m_menuName}WEB地址：{info.data}", LogType.INFO);
                        Uri appUri;
                        // The browser path applies the same http/https check as the menu-URL
                        // callback before starting the address.
                        if (!TryGetWebUri(info.data, out appUri))
                        {
                            MessageBox_Ext.Show($"获取{m_menuName}地址无效，请重试。", "授权登录失败");
                            return;
                        }
                        System.Diagnostics.Process.Start(info.data);
                    }
                    catch (Exception ex)
                    {
                        MessageBox_Ext.Show(ex.Message);
                    }
                }
            }
            else if (info.code == 1000)
            {
                MessageBox_Ext.Show($"您尚未开通{m_menuName}业务，暂无法登录。", "授权登录失败");
            }
            else
            {
                NetDataCommon.ShowNetMsg(info);
            }
        }

        /// <summary>
        /// 跳转隐私政策界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri policyUri;
            // Only an absolute http or https policy link is opened, via explorer.exe with the
            // normalized AbsoluteUri; any other value makes the click do nothing.
            if (TryGetWebUri(m_MenuDetailModel.privacyPolicy, out policyUri))
            {
                System.Diagnostics.Process.Start("explorer.exe", policyUri.AbsoluteUri);
            }
        }

        /// <summary>
        /// 跳转服务协议界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            Uri agreementUri;
            // Same rule as the privacy link: a non-web or relative agreement address is ignored
            // without a message.
            if (TryGetWebUri(m_MenuDetailModel.serviceAgreement, out agreementUri))
            {
                System.Diagnostics.Process.Start("explorer.exe", agreementUri.AbsoluteUri);
            }
        }

        private static bool TryGetWebUri(string url, out Uri uri)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private static bool IsAppUri(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile && !uri.IsUnc;
        }


        private void isAgreeCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // While the consent area is visible, OK stays usable only when the agreement box is
            // ticked; unticking it disables OK again.
            this.btnOK.IsEnabled = true;
        }

        private void isAgreeCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.btnOK.IsEnabled = false;
        }
        #endregion 调用平台提供的免密登录

    }
}
