using System;
using System.Collections.Generic;
using Calnevio.Decoder.Wrapper.FFmpeg.Native;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// Entry point of the FFmpeg binding: constants, and the loading of the native libraries that
    /// the functions in ffmpeg.functions.cs are bound from on first call.
    /// </summary>
    public static unsafe partial class ffmpeg
    {
        public const int AV_CH_FRONT_LEFT = 0x1;
        public const int AV_CH_FRONT_RIGHT = 0x2;
        public const int AV_CH_FRONT_CENTER = 0x4;
        public const int AV_CH_LAYOUT_MONO = AV_CH_FRONT_CENTER;
        public const int AV_CH_LAYOUT_STEREO = AV_CH_FRONT_LEFT | AV_CH_FRONT_RIGHT;
        public const int AV_INPUT_BUFFER_PADDING_SIZE = 64;
        public const int AVFMT_NOFILE = 0x1;
        public const int AVIO_FLAG_WRITE = 2;
        public const int SWS_FAST_BILINEAR = 1;

        /// <summary>
        /// AVERROR_EOF, FFERRTAG('E','O','F',' ').
        /// </summary>
        public static readonly int AVERROR_EOF = -('E' | ('O' << 8) | ('F' << 16) | (' ' << 24));

        /// <summary>
        /// errno EAGAIN, which differs on macOS.
        /// </summary>
        public static readonly int EAGAIN;

        /// <summary>
        /// Major versions of the FFmpeg 5.1 libraries whose layouts the structs here follow:
        /// avcodec-59.dll on Windows, libavcodec.so.59 on Linux.
        /// </summary>
        public static readonly Dictionary<string, int> LibraryVersionMap = new Dictionary<string, int>
        {
            { "avcodec", 59 },
            { "avformat", 59 },
            { "avutil", 57 },
            { "swresample", 4 },
            { "swscale", 6 },
        };

        private static readonly Dictionary<string, IntPtr> LoadedLibraries = new Dictionary<string, IntPtr>();

        static ffmpeg()
        {
            EAGAIN = LibraryLoader.GetPlatformId() == PlatformID.MacOSX ? 35 : 11;
            RootPath = string.Empty;
        }

        /// <summary>
        /// Folder the libraries are loaded from; empty leaves the search to the system (the
        /// folder set by SetDllDirectory on Windows, the linker's search path elsewhere).
        /// </summary>
        public static string RootPath { get; set; }

        public static int AVERROR(int error)
        {
            return -error;
        }

        /// <summary>
        /// Loads a library once per process and hands back its handle.
        /// </summary>
        public static IntPtr GetOrLoadLibrary(string libraryName)
        {
            lock (LoadedLibraries)
            {
                IntPtr handle;
                if (LoadedLibraries.TryGetValue(libraryName, out handle))
                {
                    return handle;
                }

                var version = LibraryVersionMap[libraryName];
                handle = LibraryLoader.LoadNativeLibrary(RootPath, libraryName, version);
                if (handle == IntPtr.Zero)
                {
                    throw new DllNotFoundException("Unable to load " + LibraryLoader.GetNativeLibraryName(libraryName, version) + ".");
                }

                LoadedLibraries.Add(libraryName, handle);
                return handle;
            }
        }

        private static T Bind<T>(ref T function, string libraryName, string functionName) where T : class
        {
            return function ?? (function = FunctionLoader.GetFunctionDelegate<T>(GetOrLoadLibrary(libraryName), functionName));
        }
    }
}
