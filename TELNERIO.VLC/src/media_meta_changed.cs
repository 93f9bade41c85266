/*
 * Payload naming which metadata key changed, as a libvlc_meta_t value.
 */
namespace TELNERIO.VLC
{
	public struct media_meta_changed
	{

		public libvlc_meta_t meta_type;

	}
}
