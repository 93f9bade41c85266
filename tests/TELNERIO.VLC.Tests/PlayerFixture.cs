using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DrareTra.Enums;
using TELNERIO.VLC;
using TELNERIO.VLCPlayerForm;
using TELNERIO.VLCPlayerForm.VlcPlayers;

namespace TELNERIO.VLC.Tests
{
    /// <summary>
    /// Makes a 10 s test clip (320x240, MPEG-4 video) with Debian's ffmpeg once for the tests, and
    /// hosts each VlcPlayerFromCtl in a shown Form (the tests run under xvfb-run).
    /// </summary>
    public sealed class PlayerFixture : IDisposable
    {
        public string Dir { get; }
        public string ClipUrl { get; }

        public PlayerFixture()
        {
            Dir = Path.Combine(Path.GetTempPath(), "vlc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            var clip = Path.Combine(Dir, "clip.mp4");
            var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg",
                "-v error -y -f lavfi -i testsrc=duration=10:size=320x240:rate=25 -c:v mpeg4 \"" + clip + "\"")
            { UseShellExecute = false });
            ffmpeg.WaitForExit();
            if (!File.Exists(clip))
            {
                throw new InvalidOperationException("ffmpeg did not make the test clip");
            }
            ClipUrl = new Uri(clip).AbsoluteUri;
        }

        /// <summary>
        /// Runs the test on a VlcPlayerFromCtl shown in a Form, with the states the tile reports;
        /// the player's libVLC instance is released afterwards.
        /// </summary>
        public void WithPlayer(Action<VlcPlayerFromCtl, ConcurrentQueue<PlayerStateTypeEnum>> test)
        {
            var form = new Form { Width = 400, Height = 320 };
            var ctl = new VlcPlayerFromCtl { Dock = DockStyle.Fill };
            var states = new ConcurrentQueue<PlayerStateTypeEnum>();
            ctl.PlayerStateChanged += states.Enqueue;
            form.Controls.Add(ctl);
            form.Show();
            Application.DoEvents();
            try
            {
                test(ctl, states);
            }
            finally
            {
                Engine(ctl).release();
                form.Dispose();
            }
        }

        public static VLCPlayerV1 Engine(VlcPlayerFromCtl ctl)
        {
            return ((SampeVlcPalyerV1)ctl.VlcPlayer).VLCPlayer;
        }

        /// <summary>Pumps the form's messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
