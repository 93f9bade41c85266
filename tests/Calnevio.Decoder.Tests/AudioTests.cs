/*
 * Encodes a generated 440 Hz tone to AAC with PcmToAac, framing each frame behind an AdtsHelper
 * header, and A-law encodes a ramp of samples with PCMA. The results go through the ffprobe and
 * ffmpeg tools by way of Media.Run. Each test writes its files into a directory of its own, which
 * Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calnevio.Decoder.AudioDecoders;
using Calnevio.Decoder.AudioEncoders;
using Xunit;

namespace Calnevio.Decoder.Tests
{
    public class AudioTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh directory, and
        /// Dispose removes it with everything in it.
        /// </summary>
        private readonly string _dir = Media.TempDir();

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// One second of a 440 Hz tone, 16-bit little-endian mono at 8000 Hz.
        /// </summary>
        private static byte[] Tone()
        {
            // 8000 samples of 2 bytes make 16000 bytes. The amplitude of 12000 keeps every sample
            // inside the short range.
            var pcm = new byte[16000];
            for (int i = 0; i < 8000; i++)
            {
                // For i = 1 the sine is sin(2π·440/8000) ≈ 0.3387, and 0.3387 × 12000 ≈ 4064.9,
                // which the cast truncates to 4064. BitConverter writes in machine order, which is
                // little-endian on x86 and x64.
                short sample = (short)(12000 * Math.Sin(2 * Math.PI * 440 * i / 8000));
                BitConverter.GetBytes(sample).CopyTo(pcm, i * 2);
            }

            return pcm;
        }

        [Fact]
        public void PcmToAac_FramesBehindAdtsHeaders_PlayAsAac8000HzMono()
        {
            var pcm = Tone();
            var aac = new PcmToAac();
            int chunk = aac.Create();
            var adts = new MemoryStream();
            var headers = new List<byte[]>();
            // Only whole chunks are encoded: 16000 / 2048 gives 7 chunks (14336 bytes), and the
            // last 1664 bytes are dropped. A null from Encode writes nothing, so headers counts
            // only the frames actually produced.
            for (int offset = 0; offset + chunk <= pcm.Length; offset += chunk)
            {
                var frame = aac.Encode(pcm.Skip(offset).Take(chunk).ToArray());
                if (frame != null)
                {
                    var header = AdtsHelper.GetAdtsData(frame.Length);
                    headers.Add(header);
                    adts.Write(header, 0, header.Length);
                    adts.Write(frame, 0, frame.Length);
                }
            }

            aac.Close();

            // 1024 samples of float planar, taken as 2048 bytes of 16-bit input.
            Assert.Equal(2048, chunk);
            Assert.NotEmpty(headers);
            var file = Path.Combine(_dir, "tone.aac");
            File.WriteAllBytes(file, adts.ToArray());
            var probe = Media.Run("ffprobe", "-v error -count_frames -show_entries stream=codec_name,sample_rate,channels,nb_read_frames -of default=nw=1 \"" + file + "\"");
            Assert.Contains("codec_name=aac", probe);
            Assert.Contains("sample_rate=8000", probe);
            Assert.Contains("channels=1", probe);
            // ffprobe can split the stream into exactly this many frames only if each header's
            // length matches its frame.
            Assert.Contains("nb_read_frames=" + headers.Count, probe);
        }

        [Fact]
        public void PcmaEncode_GivesTheALawCodeNearestEachSample()
        {
            // Every 16-bit value in steps of 7, from the bottom of the scale to the top.
            var samples = Enumerable.Range(0, 65536 / 7).Select(i => (short)(-32768 + i * 7)).ToArray();
            // The samples start at the odd offset 3, so the test checks that Encode reads from its
            // offset argument and not from the start of the array.
            var pcm = new byte[3 + samples.Length * 2];
            Buffer.BlockCopy(samples, 0, pcm, 3, samples.Length * 2);
            var alaw = Path.Combine(_dir, "ramp.alaw");
            var decoded = Path.Combine(_dir, "ramp.pcm");
            File.WriteAllBytes(alaw, new PCMA().Encode(pcm, 3, samples.Length * 2));
            Media.Run("ffmpeg", "-v error -y -f alaw -ar 8000 -ac 1 -i \"" + alaw + "\" -f s16le \"" + decoded + "\"");

            // A-law keeps 4 bits below the leading one: the error stays within half a step.
            var back = File.ReadAllBytes(decoded);
            Assert.Equal(samples.Length * 2, back.Length);
            for (int i = 0; i < samples.Length; i++)
            {
                int error = Math.Abs(BitConverter.ToInt16(back, i * 2) - samples[i]);
                // The allowed error is max(8, |s|/32): a sample of -32768 may be off by 1024, and
                // a sample of 100 by 8.
                Assert.True(error <= Math.Max(8, Math.Abs((int)samples[i]) / 32), samples[i] + " came back " + BitConverter.ToInt16(back, i * 2));
            }

            // Two zero bytes are the sample 0, and the standard G.711 A-law byte for zero is 0xD5.
            Assert.Equal(0xD5, new PCMA().Encode(new byte[2], 0, 2)[0]);
        }
    }
}
