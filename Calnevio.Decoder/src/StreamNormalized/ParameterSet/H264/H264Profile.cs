/*
 * H.264 profiles keyed by number; Baseline 66, Main 77, Extended 88 and High 100 follow the
 * standard's profile_idc values.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H264
{
    public enum H264Profile
    {
        Baseline = 66,
        /// <summary>
        /// 主要视频服务
        /// </summary>
        Main = 77,
        Extended = 88,
        /// <summary>
        /// 广播流,画质最好
        /// </summary>
        High = 100,
        High10 = 110,
        High422 = 122,
        High444 = 144,
        Cavlc444I = 166,
        Cavlc444 = 188
    }
}
