/*
 * Payload carrying the scrambled flag as a plain int.
 */
namespace TELNERIO.VLC
{
	public struct media_player_scrambled_changed
	{

		public int new_scrambled;

	}
}
