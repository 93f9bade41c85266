/*
 * Media list payload pairing the added item's pointer with its list index.
 */
using System;

namespace TELNERIO.VLC
{
	public struct media_list_item_added
	{

		public IntPtr item;

		public int index;

	}
}
