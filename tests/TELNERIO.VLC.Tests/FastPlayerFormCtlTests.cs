/*
 * Drives FastPlayerFormCtl inside a shown WinForms Form and checks what it reports outward: the
 * BusinessCallback requests its player makes while starting SD-card playback, and the state it
 * raises and keeps after Stop. The SD-card test builds a temporary card folder with one subfolder
 * per device and points SDCARD_STUB_DIR at it, undoing both in a finally block. Both tests sit in
 * the "libVLC" collection, so xunit runs them one after another with the other tests of that
 * collection.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrareTra.Contracts;
using DrareTra.Enums;
using TELNERIO.VLCPlayerForm;
using Xunit;

namespace TELNERIO.VLC.Tests
{
    /// <summary>
    /// The fast-player tile (FastPlayerFormCtl → SampeFastPalyerV1 → FastPlayer) on the camera
    /// SDK stand-in, whose SD card is a folder.
    /// </summary>
    [Collection("libVLC")]
    public class FastPlayerFormCtlTests
    {
        [Fact]
        public void SdCardPlay_AsksTheBusinessForTheDeviceAndItsSignIn()
        {
            // A new folder name each run, so leftovers from an earlier run cannot be mistaken for
            // this card.
            var card = Path.Combine(Path.GetTempPath(), "sdcard-" + Guid.NewGuid().ToString("N"));
            // The dev-1 subfolder is the card of the device whose code the callback below returns.
            Directory.CreateDirectory(Path.Combine(card, "dev-1"));
            Environment.SetEnvironmentVariable("SDCARD_STUB_DIR", card);
            try
            {
                using (var form = new Form())
                {
                    var ctl = new FastPlayerFormCtl { Dock = DockStyle.Fill };
                    form.Controls.Add(ctl);
                    form.Show();
                    var requests = new ConcurrentQueue<Tuple<string, object>>();
                    // Answers GetDeviceCode with the device whose folder exists and UserDelegate
                    // with sign-in JSON; any other method gets null.
                    ctl.BusinessCallback += (method, args) =>
                    {
                        requests.Enqueue(Tuple.Create(method, args));
                        return method == "GetDeviceCode" ? "dev-1" : method == "UserDelegate" ? "{\"client_id\":\"c1\"}" : null;
                    };

                    ctl.VlcPlayer.Reset(PlayType.SdCardPlayBack);
                    // The play is not followed further: the FastPlayer raises its events on WPF's
                    // Dispatcher, which Mono lacks.
                    ctl.VlcPlayer.Play("2024-01-02 03:04:05", PlayType.SdCardPlayBack, false);

                    // The device code must be asked for before anything else.
                    Assert.Equal("GetDeviceCode", requests.First().Item1);
                    // handle, userdata, what (-3: requesting), arg (1: signal server), the device
                    var signIn = (object[])requests.Single(r => r.Item1 == "UserDelegate").Item2;
                    // Skip(2) drops the handle and user data, which change from run to run, and
                    // compares only the rest.
                    Assert.Equal(new object[] { -3, 1, "dev-1" }, signIn.Skip(2));
                }
            }
            finally
            {
                // Cleared first so later tests in the process see no card, then the folder is
                // removed with its contents.
                Environment.SetEnvironmentVariable("SDCARD_STUB_DIR", null);
                Directory.Delete(card, true);
            }
        }

        [Fact]
        public void Stop_TellsListenersTheTileIsUninitialized()
        {
            using (var form = new Form())
            {
                var ctl = new FastPlayerFormCtl { Dock = DockStyle.Fill };
                form.Controls.Add(ctl);
                form.Show();
                var states = new ConcurrentQueue<PlayerStateTypeEnum>();
                // The method group subscribes the queue itself, so every state raised is kept in
                // order.
                ctl.PlayerStateChanged += states.Enqueue;

                ctl.Stop();

                // Checks both the raised event and the state the control keeps afterwards.
                Assert.Contains(PlayerStateTypeEnum.VideoUninitialized, states);
                Assert.Equal(PlayerStateTypeEnum.VideoUninitialized, ctl.PlayerStateType);
            }
        }
    }
}
