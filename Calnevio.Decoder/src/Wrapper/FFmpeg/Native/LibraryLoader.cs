/*
 * Builds native library file names for each platform and loads them with dlopen on macOS and Unix
 * or LoadLibrary on Windows, returning the raw handle. Both the name format and the loader choice
 * go through the replaceable GetPlatformId delegate, so swapping it changes every later name and
 * load.
 */
using System;
using System.IO;

namespace Calnevio.Decoder.Wrapper.FFmpeg.Native
{
    public static class LibraryLoader
    {
        public static GetPlatformId GetPlatformId;
        public static GetNativeLibraryName GetNativeLibraryName;

        static LibraryLoader()
        {
            GetPlatformId = () => Environment.OSVersion.Platform;
            // For libraryName avcodec and version 58 this gives libavcodec.58.dylib,
            // libavcodec.so.58 or avcodec-58.dll.
            GetNativeLibraryName = (libraryName, version) =>
            {
                switch (GetPlatformId())
                {
                    case PlatformID.MacOSX:
                        return string.Format("lib{0}.{1}.dylib", libraryName, version);
                    case PlatformID.Unix:
                        return string.Format("lib{0}.so.{1}", libraryName, version);
                    case PlatformID.Win32S:
                    case PlatformID.Win32Windows:
                    case PlatformID.Win32NT:
                        return string.Format("{0}-{1}.dll", libraryName, version);
                    default:
                        throw new PlatformNotSupportedException();
                }
            };
        }

        public static IntPtr LoadNativeLibrary(string path, string libraryName, int version)
        {
            var nativeLibraryName = GetNativeLibraryName(libraryName, version);
            // path is joined with the built name, and the string overload below takes the result
            // as the full path to load.
            var libraryPath = Path.Combine(path, nativeLibraryName);
            return LoadNativeLibrary(libraryPath);
        }

        public static IntPtr LoadNativeLibrary(string libraryName)
        {
            // RTLD_NOW makes dlopen resolve every symbol at load time; the handle returned is zero
            // on failure and is not checked here.
            const int RTLD_NOW = 2;

            switch (GetPlatformId())
            {
                case PlatformID.MacOSX:
                    return MacNativeMethods.dlopen(libraryName, RTLD_NOW);
                case PlatformID.Unix:
                    return LinuxNativeMethods.dlopen(libraryName, RTLD_NOW);
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                    return WindowsNativeMethods.LoadLibrary(libraryName);
                default:
                    throw new PlatformNotSupportedException();
            }
        }
    }
}
