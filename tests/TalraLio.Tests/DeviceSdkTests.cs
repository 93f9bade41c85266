/*
 * Exercises the device SDK wrappers (ValdeRen live streams, PTZ, SD cards and voice talk, the
 * KJuni SD card and UnionVideoPlayerNode) by calling them as the client does and checking the
 * events and delegate questions that come back. Static setup builds one temporary card tree of
 * ffmpeg clips and points SDCARD_STUB_DIR at it before the first test's instance is made. Each
 * test then records into fresh lists, because xunit makes a new instance per test. Snapshots and
 * recordings go to fresh output folders and are checked with ffprobe for codec, size and frame
 * count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using TalraLio;
using TalraLio.Shared;
using Xunit;

namespace TalraLio.Tests
{
    /// <summary>
    /// The device SDK wrappers over the stand-ins of libValdeRen-pc-wrapper, libKJuni-pc-wrapper
    /// and UniPCMediaPlayer (stubs/native). Events and delegate requests are recorded as they reach
    /// the wrapper's callbacks.
    /// </summary>
    public class DeviceSdkTests
    {
        /// <summary>
        /// Holds one event-callback call's arguments so a test can compare what, the two numbers,
        /// the strings and the user data after the calls are done.
        /// </summary>
        class Ev { public int What; public long Arg1, Arg2; public string Str1, Str2; public IntPtr UserData; }

        /// <summary>
        /// Filled by _onEvent and _ask; with a new instance per test, every test starts with both
        /// lists empty and _answer at its default.
        /// </summary>
        readonly List<Ev> _events = new List<Ev>();
        readonly List<string> _asked = new List<string>();
        /// <summary>
        /// What _ask hands back when the native side asks for sign-in data; a test may change it
        /// before starting a stream.
        /// </summary>
        string _answer = "rtsp://127.0.0.1/session";

        // held here for as long as the native side may call them
        readonly VALDEREN_EVENT_CALLBACK _onEvent;
        readonly VALDEREN_USER_DELEGATE _ask;

        /// <summary>
        /// _ask records each question as what/arg/str, so what -3, arg 1 and a device id become
        /// "-3/1/&lt;id&gt;", and answers with whatever _answer holds at that moment.
        /// </summary>
        public DeviceSdkTests()
        {
            _onEvent = (h, ud, what, a1, a2, s1, s2) => _events.Add(new Ev { What = what, Arg1 = a1, Arg2 = a2, Str1 = s1, Str2 = s2, UserData = ud });
            _ask = (h, ud, what, arg, str) => { _asked.Add($"{what}/{arg}/{str}"); return _answer; };
        }

        /// <summary>
        /// Opens the cam-sd card, whose folder holds three recordings, and wires both callbacks
        /// with zero user data before any call that may raise events.
        /// </summary>
        ValdeRenSDCard OpenCard()
        {
            var card = new ValdeRenSDCard("cam-sd", VALDEREN_GET_MODE.VALDEREN_P2P, IntPtr.Zero, VALDEREN_DECODE.VALDEREN_SW);
            card.setDelegate(IntPtr.Zero, _ask);
            card.setEventCallBack(IntPtr.Zero, _onEvent);
            return card;
        }

        /// <summary>The SD cards the stand-in devices read: $SDCARD_STUB_DIR/&lt;uid&gt;/, with
        /// recordings of the length their names give, and cam-live's live source live.mp4.</summary>
        static readonly string CardRoot = MakeCardRoot();

        /// <summary>
        /// An explicit static constructor makes the runtime run CardRoot's initializer at the
        /// type's first use, not at a moment of its own choosing.
        /// </summary>
        static DeviceSdkTests() { }     // CardRoot (and the variable) is set before the first test

        /// <summary>
        /// cam-sd and cam-kj get the same three recordings and cam-live only live.mp4; no other
        /// device has a folder, which the no-source test relies on.
        /// </summary>
        static string MakeCardRoot()
        {
            var root = Path.Combine(Path.GetTempPath(), "talralio-sdcard-" + Guid.NewGuid().ToString("N"));
            foreach (var uid in new[] { "cam-sd", "cam-kj" })
            {
                Directory.CreateDirectory(Path.Combine(root, uid));
                // The length comes from the name: "<stamp>_60.mp4" splits on '_' and '.' into
                // stamp, 60 and mp4, so a 60-second clip is copied in.
                foreach (var name in new[] { "20240315083000_60.mp4", "20240315100000_120.mp4", "20240316090000_30.mp4" })
                    File.Copy(Clip(root, int.Parse(name.Split('_', '.')[1])), Path.Combine(root, uid, name));
            }
            Directory.CreateDirectory(Path.Combine(root, "cam-live"));
            File.Copy(Clip(root, 10), Path.Combine(root, "cam-live", "live.mp4"));
            // A process-wide variable, so every test in this process reads this card tree.
            Environment.SetEnvironmentVariable("SDCARD_STUB_DIR", root);
            return root;
        }

        /// <summary>A recording made with ffmpeg: 160x120, 10 frames a second, a key frame each second.</summary>
        static string Clip(string root, int seconds)
        {
            // Clips are cached by length in the given folder, so clip-10.mp4 is made once and
            // reused by the live folder and the player tests; root is passed in because CardRoot
            // is still unassigned while MakeCardRoot runs.
            var file = Path.Combine(root, "clip-" + seconds + ".mp4");
            if (!File.Exists(file))
                Run("ffmpeg", $"-v error -y -f lavfi -i testsrc=duration={seconds}:size=160x120:rate=10 -c:v mpeg4 -g 10 \"{file}\"");
            return file;
        }

        static string Run(string tool, string arguments)
        {
            // Standard output is read to its end before WaitForExit, so a tool writing much output
            // cannot stall on a full pipe; a nonzero exit fails the test with the command line as
            // message.
            var info = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, tool + " " + arguments);
                return output;
            }
        }

        static string OutDir()
        {
            // A new folder per call, so one test's output never counts as another's, and the last
            // test can check that nothing was written.
            var dir = Path.Combine(Path.GetTempPath(), "talralio-out-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The snapshot is a JPEG of the source's size.</summary>
        static void AssertImage(string file)
        {
            // With nw=1 ffprobe prints bare key=value lines in the order asked, so the whole
            // output can be compared as one string.
            Assert.Equal("codec_name=mjpeg\nwidth=160\nheight=120\n",
                Run("ffprobe", $"-v error -show_entries stream=codec_name,width,height -of default=nw=1 \"{file}\""));
        }

        /// <summary>The recording plays: the source's MPEG-4 video, from the key frame before the
        /// start (up to a second earlier) to the stop, not the whole source.</summary>
        static void AssertClip(string file, int framesAsked)
        {
            // -count_frames makes ffprobe decode the stream and report nb_read_frames, the frames
            // actually present.
            var probe = Run("ffprobe", $"-v error -count_frames -show_entries stream=codec_name,nb_read_frames -of default=nw=1 \"{file}\"");
            Assert.StartsWith("codec_name=mpeg4\nnb_read_frames=", probe);
            // The text after the last '=' is the frame count; 1.5 s at 10 frames a second asks 15,
            // so 15 to 35 frames pass, leaving room for the earlier key frame.
            Assert.InRange(int.Parse(probe.Split('=').Last()), framesAsked, framesAsked + 20);
        }

        [Fact]
        public void Init_ThenLiveStream_StartsWithTheDelegatesAnswer_AndStops()
        {
            // A fresh log folder, so the log file's lines can be compared whole at the end.
            var logDir = Path.Combine(Path.GetTempPath(), "talralio-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(logDir);
            var config = new VALDEREN_CONFIG { defaultNum = 1, maxNum = 10, perNum = 10, logPath = logDir };
            ValdeRenSdk.instance.initialize(ref config);

            using (var stream = new ValdeRenLiveStream("cam-live", VALDEREN_GET_MODE.VALDEREN_P2P, IntPtr.Zero, VALDEREN_DECODE.VALDEREN_SW))
            {
                // Different user data for the delegate (7) and the event callback (9) shows which
                // one the events carry.
                stream.setDelegate((IntPtr)7, _ask);
                stream.setEventCallBack((IntPtr)9, _onEvent);
                stream.start(VALDEREN_DEFINITON.VALDEREN_HD);
                stream.stop();
            }

            Assert.Equal(new[] { "-3/1/cam-live" }, _asked);
            Assert.All(_events, e => Assert.Equal((IntPtr)9, e.UserData));
            // Each entry reads what:arg1>arg2; the what-1 events chain, each starting where the
            // one before ended, with the what-9 event between them.
            Assert.Equal(new[] { "1:0>4", "9:1>0", "1:4>7" }, _events.Select(e => $"{e.What}:{e.Arg1}>{e.Arg2}"));
            // The what-9 event carries the delegate's answer back in Str2.
            Assert.Equal(_answer, _events[1].Str2);
            Assert.Equal(new[] { "cam-live live stream started", "cam-live live stream stopped" },
                File.ReadAllLines(Path.Combine(logDir, "ValdeRen.log")));
        }

        [Fact]
        public void LiveStream_WithoutSignInAnswer_FailsUnauthorized_AndDoesNotStart()
        {
            // An empty sign-in answer; the per-test instance keeps it from reaching other tests.
            _answer = "";
            using (var stream = new ValdeRenLiveStream("cam-x", VALDEREN_GET_MODE.VALDEREN_WEBSOCKET, IntPtr.Zero, VALDEREN_DECODE.VALDEREN_HW))
            {
                stream.setDelegate(IntPtr.Zero, _ask);
                stream.setEventCallBack(IntPtr.Zero, _onEvent);
                stream.start(VALDEREN_DEFINITON.VALDEREN_SD);
            }

            Assert.Equal(new[] { "-3/100001/cam-x" }, _asked);
            // The only event is what -1 with 401; no what-1 events follow, so nothing started.
            Assert.Equal(new[] { "-1:401" }, _events.Select(e => $"{e.What}:{e.Arg1}"));
        }

        [Fact]
        public void PtzCommand_ReachesTheSdkWithItsCode_PresetNameKeepsUtf8_NothingAfterDispose()
        {
            var ptz = new ValdeRenPTZControl("cam-ptz", VALDEREN_GET_MODE.VALDEREN_SERVER);
            ptz.setEventCallBack(IntPtr.Zero, _onEvent);

            ptz.send_PTZ_control_command(VALDEREN_PTZ_CONTROL.VALDEREN_PTZ_LEFT, 5, 1);
            ptz.preset_position_command(2, "门口");
            ptz.move_to_preset_pos_command(2);
            // After Dispose the fourth command must raise nothing, which the count of three events
            // checks.
            ptz.Dispose();
            ptz.send_PTZ_control_command(VALDEREN_PTZ_CONTROL.VALDEREN_PTZ_UP, 5, 1);

            // Each command before Dispose gives one what -2 event; setting and moving to the
            // preset report the same code, and only the left command carries a second number, its
            // 5.
            Assert.Equal(new[] { "-2:3:5", "-2:2:0", "-2:2:0" }, _events.Select(e => $"{e.What}:{e.Arg1}:{e.Arg2}"));
            // The move event's Str2 is the name stored by preset_position_command for preset 2, so
            // the name comes back intact after passing through native code.
            Assert.Equal("门口", _events[2].Str2);
        }

        [Fact]
        public void SdCard_ListsTheDaysRecordings_AndAnswersADownloadRequest()
        {
            using (var card = OpenCard())
            {
                // Only the asked day's two recordings come back, in time order; the next day's one
                // is left out, and code, duration and times are JSON strings.
                var list = card.request_SDCard_day_list("2024-03-15");
                // The download calls return a native ANSI string pointer; the first time lies a
                // minute into the two-minute recording, the second after every recording of the
                // day has ended.
                var download = Marshal.PtrToStringAnsi(card.request_download_single_SDCard_stream("2024-03-15 10:01:00"));
                var missing = Marshal.PtrToStringAnsi(card.request_download_single_SDCard_stream("2024-03-15 12:00:00"));

                Assert.Equal("{\"code\":\"0\",\"msg\":\"success\",\"data\":["
                    + "{\"file_id\":\"20240315083000_60.mp4\",\"src_time\":\"2024-03-15 08:30:00\",\"duration\":\"60\"},"
                    + "{\"file_id\":\"20240315100000_120.mp4\",\"src_time\":\"2024-03-15 10:00:00\",\"duration\":\"120\"}]}", list);
                Assert.Equal("{\"stream\":\"file://" + Path.Combine(CardRoot, "cam-sd", "20240315100000_120.mp4") + "\"}", download);
                // A time inside no recording gives an empty stream rather than an error.
                Assert.Equal("{\"stream\":\"\"}", missing);
            }
        }

        [Fact]
        public void SdCard_PlaysFromTheGivenTime_PausesAndStops()
        {
            using (var card = OpenCard())
            {
                // Ten seconds into the recording that starts at the time its name gives, so the
                // position is at least 10000 milliseconds; the upper bound leaves ten seconds for
                // playback to move on.
                card.start_single_SDCard_stream("2024-03-15 08:30:10");
                Assert.True(card.isPlaying());
                Assert.InRange(card.getCurrentPosition(), 10000, 20000);
                card.send_SDCard_vod_command(VALDEREN_SD_VOD.VALDEREN_SD_VOD_PAUSE, "");
                // The state is read with no waiting, so the pause must already apply when
                // send_SDCard_vod_command returns.
                Assert.Equal(5, card.getPlayerState());
                card.stop_SDCard_stream();
                Assert.False(card.isPlaying());
            }
            // As in the live test, the what-1 events chain from one number to the next, here
            // through pause and stop.
            Assert.Equal(new[] { "1:0>3", "1:3>4", "9:0>0", "1:4>5", "1:5>7" }, _events.Select(e => $"{e.What}:{e.Arg1}>{e.Arg2}"));
        }

        [Fact]
        public void SdCard_PlayingATimeWithoutRecording_ReportsAnErrorCode_TurnedIntoItsText()
        {
            using (var card = OpenCard())
            {
                // The time falls after the 60-second recording has ended and before the next
                // begins, so there is nothing to play.
                card.start_single_SDCard_stream("2024-03-15 09:00:00");
                Assert.False(card.isPlaying());
            }
            // Exactly one what-0 event; its Arg1 is the error code that GetErrorString turns into
            // text.
            var error = _events.Single(e => e.What == 0);
            Assert.Equal("Server returned 404 Not Found", ErrorCodeC.GetErrorString((ErrorCodeC.ErrorCode)error.Arg1));
        }

        [Theory]
        [InlineData(-1668179713, "Input and output changed")]  // INPUTCHANGED and IOCHANGED share this value
        [InlineData(-420, "Unknown error occurred")]           // the player's own recording error
        [InlineData(-1, "Undefined error.")]                   // not in the table
        public void ErrorCodeC_SharedOwnAndUnknownCodes(int code, string text)
        {
            Assert.Equal(text, ErrorCodeC.GetErrorString((ErrorCodeC.ErrorCode)code));
        }

        [Fact]
        public void VoiceTalk_StartsAfterSignIn_AndIgnoresCallsOnceDisposed()
        {
            var talk = new ValdeRenVoiceTalk("cam-talk", VALDEREN_GET_MODE.VALDEREN_WEBSOCKET);
            talk.setDelegate(IntPtr.Zero, _ask);
            talk.setEventCallBack(IntPtr.Zero, _onEvent);
            // Set before talking, so the read after stopTalk shows the volume kept through start
            // and stop.
            talk.setVoiceVolume(0.5f);

            talk.startTalk();
            talk.stopTalk();
            Assert.Equal(0.5f, talk.getVoiceVolume());
            talk.Dispose();
            // Called after Dispose: it must neither ask the delegate again nor raise an event.
            talk.startTalk();

            Assert.Equal(new[] { "-3/100001/cam-talk" }, _asked);
            Assert.Equal(new[] { -2, -4 }, _events.Select(e => e.What));
            // Once disposed, getVoiceVolume answers -1 instead of the 0.5 set.
            Assert.Equal(-1.0f, talk.getVoiceVolume());
        }

        [Fact]
        public void KJuniSdCard_ListsAndPlaysThroughTheOlderLibrary()
        {
            var events = new List<int>();
            // Unlike the class fields, these local delegates could be collected while native code
            // still holds them; GC.KeepAlive at the end keeps them reachable until the card is
            // disposed.
            KJUNI_EVENT_CALLBACK onEvent = (h, ud, what, a1, a2, s1, s2) => events.Add(what);
            KJUNI_USER_DELEGATE ask = (h, ud, what, arg, str) => "{\"clientId\":\"c1\"}";
            using (var card = new KJuniSDCard("cam-kj", KJUNI_GET_MODE.KJUNI_GET_TIME, IntPtr.Zero))
            {
                card.setDelegate(IntPtr.Zero, ask);
                card.setEventCallBack(IntPtr.Zero, onEvent);

                // cam-kj holds the same recordings as cam-sd, so this day lists its 30-second one.
                Assert.Contains("\"file_id\":\"20240316090000_30.mp4\"", card.request_SDCard_day_list("2024-03-16"));
                card.start_single_SDCard_stream("2024-03-16 09:00:05");
                Assert.Equal((int)KJUNI_PLAYER_STATE.KJUNI_PLAYER_STATE_STARTED, card.getPlayerState());
                card.send_SDCard_vod_command(KJUNI_SD_VOD.KJUNI_SD_VOD_PAUSE, "");
                // Pause followed by start plays again, which isPlaying checks.
                card.send_SDCard_vod_command(KJUNI_SD_VOD.KJUNI_SD_VOD_START, "");
                Assert.True(card.isPlaying());
            }
            Assert.Contains((int)KJUNI_SDCARD_STATUS.KJUNI_MSG_STARTED, events);
            GC.KeepAlive(ask); GC.KeepAlive(onEvent);
        }

        [Fact]
        public void PlayerNode_PreparesStartsAndPauses_ReportingEachState()
        {
            var states = new List<string>();
            // Records what and the second number; the what-1 events step through 1 to 5 in order,
            // with the what-9 event before the last.
            UnionVideoPlayerNode.fastplayer_event_cb onEvent = (p, ud, what, a1, a2, s1, s2, extra) => states.Add($"{what}:{a2}");
            using (var player = UnionVideoPlayerNode.newInstance())
            {
                player.setEventCallback(IntPtr.Zero, onEvent);
                Assert.Equal(0, player.setDataSource(Clip(CardRoot, 10)));
                player.prepareAsync();
                player.start();
                player.pause();
                // A second pause on a paused player returns -1 and leaves the state paused.
                Assert.Equal(-1, player.pause());

                Assert.Equal((int)UnionVideoPlayerNode.PLAYER_STATE.FASTPLAYER_STATE_PAUSED, player.getState());
                Assert.Equal(-1, player.getLastErr());
            }
            Assert.Equal(new[] { "1:1", "1:2", "1:3", "1:4", "9:0", "1:5" }, states);
            GC.KeepAlive(onEvent);
        }

        [Fact]
        public void CloudPlayer_SnapshotAndRecording_AsTheClientTakesThem_WriteThePictureAndVideoOfTheSource()
        {
            var events = new List<string>();
            UnionVideoPlayerNode.fastplayer_event_cb onEvent = (p, ud, what, a1, a2, s1, s2, extra) => events.Add($"{what}:{a1}");
            var dir = OutDir();
            using (var player = UnionVideoPlayerNode.newInstance())
            {
                // as FastPlayer.createCloudPlayer, playUrl (recordInit), videoTakeSnapShot and videoToggleRecord (twice)
                player.setHwnd(IntPtr.Zero);
                player.setIntOption("fp/player/start-on-prepared", 1);
                player.setEventCallback(IntPtr.Zero, onEvent);
                player.setDataSource(Clip(CardRoot, 10));
                player.prepareAsync();
                // The what-9 event must have arrived by the time prepareAsync returns, before the
                // snapshot is taken.
                Assert.Contains("9:0", events);
                Assert.Equal(0, player.takeSnapshot(Path.Combine(dir, "cam_20240315083000.jpg")));
                Assert.Equal(0, player.startRecord(Path.Combine(dir, "cam_20240315083000.mp4")));
                // 1.5 s at the clip's 10 frames a second is the 15 frames AssertClip is given.
                Thread.Sleep(1500);
                Assert.Equal(0, player.stopRecord());
            }
            // With what-1 events and 9:0 left out, only what 5 and then what 4 remain, both with 0
            // as first number.
            Assert.Equal(new[] { "5:0", "4:0" }, events.Where(e => !e.StartsWith("1:") && e != "9:0"));
            AssertImage(Path.Combine(dir, "cam_20240315083000.jpg"));
            AssertClip(Path.Combine(dir, "cam_20240315083000.mp4"), 15);
            GC.KeepAlive(onEvent);
        }

        [Fact]
        public void KJuniSdCard_SnapshotAndRecording_AsTheClientTakesThem_WriteThePictureAndVideoOfTheRecording()
        {
            var events = new List<string>();
            KJUNI_EVENT_CALLBACK onEvent = (h, ud, what, a1, a2, s1, s2) => events.Add($"{what}:{a1}");
            KJUNI_USER_DELEGATE ask = (h, ud, what, arg, str) => "{\"clientId\":\"c1\"}";
            var dir = OutDir();
            using (var card = new KJuniSDCard("cam-kj", KJUNI_GET_MODE.KJUNI_GET_TIME, IntPtr.Zero))
            {
                // as FastPlayer.CreateSDCardPlayer, PlaySDCard, videoTakeSnapShot and videoToggleRecord (twice)
                card.setDelegate(IntPtr.Zero, ask);
                card.setEventCallBack(IntPtr.Zero, onEvent);
                card.start_single_SDCard_stream("2024-03-16 09:00:05");
                card.takesnapshot(Path.Combine(dir, "cam.jpg"));
                card.startRecord(Path.Combine(dir, "cam.mp4"));
                Thread.Sleep(1500);
                card.stopRecord();
            }
            // Here the whole event list is fixed, what-1 events included.
            Assert.Equal(new[] { "1:0", "1:3", "9:0", "5:0", "4:0" }, events);
            AssertImage(Path.Combine(dir, "cam.jpg"));
            AssertClip(Path.Combine(dir, "cam.mp4"), 15);
            GC.KeepAlive(ask); GC.KeepAlive(onEvent);
        }

        [Fact]
        public void WithoutASource_NoFirstFrame_SnapshotAndRecordingReportTheErrorEvent_AndWriteNoFile()
        {
            var dir = OutDir();
            // cam-nolive has no folder on the card, so the stream has no source.
            using (var stream = new ValdeRenLiveStream("cam-nolive", VALDEREN_GET_MODE.VALDEREN_P2P, IntPtr.Zero, VALDEREN_DECODE.VALDEREN_SW))
            {
                stream.setDelegate(IntPtr.Zero, _ask);
                stream.setEventCallBack(IntPtr.Zero, _onEvent);
                stream.start(VALDEREN_DEFINITON.VALDEREN_HD);
                stream.takesnapshot(Path.Combine(dir, "live.jpg"));
                stream.startRecord(Path.Combine(dir, "live.mp4"));
                stream.stopRecord();
            }
            // Three what-0 events in this order, their Arg1 read as ErrorCode names.
            Assert.Equal(new[] { "0:FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_404NOTFOUND", "0:FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_STREAMNOTFOUND",
                "0:FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_RECORDERROR" }, _events.Select(e => $"{e.What}:{(ErrorCodeC.ErrorCode)e.Arg1}"));

            // Repeats the checks with UnionVideoPlayerNode on a file that does not exist, keeping
            // only the what-0 error codes.
            var errors = new List<long>();
            UnionVideoPlayerNode.fastplayer_event_cb onEvent = (p, ud, what, a1, a2, s1, s2, extra) => { if (what == 0) errors.Add(a1); };
            using (var player = UnionVideoPlayerNode.newInstance())
            {
                player.setEventCallback(IntPtr.Zero, onEvent);
                player.setDataSource(Path.Combine(dir, "missing.mp4"));
                player.prepareAsync();
                // Both calls return nonzero instead of the 0 the cloud player test expects.
                Assert.NotEqual(0, player.takeSnapshot(Path.Combine(dir, "cloud.jpg")));
                Assert.NotEqual(0, player.startRecord(Path.Combine(dir, "cloud.mp4")));
                player.stopRecord();
            }
            Assert.Equal(new long[] { -2 /* AVERROR(ENOENT) */, (long)ErrorCodeC.ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_STREAMNOTFOUND,
                (long)ErrorCodeC.ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_RECORDERROR }, errors);
            // Neither player leaves any file, partial or empty, in the output folder.
            Assert.Empty(Directory.GetFiles(dir));
            GC.KeepAlive(onEvent);
        }
    }
}
