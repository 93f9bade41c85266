/*
 * Payload pairing a media list item pointer with its int index.
 */
using System;

namespace TELNERIO.VLC
{
	public struct media_list_will_add_item
	{

		public IntPtr item;

		public int index;

	}
}
