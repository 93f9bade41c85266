/*
 * Adapts the FastPlayer to the IVlcPlayer contract, either as a cloud player that plays a url or
 * as an SD-card player that plays a recording by date for a device code. InitVLCPlayer must run
 * first. It fetches the FastPlayer and keeps the window handle. It also subscribes to the
 * FastPlayer's state and error events and to the static VLCActions position and end events. These
 * come back to the host as the state callback, the trigger callback and BusinessCallback requests.
 * Every player creation takes the next value of a static counter, and Dispose drops the four
 * subscriptions again.
 */
using System;
using DrareTra.Contracts;
using static DrareTra.Contracts.PlayerCallBack;
using DrareTra.Enums;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using TELNERIO.VLC;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    public class SampeFastPalyerV1 : IVlcPlayer
    {
        /// <summary>
        /// Static, so all instances share it. Each createCloudPlayer or CreateSDCardPlayer call
        /// passes it pre-incremented, so the first player made in the process gets 1 and the next
        /// gets 2, whichever instance makes it.
        /// </summary>
        private static int _idCount;

        private string _openingUrl;

        private Action<PlayerStateTypeEnum> _stateChanged;

        private Action<object, object> _callBackTriggerObj;

        /// <summary>
        /// Holds the last state reported by the FastPlayer or set by PlayUrl and Stop. Stop picks
        /// its branch from it, and GetDebugInfo reports it.
        /// </summary>
        private PlayerStateTypeEnum _playerState;

        /// <summary>
        /// FastPlayer
        /// </summary>
        public FastPlayer FastPlayer { get; private set; }

        public string Url { get; private set; }

        /// <summary>
        /// 保存用户登陆信息
        /// </summary>
        public UserInfor userInfor { get; set; }

        /// <summary>
        /// Where the player hands business requests up (the hosting control's BusinessCallback):
        /// "SecondPositionChanged" with the position in seconds, "PlayEnded", "ErrorReport" with the
        /// error code in an array, and for the SD-card player "GetDeviceCode" and "UserDelegate".
        /// </summary>
        public Func<string, object, object> BusinessCallback { get; set; }

        /// <summary>
        /// Many members read FastPlayer without a null check, so this has to run before them. The
        /// log line shows the shared counter without advancing it.
        /// </summary>
        public void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {
            FastPlayer = FastPlayer.GetInstance();
            this._handle = handle;
            LogHelper.WriteLog($"InitVLCPlayer--标识：{_idCount}");
            this._stateChanged = stateChangedCallback;
            FastPlayer.PlayerStateChanged += VLCPlayer_PlayerStateChanged;
            this._callBackTriggerObj = callBackTriggerObj;
            FastPlayer.CallBackTrigger += VLCPlayer_CallBackTrigger;
            // The FastPlayer reports position and end through VLCActions, like its states, for
            // every player that listens.
            VLCActions.SecondPositionChangedHandler += VLCActions_SecondPositionChanged;
            VLCActions.PlayEndedHandler += VLCActions_PlayEnded;
        }

        /// <summary>
        /// Only the seconds value goes up to the business; the frame argument is not read.
        /// </summary>
        private void VLCActions_SecondPositionChanged(int frame, long second)
        {
            BusinessCallback?.Invoke("SecondPositionChanged", second);
        }

        /// <summary>
        /// The frame argument is not read, so the business gets "PlayEnded" with a null argument.
        /// </summary>
        private void VLCActions_PlayEnded(int frame)
        {
            BusinessCallback?.Invoke("PlayEnded", null);
        }
        /// <summary>
        /// The state is stored before the host callback runs, so a handler that calls Stop or
        /// GetDebugInfo already sees the new value.
        /// </summary>
        private void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum state)
        {
            Console.WriteLine($"VLCPlayer_PlayerStateChanged：{state}");
            _playerState = state;
            this._stateChanged?.Invoke(state);
        }
        public void setWindowSize(int w, int h)
        {
            FastPlayer.videoSetSize(w, h);
        }
        /// <summary>
        /// The FastPlayer triggers this with the error code of a failed play.
        /// </summary>
        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
            // The raw pair goes to the host callback. Only arg1, wrapped in a one-item array, goes
            // to the business as "ErrorReport".
            this._callBackTriggerObj?.Invoke(arg1, arg2);
            BusinessCallback?.Invoke("ErrorReport", new object[] { arg1 });
        }
        public int GetVideoVolume()
        {
            return FastPlayer.getVideoVolume();
        }

        public void Pause()
        {
            FastPlayer?.Pause();
        }

        /// <summary>
        /// A type of 0 means param is a cloud url; any other value means param is a date for
        /// SD-card playback. Any exception, including one from a null param, is written to the
        /// console and gives false.
        /// </summary>
        public bool PlayUrl(object param, int type = 0)
        {
            try
            {
                if (type == 0)
                {
                    // Url and _openingUrl hold the same string, and Stop clears both.
                    this._openingUrl = param.ToString();
                    _playerState = PlayerStateTypeEnum.Opening;
                    Url = _openingUrl;
                    // A new cloud player is made for every url with the next shared id. The login
                    // info is handed to the FastPlayer after that and before playUrl starts the
                    // stream.
                    FastPlayer.createCloudPlayer(_handle, ++_idCount);
                    FastPlayer.playInfo = userInfor;
                    return FastPlayer.playUrl(Url);
                }
                else
                {
                    // Plays on the SD-card player made last, with the _devicecode kept by Reset or
                    // by UserAction "CreateSDCardPlayer". If neither has run, the device code is
                    // null.
                    _date = param.ToString();
                    _playerState = PlayerStateTypeEnum.Opening;
                    return FastPlayer.PlaySDCard(_date, _devicecode);
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("PlayUrl异常" + e.Message);
            }
            return false;
        }

        /// <summary>
        /// SD-card playback plays the date in param on the SD-card player, made first when reset is
        /// asked. Every other type is a url for the cloud player, which PlayUrl makes afresh for
        /// each url.
        /// </summary>
        public bool Play(object param, PlayType type = PlayType.STREAM, bool reset = true, int isUpload = 0)
        {
            // Example: Play("2020-01-01", SdCardPlayBack) with reset true asks the business for a
            // device code, makes the SD-card player, then plays the date. With reset false it
            // plays on the SD-card player made before.
            if (type == PlayType.SdCardPlayBack)
            {
                if (reset)
                {
                    Reset(type);
                }
                return PlayUrl(param, 1);
            }
            return PlayUrl(param, 0);
        }

        /// <summary>
        /// Makes the player the type needs: for SD-card playback one for the device the business
        /// names ("GetDeviceCode"), whose network requests go up as "UserDelegate"; else a cloud
        /// player.
        /// </summary>
        public void Reset(PlayType type)
        {
            if (type == PlayType.SdCardPlayBack)
            {
                // With no BusinessCallback, or one that returns null, the device code is null.
                _devicecode = BusinessCallback?.Invoke("GetDeviceCode", null)?.ToString();
                // Clearing _request makes NetworkRequest send this player's requests to the
                // business as "UserDelegate", not to a delegate kept from an earlier UserAction
                // "CreateSDCardPlayer".
                _request = null;
                FastPlayer.CreateSDCardPlayer(_handle, ++_idCount, _devicecode, new NetworkCallback(NetworkRequest));
            }
            else
            {
                FastPlayer.createCloudPlayer(_handle, ++_idCount);
            }
        }

        public long GetDuration()
        {
            return FastPlayer.getVideoDuration();
        }

        /// <summary>
        /// The FastPlayer gives no picture size, so only the protocol and the state are read.
        /// </summary>
        public string GetDebugInfo()
        {
            return PlayerDebugInfo.ToJson(Url, 0, 0, _playerState);
        }

        /// <summary>
        /// The FastPlayer has no video filter (see FastPlayer.videoFilter), like the other picture
        /// effects of this player.
        /// </summary>
        public void VideoGaussianblur(int value)
        {
        }

        public void SetVideoVolume(int value)
        {
            FastPlayer?.setVideoVolume(value);
        }

        bool _isStoped = true;

        IntPtr _handle = IntPtr.Zero;
        public void Stop()
        {
            _isStoped = false;
            _openingUrl = null;
            this.Url = null;
            // Picks the FastPlayer call by the last state. Playing, Paused, Error, EndReached and
            // Buffering use OtherStop. Opening, Stoped, None and BreakingOff use Stop. Any other
            // state, such as Closed or Stopping, calls nothing. Each branch that calls ends in
            // Closed. Url was cleared above in every case, so GetDebugInfo then reports no url.
            if (_playerState == PlayerStateTypeEnum.Playing ||
                _playerState == PlayerStateTypeEnum.Paused ||
                _playerState == PlayerStateTypeEnum.Error ||
                _playerState == PlayerStateTypeEnum.EndReached ||
                _playerState == PlayerStateTypeEnum.Buffering)
            {
                this._playerState = PlayerStateTypeEnum.Stopping;
                FastPlayer?.OtherStop();
                _isStoped = true;
                _playerState = PlayerStateTypeEnum.Closed;
            }
            else if (_playerState == PlayerStateTypeEnum.Opening)
            {
                this._playerState = PlayerStateTypeEnum.Stopping;
                FastPlayer?.Stop();
                _isStoped = true;
                _playerState = PlayerStateTypeEnum.Closed;
            }
            else if (_playerState == PlayerStateTypeEnum.Stoped ||
                _playerState == PlayerStateTypeEnum.None ||
                _playerState == PlayerStateTypeEnum.Opening ||
                _playerState == PlayerStateTypeEnum.BreakingOff)
            {
                this._playerState = PlayerStateTypeEnum.Stopping;
                FastPlayer?.Stop();
                _isStoped = true;
                _playerState = PlayerStateTypeEnum.Closed;
            }
            else
            {
                _isStoped = true;
            }
        }
        #region 视频特效
        public void VideoSetAspectRatio(string aRatio)
        {
        }
        public void VideoSetContrast(float value)
        {
        }

        public void VideoSetBrightness(float value)
        {
        }

        public void VideoSetHue(float value)
        {
        }

        public void VideoSetSaturation(float value)
        {
        }

        public float VideoGetContrast()
        {
            return 0;
        }

        public float VideoGetBrightness()
        {
            return 0;
        }

        public float VideoGetHue()
        {
            return 0;
        }

        public float VideoGetSaturation()
        {
            return 0;
        }

        public void VideoSetFilter(string crop)
        {
        }
        #endregion

        public bool VideoIsOpen()
        {
            return FastPlayer.VideoIsOpen();
        }

        public bool IsPlaying()
        {
            return FastPlayer.IsPlaying();
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return FastPlayer.videoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return FastPlayer.videoToggleRecord(path, name);
        }

        public void VideoRecordSearchIFrame(bool enable)
        {
            FastPlayer.videoRecordSearchIFrame(enable);
        }

        /// <summary>
        /// FastPlayer is read without a check here, so InitVLCPlayer must have run. Only the four
        /// subscriptions from InitVLCPlayer are dropped; playback is not stopped.
        /// </summary>
        public void Dispose()
        {
            FastPlayer.PlayerStateChanged -= this.VLCPlayer_PlayerStateChanged;
            FastPlayer.CallBackTrigger -= VLCPlayer_CallBackTrigger;
            VLCActions.SecondPositionChangedHandler -= VLCActions_SecondPositionChanged;
            VLCActions.PlayEndedHandler -= VLCActions_PlayEnded;
        }
        //FastPlayer参数（1有效 0无效）
        public void SetMute(bool isMute)
        {
            // Convert.ToInt32 turns true into 1 and false into 0.
            FastPlayer?.setMute(Convert.ToInt32(isMute));
        }
        /// <summary>
        /// time:毫秒
        /// </summary>
        /// <param name="time"></param>
        public void setVideoTime(long time)
        {
            FastPlayer?.setVideoTime(time);
        }

        public void setVideoTime(string date)
        {
            // The date string goes to the FastPlayer as it is; no parsing happens here.
            FastPlayer?.setVideoTime(date);
        }

        public void VideoMediaPlayerSetRate(float rate)
        {
            FastPlayer?.mediaPlayerSetRate(rate);
        }

        public void VideoNextFrame()
        {
            FastPlayer?.videoNextFrame();
        }

        public void StopCloudVideoForEyes()
        {
            _isStoped = false;
            _openingUrl = null;
            this.Url = null;
            // Same steps as Stop, with a different choice of call. Playing, Error, EndReached and
            // Opening use Stop. Stoped and None use OtherStop. Paused, Buffering and any other
            // state call no FastPlayer method.
            if (_playerState == PlayerStateTypeEnum.Playing ||
                _playerState == PlayerStateTypeEnum.Error ||
                _playerState == PlayerStateTypeEnum.EndReached)
            {
                this._playerState = PlayerStateTypeEnum.Stopping;
                FastPlayer?.Stop();
                _isStoped = true;
                _playerState = PlayerStateTypeEnum.Closed;
            }
            else if (_playerState == PlayerStateTypeEnum.Opening)
            {
                this._playerState = PlayerStateTypeEnum.Stopping;
                FastPlayer?.Stop();
                _isStoped = true;
                _playerState = PlayerStateTypeEnum.Closed;
            }
            else if (_playerState == PlayerStateTypeEnum.Stoped ||
                _playerState == PlayerStateTypeEnum.None ||
                _playerState == PlayerStateTypeEnum.Opening)
            {
                this._playerState = PlayerStateTypeEnum.Stopping;
                FastPlayer?.OtherStop();
                _isStoped = true;
                _playerState = PlayerStateTypeEnum.Closed;
            }
            else
            {
                _isStoped = true;
            }
        }
        /// <summary>
        /// Only the "IsDouble" key is read. bool.TryParse accepts "true" or "False" in any letter
        /// case, while "1" or "yes" parse to false and set IsDouble to false. A null value throws
        /// before TryParse; the exception is caught and logged, and IsDouble keeps its value.
        /// </summary>
        public void SetTags(string key, object value)
        {
            try
            {
                if ("IsDouble" == key)
                {
                    bool.TryParse(value.ToString(), out bool isDouble);
                    FastPlayer.IsDouble = isDouble;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("参数错误" + e.Message);
            }
        }

        string _devicecode;
        /// <summary>
        /// "GetSDCardPlayList" passes param as text and returns the FastPlayer's list.
        /// "CreateSDCardPlayer" expects an object[] holding a device code and a request delegate.
        /// It keeps both and makes the SD-card player with the next shared id. An unknown act gives
        /// null, and so does a param that is not such an array, since its exception is caught and
        /// logged.
        /// </summary>
        public object UserAction(string act, object param)
        {
            try
            {
                if ("GetSDCardPlayList" == act)
                {
                    return FastPlayer.GetSDCardList(param.ToString());
                }
                else if ("CreateSDCardPlayer" == act)
                {
                    _devicecode = (param as object[])[0].ToString();
                    _request = (Func<IntPtr, IntPtr, int, int, string, string>)(param as object[])[1];
                    FastPlayer.CreateSDCardPlayer(_handle, ++_idCount, _devicecode, new NetworkCallback(NetworkRequest));
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("UserAction Exception:" + e.Message);
            }
            return null;
        }

        string _date;
        private Func<IntPtr, IntPtr, int, int, string, string> _request;

        /// <summary>
        /// This forwards native network requests to the delegate supplied by the host, or, for a
        /// player made by Reset, to the business as "UserDelegate". With neither it returns an
        /// empty string.
        /// </summary>
        public string NetworkRequest(IntPtr handle, IntPtr userdata, int what, int arg, string strarg)
        {
            if (_request != null)
                return _request(handle, userdata, what, arg, strarg);
            if (BusinessCallback != null)
                return BusinessCallback("UserDelegate", new object[] { handle, userdata, what, arg, strarg }) as string ?? "";
            return "";
        }
    }
}
