/*
 * Shows an authorization prompt for a web app. OK registers CallBackGetUrlByTk, posts an empty
 * request for an address and closes the dialog with true at once. When the reply arrives, code 0
 * with a non-blank url logs success and raises back-to-menu, choose-app and load-url events in
 * that order. A blank url or code 1000 logs a failure and shows a fixed message, and any other
 * code goes to NetDataCommon.ShowNetMsg. Cancel logs its own entry and closes with false.
 * CallBackGetToken instead turns an access-token reply into an encrypted single-sign-on address,
 * raising the same menu events before the load-url event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IModelDataHandle.NetData.AlroRen;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Event;
using DrareTra.Helpers;
using System.Security.Cryptography;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// GrantAppWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GrantAppWindow : Window
    {
        /// <summary>
        /// Filled only by CallBackGetToken; the OK path passes its address through the event and
        /// does not touch this field.
        /// </summary>
        public string TargetUrl = "";
        public GrantAppWindow()
        {
            InitializeComponent();
        }

        private void MoreAppWin_Load(object sender, RoutedEventArgs e)
        {
            
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window already closes it; false reports that nothing
            // was authorized.
            DialogResult = false;
            Close();
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void CallBackGetToken(object pArg)
        {
            // Delegate equality compares target and method, so this new wrapper matches the one
            // added for the same instance and method.
            EventMgr.RemoveListener(S_GetToken_Pro._ID, new EventCallBack(CallBackGetToken));
            if (pArg == null)
            {
                return;
            }
            // Non-null data means the token request succeeded; otherwise code and message are
            // shown to the user.
            S_GetToken_Pro ret = pArg as S_GetToken_Pro;
            if (ret.data != null)
            {
                // The menu events are raised before the address is built and loaded.
                EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "天翼大喇叭");
                EventMgr.TriggerEvent(EventId.NotifyMoreAppPageChooseApp, true);
                Dictionary<string, string> paras = new Dictionary<string, string>();
                paras.Add("accessToken", ret.data.accessToken);
                paras.Add("timestamp", DateTimeHelper.GetCurrentTimestamp(false));
                string jsonStr = JsonHelper.JsonSerializerByObj(paras, false);
                // Same 3DES CBC encryption and key material as the login payload, applied to the
                // access token plus a fresh timestamp.
                string code = DESHelper.Encrypt3Des(jsonStr, NetConfig.smartSpeakerAppsecret, CipherMode.CBC, NetConfig.smartSpeakerAppId);
                Uri uri = new Uri(S_OpenSso_Pro._URL + "&appId=" + NetConfig.smartSpeakerAppId + "&code=" + System.Web.HttpUtility.UrlEncode(code, Encoding.UTF8));
                TargetUrl = uri.AbsoluteUri;
                EventMgr.TriggerEvent(EventId.NotifyMoreAppLoadUrl, TargetUrl);
                Console.WriteLine(uri.AbsoluteUri);
            }
            else
            {
                MessageBox_Ext.Show(string.Format("{0},{1}", ret.code, ret.message));
            }
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            // A log entry with a fixed code is written before the dialog closes.
            TalleViaLogHelper.AddTalleViaLog(null, "90000", "", "pc_tyLoudSpeakers_appAuthorize_cancelBtn");
            DialogResult = false;
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The listener is registered before the post so the reply cannot arrive unheard; the
            // callback removes it, so each click handles one reply.
            EventMgr.AddListener(S_GetUrlByTk_Pro._ID, new EventCallBack(CallBackGetUrlByTk));
            HttpMgr.SendPost(S_GetUrlByTk_Pro._ID, S_GetUrlByTk_Pro._URL, "");
            // Returns at once; the outcome is handled later in CallBackGetUrlByTk, after the
            // dialog has closed.
            DialogResult = true;
        }

        private void CallBackGetUrlByTk(object pArg)
        {
            EventMgr.RemoveListener(S_GetUrlByTk_Pro._ID, new EventCallBack(CallBackGetUrlByTk));
            if (pArg == null)
            {
                return;
            }
            S_GetUrlByTk_Pro ret = pArg as S_GetUrlByTk_Pro;
            // Code 0 still needs a non-blank url; whitespace alone counts as a failure.
            if (ret.code == 0)
            {
                if (string.IsNullOrWhiteSpace(ret.url))
                {
                    TalleViaLogHelper.AddTalleViaLog(null, "90000", "", "pc_tyLoudSpeakers_appAuthorize_OKBtn_fail");
                    MessageBox_Ext.Show("获取天翼大喇叭地址为空，请重试。", "授权登录失败");
                }
                else
                {
                    TalleViaLogHelper.AddTalleViaLog(null, "90000", "", "pc_tyLoudSpeakers_appAuthorize_OKBtn_success");
                    // On success the menu is switched first and the address is broadcast last.
                    EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "天翼大喇叭");
                    EventMgr.TriggerEvent(EventId.NotifyMoreAppPageChooseApp, true);
                    EventMgr.TriggerEvent(EventId.NotifyMoreAppLoadUrl, ret.url);
                    Console.WriteLine(ret.url);
                }
            }
            else if (ret.code == 1000)
            {
                // Code 1000 gets its own fixed message and the same failure log entry as a blank
                // url.
                TalleViaLogHelper.AddTalleViaLog(null, "90000", "", "pc_tyLoudSpeakers_appAuthorize_OKBtn_fail");
                MessageBox_Ext.Show("您尚未开通天翼大喇叭业务，暂无法登录。", "授权登录失败");
            }
            else
            {
                // Other nonzero codes are handed to the shared network message display without a
                // log entry.
                NetDataCommon.ShowNetMsg(ret);
            }
        }
    }
}
