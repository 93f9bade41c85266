/*
 * Asks a server whether a newer client version exists and shows the matching update dialog. Each
 * check posts the version code from app settings, a channel picked by operating-system bitness and
 * a fixed type through HttpMgr, and the reply comes back later through an EventMgr listener rather
 * than as a return value. The instance path, CheckUpdateStatus, registers an instance listener and
 * either polls an instance field (startup) or opens the modal check window (menu) while the reply
 * updates that window's CheckUpdateVM. The static path relies on Init registering
 * CallBackJudgeOnline, which drops each reply into the CodingHelper cache under the APPUPDATE key.
 * The background loop and CheckAppUpdate clear that entry, send, and poll it, so Init must run
 * before either is used.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views;

namespace CyveNo.Net
{
    public class NetAutoUpdateEyes
    {
        /// <summary>
        /// Every UI change made by the instance callbacks targets this one window and the
        /// CheckUpdateVM in its DataContext.
        /// </summary>
        CheckUpdateWindow checkUpdateWindow = new CheckUpdateWindow();

        /// <summary>
        /// 检查升级状态
        /// </summary>
        /// <param name="checkUpdateType">检查升级入口类型：1=启动检查升级；2=菜单手动检查升级；</param>
        public void CheckUpdateStatus(int checkUpdateType)
        {
            // Cleared so that the startup poll below ends only when a reply to this call arrives.
            pArgList = null;
            // Taken with an as-cast, so a DataContext of another type leaves this null and the
            // later flag assignments throw.
            checkUpdateVM = checkUpdateWindow.DataContext as CheckUpdateVM;
            //启动检查升级；
            if (checkUpdateType == 1)
            {
                // GetCallBackArgs only stores the payload, so the reply is handled on this calling
                // thread after the wait, not inside the event.
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, GetCallBackArgs);
                JudgeOnline(checkUpdateType);
                // Checks up to 101 times with 100 ms sleeps, which blocks the calling thread for
                // about 10 seconds at most.
                for (int index = 0; pArgList == null && index <= 100; index++)
                {
                    Thread.Sleep(100);
                }
                // On timeout pArgList is still null, and CallBackJudgeOnlineApp returns at once
                // without showing anything.
                CallBackJudgeOnlineApp(pArgList);
                // Removed after handling so that a late reply cannot overwrite pArgList once this
                // call has finished.
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, GetCallBackArgs);
                return;
            }
            //菜单手动检查升级；
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, CallBackJudgeOnlineApp);

            // The request goes out before the dialog opens, and CallBackJudgeOnlineApp switches
            // pages on the open window when the reply arrives.
            JudgeOnline(checkUpdateType);
            // Opens on the "checking" page; the reply handler later swaps it for the update page
            // or the success page.
            checkUpdateVM.CheckUpdateType = checkUpdateType;
            checkUpdateVM.IsShownAppUpdatePage = false;
            checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
            checkUpdateVM.IsShownCheckUpdatingPage = true;
            checkUpdateWindow.ShowDialog();

            // ShowDialog blocks until the user closes the window, so the listener stays registered
            // for the whole time the dialog is open.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, CallBackJudgeOnlineApp);
        }

        /// <summary>
        /// Passes checkUpdateType as the extra SendPost argument, and CallBackJudgeOnlineApp reads
        /// it back from args[1]; this overload pairs with the instance callbacks.
        /// </summary>
        private static void JudgeOnline(int checkUpdateType)
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            // AppSettings returns null for a missing key, so ToString throws
            // NullReferenceException if windowAppVersionID is absent.
            dicParam.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
            // The check uses the operating system's bitness, not the process's. A blank channel
            // setting falls back to a fixed default name.
            if (Environment.Is64BitOperatingSystem)
            {
                string channel64 = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                dicParam.Add("channel", string.IsNullOrWhiteSpace(channel64) ? "defaultQD64" : channel64);
            }
            else
            {
                string channel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                dicParam.Add("channel", string.IsNullOrWhiteSpace(channel) ? "defaultQD" : channel);
            }
            dicParam.Add("type", "6");
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._URL, dicParam, checkUpdateType);
        }
        /// <summary>
        /// Sends no extra argument. CallBackJudgeOnline then casts the reply straight to
        /// S_JudgeOnline and caches it for the polling loops.
        /// </summary>
        private static void JudgeOnline()
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
            if (Environment.Is64BitOperatingSystem)
            {
                string channel64 = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                dicParam.Add("channel", string.IsNullOrWhiteSpace(channel64) ? "defaultQD64" : channel64);
            }
            else
            {
                string channel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                dicParam.Add("channel", string.IsNullOrWhiteSpace(channel) ? "defaultQD" : channel);
            }
            dicParam.Add("type", "6");
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._URL, dicParam);
        }

        /// <summary>
        /// Stores the reply for the startup poll in CheckUpdateStatus and does no UI work of its
        /// own.
        /// </summary>
        private void GetCallBackArgs(object pArg)
        {
            if (pArg == null)
            {
                // A null payload still ends the wait: an empty two-slot array makes the loop stop,
                // and CallBackJudgeOnlineApp then finds null in args[0] and ends in its catch
                // block.
                pArgList = new object[2];
                return;
            }
            // A payload that is not an object[] leaves pArgList null, so the poll keeps waiting
            // until its limit.
            pArgList = pArg as object[];
        }
        /// <summary>
        /// Written by GetCallBackArgs on the event's thread and read by the polling loop in
        /// CheckUpdateStatus.
        /// </summary>
        object[] pArgList;
        CheckUpdateVM checkUpdateVM = null;

        /// <summary>
        /// Expects an object[] holding the parsed S_JudgeOnline in slot 0 and the check type in
        /// slot 1. Flag changes outside the Dispatcher block run on the thread that calls this
        /// method.
        /// </summary>
        private void CallBackJudgeOnlineApp(object pArg)
        {
            try
            {
                if (pArg == null)
                {
                    return;
                }

                var args = pArg as object[];
                var s_JudgeOnline = args[0] as IModelDataHandle.NetData.CloudEyes.S_JudgeOnline;

                // Logs the reply before branching, so a log entry is written for every code,
                // errors included.
                TalleViaLogHelper.AddTalleViaLog(s_JudgeOnline, "80000", IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._URL);

                // Type 1 means the startup check, and any other value is handled like the menu
                // check.
                var checkUpdateType = Convert.ToInt32(args[1]);


                // Codes 0 and 1 mean an update is offered, 2 and 3 mean the same version, and any
                // other code is treated as an error.
                switch (s_JudgeOnline.code)
                {
                    case 0:
                    case 1://成功和弹框提示
                        var __UpdateDeviceInfo = new vm_UpdateDeviceInfo
                        {
                            CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString(),
                            UpdateVersion = s_JudgeOnline.version,
                            ForceFlag = s_JudgeOnline.forceFlage,
                            UpdateReMark = s_JudgeOnline.remarks,
                            UpdateUrl = s_JudgeOnline.url,
                            UrlMd5 = s_JudgeOnline.md5
                        };

                        // A reply with no MD5 is shown as "no update", not as an update page.
                        if (string.IsNullOrWhiteSpace(s_JudgeOnline.md5))
                        {
                            checkUpdateVM.IsShownAppUpdatePage = false;
                            checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                            checkUpdateVM.IsShownCheckUpdatingPage = false;
                            return;
                        }
                        // Dispatcher.Invoke runs the block synchronously on the UI thread because
                        // it touches WPF controls.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {

                            // Menu path: the already open check window switches to its update page
                            // with the reply's details bound.
                            if (checkUpdateType != 1)
                            {
                                if (__UpdateDeviceInfo.ForceFlag == "1" && checkUpdateType == 1)
                                {
                                    checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "退出程序";
                                }
                                else
                                {
                                    checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "暂不更新";
                                }
                                checkUpdateWindow.uc_AppUpdatePage.DataContext = __UpdateDeviceInfo;
                                checkUpdateVM.CheckUpdateType = checkUpdateType;
                                checkUpdateVM.IsShownAppUpdatePage = true;
                                checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                                checkUpdateVM.IsShownCheckUpdatingPage = false;
                            }

                            // Startup path: a separate modal start window is built from the same
                            // reply fields.
                            if (checkUpdateType == 1)
                            {
                                CheckUpdateAppStartVM checkUpdate = new CheckUpdateAppStartVM();

                                checkUpdate.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                checkUpdate.UpdateVersion = s_JudgeOnline.version;
                                checkUpdate.ForceFlag = s_JudgeOnline.forceFlage;
                                checkUpdate.UpdateReMark = s_JudgeOnline.remarks;
                                checkUpdate.UpdateUrl = s_JudgeOnline.url;
                                checkUpdate.UrlMd5 = s_JudgeOnline.md5;

                                var updateTime = "";
                                if (!string.IsNullOrWhiteSpace(s_JudgeOnline.updateTime))
                                {
                                    var UpdateTime = Convert.ToDateTime(s_JudgeOnline.updateTime);
                                    // The date is written as year, month and day joined by
                                    // hyphens, with no zero padding. Convert.ToDateTime throws on
                                    // text it cannot parse.
                                    updateTime = UpdateTime.Year.ToString() + "-" + UpdateTime.Month.ToString() + "-" + UpdateTime.Day.ToString();
                                }
                                checkUpdate.UpdateTime = updateTime;


                                var updateWin = new CheckUpdateAppStartWindow();
                                updateWin.DataContext = checkUpdate;
                                updateWin.ShowDialog();
                                // This return leaves only the lambda; the switch's break follows
                                // once Invoke returns.
                                return;
                            }


                        }));

                        break;
                    // Same-version codes switch to the success page without logging.
                    case 2://版本号相同
                    case 3:
                        checkUpdateVM.IsShownAppUpdatePage = false;
                        checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                        checkUpdateVM.IsShownCheckUpdatingPage = false;
                        break;
                    // The full reply is serialized into the file log so that the unexpected code
                    // can be inspected.
                    default:
                        checkUpdateVM.IsShownAppUpdatePage = false;
                        checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                        checkUpdateVM.IsShownCheckUpdatingPage = false;
                        LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + JsonHelper.JsonSerializerByObj(s_JudgeOnline, false), DrareTra.Helpers.LogType.FILE);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null reply object, ends on the same success page as
                // "no update" and logs only the message.
                checkUpdateVM.IsShownAppUpdatePage = false;
                checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                checkUpdateVM.IsShownCheckUpdatingPage = false;
                LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + ex.Message, DrareTra.Helpers.LogType.FILE);
            }
        }

        /// <summary>
        /// The single cache slot shared by CallBackJudgeOnline, the background loop and
        /// CheckAppUpdate. Concurrent checks overwrite each other's entry.
        /// </summary>
        private static string _cacheUrlKey
        {
            get
            {
                return "APPUPDATE";
            }
        }
        #region 手动升级/版本检查
        /// <summary>
        /// Run once. A second call would subscribe both handlers again, caching each reply twice
        /// and starting a second loop inside the same DoWork.
        /// </summary>
        public static void Init()
        {
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, CallBackJudgeOnline);
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
        }
        static System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// 0 until the loop first starts, then 1 for good; nothing resets it, so the loop cannot be
        /// restarted.
        /// </summary>
        static int _autoCheckLoopStarted = 0;
        /// <summary>
        /// 检查版本更新
        /// </summary>
        public static void CheckUpdateStatusNew(bool AutoCheck)
        {
            // Starts the loop only when AutoCheck is true and the loop has not been started before,
            // so repeated calls never start a second loop.
            if (AutoCheck && !backgroundWorker.IsBusy && Interlocked.CompareExchange(ref _autoCheckLoopStarted, 1, 0) == 0)
            {
                // A call with AutoCheck false does nothing at all. If Init has not run yet, DoWork
                // has no handler and the flag is still used up.
                backgroundWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Because the handler is async void, it returns to the BackgroundWorker at the first
        /// await, so IsBusy goes false while this endless loop keeps running on pool threads.
        /// </summary>
        private static async void BackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (true)
            {
                try
                {
                    // Clears any earlier reply first, so that the poll below only sees an answer
                    // to this request.
                    CodingHelper.SetCache(_cacheUrlKey, null);
                    JudgeOnline();
                    // Polls in 5 ms sleeps and breaks once _i passes 1000, about 1002 sleeps in
                    // all, so it waits at least about 5 seconds before giving up.
                    await Task.Run(() =>
                    {
                        var _i = 0;
                        while (CodingHelper.GetCache(_cacheUrlKey) == null)
                        {
                            Thread.Sleep(5);
                            if (_i > 1000) { break; }
                            _i++;
                        }
                    });
                    // Null on timeout, or when the cached value was not an S_JudgeOnline; both
                    // cases skip straight to the pause.
                    var s_JudgeOnline = CodingHelper.PopCache(_cacheUrlKey) as IModelDataHandle.NetData.CloudEyes.S_JudgeOnline;
                    if (s_JudgeOnline != null)
                    {
                        TalleViaLogHelper.AddTalleViaLog(s_JudgeOnline, "80000", IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._URL);
                        switch (s_JudgeOnline.code)
                        {
                            case 0:
                            case 1://成功和弹框提示
                                if (string.IsNullOrWhiteSpace(s_JudgeOnline.md5))
                                {
                                    LogHelper.WriteLog("检查版本更新，返回MD5值为空");
                                    // continue jumps past the 5-second pause, so the next request
                                    // is sent right away.
                                    continue;
                                }
                                // Dialogs must be created on the UI thread, so the window work is
                                // handed to AsyncExecuteUIHelper with a label for its logging.
                                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查版本更新后台线程", () =>
                                {
                                    //更新提示；
                                    if (s_JudgeOnline.forceFlage == "1")
                                    {
                                        // A forced update gets the topmost start window, with the
                                        // date written using Chinese year, month and day
                                        // characters.
                                        CheckUpdateAppStartVM checkUpdate = new CheckUpdateAppStartVM();

                                        checkUpdate.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                        checkUpdate.UpdateVersion = s_JudgeOnline.version;
                                        checkUpdate.ForceFlag = s_JudgeOnline.forceFlage;
                                        checkUpdate.UpdateReMark = s_JudgeOnline.remarks;
                                        checkUpdate.UpdateUrl = s_JudgeOnline.url;
                                        checkUpdate.UrlMd5 = s_JudgeOnline.md5;

                                        var updateTime = "";
                                        if (!string.IsNullOrWhiteSpace(s_JudgeOnline.updateTime))
                                        {
                                            var UpdateTime = Convert.ToDateTime(s_JudgeOnline.updateTime);
                                            updateTime = UpdateTime.Year.ToString() + "年" + UpdateTime.Month.ToString() + "月" + UpdateTime.Day.ToString() + "日";
                                        }
                                        checkUpdate.UpdateTime = updateTime;
                                        CheckUpdateAppStartWindow updateWin = new CheckUpdateAppStartWindow()
                                        {
                                            DataContext = checkUpdate,
                                            Topmost = true
                                        };
                                        updateWin.ShowDialog();

                                    }
                                    else
                                    {
                                        // A non-forced update opens a new check window each time,
                                        // set to type 2 so that it shows like the menu's update
                                        // page.
                                        vm_UpdateDeviceInfo __UpdateDeviceInfo = new vm_UpdateDeviceInfo
                                        {
                                            CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString(),
                                            UpdateVersion = s_JudgeOnline.version,
                                            ForceFlag = s_JudgeOnline.forceFlage,
                                            UpdateReMark = s_JudgeOnline.remarks,
                                            UpdateUrl = s_JudgeOnline.url,
                                            UrlMd5 = s_JudgeOnline.md5
                                        };
                                        CheckUpdateWindow checkUpdateWin = new CheckUpdateWindow();
                                        CheckUpdateVM checkUpdateData = checkUpdateWin.DataContext as CheckUpdateVM;
                                        checkUpdateWin.uc_AppUpdatePage.DataContext = __UpdateDeviceInfo;
                                        checkUpdateData.CheckUpdateType = 2;
                                        checkUpdateData.IsShownAppUpdatePage = true;
                                        checkUpdateData.IsShownCheckUpdateSuccessPage = false;
                                        checkUpdateData.IsShownCheckUpdatingPage = false;
                                        var _DialogResult = checkUpdateWin.ShowDialog().Value;
                                    }
                                });
                                break;
                            // Same-version codes are silent in the background loop.
                            case 2:
                            case 3:
                                break;
                            default:
                                // Error codes go to the console here, not to the file log.
                                Console.WriteLine("检查客户端版本更新发生错误！\r\n" + JsonHelper.JsonSerializerByObj(s_JudgeOnline, false));
                                break;
                        }
                    }
                    // Sets the interval between background checks.
                    Thread.Sleep(5000);
                }
                catch (Exception ex)
                {
                    // Sleeps and logs, then the loop goes on, so no exception ever ends the
                    // background checking.
                    Thread.Sleep(5000);
                    LogHelper.WriteLog("检查版本更新发生异常：" + ex.ToString(), DrareTra.Helpers.LogType.FILE);
                }
            }
        }
        /// <summary>
        /// Static listener registered by Init. It turns each S_JudgeOnline reply into a cache entry
        /// for the polling loops.
        /// </summary>
        public static void CallBackJudgeOnline(object pArgs)
        {
            if (pArgs == null)
            {
                // A null payload caches nothing, so the pollers run until their time limit.
                return;
            }
            // An as-cast, so a payload of any other type is cached as null, which the pollers
            // treat as no answer.
            var rtnArgs = pArgs as IModelDataHandle.NetData.CloudEyes.S_JudgeOnline;
            CodingHelper.SetCache(_cacheUrlKey, rtnArgs);
        }

        /// <summary>
        /// Synchronous check: posts, waits for the cached reply, and queues the dialog that matches
        /// checkUpdateType (1 startup, 2 menu).
        /// </summary>
        public static bool CheckAppUpdate(int checkUpdateType)
        {
            // Captured by the UI lambda. The return value is true only if that lambda has already
            // run and set it by the time the method returns.
            bool forceUpdate = false;
            try
            {
                // Created up front so that both UI lambdas below can fill and show the same
                // window.
                var checkUpdateWin = new CheckUpdateWindow();
                CheckUpdateVM checkUpdateData = checkUpdateWin.DataContext as CheckUpdateVM;

                CodingHelper.SetCache(_cacheUrlKey, null);
                Dictionary<string, string> dicParam = new Dictionary<string, string>();
                dicParam.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
                if (Environment.Is64BitOperatingSystem)
                {
                    string channel64 = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                    dicParam.Add("channel", string.IsNullOrWhiteSpace(channel64) ? "defaultQD64" : channel64);
                }
                else
                {
                    string channel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                    dicParam.Add("channel", string.IsNullOrWhiteSpace(channel) ? "defaultQD" : channel);
                }
                dicParam.Add("type", "6");
                // No type argument is sent, so the reply reaches this method only through
                // CallBackJudgeOnline and the cache.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._ID, IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._URL, dicParam);

                // Blocks the calling thread for at least about 5 seconds when no reply arrives.
                var _i = 0;
                while (CodingHelper.GetCache(_cacheUrlKey) == null)
                {
                    Thread.Sleep(5);
                    if (_i > 1000) { break; }
                    _i++;
                }
                var s_JudgeOnline = CodingHelper.PopCache(_cacheUrlKey) as IModelDataHandle.NetData.CloudEyes.S_JudgeOnline;
                if (s_JudgeOnline != null)
                {
                    TalleViaLogHelper.AddTalleViaLog(s_JudgeOnline, "80000", IModelDataHandle.NetData.CloudEyes.S_JudgeOnline._URL);
                    switch (s_JudgeOnline.code)
                    {
                        case 0:
                        case 1://成功和弹框提示
                            if (string.IsNullOrWhiteSpace(s_JudgeOnline.md5))
                            {
                                LogHelper.WriteLog("检查版本更新，返回MD5值为空");
                                return forceUpdate;
                            }
                            // Only types 1 and 2 show anything; any other value queues an action
                            // that does nothing.
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(string.Format("检查版本更新，入口类型：{0}", checkUpdateType), () =>
                            {
                                switch (checkUpdateType)
                                {
                                    case 1:
                                        CheckUpdateAppStartVM checkUpdate = new CheckUpdateAppStartVM();

                                        // Versions are prefixed with "v" in this method, unlike in
                                        // the other paths.
                                        checkUpdate.CurrentVersion = "v" + ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                        checkUpdate.UpdateVersion = s_JudgeOnline.version;
                                        checkUpdate.ForceFlag = s_JudgeOnline.forceFlage;
                                        checkUpdate.UpdateReMark = s_JudgeOnline.remarks;
                                        checkUpdate.UpdateUrl = s_JudgeOnline.url;
                                        checkUpdate.UrlMd5 = s_JudgeOnline.md5;

                                        var updateTime = "";
                                        if (!string.IsNullOrWhiteSpace(s_JudgeOnline.updateTime))
                                        {
                                            var UpdateTime = Convert.ToDateTime(s_JudgeOnline.updateTime);
                                            updateTime = UpdateTime.Year.ToString() + "-" + UpdateTime.Month.ToString() + "-" + UpdateTime.Day.ToString();
                                        }
                                        checkUpdate.UpdateTime = updateTime;

                                        var updateWin = new CheckUpdateAppStartWindow();
                                        updateWin.DataContext = checkUpdate;
                                        // A forced update keeps the start window on top, hides it
                                        // from the taskbar and marks the result as a forced
                                        // update.
                                        if (s_JudgeOnline.forceFlage == "1")
                                        {
                                            forceUpdate = true;
                                            updateWin.Topmost = true;
                                            updateWin.ShowInTaskbar = false;
                                        }
                                        updateWin.ShowDialog();
                                        break;
                                    // Menu path: the update page is shown in the window created at
                                    // the top.
                                    case 2:
                                        var checkUpdateData2 = new vm_UpdateDeviceInfo
                                        {
                                            CurrentVersion = "v" + ConfigurationManager.AppSettings["windowAppVersion"].ToString(),
                                            UpdateVersion = s_JudgeOnline.version,
                                            ForceFlag = s_JudgeOnline.forceFlage,
                                            UpdateReMark = s_JudgeOnline.remarks,
                                            UpdateUrl = s_JudgeOnline.url,
                                            UrlMd5 = s_JudgeOnline.md5
                                        };

                                        checkUpdateWin.uc_AppUpdatePage.DataContext = checkUpdateData2;
                                        checkUpdateData.CheckUpdateType = checkUpdateType;
                                        checkUpdateData.IsShownAppUpdatePage = true;
                                        checkUpdateData.IsShownCheckUpdateSuccessPage = false;
                                        checkUpdateData.IsShownCheckUpdatingPage = false;

                                        checkUpdateWin.DataContext = checkUpdateData;
                                        checkUpdateWin.ShowDialog();
                                        break;
                                }
                            });
                            break;
                        // Covers code 2 and every other code, 3 and error codes included, and
                        // shows the success page only for the menu check.
                        case 2://版本号相同
                        default:
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("已是最新版本", () =>
                            {
                                if (checkUpdateType == 2)
                                {
                                    var checkUpdateData3 = new vm_UpdateDeviceInfo
                                    {
                                        CurrentVersion = "v" + ConfigurationManager.AppSettings["windowAppVersion"].ToString()
                                    };

                                    // The current version is written straight onto the success
                                    // page's label.
                                    checkUpdateWin.uc_CheckUpdateSuccessPage.lblCurrentVersion.Content = checkUpdateData3.CurrentVersion;
                                    checkUpdateData.CheckUpdateType = checkUpdateType;
                                    checkUpdateData.IsShownAppUpdatePage = false;
                                    checkUpdateData.IsShownCheckUpdateSuccessPage = true;
                                    checkUpdateData.IsShownCheckUpdatingPage = false;

                                    checkUpdateWin.ShowDialog();
                                }
                            });
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and forceUpdate is returned as it stands at that point.
                LogHelper.WriteLog("检查版本更新发生异常：" + ex.ToString(), DrareTra.Helpers.LogType.FILE);
            }
            return forceUpdate;
        }

        #endregion
    }
}
