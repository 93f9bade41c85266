namespace TELNERIO.VLC
{
	/// <summary>
	/// Payload carrying a single int count for the video output event.
	/// </summary>
	public struct media_player_vout_changed
	{
		public int new_count;
	}
}
