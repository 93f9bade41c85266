using System;
using System.Windows;
using System.Windows.Interop;

namespace CyveNo.Function
{
    /// <summary>
    /// Window message numbers handled by the window procedure hook; they must match the Win32
    /// message values.
    /// </summary>
    internal enum WM
    {
        WM_GETMINMAXINFO = 0x0024, /* 窗口最大化 */
        WINDOWPOSCHANGING = 0x0046, /* 窗口改变Z序时发送 */
        EXITSIZEMOVE = 0X0232 /* 窗口移动或改变大小后 */
    }

    /// <summary>
    /// Two 32-bit integers in X, Y order.
    /// </summary>
    internal struct Win32Point
    {
        public Int32 X;
        public Int32 Y;
    };

    /// <summary>
    /// Win32 WINDOWPOS, the lParam of WM_WINDOWPOSCHANGING: the new position and size of the
    /// window and the SWP flags of the change.
    /// </summary>
    internal struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndInsertAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public int flags;
    };

    /// <summary>
    /// Flags enum, so values combine with bitwise OR.
    /// </summary>
    [Flags]
    public enum SWP
    {
        NoMove = 0x0002
    }

    internal delegate void Worker();
}
