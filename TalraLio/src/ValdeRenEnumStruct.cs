using System;
using System.Runtime.InteropServices;

namespace TalraLio
{
    /// <summary>
    /// Which object a handle passed to the shared native entry points (record, snapshot, volume,
    /// player state) belongs to.
    /// </summary>
    public enum VALDEREN_MODULE
    {
        ValdeRen_live_stream = 0,  // device live stream
        ValdeRen_SDCard = 1,       // device SD card
    }

    /// <summary>
    /// How the SDK reaches the device. P2P, SERVER and AUTO take 1, 2 and 3 by order; WEBSOCKET is
    /// pinned at 8.
    /// </summary>
    public enum VALDEREN_GET_MODE
    {
        VALDEREN_NO_MODE = 0,
        VALDEREN_P2P,       // WebSocket P2P mode.
        VALDEREN_SERVER,    // Server mode.
        VALDEREN_AUTO,      // The SDK chooses the work mode.
        VALDEREN_WEBSOCKET = 8, // WebSocket server mode.
    }

    // decoding
    public enum VALDEREN_DECODE
    {
        VALDEREN_SW = 0,  // software
        VALDEREN_HW = 1,  // hardware
    }

    // definition of the live stream
    public enum VALDEREN_DEFINITON
    {
        VALDEREN_SD = 0,  // standard
        VALDEREN_HD = 1,  // high
    }

    // pan-tilt-zoom
    public enum VALDEREN_PTZ_CONTROL
    {
        VALDEREN_PTZ_STOP = 0,
        VALDEREN_PTZ_UP = 1,
        VALDEREN_PTZ_DOWN = 2,
        VALDEREN_PTZ_LEFT = 3,
        VALDEREN_PTZ_RIGHT = 4,
    }

    /// <summary>
    /// SD-card playback commands, usable once the first SD-card video plays. Bit flags: several
    /// can be OR-ed into one command.
    /// </summary>
    public enum VALDEREN_SD_VOD
    {
        VALDEREN_SD_VOD_PAUSE = 1,      // pause decoding of the recording
        VALDEREN_SD_VOD_REPLAY = 2,     // play again from the start
        VALDEREN_SD_VOD_KEY_FRAME = 4,  // key frames only
        VALDEREN_SD_VOD_TEARDOWN = 8,   // release the SD-card recording, decoding goes on
        VALDEREN_SD_VOD_SEEK = 16,      // move to the time given with the command
    }

    /// <summary>
    /// Passed by ref to ValdeRen_Init; the layout matches the native struct and the string goes
    /// across as an ANSI pointer that lives for the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VALDEREN_CONFIG
    {
        public int defaultNum;
        public int maxNum;
        public int perNum;
        public string logPath;
    }

    /// <summary>
    /// Event callback of the live stream, PTZ, SD-card and voice-talk handles. Native code keeps
    /// only the function pointer, so the caller keeps the delegate referenced.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void VALDEREN_EVENT_CALLBACK(IntPtr handle, IntPtr userdata, int what, long arg1, long arg2, string strarg1, string strarg2);

    /// <summary>
    /// Asked by the SDK for what only the application knows (addresses, sign-in data); the
    /// returned string is marshalled back to native code.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate string VALDEREN_USER_DELEGATE(IntPtr handle, IntPtr userdata, int what, int arg, string strarg);
}
