using System;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    // Layouts follow the FFmpeg 5.1 headers (libavcodec 59, libavformat 59, libavutil 57). The
    // structs FFmpeg allocates itself are declared field by field up to the last field this code
    // reads or writes, so they are only used through pointers; AVPacket and AVRational, which the
    // code keeps on the stack, and AVFrame, which it builds, are declared whole.

    /// <summary>
    /// Rational number (pair of numerator and denominator).
    /// </summary>
    public struct AVRational
    {
        public int num;
        public int den;
    }

    /// <summary>
    /// Holds compressed data; AVPacket lives on the stack in the callers, so all fields are here.
    /// </summary>
    public unsafe struct AVPacket
    {
        public AVBufferRef* buf;
        public long pts;
        public long dts;
        public byte* data;
        public int size;
        public int stream_index;
        /// <summary>
        /// A combination of AV_PKT_FLAG values; bit 1 marks a keyframe.
        /// </summary>
        public int flags;
        public void* side_data;
        public int side_data_elems;
        public long duration;
        public long pos;
        public void* opaque;
        public AVBufferRef* opaque_ref;
        public AVRational time_base;
    }

    /// <summary>
    /// Describes decoded (raw) audio or video data. Allocated by av_frame_alloc; declared whole.
    /// </summary>
    public unsafe struct AVFrame
    {
        /// <summary>
        /// Pointers to the picture planes or audio channels.
        /// </summary>
        public byte_ptrArray8 data;
        /// <summary>
        /// Size in bytes of each picture line, or of each audio plane.
        /// </summary>
        public int_array8 linesize;
        public byte** extended_data;
        public int width;
        public int height;
        /// <summary>
        /// Number of audio samples (per channel) described by this frame.
        /// </summary>
        public int nb_samples;
        /// <summary>
        /// AVPixelFormat for video, AVSampleFormat for audio.
        /// </summary>
        public int format;
        public int key_frame;
        public int pict_type;
        public AVRational sample_aspect_ratio;
        public long pts;
        public long pkt_dts;
        public AVRational time_base;
        public int coded_picture_number;
        public int display_picture_number;
        public int quality;
        public void* opaque;
        public int repeat_pict;
        public int interlaced_frame;
        public int top_field_first;
        public int palette_has_changed;
        public long reordered_opaque;
        public int sample_rate;
        /// <summary>
        /// Audio channel layout (deprecated in FFmpeg 5, still compared when the frame is copied).
        /// </summary>
        public ulong channel_layout;
        public AVBufferRef_ptrArray8 buf;
        public AVBufferRef** extended_buf;
        public int nb_extended_buf;
        public void* side_data;
        public int nb_side_data;
        public int flags;
        public int color_range;
        public int color_primaries;
        public int color_trc;
        public int colorspace;
        public int chroma_location;
        public long best_effort_timestamp;
        public long pkt_pos;
        public long pkt_duration;
        public AVDictionary* metadata;
        public int decode_error_flags;
        /// <summary>
        /// Number of audio channels (deprecated in FFmpeg 5, still compared when the frame is
        /// copied).
        /// </summary>
        public int channels;
        public int pkt_size;
        public AVBufferRef* hw_frames_ctx;
        public AVBufferRef* opaque_ref;
        public ulong crop_top;
        public ulong crop_bottom;
        public ulong crop_left;
        public ulong crop_right;
        public AVBufferRef* private_ref;
        public AVChannelLayout ch_layout;
    }

    /// <summary>
    /// Audio channel layout of FFmpeg 5.1: channel order, count, and the mask (or custom map).
    /// </summary>
    public unsafe struct AVChannelLayout
    {
        public int order;
        public int nb_channels;
        public ulong mask;
        public void* opaque;
    }

    /// <summary>
    /// Main codec context. Allocated by avcodec_alloc_context3.
    /// </summary>
    public unsafe struct AVCodecContext
    {
        public AVClass* av_class;
        public int log_level_offset;
        public AVMediaType codec_type;
        public AVCodec* codec;
        public AVCodecID codec_id;
        public uint codec_tag;
        public void* priv_data;
        public void* @internal;
        public void* opaque;
        public long bit_rate;
        public int bit_rate_tolerance;
        public int global_quality;
        public int compression_level;
        public int flags;
        public int flags2;
        public byte* extradata;
        public int extradata_size;
        public AVRational time_base;
        public int ticks_per_frame;
        public int delay;
        public int width;
        public int height;
        public int coded_width;
        public int coded_height;
        public int gop_size;
        public AVPixelFormat pix_fmt;
        public void* draw_horiz_band;
        public void* get_format;
        public int max_b_frames;
        public float b_quant_factor;
        public float b_quant_offset;
        public int has_b_frames;
        public float i_quant_factor;
        public float i_quant_offset;
        public float lumi_masking;
        public float temporal_cplx_masking;
        public float spatial_cplx_masking;
        public float p_masking;
        public float dark_masking;
        public int slice_count;
        public int* slice_offset;
        public AVRational sample_aspect_ratio;
        public int me_cmp;
        public int me_sub_cmp;
        public int mb_cmp;
        public int ildct_cmp;
        public int dia_size;
        public int last_predictor_count;
        public int me_pre_cmp;
        public int pre_dia_size;
        public int me_subpel_quality;
        public int me_range;
        public int slice_flags;
        public int mb_decision;
        public ushort* intra_matrix;
        public ushort* inter_matrix;
        public int intra_dc_precision;
        public int skip_top;
        public int skip_bottom;
        public int mb_lmin;
        public int mb_lmax;
        public int bidir_refine;
        public int keyint_min;
        public int refs;
        public int mv0_threshold;
        public int color_primaries;
        public int color_trc;
        public int colorspace;
        public int color_range;
        public int chroma_sample_location;
        public int slices;
        public int field_order;
        public int sample_rate;
        /// <summary>
        /// Number of audio channels (deprecated in FFmpeg 5, still honoured by avcodec_open2).
        /// </summary>
        public int channels;
        public AVSampleFormat sample_fmt;
        /// <summary>
        /// Number of samples per channel in an audio frame, set by the encoder on open.
        /// </summary>
        public int frame_size;
        public int frame_number;
        public int block_align;
        public int cutoff;
        /// <summary>
        /// Audio channel layout (deprecated in FFmpeg 5, still honoured by avcodec_open2).
        /// </summary>
        public ulong channel_layout;
    }

    /// <summary>
    /// Format I/O context. Allocated by avformat_alloc_context or avformat_alloc_output_context2.
    /// </summary>
    public unsafe struct AVFormatContext
    {
        public AVClass* av_class;
        public void* iformat;
        public AVOutputFormat* oformat;
        public void* priv_data;
        /// <summary>
        /// I/O context; for an output format without AVFMT_NOFILE the caller opens it.
        /// </summary>
        public AVIOContext* pb;
    }

    /// <summary>
    /// Output format description (muxer).
    /// </summary>
    public unsafe struct AVOutputFormat
    {
        public byte* name;
        public byte* long_name;
        public byte* mime_type;
        public byte* extensions;
        public AVCodecID audio_codec;
        public AVCodecID video_codec;
        public AVCodecID subtitle_codec;
        /// <summary>
        /// AVFMT_NOFILE and the other AVFMT_ flags.
        /// </summary>
        public int flags;
    }

    /// <summary>
    /// Stream structure. Made by avformat_new_stream.
    /// </summary>
    public unsafe struct AVStream
    {
        public int index;
        public int id;
        public void* priv_data;
        /// <summary>
        /// The muxer may change it in avformat_write_header.
        /// </summary>
        public AVRational time_base;
        public long start_time;
        public long duration;
        public long nb_frames;
        public int disposition;
        public int discard;
        public AVRational sample_aspect_ratio;
        public AVDictionary* metadata;
        public AVRational avg_frame_rate;
        public AVPacket attached_pic;
        public void* side_data;
        public int nb_side_data;
        public int event_flags;
        public AVRational r_frame_rate;
        public AVCodecParameters* codecpar;
    }

    /// <summary>
    /// Properties of an encoded stream. Owned by its AVStream.
    /// </summary>
    public unsafe struct AVCodecParameters
    {
        public AVMediaType codec_type;
        public AVCodecID codec_id;
        public uint codec_tag;
        /// <summary>
        /// Allocated with av_malloc, padded by AV_INPUT_BUFFER_PADDING_SIZE zero bytes; freed with
        /// the parameters.
        /// </summary>
        public byte* extradata;
        public int extradata_size;
        public int format;
        public long bit_rate;
        public int bits_per_coded_sample;
        public int bits_per_raw_sample;
        public int profile;
        public int level;
        public int width;
        public int height;
        public AVRational sample_aspect_ratio;
        public int field_order;
        public int color_range;
        public int color_primaries;
        public int color_trc;
        public int color_space;
        public int chroma_location;
        public int video_delay;
        public ulong channel_layout;
        public int channels;
        public int sample_rate;
        public int block_align;
        public int frame_size;
    }

    /// <summary>
    /// Eight plane pointers, as in AVFrame.data.
    /// </summary>
    public unsafe struct byte_ptrArray8
    {
        public static readonly int Size = 8;
        private byte* _0, _1, _2, _3, _4, _5, _6, _7;

        public byte* this[uint i]
        {
            get
            {
                if (i >= Size) throw new ArgumentOutOfRangeException();
                fixed (byte** p0 = &_0) { return *(p0 + i); }
            }
            set
            {
                if (i >= Size) throw new ArgumentOutOfRangeException();
                fixed (byte** p0 = &_0) { *(p0 + i) = value; }
            }
        }
    }

    /// <summary>
    /// AVFrame.buf: references to the buffers behind data.
    /// </summary>
    public unsafe struct AVBufferRef_ptrArray8
    {
        public AVBufferRef* _0, _1, _2, _3, _4, _5, _6, _7;
    }

    /// <summary>
    /// Eight line sizes, as in AVFrame.linesize.
    /// </summary>
    public unsafe struct int_array8
    {
        public static readonly int Size = 8;
        private fixed int _[8];

        public int this[uint i]
        {
            get
            {
                if (i >= Size) throw new ArgumentOutOfRangeException();
                return _[i];
            }
            set
            {
                if (i >= Size) throw new ArgumentOutOfRangeException();
                _[i] = value;
            }
        }
    }

    // Types used only through pointers; their fields are never read here.
    public struct AVBuffer { }
    public struct AVBSFInternal { }
    public struct AVCodec { }
    public struct AVCodecParserContext { }
    public struct AVDictionary { }
    public struct AVIOContext { }
    public struct AVIOInterruptCB { }
    public struct AVOption { }
    public struct AVOptionRanges { }
    public struct AVFilterContext { }
    public struct AVDeviceInfoList { }
    public struct AVDeviceCapabilitiesQuery { }
    public struct SwrContext { }
    public struct SwsContext { }
}
