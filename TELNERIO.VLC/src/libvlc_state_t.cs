/*
 * Playback states returned by libvlc_media_get_state; the values 6 and 7 are unassigned.
 */
namespace TELNERIO.VLC
{
	public enum libvlc_state_t
	{
		IDLE_CLOSE = 0,
		OPENING = 1,
		BUFFERING = 2,
		PLAYING = 3,
		PAUSED = 4,
		STOPPING = 5,
		ENDED = 8,
		ERROR = 9
	}
}
