/*
 * Shows a dialog of app tiles; each tile records a target address in TargetUrl, may broadcast it
 * through NotifyMoreAppLoadUrl, and closes the dialog by setting DialogResult. One tile starts a
 * signed, 3DES-encrypted login post and registers CallBackGetToken as a one-shot listener for the
 * reply. On success that callback builds a single-sign-on address from the access token and
 * broadcasts it. On failure it shows the error, broadcasts null and puts the main window's
 * selected tab back to its previous value. The window also raises PropertyChanged for TitleSource,
 * taking the property name from a lambda.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using DrareTra;
using DrareTra.Event;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.ComponentModel;
using CyveNo.Event;
using CyveNo.ViewModels;
using System.Linq.Expressions;
using CyveNo.Config;
using IModelDataHandle.NetData.AlroRen;
using DrareTra.Net;
using DrareTra.Helpers;
using System.Security.Cryptography;
using CyveNo.VM;
using CyveNo.Utils;
using System.Windows.Media.Animation;

namespace CyveNo.Views
{
    /// <summary>
    /// ChooseAppWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChooseAppWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Each tile handler sets this, but on the login tile it stays empty when the dialog
        /// returns and is only filled later, inside CallBackGetToken.
        /// </summary>
        public string TargetUrl = "";
        /// <summary>
        /// Backing field for TitleSource, built from the skin directory prefix; the load handler
        /// sets ImgTitle.Source from ChannelConfig directly instead of going through this property.
        /// </summary>
        public ImageSource _titleSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_title.png", UriKind.RelativeOrAbsolute));
        public ChooseAppWindow()
        {
            InitializeComponent();
        }
        private void MoreAppWin_Load(object sender, RoutedEventArgs e)
        {
            ImgTitle.Source = ChannelConfig.GetTitleSource();
        }

        /// <summary>
        /// Lets a setter write OnPropertyChanged(() =&gt; TitleSource) so the raised name is taken
        /// from the property itself rather than typed as a string.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> action)
        {
            var propertyName = GetPropertyName<T>(action);
            OnPropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The cast assumes the lambda body is a plain member access; a body such as a method
            // call throws InvalidCastException here.
            var expression = (MemberExpression)action.Body;
            return expression.Member.Name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ImageSource TitleSource
        {
            get => _titleSource;
            set
            {
                _titleSource = value;
                OnPropertyChanged(() => TitleSource);
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult can only be set on a window opened with ShowDialog, and setting it
            // already ends the dialog; false tells the opener that no tile was chosen.
            DialogResult = false;
            Close();
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void ImgValdaRo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The listener is added before the post so the reply event cannot be missed;
            // CallBackGetToken removes it again, making it fire once per click.
            EventMgr.AddListener(S_GetToken_Pro._ID, CallBackGetToken);
            TargetUrl = "";
            string timestamp = DateTimeHelper.GetCurrentTimestamp(false);
            // sign is the MD5 hex of app secret followed by timestamp; the password field is then
            // Base64 of the configured password followed by that sign.
            string sign = Md5Helper.Md5Hex(NetConfig.smartSpeakerAppsecret + timestamp);
            string pwd = Base64Helper.base64Encode(NetConfig.smartSpeakerPassword + sign);

            Dictionary<string, string> paras = new Dictionary<string, string>();
            paras.Add("username", NetConfig.smartSpeakerUsername);
            paras.Add("password", pwd);
            paras.Add("sign", sign);
            paras.Add("timestamp", timestamp);

            string loginJson = JsonHelper.JsonSerializerByObj(paras, false);

            // The whole login JSON is 3DES-encrypted in CBC mode, with the app secret and app id
            // passed as the key and last argument, and sent as one field.
            string code = DESHelper.Encrypt3Des(loginJson, NetConfig.smartSpeakerAppsecret, CipherMode.CBC, NetConfig.smartSpeakerAppId);

            paras = new Dictionary<string, string>();
            paras.Add("code", System.Web.HttpUtility.UrlEncode(code, Encoding.UTF8));
            Console.WriteLine("code：" + System.Web.HttpUtility.UrlEncode(code, Encoding.UTF8));
            HttpMgr.SendPostSmartSpeaker(S_GetToken_Pro._ID, S_GetToken_Pro._URL, paras);
            // The dialog closes right away while the request is still pending, so the resulting
            // address reaches listeners only through the event raised in CallBackGetToken.
            DialogResult = true;
        }

        private void CallBackGetToken(object pArg)
        {
            EventMgr.RemoveListener(S_GetToken_Pro._ID, CallBackGetToken);
            if (pArg == null)
            {
                return;
            }

            // A non-null data part is what marks a successful login; otherwise code and message
            // carry the error.
            S_GetToken_Pro ret = pArg as S_GetToken_Pro;
            if (ret.data != null)
            {
                Dictionary<string, string> paras = new Dictionary<string, string>();
                paras.Add("accessToken", ret.data.accessToken);
                // A fresh timestamp goes with the access token, and this JSON is encrypted the
                // same way as the login payload.
                paras.Add("timestamp", DateTimeHelper.GetCurrentTimestamp(false));
                string jsonStr = JsonHelper.JsonSerializerByObj(paras, false);
                string code = DESHelper.Encrypt3Des(jsonStr, NetConfig.smartSpeakerAppsecret, CipherMode.CBC, NetConfig.smartSpeakerAppId);
                // appId and the URL-encoded code are appended with '&' straight onto
                // S_OpenSso_Pro._URL.
                Uri uri = new Uri(S_OpenSso_Pro._URL + "&appId=" + NetConfig.smartSpeakerAppId + "&code=" + System.Web.HttpUtility.UrlEncode(code, Encoding.UTF8));
                TargetUrl = uri.AbsoluteUri;
                EventMgr.TriggerEvent(EventId.NotifyMoreAppLoadUrl, TargetUrl);
                Console.WriteLine(uri.AbsoluteUri);
            }
            else
            {
                MessageBox_Ext.Show(string.Format("{0},{1}", ret.code, ret.message));
                // Failure still raises NotifyMoreAppLoadUrl, with null instead of an address.
                EventMgr.TriggerEvent(EventId.NotifyMoreAppLoadUrl, null);
                     // Dispatcher.Invoke runs the tab change on the window's UI thread before the
                     // callback returns.
                     this.Dispatcher.Invoke(() => {
                         var viewmodel = (App.Current.MainWindow as RalleRel).DataContext as MainWindowVM;
                         var commone = viewmodel?.CommonBase;
                         commone.SelectedTab = commone.OldSelectedTab;
                            });
            }
        }

        private void ImgBaidu_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This tile broadcasts its fixed address immediately, before closing with true.
            TargetUrl = "https://www.baidu.com/";
            EventMgr.TriggerEvent(EventId.NotifyMoreAppLoadUrl, TargetUrl);
            DialogResult = true;
        }

        private void ImgCSDN_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TargetUrl = "https://www.csdn.net/";
            // Only TargetUrl is set here; no NotifyMoreAppLoadUrl event is raised for this tile.
            DialogResult = true;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so it is called only in that state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
