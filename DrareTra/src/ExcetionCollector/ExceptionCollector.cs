using System;
using System.Diagnostics;
using System.IO;

namespace DrareTra.ExcetionCollector
{
    /// <summary>
    /// Managed face of the native crash and hang reporter (see Wrapper). The monitors call back on
    /// native threads; the delegates handed to native code are kept in fields so the garbage
    /// collector cannot free them while the reporter still holds them.
    /// </summary>
    public class ExceptionCollector
    {
        /// <summary>
        /// Raised on each responsiveness check of the hang monitor; a handler that blocks is what
        /// the monitor measures as a hang.
        /// </summary>
        public event Action<object> OnCheck;

        /// <summary>
        /// Raised when the hang monitor wrote a dump: file name, folder, creation time.
        /// </summary>
        public event Action<string, string, string> OnTimeout;

        /// <summary>
        /// Raised when the crash monitor wrote a dump: file name, whether the dump succeeded, and
        /// the text of the last unhandled managed exception (empty if there was none).
        /// </summary>
        public event Action<string, bool, string> OnCrash;

        private Wrapper.CrashCallback m_CrashCallback;
        private Wrapper.TimeoutCallback m_TimeoutCallback;
        private Wrapper.CheckCallback m_CheckCallback;

        private string m_LastStackInfo = "";
        private string m_HangPath;
        private int m_DumpCount;

        /// <summary>
        /// Starts the crash monitor; dumps go to path.
        /// </summary>
        public void StartCrashMonitor(string pipename, string path)
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                m_LastStackInfo = e.ExceptionObject?.ToString() ?? "";
            };
            m_CrashCallback = (filename, success) =>
            {
                OnCrash?.Invoke(filename, success, m_LastStackInfo);
            };
            Wrapper.init_crash_plugin(pipename, path, m_CrashCallback);
        }

        /// <summary>
        /// Starts the hang monitor for this process; dumpType and timeout go to native code
        /// unchanged, and after each hang dump only the newest dumpCount files are kept in path.
        /// The native reporter calls the check back on its own schedule, so checkFreq is not
        /// passed on.
        /// </summary>
        public void StartHangMonitor(string pipename, string path, byte dumpType, int timeout, int checkFreq, int dumpCount)
        {
            m_HangPath = path;
            m_DumpCount = dumpCount;
            m_TimeoutCallback = (filename, folder, createtime) =>
            {
                RemoveOldDumps();
                OnTimeout?.Invoke(filename, folder, createtime);
            };
            m_CheckCallback = () =>
            {
                OnCheck?.Invoke(null);
            };
            Wrapper.init_hang_plugin(Process.GetCurrentProcess().Id, pipename, path, dumpType, timeout, m_TimeoutCallback, m_CheckCallback);
        }

        /// <summary>
        /// Forces a crash through the native reporter.
        /// </summary>
        public void CrashNow()
        {
            Wrapper.crash_now();
        }

        private void RemoveOldDumps()
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExceptionCollector", m_HangPath);
                if (!Directory.Exists(dir))
                {
                    return;
                }
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, (a, b) => File.GetCreationTime(a).CompareTo(File.GetCreationTime(b)));
                for (int i = 0; i < files.Length - m_DumpCount; i++)
                {
                    File.Delete(files[i]);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
