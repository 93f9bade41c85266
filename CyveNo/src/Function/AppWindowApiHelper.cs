/*
 * Finds WPF windows by their Tag and brings a window to the front. GetCurrentWindow scans
 * Application.Current.Windows for the first Tag match. SetWindowToForegroundWithAttachThreadInput
 * uses the user32 imports to join the input of the foreground window's thread and the target
 * window's thread, so that Show and Activate can take focus, and then separates them again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace CyveNo.Function
{
    public class AppWindowApiHelper
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", ExactSpelling = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        public static Window GetCurrentWindow(string windowName)
        {
            Window window = null;
            // Returns the first match in Application.Current.Windows order. The break skips any
            // later window with the same Tag, and null is returned when nothing matches.
            foreach (object obj in Application.Current.Windows)
            {
                if (obj is Window)
                {
                    System.Windows.Window tmp_window = (System.Windows.Window)obj;

                    if (tmp_window != null)
                    {
                        // A null Tag is compared as an empty string instead of throwing.
                        string window_tag = tmp_window.Tag?.ToString() ?? "";
                        if (window_tag == windowName)
                        {
                            window = tmp_window;
                            break;
                        }
                    }

                }
            }
            return window;
        }
        /// <summary>
        /// 用\c AttachThreadInput的形式将窗口显示在最前端
        /// </summary>
        /// <param name="window">窗口</param>
        public static void SetWindowToForegroundWithAttachThreadInput(Window window)
        {
            WindowInteropHelper helper = new WindowInteropHelper(window);
            uint currentThreadId = GetWindowThreadProcessId(helper.Handle, IntPtr.Zero);
            uint foregroundThreadId = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            // Joining the two threads' input state lets Activate set focus even though another
            // thread owns the foreground window.
            AttachThreadInput(foregroundThreadId, currentThreadId, true);
            window.Show();
            window.Activate();
            // The threads are detached right after activation so they do not stay joined.
            AttachThreadInput(foregroundThreadId, currentThreadId, false);

            // Turning Topmost on and then off raises the window to the top of the z-order without
            // leaving it always on top.
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
