/*
 * Asks the update server whether a newer client exists and shows the answer. CheckUpdateStatus
 * sends the query through JudgeOnline and then takes one of two paths. At startup (type 1) it
 * blocks the calling thread, polling for the reply that GetCallBackArgs stores, and then hands it
 * to CallBackJudgeOnlineApp. For a manual check, that method handles the reply event directly
 * while the shared CheckUpdateWindow is shown modally on its checking page. CallBackJudgeOnlineApp
 * switches the window's view model between the update, up-to-date and checking pages, or opens a
 * separate startup window.
 */
using IModelDataHandle;
using DrareTra.Event;
using DrareTra.Net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Windows;
using DrareTra.Helpers;
using CyveNo.Utils;
using Microsoft.Win32;
using CyveNo.Views;
using CyveNo.ViewModels;
using NetData = IModelDataHandle.NetData;

namespace CyveNo.Net
{
    public class NetAutoUpdate
    {
        /// <summary>
        /// One window and its view model serve every call on this instance; checkUpdateVM is
        /// re-read from the window's DataContext at each check.
        /// </summary>
        CheckUpdateWindow checkUpdateWindow = new CheckUpdateWindow();
        object[] pArgList;
        CyveNo.ViewModels.CheckUpdateVM checkUpdateVM;
        /// <summary>
        /// 进行版本检测升级
        /// </summary>
        /// <param name="checkUpdateType">1客户端启动 2手动检测</param>
        public void CheckUpdateStatus(int checkUpdateType)
        {
            // Clearing pArgList first stops a reply left over from an earlier check from ending
            // the wait below at once.
            pArgList = null;
            checkUpdateVM = checkUpdateWindow.DataContext as CyveNo.ViewModels.CheckUpdateVM;

            if (checkUpdateType == 1)
            {
                //检测程序启动时升级
                EventMgr.AddListener(NetData.CloudEyes.S_JudgeOnline._ID, GetCallBackArgs);
                JudgeOnline(checkUpdateType);

                // Waits at most 101 rounds of 100 ms, about 10 seconds. If no reply arrives,
                // pArgList stays null and CallBackJudgeOnlineApp returns without doing anything.
                for (int i = 0; pArgList == null && i <= 100; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }

                //判断服务器有无软件更新
                CallBackJudgeOnlineApp(pArgList);

                EventMgr.RemoveListener(NetData.CloudEyes.S_JudgeOnline._ID, GetCallBackArgs);
            }
            else
            {
                //正常检测升级
                EventMgr.AddListener(NetData.CloudEyes.S_JudgeOnline._ID, CallBackJudgeOnlineApp);
                JudgeOnline(checkUpdateType);

                checkUpdateVM.CheckUpdateType = checkUpdateType;
                checkUpdateVM.IsShownAppUpdatePage = false;
                checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                checkUpdateVM.IsShownCheckUpdatingPage = true;
                // ShowDialog blocks until the window closes, so the listener stays attached for as
                // long as the window is open.
                checkUpdateWindow.ShowDialog();

                EventMgr.RemoveListener(NetData.CloudEyes.S_JudgeOnline._ID, CallBackJudgeOnlineApp);
            }
        }

        void JudgeOnline(int checkUpdateType)
        {
            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            // The windowAppVersionID, windowAppChannel64 and windowAppChannel keys must be present
            // in app settings; a missing key returns null and ToString throws here. A blank
            // channel falls back to defaultQD64 or defaultQD, depending on OS bitness.
            dicParams.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
            if (Environment.Is64BitOperatingSystem)
            {
                var windowAppChannel = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                dicParams.Add("channel", string.IsNullOrWhiteSpace(windowAppChannel) ? "defaultQD64" : windowAppChannel);
            }
            else
            {
                var windowAppChannel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                dicParams.Add("channel", string.IsNullOrWhiteSpace(windowAppChannel) ? "defaultQD" : windowAppChannel);
            }
            dicParams.Add("type", "4");
            // checkUpdateType is passed as the last argument and comes back as the second element
            // of the reply array that CallBackJudgeOnlineApp reads.
            HttpMgr.SendPost(NetData.CloudEyes.S_JudgeOnline._ID, NetData.CloudEyes.S_JudgeOnline._URL, dicParams, checkUpdateType);
        }

        void GetCallBackArgs(object pArg)
        {
            // A null reply still ends the wait, because a two-slot array of nulls is stored.
            // CallBackJudgeOnlineApp then fails on the null response and falls into its catch,
            // which shows the up-to-date page and logs.
            if (pArg == null)
            {
                pArgList = new object[2];
                return;
            }

            pArgList = pArg as object[];
        }

