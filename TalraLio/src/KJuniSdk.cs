/*
 * Exposes one process-wide instance that passes SDK setup and the player library's child-process
 * pool calls straight to the native entry points, leaving their arguments and results unchanged.
 * The instance is built during type initialisation, and building it runs Core.Initialize(null).
 * With a null folder that call loads nothing and only marks the shared setup as done, so the
 * imports bind through the normal library search. Core.Initialize does its work only once, so a
 * library folder must be given to it before this type is first initialised; after that it is
 * ignored.
 */
using System;
using System.Runtime.InteropServices;

namespace TalraLio
{
    /// <summary>
    /// Process-wide facade over the SDK under its older KJuni name (libKJuni-pc-wrapper) and the
    /// player library's process pool, as ValdeRenSdk is for libValdeRen-pc-wrapper.
    /// </summary>
    public class KJuniSdk
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void fastplayer_log_back(int level, IntPtr msg);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void child_terminated_cb(Int64 pid, int reason);
        /// <summary>
        /// Keep the delegates handed to native code alive.
        /// </summary>
        public static fastplayer_log_back logcb = null;
        /// <summary>
        /// Neither setLogCallback nor addChildTerminatedCallback stores its argument here, so
        /// callers assign logcb and ctcb themselves. A delegate that is collected while native code
        /// still holds its pointer makes the next callback fail.
        /// </summary>
        public static child_terminated_cb ctcb = null;

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_Init", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_Init(ref KJUNI_CONFIG config);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPAddChildProcess", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int c_addProcess(int count);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetLogCallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_setLogCallback(fastplayer_log_back logcb);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPAddChildTerminatedCallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_addChildTerminatedCallback(child_terminated_cb ctcb);

        private KJuniSdk()
        {
            TalraLio.Shared.Core.Core.Initialize(null);
        }

        public static KJuniSdk instance
        {
            get
            {
                return singleInstance;
            }
        }

        /// <summary>
        /// config is passed by reference, so the library reads the caller's struct in place, and
        /// its logPath crosses as ANSI text only for the call.
        /// </summary>
        public void initialize(ref KJUNI_CONFIG config)
        {
            c_KJuni_Init(ref config);
        }

        public int addProcess(int count)
        {
            return c_addProcess(count);
        }

        public void setLogCallback(fastplayer_log_back logcb)
        {
            c_setLogCallback(logcb);
        }

        public void addChildTerminatedCallback(child_terminated_cb ctcb)
        {
            c_addChildTerminatedCallback(ctcb);
        }

        private static readonly KJuniSdk singleInstance = new KJuniSdk();
    }
}
