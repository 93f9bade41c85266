/*
 * Payload carrying the player's new length as a 64-bit value.
 */
namespace TELNERIO.VLC
{
	public struct media_player_length_changed
	{

		public long new_length;

	}
}
