/*
 * Asks the update server whether a newer client build exists and shows the result.
 * CheckUpdateStatus sends the request through JudgeOnline, and the response comes back as an
 * S_JudgeOnline event handled by CallBackJudgeOnlineApp, which switches pages on the shared
 * CheckUpdateVM or opens an update window. For check type 1 the call blocks, polling for the
 * response captured by GetCallBackArgs, then handles it on the calling thread. For other types it
 * shows the check window as a modal dialog and lets the event handler update it while it is open.
 * Each path removes its listener when it finishes.
 */
using IModelDataHandle.NetData.CloudEyes;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views;
using System.Threading;
using System.Windows.Threading;

namespace CyveNo.Net
{
    public class NetAutoUpdate
    {
        /// <summary>
        /// Set only by GetCallBackArgs; null means no response has arrived yet for the current
        /// check.
        /// </summary>
        private object[] pArgList;
        /// <summary>
        /// One window is created with this object and reused by every check it runs; its
        /// DataContext supplies checkUpdateVM.
        /// </summary>
        private CheckUpdateWindow checkUpdateWindow = new CheckUpdateWindow();
        private CheckUpdateVM checkUpdateVM;

        public void CheckUpdateStatus(int checkUpdateType)
        {
            // Clearing the previous response first keeps the polling loop from taking an old one.
            pArgList = null;
            checkUpdateVM = checkUpdateWindow.DataContext as CheckUpdateVM;
            if (checkUpdateType == 1)
            {
                EventMgr.AddListener(S_JudgeOnline._ID, GetCallBackArgs);
                JudgeOnline(checkUpdateType);
                int times = 0;
                // Each pass sleeps 100 ms; when the loop gives up, a still-null pArgList makes
                // CallBackJudgeOnlineApp return without changing anything.
                while (pArgList == null)
                {
                    Thread.Sleep(100);
                    if (++times > 100)
                    {
                        //等待10.1秒后，取消等待,直接走下次请求AppUpdate的逻辑
                        break;
                    }
                }
                CallBackJudgeOnlineApp(pArgList);
                EventMgr.RemoveListener(S_JudgeOnline._ID, GetCallBackArgs);
            }
            else
            {
                // The handler is attached before the request is sent, so a response that arrives
                // quickly still finds it.
                EventMgr.AddListener(S_JudgeOnline._ID, CallBackJudgeOnlineApp);
                JudgeOnline(checkUpdateType);

                checkUpdateVM.CheckUpdateType = checkUpdateType;
                checkUpdateVM.IsShownAppUpdatePage = false;
                checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                checkUpdateVM.IsShownCheckUpdatingPage = true;
                // ShowDialog blocks until the window closes, and the listener stays attached all
                // that time, so the response can update the open window.
                checkUpdateWindow.ShowDialog();
                EventMgr.RemoveListener(S_JudgeOnline._ID, CallBackJudgeOnlineApp);
            }
        }
        private void JudgeOnline(int checkUpdateType)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The version id, the channel for the OS bitness and the fixed type "4" form the
            // request; a blank channel setting falls back to defaultQD64 or defaultQD.
            dic.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
            if (Environment.Is64BitOperatingSystem)
            {
                string windowAppChannel64 = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                dic.Add("channel", string.IsNullOrWhiteSpace(windowAppChannel64) ? "defaultQD64" : windowAppChannel64);
            }
            else
            {
                string windowAppChannel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                dic.Add("channel", string.IsNullOrWhiteSpace(windowAppChannel) ? "defaultQD" : windowAppChannel);
            }
            dic.Add("type", "4");
            // The check type travels with the request, and the handler reads it back from index 1
            // of its argument array.
            HttpMgr.SendPost(S_JudgeOnline._ID, S_JudgeOnline._URL, dic, new object[] { checkUpdateType });
        }
        private void GetCallBackArgs(object pArg)
        {
            // A null response is stored as a two-element array of nulls, so the polling loop still
            // stops waiting.
            if (pArg == null)
            {
                pArgList = new object[2];
                return;
            }
            var _pArgList = pArg as object[];
            pArgList = _pArgList;
        }
        private void CallBackJudgeOnlineApp(object pArg)
        {
            try
            {
                if (pArg == null)
                {
                    return;
                }
                var _pArgList = pArg as object[];

                var info = _pArgList[0] as S_JudgeOnline;
                info.at = 3;
                TalleViaLogHelper.AddTalleViaLog(info, "80000", S_JudgeOnline._URL, "", "", null);

                var checkUpdateType = Convert.ToInt32(_pArgList[1]);
                string updatedate = "";
                // Codes 0 and 1 build the update details, 2 and 3 just show the check-success
                // page, and any other code shows it too and logs the response as an error.
                switch (info.code)
                {
                    case 0:
                    case 1:
                        {
                            //检查升级成功
                            //弹出升级框
                            vm_UpdateDeviceInfo _UpdateDeviceInfo = new vm_UpdateDeviceInfo();
                            _UpdateDeviceInfo.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                            _UpdateDeviceInfo.UpdateVersion = info.version;
                            _UpdateDeviceInfo.ForceFlag = info.forceFlage;
                            _UpdateDeviceInfo.UpdateReMark = info.remarks;
                            _UpdateDeviceInfo.UpdateUrl = info.url;
                            _UpdateDeviceInfo.UrlMd5 = info.md5;
                            if (!string.IsNullOrWhiteSpace(info.updateTime))
                            {
                                var updateTime = Convert.ToDateTime(info.updateTime);
                                // Builds the date without zero padding, so month 7, day 5 gives
                                // the year followed by "-7-5".
                                updatedate = updateTime.Year.ToString()+"-" + updateTime.Month.ToString()+"-"+ updateTime.Day.ToString();
                                _UpdateDeviceInfo.UpdateTime = updatedate;
                            }
                            // Without an md5 the update is not offered and the check-success page
                            // is shown instead.
                            if (string.IsNullOrWhiteSpace(info.md5))
                            {
                                checkUpdateVM.IsShownAppUpdatePage = false;
                                checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                                checkUpdateVM.IsShownCheckUpdatingPage = false;
                            }
                            else
                            {
                                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查更新程序弹窗", () =>
                                {
                                    // The captured check type picks the window: type 1 opens a
                                    // separate start-up update window, any other type fills the
                                    // app-update page of the already open check window.
                                    if (checkUpdateType != 1)
                                    {
                                        if (_UpdateDeviceInfo.ForceFlag == "1" && checkUpdateType == 1)
                                        {
                                            checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "退出程序";
                                        }
                                        else
                                        {
                                            checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "暂不更新";
                                        }
                                        // The update details become the page's DataContext, and
                                        // the view model is switched over to the app-update page.
                                        checkUpdateWindow.uc_AppUpdatePage.DataContext = _UpdateDeviceInfo;
                                        checkUpdateVM.CheckUpdateType = checkUpdateType;
                                        checkUpdateVM.IsShownAppUpdatePage = true;
                                        checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                                        checkUpdateVM.IsShownCheckUpdatingPage = false;
                                        if (checkUpdateType == 1)
                                        {
                                            checkUpdateWindow.ShowDialog();
                                        }
                                    }
                                    else
                                    {
                                        // The start-up window gets its own view model copied from
                                        // the update details, including the date string built
                                        // above.
                                        var startInfo = new CheckUpdateAppStartVM();
                                        startInfo.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                        startInfo.UpdateVersion = _UpdateDeviceInfo.UpdateVersion;
                                        startInfo.ForceFlag = _UpdateDeviceInfo.ForceFlag;
                                        startInfo.UpdateReMark = _UpdateDeviceInfo.UpdateReMark;
                                        startInfo.UpdateUrl = _UpdateDeviceInfo.UpdateUrl;
                                        startInfo.UrlMd5 = _UpdateDeviceInfo.UrlMd5;
                                        startInfo.UpdateTime = updatedate;

                                        var appupdatewindow = new CheckUpdateAppStartWindow();
                                        appupdatewindow.DataContext = startInfo;
                                        appupdatewindow.ShowDialog();
                                    }
                                });
                            }
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            //检查没升级成功
                            checkUpdateVM.IsShownAppUpdatePage = false;
                            checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                            checkUpdateVM.IsShownCheckUpdatingPage = false;
                            break;
                        }
                    default:
                        {
                            checkUpdateVM.IsShownAppUpdatePage = false;
                            checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                            checkUpdateVM.IsShownCheckUpdatingPage = false;
                            LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + JsonHelper.JsonSerializerByObj(info), LogType.Error);
                            break;
                        }
                }
            }
            catch (Exception ee)
            {
                // Any exception while reading the response, such as from a null or short argument
                // array, ends on the check-success page with the message logged.
                checkUpdateVM.IsShownAppUpdatePage = false;
                checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                checkUpdateVM.IsShownCheckUpdatingPage = false;
                LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + ee.Message, LogType.Error);
            }
        }
    }
}
