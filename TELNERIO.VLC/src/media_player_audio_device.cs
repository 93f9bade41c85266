/*
 * Audio device event payload holding two native pointers.
 */
using System;

namespace TELNERIO.VLC
{
	public struct media_player_audio_device
	{

		public IntPtr device;

		public IntPtr psz_instance_name;

	}
}
