/*
 * Declares the P/Invoke entry points into the libvlc native library, plus the C runtime vsprintf.
 * They cover instance creation, media creation and parsing, player control, audio, video
 * adjustment, overlays, events and logging. A typical sequence creates an instance with
 * libvlc_new, builds media and a player from it, gives the player a window handle, then plays.
 * Every native object crosses as an IntPtr, so the caller owns each reference and must pair every
 * create call with one release. String arguments go in as byte arrays or as pointers prepared
 * beforehand, and they must carry their own trailing zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace TELNERIO.VLC
{
	/// <summary>
	/// This attribute drops the runtime's per-call security stack walk for every import in the
	/// class. The class is internal, so code outside the assembly reaches these calls only through
	/// wrappers.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static class SafeNativeMethodsV1
	{
		/// <summary>
		/// argv points to an unmanaged array of argc pointers to zero-terminated option strings;
		/// passing 0 and IntPtr.Zero starts libvlc with its defaults. The call returns IntPtr.Zero
		/// when no instance can be created, so check the handle before using it. The library name
		/// has no extension, and the runtime appends .dll on Windows.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_new", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_new(int argc, IntPtr argv);

		/// <summary>
		/// Drops one reference to the instance. Each media and player made from the instance still
		/// needs its own release call.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_release", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_release(IntPtr libvlc_instance);

		/// <summary>
		/// Returns a pointer to a static zero-terminated string owned by libvlc. Read it with
		/// Marshal.PtrToStringAnsi and never free it.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_get_version", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_get_version();

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_new_location", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_media_new_location(IntPtr libvlc_instance, IntPtr path);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_new_path", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_media_new_path(IntPtr libvlc_instance, IntPtr path);

		/// <summary>
		/// Drops one reference to the media. A player that was given this media keeps its own
		/// reference, so the caller may release its copy right after handing the media over.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_release", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_release(IntPtr libvlc_media_inst);

		/// <summary>
		/// psz_aspect must hold a zero-terminated string such as "16:9", which is five bytes
		/// including the trailing 0. The marshaler passes only the array's address and adds no
		/// terminator. A null array becomes a null pointer.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_video_set_aspect_ratio", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_aspect_ratio(IntPtr p_mi, [MarshalAs(UnmanagedType.LPArray)] byte[] psz_aspect);

		/// <summary>
		/// Two overloads bind to the same export libvlc_set_fullscreen. This one sends a bool as a
		/// 4-byte value (true becomes 1), and the one further down sends an int as given. The type
		/// of the argument at the call site decides which overload runs.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_set_fullscreen", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_set_fullscreen(IntPtr p_mi, bool b_fullscreen);

		/// <summary>
		/// Creates a player with no media. Attach media with libvlc_media_player_set_media before
		/// calling play. Returns IntPtr.Zero on failure.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_new", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_media_player_new(IntPtr libvlc_instance);

		/// <summary>
		/// The new player takes its own reference to the media it is given.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_new_from_media", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_media_player_new_from_media(IntPtr libvlc_media);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_release", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_release(IntPtr libvlc_mediaplayer);

		/// <summary>
		/// Replaces the player's current media. The player retains the new media and drops its
		/// reference to the old one.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_set_media", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_set_media(IntPtr libvlc_media_player, IntPtr libvlc_media);

		/// <summary>
		/// Sets the window that video is drawn into. It must be set before play, or libvlc opens a
		/// window of its own.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_set_hwnd", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_set_hwnd(IntPtr libvlc_mediaplayer, int drawable);

		/// <summary>
		/// Starts parsing and returns at once, with the result reported later through a
		/// parsed-changed event. libvlc_media_parse below does the same work but blocks until
		/// metadata and duration have been read.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_parse_async", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_parse_async(IntPtr media);

		/// <summary>
		/// Returns 0 when the start request is accepted and -1 on error. Playback itself begins
		/// asynchronously, so the actual state changes arrive through events.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_play", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_media_player_play(IntPtr libvlc_mediaplayer);

		/// <summary>
		/// Toggles pause. It has no effect when libvlc_media_player_can_pause reports false.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_pause", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_pause(IntPtr libvlc_mediaplayer);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_stop", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_stop(IntPtr libvlc_mediaplayer);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_parse", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_parse(IntPtr libvlc_media);

		/// <summary>
		/// Returns the length in milliseconds, or -1 until it is known, so parse the media first.
		/// For example, 90000 means 1 min 30 s.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_get_duration", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern long libvlc_media_get_duration(IntPtr libvlc_media);

		/// <summary>
		/// Returns the current position in milliseconds, or -1 when the player has no media.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_get_time", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern long libvlc_media_player_get_time(IntPtr libvlc_mediaplayer);

		/// <summary>
		/// Seeks to a time in milliseconds. It only takes effect when
		/// libvlc_media_player_is_seekable returns true.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_set_time", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_set_time(IntPtr libvlc_mediaplayer, long time);

		/// <summary>
		/// Volume is a percentage in which 100 is the nominal level. The getter returns -1 while no
		/// audio output exists, for example before playback starts.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_audio_get_volume", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_audio_get_volume(IntPtr libvlc_media_player);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_audio_set_volume", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_audio_set_volume(IntPtr libvlc_media_player, int volume);

		/// <summary>
		/// Any non-zero value turns fullscreen on, and 0 turns it off.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_set_fullscreen", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_set_fullscreen(IntPtr libvlc_media_player, int isFullScreen);

		/// <summary>
		/// Returns 1 when the player is fullscreen and 0 otherwise.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_get_fullscreen", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_get_fullscreen(IntPtr libvlc_media_player);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_toggle_fullscreen", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_toggle_fullscreen(IntPtr libvlc_media_player);

		/// <summary>
		/// A bool return uses the default 4-byte marshaling, so libvlc's int result maps to true
		/// when it is non-zero. The same holds for the two imports below.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_is_playing", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern bool libvlc_media_player_is_playing(IntPtr libvlc_media_player);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_is_seekable", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern bool libvlc_media_player_is_seekable(IntPtr libvlc_media_player);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_can_pause", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern bool libvlc_media_player_can_pause(IntPtr libvlc_media_player);

		/// <summary>
		/// Returned as an int rather than a bool: 1 means the player is able to play, and 0 means
		/// it is not.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_will_play", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_media_player_will_play(IntPtr libvlc_media_player);

		/// <summary>
		/// num selects the video output, 0 for the first. filepath must be zero-terminated bytes.
		/// When width and height are both 0 the original size is kept, and when only one is 0 the
		/// aspect ratio is kept. Returns 0 on success and -1 on failure, for example when no video
		/// is showing yet.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_video_take_snapshot", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_video_take_snapshot(IntPtr libvlc_media_player, int num, byte[] filepath, int i_width, int i_height);

		/// <summary>
		/// Returns the player's media with an extra reference added, so every non-zero result needs
		/// a matching libvlc_media_release.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_player_get_media", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_media_player_get_media(IntPtr libvlc_media_player);

		/// <summary>
		/// Fills the struct in place through the ref parameter and returns non-zero when statistics
		/// were written. The struct's field order must match the native layout.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc", EntryPoint = "libvlc_media_get_stats", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_media_get_stats(IntPtr libvlc_media, ref libvlc_media_stats_t lib_vlc_media_stats);

		/// <summary>
		/// The returned int is read straight into libvlc_state_t, so each enum value must equal the
		/// native number.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_get_state", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern libvlc_state_t libvlc_media_get_state(IntPtr libvlc_media);

		/// <summary>
		/// The delegate must stay referenced, for example in a field, for as long as it is
		/// attached. Once the garbage collector reclaims it, the function pointer libvlc holds is
		/// no longer valid. userData is passed back to the callback unchanged. Callbacks run on
		/// libvlc threads. Returns 0 on success.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_event_attach", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_event_attach(IntPtr eventManager, EventType eventType, InternalEventCallback eventCallback, IntPtr userData);

		/// <summary>
		/// Event managers belong to their media or player object. They are never released on their
		/// own and stay valid only while that object lives.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_event_manager", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_media_event_manager(IntPtr libvlc_media);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_player_event_manager", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern IntPtr libvlc_media_player_event_manager(IntPtr libvlc_media_player);

		/// <summary>
		/// Passing 1 mutes and 0 unmutes. libvlc_audio_get_mute returns -1 while there is no audio
		/// output.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_audio_set_mute", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_audio_set_mute(IntPtr libvlc_media_player, int status);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_audio_get_mute", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_audio_get_mute(IntPtr libvlc_media_player);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_audio_toggle_mute", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_audio_toggle_mute(IntPtr libvlc_media_player);

		/// <summary>
		/// Advances the video by one frame while the player is paused.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_player_next_frame", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_next_frame(IntPtr libvlc_media_player);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_toggle_record", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_video_toggle_record(IntPtr libvlc_media_player, byte[] psz_filepath, byte[] psz_filename);

		/// <summary>
		/// psz_geometry must be zero-terminated, for example "16:9" or "100x100+10+20". A null
		/// array passes a null pointer, which removes the crop.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_set_crop_geometry", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_crop_geometry(IntPtr libvlc_media_player, [MarshalAs(UnmanagedType.LPArray)] byte[] psz_geometry);

		/// <summary>
		/// 1.0 is normal speed and 2.0 is double speed. Returns -1 when the rate cannot be applied.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_player_set_rate", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_media_player_set_rate(IntPtr libvlc_media_player, float rate);

		/// <summary>
		/// No adjustment takes effect until libvlc_adjust_Enable is set to 1 through this int
		/// setter. Contrast, brightness, hue, saturation and gamma are then set through the float
		/// setter.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_set_adjust_int", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_adjust_int(IntPtr libvlc_media_player, libvlc_video_adjust_option_t option, int value);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_set_adjust_float", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_adjust_float(IntPtr libvlc_media_player, libvlc_video_adjust_option_t option, float value);

		[DllImport("libvlc.dll", EntryPoint = "libvlc_video_get_adjust_float", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern float libvlc_video_get_adjust_float(IntPtr libvlc_media_player, libvlc_video_adjust_option_t option);

		/// <summary>
		/// value must hold zero-terminated bytes. The overlay shows only after
		/// libvlc_marquee_Enable has been set to 1 through the int setter.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_set_marquee_string", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_marquee_string(IntPtr libvlc_media_player, libvlc_video_marquee_option_t option, byte[] value);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_set_marquee_int", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_marquee_int(IntPtr libvlc_media_player, libvlc_video_marquee_option_t option, int value);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_player_set_title", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_player_set_title(IntPtr libvlc_media_player, int title);

		/// <summary>
		/// Returns -1 when the media has no titles.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_player_get_title", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern int libvlc_media_player_get_title(IntPtr libvlc_media_player);

		/// <summary>
		/// The string option takes a zero-terminated file name. Position, delay and opacity go
		/// through the int setter, with opacity ranging from 0 to 255.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_set_logo_string", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_logo_string(IntPtr libvlc_media_player, libvlc_video_logo_option_t option, byte[] value);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_set_logo_int", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_video_set_logo_int(IntPtr libvlc_media_player, libvlc_video_logo_option_t option, int value);

		/// <summary>
		/// Pass the addresses of two uint locals, for example uint w, h; libvlc_video_get_size(p,
		/// 0, &amp;w, &amp;h), where 0 selects the first video output. The caller must be compiled
		/// with unsafe code enabled.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_video_get_size", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal unsafe static extern void libvlc_video_get_size(IntPtr libvlc_media_player, uint num, uint* x, uint* y);

		/// <summary>
		/// option must hold zero-terminated bytes, for example ":network-caching=300". Add options
		/// before playback starts, because they are read when the media is opened.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_media_add_option", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_media_add_option(IntPtr libvlc_media, byte[] option);

		/// <summary>
		/// The callback runs on libvlc threads and may be entered concurrently. Keep the delegate
		/// referenced until libvlc_log_unset, and call unset before the instance is released. para
		/// is passed back to the callback.
		/// </summary>
		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_log_set", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_log_set(IntPtr libvlc_instance, InternalLogCallback logCallback, IntPtr para);

		[DllImport("AddIns\\VlcPlayerAddin\\libvlc.dll", EntryPoint = "libvlc_log_unset", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void libvlc_log_unset(IntPtr libvlc_instance);


		/// <summary>
		/// The C runtime vsprintf writes a string formatted from a format pointer and an
		/// argument-list pointer into str. It does no length check, so the destination buffer must
		/// be large enough for the result.
		/// </summary>
		[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal unsafe static extern int vsprintf(char* str, char* format, char* arg);


	}
}
