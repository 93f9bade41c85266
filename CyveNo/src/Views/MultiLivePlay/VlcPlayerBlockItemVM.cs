/*
 * One tile of the multi-view live wall: it binds a player panel and its overlay layer, asks for a
 * device's stream address, plays it, and keeps the tile's UI, permissions and capability flags in
 * step with server replies. Replies arrive through EventMgr listeners and HttpMgr callbacks as
 * object arrays. Listeners are registered per tile under shared ids, so most handlers first
 * compare the reply against this tile's Id or PlayInfo.uid. Failed address requests feed a
 * back-off reconnect timer (5 s, 1 min, 2 min, 5 min) whose ticks reopen the device on a pool
 * task, and m_IsStateKeepQuieq stops ticks from reconnecting in the middle of a player state
 * change. Sleeping devices go through a wake request and a bounded status poll. Page flipping
 * moves a shared TopRow..BottomRow window over the playable devices of the selected tree node, and
 * locked tiles keep their device.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra.Actions;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Models;
using CyveNo.Net;
using CyveNo.Remote;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay.Addins;
using CyveNo.Event;
using IModelDataHandle;
using TELNERIO.VLCPlayerForm;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Derives from ViewModelBase, whose OnPropertyChanged drives the WPF bindings. The static
    /// PropertyChanged event declared below is a separate channel, raised only for some properties
    /// and carrying the tile as sender.
    /// </summary>
    public class VlcPlayerBlockItemVM: ViewModelBase
    {
        #region 字段
        /// <summary>
        /// _SignalImg and _LimmitedpowerImg start as the lowest-signal and lowest-power skin icons.
        /// CallBackGetNetInfo and CallBackGetDeviceConfig replace them through their properties so
        /// that the bindings refresh.
        /// </summary>
        public ImageSource _SignalImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_1signal.png", UriKind.RelativeOrAbsolute));
        public ImageSource _LimmitedpowerImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_limmitedpower.png", UriKind.RelativeOrAbsolute));
      
        /// <summary>
        /// 服务端返回的正确时间值集合 如5秒 一分钟 2分钟 5分钟
        /// </summary>
        private static readonly List<int> TimeSpan = new List<int> {5000, 1000 * 60, 1000 * 120, 1000 * 300};
        /// <summary>
        /// Current back-off step. The TSIndex setter copies the matching TimeSpan entry into
        /// m_ReconnectTimer.Interval, so change the step through TSIndex and not through this
        /// field.
        /// </summary>
        private TimerInterval _tsIndex;
        /// <summary>
        /// AutoReset timer that drives reconnects: each Elapsed tick runs on a thread-pool thread
        /// and calls CreateTaskToRunReconnect. SetReconnectTimer(true) checks unload, Enabled and
        /// m_IsStateKeepQuieq before it starts the timer.
        /// </summary>
        public System.Timers.Timer m_ReconnectTimer = null;

        /// <summary>
        /// 全局请求服务器失败的原因
        /// </summary>
        public string NetResult;


        /// <summary>
        /// 播放失败的次数
        /// </summary>
        public int PlayFailTimes = 0;

        /// <summary>
        /// 是否是第一次点击打开摄像机
        /// </summary>
        public bool FirstClick = false;

        /// <summary>
        /// 点击摄像机后是否播放成功
        /// </summary>
        public bool PlaySuccess = false;

        /// <summary>
        /// 是否第一次播放成功没
        /// </summary>
        public bool PlayFirstTime = false;

        public string LastUid;
        public string LastGroupUid;

        /// <summary>
        /// 设备树类型
        /// </summary>
        public string treeType;

        /// <summary>
        /// 云台方向控制字段
        /// </summary>
        private int _TopRow;

        private int _BottomRow;

        /// <summary>
        /// 语音对讲权限
        /// </summary>
        public bool IsVoiceIntercomPer = true;

        /// <summary>
        /// 回看或录像权限
        /// </summary>
        public bool IsSdOrRecordPer = true;

        /// <summary>
        /// 是否在可用时间段内
        /// </summary>
        public bool IsIfEnabled = true;

        /// <summary>
        /// AI服务权限
        /// </summary>
        public bool IsAiServicePer = true;

        #endregion

        #region 属性
        /// <summary>
        /// TopRow and BottomRow bound, both inclusive, the slice of the playable-device list that
        /// the free tiles show while paging. circlePlay writes the same values into every tile and
        /// then reads this tile's copy, so all tiles have to stay in step.
        /// </summary>
        public int TopRow
        {
            get => _TopRow;
            set
            {
                _TopRow = value;
                OnPropertyChanged(() => TopRow);
            }
        }

        public int BottomRow
        {
            get => _BottomRow;
            set
            {
                _BottomRow = value;
                OnPropertyChanged(() => BottomRow);
            }
        }

        /// <summary>
        /// 播放器状态变化通知
        /// </summary>
        public static event Action<VlcPlayerBlockItemVM, PlayerStateTypeEnum> ItemPlayerStateTypeChanged;

        /// <summary>
        /// 属性变化通知
        /// </summary>
        public static event Action<VlcPlayerBlockItemVM, string> PropertyChanged;

        /// <summary>
        /// 播放控件
        /// </summary>
        public VlcPlayerPanelItem VlcPlayerCtl { get; private set; }

        /// <summary>
        /// 播放图层
        /// </summary>
        public VlcPlayerLayerItem LayerItem { get; private set; }

        /// <summary>
        /// 是否挂起
        /// </summary>
        public bool IsSuspend { get; set; }

        /// <summary>
        /// 是否正在卸载视窗
        /// </summary>
        public bool unload { get; set; } = false;

        /// <summary>
        /// 视频播放拉取信号
        /// </summary>
        public ImageSource SignalImg
        {
            get => _SignalImg;
            set
            {
                _SignalImg = value;
                OnPropertyChanged(() => SignalImg);
            }
        }

        /// <summary>
        /// 获取最大的电量
        /// </summary>
        public ImageSource LimmitedpowerImg
        {
            get => _LimmitedpowerImg;
            set
            {
                _LimmitedpowerImg = value;
                OnPropertyChanged(() => LimmitedpowerImg);
            }
        }

        /// <summary>
        /// 播放器对象Id
        /// </summary>
        public int Id => VlcPlayerCtl.Id;

        /// <summary>
        /// 播放器内容信息
        /// </summary>
        public UserInfor PlayInfo { get; set; }
        /// <summary>
        /// 音量
        /// </summary>
        /// 
        public int VideoVolume
        {
            get { return _tempVideoVolume; }
            set
            {
                // Volume permission comes from the device tree entry for this uid and tree type.
                // When no entry is found the permission check is skipped and the new level is
                // applied directly.
                var item = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid,PlayInfo?.treeType);
                if (item != null)
                {
                    VolumeEnable = item.VolumeEnable;
                    if (!item.VolumeEnable)
                    {
                        // isSwitchIntercomMouseDown suppresses the no-permission message once and
                        // is cleared here. The rejected level is still not stored.
                        if (isSwitchIntercomMouseDown)
                        {
                            isSwitchIntercomMouseDown = false;
                            return;
                        }

                        // Cascading source 1 and source 2 only choose which authorizing party the
                        // message names, and any other source returns silently. In every
                        // no-permission case _tempVideoVolume keeps its old value.
                        if (item.DeviceCascadingPermissionSource == 1)
                        {
                            MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
                        }
                        else if (item.DeviceCascadingPermissionSource == 2)
                        {
                            MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
                        }
                    
                        return;
                    
                    }

                }
                _tempVideoVolume = value;

                // A positive level turns the sound icon on. When IsVolumeEnable's own setter calls
                // this, _isVolumeEnable has already been written, so this branch does not recurse
                // back into that setter.
                if (value > 0 && !IsVolumeEnable)
                {
                    IsVolumeEnable = true;
                }

                // Each accepted level, 0 included, is pushed to the player when one exists, and
                // then bound views are notified.
                VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value);
                OnPropertyChanged(() => VideoVolume);
            }
        }
        /// <summary>
        /// Copy of the device tree entry's VolumeEnable. It is refreshed each time VideoVolume or
        /// IsVolumeEnable is assigned and a tree entry is found.
        /// </summary>
        public bool VolumeEnable = false;
        /// <summary>
        /// Level restored when sound is switched on. Writing 0 through VideoVolume also overwrites
        /// it.
        /// </summary>
        private int _tempVideoVolume;
        private bool _isVolumeEnable = false;
        /// <summary>
        /// 是否双击的标识符
        /// </summary>
         public bool isSwitchIntercomMouseDown=false;
        /// <summary>
        /// 音量图标是否启用
        /// </summary>
        public bool IsVolumeEnable
        {
            get => _isVolumeEnable;
            set
            {
                // With no device tree entry the assignment is dropped, so the sound state cannot
                // change for a device the tree does not know.
                var item = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
                if (item == null)
                {
                    return;
                }
                VolumeEnable = item.VolumeEnable;
                if (!item.VolumeEnable)
                {
                    // Unlike VideoVolume, this path leaves isSwitchIntercomMouseDown set. Later
                    // blocked calls to this setter stay silent until VideoVolume clears the flag.
                    if (isSwitchIntercomMouseDown)
                    {
                        return;
                    }
                    if (item.DeviceCascadingPermissionSource == 1)
                    {
                        MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
                    }
                    else if (item.DeviceCascadingPermissionSource == 2)
                    {
                        MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
                    }
                
                    return;
                
                }
                // Already on and set on again: only the stored level is re-applied to the player,
                // and _isVolumeEnable is left as it is.
                if (_isVolumeEnable && value !=false)
                {
                    VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value ? _tempVideoVolume : 0);
                }
                else
                {
                    // _isVolumeEnable is written before VideoVolume is assigned below, so that the
                    // VideoVolume setter sees the new state and does not call back into this
                    // setter. Turning sound on lifts the stored level to at least 50: a stored 20
                    // plays at 50, and a stored 80 stays at 80.
                    _isVolumeEnable = value;
                    _tempVideoVolume = Math.Max(_tempVideoVolume, 50);
                    VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value ? _tempVideoVolume : 0);
                }

                // Turning sound off writes 0 through VideoVolume, which also stores 0 as the
                // level, so the next switch-on starts from 50. The change is then announced on the
                // static PropertyChanged event with this tile as sender.
                VideoVolume = value ? _tempVideoVolume : 0;
                PropertyChanged?.Invoke(this, nameof(IsVolumeEnable));
            }
        }

        /// <summary>
        /// 是否对讲
        /// </summary>
        public bool IsIntercom
        {
            get
            {
                // Reads the intercom add-in's open flag. A missing add-in, or any exception from
                // reading the flag, reads as false.
                try
                {
                    if (_audioIntercomAddin == null)
                    {
                        return false;
                    }

                    return _audioIntercomAddin.IsOpened;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 是否显示水印
        /// </summary>
        public bool IsShowWaterMark
        {
            get
            {
                return _IsShowWaterMark;
            }
            set
            {
                _IsShowWaterMark = value;
                // These watermark and permission setters store the value and raise the static
                // PropertyChanged event with the property name, so listeners learn which tile
                // changed.
                PropertyChanged.Invoke(this, nameof(IsShowWaterMark));
            }
        }
        private bool _IsShowWaterMark = false;

        /// <summary>
        /// 水印内容
        /// </summary>
        public string MarkContent
        {
            get
            {
                return _MarkContent;
            }
            set
            {
                _MarkContent = value;
                PropertyChanged.Invoke(this, nameof(MarkContent));
            }
        }
        private string _MarkContent = "";

        /// <summary>
        /// 是否实时抓拍去水印
        /// </summary>
        public bool IsCutWaterMark
        {
            get
            {
                return _IsCutWaterMark;
            }
            set
            {
                _IsCutWaterMark = value;
                PropertyChanged.Invoke(this, nameof(IsCutWaterMark));
            }
        }
        private bool _IsCutWaterMark = false;

        /// <summary>
        /// 是否有录像权限
        /// </summary>
        public bool IsSupportRecord
        {
            get
            {
                return _IsSupportRecord;
            }
            set
            {
                _IsSupportRecord = value;
                PropertyChanged.Invoke(this, nameof(IsSupportRecord));
            }
        }
        private bool _IsSupportRecord = true;

        private int _channelAblity;
        /// <summary>
        /// Channel capability taken from the ability replies. SnapShot passes ChannelAblity == 1 to
        /// the screenshot result window.
        /// </summary>
        public int ChannelAblity
        {
            get { return _channelAblity; }
            set
            {
                _channelAblity = value;
                PropertyChanged.Invoke(this, nameof(ChannelAblity));
            }
        }

        /// <summary>
        /// 设备是否可以对讲
        /// </summary>
        private bool _IsSupportVoicecall;
        public bool IsSupportVoicecall
        {
            get => _IsSupportVoicecall;
            set
            {
                _IsSupportVoicecall = value;
                OnPropertyChanged(() => IsSupportVoicecall);

            }

        }

        /// <summary>
        /// 云台是否可以转动
        /// </summary>
        private bool _IsSupportPtz;

        public bool IsSupportPtz
        {
            get => _IsSupportPtz;
            set
            {
                _IsSupportPtz = value;
                OnPropertyChanged(() => IsSupportPtz);

            }
        }

        /// <summary>
        /// 云台是否可以缩小
        /// </summary>
        private bool _IsSupportZoomIn;

        public bool IsSupportZoomIn
        {
            get => _IsSupportZoomIn;
            set
            {
             
                _IsSupportZoomIn = value;
                OnPropertyChanged(() => IsSupportZoomIn);

            }
        }

        /// <summary>
        /// True when both pan and zoom are reported. The ability callbacks then clear IsSupportPtz
        /// and IsSupportZoomIn, so that only the combined control is offered.
        /// </summary>
        private bool _IsSupportZoomAndPtz;

        public bool IsSupportZoomAndPtz
        {
            get => _IsSupportZoomAndPtz;
            set
            {
                _IsSupportZoomAndPtz = value;
                OnPropertyChanged(() => IsSupportZoomAndPtz);

            }
        }

        /// <summary>
        /// 是否是摄像机是否是AR地图设备
        /// </summary>
        private bool _IsArMap = false;

        public bool IsArMap
        {
            get => _IsArMap;
            set
            {
                _IsArMap = value;
                OnPropertyChanged(() => IsArMap);
            }
        }

        /// <summary>
        /// 是否是融合平台级联的树攻真设备
        /// </summary>
        private bool _IsTreeFire = false;

        public bool IsTreeFire
        {
            get => _IsTreeFire;
            set
            {
                _IsTreeFire = value;
                OnPropertyChanged(() => IsTreeFire);
            }
        }

        private bool _IsPlaying = false;
        public bool IsPlaying
        {
            get => _IsPlaying;
            set
            {
                _IsPlaying = value;
                // Every write, even one that keeps the same value, re-evaluates the debug overlay.
                // The overlay runs only while the tile plays outside patrol mode and only when
                // OnOffDebugInfo is on.
                SwitchDebugInfoTask(!LivePatrol.IsPlayPatroling && _IsPlaying);
                OnPropertyChanged(() => IsPlaying);
            }
        }

        /// <summary>
        /// 电量
        /// </summary>
        public string PowerLevel { 
            get=>_PowerLevel;
            set
            {
                _PowerLevel = value;
                OnPropertyChanged(() => PowerLevel);
            }
        }
        private string _PowerLevel = "0%";

        /// <summary>
        /// 是否为公网或非一代设备
        /// </summary>
        private bool _IsPriNetWorkTwo;
        public bool IsPriNetWorkTwo
        {
            get
            {
                // The getter recomputes on every read, so a value stored by the setter lasts only
                // until the next get. Public-network mode always yields true; otherwise any
                // fwVersion other than 1 yields true, and so does a null PlayInfo, because null is
                // not equal to 1.
                if (SaveSettingData.IsPublicNetType)
                {
                    _IsPriNetWorkTwo = true;
                }
                else
                {
                    _IsPriNetWorkTwo = PlayInfo?.fwVersion != 1;
                }
                return _IsPriNetWorkTwo;
            }
            set
            {
                _IsPriNetWorkTwo = value;
                OnPropertyChanged(() => IsPriNetWorkTwo);
            }
        }

        /// <summary>
        /// 是否可以云台控制
        /// </summary>
        public bool CanBeCameraPanControl => PlayInfo?.deviceControlStatus ?? false;

        /// <summary>
        /// 是否可以变倍变焦控制
        /// </summary>
        public bool CanBeFocusZoomPanControl
        {
            get
            {
                // A true focus status gives true at once; otherwise the zoom status decides. A
                // null PlayInfo gives false.
                if (!(PlayInfo?.focusControlStatus ?? false))
                {
                    return PlayInfo?.zoomControlStatus ?? false;
                }
                return true;
            }
        }

        /// <summary>
        /// 是否可以切换清晰度
        /// </summary>
        public bool CanBeHDSDControl
        {
            get
            {
                // Sources 6, 7, 8 and 20 cannot switch definition. With a null PlayInfo each
                // comparison is null against a string, which counts as unequal, so the result is
                // true.
                return PlayInfo?.deviceSource != "6"
                    && PlayInfo?.deviceSource != "7"
                    && PlayInfo?.deviceSource != "8"
                    && PlayInfo?.deviceSource != "20";
            }
        }

        /// <summary>
        /// 是否为35114设备
        /// </summary>
        private bool _Is35114Device;
        public bool Is35114Device
        {
            get
            {
                // Recomputed from deviceSource "20" whenever PlayInfo exists. Without PlayInfo the
                // last stored value is returned.
                if (PlayInfo != null)
                {
                    _Is35114Device = PlayInfo?.deviceSource == "20";
                }
                return _Is35114Device;
            }
            set
            {
                _Is35114Device = value;
                OnPropertyChanged(() => Is35114Device);
            }
        }
        #endregion

        /// <summary>
        /// 多合一的重载方法
        /// </summary>
        /// <param name="vlcCtl"></param>
        /// <param name="layer"></param>
        public VlcPlayerBlockItemVM(VlcPlayerPanelItem vlcCtl, VlcPlayerLayerItem layer)
        {
            // The player panel and overlay layer are stored first, because the add-ins and
            // handlers created below reach them through this view model.
            VlcPlayerCtl = vlcCtl;
            LayerItem = layer;

            // The layer's DataContext is set later on the UI thread at Background priority, so
            // this constructor can run off the UI thread. Bindings see this view model only once
            // the dispatcher has processed the queued action.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("电视墙轮巡不在主线程，改为在ui主线程运行", () =>
            {
                layer.DataContext = this; // 播放控件值传
            }, DispatcherPriority.Background);
           
            // Reconnects start at the 5-second step. AutoReset keeps the timer firing at the
            // current interval until SetReconnectTimer(false) disables it.
            m_ReconnectTimer = new System.Timers.Timer();
            m_ReconnectTimer.Interval = TimeSpan[Convert.ToInt32(TimerInterval.wait5Sec)];
            m_ReconnectTimer.AutoReset = true;
            m_ReconnectTimer.Elapsed += ReconnectTimer_Elapsed;

            VlcPlayerCtl.PlayerStateChanged += VlcPlayerCtl_PlayerStateChanged;
            VlcPlayerCtl.CallBackTrigger += VlcPlayerCtrl_CallBackTrigger;
            VlcPlayerCtl.BusinessCallBackTrigger += VlcPlayerCtl_BusinessCallBackTrigger;
            // Each add-in is created with this view model and kept for the life of the tile. The
            // finalizer closes the intercom and disposes the requester.
            _deviceRequesterAddin = new DeviceRequesterAddin(this);
            _audioIntercomAddin = new AudioIntercomAddin(this);
            _videoToolAddin = new VideoToolAddin(this);
            _cameraPanControlAddin = new CameraPanControlAddin(this);
            _focusZoomPanControlAddin = new FocusZoomPanControlAddin(this);
            _videoToolAddin.RecordingProgress += _videoToolAddin_RecordingProgress;
            _videoToolAddin.RecordStateChanged += _videoToolAddin_RecordCompleted;
            _audioIntercomAddin.IntercomProgress += _audioIntercomAddin_IntercomProgress;
            // 初始化命令实例
            InitCmds();
            // These listeners cover intercom open, AOV config, network signal, wake replies,
            // status polls and the pan speed broadcast. The handlers filter each broadcast by this
            // tile's Id or uid.
            EventMgr.AddListener(EventId.AudioIntercomAddinTalkOpen,CallBackAudioIntercomAddinTalkOpen);
            EventMgr.AddListener(S_GetDeviceConfig2._ID, new EventCallBack(CallBackGetDeviceConfig));
            EventMgr.AddListener(S_GetNetInfo._ID, new EventCallBack(CallBackGetNetInfo));
            EventMgr.AddListener(S_SetDeviceSwitchStatus._ID, new EventCallBack(OnDeviceSwitchStatus));
            EventMgr.AddListener(S_BatchGetDidStatus._ID, new EventCallBack(OnBatchGetDidStatus));
            EventMgr.AddListener(EventId.LeftZoomAndPtzBarSpeedValue, HandleLeftZoomAndPtzBarSpeedValue);
            // The debug timer polls the player every _debugInfoInterval milliseconds while
            // SwitchDebugInfoTask keeps it enabled.
            _debugInfoTimer.Elapsed += DebugInfoTask;
            _debugInfoTimer.Interval = _debugInfoInterval;
            _debugInfoTimer.AutoReset = true;
            // Layout modes 1, 4 and 9 allow the debug overlay, and any other mode turns it off for
            // this tile.
            MultiLivePlayersCtr.Current.ModeChanged += (from, to) =>
            {
                if (1 == to || 4 == to || 9 == to)
                {
                    SupportDebugInfo = true;
                }
                else
                {
                    SupportDebugInfo = false;
                }
            };
            _debugInfoTimer.Elapsed += DebugInfoTask;
            _debugInfoTimer.Interval = _debugInfoInterval;
            _debugInfoTimer.AutoReset = true;
            MultiLivePlayersCtr.Current.ModeChanged += (from, to) =>
            {
                if (1 == to || 4 == to || 9 == to)
                {
                    SupportDebugInfo = true;
                }
                else
                {
                    SupportDebugInfo = false;
                }
            };
        }

        /// <summary>
        /// 切换调试信息请求的任务状态
        /// </summary>
        /// <param name="bStart"></param>
        private void SwitchDebugInfoTask(bool bStart)
        {
            // The timer and the overlay follow the same condition: the user switch OnOffDebugInfo
            // and the caller's bStart must both be true. The Visibility change is posted to the UI
            // thread because callers can run on player or timer threads.
            _debugInfoTimer.Enabled = OnOffDebugInfo && bStart;
            ShowDebugInfo = OnOffDebugInfo && bStart;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("异步隐藏调试平台", () =>
            {
                if (ShowDebugInfo)
                {
                    LayerItem.debugDetail.Visibility = Visibility.Visible;
                    LayerItem.debugDetailBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    LayerItem.debugDetail.Visibility = Visibility.Collapsed;
                    LayerItem.debugDetailBorder.Visibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// 包含监控设备离线次数，监控设备重连次数，厂商id和能力集
        /// </summary>
        public static int TotalCount = 0;
        /// <summary>
        /// 是否开启云淘Log的全局开关
        /// </summary>
        public static bool ScreenTalleViaLog { get; set; } = false;

        public void PreVis(ViewModels.CameraItemVM cameraItemVM, Visibility visibility)
        {
            // The page-button visibility on the tree node is written only when it differs from the
            // current value. A null node is ignored.
            if (cameraItemVM != null && cameraItemVM.PrePageVis != visibility)
            {
                cameraItemVM.PrePageVis = visibility;
            }
        }
        public void NextVis(ViewModels.CameraItemVM cameraItemVM, Visibility visibility)
        {
            if (cameraItemVM != null && cameraItemVM.NextPageVis != visibility)
            {
                cameraItemVM.NextPageVis = visibility;
            }
        }
        public void PrePageVis(bool vis)
        {
            try
            {
                // The work is queued through the UI helper, and an exception thrown while queuing
                // it is logged, not rethrown. Tree type "1" targets the device list, "2" or "6"
                // the cascade list, and any other value the group tree.
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("上一页", () =>
                {
                    EventMgr.TriggerEvent(EventId.NotifyPrePageVis, vis);
                    if (vis)
                    {
                        if (treeType == "1")
                        {
                            PreVis(ViewModels.DeviceListVM.GetInstance().SelectItem, Visibility.Visible);
                        }
                        else if (treeType == "2" || treeType == "6")
                        {
                            PreVis(ViewModels.CascadeListVM.GetInstance().SelectItem, Visibility.Visible);
                        }
                        else
                        {
                            PreVis(ViewModels.GroupsTreeVM.GetInstance().SelectItem, Visibility.Visible);
                        }
                    }
                    else
                    {
                        if (treeType == "1")
                        {
                            PreVis(ViewModels.DeviceListVM.GetInstance().SelectItem, Visibility.Collapsed);
                        }
                        else if (treeType == "2" || treeType == "6")
                        {
                            PreVis(ViewModels.CascadeListVM.GetInstance().SelectItem, Visibility.Collapsed);
                        }
                        else
                        {
                            PreVis(ViewModels.GroupsTreeVM.GetInstance().SelectItem, Visibility.Collapsed);
                        }
                    }
                }, 1000);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("上一页错误, " + ex.Message, LogType.ERROR);
            }
        }

        public void NextPageVis(bool vis)
        {
            try
            {
                // Same selection of tree view model as in PrePageVis, applied to the next-page
                // button after the event is raised.
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("下一页", () =>
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextPageVis, vis);
                    if (vis)
                    {
                        if (treeType == "1")
                        {
                            NextVis(ViewModels.DeviceListVM.GetInstance().SelectItem, Visibility.Visible);
                        }
                        else if (treeType == "2" || treeType == "6")
                        {
                            NextVis(ViewModels.CascadeListVM.GetInstance().SelectItem, Visibility.Visible);
                        }
                        else
                        {
                            NextVis(ViewModels.GroupsTreeVM.GetInstance().SelectItem, Visibility.Visible);
                        }
                    }
                    else
                    {
                        if (treeType == "1")
                        {
                            NextVis(ViewModels.DeviceListVM.GetInstance().SelectItem, Visibility.Collapsed);
                        }
                        else if (treeType == "2" || treeType == "6")
                        {
                            NextVis(ViewModels.CascadeListVM.GetInstance().SelectItem, Visibility.Collapsed);
                        }
                        else
                        {
                            NextVis(ViewModels.GroupsTreeVM.GetInstance().SelectItem, Visibility.Collapsed);
                        }
                    }
                }, 1000);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("下一页错误, " + ex.Message, LogType.ERROR);
            }
        }

        public void QuickPageFlippingSquareCountPlaybackCallBack(int playCount,string m_treeType,int squareCount,int windowsCount,int lockCount)
        {
            // Called when quick paging starts: it stores the tree type and resets the window to
            // the first page on the UI thread.
            treeType = m_treeType;
            var vmList = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            int modVal = playCount % squareCount;
            int divVal = playCount / squareCount;
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("", () =>
            {
                TopRow = 0;
                BottomRow = windowsCount - 1;
                BottomRow += lockCount;
                // BottomRow covers the unlocked tiles plus the locked ones. Example: windowsCount
                // 9 and lockCount 2 give rows 0..10; with playCount 20, 10 < 19, so the next-page
                // button shows. The previous-page button is hidden on every call.
                if (BottomRow < playCount - 1)
                {
                    NextPageVis(true);
                }
                PrePageVis(false);
          
            }, DispatcherPriority.Background);
        }

        // 设备唤醒结果
        private void OnDeviceSwitchStatus(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The reply array is expected as [reply, deviceCode, isSelf]. A reply for another
            // device is dropped before the length check.
            object[] objList = pArg as object[];
            if (objList == null)
            {
                return;
            }


            IModelDataHandle.NetData.CloudEyes.S_SetDeviceSwitchStatus switchStatusReply = objList[0] as IModelDataHandle.NetData.CloudEyes.S_SetDeviceSwitchStatus;
            string deviceCode = objList[1] as string;
            if (deviceCode != PlayInfo?.uid)
            {
                return;
            }
            if (objList.Count() != 3)
            {
                return;
            }
            try
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("异步唤醒设备", () =>
                {
                    bool isSelf = Convert.ToBoolean(objList[2]);
                    if (switchStatusReply == null)
                    {
                        return;
                    }
                    // Code 0 means the wake request was accepted. The device status is then
                    // queried, with deviceCode and isSelf passed as callback arguments.
                    if (switchStatusReply.code == 0)
                    {
                        Dictionary<string, string> req = new Dictionary<string, string>();
                        List<string> ids = new List<string>();
                        ids.Add(deviceCode);
                        var deviceRequest = new RequestDevice2();
                        deviceRequest.deviceIds = ids;
                        var reqParam = JsonConvert.SerializeObject(deviceRequest);
                        req.Add("reqParam", reqParam);
                        HttpMgr.SendPost(S_BatchGetDidStatus._ID, S_BatchGetDidStatus._URL, req, new object[] { deviceCode, isSelf });
                    }
                    else
                    {
                        // A rejected wake request shows the wake button and the server message.
                        // During patrol the tile stays without the button and no message is shown.
                        if (LivePatrol.IsPlayPatroling)
                        {
                            HideWakeupUi();
                        }
                        else
                        {
                            ShowWakeUi();
                            NetDataCommon.ShowNetMsg(switchStatusReply);
                        }
                    }
                    // Runs for both outcomes so that the context menu is usable again after the
                    // wake attempt.
                    NeedWakeupUpdateContextMenuEnable();
                });

            }
            catch (System.Exception e)
            {
                LogHelper.WriteLog("唤醒设备错误, " + e.Message, LogType.ERROR);
            }
        }

        private void NeedWakeupUpdateContextMenuEnable()
        {
            // Entry 0 is disabled while the tile is locked. Entries 1, 3, 4, 5, 7 and 10 are
            // enabled in both cases, and entries 2, 6, 8 and 9 are left as they are.
            if (IsLock)
            {
                this.LayerItem.UpdateContextMenuEnable(0, false);//锁定分割
            }
            else
            {
                this.LayerItem.UpdateContextMenuEnable(0, true);//锁定分割
            }
            this.LayerItem.UpdateContextMenuEnable(1, true);//摄像机管理
            this.LayerItem.UpdateContextMenuEnable(3, true);//全屏
            this.LayerItem.UpdateContextMenuEnable(4, true);//设备告警
            this.LayerItem.UpdateContextMenuEnable(5, true);//设备树定位
            this.LayerItem.UpdateContextMenuEnable(7, true);//挂接详情
            this.LayerItem.UpdateContextMenuEnable(10, true);//trace_id
        }
        public void HideWakeupUi()
        {
            // The wake button is hidden by shrinking it to 0 by 0 rather than through Visibility,
            // and both tip texts are cleared.
            NeedWakeup = false;
            this.LayerItem.wakeTips.Text = "";
            this.LayerItem.WakeupBtn.Height = 0;
            this.LayerItem.WakeupBtn.Width = 0;
            this.LayerItem.tTips.Text = "";
        }

        public void ShowWakeUi()
        {
            // Restores the 100 by 32 button and sets the sleep tip, but leaves tTips as it was.
            NeedWakeup = true;
            this.LayerItem.wakeTips.Text = "摄像头已休眠";
            this.LayerItem.WakeupBtn.Height = 32;
            this.LayerItem.WakeupBtn.Width = 100;
        }

        /// <summary>
        /// 需要唤醒
        /// </summary>
        private bool _NeedWakeup;
        public bool NeedWakeup
        {
            get => _NeedWakeup;
            set
            {
                _NeedWakeup = value;
                OnPropertyChanged(() => NeedWakeup);
            }
        }

        private object VlcPlayerCtl_BusinessCallBackTrigger(string method, object arg2)
        {
            // Only "ErrorReport" is handled, with arg2 an array holding the player's error id. It
            // is reported and shown in the tile's tip. Every method name gets true back.
            if ("ErrorReport" == method.ToString())
            {
                string FastPlayerErrorID = (arg2 as object[])[0].ToString();

                // actionType is set to 1 on the shared PlayInfo before the report. The error id is
                // then written to the tile tip synchronously on the UI thread.
                PlayInfo.actionType = 1;
                TalleViaLogHelper.playInfoToReport(PlayInfo, "30041", FastPlayerErrorID, "live_PlayingToError", ModeFactory.CurrentMode(), "", 3);

                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("显示播放器错误", () =>
                {
                    LayerItem.tTips.Text = FastPlayerErrorID;
                });
            }
            return true;
        }
        public void HandleLeftZoomAndPtzBarSpeedValue(object obj)
        {
            // When the broadcast info has this tile's uid, PlayInfo is replaced by that object, so
            // later pan calls read its speed and control flags.
            var uInfo = obj as UserInfor;
            if (PlayInfo?.uid == uInfo.uid)
            {
                PlayInfo = uInfo;
            }
        }

        public void CallBackAudioIntercomAddinTalkOpen(object obj)
        {
            try
            {
                // Arguments are [tile id, opened], and only the tile whose Id matches acts. A
                // close is forwarded at once. An open first queues volumeRecover on the UI thread
                // and then forwards the same array.
                var arr = obj as object[];
                if (Convert.ToInt32(arr[0]) != Id)
                {
                    return;
                }
                if (!Convert.ToBoolean(arr[1]))
                {
                    EventMgr.TriggerEvent(EventId.SwitchIntercomTalkOpen, arr);
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("语音对讲右上角图标影藏显示", () =>
                    {
                        volumeRecover(_audioIntercomAddin.IsOpened);
                    }, DispatcherPriority.Background);
                    EventMgr.TriggerEvent(EventId.SwitchIntercomTalkOpen, arr);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("语音对讲错误, " + ex.Message, LogType.ERROR);
            }
        }

        ~VlcPlayerBlockItemVM()
        {
            // Runs on the finalizer thread when the view model is collected: it closes any talk
            // session and disposes the device requester.
            if (_audioIntercomAddin != null)
                _audioIntercomAddin.CloseTalking_Valdelio();
            if (_deviceRequesterAddin != null)
                _deviceRequesterAddin.Disposed();
        }

        /// <summary>
        /// 设置重连开关
        /// </summary>
        /// <param name="enbale"></param>
        public void SetReconnectTimer(bool enbale)
        {
            // 激活时连接状态为非关闭状态恢复连接。关闭时关闭状态时启动连接。重复设置状态都做忽略操作
            if (enbale)
            {
                // A tile that is being unloaded never starts the timer; enabling it then just
                // forces the timer off.
                if (!unload)
                {
                    // 已经开始不作操作
                    if (m_ReconnectTimer.Enabled)
                    {
                        return;
                    }
                    // m_IsStateKeepQuieq is false while VlcPlayerCtl_PlayerStateChanged is
                    // running. A start request made during that window is dropped, not deferred.
                    if (!m_IsStateKeepQuieq)
                    {
                        return;
                    }
                    // 启动连接
                    m_ReconnectTimer.Start();
                }
                else
                {
                    m_ReconnectTimer.Enabled = false;
                }
            }
            else
            {
                m_ReconnectTimer.Enabled = false;

            }
        }

        private void ReconnectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Fires on a pool thread every Interval milliseconds while enabled. The guard checks
            // happen in CreateTaskToRunReconnect.
            LogHelper.WriteLog($"设备{PlayInfo?.uid}开始重连, 重连时间为{m_ReconnectTimer.Interval}毫秒");
            CreateTaskToRunReconnect();
        }

        public TimerInterval TSIndex
        {
            get => _tsIndex;
            set
            {
                _tsIndex = value;
                // The enum value indexes the TimeSpan list, so wait5Sec through wait5Min map to
                // 5000, 60000, 120000 and 300000 ms. Setting Interval on a running
                // System.Timers.Timer restarts its countdown.
                m_ReconnectTimer.Interval = TimeSpan[(int)value];
            }
        }

        /// <summary>
        /// Central reaction to player states, both those reported by the panel and those this class
        /// raises through InvokePlayerStateChanged after each address reply.
        /// </summary>
        private void VlcPlayerCtl_PlayerStateChanged(PlayerStateTypeEnum playerStateType)
        {
                    // 记录状态
            m_lastPlayerState = playerStateType;
            // Each state is recorded and reported before any filtering, so reports include states
            // that the UI later ignores.
            TalleviaReport.LiveDataTargetReport(playerStateType, PlayInfo, PlaySuccess, PlayFailTimes, ModeFactory.CurrentMode(), 3);
            switch (playerStateType)
            {
                case PlayerStateTypeEnum.PW_BegineBufing:
                case PlayerStateTypeEnum.PW_BufferingCompeleted:
                case PlayerStateTypeEnum.Playing:
                    {
                        // IsPlaying is set synchronously on the UI thread. Both buffering states
                        // and Playing count as playing, and every other state counts as stopped.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("播放中", () =>
                        {
                            IsPlaying = true;
                        });
                        break;
                    }
                default:
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("停止播放", () =>
                        {
                            IsPlaying = false;
                        });

                        break;
                    }
            }


            // A permission error for a tile that still has a uid stops here, so neither the layer
            // nor the static listeners are updated.
            if (m_lastPlayerState == PlayerStateTypeEnum.PW_PermissionsError)
            {
                if (!string.IsNullOrWhiteSpace(PlayInfo?.uid))
                {
                    return;
                }
            }
            // An empty url means the tile was cleared while the player was still starting. A late
            // playing, buffering or close-end state then resets the layer and closes the view
            // instead of showing playback.
            if (string.IsNullOrWhiteSpace(PlayInfo?.url))
            {
                // 停止播放
                switch (playerStateType)
                {
                    case PlayerStateTypeEnum.PW_BegineBufing:
                    case PlayerStateTypeEnum.PW_BufferingCompeleted:
                    case PlayerStateTypeEnum.Playing:
                    case PlayerStateTypeEnum.PW_CloseEnd:
                        {
                            LayerItem?.ReSetStatus(false);
                           
                            CloseView();
                            LogHelper.WriteLog($"已经在切换设备对象时清空直播地址，如回调播放器相关状态，则不处理！当前设备对象：{PlayInfo?.uid} 设备状态：{m_lastPlayerState} 回调播放器状态：{playerStateType}", LogType.WARN);
                            return;
                        }
                }

            }

            // m_IsStateKeepQuieq is held false for the rest of this handler, so timer ticks cannot
            // start a reconnect halfway through. It is set true again at the end.
            m_IsStateKeepQuieq = false;
            // 状态为正常播放时启用为非关闭状态
            if (playerStateType == PlayerStateTypeEnum.Playing)
            {
                // Reaching Playing stops the reconnect timer.
                SetReconnectTimer(false);
            }

            // 更新界面
            LayerItem?.PlayerStateChangedHandle(playerStateType, NetResult);
            ItemPlayerStateTypeChanged?.Invoke(this, playerStateType);
            // This branch runs only when _isVolumeEnable is false, so it writes false back. The
            // setter then re-checks permission and pushes volume 0 to the stream that just
            // started.
            if (!IsVolumeEnable && playerStateType == PlayerStateTypeEnum.Playing)
            {
                IsVolumeEnable = _isVolumeEnable;
            }
            // A recording in progress is stopped when the player reports Stoped. The returned task
            // is not awaited.
            if (LayerItem.IsRecording && playerStateType == PlayerStateTypeEnum.Stoped)
            {
                _videoToolAddin.StopRecord();
            }

            m_IsStateKeepQuieq = true;
        }

        private void VlcPlayerCtrl_CallBackTrigger(object arg1, object arg2)
        {
        }

        /// <summary>
        /// 截图
        /// </summary>
        public void SnapShot()
        {
            // Snapshots need a decoded picture, so only Playing and the two buffering states are
            // accepted.
            if (VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.Playing
                && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.PW_BegineBufing
                && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.PW_BufferingCompeleted)
            {
                MessageBox_Ext.Show("请加载完成后再试...");
                return;
            }
            _videoToolAddin.SnapShot((ok, directory, filename) =>
            {
                if (!ok)
                {
                    MessageBox_Ext.Show("截图失败，请稍后再试！");
                    return;
                }

                // The callback receives success, folder and file name. The result window is opened
                // through the dispatcher because the callback can run off the UI thread.
                var finalFilePath = $"{directory}\\{filename}";
                // The login name is masked by keeping the first three and last four digits of an
                // eleven-digit run, so 12345678901 becomes 123****8901. The masked text is stamped
                // onto the saved file, which is overwritten in place.
                if (IsCutWaterMark)
                {
                    //获取登录账号用来增加水印
                    WaterMarkTagger.AddWaterMark(
                        Regex.Replace(IModelDataHandle.RunData.RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})",
                            "$1****$2"), finalFilePath,
                        finalFilePath, -30); //-30后，就可以去掉水印
                }

                // With snapshot editing on, the file opens in Paint. Otherwise a modal result
                // window is shown, and a null PlayInfo skips it.
                if (SaveSettingData.IsSnapshotEditing)
                {
                    Process.Start("mspaint.exe", "\"" + finalFilePath + "\"");
                }
                else
                {
                    if (PlayInfo == null)
                        return;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ScreenshotResultWindow window = new ScreenshotResultWindow(ChannelAblity == 1, PlayInfo.currentDevice, directory, filename);
                        window.ShowDialog();
                    }));
                }
            });
        }

        /// <summary>
        /// 临时截图
        /// </summary>
        public bool SnapShotTemp(int blockIndex)
        {
            return _videoToolAddin.SnapShotTemp(blockIndex);
        }

        /// <summary>
        /// 是否正在录像中
        /// </summary>
        /// <returns></returns>
        public bool IsRecording()
        {
            // A missing add-in reads as not recording.
            if (_videoToolAddin == null)
                return false;
            return _videoToolAddin.IsRecording;
        }

        /// <summary>
        /// 开关录像
        /// </summary>
        public async Task<bool> SwitchRecordVideo()
        {

            // The result is read back from the add-in after the toggle, so a start that did not
            // take leaves false. LayerItem.IsRecording is then set synchronously on the UI thread.
            if (_videoToolAddin.IsRecording)
            {
                // 停止录像
                await _videoToolAddin.StopRecord();
                EventMgr.TriggerEvent("ShowRecordingBtn", false);
            }
            else
            {
                // Starting a recording needs the same playing or buffering states as a snapshot.
                if (VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.Playing
                   && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.PW_BegineBufing
                   && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.PW_BufferingCompeleted)
                {
                    MessageBox_Ext.Show("请加载完成后再试...");
                    return false;
                }
                // 开启录像
                _videoToolAddin.StartRecord();
                EventMgr.TriggerEvent("ShowRecordingBtn", true);
            }

            bool result = _videoToolAddin.IsRecording;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置是否显示录像状态UI", () =>
            {
                LayerItem.IsRecording = result;
            });
            return result;
        }

        public void SetVolume(int volume)
        {
            // SetVolume and the getters below call VlcPlayer without a null check, so they need a
            // created player.
            VlcPlayerCtl.VlcPlayer.SetVideoVolume(volume);
        }

        public void VideoSetContrast(float value)
        {
            // Each picture setter applies the value to the player and also stores it on PlayInfo,
            // so the value travels with the tile's info object.
            VlcPlayerCtl.VlcPlayer?.VideoSetContrast(value);
            if (PlayInfo != null)
                PlayInfo.Contrast = value;
        }
        public void VideoSetBrightness(float value)
        {
            VlcPlayerCtl.VlcPlayer?.VideoSetBrightness(value);
            if (PlayInfo != null)
                PlayInfo.Brightness = value;
        }
        public void VideoSetHue(float value)
        {
            VlcPlayerCtl.VlcPlayer?.VideoSetHue(value);
            if (PlayInfo != null)
                PlayInfo.Hue = value;
        }
        public void VideoSetSaturation(float value)
        {
            VlcPlayerCtl.VlcPlayer?.VideoSetSaturation(value);
            if (PlayInfo != null)
                PlayInfo.Saturation = value;
        }

        public void VideoGaussianblur(int value)
        {
            // Blur goes to the panel, not to the inner player, and is not stored on PlayInfo.
            VlcPlayerCtl?.VideoGaussianblur(value);
        }

        public float VideoGetContrast()
        {
            return VlcPlayerCtl.VlcPlayer.VideoGetContrast();
        }

        public float VideoGetBrightness()
        {
            return VlcPlayerCtl.VlcPlayer.VideoGetBrightness();
        }

        public float VideoGetHue()
        {
            return VlcPlayerCtl.VlcPlayer.VideoGetHue();
        }

        public float VideoGetSaturation(){
            return VlcPlayerCtl.VlcPlayer.VideoGetSaturation();
        }

        /// <summary>
        /// 云台控制
        /// </summary>
        /// <param name="ctype"></param>
        public void SetCameraPan(DeviceControlType ctype)
        {
            // Pan commands take speed, firmware version and source from PlayInfo, so PlayInfo must
            // be set.
            _cameraPanControlAddin.DeviceControl(ctype, PlayInfo.YunTaiSpeed, PlayInfo.fwVersion, PlayInfo.deviceSource);
        }

        /// <summary>
        /// Focus commands take firmware version and source from PlayInfo; zoom commands need only
        /// the uid.
        /// </summary>
        public void SetFocusPan(FocusControlType ctype,string uid)
        {
            _focusZoomPanControlAddin.FocusControl(ctype, uid, PlayInfo.fwVersion, PlayInfo.deviceSource);
        }
        public void SetZoomPan(ZoomControlType ctype, string uid)
        {
            _focusZoomPanControlAddin.ZoomControl(ctype, uid);
        }
        #region 清晰度
        public void SetResolution(ResolutionTypeEnum resolutionType)
        {
            // The logged action code depends on the role prefix; prefixes other than 01, 02 and 03
            // log nothing.
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0210", "实时视频_清晰度");
                    break;
                case "02":
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0208", "实时视频_高清");
                    break;
            }
            // The new resolution and this tile's index are written to PlayInfo, FirstClick is
            // raised as for a user click, and the device is reopened through LivePlayHelper.
            PlayInfo.resolution = (int)resolutionType;
            PlayInfo.index = Id;
            FirstClick = true; // 首次点击
            LivePlayHelper.GetInstance().OpenDevice(PlayInfo);
        }

        public ResolutionTypeEnum SwitchResolution()
        {
            // A stored resolution of 0 switches to BD and any other value switches to HD. The
            // chosen value is returned after the reopen request.
            var reso = PlayInfo.resolution;
            var alterResolution = ResolutionTypeEnum.HD;
            if (reso == 0)
                alterResolution = ResolutionTypeEnum.BD;
            SetResolution(alterResolution);
            return alterResolution;
        }
        private static ResolutionTypeEnum _resolutionTypeEnum = ResolutionTypeEnum.HD;

        public static ResolutionTypeEnum DefaultSettingResolution
        {
            get { return _resolutionTypeEnum; }
            set
            {
                // The setter also copies the value to TalleViaCommon.
                _resolutionTypeEnum = value;
                TalleViaCommon.defaultSettingResolution = (DrareTra.Helpers.ResolutionTypeEnum)value;
            }
        }
        #endregion

        /// <summary>
        /// 重置UI分屏状态
        /// </summary>
        public void ReSetStatus()
        {
            LayerItem?.ReSetStatus(true);
        }

        /// <summary>
        /// 停止视频，关闭UI
        /// </summary>
        public void CloseView()
        {
            // Capability flags and IsPlaying are cleared before the null check, so even an empty
            // tile resets its toolbar. The wake button is hidden synchronously on the UI thread.
            Console.WriteLine($"关闭视窗：{Id}，设备名：{PlayInfo?.currentDevice}，设备码：{PlayInfo?.uid}");
            IsSupportPtz = false;
            IsSupportVoicecall = false;
            IsSupportZoomIn = false;
            IsArMap = false;
            IsTreeFire = false;
            IsPlaying = false;
            IsAOV = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏唤醒按钮",()=>{
                HideWakeupUi();
            });
            if (PlayInfo == null)
                return;

            // Teardown order: stop the service entry, drop the device from the patrol list, end
            // recording and intercom, then stop the player and reset the layer.
            ServiceProvider.Instance.Stop(Id);

            if (SaveDataPlayDevice.Contains(PlayInfo.uid) && LivePatrol.IsPlayPatroling)
            {
                SaveDataPlayDevice.RemovePlayingDeviceList(PlayInfo.uid);
            }
            if (_videoToolAddin.IsRecording)
            {
                // The recording toggle is started but not awaited.
                SwitchRecordVideo();
            }
            if (_audioIntercomAddin.IsOpened)
            {
                _audioIntercomAddin.Close();
            }
            if (VlcPlayerCtl == null || LayerItem == null)
            {
                LogHelper.WriteLog($"分屏Id{Id}控件居然为空，诡异！,VlcPlayerCtl-{VlcPlayerCtl};LayerItem-{LayerItem}", LogType.ERROR);
            }
            _isVolumeEnable = false;
            VlcPlayerCtl?.Stop();
            LayerItem?.ReSetStatus(LivePatrol.IsPlayPatroling);

            // PlayInfo is kept but emptied: uid, url and name are cleared, the resolution goes
            // back to the default, and the reconnect step goes back to 5 seconds. Late callbacks
            // then compare against the empty uid and drop themselves.
            PlayInfo.uid = string.Empty;
            PlayInfo.url = string.Empty;
            PlayInfo.currentDevice = string.Empty;
            PlayInfo.resolution = (int)DefaultSettingResolution;
            TSIndex = TimerInterval.wait5Sec;
            //关闭摄像机界面
            if (PlayInfo.deviceControlStatus)
            {
                // Open pan or focus-zoom panels are told to refresh for this cleared info object.
                PlayInfo.deviceControlStatus = false;
                EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);
            }
            if (PlayInfo.focusControlStatus || PlayInfo.zoomControlStatus)
            {
                PlayInfo.focusControlStatus = false;
                PlayInfo.zoomControlStatus = false;
                EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);
            }



            // This tile's IsPlaying was cleared above, so it counts as idle. When no tile is
            // playing, all three side control bars are hidden.
            if (MultiLivePlayersCtr.Current.GetAllPlayBlocks().Count(t => t.IsPlaying) == 0)
            {
                EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
                EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);
            }

            SetReconnectTimer(false);
        }

        public void CloseViewTemp(bool isStopPlayer = true)
        {
            // Keeps PlayInfo so the device can be reopened. IsSuspend makes
            // CreateTaskToRunReconnect ignore ticks until OpenDevice clears it.
            if (PlayInfo == null)
                return;
            if (_videoToolAddin.IsRecording)
            {
                SwitchRecordVideo();
            }
            if (_audioIntercomAddin.IsOpened)
            {
                // The intercom icon is cleared on the UI thread before the add-in closes. Close is
                // not awaited here.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("自动关闭语音对讲对象", () =>
                {
                    LayerItem.IsIntercom = false;
                    PropertyChanged?.Invoke(this, nameof(IsIntercom));
                });

                _audioIntercomAddin.Close();

            }

            _isVolumeEnable = false;
            IsSuspend = true;
            VlcPlayerCtl.Stop();
            LayerItem.ReSetStatusTemp();
            SetReconnectTimer(false);
        }

        /// <summary>
        /// 关闭所有的语音和对讲
        /// </summary>
        public async void CloseAllVoices()
        {
            // Async void, so callers cannot await it. Sound is switched off before the intercom
            // close is awaited.
            IsVolumeEnable = false;//关闭音量
            if (_audioIntercomAddin.IsOpened)
            {
                LayerItem.IsIntercom = false;//关闭对讲
                await _audioIntercomAddin.Close();
                PropertyChanged?.Invoke(this, nameof(IsIntercom));
            }

        }

        /// <summary>
        /// 设置宽高比例
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetAspectRatio(int width, int height)
        {

            // Only 32:9 is set as such. Every other width and height falls back to the player's default.
            IVlcPlayer player = this.VlcPlayerCtl.VlcPlayer;
            if (player != null)
            {
                if ((width == 32) && (height == 9))
                {
                    player.VideoSetAspectRatio("32:9");
                }
                else
                    player.VideoSetAspectRatio(null);
            }
        }

        /// <summary>
        /// 开启语音对讲
        /// </summary>
        /// <param name="id"></param>
        public async Task SwitchIntercom(int id)
        {
            object[] eventArgs = new object[2];
            eventArgs[0] = id;
            // Toggles from the add-in's current state. On close, open stays false, so
            // volumeRecover(false) and the broadcast [id, false] follow. On open, the add-in's
            // result decides both.
            bool lastStatue = _audioIntercomAddin.IsOpened;
            bool open = false;
            if (lastStatue)
            {
                await _audioIntercomAddin.Close();
            }
            else
            {
                open = await _audioIntercomAddin.Open(AudioIntercomAddin.VoiceTalkType.Default);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("语音对讲右上角图标影藏显示", () =>
            {
                volumeRecover(open);
            }, DispatcherPriority.Background);
            eventArgs[1] = open;
            EventMgr.TriggerEvent(EventId.SwitchIntercomTalkOpen, eventArgs);
        }
        private int? _lastVolume = null;
        public void volumeRecover(bool isOpened)
        {
            // Opening talk remembers the current level only if sound was on, then forces sound on.
            // Closing talk switches sound back on and re-applies a remembered level, so 60 before
            // talk gives 60 after. With no level remembered, sound goes off.
            if (isOpened)
            {
                _lastVolume = null;
                if (IsVolumeEnable)
                {
                    _lastVolume = VideoVolume;
                }
                IsVolumeEnable = true;
            }
            else
            {
                if (_lastVolume != null)
                {
                    //写这里是为了，对讲的时候，音量调节失效的，所以要重设一次音量
                    IsVolumeEnable = true;
                    SetVolume((int)_lastVolume);
                }
                else
                {
                    IsVolumeEnable = false;
                }
                _lastVolume = null;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("语音对讲右上角图标影藏显示", () =>
            {
                // The intercom icon and the IsIntercom notification are queued on the UI thread at
                // Background priority.
                LayerItem.IsIntercom = isOpened;
                PropertyChanged?.Invoke(this, nameof(IsIntercom));
            }, DispatcherPriority.Background);
        }
        /// <summary>
        /// 播放出错后，5秒重试
        /// </summary>
        public void PlayErrorOccur()
        {
            // Sets the quiet flag first so the start is not refused, resets to the 5-second step
            // and starts the timer.
            m_IsStateKeepQuieq = true;
            TSIndex = TimerInterval.wait5Sec;
            SetReconnectTimer(true);
        }

        private bool m_IsStateKeepQuieq = true;
        /// <summary>
        /// 最近的播放状态
        /// </summary>
        public PlayerStateTypeEnum m_lastPlayerState = PlayerStateTypeEnum.PW_NetworkOffLine;

        /// <summary>
        /// 创建任务进行播放重连
        /// </summary>
        private void CreateTaskToRunReconnect()
        {
            LogHelper.WriteLog("发生重连请求");
            // A suspended tile, a state change in progress or an emptied uid drops the tick.
            if (IsSuspend)
            {
                return;
            }

            if (!m_IsStateKeepQuieq)
            {
                return;
            }

            if (string.IsNullOrEmpty(PlayInfo?.uid))
            {
                LogHelper.WriteLog($"分屏[{Id}]关闭,但发生重连请求");
                return;
            }

            // A previous reconnect task is cancelled before a new one starts. The uid is captured
            // now, so that ReconnectTask can tell whether the tile has moved to another device by
            // the time it runs.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }

            string deviceCode = PlayInfo.uid;
            _cancellationTokenSource = new CancellationTokenSource();
            //播放重连线程信号
            Task.Run(() =>
            {
                ReconnectTask(_cancellationTokenSource.Token, deviceCode);
            }, _cancellationTokenSource.Token);
        }

        public CancellationTokenSource _cancellationTokenSource = null;

        #region 获取URL回调处理

        public DeviceRequesterAddin _deviceRequesterAddin = null;
        public AudioIntercomAddin _audioIntercomAddin = null;
        public VideoToolAddin _videoToolAddin = null;
        public CameraPanControlAddin _cameraPanControlAddin = null;
        public FocusZoomPanControlAddin _focusZoomPanControlAddin = null;
        /// <summary>
        /// 处理直播地址获取返回值
        /// </summary>
        /// <param name="handled"></param>
        /// <param name="pArgs"></param>
        /// <returns></returns>
        public bool HandleMediaUrlResp(ref bool handled, object pArgs)
        {
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl mediaUrlReply;
            string deviceCode;
            try
            {
                // Returns whether the reconnect timer should run, and sets handled to false when
                // the reply is not this tile's. Arguments are [reply, tile id as string,
                // deviceCode]. The id check comes first, then the closed-tile check.
                handled = true;

                object[] replyArgs = pArgs as object[];
                mediaUrlReply = replyArgs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl;
                deviceCode = replyArgs[2] as string;
                if (replyArgs[1] as string != Id.ToString())
                {
                    handled = false;
                    return false;
                }

                if (PlayInfo == null || string.IsNullOrWhiteSpace(PlayInfo.uid)) // 切换时未清空，异步回调后导致的空数据，导致直播界面已关闭，实际未关闭情况
                {
                    handled = false;
                    LogHelper.WriteLog("当前窗口已关闭，PlayInfo对象已重置CallBackMediaUrl:" + deviceCode);
                    return false;
                }

                // Outside patrol, a device with fwVersion 1 also triggers a request to update its
                // ability and config records.
                if (!LivePatrol.IsPlayPatroling && PlayInfo.fwVersion == 1)
                {
                    Dictionary<string, string> reqDevice = new Dictionary<string, string>();
                    reqDevice.Add("deviceCode", deviceCode);
                    HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_InsertOrUpdateDeviceAbilityAndConfig._ID,
                                     IModelDataHandle.NetData.CloudEyes.S_InsertOrUpdateDeviceAbilityAndConfig._URL, reqDevice);
                }
                // The reply's ri value is stored as PlayInfo.password before the code is checked,
                // so failed replies store it too.
                PlayInfo.password = mediaUrlReply.ri; //待播放设备属性赋值
               
                // The last state is reset to offline before the code is handled. The permission
                // early exit in the state handler then applies only to a newly raised permission
                // error.
                m_lastPlayerState = PlayerStateTypeEnum.PW_NetworkOffLine;

                if (mediaUrlReply.code != 0)
                {
                    // On any error code the url is cleared and ddns holds the code and message
                    // joined by '#'.
                    PlayInfo.url = "";
                    // 标志播放器地址获取异常，显示服务器响应错误。异常信息格式如下code：11033#没有权限
                    string ddnsMsg = mediaUrlReply.code + "#" + mediaUrlReply.msg;
                    PlayInfo.ddns = ddnsMsg;
                    // Offline, busy or timed-out device: the back-off advances one step per
                    // failure, 5 s to 1 min to 2 min to 5 min, and then stays at 5 min. Timeout
                    // text selects the device-busy state and the other cases the offline state.
                    // Returning true keeps the timer running.
                    if (mediaUrlReply.code == 20004 || mediaUrlReply.code == 20012
                        || (mediaUrlReply.msg.Contains("设备响应超时"))
                        )
                    {
                        if (TSIndex == TimerInterval.wait5Sec)
                        {
                            TSIndex = TimerInterval.wait1Min;
                        }
                        else if (TSIndex == TimerInterval.wait1Min)
                        {
                            TSIndex = TimerInterval.wait2Min;
                        }
                        else
                        {
                            TSIndex = TimerInterval.wait5Min;
                        }
                        NetResult = mediaUrlReply.msg;
                        if (mediaUrlReply.msg.Contains("设备响应超时"))
                        {
                            VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_DeviceBusy);
                        }
                        else
                        {
                            VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_NetworkOffLine);
                        }

                        if (mediaUrlReply.msg == "系统繁忙")
                        {
                            LogHelper.WriteLog(deviceCode + "系统繁忙");
                        }
                        else if (mediaUrlReply.msg.Contains("设备响应超时"))
                        {
                            LogHelper.WriteLog(deviceCode + mediaUrlReply.msg);
                        }
                        else
                        {
                            LogHelper.WriteLog(deviceCode + "设备离线");
                        }

                        m_IsStateKeepQuieq = true;
                        return true;
                    }
                    else if (mediaUrlReply.code == 20008 || mediaUrlReply.code == 20001)
                    {
                        // Permission codes do not retry: returning false makes
                        // CallBackLiveMediaUrl disable the timer.
                        VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_PermissionsError);
                        LogHelper.WriteLog(deviceCode + "您的账号无获取摄像机数据的权限");
                        m_IsStateKeepQuieq = true;

                        return false;
                    }
                    else if (mediaUrlReply.code == 10002 || mediaUrlReply.code == 10005)
                    {
                        // Codes 10002 and 10005 show the server message and do not retry. The
                        // quiet flag is left as it was.
                        NetDataCommon.ShowNetMsg(mediaUrlReply);
                        LogHelper.WriteLog("S_GetDeviceMediaUrl接口请求异常！" + mediaUrlReply.code + "#" + mediaUrlReply.msg, LogType.FATAL);
                        return false;
                    }
                    else if (mediaUrlReply.code == 20011 || mediaUrlReply.code == 20013 || mediaUrlReply.code == 20016 || mediaUrlReply.code == 30040)
                    {
                        // These codes show the reply text with the busy state and do not retry.
                        NetResult = mediaUrlReply.msg;
                        VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_DeviceBusy);
                        LogHelper.WriteLog("S_GetDeviceMediaUrl接口请求异常！" + mediaUrlReply.code + "#" + mediaUrlReply.msg, LogType.FATAL);
                        return false;
                    }
                    else
                    {
                        NetResult = mediaUrlReply.msg;
                        
                        // Any other code retries. For a device opened by click and reported
                        // offline, the calling thread blocks in 500 ms steps until the AOV ability
                        // reply has been handled, for at most 40 sleeps, about 20 seconds. An AOV
                        // device then shows a waking message instead of the offline text.
                        if (FirstClick && mediaUrlReply.msg== "设备离线")
                        {
                            int waitCount = 1;
                            while (!LivePlayHelper.GetInstance().CallBackGetDeviceAbility2)
                            {
                                Thread.Sleep(500);
                                waitCount++;
                                if (waitCount > 40)
                                {
                                    break;
                                }
                            }
                            if (LivePlayHelper.GetInstance().CallBackGetDeviceAbility2)
                            {
                                if (IsAOV)
                                {
                                    NetResult = "唤醒中请等待";
                                }
                                else
                                {
                                    NetResult = mediaUrlReply.msg;
                                }
                            }
                        }
                        else
                        {
                            NetResult = mediaUrlReply.msg;
                        }
                        VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_DeviceBusy);

                        m_IsStateKeepQuieq = true;
                        return true;
                    }
                }

                string url;
                string mediaUrl = string.Empty;
                // On success the url comes from data.url. A missing data block or url yields an
                // empty string, which leads to the video-error state below.
                if (mediaUrlReply.data?.url != null)
                {
                    mediaUrl = mediaUrlReply.data?.url;
                }

                PlayInfo.url = url = mediaUrl;
                if (!string.IsNullOrWhiteSpace(url))
                {
                    var curPlayStreamUrl = VlcPlayerCtl.VlcPlayer?.Url;
                    VlcPlayerCtl.userInfor = PlayInfo;

                    // The player tags carry the live-sensitive setting and a user-info array:
                    // update channel ("default" when blank), app version, user name or Guid.Empty
                    // text when the name is blank, and the upload flag.
                    VlcPlayerCtl.VlcPlayer.SetTags("LiveSensitive", SaveSettingData.IsLiveSensitive);

                    VlcPlayerCtl.VlcPlayer.SetTags("SetUserInfo",
                        new object[]
                        {
                            string.IsNullOrWhiteSpace(NetAutoUpdateEyes.m_Channel) ? "default"
                                : NetAutoUpdateEyes.m_Channel, NetConfig.appVersion,
                            !string.IsNullOrWhiteSpace(PlayInfo.userName) ? PlayInfo.userName : Guid.Empty.ToString(),
                            PlayInfo.is_upload
                        });

                    // A failed PlayUrl counts as a failure only when the url also changed;
                    // replaying the same url is treated like success.
                    bool isSucc = VlcPlayerCtl.PlayUrl(url, PlayInfo.is_upload);
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_OpeningState);
                    ServiceProvider.Instance.Play(VlcPlayerCtl.Id, PlayInfo);
                    if (!isSucc && curPlayStreamUrl != url)
                    {
                        // 播放依然出现异常则通知刷新设备错误信息(libvlc库播放错误或播放4s后视频/音频依然没播放)
                        TSIndex = TimerInterval.wait5Sec;
                        VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_VideoError);
                    }
                    else
                    {
                        m_IsStateKeepQuieq = true;
                    }
                }
                // 播放地址为空
                else
                {
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_VideoError);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a short argument array, is logged and returns true, which
                // keeps the timer retrying.
                LogHelper.WriteLog("HandleMediaUrlResp Error:" + ex.Message, LogType.ERROR);
                return true;
            }

            // A url that reached the player returns false, so CallBackLiveMediaUrl stops the timer
            // and the player's own state changes take over.
            return false;
        }

        private void _audioIntercomAddin_IntercomProgress(TimeSpan ts)
        {
            // Progress from the add-in is marshalled synchronously to the layer's dispatcher. A
            // TimeSpan of 1:02:03 shows as 01:02:03.
            LayerItem.Dispatcher.Invoke(() =>
            {
                LayerItem.tIntercomTime.Text = ts.ToString(@"hh\:mm\:ss");
            });
        }

        private void _videoToolAddin_RecordingProgress(TimeSpan ts)
        {
            LayerItem.Dispatcher.Invoke(() =>
            {
                LayerItem.tRecordTime.Text = ts.ToString(@"hh\:mm\:ss");
            });
        }

        private void _videoToolAddin_RecordCompleted(string folderPath, string fileName, bool isStartToRecord)
        {
            LayerItem.Dispatcher.Invoke(() =>
            {
                // Each record state change resets the time text. A stop that names a folder opens
                // a modal top-most window showing where the file went.
                LayerItem.tRecordTime.Text = "准备中";
                LayerItem.IsRecording = isStartToRecord;

                if (!isStartToRecord && !string.IsNullOrEmpty(folderPath))
                {
                    VideoFunShowMessageWindow window = new VideoFunShowMessageWindow();
                    VideoFunShowMessageVM vm = (window.DataContext as VideoFunShowMessageVM);
                    vm.DeviceName = RunDataMgr.CurrentDeviceName;
                    vm.SaveFilePath = folderPath;
                    vm.FunType = 2;
                    window.Topmost = true;
                    window.ShowDialog();
                }
            });
        }

        private void ReconnectTask(CancellationToken token, string deviceCode)
        {
            // Runs on a pool thread. A cancelled token, or a uid that changed since the tick,
            // drops the reopen.
            if (token.IsCancellationRequested)
                return;

            //如果deviceCode和播放器的deviceCode相同才重新播放，不同的话不播放了【最老的deviceCode】
            if (deviceCode != PlayInfo.uid)
                return;

            PlayInfo.index = Id;
            LivePlayHelper.GetInstance().OpenDevice(PlayInfo);

        }
        
        #endregion

        #region 命令实例

        /// <summary>
        /// 截图命令
        /// </summary>
        public CommandBase SnapShotCmd { get; set; }

        /// <summary>
        /// 开启录像命令
        /// </summary>
        public CommandBase SwitchRecordVideoCmd { get; set; }

        /// <summary>
        /// 开启语音对讲命令
        /// </summary>
        public CommandBase SwitchVoiceIntercomCmd { get; set; }

        /// <summary>
        /// 开启云台控制命令
        /// </summary>
        public CommandBase SwitchCameraPanEnableCmd { get; set; }

        /// <summary>
        /// 开启变倍变倍控制命令
        /// </summary>
        public CommandBase SwitchFocusZoomPanEnableCmd { get; set; }

        /// <summary>
        /// 开启变倍变倍控制命令(一体机)
        /// </summary>
        public CommandBase SwitchFocusZoomAndCameraPanEnableCmd { get; set; }
        /// <summary>
        /// 开启语音播放
        /// </summary>
        public CommandBase SwitchVoiceCallCmd { get; set; }

        public CommandBase ArMapCmd { get; set; }

        public CommandBase TreeFireCmd { get; set; }

        /// <summary>
        /// 唤醒命令
        /// </summary>
        public CommandBase WakeupCmd { get; set; }


        /// <summary>
        /// 下一页命令
        /// </summary>
        public CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// 上一页命令
        /// </summary>
        public CommandBase PrePageCmd { get; set; }
        //锁定命令
        public CommandBase LockCmd { get; set; }

        /// <summary>
        /// 初始化命令实例
        /// </summary>
        private void InitCmds()
        {
            // Each command wraps a private or public handler of this class. Both constructors call
            // InitCmds, so the commands exist before the layer binds to them.
            SnapShotCmd = new CommandBase(SnapShot);
            SwitchRecordVideoCmd = new CommandBase(SwitchRecoredVideo);
            SwitchVoiceIntercomCmd = new CommandBase(SwitchVoiceIntercom);
            SwitchCameraPanEnableCmd = new CommandBase(SwitchCameraPanEnable);
            SwitchFocusZoomPanEnableCmd = new CommandBase(SwitchFocusZoomPanEnable);
            SwitchVoiceCallCmd = new CommandBase(SwitchVoiceCallOnoff);
            SwitchFocusZoomAndCameraPanEnableCmd = new CommandBase(SwitchFocusZoomAndCameraPanEnable);
            ArMapCmd = new CommandBase(ArMapExcute);
            TreeFireCmd = new CommandBase(TreeFireExcute);
            WakeupCmd = new CommandBase(WakeupExcute);
            PrePageCmd = new CommandBase(PrePageExcute);
            NextPageCmd = new CommandBase(NextPageExcute);
            LockCmd = new CommandBase(LockExcute);
        }

        private void LockExcute(object obj)
        {
            // Toggling the lock disables or enables context-menu entry 0 and announces [treeType,
            // IsLock, uid]. Outside patrol, the matching child of the selected tree node gets the
            // same flag, and a missing node child or any other error is swallowed.
            this.IsLock = !this.IsLock;

            if (this.IsLock)
            {
                this.LayerItem.UpdateContextMenuEnable(0, false);//锁定分割
            }
            else
            {
                this.LayerItem.UpdateContextMenuEnable(0, true);//锁定分割
            }
            EventMgr.TriggerEvent(EventId.NotifyLockChanged, new object[] {treeType, IsLock, PlayInfo.uid });

            if (LivePatrol.IsPlayPatroling)
            {
                return;
            }
            try
            {
                if (treeType == "1")
                {
                    if (ViewModels.DeviceListVM.GetInstance().SelectItem != null)
                    {
                        ViewModels.DeviceListVM.GetInstance().SelectItem.Children.FirstOrDefault(p => p.id == PlayInfo.uid).isLock = IsLock;
                    }
                }
                else if (treeType == "2" || treeType == "6")
                {
                    if (ViewModels.CascadeListVM.GetInstance().SelectItem != null)
                    {
                        ViewModels.CascadeListVM.GetInstance().SelectItem.Children.FirstOrDefault(p => p.id == PlayInfo.uid).isLock = IsLock;
                    }
                }
                else
                {
                    if (ViewModels.GroupsTreeVM.GetInstance().SelectItem != null)
                    {
                        ViewModels.GroupsTreeVM.GetInstance().SelectItem.Children.FirstOrDefault(p => p.id == PlayInfo.uid).isLock = IsLock;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void PrePageExcute(object obj)
        {
            circlePlay(true);
        }

        private void NextPageExcute(object obj)
        {
            circlePlay(false);
        }

        /// <summary>
        /// Flips one page of quick play over the selected tree node's playable devices. Unlocked
        /// tiles are closed and refilled, locked tiles keep their devices, and the batch goes to
        /// LiveMgr.RunLoadLive with a fresh cancellation source.
        /// </summary>
        public void circlePlay(bool isPre)
        {
            List<ViewModels.CameraItemVM> playableDevices = new List<ViewModels.CameraItemVM>();
            if (treeType == "1")
            {
                // Playable means online, videoIsDisable 1 or 4, and deviceSource other than 13.
                // The tree type picks the list as in PrePageVis.
                playableDevices = ViewModels.DeviceListVM.GetInstance().SelectItem.Children.Where(t => t.onlineStatus == true && (t.videoIsDisable == 1 || t.videoIsDisable == 4) && t.deviceSource != 13).ToList();
            }
            else if (treeType == "2" || treeType == "6")
            {
                playableDevices = ViewModels.CascadeListVM.GetInstance().SelectItem.Children.Where(t => t.onlineStatus == true && (t.videoIsDisable == 1 || t.videoIsDisable == 4) && t.deviceSource != 13).ToList();
            }
            else
            {
                playableDevices = ViewModels.GroupsTreeVM.GetInstance().SelectItem.Children.Where(t => t.onlineStatus == true && (t.videoIsDisable == 1 || t.videoIsDisable == 4) && t.deviceSource != 13).ToList();
            }

            var list = MultiLivePlayersCtr.Current.GetAllPlayBlocks();

            int deviceCount = playableDevices.Count;//设备总数

            int freeTileCount = 0;//非锁定的窗口数量
            int num = MultiLivePlayersCtr.Current.Mode;//当前模式的窗口数量
            List<string> lockuids = new List<string>();
            foreach (var item in list)
            {
                // Every unlocked tile is closed first. freeTileCount counts only those with an Id below
                // the tile count, so tiles beyond the current layout are not paged into.
                if (!item.IsLock)
                {
                    item.CloseView();
                    if (item.Id < num)
                    {

                        freeTileCount++;
                    }
                }
                else
                {
                    // Locked tiles inside the layout record their uid, so that paging skips
                    // devices already on screen.
                    if (item.Id < num && !lockuids.Contains(item.PlayInfo.uid))
                    {
                        lockuids.Add(item.PlayInfo.uid);
                    }

                }
            }

            // With every tile in the layout locked there is nothing to page into, and no window or
            // button changes are made.
            if (freeTileCount == 0)
            {
                return;
            }

            int modVal = deviceCount % freeTileCount;
            int divVal = deviceCount / freeTileCount;


            if (isPre)
            {
                #region 上一页
                foreach (var item in list)
                {
                    // Previous page: the window ends just above the old top and spans
                    // freeTileCount rows. Example: rows 18..19 with 9 free tiles become 9..17. A
                    // negative top is clamped to 0, and a top of 0 hides the previous-page button.
                    item.BottomRow = item.TopRow - 1;
                    item.TopRow = item.BottomRow - freeTileCount + 1;
                    item.FirstClick = true;
                }
                if (TopRow < 0)
                {
                    foreach (var item in list)
                    {
                        item.TopRow = 0;
                    }
                }
                if (TopRow <= 0)
                {
                    foreach (var item in list)
                    {
                        item.TopRow = 0;
                    }
                    PrePageVis(false);
                }
                else
                {

                    PrePageVis(true);

                }
                NextPageVis(true);
                #endregion
            }
            else
            {
                #region 下一页
                foreach (var item in list)
                {
                    // Next page: the window starts after the old bottom. Example: 20 devices and 9
                    // free tiles turn rows 9..17 into 18..26, which is clamped to 18..19 and hides
                    // the next-page button.
                    item.TopRow = item.BottomRow + 1;
                    item.BottomRow = item.TopRow + freeTileCount - 1;
                    item.FirstClick = true;
                }
                // TopRow and BottomRow here read this tile's own copy, which the loops above set
                // like every other tile's.
                if (BottomRow >= (deviceCount - 1))
                {
                    foreach (var item in list)
                    {
                        item.BottomRow = deviceCount - 1;
                    }
                    NextPageVis(false);
                }
                else
                {

                    NextPageVis(true);


                }
                PrePageVis(true);
                #endregion
            }
            // The running batch is cancelled; the new source is stored on the controller and also
            // passed to RunLoadLive below.
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay?.Cancel();
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay = new CancellationTokenSource();
            CancellationTokenSource cancellationTokenSource = MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay;

            List<LivePlayData> livePlayDatas = new List<LivePlayData>();
            int i = 0;
            if (isPre)
            {
                List<ViewModels.CameraItemVM> newCameraItems = new List<ViewModels.CameraItemVM>();
                // Walks the window bottom up. A device already shown in a locked tile is skipped
                // and the window grows by one row upward, so the free tiles still get freeTileCount
                // devices.
                for (int j = BottomRow; j >= TopRow; j--)
                {
                    try
                    {
                        // Skipping a locked device widens the window by one row upward. If it was
                        // the bottom row itself, the bottom moves up as well, so the slice still
                        // yields freeTileCount devices.
                        if (lockuids.Contains(playableDevices[j].id))
                        {
                            foreach (var item in list)
                            {
                                item.TopRow -= 1;
                            }

                            if (j == BottomRow)
                            {
                                foreach (var item in list)
                                {
                                    item.BottomRow -= 1;
                                }
                            }
                            continue;
                        }

                        LivePlayData livePlayData = new LivePlayData();
                        livePlayData.playCode = 1;
                        // Moves i past locked tiles to the next free tile index. Example: with
                        // tiles 0 and 1 locked, the first device gets squaredIndex 2 and i becomes
                        // 3.
                        for (int k = i; k < num; k++)
                        {
                            var tile = MultiLivePlayersCtr.Current.GetPlayBlockItem(k);
                            if (!tile.IsLock)
                            {
                                break;
                            }
                            i += 1;
                        }
                        newCameraItems.Add(playableDevices[j]);
                        livePlayData.squaredIndex = i++;
                        livePlayDatas.Add(livePlayData);
                        // Stops once the last tile index in the layout has been filled.
                        if (i > num - 1)
                            break;


                    }
                    catch (Exception ex)
                    {
                        // Rows past either end of the device list throw out of range here. The
                        // error is logged and the walk continues with the next row.
                        LogHelper.WriteLog("快播翻页翻上一页存在错误" + ex.Message, LogType.ERROR);
                    }

                }

                // Devices were gathered bottom up, so they are assigned in reverse to keep screen
                // order. Example: rows 17 down to 9 give newCameraItems[0] = row 17, and tile slot
                // 0 receives newCameraItems[8], which is row 9.
                for (int x = 0; x < livePlayDatas.Count(); x++)
                {
                    if ((livePlayDatas.Count() - 1 - x) < newCameraItems.Count() && (livePlayDatas.Count() - 1 - x) >= 0)
                    {
                        livePlayDatas[x].deviceItem = newCameraItems[livePlayDatas.Count() - 1 - x];
                    }

                }

            }
            else
            {
                for (int j = TopRow; j <= BottomRow; j++)
                {
                    try
                    {
                        // Mirror of the upward case: a locked device pushes the bottom down by one
                        // row, and the top as well when it was the first row.
                        if (lockuids.Contains(playableDevices[j].id))
                        {
                            foreach (var item in list)
                            {
                                item.BottomRow += 1;
                            }
                            if (j == TopRow)
                            {
                                foreach (var item in list)
                                {
                                    item.TopRow += 1;
                                }
                            }
                            continue;
                        }





                        LivePlayData livePlayData = new LivePlayData();
                        livePlayData.deviceItem = playableDevices[j];
                        livePlayData.playCode = 1;
                        for (int k = i; k < num; k++)
                        {
                            var tile = MultiLivePlayersCtr.Current.GetPlayBlockItem(k);
                            if (!tile.IsLock)
                            {
                                break;
                            }
                            i += 1;
                        }
                        livePlayData.squaredIndex = i++;

                        livePlayDatas.Add(livePlayData);
                        if (i > num - 1)
                            break;


                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("快播翻页翻下一页存在错误" + ex.Message, LogType.ERROR);

                    }

                }
            }


            // deviceCount is passed with the batch. The token was cancelled and replaced above, so
            // a quicker flip aborts this load.
            LiveMgr.RunLoadLive(livePlayDatas, deviceCount, cancellationTokenSource);//快播  开始
        }
        /// <summary>
        /// 唤醒状态请求次数
        /// </summary>
        private static int iDefaultAovStatusCount = 10;
        /// <summary>
        /// 是否为AOV设备
        /// </summary>
        private bool _IsAOV;
        public bool IsAOV
        {
            get => _IsAOV;
            set
            {
                _IsAOV = value;
                OnPropertyChanged(() => IsAOV);
            }
        }
        /// <summary>
        /// 是否锁定
        /// </summary>
        private bool _IsLock;
        public bool IsLock
        {
            get => _IsLock;
            set
            {
                _IsLock = value;
                OnPropertyChanged(() => IsLock);
            }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        public void InitControl()
        {
            // Sizes the overlay for the layout mode: exactly 16 gives a 48 px loading image and 12
            // pt text, above 16 gives 36 px and 12 pt, and below 16 gives 64 px and 14 pt. The
            // size check skips the rewrite when the image already has that size, and the intercom
            // grid is collapsed on every call.
            int num = MultiLivePlayersCtr.Current.Mode;

            this.LayerItem.grIntercom.Visibility = Visibility.Collapsed;
            if (num >= 16)
            {
                if (num == 16)
                {
                    if (this.LayerItem.imgLoading.Height != 48)
                    {
                        this.LayerItem.imgLoading.Height = this.LayerItem.imgLoading.Width = 48;
                        this.LayerItem.TimeSP.Orientation = Orientation.Vertical;
                        this.LayerItem.tNetTips.FontSize = this.LayerItem.tTips.FontSize = this.LayerItem.tDeviceName.FontSize = 12;
                    }
                }
                else
                {
                    if (this.LayerItem.imgLoading.Width != 36)
                    {
                        this.LayerItem.imgLoading.Height = this.LayerItem.imgLoading.Width = 36;
                        this.LayerItem.TimeSP.Orientation = Orientation.Vertical;
                        this.LayerItem.tNetTips.FontSize = this.LayerItem.tTips.FontSize = this.LayerItem.tDeviceName.FontSize = 12;
                    }
                }
            }
            else
            {
                if (this.LayerItem.imgLoading.Width != 64)
                {
                    this.LayerItem.imgLoading.Height = this.LayerItem.imgLoading.Width = 64;
                    this.LayerItem.TimeSP.Orientation = Orientation.Vertical;
                    this.LayerItem.tNetTips.FontSize = this.LayerItem.tTips.FontSize = this.LayerItem.tDeviceName.FontSize = 14;
                }
            }
        }

        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="obj"></param>
        private void SnapShot(object obj)
        {
            // Logs the action code for the role prefix, then takes the snapshot as a direct call
            // would.
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0205", "实时视频_截图");
                    break;
                case "02":
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0203", "实时视频_截图");
                    break;
            }

            SnapShot();         
        }

        /// <summary>
        /// 开启录像
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchRecoredVideo(object obj)
        {

            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0206", "实时视频_录制");
                    break;
                case "02":
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0204", "实时视频_录制");
                    break;
            }
            // The returned task is not awaited; the permission check and the toggle run on their
            // own.
            CheckAccessThenSwitchRecord();
        }
        /// <summary>
        /// 开启录像
        /// </summary>
       public async Task<bool> CheckAccessThenSwitchRecord() {
            // Without record permission a message is shown on the UI thread and false is returned
            // without touching the recorder.
            if (!this.IsSupportRecord)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox_Ext.Show("企业主给您分配该设备时未授权录像权限，您无法使用录像功能");
                });
                return await Task.Run(() => false);
            }
            return await SwitchRecordVideo();

        }
        /// <summary>
        /// 开启语音对讲
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchVoiceIntercom(object obj)
        {
            // Without intercom permission a message is shown. Otherwise the toggle task is started
            // without awaiting it.
            if (!this.IsVoiceIntercomPer)
            {
                MessageBox_Ext.Show("企业主给您分配该设备时未授权语音对讲权限，您无法使用对讲功能");
                return;
            }
            SwitchIntercom(Id);
        }

        /// <summary>
        /// 视频锁定与取消锁定
        /// </summary>
        /// <param name="obj"></param>
        public void VideoLockPlay(object obj)
        {

        }

        /// <summary>
        /// 开启云台控制
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchCameraPanEnable(object obj)
        {
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0209", "实时视频_云台");
                    break;
                case "02":
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0207", "实时视频_云台");
                    break;
            }
            // Devices with fwVersion 2 or 3 need a pan ability string in the tree entry first; an
            // empty string stops here with a retry message.
            var item = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
            if (item != null)
            {
                if (item.fwVersion == 2 || item.fwVersion == 3)
                {
                    //刷新最新的设备,可能之前的设备为空
                    if (string.IsNullOrWhiteSpace(item.ptzAbility))
                    {
                        MessageBox_Ext.Show("未获取到设备能力集，请稍后重试");
                        return;
                    }
                }
            }
         

            if (PlayInfo != null)
            {
                // Pan and speed permission are re-read from the device tree. The events then name
                // the device, show the pan bar, hide the two other bars and set the speed slider.
                PlayInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(PlayInfo.uid, PlayInfo.treeType);
                PlayInfo.IsSupportYuntaiSpeed = DeviceTreeFunction.CanSpeedControlNew(PlayInfo.uid, PlayInfo.treeType, PlayInfo.deviceSource);
            }
            EventMgr.TriggerEvent(EventId.NotifyYuntaiDeviceNameChanged, PlayInfo.currentDevice);
            EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow);
            EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);
            EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
            EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);
            if (PlayInfo.IsSupportYuntaiSpeed)
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true);

            }
            else
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, false);

            }

            MultiLivePlayersCtr.Current.ShowCameraPan(LayerItem.isFullScreen);
        }

        /// <summary>
        /// 开启变倍变倍控制
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchFocusZoomPanEnable(object obj)
        {
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0208", "实时视频_变焦变倍");
                    break;
                case "02":
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0206", "实时视频_变焦变倍");
                    break;
            }
            // Needs either focalFlag or zoomFlag from the tree entry. A missing entry leaves both
            // blank and shows the retry message.
            var item = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
            if (string.IsNullOrWhiteSpace(item?.focalFlag))
            {
                if (string.IsNullOrWhiteSpace(item?.zoomFlag))
                {
                    MessageBox_Ext.Show("未获取到设备能力集，请稍后重试");
                    return;
                }
            }


            if (PlayInfo != null)
            {
                PlayInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(PlayInfo.uid, PlayInfo.treeType);
                PlayInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(PlayInfo.uid, PlayInfo.treeType);
            }
            EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow);
            EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);
            EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
            EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);
            MultiLivePlayersCtr.Current.ShowFocusZoomPan(LayerItem.isFullScreen);
        }

        /// <summary>
        /// 开启变倍变倍控制
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchFocusZoomAndCameraPanEnable(object obj)
        {
            var item = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
            if (string.IsNullOrWhiteSpace(item?.focalFlag))
            {
                if (string.IsNullOrWhiteSpace(item?.zoomFlag))
                {
                    MessageBox_Ext.Show("未获取到设备能力集，请稍后重试");
                    return;
                }
            }

            if (PlayInfo != null)
            {
                PlayInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(PlayInfo.uid, PlayInfo.treeType);
                PlayInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(PlayInfo.uid, PlayInfo.treeType);
                PlayInfo.IsSupportYuntaiSpeed = DeviceTreeFunction.CanSpeedControlNew(PlayInfo.uid, PlayInfo.treeType, PlayInfo.deviceSource);
            }

            // In this combined version the bar is shown and the other bars hidden before the pan
            // ability check below. A device lacking pan ability therefore keeps the combined bar
            // but skips the speed toggle and ShowFocusZoomAndPtzPan.
            EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow);
            EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);
            EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
            EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);

            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0209", "实时视频_云台");
                    break;
                case "02":
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0207", "实时视频_云台");
                    break;
            }
            if (item != null)
            {
                if (item.fwVersion == 2 || item.fwVersion == 3)
                {
                    //刷新最新的设备,可能之前的设备为空
                    if (string.IsNullOrWhiteSpace(item.ptzAbility))
                    {
                        MessageBox_Ext.Show("未获取到设备能力集，请稍后重试");
                        return;
                    }
                }
            }


            if (PlayInfo != null)
            {
                PlayInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(PlayInfo.uid, PlayInfo.treeType);
            }

            if (PlayInfo.IsSupportYuntaiSpeed)
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true);

            }
            else
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, false);

            }
            MultiLivePlayersCtr.Current.ShowFocusZoomAndPtzPan(LayerItem.isFullScreen);
        }

        /// <summary>
        /// 语音播报开关
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchVoiceCallOnoff(object obj)
        {
            SwitchVoiceIntercom(null);
        }

        /// <summary>
        /// 定位
        /// </summary>
        public void LocateToTree()
        {
            SquaredAction.NotifyLeftListToExpandTree(PlayInfo.uid);
        }

        private void ArMapExcute(object obj)
        {
            RalnoRiaArMapWindow ralnoRiaArMapWindow = new RalnoRiaArMapWindow(PlayInfo?.uid);
            // A new AR map window is built for this uid, and its click handler is invoked with
            // null arguments to run its action.
            ralnoRiaArMapWindow.brARmap_MouseLeftButtonUp(null, null);
        }

        private void TreeFireExcute(object obj)
        {
            RalnoRiaTreeFireWindow ralnoRiaArMapWindow = new RalnoRiaTreeFireWindow();
            ralnoRiaArMapWindow.brTreeFireApp_MouseLeftButtonUp(null, null);
        }

        /// <summary>
        /// 唤醒设备
        /// </summary>
        /// <param name="obj"></param>
        private void WakeupExcute(object obj)
        {
            // Wake: hide the button, send the wake request, then poll the status up to
            // iDefaultAovStatusCount times.
            FirstClick = true;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("隐藏唤醒按钮", () =>
            {
                HideWakeupUi();
            });
            WakeupDevice();
            GetCurrentWakeupStatus(iDefaultAovStatusCount);
        }

        /// <summary>
        /// 获取唤醒状态
        /// </summary>
        /// <param name="iReserve">iReserve</param>
        private void GetCurrentWakeupStatus(int iReserve)
        {
            App.Current.Dispatcher.Invoke(() =>
            {
                // Polling ends when no tries remain: the menu is re-enabled and the wake button
                // shown again, or hidden during patrol.
                if (0 >= iReserve)
                {
                    NeedWakeupUpdateContextMenuEnable();
                    if (LivePatrol.IsPlayPatroling)
                    {
                        HideWakeupUi();
                    }
                    else
                    {
                        ShowWakeUi();
                    }
                    return;
                }
                else
                {
                    Dictionary<string, string> req = new Dictionary<string, string>();
                    List<string> ids = new List<string>();
                    ids.Add(PlayInfo.uid);
                    var deviceRequest = new RequestDevice2();
                    deviceRequest.deviceIds = ids;
                    var reqParam = JsonConvert.SerializeObject(deviceRequest);
                    req.Add("reqParam", reqParam);
                    // The listener is added before each request and removed when a matching reply
                    // arrives. The callback arguments carry this tile, the uid and the remaining
                    // count, which OnBatchGetDidStatus reads at indexes 1 to 3.
                    EventMgr.AddListener(S_BatchGetDidStatus._ID, new EventCallBack(OnBatchGetDidStatus));
                    HttpMgr.SendPost(S_BatchGetDidStatus._ID, S_BatchGetDidStatus._URL, req,
                        new object[] { this,PlayInfo.uid, iReserve});
                }
            });
        }

        private void OnBatchGetDidStatus(object pArg)
        {
            App.Current.Dispatcher.Invoke(() =>
            {
                object[] arr = pArg as object[];
                // A reply must have four entries, name this tile and match the current uid;
                // anything else is dropped, including replies meant for other tiles.
                if (arr == null 
                || arr.Length != 4
                || this != arr[1]
                || string.IsNullOrEmpty(PlayInfo?.uid) 
                || PlayInfo?.uid != arr[2].ToString())
                {
                    return;
                }
                
                try
                {
                    EventMgr.RemoveListener(S_BatchGetDidStatus._ID, new EventCallBack(OnBatchGetDidStatus));

                    // Errors such as a missing data block or an empty status list are swallowed by
                    // the catch below.
                    S_BatchGetDidStatus didStatusReply = arr[0] as S_BatchGetDidStatus;
                    if (didStatusReply == null)
                    {
                        return;
                    }

                    // Status 1, awake: hide the button and, when the open came from a click, fetch
                    // the stream url.
                    if (didStatusReply.data.batchGetDidStatus[0].status == 1)//设备唤醒状态
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏唤醒按钮",()=>{
                            HideWakeupUi();
                            if (FirstClick)
                            {
                                LivePlayHelper.GetInstance().GetMediaUrl(this);
                            }
                        });
                    }
                    else if (didStatusReply.data.batchGetDidStatus[0].status == 0)//设备休眠状态
                    {
                        // Status 0, asleep: back off one step, show the offline state and let the
                        // reconnect timer retry.
                        if (TSIndex == TimerInterval.wait5Sec)
                        {
                            TSIndex = TimerInterval.wait1Min;
                        }
                        else if (TSIndex == TimerInterval.wait1Min)
                        {
                            TSIndex = TimerInterval.wait2Min;
                        }
                        else
                        {
                            TSIndex = TimerInterval.wait5Min;
                        }

                        m_lastPlayerState = PlayerStateTypeEnum.PW_NetworkOffLine;
                        m_IsStateKeepQuieq = true;
                        VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_NetworkOffLine);
                        SetReconnectTimer(true);
                        

                    }
                    else//当是第二个获取状态时默认显示唤醒按钮
                    {                 
                        // Any other status is queued through the UI helper with 1000. The first
                        // poll, count 10, resends the wake request, and each poll re-queries with
                        // one less. Starting from 10, at most ten queries are made before the
                        // count reaches 0 and the button returns.
                        AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("请求休眠设备状态", () =>
                        {
                            var lastGetDidStatusCount = int.Parse(arr[3].ToString());
                            if (lastGetDidStatusCount == 10)
                            {
                                WakeupDevice();
                            }

                            GetCurrentWakeupStatus(lastGetDidStatusCount -= 1);
                        }, 1000);
                    }
                    
                }
                catch (Exception)
                {
                    
                }
            });
        }

        
        public void WakeupDevice()
        {
            // Asks for status "1" for this uid. The request is posted under
            // S_SetDeviceSwitchStatus._ID, the id OnDeviceSwitchStatus listens on.
            Dictionary<string, string> req = new Dictionary<string, string>();
            var deviceRequest = new RequestDevice3();
            deviceRequest.deviceId = PlayInfo.uid;
            deviceRequest.status = "1";
            var reqParam = JsonConvert.SerializeObject(deviceRequest);
            req.Add("reqParam", reqParam);
            HttpMgr.SendPost(S_SetDeviceSwitchStatus._ID, S_SetDeviceSwitchStatus._URL, req);
        }

        public void CallBackLiveMediaUrl(object pArgs)
        {
            // handled starts true and is cleared by HandleMediaUrlResp for replies that are not
            // this tile's. Only handled replies touch the timer.
            bool handled = true;
            var bNeedTimer = HandleMediaUrlResp(ref handled, pArgs);
            if (handled)
            {
                SetReconnectTimer(bNeedTimer);
            }
        }
        #endregion

        #region  请求服务端网络返回


        public void CallBackGatherStateInfo(object pArg)
        {
            if (pArg == null || PlayInfo == null)
            {
                return;
            }
            object[] replyArgs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo deviceInfo = replyArgs[0] as IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo;
            string uid = replyArgs[1] as string;

            // A blank uid in the reply is accepted as this tile's.
            if (!string.IsNullOrWhiteSpace(uid) && PlayInfo != null && uid != PlayInfo.uid)
            {
                return;
            }
            if (deviceInfo.code == 0 && deviceInfo.data != null && deviceInfo.data.Length > 0)
            {


                // Only the first data entry is read. A present fwVersion overwrites PlayInfo, and
                // cascade platform type 1 turns on the AR map and tree fire buttons on the UI
                // thread.
                if (deviceInfo.data[0].fwVersion.HasValue)
                {

                    PlayInfo.fwVersion = deviceInfo.data[0].fwVersion.Value;
                }
                if (deviceInfo.data[0].cascadePlatformType == 1)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("是否视融平台设备标识", () =>
                    {
                        IsArMap = true;
                        IsTreeFire = true;
                    });

                }
            }
        }
        /// <summary>
        /// 获取增加水印配置
        /// </summary>
        /// <param name="pArgs"></param>
        public void CallBackQryDevicePerGot(object pArgs)
        {
            object[] replyArgs = pArgs as object[];
            // Replies for other devices are ignored by comparing index 1 with PlayInfo.uid.
            if (PlayInfo.uid != replyArgs[1] as string)
            {
                return;
            }
            S_QryDevicePerBeforeLive reply = replyArgs[0] as S_QryDevicePerBeforeLive;
            QryDevicePerDto qryDevicePer = reply.data;

            if (reply.code != 0)
            {
                // Outside patrol, an error code other than -1 shows the message and closes the
                // tile. During patrol, or for -1, the tile shows busy with the reply text, and
                // codes other than -1 also close temporarily while keeping PlayInfo.
                if (!LivePatrol.IsPlayPatroling && reply.code != -1)
                {
                    NetDataCommon.ShowNetMsg(reply);
                    //关闭界面;
                    CloseView();
                }
                else
                {
                    if (reply.code != -1)
                    {
                        CloseViewTemp();
                    }
                    NetResult = reply.msg;
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PW_DeviceBusy);
                }
                EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, false);
                return;
            }
            if (qryDevicePer == null)
            {
                EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, false);
                return;
            }

            // Each permission value of 1 or -1 grants and any other value denies. aiServicePer
            // arrives as text and is compared with "1" and "-1".
            this.MarkContent = Regex.Replace(RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
            IsShowWaterMark = (qryDevicePer.playWaterPer == 1 || qryDevicePer.playWaterPer == -1);
            IsCutWaterMark = (qryDevicePer.cutWaterPer == 1 || qryDevicePer.cutWaterPer == -1);
            IsSupportRecord = (qryDevicePer.recordPer == 1 || qryDevicePer.recordPer == -1);
            IsVoiceIntercomPer = (qryDevicePer.voiceIntercomPer == 1 || qryDevicePer.voiceIntercomPer == -1);
            IsSdOrRecordPer = (qryDevicePer.sdOrRecordPer == 1 || qryDevicePer.sdOrRecordPer == -1);
            IsIfEnabled = (qryDevicePer.ifEnabled == 1 || qryDevicePer.ifEnabled == -1);
            IsAiServicePer = (qryDevicePer.aiServicePer == "1" || qryDevicePer.aiServicePer == "-1");

            // Role type 4 outside its allowed time closes the tile, and the message is shown only
            // outside patrol.
            if (DrareTra.LoginUserModel.roleType == 4 && !IsIfEnabled)
            {
                EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, false);
                CloseView();

                if (LivePatrol.IsPlayPatroling)
                {
                    return;
                }
                else
                {
                    MessageBox_Ext.Show("当前时间不在企业主给你分配该设备时的可用时间段内，您无法使用");
                    return;

                }
               
            }
        }

        public void CallBackGBAbilityGot(object pArgs)
        {
            object[] replyArgs = pArgs as object[];
            if (PlayInfo.uid != replyArgs[1] as string)
            {
                return;
            }
            var reply = replyArgs[0] as IModelDataHandle.NetData.CloudEyes.S_GetGDDeviceAbility;

            if (reply.code != 0)
            {
                return;
            }
            // Voice call and speed support come from cameraInfo. The flags below are assigned in
            // two passes, and the second pass gives the final values.
            IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(reply.data?.cameraInfo?.voiceBroadcast); // 语音对讲 
            PlayInfo.IsSupportYuntaiSpeed = reply.data?.cameraInfo?.ptzInfo?.speedAbility == "1";



            var PTZAbility = "";
            // Sources other than 20, 6, 7, 8 and 11 take voice support from voicePlayAbility, the
            // others from voiceBroadcast. The chosen text is kept in PTZAbility and later written
            // to the tree entry as voicePlayFlag.
            if (PlayInfo?.deviceSource != "20" && PlayInfo?.deviceSource != "6" && PlayInfo?.deviceSource != "7" && PlayInfo?.deviceSource != "8" && PlayInfo?.deviceSource != "11")
            {
                IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(reply.data?.cameraInfo?.voicePlayAbility);
                PTZAbility = reply.data?.cameraInfo?.voicePlayAbility;
            }
            else
            {
                IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(reply.data?.cameraInfo?.voiceBroadcast);
                PTZAbility = reply.data?.cameraInfo?.voiceBroadcast;
            }

            IsSupportZoomIn = DeviceTreeFunction.CanPtzControl(reply.data?.cameraInfo?.ptzInfo.zoomAbility);
            IsSupportPtz = DeviceTreeFunction.CanPtzControl(reply.data?.cameraInfo?.ptzInfo.panAbility);
            IsSupportZoomAndPtz =IsSupportPtz && IsSupportZoomIn;

            this.ChannelAblity = reply.data?.cameraInfo?.channelAbility ?? 0;
            // When both pan and zoom are supported, the separate flags are cleared so only the
            // combined control shows; otherwise the combined bar is hidden.
            if (IsSupportZoomAndPtz)
            {
                IsSupportZoomIn = false;
                IsSupportPtz = false;
            }
            else
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);//如果都有 显示一体机气泡
            }
            
                            
            if (PlayInfo?.deviceSource != "20" && PlayInfo?.deviceSource != "6" && PlayInfo?.deviceSource != "7" && PlayInfo?.deviceSource != "8" && PlayInfo?.deviceSource != "11")
            {
                IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(reply?.data.cameraInfo?.voicePlayAbility);
            }

            // Final zoom support is tilt or zoom ability, joined with the non-short-circuit |, so
            // both checks are evaluated.
            IsSupportZoomIn = DeviceTreeFunction.CanPtzControl(reply?.data.cameraInfo?.ptzInfo.tiltAbility)
 | DeviceTreeFunction.CanPtzControl(reply?.data.cameraInfo?.ptzInfo.zoomAbility);
            IsSupportPtz = DeviceTreeFunction.CanPtzControl(reply?.data.cameraInfo?.ptzInfo.panAbility);
            IsSupportZoomAndPtz = IsSupportPtz && IsSupportZoomIn;
            this.ChannelAblity = reply.data?.cameraInfo?.channelAbility ?? 0;
            if (IsSupportZoomAndPtz)
            {
                IsSupportZoomIn = false;
                IsSupportPtz = false;
            }
            else
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);//如果都有 显示一体机气泡
            }



            // Abilities are written back to the device tree entry: tilt becomes zoomFlag, zoom
            // becomes focalFlag and pan becomes ptzAbility. The entry's speed text then sets
            // IsSupportYuntaiSpeed, replacing the value set earlier.
            var item = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
            if (item != null)
            {
                item.zoomFlag = reply.data?.cameraInfo?.ptzInfo?.tiltAbility;
                item.focalFlag = reply.data?.cameraInfo?.ptzInfo?.zoomAbility;
                item.ptzAbility = reply.data?.cameraInfo?.ptzInfo?.panAbility;
                item.voicePlayFlag = PTZAbility;
                item.speedAbility = reply.data?.cameraInfo?.ptzInfo?.speedAbility;
                item.channelAbility = reply.data?.cameraInfo?.channelAbility ?? 0;
                PlayInfo.IsSupportYuntaiSpeed = string.Equals(item.speedAbility, "1");
            }

            if (PlayInfo.IsSupportYuntaiSpeed)
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, PlayInfo.IsSupportYuntaiSpeed);

            }
            else
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, false);

            }
        }


        public void CallBackAbilityGot(object pArgs)
        {
            object[] replyArgs = pArgs as object[];
            if (PlayInfo?.uid != replyArgs[1] as string)
            {
                return;
            }

            var reply = replyArgs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbilityBeforeLive;

            if (reply.code != 0)
            {
                return;
            }
            // Only the first device entry is read. Voice support comes from voicePlayFlag except
            // for sources 20, 6, 7, 8 and 11, where it keeps its previous value.
            IModelDataHandle.ResponseModel.NetDataDeviceAbility dev = reply.deviceList[0];

            if (PlayInfo?.deviceSource != "20" && PlayInfo?.deviceSource != "6" && PlayInfo?.deviceSource != "6" && PlayInfo?.deviceSource != "7" && PlayInfo?.deviceSource != "8" && PlayInfo?.deviceSource != "11")
            {
                IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(dev.voicePlayFlag);
            }

            IsSupportZoomIn = DeviceTreeFunction.CanPtzControl(dev.zoomFlag) | DeviceTreeFunction.CanPtzControl(dev.focalFlag);
            IsSupportPtz = DeviceTreeFunction.CanPtzControl(dev.ptzAbility);
            IsSupportZoomAndPtz =IsSupportPtz && IsSupportZoomIn;
            // deviceStatus 0 marks the layer as Illegal.
            LayerItem.Illegal = dev.deviceStatus == 0;
            this.ChannelAblity = dev.channelAbility;
            if (IsSupportZoomAndPtz)
            {
                IsSupportZoomIn = false;
                IsSupportPtz = false;
            }
            else
            {
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);//如果都有 显示一体机气泡
            }
            var item = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
            if (item != null)
            {
                // The same fields are copied into the tree entry, where the pan and zoom commands
                // later check them.
                item.channelAbility = dev.channelAbility;
                item.deviceStatus = dev.deviceStatus;
                item.focalFlag = dev.focalFlag;
                item.ptzAbility = dev.ptzAbility;
                item.voicePlayFlag = dev.voicePlayFlag;
                item.zoomFlag = dev.zoomFlag;
            }
        }

        /// <summary>
        /// 设备能力集回调
        /// </summary>
        /// <param name="pArg"></param>
        public void OnDeviceAbility2(object pArg)
        {
            #region 默认校验

            if (pArg == null)
            {
                return;
            }

            object[] objects = pArg as object[];
            if (objects == null)
            {
                return;
            }

            S_GetDeviceAbility2 abilityReply = objects[0] as S_GetDeviceAbility2;
            if (PlayInfo?.uid != objects[1] as string)
            {

                return;
            }
            if (abilityReply == null)
            {
                return;
            }

            #endregion

            try
            {
                // All handling runs later on the UI thread, so the catch below only covers
                // queuing. Each entry with aovAbility 1 loads config, network info and the last
                // play type and marks the tile as AOV.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("OnDeviceAbility2",()=>{
                    if (abilityReply.data != null && abilityReply.data.getDeviceAbility2 != null && abilityReply.data.getDeviceAbility2.Count > 0)
                    {
                        foreach (GetDeviceAbility2 info in abilityReply.data.getDeviceAbility2)
                        {
                            if (info.ai != null && info.ai.aovAbility == 1)
                            {
                                LivePlayHelper.GetInstance().GetDeviceConfig2(this);
                                LivePlayHelper.GetInstance().GetNetInfo(this);
                                // 获取上次的播放类型，如主次码流，4K等
                                this.LayerItem.getLastPlayType();
                                IsAOV = true;
                                // Without a click the tile only shows the wake button and releases
                                // the wait in HandleMediaUrlResp. The return leaves the whole
                                // queued action and skips any later entries.
                                if (!FirstClick)
                                {
                                    NeedWakeupUpdateContextMenuEnable();
                                    ShowWakeUi();
                                    LivePlayHelper.GetInstance().CallBackGetDeviceAbility2 = true;
                                    return;
                                }
                                // 显示唤醒按钮
                                if (info.deviceInfo.awakeAbility != 0)
                                {
                                    GetCurrentWakeupStatus(iDefaultAovStatusCount);
                                }
                                else
                                {
                                    HideWakeupUi();
                                    IsAOV = false;
                                }
                            }
                            else
                            {
                                HideWakeupUi();
                                IsAOV = false;
                            }
                        }
                    }
                    // Code 10002 shows the account message. Each return path of the action sets
                    // CallBackGetDeviceAbility2, so that the wait loop in HandleMediaUrlResp can
                    // finish.
                    if (abilityReply.code == 10002)
                    {

                        NetDataCommon.ShowNetMsg(abilityReply);
                        LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(abilityReply, false), LogType.FATAL);
                        LivePlayHelper.GetInstance().CallBackGetDeviceAbility2 = true;
                        return;
                    }
                    LivePlayHelper.GetInstance().CallBackGetDeviceAbility2 = true;
                },DispatcherPriority.Background);
                
            }
            catch (Exception)
            {
                              
            }
        }
        #endregion

        /// <summary>
        /// 获取当前设备网络信号
        /// </summary>
        /// <param name="pArg"></param>
        public void CallBackGetNetInfo(object pArg)
        {
            #region 默认校验信息
            if (pArg == null)
            {
                return;
            }

            object[] objs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.S_GetNetInfo netInfo = objs[0] as IModelDataHandle.NetData.CloudEyes.S_GetNetInfo;
            string uid = objs[1] as string;
            if (netInfo == null)
            {
                return;
            }
            // Arguments are [reply, uid]. A reply for another uid is ignored, and a non-zero code
            // shows the server message.
            if (PlayInfo?.uid != uid)
            {
                return;
            }
            if (netInfo.code != 0)
            {
                NetDataCommon.ShowNetMsg(netInfo);
                return;
            }
            #endregion

            try
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取信号",()=>{
                    // Signal 0 shows one bar, below 30 two bars, below 70 three bars, and anything
                    // else full bars; 45 gives three bars.
                    if (netInfo.data.getNetInfo.Count > 0 && netInfo.data.getNetInfo[0] != null)
                    {
                        if (netInfo.data.getNetInfo[0].signal == 0)
                        {
                            SignalImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_1signal.png", UriKind.RelativeOrAbsolute));

                        }
                        else if (netInfo.data.getNetInfo[0].signal < 30)
                        {
                            SignalImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_2signal.png", UriKind.RelativeOrAbsolute));

                        }
                        else if (netInfo.data.getNetInfo[0].signal < 70)
                        {
                            SignalImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_3signal.png", UriKind.RelativeOrAbsolute));

                        }
                        else
                        {
                            SignalImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_fullsignal.png", UriKind.RelativeOrAbsolute));

                        }
                    }
                },DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("获取设备挂靠详情" + e.Message, LogType.ERROR);
            }

        }

        /// <summary>
        /// 获取电量
        /// </summary>
        /// <param name="pArg"></param>
        public void CallBackGetDeviceConfig(object pArg)
        {
            #region 默认数据校验

            if (pArg == null)
            {
                return;
            }

            object[] objs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2 deviceConfig = objs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceConfig2;
            string uid = objs[1] as string;
            if (deviceConfig == null)
            {
                return;
            }
            if (PlayInfo?.uid != uid)
            {
                return;
            }
            if (deviceConfig.code != 0)
            {
                NetDataCommon.ShowNetMsg(deviceConfig);

                return;
            }
            #endregion

            try
            {
                #region 头部信息填充
                // Only the first config entry is read. Power shows as text plus an icon: below 20
                // limited, below 40 low, below 80 mid, up to 100 full, so 35 gives the low icon.
                // Values above 100 keep the previous icon.
                if (deviceConfig.data.getDeviceConfig2[0].deviceInfo != null)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取电量",()=>{
                        this.PowerLevel = deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel + "%";

                        if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) < 20)
                        {
                            LimmitedpowerImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_limmitedpower.png", UriKind.RelativeOrAbsolute));

                        }
                        else if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) < 40)
                        {
                            LimmitedpowerImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_lowpower.png", UriKind.RelativeOrAbsolute));

                        }
                        else if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) < 80)
                        {
                            LimmitedpowerImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_midpower.png", UriKind.RelativeOrAbsolute));

                        }
                        else if (Convert.ToInt32(deviceConfig.data.getDeviceConfig2[0].deviceInfo.powerLevel) <= 100)
                        {
                            LimmitedpowerImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/LivePlay/ICON_fullpower.png", UriKind.RelativeOrAbsolute));

                        }
                    },DispatcherPriority.Background);
                    
                }
                #endregion

            }
            catch (Exception e)
            {
                LogHelper.WriteLog("CallBackGetDeviceConfig：" + e.Message, LogType.ERROR);
            }
        }
        #region 性能埋点
        public bool SupportDebugInfo
        {
            get { return _SupportDebugInfo; }
            set { _SupportDebugInfo = value; OnPropertyChanged(() => SupportDebugInfo); }
        }
        /// <summary>
        /// Starts from the layout mode at construction time: modes 1, 4 and 9 allow the debug
        /// overlay.
        /// </summary>
        private bool _SupportDebugInfo = (MultiLivePlayersCtr.Current.Mode == 1 || MultiLivePlayersCtr.Current.Mode == 4 || MultiLivePlayersCtr.Current.Mode == 9);

        public bool ShowDebugInfo
        {
            get { return _ShowDebugInfo; }
            set { _ShowDebugInfo = value; OnPropertyChanged(() => ShowDebugInfo); }
        }

        private bool _ShowDebugInfo = false;

        public bool OnOffDebugInfo
        {
            get { return _OnOffDebugInfo; }
            // Assigning IsPlaying to itself re-runs SwitchDebugInfoTask, so the switch takes
            // effect at once.
            set { _OnOffDebugInfo = value; OnPropertyChanged(() => OnOffDebugInfo); IsPlaying = IsPlaying; }
        }
        private bool _OnOffDebugInfo = false;

        private System.Timers.Timer _debugInfoTimer = new System.Timers.Timer();
        /// <summary>
        /// Debug poll period in milliseconds.
        /// </summary>
        private int _debugInfoInterval = 3000;

        private void DebugInfoTask(object sender, ElapsedEventArgs e)
        {
            // The debug JSON is read from the player on the timer thread, then parsed and
            // formatted on the UI thread. Rates get three decimals, so 25 becomes "25.000 fps",
            // and a payload that fails to parse leaves the previous texts.
            var debugInfoJson = VlcPlayerCtl.VlcPlayer.GetDebugInfo();
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("刷新调试信息", () =>
            {
                try
                {
                    var debugInfo = JsonConvert.DeserializeObject<DebugInfo>(debugInfoJson);
                    ProtocolDesc = debugInfo.protocol;
                    ResolutionDesc = $"{debugInfo.resW}*{debugInfo.resH}";
                    DecodeRateDesc = $"{debugInfo.decodeFrameRate:0.000} fps";
                    PlayRateDesc = $"{debugInfo.playFrameRate:0.000} fps";
                    DropRateDesc = $"{debugInfo.dropRate:0.000}%";
                    VideoCodcDesc = debugInfo.videoCodcType;
                    AudioCodcDesc = debugInfo.audioCodcType;
                }
                catch { }

            });
        }

        /// <summary>
        /// 协议类型
        /// </summary>
        public string ProtocolDesc { get { return _ProtocolDesc; } set { _ProtocolDesc = value; OnPropertyChanged(() => ProtocolDesc); } }
        private string _ProtocolDesc = "";

        /// <summary>
        /// 分辨率
        /// </summary>
        public string ResolutionDesc { get { return _ResolutionDesc; } set { _ResolutionDesc = value; OnPropertyChanged(() => ResolutionDesc); } }
        private string _ResolutionDesc = "";

        /// <summary>
        /// 解码帧率
        /// </summary>
        public string DecodeRateDesc { get { return _DecodeRateDesc; } set { _DecodeRateDesc = value; OnPropertyChanged(() => DecodeRateDesc); } }
        private string _DecodeRateDesc = "";

        /// <summary>
        /// 播放帧率
        /// </summary>
        public string PlayRateDesc { get { return _PlayRateDesc; } set { _PlayRateDesc = value; OnPropertyChanged(() => PlayRateDesc); } }
        private string _PlayRateDesc = "";

        /// <summary>
        /// 丢帧率
        /// </summary>
        public string DropRateDesc { get { return _DropRateDesc; } set { _DropRateDesc = value; OnPropertyChanged(() => DropRateDesc); } }
        private string _DropRateDesc = "";

        /// <summary>
        /// 视频编码
        /// </summary>
        public string VideoCodcDesc { get { return _VideoCodcDesc; } set { _VideoCodcDesc = value; OnPropertyChanged(() => VideoCodcDesc); } }
        private string _VideoCodcDesc = "";

        /// <summary>
        /// 音频编码
        /// </summary>
        public string AudioCodcDesc { get { return _AudioCodcDesc; } set { _AudioCodcDesc = value; OnPropertyChanged(() => AudioCodcDesc); } }
        private string _AudioCodcDesc = "";

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get { return _DeviceName; } set { _DeviceName = value; OnPropertyChanged(() => DeviceName); } }
        private string _DeviceName = "";
        #endregion


        // members carried over from VlcPlayerBlockItemVM.2.cs, a repeat of this class left out of the build
        /// <summary>
        /// 关闭界面前的声音状态
        /// </summary>
        private bool IsCloseViewTemp = false;


        //记录视频查看器状态
        private bool _isVideoRecordTemp = false;
        //计算播放时长用，思路：播放时间总长=播放至关闭或停止时间之间的秒数，一旦设备停止播放，技术暂定。
        public static Dictionary<string, double> dtTdi = new Dictionary<string, double>();
        /// <summary>
        /// Play-time bookkeeping shared by all tiles and keyed by uid. MaskDicInfo resets a uid's
        /// entries when the device is opened.
        /// </summary>
        public static Dictionary<string, double> dtTd = new Dictionary<string, double>();
        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();
        public static Dictionary<string, DateTime> dtEnd = new Dictionary<string, DateTime>();
        /// <summary>
        /// 获取播放地址起始时间
        /// </summary>
        public DateTime GetPlayUrlTime;
        /// <summary>
        /// Takes the player as IVlcPlayerCtl and casts it to VlcPlayerPanelItem, so any other
        /// implementation throws InvalidCastException. This constructor registers the ability, GD
        /// ability and permission listeners, and the timer keeps System.Timers.Timer's default
        /// interval until TSIndex is assigned.
        /// </summary>
        public VlcPlayerBlockItemVM(IVlcPlayerCtl vlcCtl, VlcPlayerLayerItem layer)
        {
            VlcPlayerCtl = (VlcPlayerPanelItem)vlcCtl;
            LayerItem = layer;
            m_ReconnectTimer = new System.Timers.Timer();
            m_ReconnectTimer.AutoReset = true;
            m_ReconnectTimer.Elapsed += ReconnectTimer_Elapsed;

            VlcPlayerCtl.PlayerStateChanged += VlcPlayerCtl_PlayerStateChanged;
            VlcPlayerCtl.CallBackTrigger += VlcPlayerCtrl_CallBackTrigger;

            _deviceRequesterAddin = new DeviceRequesterAddin(this);
            _audioIntercomAddin = new AudioIntercomAddin(this);
            _videoToolAddin = new VideoToolAddin(this);
            _cameraPanControlAddin = new CameraPanControlAddin(this);
            _focusZoomPanControlAddin = new FocusZoomPanControlAddin(this);
            _videoToolAddin.RecordingProgress += _videoToolAddin_RecordingProgress;
            _videoToolAddin.RecordStateChanged += _videoToolAddin_RecordCompleted;
            _audioIntercomAddin.IntercomProgress += _audioIntercomAddin_IntercomProgress;

            InitCmds();
            EventMgr.AddListener(S_GetDeviceAbilityBeforeLive._ID, CallBackAblityGot);
            EventMgr.AddListener(S_GetGDDeviceAbility._ID, CallBackAblityGot2);
            EventMgr.AddListener(S_QryDevicePerBeforeLive._ID, CallBackQryDevicePerGot);
            // 1095版本对讲功能的逻辑 监听放再viewmodeBase ，1097版本 放这
            EventMgr.AddListener(EventId.AudioIntercomAddinTalkOpen, CallBackAudioIntercomAddinTalkOpen);
        }

        private void CallBackAblityGot(object pArgs)
        {
            try
            {
                // Arguments are [reply, uid]. The flags and Illegal are set synchronously on the
                // UI thread, and any exception, such as an empty device list, is swallowed.
                object[] arr = pArgs as Object[];
                if (PlayInfo == null) return;
                if (PlayInfo.uid != arr[1] as string) return;
                var data = arr[0] as S_GetDeviceAbilityBeforeLive;
                if (data.code != 0) return;
                var ablity = data.deviceList[0];
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(ablity.voicePlayFlag);
                    IsSupportZoomIn = DeviceTreeFunction.CanPtzControl(ablity.zoomFlag) | DeviceTreeFunction.CanPtzControl(ablity.focalFlag);
                    IsSupportPtz = DeviceTreeFunction.CanPtzControl(ablity.ptzAbility);
                    LayerItem.Illegal = ablity.deviceStatus == 0;
                    ChannelAblity = ablity.channelAbility;
                });
            }
            catch { }
        }
        private void CallBackAblityGot2(object pArgs)
        {
            try
            {
                // Only voice support is taken from the GD reply, from voiceBroadcast, and it is
                // set on the UI thread.
                object[] arr = pArgs as object[];
                if (PlayInfo == null) return;
                if (PlayInfo.uid != arr[1] as string) return;
                var data = arr[0] as S_GetGDDeviceAbility;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(data.data.cameraInfo.voiceBroadcast);
                });
            }
            catch { }
        }

        private void CallBackWaterMarkSwitch(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            Object[] objArr = pArgs as Object[];
            // Arguments are [reply, uid]. OSDSetAbility 1 hides the tile's device name and any
            // other value shows it. A missing feature set also shows the name and is logged.
            if (objArr != null && objArr.Length >= 2)
            {
                var abilitySwitch = objArr[0] as S_GetDeviceAbilitySwitch;
                var uid = objArr[1] as string;
                if (uid != PlayInfo?.uid)
                {
                    return;
                }
                if (abilitySwitch?.featureSet != null && abilitySwitch.featureSet.OSDSetAbility != null)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("视频水印开启，隐藏设备名称", () =>
                    {
                        if (abilitySwitch.featureSet.OSDSetAbility.Value == 1)
                        {
                            LayerItem.tDeviceName.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            LayerItem.tDeviceName.Visibility = System.Windows.Visibility.Visible;
                        }
                    });
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("视频水印叠加设备名称", () => { LayerItem.tDeviceName.Visibility = System.Windows.Visibility.Visible; });
                    LogHelper.WriteLog("获取设备水印失败,设备码：" + uid + ",返回内容：" + abilitySwitch?.ToString(), LogType.error);
                }
                // Code 10002 shows the account message. abilitySwitch is not null-checked here.
                if (abilitySwitch.code == 10002)
                {
                    // 账号异常，弹出登陆框，提示挤掉了。
                    // 发生后，客户端直接退出。 只要显示一次
                    NetDataCommon.ShowNetMsg(abilitySwitch);
                    LogHelper.WriteLog("S_GetDeviceAbilitySwitch接口请求异常！" + JsonHelper.JsonSerializerByObj(abilitySwitch, false), LogType.unkown);
                    return;
                }
            }
        }

        public void IsNeedReconnect()
        {
            // Reconnect is armed only when the recorded state still matches the player's current
            // state and that state is HasReConnected, Stopped or Ended.
            if (m_lastPlayerState == VlcPlayerCtl.PlayerStateType)
            {
                var tStateType = m_lastPlayerState;
                if (tStateType == PlayerStateTypeEnum.HasReConnected ||
                    tStateType == PlayerStateTypeEnum.Stopped ||
                     tStateType == PlayerStateTypeEnum.Ended)
                {
                    SetReconnectTimer(true);
                }
            }
        }


        /// <summary>
        /// 重播设备
        /// </summary>
        /// <param name="deviceUserInfo">VLC备份数据</param>
        public async Task OpenDevice(UserInfor deviceUserInfo)
        {
            // An active recording or intercom is ended first through CloseViewTemp, which also
            // marks the tile suspended. IsSuspend is cleared again below.
            if (_videoToolAddin.IsRecording || _audioIntercomAddin.IsOpened)
            {
                LogHelper.WriteLog("if (_videoToolAddin.IsRecording || _audioIntercomAddin.IsOpened)", LogType.error);
                CloseViewTemp(true);
            }
            // A blank uid stops the open here.
            if (string.IsNullOrWhiteSpace(deviceUserInfo?.uid))
            {
                LogHelper.WriteLog("if (string.IsNullOrWhiteSpace(deviceUserInfo?.uid))直接返回了.....", LogType.error);
                return;
            }
            if (!LivePatrol.IsPlayPatroling) LogHelper.WriteLog($"打开设备{deviceUserInfo?.uid}", LogType.warn);
            //点击某一个打开设备时先取消上一个打开设备操作
            if (_cancellationTokenSource != null)
            {
                // Cancels a pending reconnect task so that it cannot reopen the previous device.
                _cancellationTokenSource.Cancel();
            }
            // Statistics are reset, suspension lifted and PlayInfo replaced before any request is
            // sent, so the replies that arrive are matched against the new uid.
            MaskDicInfo(deviceUserInfo);
            IsSuspend = false;
            PlayInfo = deviceUserInfo;
            LayerItem.Dispatcher.Invoke(() =>
            {
                // The title is set synchronously on the layer's dispatcher.
                LayerItem.tDeviceName.Text = deviceUserInfo.currentDevice.Trim();//打开设备或录像设备时设置标题名称
                LayerItem.tDeviceName.Visibility = System.Windows.Visibility.Visible;
            });
            if (!LivePatrol.IsPlayPatroling) LogHelper.WriteLog($"宫格：{Id} 完成设置了标题：{deviceUserInfo.currentDevice.Trim()}", LogType.warn);
            string deviceSource = PlayInfo?.deviceSource;
            // Sources 6, 7, 8 and 11 use the GD ability request and the rest the standard one,
            // each sent to both the group and the custom device managers.
            if (deviceSource == "6" || deviceSource == "7" || deviceSource == "8" || deviceSource == "11")
            {

                GroupDataMgr.GetGDDeviceAbility(PlayInfo.uid);
                CusDeviceMgr.GetGDDeviceAbility(PlayInfo.uid);
            }
            else
            {
                GroupDataMgr.GetDeviceAbility(PlayInfo.uid);
                CusDeviceMgr.GetDeviceAbility(PlayInfo.uid);
            }
            // A disabled device, isDisable 1, is reported with status -3 and is not opened.
            if (deviceUserInfo.isDisable == 1)
            {
                SquaredAction.NotifyPlayingStatus(deviceUserInfo.uid, -3);
            }
            else
            {
                await OpenDevice(deviceUserInfo.uid, deviceUserInfo.treeType, deviceUserInfo.isPatrol);
            }
            if (!LivePatrol.IsPlayPatroling) LogHelper.WriteLog($"打开设备{deviceUserInfo?.uid}完成", LogType.warn);
        }
        /// <summary>
        /// 重置播放时长统计
        /// </summary>
        /// <param name="deviceUserInfo"></param>
        private void MaskDicInfo(UserInfor deviceUserInfo)
        {
            // The open time is recorded for the uid. Accumulated totals are zeroed and dtEnd is
            // reset to now only when an entry already exists. A null uid would make Dictionary
            // throw, so callers check the uid first.
            string uid = deviceUserInfo?.uid;
            if (!dtBegin.ContainsKey(uid))
            {
                dtBegin.Add(uid, DateTime.Now);
            }
            else
            {
                dtBegin[uid] = DateTime.Now;
            }
            if (dtEnd.ContainsKey(uid))
            {
                dtEnd[uid] = DateTime.Now;
            }
            if (dtTd.ContainsKey(uid))
            {
                dtTd[uid] = 0d;
            }
            if (dtTdi.ContainsKey(uid))
            {
                dtTdi[uid] = 0d;
            }
        }
        public void GetDeviceAbilitySwitch()
        {
            if (PlayInfo != null)
            {
                // Requests the OSD feature set for the uid and passes the uid as the callback
                // argument.
                var dic = new System.Collections.Generic.Dictionary<string, string>();
                dic.Add("deviceCode", PlayInfo.uid);
                dic.Add("featureSet", "[\"OSDSetAbility\"]");
                //  设备OSD能力集查询 应答接口
                HttpMgr.SendPost(S_GetDeviceAbilitySwitch._ID, S_GetDeviceAbilitySwitch._URL, dic, PlayInfo.uid);
            }
        }
        /// <summary>
        /// 异步重播设备
        /// </summary>
        /// <returns></returns>
        private async Task OpenDevice(string deviceCode, string treeType, bool isPatrol)
        {
            // A patrol open that arrives after patrol has ended is dropped. Opens outside patrol
            // also request abilities and permissions, plus the GD ability for sources 6, 7, 8 and
            // 11.
            if (isPatrol && !LivePatrol.IsPlayPatroling) return;
            //1、获取设备码
            if (string.IsNullOrWhiteSpace(deviceCode))
            {
                return;
            }

            if (!isPatrol)
            {
                //2.获取口能力集
                Dictionary<string, string> abilityParams = new Dictionary<string, string> { { "deviceCode", deviceCode } }; //步骤1
                HttpMgr.SendPost(S_GetDeviceAbilityBeforeLive._ID, S_GetDeviceAbilityBeforeLive._URL, abilityParams, deviceCode);//步骤2
                //获取操作权限 
                Dictionary<string, string> permissionParams = new Dictionary<string, string> { { "deviceCode", deviceCode } };
                HttpMgr.SendPost(S_QryDevicePerBeforeLive._ID, S_QryDevicePerBeforeLive._URL, permissionParams, deviceCode);

                string deviceSource = PlayInfo?.deviceSource;
                if (deviceSource == "6" || deviceSource == "7" || deviceSource == "8" || deviceSource == "11")
                {
                    Dictionary<string, string> dic = new Dictionary<string, string> { { "deviceCode", deviceCode } };
                    HttpMgr.SendPost(S_GetGDDeviceAbility._ID, S_GetGDDeviceAbility._URL, dic, deviceCode);//单独处理
                }
            }

            // PlayInfo is created with the default resolution when absent; otherwise only its uid
            // changes. The url is cleared and the Opening state shown before the live url is
            // requested at the stored resolution.
            if (PlayInfo == null)
                PlayInfo = new UserInfor() { uid = deviceCode, treeType = treeType, resolution = (int)DefaultSettingResolution };
            else
                PlayInfo.uid = deviceCode;
            PlayInfo.url = string.Empty;
            VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Opening);
            _deviceRequesterAddin.GetLiveUrl(deviceCode, (ResolutionTypeEnum)PlayInfo.resolution, PlayInfo.treeType,isPatrol);
        }
        /// <summary>
        /// 解密及其他处理数据
        /// </summary>
        /// <param name="pArgs"></param>
        public void CallBackMediaUrl(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            Object[] objArr = pArgs as Object[];
            if (objArr == null)
            {
                return;
            }
            // Index 1 is the tile id as text, index 2 the uid and index 4 the patrol flag. Replies
            // for another tile or an outdated uid are dropped.
            string id = objArr[1] as string;
            string uid = objArr[2] as string;
            bool isPatrol = Convert.ToBoolean(objArr[4]);
            if (isPatrol && !LivePatrol.IsPlayPatroling)
            {
                return;
            }
            if (Convert.ToInt32(id) != Id)
            {
                return;
            }
            //防止持续操作（打开，关闭，打开，关闭）导致异步过程没了控件引用，却还能联显示设置语句，归引用
            if (PlayInfo?.uid != uid)
            {
                LogHelper.WriteLog("当前窗口已关闭，返回状态也不管了CallBackMediaUrl:" + uid);
                return;
            }
            S_GetDeviceMediaUrl mediaUrlReply = objArr[0] as S_GetDeviceMediaUrl;
            // at is set to 3 before the reply is logged.
            mediaUrlReply.at = 3;
            TalleViaLogHelper.AddTalleViaLog(mediaUrlReply, "30000", S_GetDeviceMediaUrl._URL, "", uid);

            if (!LivePatrol.IsPlayPatroling && mediaUrlReply.fwVersion == 1)
            {
                Dictionary<string, string> dicAbility = new Dictionary<string, string> { { "deviceCode", uid } };
                HttpMgr.SendPost(S_InsertOrUpdateDeviceAbilityAndConfig._ID, S_InsertOrUpdateDeviceAbilityAndConfig._URL, dicAbility);
            }

            //设置最近使用设备类型
            DeviceItem deviceItem = CusDeviceMgr.GetDevice(uid);
            // The reply's device type is copied into each cache that holds this uid: all devices,
            // custom devices, my groups and shared devices.
            if (deviceItem != null)
            {
                deviceItem.deviceType = mediaUrlReply.type;
            }
            DeviceItem deviceItemCus = CusDeviceMgr.GetCusDevice(uid);
            if (deviceItemCus != null)
            {
                deviceItemCus.deviceType = mediaUrlReply.type;
            }
            DeviceItem deviceItemMyGroup = GroupDataMgr.GetMyGroupDeviceItem(uid);
            if (deviceItemMyGroup != null)
            {
                deviceItemMyGroup.deviceType = mediaUrlReply.type;
            }
            DeviceItem deviceItemShardDevice = ShareDeviceMgr.GetDevice(PlayInfo?.uid);//共享设备，兼容分享到我的分组的设备(3%)
            if (deviceItemShardDevice != null)
            {
                deviceItemShardDevice.deviceType = mediaUrlReply.type;
            }

            // The last state becomes Stop before the code is handled.
            m_lastPlayerState = PlayerStateTypeEnum.Stop;
            if (mediaUrlReply.code != 0)//同1.1版本
            {
                string toReportResult = mediaUrlReply.code.ToString() + "#" + mediaUrlReply.msg;
                // Offline codes: the report depends on history. After a successful play it is a
                // playing-to-error report. Before that, the first failure (PlayFailTimes 0)
                // reports offline, failures 1 to 4 report a reconnect, and from 5 on nothing is
                // reported. Then the back-off advances one step and the timer retries unless this
                // was a patrol open.
                if (mediaUrlReply.code == 20004 || mediaUrlReply.code == 20012)
                {
                    if (PlaySuccess)
                    {
                        TalleViaLogHelper.playInfoToReport(PlayInfo, "30041", toReportResult, "live_PlayingToError");
                    }
                    else
                    {
                        if (PlayFailTimes == 0)
                            TalleViaLogHelper.playInfoToReport(PlayInfo, "30001", toReportResult, "live_deviceOffline");
                        else if (PlayFailTimes < 5)
                            TalleViaLogHelper.playInfoToReport(PlayInfo, "30001", toReportResult, "live_PlayingReconnect");
                    }
                    if (TSIndex == TimerInterval.wait5Sec)
                    {
                        TSIndex = TimerInterval.wait1Min;
                    }
                    else if (TSIndex == TimerInterval.wait1Min)
                    {
                        TSIndex = TimerInterval.wait2Min;
                    }
                    else
                    {
                        TSIndex = TimerInterval.wait5Min;
                    }
                    NetResult = mediaUrlReply.msg;
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Stop);
                    if (mediaUrlReply.msg == "系统繁忙")
                    {
                        LogHelper.WriteLog(uid + "系统繁忙");
                    }
                    else
                    {
                        LogHelper.WriteLog(uid + "设备离线");
                    }
                    SetReconnectTimer(!isPatrol);
                }
                else if (mediaUrlReply.code == 20008 || mediaUrlReply.code == 20001)
                {
                    // Permission codes end retrying: the same report rule applies, then the quiet
                    // flag is set, the state becomes Done and the timer stops.
                    if (PlaySuccess)
                    {
                        TalleViaLogHelper.playInfoToReport(PlayInfo, "30041", toReportResult, "live_PlayingToError");
                    }
                    else
                    {
                        if (PlayFailTimes == 0)
                            TalleViaLogHelper.playInfoToReport(PlayInfo, "30003", toReportResult, "live_openNoAuthority");
                        else if (PlayFailTimes < 5)
                            TalleViaLogHelper.playInfoToReport(PlayInfo, "30003", toReportResult, "live_PlayingReconnect");
                    }

                    //这里给他结束重连
                    m_IsStateKeepQuieq = true;

                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Done);
                    LogHelper.WriteLog(uid + "您的账号无获取摄像机数据的权限");
                    SetReconnectTimer(false);
                }
                else//只是提示一下
                {
                    if (PlaySuccess)
                    {
                        TalleViaLogHelper.playInfoToReport(PlayInfo, "30041", toReportResult, "live_PlayingToError");
                    }
                    else
                    {
                        if (PlayFailTimes == 0)
                            TalleViaLogHelper.playInfoToReport(PlayInfo, "30002", toReportResult, "live_getMediaUrlError");
                        else if (PlayFailTimes < 5)
                            TalleViaLogHelper.playInfoToReport(PlayInfo, "30002", toReportResult, "live_PlayingReconnect");
                    }
                    // Codes 10002 and 10005 clear the url, stop the timer and show the server
                    // message. Other codes show ErrorOccur with the reply text, also without
                    // retrying.
                    if (mediaUrlReply.code == 10002 || mediaUrlReply.code == 10005)//获取流地址字段，参数异常
                    {
                        PlayInfo.url = "";
                        SetReconnectTimer(false);
                        NetDataCommon.ShowNetMsg(mediaUrlReply);
                        LogHelper.WriteLog("S_GetDeviceMediaUrl接口请求异常！" + JsonHelper.JsonSerializerByObj(mediaUrlReply, false), LogType.unkown);
                        return;
                    }
                    //这里给他结束重连
                    m_IsStateKeepQuieq = true;

                    NetResult = mediaUrlReply.msg;
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.ErrorOccur);
                    SetReconnectTimer(false);
                }
                return;
            }

            //解密url
            string decryptedUrl = string.Empty;
            if (mediaUrlReply.url != null)
            {
                // The url in this reply is XXTEA-encrypted with the app secret and is decrypted
                // before use. A null url leaves an empty string.
                decryptedUrl = XXTeaHelper.Decrypt(mediaUrlReply.url, NetConfig.appsecret);
                LogHelper.WriteLog("url:" + mediaUrlReply.url + "----preiview playUrl:" + DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz"));
            }
            //写入播放信息
            string url = PlayInfo.url = decryptedUrl;
            if (!string.IsNullOrWhiteSpace(url))
            {

                GetPlayUrlTime = DateTime.Now;
                string currUrl = VlcPlayerCtl.VlcPlayer?.Url;
                if (isPatrol && !LivePatrol.IsPlayPatroling)
                {
                    return;
                }
                VlcPlayerCtl.userInfor = PlayInfo;
                bool playResult = VlcPlayerCtl.PlayUrl(url);
                VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.HasReConnected);
                string playResultText = (playResult ? "成功" : "失败");
                if (!LivePatrol.IsPlayPatroling)
                {
                    LogHelper.WriteLog($"Block{Id}--VlcPlayerCtl.PlayUrl打开设备{mediaUrlReply.url}---{playResultText}");
                }
                // As in HandleMediaUrlResp, PlayUrl failing on a new url sets the Overtime state
                // and the 5-second step; otherwise the timer stops.
                if (!playResult && currUrl != url)//首次发生重连发生地址没播放成功
                {
                    TSIndex = TimerInterval.wait5Sec;
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Overtime);
                }
                else
                {
                    m_IsStateKeepQuieq = true;

                    SetReconnectTimer(false);
                }
            }
            else
            {
                // An empty url shows ErrorOccur only while the tile still has a uid.
                if (!string.IsNullOrWhiteSpace(PlayInfo?.uid))
                {
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.ErrorOccur);
                }
            }
        }
        /// <summary>
        /// The member order must match the TimeSpan list, because each value is used as its index.
        /// </summary>
        public enum TimerInterval { wait5Sec, wait1Min, wait2Min, wait5Min }
    }
}
