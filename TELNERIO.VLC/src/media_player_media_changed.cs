/*
 * Payload holding the native pointer of the player's new media.
 */
using System;

namespace TELNERIO.VLC
{
	public struct media_player_media_changed
	{

		public IntPtr new_media;

	}
}
