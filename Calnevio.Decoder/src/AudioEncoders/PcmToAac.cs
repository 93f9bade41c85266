/*
 * Turns interleaved signed 16-bit PCM into encoded AAC frames using FFmpeg. Create must run first:
 * it opens the AAC encoder for planar float samples and allocates one unmanaged sample buffer,
 * which it binds to a reusable frame. It also sets up a resampler that converts S16 to planar
 * float at the same rate and layout. Each Encode call copies its PCM into unmanaged memory,
 * converts it into that shared buffer and encodes the frame, returning the packet bytes or null.
 * Close releases the resampler, frame, codec context and buffer, so no call may follow it.
 */
using System;
using Calnevio.Decoder.VideoDecoders.FFmpeg;
using Calnevio.Decoder.Wrapper.FFmpeg;

namespace Calnevio.Decoder.AudioEncoders
{
    unsafe class PcmToAac
    {
        private readonly int _bitrate = 64000;
        private readonly AVCodecID _codecId = AVCodecID.AV_CODEC_ID_AAC;
        private int _bufferSize;
        /// <summary>
        /// Unmanaged planar-float buffer that receives resampler output and backs the frame's
        /// planes; owned here and freed in Close.
        /// </summary>
        private nint _buffer;
        private AVFrame* _avFrame;
        private int _samplesPerSec;
        private int _bitsPerSample;
        private int _channels;
        /// <summary>
        /// FFmpeg channel layout mask; it is used for both the encoder and both sides of the
        /// resampler, so no remixing takes place.
        /// </summary>
        private int _channelLayout;
        private AVCodecContext* _pCodecCtx;
        private SwrContext* _swrCtx;

        public int Create(int samplesPerSec = 8000, int bitsPerSample = 16, int channels = 1)
        {
            // Only one or two channels are accepted, because the layout below is chosen between
            // mono and stereo alone.
            if (channels < 1 || channels > 2)
            {
                throw new Exception("Only support mono and stereo!");
            }

            _samplesPerSec = samplesPerSec;
            _bitsPerSample = bitsPerSample;
            _channels = channels;
            if (_channels == 1)
            {
                _channelLayout = ffmpeg.AV_CH_LAYOUT_MONO;
            }
            else
            {
                _channelLayout = ffmpeg.AV_CH_LAYOUT_STEREO;
            }
            var pCodec = ffmpeg.avcodec_find_encoder(_codecId);
            if (null == pCodec)
            {
                throw new InvalidOperationException("AAC is not supported...");
            }

            _pCodecCtx = ffmpeg.avcodec_alloc_context3(pCodec);
            _pCodecCtx->codec_id = _codecId;
            _pCodecCtx->codec_type = AVMediaType.AVMEDIA_TYPE_AUDIO;
            // The encoder is opened for planar float, which is why Encode has to pass every input
            // through the S16-to-planar-float resampler.
            _pCodecCtx->sample_fmt = AVSampleFormat.AV_SAMPLE_FMT_FLTP;
            _pCodecCtx->sample_rate = _samplesPerSec;
            _pCodecCtx->channel_layout = (ulong)(_channelLayout);
            // The channel count comes from the layout mask: 1 for mono, 2 for stereo.
            _pCodecCtx->channels = ffmpeg.av_get_channel_layout_nb_channels(_pCodecCtx->channel_layout);
            _pCodecCtx->bit_rate = _bitrate;

            var ret = ffmpeg.avcodec_open2(_pCodecCtx, pCodec, null);
            if (ret < 0)
            {
                throw new Exception(FFmpegHelper.av_strerror(ret));
            }
            _avFrame = ffmpeg.av_frame_alloc();
            // The frame holds exactly one encoder frame, so each Encode call produces at most one
            // frame's worth of samples.
            _avFrame->nb_samples = _pCodecCtx->frame_size;
            _avFrame->format = (int)(_pCodecCtx->sample_fmt);
            // With alignment 1 there is no padding, so the size is channels × frame_size × 4 bytes
            // per float sample; mono with a 1024-sample frame gives 4096.
            _bufferSize = ffmpeg.av_samples_get_buffer_size(null, _pCodecCtx->channels, _pCodecCtx->frame_size, _pCodecCtx->sample_fmt, 1);
            _buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(_bufferSize);
            // This points the frame's plane pointers into _buffer, so writing into _buffer fills
            // the frame without copying.
            ffmpeg.avcodec_fill_audio_frame(_avFrame, _pCodecCtx->channels, _pCodecCtx->sample_fmt, (byte*)(_buffer), _bufferSize, 1);

            _swrCtx = ffmpeg.swr_alloc();
            ffmpeg.av_opt_set_int(_swrCtx, "in_channel_layout", _channelLayout, 0);
            ffmpeg.av_opt_set_int(_swrCtx, "out_channel_layout", _channelLayout, 0);
            ffmpeg.av_opt_set_int(_swrCtx, "in_sample_rate", _samplesPerSec, 0);
            ffmpeg.av_opt_set_int(_swrCtx, "out_sample_rate", _samplesPerSec, 0);
            ffmpeg.av_opt_set_sample_fmt(_swrCtx, "in_sample_fmt", AVSampleFormat.AV_SAMPLE_FMT_S16, 0);
            ffmpeg.av_opt_set_sample_fmt(_swrCtx, "out_sample_fmt", AVSampleFormat.AV_SAMPLE_FMT_FLTP, 0);
            ffmpeg.swr_init(_swrCtx);

            // The result is the number of S16 input bytes that fills one frame: mono 4096 / 2 =
            // 2048 = 1024 samples × 2 bytes; stereo 8192 / 2 = 4096 = 1024 × 2 channels × 2 bytes.
            return _bufferSize / 2;
        }

