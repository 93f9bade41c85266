namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    // Values as in the FFmpeg 5.1 headers; only the members this code names are listed.

    /// <summary>
    /// Identifies the syntax and semantics of the bitstream.
    /// </summary>
    public enum AVCodecID
    {
        AV_CODEC_ID_NONE = 0,
        AV_CODEC_ID_H264 = 27,
        AV_CODEC_ID_HEVC = 173,
        AV_CODEC_ID_AAC = 86018,
    }

    /// <summary>
    /// Pixel format.
    /// </summary>
    public enum AVPixelFormat
    {
        AV_PIX_FMT_NONE = -1,
        /// <summary>
        /// planar YUV 4:2:0, 12bpp, (1 Cr and Cb sample per 2x2 Y samples)
        /// </summary>
        AV_PIX_FMT_YUV420P = 0,
        /// <summary>
        /// packed RGB 8:8:8, 24bpp, BGRBGR...
        /// </summary>
        AV_PIX_FMT_BGR24 = 3,
    }

    /// <summary>
    /// Audio sample formats; the P suffix marks planar layouts.
    /// </summary>
    public enum AVSampleFormat
    {
        AV_SAMPLE_FMT_NONE = -1,
        AV_SAMPLE_FMT_S16 = 1,
        AV_SAMPLE_FMT_FLTP = 8,
    }

    public enum AVMediaType
    {
        AVMEDIA_TYPE_UNKNOWN = -1,
        AVMEDIA_TYPE_VIDEO = 0,
        AVMEDIA_TYPE_AUDIO = 1,
    }

    public enum AVClassCategory
    {
        AV_CLASS_CATEGORY_NA = 0,
    }

    /// <summary>
    /// Lock operation used by the lock manager callback of FFmpeg 4 and earlier.
    /// </summary>
    public enum AVLockOp
    {
        AV_LOCK_CREATE = 0,
        AV_LOCK_OBTAIN = 1,
        AV_LOCK_RELEASE = 2,
        AV_LOCK_DESTROY = 3,
    }
}
