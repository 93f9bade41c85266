/*
 * Video adjust options numbered from Enable 0 to Gamma 5, used by the adjust setters.
 */
namespace TELNERIO.VLC
{
	public enum libvlc_video_adjust_option_t
	{
		libvlc_adjust_Enable = 0,
		libvlc_adjust_Contrast,
		libvlc_adjust_Brightness,
		libvlc_adjust_Hue,
		libvlc_adjust_Saturation,
		libvlc_adjust_Gamma
	}
}
