/*
 * Media list player payload holding the native pointer of the next item.
 */
using System;

namespace TELNERIO.VLC
{
	public struct media_list_player_next_item_set
	{

		public IntPtr item;

	}
}
