using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using DrareTra.Contracts;
using DrareTra.Enums;
using TELNERIO.VLCPlayerForm;
using VlcPlayerAddin;
using Xunit;

namespace TELNERIO.VLC.Tests
{
    /// <summary>
    /// The add-in a live tile activates, called as the add-in adapter calls it (System.AddIn and
    /// WPF are not under Mono, so without GetUI): its calls reach its tile's libVLC player and its
    /// status hands the tile's state over once, as the host's tiles name it. One libVLC player at
    /// a time: with VlcPlayerFromCtlTests.
    /// </summary>
    [Collection("libVLC")]
    public class VlcPlayerCtlAddinTests : IClassFixture<PlayerFixture>
    {
        private readonly PlayerFixture _fixture;

        public VlcPlayerCtlAddinTests(PlayerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Mono has no WPF: the add-in's type loads once the type GetUI returns resolves, so a bare
        /// System.Windows.FrameworkElement is made in its place (GetUI is not called here).
        /// </summary>
        static VlcPlayerCtlAddinTests()
        {
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
            builder.DefineDynamicModule("PresentationFramework").DefineType("System.Windows.FrameworkElement", TypeAttributes.Public).CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => args.Name.StartsWith("PresentationFramework,") ? builder : null;
        }

        [Fact]
        public void PlayPauseStop_ReachTheTilesPlayer_AndTheStatusFollowsIt()
        {
            var addin = new VlcPlayerCtlAddin();
            var ctl = (VlcPlayerFromCtl)typeof(VlcPlayerCtlAddin).GetField("_ctl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(addin);
            try
            {
                Assert.True(addin.PlayUrl(_fixture.ClipUrl));
                var engine = PlayerFixture.Engine(ctl);
                // libVLC's picture state reaches the host as the Playing its tiles read, once.
                Assert.True(PlayerFixture.WaitFor(() => engine.IsPlaying() && ctl.PlayerStateType == PlayerStateTypeEnum.ReFlashSucess));
                Assert.Equal(PlayerStateTypeEnum.Playing, addin.GetStatus().PlayState);
                Assert.Equal(PlayerStateTypeEnum.None, addin.GetStatus().PlayState);

                addin.Invoke(new PlayerBlockCmdModel { CmdType = PlayerBlockCmdEnum.Gaussianblur, Value = true });
                Assert.Equal("gaussianblur", engine.VideoFilter);

                addin.Pause();
                Assert.True(PlayerFixture.WaitFor(() => addin.GetStatus().PlayState == PlayerStateTypeEnum.Paused));
                Assert.Equal(libvlc_state_t.PAUSED, engine.mediaGetState());

                addin.Stop();
                Assert.True(PlayerFixture.WaitFor(() => addin.GetStatus().PlayState == PlayerStateTypeEnum.Stoped, 3000));
                Assert.False(engine.IsPlaying());
                ctl.InvokePlayerStateChanged(PlayerStateTypeEnum.NormalErr);
                Assert.Equal(PlayerStateTypeEnum.Error, addin.GetStatus().PlayState);

                // A trigger of the tile reaches the host once: each poll gets a copy of the status.
                ctl.InvokeCallBackTrigger("PlayTimeChanged", 3L);
                Assert.Equal(new object[] { "PlayTimeChanged", 3L }, addin.GetStatus().TriggerObjList.ToArray());
                Assert.Null(addin.GetStatus().TriggerObjList);
            }
            finally
            {
                PlayerFixture.Engine(ctl).release();
            }
        }
    }
}
