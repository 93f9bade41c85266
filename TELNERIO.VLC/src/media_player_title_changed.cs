namespace TELNERIO.VLC
{
	/// <summary>
	/// Payload carrying the new title index as a plain int.
	/// </summary>
	public struct media_player_title_changed
	{
		public int new_title;
	}
}
