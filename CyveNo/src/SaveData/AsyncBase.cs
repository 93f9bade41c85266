/*
 * Runs a subclass's DoWork over and over on one background thread named after the concrete type.
 * Each pass calls DoWork, logs any exception it throws so the loop keeps going, and then sleeps
 * for the configured number of seconds. The loop has no exit, and because it runs on a background
 * thread it does not keep the process alive.
 */
using System;
using System.Threading;
using DrareTra.Helpers;

namespace CyveNo.SaveData
{
    /// <summary>
    /// 后台循环任务：Start 后在后台线程里反复调用 DoWork，每次之间休眠 SetSleepTime 设定的秒数
    /// </summary>
    public abstract class AsyncBase
    {
        /// <summary>
        /// 两次 DoWork 之间的间隔（秒）
        /// </summary>
        private int m_SleepSeconds = 1;

        private Thread m_Thread;

        /// <summary>
        /// 设置两次 DoWork 之间的间隔（秒）
        /// </summary>
        public void SetSleepTime(int seconds)
        {
            m_SleepSeconds = seconds;
        }

        /// <summary>
        /// 启动后台线程；已启动时不再启动第二个
        /// </summary>
        public void Start()
        {
            if (m_Thread != null)
            {
                return;
            }
            m_Thread = new Thread(Run);
            m_Thread.IsBackground = true;
            m_Thread.Name = GetType().Name;
            m_Thread.Start();
        }

        private void Run()
        {
            while (true)
            {
                try
                {
                    DoWork();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(GetType().Name + " DoWork:" + ex.ToString(), LogType.Error);
                }
                // The sleep follows the work, so with the default 1 s and a DoWork that takes 0.3
                // s, a new pass starts about every 1.3 s.
                Thread.Sleep(m_SleepSeconds * 1000);
            }
        }

        /// <summary>
        /// 每个周期执行一次的工作
        /// </summary>
        public abstract void DoWork();
    }
}
