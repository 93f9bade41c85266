/*
 * Gives one process-wide entry point to two native libraries: the init call of the wrapper
 * library, and the child-process and callback functions in UniPCMediaPlayer.dll. A private
 * constructor and a static readonly field make a single instance, created during type
 * initialization. Creating that instance calls the shared Core.Initialize with null once. The
 * instance methods only forward to the imports and keep no state of their own.
 */
using System;
using System.Runtime.InteropServices;

using TalraLio.Shared;
using TalraLio;

namespace TalraLio
{
    public class ValdeRenSdk
    {
        /// <summary>
        /// msg arrives as a raw pointer, not a string, so the handler must convert it itself.
        /// Nothing here fixes its encoding.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void fastplayer_log_back(int level, IntPtr msg);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void child_terminated_cb(Int64 pid, int reason);
        /// <summary>
        /// These static fields can hold callback delegates. A delegate marshaled to native code
        /// must stay reachable while native code may call it, and setLogCallback and
        /// addChildTerminatedCallback do not assign these fields themselves.
        /// </summary>
        public static fastplayer_log_back logcb = null;
        public static child_terminated_cb ctcb = null;

        /// <summary>
        /// The config struct is passed by reference, so the native side receives a pointer to the
        /// caller's value.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_Init", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_Init(ref VALDEREN_CONFIG  config);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetCurrentProcess", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 c_getCurrentProcess();
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetChildProcessCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int c_getProcessCount();

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetMaxChildProcessCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int c_getProcessMaxCount();

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPAddChildProcess", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int c_addProcess(int count);

        /// <summary>
        /// Int64[] is blittable, so the array is pinned and passed directly. Entries the native
        /// side writes into it are visible in pidList after the call.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPListChildProcesses", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int c_listChildProcesses(Int64[] pidList, int size);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetLogCallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_setLogCallback(fastplayer_log_back logcb);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPAddChildTerminatedCallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_addChildTerminatedCallback(child_terminated_cb ctcb);

        /// <summary>
        /// Runs once, when singleInstance is initialized. An exception from Core.Initialize would
        /// surface as TypeInitializationException and leave the type unusable for the rest of the
        /// process.
        /// </summary>
        private ValdeRenSdk()
        {
            TalraLio.Shared.Core.Core.Initialize(null);
        }

        /// <summary>
        /// Returns the one object built during type initialization. Every read returns that same
        /// instance.
        /// </summary>
        public static ValdeRenSdk instance
        {
            get
            {
                return singleInstance;
            }
        }

        public void initialize(ref VALDEREN_CONFIG valdeRen_CONFIG)
        {
            c_ValdeRen_Init(ref valdeRen_CONFIG);
        }

        public Int64 getCurrentProcess()
        {
            return c_getCurrentProcess();
        }
        public int getProcessCount()
        {
            return c_getProcessCount();
        }

        public int getProcessMaxCount()
        {
            return c_getProcessMaxCount();
        }

        public int addProcess(int count)
        {
            return c_addProcess(count);
        }

        public int listChildProcesses(Int64[] pidList, int size)
        {
            return c_listChildProcesses(pidList,size);
        }

        public void setLogCallback(fastplayer_log_back logcb)
        {
            c_setLogCallback(logcb);
        }

        public void addChildTerminatedCallback(child_terminated_cb ctcb)
        {
            c_addChildTerminatedCallback(ctcb);
        }
        /// <summary>
        /// The runtime runs type initialization only once, so concurrent first reads of instance
        /// all see this same object.
        /// </summary>
        private static readonly ValdeRenSdk singleInstance = new ValdeRenSdk();

    }
}
