/*
 * Elementary stream kinds, where -1 marks unknown and audio starts at 0.
 */
namespace TELNERIO.VLC
{
	public enum libvlc_track_type_t
	{
		libvlc_track_unknown = -1,
		libvlc_track_audio = 0,
		libvlc_track_video = 1,
		libvlc_track_text = 2
	}
}
