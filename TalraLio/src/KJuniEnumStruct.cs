using System;
using System.Runtime.InteropServices;

namespace TalraLio
{
    /// <summary>
    /// How the SDK reaches the device. The SDK counts P2P, SERVER and AUTO as 1, 2 and 3; GET_TIME
    /// follows them.
    /// </summary>
    public enum KJUNI_GET_MODE
    {
        KJUNI_GET_TIME = 4,
    }

    /// <summary>
    /// Scaling of the picture in its window; crop-to-fit follows plain fit (1).
    /// </summary>
    public enum KJUNI_VIDEO_SCALING_MODE
    {
        KJUNI_VIDEO_SCALING_MODE_SCALE_TO_FIT_WITH_CROP = 2,
    }

    /// <summary>
    /// SD-card playback commands, bit flags as in VALDEREN_SD_VOD; START is the command with no
    /// flag set, which lifts a pause.
    /// </summary>
    public enum KJUNI_SD_VOD
    {
        KJUNI_SD_VOD_START = 0,
        KJUNI_SD_VOD_PAUSE = 1,
        KJUNI_SD_VOD_SEEK = 16,
    }

    /// <summary>
    /// The "what" of the player and SD-card event callbacks. The player messages share the
    /// numbering of UnionVideoPlayerNode.MSG_TYPE: error 0, state changed 1 (the new state in
    /// arg2, which tells completion from preparation), buffering start 6, first frame rendered 9.
    /// A failed SD-card request comes as -1 with its response code in arg1.
    /// </summary>
    public enum KJUNI_SDCARD_STATUS
    {
        KJUNI_MSG_SDCARD_ERROR = -1,
        KJUNI_MSG_ERROR = 0,
        KJUNI_MSG_PLAYBACK_COMPLETED = 1,
        KJUNI_MSG_BUFFERING = 6,
        KJUNI_MSG_STARTED = 9,
    }

    /// <summary>
    /// Player states as getPlayerState/getState return them, numbered as
    /// UnionVideoPlayerNode.PLAYER_STATE.
    /// </summary>
    public enum KJUNI_PLAYER_STATE
    {
        KJUNI_PLAYER_STATE_PREPARED = 3,
        KJUNI_PLAYER_STATE_STARTED = 4,
        KJUNI_PLAYER_STATE_PAUSED = 5,
        KJUNI_PLAYER_STATE_PLAYBACK_COMPLETED = 6,
    }

    /// <summary>
    /// Response codes of a failed SD-card request, as HTTP gives them.
    /// </summary>
    public enum KJUNI_RESP_CODE
    {
        KJUNI_UNAUTHORIZED = 401,
        KJUNI_NOT_FOUND = 404,
    }

    /// <summary>
    /// Passed by ref to KJuni_Init; same layout as VALDEREN_CONFIG.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KJUNI_CONFIG
    {
        public int defaultNum;
        public int maxNum;
        public int perNum;
        public string logPath;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void KJUNI_EVENT_CALLBACK(IntPtr handle, IntPtr userdata, int what, long arg1, long arg2, string strarg1, string strarg2);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate string KJUNI_USER_DELEGATE(IntPtr handle, IntPtr userdata, int what, int arg, string strarg);
}
