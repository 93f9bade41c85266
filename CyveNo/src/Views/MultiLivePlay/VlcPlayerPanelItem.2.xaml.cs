/*
 * Hosts one video player block whose player UI and control come from a separate add-in process.
 * initPlayerCtl gets or starts the AddInProcess and connects the add-in view, stored through
 * setVlcPlayerAddin. It places the add-in's UI in brContent on the dispatcher, wraps the add-in in
 * VlcPlayer, and starts BlocksManagerTask. That loop polls GetStatus and raises PlayerStateChanged
 * and CallBackTrigger. The PlayUrl overloads run on background tasks and use VlcPlayer, so
 * initPlayerCtl has to come first; the single-argument overload waits about 10 s for it. Close,
 * ResumeCtl and ReConnectAddIn tear down the process and can replay _lastPlayingUrl, while
 * _isShuttingDown stops state events once Dispose runs.
 */
using AddinViews;
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DrareTra.Contracts;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Live;
using DrareTra.Enums;
using CyveNo.SaveData;
using DrareTra.Event;
using System.Runtime.Remoting;
using CyveNo.Sdk;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// VlcPlayerPanelItem.xaml 的交互逻辑
    /// </summary>
    public partial class VlcPlayerPanelItem : UserControl, DrareTra.Utilities.IBlockGridItem, IVlcPlayerCtl
    {
        /// <summary>
        /// 异步执行数据
        /// </summary>
        private static AppDispatcherHelper appDispatcherHelper = null;

        /// <summary>
        /// 获取播放器当前播放状态事件
        /// </summary>
        public event Action<DrareTra.Enums.PlayerStateTypeEnum> PlayerStateChanged;

        /// <summary>
        /// 最后播放的Url
        /// </summary>
        /// 
        private string _lastPlayingUrl = null;

        /// <summary>
        /// 判断是否执行BlocksManagerTask任务
        /// </summary>
        private bool _isRuningBlocksManagerTask = false;

        /// <summary>
        /// 后台监听任务的取消令牌源
        /// </summary>
        /// 
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// 播放器插件引擎
        /// </summary>
        public AddInProcess _addInProcess = null;

        #region 接口属性

        /// <summary>
        /// 获取播放器当前播放状态
        /// </summary>
        public DrareTra.Enums.PlayerStateTypeEnum PlayerStateType { get; private set; }

        /// <summary>
        /// 触发界面UI上层客户端需要调用的方法
        /// </summary>
        public event Action<object, object> CallBackTrigger;

        /// <summary>
        /// 触发界面UI上层客户端需要调用的方法-->传递参数
        /// </summary>
        public List<object> TriggerObjList { get; private set; }
        #endregion

        /// <summary>
        /// 窗口是否已经销毁
        /// </summary>
        private bool _isShuttingDown = false;

        /// <summary>
        /// 播放器UI句柄控件
        /// </summary>
        private System.Windows.FrameworkElement m_PlayerCtl;

        /// <summary>
        /// 视频播放器插件视图对象
        /// </summary>
        private IVlcPlayerCtlAddin _VlcPlayerAddin;

        /// <summary>
        /// 视频播放器窗口模型
        /// </summary>
        public IVlcPlayer VlcPlayer { get; private set; }

        /// <summary>
        /// Panel区域ID
        /// </summary>
        public int Id { get; set; } = 0;

        /// <summary>
        /// 获得当前块panel是否可见
        /// </summary>
        public bool Visible
        {
            // Visible is a true/false view of Visibility: it reads true only for
            // Visibility.Visible.
            get { return this.Visibility == Visibility.Visible; }
            // False maps to Collapsed rather than Hidden, so a block that is not shown takes no
            // room in the grid.
            set { this.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// 获取绑定区域画面宽度
        /// </summary>
        public int PictureWidth { get { return (int)ActualWidth; } }

        /// <summary>
        /// 获取绑定区域画面高度
        /// </summary>
        public int PictureHeight { get { return (int)ActualHeight; } }

        /// <summary>
        /// 图片水印层
        /// </summary>
        public MultiBlocksGridTool<VlcPlayerLayerItem> MultiBlocksTool { get; private set; }

        /// <summary>
        /// 设置图片层是否显示
        /// </summary>
        public bool IsPictureShow { get { return brContent.Visibility == Visibility.Visible; } set { brContent.Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }

        /// <summary>
        /// 是否选中此分屏
        /// </summary>
        public bool IsSelected { get; set; } = false;

        /// <summary>
        /// 当前分屏云台用户与设备
        /// </summary>
        public UserInfor userInfor { get; set; }

        /// <summary>
        /// Only the XAML and load events are set up here; the player is attached later by
        /// initPlayerCtl.
        /// </summary>
        public VlcPlayerPanelItem()
        {
            this.InitializeComponent();

            this.Loaded += VlcPlayerPanelItem_Loaded;
            this.Unloaded += VlcPlayerPanelItem_UnLoaded;
        }

        private void VlcPlayerPanelItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading the block again clears the flag Dispose set, so state events and reconnects
            // work once more.
            _isShuttingDown = false;
        }

        /// <summary>
        /// Unloading releases nothing; the add-in process is torn down only through Dispose, Close
        /// or ResumeCtl.
        /// </summary>
        private void VlcPlayerPanelItem_UnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置播放器播放的时间
        /// </summary>
        /// <param name="time"></param>
        public void setVideoTime(long time)
        {
            // Does nothing until initPlayerCtl has created VlcPlayer.
            VlcPlayer?.setVideoTime(time);
        }

        /// <summary>
        /// 加载并播放视频URL
        /// </summary>
        /// <param name="url">视频地址</param>
        public bool PlayUrl(string url)
        {
            // The waits below run on a background task so the caller is not blocked. Errors
            // surface later as a NoPlayer state event.
            AsyncExecuteHelper.CreateTask(string.Format("分屏{0}-PlayUrl：{1}", Id, LogHelper.RetEncrptMsg(url)), () =>
            {
                //为播放器加载一个AddInProcess  而且从这个_addInProcess里面获取播放器控件   UI层
                if (this._addInProcess == null)
                {
                    LogHelper.WriteLog(string.Format("分屏{0}-未检测到播放器进程", Id), LogType.WARN);
                    // Only the process is started here. The waits below rely on m_PlayerCtl and
                    // VlcPlayer being assigned by other calls such as initPlayerCtl.
                    this._addInProcess = AddinControlsHandle.GetInstance().RunAddInProcess(this);
                }

                if (m_PlayerCtl == null)
                {
                    LogHelper.WriteLog(string.Format("分屏{0}-PlayerCtl播放器UI没有初始化完成", Id), LogType.WARN);
                    // These loops poll every 10 ms until the add-in UI and the player are set, and
                    // each gives up after 1000 polls, about 10 s, as the wait in initPlayerCtl does.
                    // t * 10 / 1000.00 turns the count into seconds, so 250 iterations log 2.5 s.
                    var t = 0;
                    while (m_PlayerCtl == null)
                    {
                        System.Threading.Thread.Sleep(10);
                        t++;
                        if (t > 1000)
                        {
                            break;
                        }
                    }

                    // This is logged after the wait whether or not the control arrived.
                    LogHelper.WriteLog(string.Format("分屏{0}-PlayerCtl播放器UI没有初始化完成，等待{1} s", Id, t * 10 / 1000.00), LogType.WARN);
                }

                if (VlcPlayer == null)
                {
                    LogHelper.WriteLog(string.Format("分屏{0}-VlcPlayer播放器没有初始化完成", Id), LogType.WARN);
                    var t = 0;
                    while (this.VlcPlayer == null)
                    {
                        System.Threading.Thread.Sleep(10);
                        t++;
                        if (t > 1000)
                        {
                            break;
                        }
                    }
                    // If the wait ran out with VlcPlayer still null, the first access in the try
                    // throws, and the catch reports NoPlayer.
                    LogHelper.WriteLog(string.Format("分屏{0}-VlcPlayer播放器没有初始化完成，等待{1} s", Id, t * 10 / 1000.00), LogType.WARN);
                }
                //播放
                _lastPlayingUrl = url;
                // The URL is recorded before playing, so a failed attempt can still be replayed by
                // ReConnectURL.
                try
                {
                    this.VlcPlayer.userInfor = this.userInfor;
                    this.VlcPlayer.PlayUrl(url, 0);

                    var deviceItem = DeviceTreeFunction.GetCurrentDeviceItem(userInfor?.uid, userInfor.treeType);
                    // When no device item is found, the add-in gets a channel ability of 0.
                    this._VlcPlayerAddin?.SetChannelAbility(deviceItem?.channelAbility ?? 0);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(string.Format("分屏{0}-PlayUrl异常：{1}", Id, ex.ToString()), LogType.WARN);
                    InvokePlayerStateChanged(DrareTra.Enums.PlayerStateTypeEnum.NoPlayer);
                }
            });
            // True only means the task was queued, not that playback started.
            return true;
        }

        /// <summary>
        /// 直接调用插件ui变化
        /// </summary>
        public void UpdateRender()
        {
            // The command is sent through the UI dispatcher helper; nothing is sent when no add-in
            // view is attached.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新多分屏UI布局UpdateRender", () =>
            {
                _VlcPlayerAddin?.Invoke(new PlayerBlockCmdModel()
                {
                    CmdType = PlayerBlockCmdEnum.UpdateRender,
                    Value = true
                });
            }
            );
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop()
        {
            // Clearing the URL makes a later ReConnectURL report NoPlayer instead of replaying the
            // stream.
            _lastPlayingUrl = null;
            this.VlcPlayer?.Stop();
        }

        /// <summary>
        /// A block that never got a process is left alone. Otherwise ReConnectAddIn is async void,
        /// so this returns before the teardown and replay have run.
        /// </summary>
        public void ResumeCtl(bool IsReConnect)
        {
            if(this._addInProcess == null)
            {
                return;
            }
            ReConnectAddIn(IsReConnect);
        }


        /// <summary>
        /// 触发播放器状态的回调事件
        /// </summary>
        /// <param name="playerState"></param>
        public void InvokePlayerStateChanged(DrareTra.Enums.PlayerStateTypeEnum playerState)
        {
            // Once Dispose has set the flag, state changes are dropped, including those raised
            // while Close runs.
            if (_isShuttingDown)
            {
                return;
            }
            PlayerStateChanged?.Invoke(playerState);
        }

        /// <summary>
        /// 获取播放器插件的UI控件
        /// </summary>
        public System.Windows.FrameworkElement GetUI(int id)
        {
            if (_VlcPlayerAddin == null)
                return null;

            return this._VlcPlayerAddin.GetUI(id);
        }

        /// <summary>
        /// 触发界面UI上层客户端需要调用的方法
        /// </summary>
        public void InvokeCallBackTrigger(object arg1, object arg2)
        {
            CallBackTrigger?.Invoke(arg1, arg2);
        }

        /// <summary>
        ///  播放器插件  -->  获取播放器的状态
        /// </summary>
        public PlayerBlockStatusModel GetStatus()
        {
            // Called on each pass of BlocksManagerTask. A None state is treated as no news, so
            // PlayerStateType keeps its last value. The trigger list is compared by reference, so
            // the same list instance does not fire twice. A new list fires CallBackTrigger only
            // when it holds exactly two items: ["a", 5] calls InvokeCallBackTrigger("a", 5), while
            // a one-item or three-item list is stored but not fired.
            if (_VlcPlayerAddin == null)
                return null;
            var ret = _VlcPlayerAddin.GetStatus();
            if (ret == null)
                return null;
            if (ret.PlayState != DrareTra.Enums.PlayerStateTypeEnum.None)
            {
                PlayerStateType = ret.PlayState;
                InvokePlayerStateChanged(ret.PlayState);
            }
            if (ret.TriggerObjList != TriggerObjList)
            {
                TriggerObjList = ret.TriggerObjList;

                if (TriggerObjList != null && TriggerObjList.Count == 2)
                {
                    this.InvokeCallBackTrigger(TriggerObjList[0], TriggerObjList[1]);
                }
            }
            return ret;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// 
        public void Dispose()
        {
            // The flag is set before Close so that no state events escape during teardown.
            _isShuttingDown = true;
            this.Close();
        }

        /// <summary>
        /// Clearing m_PlayerCtl and VlcPlayer first makes PlayUrl's waits hold until the new ones
        /// are ready. A missing process, or one whose ProcessId is -1, is replaced by a freshly
        /// started one.
        /// </summary>
        public void initPlayerCtl(AddInProcess addInProcess)
        {
            try
            {
                m_PlayerCtl = null;
                VlcPlayer = null;

                if (addInProcess == null || addInProcess.ProcessId == -1)
                {
                    addInProcess = AddinControlsHandle.GetInstance().RunAddInProcess(this);
                }

                try
                {

                    // If starting a process also failed, setup stops here with no player and no
                    // polling loop.
                    if (addInProcess == null)
                    {
                        LogHelper.WriteLog($"_addInProcess is null ! 可能导致分屏{Id}停留在60%");
                        return;
                    }

                    if (_VlcPlayerAddin == null)
                        LogHelper.WriteLog($"_VlcPlayerAddin is null ! 分屏{Id}可能未建立管道通信");

                    this.initVlcPlayerAddInUI();


                    // The player wraps whatever _VlcPlayerAddin holds at this moment, which may
                    // still be null as logged above.
                    VlcPlayer = new TELNERIO.VLCPlayerForm.VlcPlayers.AddinCtlVlcPlayer(_VlcPlayerAddin);


                    //创建通知播放器线程 
                    _isRuningBlocksManagerTask = true;
                    _cancellationTokenSource = new CancellationTokenSource();
                    // The background work waits for the dispatcher to set m_PlayerCtl and then
                    // starts BlocksManagerTask. Because that method is async void, the lambda
                    // returns true after the loop's first await rather than when polling ends.
                    _cancellationTokenSource = AsyncExecuteHelper.AsyncExecuteWaitForTrueOrCancel("启动后台线程监听分屏事件回调", () =>
                    {
                        try
                        {
                            // Waits up to about 500 × 20 ms, roughly 10 s, for the dispatcher to
                            // set m_PlayerCtl. After that it retries the UI setup once and then
                            // starts polling.
                            var t = 1;
                            while (m_PlayerCtl == null)
                            {
                                System.Threading.Thread.Sleep(20);
                                t++;
                                if (t > 500)
                                {
                                    break;
                                }
                            }

                            if (m_PlayerCtl == null)
                            {
                                // _addInProcess is set before the retry so that the connect call
                                // inside initVlcPlayerAddInUI uses this process.
                                _addInProcess = addInProcess;
                                this.initVlcPlayerAddInUI();
                                BlocksManagerTask(_cancellationTokenSource.Token);
                                return true;
                            }

                            BlocksManagerTask(_cancellationTokenSource.Token);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("BlocksManagerTask Exception：" + ex.ToString() + ex.StackTrace, LogType.WARN);
                        }
                        return true;
                    }, 0).Result;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("准备激活插件播放器异常：" + ex.ToString() + ex.StackTrace, LogType.WARN);
                }

                // The process is stored only after setup has been attempted; until then
                // _addInProcess keeps its earlier value.
                _addInProcess = addInProcess;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("LoadAddIn激活插件播放器异常：" + ex.ToString(), LogType.WARN);
            }
        }

        /// <summary>
        /// 配置视频播放器插件
        /// </summary>
        private void initVlcPlayerAddInUI()
        {
            // The add-in is connected only when no view is attached yet. The lock on this block
            // keeps initPlayerCtl and its background retry from connecting at the same time.
            if (_VlcPlayerAddin == null)
            {
                lock (this)
                {
                    AddinControlsHandle.GetInstance().ConnectAddinProcessToBlock(_addInProcess, this);
                }
            }
            // The helper is a static field, so every block shares it and each call here overwrites
            // it with AppDispatcherHelper.Current.
            appDispatcherHelper = AppDispatcherHelper.Current;
            appDispatcherHelper.DoWork(() =>
            {
                try
                {
                    // With no add-in view this throws, and the catch disposes this block's add-in
                    // process.
                    this.m_PlayerCtl = this._VlcPlayerAddin.GetUI(Id);

                    //视频模块加载
                    for (var i = 0; i < this.brContent.Children.Count; i++)
                        this.brContent.Children[i].Visibility = Visibility.Hidden;
                    // Afterwards brContent holds only the player control, which IsPictureShow
                    // shows or collapses.
                    this.brContent.Children.Clear();
                    this.brContent.Children.Add(this.m_PlayerCtl);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("初始化绑定窗口UI异常：" + ex.ToString(), LogType.WARN);
                    AddinControlsHandle.GetInstance().DisposeAddInProcess(Id);
                }
            });

        }

        /// <summary>
        /// 提供播放器接口操作给客户端
        /// </summary>
        /// <param name="vlcPlayerCtlAddin"></param>
        public void setVlcPlayerAddin(AddinViews.IVlcPlayerCtlAddin vlcPlayerCtlAddin)
        {
            // This only stores the view; initVlcPlayerAddInUI skips connecting once it is set.
            this._VlcPlayerAddin = vlcPlayerCtlAddin;
        }

        /// <summary>
        /// 关闭插件播放器释放资源
        /// </summary>
        private async Task Close()
        {
            // The loop stops through both its flag and its token. VlcPlayer keeps its reference
            // after Dispose, until initPlayerCtl clears it.
            _isRuningBlocksManagerTask = false;
            _cancellationTokenSource?.Cancel();

            _addInProcess?.Shutdown();
            _VlcPlayerAddin = null;
            _addInProcess = null;
            this.VlcPlayer?.Dispose();
        }

        /// <summary>
        /// If Dispose ran meanwhile, the reconnect is skipped. Otherwise the handler also disposes
        /// the process kept for this Id before any replay.
        /// </summary>
        private async void ReConnectAddIn(bool IsReconnect)
        {
            await this.Close();
            if (this._isShuttingDown)
            {
                return;
            }
            AddinControlsHandle.GetInstance().DisposeAddInProcess(Id);
            if (IsReconnect)
            {
                // Raised directly, not through InvokePlayerStateChanged. When a URL is stored,
                // ReConnectURL raises Connecting again, so listeners can see it twice.
                PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Connecting);
                ReConnectURL();
            }
        }

        /// <summary>
        /// 重新连接直播流
        /// </summary>
        public void ReConnectURL()
        {
            if (!string.IsNullOrWhiteSpace(_lastPlayingUrl))
            {
                // This replays through the single-argument PlayUrl, which waits for the new player
                // before playing.
                PlayUrl(_lastPlayingUrl);
                InvokePlayerStateChanged(PlayerStateTypeEnum.Connecting);
            }
            else
            {
                // A null or whitespace URL reports NoPlayer directly, without the _isShuttingDown
                // check.
                PlayerStateChanged?.Invoke(PlayerStateTypeEnum.NoPlayer);
            }
        }

        /// <summary>
        /// 监听并更新给UI界面当前播放器状态
        /// </summary>
        /// <param name="token"></param>
        private async void BlocksManagerTask(CancellationToken token)
        {
            // Runs until cancelled or until _isRuningBlocksManagerTask turns false. A normal pass
            // waits 300 ms, about 3.3 polls a second, or 600 ms during patrol, about 1.7. After an
            // exception there is no delay, so the next poll follows at once.
            while (true)
            {
                try
                {
                    GetStatus();
                    // Checking right after the poll lets a Close made during GetStatus end the
                    // loop without waiting out the delay.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    //循环检测间隔
                    if (LivePatrol.IsPlayPatroling)
                        await Task.Delay(600);
                    else
                        await Task.Delay(300);
                }
                catch (System.Runtime.Remoting.RemotingException ex)
                {
                    LogHelper.WriteLog("播放器进程发生RemotingException：" + ex.Message + "，尝试重连", LogType.WARN);
                    Console.WriteLine("进程离线了....,再来一个.....");
                    // A RemotingException is taken to mean the add-in process is gone, so the
                    // controller is asked to resume this block's Id. The loop then carries on
                    // unless its flag or token stops it.
                    MultiLivePlayersCtr.Current?.ResumeCtl(this.Id);

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    LogHelper.WriteLog("播放器进程发生错误：" + e.Message, LogType.WARN);
                }

                if (token.IsCancellationRequested)
                {
                    break;
                }

                // Close sets this flag to false, which ends the loop even if the token is never
                // checked.
                if (_isRuningBlocksManagerTask)
                {
                    continue;
                }
                break;
            }
        }

        // members carried over from VlcPlayerPanelItem.xaml.cs, a repeat of this class left out of the build
        public event Func<string, object, object> BusinessCallBackTrigger;

        /// <summary>
        /// IVlcPlayerCtl's business requests are this panel's BusinessCallBackTrigger.
        /// </summary>
        public event Func<string, object, object> BusinessCallback
        {
            // Subscriptions to the interface event go straight to BusinessCallBackTrigger, so
            // InvokeBusinessCallbackTrigger reaches them.
            add { BusinessCallBackTrigger += value; }
            remove { BusinessCallBackTrigger -= value; }
        }


        /// <summary>
        /// Unlike the single-argument PlayUrl, this does not wait for the player or start a
        /// process. If VlcPlayer is null the call throws and the state becomes PlayerError. Blur is
        /// set to 1 only when the user's resolution is 0 and the saved setting is on, and to 0
        /// otherwise. A deviceSource of "20" gets three Media35114Init tags before playing, and
        /// is_upload is passed straight to Play.
        /// </summary>
        public bool PlayUrl(string url, int is_upload)
        {
            AsyncExecuteHelper.CreateTask($"分屏{Id}-PlayUrl：{LogHelper.RetEncrptMsg(url)}", () =>
            {
                _lastPlayingUrl = url;
                try
                {
                    VlcPlayer.userInfor = userInfor;
                    if (VlcPlayer.userInfor.resolution == 0 && SaveSettingData.IsGaussiblurFilter)
                    {
                        VlcPlayer.VideoGaussianblur(1);
                    }
                    else
                    {
                        VlcPlayer.VideoGaussianblur(0);
                    }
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
                    InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerError);
                }
            });

            // As with the other overload, true only means the task was queued.
            return true;
        }

        public void VideoGaussianblur(int value)
        {
            VlcPlayer?.VideoGaussianblur(value);
        }

        public object InvokeBusinessCallbackTrigger(string arg1, object arg2)
        {
            // The handlers' return values are thrown away, and the method always returns null.
            BusinessCallBackTrigger?.Invoke(arg1, arg2);
            return null;
        }
    }
}
