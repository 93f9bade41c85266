/*
 * Pairs a byte offset with a count; only code in this assembly can create or change one.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public sealed class H265NalOffset
    {
        internal H265NalOffset(long offset, int count)
        {
            Offset = offset;
            Count = count;
        }

        public long Offset { get; internal set; }

        public int Count { get; internal set; }
    }
}
