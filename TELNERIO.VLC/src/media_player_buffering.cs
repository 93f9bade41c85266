/*
 * Buffering event payload with a single float field, new_cache.
 */
namespace TELNERIO.VLC
{
	public struct media_player_buffering
	{

		public float new_cache;

	}
}
