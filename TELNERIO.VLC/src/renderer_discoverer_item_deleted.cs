using System;

namespace TELNERIO.VLC
{
	/// <summary>
	/// Renderer discoverer payload holding the deleted item's native pointer.
	/// </summary>
	public struct renderer_discoverer_item_deleted
	{

		public IntPtr item;

	}
}
