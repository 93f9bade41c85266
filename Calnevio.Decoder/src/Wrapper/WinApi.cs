using System;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper
{
    /// <summary>
    /// The Win32 calls used by the decoders and drawers (kernel32 and user32).
    /// </summary>
    public static class WinApi
    {
        /// <summary>
        /// Adds a folder to the DLL search path; a later call replaces the earlier folder.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(IntPtr destination, IntPtr source, uint length);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        public static extern bool ValidateRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(IntPtr hWnd, ref RECT lpRect, bool bErase);

        /// <summary>
        /// IntPtr.Zero for lpRect invalidates the whole client area.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

        [DllImport("user32.dll")]
        public static extern bool UpdateWindow(IntPtr hWnd);

        public enum ShowWindowCommands
        {
            Hide = 0,
            Show = 5,
        }

        /// <summary>
        /// Win32 RECT (left, top, right, bottom), also settable by position and size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public int X
            {
                get { return Left; }
                set { Right -= Left - value; Left = value; }
            }

            public int Y
            {
                get { return Top; }
                set { Bottom -= Top - value; Top = value; }
            }

            public int Width
            {
                get { return Right - Left; }
                set { Right = value + Left; }
            }

            public int Height
            {
                get { return Bottom - Top; }
                set { Bottom = value + Top; }
            }
        }
    }
}
