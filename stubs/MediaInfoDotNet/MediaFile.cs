// Stand-in for MediaInfoDotNet (MediaInfoDotNet.dll), which NuGet does not serve here: the media
// file reader CyveNo's cloud-radio screens ask for the duration and size of an audio file. Like
// the real wrapper it asks the native MediaInfo library (MediaInfo.dll on Windows, Debian's
// libmediainfo.so.0 elsewhere, mapped in MediaInfoDotNet.dll.config).
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace MediaInfoDotNet
{
    public class MediaFile
    {
        private readonly GeneralStream _general;

        /// <summary>Reads the file's general stream; an unreadable file gives zero values.</summary>
        public MediaFile(string filePath)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");
            FilePath = filePath;
            var handle = NativeMethods.MediaInfoA_New();
            try
            {
                NativeMethods.MediaInfoA_Option(handle, Utf8("CharSet"), Utf8("UTF-8"));
                var opened = NativeMethods.MediaInfoA_Open(handle, Utf8(filePath)) != UIntPtr.Zero;
                _general = new GeneralStream(
                    opened ? (int)ParseNumber(Get(handle, "Duration")) : 0,
                    opened ? (long)ParseNumber(Get(handle, "FileSize")) : 0);
                if (opened) NativeMethods.MediaInfoA_Close(handle);
            }
            finally
            {
                NativeMethods.MediaInfoA_Delete(handle);
            }
        }

        public string FilePath { get; private set; }

        public GeneralStream General
        {
            get { return _general; }
        }

        private static string Get(IntPtr handle, string parameter)
        {
            var result = NativeMethods.MediaInfoA_Get(handle, StreamGeneral, UIntPtr.Zero, Utf8(parameter), InfoText, InfoName);
            if (result == IntPtr.Zero) return string.Empty;
            var length = 0;
            while (Marshal.ReadByte(result, length) != 0) length++;
            var bytes = new byte[length];
            Marshal.Copy(result, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>MediaInfo gives numbers as text, durations in milliseconds, some with decimals.</summary>
        private static double ParseNumber(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }

        private const int StreamGeneral = 0;
        private const int InfoName = 0;
        private const int InfoText = 1;

        private static class NativeMethods
        {
            private const string Library = "MediaInfo";

            [DllImport(Library)]
            public static extern IntPtr MediaInfoA_New();

            [DllImport(Library)]
            public static extern void MediaInfoA_Delete(IntPtr handle);

            [DllImport(Library)]
            public static extern UIntPtr MediaInfoA_Open(IntPtr handle, byte[] fileName);

            [DllImport(Library)]
            public static extern void MediaInfoA_Close(IntPtr handle);

            [DllImport(Library)]
            public static extern IntPtr MediaInfoA_Option(IntPtr handle, byte[] option, byte[] value);

            [DllImport(Library)]
            public static extern IntPtr MediaInfoA_Get(IntPtr handle, int streamKind, UIntPtr streamNumber, byte[] parameter, int kindOfInfo, int kindOfSearch);
        }
    }

    public class GeneralStream
    {
        internal GeneralStream(int duration, long size)
        {
            Duration = duration;
            Size = size;
        }

        /// <summary>Play time in milliseconds.</summary>
        public int Duration { get; private set; }

        /// <summary>File size in bytes.</summary>
        public long Size { get; private set; }
    }
}
