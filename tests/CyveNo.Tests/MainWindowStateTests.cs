using System;
using System.IO;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using IModelDataHandle.NetData.Common;
using IModelDataHandle.RunData;
using Xunit;

namespace CyveNo.Tests
{
    /// <summary>
    /// The main window's page state (which tab shows which page) and the login's role state.
    /// </summary>
    public class MainWindowStateTests
    {
        [Fact]
        public void MainTabs_SetThePage_TheTvWallIsTheLivePagesWall()
        {
            CommonBase _base = new CommonBase();
            _base.SelectMainTab(0, false);
            Assert.Equal("WorkBenchCtl", PageHelper.CurrentPage);

            _base.SelectMainTab(5, true);
            Assert.Equal(new object[] { 1, "TvWallCtrl", 0 }, new object[] { _base.SelectedTab, PageHelper.CurrentPage, _base.OldSelectedTab });

            // Back from the wall to live video: the tab index stays 1, the page changes.
            _base.SelectMainTab(1, false);
            Assert.Equal(new object[] { 1, "PreViewCtl" }, new object[] { _base.SelectedTab, _base.CurrentPage });

            // The tab a page switch in code already selected does not switch the page again.
            _base.SelectedTab = 4;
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
                SaveSettingData.LoadSettingData();
                CommonBase _base = new CommonBase();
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
            string _ini = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\"
                + typeof(SaveSettingData).Assembly.GetName().Name + "\\13900000000.ini";
            try
            {
                SaveSettingData.IsDeviceNameVis = false;
                SaveSettingData.SaveSetting();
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
    }
}
