/*
 * Elementary stream payload holding a track type and the stream's int id.
 */
namespace TELNERIO.VLC
{
	public struct media_player_es_changed
	{

		public libvlc_track_type_t i_type;

		public int i_id;

	}
}
