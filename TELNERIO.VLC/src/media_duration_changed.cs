/*
 * Event payload carrying the media's new duration as a 64-bit value.
 */
namespace TELNERIO.VLC
{
	public struct media_duration_changed
	{

		public long new_duration;

	}
}
