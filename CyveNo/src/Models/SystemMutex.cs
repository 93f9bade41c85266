using System;
using System.Threading;

namespace CyveNo.Models
{
    /// <summary>
    /// Runs work under a named system mutex, so two running copies of the client never do the
    /// same work with the same key at once. The action gets the mutex as its argument.
    /// </summary>
    public static class SystemMutex
    {
        /// <summary>
        /// Waits until no other process holds the key, then runs the action.
        /// </summary>
        public static void Run(string key, Action<object> action)
        {
            using (Mutex mutex = new Mutex(false, key))
            {
                bool owned;
                try
                {
                    owned = mutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                    // The previous holder died without releasing; the mutex is now ours.
                    owned = true;
                }
                try
                {
                    action(mutex);
                }
                finally
                {
                    if (owned)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the action only when no other process holds the key right now; otherwise the
        /// work is left to the process that holds it and nothing runs here.
        /// </summary>
        public static void RunOnce(string key, Action<object> action)
        {
            using (Mutex mutex = new Mutex(false, key))
            {
                bool owned;
                try
                {
                    owned = mutex.WaitOne(0);
                }
                catch (AbandonedMutexException)
                {
                    owned = true;
                }
                if (!owned)
                {
                    return;
                }
                try
                {
                    action(mutex);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
