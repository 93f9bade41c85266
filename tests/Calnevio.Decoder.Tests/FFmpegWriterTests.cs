/*
 * Writes H.264 camera packets and zero-filled audio buffers into an MP4 through FFmpegWriter, then
 * checks the streams with ffprobe. Each packet is copied to unmanaged memory only for the duration
 * of the write call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.VideoWriter;
using Xunit;

namespace Calnevio.Decoder.Tests
{
    public class FFmpegWriterTests : IDisposable
    {
        private readonly string _dir = Media.TempDir();

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The block is freed as soon as write returns, so the writer can read it only during the
        /// call.
        /// </summary>
        private static void Write(Action<DateTime, IntPtr, int> write, DateTime time, byte[] packet)
        {
            IntPtr p = Marshal.AllocHGlobal(packet.Length);
            Marshal.Copy(packet, 0, p, packet.Length);
            write(time, p, packet.Length);
            Marshal.FreeHGlobal(p);
        }

        [Fact]
        public void CameraVideoAndPcm_AreWrittenAsH264AndAacInMp4()
        {
            var units = Media.NalUnits("h264", _dir);
            var file = Path.Combine(_dir, "record.mp4");
            IVideoWriter writer = new FFmpegWriter();
            // 25 frames per second matches the 40 ms step used for the timestamps below.
            writer.Create(file, Media.Width, Media.Height, VideoCodecType.H264, 25);

            var start = new DateTime(2024, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            int frame = 0;
            foreach (var unit in units)
            {
                // frame advances only on slices, so parameter sets and SEI carry the timestamp of
                // the picture that follows them. Five slices get 0, 40, 80, 120 and 160 ms.
                var time = start.AddMilliseconds(40 * frame);
                Write(writer.WriteVideo, time, Media.CameraPacket(unit, frame));
                // Type 5 is an IDR slice and type 1 a non-IDR slice; only these count as frames
                // and get a matching audio buffer.
                int type = unit[4] & 0x1F;
                if (type == 5 || type == 1)
                {
                    // One AAC frame of 8000 Hz 16-bit mono (128 ms) behind an 8-byte header.
                    Write(writer.WriteAudio, time, new byte[8 + 2048]);
                    frame++;
                }
            }

            writer.Close();

            var probe = Media.Run("ffprobe", "-v error -count_frames -show_entries stream=codec_name,width,height,sample_rate,channels,nb_read_frames -of default=nw=1 \"" + file + "\"");
            Assert.Contains("codec_name=h264", probe);
            Assert.Contains("width=" + Media.Width, probe);
            Assert.Contains("height=" + Media.Height, probe);
            // The video frame count read back must equal the number of slices written, which is
            // five here.
            Assert.Contains("nb_read_frames=" + frame, probe);
            // The audio stream must come out as 8000 Hz mono AAC even though every buffer sent was
            // zeros.
            Assert.Contains("codec_name=aac", probe);
            Assert.Contains("sample_rate=8000", probe);
            Assert.Contains("channels=1", probe);
        }
    }
}
