/*
 * Payload carrying the new chapter index as a plain int.
 */
namespace TELNERIO.VLC
{
	public struct media_player_chapter_changed
	{

		public int new_chapter;
	}
}
