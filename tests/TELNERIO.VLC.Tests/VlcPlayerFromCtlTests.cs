/*
 * Exercises the Windows Forms player tile against a real libVLC player. Most tests go through
 * PlayerFixture.WithPlayer, which shows the tile in a form, queues every state the tile raises and
 * releases the libVLC instance afterwards. Each test then starts the fixture's 10 s clip and polls
 * with WaitFor, which pumps form messages, until an expected state or engine reading appears. The
 * "libVLC" collection keeps these tests from running beside the add-in tests. Tests that build
 * players directly use the fixed ids 9001, 9101 and 9102, remove them from the static player
 * dictionaries themselves and put back any shared static handler they touch.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DrareTra.Enums;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm;
using Xunit;

namespace TELNERIO.VLC.Tests
{
    /// <summary>
    /// The Windows Forms player tile (VlcPlayerFromCtl → SampeVlcPalyerV1 → VLCPlayerV1) on
    /// Debian's libvlc under Mono.
    /// </summary>
    [Collection("libVLC")]
    public class VlcPlayerFromCtlTests : IClassFixture<PlayerFixture>
    {
        private readonly PlayerFixture _fixture;

        public VlcPlayerFromCtlTests(PlayerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void PlayUrl_PlaysTheClip_AndReadsBackLengthAndTime()
        {
            _fixture.WithPlayer((ctl, states) =>
            {
                Assert.True(ctl.PlayUrl(_fixture.ClipUrl));
                var engine = PlayerFixture.Engine(ctl);

                // Waits for Playing together with more than 500 ms of play time, so the time range
                // checked below already has its lower bound met.
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.Playing) && engine.getVideoTime() > 500));
                // The queue keeps arrival order, so First is the earliest state: the tile reports
                // Connecting before anything else after PlayUrl.
                Assert.Equal(PlayerStateTypeEnum.Connecting, states.First());
                Assert.True(engine.IsPlaying());
                // The clip is 10 s long, so 9900 to 10100 accepts its length with 100 ms either
                // way.
                Assert.InRange(engine.getVideoDuration(), 9900, 10100);
                Assert.InRange(engine.getVideoTime(), 500, 10000);
            });
        }

        [Fact]
        public void Play_ThroughTheContract_HandsPositionAndEndUpAndReadsTheStream()
        {
            _fixture.WithPlayer((ctl, states) =>
            {
                var requests = new ConcurrentQueue<Tuple<string, object>>();
                // Records every request the player sends to its host, as method name and argument;
                // returning null hands nothing back to the player.
                ctl.BusinessCallback += (method, args) =>
                {
                    requests.Enqueue(Tuple.Create(method, args));
                    return null;
                };

                // Starts playback through the player contract (ctl.VlcPlayer) instead of the
                // tile's PlayUrl, with LocalFile as the play type.
                Assert.True(ctl.VlcPlayer.Play(_fixture.ClipUrl, DrareTra.Contracts.PlayType.LocalFile));

                // The argument arrives as object, hence Convert.ToInt64; the wait ends at the
                // first SecondPositionChanged report of 1 or more.
                Assert.True(PlayerFixture.WaitFor(() => requests.Any(r => r.Item1 == "SecondPositionChanged" && Convert.ToInt64(r.Item2) >= 1)));
                Assert.InRange(ctl.VlcPlayer.GetDuration(), 9900, 10100);
                // GetDebugInfo returns JSON text, and the checks match raw substrings, so they
                // depend on no space after each colon and on numbers written without quotes.
                var info = ctl.VlcPlayer.GetDebugInfo();
                Assert.Contains("\"protocol\":\"file\"", info);
                Assert.Contains("\"resW\":320", info);
                Assert.Contains("\"resH\":240", info);

                // Seeking to 9000 ms leaves 1 s of the 10 s clip, so PlayEnded arrives without
                // playing the whole clip through.
                ctl.VlcPlayer.setVideoTime(9000);
                Assert.True(PlayerFixture.WaitFor(() => requests.Any(r => r.Item1 == "PlayEnded")));
            });
        }

        [Fact]
        public void PauseAndStop_ChangeTheState()
        {
            _fixture.WithPlayer((ctl, states) =>
            {
                ctl.PlayUrl(_fixture.ClipUrl);
                var engine = PlayerFixture.Engine(ctl);
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.Playing)));

                ctl.VlcPlayer.Pause();
                // The first Pause is seen both as the tile's Pasued state and as libVLC's own
                // PAUSED state.
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.Pasued)));
                Assert.Equal(libvlc_state_t.PAUSED, engine.mediaGetState());
                Assert.False(engine.IsPlaying());

                // A second Pause toggles back to playing, which the wait below shows through
                // IsPlaying.
                ctl.VlcPlayer.Pause();
                Assert.True(PlayerFixture.WaitFor(() => engine.IsPlaying()));

                // The tile stops on a worker task; libVLC's Stopped event comes back as Stoped.
                ctl.Stop();
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.Stoped)));
                Assert.Equal(PlayerStateTypeEnum.Stoped, ctl.PlayerStateType);
                Assert.False(engine.IsPlaying());
                Thread.Sleep(300);
            });
        }

        /// <summary>
        /// Runs twice: with false the tile is stopped while pictures show, with true it is paused
        /// first.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Stop_WhileThePictureShowsOrPaused_StopsLibVlc(bool paused)
        {
            _fixture.WithPlayer((ctl, states) =>
            {
                ctl.PlayUrl(_fixture.ClipUrl);
                var engine = PlayerFixture.Engine(ctl);
                // Past 1000 ms of play time the player is well into the clip before it is paused
                // or stopped.
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.ReFlashSucess) && engine.getVideoTime() > 1000));
                if (paused)
                {
                    // libVLC's pause comes back as Pasued.
                    ctl.VlcPlayer.Pause();
                    Assert.True(PlayerFixture.WaitFor(() => engine.mediaGetState() == libvlc_state_t.PAUSED));
                }

                // As CyveNo stops a tile: the player's own Stop.
                ctl.VlcPlayer.Stop();

                // A 3000 ms limit instead of the default 15000: Stop must be reported quickly.
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.Stoped), 3000));
                Assert.False(engine.IsPlaying());
                // Stopping from a pause must leave libVLC out of PAUSED, not just stop the tile's
                // state.
                Assert.NotEqual(libvlc_state_t.PAUSED, engine.mediaGetState());
            });
        }

        [Fact]
        public void VideoTakeSnapShot_WritesAPngOfTheFrame()
        {
            _fixture.WithPlayer((ctl, states) =>
            {
                ctl.PlayUrl(_fixture.ClipUrl);
                var engine = PlayerFixture.Engine(ctl);
                // ReFlashSucess: libVLC reports a video output; a second in, pictures are shown.
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.ReFlashSucess) && engine.getVideoTime() > 1000));
                var dir = Path.Combine(_fixture.Dir, "shots");

                // A true result only means the snapshot was requested; the file can appear later,
                // hence the wait below.
                Assert.True(ctl.VlcPlayer.VideoTakeSnapShot(dir, "frame.png"));

                // The player joins folder and name with "\": on Linux that is one file name beside the folder.
                var file = dir + "\\frame.png";
                Assert.True(PlayerFixture.WaitFor(() => File.Exists(file) && new FileInfo(file).Length > 0));
                // The first four bytes 0x89 'P' 'N' 'G' are the PNG file signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4).ToArray());
            });
        }

        [Fact]
        public void VideoAdjustments_AreAppliedThroughTheWrapper()
        {
            _fixture.WithPlayer((ctl, states) =>
            {
                ctl.PlayUrl(_fixture.ClipUrl);
                Assert.True(PlayerFixture.WaitFor(() => states.Contains(PlayerStateTypeEnum.ReFlashSucess)));
                var player = ctl.VlcPlayer;

                // Each setter's value is read back below with exact float equality, so the getters
                // must return the stored values unchanged.
                player.VideoSetBrightness(1.5f);
                player.VideoSetContrast(1.25f);
                player.VideoSetHue(30f);
                player.VideoSetSaturation(0.5f);
                player.VideoSetAspectRatio("4:3");

                Assert.Equal(1.5f, player.VideoGetBrightness());
                Assert.Equal(1.25f, player.VideoGetContrast());
                Assert.Equal(30f, player.VideoGetHue());
                Assert.Equal(0.5f, player.VideoGetSaturation());
                // After a short pause the engine must still be playing: the adjustments and the
                // 4:3 aspect ratio do not stop playback.
                Thread.Sleep(300);
                Assert.True(PlayerFixture.Engine(ctl).IsPlaying());
            });
        }

        [Fact]
        public void MultiTiles_OnceDisposed_TakeNoMoreDoubleClicks()
        {
            // The multi-tile control is built and disposed without ever being shown.
            var multi = new MultiVlcPlayersFormCtl();
            multi.Dispose();

            // Every grid's double click goes out through the shared static event.
            MultiBlocksGridTool.InvokeItemDoubleClicked(null, 0);

            // After Dispose the control's tool is left as it was: no viewed item (-1) and no
            // blocks.
            Assert.Equal(-1, multi.MultiBlocksTool.ViewingItemId);
            Assert.Empty(multi.MultiBlocksTool.BlockItemList);
        }

        [Fact]
        public void CreatePlayer_WithNoArguments_MakesNoPlayerAndReleasesNothing()
        {
            // Saved so the shared static handler is put back at the end, whatever this player sets
            // it to.
            var timeHandler = VLCActions.PlayerTimeHandler;
            var engine = new VLCPlayerV1();
            // Without arguments libVLC makes no instance; no native call may get the zero handle.
            engine.createPlayer(IntPtr.Zero, new string[0], 9001);

            // With no instance made, no video is open and release returns null.
            Assert.False(engine.VideoIsOpen());
            Assert.Null(engine.release());
            // Id 9001 is removed from the static dictionary by hand, so this test leaves no entry
            // for later ones.
            VLCPlayerV1._vlcPlayerDict.Remove(9001);
            VLCActions.PlayerTimeHandler = timeHandler;
        }

        [Fact]
        public void VLCPlayer_OfTwo_TheOneThatFailsToOpenReportsIt()
        {
            // Both players draw on the same shown form's handle; only their ids and subscribers
            // differ.
            using (var form = new Form())
            {
                form.Show();
                var failing = new VLCPlayer();
                var other = new VLCPlayer();
                var failingStates = new ConcurrentQueue<PlayerStateTypeEnum>();
                var otherStates = new ConcurrentQueue<PlayerStateTypeEnum>();
                failing.PlayerStateChanged += failingStates.Enqueue;
                other.PlayerStateChanged += otherStates.Enqueue;
                // createPlayer sets a player's log routing on a worker task.
                failing.CreatePlayer(form.Handle, new[] { "--no-osd" }, 9101);
                // Each wait lets one player's worker task finish before the next player is
                // created.
                Thread.Sleep(500);
                other.CreatePlayer(form.Handle, new[] { "--no-osd" }, 9102);
                Thread.Sleep(500);
                try
                {
                    // Only the failing player gets a URL, of a file that does not exist in the
                    // fixture's folder.
                    failing.PlayUrl(new Uri(Path.Combine(_fixture.Dir, "missing.mp4")).AbsoluteUri);

                    // libVLC logs "VLC is unable to open the MRL" for the failing player's stream.
                    Assert.True(PlayerFixture.WaitFor(() => failingStates.Contains(PlayerStateTypeEnum.openUrlError)));
                    // The open error stays with its own player: the other player's queue never
                    // gets it.
                    Assert.DoesNotContain(PlayerStateTypeEnum.openUrlError, otherStates);
                }
                finally
                {
                    // libVLC's error event is handled after a 600 ms wait (EventCallback).
                    Thread.Sleep(1000);
                    // Both players are released and their ids 9101 and 9102 removed, so nothing
                    // stays in the static dictionary.
                    failing.Release(null);
                    other.Release(null);
                    VLCPlayer._vlcPlayerDict.Remove(9101);
                    VLCPlayer._vlcPlayerDict.Remove(9102);
                }
            }
        }

        [Fact]
        public void PlayUrl_OfAMissingFile_ReportsTheOpenFailure()
        {
            var errors = new ConcurrentQueue<PlayerStateTypeEnum>();
            // The static handler gets a player id and an error type; the id is ignored and every
            // type is queued.
            Action<int, PlayerStateTypeEnum> handler = (id, type) => errors.Enqueue(type);
            VLCActions.EncounteredDetailErrorHandler += handler;
            try
            {
                _fixture.WithPlayer((ctl, states) =>
                {
                    ctl.PlayUrl(new Uri(Path.Combine(_fixture.Dir, "missing.mp4")).AbsoluteUri);

                    // libVLC logs "VLC is unable to open the MRL" (ErrorUrl) and raises
                    // MediaPlayerEncounteredError (Unknow); the tile never reaches Playing.
                    Assert.True(PlayerFixture.WaitFor(() => errors.Contains(PlayerStateTypeEnum.ErrorUrl) && errors.Contains(PlayerStateTypeEnum.Unknow)));
                    Assert.DoesNotContain(PlayerStateTypeEnum.Playing, states);
                    Assert.False(PlayerFixture.Engine(ctl).IsPlaying());
                });
            }
            finally
            {
                // Unsubscribed in finally so later tests' errors are not collected into this
                // queue.
                VLCActions.EncounteredDetailErrorHandler -= handler;
            }
        }
    }
}
