/*
 * Marquee overlay options, numbered in declaration order from Enable 0 to Y 9, used by the marquee
 * setters.
 */
namespace TELNERIO.VLC
{
	public enum libvlc_video_marquee_option_t
	{
		libvlc_marquee_Enable = 0,
		libvlc_marquee_Text,
		libvlc_marquee_Color,
		libvlc_marquee_Opacity,
		libvlc_marquee_Position,
		libvlc_marquee_Refresh,
		libvlc_marquee_Size,
		libvlc_marquee_Timeout,
		libvlc_marquee_X,
		libvlc_marquee_Y
	}
}
