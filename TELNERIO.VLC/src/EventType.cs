/*
 * Gives libvlc event codes names; each member without an explicit value takes the previous value
 * plus one.
 */
namespace TELNERIO.VLC
{
	/// <summary>
	/// libvlc event types (libvlc_event_e of libvlc 3): media events from 0, media player events
	/// from 0x100, in the native order.
	/// </summary>
	public enum EventType
	{
		MediaMetaChanged = 0,
		/// <summary>
		/// Members must keep their places, since inserting one shifts every later value away from
		/// the code libvlc sends.
		/// </summary>
		MediaSubItemAdded,
		MediaDurationChanged,
		MediaParsedChanged,
		MediaFreed,
		MediaStateChanged,
		MediaSubItemTreeAdded,

		MediaPlayerMediaChanged = 0x100,
		MediaPlayerNothingSpecial,
		MediaPlayerOpening,
		MediaPlayerBuffering,
		/// <summary>
		/// Counting up from 0x100 gives 0x104 here.
		/// </summary>
		MediaPlayerPlaying,
		MediaPlayerPaused,
		MediaPlayerStopped,
		MediaPlayerForward,
		MediaPlayerBackward,
		MediaPlayerEndReached,
		MediaPlayerEncounteredError,
		MediaPlayerTimeChanged,
		MediaPlayerPositionChanged,
		MediaPlayerSeekableChanged,
		MediaPlayerPausableChanged,
		MediaPlayerTitleChanged,
		MediaPlayerSnapshotTaken,
		MediaPlayerLengthChanged,
		MediaPlayerVout,
		MediaPlayerScrambledChanged,
		MediaPlayerESAdded,
		MediaPlayerESDeleted,
		MediaPlayerESSelected,
		MediaPlayerCorked,
		MediaPlayerUncorked,
		MediaPlayerMuted,
		MediaPlayerUnmuted,
		MediaPlayerAudioVolume,
		MediaPlayerAudioDevice,
		/// <summary>
		/// This is 29 past 0x100, which is 0x11D.
		/// </summary>
		MediaPlayerChapterChanged
	}
}
