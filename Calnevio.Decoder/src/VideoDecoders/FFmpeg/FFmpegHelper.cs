/*
 * Turns FFmpeg's negative error codes into readable messages and exceptions.
 */
using System;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Wrapper.FFmpeg;

namespace Calnevio.Decoder.VideoDecoders.FFmpeg
{
    internal static class FFmpegHelper
    {
        public static unsafe string av_strerror(int error)
        {
            var bufferSize = 1024;
            var buffer = stackalloc byte[bufferSize];
            ffmpeg.av_strerror(error, buffer, (ulong)bufferSize);
            return Marshal.PtrToStringAnsi((IntPtr)buffer);
        }

        /// <summary>
        /// Returns non-negative codes unchanged so a call can be wrapped inline, as Init does with
        /// avcodec_open2. Any negative code throws with the text av_strerror writes into a
        /// 1024-byte stack buffer.
        /// </summary>
        public static int ThrowExceptionIfError(this int error)
        {
            if (error < 0)
            {
                throw new ApplicationException(av_strerror(error));
            }
            return error;
        }
    }
}
