/*
 * Watches one or more monitored processes and the Windows Application event log, and when a
 * watched process exits after an error entry has named it, zips recent log files and uploads them.
 * OnStartup and AnotherMainProcessLaunch register processes in mProcessesDict, and
 * EventLog_EntryWritten sets hasErrorLog when an entry matches one of them, while
 * EventLogWrittingNum counts handlers still running. Process_Exited waits for that count to reach
 * zero, then calls getUserInfoAndUpload, which reads login data from an ini file, builds the zip
 * through getZipFile and CreateZipFile, posts it, and waits for CallBackUploadFile to set
 * hasSendLog. Once the dictionary is empty the application shuts down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.Common;
using ICSharpCode.SharpZipLib.Zip;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;

namespace dorteRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 工具每次采集日志是否重试
        /// </summary>
        static int LogReTryTimes = 3;

        /// <summary>
        /// 日志重写等待时间
        /// </summary>
        static int WaitTime = 2000;

        /// <summary>
        /// 是否删除压缩文件
        /// </summary>
        static bool IsDeleteZip = true;

        /// <summary>
        /// 用于记录主进程的信息
        /// </summary>
        public class MainProcessMsg
        {
            /// <summary>
            /// 记录主进程的进程ID
            /// </summary>
            public int processId;

            /// <summary>
            /// 记录主进程的进程类
            /// </summary>
            public Process currentProcess;

            /// <summary>
            /// 是否有进程异常日志
            /// </summary>
            public bool hasErrorLog;

            /// <summary>
            /// 压缩文件路径
            /// </summary>
            public string zipFilePath = string.Empty;

            /// <summary>
            /// 记录是否已经发送
            /// </summary>
            public int hasSendLog = -1;
        }

        /// <summary>
        /// 记录主进程信息的集合
        /// </summary>
        Dictionary<int, MainProcessMsg> mProcessesDict;

        /// <summary>
        /// 事件日志类
        /// </summary>
        EventLog mEventLog;

        /// <summary>
        /// 程序出现异常日志写入标识
        /// </summary>
        int EventLogWrittingNum;

        /// <summary>
        /// 用于上传日志的程序版本号
        /// </summary>
        string windowAppVersion = string.Empty;

        /// <summary>
        /// 程序类构造函数
        /// </summary>
        public App()
        {
            // The handlers are attached in the constructor so they are already active before Run
            // starts the dispatcher; the unobserved-task handler is static and marks each such
            // exception as observed.
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;

            // 未捕获非UI线程异常处理
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // 程序第一次发生异常时处理
            // 也可用于检测web的跨域请求问题
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
        }

        /// <summary>
        /// 程序启动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            LogHelper.WriteLog("dorteRo:异常报告程序启动，时间：" + DateTime.Now.ToString(), LogType.Record);
            // The upload response type and network settings are registered here, before any upload
            // request can be built.
            NetRegister.Init();
            // The event log listener is attached before the process is watched, so error entries
            // are already being collected when the first Exited event can arrive.
            AddSystemLogWrittenListener();
            if (e.Args.Length >= 2)
            {
                // args[0] is parsed as a decimal process id; args[1] is read as the process name.
                int mainProcessId = Convert.ToInt32(e.Args[0]);
                string mainProcessName = e.Args[1];
                AddMainProcessListener(mainProcessId);
            }
            else
            {
                LogHelper.WriteLog("dorteRo:异常报告程序启动参数错误，正在退出程序。", LogType.Record);
                // With fewer than two arguments nothing is watched, so the application stops right
                // away.
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// 添加对操作系统日志的监听事件
        /// </summary>
        private void AddSystemLogWrittenListener()
        {
            try
            {
                // Binds to the local machine's Application log, where crash and hang reports for
                // other processes are written.
                mEventLog = new EventLog("Application");
                // EntryWritten is raised only while EnableRaisingEvents is true.
                mEventLog.EnableRaisingEvents = true;
                mEventLog.EntryWritten += new EntryWrittenEventHandler(EventLog_EntryWritten);
                LogHelper.WriteLog(string.Format("dorteRo:注册系统日志监听事件完成：{0}", DateTime.Now), LogType.Record);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("dorteRo:注册系统日志监听事件失败" + ex.Message, LogType.Debug);
            }
        }

        /// <summary>
        /// 添加对主程序的监听事件
        /// </summary>
        /// <param name="mainId"></param>
        private void AddMainProcessListener(int mainId)
        {
            Process mainProcess = null;
            try
            {
                LogHelper.WriteLog($"dorteRo({mainId})：正在通过进程ID获取主进程{mainId}组件", LogType.Record);
                // GetProcessById throws ArgumentException when no process with this id is running,
                // which the first catch reports.
                mainProcess = Process.GetProcessById(mainId);
                var processMsg = new MainProcessMsg()
                {
                    processId = mainId,
                    currentProcess = mainProcess,
                    hasErrorLog = false,
                };
                // Exited is raised only while EnableRaisingEvents is true; the handler runs on a
                // worker thread, not the UI thread.
                mainProcess.EnableRaisingEvents = true;
                mainProcess.Exited += Process_Exited;
                if (mProcessesDict == null)
                {
                    mProcessesDict = new Dictionary<int, MainProcessMsg>();
                }
                // An id already in the dictionary makes Add throw ArgumentException, which also
                // lands in the first catch.
                mProcessesDict.Add(mainId, processMsg);
                LogHelper.WriteLog($"dorteRo({mainId})：注册主进程{mainId}关闭事件监听完成。 时间为：" + DateTime.Now.ToString(), LogType.Record);
            }
            catch (ArgumentException e)
            {
                LogHelper.WriteLog($"dorteRo({mainId})：通过进程ID获取主进程{mainId}组件失败，参数指定的进程未运行。 此标识符可能已过期。错误信息为：" + e.Message, LogType.Debug);
            }
            catch (InvalidOperationException e)
            {
                LogHelper.WriteLog($"dorteRo({mainId})：通过进程ID获取主进程{mainId}组件失败，此对象未启动该进程。错误信息为：" + e.Message, LogType.Debug);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog($"dorteRo({mainId})：注册主程序{mainId}关闭监听事件失败，错误信息为：" + e.Message, LogType.Debug);
                // Only this general catch undoes a partial registration, detaching Exited and
                // dropping the entry if they were already added.
                if (mProcessesDict.ContainsKey(mainId) && mainProcess != null)
                {
                    LogHelper.WriteLog($"dorteRo({mainId})：正在移除主程序{mainId}关闭监听事件。", LogType.Record);
                    mainProcess.Exited -= Process_Exited;
                    mProcessesDict.Remove(mainId);
                }
            }
            finally
            {
                // Ensures the dictionary exists even when registration failed, so later lookups in
                // the event log and exit handlers find an empty dictionary rather than null.
                if (mProcessesDict == null)
                {
                    mProcessesDict = new Dictionary<int, MainProcessMsg>();
                }
                // Runs on every path: if no process ended up registered, the count is zero and the
                // application shuts down.
                JudgeProCountAndExit();
            }
        }

        /// <summary>
        /// 当监视到事件日志写入时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventLog_EntryWritten(object sender, EntryWrittenEventArgs e)
        {
            // The counter lets Process_Exited wait until every entry being handled has had the
            // chance to set hasErrorLog.
            Interlocked.Increment(ref EventLogWrittingNum);
            try
            {
            //e.Entry的数据结构参考：https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.eventlogentry?view=net-6.0
            switch (e.Entry.Source)
            {
                // .NET Runtime entries are only copied to the local log; they never mark a process
                // as having an error.
                case ".NET Runtime":
                    WriteErrorLog(e.Entry);
                    break;

                case "Application Error"://应用程序出错
                    WriteErrorLog(e.Entry);
                    // For Application Error entries the process id is read from replacement string
                    // 8.
                    JudgeErrorLogProcessID(e.Entry, 8);
                    break;

                case "Application Hang"://应用程序挂起
                    WriteErrorLog(e.Entry);
                    // For Application Hang entries the process id is read from replacement string
                    // 2.
                    JudgeErrorLogProcessID(e.Entry, 2);
                    break;
            }
            }
            finally
            {
                Interlocked.Decrement(ref EventLogWrittingNum);
            }
        }

        /// <summary>
        /// 写入异常日志
        /// </summary>
        /// <param name="entry"></param>
        private void WriteErrorLog(EventLogEntry entry)
        {
            // Writes a short record line with source and entry index, then the full entry message
            // under LogType.LocalException.
            LogHelper.WriteLog(string.Format("dorteRo:系统异常日志出现{0}新条目，报告ID为：{1},时间：{2}", entry.Source, entry.Index, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")), LogType.Record);
            LogHelper.WriteLog(string.Format("LogID({0}):类型{1}.详细信息：{2}{3}{4}", entry.Index, entry.Source, entry.Message, Environment.NewLine, Environment.NewLine), LogType.LocalException);
        }

        /// <summary>
        /// 检查错误信息进程ID
        /// </summary>
        /// <param name="entry"></param>
        private void JudgeErrorLogProcessID(EventLogEntry entry, int proIndex)
        {
            // Entries with too few replacement strings are ignored instead of indexing out of
            // range.
            if (entry.ReplacementStrings.Length > proIndex)
            {
                // The id text is parsed as hexadecimal, for example "1a2c" gives 0x1a2c = 6700,
                // which is then matched against the decimal ids in the dictionary.
                int processid = Convert.ToInt32(entry.ReplacementStrings[proIndex], 16);
                MainProcessMsg processMsg = null;//processMsg用于记录该程序
                // Only processes registered in the dictionary are flagged; entries for any other
                // process are only logged.
                if (mProcessesDict.TryGetValue(processid, out processMsg))
                {
                    if (processMsg != null)
                    {
                        processMsg.hasErrorLog = true;
                        LogHelper.WriteLog($"dorteRo({processid}),LogID({entry.Index})：程序{processid}触发{entry.Source}异常信息{entry.Index}", LogType.Record);
                    }
                }
            }
        }

        /// <summary>
        /// 主程序关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Process_Exited(object sender, EventArgs e)
        {
            // The sender is the Process instance registered in AddMainProcessListener, so its Id
            // is still readable after exit.
            Process mainProcess = (Process)sender;
            LogHelper.WriteLog($"dorteRo({mainProcess.Id})：程序{mainProcess.Id}已退出，时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}，开始判断是否异常退出。", LogType.Record);
            MainProcessMsg processMsg = null;
            // The one-second pause gives the event log time to raise entries written at crash
            // time; the loop then waits until no EntryWritten handler is still running before
            // hasErrorLog is read.
            Thread.Sleep(1000);
            while (EventLogWrittingNum != 0)
            {
                Thread.Sleep(200);
            }
            if (mProcessesDict.TryGetValue(mainProcess.Id, out processMsg))
            {
                if (processMsg.hasErrorLog)
                {
                    LogHelper.WriteLog($"dorteRo({mainProcess.Id})：程序{mainProcess.Id}是异常退出，开始收集日志。", LogType.Record);
                    int logTryTimes = 0;
                    // Result blocks this worker thread until the upload finishes; with
                    // LogReTryTimes at 3 the loop makes three attempts in all: failures set
                    // logTryTimes to 1 and 2 and retry, and the third failure reaches 3 and stops.
                    var logUploadFlag = getUserInfoAndUpload(mainProcess.Id).Result;
                    while (!logUploadFlag)
                    {
                        logTryTimes++;
                        if (logTryTimes >= LogReTryTimes)
                        {
                            LogHelper.WriteLog($"dorteRo({mainProcess.Id})：上传日志失败，已超过重试次数。", LogType.Record);
                            break;
                        }
                        else
                        {
                            LogHelper.WriteLog($"dorteRo({mainProcess.Id})：上传日志失败，正在重试。", LogType.Record);
                            logUploadFlag = getUserInfoAndUpload(mainProcess.Id).Result;
                            continue;
                        }
                    }
                    if (logUploadFlag)//上传日志成功
                    {
                        LogHelper.WriteLog($"dorteRo({mainProcess.Id})：程序{mainProcess.Id}异常退出的日志上传成功。", LogType.Record);
                    }
                    else
                    {
                        LogHelper.WriteLog($"dorteRo({mainProcess.Id})：程序{mainProcess.Id}异常退出的日志上传失败。", LogType.Record);
                    }
                }
                else
                {
                    LogHelper.WriteLog($"dorteRo({mainProcess.Id})：程序{mainProcess.Id}为正常退出。", LogType.Record);
                }
                // The process is detached and removed on both outcomes, and the exit check then
                // shuts the application down once the last watched process is gone.
                mainProcess.Exited -= Process_Exited;
                mProcessesDict.Remove(mainProcess.Id);
                JudgeProCountAndExit();
            }
            else
            {
                LogHelper.WriteLog($"dorteRo({mainProcess.Id})：程序{mainProcess.Id}未加入到全局列表中。", LogType.Record);
            }
        }

        /// <summary>
        /// 判断程序数量是否满足退出
        /// </summary>
        private void JudgeProCountAndExit()
        {
            // When the dictionary is null the comparison yields false, so only a non-null empty
            // dictionary triggers shutdown.
            if (mProcessesDict?.Count <= 0)
            {
                LogHelper.WriteLog("dorteRo:查询到主程序已全部关闭，异常报告程序正在退出中，时间：" + DateTime.Now, LogType.Record);
                // Shutdown is marshalled to the UI thread because this can be called from the
                // Exited handler's worker thread.
                Application.Current.Dispatcher.Invoke(() => { Application.Current.Shutdown(); });
            }
        }

        /// <summary>
        /// 另外一个主程序被启动时
        /// </summary>
        /// <param name="mainId"></param>
        /// <param name="mainName"></param>
        public void AnotherMainProcessLaunch(int mainId, string mainName)
        {
            // Called by SingleInstanceManager when a later launch passes a process id to this
            // already running instance.
            AddMainProcessListener(mainId);
        }

        /// <summary>
        /// 获取用户信息并上传日志
        /// </summary>
        /// <param name="processId"></param>
        private async Task<bool> getUserInfoAndUpload(int processId)
        {
            MainProcessMsg processMsg = null;
            if (mProcessesDict.TryGetValue(processId, out processMsg))
            {
                // getUserInfo must succeed first, because it sets the token used by the upload and
                // the phone value used in the zip file name.
                if (getUserInfo(processId))
                {
                    LogHelper.WriteLog($"dorteRo({processId})：获取用户信息完成，开始采集日志", LogType.Record);
                    // Returns the zip cached for this process from an earlier attempt, or creates
                    // a new one; an empty result means no zip file exists.
                    string logFilePath = getZipFile(processId);
                    if (!string.IsNullOrWhiteSpace(logFilePath))
                    {
                        LogHelper.WriteLog($"dorteRo({processId})：采集日志{logFilePath}完成，开始上传日志", LogType.Record);
                        // Resets the state to pending (-1) so WaitForTrue below waits for this
                        // request's callback rather than an earlier one.
                        processMsg.hasSendLog = -1;
                        // The listener is added on every attempt, before the request is sent, so
                        // the callback is registered when the response arrives.
                        EventMgr.AddListener(S_UploadFile._ID, CallBackUploadFile);
                        // The file path and process id are passed as extra arguments;
                        // CallBackUploadFile reads them back at indexes 1 and 2 after the response
                        // at index 0.
                        HttpMgr.SendPostByLog(S_UploadFile._ID,
                        S_UploadFile._URL,
                        logFilePath,
                        new object[] { logFilePath, processId });
                        LogHelper.WriteLog($"dorteRo({processId})：上传日志请求已发送", LogType.Record);
                        // Waits until the callback changes hasSendLog, with 5 passed as the limit;
                        // if it is still -1 afterwards the check below returns false.
                        await CodingHelper.WaitForTrue(() => processMsg.hasSendLog != -1, 5);
                        // hasSendLog is 0 only when the server answered with code 0, and 1 for any
                        // other code.
                        return processMsg.hasSendLog == 0;
                    }
                    else
                    {
                        LogHelper.WriteLog($"dorteRo({processId})：采集日志失败。", LogType.Record);
                        return false;
                    }
                }
                else
                {
                    LogHelper.WriteLog($"dorteRo({processId})：获取用户信息失败", LogType.Record);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        private bool getUserInfo(int processId)
        {
            // The ini file is read from the IniConfig folder next to the executable on every call,
            // so changes made since the last attempt are picked up.
            IniHelper iniHelper = new IniHelper($"{AppDomain.CurrentDomain.BaseDirectory}IniConfig/UserInfo.ini");
            string userInfoContent = iniHelper.IniReadValue("UserInfo", "login");
            // This local shadows the field; the field is updated below only when the value is not
            // blank, so an earlier non-blank version is kept.
            string windowAppVersion = iniHelper.IniReadValue("UserInfo", "windowAppVersion");
            if (!string.IsNullOrWhiteSpace(windowAppVersion))
            {
                this.windowAppVersion = windowAppVersion;
                LogHelper.WriteLog($"dorteRo({processId})：获取到版本号：{windowAppVersion}", LogType.Record);
            }
            else
            {
                LogHelper.WriteLog($"dorteRo({processId})：获取到版本号为空", LogType.Record);
            }
            if (!string.IsNullOrWhiteSpace(userInfoContent))
            {
                // The login value is XXTEA-decrypted with NetConfig.productId as the key before
                // being parsed as JSON.
                userInfoContent = XXTeaHelper.Decrypt(userInfoContent, NetConfig.productId);
                S_Login loginData = JsonHelper.JsonDeserializeByObj<S_Login>(userInfoContent);
                // These static values are shared with HttpMgr and with getZipFile, which builds
                // the file name from the phone value.
                HttpMgr.accessToken = loginData?.accessToken;
                LoginUserModel.phone = loginData?.mobileName;
                if (string.IsNullOrWhiteSpace(LoginUserModel.phone))
                {
                    LogHelper.WriteLog($"dorteRo({processId})：读取程序登录信息错误,没有手机号信息：", LogType.Record);
                    return false;
                }
                if (string.IsNullOrWhiteSpace(HttpMgr.accessToken))
                {
                    LogHelper.WriteLog($"dorteRo({processId})：读取程序登录信息错误,没有token：", LogType.Record);
                    return false;
                }
                return true;
            }
            else
            {
                LogHelper.WriteLog($"dorteRo({processId})：读取程序登录信息错误，login信息为空。", LogType.Record);
                return false;
            }
        }

        /// <summary>
        /// 压缩日志目录为文件
        /// </summary>
        /// <param name="processId"></param>
        public string getZipFile(int processId)
        {
            MainProcessMsg processMsg = null;
            if (mProcessesDict.TryGetValue(processId, out processMsg) && processMsg != null)
            {
                // The zip path is cached per process, so retries upload the same file instead of
                // zipping the logs again.
                string zipFilePath = processMsg.zipFilePath;
                try
                {
                    // A new zip is built only when no path is cached yet.
                    if (string.IsNullOrWhiteSpace(zipFilePath))
                    {
                        LogHelper.WriteLog($"dorteRo({processId})：压缩文件路径为空，正在创建压缩文件路径", LogType.Record);
                        string filesPath = $"{AppDomain.CurrentDomain.BaseDirectory}logs";
                        string zipPath = $"{AppDomain.CurrentDomain.BaseDirectory}logs\\Zip";
                        if (!Directory.Exists(zipPath))
                        {
                            Directory.CreateDirectory(zipPath);
                        }
                        string appVersion = this.windowAppVersion;
                        if (string.IsNullOrWhiteSpace(appVersion))
                        {
                            // Without a version read from the ini file, "1.0" is used in the file
                            // name.
                            appVersion = "1.0";
                        }

                        // Substring(7) keeps the phone value from its eighth character on, so an
                        // 11-character value contributes its last four characters; a value shorter
                        // than 7 characters throws, and the catch below clears the path.
                        string zipFileName = $"PC_{appVersion}_{LoginUserModel.phone.Substring(7)}_" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".zip";
                        zipFilePath = zipPath + "\\" + zipFileName;
                        CreateZipFile(filesPath, zipFilePath);
                    }
                    // Creation can fail without throwing, since CreateZipFile logs and returns on
                    // errors, and a cached file may have been deleted after an upload, so the path
                    // is kept only if the file exists.
                    if (!File.Exists(zipFilePath))
                    {
                        LogHelper.WriteLog($"dorteRo({processId})：创建压缩文件失败，正在清空压缩文件路径", LogType.Record);
                        zipFilePath = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"dorteRo({processId})：创建压缩文件遇到异常，正在清空压缩文件路径，错误信息：{ex.Message}", LogType.Record);
                    zipFilePath = string.Empty;
                }
                finally
                {
                    // The result, possibly empty, is stored back so the next call for this process
                    // either reuses it or builds a new zip.
                    processMsg.zipFilePath = zipFilePath;
                }
            }
            return processMsg.zipFilePath;
        }

        /// <summary>
        /// 上传文件回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackUploadFile(object pArg)
        {
            // The callback argument is expected to be an object array: the parsed response, then
            // the file path and process id given to SendPostByLog.
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            if (objs.Length >= 3)
            {
                MainProcessMsg processMsg = null;
                S_UploadFile pData = objs[0] as S_UploadFile;
                string logFilePath = objs[1] as string;
                int procesessId = Convert.ToInt32(objs[2]);
                if (mProcessesDict.TryGetValue(procesessId, out processMsg))
                {
                    // A response code of 0 counts as success; any other code sets hasSendLog to 1,
                    // which the waiting upload reads as failure.
                    if (pData.code == 0)
                    {
                        // With IsDeleteZip true the uploaded zip is deleted, so a later getZipFile
                        // call for the same process finds the file missing and clears the cached
                        // path.
                        if (IsDeleteZip)
                        {
                            try
                            {
                                File.Delete(logFilePath);
                                LogHelper.WriteLog($"dorteRo({procesessId})：文件删除完成", LogType.Record);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog($"dorteRo({procesessId})：删除文件失败,{ex.Message}", LogType.Record);
                            }
                        }
                        processMsg.hasSendLog = 0;
                    }
                    else
                    {
                        processMsg.hasSendLog = 1;
                    }
                }
            }
        }

        /// <summary>
        /// 从指定的目录中，生产zip包
        /// </summary>
        /// <param name="filesPath">需要被打包的源文件目录</param>
        /// <param name="zipFilePath">生成包的路径全名</param>
        private void CreateZipFile(string filesPath, string zipFilePath)
        {
            // A missing log folder produces no zip, and getZipFile then sees no file and returns
            // an empty path.
            if (!Directory.Exists(filesPath))
            {
                LogHelper.WriteLog("dorteRo:Cannot find directory " + filesPath, LogType.Record);
                return;
            }

            try
            {
                // GetFiles is not recursive, so the logs\Zip folder holding earlier archives is
                // not read.
                string[] filenames = Directory.GetFiles(filesPath);
                using (ZipOutputStream zipfiles = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zipFilePath)))
                {
                    //设置压缩级别
                    zipfiles.SetLevel(9);
                    // Each file is copied into the archive in chunks of at most 4096 bytes.
                    byte[] buffer = new byte[4096];

                    // Only the log files selected by getLogFileList go into the archive, grouped
                    // by their date prefix.
                    var fileList = getLogFileList(filenames);
                    if (fileList != null && fileList.Count > 0)
                    {
                        foreach (var logFilePaths in fileList)
                        {
                            Console.WriteLine("采集文件日期：" + logFilePaths.Key);
                            foreach (var path in logFilePaths.Value)
                            {
                                Console.WriteLine("采集文件地址：" + path);
                                //压缩包 条目实体
                                var entry = new ZipEntry(Path.GetFileName(path));
                                // Entries are stamped with the time the zip is built, not the
                                // file's own modification time.
                                entry.DateTime = DateTime.Now;
                                zipfiles.PutNextEntry(entry);
                                //读取要压缩的文件并写入压缩包
                                try
                                {
                                    // FileShare.ReadWrite lets files still open for writing by
                                    // other processes be read; a file that cannot be opened is
                                    // skipped, leaving its entry in the archive empty.
                                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                    {
                                        int sourceBytes;
                                        // The loop ends after a read of 0 bytes, and that last
                                        // Write call writes nothing.
                                        do
                                        {
                                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                            zipfiles.Write(buffer, 0, sourceBytes);
                                        } while (sourceBytes > 0);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }

                    // Finish writes the zip central directory, without which the archive cannot be
                    // read.
                    zipfiles.Finish();
                    zipfiles.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("dorteRo:Exception during processing {0}",ex);
                LogHelper.WriteLog("dorteRo:压缩日志文件发生异常：" + ex.ToString(), LogType.Debug);
            }
        }

        /// <summary>
        /// Selects .txt files whose names begin with an eight-digit date, keeping at most two
        /// distinct dates, and returns them keyed by that date prefix.
        /// </summary>
        private Dictionary<string, List<string>> getLogFileList(string[] filenames)
        {
            List<string> logList = new List<string>();
            Dictionary<string, List<string>> fileDateDics = new Dictionary<string, List<string>>();
            // Files are walked from the end of the array, so the two dates kept are the first two
            // met in that order.
            for (var i = filenames.Length - 1; i >= 0; i--)
            {
                string fileName = filenames[i];
                var extension = Path.GetExtension(fileName);
                if (extension != ".txt")
                {
                    continue;
                }
                var fileNameCpy = Path.GetFileNameWithoutExtension(fileName);
                // Names shorter than eight characters cannot hold the date prefix and are skipped.
                if (fileNameCpy.Length < 8)
                {
                    continue;
                }
                string fileDate = fileNameCpy.Substring(0, 8);
                try
                {
                    // The first eight characters must parse as a date once hyphens are inserted
                    // after the 4th and 6th characters; anything else throws and the file is
                    // skipped.
                    DateTime.Parse(fileDate.Substring(0, 4) + '-' + fileDate.Substring(4, 2) + '-' + fileDate.Substring(6, 2));
                }
                catch
                {
                    continue;
                }
                if (!fileDateDics.ContainsKey(fileDate))
                {
                    // Once two dates are held, files with a third date are skipped.
                    if (fileDateDics.Count == 2)
                    {
                        continue;
                    }
                    // A new date gets a new list, which also becomes logList for the files that
                    // follow.
                    logList = new List<string>();
                    logList.Add(fileName);
                    fileDateDics.Add(fileDate, logList);
                    continue;
                }
                else
                {
                    // A file whose date is already a key is appended to logList, the list created
                    // for the most recently added date, and that list is stored under fileDate.
                    logList.Add(fileName);
                    fileDateDics[fileDate] = logList;
                }
            }
            return fileDateDics;
        }

        /// <summary>
        /// 未处理异常捕获
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.WriteLog($"App_DispatcherUnhandledException exception occurred:{Environment.NewLine}{e.Exception?.GetType()}{Environment.NewLine}{e.Exception?.Message}{Environment.NewLine}{e.Exception?.StackTrace}", LogType.LocalException);
            // Marking the exception handled keeps the dispatcher, and so the monitor, running
            // after a UI-thread exception.
            e.Handled = true;
        }

        /// <summary>
        /// 当前域未处理异常捕获
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                string message = "CurrentDomain_UnhandledException exception occurred." + Environment.NewLine;
                Exception exception = e.ExceptionObject as Exception;
                // IsTerminating tells whether the runtime will end the process after this handler
                // returns; only the message prefix differs between the two cases.
                if (e.IsTerminating)
                {
                    message = message + "program dead exception:" + Environment.NewLine + exception?.Message + Environment.NewLine + exception?.StackTrace + Environment.NewLine + exception?.InnerException?.StackTrace;
                }
                else
                {
                    message = message + "program exception occurred but do not crash :" + Environment.NewLine + Environment.NewLine + exception?.Message + Environment.NewLine + exception?.StackTrace + Environment.NewLine + exception?.InnerException?.StackTrace;
                }
                LogHelper.WriteLog(message, LogType.LocalException);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 当前域第一次异常处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            try
            {
                string message = "CurrentDomain_FirstChanceException exception occurred." + Environment.NewLine;
                Exception exception = e.Exception;
                // Runs for every exception as it is thrown, including ones caught later such as
                // those in this class's own try blocks, so each is logged even when handled.
                message = message + "program exception first occurred:" + Environment.NewLine + exception?.Message + Environment.NewLine + exception?.StackTrace + Environment.NewLine + exception?.InnerException?.StackTrace;
                LogHelper.WriteLog(message, LogType.LocalException);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 线程任务异常捕获
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                if (e.Exception != null)
                {
                    LogHelper.WriteLog("TaskScheduler_UnobservedTaskException:" + $"{Environment.NewLine}{e.Exception?.GetType()}" + Environment.NewLine + e.Exception?.Message + Environment.NewLine + e.Exception?.InnerException.Message + Environment.NewLine + e.Exception?.StackTrace, LogType.Debug);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("TaskScheduler_UnobservedTaskException:" + ex.ToString() + ex.StackTrace, LogType.Debug);
            }
            finally
            {
                // SetObserved runs even if logging fails, so the exception is always marked
                // observed.
                e.SetObserved();
            }
        }
    }
}
