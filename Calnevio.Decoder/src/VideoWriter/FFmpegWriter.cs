/*
 * Writes an H.264 or H.265 stream plus audio into a file through FFmpeg. Create only stores the
 * settings and picks a stream normalizer. Nothing is written until WriteVideo meets a key frame
 * whose parameter sets can be extracted; it keeps them in _paramSet and calls Init(). Video before
 * the first written key frame is dropped, and that frame's wall-clock time is the zero point for
 * every video and audio timestamp. WriteAudio queues 16-bit PCM, pads gaps with silent buffers and
 * encodes to AAC, while WriteAudioG711A encodes each chunk to A-law; all packet writes happen
 * under _writeLock.
 */
using Calnevio.Decoder.AudioDecoders;
using Calnevio.Decoder.AudioEncoders;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.StreamNormalized;
using Calnevio.Decoder.Utils;
using Calnevio.Decoder.Wrapper.FFmpeg;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.VideoWriter
{
    public partial class FFmpegWriter : IVideoWriter
    {
        /// <summary>
        /// These stream pointers supply stream_index and time_base, and the public write methods
        /// check their index before writing.
        /// </summary>
        private unsafe AVStream* _pVideoStream = null;
        private unsafe AVStream* _pAudioStream = null;
        private Object _writeLock = new Object();

        private string _fileName;
        private int _framerate;
        private int _width;
        private int _height;
        private VideoCodecType _videoCodecType;
        private IStreamNormalized _streamNormalized;
        private bool _isInit;
        private bool _isKeyFrameWrite;
        /// <summary>
        /// Unix milliseconds of the first written key frame; 0 means none yet, and the audio
        /// methods use that to hold audio back.
        /// </summary>
        private long _firstVieoFrameTimestamp;

        private unsafe AVFormatContext* _pFormatContext;
        private PCMA _pcma;
        private PcmToAac _aac;
        /// <summary>
        /// Parameter sets of the first usable key frame, joined into one unmanaged block of
        /// _paramSetLength bytes.
        /// </summary>
        private IntPtr _paramSet;
        private int _paramSetLength;


        public unsafe FFmpegWriter()
        {
        }

        /// <summary>
        /// Throws while a file is active; otherwise resets the timing and key-frame state and frees
        /// any earlier _paramSet so the object can be reused.
        /// </summary>
        public void Create(string fileName, int width = 1920, int height = 1080, VideoCodecType videoCodecType = VideoCodecType.H264, int framerate = 15)
        {
            if (_isInit)
            {
                throw new Exception("Please call Close() first!");
            }

            _firstVieoFrameTimestamp = 0;
            _audioFrameTimestamp = -1;
            _prevAudioFrameTime = DateTime.MinValue;
            _isInit = false;
            _isKeyFrameWrite = false;
            _fileName = fileName;
            _width = width;
            _height = height;
            _framerate = framerate;
            _videoCodecType = videoCodecType;
            _paramSetLength = 0;
            _pcma = new PCMA();

            if (_paramSet != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_paramSet);
                _paramSet = IntPtr.Zero;
            }

            // Any codec type other than H264 gets the H.265 normalizer.
            if (_videoCodecType == VideoCodecType.H264)
            {
                _streamNormalized = new H264Normalized();
            }
            else
            {
                _streamNormalized = new H265Normalized();
            }
        }

        public unsafe void WriteVideo(DateTime time, IntPtr pData, int length)
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                throw new Exception("You must call Create() first!");
            }

            bool isKeyFrame = false;

            // The first 9 bytes of each input are a header that is not passed on: for length 1009,
            // 1000 bytes are copied to unmanaged memory.
            byte[] tmpBytes = new byte[length];

            Marshal.Copy(pData, tmpBytes, 0, length);

            var pUnManagedBytes = Marshal.AllocHGlobal(length - 9);

            Marshal.Copy(tmpBytes, 9, pUnManagedBytes, length - 9);

            // The normalizer may replace pUnManagedBytes through ref and returns the payload
            // length; a negative value drops the frame.
            int outLength = _streamNormalized.IsNeedDecode(ref pUnManagedBytes, length - 9);

            if (outLength >= 0)
            {
                isKeyFrame = _streamNormalized.IsKeyFrame(pUnManagedBytes, outLength);
            }
            else
            {
                Marshal.FreeHGlobal(pUnManagedBytes);
                return;
            }

            if (!_isInit)
            {
                if (isKeyFrame)
                {
                    // Parameter sets are flattened in list order into one array; a null list
                    // leaves the writer uninitialised, so a later key frame can try again.
                    var paramSetList = _streamNormalized.GetParamSetList(pUnManagedBytes, outLength);

                    if (paramSetList != null)
                    {
                        var paramSets = paramSetList.SelectMany(bytes => bytes).ToArray();

                        _paramSetLength = paramSets.Length;

                        _paramSet = Marshal.AllocHGlobal(_paramSetLength);

                        Marshal.Copy(paramSets, 0, _paramSet, paramSets.Length);

                        Init();
                    }
                }
            }

            // This is checked again rather than in an else, so the key frame that triggered Init()
            // is itself written.
            if (_isInit)
            {
                lock (_writeLock)
                {
                    if (null != _pFormatContext)
                    {
                        if (_pVideoStream->index < 0)
                        {
                            throw new Exception("Video Index less than 0!");
                        }

                        //现在的13位时间戳(毫秒),传给ffmpeg是没有用的，必须减去第一帧的毫秒时间戳获取相对于第一帧毫秒时间戳来计算
                        var timeMillisecond = time.ToUnixTimeMilliseconds();
                        var streamIndex = _pVideoStream->index;

                        AVPacket mPkt;
                        ffmpeg.av_init_packet(&mPkt);
                        // Value 1 is FFmpeg's AV_PKT_FLAG_KEY.
                        mPkt.flags |= (isKeyFrame ? 1 : 0);
                        mPkt.stream_index = streamIndex;
                        mPkt.data = (byte*)pUnManagedBytes;
                        mPkt.size = outLength;

                        // Until a key frame has been written, non-key packets return early; the
                        // first key frame sets the zero point.
                        if (!_isKeyFrameWrite)
                        {
                            if ((mPkt.flags & 1) == 0)
                            {
                                return;
                            }
                            else
                            {
                                _firstVieoFrameTimestamp = timeMillisecond;
                                _isKeyFrameWrite = true;
                            }
                        }

                        // Example: a packet 40 ms after the first key frame gets pts 40 in
                        // milliseconds, and rescaling to a 1/90000 stream time base turns that
                        // into 3600.
                        mPkt.pts = mPkt.dts = timeMillisecond - _firstVieoFrameTimestamp;

                        var millisecondTimeBase = new AVRational() { num = 1, den = 1000 };
                        ffmpeg.av_packet_rescale_ts(&mPkt, millisecondTimeBase, _pVideoStream->time_base);

                        ffmpeg.av_interleaved_write_frame(_pFormatContext, &mPkt);

                        ffmpeg.av_packet_unref(&mPkt);
                    }
                }
            }

            Marshal.FreeHGlobal(pUnManagedBytes);
        }

        /// <summary>
        /// Holds PCM bytes until a full chunk of _pcmPerBufferSize bytes is available.
        /// </summary>
        ByteQueue _audioQueue;
        /// <summary>
        /// Buffer durations count 16 bytes per millisecond, so a 2048-byte buffer counts as 128 ms.
        /// </summary>
        int _pcmPerBufferSize;
        /// <summary>
        /// Audio pts in ms relative to the first key frame; -1 means no audio buffer has been
        /// written yet, and Create resets it.
        /// </summary>
        private long _audioFrameTimestamp;
        private DateTime _prevAudioFrameTime;
        /// <summary>
        /// 写入pcm音频数据 pcm为标准pcm16bit
        /// </summary>
        public unsafe void WriteAudio(DateTime time, IntPtr pData, int length)
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                throw new Exception("You must call Create() first!");
            }
            if (!_isInit)
            {
                return;
            }
            // Skips an 8-byte header and queues the rest even before the first key frame, so early
            // audio is kept and later drained one buffer per call.
            byte[] tmpBytes = new byte[length - 8];
            Marshal.Copy(IntPtr.Add(pData, 8), tmpBytes, 0, tmpBytes.Length);
            _audioQueue.Enqueue(tmpBytes, 0, tmpBytes.Length);
            lock (_writeLock)
            {
                if (null != _pFormatContext && _firstVieoFrameTimestamp != 0 /*保证关键帧在前*/)
                {
                    if (_pAudioStream->index < 0)
                    {
                        throw new Exception("Audio Index less than 0!");
                    }

                    // At most one buffer leaves the queue per call; any shorter remainder waits
                    // for the next call.
                    if (_audioQueue.Length >= _pcmPerBufferSize)
                    {
                        // For the first buffer the pts starts at 0, and if audio begins more than
                        // a second after the first key frame, that lead is filled with silence
                        // first.
                        if(_audioFrameTimestamp < 0)
                        {
                            _audioFrameTimestamp = 0;
                            _prevAudioFrameTime = time;

                            //空白静音 保证能填补到开头 同时为视频帧留下足够的时间差
                            var leadMs = time.ToUnixTimeMilliseconds() - _firstVieoFrameTimestamp;
                            if(leadMs > 1000)
                            {
                                // Example: a 2500 ms lead with 2048-byte buffers needs 40000
                                // bytes, written as 20 silent buffers, which moves the pts to
                                // 2560.
                                WriteSlienceDtaToFile(leadMs, ref _audioFrameTimestamp);
                            }
                        }
                        else
                        {
                            // Moves past the buffer written by the previous call.
                            _audioFrameTimestamp += _pcmPerBufferSize / 16;
                        }

                        // A gap of 500 ms or more since the last buffer inserts silence; the
                        // returned silence length is added to time, so the next gap is measured
                        // from the padded end.
                        _prevAudioFrameTime = time.AddMilliseconds(WriteSlienceDtaToFile(time, _prevAudioFrameTime, ref _audioFrameTimestamp));

                        byte[] pcmBytes = new byte[_pcmPerBufferSize];
                        _audioQueue.Dequeue(pcmBytes, 0, _pcmPerBufferSize);
                        WritePcmAudioDataToFile(pcmBytes, _audioFrameTimestamp);
                    }
                }
            }
        }
        /// <summary>
        /// 从开始时间后结束数据，自动补充静音
        /// </summary>
        private long WriteSlienceDtaToFile(DateTime current, DateTime prev, ref long timeStamp)
        {
            long slienceMs = 0;
            // The gap is measured from _prevAudioFrameTime, which WriteAudio also passes as prev;
            // below 500 ms nothing is written and 0 is returned.
            if (current.Subtract(prev).TotalMilliseconds >= 500)
            {
                slienceMs = (long)current.Subtract(_prevAudioFrameTime).TotalMilliseconds;
                WriteSlienceDtaToFile(slienceMs, ref timeStamp);
            }

            return slienceMs;
        }//WriteSlienceDtaToFile

        /// <summary>
        /// Silence is rounded up to whole buffers: 300 ms with 2048-byte buffers is 4800 bytes,
        /// written as 3 buffers that cover 384 ms.
        /// </summary>
        private void WriteSlienceDtaToFile(long slienceMs, ref long timeStamp)
        {
            //总静音字节
            long toltalSilenceBytes = 16 * slienceMs;

            //静音需要APP_AUDIO_BUFFER_SIZE大小写几次
            long num = toltalSilenceBytes / _pcmPerBufferSize;
            //如果不能整除，需要加1次多的字节
            if ((toltalSilenceBytes % _pcmPerBufferSize) != 0)
            {
                num++;
            }

            for (int i = 0; i < num; ++i)
            {
                // A zeroed buffer is silence for signed 16-bit PCM, and each buffer advances
                // timeStamp by its own duration.
                WritePcmAudioDataToFile(new byte[_pcmPerBufferSize], timeStamp);
                timeStamp += _pcmPerBufferSize / 16;
            }
        }
        //pcm为标准pcm16bit
        private unsafe void WritePcmAudioDataToFile(byte[] pcmBytes, long timeStamp)
        {
            // When the AAC encoder returns null for this input no packet is written, but the
            // caller still advances its timestamp.
            byte[] aac = _aac.Encode(pcmBytes);
            if (aac != null)
            {
                IntPtr pAudioDataBuffer = Marshal.AllocHGlobal(aac.Length);
                Marshal.Copy(aac, 0, pAudioDataBuffer, aac.Length);
                var streamIndex = _pAudioStream->index;

                AVPacket mAudioPkt;
                ffmpeg.av_init_packet(&mAudioPkt);
                mAudioPkt.data = (byte*)pAudioDataBuffer;
                mAudioPkt.size = aac.Length;
                mAudioPkt.stream_index = streamIndex;
                mAudioPkt.pts = mAudioPkt.dts = timeStamp;
                var millisecondTimeBase = new AVRational() { num = 1, den = 1000 };
                ffmpeg.av_packet_rescale_ts(&mAudioPkt, millisecondTimeBase, _pAudioStream->time_base);

                ffmpeg.av_interleaved_write_frame(_pFormatContext, &mAudioPkt);

                ffmpeg.av_packet_unref(&mAudioPkt);
                Marshal.FreeHGlobal(pAudioDataBuffer);
            }
        }
        //pcm为标准pcm16bit 场景不支持
        public unsafe void WriteAudioG711A(DateTime time, IntPtr pData, int length)
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                throw new Exception("You must call Create() first!");
            }
            if (!_isInit)
            {
                return;
            }

            lock (_writeLock)
            {
                if (null != _pFormatContext && _firstVieoFrameTimestamp != 0 /*保证关键帧在前*/)
                {
                    if (_pAudioStream->index < 0)
                    {
                        throw new Exception("Audio Index less than 0!");
                    }

                    // The first chunk is placed at its wall-clock offset from the first key frame
                    // rather than at 0.
                    if (_audioFrameTimestamp < 0)
                    {
                        _audioFrameTimestamp = time.ToUnixTimeMilliseconds() - _firstVieoFrameTimestamp;
                        _prevAudioFrameTime = time;
                    }

                    long slienceMs = 0;
                    // A gap of a second or more sets slienceMs to 16 times the gap in ms, so 1500
                    // ms gives 24000; shorter gaps add nothing.
                    if (time.Subtract(_prevAudioFrameTime).TotalMilliseconds >= 1000)
                    {
                        var slienceNeedLength = 16L;
                        slienceMs = ((long)(time.Subtract(_prevAudioFrameTime).TotalMilliseconds)) * slienceNeedLength;
                    }

                    _prevAudioFrameTime = time;
                    // The pts advances by (silence + payload bytes) / 16 before use, so each
                    // packet carries the time after its own samples: 320 payload bytes add 20.
                    _audioFrameTimestamp += ((slienceMs + length - 8) * 1000 / (16 * 1000));

                    var streamIndex = _pAudioStream->index;

                    byte[] tmpBytes = new byte[length];

                    Marshal.Copy(pData, tmpBytes, 0, length);
                    var pcmaBytes = _pcma.Encode(tmpBytes, 8, tmpBytes.Length - 8);

                    if (slienceMs > 0)
                    {
                        // Silence is slienceMs / 2 bytes of value 213 placed in front of the
                        // encoded chunk; this is half the PCM byte count, matching one A-law byte
                        // per 16-bit sample.
                        pcmaBytes = Enumerable.Repeat<byte>(213, (int)(slienceMs / 2)).ToArray().Concat(pcmaBytes).ToArray();
                    }

                    IntPtr pAudioDataBuffer = Marshal.AllocHGlobal(pcmaBytes.Length);
                    Marshal.Copy(pcmaBytes, 0, pAudioDataBuffer, pcmaBytes.Length);
                    AVPacket mAudioPkt;
                    ffmpeg.av_init_packet(&mAudioPkt);
                    mAudioPkt.data = (byte*)pAudioDataBuffer;
                    mAudioPkt.size = pcmaBytes.Length;
                    mAudioPkt.stream_index = streamIndex;
                    mAudioPkt.pts = mAudioPkt.dts = _audioFrameTimestamp;
                    var millisecondTimeBase = new AVRational() { num = 1, den = 1000 };
                    ffmpeg.av_packet_rescale_ts(&mAudioPkt, millisecondTimeBase, _pAudioStream->time_base);

                    ffmpeg.av_interleaved_write_frame(_pFormatContext, &mAudioPkt);

                    ffmpeg.av_packet_unref(&mAudioPkt);
                    Marshal.FreeHGlobal(pAudioDataBuffer);
                }
            }
        }
    }
}
