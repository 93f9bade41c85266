using System;
using System.IO;
using System.Runtime.InteropServices;
using TalraLio.Shared.Helpers;

namespace TalraLio.Shared.Core
{
    /// <summary>
    /// Shared setup run once before the first SDK call: loads the native libraries from the given
    /// folder, so the imports bind to those copies. Null leaves them to the normal library search.
    /// </summary>
    public static class Core
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr LoadLibrary(string lpFileName);

        static readonly string[] Libraries = { "libValdeRen-pc-wrapper.dll", "libKJuni-pc-wrapper.dll", "UniPCMediaPlayer.dll" };
        static readonly object Lock = new object();
        static bool _initialized;

        public static void Initialize(string libraryPath = null)
        {
            lock (Lock)
            {
                if (_initialized)
                {
                    return;
                }
                if (libraryPath != null && PlatformHelper.IsWindows)
                {
                    foreach (var library in Libraries)
                    {
                        var path = Path.Combine(libraryPath, library);
                        if (LoadLibrary(path) == IntPtr.Zero)
                        {
                            throw new ValdeRenException($"Failed to load {path}, error {Marshal.GetLastWin32Error()}");
                        }
                    }
                }
                _initialized = true;
            }
        }
    }
}
