using System;
using System.AddIn;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using AddinViews;
using DrareTra.Contracts;
using DrareTra.Enums;
using TELNERIO.VLCPlayerForm;

namespace VlcPlayerAddin
{
    /// <summary>
    /// The VLC player add-in a live tile activates (AddinControlsHandle, AddinVlcPlayer): one
    /// Windows Forms player tile (VlcPlayerFromCtl) shown to the host through GetUI; the calls go
    /// to the tile and its player, and the status is the tile's state as the host reads it.
    /// </summary>
    [AddIn("VlcPlayerAddin", Version = "1.0.0.0", Description = "VLC player tile")]
    public class VlcPlayerCtlAddin : IVlcPlayerCtlAddin
    {
        private VlcPlayerFromCtl _ctl;

        /// <summary>
        /// The tile's last CallBackTrigger, not yet handed to the host.
        /// </summary>
        private List<object> _triggerObjList;

        /// <summary>
        /// The state last handed to the host.
        /// </summary>
        private PlayerStateTypeEnum _reportedState;

        /// <summary>
        /// The host's calls come on remoting threads, so the tile lives on a UI thread of its own
        /// whose message loop serves the tile's Invoke and the WPF element around it.
        /// </summary>
        public VlcPlayerCtlAddin()
        {
            Exception error = null;
            var created = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                try
                {
                    _ctl = new VlcPlayerFromCtl();
                    _ctl.CreateControl();
                    _ctl.CallBackTrigger += (arg1, arg2) => _triggerObjList = new List<object> { arg1, arg2 };
                }
                catch (Exception ex)
                {
                    error = ex;
                    return;
                }
                finally
                {
                    created.Set();
                }
                System.Windows.Forms.Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            created.Wait();
            if (error != null)
            {
                throw error;
            }
        }

        public void Invoke(PlayerBlockCmdModel cmd)
        {
            switch (cmd.CmdType)
            {
                case PlayerBlockCmdEnum.UpdateRender:
                    _ctl.BeginInvoke(new Action(_ctl.Refresh));
                    break;
                case PlayerBlockCmdEnum.Gaussianblur:
                    _ctl.VlcPlayer.VideoGaussianblur(cmd.Value ? 1 : 0);
                    break;
            }
        }

        /// <summary>
        /// The tile inside a new WPF element, made on the tile's thread (the add-in adapter turns
        /// it into a native handle there); a later call moves the tile into the new element.
        /// </summary>
        public FrameworkElement GetUI(int id)
        {
            _ctl.Id = id;
            return (FrameworkElement)_ctl.Invoke(new Func<FrameworkElement>(() => new WindowsFormsHost { Child = _ctl }));
        }

        /// <summary>
        /// The host polls this and raises a trigger each time the list it gets is another one; as
        /// every status crosses the process boundary as a copy, a trigger is handed over once.
        /// The tile's state is handed over once too (None until it changes: the host neither
        /// stores nor raises None), in the names the host's tiles read: libVLC's picture states
        /// Playing2 and ReFlashSucess are Playing, its NormalErr (no picture output) is Error.
        /// </summary>
        public PlayerBlockStatusModel GetStatus()
        {
            var state = _ctl.PlayerStateType;
            if (state == PlayerStateTypeEnum.Playing2 || state == PlayerStateTypeEnum.ReFlashSucess)
            {
                state = PlayerStateTypeEnum.Playing;
            }
            else if (state == PlayerStateTypeEnum.NormalErr)
            {
                state = PlayerStateTypeEnum.Error;
            }
            return new PlayerBlockStatusModel
            {
                Id = _ctl.Id,
                PlayState = state == _reportedState ? PlayerStateTypeEnum.None : (_reportedState = state),
                TriggerObjList = Interlocked.Exchange(ref _triggerObjList, null)
            };
        }

        public bool PlayUrl(string url)
        {
            return _ctl.PlayUrl(url);
        }

        public void Pause()
        {
            _ctl.VlcPlayer.Pause();
        }

        public void Stop()
        {
            _ctl.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            _ctl.VlcPlayer.VideoSetAspectRatio(aRatio);
        }

        public void VideoSetContrast(float value)
        {
            _ctl.VlcPlayer.VideoSetContrast(value);
        }

        public void VideoSetBrightness(float value)
        {
            _ctl.VlcPlayer.VideoSetBrightness(value);
        }

        public void VideoSetHue(float value)
        {
            _ctl.VlcPlayer.VideoSetHue(value);
        }

        public void VideoSetSaturation(float value)
        {
            _ctl.VlcPlayer.VideoSetSaturation(value);
        }

        public float VideoGetContrast()
        {
            return _ctl.VlcPlayer.VideoGetContrast();
        }

        public float VideoGetBrightness()
        {
            return _ctl.VlcPlayer.VideoGetBrightness();
        }

        public float VideoGetHue()
        {
            return _ctl.VlcPlayer.VideoGetHue();
        }

        public float VideoGetSaturation()
        {
            return _ctl.VlcPlayer.VideoGetSaturation();
        }

        public void SetVideoVolume(int value)
        {
            _ctl.VlcPlayer.SetVideoVolume(value);
        }

        public int GetVideoVolume()
        {
            return _ctl.VlcPlayer.GetVideoVolume();
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return _ctl.VlcPlayer.VideoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return _ctl.VlcPlayer.VideoToggleRecord(path, name);
        }

        public void VideoRecordSearchIFrame(bool enable)
        {
            _ctl.VlcPlayer.VideoRecordSearchIFrame(enable);
        }

        public void SetMute(bool isMute)
        {
            _ctl.VlcPlayer.SetMute(isMute);
        }

        public void setVideoTime(long time)
        {
            _ctl.VlcPlayer.setVideoTime(time);
        }

        public void VideoMediaPlayerSetRate(float rate)
        {
            _ctl.VlcPlayer.VideoMediaPlayerSetRate(rate);
        }

        public void VideoNextFrame()
        {
            _ctl.VlcPlayer.VideoNextFrame();
        }

        /// <summary>
        /// The tile shows no controls that depend on the channel's abilities: nothing to apply.
        /// </summary>
        public void SetChannelAbility(int channelAbility)
        {
        }
    }
}
