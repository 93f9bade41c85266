/*
 * Wraps the PlayerHost element as one grid tile. Id, IsPictureShow, IsSelected and userInfor read
 * and write straight through to the host, and VlcPlayer exposes the host's player. The host's
 * state, callback and business events are relayed through the Invoke methods to this control's own
 * events. PlayUrl configures blur and source-specific tags before starting a stream and remembers
 * the URL for ReConnectURL. After Dispose, state changes are dropped until the control is loaded
 * again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.SaveData;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// VlcPlayerPanelItem.xaml 的交互逻辑
    /// </summary>
    public partial class VlcPlayerPanelItem : UserControl, IBlockGridItem
    {
        private static AppDispatcherHelper appDispatcherHelper;

        /// <summary>
        /// Set by PlayUrl, cleared by Stop and replayed by ReConnectURL; null or whitespace means
        /// there is nothing to reconnect to.
        /// </summary>
        private string _lastPlayingUrl;
        private bool _isRuningBlocksManagerTask = false;
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// True between Dispose and the next Loaded; while it is set, InvokePlayerStateChanged
        /// neither records nor raises states.
        /// </summary>
        private bool _isShuttingDown = false;

        public event Action<PlayerStateTypeEnum> PlayerStateChanged;
        public event Action<object, object> CallBackTrigger;
        public event Func<string, object, object> BusinessCallBackTrigger;
        /// <summary>
        /// Holds the last state accepted by InvokePlayerStateChanged; the constructor seeds it from
        /// the host's current state.
        /// </summary>
        public PlayerStateTypeEnum PlayerStateType { get; private set; }
        public List<object> TriggerObjList { get; private set; }

        public IVlcPlayer VlcPlayer { get { return PlayerHost.VlcPlayer; } }
        public int Id
        {
            get { return PlayerHost.Id; }
            set { PlayerHost.Id = value; }
        }
        public bool Visible
        {
            get
            {
                return this.Visibility == Visibility.Visible;
            }
            set
            {
                // False maps to Collapsed rather than Hidden, so an invisible tile also gives up
                // its grid space.
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public int PictureWidth
        {
            // ActualWidth is truncated toward zero, for example 319.7 becomes 319; it is 0 before
            // the first layout pass.
            get { return (int)this.ActualWidth; }
        }

        public int PictureHeight
        {
            get { return (int)this.ActualHeight; }
        }

        public bool IsPictureShow
        {
            get { return PlayerHost.IsPictureShow; }
            set { PlayerHost.IsPictureShow = value; }
        }
        public bool IsSelected
        {
            get { return PlayerHost.IsSelected; }
            set { PlayerHost.IsSelected = value; }
        }
        public UserInfor userInfor
        {
            get
            {
                return PlayerHost.userInfor;
            }
            set
            {
                PlayerHost.userInfor = value;
            }
        }

        public VlcPlayerPanelItem()
        {
            InitializeComponent();

            this.Loaded += VlcPlayerPanelItem_Loaded;
            this.Unloaded += VlcPlayerPanelItem_UnLoaded;

            // The state is copied once before subscribing; from then on, host changes flow in
            // through InvokePlayerStateChanged, which applies the shutdown check.
            PlayerStateType = PlayerHost.PlayerStateType;
            PlayerHost.PlayerStateChanged += (PlayerStateTypeEnum state) =>
            {
                InvokePlayerStateChanged(state);
            };
            PlayerHost.CallBackTrigger += (object o1, object o2) =>
            {
                InvokeCallBackTrigger(o1, o2);
            };
            // The host receives whatever InvokeBusinessCallbackTrigger returns, which is null in
            // every case.
            PlayerHost.BusinessCallback += (string o1, object o2) =>
            {
                return InvokeBusinessCallbackTrigger(o1, o2);
            };
        }
        private void VlcPlayerPanelItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing the flag here lets a tile that was disposed and then loaded again report
            // states once more.
            _isShuttingDown = false;
        }

        private void VlcPlayerPanelItem_UnLoaded(object sender, RoutedEventArgs e)
        {
        }

        public void setVideoTime(long time)
        {
            VlcPlayer?.setVideoTime(time);
        }


        public bool PlayUrl(string url, int is_upload)
        {
            // The play work is handed to AsyncExecuteHelper.CreateTask under a label that carries
            // the tile Id and the URL as returned by LogHelper.RetEncrptMsg.
            AsyncExecuteHelper.CreateTask($"分屏{Id}-PlayUrl：{LogHelper.RetEncrptMsg(url)}", () =>
            {
                // The URL is remembered before the try block, so ReConnectURL can replay it even
                // if this attempt throws.
                _lastPlayingUrl = url;
                try
                {
                    VlcPlayer.userInfor = userInfor;
                    // For example, resolution 0 with IsGaussiblurFilter on gives
                    // VideoGaussianblur(1); any other resolution, or the setting off, gives 0,
                    // which clears a blur left over from a previous stream.
                    if (VlcPlayer.userInfor.resolution == 0 && SaveSettingData.IsGaussiblurFilter)
                    {
                        VlcPlayer.VideoGaussianblur(1);
                    }
                    else
                    {
                        VlcPlayer.VideoGaussianblur(0);
                    }
                    // Only the source "20" receives the three Media35114Init tags, and they are
                    // set before Play.
                    if (VlcPlayer.userInfor.deviceSource == "20")
                    {
                        VlcPlayer?.SetTags("Media35114Init", new object[] { "fp/codec/security_level", Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel });
                        VlcPlayer?.SetTags("Media35114Init", new object[] { "fp/codec/channel_id", VlcPlayer.userInfor.uid });
                        VlcPlayer?.SetTags("Media35114Init", new object[] { "fp/codec/token", Media35114Mgr.m_UkeyToken });
                    }
                    VlcPlayer.Play(url, PlayType.STREAM, true, is_upload);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"分屏{Id}-PlayUrl异常：{ex}");
                    // Any failure in the block above is logged and surfaces to listeners as
                    // PlayerError, because the exception never reaches the caller.
                    InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerError);
                }
            });

            // The result is true whatever happens inside the task; callers learn the outcome only
            // through state changes.
            return true;
        }

        public void UpdateRender()
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新多分屏UI布局UpdateRender", () =>
            {
            });
        }

        public void VideoGaussianblur(int value)
        {
            VlcPlayer?.VideoGaussianblur(value);
        }

        public void Stop()
        {
            // With the URL cleared, a later ReConnectURL raises PlayerError instead of replaying
            // the stream.
            _lastPlayingUrl = null;

            VlcPlayer?.Stop();
        }
        public void InvokePlayerStateChanged(PlayerStateTypeEnum playerState)
        {

            Console.WriteLine($"InvokePlayerStateChanged业务状态回调：{playerState}");
            if (_isShuttingDown)
            {
                return;
            }
            PlayerStateType = playerState;
            PlayerStateChanged?.Invoke(playerState);
        }

        public object InvokeBusinessCallbackTrigger(string arg1, object arg2)
        {
            // The subscriber's return value is discarded, and the method's result is always null.
            BusinessCallBackTrigger?.Invoke(arg1, arg2);
            return null;
        }

        public void InvokeCallBackTrigger(object arg1, object arg2)
        {
            CallBackTrigger?.Invoke(arg1, arg2);
        }

        public void Dispose()
        {
            // Only the shutdown flag is set here; the player itself is not stopped by this method.
            _isShuttingDown = true;
        }

        public void Close()
        {
        }

        public void ReConnectURL()
        {
            if (!string.IsNullOrWhiteSpace(_lastPlayingUrl))
            {
                // A reconnect always passes 1 for is_upload, and the tile reports PlayerBuffing
                // right after the play task is queued.
                PlayUrl(_lastPlayingUrl, 1);
                InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerBuffing);
            }
            else
            {
                // This branch raises PlayerError directly on the event rather than going through
                // InvokePlayerStateChanged.
                PlayerStateChanged?.Invoke(PlayerStateTypeEnum.PlayerError);
            }
        }

        private async void BlocksManagerTask(CancellationToken token)
        {
            while (_isRuningBlocksManagerTask)
            {
                try
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    bool isPatroling = LivePatrol.IsPlayPatroling;
                    if (isPatroling)
                    {
                        await Task.Delay(600);
                        continue;
                    }

                    await Task.Delay(300);
                }
                catch (RemotingException e)
                {
                    LogHelper.WriteLog("播放器进程发生RemotingException：" + e.Message + "，尝试重连");
                    Console.WriteLine("进程离线了....,再来一个.....");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);

                    LogHelper.WriteLog("播放器进程发生错误：" + e.Message);
                }

                if (token.IsCancellationRequested)
                {
                    break;
                }
            }
        }
    }
}
