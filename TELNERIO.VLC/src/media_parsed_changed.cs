/*
 * Payload carrying the media's new parse status as a raw int.
 */
namespace TELNERIO.VLC
{
	public struct media_parsed_changed
	{

		public int new_status;

	}
}