        public byte[] Encode(byte[] bytes)
        {
            AVPacket pkt;
            // The packet is unreferenced at the end on every path, including when nothing is
            // encoded.
            ffmpeg.av_new_packet(&pkt, _bufferSize);

            byte[] data = null;

            // Input is copied into unmanaged memory so the resampler gets a stable pointer; it is
            // freed before returning.
            nint pcmPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(bytes.Length);
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, pcmPtr, bytes.Length);

            byte* pSrcBytes = (byte*)pcmPtr;
            byte* pDestBytes = (byte*)(_buffer);
            // One plane pointer per channel; the planes lie back to back in the sample buffer.
            byte** destPlanes = stackalloc byte*[2];
            destPlanes[0] = pDestBytes;
            destPlanes[1] = pDestBytes + _bufferSize / _channels;
            byte** srcPlanes = &pSrcBytes;
            // The sample count per channel is capped by the input length; for example, 2048 mono
            // bytes give min(4096 / 4, 2048 / 2) = 1024.
            var inSamples = Math.Min(_bufferSize / 4, bytes.Length / (2 * _channels));
            var ret = ffmpeg.swr_convert(_swrCtx, destPlanes, _bufferSize, srcPlanes, inSamples);
            if (ret > 0)
            {
                // Plane 0 is pointed back at the start of the shared buffer before encoding.
                _avFrame->data[0] = (byte*)(_buffer);
                // Every frame is given timestamp 0.
                _avFrame->pts = 0;
                var receivePackage = 0;
                // receivePackage is set only when the encoder emits a packet, and it may hold
                // frames back first, so a successful conversion can still return null.
                var encodeResult = ffmpeg.avcodec_encode_audio2(_pCodecCtx, &pkt, _avFrame, &receivePackage);
                if (encodeResult == 0 && receivePackage == 1)
                {
                    data = new byte[pkt.size];
                    System.Runtime.InteropServices.Marshal.Copy((IntPtr)pkt.data, data, 0, pkt.size);
                }
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(pcmPtr);
            ffmpeg.av_packet_unref(&pkt);

            return data;
        }

        public void Close()
        {
            ffmpeg.swr_close(_swrCtx);
            // Cleared so the released resampler is not used again.
            _swrCtx = null;

            ffmpeg.av_frame_unref(_avFrame);
            ffmpeg.av_free(_avFrame);
            ffmpeg.avcodec_close(_pCodecCtx);     
            ffmpeg.av_free(_pCodecCtx);

            // The guard, plus resetting to zero, keeps a second Close from freeing the buffer
            // twice.
            if (_buffer != 0)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_buffer);
                _buffer = 0;
            }
        }
    }
}
