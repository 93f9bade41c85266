/*
 * Holds the fields of an H.265 video parameter set, with profile and tier fields coming from the
 * base class. The constructor preallocates the per-sub-layer arrays and a 32×32 layer table, so
 * indexes up to 31 are valid without any further allocation. One clock tick lasts NumUnitsInTick /
 * TimeScale seconds, for example 1001 / 30000.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public class H265VideoParameterSet : H265ProfileTierBase
    {
        public H265VideoParameterSet()
        {
            MaxDecoderPicBufferingMinus1 = new long[32];
            MaxNumReorderPics = new long[32];
            MaxLatencyIncreasePlus1 = new long[32];
            // The table is indexed as [layer set][layer id] and is filled up to NumLayerSetsMinus1
            // and MaxLayerId.
            LayerIdIncludedFlag = new bool[32][];
            for (var i = 0; i < 32; i++)
            {
                LayerIdIncludedFlag[i] = new bool[32];
            }
        }

        // 6 bits
        public long MaxLayersMinus1 { get; internal set; }

        public long VideoParameterSetId { get; set; }

        public long MaxSubLayersMinus1 { get; set; }

        public bool TemporalIdNestingFlag { get; set; }
        public bool SubLayerOrderingInfoPresentFlag { get; set; }
        public long[] MaxDecoderPicBufferingMinus1 { get; set; }
        public long[] MaxNumReorderPics { get; set; }
        public long[] MaxLatencyIncreasePlus1 { get; set; }

        // 6 bits
        public long MaxLayerId { get; internal set; }
        public long NumLayerSetsMinus1 { get; internal set; }
        public bool[][] LayerIdIncludedFlag { get; set; }
        /// <summary>
        /// The tick, scale and POC timing values are meaningful only when this flag is set.
        /// </summary>
        public bool TimingInfoPresentFlag { get; internal set; }

        // 32 bits
        public long NumUnitsInTick { get; internal set; }

        // 32 bits
        public long TimeScale { get; internal set; }
        public bool PocProportionalToTimingFlag { get; internal set; }
        /// <summary>
        /// A POC step of one lasts value + 1 ticks, and this applies only when
        /// PocProportionalToTimingFlag is set.
        /// </summary>
        public long NumTicksPocDiffOneMinus1 { get; set; }
        public long NumHrdParameters { get; internal set; }
        public bool ExtensionFlag { get; internal set; }
    }
}
