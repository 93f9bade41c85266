/*
 * Wraps a native player library for managed callers. The class declares the library's entry points
 * as static P/Invoke imports, gives the numeric codes exchanged with it as enums and string
 * constants, and, as an IDisposable instance, owns one player handle and one create-options
 * handle. The constructor builds the options, creates the player with them and stores both
 * handles. Each instance method then passes the player handle to one import and returns its result
 * unchanged. Dispose or the finalizer releases the player before the options, and does so once.
 * Plain string arguments travel as ANSI, while snapshot and record file names go through
 * UTF8Marshaler as UTF-8.
 */
using TalraLio.Shared;
using System;
using System.Runtime.InteropServices;

namespace TalraLio.Shared
{
    public class UnionVideoPlayerNode : IDisposable
    {
        /// <summary>
        /// The key strings fall into groups by the text before their first slash: play, misc, io,
        /// fp/player, fp/format and fp/create. Within this class only CREATEOPT_DECODE_TYPE is
        /// passed, by the constructor.
        /// </summary>
        public const string OPT_MAXFPS = "play/max-fps";
        public const string OPT_FRAMEDROP = "play/framedrop";
        public const string OPT_FASTFINDINFO = "play/fast_find_info";
                        
        public const string OPT_USERAGENT = "misc/user-agent";

        /// <summary>
        /// Like every key here, these are plain strings, so passing them to setOption or
        /// setIntOption sends them as ANSI text.
        /// </summary>
        public const string OPT_TIMEOUT = "io/timeout";
        public const string OPT_RECONNECT_TIMES = "io/reconnect-times";
        public const string OPT_RTSP_TRANSPORT = "io/rtsp-transport";
            
        public const string OPT_PACKETBUFFERING = "fp/player/packet-buffering";
        public const string OPT_SOUNDTOUCH = "fp/player/soundtouch";
        public const string OPT_SEEKBYBYTES = "fp/player/seek_by_bytes";
        public const string OPT_DROP_GOP_WHEN_MISS = "fp/player/misse-gop-packets";
        public const string OPT_LOW_DELAY_REFRESH = "fp/player/low_delay_refresh";
        public const string OPT_CHECK_GREEN_FRAME = "fp/player/check-green-frame";

        public const string OPT_FLUSHPACKETS = "fp/format/flush_packets";
           
        public const string OPT_SKIP_ESTIMATETIMINGS = "fp/format/skip_estimate_timings";
        /// <summary>
        /// Sole key of the fp/create group. The constructor adds it to the options handle with the
        /// value "sw" before c_create runs, so it travels with creation rather than being set on a
        /// live player.
        /// </summary>
        public const string CREATEOPT_DECODE_TYPE = "fp/create/decode_type";

        /// <summary>
        /// Numeric codes delivered as "what" in fastplayer_event_cb; members without an explicit
        /// value follow the previous one, e.g. UMP_MSG_RECORD_START is 4 and
        /// UMP_MSG_BUFFERING_UPDATE is 8.
        /// </summary>
        public enum MSG_TYPE : int
        {
             /// <summary>
             /// Zero is a real code here, an error state message, so a "what" of 0 must not be read
             /// as "no message".
             /// </summary>
             UMP_MSG_STATE_ERROR                 =0,
             UMP_MSG_STATE_CHANGED                  =1,

             UMP_MSG_VIDEO_SIZE_CHANGED             =2,

             UMP_MSG_SEEK_COMPLETED                 =3,

             UMP_MSG_RECORD_START,
             /// <summary>
             /// UMP_MSG_SNAPSHOT follows RECORD_START at 5, so the explicit 6 on BUFFERING_START
             /// matches the implicit count and leaves no gap.
             /// </summary>
             UMP_MSG_SNAPSHOT,

             UMP_MSG_BUFFERING_START                =6, 
             /// <summary>
             /// BUFFERING_END takes 7 from the explicit 6 above it.
             /// </summary>
             UMP_MSG_BUFFERING_END,
             UMP_MSG_BUFFERING_UPDATE,

