/*
 * Adapts an add-in player view, which the caller has already activated, to IVlcPlayer. Each
 * forwarded call runs inside InvokeSafe, so an exception from the add-in is logged and swallowed
 * instead of reaching the caller. Calls that return a value then give default(T): 0 for volume and
 * picture settings, false for play, snapshot and record. Calls written with ?. skip quietly when
 * no add-in was given. The others throw inside InvokeSafe and end on the same log-and-default
 * path, so a null add-in does not throw out of the forwarding lambdas.
 */
using DrareTra.Contracts;
using DrareTra.Enums; 
using DrareTra.UserInfors;
using System;
using System.Windows.Forms;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    /// <summary>
    /// 控件代理
    /// </summary>
    public class AddinCtlVlcPlayer : IVlcPlayer
    {
        /// <summary>
        /// Stored as given; the constructor does not check it for null.
        /// </summary>
        AddinViews.IVlcPlayerCtlAddin _ctlAddin;
        public string Url { get; private set; }
        public UserInfor userInfor { get; set; }

        public AddinCtlVlcPlayer(AddinViews.IVlcPlayerCtlAddin ctlAddin)
        {
            _ctlAddin = ctlAddin;
        } 

        public void setWindowSize(int w, int h)
        {

        }

        public int GetVideoVolume()
        {
            // A volume read that fails returns 0, the same as a real volume of 0.
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.GetVideoVolume();
            });
        }

        public void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {

        }

        public void Pause()
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.Pause();
            });
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="param">播放地址，或URL</param>
        /// <param name="type">保留字段</param>
        /// <returns>true-成功,false-失败</returns>
        public bool PlayUrl(object param, int type = 0)
        {
            // Url is set before the call, so it keeps the requested value even when the add-in
            // fails; a null param throws here, outside InvokeSafe.
            this.Url = param.ToString();
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.PlayUrl(this.Url);
            });
        }

        /// <summary>
        /// The add-in plays every type from its url and opens it in place of the last one, so a
        /// reset asks nothing more here.
        /// </summary>
        public bool Play(object param, PlayType type = PlayType.STREAM, bool reset = true, int isUpload = 0)
        {
            return PlayUrl(param, type == PlayType.SdCardPlayBack ? 1 : 0);
        }

        /// <summary>
        /// The add-in has one player for every play type, so a reset stops it.
        /// </summary>
        public void Reset(PlayType type)
        {
            Stop();
        }

        /// <summary>
        /// The add-in contract reports no media length: -1, the players' "unknown".
        /// </summary>
        public long GetDuration()
        {
            return -1;
        }

        /// <summary>
        /// The protocol; the add-in gives no picture size, and hands its state over once to the
        /// tile's own status poll, so it is not asked here.
        /// </summary>
        public string GetDebugInfo()
        {
            return PlayerDebugInfo.ToJson(this.Url, 0, 0, PlayerStateTypeEnum.None);
        }

        /// <summary>
        /// Sent to the add-in as a command, like its other commands from the host.
        /// </summary>
        public void VideoGaussianblur(int value)
        {
            this.InvokeSafe(() =>
            {
                // Only a value of 1 sends true; 0, 2 or any other value sends false.
                this._ctlAddin?.Invoke(new PlayerBlockCmdModel { CmdType = PlayerBlockCmdEnum.Gaussianblur, Value = value == 1 });
            });
        }
 
        public void SetVideoVolume(int value)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.SetVideoVolume(value);
            });
        }

        public void setVideoTime(string date)
        {

        }

        public void Stop()
        {
            // Url is cleared before the add-in is asked to stop, so it is null even if the stop
            // call fails.
            this.Url = null;
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.Stop();
            });
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.VideoSetAspectRatio(aRatio);
            });
        }
        public void VideoSetContrast(float value)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.VideoSetContrast(value);
            });
        }
        public void VideoSetBrightness(float value)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.VideoSetBrightness(value);
            }); 
        }
        public void VideoSetHue(float value)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.VideoSetHue(value);
            });
        }
        public void VideoSetSaturation(float value)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.VideoSetSaturation(value);
            });
        }
        public float VideoGetContrast()
        {
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.VideoGetContrast();
            });
        }
        public float VideoGetBrightness()
        {
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.VideoGetBrightness();
            });
        }
        public float VideoGetHue()
        {
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.VideoGetHue();
            });
        }
        public float VideoGetSaturation()
        {
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.VideoGetSaturation();
            });
        }
        public bool VideoTakeSnapShot(string path, string name)
        {
            // A false here means either that the add-in reported failure or that the call threw.
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.VideoTakeSnapShot(path, name);
            });
        }
        public bool VideoToggleRecord(string path, string name)
        {
            return this.InvokeSafe(() =>
            {
                return this._ctlAddin.VideoToggleRecord(path, name);
            });
        }
        public void VideoRecordSearchIFrame(bool enable)
        {
            // There is no ?. here, so a null add-in throws inside the lambda and InvokeSafe logs
            // it.
            this.InvokeSafe(() =>
            {
                this._ctlAddin.VideoRecordSearchIFrame(enable);
            });
        }
        public void SetMute(bool isMute)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin.SetMute(isMute);
            });
        }
        public void setVideoTime(long time)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.setVideoTime(time);
            });
        }

        public void VideoMediaPlayerSetRate(float rate)
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.VideoMediaPlayerSetRate(rate);
            });
        }

        public void VideoNextFrame()
        {
            this.InvokeSafe(() =>
            {
                this._ctlAddin?.VideoNextFrame();
            });
        }

        public void Dispose()
        {
           
        }

        public void SetTags(string key, object value)
        {
        }

        public object UserAction(string act, object param)
        {
            return null;
        }

        /// <summary>
        /// Runs the action and writes any exception's message to the console and the error log
        /// instead of rethrowing; a null action does nothing.
        /// </summary>
        private void InvokeSafe(Action action)
        {
            try
            {
                if (action != null)
                {
                    action();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("InvokeSafe:" + ex.Message);
                DrareTra.Helpers.LogHelper.WriteLog("InvokeSafe:" + ex.Message, DrareTra.Helpers.LogType.Error);
            }
        }

        /// <summary>
        /// Returns the function's result, or default(T) when it throws: 0 for int and float, false
        /// for bool, null for references; callers cannot tell a failure from a real 0 or false.
        /// </summary>
        private T InvokeSafe<T>(Func<T> func)
        {
            T t = default(T);
            try
            {
                t = func();
            }
            catch (Exception ex)
            {
                Console.WriteLine("InvokeSafe:" + ex.Message);
                DrareTra.Helpers.LogHelper.WriteLog("InvokeSafe:" + ex.Message, DrareTra.Helpers.LogType.Error);
            }
            return t;
        }

    }
}
