/*
 * Turns crash and hang events from the DrareTra exception collector into rows of an ExceptionInfo
 * table in App.db, and reports them on a later run. The private constructor runs once through the
 * lazy Instance. It creates the library collector, asks SystemMutex.RunOnce to create the table,
 * and attaches the OnCheck, OnTimeout and OnCrash handlers, which insert a row stamped with the
 * event time: type 1 for a crash, 0 for a hang. Prepare starts a background task that trims the
 * dump folder, then uploads and empties those rows. Stop only detaches the handlers, so later
 * events are not recorded.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Threading.Tasks;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using CyveNo.Utils;
using Microsoft.Win32;

namespace CyveNo.Models
{
    /// <summary>
    /// 崩溃现场采集模块
    /// 
    /// :heavy_check_mark: 生成崩溃（Crash）转储文件
    /// :heavy_check_mark: 生成软件无响应（Hang）转储文件
    /// :heavy_check_mark: 再次启动时异步上传至后台
    /// :heavy_check_mark: 转储文件位于Debug文件夹里的dump文件夹，随时观察其行为
    /// :heavy_check_mark: 可调整容忍超时、转储类型等参数
    ///  App.xaml.cs:
    ///     OnStartup():ExceptionCollector.Instance.Prepare()
    ///                 ExceptionCollector.Instance.OpenCrash();
    ///                 ExceptionCollector.Instance.OpenHang();
    ///     OnExit():   ExceptionCollector.Instance.Stop()
    /// </summary>
    public class ExceptionCollector
    {
        private const byte dumpType = 1;       //转储类型,1：只带线程和堆栈信息的最小化信息,2：具体崩溃现场的内存信息,等等
        private const int dumpCount = 1;       //转储文件最大数
        private const int timeout = 5;         //容忍响应时间=非响应时间差+检测间隔
        private const int checkFreq = 10;       //检测响应时间间隔
        private const string storePath = "dump";   //转储文件目录，基于根目录的相对路径

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode builds the single instance on first use of
        /// Instance, so concurrent first callers share one object and one set of event
        /// subscriptions.
        /// </summary>
        private static readonly Lazy<ExceptionCollector> lazy = new
            Lazy<ExceptionCollector>(() => new ExceptionCollector());

        public static ExceptionCollector Instance => lazy.Value;

        public void CrashNow()
        {
            ec.CrashNow();
        }

        public void OpenCrash()
        {
            // A fresh GUID is appended to the monitor name on every call, so each call passes a
            // distinct name. A failure to start is only logged, and startup continues.
            try
            {
                //打开崩溃监控
                ec.StartCrashMonitor("TYClinetCrashMonitor" + Guid.NewGuid().ToString(), storePath);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("OpenCrash error:" + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as OpenCrash. The hang monitor also receives the dump type,
        /// tolerance, check interval and file limit constants declared above.
        /// </summary>
        public void OpenHang()
        {
            try
            {
                //打开挂机监控
                ec.StartHangMonitor("TYClinetHangMonitor" + Guid.NewGuid().ToString(), storePath, dumpType, timeout, checkFreq, dumpCount);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("error:" + ex.Message);
            }
        }

        private ExceptionCollector()
        {
            ec = new DrareTra.ExcetionCollector.ExceptionCollector();

            //新建文件的时候一同构建数据库
            SystemMutex.RunOnce(typeof(ExceptionCollector).ToString(), obj =>
            {
                ConstructDB();
            });

            //conf
            ec.OnCheck += OnCheck;
            ec.OnTimeout += OnTimeout;
            ec.OnCrash += OnCrash;

            TalleViaLogHelper.AddTalleViaLog(null,
                                    "80001",
                                    "",
                                    "exception_collect_startup");
        }

        DrareTra.ExcetionCollector.ExceptionCollector ec;

        //会同一个上级采集方法，以及删除数据库记录。
        public void Prepare()
        {
            // Both steps run on a thread-pool task started inside RunOnce, so Prepare returns at
            // once; within that task, cleanup runs before the upload.
            SystemMutex.RunOnce(typeof(ExceptionCollector).ToString(), obj =>
            {
                Task.Factory.StartNew(() =>
                {
                    //清理过时的离线包，仅上次遗留
                    CleanupOutdateDump();

                    //上传离线日志
                    UploadPreviousData();

                });
            });
        }


        /// <summary>
        /// Only the three subscriptions are undone; no method on the library collector is called
        /// here.
        /// </summary>
        public void Stop()
        {
            //conf
            ec.OnCheck -= OnCheck;
            ec.OnTimeout -= OnTimeout;
            ec.OnCrash -= OnCrash;
        }

        //反馈非响应时间
        private void OnCheck(object obj)
        {
            try
            {
                // Dispatcher.Invoke is synchronous, so this empty action returns only after the UI
                // thread has processed it; while the UI thread is blocked, this call waits too.
                // With no Application or Dispatcher, the null checks skip the call.
                Application.Current?.Dispatcher?.Invoke(new Action(() =>
                {
                }));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("OnCheck error:" + ex.Message);
            }
        }

        //采集到超时
        private void OnTimeout(string filename, string path, string createtime)
        {
            // The timestamp is taken before waiting on SystemMutex.Run, so the row holds the time
            // of the event rather than the time the lock was entered. Hang rows store type 0 and
            // an empty stack.
            string curr = DateTimeHelper.GetCurrentTimestamp(true);
            SystemMutex.Run(typeof(ExceptionCollector).ToString(), obj =>
            {
                Insert(curr, 0, "");
            });
        }

        //采集到崩溃
        private void OnCrash(string filename, bool success, string stackinfo)
        {
            // Crash rows store type 1 and the stack text handed to this handler.
            string curr = DateTimeHelper.GetCurrentTimestamp(true);
            SystemMutex.Run(typeof(ExceptionCollector).ToString(), obj =>
            {
                Insert(curr, 1, stackinfo);
            });
        }

        //清理时，仅对dump目录中的文件和目录计数，不对数据库的记录计数。
        private void CleanupOutdateDump()
        {
            try
            {
                // Only the iOutdateCount newest entries by creation time are kept. For example,
                // with five files the list is sorted oldest first and indexes 0 and 1 are deleted,
                // leaving three. Directories follow the same rule with recursive delete. Any
                // exception, such as a missing folder, ends the cleanup and is only logged.
                string path = AppDomain.CurrentDomain.BaseDirectory + @"ExceptionCollector\dump";
                string[] files = Directory.GetFiles(path);
                Array.Sort(files, (a, b) => File.GetCreationTime(a).CompareTo(File.GetCreationTime(b)));
                if (files.Length > iOutdateCount)
                {
                    for (int i = 0; i < files.Length - iOutdateCount; i++)
                    {
                        File.Delete(files[i]);
                    }
                }

                string[] directories = Directory.GetDirectories(path);
                Array.Sort(directories, (a, b) => Directory.GetCreationTime(a).CompareTo(Directory.GetCreationTime(b)));
                if (directories.Length > iOutdateCount)
                {
                    for (int i = 0; i < directories.Length - iOutdateCount; i++)
                    {
                        Directory.Delete(directories[i], true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("CleanupOutdateDump error:" + ex.Message);
            }
        }
        /// <summary>
        /// Applied separately to the file pass and the directory pass of CleanupOutdateDump.
        /// </summary>
        static int iOutdateCount = 3;
        /// <summary>
        /// 构建数据库
        /// </summary>
        /// <returns></returns>
        private bool ConstructDB()
        {
            try
            {
                // IF NOT EXISTS lets this run on every start without error once the table exists.
                App.db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS ExceptionInfo (" +
                "Id integer PRIMARY KEY AUTOINCREMENT " +
                ",CreateTime varchar(128)" +
                ",DumpType integer" +
                ",StackInfo varchar(2048)" +
                ");");

                return true;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ConstructDB error:" + ex.Message);
            }

            return true;
        }   
        /// <summary>
        /// 上传崩溃现场的记录
        /// </summary>
        /// <returns></returns>
        private void UploadPreviousData()
        {
            try
            {
                var dt = App.db.GetDataTable("select CreateTime, DumpType, StackInfo from ExceptionInfo;");
                //------------------------------------------------
                //存在离线记录的情况下，上传一条历史记录，清空数据库
                bool hasCrash = false;
                bool hasHang = false;

                string crashtime = "";
                string crash_stackinfo = "";

                string hangtime = "";
                string hang_stackinfo = "";

                // For each type, only the last row read survives the loop, so several crashes
                // yield a single crash report. A DumpType that is not an integer makes Int32.Parse
                // throw, which skips Clear and all reporting.
                foreach (var r in dt.AsEnumerable())
                {
                    var time = r[0].ToString();
                    var type = Int32.Parse(r[1].ToString());
                    var stackinfo = r[2].ToString();
                    if (type == 1)
                    {
                        hasCrash = true;
                        crashtime = time;
                        crash_stackinfo = stackinfo;
                    }
                    else if (type == 0)
                    {
                        hasHang = true;
                        hangtime = time;
                        hang_stackinfo = stackinfo;
                    }
                }

                //清空
                Clear();

                // The table is emptied before reporting starts, so rows read here are not read
                // again on a later start even if a report throws. At most two reports go out, one
                // crash and one hang, and then UploadExceptionLog is raised once.
                if (hasCrash | hasHang)
                {
                    if (hasCrash)
                    {
                        TalleViaLogHelper.ExceptionReport(TalleViaLogHelper.DumpType.CRASH, crashtime, crash_stackinfo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    }

                    if (hasHang)
                    {
                        TalleViaLogHelper.ExceptionReport(TalleViaLogHelper.DumpType.HANG, hangtime, hang_stackinfo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    }

                    EventMgr.TriggerEvent(EventId.UploadExceptionLog, null);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("UploadPreviousData Failed : " + ex.Message);
            }
        }
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="dumptype"></param>
        private void Insert(string createtime, int dumptype, string stackInfo)
        {
            try
            {
                // Single quotes are doubled so the values fit inside SQL string literals, e.g.
                // it's becomes it''s, and null values are written as empty text. dumptype is an
                // int and goes in unquoted. On failure the row is dropped and the error logged.
                App.db.ExecuteNonQuery(string.Format("insert into ExceptionInfo (CreateTime, DumpType, StackInfo) values('{0}',{1}, '{2}');", (createtime ?? "").Replace("'", "''"), dumptype, (stackInfo ?? "").Replace("'", "''")));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("Insert Failed : " + ex.Message);
            }
        }
        /// <summary>
        /// 清空记录
        /// </summary>
        private void Clear()
        {
            try
            {
                App.db.ExecuteNonQuery("delete from ExceptionInfo;");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("Clear Failed : " + ex.Message);
            }
        }


        // members carried over from ExceptionCollector.2.cs, a repeat of this class left out of the build

        private void OnCrash(string filename, bool success)
        {
            LogHelper.WriteLog("Crash Happened! " + filename, LogType.Error);
        }
    }

}