        /// <summary>
        /// 判断服务器有无软件更新
        /// </summary>
        /// <param name="pArg"></param>
        void CallBackJudgeOnlineApp(object pArg)
        {
            try
            {
                if (pArg == null)
                {
                    return;
                }
                object[] myArg = pArg as object[];
                NetData.CloudEyes.S_JudgeOnline s_JudgeOnline = myArg[0] as NetData.CloudEyes.S_JudgeOnline;
                int checkUpdateType = Convert.ToInt32(myArg[1]);
                string updatedate = "";
                // Codes 0 and 1 carry version details. Codes 2 and 3 show the up-to-date page. Any
                // other code also shows that page but logs the whole response as an error.
                switch (s_JudgeOnline.code)
                {
                    case 0:
                    case 1:
                        //设置当前版本
                        vm_UpdateDeviceInfo _UpdateDeviceInfo = new vm_UpdateDeviceInfo();
                        _UpdateDeviceInfo.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                        _UpdateDeviceInfo.UpdateVersion = s_JudgeOnline.version;
                        _UpdateDeviceInfo.ForceFlag = s_JudgeOnline.forceFlage;
                        _UpdateDeviceInfo.UpdateReMark = s_JudgeOnline.remarks;
                        _UpdateDeviceInfo.UpdateUrl = s_JudgeOnline.url;
                        _UpdateDeviceInfo.UrlMd5 = s_JudgeOnline.md5;
                        if (!string.IsNullOrWhiteSpace(s_JudgeOnline.updateTime))
                        {
                            DateTime dateTime = Convert.ToDateTime(s_JudgeOnline.updateTime);
                            // Month and day are not zero-padded, so month 3 and day 7 come out as
                            // year-3-7. Text that Convert.ToDateTime cannot parse throws into the
                            // catch below.
                            updatedate = dateTime.Year.ToString() + "-" + dateTime.Month.ToString() + "-" + dateTime.Day.ToString();
                            _UpdateDeviceInfo.UpdateTime = updatedate;
                        }

                        // With an empty md5, the up-to-date page is shown and no dialog is opened.
                        if (string.IsNullOrWhiteSpace(s_JudgeOnline.md5))
                        {
                            checkUpdateVM.IsShownAppUpdatePage = false;
                            checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                            checkUpdateVM.IsShownCheckUpdatingPage = false;
                            return;
                        }

                        // The manual branch fills the update page of the window that is already
                        // open. The startup branch builds a separate CheckUpdateAppStartWindow and
                        // shows it modally.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查更新程序弹窗", new Action(() =>
                        {

                            if (checkUpdateType != 1)
                            {
                                #region 正常检测升级
                                if (_UpdateDeviceInfo.ForceFlag == "1" && checkUpdateType == 1)//1强制更新 0不是强制
                                {
                                    checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "退出程序";
                                }
                                else
                                {
                                    checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "暂不更新";
                                }
                                // The update page binds to its own vm_UpdateDeviceInfo, while the
                                // page switches stay on checkUpdateVM.
                                checkUpdateWindow.uc_AppUpdatePage.DataContext = _UpdateDeviceInfo;

                                checkUpdateVM.CheckUpdateType = checkUpdateType;
                                checkUpdateVM.IsShownAppUpdatePage = true;
                                checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                                checkUpdateVM.IsShownCheckUpdatingPage = false;

                                if (checkUpdateType == 1)//app启动检测有更新
                                {
                                    checkUpdateWindow.ShowDialog();
                                }
                                #endregion
                            }
                            else
                            {
                                #region 客户端启动检测
                                CyveNo.ViewModels.CheckUpdateAppStartVM _CheckUpdate = new ViewModels.CheckUpdateAppStartVM();
                                _CheckUpdate.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                _CheckUpdate.UpdateVersion = s_JudgeOnline.version;
                                _CheckUpdate.ForceFlag = s_JudgeOnline.forceFlage;
                                _CheckUpdate.UpdateReMark = s_JudgeOnline.remarks;
                                _CheckUpdate.UpdateUrl = s_JudgeOnline.url;
                                _CheckUpdate.UrlMd5 = s_JudgeOnline.md5;
                                _CheckUpdate.UpdateTime = updatedate;
                                Views.CheckUpdateAppStartWindow checkUpdateAppStartWindow = new Views.CheckUpdateAppStartWindow();
                                checkUpdateAppStartWindow.DataContext = _CheckUpdate;
                                checkUpdateAppStartWindow.ShowDialog();
                                #endregion
                            }
                        }));
                        break;
                    case 2:
                    case 3:
                        checkUpdateVM.IsShownAppUpdatePage = false;
                        checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                        checkUpdateVM.IsShownCheckUpdatingPage = false;
                        break;
                    default:
                        checkUpdateVM.IsShownAppUpdatePage = false;
                        checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                        checkUpdateVM.IsShownCheckUpdatingPage = false;
                        LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + JsonHelper.JsonSerializerByObj(s_JudgeOnline), DrareTra.Helpers.LogType.ERROR);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad date or a null response, leaves the window on the
                // up-to-date page and logs the message.
                checkUpdateVM.IsShownAppUpdatePage = false;
                checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                checkUpdateVM.IsShownCheckUpdatingPage = false;
                LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + ex.Message, DrareTra.Helpers.LogType.ERROR);
            }
        }
    }
}
