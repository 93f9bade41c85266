/*
 * P/Invoke declarations for a native exception collector loaded by a relative path. Its functions
 * start and stop hang and crash monitoring and force a crash, and the delegate types declared here
 * are what the native side calls back through.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace DrareTra.ExcetionCollector
{
    [SuppressUnmanagedCodeSecurity]
    static class Wrapper
    {
        /// <summary>
        /// The init functions receive these delegates marshaled as function pointers. The caller
        /// must keep a reference to each delegate for as long as the native side may call it, or
        /// the garbage collector can reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TimeoutCallback(string filename, string path, string createtime);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CrashCallback([MarshalAs(UnmanagedType.LPWStr)] string filename, bool success);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CheckCallback();

        private const string dll_name = "ExceptionCollector\\host.dll";
        [DllImport(dll_name, CallingConvention = CallingConvention.StdCall)]
        public static extern int init_hang_plugin(Int64 processid, string pipename, string path, byte dumptype, int timeout, TimeoutCallback timeoutCb, CheckCallback checkCb);
        [DllImport(dll_name, CallingConvention = CallingConvention.StdCall)]
        public static extern int init_crash_plugin([MarshalAs(UnmanagedType.LPWStr)]  string pipename, [MarshalAs(UnmanagedType.LPWStr)] string path, CrashCallback crashCb);
        [DllImport(dll_name, CallingConvention = CallingConvention.StdCall)]
        public static extern int stop_hang_plugin();
        [DllImport(dll_name, CallingConvention = CallingConvention.StdCall)]
        public static extern int stop_crash_plugin();
        [DllImport(dll_name, CallingConvention = CallingConvention.StdCall)]
        public static extern int crash_now();
    }
}
