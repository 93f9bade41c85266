/*
 * Wraps a native LibVLC media handle created on an existing instance from either a network
 * location or a local path; the finalizer releases it.
 */
using System;

namespace TELNERIO.VLC
{
    internal class LibVlcMedia
    {
        internal enum Type { Net, Local }

        Type _type;
        internal IntPtr pointer { get; private set; }
        /// <summary>
        /// Holding the instance keeps it from being collected, and its handle released, while this
        /// media object is reachable.
        /// </summary>
        LibVlcInstance _vlc;

        internal LibVlcMedia(Type type, LibVlcInstance vlc, IntPtr url)
        {
            _vlc = vlc;
            _type = type;
            if (type == Type.Net)
            {
                pointer = SafeNativeMethods.libvlc_media_new_location(vlc.pointer, url);
            }
            else if (Type.Local == type)
            {
                pointer = SafeNativeMethods.libvlc_media_new_path(vlc.pointer, url);
            }

            // This also catches a zero handle left when the type matches neither branch.
            if (IntPtr.Zero == pointer)
            {
                throw new NullReferenceException();
            }
        }

        ~LibVlcMedia()
        {
            dipose();
        }

        private void dipose()
        {
            if (IntPtr.Zero != pointer)
            {
                SafeNativeMethods.libvlc_media_release(pointer);
            }
        }
    }
}
