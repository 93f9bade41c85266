using System;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper.FFmpeg.Native
{
    /// <summary>
    /// Tells which platform the loader works for; replaceable through LibraryLoader.GetPlatformId.
    /// </summary>
    public delegate PlatformID GetPlatformId();

    /// <summary>
    /// Builds the file name of a native library from its name and major version.
    /// </summary>
    public delegate string GetNativeLibraryName(string libraryName, int version);

    internal static class WindowsNativeMethods
    {
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);
    }

    internal static class LinuxNativeMethods
    {
        [DllImport("libdl.so.2")]
        public static extern IntPtr dlopen(string fileName, int flag);

        [DllImport("libdl.so.2")]
        public static extern IntPtr dlsym(IntPtr handle, string symbol);
    }

    internal static class MacNativeMethods
    {
        [DllImport("libdl")]
        public static extern IntPtr dlopen(string fileName, int flag);

        [DllImport("libdl")]
        public static extern IntPtr dlsym(IntPtr handle, string symbol);
    }
}
