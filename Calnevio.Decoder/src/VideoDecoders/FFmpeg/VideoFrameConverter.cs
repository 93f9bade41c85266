/*
 * Builds one swscale context and one unmanaged destination buffer up front. av_image_fill_arrays
 * splits that buffer into the plane pointers and line sizes kept in _dstData and _dstLinesize,
 * which every Convert reuses. The frames that Convert returns point into that buffer, so they must
 * not be used after Dispose frees it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Wrapper.FFmpeg;

namespace Calnevio.Decoder.VideoDecoders.FFmpeg
{
    /// <summary>
    /// Scales and converts decoded frames into one fixed size and pixel format. The converted
    /// picture lies in one buffer owned by the converter, planes back to back with no row padding,
    /// and is overwritten by the next Convert.
    /// </summary>
    internal sealed unsafe class VideoFrameConverter : IDisposable
    {
        private readonly SwsContext* _pConvertContext;
        private readonly IntPtr _convertedFrameBuffer;
        private readonly Size _destinationSize;
        private byte_ptrArray8 _dstData;
        private int_array8 _dstLinesize;

        public VideoFrameConverter(Size sourceSize, AVPixelFormat sourcePixelFormat, Size destinationSize, AVPixelFormat destinationPixelFormat)
        {
            _destinationSize = destinationSize;
            // Source size and format are fixed here, so each frame passed to Convert must match
            // them.
            _pConvertContext = ffmpeg.sws_getContext(sourceSize.Width, sourceSize.Height, sourcePixelFormat,
                destinationSize.Width, destinationSize.Height, destinationPixelFormat,
                ffmpeg.SWS_FAST_BILINEAR, null, null, null);
            if (_pConvertContext == null)
            {
                throw new ApplicationException("Could not initialize the conversion context.");
            }

            // Alignment 1 sizes the buffer exactly for rows without padding, matching the
            // fill_arrays call below.
            var bufferSize = ffmpeg.av_image_get_buffer_size(destinationPixelFormat, destinationSize.Width, destinationSize.Height, 1);
            _convertedFrameBuffer = Marshal.AllocHGlobal(bufferSize);
            // The arrays are fields of a heap object, so they are pinned while FFmpeg writes into
            // them.
            fixed (byte_ptrArray8* pData = &_dstData)
            fixed (int_array8* pLinesize = &_dstLinesize)
            {
                ffmpeg.av_image_fill_arrays((byte**)pData, (int*)pLinesize, (byte*)_convertedFrameBuffer,
                    destinationPixelFormat, destinationSize.Width, destinationSize.Height, 1);
            }
        }

        public AVFrame Convert(AVFrame* sourceFrame)
        {
            fixed (byte_ptrArray8* pData = &_dstData)
            fixed (int_array8* pLinesize = &_dstLinesize)
            {
                ffmpeg.sws_scale(_pConvertContext, (byte**)&sourceFrame->data, (int*)&sourceFrame->linesize, 0,
                    sourceFrame->height, (byte**)pData, (int*)pLinesize);
            }

            // Only data, linesize, width and height are set; every other field of the returned
            // frame keeps its default.
            return new AVFrame
            {
                data = _dstData,
                linesize = _dstLinesize,
                width = _destinationSize.Width,
                height = _destinationSize.Height
            };
        }

        public void Dispose()
        {
            Marshal.FreeHGlobal(_convertedFrameBuffer);
            ffmpeg.sws_freeContext(_pConvertContext);
        }
    }
}
