/*
 * Logo overlay options numbered from 0 (enable) to 7 (position), used by the logo setters.
 */
namespace TELNERIO.VLC
{
	public enum libvlc_video_logo_option_t
	{
		libvlc_logo_enable,
		libvlc_logo_file,
		libvlc_logo_x,
		libvlc_logo_y,
		libvlc_logo_delay,
		libvlc_logo_repeat,
		libvlc_logo_opacity,
		libvlc_logo_position
	}
}
