/*
 * libvlc_media_stats_t receives libvlc's per-media counters by ref from libvlc_media_get_stats.
 * Fields are laid out in declaration order, so adding, removing or reordering them breaks the
 * match with the native layout.
 */
namespace TELNERIO.VLC
{
	public struct libvlc_media_stats_t
	{
		public int i_read_bytes;
		public float f_input_bitrate;
		public int i_demux_read_bytes;
		public float f_demux_bitrate;
		public int i_demux_corrupted;
		public int i_demux_discontinuity;

		public int i_decoded_video;
		public int i_decoded_audio;

		public int i_displayed_pictures;
		public int i_lost_pictures;

		public int i_played_abuffers;
		public int i_lost_abuffers;

		public int i_sent_packets;
		public int i_sent_bytes;
		public float f_send_bitrate;

	}
}
