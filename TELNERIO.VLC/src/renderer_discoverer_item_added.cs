using System;

namespace TELNERIO.VLC
{
	/// <summary>
	/// Renderer discoverer payload holding the added item's native pointer.
	/// </summary>
	public struct renderer_discoverer_item_added
	{

		public IntPtr item;

	}
}