             /// <summary>
             /// Set explicitly to 9, right after BUFFERING_UPDATE at 8; it is the highest code in
             /// this enum.
             /// </summary>
             UMP_MSG_VIDEO_RENDERING_START          =9


        };

        /// <summary>
        /// Categories start at 1; the later members count up from it, so SWR is 5.
        /// </summary>
        public enum OPTION : int
        {
            FASTPLAYER_OPT_CATEGORY_FORMAT = 1,
            FASTPLAYER_OPT_CATEGORY_CODEC,
            FASTPLAYER_OPT_CATEGORY_SWS,
            FASTPLAYER_OPT_CATEGORY_PLAYER,
            FASTPLAYER_OPT_CATEGORY_SWR
           
        }

        /// <summary>
        /// Float properties sit from 10001 and Int64 properties from 20001; read them with
        /// getFloatProperty or getLongProperty to match the type in the name. Declaration order is
        /// not value order, e.g. PLAYBACK_VOLUME is 10006 while AVDELAY is 10004.
        /// </summary>
        public enum PLAYER_INFO : int
        {
            FASTPLAYER_PROP_FLOAT_VIDEO_DECODE_FRAMES_PER_SECOND = 10001,

            FASTPLAYER_PROP_FLOAT_VIDEO_OUTPUT_FRAMES_PER_SECOND = (10001 + 1),
            FASTPLAYER_PROP_FLOAT_PLAYBACK_RATE = (10001 + 2),
            FASTPLAYER_PROP_FLOAT_PLAYBACK_VOLUME = (10001 + 5),
            FASTPLAYER_PROP_FLOAT_AVDELAY = (10001 + 3),
            FASTPLAYER_PROP_FLOAT_DROP_FRAME_RATE = (10001 + 6),
            FASTPLAYER_PROP_FLOAT_AVDIFF = (10001 + 4),

            FASTPLAYER_PROP_INT64_SELECTED_VIDEO_STREAM = 20001,
            FASTPLAYER_PROP_INT64_SELECTED_AUDIO_STREAM  = 20002,

            /// <summary>
            /// TIMEDTEXT is 20011, one past AUDIO_CACHED_PACKETS at 20010, so together with
            /// VIDEO_DECODER at 20003 the Int64 run fills 20001 to 20011 without gaps.
            /// </summary>
            FASTPLAYER_PROP_INT64_SELECTED_TIMEDTEXT_STREAM = (20001 + 10),

            FASTPLAYER_PROP_INT64_VIDEO_DECODER = (20001 + 2),
            FASTPLAYER_PROP_INT64_AUDIO_DECODER = (20001 + 3),
            FASTPLAYER_PROP_INT64_VIDEO_CACHED_DURATION = (20001 + 4),
            FASTPLAYER_PROP_INT64_AUDIO_CACHED_DURATION = (20001 + 5),

	        FASTPLAYER_PROP_INT64_VIDEO_CACHED_BYTES = (20001 + 6),
	        FASTPLAYER_PROP_INT64_AUDIO_CACHED_BYTES = (20001 + 7),

	        FASTPLAYER_PROP_INT64_VIDEO_CACHED_PACKETS = (20001 + 8),
	        FASTPLAYER_PROP_INT64_AUDIO_CACHED_PACKETS = (20001 + 9),

	        /// <summary>
	        /// 20100 stands alone between the 20001 run and the 20200 run.
	        /// </summary>
	        FASTPLAYER_PROP_INT64_BIT_RATE = 20100,



	        /// <summary>
	        /// Base of a second run: the entries written as 20200 + n reach 20211 with
	        /// IMMEDIATE_RECONNECT.
	        /// </summary>
	        FASTPLAYER_PROP_INT64_TCP_SPEED = 20200,
	        FASTPLAYER_PROP_INT64_ASYNC_STATISTIC_BUF_BACKWARDS = (20200 + 1),
	        FASTPLAYER_PROP_INT64_ASYNC_STATISTIC_BUF_FORWARDS = (20200 + 2),
	        FASTPLAYER_PROP_INT64_ASYNC_STATISTIC_BUF_CAPACITY = (20200 + 3),

