/*
 * Payload carrying the new playback position as a single float.
 */
namespace TELNERIO.VLC
{
	public struct media_player_position_changed
	{

		public float new_position;

	}
}
