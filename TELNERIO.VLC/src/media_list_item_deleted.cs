/*
 * Media list payload pairing the deleted item's pointer with its list index.
 */
using System;

namespace TELNERIO.VLC
{
	public struct media_list_item_deleted
	{

		public IntPtr item;

		public int index;

	}
}
