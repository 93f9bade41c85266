/*
 * Names the two video codecs, numbered from 1, that writers can target.
 */
namespace Calnevio.Decoder.Enums
{
    public enum VideoCodecType
    {
        H264 = 1,

        H265 = 2
    }
}
