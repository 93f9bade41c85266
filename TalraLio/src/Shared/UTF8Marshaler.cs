/*
 * Converts between managed strings and null-terminated UTF-8 buffers in unmanaged memory for
 * interop calls. The runtime gets the shared instance through GetInstance and calls
 * MarshalManagedToNative to allocate a buffer. It then calls CleanUpNativeData, which frees that
 * buffer with FreeHGlobal to match the AllocHGlobal allocation. The native-to-managed direction
 * reads bytes up to the first zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace TalraLio.Shared
{
    public class UTF8Marshaler : ICustomMarshaler
    {
        private static UTF8Marshaler instance = new UTF8Marshaler();

        public void CleanUpManagedData(Object managedObj)
        {
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshal.FreeHGlobal(pNativeData);
        }

        public int GetNativeDataSize()
        {
            // Minus one means there is no fixed native size, since each buffer is as long as its
            // string.
            return -1;
        }

        public IntPtr MarshalManagedToNative(Object managedObj)
        {
            if (managedObj == null)
            {
                return IntPtr.Zero;
            }

            if (!(managedObj is string))
            {
                throw new InvalidOperationException();
            }

            byte[] strbytes = Encoding.UTF8.GetBytes(managedObj as string);
            // One extra byte holds the terminator; for example, "é" encodes to 2 bytes, so 3 are
            // allocated.
            IntPtr buffer = Marshal.AllocHGlobal(strbytes.Length + 1);
            Marshal.Copy(strbytes, 0, buffer, strbytes.Length);

            // write the terminating null
            Marshal.WriteByte(buffer, strbytes.Length, 0);

            return buffer;
        }

        public Object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }

            List<byte> bytes = new List<byte>();
            // The loop has no length limit, so it depends on the native buffer containing a zero
            // byte.
            for (int offset = 0; ; offset++)
            {
                byte b = Marshal.ReadByte(pNativeData, offset);

                if (b == 0)
                {
                    break;
                }

                bytes.Add(b);
            }

            // The bytes are decoded all at once, so multibyte characters are rebuilt whole.
            return Encoding.UTF8.GetString(bytes.ToArray(), 0, bytes.Count);
        }

        /// <summary>
        /// Factory method for creating an instance of this marshaler.
        /// </summary>
        /// <param name="cookie">Operation specific input. Not used.</param>
        /// <returns>An instance of this marshaler.</returns>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }
    }
}
