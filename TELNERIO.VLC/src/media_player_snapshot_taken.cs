using System;

namespace TELNERIO.VLC
{
	/// <summary>
	/// Payload holding a native pointer to the snapshot's file name string.
	/// </summary>
	public struct media_player_snapshot_taken
	{

		public IntPtr psz_filename;

	}
}
