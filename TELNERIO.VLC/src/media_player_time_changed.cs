namespace TELNERIO.VLC
{
	/// <summary>
	/// Payload carrying the new playback time as a 64-bit value.
	/// </summary>
	public struct media_player_time_changed
	{

		public long new_time;

	}
}
