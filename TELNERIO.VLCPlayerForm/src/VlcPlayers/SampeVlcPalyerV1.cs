/*
 * Adapts a VLCPlayerV1 libVLC player to the IVlcPlayer contract, giving each instance its own id
 * from a static counter in InitVLCPlayer. The player's state and trigger events come back to the
 * host callbacks, and two of them also go up through BusinessCallback. The play time goes up as
 * "SecondPositionChanged". The static VLCActions end event, filtered by that id, goes up as
 * "PlayEnded". Stop and StopCloudVideoForEyes end playback on a thread-pool task, guarded by
 * _openingUrl so that a newer PlayUrl wins. Dispose drops the subscriptions and takes the player
 * out of the shared dictionary.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.UserInfors;
using TELNERIO.VLC;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    public class SampeVlcPalyerV1 : IVlcPlayer
    {
        /// <summary>
        /// Static and advanced once per InitVLCPlayer, so the first instance set up gets id 1 and
        /// the second gets 2.
        /// </summary>
        private static int _idCount;

        /// <summary>
        /// Set by PlayUrl and cleared by Stop. The stop tasks read it to tell whether a new url
        /// arrived in between.
        /// </summary>
        private string _openingUrl;

        private Action<PlayerStateTypeEnum> _stateChanged;

        private Action<object, object> _callBackTriggerObj;

        private PlayerStateTypeEnum _playerState;

        /// <summary>
        /// The id this player was created with; libVLC's events name the player by it.
        /// </summary>
        private int _id;

        /// <summary>
        /// Where the player hands business requests up (the hosting control's BusinessCallback):
        /// "SecondPositionChanged" with the position in seconds, "PlayEnded".
        /// </summary>
        public Func<string, object, object> BusinessCallback { get; set; }

        public void setWindowSize(int w, int h)
        {
        }

        /// <summary>
        /// VLC播放器，SDK内部封装好的播放器类
        /// </summary>
        public VLCPlayerV1 VLCPlayer { get; private set; }

        public string Url { get; private set; }

        /// <summary>
        /// 保存用户登陆信息
        /// </summary>
        public UserInfor userInfor { get; set; }


        public void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {
            VLCPlayer = new VLCPlayerV1();
            // The plugin path is always AddIns\VlcPlayerAddin\plugins below the base directory. It
            // goes last, after no on-screen display, no snapshot preview and high priority.
            var path = $"{AppDomain.CurrentDomain.BaseDirectory}\\AddIns\\VlcPlayerAddin\\plugins\\";
            var pathStr = "--plugin-path=" + path;
            string[] options = new string[]
            {
                    "--no-osd",

                    "--no-snapshot-preview",
                    "--high-priority",
                    pathStr
            };
            // The id is kept so VLCActions_PlayEnded can tell this player's end from another
            // player's.
            _id = ++_idCount;
            VLCPlayer.createPlayer(handle, options, _id);
            this._stateChanged = stateChangedCallback;
            VLCPlayer.PlayerStateChanged += VLCPlayer_PlayerStateChanged;
            this._callBackTriggerObj = callBackTriggerObj;
            VLCPlayer.CallBackTrigger += VLCPlayer_CallBackTrigger;
            VLCActions.PlayEndedHandler += VLCActions_PlayEnded;
        }

        /// <summary>
        /// Every instance listens to the static VLCActions event. The id check keeps one player's
        /// end from reaching the business callbacks of the others.
        /// </summary>
        private void VLCActions_PlayEnded(int id)
        {
            if (id == _id)
            {
                BusinessCallback?.Invoke("PlayEnded", null);
            }
        }

        private void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum state)
        {
            Console.WriteLine($"VLCPlayer_PlayerStateChanged：{state}");
            _playerState = state;
            this._stateChanged?.Invoke(state);
        }

        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
            // The position in seconds goes up to the business as well.
            if ("PlayTimeChanged".Equals(arg1))
            {
                BusinessCallback?.Invoke("SecondPositionChanged", arg2);
            }
            // Every trigger, including PlayTimeChanged, then reaches the host callback. It is
            // invoked without a check, so InitVLCPlayer must have been given a non-null one.
            this._callBackTriggerObj.Invoke(arg1, arg2);
        }

        public int GetVideoVolume()
        {
            return VLCPlayer.getVideoVolume();
        }

        public void Pause()
        {
            VLCPlayer?.Pause();
        }

        /// <summary>
        /// type is not read. Setting _openingUrl here is what makes a pending stop task leave this
        /// stream alone.
        /// </summary>
        public bool PlayUrl(object param, int type = 0)
        {
            this._openingUrl = param.ToString();
            _playerState = PlayerStateTypeEnum.Opening;
            Url = _openingUrl;
            return VLCPlayer.playUrl(Url);
        }

        /// <summary>
        /// libVLC plays every type from its url. playUrl hands the player a new media, which drops
        /// the old one, so a reset asks nothing more here.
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
            return VLCPlayer.getVideoDuration();
        }

        /// <summary>
        /// The picture size is read from the current media for the report, together with Url, which
        /// Stop clears.
        /// </summary>
        public string GetDebugInfo()
        {
            var size = VLCPlayer.mediaGetSize();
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
            VLCPlayer?.setVideoVolume(value);
        }

        bool _isStoped = true;
        /// <summary>
        /// The stop runs on a thread-pool task, so Stop returns while the state is still unchanged.
        /// PlayUrl sets _openingUrl again, so a task that comes to run after it neither stops the
        /// new stream nor overwrites its Opening state.
        /// </summary>
        public void Stop()
        {
            _isStoped = false;
            _openingUrl = null;
            this.Url = null;
            // Playing, Playing2, ReFlashSucess, ParsedChanged, Paused, Error, EndReached and
            // Opening use VLCPlayer.Stop. Stoped and None use OtherStop. Any other state only sets
            // the flag. Example: in Playing, Stop clears _openingUrl and queues a task. If
            // PlayUrl("x") runs before the task starts, the task finds _openingUrl set and
            // returns, so the state stays Opening.
            if (_playerState == PlayerStateTypeEnum.Playing ||
                _playerState == PlayerStateTypeEnum.Playing2 ||
                _playerState == PlayerStateTypeEnum.ReFlashSucess ||
                _playerState == PlayerStateTypeEnum.ParsedChanged ||
                _playerState == PlayerStateTypeEnum.Paused ||
                _playerState == PlayerStateTypeEnum.Error ||
                _playerState == PlayerStateTypeEnum.EndReached)
            {
                var task = Task.Run(() =>
                {
                    if (_openingUrl != null) return;
                    this._playerState = PlayerStateTypeEnum.Stopping;
                    VLCPlayer?.Stop();
                    _isStoped = true;
                    // The second check covers a PlayUrl that ran while VLCPlayer.Stop was in
                    // progress; its Opening state is kept.
                    if (_openingUrl == null) _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else if (_playerState == PlayerStateTypeEnum.Opening)
            {
                var task = Task.Run(() =>
                {
                    if (_openingUrl != null) return;
                    this._playerState = PlayerStateTypeEnum.Stopping;
                    VLCPlayer?.Stop();
                    _isStoped = true;
                    if (_openingUrl == null) _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else if (_playerState == PlayerStateTypeEnum.Stoped ||
                _playerState == PlayerStateTypeEnum.None ||
                _playerState == PlayerStateTypeEnum.Opening)
            {
                var task = Task.Run(() =>
                {
                    if (_openingUrl != null) return;
                    this._playerState = PlayerStateTypeEnum.Stopping;
                    VLCPlayer?.OtherStop();
                    _isStoped = true;
                    if (_openingUrl == null) _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else
            {
                _isStoped = true;
            }
        }

        #region 视频特效
        public void VideoSetAspectRatio(string aRatio)
        {
            // The ratio is set on a thread-pool task, so the call returns before it applies, and
            // an exception there does not reach the caller.
            Task.Run(() =>
            {
                VLCPlayer.videoSetAspectRatio(aRatio);
            });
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
            return VLCPlayer.videoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return VLCPlayer.videoToggleRecord(path, name);
        }

        public void VideoRecordSearchIFrame(bool enable)
        {
            VLCPlayer.videoRecordSearchIFrame(enable);
        }

        public void Dispose()
        {
            // This subscription does not depend on the dictionary, so it is dropped first and
            // unconditionally.
            VLCActions.PlayEndedHandler -= VLCActions_PlayEnded;
            // FirstOrDefault yields a pair with a null value when this player is not registered.
            // Only a registered player drops its events and its entry.
            var player = VLCPlayerV1._vlcPlayerDict.FirstOrDefault(p => p.Value == VLCPlayer);
            if (player.Value == VLCPlayer)
            {
                VLCPlayer.PlayerStateChanged -= this.VLCPlayer_PlayerStateChanged;
                VLCPlayerV1._vlcPlayerDict.Remove(player.Key);
                VLCPlayer.CallBackTrigger -= VLCPlayer_CallBackTrigger;
            }
        }

        public void SetMute(bool isMute)
        {
            // Convert.ToInt32 turns true into 1 and false into 0.
            VLCPlayer?.setMute(Convert.ToInt32(isMute));
        }
        /// <summary>
        /// time:毫秒
        /// </summary>
        /// <param name="time"></param>
        public void setVideoTime(long time)
        {
            VLCPlayer?.setVideoTime(time);
        }
        public void VideoMediaPlayerSetRate(float rate)
        {
            VLCPlayer?.mediaPlayerSetRate(rate);
        }

        public void VideoNextFrame()
        {
            VLCPlayer?.videoNextFrame();
        }

        /// <summary>
        /// Seeking by date does nothing in this player.
        /// </summary>
        public void setVideoTime(string date)
        {

        }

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

        /// <summary>
        /// 关闭播放器
        /// </summary>
        public void StopCloudVideoForEyes()
        {
            _isStoped = false;
            _openingUrl = null;
            this.Url = null;
            // Same branches and same guarded thread-pool task as Stop, so a PlayUrl that comes
            // before or during the task keeps its stream and its Opening state.
            if (_playerState == PlayerStateTypeEnum.Playing ||
                _playerState == PlayerStateTypeEnum.Playing2 ||
                _playerState == PlayerStateTypeEnum.ReFlashSucess ||
                _playerState == PlayerStateTypeEnum.ParsedChanged ||
                _playerState == PlayerStateTypeEnum.Paused ||
                _playerState == PlayerStateTypeEnum.Error ||
                _playerState == PlayerStateTypeEnum.EndReached)
            {
                var task = Task.Run(() =>
                {
                    if (_openingUrl != null) return;
                    this._playerState = PlayerStateTypeEnum.Stopping;
                    VLCPlayer?.Stop();
                    _isStoped = true;
                    if (_openingUrl == null) _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else if (_playerState == PlayerStateTypeEnum.Opening)
            {
                var task = Task.Run(() =>
                {
                    if (_openingUrl != null) return;
                    this._playerState = PlayerStateTypeEnum.Stopping;
                    VLCPlayer?.Stop();
                    _isStoped = true;
                    if (_openingUrl == null) _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else if (_playerState == PlayerStateTypeEnum.Stoped ||
                _playerState == PlayerStateTypeEnum.None ||
                _playerState == PlayerStateTypeEnum.Opening)
            {
                var task = Task.Run(() =>
                {
                    if (_openingUrl != null) return;
                    this._playerState = PlayerStateTypeEnum.Stopping;
                    VLCPlayer?.OtherStop();
                    _isStoped = true;
                    if (_openingUrl == null) _playerState = PlayerStateTypeEnum.Closed;
                });
            }
            else
            {
                _isStoped = true;
            }
        }
    }
}
