/*
 * Drives H264Normalized and H265Normalized with NAL units in unmanaged buffers. The tests check
 * that parameter sets and SEI are held until the key frame, then come out joined in front of it,
 * and that GetParamSetList returns sets which parse to the picture size. They also check
 * BoyerMoore's start-code search and that a cut-off SPS makes the parameter-set parsers throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Algorithm;
using Calnevio.Decoder.StreamNormalized;
using Calnevio.Decoder.StreamNormalized.ParameterSet.H264;
using Calnevio.Decoder.StreamNormalized.ParameterSet.H265;
using Xunit;

namespace Calnevio.Decoder.Tests
{
    public class StreamNormalizedTests : IDisposable
    {
        private readonly string _dir = Media.TempDir();

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// For H.264 the type is the low 5 bits of the header byte (0x65 gives 5). For H.265 it is
        /// the 6 bits above the lowest bit (0x26 gives 19).
        /// </summary>
        private static int NalType(string codec, byte[] unit)
        {
            return codec == "h264" ? unit[4] & 0x1F : (unit[4] >> 1) & 0x3F;
        }

        private static int[] Size(string codec, byte[] parameterSets)
        {
            if (codec == "h264")
            {
                var metrics = new H264ParameterSet(parameterSets).GetMetrics();
                return new[] { metrics.PixelWidth, metrics.PixelHeight };
            }

            var hevc = new H265ParameterSet(parameterSets).GetMetrics();
            return new[] { hevc.PixelWidth, hevc.PixelHeight };
        }

        [Theory]
        [InlineData("h264")]
        [InlineData("hevc")]
        public void SetsSentAlone_AreHeldAndJoinedOntoTheKeyFrame_WhoseSetsGiveThePictureSize(string codec)
        {
            var units = Media.NalUnits(codec, _dir);
            // Type 5 is the H.264 IDR slice and type 19 is IDR_W_RADL, the type Media relabels the
            // H.265 key frame to.
            int keyType = codec == "h264" ? 5 : 19;
            int keyIndex = units.FindIndex(u => NalType(codec, u) == keyType);
            IStreamNormalized normalized = codec == "h264" ? (IStreamNormalized)new H264Normalized() : new H265Normalized();

            var results = new List<int>();
            IntPtr p = IntPtr.Zero;
            // The break at keyIndex ends the loop, leaving p pointing at the key frame's result,
            // which is still allocated.
            for (int i = 0; i <= keyIndex + 1; i++)
            {
                p = Marshal.AllocHGlobal(units[i].Length);
                Marshal.Copy(units[i], 0, p, units[i].Length);
                // p is passed by ref so the normaliser can hand back a different buffer. The
                // result is -1 while a unit is held; otherwise it is the number of bytes at p to
                // decode.
                results.Add(normalized.IsNeedDecode(ref p, units[i].Length));
                // The key frame's buffer is not freed here because p may now hold the joined
                // output. That output is read below and freed with FreeHGlobal afterwards.
                if (i == keyIndex)
                {
                    break;
                }

                // Held units are freed right after each call, yet their bytes must appear in the
                // joined output checked below.
                Marshal.FreeHGlobal(p);
            }

            // Parameter sets and SEI are held back; the key frame comes out with all of them in front.
            Assert.All(results.Take(keyIndex), r => Assert.Equal(-1, r));
            // The key frame's result is the length of the joined buffer.
            var joined = new byte[results[keyIndex]];
            Marshal.Copy(p, joined, 0, joined.Length);
            // The joined buffer must equal every unit up to and including the key frame, start
            // codes kept, in the order they arrived.
            Assert.Equal(Media.Join(units.Take(keyIndex + 1)), joined);
            Assert.True(normalized.IsKeyFrame(p, joined.Length));

            var sets = normalized.GetParamSetList(p, joined.Length);
            Marshal.FreeHGlobal(p);
            // The sets are the first two units for H.264 and the first three for H.265.
            Assert.Equal(units.Take(codec == "h264" ? 2 : 3), sets);
            // Parsing the joined sets must give 320 × 240.
            Assert.Equal(new[] { Media.Width, Media.Height }, Size(codec, Media.Join(sets)));

            // A later frame passes as it is and is no key frame.
            var next = units[keyIndex + 1];
            p = Marshal.AllocHGlobal(next.Length);
            Marshal.Copy(next, 0, p, next.Length);
            // A non-key slice is not held: its own length comes back and its bytes can be read
            // from p.
            Assert.Equal(next.Length, normalized.IsNeedDecode(ref p, next.Length));
            Assert.False(normalized.IsKeyFrame(p, next.Length));
            Marshal.FreeHGlobal(p);
        }

        [Theory]
        [InlineData("h264")]
        [InlineData("hevc")]
        public void SeiAndASliceInOneBuffer_TheSlicePassesAsItIs(string codec)
        {
            var units = Media.NalUnits(codec, _dir);
            int keyIndex = units.FindIndex(u => NalType(codec, u) == (codec == "h264" ? 5 : 19));
            // Type 6 is the H.264 SEI and type 39 the H.265 prefix SEI.
            var sei = units.First(u => NalType(codec, u) == (codec == "h264" ? 6 : 39));
            var buffer = Media.Join(new[] { sei, units[keyIndex + 1] });
            IStreamNormalized normalized = codec == "h264" ? (IStreamNormalized)new H264Normalized() : new H265Normalized();

            IntPtr p = Marshal.AllocHGlobal(buffer.Length);
            Marshal.Copy(buffer, 0, p, buffer.Length);
            // A buffer holding an SEI and a slice is passed whole: the result is its full length
            // and its bytes are unchanged.
            int result = normalized.IsNeedDecode(ref p, buffer.Length);
            var passed = new byte[buffer.Length];
            Marshal.Copy(p, passed, 0, passed.Length);
            Marshal.FreeHGlobal(p);

            Assert.Equal(buffer.Length, result);
            Assert.Equal(buffer, passed);
        }

        [Fact]
        public void BoyerMoore_FindsEveryStartCode()
        {
            var units = Media.NalUnits("h264", _dir);
            var stream = Media.Join(units);
            var expected = new List<int>();
            int offset = 0;
            foreach (var unit in units)
            {
                expected.Add(offset);
                offset += unit.Length;
            }

            // The pattern is the 4-byte start code 00 00 00 01 that begins every unit Media makes.
            var search = new BoyerMoore(new byte[] { 0, 0, 0, 1 });
            // Each unit begins with a start code, so the matches must fall exactly at the running
            // sum of the unit lengths, beginning at 0.
            Assert.Equal(expected, search.SearchAll(stream, 0));
            // Searching from 1 skips the code at 0 and finds the second unit's offset.
            Assert.Equal(expected[1], search.Search(stream, 1));
            // A start code behind a run of zeros, and a buffer that ends inside one.
            Assert.Equal(new List<int> { 2 }, search.SearchAll(new byte[] { 0, 0, 0, 0, 0, 1, 0x65 }, 0));
            // The trailing 00 00 00 never reaches the 01, so nothing is found.
            Assert.Equal(-1, search.Search(new byte[] { 0x65, 0, 0, 0 }, 0));
        }

        [Theory]
        [InlineData("h264")]
        [InlineData("hevc")]
        public void TruncatedSequenceParameterSet_RunsOutOfBits(string codec)
        {
            var units = Media.NalUnits(codec, _dir);
            var sps = units.First(u => NalType(codec, u) == (codec == "h264" ? 7 : 33));
            // Nine bytes are the start code, the NAL header (1 byte for H.264, 2 for H.265) and
            // only a few payload bytes.
            var cut = sps.Take(9).ToArray();
            // For H.265 the cut SPS follows units[0], the first parameter-set unit. For H.264 the
            // cut SPS is passed alone.
            var sets = codec == "h264" ? cut : Media.Join(new[] { units[0], cut });

            // Parsing runs past the end of the cut data, so GetMetrics throws EndOfStreamException
            // instead of returning a size.
            Assert.Throws<EndOfStreamException>(() => Size(codec, sets));
        }
    }
}
