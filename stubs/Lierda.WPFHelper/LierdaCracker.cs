// Stand-in for Lierda.WPFHelper (Lierda.WPFHelper.dll), which NuGet does not serve here: its
// LierdaCracker, which keeps a WPF program's memory down by trimming the process at a fixed
// interval: a full garbage collection, then (on Windows) handing the working set back to the
// system.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Lierda.WPFHelper
{
    public class LierdaCracker
    {
        private Timer _timer;

        /// <summary>Starts trimming now and then every sleepSpan seconds, on a timer thread, until
        /// the process ends. A second call replaces the interval.</summary>
        public void Cracker(int sleepSpan = 30)
        {
            if (sleepSpan <= 0) throw new ArgumentOutOfRangeException("sleepSpan");
            var period = TimeSpan.FromSeconds(sleepSpan);
            if (_timer == null)
                _timer = new Timer(_ => Trim(), null, TimeSpan.Zero, period);
            else
                _timer.Change(TimeSpan.Zero, period);
        }

        private static void Trim()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                using (var process = Process.GetCurrentProcess())
                    SetProcessWorkingSetSize(process.Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }

        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumWorkingSetSize, IntPtr maximumWorkingSetSize);
    }
}
