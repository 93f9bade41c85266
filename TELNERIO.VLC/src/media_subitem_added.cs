using System;

namespace TELNERIO.VLC
{
	/// <summary>
	/// Payload holding the native pointer of a newly added child item.
	/// </summary>
	public struct media_subitem_added
	{

		public IntPtr new_child;

	}
}