            FASTPLAYER_PROP_INT64_TRAFFIC_STATISTIC_BYTE_COUNT = (20200 + 4),
            /// <summary>
            /// This value is 20300, outside the 20200 + n run around it.
            /// </summary>
            FASTPLAYER_PROP_INT64_LATEST_SEEK_LOAD_DURATION = 20300,

	        /// <summary>
	        /// Continues at 20205 after TRAFFIC_STATISTIC_BYTE_COUNT at 20204; the 20300 entry
	        /// declared between them does not shift explicit values.
	        /// </summary>
	        FASTPLAYER_PROP_INT64_CACHE_STATISTIC_PHYSICAL_POS = (20200 + 5),
	        FASTPLAYER_PROP_INT64_CACHE_STATISTIC_FILE_FORWARDS = (20200 + 6),
	        FASTPLAYER_PROP_INT64_CACHE_STATISTIC_FILE_POS = (20200 + 7),
	        FASTPLAYER_PROP_INT64_CACHE_STATISTIC_COUNT_BYTES = (20200 + 8),

	        FASTPLAYER_PROP_INT64_LOGICAL_FILE_SIZE = (20200 + 9),
            FASTPLAYER_PROP_INT64_SHARE_CACHE_DATA = (20200 + 10),
            FASTPLAYER_PROP_INT64_IMMEDIATE_RECONNECT = (20200 + 11)
        }

        /// <summary>
        /// Within this class only UMP_CORE_FASTPLAYER is used, by the constructor. getPlayerCore
        /// returns a plain int to compare against these values, where -1 is UMP_CORE_UNKNOWN.
        /// </summary>
        public enum PLAYER_CORE : int
        {
            UMP_CORE_UNKNOWN = -1,
            UMP_CORE_DEFAULT = 0,
            UMP_CORE_FASTPLAYER = 1,
            UMP_CORE_VLC = 2,
        }

        /// <summary>
        /// Bit-flag values, unlike PLAYER_STATE, which counts 0 to 9; a value from getState must be
        /// compared against the right one of the two.
        /// </summary>
        public enum UMPState :int
        { 
            /// <summary>
            /// Each member is a single distinct bit and none is zero, so a state of 0 matches no
            /// member here.
            /// </summary>
            UMP_STATE_IDLE				= 0x1,
	        UMP_STATE_INITIALIZED		= 0x2,
	        UMP_STATE_PREPARING			= 0x4,
	        UMP_STATE_PREPARED			= 0x8,
	        UMP_STATE_STARTED			= 0x10,
	        UMP_STATE_PAUSED			= 0x20,
	        UMP_STATE_STOPPED			= 0x40,
	        UMP_STATE_COMPLETED			= 0x80,
	        UMP_STATE_ERROR				= 0x100,
	        UMP_STATE_END				= 0x200

        }

        /// <summary>
        /// The two state enums also differ in order: here COMPLETED is 6 and STOPPED is 7, while
        /// UMPState puts STOPPED at 0x40 before COMPLETED at 0x80. The preparing entry is also
        /// named ASYNC_PREPARING here. Map between the two enums by name, not by position.
        /// </summary>
        public enum PLAYER_STATE : int
        {
            FASTPLAYER_STATE_IDLE = 0,
            FASTPLAYER_STATE_INITIALIZED = 1,
            FASTPLAYER_STATE_ASYNC_PREPARING = 2,
            FASTPLAYER_STATE_PREPARED = 3,
            FASTPLAYER_STATE_STARTED = 4,
            FASTPLAYER_STATE_PAUSED = 5,
            FASTPLAYER_STATE_COMPLETED = 6,
            FASTPLAYER_STATE_STOPPED = 7,
            FASTPLAYER_STATE_ERROR = 8,
            FASTPLAYER_STATE_END = 9
        };

        /// <summary>
        /// Every import below uses Cdecl and CharSet.Ansi, so a plain string parameter is converted
        /// to the system ANSI code page for the call. Only the two parameters that use the
        /// CustomMarshaler go out as UTF-8. Managed names often differ from the entry points, so
        /// match native symbols by EntryPoint.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPAllocCreateOptions", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr c_allocCreateOpts();
        /// <summary>
        /// The constructor treats a non-zero return as failure and only logs it.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPAddCreateOpt", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_addCreateOpt(IntPtr optHandle, string key, string value);
        /// <summary>
        /// Dispose discards the returned pointer.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPReleaseCreateOptions", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr c_releaseCreateOpt(IntPtr optHandle);

