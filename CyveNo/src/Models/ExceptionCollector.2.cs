/*
 * Wraps the library's exception collector in one shared instance that starts crash and hang
 * monitoring and logs what the monitors report. The private constructor creates the inner
 * collector and attaches the check, timeout and crash handlers, so OpenCrash or OpenHang can be
 * called on Instance at any time afterwards. Each monitor gets a name made unique by a new GUID
 * and writes into the "dump" folder; a failure to start is logged as an error rather than thrown.
 */
using System;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;

namespace CyveNo.Models
{
    public class ExceptionCollector
    {
        private const byte dumpType = 1;

        private const int timeout = 5;

        private const string storePath = "dump";

        public static readonly ExceptionCollector Instance = new ExceptionCollector();

        private DrareTra.ExcetionCollector.ExceptionCollector ec;

        public void CrashNow()
        {
            ec.CrashNow();
        }

        public void OpenCrash()
        {
            try
            {
                ec.StartCrashMonitor("ObleViaCrashMonitor" + Guid.NewGuid().ToString(), storePath);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("error:" + ex.Message, LogType.Error);
            }
        }

        public void OpenHang()
        {
            try
            {
                ec.StartHangMonitor("ObleViaHangMonitor" + Guid.NewGuid().ToString(), storePath, dumpType, 5);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("error:" + ex.Message, LogType.Error);
            }
        }

        private ExceptionCollector()
        {
            ec = new DrareTra.ExcetionCollector.ExceptionCollector();
            // Delegate.Combine appends each handler to whatever the inner collector already holds,
            // so earlier subscribers keep running.
            ec.OnCheck = (Action<object>)Delegate.Combine(ec.OnCheck, new Action<object>(OnCheck));
            ec.OnTimeout = (Action<string, string, string>)Delegate.Combine(ec.OnTimeout, new Action<string, string, string>(OnTimeout));
            ec.OnCrash = (Action<string, bool>)Delegate.Combine(ec.OnCrash, new Action<string, bool>(OnCrash));
        }

        private void OnCheck(object obj)
        {
            // Dispatcher.Invoke runs the empty delegate synchronously on the UI thread, so this
            // call returns only after the UI dispatcher has processed it.
            Application.Current.Dispatcher.Invoke(delegate
            {
            });
        }

        private void OnTimeout(string filename, string path, string createtime)
        {
            LogHelper.WriteLog("Hang Happened! " + path + "\\" + filename + " " + createtime, LogType.Error);
        }

        private void OnCrash(string filename, bool success)
        {
            LogHelper.WriteLog("Crash Happened! " + filename, LogType.Error);
        }
    }
}
