/*
 * Thin bindings to the FFmpeg C functions, plus one helper that rebuilds an older encode call on
 * top of them. Each public wrapper keeps a delegate in a private static field and calls Bind,
 * which returns that field when it is set. Otherwise Bind loads the named library through
 * GetOrLoadLibrary, once per process, resolves the export and stores the delegate. So no native
 * library is touched until one of its functions is first called. A missing library then surfaces
 * as DllNotFoundException at that first call. Every resolved delegate is reused for the rest of
 * the process.
 */
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// The FFmpeg functions this code calls, each bound from its library on first use.
    /// </summary>
    public static unsafe partial class ffmpeg
    {
        /// <summary>
        /// Cdecl matches the C calling convention of the FFmpeg exports; without it, 32-bit Windows
        /// would marshal the call as StdCall and the stack would not be restored after the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate AVFrame* av_frame_alloc_delegate();
        /// <summary>
        /// Null until the first call of av_frame_alloc; Bind then fills it, and each later call
        /// skips the library lookup.
        /// </summary>
        private static av_frame_alloc_delegate _av_frame_alloc;
        public static AVFrame* av_frame_alloc()
        {
            // The first call here also loads the avutil library, so it can throw
            // DllNotFoundException when the library cannot be found under RootPath or the system
            // search path.
            return Bind(ref _av_frame_alloc, "avutil", "av_frame_alloc")();
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void av_frame_unref_delegate(AVFrame* frame);
        private static av_frame_unref_delegate _av_frame_unref;
        public static void av_frame_unref(AVFrame* frame)
        {
            // Frees the buffers the frame references and resets its fields, but keeps the AVFrame
            // itself, so the same frame can be reused for the next decode or encode step.
            Bind(ref _av_frame_unref, "avutil", "av_frame_unref")(frame);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void av_free_delegate(void* ptr);
        private static av_free_delegate _av_free;
        public static void av_free(void* ptr)
        {
            // Releases memory from FFmpeg's allocators, such as av_mallocz; it is not for memory
            // owned by the managed heap.
            Bind(ref _av_free, "avutil", "av_free")(ptr);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void* av_mallocz_delegate(ulong size);
        private static av_mallocz_delegate _av_mallocz;
        public static void* av_mallocz(ulong size)
        {
            // Hands back zero-filled memory of size bytes; the caller owns it and releases it with
            // av_free.
            return Bind(ref _av_mallocz, "avutil", "av_mallocz")(size);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_strerror_delegate(int errnum, byte* errbuf, ulong errbuf_size);
        private static av_strerror_delegate _av_strerror;
        public static int av_strerror(int errnum, byte* errbuf, ulong errbuf_size)
        {
            // Writes a zero-terminated message for errnum into errbuf, writing at most errbuf_size
            // bytes, and returns a negative value when FFmpeg has no description for that code.
            return Bind(ref _av_strerror, "avutil", "av_strerror")(errnum, errbuf, errbuf_size);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_get_channel_layout_nb_channels_delegate(ulong channel_layout);
        private static av_get_channel_layout_nb_channels_delegate _av_get_channel_layout_nb_channels;
        public static int av_get_channel_layout_nb_channels(ulong channel_layout)
        {
            // Counts the set bits of the legacy mask, e.g. AV_CH_LAYOUT_STEREO (0x1 | 0x2 = 0x3)
            // gives 2 and AV_CH_LAYOUT_MONO (0x4) gives 1.
            return Bind(ref _av_get_channel_layout_nb_channels, "avutil", "av_get_channel_layout_nb_channels")(channel_layout);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_channel_layout_from_mask_delegate(AVChannelLayout* channel_layout, ulong mask);
        private static av_channel_layout_from_mask_delegate _av_channel_layout_from_mask;
        public static int av_channel_layout_from_mask(AVChannelLayout* channel_layout, ulong mask)
        {
            // Fills an FFmpeg 5.1 AVChannelLayout from a legacy mask; avcodec_encode_audio2 below
            // relies on this to give a frame the layout the encoder reads.
            return Bind(ref _av_channel_layout_from_mask, "avutil", "av_channel_layout_from_mask")(channel_layout, mask);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_opt_set_int_delegate(void* obj, string name, long val, int search_flags);
        private static av_opt_set_int_delegate _av_opt_set_int;
        public static int av_opt_set_int(void* obj, string name, long val, int search_flags)
        {
            // The string argument is marshalled as a zero-terminated ANSI C string, the default
            // CharSet for delegates; obj is an options-enabled context such as a SwrContext.
            return Bind(ref _av_opt_set_int, "avutil", "av_opt_set_int")(obj, name, val, search_flags);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_opt_set_sample_fmt_delegate(void* obj, string name, AVSampleFormat fmt, int search_flags);
        private static av_opt_set_sample_fmt_delegate _av_opt_set_sample_fmt;
        public static int av_opt_set_sample_fmt(void* obj, string name, AVSampleFormat fmt, int search_flags)
        {
            // The enum travels as its int value, which matches the C enum; FFmpeg checks the
            // option name against the object's option table and returns a negative code on a
            // mismatch.
            return Bind(ref _av_opt_set_sample_fmt, "avutil", "av_opt_set_sample_fmt")(obj, name, fmt, search_flags);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_samples_get_buffer_size_delegate(int* linesize, int nb_channels, int nb_samples, AVSampleFormat sample_fmt, int align);
        private static av_samples_get_buffer_size_delegate _av_samples_get_buffer_size;
        public static int av_samples_get_buffer_size(int* linesize, int nb_channels, int nb_samples, AVSampleFormat sample_fmt, int align)
        {
            // Returns the bytes needed for the samples, or a negative error, e.g. 2 channels ×
            // 1024 samples of S16 (2 bytes each) with align 1 gives 2 × 1024 × 2 = 4096; linesize
            // may be null when only the total is wanted.
            return Bind(ref _av_samples_get_buffer_size, "avutil", "av_samples_get_buffer_size")(linesize, nb_channels, nb_samples, sample_fmt, align);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_image_get_buffer_size_delegate(AVPixelFormat pix_fmt, int width, int height, int align);
        private static av_image_get_buffer_size_delegate _av_image_get_buffer_size;
        public static int av_image_get_buffer_size(AVPixelFormat pix_fmt, int width, int height, int align)
        {
            // Returns the bytes one picture needs, e.g. BGR24 at 640×480 with align 1 gives 640 ×
            // 480 × 3 = 921600, and YUV420P at the same size gives 640 × 480 × 1.5 = 460800.
            return Bind(ref _av_image_get_buffer_size, "avutil", "av_image_get_buffer_size")(pix_fmt, width, height, align);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_image_fill_arrays_delegate(byte** dst_data, int* dst_linesize, byte* src, AVPixelFormat pix_fmt, int width, int height, int align);
        private static av_image_fill_arrays_delegate _av_image_fill_arrays;
        public static int av_image_fill_arrays(byte** dst_data, int* dst_linesize, byte* src, AVPixelFormat pix_fmt, int width, int height, int align)
        {
            // Points dst_data and dst_linesize into src without copying, so src must stay alive
            // and fixed while they are used; FFmpeg writes four entries of each, which the
            // eight-entry arrays of AVFrame can hold.
            return Bind(ref _av_image_fill_arrays, "avutil", "av_image_fill_arrays")(dst_data, dst_linesize, src, pix_fmt, width, height, align);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate AVCodec* avcodec_find_decoder_delegate(AVCodecID id);
        private static avcodec_find_decoder_delegate _avcodec_find_decoder;
        public static AVCodec* avcodec_find_decoder(AVCodecID id)
        {
            // Returns null when no decoder for the id is present in the loaded libavcodec.
            return Bind(ref _avcodec_find_decoder, "avcodec", "avcodec_find_decoder")(id);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate AVCodec* avcodec_find_encoder_delegate(AVCodecID id);
        private static avcodec_find_encoder_delegate _avcodec_find_encoder;
        public static AVCodec* avcodec_find_encoder(AVCodecID id)
        {
            // Returns null when no encoder for the id is present in the loaded libavcodec.
            return Bind(ref _avcodec_find_encoder, "avcodec", "avcodec_find_encoder")(id);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate AVCodecParserContext* av_parser_init_delegate(int codec_id);
        private static av_parser_init_delegate _av_parser_init;
        public static AVCodecParserContext* av_parser_init(int codec_id)
        {
            // Takes the codec id as a plain int, so callers cast AVCodecID; the result is null
            // when no parser exists for that id.
            return Bind(ref _av_parser_init, "avcodec", "av_parser_init")(codec_id);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void av_parser_close_delegate(AVCodecParserContext* s);
        private static av_parser_close_delegate _av_parser_close;
        public static void av_parser_close(AVCodecParserContext* s)
        {
            // Frees the parser context; the pointer must not be used afterwards.
            Bind(ref _av_parser_close, "avcodec", "av_parser_close")(s);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate AVCodecContext* avcodec_alloc_context3_delegate(AVCodec* codec);
        private static avcodec_alloc_context3_delegate _avcodec_alloc_context3;
        public static AVCodecContext* avcodec_alloc_context3(AVCodec* codec)
        {
            // Gives a context filled with defaults for codec (or generic defaults when codec is
            // null); fields like sample_rate, channel_layout or pix_fmt are set on it before
            // avcodec_open2.
            return Bind(ref _avcodec_alloc_context3, "avcodec", "avcodec_alloc_context3")(codec);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avcodec_open2_delegate(AVCodecContext* avctx, AVCodec* codec, AVDictionary** options);
        private static avcodec_open2_delegate _avcodec_open2;
        public static int avcodec_open2(AVCodecContext* avctx, AVCodec* codec, AVDictionary** options)
        {
            // Must follow the field setup on the context; for audio encoders it sets frame_size,
            // which tells how many samples each frame sent later must hold. options may be null.
            return Bind(ref _avcodec_open2, "avcodec", "avcodec_open2")(avctx, codec, options);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avcodec_close_delegate(AVCodecContext* avctx);
        private static avcodec_close_delegate _avcodec_close;
        public static int avcodec_close(AVCodecContext* avctx)
        {
            // Closes what avcodec_open2 opened; the context memory itself is not freed by this
            // call.
            return Bind(ref _avcodec_close, "avcodec", "avcodec_close")(avctx);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avcodec_send_packet_delegate(AVCodecContext* avctx, AVPacket* avpkt);
        private static avcodec_send_packet_delegate _avcodec_send_packet;
        public static int avcodec_send_packet(AVCodecContext* avctx, AVPacket* avpkt)
        {
            // A null avpkt starts draining; AVERROR(EAGAIN), -11, or -35 on macOS as set in the
            // static constructor, means frames must be received before more input is accepted.
            return Bind(ref _avcodec_send_packet, "avcodec", "avcodec_send_packet")(avctx, avpkt);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avcodec_receive_frame_delegate(AVCodecContext* avctx, AVFrame* frame);
        private static avcodec_receive_frame_delegate _avcodec_receive_frame;
        public static int avcodec_receive_frame(AVCodecContext* avctx, AVFrame* frame)
        {
            // Returns AVERROR(EAGAIN) when more packets are needed and AVERROR_EOF once a drained
            // decoder has no frames left; each success fills frame, replacing what it held.
            return Bind(ref _avcodec_receive_frame, "avcodec", "avcodec_receive_frame")(avctx, frame);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avcodec_send_frame_delegate(AVCodecContext* avctx, AVFrame* frame);
        private static avcodec_send_frame_delegate _avcodec_send_frame;
        public static int avcodec_send_frame(AVCodecContext* avctx, AVFrame* frame)
        {
            // The encoding counterpart of avcodec_send_packet; a null frame starts draining.
            return Bind(ref _avcodec_send_frame, "avcodec", "avcodec_send_frame")(avctx, frame);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avcodec_receive_packet_delegate(AVCodecContext* avctx, AVPacket* avpkt);
        private static avcodec_receive_packet_delegate _avcodec_receive_packet;
        public static int avcodec_receive_packet(AVCodecContext* avctx, AVPacket* avpkt)
        {
            // Same result codes as avcodec_receive_frame, but it fills avpkt with one encoded
            // packet owned by the caller.
            return Bind(ref _avcodec_receive_packet, "avcodec", "avcodec_receive_packet")(avctx, avpkt);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avcodec_fill_audio_frame_delegate(AVFrame* frame, int nb_channels, AVSampleFormat sample_fmt, byte* buf, int buf_size, int align);
        private static avcodec_fill_audio_frame_delegate _avcodec_fill_audio_frame;
        public static int avcodec_fill_audio_frame(AVFrame* frame, int nb_channels, AVSampleFormat sample_fmt, byte* buf, int buf_size, int align)
        {
            // Points frame's data planes into buf without copying; frame->nb_samples must be set
            // first and buf_size must cover that many samples for nb_channels channels.
            return Bind(ref _avcodec_fill_audio_frame, "avcodec", "avcodec_fill_audio_frame")(frame, nb_channels, sample_fmt, buf, buf_size, align);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void av_init_packet_delegate(AVPacket* pkt);
        private static av_init_packet_delegate _av_init_packet;
        public static void av_init_packet(AVPacket* pkt)
        {
            // Resets the optional packet fields to defaults and leaves data and size untouched, so
            // a stack packet gets those two set separately.
            Bind(ref _av_init_packet, "avcodec", "av_init_packet")(pkt);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_new_packet_delegate(AVPacket* pkt, int size);
        private static av_new_packet_delegate _av_new_packet;
        public static int av_new_packet(AVPacket* pkt, int size)
        {
            // Allocates size payload bytes plus AV_INPUT_BUFFER_PADDING_SIZE (64) zeroed bytes and
            // makes the packet reference that buffer.
            return Bind(ref _av_new_packet, "avcodec", "av_new_packet")(pkt, size);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void av_packet_unref_delegate(AVPacket* pkt);
        private static av_packet_unref_delegate _av_packet_unref;
        public static void av_packet_unref(AVPacket* pkt)
        {
            // Drops the packet's buffer reference and resets its fields, so a stack AVPacket can
            // be reused in a loop.
            Bind(ref _av_packet_unref, "avcodec", "av_packet_unref")(pkt);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void av_packet_rescale_ts_delegate(AVPacket* pkt, AVRational tb_src, AVRational tb_dst);
        private static av_packet_rescale_ts_delegate _av_packet_rescale_ts;
        public static void av_packet_rescale_ts(AVPacket* pkt, AVRational tb_src, AVRational tb_dst)
        {
            // AVRational is passed by value, matching the two-int C struct; e.g. pts 3 in 1/30
            // rescaled to 1/90000 becomes 9000.
            Bind(ref _av_packet_rescale_ts, "avcodec", "av_packet_rescale_ts")(pkt, tb_src, tb_dst);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate AVFormatContext* avformat_alloc_context_delegate();
        private static avformat_alloc_context_delegate _avformat_alloc_context;
        public static AVFormatContext* avformat_alloc_context()
        {
            return Bind(ref _avformat_alloc_context, "avformat", "avformat_alloc_context")();
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void avformat_close_input_delegate(AVFormatContext** s);
        private static avformat_close_input_delegate _avformat_close_input;
        public static void avformat_close_input(AVFormatContext** s)
        {
            // Takes the address of the pointer so it can free the context and set the caller's
            // variable to null.
            Bind(ref _avformat_close_input, "avformat", "avformat_close_input")(s);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avformat_alloc_output_context2_delegate(AVFormatContext** ctx, AVOutputFormat* oformat, string format_name, string filename);
        private static avformat_alloc_output_context2_delegate _avformat_alloc_output_context2;
        public static int avformat_alloc_output_context2(AVFormatContext** ctx, AVOutputFormat* oformat, string format_name, string filename)
        {
            // With oformat and format_name null, FFmpeg picks the muxer from the extension of
            // filename; a negative return leaves *ctx unset for use.
            return Bind(ref _avformat_alloc_output_context2, "avformat", "avformat_alloc_output_context2")(ctx, oformat, format_name, filename);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate AVStream* avformat_new_stream_delegate(AVFormatContext* s, AVCodec* c);
        private static avformat_new_stream_delegate _avformat_new_stream;
        public static AVStream* avformat_new_stream(AVFormatContext* s, AVCodec* c)
        {
            // Appends a stream to s; the stream and its codecpar belong to s and are freed with
            // it.
            return Bind(ref _avformat_new_stream, "avformat", "avformat_new_stream")(s, c);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avio_open_delegate(AVIOContext** s, string url, int flags);
        private static avio_open_delegate _avio_open;
        public static int avio_open(AVIOContext** s, string url, int flags)
        {
            // Opens url for writing when AVIO_FLAG_WRITE (2) is given; the resulting context goes
            // into AVFormatContext.pb.
            return Bind(ref _avio_open, "avformat", "avio_open")(s, url, flags);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avio_closep_delegate(AVIOContext** s);
        private static avio_closep_delegate _avio_closep;
        public static int avio_closep(AVIOContext** s)
        {
            // Closes the I/O context and nulls the caller's pointer, so closing twice is harmless.
            return Bind(ref _avio_closep, "avformat", "avio_closep")(s);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int avformat_write_header_delegate(AVFormatContext* s, AVDictionary** options);
        private static avformat_write_header_delegate _avformat_write_header;
        public static int avformat_write_header(AVFormatContext* s, AVDictionary** options)
        {
            // Must come after all streams are added and their codecpar filled, and before any
            // av_interleaved_write_frame; a stream's time_base is read only after this call.
            return Bind(ref _avformat_write_header, "avformat", "avformat_write_header")(s, options);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_interleaved_write_frame_delegate(AVFormatContext* s, AVPacket* pkt);
        private static av_interleaved_write_frame_delegate _av_interleaved_write_frame;
        public static int av_interleaved_write_frame(AVFormatContext* s, AVPacket* pkt)
        {
            // Takes over the packet's data: after the call the packet is reset whether the write
            // succeeded or not.
            return Bind(ref _av_interleaved_write_frame, "avformat", "av_interleaved_write_frame")(s, pkt);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int av_write_trailer_delegate(AVFormatContext* s);
        private static av_write_trailer_delegate _av_write_trailer;
        public static int av_write_trailer(AVFormatContext* s)
        {
            // Finishes the file after the last packet; the I/O context stays open and is closed
            // separately.
            return Bind(ref _av_write_trailer, "avformat", "av_write_trailer")(s);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void avformat_free_context_delegate(AVFormatContext* s);
        private static avformat_free_context_delegate _avformat_free_context;
        public static void avformat_free_context(AVFormatContext* s)
        {
            // Frees the context and its streams but not pb, so avio_closep comes first for a
            // context that opened its own file.
            Bind(ref _avformat_free_context, "avformat", "avformat_free_context")(s);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate SwrContext* swr_alloc_delegate();
        private static swr_alloc_delegate _swr_alloc;
        public static SwrContext* swr_alloc()
        {
            // Returns an unconfigured context; layouts, rates and sample formats are set through
            // av_opt_set_int and av_opt_set_sample_fmt before swr_init.
            return Bind(ref _swr_alloc, "swresample", "swr_alloc")();
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int swr_init_delegate(SwrContext* s);
        private static swr_init_delegate _swr_init;
        public static int swr_init(SwrContext* s)
        {
            // Applies the options set so far; conversion needs a successful call here first.
            return Bind(ref _swr_init, "swresample", "swr_init")(s);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void swr_close_delegate(SwrContext* s);
        private static swr_close_delegate _swr_close;
        public static void swr_close(SwrContext* s)
        {
            // Returns the context to the uninitialised state; the context memory is not freed.
            Bind(ref _swr_close, "swresample", "swr_close")(s);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int swr_convert_delegate(SwrContext* s, byte** @out, int out_count, byte** @in, int in_count);
        private static swr_convert_delegate _swr_convert;
        public static int swr_convert(SwrContext* s, byte** @out, int out_count, byte** @in, int in_count)
        {
            // Counts are samples per channel: out_count is the room in @out, and the return is the
            // number written or a negative error.
            return Bind(ref _swr_convert, "swresample", "swr_convert")(s, @out, out_count, @in, in_count);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate SwsContext* sws_getContext_delegate(int srcW, int srcH, AVPixelFormat srcFormat, int dstW, int dstH, AVPixelFormat dstFormat, int flags, void* srcFilter, void* dstFilter, double* param);
        private static sws_getContext_delegate _sws_getContext;
        public static SwsContext* sws_getContext(int srcW, int srcH, AVPixelFormat srcFormat, int dstW, int dstH, AVPixelFormat dstFormat, int flags, void* srcFilter, void* dstFilter, double* param)
        {
            // srcFilter, dstFilter and param may be null for the defaults; a null result means the
            // size or format pair is not supported.
            return Bind(ref _sws_getContext, "swscale", "sws_getContext")(srcW, srcH, srcFormat, dstW, dstH, dstFormat, flags, srcFilter, dstFilter, param);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int sws_scale_delegate(SwsContext* c, byte** srcSlice, int* srcStride, int srcSliceY, int srcSliceH, byte** dst, int* dstStride);
        private static sws_scale_delegate _sws_scale;
        public static int sws_scale(SwsContext* c, byte** srcSlice, int* srcStride, int srcSliceY, int srcSliceH, byte** dst, int* dstStride)
        {
            // Converts the rows srcSliceY to srcSliceY + srcSliceH of the source and returns the
            // height of the output slice written.
            return Bind(ref _sws_scale, "swscale", "sws_scale")(c, srcSlice, srcStride, srcSliceY, srcSliceH, dst, dstStride);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void sws_freeContext_delegate(SwsContext* swsContext);
        private static sws_freeContext_delegate _sws_freeContext;
        public static void sws_freeContext(SwsContext* swsContext)
        {
            // Frees the scaler context; a null pointer is accepted.
            Bind(ref _sws_freeContext, "swscale", "sws_freeContext")(swsContext);
        }

        /// <summary>
        /// FFmpeg 5 removed avcodec_encode_audio2; this keeps its contract over the calls that
        /// replaced it: one frame in, at most one packet out, 0 on success, and *got_packet_ptr
        /// set to 1 only when avpkt holds a packet.
        /// </summary>
        public static int avcodec_encode_audio2(AVCodecContext* avctx, AVPacket* avpkt, AVFrame* frame, int* got_packet_ptr)
        {
            *got_packet_ptr = 0;
            // The old call took the channels from the context; FFmpeg 5 reads them from the frame.
            if (frame != null && frame->ch_layout.nb_channels == 0)
            {
                // A frame that carries no FFmpeg 5 layout (nb_channels 0) takes the context's
                // mask, e.g. 0x3 gives a stereo layout with channels 2, and the deprecated pair is
                // written too so both agree.
                frame->channel_layout = avctx->channel_layout;
                frame->channels = avctx->channels;
                av_channel_layout_from_mask(&frame->ch_layout, avctx->channel_layout);
            }

            // Passing a null frame is allowed and asks the encoder to drain; the guard above
            // leaves it untouched in that case.
            var ret = avcodec_send_frame(avctx, frame);
            // EAGAIN from sending is not reported as an error, so the call goes on to collect a
            // pending packet; every other negative code is returned with got_packet still 0.
            if (ret < 0 && ret != AVERROR(EAGAIN))
            {
                return ret;
            }

            // Only one packet is taken per call; further packets wait in the encoder for the next
            // call.
            ret = avcodec_receive_packet(avctx, avpkt);
            // EAGAIN (needs more frames) and AVERROR_EOF (fully drained) both count as success
            // without a packet, so a drain loop stops when got_packet stays 0.
            if (ret == AVERROR(EAGAIN) || ret == AVERROR_EOF)
            {
                return 0;
            }

            if (ret < 0)
            {
                // Any other receive error reaches the caller unchanged, with got_packet left at 0.
                return ret;
            }

            *got_packet_ptr = 1;
            // avpkt now holds a packet the caller owns and releases with av_packet_unref or hands
            // to av_interleaved_write_frame.
            return 0;
        }
    }
}
