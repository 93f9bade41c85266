namespace TELNERIO.VLC
{
	/// <summary>
	/// Payload carrying the media's new state as a libvlc_state_t value.
	/// </summary>
	public struct media_state_changed
	{

		public libvlc_state_t new_state;

	}
}
