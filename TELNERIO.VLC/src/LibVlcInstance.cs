/*
 * Owns a native LibVLC instance handle: the constructor creates it from an argument pointer and
 * count, and the finalizer releases it when the object is collected.
 */
using System;

namespace TELNERIO.VLC
{
    internal class LibVlcInstance
    {
        internal IntPtr pointer { get; private set; }

        internal LibVlcInstance(IntPtr argv, int argc)
        {
            pointer = SafeNativeMethods.libvlc_new(argc, argv);
            if (IntPtr.Zero == pointer)
            {
                // A zero handle means native creation failed, so no object is returned.
                throw new NullReferenceException();
            }
        }

        ~LibVlcInstance()
        {
            dipose();
        }

        private void dipose()
        {
            if (IntPtr.Zero != pointer)
            {
                SafeNativeMethods.libvlc_release(pointer);
                pointer = IntPtr.Zero;
            }
        }
    }
}
