/*
 * Teletext keys, numbered in declaration order from 0 (red) to 4 (index).
 */
namespace TELNERIO.VLC
{
	public enum libvlc_teletext_key_t
	{
		libvlc_teletext_key_red,
		libvlc_teletext_key_green,
		libvlc_teletext_key_yellow,
		libvlc_teletext_key_blue,
		libvlc_teletext_key_index
	}
}
