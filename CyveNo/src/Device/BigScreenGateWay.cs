/*
 * Starts a separate big-screen client and passes it the logged-in user through a shared INI file.
 * Init subscribes to the back-to-menu event and makes sure the file exists. SaveLogInUserInfo
 * caches the login reply, and SaveLoginRoleInfo writes that cache, encrypted with the machine id,
 * together with the role id and role name. When the cockpit-mode string arrives,
 * TryOpenBigScreenClient compares the running client's stored account and role with the current
 * ones. If they differ it warns the user and leaves the file unchanged; otherwise it rewrites the
 * file. It then launches the client.
 */
using IModelDataHandle.NetData.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using DrareTra;
using DrareTra.Event;
using IModelDataHandle.Remote;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    public class BigScreenGateWay
    {
        /// <summary>
        /// Sent to the client as its third start argument; it stays 0 unless other code assigns it.
        /// </summary>
        public static int port = 0;

        public static readonly string LogInInfoFile = AppDomain.CurrentDomain.BaseDirectory + "AccessToken.ini";

        private static S_Login s_Login_Cache;

        public static void Init()
        {
            // 通知大屏回退到菜单界面
            EventMgr.AddListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            if (!System.IO.File.Exists(LogInInfoFile))
            {
                // Creates an empty file and closes the handle at once, so later INI reads and
                // writes can open it.
                File.Create(LogInInfoFile).Close();
            }
        }

        public static void SaveLogInUserInfo(S_Login s_Login)
        {
            //保存登录用户信息
            s_Login_Cache = s_Login;
        }

        /// <summary>
        /// Needs s_Login_Cache to be set by SaveLogInUserInfo first. The stored JSON gets a fresh
        /// login timestamp and is XXTea-encrypted with the app's machine id. TryOpenBigScreenClient
        /// uses the same key to read it back.
        /// </summary>
        public static void SaveLoginRoleInfo()
        {
            IniHelper iniHelper = new IniHelper(LogInInfoFile);
            s_Login_Cache.loginDateTime = DateTimeHelper.GetTimeStamp();
            
            var json = JsonHelper.JsonSerializerByObj(s_Login_Cache,false);
            iniHelper.IniWriteValue("LoginInfo", "user", XXTeaHelper.Encrypt(json, TalleViaCommon.appMacId));
            iniHelper.IniWriteValue("RoleId", "roleId", NetConfig.roleId);
            iniHelper.IniWriteValue("RoleName", "roleName", LoginUserModel.roleName);
        }

        private static void CallBackNotifyBackToMenu(object obj)
        {
            var type = obj?.ToString();
            if ("驾驶舱模式" == type)
            {
                TryOpenBigScreenClient();
            }
        }

        public static void TryOpenBigScreenClient()
        {
            // 启动前查询数据是否一致
            // 获取大屏正在运行的登录信息
            // 1. 正在运行的用户信息是和当前主程序一致，则拉起保活链路（当前是保活链路是将已经打开的界面拉起到前端）
            // 2. 登录用户信息一致，查询大屏运行时的数据是否与当前主程序一致，以及
            EventMgr.TriggerEvent(RemoteEventId.BigScreenNotifyToActived);
            bool bNeedSaveInfo = true;
            // A running client already holds a login. The file is rewritten only when that login
            // matches the current account and role, so the running client's data is not replaced.
            Process[] precesses = Process.GetProcessesByName("DraleVio");
            if (precesses != null && precesses.Length > 0)
            {
                IniHelper iniHelper = new IniHelper(LogInInfoFile);

                var json = XXTeaHelper.Decrypt(iniHelper.IniReadValue("LoginInfo", "user"), TalleViaCommon.appMacId);
                S_Login s_Login = JsonHelper.JsonDeserializeByObj<S_Login>(json);
                // Accounts are compared by mobileName. If the stored entry yields no object,
                // s_Login is null and the role check decides instead.
                if (s_Login != null && s_Login.mobileName != s_Login_Cache.mobileName)
                {
                    // Masks the middle four of eleven digits for display; for example, 12345678901
                    // becomes 123****8901.
                    var new_name = System.Text.RegularExpressions.Regex.Replace(s_Login.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2");
                    var current_name = System.Text.RegularExpressions.Regex.Replace(s_Login_Cache.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2");

                    string msg = "大屏已在运行，账户:" + new_name + ",当前启动账户：" + current_name + ",启动后显示【" + new_name + "】的数据";
                    MessageBox_Ext.Show(msg, "提示", MessageBox_ExtButton.OK);
                    bNeedSaveInfo = false;
                }
                else
                {
                    // 判断角色是否一致
                    string unRoleName = iniHelper.IniReadValue("RoleName", "roleName");
                    // A role mismatch also keeps the file as it is, so the message names the role
                    // the client will keep showing.
                    if (unRoleName != LoginUserModel.roleName)
                    {
                        bNeedSaveInfo = false;
                        string msg = "大屏已在运行，角色:" + unRoleName + ",当前启动的角色：" + LoginUserModel.roleName + ",启动后显示【" + unRoleName + "】的数据为";
                        MessageBox_Ext.Show(msg, "提示", MessageBox_ExtButton.OK);
                    }
                }
            }

            // The client is launched after this step whether or not the file was saved.
            if (bNeedSaveInfo)
            {
                SaveLoginRoleInfo();
            }

            // 启动大屏
            OpenBigScreenClient();
        }

        /// <summary>
        /// The arguments are joined with spaces, so the INI path is URL-encoded to keep a path
        /// containing spaces as one argument. The client receives this process id, the path and the
        /// port, in that order.
        /// </summary>
        private static void OpenBigScreenClient()
        {
            //参数：MainAppPID,LogInInfoFile,port
            string[] agrs = new[]
            {
                Process.GetCurrentProcess().Id.ToString(),
                HttpUtility.UrlEncode(BigScreenGateWay.LogInInfoFile, Encoding.UTF8),
                BigScreenGateWay.port.ToString()
            };

            Process.Start("DraleVio.exe", string.Join(" ", agrs));
        }
    }
}
