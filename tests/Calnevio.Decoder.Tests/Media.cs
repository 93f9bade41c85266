using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Calnevio.Decoder.Tests
{
    /// <summary>
    /// Test streams made at run time by Debian's ffmpeg (320x240, five frames, no B-frames), cut
    /// into NAL units the way the cameras send them: one unit per packet, each behind a 4-byte
    /// start code.
    /// </summary>
    internal static class Media
    {
        public const int Width = 320;
        public const int Height = 240;

        public static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "calnevio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Run(string tool, string arguments)
        {
            var info = new ProcessStartInfo(tool, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(info))
            {
                var stderr = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(tool + " " + arguments + " failed: " + stderr.Result);
                }

                return output;
            }
        }

        /// <summary>
        /// NAL units of a fresh H.264 ("h264") or H.265 ("hevc") stream, each with a 4-byte start
        /// code. x265 marks its first picture IDR_N_LP; it is relabelled IDR_W_RADL (same slice
        /// syntax), the key frame type the cameras send and the normaliser looks for.
        /// </summary>
        public static List<byte[]> NalUnits(string codec, string dir)
        {
            var file = Path.Combine(dir, "in." + codec);
            var encoder = codec == "h264"
                ? "-c:v libx264 -bf 0 -threads 1"
                : "-c:v libx265 -x265-params bframes=0:frame-threads=1:log-level=error";
            Run("ffmpeg", "-v error -y -f lavfi -i testsrc=size=" + Width + "x" + Height + ":rate=25 -frames:v 5 -pix_fmt yuv420p "
                + encoder + " -f " + codec + " \"" + file + "\"");
            var data = File.ReadAllBytes(file);

            var starts = new List<int>();
            for (int i = 0; i + 2 < data.Length; i++)
            {
                if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1)
                {
                    starts.Add(i + 3);
                }
            }

            var units = new List<byte[]>();
            for (int n = 0; n < starts.Count; n++)
            {
                int end = n + 1 < starts.Count ? starts[n + 1] - 3 : data.Length;
                while (n + 1 < starts.Count && data[end - 1] == 0)
                {
                    end--;
                }

                var unit = new byte[4 + end - starts[n]];
                unit[3] = 1;
                Array.Copy(data, starts[n], unit, 4, end - starts[n]);
                if (codec == "hevc" && ((unit[4] >> 1) & 0x3F) == 20)
                {
                    unit[4] = (byte)((19 << 1) | (unit[4] & 0x81));
                }

                units.Add(unit);
            }

            return units;
        }

        public static byte[] Join(IEnumerable<byte[]> parts)
        {
            var stream = new MemoryStream();
            foreach (var part in parts)
            {
                stream.Write(part, 0, part.Length);
            }

            return stream.ToArray();
        }

        /// <summary>
        /// A camera packet: 8-byte index, 1-byte package type, then the payload.
        /// </summary>
        public static byte[] CameraPacket(byte[] payload, long index)
        {
            var packet = new byte[9 + payload.Length];
            BitConverter.GetBytes(index).CopyTo(packet, 0);
            packet[8] = 1;
            payload.CopyTo(packet, 9);
            return packet;
        }
    }
}