        /// <summary>
        /// core is a PLAYER_CORE value as int. The second argument is a pointer to an 8-byte pid,
        /// or IntPtr.Zero. The constructor passes the create-options handle as the parameter named
        /// uvpn. The result is the player handle kept in m_uvpn.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPCreatePlayer", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr c_create(int core, IntPtr affinityPid, IntPtr uvpn);

        /// <summary>
        /// Within this class it is called only from Dispose(bool), which zeroes m_uvpn afterwards
        /// so the handle is released once.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPReleasePlayer", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_release(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_setPlayerCore", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setPlayerCore(IntPtr uvpn, int core);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetPlayerCore", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_getPlayerCore(IntPtr uvpn);

        /// <summary>
        /// Bound to UMPSetRenderTarget; the wrapper setHwnd passes a window handle as the target.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetRenderTarget", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setHwnd(IntPtr uvpn, IntPtr hwnd);
        
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetWindowSize", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setWindowSize(IntPtr uvpn, int width, int hight);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetDataSource", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_setDataSource(IntPtr uvpn, string url);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetOption", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setOption(IntPtr uvpn, string key, string value);

        /// <summary>
        /// C# long is 64-bit, matching the Int64 that setIntOption accepts.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetIntOption", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setIntOption(IntPtr uvpn, string key, long value);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetScalingMode", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_setScalingMode(IntPtr uvpn, int mode);


        /// <summary>
        /// The third argument carries the caller's dfault into native code unchanged. The float and
        /// long readers are separate entry points, so the property id must suit the one called.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetFloatProperty", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern float c_getFloatProperty(IntPtr uvpn, int property, float dfault);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetLongProperty", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int64 c_getLongProperty(IntPtr uvpn, int property, Int64 dfault);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPPrepareAsync", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_prepareAsync(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPStart", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_start(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPPause", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_pause(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPStop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_stop(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPReset", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_reset(IntPtr uvpn);

        /// <summary>
        /// Takes the position as a 64-bit count named msec.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSeekTo", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_seekTo(IntPtr uvpn, Int64 msec);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetVolume", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setPlaybackVolume(IntPtr uvpn, float volume);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetVolume", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern float c_getPlaybackVolume(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetSpeed", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setSpeed(IntPtr uvpn, float speed);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetState", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_getState(IntPtr uvpn);

        /// <summary>
        /// A bool return with no MarshalAs is read as a 4-byte Win32 BOOL, so any non-zero native
        /// value becomes true.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPIsPlaying", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern bool c_isPlaying(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetCurrentPosition", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int64 c_getCurrentPosition(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetDuration", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int64 c_playerGetDuration(IntPtr uvpn);

        /// <summary>
        /// key and iv go out as ANSI strings like other plain string parameters, and the Int64
        /// result is returned as is.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_setKeyIv", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int64 c_setKeyIv(IntPtr uvpn, string key, string iv);

        /// <summary>
        /// The result stays a raw pointer; this declaration neither converts it to a string nor
        /// frees it.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_version", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr c_version(IntPtr uvpn);

        /// <summary>
        /// The name is sent as null-terminated UTF-8 through UTF8Marshaler, not as the ANSI the
        /// CharSet sets for other strings.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPTakeSnapshot", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_takeSnapshot(IntPtr uvpn, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string name);

        /// <summary>
        /// UTF-8 marshalled like the snapshot name.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPStartRecord", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_startRecord(IntPtr uvpn, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string file_name);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPStopRecord", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_stopRecord(IntPtr uvpn);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPStepPlay", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_stepPlay(IntPtr uvpn);

        /// <summary>
        /// The loop setting crosses as a plain int in both directions, with no conversion to bool.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_setLoop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setLoop(IntPtr uvpn, int loop);

        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_getLoop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_getLoop(IntPtr uvpn);

