/*
 * Asks a remote update service whether a newer client build exists and opens update dialogs based
 * on the reply. Every request posts the configured version ID, a channel chosen by OS bitness, and
 * type 6 under the S_JudgeOnline event ID, and replies come back through EventMgr listeners. The
 * instance method CheckUpdateStatus routes replies to instance handlers that drive one
 * CheckUpdateWindow through its view model's page flags. The static paths (the background loop and
 * CheckAppUpdate) instead rely on CallBackJudgeOnline dropping each reply into a cache slot keyed
 * APPUPDATE, which callers clear, fill by sending a request, poll and pop. Init must run before
 * the background loop is started so that listener and worker handler exist. Reply codes 0 and 1
 * with a non-blank MD5 mean an update is offered; other codes or a blank MD5 lead to the
 * up-to-date page or to nothing.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views;
using System.Runtime;

namespace CyveNo.Net
{
    /// <summary>
    /// An instance owns one CheckUpdateWindow and the reply slot for CheckUpdateStatus; the static
    /// members share the worker, its start flag and the cache key across the whole process.
    /// </summary>
    public class NetAutoUpdateEyes
    {
        /// <summary>
        /// Created with the instance and reused by every CheckUpdateStatus call and by
        /// CallBackJudgeOnlineApp, whose page flag changes switch what this window shows.
        /// </summary>
        private CyveNo.Views.CheckUpdateWindow checkUpdateWindow = new CheckUpdateWindow();
        /// <summary>
        /// Reply slot for the login flow: null means no reply yet; GetCallBackArgs fills it and
        /// CheckUpdateStatus polls it.
        /// </summary>
        private object[] pArgList = null;
        /// <summary>
        /// Taken from the window's DataContext at the start of each CheckUpdateStatus;
        /// CallBackJudgeOnlineApp writes page flags through it, so it needs CheckUpdateStatus to
        /// have run first.
        /// </summary>
        private CheckUpdateVM checkUpdateVM;
        /// <summary>
        /// Holds the raw channel setting read by the parameterless JudgeOnline and by
        /// CheckAppUpdate, before any default is substituted, so it can be blank while the request
        /// carries defaultQD or defaultQD64.
        /// </summary>
        public static string m_Channel;

		/// <summary>
		/// Type 1 blocks the caller until a reply or a timeout and then processes it; any other
		/// type opens the shared window modally and lets the reply callback switch its pages while
		/// it is open.
		/// </summary>
		public void CheckUpdateStatus(int checkUpdateType)
        {
            // Cleared first so a reply left from an earlier call cannot end the wait at once.
            pArgList = null;
            // The window's DataContext must be a CheckUpdateVM, otherwise the flag writes here and
            // in the callback hit null.
            checkUpdateVM = checkUpdateWindow.DataContext as CheckUpdateVM;
            //登录界面走的流程
            if (checkUpdateType == 1)
            {
                #region 发送检查更新请求
                // The listener is added before the request is sent so a quick reply is not missed.
                EventMgr.AddListener(S_JudgeOnline._ID, GetCallBackArgs);
                JudgeOnline(checkUpdateType);
                // Polls every 100 ms for at most 101 rounds, about ten seconds; on timeout
                // pArgList stays null and the call below returns at once without touching the view
                // model.
                for (int i = 0; pArgList == null && i <= 100; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                CallBackJudgeOnlineApp(pArgList);
                // Removed only after processing so later replies are not stored into this
                // instance.
                EventMgr.RemoveListener(S_JudgeOnline._ID, GetCallBackArgs);
                #endregion
            }
            else
            {
                #region 发送检查更新请求
                // Here the reply is handled directly by CallBackJudgeOnlineApp, which may run
                // while the dialog below is open.
                EventMgr.AddListener(S_JudgeOnline._ID, CallBackJudgeOnlineApp);
                JudgeOnline(checkUpdateType);
                // Starts on the checking page; the callback later flips the flags to the update
                // page or the success page.
                checkUpdateVM.CheckUpdateType = checkUpdateType;
                checkUpdateVM.IsShownAppUpdatePage = false;
                checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                checkUpdateVM.IsShownCheckUpdatingPage = true;
                // ShowDialog blocks until the user closes the window, so the listener stays
                // registered for as long as the window is open.
                checkUpdateWindow.ShowDialog();
                EventMgr.RemoveListener(S_JudgeOnline._ID, CallBackJudgeOnlineApp);
                #endregion
            }
        }

        /// <summary>
        /// 检查应用更新
        /// </summary>
        private static void JudgeOnline(int checkUpdateType)
        {
            // Request body: code from windowAppVersionID, a channel and a fixed type of 6. The
            // settings must exist, since ToString on a missing AppSettings key throws.
            Dictionary<string, string> paraDic = new Dictionary<string, string>();
            paraDic.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
            string currChannel;
            // 64-bit Windows reads windowAppChannel64 and falls back to defaultQD64 when it is
            // blank; 32-bit reads windowAppChannel and falls back to defaultQD.
            if (Environment.Is64BitOperatingSystem)
            {
                currChannel = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                paraDic.Add("channel", string.IsNullOrWhiteSpace(currChannel) ? "defaultQD64" : currChannel);
            }
            else
            {
                currChannel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                paraDic.Add("channel", string.IsNullOrWhiteSpace(currChannel) ? "defaultQD" : currChannel);
            }
            paraDic.Add("type", "6");
            // checkUpdateType goes along as an extra argument; CallBackJudgeOnlineApp expects the
            // reply as an object array with the response first and this type second.
            HttpMgr.SendPost(S_JudgeOnline._ID, S_JudgeOnline._URL, paraDic, checkUpdateType);
        }

        /// <summary>
        /// Same request without the extra argument, used by the background loop; it also records
        /// the raw channel setting in m_Channel.
        /// </summary>
        private static void JudgeOnline()
        {
            Dictionary<string, string> paraDic = new Dictionary<string, string>();
            paraDic.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
            string currChannel;
            if (Environment.Is64BitOperatingSystem)
            {
                currChannel = m_Channel = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                paraDic.Add("channel", string.IsNullOrWhiteSpace(currChannel) ? "defaultQD64" : currChannel);
            }
            else
            {
                currChannel = m_Channel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                paraDic.Add("channel", string.IsNullOrWhiteSpace(currChannel) ? "defaultQD" : currChannel);
            }
            paraDic.Add("type", "6");
            // The reply reaches every listener on S_JudgeOnline._ID, including CallBackJudgeOnline
            // once Init has run, which stores it in the cache the loop polls.
            HttpMgr.SendPost(S_JudgeOnline._ID, S_JudgeOnline._URL, paraDic);
        }

        #region 入口01：登录界面

        /// <summary>
        /// Only stores the reply for the polling loop in CheckUpdateStatus; a null reply becomes a
        /// two-element array of nulls so the wait still ends.
        /// </summary>
        private void GetCallBackArgs(object pArg)
        {
            if (pArg == null)
            {
                pArgList = new object[2];
            }
            else
            {
                // An argument that is not an object array gives null here, so the wait runs on to
                // its timeout.
                pArgList = pArg as object[];
            }
        }

        #region 入口02：主界面
        /// <summary>
        /// 入口02：主界面
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackJudgeOnlineApp(object pArg)
        {
            // Any exception, such as a null response, an unparseable update time or a UI failure
            // rethrown by Dispatcher.Invoke, ends on the success page with a logged message.
            try
            {
                // A null reply leaves the view model untouched, so the window stays on the
                // checking page.
                if (pArg == null)
                {
                    return;
                }
                object[] pArgList = pArg as object[];

                S_JudgeOnline s_JudgeOnline = pArgList[0] as S_JudgeOnline;
                // Convert.ToInt32 turns a null second element into 0.
                int checkUpdateType = Convert.ToInt32(pArgList[1]);

                // Codes 0 and 1 count as success; codes 2, 3 and any other code all show the
                // success page, and only unknown codes are logged.
                switch (s_JudgeOnline.code)
                {
                    case 0:
                    case 1:
                        #region success
                        vm_UpdateDeviceInfo updateDeviceInfo = new vm_UpdateDeviceInfo();
                        updateDeviceInfo.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                        updateDeviceInfo.UpdateVersion = s_JudgeOnline.version;
                        updateDeviceInfo.ForceFlag = s_JudgeOnline.forceFlage;
                        updateDeviceInfo.UpdateReMark = s_JudgeOnline.remarks;
                        updateDeviceInfo.UpdateUrl = s_JudgeOnline.url;
                        updateDeviceInfo.UrlMd5 = s_JudgeOnline.md5;
                        // A success reply without an MD5 offers no package, so the success page is
                        // shown instead of the update page.
                        if (string.IsNullOrWhiteSpace(s_JudgeOnline.md5))
                        {
                            checkUpdateVM.IsShownAppUpdatePage = false;
                            checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                            checkUpdateVM.IsShownCheckUpdatingPage = false;
                        }
                        else
                        {
                            // UI objects are touched on the dispatcher thread; Dispatcher.Invoke
                            // waits for the delegate, so a modal window opened inside it keeps
                            // this callback blocked until that window closes.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // Types other than 1 fill the shared window's update page; type 1
                                // instead opens a separate start-up update window.
                                if (checkUpdateType != 1)
                                {
                                    if (updateDeviceInfo.ForceFlag == "1" && checkUpdateType == 1)
                                    {
                                        checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "退出程序";
                                    }
                                    else
                                    {
                                        checkUpdateWindow.uc_AppUpdatePage.btnCanel.Content = "暂不更新";
                                    }

                                    checkUpdateWindow.uc_AppUpdatePage.DataContext = updateDeviceInfo;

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
                                    CheckUpdateAppStartVM checkUpdateAppStartVM = new CheckUpdateAppStartVM();
                                    checkUpdateAppStartVM.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                    checkUpdateAppStartVM.UpdateVersion = s_JudgeOnline.version;
                                    checkUpdateAppStartVM.ForceFlag = s_JudgeOnline.forceFlage;
                                    checkUpdateAppStartVM.UpdateReMark = s_JudgeOnline.remarks;
                                    checkUpdateAppStartVM.UpdateUrl = s_JudgeOnline.url;
                                    checkUpdateAppStartVM.UrlMd5 = s_JudgeOnline.md5;
                                    // The date is shown as year, month and day joined by hyphens
                                    // without zero padding; a blank update time leaves it empty.
                                    string dateLst = "";
                                    if (!string.IsNullOrWhiteSpace(s_JudgeOnline.updateTime))
                                    { 
                                        // Parsed with the current culture; text it cannot parse
                                        // throws and lands in the outer catch.
                                        DateTime dt = Convert.ToDateTime(s_JudgeOnline.updateTime);
                                        dateLst = dt.Year.ToString() + "-" + dt.Month.ToString() + "-" + dt.Day.ToString();
                                    }
                                    checkUpdateAppStartVM.UpdateTime = dateLst;

                                    CheckUpdateAppStartWindow checkUpdateAppStartWindow = new CheckUpdateAppStartWindow();
                                    checkUpdateAppStartWindow.DataContext = checkUpdateAppStartVM;
                                    checkUpdateAppStartWindow.ShowDialog();
                                }
                            });
                        }
                        #endregion
                        break;
                    case 2:
                        #region 只返回了版本与MD5，没有返回下载地址
                        checkUpdateVM.IsShownAppUpdatePage = false;
                        checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                        checkUpdateVM.IsShownCheckUpdatingPage = false;
                        #endregion
                        break;
                    case 3:
                        #region Token验证失败
                        checkUpdateVM.IsShownAppUpdatePage = false;
                        checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                        checkUpdateVM.IsShownCheckUpdatingPage = false;
                        #endregion
                        break;
                    default:
                        #region 异常情况
                        checkUpdateVM.IsShownAppUpdatePage = false;
                        checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                        checkUpdateVM.IsShownCheckUpdatingPage = false;

                        // Logs the whole response, serialized, together with the message.
                        LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + JsonHelper.JsonSerializerByObj(s_JudgeOnline, false),LogType.Error);
                        #endregion
                        break;
                }
            }
            catch (Exception ex)
            {
                checkUpdateVM.IsShownAppUpdatePage = false;
                checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                checkUpdateVM.IsShownCheckUpdatingPage = false;
                LogHelper.WriteLog("检查客户端版本更新发生错误！\r\n" + ex.Message, LogType.Error);
            }


        }
        #endregion

        #endregion


        #region 入口04：后台定时线程
        /// <summary>
        /// 后台定时线程比较特殊
        /// </summary>
        private static BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// 0 until the loop is first started, then 1; nothing resets it, so the loop runs at most
        /// once per process.
        /// </summary>
        private static int _autoCheckLoopStarted = 0;
        /// <summary>
        /// Single cache slot shared by the loop, CheckAppUpdate and CallBackJudgeOnline; each
        /// sender clears it and each reader pops it, so one response is consumed by whichever
        /// reader pops first.
        /// </summary>
        private static string _cacheUrlKey
        {
            get
            {
                return "APPUPDATE";
            }
        }

        /// <summary>
        /// Call once before CheckUpdateStatusNew: each call adds another cache listener and another
        /// DoWork handler, and the worker would then run one loop per handler.
        /// </summary>
        public static void Init()
        {
            EventMgr.AddListener(S_JudgeOnline._ID, CallBackJudgeOnline);
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
        }

        /// <summary>
        /// Does nothing unless AutoCheck is true. CompareExchange sets the flag from 0 to 1
        /// atomically and returns the old value, so only the first caller sees 0 and starts the
        /// worker.
        /// </summary>
        public static void CheckUpdateStatusNew(bool AutoCheck)
        {
            if (AutoCheck)
            {
                if (!backgroundWorker.IsBusy && System.Threading.Interlocked.CompareExchange(ref _autoCheckLoopStarted, 1, 0) == 0)
                {
                    backgroundWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// DoWork returns to the BackgroundWorker at the first await below, so IsBusy turns false
        /// from then on while this loop keeps running by itself. CheckUpdateStatusNew therefore
        /// also keeps a flag, so the loop is started only once.
        /// </summary>
        private static async void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs forever: each round sends a request, waits for the cached reply, may offer an
            // update, then pauses five seconds.
            while (true)
            {
                try
                {
                    // Cleared before sending so the wait below ends only on a reply stored after
                    // this point.
                    CodingHelper.SetCache(_cacheUrlKey, null);
                    JudgeOnline();
                    // Polling runs on a pool thread with 5 ms sleeps and gives up after 1002 of
                    // them, at least about five seconds.
                    await System.Threading.Tasks.Task.Run(() =>
                    {
                        int dateTimeOut = 0;
                        while (CodingHelper.GetCache(_cacheUrlKey) == null)
                        {
                            System.Threading.Thread.Sleep(5);
                            if (dateTimeOut > 1000)
                            {
                                break;
                            }
                            dateTimeOut++;
                        }
                    });
                    // PopCache takes the reply out of the slot; null here means a timeout, a null
                    // reply or a reply of another type, and the round goes straight to the pause.
                    S_JudgeOnline s_JudgeOnline = CodingHelper.PopCache(_cacheUrlKey) as S_JudgeOnline;
                    if (s_JudgeOnline != null)
                    {
                        switch (s_JudgeOnline.code)
                        {
                            case 0:
                            case 1:
                                #region success
                                if (string.IsNullOrWhiteSpace(s_JudgeOnline.md5))
                                {
                                    LogHelper.WriteLog("检查版本更新，返回MD5值为空", LogType.Warn);
                                    // continue skips the five-second sleep at the end, so the next
                                    // request follows right after this round's wait.
                                    continue;
                                }
                                // The UI work is handed to AsyncExecuteAppUIInvoke together with a
                                // label for that helper.
                                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查版本更新后台线程", () =>
                                {
                                    // Forced updates get the topmost start-up window, and its date
                                    // uses Chinese year, month and day markers instead of hyphens.
                                    if (s_JudgeOnline.forceFlage == "1")
                                    {
                                        CheckUpdateAppStartVM checkUpdateAppStartVM = new CheckUpdateAppStartVM();
                                        checkUpdateAppStartVM.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                        checkUpdateAppStartVM.UpdateVersion = s_JudgeOnline.version;
                                        checkUpdateAppStartVM.ForceFlag = s_JudgeOnline.forceFlage;
                                        checkUpdateAppStartVM.UpdateReMark = s_JudgeOnline.remarks;
                                        checkUpdateAppStartVM.UpdateUrl = s_JudgeOnline.url;
                                        checkUpdateAppStartVM.UrlMd5 = s_JudgeOnline.md5;
                                        string dateLst = "";
                                        if (!string.IsNullOrWhiteSpace(s_JudgeOnline.updateTime))
                                        {
                                            DateTime dt = Convert.ToDateTime(s_JudgeOnline.updateTime);
                                            dateLst = dt.Year.ToString() + "年" + dt.Month.ToString() + "月"
                                                + dt.Day.ToString() + "日";
                                        }
                                        checkUpdateAppStartVM.UpdateTime = dateLst;

                                        CheckUpdateAppStartWindow checkUpdateAppStartWindow = new CheckUpdateAppStartWindow();
                                        checkUpdateAppStartWindow.DataContext = checkUpdateAppStartVM;
                                        checkUpdateAppStartWindow.Topmost = true;
                                        checkUpdateAppStartWindow.ShowDialog();
                                        // Returning here leaves only the delegate, so the normal
                                        // update window below is skipped.
                                        return;
                                    }

                                    vm_UpdateDeviceInfo updateDeviceInfo = new vm_UpdateDeviceInfo();
                                    updateDeviceInfo.CurrentVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                    updateDeviceInfo.UpdateVersion = s_JudgeOnline.version;
                                    updateDeviceInfo.ForceFlag = s_JudgeOnline.forceFlage;
                                    updateDeviceInfo.UpdateReMark = s_JudgeOnline.remarks;
                                    updateDeviceInfo.UpdateUrl = s_JudgeOnline.url;
                                    updateDeviceInfo.UrlMd5 = s_JudgeOnline.md5;

                                    // A new window is built for each offer, with CheckUpdateType
                                    // fixed at 2 and the update page showing.
                                    CheckUpdateWindow checkUpdateWindow = new CheckUpdateWindow();
                                    CheckUpdateVM checkUpdateVM = checkUpdateWindow.DataContext as CheckUpdateVM;
                                    checkUpdateWindow.uc_AppUpdatePage.DataContext = updateDeviceInfo;

                                    checkUpdateVM.CheckUpdateType = 2;
                                    checkUpdateVM.IsShownAppUpdatePage = true;
                                    checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                                    checkUpdateVM.IsShownCheckUpdatingPage = false;

                                    bool? dialogResult = checkUpdateWindow.ShowDialog();
                                });

                                break;
                            #endregion
                            // Codes 2 and 3 are ignored without any output here.
                            case 2:
                                #region 只返回了版本与MD5，没有返回下载地址
                                break;
                            #endregion
                            case 3:
                                #region Token
                                break;
                            #endregion
                            default:
                                #region 异常情况
                                // Unlike the other paths this writes to the console, not to the
                                // log.
                                Console.WriteLine("检查客户端版本更新发生错误！\r\n" + JsonHelper.JsonSerializerByObj(s_JudgeOnline, false));
                                #endregion
                                break;
                        }
                    }
                    // Five-second pause between rounds, also after a timeout.
                    System.Threading.Thread.Sleep(5000);
                }
                catch (Exception ex)
                {
                    // The loop survives any exception: it waits five seconds, logs the full
                    // exception and starts the next round.
                    System.Threading.Thread.Sleep(5000);                    
                    LogHelper.WriteLog("检查版本更新发生异常：" + ex.ToString(), LogType.Error);
                }
            }
        }

        /// <summary>
        /// Cache listener added by Init; a null reply is dropped so pollers keep waiting until
        /// their timeout, and a reply of another type is stored as null, which reads as no reply.
        /// </summary>
        public static void CallBackJudgeOnline(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            S_JudgeOnline s_JudgeOnline = pArgs as S_JudgeOnline;
            CodingHelper.SetCache(_cacheUrlKey, s_JudgeOnline);

        }

        #endregion


        #region 入口05：自动升级
        /// <summary>
        /// 入口05：自动升级（退出去的时候检查+程序启动的时候检查）
        /// </summary>
        public static bool CheckAppUpdate(int checkUpdateType)
        {
            // Set only inside the UI delegate below, for type 1 with force flag 1; the method
            // returns whatever it holds when it reaches its return.
            var forceUpdate = false;
            try
            {
				// Cleared before sending so a reply from an earlier request cannot be taken for
				// this one.
				CodingHelper.SetCache(_cacheUrlKey, null);
				#region 发送查询请求
				Dictionary<string, string> paraDic = new Dictionary<string, string>();
                paraDic.Add("code", ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
                string currChannel;
                if (Environment.Is64BitOperatingSystem)
                {
                    // Same parameters as JudgeOnline(), also updating m_Channel with the raw
                    // setting.
                    currChannel = m_Channel = ConfigurationManager.AppSettings["windowAppChannel64"].ToString();
                    paraDic.Add("channel", string.IsNullOrWhiteSpace(currChannel) ? "defaultQD64" : currChannel);
                }
                else
                {
                    currChannel = m_Channel = ConfigurationManager.AppSettings["windowAppChannel"].ToString();
                    paraDic.Add("channel", string.IsNullOrWhiteSpace(currChannel) ? "defaultQD" : currChannel);
                }
                paraDic.Add("type", "6");
                HttpMgr.SendPost(S_JudgeOnline._ID, S_JudgeOnline._URL, paraDic);
                #endregion
                #region 阻塞，等待结果
                // Blocks the calling thread with 5 ms sleeps for up to 1002 rounds, at least about
                // five seconds, so a caller on the UI thread waits along with it.
                int dateTimeOut = 0;
                while (CodingHelper.GetCache(_cacheUrlKey) == null)
                {
                    System.Threading.Thread.Sleep(5);
                    if (dateTimeOut > 1000)
                    {
                        break;
                    }
                    dateTimeOut++;
                }
                #endregion
                #region 获取并处理结果
                S_JudgeOnline s_JudgeOnline = CodingHelper.PopCache(_cacheUrlKey) as S_JudgeOnline;
                // A timeout or an unusable reply skips all UI and returns false.
                if (s_JudgeOnline != null)
                {
                    switch (s_JudgeOnline.code)
                    {
                        case 0:
                        case 1:
                            #region success
                            // No MD5 means nothing to download: only a warning is logged and no
                            // window opens.
                            if (string.IsNullOrWhiteSpace(s_JudgeOnline.md5))
                            {
                                LogHelper.WriteLog("检查版本更新，返回MD5值为空", LogType.Warn);
                                break;
                            }

                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查版本更新，入口类型：" + checkUpdateType, () =>
                            {
                                // Type 1 opens the start-up update window, type 2 the update page
                                // of a new CheckUpdateWindow, and any other type shows nothing.
                                switch (checkUpdateType)
                                {
                                    case 1:
                                        CheckUpdateAppStartVM checkUpdateAppStartVM = new CheckUpdateAppStartVM();
                                        // Versions on this path carry a leading v, unlike the
                                        // other entry points.
                                        checkUpdateAppStartVM.CurrentVersion = "v" + ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                        checkUpdateAppStartVM.UpdateVersion = s_JudgeOnline.version;
                                        checkUpdateAppStartVM.ForceFlag = s_JudgeOnline.forceFlage;
                                        checkUpdateAppStartVM.UpdateReMark = s_JudgeOnline.remarks;
                                        checkUpdateAppStartVM.UpdateUrl = s_JudgeOnline.url;
                                        checkUpdateAppStartVM.UrlMd5 = s_JudgeOnline.md5;
                                        string dateLst = "";
                                        if (!string.IsNullOrWhiteSpace(s_JudgeOnline.updateTime))
                                        {
                                            DateTime dt = Convert.ToDateTime(s_JudgeOnline.updateTime);
                                            dateLst = dt.Year.ToString() + "-" + dt.Month.ToString() + "-"
                                                + dt.Day.ToString();
                                        }
                                        checkUpdateAppStartVM.UpdateTime = dateLst;

                                        CheckUpdateAppStartWindow checkUpdateAppStartWindow = new CheckUpdateAppStartWindow();
                                        checkUpdateAppStartWindow.DataContext = checkUpdateAppStartVM;
                                        // A forced update keeps the window on top and out of the
                                        // taskbar.
                                        if (s_JudgeOnline.forceFlage == "1")
                                        {
                                            forceUpdate = true;
                                            checkUpdateAppStartWindow.Topmost = true;
                                            checkUpdateAppStartWindow.ShowInTaskbar = false;

                                        }
                                        checkUpdateAppStartWindow.ShowDialog();
                                        break;
                                    case 2:
                                        vm_UpdateDeviceInfo updateDeviceInfo = new vm_UpdateDeviceInfo();
                                        updateDeviceInfo.CurrentVersion = "v" + ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                        updateDeviceInfo.UpdateVersion = s_JudgeOnline.version;
                                        updateDeviceInfo.ForceFlag = s_JudgeOnline.forceFlage;
                                        updateDeviceInfo.UpdateReMark = s_JudgeOnline.remarks;
                                        updateDeviceInfo.UpdateUrl = s_JudgeOnline.url;
                                        updateDeviceInfo.UrlMd5 = s_JudgeOnline.md5;

                                       CheckUpdateWindow checkUpdateWindow = new CheckUpdateWindow();
                                        CheckUpdateVM  checkUpdateVM = checkUpdateWindow.DataContext as CheckUpdateVM;
                                        checkUpdateWindow.uc_AppUpdatePage.DataContext = updateDeviceInfo;

                                        checkUpdateVM.CheckUpdateType = checkUpdateType;
                                        checkUpdateVM.IsShownAppUpdatePage = true;
                                        checkUpdateVM.IsShownCheckUpdateSuccessPage = false;
                                        checkUpdateVM.IsShownCheckUpdatingPage = false;

                                        // Reassigns the same view model that was read from the
                                        // window above.
                                        checkUpdateWindow.DataContext = checkUpdateVM;
                                        checkUpdateWindow.ShowDialog();
                                        break;
                                }
                            });
                            #endregion
                            break;
                        // Every code other than 0 and 1 is read as already up to date, and only
                        // type 2 shows that.
                        default:
                            #region 已经是最新版本
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("已是最新版本", () =>
                            {
                                if (checkUpdateType == 2)
                                {
                                    CheckUpdateWindow checkUpdateWindow = new CheckUpdateWindow();
                                    CheckUpdateVM checkUpdateVM = checkUpdateWindow.DataContext as CheckUpdateVM;
                                    vm_UpdateDeviceInfo updateDeviceInfo = new vm_UpdateDeviceInfo();
                                    updateDeviceInfo.CurrentVersion = "v" + ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                                    // The success page label is set directly to the prefixed
                                    // current version.
                                    checkUpdateWindow.uc_CheckUpdateSuccessPage.lblCurrentVersion.Content = updateDeviceInfo.CurrentVersion;

                                    checkUpdateVM.CheckUpdateType = checkUpdateType;
                                    checkUpdateVM.IsShownAppUpdatePage = false;
                                    checkUpdateVM.IsShownCheckUpdateSuccessPage = true;
                                    checkUpdateVM.IsShownCheckUpdatingPage = false;

                                    checkUpdateWindow.ShowDialog();
                                }
                            });

                            #endregion
                            break;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the method still returns the current forceUpdate.
                LogHelper.WriteLog("检查版本更新发生异常：" + ex.ToString(), LogType.Error);
            }
            return forceUpdate;
        }
        #endregion
    }
}
