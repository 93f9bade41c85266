/*
 * Feeds NAL units made by Media through the FFmpeg video decoder for H.264 and H.265, collecting
 * each decoded picture through the decode-complete callback. The pictures are compared byte for
 * byte with ffmpeg's own yuv420p output. Two further tests check that parameter sets on their own
 * produce no pictures and that a lone key frame is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Events;
using Calnevio.Decoder.Interface;
using Xunit;

namespace Calnevio.Decoder.Tests
{
    public class FFmpegDecoderTests : IDisposable
    {
        private readonly string _dir = Media.TempDir();

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static IVideoDecoder Open(string codec, List<OnDecodeCompleteEventArgs> frames)
        {
            // Only "h264" selects H.264; any other codec string selects H.265.
            IVideoDecoder decoder = new VideoDecoders.FFmpeg.FFmpeg(codec == "h264" ? VideoCodecType.H264 : VideoCodecType.H265);
            decoder.Init(IntPtr.Zero, VideoDrawerType.None);
            // Each callback appends its event to the caller's list, so the list holds the pictures
            // in the order they were reported.
            decoder.RegisterDecodeCompleteCallBack((sender, e) => frames.Add(e));
            return decoder;
        }

        [Theory]
        [InlineData("h264")]
        [InlineData("hevc")]
        public void CameraPackets_DecodeToThePicturesFFmpegMakes(string codec)
        {
            var units = Media.NalUnits(codec, _dir);
            var frames = new List<OnDecodeCompleteEventArgs>();
            // The decoder is disposed before the pictures are checked, and the list keeps them
            // after disposal.
            using (var decoder = Open(codec, frames))
            {
                for (int i = 0; i < units.Count; i++)
                {
                    // DecodeSdFrame takes the camera form of each unit: an 8-byte index (here i),
                    // a type byte, then the unit with its start code.
                    decoder.DecodeSdFrame(Media.CameraPacket(units[i], i));
                }
            }

            var stream = Path.Combine(_dir, "camera." + codec);
            File.WriteAllBytes(stream, Media.Join(units));
            var expected = Path.Combine(_dir, "expected.yuv");
            Media.Run("ffmpeg", "-v error -y -f " + codec + " -i \"" + stream + "\" -f rawvideo -pix_fmt yuv420p \"" + expected + "\"");
            var pictures = File.ReadAllBytes(expected);

            // One yuv420p picture is width × height × 1.5 bytes: 320 × 240 × 3 / 2 = 115200.
            int size = Media.Width * Media.Height * 3 / 2;
            // The expected count is the length of the ffmpeg output divided by one picture, so
            // five pictures give 576000 / 115200 = 5.
            Assert.Equal(pictures.Length / size, frames.Count);
            for (int n = 0; n < frames.Count; n++)
            {
                Assert.Equal(Media.Width, frames[n].Width);
                Assert.Equal(Media.Height, frames[n].Height);
                Assert.Equal(pictures.Skip(n * size).Take(size), frames[n].DecodedBytes);
            }
        }

        [Theory]
        [InlineData("h264")]
        [InlineData("hevc")]
        public void ParameterSetsSentAsTheirOwnPackets_GiveNoPicture(string codec)
        {
            var units = Media.NalUnits(codec, _dir);
            var frames = new List<OnDecodeCompleteEventArgs>();
            using (var decoder = Open(codec, frames))
            {
                foreach (var unit in units)
                {
                    // DecodeFrame takes the bare unit, start code included, with no camera header
                    // in front.
                    decoder.DecodeFrame(unit);
                }
            }

            // Five pictures, one per slice; the parameter sets and SEI give none.
            Assert.Equal(5, frames.Count);
        }

        [Fact]
        public void KeyFrameWithoutItsParameterSets_IsRefusedAndNothingIsDrawn()
        {
            var units = Media.NalUnits("h264", _dir);
            var frames = new List<OnDecodeCompleteEventArgs>();
            using (var decoder = Open("h264", frames))
            {
                // Byte 4 is the NAL header behind the 4-byte start code, and type 5 is the H.264
                // IDR slice. It is sent without any SPS or PPS having been seen first.
                decoder.DecodeFrame(units.First(u => (u[4] & 0x1F) == 5));
            }

            Assert.Empty(frames);
        }
    }
}
