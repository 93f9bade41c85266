/*
 * Wraps the native log context as a single pointer field.
 */
using System;

namespace TELNERIO.VLC
{
	public struct libvlc_log_t
	{
		public IntPtr _instance;
	}
}
