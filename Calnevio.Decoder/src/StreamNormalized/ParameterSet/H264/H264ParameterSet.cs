/*
 * Finds the first sequence parameter set in an Annex B buffer and decodes its picture metrics, all
 * within the constructor. FindSps cuts out the NAL payload, NalToRbsp removes emulation prevention
 * bytes, and ParseSps reads the syntax in stream order through the shared _reader. ParseSps and
 * its helpers each consume exactly the bits their syntax holds, so reading one field with the
 * wrong width shifts every later value. Fields that are not kept are still read, only to advance
 * the cursor.
 */
using System.Collections.Generic;
using System.IO;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H264
{
    /// <summary>
    /// Reads the picture metrics from the first sequence parameter set (NAL type 7) of an Annex B
    /// H.264 buffer, such as the SPS that H264Normalized.GetParamSetList returns.
    /// </summary>
    public class H264ParameterSet
    {
        /// <summary>
        /// Profile ids whose SPS carries chroma format, bit depths and optional scaling matrices
        /// before log2_max_frame_num. For any other profile those fields are absent and 4:2:0 is
        /// assumed.
        /// </summary>
        private static readonly int[] HighProfiles = { 100, 110, 122, 244, 44, 83, 86, 118, 128, 138, 139, 134, 135 };

        /// <summary>
        /// Set once by the constructor, and stays null when FindSps finds no SPS.
        /// </summary>
        private readonly H264Metrics _metrics;

        /// <summary>
        /// Bit cursor shared by ParseSps and the helpers it calls; it is created inside ParseSps
        /// and read only while that method's MemoryStream is open.
        /// </summary>
        private BitStreamReader _reader;

        public H264ParameterSet(byte[] inputBuffer)
        {
            byte[] sps = FindSps(inputBuffer);
            if (sps != null)
            {
                _metrics = ParseSps(NalToRbsp(sps));
            }
        }

        /// <summary>
        /// Null when the buffer holds no SPS.
        /// </summary>
        public H264Metrics GetMetrics()
        {
            return _metrics;
        }

        private static byte[] FindSps(byte[] buffer)
        {
            // i + 3 < Length guarantees that the header byte after a 00 00 01 start code exists. A
            // four-byte 00 00 00 01 start code matches at its last three bytes; for example, 00 00
            // 00 01 67 matches at i = 1 because 0x67 & 0x1F = 7.
            for (int i = 0; i + 3 < buffer.Length; i++)
            {
                if (buffer[i] == 0 && buffer[i + 1] == 0 && buffer[i + 2] == 1 && (buffer[i + 3] & 0x1F) == 7)
                {
                    int end = i + 3;
                    while (end + 2 < buffer.Length && !(buffer[end] == 0 && buffer[end + 1] == 0 && buffer[end + 2] <= 1))
                    {
                        end++;
                    }

                    // The loop also stops, with no start code found, once fewer than three bytes
                    // remain. The payload then runs to the end of the buffer, including those last
                    // bytes.
                    if (end + 2 >= buffer.Length)
                    {
                        end = buffer.Length;
                    }

                    // The payload after the one-byte NAL header.
                    byte[] sps = new byte[end - i - 4];
                    System.Array.Copy(buffer, i + 4, sps, 0, sps.Length);
                    return sps;
                }
            }

            return null;
        }

        /// <summary>
        /// Drops the emulation prevention byte of each 00 00 03 sequence.
        /// </summary>
        private static byte[] NalToRbsp(byte[] nal)
        {
            var rbsp = new List<byte>(nal.Length);
            // Counts consecutive zero bytes. A 03 after two or more zeros is dropped and the count
            // restarts, so 00 00 03 01 becomes 00 00 01 and 00 00 03 00 00 03 becomes 00 00 00 00.
            int zeros = 0;
            foreach (byte b in nal)
            {
                if (zeros >= 2 && b == 3)
                {
                    zeros = 0;
                    continue;
                }

                zeros = b == 0 ? zeros + 1 : 0;
                rbsp.Add(b);
            }

            return rbsp.ToArray();
        }

        private H264Metrics ParseSps(byte[] rbsp)
        {
            var metrics = new H264Metrics();
            using (var memoryStream = new MemoryStream(rbsp))
            {
                _reader = new BitStreamReader(memoryStream);
                int profileIdc = (int)_reader.NextBits(8);
                metrics.Profile = (H264Profile)profileIdc;
                _reader.NextBits(8); // constraint flags
                metrics.Level = (int)_reader.NextBits(8);
                metrics.SequenceId = DecodeExpGolomb();

                // The default 1 stands for 4:2:0 and applies when the profile has no
                // chroma_format_idc field.
                long chromaFormatIdc = 1;
                if (System.Array.IndexOf(HighProfiles, profileIdc) >= 0)
                {
                    chromaFormatIdc = DecodeExpGolomb();
                    if (chromaFormatIdc == 3)
                    {
                        _reader.NextBit(); // separate_colour_plane_flag
                    }

                    DecodeExpGolomb(); // bit_depth_luma_minus8
                    DecodeExpGolomb(); // bit_depth_chroma_minus8
                    _reader.NextBit(); // qpprime_y_zero_transform_bypass_flag
                    if (_reader.NextBit())
                    {
                        // There are 8 scaling list flags, or 12 for 4:4:4. The first six lists are
                        // 4x4 with 16 coefficients, the rest 8x8 with 64.
                        int lists = chromaFormatIdc != 3 ? 8 : 12;
                        for (int i = 0; i < lists; i++)
                        {
                            if (_reader.NextBit())
                            {
                                SkipScalingList(i < 6 ? 16 : 64);
                            }
                        }
                    }
                }

                DecodeExpGolomb(); // log2_max_frame_num_minus4
                metrics.PictureOrderCount = DecodeExpGolomb();
                if (metrics.PictureOrderCount == 0)
                {
                    DecodeExpGolomb(); // log2_max_pic_order_cnt_lsb_minus4
                }
                else if (metrics.PictureOrderCount == 1)
                {
                    _reader.NextBit(); // delta_pic_order_always_zero_flag
                    DecodeExpGolomb(); // offset_for_non_ref_pic
                    DecodeExpGolomb(); // offset_for_top_to_bottom_field
                    long cycle = DecodeExpGolomb();
                    for (long i = 0; i < cycle; i++)
                    {
                        DecodeExpGolomb(); // offset_for_ref_frame
                    }
                }

                metrics.NumberOfReferenceFrames = DecodeExpGolomb();
                metrics.GapsInFrameAllowed = _reader.NextBit();
                metrics.MacroblockWidth = DecodeExpGolomb() + 1;
                // This is pic_height_in_map_units_minus1 plus one. With field coding a map unit
                // covers two macroblock rows, hence the doubling below when frame_mbs_only_flag is
                // 0.
                long mapUnitsHeight = DecodeExpGolomb() + 1;
                bool frameMbsOnly = _reader.NextBit();
                if (!frameMbsOnly)
                {
                    _reader.NextBit(); // mb_adaptive_frame_field_flag
                }

                metrics.MacroblockHeight = mapUnitsHeight * (frameMbsOnly ? 1 : 2);
                _reader.NextBit(); // direct_8x8_inference_flag
                metrics.Cropping = _reader.NextBit();
                if (metrics.Cropping)
                {
                    metrics.CropLeft = (int)DecodeExpGolomb();
                    metrics.CropRight = (int)DecodeExpGolomb();
                    metrics.CropTop = (int)DecodeExpGolomb();
                    metrics.CropBottom = (int)DecodeExpGolomb();
                }

                // Crop offsets count in chroma samples: 2 across for 4:2:0 and 4:2:2, 2 down for
                // 4:2:0, doubled down for field coding.
                int cropUnitX = chromaFormatIdc == 1 || chromaFormatIdc == 2 ? 2 : 1;
                int cropUnitY = (chromaFormatIdc == 1 ? 2 : 1) * (frameMbsOnly ? 1 : 2);
                // For example, 1080p with 4:2:0 and frame coding: 120 macroblocks across give
                // 1920, and 68 down give 1088 minus 2 * 4 bottom crop = 1080.
                metrics.PixelWidth = (int)metrics.MacroblockWidth * 16 - cropUnitX * (metrics.CropLeft + metrics.CropRight);
                metrics.PixelHeight = (int)metrics.MacroblockHeight * 16 - cropUnitY * (metrics.CropTop + metrics.CropBottom);

                // vui_parameters_present_flag. The VUI is read only as far as its timing fields,
                // which is enough because nothing is read after it.
                if (_reader.NextBit())
                {
                    ParseVuiTiming(metrics);
                }
            }

            return metrics;
        }

        /// <summary>
        /// Skips the VUI fields that come before timing_info_present_flag, each gated by its own
        /// present flag. It then stores the timing values as read, with no rate computed from them.
        /// </summary>
        private void ParseVuiTiming(H264Metrics metrics)
        {
            if (_reader.NextBit()) // aspect_ratio_info_present_flag
            {
                // aspect_ratio_idc 255 (Extended_SAR) is followed by a 16-bit sar_width and
                // sar_height, read together as 32 bits.
                if (_reader.NextBits(8) == 255) // Extended_SAR
                {
                    _reader.NextBits(32);
                }
            }

            if (_reader.NextBit()) // overscan_info_present_flag
            {
                _reader.NextBit();
            }

            if (_reader.NextBit()) // video_signal_type_present_flag
            {
                _reader.NextBits(4);
                if (_reader.NextBit()) // colour_description_present_flag
                {
                    _reader.NextBits(24);
                }
            }

            if (_reader.NextBit()) // chroma_loc_info_present_flag
            {
                DecodeExpGolomb();
                DecodeExpGolomb();
            }

            metrics.TimingInformation.TimingInformationPresent = _reader.NextBit();
            if (metrics.TimingInformation.TimingInformationPresent)
            {
                metrics.TimingInformation.NumUnitsInTick = _reader.NextBits(32);
                metrics.TimingInformation.Timescale = _reader.NextBits(32);
                metrics.TimingInformation.FixedFramerate = _reader.NextBit();
            }
        }

        private void SkipScalingList(int size)
        {
            long lastScale = 8;
            long nextScale = 8;
            for (int j = 0; j < size && nextScale != 0; j++)
            {
                long code = DecodeExpGolomb();
                // Signed mapping of the unsigned code: 1 → 1, 2 → -1, 3 → 2, 4 → -2. For example,
                // lastScale 8 with code 16 gives delta -8 and nextScale 0, which ends the list
                // early.
                long delta = code % 2 != 0 ? (code + 1) / 2 : -(code / 2);
                nextScale = (lastScale + delta + 256) % 256;
                lastScale = nextScale == 0 ? lastScale : nextScale;
            }
        }

        /// <summary>
        /// Unsigned Exp-Golomb: n leading zero bits, a 1, then n more bits give 2^n + those bits -
        /// 1. For example, 00111 has n = 2 and suffix 11, so (4 | 3) - 1 = 6, and a lone 1 gives 0.
        /// </summary>
        private long DecodeExpGolomb()
        {
            var leadingZeroBits = 0;
            // At most 32 zeros are counted, so a long run of zero bits ends the loop instead of
            // reading on without bound. The terminating 1 bit is consumed by the loop condition.
            while (!_reader.NextBit() && leadingZeroBits < 32)
            {
                leadingZeroBits++;
            }

            return leadingZeroBits == 0 ? 0 : ((1L << leadingZeroBits) | _reader.NextBits(leadingZeroBits)) - 1;
        }
    }
}
