using System;

namespace TELNERIO.VLC
{
	/// <summary>
	/// Payload holding the native pointer of the sub-item tree's item.
	/// </summary>
	public struct media_subitemtree_added
	{

		public IntPtr item;

	}
}
