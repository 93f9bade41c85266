/*
 * Mirrors libvlc's event record: its type, the sending object's pointer, then the payload.
 */
using System;

namespace TELNERIO.VLC
{
	public struct libvlc_event_t
	{
		public EventType type;

		public IntPtr p_obj;

		public MediaDescriptorUnion MediaDescriptor;

	}
}
