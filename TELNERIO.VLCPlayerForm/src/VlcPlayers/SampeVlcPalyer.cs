/*
 * Adapts one libVLC player, the VLCPlayer wrapper, to the IVlcPlayer contract. InitVLCPlayer
 * builds the libVLC options and creates the player on the window handle with the given id. It then
 * hooks the player's state and trigger events, which are forwarded to the host's callbacks while
 * the last state is kept. Every play type is played as a url, and Stop picks how to end playback
 * from the last state. Picture effects, snapshots and recording go straight to the wrapper; date
 * seeking, tags and user actions do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.UserInfors;
using TELNERIO.VLC;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    public class SampeVlcPalyer : IVlcPlayer
    {
        private Action<PlayerStateTypeEnum> _stateChanged;

        private Action<object, object> _callBackTriggerObj;

        private PlayerStateTypeEnum _playerState;
        public void setWindowSize(int w, int h)
        {
        }
        /// <summary>
        /// VLC播放器，SDK内部封装好的播放器类
        /// </summary>
        public VLCPlayer VLCPlayer { get; private set; }
        public string Url { get; private set; }

        /// <summary>
        /// 保存用户登陆信息
        /// </summary>
        public UserInfor userInfor { get; set; }


        public void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {
            VLCPlayer = new VLCPlayer();
            // If the base directory already lies inside AddIns\VlcPlayerAddin, the plugins folder
            // is taken directly below it; otherwise it is looked for under AddIns\VlcPlayerAddin
            // below the base directory.
            var path = $"{AppDomain.CurrentDomain.BaseDirectory}\\AddIns\\VlcPlayerAddin\\plugins\\";
            if (AppDomain.CurrentDomain.BaseDirectory.Contains("\\AddIns\\VlcPlayerAddin"))
            {
                path = $"{AppDomain.CurrentDomain.BaseDirectory}\\plugins\\";
            }
            var pathStr = "--plugin-path=" + path;
            string[] options = new string[]
            {
                pathStr
            };
            // The plugin path comes first. It is followed by RTSP over TCP, no on-screen display
            // and no snapshot preview.
            options = new List<string>(options)
            {
                "--rtsp-tcp",
                "--no-osd",
                "--no-snapshot-preview",
            }.ToArray();
            VLCPlayer.CreatePlayer(handle, options, id);
            this._stateChanged = stateChangedCallback;
            VLCPlayer.PlayerStateChanged += VLCPlayer_PlayerStateChanged;
            this._callBackTriggerObj = callBackTriggerObj;
            VLCPlayer.CallBackTrigger += VLCPlayer_CallBackTrigger;
        }

        public void setNetworkcaching(int time)
        {
            // libVLC reads network-caching in milliseconds, so setNetworkcaching(300) adds
            // ":network-caching=300" for 300 ms of buffering.
            VLCPlayer.MediaAddOption($":network-caching={time}");
        }

        private void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum state)
        {
            Console.WriteLine($"VLCPlayer_PlayerStateChanged：{state}");
            _playerState = state;
            this._stateChanged?.Invoke(state);
        }

        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
            // This runs without a null check, so it needs a non-null callBackTriggerObj from
            // InitVLCPlayer.
            this._callBackTriggerObj.Invoke(arg1, arg2);
        }

        public int GetVideoVolume()
        {
            return VLCPlayer.GetVideoVolume();
        }

        public void Pause()
        {
            VLCPlayer?.Pause();
        }

        /// <summary>
        /// type is not read. The state stays Opening until the wrapper reports another.
        /// </summary>
        public bool PlayUrl(object param, int type = 0)
        {
            _playerState = PlayerStateTypeEnum.Opening;
            Url = param.ToString();
            return VLCPlayer.PlayUrl(Url);
        }

        /// <summary>
        /// libVLC plays every type from its url, and PlayUrl opens it in place of the last one, so
        /// a reset asks nothing more here.
        /// </summary>
        public bool Play(object param, PlayType type = PlayType.STREAM, bool reset = true, int isUpload = 0)
        {
            return PlayUrl(param, type == PlayType.SdCardPlayBack ? 1 : 0);
        }

        /// <summary>
        /// One libVLC player serves every play type, so a reset stops it.
        /// </summary>
        public void Reset(PlayType type)
        {
            Stop();
        }

        public long GetDuration()
        {
            return VLCPlayer.GetVideoDuration();
        }

        public string GetDebugInfo()
        {
            var size = VLCPlayer.MediaSize();
            return PlayerDebugInfo.ToJson(Url, size.width, size.height, _playerState);
        }

        /// <summary>
        /// libVLC's gaussianblur filter; it takes effect on the next stream opened.
        /// </summary>
        public void VideoGaussianblur(int value)
        {
            VLCPlayer.VideoFilter = value == 1 ? "gaussianblur" : null;
        }

        public void SetVideoVolume(int value)
        {
            VLCPlayer?.SetVideoVolume(value);
        }
        public void Stop()
        {
            // Picks the wrapper call by the last state. Playing, Pause, Stopping, Error,
            // EndReached, Stop and Closing use Stop. Opening and Closed use Release. Stoped uses
            // OtherStop. Any other state calls nothing. The state stays Stopping until the wrapper
            // runs the callback, which sets Closed.
            if (_playerState == PlayerStateTypeEnum.Playing ||
                _playerState == PlayerStateTypeEnum.Pause ||
                _playerState == PlayerStateTypeEnum.Stopping ||
                _playerState == PlayerStateTypeEnum.Error ||
                _playerState == PlayerStateTypeEnum.EndReached ||
                _playerState == PlayerStateTypeEnum.Stop ||
                _playerState == PlayerStateTypeEnum.Closing)
            {
                _playerState = PlayerStateTypeEnum.Stopping;
                VLCPlayer?.Stop(b =>
                {
                    _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else if (_playerState == PlayerStateTypeEnum.Opening || 
                    _playerState == PlayerStateTypeEnum.Closed)
            {
                _playerState = PlayerStateTypeEnum.Stopping;
                VLCPlayer?.Release(b =>
                {
                    _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else if (_playerState == PlayerStateTypeEnum.Stoped)
            {
                this._playerState = PlayerStateTypeEnum.Stopping;
                VLCPlayer?.OtherStop(b =>
                {
                    _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            // Url is cleared in every branch, after the stop call has started, so GetDebugInfo
            // then shows no url.
            Url = null;
        }
        #region 视频特效
        public void VideoSetAspectRatio(string aRatio)
        {
            VLCPlayer.VideoSetAspectRatio(aRatio);
        }
        public void VideoSetContrast(float value)
        {
            VLCPlayer.VideoSetContrast(value);
        }

        public void VideoSetBrightness(float value)
        {
            VLCPlayer.VideoSetBrightness(value);
        }

        public void VideoSetHue(float value)
        {
            VLCPlayer.VideoSetHue(value);
        }

        public void VideoSetSaturation(float value)
        {
            VLCPlayer.VideoSetSaturation(value);
        }
        public float VideoGetContrast()
        {
            return VLCPlayer.VideoGetContrast();
        }

        public float VideoGetBrightness()
        {
            return VLCPlayer.VideoGetBrightness();
        }

        public float VideoGetHue()
        {
            return VLCPlayer.VideoGetHue();
        }

        public float VideoGetSaturation()
        {
            return VLCPlayer.VideoGetSaturation();
        }
        #endregion

        public bool VideoIsOpen()
        {
            return VLCPlayer.VideoIsOpen();
        }

        public bool IsPlaying()
        {
            return VLCPlayer.IsPlaying();
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return VLCPlayer.VideoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return VLCPlayer.VideoToggleRecord(path, name);
        }

        public void VideoRecordSearchIFrame(bool enable)
        {
            VLCPlayer.videoRecordSearchIFrame(enable);
        }

        public void Dispose()
        {
            // FirstOrDefault gives a default pair with a null value when no entry holds this
            // player. So the events are dropped, and the entry removed by its key, only when the
            // player is registered in the dictionary.
            var player = VLCPlayer._vlcPlayerDict.FirstOrDefault(p => p.Value == VLCPlayer);
            if (player.Value == VLCPlayer)
            {
                VLCPlayer.PlayerStateChanged -= this.VLCPlayer_PlayerStateChanged;
                VLCPlayer._vlcPlayerDict.Remove(player.Key);
                VLCPlayer.CallBackTrigger -= VLCPlayer_CallBackTrigger;
            }
        }

        public void SetMute(bool isMute)
        {
            // Convert.ToInt32 turns true into 1 and false into 0.
            VLCPlayer?.SetMute(Convert.ToInt32(isMute));
        }
        public void setVideoTime(long time)
        {
            VLCPlayer?.SetVideoTime(time);
        }

        public void VideoMediaPlayerSetRate(float rate)
        {
            VLCPlayer?.MediaPlayerSetRate(rate);
        }

        public void VideoNextFrame()
        {
            VLCPlayer?.VideoNextFrame();
        }

        /// <summary>
        /// Seeking by date does nothing in this player; only the long overload moves the position.
        /// </summary>
        public void setVideoTime(string date)
        {

        }

        /// <summary>
        /// No tags are read by this player.
        /// </summary>
        public void SetTags(string key, object value)
        {
        }

        /// <summary>
        /// Every act gives null.
        /// </summary>
        public object UserAction(string act, object param)
        {
            return null;
        }
    }
}
