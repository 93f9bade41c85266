/*
 * Decodes H.264 or HEVC stream data through FFmpeg's send/receive API and hands each decoded
 * picture to a decode listener, a window drawer and a pending one-shot snapshot. The constructor
 * picks the codec and a matching stream normalizer. Init allocates the decoder context and frame
 * and must run before any decode call; Dispose releases them. Raw input goes straight to
 * DecodeFrame, while framed input goes through DecodeSdFrame, which strips a 9-byte header and
 * lets the normalizer decide what reaches DecodeFrame. Decoding and teardown share native pointers
 * and run under one lock; SnapShot only sets a path that a later frame uses.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Events;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.VideoDrawer;
using Calnevio.Decoder.StreamNormalized;
using Calnevio.Decoder.Wrapper.FFmpeg;

namespace Calnevio.Decoder.VideoDecoders.FFmpeg
{
    internal class FFmpeg : BaseVideoDecoder
    {
        /// <summary>
        /// Held by both DecodeFrame and Dispose, so decoding and the freeing of the native contexts
        /// do not interleave.
        /// </summary>
        private readonly object _decoderLocker = new object();

        private unsafe AVCodecParserContext* _pCodecParserCtx;

        private unsafe AVCodecContext* _pCodecContext;

        private unsafe AVFormatContext* _pFormatContext;

        private unsafe AVFrame* _pFrame;

        private unsafe AVPacket* _pPacket;

        /// <summary>
        /// Set for each frame to the YUV420P frame returned by the converter, and read only later
        /// in the same DecodeFrame call.
        /// </summary>
        private unsafe AVFrame* _pFrameYuv;

        private IntPtr _hwnd;
        private Control _control;
        private VideoDrawSizeMode _drawSizeMode;
        private IDrawer _drawer;
        /// <summary>
        /// Created lazily from the first decoded frame's size and pixel format, then reused for
        /// every later frame.
        /// </summary>
        private VideoFrameConverter _frameConverter;
        private IStreamNormalized _streamNormalized;
        private StreamSchedule _streamSchedule;
        /// <summary>
        /// Pending snapshot target: when non-null, the next frame that gets past the early exits in
        /// DecodeFrame is saved to this path, and the field is then cleared.
        /// </summary>
        private string _picFilePath;

        /// <summary>
        /// Init looks up both the decoder and the parser by this id, so any change has to happen
        /// before Init.
        /// </summary>
        public AVCodecID CodecId { get; set; }

        public FFmpeg(VideoCodecType videoCodecType)
        {
            RegisterBinaries("Decoders\\FFmpeg");
            // Any codec type other than H264 falls through to HEVC and its normalizer.
            if (videoCodecType == VideoCodecType.H264)
            {
                CodecId = AVCodecID.AV_CODEC_ID_H264;
                _streamNormalized = new H264Normalized();
            }
            else
            {
                CodecId = AVCodecID.AV_CODEC_ID_HEVC;
                _streamNormalized = new H265Normalized();
            }
            _streamSchedule = new StreamSchedule();
        }

        public override unsafe void Init(IntPtr windowHwnd, VideoDrawerType videoDrawerType = VideoDrawerType.Gdi, VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Resize)
        {
            _hwnd = windowHwnd;
            _drawSizeMode = drawSizeMode;

            // Without a window handle the decoder still runs and delivers frames only through
            // events. Control.FromHandle returns null for a handle that isn't a Windows Forms
            // control, and drawing is then skipped at decode time.
            if (windowHwnd != IntPtr.Zero)
            {
                _control = Control.FromHandle(windowHwnd);
                if (videoDrawerType != VideoDrawerType.None)
                {
                    _drawer = DrawerFactory.CreateDrawer(videoDrawerType);
                    _drawer.Init(windowHwnd, drawSizeMode);
                }
            }

            _pFormatContext = ffmpeg.avformat_alloc_context();
            _pFrame = ffmpeg.av_frame_alloc();

            var pCodec = ffmpeg.avcodec_find_decoder(CodecId);
            // A null decoder means FFmpeg has no decoder for CodecId. Init then throws before
            // IsInit is set, so decode calls keep failing at their init check.
            if ((IntPtr)pCodec == IntPtr.Zero)
            {
                throw new InvalidOperationException("选定的解码器当前未被支持。");
            }
            //解析器
            _pCodecParserCtx = ffmpeg.av_parser_init((int)CodecId);
            if ((IntPtr)_pCodecParserCtx == IntPtr.Zero)
            {
                throw new InvalidOperationException("初始化 Codec Parser 失败。");
            }
            //解码器
            _pCodecContext = ffmpeg.avcodec_alloc_context3(pCodec);
            // avcodec_open2 returns a negative code on failure, which ThrowExceptionIfError turns
            // into an exception carrying FFmpeg's message.
            ffmpeg.avcodec_open2(_pCodecContext, pCodec, null).ThrowExceptionIfError();

            // Dispose and both decode paths key off this flag.
            IsInit = true;
        }

        public override unsafe void DecodeFrame(IntPtr data, int length, long timeStamp = 0)
        {
            if (!IsInit)
            {
                throw new Exception("You must init decoder first!");
            }

            lock (_decoderLocker)
            {
                // Dispose nulls the context under the same lock. A call that passed the IsInit
                // check before teardown returns here instead of touching freed memory.
                if ((IntPtr)_pCodecContext == IntPtr.Zero)
                {
                    return;
                }

                // The packet lives on the stack for this call only and points straight at the
                // caller's buffer.
                AVPacket packet = new AVPacket();
                _pPacket = &packet;
                ffmpeg.av_init_packet(_pPacket);

                try
                {

                    // Listeners get a managed copy of the raw input before decoding, whether or
                    // not the decoder accepts it.
                    if (IsOnStreamNormalizedEventRegistered())
                    {
                        var bytes = new byte[length];
                        Marshal.Copy(data, bytes, 0, length);
                        OnStreamNormalized(new OnStreamNormalizedEventArgs(bytes, length));
                    }

                    _pPacket->data = (byte*)data;
                    _pPacket->size = length;
                    // A rejected packet ends the call without trying to receive a frame; the
                    // finally block still unreferences the packet.
                    bool isOk = ffmpeg.avcodec_send_packet(_pCodecContext, _pPacket) >= 0;
                    if (!isOk)
                    {
                        return;
                    }
                }
                finally
                {
                    ffmpeg.av_packet_unref(_pPacket);
                }

                // Each call receives at most one frame. A negative result, for instance when the
                // decoder needs more input, means nothing is delivered for this packet.
                if (ffmpeg.avcodec_receive_frame(_pCodecContext, _pFrame) < 0)
                {
                    return;
                }

                // With no window and no decode listener, the frame is decoded but not converted,
                // so a pending snapshot also waits until one of them is present.
                if ((_hwnd == IntPtr.Zero) && !IsOnDecodeCompleteEventRegistered())
                {
                    return;
                }

                Size size = new Size(_pCodecContext->width, _pCodecContext->height);
                // The converter is sized from the first frame and then kept; it maps the decoder's
                // native pixel format to planar YUV420P at the same size.
                if (_frameConverter == null)
                {
                    _frameConverter = new VideoFrameConverter(size, _pCodecContext->pix_fmt, size, AVPixelFormat.AV_PIX_FMT_YUV420P);
                }
                AVFrame targetFrame = _frameConverter.Convert(_pFrame);
                _pFrameYuv = &targetFrame;

                // The snapshot is written from the original decoded frame, not the YUV copy.
                // Errors while saving are swallowed and the path is cleared either way, so a
                // failed snapshot is dropped rather than retried.
                if (!string.IsNullOrEmpty(_picFilePath))
                {
                    try
                    {
                        this.FrameToImage(_picFilePath, _pFrame, _pCodecContext->pix_fmt, size.Width, size.Height);
                        if (IsOnSnapShotCompleteEventRegistered())
                        {
                            OnSnapShotComplete(new OnSnapShotCompleteEventArgs(_picFilePath, size.Width, size.Height));
                        }
                    }
                    catch (Exception)
                    {

                    }
                    _picFilePath = null;
                }

                if (IsOnDecodeCompleteEventRegistered())
                {
                    // Packed I420 takes width*height*3/2 bytes. For 1920x1080 that is 2073600 luma
                    // bytes plus 518400 each for U and V, 3110400 in all, copied as one block from
                    // the Y plane pointer.
                    var yLength = size.Width * size.Height;
                    var uLength = size.Width * size.Height / 4;
                    var vLength = uLength;
                    var bytes = new byte[yLength + uLength + vLength];
                    Marshal.Copy((IntPtr)_pFrameYuv->data[0], bytes, 0, bytes.Length);
                    OnDecodeComplete(new OnDecodeCompleteEventArgs(bytes, bytes.Length, size.Width, size.Height));
                }

                if ((_hwnd != IntPtr.Zero) && (_control != null))
                {
                    // The drawer gets the control's current size, the same I420 pointer and length
                    // as the event, and the picture size.
                    _drawer?.DrawFrame(_control.Width, _control.Height, (IntPtr)_pFrameYuv->data[0], size.Width * size.Height + (size.Width * size.Height / 4) * 2, size.Width, size.Height);
                }
            }

        }

        /// <summary>
        /// Copies the managed array to unmanaged memory for the pointer overload, then frees it
        /// once the synchronous decode returns.
        /// </summary>
        public override void DecodeFrame(byte[] bytes, long timeStamp = 0)
        {
            IntPtr dataPtr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, dataPtr, bytes.Length);
            this.DecodeFrame(dataPtr, bytes.Length, timeStamp);
            Marshal.FreeHGlobal(dataPtr);
        }

        public override void DecodeSdFrame(IntPtr data, int length, ConnectType connectType = ConnectType.P2P)
        {
            // Input shorter than the 9-byte header is dropped.
            if (data == IntPtr.Zero || length < 9)
            {
                return;
            }

            byte[] bytes = new byte[length];
            Marshal.Copy(data, bytes, 0, length);
            // Header layout: bytes 0-7 hold a 64-bit index read with BitConverter, byte 8 holds a
            // package type, and the payload starts at byte 9.
            long index = BitConverter.ToInt64(bytes, 0);
            int packageType = bytes[8];
            // Only distributed connections report the index to the stream scheduler.
            if (connectType == ConnectType.Distribute)
            {
                _streamSchedule?.Schedule(index);
            }

            // For length 109 the payload is bytes 9 to 108, so 100 bytes are copied into a fresh
            // unmanaged buffer.
            IntPtr normalizedDataPtr = Marshal.AllocHGlobal(length - 9);
            Marshal.Copy(bytes, 9, normalizedDataPtr, length - 9);
            if (_streamNormalized != null)
            {
                // The pointer is passed by ref, so the normalizer can substitute its own buffer. A
                // negative result skips the chunk; otherwise the returned length is decoded from
                // whatever the pointer now holds. No timestamp is passed, so it defaults to 0.
                int outLength = _streamNormalized.IsNeedDecode(ref normalizedDataPtr, length - 9);
                if (outLength >= 0)
                {
                    DecodeFrame(normalizedDataPtr, outLength);
                }
            }
            Marshal.FreeHGlobal(normalizedDataPtr);
        }

        public override void DecodeSdFrame(byte[] bytes, ConnectType connectType = ConnectType.P2P)
        {
            IntPtr dataPtr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, dataPtr, bytes.Length);
            DecodeSdFrame(dataPtr, bytes.Length, connectType);
            Marshal.FreeHGlobal(dataPtr);
        }

        public override void SnapShot(string picPath)
        {
            if (!IsInit)
            {
                throw new Exception("You must init decoder first!");
            }

            // A path without an extension gets .bmp appended, so "frame" becomes "frame.bmp". The
            // extension also picks the image format in FrameToImage.
            string extName = System.IO.Path.GetExtension(picPath)?.ToLower();
            if (string.IsNullOrEmpty(extName))
            {
                extName = ".bmp";
                picPath += extName;
            }
            // Nothing is captured here; the next frame that DecodeFrame converts writes the file
            // and clears this field.
            _picFilePath = picPath;
        }

        /// <summary>
        /// Converts the frame to BGR24 with a throwaway converter and wraps its pixel buffer in a
        /// GDI+ bitmap, whose Format24bppRgb layout stores bytes in B, G, R order. The bitmap
        /// borrows the converter's memory with row stride linesize[0], so it must be saved and
        /// disposed before the converter is, which the nested using blocks ensure. A .jpg/.jpeg,
        /// .gif or .png extension selects that format; anything else is written as BMP.
        /// </summary>
        private unsafe void FrameToImage(string path, AVFrame* pFrame, AVPixelFormat pixelFormat, int width, int height)
        {
            using (VideoFrameConverter converter = new VideoFrameConverter(new Size(width, height), pixelFormat, new Size(width, height), AVPixelFormat.AV_PIX_FMT_BGR24))
            {
                AVFrame targetFrame = converter.Convert(pFrame);
                using (Bitmap bitmap = new Bitmap(targetFrame.width, targetFrame.height, targetFrame.linesize[0], System.Drawing.Imaging.PixelFormat.Format24bppRgb, (IntPtr)targetFrame.data[0]))
                {
                    var extName = System.IO.Path.GetExtension(path)?.ToLower();
                    switch (extName)
                    {
                        case ".jpg":
                        case ".jpeg":
                            bitmap.Save(path, ImageFormat.Jpeg);
                            break;
                        case ".gif":
                            bitmap.Save(path, ImageFormat.Gif);
                            break;
                        case ".png":
                            bitmap.Save(path, ImageFormat.Png);
                            break;
                        default:
                            bitmap.Save(path, ImageFormat.Bmp);
                            break;
                    }
                }
            }
        }

        public override unsafe void Dispose()
        {
            // Dispose before Init, or a second Dispose, does nothing because IsInit is cleared
            // below.
            if (!IsInit)
            {
                return;
            }

            lock (_decoderLocker)
            {
                // Runs under the decode lock, so a frame in progress finishes before the contexts
                // are freed. Nulling each pointer afterwards makes a waiting DecodeFrame return at
                // its context check.
                _streamNormalized = null;
                _streamSchedule = null;
                ffmpeg.av_parser_close(_pCodecParserCtx);
                ffmpeg.av_frame_unref(_pFrame);
                ffmpeg.av_free(_pFrame);
                ffmpeg.avcodec_close(_pCodecContext);
                AVFormatContext* pAvFormatContext = _pFormatContext;
                // avformat_close_input takes a pointer to the pointer and nulls it, hence the
                // local copy.
                ffmpeg.avformat_close_input(&pAvFormatContext);
                _pCodecParserCtx = null;
                _pFrame = null;
                _pCodecContext = null;
                _pFormatContext = null;
                _pFrameYuv = null;
                IsInit = false;
                _frameConverter?.Dispose();
                _frameConverter = null;
                if (_drawer != null)
                {
                    _drawer.Dispose();
                    _drawer = null;
                }
            }
        }

    }
}
