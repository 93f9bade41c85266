/*
 * Wraps a native LibVLC media player handle created on an existing instance; the finalizer
 * releases it and then zeroes it so it is not released twice.
 */
using System;

namespace TELNERIO.VLC
{
    internal class LibVlcPlayer
    {
        internal IntPtr pointer { get; private set; }
        /// <summary>
        /// Kept so the instance stays reachable as long as this player is.
        /// </summary>
        LibVlcInstance _vlc;

        internal LibVlcPlayer(LibVlcInstance vlc)
        {
            _vlc = vlc;
            pointer = SafeNativeMethods.libvlc_media_player_new(vlc.pointer);
            if (IntPtr.Zero == pointer)
            {
                throw new NullReferenceException();
            }
        }

        ~LibVlcPlayer()
        {
            dipose();
        }

        private void dipose()
        {
            if (IntPtr.Zero != pointer)
            {
                SafeNativeMethods.libvlc_media_player_release(pointer);
                pointer = IntPtr.Zero;
            }
        }
    }
}
