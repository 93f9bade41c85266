/*
 * Drives CommonBase's tab selection and checks which page it reports, then covers per-user
 * settings saved to an ini named after the login's mobile name, the role LoginUserModel.SaveRole
 * stores, and the token-code request RegisterOutputHandler sends. RunDataMgr.login,
 * HttpMgr.accessToken and the settings flags are static, so tests that set them restore them in
 * finally blocks and delete the files they wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.Common;
using IModelDataHandle.RunData;
using Xunit;

namespace CyveNo.Tests
{
    /// <summary>
    /// The main window's page state (which tab shows which page) and the login's role and token
    /// as requests carry them.
    /// </summary>
    public class MainWindowStateTests
    {
        [Fact]
        public void MainTabs_SetThePage_TheTvWallIsTheLivePagesWall()
        {
            CommonBase _base = new CommonBase();
            _base.SelectMainTab(0, false);
            Assert.Equal("WorkBenchCtl", PageHelper.CurrentPage);

            // Index 5 with the flag set shows the TV wall, yet SelectedTab reads 1, the live-video
            // tab, and OldSelectedTab keeps 0, the tab shown before.
            _base.SelectMainTab(5, true);
            Assert.Equal(new object[] { 1, "TvWallCtrl", 0 }, new object[] { _base.SelectedTab, PageHelper.CurrentPage, _base.OldSelectedTab });

            // Back from the wall to live video: the tab index stays 1, the page changes.
            _base.SelectMainTab(1, false);
            Assert.Equal(new object[] { 1, "PreViewCtl" }, new object[] { _base.SelectedTab, _base.CurrentPage });

            // The tab a page switch in code already selected does not switch the page again.
            _base.SelectedTab = 4;
            // Assigning SelectedTab already switched to the messages page; OldSelectedTab still
            // being 1 afterwards shows this call did not run the switch a second time.
            _base.SelectMainTab(4, false);
            Assert.Equal(new object[] { "MessagesCenterCtrl", 1 }, new object[] { _base.CurrentPage, _base.OldSelectedTab });
        }

        [Fact]
        public void HomePage_NewUsersLoadedSettings_OpenLiveVideo()
        {
            // A user without a settings file yet; the main window hands the home page to its tab.
            RunDataMgr.login = new S_Login { mobileName = "13800000000" };
            try
            {
                // With no ini for this mobile name the defaults load, and their DefaultIndex leads
                // to the live-video page.
                SaveSettingData.LoadSettingData();
                CommonBase _base = new CommonBase();
                // Only the setter runs, as in the main window; it alone must switch the page.
                _base.SelectedTab = SaveSettingData.DefaultIndex;
                Assert.Equal("PreViewCtl", _base.CurrentPage);
            }
            finally
            {
                RunDataMgr.login = null;
            }
        }

        [Fact]
        public void DeviceNameSetting_SavedForTheUser_IsLoadedBackAfterLogin()
        {
            // The user hides device names; the setting goes to the user's file and is read back
            // from it when the settings load after login.
            RunDataMgr.login = new S_Login { mobileName = "13900000000" };
            // Settings live under the Personal folder in a directory named after this assembly,
            // one ini per mobile name.
            string _ini = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\"
                + typeof(SaveSettingData).Assembly.GetName().Name + "\\13900000000.ini";
            try
            {
                SaveSettingData.IsDeviceNameVis = false;
                SaveSettingData.SaveSetting();
                // Flipped back before loading, so the assertion passes only if the value comes
                // from the file.
                SaveSettingData.IsDeviceNameVis = true;

                SaveSettingData.LoadSettingData();
                Assert.False(SaveSettingData.IsDeviceNameVis);
            }
            finally
            {
                SaveSettingData.IsDeviceNameVis = true;
                RunDataMgr.login = null;
                File.Delete(_ini);
            }
        }

        [Fact]
        public void LoginRole_IsSentWithRequests_AndReadBackFromLoginInfoAsAppReadsIt()
        {
            string _ini = AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini";
            try
            {
                // Stores the id as the string NetConfig.roleId and writes id and name to
                // LoginInfo.ini, under the sections RoleId and RoleName.
                LoginUserModel.SaveRole(42, "店长");

                Assert.Equal("42", NetConfig.roleId);
                IniHelper _read = new IniHelper(_ini);
                Assert.Equal(42L, Convert.ToInt64(_read.IniReadValue("RoleId", "roleId")));
                Assert.Equal("店长", _read.IniReadValue("RoleName", "roleName"));
            }
            finally
            {
                File.Delete(_ini);
            }
        }

        [Fact]
        public void DecoderRegistration_TokenCodeIsLookedUpWithTheLoginsToken()
        {
            NetConfig.appId = "app";
            NetConfig.appsecret = "secret-key";
            HttpMgr.BindDataType(S_GetTokenCodeByToken._ID, typeof(S_GetTokenCodeByToken));
            // Port 0 lets the system pick a free port; the probe stops at once so HttpListener can
            // take that port.
            var _probe = new TcpListener(IPAddress.Loopback, 0);
            _probe.Start();
            string _url = "http://127.0.0.1:" + ((IPEndPoint)_probe.LocalEndpoint).Port + "/";
            _probe.Stop();
            string _sent = null;
            using (var _cloud = new HttpListener())
            {
                _cloud.Prefixes.Add(_url);
                _cloud.Start();
                // Serves exactly one request: decrypts the form's params= field with the app
                // secret into _sent and answers with code 0 and data tc-1.
                Task.Run(() =>
                {
                    HttpListenerContext _ctx = _cloud.GetContext();
                    string _form = new StreamReader(_ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    _sent = XXTeaHelper.Decrypt(_form.Split('&').Single(p => p.StartsWith("params=")).Substring(7), NetConfig.appsecret);
                    byte[] _answer = Encoding.UTF8.GetBytes("{\"code\":0,\"data\":\"tc-1\"}");
                    _ctx.Response.OutputStream.Write(_answer, 0, _answer.Length);
                    _ctx.Response.Close();
                });
                S_GetTokenCodeByToken._URL = _url + "user/getTokenCodeByToken";
                HttpMgr.accessToken = "token-7";
                try
                {
                    // The token code from the answer comes back encrypted again with the app
                    // secret; .Result blocks until the single request has been served.
                    Assert.Equal(XXTeaHelper.Encrypt("tc-1", NetConfig.appsecret), new RegisterOutputHandler().GetTokenCodeByToken().Result);
                }
                finally
                {
                    HttpMgr.accessToken = null;
                }
            }
            // _sent is assigned before the answer is written, so it is set by now; the decrypted
            // form must start with the access token, then the app id.
            Assert.StartsWith("accessToken=token-7&thirdAppId=app&", _sent);
        }
    }
}
