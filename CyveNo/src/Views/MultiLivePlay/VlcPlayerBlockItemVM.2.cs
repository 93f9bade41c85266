/*
 * Runs one cell of the multi-view live grid. It holds the device shown in the cell, asks the
 * server for that device's abilities, permissions and live URL, plays the decrypted URL in the VLC
 * control, and retries failed opens on a timer whose interval steps up after each failure.
 * OpenDevice resets the play-time entries, sets the title, posts the ability queries and asks the
 * requester add-in for a URL. The reply reaches CallBackMediaUrl, which either plays the URL or
 * pushes a player state and picks the next reconnect interval. Each player state change passes
 * through VlcPlayerCtl_PlayerStateChanged, which updates IsPlaying, the layer UI and the static
 * ItemPlayerStateTypeChanged event, with the m_IsStateKeepQuieq flag keeping changes one at a
 * time. Add-ins handle recording, snapshots, intercom and pan, focus and zoom control, and the
 * volume properties check the device's sound permission before they touch the player.
 */
using IModelDataHandle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Actions;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using TELNERIO.VLCPlayerForm;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay.Addins;
using static IModelDataHandle.NetData.CloudEyes;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Each instance is bound to one IVlcPlayerCtl and one layer for its whole life, while PlayInfo
    /// changes with every device opened. The timing dictionaries, ScreenTalleViaLog,
    /// DefaultSettingResolution and both events are static, so they are shared by every cell in the
    /// grid.
    /// </summary>
    public class VlcPlayerBlockItemVM : ViewModelBase
    {
        /// <summary>
        /// When true, SetReconnectTimer(true) switches the timer off instead of starting it.
        /// </summary>
        public bool unload { get; set; }
        //宫格Id---依赖MultiLivePlayersCtr初始化好的界面
        public int Id => VlcPlayerCtl.Id;
        /// <summary>
        /// Shared by all cells. While it is true, the VideoVolume and IsVolumeEnable setters skip
        /// the device permission check, and IsVolumeEnable adds no usage log. Callers raise it,
        /// assign, and clear it again right away, so it is only meant to be true during such an
        /// internal assignment.
        /// </summary>
        public static bool ScreenTalleViaLog { get; set; } = false;
        /// <summary>
        /// 视频设备基础信息
        /// </summary>
        public UserInfor PlayInfo { get; private set; }


        /// <summary>
        /// Last requested volume. IsVolumeEnable reads it when it turns sound back on, and raises
        /// it to at least 50 first.
        /// </summary>
        private int _tempVideoVolume;
        /// <summary>
        /// The setter checks sound permission (unless ScreenTalleViaLog is raised), stores the
        /// value, turns sound on when the value is above zero, and sends the value to the player.
        /// </summary>
        public int VideoVolume
        {
            get { return _tempVideoVolume; }
            set
            {
                if (!ScreenTalleViaLog)
                {
                    // Permission is read from the device tree entry on every change. An entry that
                    // is not found skips the check.
                    DeviceItem dItem = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
                    // VolumeEnable copies the tree entry's flag. When no entry is found it keeps
                    // its earlier value.
                    VolumeEnable = dItem?.VolumeEnable ?? VolumeEnable;
                    if (dItem != null && !dItem.VolumeEnable)
                    {
                        // A pending intercom click consumes the flag and returns without a message
                        // box, so a programmatic volume change made during the intercom switch is
                        // dropped without any warning.
                        if (isSwitchIntercomMouseDown)
                        {
                            isSwitchIntercomMouseDown = false;
                            return;
                        }
                        // The message depends on DeviceCascadingPermissionSource. Values 1 and 2
                        // each show their own box, and any other value returns without a message.
                        if (dItem.DeviceCascadingPermissionSource == 1)
                        {
                            MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
                        }
                        else if (dItem.DeviceCascadingPermissionSource == 2)
                        {
                            MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
                        }
                        // A denied change leaves _tempVideoVolume and the player as they were.
                        return;
                    }
                }
                _tempVideoVolume = value;
                // Raising the volume above zero while sound is off turns sound on.
                // IsVolumeEnable's setter then sets VideoVolume again with the stored value. By
                // then _isVolumeEnable is already true, so the nested call does not come back here
                // and the recursion stops after one level.
                if (value > 0 && !IsVolumeEnable)
                {
                    IsVolumeEnable = true;
                }
                // With no player created yet, only the stored value changes.
                VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value);
            }
        }

        private bool _isVolumeEnable;
        /// <summary>
        /// Turning sound on or off. The same permission check as VideoVolume runs first, unless
        /// ScreenTalleViaLog is raised.
        /// </summary>
        public bool IsVolumeEnable
        {
            get { return _isVolumeEnable; }
            set
            {
                if (!ScreenTalleViaLog)
                {
                    DeviceItem dItem = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
                    VolumeEnable = dItem?.VolumeEnable ?? VolumeEnable;
                    if (dItem != null && !dItem.VolumeEnable)
                    {
                        // Unlike VideoVolume, this setter does not clear the intercom flag. It
                        // only suppresses the message.
                        if (isSwitchIntercomMouseDown)
                        {
                            return;
                        }
                        if (dItem.DeviceCascadingPermissionSource == 1)
                        {
                            MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
                        }
                        else if (dItem.DeviceCascadingPermissionSource == 2)
                        {
                            MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
                        }
                        return;
                    }
                }
                // This branch runs when sound is off or is being turned off. It stores the flag
                // and raises the stored volume to at least 50 (for example 20 becomes 50 and 0
                // becomes 50), then sends either that volume or 0. When sound is already on and is
                // set on again, only the current volume is sent again.
                if (!_isVolumeEnable || value == false)
                {
                    _isVolumeEnable = value;
                    _tempVideoVolume = Math.Max(_tempVideoVolume, 50);
                    VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value ? _tempVideoVolume : 0);
                }
                else
                {
                    VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value ? _tempVideoVolume : 0);
                }
                // Syncs VideoVolume with the flag: on gives the stored volume, off gives 0. Going
                // through the setter with 0 also stores 0. For example, on at 80, then off, stores
                // 0, and turning it on again gives 50 because of the floor above.
                VideoVolume = value ? _tempVideoVolume : 0;
                // PropertyChanged is this class's static event, so listeners receive changes from
                // every cell and must check the sender.
                PropertyChanged?.Invoke(this, nameof(IsVolumeEnable));

                // Logs usage only for user-started toggles. Internal re-applies raise
                // ScreenTalleViaLog first.
                if (!ScreenTalleViaLog)
                    TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_sound", RunData.RunDataMgr.CurrentDeviceCode);
            }
        }

        /// <summary>
        /// 播放器控件在左侧设置中的声音是否可以关闭
        /// </summary>
        public bool VolumeEnable;
        /// <summary>
        /// 关闭界面前的声音状态
        /// </summary>
        private bool IsCloseViewTemp = false;
        /// <summary>
        /// Read live from the intercom add-in. Change notices for it are raised by hand in
        /// volumeRecover, CloseViewTemp and CloseAllVoices.
        /// </summary>
        public bool IsIntercom => _audioIntercomAddin.IsOpened;

        /// <summary>
        /// The watermark and record flags are filled from the permission reply in
        /// CallBackQryDevicePerGot. IsCutWaterMark also decides whether SnapShot stamps the saved
        /// image.
        /// </summary>
        private bool _IsShowWaterMark = false;     //是否显示水印
        public bool IsShowWaterMark
        {
            get
            {
                return _IsShowWaterMark;
            }
            set
            {
                _IsShowWaterMark = value;
                PropertyChanged.Invoke(this, nameof(IsShowWaterMark));
            }
        }

        private string _MarkContent = "";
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

        private bool _IsCutWaterMark = false;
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

        /// <summary>
        /// Starts true, so recording is allowed until a permission reply arrives with recordPer set
        /// to anything other than 1. CheckAccessThenSwitchRecord reads it.
        /// </summary>
        private bool _IsSupportRecord = true;//是否支持录制，默认支持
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
        /// <summary>
        /// Set from the ability reply. SnapShot passes whether it equals 1 to the result window.
        /// </summary>
        private int _channelAblity;
        public int ChannelAblity { get => _channelAblity; set { _channelAblity = value; PropertyChanged.Invoke(this, nameof(ChannelAblity)); } }
        /// <summary>
        /// The three support flags come from ability replies and are cleared in CloseView. They
        /// notify through the base class's OnPropertyChanged.
        /// </summary>
        private bool _IsSupportVoicecall;
        public bool IsSupportVoicecall { get => _IsSupportVoicecall; set { _IsSupportVoicecall = value;  OnPropertyChanged(() => IsSupportVoicecall); } }
        
        private bool _IsSupportPtz;
        public bool IsSupportPtz { get => _IsSupportPtz; set { _IsSupportPtz = value; OnPropertyChanged(() => IsSupportPtz); } }
        
        private bool _IsSupportZoomIn;
        public bool IsSupportZoomIn { get => _IsSupportZoomIn; set { _IsSupportZoomIn = value; OnPropertyChanged(() => IsSupportZoomIn); } }

        private bool _IsPlaying;
        /// <summary>
        /// Set at the start of every player state callback: true for Playing, Buffering and
        /// VideoOutput, false for any other state. CloseView counts the cells that report it.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return _IsPlaying;
            }
            set
            {
                _IsPlaying = value;
                OnPropertyChanged(() => IsPlaying);
            }
        }
        /// <summary>
        /// Both pan flags read false when PlayInfo is null.
        /// </summary>
        public bool CanBeCameraPanControl => PlayInfo?.deviceControlStatus == true;
        public bool CanBeFocusZoomPanControl => PlayInfo?.focusControlStatus == true || PlayInfo?.zoomControlStatus == true;
        /// <summary>
        /// True unless deviceSource is "6", "7" or "8". With PlayInfo null every comparison is
        /// against null, so the result is true. Source "11" is not in this list, though OpenDevice
        /// sends it to the separate ability query.
        /// </summary>
        public bool CanBeHDSDControl => PlayInfo?.deviceSource != "6" && PlayInfo?.deviceSource != "7" && PlayInfo?.deviceSource != "8";


        /// <summary>
        /// 控件ID和Id保持一致
        /// </summary>
        public IVlcPlayerCtl VlcPlayerCtl { get; private set; }
        /// <summary>
        /// 包含VlcPlayerCtl的壳子，用于存放Top层数据
        /// </summary>
        public VlcPlayerLayerItem LayerItem { get; private set; }

        /// <summary>
        /// 重连定时器
        /// </summary>
        public System.Timers.Timer m_ReconnectTimer;

        /// <summary>
        /// 状态保持安静，维持当前状态
        /// </summary>
        private bool m_IsStateKeepQuieq = true;
        /// <summary>
        /// 最后更新的播放器状态值
        /// </summary>
        public PlayerStateTypeEnum m_lastPlayerState = PlayerStateTypeEnum.Stop;

        /// <summary>
        /// Backing field for TSIndex. The timer interval changes only through the property setter.
        /// </summary>
        private TimerInterval _tsIndex;
        /// <summary>
        /// 当控件被切换到其他block中去时将发生抢占，当抢占发生时应该停止重连
        /// </summary>
        public bool IsSuspend { get; private set; }

        /// <summary>
        /// Indexed by TimerInterval's ordinal: wait5Sec is 5000 ms, wait1Min is 60000, wait2Min is
        /// 120000 and wait5Min is 300000. The list and the enum must keep the same length and
        /// order, or the setter indexes the wrong entry or past the end.
        /// </summary>
        private static readonly List<int> TimeSpan = new List<int> { 5000, 60 * 1000, 2 * 60 * 1000, 5 * 60 * 1000 };
        public enum TimerInterval { wait5Sec, wait1Min, wait2Min, wait5Min }

        /// <summary>
        /// Setting the step also sets the timer's interval at once. For example, wait2Min gives
        /// Interval = 120000.
        /// </summary>
        public TimerInterval TSIndex
        {
            get
            {
                return _tsIndex;
            }
            set
            {
                _tsIndex = value;
                m_ReconnectTimer.Interval = TimeSpan[Convert.ToInt32(value)];
            }
        }

        /// <summary>
        /// Message from the last failed URL reply. It is passed to LayerItem on every accepted
        /// state change, so it stays visible until a later failure replaces it.
        /// </summary>
        public string NetResult;


        //记录视频查看器状态
        private bool _isVideoRecordTemp = false;

        /// <summary>
        /// Volume saved when intercom opens while sound is on. Null means sound was off, so closing
        /// intercom turns sound off again.
        /// </summary>
        private int? _lastVolume;
        public bool isSwitchIntercomMouseDown;//控制语音对讲的点击事件  不让声音滑动条返回
        //计算播放时长用，思路：播放时间总长=播放至关闭或停止时间之间的秒数，一旦设备停止播放，技术暂定。
        public static Dictionary<string, double> dtTdi = new Dictionary<string, double>();
        public static Dictionary<string, double> dtTd = new Dictionary<string, double>();
        /// <summary>
        /// Keyed by device uid and shared by every cell. MaskDicInfo resets a device's entries each
        /// time it is opened.
        /// </summary>
        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();
        public static Dictionary<string, DateTime> dtEnd = new Dictionary<string, DateTime>();


        /// <summary>
        /// Replaced on each reconnect and cancelled by OpenDevice and by the next reconnect, so a
        /// task that has not started yet sees the cancellation and returns.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Static: raised for every cell's accepted state change, with the cell as the first
        /// argument.
        /// </summary>
        public static event Action<VlcPlayerBlockItemVM, PlayerStateTypeEnum> ItemPlayerStateTypeChanged;
        public static event Action<VlcPlayerBlockItemVM, string> PropertyChanged;

        /// <summary>
        /// Each add-in is built with this cell and lasts as long as it does. The finalizer closes
        /// intercom and disposes the requester.
        /// </summary>
        private DeviceRequesterAddin _deviceRequesterAddin;
        private AudioIntercomAddin _audioIntercomAddin;
        private VideoToolAddin _videoToolAddin;
        private CameraPanControlAddin _cameraPanControlAddin;
        private FocusZoomPanControlAddin _focusZoomPanControlAddin;

        /// <summary>
        /// Resolution given to a PlayInfo that the private OpenDevice has to create. The setter
        /// also copies it into TalleViaCommon.
        /// </summary>
        private static ResolutionTypeEnum _resolutionTypeEnum = ResolutionTypeEnum.HD;
        public static ResolutionTypeEnum DefaultSettingResolution
        {
            get
            {
                return _resolutionTypeEnum;
            }
            set
            {
                _resolutionTypeEnum = value;
                TalleViaCommon.defaultSettingResolution = value;
            }
        }
        /// <summary>
        /// 获取播放地址起始时间
        /// </summary>
        public DateTime GetPlayUrlTime;
        /// <summary>
        /// 播放器获取播放地址失败次数
        /// </summary>
        public int PlayFailTimes = 0;
        /// <summary>
        /// 是否播放成功
        /// </summary>
        public bool PlaySuccess = false;
        /// <summary>
        /// 是否首次播放
        /// </summary>
        public bool PlayFirstTime = true;
        public string LastUid = "";
        /// <summary>
        /// Wires the timer and the player callbacks, builds the add-ins, then registers for server
        /// replies. AutoReset makes the timer keep firing at the current TSIndex interval until
        /// SetReconnectTimer(false) switches it off.
        /// </summary>
        public VlcPlayerBlockItemVM(IVlcPlayerCtl vlcCtl, VlcPlayerLayerItem layer)
        {
            VlcPlayerCtl = vlcCtl;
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
            // Every cell receives every reply. The handlers compare the reply's uid with
            // PlayInfo.uid, so a cell ignores replies meant for other devices.
            EventMgr.AddListener(S_GetDeviceAbilityBeforeLive._ID, CallBackAblityGot);
            EventMgr.AddListener(S_GetGDDeviceAbility._ID, CallBackAblityGot2);
            EventMgr.AddListener(S_QryDevicePerBeforeLive._ID, CallBackQryDevicePerGot);
            // 1095版本对讲功能的逻辑 监听放再viewmodeBase ，1097版本 放这
            EventMgr.AddListener(EventId.AudioIntercomAddinTalkOpen, CallBackAudioIntercomAddinTalkOpen);
        }
        /// <summary>
        /// The payload is object[] { gridId, opened }, and only the cell whose Id matches acts on
        /// it. When opened is false the event is only forwarded. When it is true, volumeRecover is
        /// queued with the add-in's own IsOpened state at background priority before forwarding.
        /// </summary>
        public void CallBackAudioIntercomAddinTalkOpen(object obj)
        {
            try
            {
                var arr = obj as object[];
                if (Convert.ToInt32(arr[0]) != Id) return;
                if (Convert.ToBoolean(arr[1]) == false)
                {
                    EventMgr.TriggerEvent(EventId.SwitchIntercomTalkOpen, arr);
                    return;
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("语音对讲右上角图标影藏显示", () =>
                {
                    volumeRecover(_audioIntercomAddin.IsOpened);
                }, DispatcherPriority.Background);
                EventMgr.TriggerEvent(EventId.SwitchIntercomTalkOpen, arr);
            }
            catch (Exception ex)
            {

                // Any failure, such as a malformed payload, is written to the console and
                // swallowed.
                Console.WriteLine(ex.Message);
            }
            
        }

        /// <summary>
        /// Applies the permission reply on the UI thread. Each flag is true only when its field is
        /// exactly 1. Exceptions are swallowed, so a malformed reply leaves the earlier flags as
        /// they were.
        /// </summary>
        private void CallBackQryDevicePerGot(object pArgs)
        {
            try
            {
                object[] arr = pArgs as object[];
                if (PlayInfo == null) return;
                if (PlayInfo.uid != arr[1] as string) return;
                var data = arr[0] as S_QryDevicePerBeforeLive;
                var ablity = data.data;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Masks the middle four digits of each 11-digit run: 13812345678 becomes
                    // 138****5678. Text with no such run is left unchanged.
                    MarkContent = Regex.Replace(RunData.RunDataMgr.login.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2");;
                    IsShowWaterMark = 1 == ablity.playWaterPer;//是否播放加水印
                    IsCutWaterMark = 1 == ablity.cutWaterPer;  //是否截图加水印
                    IsSupportRecord = 1 == ablity.recordPer;
                });
            }
            catch { }
        }

        /// <summary>
        /// Ignored unless code is 0, and only the first deviceList entry is read. A deviceStatus of
        /// 0 marks the layer Illegal. An empty list throws, and the exception is swallowed.
        /// </summary>
        private void CallBackAblityGot(object pArgs)
        {
            try
            {
                object[] arr = pArgs as Object[];
                if (PlayInfo == null) return;
                if (PlayInfo.uid != arr[1] as string) return;
                var data = arr[0] as S_GetDeviceAbilityBeforeLive;
                if (data.code != 0) return;
                var ablity = data.deviceList[0];
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsSupportVoicecall = DeviceTreeFunction.CanVoicecall(ablity.voicePlayFlag);
                    // Zoom support is true when either the zoom flag or the focal flag allows
                    // control. The non-short-circuit | runs both calls.
                    IsSupportZoomIn = DeviceTreeFunction.CanPtzControl(ablity.zoomFlag) | DeviceTreeFunction.CanPtzControl(ablity.focalFlag);
                    IsSupportPtz = DeviceTreeFunction.CanPtzControl(ablity.ptzAbility);
                    LayerItem.Illegal = ablity.deviceStatus == 0;
                    ChannelAblity = ablity.channelAbility;
                });
            }
            catch { }
        }
        /// <summary>
        /// Reply to the separate ability query used for sources 6, 7, 8 and 11. It only updates
        /// voice support.
        /// </summary>
        private void CallBackAblityGot2(object pArgs)
        {
            try
            {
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

        /// <summary>
        /// Expects object[] { reply, uid } with at least two entries, and returns early for other
        /// devices. When OSDSetAbility is present, a value of 1 hides the device name label and any
        /// other value shows it. When it is missing, the label is shown and the reply is logged.
        /// </summary>
        private void CallBackWaterMarkSwitch(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            Object[] objArr = pArgs as Object[];
            if (objArr != null && objArr.Length >= 2)
            {
                var tData = objArr[0] as S_GetDeviceAbilitySwitch;
                var uid = objArr[1] as string;
                if (uid != PlayInfo?.uid)
                {
                    return;
                }
                if (tData?.featureSet != null && tData.featureSet.OSDSetAbility != null)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("视频水印开启，隐藏设备名称", () =>
                    {
                        if (tData.featureSet.OSDSetAbility.Value == 1)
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
                    LogHelper.WriteLog("获取设备水印失败,设备码：" + uid + ",返回内容：" + tData?.ToString(), LogType.error);
                }
                // Runs after the label update, so the label has already changed when the network
                // message appears.
                if (tData.code == 10002)
                {
                    // 账号异常，弹出登陆框，提示挤掉了。
                    // 发生后，客户端直接退出。 只要显示一次
                    NetDataCommon.ShowNetMsg(tData);
                    LogHelper.WriteLog("S_GetDeviceAbilitySwitch接口请求异常！" + JsonHelper.JsonSerializerByObj(tData, false), LogType.unkown);
                    return;
                }
            }
        }
        /// <summary>
        /// Runs on the finalizer thread when the cell is collected. It closes intercom and disposes
        /// the requester add-in.
        /// </summary>
        ~VlcPlayerBlockItemVM()
        {
            if (_audioIntercomAddin != null)
            {
                _audioIntercomAddin.CloseTalking_Valdelio();
            }
            if (_deviceRequesterAddin != null)
            {
                _deviceRequesterAddin.Disposed();
                EventMgr.RemoveListener(S_GetDeviceMediaUrl._ID, CallBackMediaUrl);
            }
        }
        /// <summary>
        /// 设置和取消重新播放的定时器
        /// </summary>
        /// <param name="enbale"></param>
        public void SetReconnectTimer(bool enbale)
        {
            // A start request is refused when the cell is unloaded (which also stops the timer),
            // when the timer is already running (so repeated calls do nothing), or while a state
            // change is being handled.
            if (enbale)
            {
                if (unload)
                {
                    m_ReconnectTimer.Enabled = false;
                    return;
                }
                if (m_ReconnectTimer.Enabled)
                {
                    return;
                }
                if (!m_IsStateKeepQuieq)
                {
                    return;
                }
                m_ReconnectTimer.Start();
            }
            else
            {
                m_ReconnectTimer.Enabled = false;
            }
        }
        /// <summary>
        /// 重连定时器无限制循环
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReconnectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
                LogHelper.WriteLog($"开始重连");
                LogHelper.WriteLog($"设备{PlayInfo?.uid}不在线开始重连, 重连时间为{m_ReconnectTimer.Interval}毫秒");
                // Every tick calls CreateTaskToRunReconnect, which applies its own guards. The
                // timer itself keeps ticking until it is switched off.
                CreateTaskToRunReconnect();
        }

        /// <summary>
        /// Starts the timer only when the recorded state still equals the control's state and that
        /// state is HasReConnected, Stopped or Ended. A mismatch means a change is still pending,
        /// so nothing is done.
        /// </summary>
        public void IsNeedReconnect()
        {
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
        /// 响应播放器状态变化
        /// </summary>
        /// <param name="playerStateType"></param>
        private void VlcPlayerCtl_PlayerStateChanged(PlayerStateTypeEnum playerStateType)
        {
            // IsPlaying follows the control's current state, not the argument. It is updated
            // before the guards below, so it stays current even when the callback is then ignored.
            if (VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Playing ||
                VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Buffering ||
                VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.VideoOutput)
            {
                IsPlaying = true;
            }
            else
            {
                IsPlaying = false;
            }
            // m_IsStateKeepQuieq false means another state change is being handled. A non-Done
            // callback that arrives then is dropped. Done waits in 200 ms steps until the other
            // handler finishes, so a final Done is not lost. The wait blocks the calling thread.
            if (!m_IsStateKeepQuieq && playerStateType != PlayerStateTypeEnum.Done)
            {
                return;
            }
            else if (!m_IsStateKeepQuieq && playerStateType == PlayerStateTypeEnum.Done)
            {
                while (!m_IsStateKeepQuieq)
                {
                    Task.Delay(200).Wait();
                }
            }

            // Once Done is recorded with a device still assigned, later callbacks are ignored
            // until CallBackMediaUrl resets m_lastPlayerState to Stop.
            if ((m_lastPlayerState == PlayerStateTypeEnum.Done) && !string.IsNullOrWhiteSpace(PlayInfo?.uid))
            {
                return;
            }
            else if (string.IsNullOrWhiteSpace(PlayInfo?.url) &&
                (playerStateType == PlayerStateTypeEnum.Playing ||
                playerStateType == PlayerStateTypeEnum.Buffering ||
                playerStateType == PlayerStateTypeEnum.VideoOutput ||
                playerStateType == PlayerStateTypeEnum.Stopped))
            {
                // The private OpenDevice empties PlayInfo.url before asking for a new URL, so
                // play-type callbacks from the earlier stream are discarded here.
                LogHelper.WriteLog($"已经在切换设备对象时清空直播地址，如回调播放器相关状态，则不处理！当前设备对象：{PlayInfo?.uid} 设备状态：{m_lastPlayerState} 回调播放器状态：{playerStateType}", LogType.warn);
                return;
            }
            // Marks the handler busy until the end of the method, where the flag is set back to
            // true.
            m_IsStateKeepQuieq = false;
            m_lastPlayerState = playerStateType;
            if (playerStateType == PlayerStateTypeEnum.Playing)
            {
                // Reaching Playing stops any reconnect timer.
                SetReconnectTimer(false);
            }
            //展示层修改
            LayerItem?.PlayerStateChangedHandle(playerStateType, NetResult);
            //通知外层监听对象
            ItemPlayerStateTypeChanged?.Invoke(this, playerStateType);
            //控制音量按钮
            if (!IsVolumeEnable)
            {
                // With sound off, these three states make the setter send volume 0 to the player
                // again, and also store 0 as the volume.
                if (playerStateType == PlayerStateTypeEnum.Stopped || playerStateType == PlayerStateTypeEnum.Playing || playerStateType == PlayerStateTypeEnum.Buffering)
                {
                    // ScreenTalleViaLog is raised around this call so the setter skips the
                    // permission check and its message boxes, and adds no usage log, when it only
                    // re-applies the current sound state.
                    ScreenTalleViaLog = true; IsVolumeEnable = _isVolumeEnable; ScreenTalleViaLog = false;
                }
            }
            //维持状态
            if (playerStateType == PlayerStateTypeEnum.EncounteredError && LayerItem.IsRecording)//停止缓冲或播放错误且正在录像
            {//停止录像
                // On a player error during recording, recording is stopped and _isVideoRecordTemp
                // is set. The task returned by StopRecord is not awaited.
                _isVideoRecordTemp = true;
                _videoToolAddin.StopRecord();
            }
            m_IsStateKeepQuieq = true;
        }

        private void VlcPlayerCtrl_CallBackTrigger(object arg1, object arg2)
        {
        }

        #region 设备操作

        /// <summary>
        /// 重播设备
        /// </summary>
        /// <param name="deviceUserInfo">VLC备份数据</param>
        public async Task OpenDevice(UserInfor deviceUserInfo)
        {
            // A recording or an open intercom is closed first through CloseViewTemp, which also
            // stops the player and marks the cell suspended. IsSuspend is cleared again a few
            // steps below.
            if (_videoToolAddin.IsRecording || _audioIntercomAddin.IsOpened)
            {
                LogHelper.WriteLog("if (_videoToolAddin.IsRecording || _audioIntercomAddin.IsOpened)", LogType.error);
                CloseViewTemp(true);
            }
            // Null info or a blank uid returns before PlayInfo is replaced.
            if (string.IsNullOrWhiteSpace(deviceUserInfo?.uid))
            {
                LogHelper.WriteLog("if (string.IsNullOrWhiteSpace(deviceUserInfo?.uid))直接返回了.....", LogType.error);
                return;
            }
            if (!LivePatrol.IsPlayPatroling) LogHelper.WriteLog($"打开设备{deviceUserInfo?.uid}", LogType.warn);
            //点击某一个打开设备时先取消上一个打开设备操作
            if (_cancellationTokenSource != null)
            {
                // Cancels a reconnect task that has not started yet for the previous device.
                _cancellationTokenSource.Cancel();
            }
            // The play-time entries for the uid are reset before anything else, so the play time
            // restarts from this open.
            MaskDicInfo(deviceUserInfo);
            // Clearing IsSuspend lets the timer-driven reconnect run again for the new device.
            IsSuspend = false;
            PlayInfo = deviceUserInfo;
            // The title is set synchronously on the layer's dispatcher. currentDevice must not be
            // null, since Trim is called on it.
            LayerItem.Dispatcher.Invoke(() =>
            {
                LayerItem.tDeviceName.Text = deviceUserInfo.currentDevice.Trim();//打开设备或录像设备时设置标题名称
                LayerItem.tDeviceName.Visibility = System.Windows.Visibility.Visible;
            });
            if (!LivePatrol.IsPlayPatroling) LogHelper.WriteLog($"宫格：{Id} 完成设置了标题：{deviceUserInfo.currentDevice.Trim()}", LogType.warn);
            string deviceSource = PlayInfo?.deviceSource;
            // Sources 6, 7, 8 and 11 use the separate ability query in both managers, and every
            // other source uses the regular query.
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
            // An isDisable value of 1 reports status -3 for the uid instead of opening. PlayInfo
            // and the title have already been set by then.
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
            string uid = deviceUserInfo?.uid;
            // dtBegin always receives the current time. dtEnd, dtTd and dtTdi are reset only when
            // the uid already has an entry, and this method does not create them. The uid must not
            // be null, since Dictionary keys cannot be null; OpenDevice checks for a blank uid
            // before calling.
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
        /// <summary>
        /// 截图
        /// </summary>
        public void SnapShot()
        {
            // Snapshots are allowed only in Playing, Buffering or VideoOutput. Any other state
            // shows a message and returns.
            if (VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.Playing && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.Buffering && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.VideoOutput)
            {
                //截图时要求加载完成后才能截图
                MessageBox_Ext.Show("请加载完成后再试...");
                return;
            }
            // Completion callback: it receives success, folder and file name. On failure it shows
            // a message. On success it optionally stamps the watermark, then opens the image.
            _videoToolAddin.SnapShot((ok, directory, filename) =>
            {
                if (!ok)
                {
                    MessageBox_Ext.Show("截图失败，请稍后再试！");
                    return;
                }
                // The path is built by joining folder and file name with a backslash.
                string inputPath = directory + @"\" + filename;
                //截图加水印
                if (IsCutWaterMark)
                {
                    string MarkContent = Regex.Replace(RunData.RunDataMgr.login.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2"); ;
                    // Input and output are the same path, so the file is overwritten in place with
                    // the masked text at an angle of -30.
                    WaterMarkTagger.AddWaterMark(MarkContent, inputPath, inputPath, -30);
                }
                // IsSnapshotEditing opens the file in Paint straight away. Otherwise a modal
                // result window is shown through the application dispatcher.
                if (SaveData.SaveSettingData.IsSnapshotEditing)
                {
                    //不弹窗，直接打开画图工具，用户编辑
                    Process.Start("mspaint.exe", inputPath);
                }
                else
                {
                    //弹窗展示截图，用户自行选择是否编辑
                    if (PlayInfo == null) return;
                    System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(() =>
                    {
                        // Whether ChannelAblity equals 1 is passed as the window's first argument.
                        ScreenshotResultWindow screenshotResult = new ScreenshotResultWindow((ChannelAblity == 1), PlayInfo.currentDevice, directory, filename);
                        screenshotResult.ShowDialog();
                    }));
                }
            });
        }
        /// <summary>
        /// 自动截图
        /// </summary>
        /// <param name="blockIndex">当前窗口</param>
        public bool SnapShotTemp(int blockIndex)
        {
            return _videoToolAddin.SnapShotTemp(blockIndex);
        }
        /// <summary>
        /// A null add-in reads as not recording.
        /// </summary>
        public bool IsRecording()
        {
            if (_videoToolAddin == null)
                return false;
            return _videoToolAddin.IsRecording;
        }
        /// <summary>
        /// 录像
        /// </summary>
        public async Task<bool> SwitchRecordVideo()
        {
            // Toggles recording. _isVideoRecordTemp is cleared first, so only the error path in
            // the state handler leaves it set. Stopping is awaited. Starting is not, so
            // IsRecording read afterwards is whatever the add-in reports at that moment.
            _isVideoRecordTemp = false;
            if (_videoToolAddin.IsRecording)
            {
                await _videoToolAddin.StopRecord();
                EventMgr.TriggerEvent("ShowRecordingBtn", false);
            }
            else
            {
                // Starting needs the same playable states as SnapShot.
                if (VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.Playing && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.Buffering && VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.VideoOutput)
                {
                    //截图时要求加载完成后才能截图
                    MessageBox_Ext.Show("请加载完成后再试...");
                    return false;
                }
                _videoToolAddin.StartRecord();
                EventMgr.TriggerEvent("ShowRecordingBtn", true);
            }
            // The return value and LayerItem.IsRecording both come from the add-in after the
            // toggle.
            var isRecord = _videoToolAddin.IsRecording;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置是否显示录像状态UI", () =>
            {
                LayerItem.IsRecording = isRecord;
            });
            return isRecord;
        }
        /// <summary>
        /// 设置声音
        /// </summary>
        /// <param name="volume"></param>
        public void SetVolume(int volume)
        {
            // Skips the permission check and leaves _tempVideoVolume unchanged. volumeRecover uses
            // it to restore a saved level. It needs VlcPlayer to be non-null.
            VlcPlayerCtl.VlcPlayer.SetVideoVolume(volume);
        }
        /// <summary>
        /// 设置对比度
        /// </summary>
        /// <param name="value"></param>
        public void VideoSetContrast(float value)
        {
            // Each picture setter applies the value to the player when one exists, and saves it
            // into PlayInfo whenever PlayInfo is set, so the value is kept even with no player.
            if (VlcPlayerCtl.VlcPlayer != null)
                VlcPlayerCtl.VlcPlayer.VideoSetContrast(value);
            if (PlayInfo != null)
                PlayInfo.Contrast = value;
        }
        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="value"></param>
        public void VideoSetBrightness(float value)
        {
            if (VlcPlayerCtl.VlcPlayer != null)
                VlcPlayerCtl.VlcPlayer.VideoSetBrightness(value);
            if (PlayInfo != null)
                PlayInfo.Brightness = value;
        }
        /// <summary>
        /// 设置色调
        /// </summary>
        /// <param name="value"></param>
        public void VideoSetHue(float value)
        {
            if (VlcPlayerCtl.VlcPlayer != null)
                VlcPlayerCtl.VlcPlayer.VideoSetHue(value);
            if (PlayInfo != null)
                PlayInfo.Hue = value;
        }
        /// <summary>
        /// 设置饱和度
        /// </summary>
        /// <param name="value"></param>
        public void VideoSetSaturation(float value)
        {
            if (VlcPlayerCtl.VlcPlayer != null)
                VlcPlayerCtl.VlcPlayer.VideoSetSaturation(value);
            if (PlayInfo != null)
                PlayInfo.Saturation = value;
        }
        /// <summary>
        /// 获取 对比度
        /// </summary>
        /// <returns></returns>
        public float VideoGetContrast()
        {
            // The picture getters read straight from the player and need VlcPlayer to be non-null.
            return VlcPlayerCtl.VlcPlayer.VideoGetContrast();
        }
        /// <summary>
        /// 获取 亮度
        /// </summary>
        /// <returns></returns>
        public float VideoGetBrightness()
        {
            return VlcPlayerCtl.VlcPlayer.VideoGetBrightness();
        }
        /// <summary>
        /// 获取 色调
        /// </summary>
        /// <returns></returns>
        public float VideoGetHue()
        {
            return VlcPlayerCtl.VlcPlayer.VideoGetHue();
        }
        /// <summary>
        /// 获取 饱和度
        /// </summary>
        /// <returns></returns>
        public float VideoGetSaturation()
        {
            return VlcPlayerCtl.VlcPlayer.VideoGetSaturation();
        }

        public void SetCameraPan(DeviceControlType ctype)
        {
            _cameraPanControlAddin.DeviceControl(ctype);
        }

        /// <summary>
        /// Focus and zoom pass an explicit uid, while SetCameraPan passes only the control type.
        /// </summary>
        public void SetFocusPan(FocusControlType ctype, string uid)
        {
            _focusZoomPanControlAddin.FocusControl(ctype, uid);

        }
        public void SetZoomPan(ZoomControlType ctype, string uid)
        {
            _focusZoomPanControlAddin.ZoomControl(ctype, uid);
        }

        /// <summary>
        /// 设置清晰度
        /// </summary>
        public void SetResolution(ResolutionTypeEnum resolutionType)
        {
            // Stores the resolution in PlayInfo and reopens the device, which asks for a new URL
            // at that resolution. The reopen is not awaited, so the usage log is written right
            // away. A value of 0 logs the HD event and any other value the SD event.
            PlayInfo.resolution = (int)resolutionType;
            OpenDevice(PlayInfo);
            if ((int)resolutionType == 0)
            {
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_HD_definition", RunData.RunDataMgr.CurrentDeviceCode);
            }
            else
            {
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_SD_definition", RunData.RunDataMgr.CurrentDeviceCode);
            }
        }

        /// <summary>
        /// 切换画质
        /// </summary>
        public ResolutionTypeEnum SwitchResolution()
        {
            // Toggle: HD becomes BD, and any other value becomes HD. TalleViaLogHelper.cr then
            // stores 2 for HD and 1 otherwise, keyed by uid, adding the entry when it is missing.
            ResolutionTypeEnum resolutionTypeNow = (ResolutionTypeEnum)PlayInfo.resolution;
            ResolutionTypeEnum resolutionTypeTemp = ResolutionTypeEnum.HD;
            if (resolutionTypeNow == ResolutionTypeEnum.HD)
                resolutionTypeTemp = ResolutionTypeEnum.BD;
            SetResolution(resolutionTypeTemp);
            if (TalleViaLogHelper.cr.ContainsKey(PlayInfo.uid))
                TalleViaLogHelper.cr[PlayInfo.uid] = resolutionTypeTemp == ResolutionTypeEnum.HD ? 2 : 1;
            else
                TalleViaLogHelper.cr.Add(PlayInfo.uid, resolutionTypeTemp == ResolutionTypeEnum.HD ? 2 : 1);
            return resolutionTypeTemp;
        }

        /// <summary>
        /// 正常关闭视窗
        /// </summary>
        public void CloseView()
        {
            // Full close. With PlayInfo null only the support flags are cleared. Otherwise it
            // stops recording and intercom, stops the player, resets the layer, empties uid, url
            // and name, resets the interval to 5 s, clears the control flags and stops the timer.
            if (!LivePatrol.IsPlayPatroling) LogHelper.WriteLog("关闭视窗" + Id.ToString(), LogType.error);
            
            IsSupportPtz = false; IsSupportVoicecall = false; IsSupportZoomIn = false;
            if (PlayInfo == null) return;
            //处理本地播放记录
            if (SaveDataPlayDevice.Contains(PlayInfo.uid))
            {
                // The device is removed from the saved playing list only while patrol runs.
                if (LivePatrol.IsPlayPatroling)
                {
                    SaveDataPlayDevice.RemovePlayingDeviceList(PlayInfo.uid);
                }
                
            }
            if (_videoToolAddin.IsRecording)
            {
                // Not awaited, so the stop continues while the close goes on.
                SwitchRecordVideo();
            }
            if (_audioIntercomAddin.IsOpened)
            {
                _audioIntercomAddin.Close();
            }
            // Only logs. The null-conditional calls below still run.
            if (VlcPlayerCtl == null || LayerItem == null)
            {
                LogHelper.WriteLog($"分屏Id{Id}控件居然为空，诡异！,VlcPlayerCtl-{VlcPlayerCtl};LayerItem-{LayerItem}", LogType.error);
            }
            _isVideoRecordTemp = false;
            _isVolumeEnable = false;
            //播放器处理
            VlcPlayerCtl?.Stop();
            LayerItem?.ReSetStatus();
            //清空蒙层信息
            PlayInfo.uid = PlayInfo.url = PlayInfo.currentDevice = string.Empty;
            //定时器归位
            TSIndex = TimerInterval.wait5Sec;

            // Pan and focus/zoom flags are cleared, with one notification per group, so the side
            // panel rebinds to the changed info.
            if (PlayInfo.deviceControlStatus)
            {
                PlayInfo.deviceControlStatus = false;
                EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);
            }
            if (PlayInfo.focusControlStatus || PlayInfo.zoomControlStatus)
            {
                PlayInfo.focusControlStatus = false;
                PlayInfo.zoomControlStatus = false;
                EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);
            }
            // When no cell in the grid reports IsPlaying, both side control bars are hidden.
            if (MultiLivePlayersCtr.Current.GetAllPlayBlocks().Count(t => t.IsPlaying) == 0)
            {
                //左侧云台控制栏未打开
                EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
                EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
            }
            SetReconnectTimer(false);
        }
        /// <summary>
        /// 临时关闭视窗
        /// </summary>
        public void CloseViewTemp(bool isStopPlayer = true)
        {
            // Temporary close. Unlike CloseView, PlayInfo and its uid are kept, and IsSuspend is
            // set so reconnects stop. The layer is reset with ReSetStatusTemp and the timer is
            // switched off. OpenDevice clears IsSuspend again.
            if (PlayInfo == null) return;
            if (_videoToolAddin.IsRecording)
            {
                SwitchRecordVideo();
            }
            if (_audioIntercomAddin.IsOpened)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("自动关闭语音对讲对象", () =>
                {
                    // The intercom icon and its change notice are updated on the UI thread before
                    // the add-in is closed.
                    LayerItem.IsIntercom = false;PropertyChanged?.Invoke(this,nameof(IsIntercom));
                });
                _audioIntercomAddin.Close();
            }
            _isVideoRecordTemp = false;
            _isVolumeEnable = false;
            IsSuspend = true;
            VlcPlayerCtl.Stop();
            LayerItem.ReSetStatusTemp();
            SetReconnectTimer(false);
        }
        /// <summary>
        /// 关闭所有音频
        /// </summary>
        public async void CloseAllVoices()
        {
            // Mutes without the permission check or the usage log, then closes intercom if it is
            // open. Being async void, it cannot be awaited by callers.
            ScreenTalleViaLog = true;
            IsVolumeEnable = false;
            ScreenTalleViaLog = false;
            if (_audioIntercomAddin.IsOpened)
            {
                LayerItem.IsIntercom = false;
                await _audioIntercomAddin.Close();
                PropertyChanged?.Invoke(this, nameof(IsIntercom));
            }
        }
        /// <summary>
        /// 设置宽高比
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetAspectRatio(int width, int height)
        {
            // Sends "width:height", so 16 and 9 become "16:9". Nothing happens when there is no
            // player.
            IVlcPlayer player = VlcPlayerCtl.VlcPlayer;
            if (player != null)
                player.VideoSetAspectRatio(Convert.ToString(width) + ":" + Convert.ToString(height));
        }
        #region 语音对讲
        /// <summary>
        /// 切换语音对讲监听状态
        /// </summary>
        /// <param name="id"></param>
        public async Task SwitchIntercom(int id)
        {
            // intercomArgs is { gridId, opened }, the same shape that
            // CallBackAudioIntercomAddinTalkOpen reads. Closing leaves doOpen false, and opening
            // takes the add-in's result. volumeRecover is queued, then the event fires with the
            // outcome.
            object[] intercomArgs = new object[2];
            intercomArgs[0] = id;
            bool doOpen = false;
            if (_audioIntercomAddin.IsOpened)
            {
                await _audioIntercomAddin.Close();
                
            }
            else
            {
                doOpen = await _audioIntercomAddin.Open();
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("语音对讲右上角图标影藏显示", () =>
            {
                volumeRecover(doOpen);
            }, DispatcherPriority.Background);
            intercomArgs[1] = doOpen;
            EventMgr.TriggerEvent(EventId.SwitchIntercomTalkOpen, intercomArgs);
        }
        /// <summary>
        /// 声音状态恢复和关闭
        /// </summary>
        /// <param name="isOpened"></param>
        public void volumeRecover(bool isOpened)
        {
            // On open, it saves VideoVolume when sound was on (otherwise null) and turns sound on.
            // On close, a saved level turns sound on and is sent straight to the player, while no
            // saved level turns sound off. For example, on at 70, open saves 70 and close restores
            // 70. With sound off, open turns it on and close turns it off. ScreenTalleViaLog is
            // not raised, so these assignments run the permission check and the usage log.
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
                    IsVolumeEnable = true;
                    SetVolume(_lastVolume.Value);
                }
                else
                {
                    IsVolumeEnable = false;
                }
                _lastVolume = null;
            }
            // The layer icon and the IsIntercom notice are queued at background priority.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("语音对讲右上角图标影藏显示", () =>
            {
                LayerItem.IsIntercom = isOpened;
                PropertyChanged?.Invoke(this, nameof(IsIntercom));

            }, DispatcherPriority.Background);
        }
        private void _audioIntercomAddin_IntercomProgress(TimeSpan ts)
        {
            LayerItem.Dispatcher.Invoke(() =>
            {
                // Shown as hh:mm:ss, so 65 seconds reads 00:01:05. The update runs synchronously
                // on the layer's dispatcher.
                LayerItem.tIntercomTime.Text = ts.ToString("hh\\:mm\\:ss");//语音对讲时间
            });
        }

        #endregion
        #region 流视频录像回调
        private void _videoToolAddin_RecordingProgress(TimeSpan ts)
        {
            LayerItem.Dispatcher.Invoke(() =>
            {
                LayerItem.tRecordTime.Text = ts.ToString("hh\\:mm\\:ss");//录像时间
            });
        }
        /// <summary>
        /// 视频录像完成
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="fileName"></param>
        private void _videoToolAddin_RecordCompleted(string folderPath,string fileName, bool isStartToRecord)
        {
            // The label is reset and IsRecording mirrors isStartToRecord. When recording stops
            // with a folder, a topmost modal window shows the save path, with FunType 2 and the
            // app's current device name.
            LayerItem.Dispatcher.Invoke(() =>
            {
                LayerItem.tRecordTime.Text = "准备中";
                LayerItem.IsRecording = isStartToRecord;
                if (!isStartToRecord && !string.IsNullOrEmpty(folderPath))
                {
                    VideoFunShowMessageWindow window = new VideoFunShowMessageWindow();
                    var showMsgVM = window.DataContext as VideoFunShowMessageVM;
                    showMsgVM.DeviceName = RunData.RunDataMgr.CurrentDeviceName;
                    showMsgVM.SaveFilePath = folderPath;
                    showMsgVM.FunType = 2;
                    window.Topmost = true;
                    window.ShowDialog();
                }
            });
        }

        #endregion


        #endregion
        #region UI交互
        public CommandBase SnapShotCmd { get; set; }
        public CommandBase SwitchRecordVideoCmd { get; set; }
        public CommandBase SwitchVoiceIntercomCmd { get; set; }
        public CommandBase SwitchCameraPanEnableCmd { get; set; }
        public CommandBase SwitchFocusZoomPanEnableCmd { get; set; }
        public CommandBase SwitchVoiceCallCmd { get; set; }
        /// <summary>
        /// 初始化UI交互命令
        /// </summary>
        private void InitCmds()
        {
            // The record command goes through the permission check in CheckAccessThenSwitchRecord,
            // not straight to SwitchRecordVideo. The voice call command toggles intercom too.
            SnapShotCmd = new CommandBase(SnapShot);
            SwitchRecordVideoCmd = new CommandBase(SwitchRecoredVideo);
            SwitchVoiceIntercomCmd = new CommandBase(SwitchVoiceIntercom);
            SwitchCameraPanEnableCmd = new CommandBase(SwitchCameraPanEnable);
            SwitchFocusZoomPanEnableCmd = new CommandBase(SwitchFocusZoomPanEnable);
            SwitchVoiceCallCmd = new CommandBase(SwitchVoiceCallOnoff);
        }

        /// <summary>
        /// 初始化控件，主要为了设置关闭按钮的大小，时间提示颜色
        /// </summary>
        public void InitControl()
        {
            // Grid mode picks the sizes. Below 16 gives 64 px icons and font 14, exactly 16 gives
            // 48 px and font 12, and above 16 gives 36 px and font 12. Each branch is skipped when
            // one size already matches, and all branches set the time panel to vertical.
            int tMode = MultiLivePlayersCtr.Current.Mode;
            if (tMode < 16)//1--9    //大于16才有36px 图标
            {
                if (LayerItem.imgDefault.Width != 64)
                {
                    LayerItem.imgDefault.Width = LayerItem.imgLoading.Width = 64;
                    LayerItem.imgDefault.Height = LayerItem.imgLoading.Height = 64;
                    LayerItem.TimeSP.Orientation = Orientation.Vertical;
                    LayerItem.tDeviceName.FontSize = LayerItem.tTips.FontSize = LayerItem.tNetTips.FontSize = 14;
                }
            }
            else if (tMode == 16)
            {
                if (LayerItem.imgLoading.Height != 48)
                {
                    LayerItem.imgDefault.Width = LayerItem.imgLoading.Width = 48;
                    LayerItem.imgDefault.Height = LayerItem.imgLoading.Height = 48;
                    LayerItem.TimeSP.Orientation = Orientation.Vertical;
                    LayerItem.tDeviceName.FontSize = LayerItem.tTips.FontSize = LayerItem.tNetTips.FontSize = 12;
                }
            }
            else
            {
                if (LayerItem.imgDefault.Width != 36)
                {
                    LayerItem.imgDefault.Width = LayerItem.imgLoading.Width = 36;
                    LayerItem.imgDefault.Height = LayerItem.imgLoading.Height = 36;
                    LayerItem.TimeSP.Orientation = Orientation.Vertical;
                    LayerItem.tDeviceName.FontSize = LayerItem.tTips.FontSize = LayerItem.tNetTips.FontSize = 12;
                }
            }
        }
        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="obj"></param>
        private void SnapShot(object obj)
        {
            SnapShot();
        }
        /// <summary>
        /// 手动录像
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchRecoredVideo(object obj)
        {
            // Fire-and-forget: the returned bool is discarded.
            CheckAccessThenSwitchRecord();
        }
        #region ---历史遗留 录像权限点判断，统一放这里
        public async Task<bool> CheckAccessThenSwitchRecord()
        {
            // Without record permission, a message is shown on the UI thread and false is
            // returned. Task.Run only produces that false result.
            if (!IsSupportRecord)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox_Ext.Show("企业主给您分配该设备时未授权录像权限，您无法使用录像功能");
                });
                return await Task.Run(() => false);//返回协程结果给UI调用线程
            }


            return await SwitchRecordVideo();
        }
        #endregion
        /// <summary>
        /// 语音对讲
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchVoiceIntercom(object obj)
        {
            // Passes this cell's Id so that the broadcast event names the cell.
            this.SwitchIntercom(Id);
        }
        /// <summary>
        /// 控制云台控制栏
        /// 让他隐藏的能显示出来，也让他显示的能消失
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchCameraPanEnable(object obj)
        {
            // For fwVersion 2 or 3, a blank ptzAbility blocks the panel with a message. A missing
            // tree entry or any other version continues.
            DeviceItem dItem = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
            if (dItem != null)
            {
                if (dItem.fwVersion == 2 || dItem.fwVersion == 3)
                {
                    if (string.IsNullOrWhiteSpace(dItem.ptzAbility))
                    {
                        MessageBox_Ext.Show("未获取到设备能力集，请稍后重试");
                        return;
                    }
                }
            }

            TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_move", RunData.RunDataMgr.CurrentDeviceCode);
            if (PlayInfo != null)
            {
                // Recomputes pan permission, then renames the pan panel, shows the pan bar,
                // rebinds the panel, hides the focus/zoom bar and shows pan in full-screen or
                // normal layout.
                PlayInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(PlayInfo.uid, PlayInfo.treeType);
            }
            EventMgr.TriggerEvent(EventId.NotifyYuntaiDeviceNameChanged, PlayInfo.currentDevice);

            //显示左侧云台控制栏
            EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, null);
            EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);//更新数据上下文，触发绑定
            EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
            MultiLivePlayersCtr.Current.ShowCameraPan(LayerItem.isFullScreen);
        }

        public void SwitchFocusZoomPanEnable(object obj)
        {
            // A shared device with treeType "3" is refused. Then the tree entry must have
            // focalFlag or zoomFlag. With both blank, or no entry at all, a message is shown.
            DeviceItem dItem = ShareDeviceMgr.GetDevice(PlayInfo?.uid);
            if (dItem != null)
            {
                if (PlayInfo?.treeType == "3")
                {
                    MessageBox_Ext.Show("您暂无变焦变倍控制权限");
                    return;
                }
            }
            dItem = DeviceTreeFunction.GetCurrentDeviceItem(PlayInfo?.uid, PlayInfo?.treeType);
            if (string.IsNullOrWhiteSpace(dItem?.focalFlag))
            {
                if (string.IsNullOrWhiteSpace(dItem?.zoomFlag))
                {
                    MessageBox_Ext.Show("未获取到设备能力集，请稍后重试");
                    return;
                }
            }

            if (PlayInfo != null)
            {
                // Mirrors SwitchCameraPanEnable: it recomputes focus and zoom permission, shows
                // the focus/zoom bar and hides the pan bar.
                PlayInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(PlayInfo.uid, PlayInfo.treeType);
                PlayInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(PlayInfo.uid, PlayInfo.treeType);
            }
            TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_focus_zoom", RunData.RunDataMgr.CurrentDeviceCode);


            EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, null);
            EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, PlayInfo);//更新数据上下文，触发绑定
            EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);

            MultiLivePlayersCtr.Current.ShowFocusZoomPan(LayerItem.isFullScreen);
        }
        public void SwitchVoiceCallOnoff(object obj)
        {
            // Voice call and intercom share the same toggle.
            SwitchVoiceIntercom(null);
        }

        /// <summary>
        /// 设备定位到树
        /// </summary>
        public void LocateToTree()
        {
            // Asks the left list to expand to this uid. It needs PlayInfo to be set.
            SquaredAction.NotifyLeftListToExpandTree(PlayInfo.uid);
        }


        #endregion
        #region 重连操作
        /// <summary>
        /// 播放出错后重新开始重连
        /// </summary>
        public void PlayErrorOccur()
        {
            // Clears the busy flag and resets the interval to 5 s before starting. If the timer is
            // already running it is not restarted, but its interval still becomes 5000 ms.
            m_IsStateKeepQuieq = true;
            TSIndex = TimerInterval.wait5Sec;
            SetReconnectTimer(true);
        }
        /// <summary>
        /// 开始通过http请求重连
        /// </summary>
        private void CreateTaskToRunReconnect()
        {
            LogHelper.WriteLog($"发生重连请求");
            // Each guard skips the attempt (suspended cell, a state change in progress, no device
            // assigned). The timer keeps ticking either way.
            if (IsSuspend)//终止状态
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

            //每一次重连，任务crash前，取消上一次的任务
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }
            // The uid is captured now, so ReconnectTask can drop the attempt if the cell has
            // switched devices in the meantime.
            string deviceCode = PlayInfo.uid;
            _cancellationTokenSource = new CancellationTokenSource();
            // The token is also passed to Task.Run, so a cancel before scheduling keeps the body
            // from starting.
            Task.Run(() => { ReconnectTask(_cancellationTokenSource.Token, deviceCode); }, _cancellationTokenSource.Token);
        }
        /// <summary>
        /// Asks only for OSDSetAbility. CallBackWaterMarkSwitch reads that field from an
        /// S_GetDeviceAbilitySwitch reply.
        /// </summary>
        public void GetDeviceAbilitySwitch()
        {
            if (PlayInfo != null)
            {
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
            // A patrol open is dropped once patrol has stopped.
            if (isPatrol && !LivePatrol.IsPlayPatroling) return;
            //1、获取设备码
            if (string.IsNullOrWhiteSpace(deviceCode))
            {
                return;
            }

            // A non-patrol open posts queries keyed by deviceCode for abilities and permissions,
            // and for sources 6, 7, 8 and 11 the separate ability query as well. The replies come
            // back through the listeners registered in the constructor.
            if (!isPatrol)
            {
                //2.获取口能力集
                Dictionary<string, string> dicDa = new Dictionary<string, string> { { "deviceCode", deviceCode } }; //步骤1
                HttpMgr.SendPost(S_GetDeviceAbilityBeforeLive._ID, S_GetDeviceAbilityBeforeLive._URL, dicDa, deviceCode);//步骤2
                //获取操作权限 
                Dictionary<string, string> dicDvp = new Dictionary<string, string> { { "deviceCode", deviceCode } };
                HttpMgr.SendPost(S_QryDevicePerBeforeLive._ID, S_QryDevicePerBeforeLive._URL, dicDvp, deviceCode);

                string deviceSource = PlayInfo?.deviceSource;
                if (deviceSource == "6" || deviceSource == "7" || deviceSource == "8" || deviceSource == "11")
                {
                    Dictionary<string, string> dic = new Dictionary<string, string> { { "deviceCode", deviceCode } };
                    HttpMgr.SendPost(S_GetGDDeviceAbility._ID, S_GetGDDeviceAbility._URL, dic, deviceCode);//单独处理
                }
            }

            // When PlayInfo is null, a new one is made with the default resolution. Otherwise only
            // uid changes, and resolution and treeType are kept.
            if (PlayInfo == null)
                PlayInfo = new UserInfor() { uid = deviceCode, treeType = treeType, resolution = (int)DefaultSettingResolution };
            else
                PlayInfo.uid = deviceCode;
            // Emptying url makes the state handler discard play callbacks from the old stream
            // until CallBackMediaUrl writes the new URL.
            PlayInfo.url = string.Empty;
            // Opening is pushed first so the layer shows loading. The URL reply arrives later in
            // CallBackMediaUrl.
            VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Opening);
            _deviceRequesterAddin.GetLiveUrl(deviceCode, (ResolutionTypeEnum)PlayInfo.resolution, PlayInfo.treeType,isPatrol);
        }
        /// <summary>
        /// 解密及其他处理数据
        /// </summary>
        /// <param name="pArgs"></param>
        public void CallBackMediaUrl(object pArgs)
        {
            // The payload is object[] with [0] the reply, [1] the grid id as a string, [2] the uid
            // and [4] the patrol flag. Only the cell whose Id matches and whose current uid
            // matches handles it.
            if (pArgs == null)
            {
                return;
            }
            Object[] objArr = pArgs as Object[];
            if (objArr == null)
            {
                return;
            }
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
            S_GetDeviceMediaUrl tData = objArr[0] as S_GetDeviceMediaUrl;
            // at is set to 3 before the reply is written to the usage log.
            tData.at = 3;
            TalleViaLogHelper.AddTalleViaLog(tData, "30000", S_GetDeviceMediaUrl._URL, "", uid);

            // Outside patrol, fwVersion 1 posts an ability and config update for the uid.
            if (!LivePatrol.IsPlayPatroling && tData.fwVersion == 1)
            {
                Dictionary<string, string> dicAbility = new Dictionary<string, string> { { "deviceCode", uid } };
                HttpMgr.SendPost(S_InsertOrUpdateDeviceAbilityAndConfig._ID, S_InsertOrUpdateDeviceAbilityAndConfig._URL, dicAbility);
            }

            //设置最近使用设备类型
            DeviceItem deviceItem = CusDeviceMgr.GetDevice(uid);
            if (deviceItem != null)
            {
                deviceItem.deviceType = tData.type;
            }
            DeviceItem deviceItemCus = CusDeviceMgr.GetCusDevice(uid);
            if (deviceItemCus != null)
            {
                deviceItemCus.deviceType = tData.type;
            }
            DeviceItem deviceItemMyGroup = GroupDataMgr.GetMyGroupDeviceItem(uid);
            if (deviceItemMyGroup != null)
            {
                deviceItemMyGroup.deviceType = tData.type;
            }
            DeviceItem deviceItemShardDevice = ShareDeviceMgr.GetDevice(PlayInfo?.uid);//共享设备，兼容分享到我的分组的设备(3%)
            if (deviceItemShardDevice != null)
            {
                deviceItemShardDevice.deviceType = tData.type;
            }

            // Resetting to Stop clears the Done latch, so the states pushed below are accepted.
            m_lastPlayerState = PlayerStateTypeEnum.Stop;
            // A nonzero code falls into one of three groups. Each reports 30041 when the device
            // had played before. Otherwise it reports a group-specific event on the first failure
            // and the reconnect event while PlayFailTimes is 1 to 4, and from 5 on nothing is
            // reported.
            if (tData.code != 0)//同1.1版本
            {
                string toReportResult = tData.code.ToString() + "#" + tData.msg;
                if (tData.code == 20004 || tData.code == 20012)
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
                    // The interval steps up one level per failure: 5 s, then 1 min, then 2 min,
                    // then 5 min, where it stays. From a fresh open, the third failure in a row
                    // reaches 5 min.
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
                    NetResult = tData.msg;
                    // Stop is pushed with NetResult set, so the layer shows the message. The timer
                    // starts only for a non-patrol open.
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Stop);
                    if (tData.msg == "系统繁忙")
                    {
                        LogHelper.WriteLog(uid + "系统繁忙");
                    }
                    else
                    {
                        LogHelper.WriteLog(uid + "设备离线");
                    }
                    SetReconnectTimer(!isPatrol);
                }
                else if (tData.code == 20008 || tData.code == 20001)
                {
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

                    // The busy flag was set just before, so the state handler accepts Done at
                    // once. Done then latches, blocking further callbacks until the next reply,
                    // and the timer is stopped.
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
                    // Codes 10002 and 10005 clear url, stop the timer and show the network message
                    // without pushing any state.
                    if (tData.code == 10002 || tData.code == 10005)//获取流地址字段，参数异常
                    {
                        PlayInfo.url = "";
                        SetReconnectTimer(false);
                        NetDataCommon.ShowNetMsg(tData);
                        LogHelper.WriteLog("S_GetDeviceMediaUrl接口请求异常！" + JsonHelper.JsonSerializerByObj(tData, false), LogType.unkown);
                        return;
                    }
                    //这里给他结束重连
                    m_IsStateKeepQuieq = true;

                    NetResult = tData.msg;
                    // Every other code pushes ErrorOccur with the message and stops reconnecting.
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.ErrorOccur);
                    SetReconnectTimer(false);
                }
                return;
            }

            //解密url
            string url2 = string.Empty;
            if (tData.url != null)
            {
                // The URL is XXTEA-decrypted with the app secret. A null url leaves url2 empty,
                // which leads to the ErrorOccur path below.
                url2 = XXTeaHelper.Decrypt(tData.url, NetConfig.appsecret);
                LogHelper.WriteLog("url:" + tData.url + "----preiview playUrl:" + DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz"));
            }
            //写入播放信息
            string url = PlayInfo.url = url2;
            if (!string.IsNullOrWhiteSpace(url))
            {

                GetPlayUrlTime = DateTime.Now;
                // The earlier URL is read before playing, so it can be compared with the new one.
                string currUrl = VlcPlayerCtl.VlcPlayer?.Url;
                if (isPatrol && !LivePatrol.IsPlayPatroling)
                {
                    return;
                }
                VlcPlayerCtl.userInfor = PlayInfo;
                // HasReConnected is pushed right after PlayUrl, whatever the result.
                // IsNeedReconnect treats that state as one that can start the timer.
                bool playResult = VlcPlayerCtl.PlayUrl(url);
                VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.HasReConnected);
                string playResultTemp = (playResult ? "成功" : "失败");
                if (!LivePatrol.IsPlayPatroling)
                {
                    LogHelper.WriteLog($"Block{Id}--VlcPlayerCtl.PlayUrl打开设备{tData.url}---{playResultTemp}");
                }
                // A failure with a new URL resets the interval to 5 s and pushes Overtime. A
                // success, or a failure with the same URL, ends the attempt: the busy flag becomes
                // true and the timer is stopped.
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
                // An empty decrypted URL reports ErrorOccur only while a device is assigned.
                if (!string.IsNullOrWhiteSpace(PlayInfo?.uid))
                {
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.ErrorOccur);
                }
            }
        }
        /// <summary>
        /// 定时任务触发重连
        /// </summary>
        /// <param name="token"></param>
        /// <param name="deviceCode"></param>
        private async void ReconnectTask(CancellationToken token, string deviceCode)
        {
            // The token is checked only here at the start. The attempt is dropped if the cell now
            // shows a different uid. The reopen passes the full PlayInfo, so the title, the
            // play-time reset and the ability queries all run again.
            if (token.IsCancellationRequested)
            {
                return;
            }
            if (deviceCode != PlayInfo.uid)
            {
                return;
            }
            await OpenDevice(PlayInfo);
        }
        #endregion
    }
}
