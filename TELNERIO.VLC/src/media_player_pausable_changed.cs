/*
 * Payload carrying the pausable flag as an int rather than a bool.
 */
namespace TELNERIO.VLC
{public struct media_player_pausable_changed
	{

		public int new_pausable;

	}
}
