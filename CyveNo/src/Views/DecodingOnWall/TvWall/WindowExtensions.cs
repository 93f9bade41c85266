using System;
using System.Windows;
using System.Windows.Interop;

namespace CyveNo.Views.DecodingOnWall.TvWall
{
    /// <summary>
    /// nCmdShow values of the Win32 ShowWindow call.
    /// </summary>
    public enum WindowShowStyle
    {
        SW_SHOWNORMAL = 1,
    }

    public static class WindowExtensions
    {
        /// <summary>
        /// The Win32 handle of a WPF window (created if the window has none yet).
        /// </summary>
        public static IntPtr WindowHandle(this Window window)
        {
            return new WindowInteropHelper(window).EnsureHandle();
        }
    }
}
