/*
 * Holds the fields of an H.265 sequence parameter set, with profile and tier fields coming from
 * the base class. Names follow the standard's syntax elements, so a Minus or Plus suffix means the
 * stored value is offset from the real one: BitDepthLumaMinus8 = 2 means 10-bit luma. The
 * constructor preallocates the per-sub-layer arrays, so indexes up to 31 are valid without any
 * further allocation.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public class H265SequenceParameterSet : H265ProfileTierBase
    {
        public H265SequenceParameterSet()
        {
            // Each array is indexed by sub-layer, from 0 up to MaxSubLayersMinus1.
            MaxDecoderPicBufferingMinus1 = new long[32];
            MaxNumReorderPics = new long[32];
            MaxLatencyIncreasePlus1 = new long[32];
        }

        public long BitDepthChromaMinus8 { get; internal set; }
        public long BitDepthLumaMinus8 { get; internal set; }
        /// <summary>
        /// Per the standard: 0 is monochrome, 1 is 4:2:0, 2 is 4:2:2 and 3 is 4:4:4.
        /// </summary>
        public long ChromaFormatIdc { get; internal set; }
        /// <summary>
        /// The offsets apply only when ConformanceWindowFlag is set and are in chroma units; in
        /// 4:2:0, a height of 1088 with bottom offset 4 crops to 1088 − 2×4 = 1080.
        /// </summary>
        public long ConformanceWindowBottomOffset { get; internal set; }
        public bool ConformanceWindowFlag { get; internal set; }
        public long ConformanceWindowLeftOffset { get; internal set; }
        public long ConformanceWindowRightOffset { get; internal set; }
        public long ConformanceWindowTopOffset { get; internal set; }

        /// <summary>
        /// The POC LSB wraps at 2^(value + 4); a value of 4 gives 256.
        /// </summary>
        public long Log2MaxPicOrderCntLsbMinus4 { get; internal set; }

        public long MaxSubLayersMinus1 { get; internal set; }

        public long PicHeightInLumaSamples { get; internal set; }
        public long PicWidthInLumaSamples { get; internal set; }
        public bool SeparateColorFlag { get; internal set; }
        public long SequenceParameterSetId { get; internal set; }
        public bool SubLayerOrderingInfoPresentFlag { get; internal set; }

        // 1 bit
        public bool TemporalIdNestingFlag { get; internal set; }

        public long VideoParameterSetId { get; internal set; }
        public long[] MaxDecoderPicBufferingMinus1 { get; set; }
        /// <summary>
        /// Unlike its neighbours, this array stores the value directly, with no offset.
        /// </summary>
        public long[] MaxNumReorderPics { get; set; }
        /// <summary>
        /// Per the standard, a stored 0 means no latency limit; otherwise the limit uses the value
        /// minus 1.
        /// </summary>
        public long[] MaxLatencyIncreasePlus1 { get; set; }
        /// <summary>
        /// The smallest luma coding block is 2^(value + 3) and the largest is that shifted by the
        /// diff; values 0 and 3 give 8 and 64.
        /// </summary>
        public long Log2MinLumaCodingBlockSizeMinus3 { get; internal set; }
        public long Log2DiffMaxMinLumaCodingBlockSize { get; internal set; }
        public long Log2MinTransformBlockSizeMinus2 { get; internal set; }
        public long Log2DiffMaxMinTransformBlockSize { get; internal set; }
        public long MaxTransformHierarchyDepthInter { get; internal set; }
        public long MaxTransformHierarchyDepthIntra { get; internal set; }
        public bool ScalingListEnabledFlag { get; internal set; }
        public bool ScalingListDataPresentFlag { get; internal set; }
        public bool AmpEnabledFlag { get; internal set; }
        public bool SampleAdaptiveOffsetEnabledFlag { get; internal set; }
        public bool PcmEnabledFlag { get; internal set; }
        /// <summary>
        /// The PCM fields are meaningful only when PcmEnabledFlag is set.
        /// </summary>
        public long PcmSampleBitDepthLumaMinus1 { get; internal set; }
        public long PcmSampleBitDepthChromaMinus1 { get; internal set; }
        public long Log2MinPcmLumaCodingBlockSizeMinus3 { get; internal set; }
        public long Log2DiffMaxMinPcmLumaCodingBlockSize { get; internal set; }
        public bool PcmLoopFilterDisabledFlag { get; internal set; }
        public long NumShortTermRefPicSets { get; internal set; }
    }
}
