using System;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper.FFmpeg.Native
{
    public static class FunctionLoader
    {
        /// <summary>
        /// Load a native function using the function name into a delegate
        /// </summary>
        /// <typeparam name="T">Type of the delegate to load the function into</typeparam>
        /// <param name="nativeLibraryHandle">Handle to the native library to be loaded</param>
        /// <param name="functionName">The name of the function to be loaded</param>
        /// <param name="throwOnError">True to throw an error when the function could not be loaded. False to ignore.</param>
        /// <returns>Function delegate of type T</returns>
        internal static T GetFunctionDelegate<T>(IntPtr nativeLibraryHandle, string functionName, bool throwOnError = true)
        {
            // Symbol lookup is per platform; IntPtr.Zero means the name was not exported.
            var nativeFunctionPointer = GetFunctionPointer(nativeLibraryHandle, functionName);
            if (nativeFunctionPointer == IntPtr.Zero)
            {
                // With throwOnError false a missing symbol gives default(T), which is null for a
                // delegate type, so callers must null-check before invoking.
                if (throwOnError)
                {
                    throw new EntryPointNotFoundException("Could not find the entrypoint for " + functionName + ".");
                }

                return default(T);
            }

            // T must be a delegate type, or this call throws.
            var d = Marshal.GetDelegateForFunctionPointer(nativeFunctionPointer, typeof(T));
            // The cast goes through object because T has no Delegate constraint, so the compiler
            // allows no direct cast from Delegate to T.
            return (T)(object)d;
        }

        private static IntPtr GetFunctionPointer(IntPtr nativeLibraryHandle, string functionName)
        {
            // The platform comes from the replaceable LibraryLoader.GetPlatformId.
            switch (LibraryLoader.GetPlatformId())
            {
                case PlatformID.MacOSX:
                    return MacNativeMethods.dlsym(nativeLibraryHandle, functionName);
                case PlatformID.Unix:
                    return LinuxNativeMethods.dlsym(nativeLibraryHandle, functionName);
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                    return WindowsNativeMethods.GetProcAddress(nativeLibraryHandle, functionName);
                default:
                    throw new PlatformNotSupportedException();
            }
        }
    }
}
