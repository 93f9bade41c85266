/*
 * Handles account-and-password login. The button sends the request, and the S_Login answer stores
 * the token in RunDataMgr and HttpMgr. CheckUserInformation then loads the user profile into
 * LoginUserModel. Multi-role accounts pick a role in MultiRoleWindow, which calls back into
 * GotoLoginMainWindows; other accounts save their role and open the main window directly. Each
 * failure re-enables the login button and shows a message in txtMessage.
 */
using System;
using System.Threading;
using System.Windows;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IBusiness;
using IFactory;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.Common;
using IModelDataHandle.RunData;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Views.MultiRole;

namespace CyveNo.Views
{
    /// <summary>
    /// 登录窗口：账号密码登录，校验用户信息后打开主窗口
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// 正在退出登录(主动退出或登录凭证失效)
        /// </summary>
        public static bool isOutLogin = false;

        private readonly ILoginMethod m_LoginMethod = LoginFactory.Create("Pro");
        private readonly IMainMethod m_MainMethod = MainFactory.Create("Pro");

        public LoginWindow()
        {
            InitializeComponent();
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The account must contain non-blank text, but the password only has to be non-empty,
            // so a password of spaces passes this check.
            if (string.IsNullOrWhiteSpace(txtAccount.Text) || string.IsNullOrEmpty(txtPassword.Password))
            {
                txtMessage.Text = "请输入账号和密码";
                return;
            }
            // The button stays disabled until the answer arrives; each failure path below turns it
            // back on.
            btnLogin.IsEnabled = false;
            txtMessage.Text = "";
            // The listener is registered before loginIn so the answer cannot be missed. The
            // callback removes it, so each click handles a single answer.
            EventMgr.AddListener(S_Login._ID, OnLoginCallBack);
            m_LoginMethod.loginIn(JsonHelper.JsonSerializerByObj(new { phone = txtAccount.Text.Trim(), password = txtPassword.Password }));
        }

        private void OnLoginCallBack(object pArg)
        {
            EventMgr.RemoveListener(S_Login._ID, OnLoginCallBack);
            S_Login login = pArg as S_Login;
            // The answer may arrive on a non-UI thread, so the control updates are queued on this
            // window's dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Login fails on a missing answer, a nonzero code or a blank token. The server's
                // message is shown if it has one; otherwise 登录失败 is shown.
                if (login == null || login.code != 0 || string.IsNullOrWhiteSpace(login.accessToken))
                {
                    txtMessage.Text = string.IsNullOrWhiteSpace(login?.msg) ? "登录失败" : login.msg;
                    btnLogin.IsEnabled = true;
                    return;
                }
                login.isSaveName = chkSaveName.IsChecked == true;
                login.saveNameType = login.isSaveName ? "1" : "0";
                login.loginDateTime = DateTimeHelper.GetTimeStamp();
                RunDataMgr.login = login;
                // The token must be set before CheckUserInformation runs, because that method
                // returns false at once when the token is blank.
                HttpMgr.accessToken = login.accessToken;
                //记住登录：保存加密的登录信息，下次启动自动登录
                IniHelper iniHelper = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
                // When the box is unchecked, an empty string is written, which replaces any saved
                // login.
                iniHelper.IniWriteValue("LoginInfo", "user", login.isSaveName ? XXTeaHelper.Encrypt(JsonHelper.JsonSerializerByObj(login), TalleViaCommon.appMacId) : "");
                if (!CheckUserInformation())
                {
                    txtMessage.Text = "获取用户信息失败，请重新登录";
                    btnLogin.IsEnabled = true;
                    return;
                }
                BigScreenGateWay.SaveLogInUserInfo(login);
                //多角色账号先选择登录角色，以选定的角色校验用户信息后进入主窗口
                if (LoginUserModel.havMultiRoles == 1)
                {
                    // The role window calls GotoLoginMainWindows once a role is chosen. Returning
                    // here leaves opening the main window to that callback.
                    new MultiRoleWindow(GotoLoginMainWindows, false) { IsShowTip = false }.ShowDialog();
                    return;
                }
                LoginUserModel.SaveRole(LoginUserModel.roleId, string.Empty);
                OpenMainWindow();
            }));
        }

        /// <summary>
        /// 用当前令牌校验用户注册情况并获取用户信息，成功时填好登录用户
        /// </summary>
        public bool CheckUserInformation()
        {
            if (string.IsNullOrWhiteSpace(HttpMgr.accessToken) || !m_LoginMethod.checkLoginUserRegister())
            {
                return false;
            }
            S_GetUserInformation info = null;
            // The profile arrives through the GetUserInformation event. The caller blocks here for
            // up to 60 seconds; on timeout, info stays null and the check fails.
            ManualResetEventSlim answered = new ManualResetEventSlim();
            EventCallBack callBack = pArg =>
            {
                info = pArg as S_GetUserInformation;
                answered.Set();
            };
            EventMgr.AddListener("GetUserInformation", callBack);
            m_MainMethod.getUserInformation();
            answered.Wait(TimeSpan.FromSeconds(60));
            EventMgr.RemoveListener("GetUserInformation", callBack);
            if (info == null || info.code != 0)
            {
                LogHelper.WriteLog("获取用户信息失败：" + JsonHelper.JsonSerializerByObj(info), LogType.MAIN);
                return false;
            }
            LoginUserModel.userId = info.userId;
            LoginUserModel.userName = info.userName;
            LoginUserModel.role = info.role;
            LoginUserModel.phone = info.phone;
            LoginUserModel.roleId = info.roleId;
            LoginUserModel.roleType = info.roleType;
            LoginUserModel.havMultiRoles = info.havMultiRoles;
            //主窗口与异常报告程序读取的手机号：登录应答没有时取用户信息中的
            RunDataMgr.login.mobileName = string.IsNullOrWhiteSpace(RunDataMgr.login.mobileName) ? info.phone : RunDataMgr.login.mobileName;
            ErrorReporterHelper.WriteLoginMsg();
            //该用户的设置（首页等），按手机号保存
            SaveData.SaveSettingData.LoadSettingData();
            return true;
        }

        /// <summary>
        /// 打开主窗口并关闭登录窗口
        /// </summary>
        public void OpenMainWindow()
        {
            // The flag is reset so the app no longer counts as logging out once the main window
            // opens.
            isOutLogin = false;
            RalleRel.Instance.Show();
            Close();
        }

        /// <summary>
        /// 已有令牌(免登录)时直接进入主窗口，用户信息校验失败则显示登录
        /// </summary>
        public void GotoLoginMainWindows()
        {
            if (CheckUserInformation())
            {
                OpenMainWindow();
            }
            else
            {
                // The user stays on the login window, with the button enabled to try again.
                txtMessage.Text = "获取用户信息失败，请重新登录";
                btnLogin.IsEnabled = true;
                Show();
            }
        }
    }
}