        /// <summary>
        /// The selected flag, like the isPlaying result, is marshalled as a 4-byte BOOL by default.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_setStreamSelected", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setStreamSelected(IntPtr uvpn, int strean, bool selected);


        /// <summary>
        /// These four start entry points each take a drawable handle and an ANSI url. Each is a
        /// separate native symbol.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_startPlayerRtsp", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_startPlayerRtsp(IntPtr uvpn, IntPtr drawable, string url);
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_startPlayerFile", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_startPlayerFile(IntPtr uvpn, IntPtr drawable, string url);
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_startPlayerHwFile", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_startPlayerHwFile(IntPtr uvpn, IntPtr drawable, string url);
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_startPlayerHwRtsp", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_startPlayerHwRtsp(IntPtr uvpn, IntPtr drawable, string url);
        /// <summary>
        /// Takes only the player handle.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_stopPlayerRtsp", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_stopPlayerRtsp(IntPtr uvpn);

        /// <summary>
        /// vfilter goes out as an ANSI string; the int result is returned unchanged.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "uvpn_setVfilter", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_setVfilter(IntPtr uvpn, string vfilter);

        /// <summary>
        /// The delegate is converted to a native function pointer, whose validity is tied to the
        /// delegate object rather than to this call.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPSetEventCallback", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_setEventCallback(IntPtr uvpn, IntPtr userdata, fastplayer_event_cb eventcb);

        /// <summary>
        /// Native code calls this with the Cdecl convention; strarg1 and strarg2 are marshalled as
        /// ANSI strings.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void fastplayer_event_cb(IntPtr uvpn, IntPtr userdata, int what, Int64 arg1, Int64 arg2, string strarg1, string strarg2, IntPtr extra);
        /// <summary>
        /// A delegate passed to setEventCallback must stay referenced, for example in this field,
        /// for as long as native code may call it, or the collector may reclaim it.
        /// </summary>
        public fastplayer_event_cb event_cb;

        /// <summary>
        /// Returns the native error code as a plain int.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetLastErr", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int c_getLastErr(IntPtr uvpn);

        /// <summary>
        /// The child pid comes back as Int64, the same width as the pid the constructor accepts.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", EntryPoint = "UMPGetChildPid", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int64 c_getChildPid(IntPtr uvpn);

        /// <summary>
        /// Player handle returned by c_create, passed as the first argument by every wrapper. It is
        /// IntPtr.Zero until c_create returns and again after Dispose, and the wrappers do not
        /// check it.
        /// </summary>
        private IntPtr m_uvpn = IntPtr.Zero;
        /// <summary>
        /// Create-options handle from c_allocCreateOpts. It is kept for the object's lifetime and
        /// released by Dispose after the player.
        /// </summary>
        private IntPtr m_optHandle = IntPtr.Zero;
        /// <summary>
        /// The pid is optional; zero means no affinity pid is passed and c_create gets a null
        /// pointer instead.
        /// </summary>
        public UnionVideoPlayerNode(Int64 pid=0)
        {
            // The create-options handle must exist before c_create, which reads it, and it stays
            // alive until Dispose releases it after the player.
            m_optHandle = UnionVideoPlayerNode.c_allocCreateOpts();
            // Decode type is always set to "sw" here; a non-zero return is only logged, so
            // construction goes on with whatever options were accepted.
            if (UnionVideoPlayerNode.c_addCreateOpt(m_optHandle,UnionVideoPlayerNode.CREATEOPT_DECODE_TYPE,"sw") != 0 ) 
            {
                Console.WriteLine("====================> Error: c_addCreateOpt returns fail.");
            }
            // A pid of zero is the default and takes the else branch.
            if (pid != 0)
            {
                // The pid goes to native code by pointer, so it is copied into an 8-byte unmanaged
                // block in the machine's byte order, as BitConverter produces it.
                IntPtr pidPtr = Marshal.AllocHGlobal(8);
                // GetBytes on an Int64 yields exactly 8 bytes, so the copy fills the block. For
                // pid 5 on a little-endian machine the bytes are 05 00 00 00 00 00 00 00.
                byte[] pidBytes = System.BitConverter.GetBytes(pid);
                // Copies pidBytes.Length bytes, 8 here, matching the AllocHGlobal size.
                Marshal.Copy(pidBytes, 0, pidPtr, pidBytes.Length);

                // Core 1 matches UMP_CORE_FASTPLAYER in PLAYER_CORE; every instance asks for that
                // core.
                m_uvpn = c_create((int)PLAYER_CORE.UMP_CORE_FASTPLAYER, pidPtr, m_optHandle);
                // The block is freed right after c_create returns, so the native side may read the
                // pid only during that call.
                Marshal.FreeHGlobal(pidPtr);
            }
            else
            {
                // If c_create fails, m_uvpn may be IntPtr.Zero and every later wrapper call passes
                // that value on unchecked.
                m_uvpn = c_create((int)PLAYER_CORE.UMP_CORE_FASTPLAYER, System.IntPtr.Zero, m_optHandle);
            }
        }

