/*
 * Payload carrying the seekable flag as a plain int.
 */
namespace TELNERIO.VLC
{
	public struct media_player_seekable_changed
	{
		public int new_seekable;
	}
}
