using System;

namespace TELNERIO.VLC
{
    /// <summary>
    /// Payload holding two native string pointers: the media name and the instance name.
    /// </summary>
    public struct vlm_media_event
    {

        public IntPtr psz_media_name;

        public IntPtr psz_instance_name;
    }
}
