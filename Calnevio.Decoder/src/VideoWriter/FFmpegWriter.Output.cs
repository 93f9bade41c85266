/*
 * Init allocates a muxer context from the file name, adds the video stream and then the AAC
 * stream, opens the file if the format needs one, and writes the header. Close undoes these steps
 * in reverse under _writeLock. _isInit is set only after the header succeeds, so Close writes a
 * trailer only for a fully opened file, while _paramSet is freed on every call.
 */
using Calnevio.Decoder.AudioEncoders;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Utils;
using Calnevio.Decoder.VideoDecoders.FFmpeg;
using Calnevio.Decoder.Wrapper.FFmpeg;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.VideoWriter
{
    public partial class FFmpegWriter
    {
        /// <summary>
        /// Opens the output file, its container chosen by the file name: a video stream carried
        /// as it comes (H.264 or H.265, the joined parameter sets as its extradata, 1/90000 time
        /// base) and an AAC stream fed by WriteAudio (16-bit mono PCM at 8000 Hz, encoded by
        /// PcmToAac in buffers of _pcmPerBufferSize bytes).
        /// </summary>
        private unsafe void Init()
        {
            AVFormatContext* pFormatContext = null;
            // With no format given, FFmpeg picks the container from the extension of _fileName; an
            // error is thrown through ThrowExceptionIfError.
            ffmpeg.avformat_alloc_output_context2(&pFormatContext, null, null, _fileName).ThrowExceptionIfError();
            // A local is used because the address of a field of a heap object cannot be taken
            // without pinning.
            _pFormatContext = pFormatContext;

            _pVideoStream = ffmpeg.avformat_new_stream(_pFormatContext, null);
            AVCodecParameters* videoPar = _pVideoStream->codecpar;
            videoPar->codec_type = AVMediaType.AVMEDIA_TYPE_VIDEO;
            // Any codec type other than H264 is written as HEVC.
            videoPar->codec_id = _videoCodecType == VideoCodecType.H264 ? AVCodecID.AV_CODEC_ID_H264 : AVCodecID.AV_CODEC_ID_HEVC;
            videoPar->format = (int)AVPixelFormat.AV_PIX_FMT_YUV420P;
            videoPar->width = _width;
            videoPar->height = _height;
            SetExtradata(videoPar, (byte*)_paramSet, _paramSetLength);
            // avformat_write_header may replace this time base with one the container supports.
            _pVideoStream->time_base = new AVRational { num = 1, den = 90000 };
            _pVideoStream->avg_frame_rate = new AVRational { num = _framerate, den = 1 };

            _aac = new PcmToAac();
            _pcmPerBufferSize = _aac.Create();
            _audioQueue = new ByteQueue();

            _pAudioStream = ffmpeg.avformat_new_stream(_pFormatContext, null);
            AVCodecParameters* audioPar = _pAudioStream->codecpar;
            audioPar->codec_type = AVMediaType.AVMEDIA_TYPE_AUDIO;
            audioPar->codec_id = AVCodecID.AV_CODEC_ID_AAC;
            audioPar->sample_rate = 8000;
            audioPar->channels = 1;
            audioPar->channel_layout = ffmpeg.AV_CH_LAYOUT_MONO;
            audioPar->frame_size = 1024;
            // AudioSpecificConfig: object type 2 (AAC LC), 4-bit frequency index, channel
            // configuration.
            int objectType = (int)AdtsHelper.Profile.LC + 1;
            int frequencyIndex = (int)AdtsHelper.SampleRate.SampleRate8000;
            int channelConfig = (int)AdtsHelper.Channel.Channel1;
            byte* config = stackalloc byte[2];
            // Five bits of object type, then four bits of frequency index split 3 + 1 across the
            // two bytes, then four bits of channel configuration and three zero bits. For example,
            // type 2, index 11 and channel 1 give 0x15 0x88.
            config[0] = (byte)((objectType << 3) | (frequencyIndex >> 1));
            config[1] = (byte)(((frequencyIndex & 1) << 7) | (channelConfig << 3));
            SetExtradata(audioPar, config, 2);
            // Audio timestamps count samples at 8000 per second.
            _pAudioStream->time_base = new AVRational { num = 1, den = 8000 };

            // Formats flagged AVFMT_NOFILE do their own I/O, so no AVIOContext is opened for them;
            // Close makes the same check.
            if ((_pFormatContext->oformat->flags & ffmpeg.AVFMT_NOFILE) == 0)
            {
                ffmpeg.avio_open(&_pFormatContext->pb, _fileName, ffmpeg.AVIO_FLAG_WRITE).ThrowExceptionIfError();
            }

            ffmpeg.avformat_write_header(_pFormatContext, null).ThrowExceptionIfError();
            _isInit = true;
        }

        private static unsafe void SetExtradata(AVCodecParameters* par, byte* data, int length)
        {
            // Zero-filled padding of AV_INPUT_BUFFER_PADDING_SIZE bytes follows the data, as
            // FFmpeg expects of extradata. The memory is freed along with the format context.
            par->extradata = (byte*)ffmpeg.av_mallocz((ulong)(length + ffmpeg.AV_INPUT_BUFFER_PADDING_SIZE));
            for (int i = 0; i < length; i++)
            {
                par->extradata[i] = data[i];
            }

            par->extradata_size = length;
        }

        /// <summary>
        /// Finishes and closes the file; Create may then start the next one.
        /// </summary>
        public unsafe void Close()
        {
            lock (_writeLock)
            {
                if (_isInit)
                {
                    // The trailer is written before the I/O context closes, since it goes through
                    // that context.
                    ffmpeg.av_write_trailer(_pFormatContext);
                    if ((_pFormatContext->oformat->flags & ffmpeg.AVFMT_NOFILE) == 0)
                    {
                        ffmpeg.avio_closep(&_pFormatContext->pb);
                    }

                    ffmpeg.avformat_free_context(_pFormatContext);
                    _pFormatContext = null;
                    _pVideoStream = null;
                    _pAudioStream = null;
                    _aac.Close();
                    _isInit = false;
                }

                if (_paramSet != System.IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_paramSet);
                    _paramSet = System.IntPtr.Zero;
                }

                _fileName = null;
            }
        }
    }
}
