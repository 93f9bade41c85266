/*
 * Names two decoder backends, FFmpeg and HiSilicon, numbered from 1.
 */
namespace Calnevio.Decoder.Enums
{
    public enum VideoDecoderType
    {
        FFmpeg = 1,
        HiSilicon = 2
    }
}
