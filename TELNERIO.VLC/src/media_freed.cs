/*
 * Event payload holding the native pointer of the freed media.
 */
using System;

namespace TELNERIO.VLC
{
	public struct media_freed
	{

		public IntPtr md;

	}
}
