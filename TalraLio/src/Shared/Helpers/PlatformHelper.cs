/*
 * Reports fixed platform answers (Windows yes, Linux and Mac no) and works out 64-bit-ness from
 * the running process's pointer size.
 */
using System;

namespace TalraLio.Shared.Helpers
{
    public class PlatformHelper
    {
        public static bool IsWindows
        {
            get { return true; }
        }

        public static bool IsLinux
        {
            get { return false; }
        }

        public static bool IsLinuxDesktop
        {
            get { return IsLinux; }
        }

        public static bool IsMac
        {
            get { return false; }
        }

        public static bool IsX64BitProcess
        {
            // A 32-bit process on 64-bit Windows still yields false.
            get { return IntPtr.Size == 8; }
        }
    }

}
