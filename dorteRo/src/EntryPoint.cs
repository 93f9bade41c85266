/*
 * Starts the monitor as a single instance: the first launch creates and runs the WPF App, and each
 * later launch hands its command line to the running instance, which adds the given process id to
 * the watch list.
 */
using Microsoft.VisualBasic.ApplicationServices;
using System;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;

namespace dorteRo
{
    /// <summary>
    /// 监控进程入口类
    /// </summary>
    public class EntryPoint
    {

        /// <summary>
        /// 运行监听
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        public static void Main(string[] args)
        {
            //进入应用程序
            SingleInstanceManager sim = new SingleInstanceManager();
            // Run decides whether this is the first instance; if one is already running, that
            // instance's OnStartupNextInstance receives these arguments.
            sim.Run(args);
        }
    }

    /// <summary>
    /// 单实例程序管理类
    /// </summary>
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        /// <summary>
        /// 监控应用
        /// </summary>
        private dorteRo.App m_ProtectApp;

        /// <summary>
        /// 单实例程序管理类构造函数
        /// </summary>
        public SingleInstanceManager()
        {
            IsSingleInstance = true;//是否单例运行程序
        }

        /// <summary>
        /// 程序启动时
        /// </summary>
        /// <param name="eventArgs"></param>
        /// <returns></returns>
        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            LogHelper.WriteLog("SingleInstanceManager：当前无守护进程，创建守护进程新实例", LogType.Record);
            m_ProtectApp = new dorteRo.App();
            // Run blocks until the WPF application shuts down; returning false then keeps the base
            // class from starting its own message loop.
            m_ProtectApp.Run();
            return false;
        }

        /// <summary>
        /// 程序再启动时
        /// </summary>
        /// <param name="eventArgs"></param>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            // CommandLine[0] is parsed as the decimal process id and CommandLine[1] is the name,
            // the same layout App.OnStartup reads.
            if (eventArgs.CommandLine.Count >= 2)
            {
                LogHelper.WriteLog("SingleInstanceManager：当前已运行守护进程，正在传递启动参数。", LogType.Record);
                int mainProcessId = Convert.ToInt32(eventArgs.CommandLine[0]);
                string mainProcessName = eventArgs.CommandLine[1];
                m_ProtectApp.AnotherMainProcessLaunch(mainProcessId, mainProcessName);
            }
            else
            {
                LogHelper.WriteLog("SingleInstanceManager：当前已运行守护进程，启动参数错误！", LogType.Record);
            }
            base.OnStartupNextInstance(eventArgs);
        }
    }
}
