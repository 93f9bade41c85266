/*
 * Decodes H.265 video and sequence parameter sets into objects and derives the displayed picture
 * size. Each constructor gathers NAL units from a raw buffer, a list or three base64 strings.
 * ParseParameterSets then picks the VPS and SPS, strips emulation-prevention bytes with NalToRbsp
 * and reads fields through a BitStreamReader held in _reader, which DecodeExpGolomb shares with
 * the parse under way. GetMetrics returns the result, which is null when no SPS was found.
 * Unsupported syntax such as HRD parameters or explicit scaling lists throws out of the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public class H265ParameterSet
    {
        private H265Metrics _metrics;

        /// <summary>
        /// Replaced by each ParseVps and ParseSps call. DecodeExpGolomb and ShortTermRecPicSet read
        /// this field rather than a parameter, so they work only while one of those parses is
        /// running.
        /// </summary>
        private BitStreamReader _reader;

        public H265ParameterSet(byte[] inputBuffer)
        {
            var nalList = new H265Transform().ExtractNals(inputBuffer);
            _metrics = ParseParameterSets(nalList);
        }

        public H265ParameterSet(List<H265NalUnit> nals)
        {
            _metrics = ParseParameterSets(nals);
        }

        /// <summary>
        /// Each string is the base64 text of one NAL unit starting at its header. Null or empty
        /// strings are left out, and the PPS is decoded but not parsed.
        /// </summary>
        public H265ParameterSet(string vps, string sps, string pps)
            : this(ConvertStringParametersToNalList(vps, sps, pps))
        {
        }

        private static List<H265NalUnit> ConvertStringParametersToNalList(string vps, string sps, string pps)
        {
            var list = new List<H265NalUnit>();
            if (!string.IsNullOrEmpty(vps))
            {
                var vpsBytes = Convert.FromBase64String(vps);
                list.Add(new H265NalUnit(vpsBytes, HevcNalType.VpsNut));
            }
            if (!string.IsNullOrEmpty(sps))
            {
                var spsBytes = Convert.FromBase64String(sps);
                list.Add(new H265NalUnit(spsBytes, HevcNalType.SpsNut));
            }
            if (!string.IsNullOrEmpty(pps))
            {
                var ppsBytes = Convert.FromBase64String(pps);
                list.Add(new H265NalUnit(ppsBytes, HevcNalType.PpsNut));
            }
            return list;
        }

        /// <summary>
        /// Scans in list order, so a later VPS or SPS replaces an earlier one; PPS and all other
        /// types are ignored.
        /// </summary>
        private H265Metrics ParseParameterSets(List<H265NalUnit> nals)
        {
            H265SequenceParameterSet sequenceParameterSet = null;
            H265VideoParameterSet videoParameterSet = null;
            foreach (var nal in nals)
            {
                switch (nal.NalType)
                {
                    case HevcNalType.VpsNut:
                        videoParameterSet = ParseVps(nal);
                        break;
                    case HevcNalType.SpsNut:
                        sequenceParameterSet = ParseSps(nal);
                        break;
                }
            }
            if (sequenceParameterSet != null)
            {
                // Conformance offsets are in chroma units, hence these factors. For
                // chroma_format_idc 1 (4:2:0), a 1088-line picture with a bottom offset of 4 shows
                // 1088 - 2*4 = 1080 lines. For idc 0 or 3 both factors are 1.
                long subWidthC = (sequenceParameterSet.ChromaFormatIdc == 1 || sequenceParameterSet.ChromaFormatIdc == 2) ? 2 : 1;
                long subHeightC = sequenceParameterSet.ChromaFormatIdc == 1 ? 2 : 1;
                _metrics = new H265Metrics
                {
                    PixelWidth = (int)(sequenceParameterSet.PicWidthInLumaSamples - subWidthC * (sequenceParameterSet.ConformanceWindowLeftOffset + sequenceParameterSet.ConformanceWindowRightOffset)),
                    PixelHeight = (int)(sequenceParameterSet.PicHeightInLumaSamples - subHeightC * (sequenceParameterSet.ConformanceWindowTopOffset + sequenceParameterSet.ConformanceWindowBottomOffset)),
                    VideoParameterSet = videoParameterSet,
                    SequenceParameterSet = sequenceParameterSet,
                    Nals = nals
                };
            }
            // With no SPS this method never assigns the field, and null is returned.
            return _metrics;
        }

        /// <summary>
        /// Reads SPS fields in bitstream order as far as the short-term reference picture sets and
        /// stops there. The width, height and conformance offsets that ParseParameterSets needs all
        /// come earlier.
        /// </summary>
        private H265SequenceParameterSet ParseSps(H265NalUnit nal)
        {
            var nalBytes = NalToRbsp(nal.Payload);
            if (nalBytes == null)
                return null;
            var sequenceParameterSet = new H265SequenceParameterSet();
            using (var memoryStream = new MemoryStream(nalBytes))
            {
                _reader = new BitStreamReader(memoryStream);
                // NalToRbsp has already removed the 16-bit NAL header, so the first bits are the
                // VPS id, the sub-layer count and the temporal nesting flag.
                sequenceParameterSet.VideoParameterSetId = _reader.NextBits(4); // 4 bits
                sequenceParameterSet.MaxSubLayersMinus1 = _reader.NextBits(3); // 3 bits
                sequenceParameterSet.TemporalIdNestingFlag = _reader.NextBit();
                ParseProfileTierLevel(_reader, sequenceParameterSet, sequenceParameterSet.MaxSubLayersMinus1);
                sequenceParameterSet.SequenceParameterSetId = DecodeExpGolomb(); //sps id
                sequenceParameterSet.ChromaFormatIdc = DecodeExpGolomb();
                // Only chroma_format_idc 3 (4:4:4) carries the separate colour plane flag.
                if (sequenceParameterSet.ChromaFormatIdc == 3)
                {
                    sequenceParameterSet.SeparateColorFlag = _reader.NextBit();
                }
                sequenceParameterSet.PicWidthInLumaSamples = DecodeExpGolomb();
                sequenceParameterSet.PicHeightInLumaSamples = DecodeExpGolomb();
                sequenceParameterSet.ConformanceWindowFlag = _reader.NextBit();
                if (sequenceParameterSet.ConformanceWindowFlag)
                {
                    sequenceParameterSet.ConformanceWindowLeftOffset = DecodeExpGolomb();
                    sequenceParameterSet.ConformanceWindowRightOffset = DecodeExpGolomb();
                    sequenceParameterSet.ConformanceWindowTopOffset = DecodeExpGolomb();
                    sequenceParameterSet.ConformanceWindowBottomOffset = DecodeExpGolomb();
                }
                sequenceParameterSet.BitDepthLumaMinus8 = DecodeExpGolomb();
                sequenceParameterSet.BitDepthChromaMinus8 = DecodeExpGolomb();
                sequenceParameterSet.Log2MaxPicOrderCntLsbMinus4 = DecodeExpGolomb();
                sequenceParameterSet.SubLayerOrderingInfoPresentFlag = _reader.NextBit();
                // When the present flag is set there is one entry per sub-layer, 0 to
                // MaxSubLayersMinus1. Otherwise only the highest index is read; for example,
                // MaxSubLayersMinus1 = 2 reads index 2 alone.
                for (long i = (sequenceParameterSet.SubLayerOrderingInfoPresentFlag ? 0 : sequenceParameterSet.MaxSubLayersMinus1); i <= sequenceParameterSet.MaxSubLayersMinus1; i++)
                {
                    sequenceParameterSet.MaxDecoderPicBufferingMinus1[(int)i] = DecodeExpGolomb();
                    sequenceParameterSet.MaxNumReorderPics[(int)i] = DecodeExpGolomb();
                    sequenceParameterSet.MaxLatencyIncreasePlus1[(int)i] = DecodeExpGolomb();
                }
                sequenceParameterSet.Log2MinLumaCodingBlockSizeMinus3 = DecodeExpGolomb();
                sequenceParameterSet.Log2DiffMaxMinLumaCodingBlockSize = DecodeExpGolomb();
                sequenceParameterSet.Log2MinTransformBlockSizeMinus2 = DecodeExpGolomb();
                sequenceParameterSet.Log2DiffMaxMinTransformBlockSize = DecodeExpGolomb();
                sequenceParameterSet.MaxTransformHierarchyDepthInter = DecodeExpGolomb();
                sequenceParameterSet.MaxTransformHierarchyDepthIntra = DecodeExpGolomb();
                sequenceParameterSet.ScalingListEnabledFlag = _reader.NextBit();

                // The enable flag is accepted, but explicit scaling list data throws
                // NotSupportedException, so such an SPS cannot be parsed.
                if (sequenceParameterSet.ScalingListEnabledFlag)
                {
                    sequenceParameterSet.ScalingListDataPresentFlag = _reader.NextBit();
                    if (sequenceParameterSet.ScalingListDataPresentFlag)
                    {
                        throw new NotSupportedException("sps scaling list data not supported.");
                    }
                }
                sequenceParameterSet.AmpEnabledFlag = _reader.NextBit();
                sequenceParameterSet.SampleAdaptiveOffsetEnabledFlag = _reader.NextBit();
                sequenceParameterSet.PcmEnabledFlag = _reader.NextBit();
                // PCM sample depths are fixed 4-bit fields; the PCM block sizes are ue(v).
                if (sequenceParameterSet.PcmEnabledFlag)
                {
                    sequenceParameterSet.PcmSampleBitDepthLumaMinus1 = _reader.NextBits(4);
                    sequenceParameterSet.PcmSampleBitDepthChromaMinus1 = _reader.NextBits(4);
                    sequenceParameterSet.Log2MinPcmLumaCodingBlockSizeMinus3 = DecodeExpGolomb();
                    sequenceParameterSet.Log2DiffMaxMinPcmLumaCodingBlockSize = DecodeExpGolomb();
                    sequenceParameterSet.PcmLoopFilterDisabledFlag = _reader.NextBit();
                }
                sequenceParameterSet.NumShortTermRefPicSets = DecodeExpGolomb();
                for (long stRpsIdx = 0; stRpsIdx < sequenceParameterSet.NumShortTermRefPicSets; stRpsIdx++)
                {
                    ShortTermRecPicSet(_reader, sequenceParameterSet, stRpsIdx);
                }
            }
            return sequenceParameterSet;
        }

        /// <summary>
        /// For every set after the first, reads the prediction flag. When the flag is set, it also
        /// reads a sign bit and a ue(v) magnitude, plus one more ue(v) only when the index equals
        /// the set count. It reads through _reader, not through its reader argument.
        /// </summary>
        private void ShortTermRecPicSet(BitStreamReader bitStreamReader, H265SequenceParameterSet sps, long stRpsIdx)
        {
            if (stRpsIdx != 0 && _reader.NextBit())
            {
                if (stRpsIdx == sps.NumShortTermRefPicSets)
                {
                    DecodeExpGolomb();
                }
                _reader.NextBit();
                DecodeExpGolomb();
            }
        }

        /// <summary>
        /// Parses the VPS in bitstream order. A VPS whose timing info declares one or more HRD
        /// parameter sets throws NotSupportedException, so parsing succeeds only when timing info
        /// is absent or declares none.
        /// </summary>
        private H265VideoParameterSet ParseVps(H265NalUnit nal)
        {
            var nalBytes = NalToRbsp(nal.Payload);
            if (nalBytes == null)
                return null;

            var vps = new H265VideoParameterSet();
            using (var memoryStream = new MemoryStream(nalBytes))
            {
                _reader = new BitStreamReader(memoryStream);
                vps.VideoParameterSetId = _reader.NextBits(4);
                // Two bits are consumed and not stored.
                _reader.NextBits(2);
                vps.MaxLayersMinus1 = _reader.NextBits(6);
                vps.MaxSubLayersMinus1 = _reader.NextBits(3);
                vps.TemporalIdNestingFlag = _reader.NextBit();
                // On a mismatch, Precondition throws PreconditionFailedException unless
                // IgnoreFailures is set or a ContractPreconditionFailed handler is attached; in
                // those two cases parsing carries on.
                Precondition.Evaluate(_reader.NextBits(16) == 0xFFFF, "Excepted reserved 0xFFFF in VPS");
                ParseProfileTierLevel(_reader, vps, vps.MaxSubLayersMinus1);
                vps.SubLayerOrderingInfoPresentFlag = _reader.NextBit();
                for (long i = (vps.SubLayerOrderingInfoPresentFlag ? 0 : vps.MaxSubLayersMinus1); i <= vps.MaxSubLayersMinus1; i++)
                {
                    vps.MaxDecoderPicBufferingMinus1[(int)i] = DecodeExpGolomb();
                    vps.MaxNumReorderPics[(int)i] = DecodeExpGolomb();
                    vps.MaxLatencyIncreasePlus1[(int)i] = DecodeExpGolomb();
                }
                vps.MaxLayerId = _reader.NextBits(6);
                vps.NumLayerSetsMinus1 = DecodeExpGolomb();
                // Layer set 0 is not coded, so the flags start at set 1, with MaxLayerId + 1 flags
                // per set. For example, MaxLayerId 0 and NumLayerSetsMinus1 1 read a single bit.
                for (long i = 1; i <= vps.NumLayerSetsMinus1; i++)
                {
                    for (long j = 0; j <= vps.MaxLayerId; j++)
                    {
                        vps.LayerIdIncludedFlag[(int)i][(int)j] = _reader.NextBit();
                    }
                }
                vps.TimingInfoPresentFlag = _reader.NextBit();
                if (vps.TimingInfoPresentFlag)
                {
                    // Both timing values are 32-bit reads, within what NextBits can hold.
                    vps.NumUnitsInTick = _reader.NextBits(32);
                    vps.TimeScale = _reader.NextBits(32);
                    vps.PocProportionalToTimingFlag = _reader.NextBit();
                    if (vps.PocProportionalToTimingFlag)
                    {
                        vps.NumTicksPocDiffOneMinus1 = DecodeExpGolomb();
                    }
                    vps.NumHrdParameters = DecodeExpGolomb();
                    // There can be at most one HRD entry per layer set, that is NumLayerSetsMinus1
                    // + 1; more throws InvalidDataException.
                    if (vps.NumHrdParameters > vps.NumLayerSetsMinus1 + 1)
                    {
                        throw new InvalidDataException("vps_num_hrd_parameters out of range.");
                    }
                    var hrdLayerSetIdx = new long[vps.NumHrdParameters];
                    var cprmsPresentFlag = new bool[vps.NumHrdParameters];
                    long i = 0;
                    // With at least one HRD entry, the first layer-set index is read and the parse
                    // then throws.
                    if (i < vps.NumHrdParameters)
                    {
                        hrdLayerSetIdx[i] = DecodeExpGolomb();
                        if (i > 0)
                        {
                            cprmsPresentFlag[i] = _reader.NextBit();
                        }
                        throw new NotSupportedException("Hrd parameters not supported.");
                    }
                }
            }
            return vps;
        }

        private void ParseHrdParameters(BitStreamReader reader, H265VideoParameterSet vps, bool commonInfPresentFlag, long maxSubLayersMinus1)
        {

        }

        /// <summary>
        /// The general part is 96 bits (2+1+5+32+4+43+1+8). After it come two present bits per
        /// sub-layer below the highest, padding up to eight pairs, and each sub-layer's optional
        /// 88-bit profile and 8-bit level. With maxNumSubLayersMinus1 = 0, exactly 96 bits are read
        /// and the sub-layer arrays are empty.
        /// </summary>
        private void ParseProfileTierLevel(BitStreamReader reader, H265ProfileTierBase profileTier, long maxNumSubLayersMinus1)
        {
            var generalProfile = profileTier.GeneralProfile = new H265ProfileGeneral();
            generalProfile.ProfileSpace = reader.NextBits(2);
            generalProfile.TierFlag = reader.NextBit();
            generalProfile.ProfileIdc = reader.NextBits(5);

            for (int j = 0; j < 32; j++)
            {
                generalProfile.ProfileCompatibilityFlag[j] = reader.NextBit();
            }
            generalProfile.ProgressiveSourceFlag = reader.NextBit();
            generalProfile.InterlacedSourceFlag = reader.NextBit();
            generalProfile.NonPackedConstraintFlag = reader.NextBit();
            generalProfile.FrameOnlyConstraintflag = reader.NextBit();
            // The nine constraint flags are coded only for profiles 4 to 7, by idc or by
            // compatibility flag. Otherwise the same 43 bits must be zero; on the other branch, 9
            // flags plus 34 skipped bits keep the length at 43.
            if (generalProfile.ProfileIdc != 4 && !generalProfile.ProfileCompatibilityFlag[4] &&
                generalProfile.ProfileIdc != 5 && !generalProfile.ProfileCompatibilityFlag[5] &&
                generalProfile.ProfileIdc != 6 && !generalProfile.ProfileCompatibilityFlag[6] &&
                generalProfile.ProfileIdc != 7 && !generalProfile.ProfileCompatibilityFlag[7])
            {
                Precondition.Evaluate(reader.NextBits(43) == 0, "Profile tier expected 44 zeros");
            }
            else
            {
                generalProfile.Max12BitConstraintFlag = reader.NextBit();
                generalProfile.Max10BitConstraintFlag = reader.NextBit();
                generalProfile.Max8BitConstraintFlag = reader.NextBit();
                generalProfile.Max422ChromaConstraintFlag = reader.NextBit();
                generalProfile.Max420ChromaConstraintFlag = reader.NextBit();
                generalProfile.MaxMonochromeConstraintFlag = reader.NextBit();
                generalProfile.IntraConstraintFlag = reader.NextBit();
                generalProfile.OnePictureOnlyConstraintFlag = reader.NextBit();
                generalProfile.LowerBitrateConstrainerFlag = reader.NextBit();
                reader.NextBits(34);
            }
            // This bit is the inbld flag for profiles 1 to 5 and is skipped for other profiles,
            // but it is always consumed so later fields stay aligned.
            if (generalProfile.ProfileIdc >= 1 && generalProfile.ProfileIdc <= 5 ||
                generalProfile.ProfileCompatibilityFlag[1] || generalProfile.ProfileCompatibilityFlag[2] ||
                generalProfile.ProfileCompatibilityFlag[3] || generalProfile.ProfileCompatibilityFlag[4] ||
                generalProfile.ProfileCompatibilityFlag[5])
            {
                generalProfile.InbldFlag = reader.NextBit();
            }
            else
            {
                reader.NextBit();
            }
            generalProfile.LevelIdc = reader.NextBits(8);
            profileTier.SubLayerH265Profile = new H265ProfileGeneral[maxNumSubLayersMinus1];
            var subLayerProfilePresentFlag = profileTier.SubLayerProfilePresentFlag = new bool[maxNumSubLayersMinus1];
            var subLayerLevelPresentFlag = profileTier.SubLayerLevelPresentFlag = new bool[maxNumSubLayersMinus1];
            for (long i = 0; i < maxNumSubLayersMinus1; i++)
            {
                subLayerProfilePresentFlag[i] = reader.NextBit();
                subLayerLevelPresentFlag[i] = reader.NextBit();
            }
            // Two bits are read per unused slot up to eight. For example, maxNumSubLayersMinus1 =
            // 2 gives 2 flag pairs plus 6 padding pairs, 16 bits in all.
            if (maxNumSubLayersMinus1 > 0)
            {
                for (long i = maxNumSubLayersMinus1; i < 8; i++)
                {
                    reader.NextBits(2);
                }
            }
            for (long i = 0; i < maxNumSubLayersMinus1; i++)
            {
                H265ProfileGeneral subLayerGeneralProfile;
                // Every sub-layer gets a profile object, even when neither present flag is set;
                // its fields then keep their defaults.
                var subLayerH265Profile = profileTier.SubLayerH265Profile[i] = subLayerGeneralProfile = new H265ProfileGeneral();
                if (subLayerProfilePresentFlag[i])
                {
                    subLayerGeneralProfile.ProfileSpace = reader.NextBits(2);
                    subLayerGeneralProfile.TierFlag = reader.NextBit();
                    subLayerGeneralProfile.ProfileIdc = reader.NextBits(5);
                    for (var j = 0; j < 32; j++)
                    {
                        subLayerGeneralProfile.ProfileCompatibilityFlag[j] = reader.NextBit();
                    }
                    subLayerGeneralProfile.ProgressiveSourceFlag = reader.NextBit();
                    subLayerGeneralProfile.InterlacedSourceFlag = reader.NextBit();
                    subLayerGeneralProfile.NonPackedConstraintFlag = reader.NextBit();
                    subLayerGeneralProfile.FrameOnlyConstraintflag = reader.NextBit();
                    // The 43 constraint or reserved bits and the following inbld bit are read as
                    // one 44-bit block that must be zero, so sub-layer constraint flags are never
                    // stored.
                    Precondition.Evaluate(reader.NextBits(44) == 0, "sub Profile tier expected 44 zeros");
                }
                if (subLayerLevelPresentFlag[i])
                {
                    subLayerGeneralProfile.LevelIdc = reader.NextBits(8);
                }
            }
        }

        public H265Metrics GetMetrics()
        {
            return _metrics;
        }

        /// <summary>
        /// Unsigned Exp-Golomb: counts zero bits up to the first 1, which is also consumed, then
        /// reads that many bits and adds 2^zeros - 1. So 1 gives 0, 010 gives 1, 011 gives 2 and
        /// 00111 gives 6.
        /// </summary>
        private long DecodeExpGolomb()
        {
            var leadingZeroBits = 0;
            var codeNum = 0L;
            while (!_reader.NextBit() && leadingZeroBits < 32)
            {
                leadingZeroBits++;
            }
            if (leadingZeroBits > 0)
            {
                codeNum = _reader.NextBits(leadingZeroBits);
                codeNum = (int)codeNum | (1 << leadingZeroBits);
                codeNum = codeNum - 1;
            }
            return codeNum;
        }

        /// <summary>
        /// Signed Exp-Golomb: ue code k maps to (k+1)/2 when k is odd and -k/2 when k is even, so
        /// codes 1, 2, 3 and 4 give 1, -1, 2 and -2.
        /// </summary>
        private long DecodeExpGolombSigned()
        {
            var leadingZeroBits = 0;
            long codeNum = 0;
            while (!_reader.NextBit() && leadingZeroBits < 32)
            {
                leadingZeroBits++;
            }
            if (leadingZeroBits > 0)
            {
                codeNum = _reader.NextBits(leadingZeroBits);
                codeNum = (int)codeNum | (1 << leadingZeroBits);
                codeNum = codeNum - 1;
                if (codeNum % 2 != 0)
                {
                    codeNum = (codeNum + 1) / 2; // 奇数
                }
                else
                {
                    codeNum = (codeNum / 2) * (-1); // 偶数
                }
            }
            return codeNum;
        }

        /// <summary>
        /// Turns a NAL payload into RBSP. By default it skips the two header bytes, and it drops
        /// each 03 that follows two zero bytes, so 00 00 03 01 becomes 00 00 01. The array keeps
        /// the payload length, so each dropped 03 leaves a zero byte at the end instead of
        /// shortening the data.
        /// </summary>
        public static byte[] NalToRbsp(byte[] nal, bool skipForce2Bytes = true)
        {
            var reader = new BitStreamReader(new MemoryStream(nal, 0, nal.Length));
            if (skipForce2Bytes) // force to skip two bytes
                reader.NextBits(16);

            var offset = 0;
            var end = nal.Length;
            var rbsp = new byte[nal.Length];
            // i counts input bytes consumed and starts at 2 to match the skipped header. The 03
            // case advances it by three in total.
            for (var i = 2; i < end; i++)
            {
                // At least one byte must follow the 00 00 03 pattern for it to be stripped.
                // ShowBits peeks at the 24 bits without consuming them.
                if (i + 3 < end && reader.ShowBits(24) == 0x000003)
                {
                    rbsp[offset++] = (byte)(reader.NextBits(8));
                    rbsp[offset++] = (byte)(reader.NextBits(8));
                    i += 2;
                    reader.NextBits(8);
                }
                else
                {
                    rbsp[offset++] = (byte)(reader.NextBits(8));
                }
            }
            return rbsp;
        }

        /// <summary>
        /// Returns the index of the first 00 00 01, or -1 if there is none. When a zero byte
        /// precedes it, the index moves back one so a four-byte start code is reported from its
        /// first byte; for example, 00 00 00 01 65 returns 0.
        /// </summary>
        private int FindFirstStartCode(byte[] buffer, int bufferSize)
        {
            for (var i = 0; i < bufferSize - 3; i++)
            {
                if (buffer[i] == 0 && buffer[i + 1] == 0 && buffer[i + 2] == 0x01)
                {
                    if (i > 0)
                    {
                        if (buffer[i - 1] == 0)
                        {
                            return i - 1;
                        }
                    }
                    return i;
                }
            }
            return -1;
        }
    }
}
