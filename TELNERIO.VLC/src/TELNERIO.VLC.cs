/*
 * Declares the managed side of a libvlc binding: an event parameter struct, an explicit-layout
 * union that overlays per-event payloads, the callback delegates native code calls back through,
 * the player's error and state enums, and a static class of P/Invoke entry points. A caller first
 * obtains an instance handle from libvlc_new. It then creates media and player handles from that
 * instance, links them with set_media, and drives playback through the player handle. Events flow
 * back when an InternalEventCallback is attached to an event manager obtained from a media or
 * player handle, and log lines arrive through InternalLogCallback. Handles are plain IntPtr
 * values, so pairing each create call with its release call is left entirely to the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace TELNERIO.VLC
{
    /// <summary>
    /// Pairs a numeric id with an optional device code; ToString always yields the same
    /// "id:…|DeviceCode:…" shape whichever field is populated.
    /// </summary>
    public struct libvlc_event_para
    {
        public int id;
        public string DeviceCode;
        public override string ToString()
        {
            // With a code present, id 7 and code "CAM01" give "id:7|DeviceCode:CAM01"; when
            // DeviceCode is null or empty the id fills both slots, so id 7 gives
            // "id:7|DeviceCode:7".
            if (!string.IsNullOrEmpty(DeviceCode))
            {
                return string.Format("id:{0}|DeviceCode:{1}", id, DeviceCode);
            }
            return string.Format("id:{0}|DeviceCode:{1}", id, id);
        }
    }

    /// <summary>
    /// Every field sits at offset 0, so all members share one block of storage and the struct is as
    /// large as its largest member. Only the member matching the event type that was raised holds
    /// meaningful data; reading any other member reinterprets the same bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct MediaDescriptorUnion
    {
        [FieldOffset(0)]
        public media_meta_changed media_meta_changed;

        [FieldOffset(0)]
        public media_subitem_added media_subitem_added;

        [FieldOffset(0)]
        public media_duration_changed media_duration_changed;

        [FieldOffset(0)]
        public media_parsed_changed media_parsed_changed;

        [FieldOffset(0)]
        public media_freed media_freed;

        [FieldOffset(0)]
        public media_state_changed media_state_changed;

        [FieldOffset(0)]
        public media_subitemtree_added media_subitemtree_added;

        [FieldOffset(0)]
        public media_player_buffering media_player_buffering;

        /// <summary>
        /// This member is declared with the media_state_changed type, so a chapter-changed payload
        /// is read through that struct's field layout.
        /// </summary>
        [FieldOffset(0)]
        public media_state_changed media_player_chapter_changed;

        [FieldOffset(0)]
        public media_player_position_changed media_player_position_changed;

        [FieldOffset(0)]
        public media_player_time_changed media_player_time_changed;

        [FieldOffset(0)]
        public media_player_title_changed media_player_title_changed;

        [FieldOffset(0)]
        public media_player_seekable_changed media_player_seekable_changed;

        [FieldOffset(0)]
        public media_player_pausable_changed media_player_pausable_changed;

        [FieldOffset(0)]
        public media_player_scrambled_changed media_player_scrambled_changed;

        [FieldOffset(0)]
        public media_player_vout_changed media_player_vout_changed;

        [FieldOffset(0)]
        public media_list_item_added media_list_item_added;

        [FieldOffset(0)]
        public media_list_will_add_item media_list_will_add_item;

        [FieldOffset(0)]
        public media_list_item_deleted media_list_item_deleted;

        [FieldOffset(0)]
        public media_list_will_delete_item media_list_will_delete_item;

        [FieldOffset(0)]
        public media_list_player_next_item_set media_list_player_next_item_set;

        [FieldOffset(0)]
        public media_player_snapshot_taken media_player_snapshot_taken;

        [FieldOffset(0)]
        public media_player_length_changed media_player_length_changed;

        /// <summary>
        /// Placing a new payload type here also requires FieldOffset(0); any other offset would
        /// stop it overlaying the shared storage and would change the union's size.
        /// </summary>
        [FieldOffset(0)]
        public vlm_media_event vlm_media_event;

        [FieldOffset(0)]
        public media_player_media_changed media_player_media_changed;

        [FieldOffset(0)]
        public media_player_es_changed media_player_es_changed;

        [FieldOffset(0)]
        public media_player_audio_volume media_player_audio_volume;

        [FieldOffset(0)]
        public media_player_audio_device media_player_audio_device;

        [FieldOffset(0)]
        public renderer_discoverer_item_added renderer_discoverer_item_added;

        [FieldOffset(0)]
        public renderer_discoverer_item_deleted renderer_discoverer_item_deleted;

    }

    /// Internal delegate for the libvlc_event_callback event.
    /// <remarks>
    /// The first parameter is the libvlc_event_t structure raised.
    /// </remarks>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void InternalEventCallback(ref libvlc_event_t evt, IntPtr userData);


    /// Internal delegate for the log callback.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void InternalLogCallback(IntPtr data,
            libvlc_log_level level, ref libvlc_log_t ctx, char* fmt, char* args);



    /// <summary>
    /// 播放器异常信息
    /// </summary>
    enum FastPlayerErrorID
    {
        /// <summary>
        /// error code unknown
        /// </summary>
        UMP_ERR_UNKNOWN = -1,

        /// <summary>
        /// Failure of IO.e.g read or write
        /// </summary>
        UMP_ERR_IO = -10000,

        /// <summary>
        /// call mothod ,but object state error
        /// </summary>
        UMP_ERR_ILLEGAL_STATE = -9999,

        /// <summary>
        /// Bad arguments
        /// </summary>
        UMP_ERR_BAD_ARGUMENTS = -9998,

        /// <summary>
        /// Not supported,e.g codec or function not supported
        /// </summary>
        UMP_ERR_NOT_SUPPORTED = -9997,

        /// <summary>
        /// Not permited
        /// </summary>
        UMP_ERR_NOT_PERMITED = -9996,

        /// <summary>
        /// Not authorized
        /// </summary>
        UMP_ERR_NOT_AUTH = -9995,

        /// <summary>
        /// resource not found,e.g local/remote file not found
        /// </summary>
        UMP_ERR_OBJ_NOT_FOUND = -9994,

        /// <summary>
        /// buffer too small
        /// </summary>
        UMP_ERR_BUFFERTOOSMALL = -9993,

        /// <summary>
        /// can not create decoder
        /// </summary>
        UMP_ERR_DECODER_NOTFOUND = -9992,

        /// <summary>
        /// Demuxer can not find s
        /// </summary>
        UMP_ERR_DEMUXER_NOTFOUND = -9991,

        /// <summary>
        /// The codes from -10000 upward form a run of consecutive integers, each one above the
        /// previous, so a new code must take the next unused value to stay distinct;
        /// UMP_ERR_UNKNOWN at -1 lies outside that run.
        /// </summary>
        UMP_ERR_ENCODER_NOTFOUND = -9990,

        ///end of file,(convertor to same error as EOF in ffmpeg )
        UMP_ERR_EOF = -9989,

        ///AVFilter can not find
        UMP_ERR_FILTER_NOTFOUND = -9988,

        /// Invalid data
        UMP_ERR_INVALIDDATA = -9987,

        ///AVOutputFormat can not find
        UMP_ERR_MUXER_NOTFOUND = -9986,

        ///protocol can not find
        UMP_ERR_PROTOCOL_NOTFOUND = -9985,

        ///resource not found
        UMP_ERR_STREAM_NOTFOUND = -9984,

        ///Bad Request,e.g .invalid parameters or invalid input url
        UMP_ERR_BADREQUEST = -9983,

        ///Unauthorized (Authentication failed, possibly bad Base-Auth)
        UMP_ERR_UNAUTHORIZED = -9982,

        ///Forbidden(server refused to serve this request)
        UMP_ERR_FORBIDDEN = -9981,

        ///a 4xx error occured
        UMP_ERR_CLIENTERROR = -9980,

        ///a 5xx error occured
        UMP_ERR_SERVERERROR = -9979,

        /// <summary>
        /// The timeout and DNS codes continue the same run, from -9978 for a connect timeout up to
        /// -9974 for a DNS timeout.
        /// </summary>
        UMP_ERR_CONNECT_TIMEOUT = -9978,
        UMP_ERR_READ_TIMEOUT = -9977,
        UMP_ERR_WRITE_TIMEOUT = -9976,
        UMP_ERR_DNS_ERROR = -9975,
        UMP_ERR_DNS_TIMEOUT = -9974,

        ///already exist
        UMP_ERR_ALREADY_EXIST = -9973,

        ///terminated
        UMP_ERR_TEMINATED = -9972,
    };


    /// <summary>
    /// 播放器状态
    /// </summary>
    enum FastPlayerPlayState
    {

        /*
		 * state transition, copy from on android MediaPlayer
		 *
	 
									  +-> [stopped] -> prepare -> [prepared] - -+ 
									  |									      | 
									  |									     start
									  |									      |
		 *                            |                                         V
		 *                      ( idle ) --- setDataSource ---> initialized -> [started] 
		 *                            ^                                         A |
		 *                            |                                         | |
		 *                            |                                      Pause|+--+SeekComplete 
		 *                            |                                         | v   |
		 *                            +-----------------------------------------[ paused] 
		 *                                                                      A  A    +-> duration=0.00
		 *                                                                      | /     |
		 *                                                                      |/      |
		 *                                                                   buffering   /
		 *                                                                    /   \     /
		 *                                                     [ completed ]<-+   readEOF
		 *
		 */
        ///initial state
        UMP_STATE_IDLE = 0x0001,

        ///data source set
        UMP_STATE_INITIALIZED = 0x0002,

        ///preparing(async),parsing media info
        UMP_STATE_PREPARING = 0x0004,

        ///prepared
        UMP_STATE_PREPARED = 0x0008,

        ///started
        UMP_STATE_STARTED = 0x0010,

        ///paused
        UMP_STATE_PAUSED = 0x0020,

        ///stopping
        UMP_STATE_STOPPED = 0x0040,

        ///media play completed
        UMP_STATE_COMPLETED = 0x0080,

        ///error state
        UMP_STATE_ERROR = 0x0100,

        ///end
        UMP_STATE_END = 0x0200
    };

    /// <summary>
    /// On .NET Framework, SuppressUnmanagedCodeSecurity skips the unmanaged-code permission stack
    /// walk on each call into these entry points. Every declaration uses Cdecl to match libvlc's
    /// exported calling convention.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    static class SafeNativeMethods
    {
        #region Core


        /// <summary>
        /// argv points to an array of argc native string pointers. The returned handle is the
        /// instance that the media, player and log functions take, and it is IntPtr.Zero if
        /// creation fails.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_new(int argc, IntPtr argv);

        /// <summary>
        /// Releases an instance from libvlc_new; media and players created from it should be
        /// released first.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_release(IntPtr libvlc_instance);

        /// <summary>
        /// Returns a pointer to a native string, which the caller must marshal itself because the
        /// return type is IntPtr rather than string.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_get_version();

        #endregion

        #region Media

        /// <summary>
        /// The location is taken as an IntPtr, so the caller marshals the string (libvlc expects
        /// UTF-8) into native memory and frees it after the call; the path variant below works the
        /// same way.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_media_new_location(IntPtr libvlc_instance, IntPtr path);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_media_new_path(IntPtr libvlc_instance, IntPtr path);

        /// <summary>
        /// Each handle from libvlc_media_new_location or libvlc_media_new_path is balanced by one
        /// call here.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_release(IntPtr libvlc_media_inst);
        /// <summary>
        /// The byte array is passed as a raw pointer with no conversion, so the caller supplies the
        /// encoding and the terminating zero byte.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_aspect_ratio(IntPtr p_mi,
                [MarshalAs(UnmanagedType.LPArray)] byte[] psz_aspect);
        /// <summary>
        /// Two libvlc_set_fullscreen declarations exist, one taking bool here and one taking int
        /// below; C# overload resolution picks one by argument type, and both bind to the same
        /// native export. A bool argument is marshalled as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_set_fullscreen(IntPtr p_mi, bool b_fullscreen);


        #endregion

        #region Media Player

        /// <summary>
        /// Creates an empty player on an instance; media is attached later with
        /// libvlc_media_player_set_media.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_media_player_new(IntPtr libvlc_instance);

        /// <summary>
        /// Creates a player already bound to a media handle, so no separate set_media call is
        /// needed.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_media_player_new_from_media(IntPtr libvlc_media);

        /// <summary>
        /// Balances libvlc_media_player_new and libvlc_media_player_new_from_media.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_release(IntPtr libvlc_mediaplayer);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_set_media(IntPtr libvlc_media_player, IntPtr libvlc_media);

        /// <summary>
        /// The window handle is passed as Int32, so it must fit in 32 bits.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_set_hwnd(IntPtr libvlc_mediaplayer, Int32 drawable);

        /// <summary>
        /// Starts parsing in the background and returns at once; libvlc_media_parse below blocks
        /// until parsing is done.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_parse_async(IntPtr media);

        /// <summary>
        /// libvlc returns 0 when playback starts and -1 on error.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_media_player_play(IntPtr libvlc_mediaplayer);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_pause(IntPtr libvlc_mediaplayer);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_stop(IntPtr libvlc_mediaplayer);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_parse(IntPtr libvlc_media);

        /// <summary>
        /// Duration is in milliseconds and is -1 when it is not yet known, for example before the
        /// media has been parsed.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long libvlc_media_get_duration(IntPtr libvlc_media);

        /// <summary>
        /// Time is in milliseconds; set_time below takes the same unit.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long libvlc_media_player_get_time(IntPtr libvlc_mediaplayer);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_set_time(IntPtr libvlc_mediaplayer, long time);

        /// <summary>
        /// Volume is an integer percentage where 100 is nominal level; the getter returns -1 when
        /// there is no audio output.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_audio_get_volume(IntPtr libvlc_media_player);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_audio_set_volume(IntPtr libvlc_media_player, int volume);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_set_fullscreen(IntPtr libvlc_media_player, int isFullScreen);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_get_fullscreen(IntPtr libvlc_media_player);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_toggle_fullscreen(IntPtr libvlc_media_player);

        /// <summary>
        /// The bool return is marshalled from a 4-byte BOOL, so any non-zero native result reads as
        /// true; the is_seekable and can_pause declarations below behave the same way.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool libvlc_media_player_is_playing(IntPtr libvlc_media_player);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool libvlc_media_player_is_seekable(IntPtr libvlc_media_player);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool libvlc_media_player_can_pause(IntPtr libvlc_media_player);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_media_player_will_play(IntPtr libvlc_media_player);

        /// <summary>
        /// num selects the video output. If width and height are both 0 the original size is used,
        /// and if only one is 0 the aspect ratio is kept. The path bytes go through unconverted, so
        /// the caller adds the terminating zero. libvlc returns 0 on success and -1 when there is
        /// no video.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_video_take_snapshot(IntPtr libvlc_media_player, int num, byte[] filepath, int i_width, int i_height);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_media_player_get_media(IntPtr libvlc_media_player);

        /// <summary>
        /// Get the current statistics about the media
        /// </summary>
        /// <param name="libvlc_media">media descriptor object</param>
        /// <param name="lib_vlc_media_stats"> contains stats about the media(!caller is responsible for passing a valid pointer)</param>
        /// <returns> true if the statistics are available, false otherwise ( the structure is not filled in)</returns>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_media_get_stats(IntPtr libvlc_media, ref libvlc_media_stats_t lib_vlc_media_stats);

        /// <summary>
        /// From here on the library name is written as libvlc.dll; on Windows the runtime appends
        /// .dll when it is missing, so both forms load the same module.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern libvlc_state_t libvlc_media_get_state(IntPtr libvlc_media);

        /// <summary>
        /// The delegate is marshalled to a native function pointer. The caller must keep a
        /// reference to it for as long as the event stays attached, or the garbage collector may
        /// reclaim it while native code still calls it. libvlc returns 0 on success.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_event_attach(IntPtr eventManager, EventType eventType, InternalEventCallback eventCallback, IntPtr userData);

        /// <summary>
        /// The event manager belongs to the media handle and becomes invalid once that media is
        /// released; the player variant below is tied to its player in the same way.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_media_event_manager(IntPtr libvlc_media);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr libvlc_media_player_event_manager(IntPtr libvlc_media_player);

        /// <summary>
        /// status is 0 to unmute and non-zero to mute; get_mute below returns -1 when mute state is
        /// undefined.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_audio_set_mute(IntPtr libvlc_media_player, int status);


        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_audio_get_mute(IntPtr libvlc_media_player);


        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_audio_toggle_mute(IntPtr libvlc_media_player);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_next_frame(IntPtr libvlc_media_player);

        /// <summary>
        /// Both the path and the file name are passed as raw byte arrays without marshalling
        /// conversion, so encoding and any terminating zero byte come from the caller.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_video_toggle_record(IntPtr libvlc_media_player, byte[] psz_filepath, byte[] psz_filename);

        /// <summary>
        /// Geometry is sent as raw bytes in the same way as the aspect ratio above.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_crop_geometry(IntPtr libvlc_media_player, [MarshalAs(UnmanagedType.LPArray)] byte[] psz_geometry);

        /// <summary>
        /// libvlc returns -1 when the rate is not supported and 0 otherwise.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_media_player_set_rate(IntPtr libvlc_media_player, float rate);

        /// <summary>
        /// The option enum picks which video adjustment to change; integer and float setters exist
        /// because some options are flags and others are continuous values.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_adjust_int(IntPtr libvlc_media_player, libvlc_video_adjust_option_t option, int value);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_adjust_float(IntPtr libvlc_media_player, libvlc_video_adjust_option_t option, float value);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float libvlc_video_get_adjust_float(IntPtr libvlc_media_player, libvlc_video_adjust_option_t option);

        /// <summary>
        /// The marquee string value is passed as raw bytes, while libvlc_video_set_marquee_int
        /// below sets numeric marquee options.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_marquee_string(IntPtr libvlc_media_player, libvlc_video_marquee_option_t option, byte[] value);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_marquee_int(IntPtr libvlc_media_player, libvlc_video_marquee_option_t option, int value);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_player_set_title(IntPtr libvlc_media_player, int title);
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_media_player_get_title(IntPtr libvlc_media_player);
        /// <summary>
        /// The logo string and integer setters mirror the marquee pair: the option picks the
        /// setting and the value type matches it.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_logo_string(IntPtr libvlc_media_player, libvlc_video_logo_option_t option, byte[] value);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_video_set_logo_int(IntPtr libvlc_media_player, libvlc_video_logo_option_t option, int value);

        /// <summary>
        /// num selects the video output. Width and height are written through the two pointers, so
        /// the caller passes addresses of local uint variables from an unsafe context.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static unsafe extern void libvlc_video_get_size(
            IntPtr libvlc_media_player,
            uint num,
            uint* x,
            uint* y);

        /// <summary>
        /// The option bytes are read as a native string, so they carry their own encoding and
        /// terminating zero; options affect the media only if added before it is played.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_add_option(IntPtr libvlc_media, byte[] option);

        /// <summary>
        /// The callback delegate must stay referenced until libvlc_log_unset is called. Its fmt and
        /// args parameters are native pointers meant to be passed on to vsprintf below to build the
        /// message text.
        /// </summary>
        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_log_set(IntPtr libvlc_instance, InternalLogCallback logCallback, IntPtr para);

        [DllImport("libvlc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_log_unset(IntPtr libvlc_instance);

        /// <summary>
        /// vsprintf writes the formatted result into str with no length limit, so the buffer passed
        /// in must be large enough for the longest expected message.
        /// </summary>
        [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl,
              SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal static unsafe extern int vsprintf(char* str, char* format, char* arg);
    }

    #endregion

}