        ~UnionVideoPlayerNode()
        {
            // The finalizer path releases the same native handles as Dispose(true), because they
            // are unmanaged and the disposing flag is not consulted.
            Dispose(false);
        }

        /// <summary>
        /// Public disposal for callers; a using statement calls this.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs first, so if it throws, SuppressFinalize is skipped and the
            // finalizer still gets its chance to release the handles.
            Dispose(true);
            // Once release has succeeded the finalizer is no longer needed, so the object is taken
            // off the finalization queue.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// m_disposed guards against double release; each handle is also zeroed after release so a
        /// repeated call skips it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // If c_create returned IntPtr.Zero, this step is skipped and only the options
                // handle is released.
                if (m_uvpn != IntPtr.Zero)
                {
                    // The player is released before its create-options handle, the reverse of the
                    // order they were made in.
                    c_release(m_uvpn);
                    m_uvpn = IntPtr.Zero;
                }
                if (m_optHandle != IntPtr.Zero)
                {
                    // The pointer returned by the release call is ignored.
                    UnionVideoPlayerNode.c_releaseCreateOpt(m_optHandle);
                    m_optHandle = IntPtr.Zero;
                }
                // Set even when both handles were already zero, so later calls do nothing.
                m_disposed = true;
            }
        }

        /// <summary>
        /// Factory with the same pid rule as the constructor.
        /// </summary>
        public static UnionVideoPlayerNode newInstance(Int64 pid=0)
        {
            // Returns a new object on each call; no instance is cached or shared.
            return new UnionVideoPlayerNode(pid);
        }

        /// <summary>
        /// The native int is returned raw; compare it with the PLAYER_CORE values, for example 1
        /// for UMP_CORE_FASTPLAYER.
        /// </summary>
        public int getPlayerCore() 
        { 
            return c_getPlayerCore(m_uvpn); 
        }

        /// <summary>
        /// Thin wrapper around the UMPSetRenderTarget entry point.
        /// </summary>
        public void setHwnd(IntPtr hwnd)
        {
            // Logs the window handle to the console on every call.
            Console.WriteLine("setHwnd " + hwnd.ToString());
            c_setHwnd(m_uvpn, hwnd);
        }

        /// <summary>
        /// Width and height go to native code as given, with no range checks.
        /// </summary>
        public void setWindowSize(int width, int hight)
        {
            c_setWindowSize(m_uvpn, width, hight);
        }

        /// <summary>
        /// The url goes out as ANSI, not UTF-8, and the native int result is returned unchanged.
        /// </summary>
        public int setDataSource(string url)
        {
            return c_setDataSource(m_uvpn, url);
        }

        /// <summary>
        /// Both key and value are ANSI strings and nothing comes back, so a rejected option is not
        /// reported here.
        /// </summary>
        public void setOption(string key,string value)
        {
            c_setOption(m_uvpn,key,value);
        }

        /// <summary>
        /// Takes the same key strings as setOption, with a 64-bit numeric value.
        /// </summary>
        public void setIntOption(string key, Int64 value)
        {
            c_setIntOption(m_uvpn, key, value);
        }

        /// <summary>
        /// mode is forwarded as a raw int; this class defines no values for it.
        /// </summary>
        public int setScalingMode(int mode)
        {
            return c_setScalingMode(m_uvpn, mode);
        }

        /// <summary>
        /// dfault is handed to native code along with the property id.
        /// </summary>
        public float getFloatProperty(int property,float dfault)
        {
            // For example, (int)PLAYER_INFO.FASTPLAYER_PROP_FLOAT_PLAYBACK_RATE is 10001 + 2 =
            // 10003, the id for the playback rate.
            return c_getFloatProperty(m_uvpn, property, dfault);
        }

        public Int64 getLongProperty(int property, Int64 dfault)
        {
            // For example, FASTPLAYER_PROP_INT64_BIT_RATE is passed as 20100 and the value comes
            // back as Int64.
            return c_getLongProperty(m_uvpn, property, dfault);
        }

        public int prepareAsync()
        {
            // Returns the native result unchanged; this wrapper does not wait for preparation.
            return c_prepareAsync(m_uvpn);
        }

        public int start()
        {
            // start, pause, stop and reset each forward the handle and return the native int
            // without interpreting it.
            return c_start(m_uvpn);
        }

        public int pause()
        {
            return c_pause(m_uvpn);
        }

        public int stop()
        {
            return c_stop(m_uvpn);
        }

        public int reset()
        {
            return c_reset(m_uvpn);
        }

        /// <summary>
        /// The position is given in milliseconds.
        /// </summary>
        public int seekTo(Int64 msec)
        {
            // msec is passed through unchanged, with no clamp against playerGetDuration.
            return c_seekTo(m_uvpn,msec );
        }

        public void setPlaybackVolume(float volume)
        {
            // The volume float is passed with no range check; getPlaybackVolume reads it back
            // through a separate entry point.
            c_setPlaybackVolume(m_uvpn, volume);
        }

        public float getPlaybackVolume()
        {
            return c_getPlaybackVolume(m_uvpn);
        }

        public void setSpeed(float speed)
        {
            // The speed float is forwarded as given, with no validation.
            c_setSpeed(m_uvpn, speed);
        }

        public int getState()
        {
            // The raw int is not converted to UMPState or PLAYER_STATE.
            return c_getState(m_uvpn);
        }

        public bool isPlaying()
        {
            // Relies on the import's default 4-byte BOOL marshalling.
            return c_isPlaying(m_uvpn);
        }

        public Int64 getCurrentPosition()
        {
            // Returned as the native Int64 with no unit conversion.
            return c_getCurrentPosition(m_uvpn);
        }

        public Int64 playerGetDuration()
        {
            // Same Int64 type as getCurrentPosition, so the two can be compared directly.
            return c_playerGetDuration(m_uvpn);
        }

        public int takeSnapshot(string name)
        {
            // UTF8Marshaler allocates a null-terminated buffer for name before the call, and the
            // runtime frees it through CleanUpNativeData afterwards. A null name arrives as a null
            // pointer.
            return c_takeSnapshot(m_uvpn, name);
        }

        public int startRecord(string file_name)
        {
            // file_name takes the same UTF-8 path as the snapshot name, so characters outside the
            // ANSI code page are encoded in full.
            return c_startRecord(m_uvpn, file_name);
        }

        public int stopRecord()
        {
            // No recording state is tracked in this class; the native int is returned unchanged.
            return c_stopRecord(m_uvpn);
        }

        public int stepPlay()
        {
            // Forwards only the handle and returns the native int.
            return c_stepPlay(m_uvpn);
        }

        /// <summary>
        /// The delegate is not stored here; the caller must keep it alive.
        /// </summary>
        public void setEventCallback(IntPtr userdata, fastplayer_event_cb eventcb)
        {
            // The public event_cb field of this class is one place to hold the delegate.
            c_setEventCallback(m_uvpn,userdata,eventcb);
        }

        public int getLastErr()
        {
            // Reads the native last error for this player handle.
            return c_getLastErr(m_uvpn);
        }

        public Int64 getChildPid()
        {
            // The pid comes back unchanged as Int64.
            return c_getChildPid(m_uvpn);
        }

        /// <summary>
        /// Set only by Dispose(bool), after both handles are released.
        /// </summary>
        private bool m_disposed = false;
    }
}
