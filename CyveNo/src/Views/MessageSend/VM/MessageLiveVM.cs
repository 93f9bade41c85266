/*
 * Runs a popup that plays live video for one device named in a message, shows the device's group
 * path and offers voice intercom. PlayDevice switches to the UI thread and returns at once if a
 * popup is already open; otherwise it stores the device fields, creates and sizes the window, then
 * asks for the device's full path and its voice permission. The loaded command builds the player
 * and the intercom block and starts a chain of requests: device info, then ability, then media
 * URL, then Play. Each reply comes back through an EventMgr listener keyed by the request id and
 * is handled on the dispatcher, and any failure sets NetworkStatus to 1 with an ErrorMsg. Closing,
 * either by command or by the 120-second one-shot timer, removes listeners, closes the intercom
 * and stops and releases the player. The static VolumeEnable and DeviceCascadingPermissionSource
 * are shared by all instances and gate the mute toggle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.VLCPlayerForm;
using CyveNo.Function;
using CyveNo.Net;
using CyveNo.SaveData;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Views.MultiLivePlay.Addins;
using UserInfor = DrareTra.UserInfors.UserInfor;
using CyveNo.Event;
using CyveNo.Sdk;

namespace CyveNo.Views.MessageSend.VM
{
    /// <summary>
    /// 消息直播 viewmodel
    /// </summary>
    public class MessageLiveVM : ViewModelBase
    {
        #region 成员属性
        /// <summary>
        /// 表示AI消息类型，如人脸识别
        /// </summary>
        private string _AiMessageType = "";
        /// <summary>
        /// 表示AI消息类型，如人脸识别
        /// </summary>
        public string AiMessageType
        {
            get { return _AiMessageType; }
            set
            {
                this._AiMessageType = value;
                OnPropertyChanged(() => this.AiMessageType);
            }
        }
        /// <summary>
        /// 到底设备名称
        /// </summary>
        private string _DeviceName = "";
        /// <summary>
        /// 到底设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                this._DeviceName = value;
                OnPropertyChanged(() => this.DeviceName);
            }
        }
        /// <summary>
        /// 到底设备编号
        /// </summary>
        private string _DeviceCode = "";
        /// <summary>
        /// 到底设备编号
        /// </summary>
        public string DeviceCode
        {
            get { return _DeviceCode; }
            set
            {
                this._DeviceCode = value;
                OnPropertyChanged(() => this.DeviceCode);
            }
        }
        /// <summary>
        /// 设备路径
        /// </summary>
        private string _DevicePath = "";
        /// <summary>
        /// 设备路径
        /// </summary>
        public string DevicePath
        {
            get { return _DevicePath; }
            set
            {
                this._DevicePath = value;
                OnPropertyChanged(() => DevicePath);
            }
        }
        /// <summary>
        /// 消息时间
        /// </summary>
        private string _DateTime = "";
        /// <summary>
        /// 消息时间
        /// </summary>
        public string DateTime
        {
            get { return _DateTime; }
            set
            {
                this._DateTime = value;
                OnPropertyChanged(() => this.DateTime);
            }
        }
        /// <summary>
        /// 播放器消息
        /// </summary>
        private string _PlayerMsg = "";
        /// <summary>
        /// 播放器消息
        /// </summary>
        public string PlayerMsg
        {
            get { return _PlayerMsg; }
            set
            {
                this._PlayerMsg = value;
                OnPropertyChanged(() => this.PlayerMsg);
            }
        }
        /// <summary>
        /// 音量是否启用
        /// </summary>
        private bool _isVolumeEnable = false;
        /// <summary>
        /// 是否有声音权限才能开启静音
        /// </summary>
        public static bool VolumeEnable = false;
        /// <summary>
        /// 临时音量
        /// </summary>
        private int _tempVideoVolume = 0;
        /// <summary>
        /// 设备级联设备权限来源
        /// </summary>
        public static int DeviceCascadingPermissionSource = 0;
        /// <summary>
        /// 是否打开静音
        /// </summary>
        public bool IsVolumeEnable
        {
            get { return _isVolumeEnable; }
            set
            {
                // Without voice permission the setter never changes state. It returns quietly
                // while the intercom button is held, shows a no-voice-permission message for
                // source 1 or 2, and returns quietly for any other source.
                if (!VolumeEnable)
                {
                    //打开和关闭对讲有可能触发该函数，需要处理
                    if (this.isSwitchIntercomMouseDown)
                    {
                        return;
                    }

                    //提示没有音量权限
                    if (DeviceCascadingPermissionSource == 1)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
                        return;
                    }
                    if (DeviceCascadingPermissionSource == 2)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
                        return;
                    }
                    return;
                }
                // If sound is already on and true is set again, only the stored volume is
                // reapplied. Otherwise the flag is stored and the remembered level is raised to at
                // least 50. Example: remembered 0, set true, so the level becomes 50 and the
                // player is set to 50.
                if (this._isVolumeEnable && value != false)
                {
                    if (_player != null)
                        _player.GetPlayer().SetVideoVolume(value ? this._tempVideoVolume : 0);
                }
                else
                {
                    this._isVolumeEnable = value;
                    _tempVideoVolume = Math.Max(_tempVideoVolume, 50);
                    if (_player != null)
                        _player.GetPlayer().SetVideoVolume(value ? this._tempVideoVolume : 0);
                }
                // Assigning VideoVolume also writes the value back into _tempVideoVolume. After a
                // mute the remembered level is therefore 0, and the next unmute starts again from
                // 50.
                this.VideoVolume = value ? this._tempVideoVolume : 0;
                OnPropertyChanged(() => this.IsVolumeEnable);
            }
        }

        private int _VideoVolume;
        public int VideoVolume
        {
            get { return _VideoVolume; }
            set
            {
                this._VideoVolume = value;
                this._tempVideoVolume = value;
                // A positive volume while muted turns sound on through IsVolumeEnable, so the
                // permission checks apply. The recursion stops because IsVolumeEnable sets its
                // flag before it assigns VideoVolume.
                if (value > 0 && !this.IsVolumeEnable)
                {
                    this.IsVolumeEnable = true;
                }
                OnPropertyChanged(() => this.VideoVolume);
                // _player is null before the loaded command runs and after a close, so the volume
                // is then only stored.
                if (this._player != null)
                    _player.GetPlayer().SetVideoVolume(value);
            }
        }
        /// <summary>
        /// 网络标识
        /// </summary>
        private int _NetworkStatus = 0;
        /// <summary>
        /// 网络标识
        /// </summary>
        public int NetworkStatus
        {
            get
            {
                return _NetworkStatus;
            }
            set
            {
                this._NetworkStatus = value;
                // This class sets 0 when a device info request starts, 1 on any request or player
                // failure, and 2 when the player reports Play. Both 1 and the default case queue
                // an intercom close on the UI dispatcher.
                switch (this._NetworkStatus)
                {
                    case 1:
                        this.HasSpeakAbility = false;
                        this.StopAbility = false;
                        ShowSpeakBtn = true;
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭语音对讲", () =>
                        {
                            SwitchIntercom(false);
                        }, DispatcherPriority.Background);
                        break;
                    case 2:
                        // Any voicePlayFlag other than "0" enables speaking and stopping. With "0"
                        // only StopAbility is cleared, and HasSpeakAbility keeps its earlier
                        // value.
                        if (block.PlayInfo.voicePlayFlag != "0")
                        {
                            this.HasSpeakAbility = true;
                            this.StopAbility = true;//播放时是否能终止喊话
                        }
                        else
                        {
                            this.StopAbility = false;
                        }
                        ShowSpeakBtn = true;
                        break;
                    default:
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭语音对讲", () =>
                        {
                            SwitchIntercom(false);
                        }, DispatcherPriority.Background);
                        StopAbility = false;
                        ShowSpeakBtn = true;
                        break;
                }
                this.OnPropertyChanged(() => this.NetworkStatus);
                // The status doubles as the tab index of the layer control. The tab is switched
                // only when enough tabs exist; for example, status 2 needs at least three.
                if (this.LayerItem != null && this.LayerItem.tabMain != null && this.LayerItem.tabMain.Items.Count > this._NetworkStatus)
                {
                    this.LayerItem.tabMain.SelectedIndex = this._NetworkStatus;
                }
            }
        }
        /// <summary>
        /// 错误消息
        /// </summary>
        private string _ErrorMsg = "";
        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                return _ErrorMsg;
            }
            set
            {
                this._ErrorMsg = value;
                OnPropertyChanged(() => this.ErrorMsg);
                // The message is mirrored into the player's layer control, which exists only after
                // the loaded command has created the player.
                var item = this._player?.GetPlayerFormLayerCtl();
                if (item != null)
                {
                    item.ErrorMsg = value;
                }
            }
        }
        /// <summary>
        /// 播放状态
        /// </summary>
        private PlayerStateTypeEnum _State;
        /// <summary>
        /// 播放状态
        /// </summary>
        public PlayerStateTypeEnum State
        {
            get
            {
                return _State;
            }
            set
            {
                this._State = value;
                // Play sets IsPlaying and latches IsOpened. This setter never resets IsOpened, so
                // it stays true after the first Play.
                this.IsPlaying = this._State == PlayerStateTypeEnum.Play;
                if (_State == PlayerStateTypeEnum.Play)
                {
                    IsOpened=true;
                }
                this.OnPropertyChanged(() => this.State);
            }
        }
        private bool _IsOpened;
        public bool IsOpened
        {
            get { return _IsOpened; }
            set
            {
                this._IsOpened = value;
                OnPropertyChanged(() => this.IsOpened);
            }
        }
        /// <summary>
        /// 是否正在播放
        /// </summary>
        private bool _IsPlaying;
        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return _IsPlaying;
            }
            set
            {
                this._IsPlaying = value;
                // VlcPlayerCtl is assigned only in OnLoadedCommand, so State and IsPlaying must
                // not be set before the popup has loaded.
                this.VlcPlayerCtl.IsPictureShow = value;
                this.OnPropertyChanged(() => this.IsPlaying);
            }
        }

        private CameraItemVM _CameraItem;
        /// <summary>
        /// 摄像头项
        /// </summary>
        public CameraItemVM CameraItem
        {
            get { return _CameraItem; }
            set
            {
                this._CameraItem = value;
                this.OnPropertyChanged(() => this.CameraItem);
            }
        }
        /// <summary>
        /// 关闭命令
        /// </summary>
        public CommandBase CloseCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 复制命令
        /// </summary>
        public CommandBase CopyCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 加载命令
        /// </summary>
        public CommandBase LoadedCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 喊话
        /// </summary>
        public CommandBase SpeakCommand
        {
            get;
            set;
        }
        public CommandBase StopSpeakCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 主窗口失去焦点事件
        /// </summary>
        public CommandBase Window_DeactivatedCmd { get; set; }
        /// <summary>
        /// 树类型
        /// </summary>
        private string _TreeType = "";
        /// <summary>
        /// 树类型
        /// </summary>
        public string TreeType
        {
            get { return _TreeType; }
            set
            {
                _TreeType = value;
                OnPropertyChanged(() => this.TreeType);
            }
        }
        /// <summary>
        /// 复制提示
        /// </summary>
        private string _CopyTips = "复制";
        /// <summary>
        /// 复制提示
        /// </summary>
        public string CopyTips
        {
            get { return _CopyTips; }
            set
            {
                _CopyTips = value;
                OnPropertyChanged(() => this.CopyTips);
            }
        }
        /// <summary>
        /// 是否有对讲的能力
        /// </summary>
        private bool _HasSpeakAbility;
        /// <summary>
        /// 是否有对讲的能力
        /// </summary>
        public bool HasSpeakAbility
        {
            get { return _HasSpeakAbility; }
            set
            {
                _HasSpeakAbility = value;
                OnPropertyChanged(() => this.HasSpeakAbility);
            }
        }
        private bool _StopAbility;
        public bool StopAbility
        {
            get { return _StopAbility; }
            set { _StopAbility = value; OnPropertyChanged(() => this.StopAbility); }
        }
        private bool _showSpeakBtn = true;
        public bool ShowSpeakBtn
        {
            get { return _showSpeakBtn; }
            set { _showSpeakBtn = value; OnPropertyChanged(() => this.ShowSpeakBtn); }
        }

        private string _StopContent = "关闭喊话";
        public string StopContent
        {
            get { return _StopContent; }
            set { _StopContent = value; OnPropertyChanged(() => StopContent); }
        }

        /// <summary>
        /// Both handles are taken from the player in OnLoadedCommand and belong to that player
        /// until the next load.
        /// </summary>
        private IVlcPlayerCtl VlcPlayerCtl { get; set; }
        private MsgVideo LayerItem { get; set; }
        #endregion

        #region 构造函数
        public MessageLiveVM()
        {
            this.CloseCommand = new CommandBase(OnCloseCommand);
            this.CopyCommand = new CommandBase(OnCopyCommand);
            this.LoadedCommand = new CommandBase(OnLoadedCommand);
            this.SpeakCommand = new CommandBase(OnSpeakCommand);
            this.StopSpeakCommand = new CommandBase(OnStopCommand);
            this.Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated);
            // Timer for auto-close: one-shot, 120 seconds, and off until PlayDevice enables it.
            // Elapsed is raised off the UI thread, so OnTimeout switches to the dispatcher.
            _closeTimer = new System.Timers.Timer();
            _closeTimer.Interval = 120 * 1000;
            _closeTimer.Elapsed += OnTimeout;
            _closeTimer.AutoReset = false;
            _closeTimer.Enabled = false;
        }
        #endregion

        #region 功能函数

        /// <summary>
        /// 主窗口失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        void RalleRel_Deactivated(object sender)
        {
            // Only the popup is affected. PlayDevice sets Topmost to true when it shows the
            // window.
            if (_attach != null)
            {
                _attach.Topmost = false;
                // 处理原来的Topmost属性被清空的问题，避免摄像机报警开启窗口时被挡住
            }
        }

        /// <summary>
        /// 视频刷新通知
        /// </summary>
        /// <param name="obj"></param>
        private void OnVideoRefresh(object obj)
        {
            // Resets NetworkStatus and ErrorMsg, then reruns the request chain, which ends in a
            // new Play on the same player.
            this.GetDeviceInfo();
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="obj"></param>
        private void OnLoadedCommand(object obj)
        {
            // Paired with the removal in OnCloseCommand and OnTimeout; all must stay, or a closed
            // popup still reacts.
            EventMgr.AddListener("MessageLiveSwitchAudioUI", SwitchIntercom);

            // The tip is reset on every load, so "已复制" from an earlier popup is not shown.
            this.CopyTips = "复制";

            // A new player is created on every load. Its state changes feed
            // PlayerStateChangedHandle, which updates NetworkStatus; the second subscription below
            // updates State.
            this._player = new FastPlayerCtrl<MsgVideo>();
            this._player.GetPlayerFormCtl().PlayerStateChanged += PlayerStateChangedHandle;
            this._player.SwitchMode(1);
            this.NetworkStatus = 0;
            this.ErrorMsg = "";
            // _attach must already be set here, so PlayDevice has to run before this command.
            _attach.GridForLive.Children.Add(_player);

            // The frame is sized in raw screen pixels minus 200, while PlayDevice sizes the window
            // in DPI-scaled units.
            _attach.Frame.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 200;
            _attach.Frame.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 200;

            //语音对讲-初始化播放对象
            VlcPlayerPanelItem pPanleItem = new VlcPlayerPanelItem();
            pPanleItem.Id = -1;  //重新注入一个ID，与大屏的播放区分开
            VlcPlayerLayerItem pLayerItem = new VlcPlayerLayerItem();
            pLayerItem.Id = -1;
            // The block carries PlayInfo for intercom and playback. The uid and tree type are set
            // here; deviceSource, fwVersion and voicePlayFlag are filled in by later replies.
            block = new VlcPlayerBlockItemVM(pPanleItem, pLayerItem);
            block.PlayInfo = new UserInfor();
            block.PlayInfo.uid = DeviceCode;
            block.PlayInfo.treeType = this.TreeType;

            //根据通道码获取通道厂商 区分能力集
            this.GetDeviceInfo();
            IVlcPlayerCtl vlc = this._player.GetPlayerFormCtl();
            MsgVideo mv = this._player.GetPlayerFormLayerCtl();
            VlcPlayerCtl = vlc;
            LayerItem = mv;
            // Second handler on the same control's state event; PlayerStateChanged updates State
            // and, through it, IsPlaying and IsOpened.
            VlcPlayerCtl.PlayerStateChanged += this.PlayerStateChanged;
            // The layer control gets this view model as its data context.
            mv.DataContext = this;
            // A refresh reruns the whole device info chain. It is removed in OnCloseCommand and
            // OnTimeout.
            EventMgr.AddListener(EventId.VideoRefreshEvent, OnVideoRefresh);
        }

        /// <summary>
        /// 开始喊话
        /// </summary>
        /// <param name="obj"></param>
        private void OnSpeakCommand(object obj)
        {
            // Hides the speak button, blocks stopping and shows a connecting text until
            // SwitchIntercom reports the open result. On failure only the speak button comes back.
            ShowSpeakBtn = false;
            this.StopAbility = false;
            StopContent = "建立连接中..";

            // SwitchIntercom(true) waits on the open result, so it is queued on the dispatcher
            // instead of being called inline from the command.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("打开语音对讲", () =>
            {
                SwitchIntercom(true);
            }, DispatcherPriority.Background);
        }
        /// <summary>
        /// 结束喊话
        /// </summary>
        /// <param name="obj"></param>
        private void OnStopCommand(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭语音对讲", () =>
            {
                // Hides the intercom panel and shows the speak button before the intercom is
                // closed.
                this.LayerItem.grIntercom.Visibility = Visibility.Collapsed;
                this.ShowSpeakBtn = true;
                SwitchIntercom(false);
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// 播放器状态改变
        /// </summary>
        private void PlayerStateChanged(PlayerStateTypeEnum playerStateType)
        {
            // 切换线程
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke is synchronous, so the caller thread waits while the same method reruns
                // once on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PlayerStateChanged(playerStateType);
                });
                return;
            }

            // The State setter also updates IsPlaying and latches IsOpened on Play.
            this.State = playerStateType;
            if (string.IsNullOrWhiteSpace(CameraItem?.id))
            {
                switch (playerStateType)
                {
                    case PlayerStateTypeEnum.PlayerError:
                        break;
                    case PlayerStateTypeEnum.PlayerNoToken:
                        break;
                    case PlayerStateTypeEnum.PlayerCameraNotOnline:
                        break;
                    case PlayerStateTypeEnum.Open:
                        break;
                    case PlayerStateTypeEnum.Play:
                        break;
                    case PlayerStateTypeEnum.Stop:
                        break;
                    case PlayerStateTypeEnum.Playing:
                        break;
                    case PlayerStateTypeEnum.Pause:
                        break;
                    case PlayerStateTypeEnum.PlayResume:
                        break;
                    case PlayerStateTypeEnum.PlayDestroy:
                        break;
                    case PlayerStateTypeEnum.PlayerOpen:
                        break;
                    case PlayerStateTypeEnum.PlayerStop:
                        break;
                    case PlayerStateTypeEnum.Closing:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="obj"></param>
        private void OnCopyCommand(object obj)
        {
            try
            {
                // Only the device code is copied. Clipboard failures are swallowed, and the tip
                // then keeps its old text.
                System.Windows.Clipboard.SetDataObject(this.DeviceCode);
                this.CopyTips = "已复制";
            }
            catch
            {
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloseCommand(object obj)
        {
            // Listeners are removed first, so no refresh or intercom event reaches the player once
            // it is released. The timer is then disabled so OnTimeout cannot run again for this
            // popup.
            EventMgr.RemoveListener("MessageLiveSwitchAudioUI", SwitchIntercom);
            // LayerItem comes from the loaded command, so closing assumes the popup has loaded.
            this.LayerItem.grIntercom.Visibility = Visibility.Collapsed;
            //注销视频刷新通知事件
            EventMgr.RemoveListener(EventId.VideoRefreshEvent, OnVideoRefresh);
            _closeTimer.Enabled = false;
            _player.Visibility = Visibility.Hidden;
            _audioIntercomAddin?.Close();
            this.ClosePlayer();
            _player = null;
            // Clearing _attach marks the popup as closed, so the next PlayDevice call can open a
            // new one.
            _attach = null;
        }
        #endregion



        #region 设备播放

        /// <summary>
        /// 视频弹窗
        /// </summary>
        private MessageLiveWindbow _attach;
        /// <summary>
        /// 当前设备是否播放
        /// </summary>
        /// <returns></returns>
        private bool IsDevicePlaying()
        {
            // A popup counts as playing while _attach is set. OnCloseCommand and OnTimeout clear it.
            return _attach != null;
        }
        /// <summary>
        /// 播放器
        /// </summary>
        private FastPlayerCtrl<MsgVideo> _player;
        /// <summary>
        /// 播放设备
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="deviceName"></param>
        /// <param name="treeType"></param>
        /// <param name="aiMessageType"></param>
        /// <param name="datetime"></param>
        public void PlayDevice(string deviceCode, string deviceName, string treeType, string aiMessageType, string datetime, bool isCloseTimer = true)
        {
            // 切换线程
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Synchronous marshal: the caller waits until the popup fields and window have
                // been set up on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PlayDevice(deviceCode, deviceName, treeType, aiMessageType, datetime, isCloseTimer);
                });
                return;
            }
            // Only one popup per view model is open at a time. A call made while one is open is
            // dropped, not queued.
            if (this.IsDevicePlaying())
            {
                return;
            }
            // true starts the 120-second countdown now; false leaves the popup open until it is
            // closed by command.
            _closeTimer.Enabled = isCloseTimer;
            this.DeviceName = deviceName;
            this.AiMessageType = aiMessageType;
            this.DeviceCode = deviceCode;
            this.TreeType = treeType;
            this.DateTime = datetime;
            // The window is created here and gets this view model as its data context; the loaded
            // command later reads it through _attach.
            _attach = new MessageLiveWindbow();
            _attach.DataContext = this;
            // Sizing and showing are queued with InvokeAsync. The window has no handle before
            // Show, so Graphics.FromHwnd reads the desktop DPI. Example: a 1920x1080 screen at 144
            // DPI gives a factor of 1.5, so the window is 1280-200=1080 by 720-200=520 units.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var dpi = Graphics.FromHwnd(new WindowInteropHelper(_attach).Handle).DpiX / 96;
                _attach.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / dpi - 200;
                _attach.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / dpi - 200;
                Application.Current.MainWindow.Activate(); //让主窗口启动，以免推送窗口显示的时候窗口和主窗口在同一个位置
                _attach.Topmost = true;
                _attach.Show();
                // The listener is added before the request is sent, and the device code is passed
                // along with it. OnDeviceFullPath compares the second reply element against
                // DeviceCode.
                EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("deviceCode", deviceCode);
                dict.Add("type", treeType);
                HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, dict, deviceCode);

                // A fresh dictionary, because here the tree type is optional and is sent only when
                // it is not blank. The path request always sends it.
                dict = new Dictionary<string, string>();
                dict.Add("deviceCode", deviceCode);
                if (!string.IsNullOrWhiteSpace(treeType))
                {
                    dict.Add("type", treeType);
                }

                HttpMgr.SendPost(S_QryDevicePer._ID, S_QryDevicePer._URL, dict);
                EventMgr.AddListener(S_QryDevicePer._ID, OnQryDevicePer);
            });
        }

        /// <summary>
        /// Static handler that writes shared fields for all instances. voicePer "1" or "-1" grants
        /// voice, and source is stored as the number that IsVolumeEnable checks against 1 and 2.
        /// Code 10002 also shows the network message; other failures are only logged.
        /// </summary>
        private static void OnQryDevicePer(object pArg)
        {
            if (pArg == null) return;
            S_QryDevicePer response = pArg as S_QryDevicePer;
            if (response == null) return;

            if (response.code == 0)
            {
                VolumeEnable = ("1" == response.data.voicePer || "-1" == response.data.voicePer);
                DeviceCascadingPermissionSource = Convert.ToInt32(response.data.source);
            }
            else if (response.code == 10002)
            {
                NetDataCommon.ShowNetMsg(response);
                LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(response), LogType.Error);
            }
            else
            {
                LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(response), LogType.Error);
            }
        }
        /// <summary>
        /// 打开或关闭对讲
        /// </summary>
        /// <param name="pArg"></param>
        public void SwitchIntercom(object pArg)
        {
            // pArg comes either from the EventMgr event or from direct calls with a bool.
            bool isOpen = Convert.ToBoolean(pArg);

            // The progress handler is detached first, so each successful open leaves exactly one
            // subscription. Detaching a handler that is not attached has no effect.
            if (_audioIntercomAddin != null)
                _audioIntercomAddin.IntercomProgress -= _audioIntercomAddin_IntercomProgress;

            if (isOpen)
            {
                // .Result blocks the calling thread until the open completes. _audioIntercomAddin
                // exists only after a successful ability reply in OnGetDeviceAbility.
                bool rsult = _audioIntercomAddin.Open(AudioIntercomAddin.VoiceTalkType.Default).Result;

                // On success progress is forwarded, stopping is enabled, the stop text is restored
                // and the intercom panel is shown. On failure only the speak button returns.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭语音对讲", () =>
                {
                    if (rsult)
                    {
                        _audioIntercomAddin.IntercomProgress += _audioIntercomAddin_IntercomProgress;
                        StopAbility = true;
                        StopContent = "关闭喊话";
                        LayerItem.grIntercom.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ShowSpeakBtn = true;
                    }
                }, DispatcherPriority.Background);
            }
            else
            {
                // The UI is reset on the dispatcher, and the addin is closed through
                // AsyncExecuteHelper.CreateTask rather than inline.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭语音对讲", () =>
                {
                    ShowSpeakBtn = true;
                    // Muting goes through the IsVolumeEnable setter, so the same permission checks
                    // as a user toggle apply.
                    IsVolumeEnable = false;
                    // Dereferences _player, so this branch needs a live player.
                    _player.GetPlayerFormLayerCtl().IsIntercom = false;
                },
                DispatcherPriority.Background);

                AsyncExecuteHelper.CreateTask("", () =>
                {
                    _audioIntercomAddin?.Close();
                });
            }
        }

        /// <summary>
        /// A valid reply is a two-element array of the response and the device code it was
        /// requested for. Replies for any other code, such as one left over from an earlier popup,
        /// are ignored.
        /// </summary>
        private void OnDeviceFullPath(object pArg)
        {
            if (pArg == null) return;
            object[] datas = pArg as object[];
            if (datas == null) return;
            int count = datas.Count();
            if (count != 2) return;
            S_GetDeviceFullPath response = datas[0] as S_GetDeviceFullPath;
            if ((datas[1] as string) != DeviceCode) return;
            if (response == null) return;
            if (response.code == 0)
            {
                if (response.data?.Count > 0)
                {
                    List<NetDataGroupInfo> pathGroups = new List<NetDataGroupInfo>();
                    string searchId = "";
                    int remainingSteps = response.data.Count;
                    foreach (NetDataGroupInfo note in response.data)
                    {
                        // The root is a node whose pid matches no id in the list; when several
                        // match, the last one wins. If every pid matches, searchId stays empty and
                        // the walk then looks for a node whose pid is "".
                        if (response.data.Find(t => t.id == note.pid) == null)
                        {
                            searchId = note.pid;
                        }
                    }
                    // The walk starts at the root's pid and repeatedly takes the node whose pid is
                    // the current id. It is bounded by data.Count, so a broken or cyclic list
                    // cannot loop forever; a missing link only uses up iterations. Example: A(pid
                    // X), B(pid A), C(pid B) gives searchId X and the path "A > B > C". With siblings,
                    // Find takes the first child only.
                    do
                    {
                        NetDataGroupInfo info = response.data.Find(t => t.pid == searchId);
                        if (info != null)
                        {
                            searchId = info.id;
                            pathGroups.Add(info);
                        }

                        remainingSteps--;
                    } while (remainingSteps > 0);
                    // Names are joined in walk order. If no node was found the string is empty,
                    // and DevicePath is then set to null.
                    string path = string.Join(" > ", pathGroups.Select(t => t.name));
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                    {
                        if (path != null && path != "")
                        {
                            this.DevicePath = path;
                        }
                        else
                        {
                            this.DevicePath = null;
                        }
                    });
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                    {
                        this.DevicePath = null;
                    });
                }
            }
        }

        /// <summary>
        /// Stop, Dispose and Release run in that order on the current player. Both callers set
        /// _player to null right after.
        /// </summary>
        private void ClosePlayer()
        {
            this._player.GetPlayer().Stop();
            this._player.GetPlayer().Dispose();
            this._player.Release();
        }

        #region 关闭弹窗
        private Timer _closeTimer;
        /// <summary>
        /// Raised on a timer thread and rerun on the dispatcher. Unlike the close command, it
        /// closes the window itself and also removes the full-path listener.
        /// </summary>
        private void OnTimeout(object sender, ElapsedEventArgs e)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnTimeout(sender, e);
                });
                return;
            }
            EventMgr.RemoveListener("MessageLiveSwitchAudioUI", SwitchIntercom);
            EventMgr.RemoveListener(EventId.VideoRefreshEvent, OnVideoRefresh);
            _audioIntercomAddin?.Close();
            this.ClosePlayer();
            _player = null;
            _attach?.Close();
            _attach = null;
            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }
        #endregion

        //获得摄像头的能力集
        private void GetDeviceAblility()
        {
            // DeviceCode is passed as the request's state. OnGetDeviceAbility clears this
            // listener, so each call here adds it again.
            Dictionary<string, string> query = new Dictionary<string, string>();
            query.Add("deviceCode", DeviceCode);

            EventMgr.AddListener(S_GetDeviceAbility._ID, this.OnGetDeviceAbility);

            HttpMgr.SendGet(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, query, DeviceCode);
        }

        //获取设备信息
        private void GetDeviceInfo()
        {
            // Resetting to 0 queues an intercom close and selects tab 0 before the new request
            // goes out.
            this.NetworkStatus = 0;
            this.ErrorMsg = "";

            Dictionary<string, string> query = new Dictionary<string, string>();
            query.Add("deviceCodeList", DeviceCode);
            query.Add("infoType", "8,11"); //获取设备来源信息

            EventMgr.AddListener(S_GatherStateInfo._ID, this.OnGetDeviceInfo);

            // The state passed here is "-1"; OnGetDeviceInfo reads only the first reply element.
            HttpMgr.SendGet(S_GatherStateInfo._ID, S_GatherStateInfo._URL, query, "-1");
        }

        /// <summary>
        /// 摄像头能力集
        /// </summary>
        /// <param name="obj"></param>
        private void OnGetDeviceAbility(object obj)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnGetDeviceAbility(obj);
                });
                return;
            }
            try
            {
                // The listener is cleared before the reply is checked, so a failed reply still
                // ends this step. A reply that is not an array throws below, and the outer catch
                // swallows it.
                EventMgr.ClearListener(S_GetDeviceAbility._ID);
                if (obj == null) return;
                S_GetDeviceAbility response = (obj as object[])[0] as S_GetDeviceAbility;
                if (response == null)
                {
                    this.ErrorMsg = "接口请求异常";
                    this.NetworkStatus = 1;
                }
                else if (response.code != 0)
                {
                    this.ErrorMsg = response.msg;
                    this.NetworkStatus = 1;
                }
                else
                {
                    // Only the first device in the list supplies the voice flag.
                    block.PlayInfo.voicePlayFlag = response.deviceList[0].voicePlayFlag;
                    block.PlayInfo.uid = DeviceCode;
                    // A new intercom addin is built for the block on each successful reply, and
                    // SwitchIntercom relies on it.
                    _audioIntercomAddin = new AudioIntercomAddin(block);

                    // deviceSource "20" comes from OnGetDeviceInfo. These devices need the media
                    // SDK and a free Ukey play slot before a URL is requested.
                    if (block.PlayInfo?.deviceSource == "20")
                    {
                        bool bRet = MediaSdkHelper.GetInstance().MsgCheckMediaSdkInit(block);
                        if (bRet == false)
                        {
                            this.NetworkStatus = 1;
                            return;
                        }

                        // Counts blocks in the multi-live view that are playing with last state
                        // Play and source "20". The count is used only in the mismatch log.
                        int allCont = (from t in MultiLivePlayersCtr.Current.GetAllPlayBlocks() where t.IsPlaying && t.m_lastPlayerState == PlayerStateTypeEnum.Play select t).ToList().Where(p => p.PlayInfo?.deviceSource == "20").Count();
                        if (Media35114Mgr.m_UkeyStatus == 0)
                        {
                            int playCont = Media35114Mgr.GetInstance().GetSdkInfo();
                            //和sdk
                            if (playCont == 0 && allCont != Media35114Mgr.m_UkeyCurrentPlayCount)
                            {
                                LogHelper.WriteLog(string.Format("35114设备占用播放数量与实际不一致，客户端记录：{0}，SDK记录：{1}", allCont, Media35114Mgr.m_UkeyCurrentPlayCount), LogType.Info);
                            }
                        }

                        // Example: with a maximum of 4 and 4 already in use, the block is closed,
                        // destroyed and the user is told to stop another device first.
                        if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
                        {
                            block.CloseView();
                            block.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerDestroy);
                            CyveNo.ViewModels.MessageBox_Ext.Show($"当前Ukey最多支持{Media35114Mgr.m_UkeyMaxPlayCount}路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放", "Ukey提示");
                            return;
                        }
                    }
                    //发送WEB播放接口
                    this.GetDeviceMediaUrl(DeviceCode);
                }
            }
            catch { }
        }

        private void _audioIntercomAddin_IntercomProgress(TimeSpan ts)
        {
            // Intercom progress is forwarded to other listeners as an IntercomProgress event
            // carrying the elapsed time.
            EventMgr.TriggerEvent(EventId.IntercomProgress, ts);
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        /// <param name="obj"></param>
        private void OnGetDeviceInfo(object obj)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() => { this.OnGetDeviceInfo(obj); });
                return;
            }
            try
            {
                // Cleared first, so any later refresh has to add the listener again, which
                // GetDeviceInfo does.
                EventMgr.ClearListener(S_GatherStateInfo._ID);
                if (obj == null) return;
                S_GatherStateInfo response = (obj as object[])[0] as S_GatherStateInfo;
                if (response == null)
                {
                    this.ErrorMsg = "接口请求异常";
                    this.NetworkStatus = 1;
                }
                else if (response.code != 0)
                {
                    this.ErrorMsg = response.msg;
                    this.NetworkStatus = 1;
                }
                else
                {
                    try
                    {
                        if (response.data?.Any()== true)
                        {
                            // Only the first entry is used. A failure while reading it is logged,
                            // and the chain still goes on to the ability request.
                            block.PlayInfo.deviceSource = response.data.First().deviceSource.ToString() ?? "";
                            block.PlayInfo.fwVersion = response.data.First().fwVersion.GetValueOrDefault();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("获取设备信息，设备码：" + this.DeviceCode + "，异常信息：" + ex.Message);
                    }
                    //请求能力集
                    this.GetDeviceAblility();
                }
            }
            catch { }
        }
        /// <summary>
        /// 获取设备播放地址
        /// </summary>
        /// <param name="deviceCode"></param>
        private void GetDeviceMediaUrl(string deviceCode)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            query.Add("deviceCode", this.DeviceCode);
            query.Add("mediaType", "0");
            query.Add("encrypt", "1");

            EventMgr.AddListener(S_GetDeviceMediaUrlForMessagePopup._ID, this.OnGetDeviceMediaUrl);

            // DeviceCode travels as the reply state; OnGetDeviceMediaUrl checks it before playing.
            HttpMgr.SendPost(S_GetDeviceMediaUrlForMessagePopup._ID, S_GetDeviceMediaUrlForMessagePopup._URL, query, DeviceCode);
        }
        /// <summary>
        /// 获取设备播放地址
        /// </summary>
        /// <param name="obj"></param>
        private void OnGetDeviceMediaUrl(object obj)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.OnGetDeviceMediaUrl(obj);
                });
                return;
            }
            EventMgr.ClearListener(S_GetDeviceMediaUrlForMessagePopup._ID);
            object[] objs = obj as object[];
            // A malformed reply is dropped silently without setting an error.
            if (objs == null || objs.Length < 2) return;
            S_GetDeviceMediaUrlForMessagePopup response = objs[0] as S_GetDeviceMediaUrlForMessagePopup;
            string deviceCode = objs[1] as string;
            if (response == null)
            {
                this.ErrorMsg = "接口请求异常";
                this.NetworkStatus = 1;
                return;
            }
            else if (response.code != 0)
            {
                this.ErrorMsg = response.msg;
                this.NetworkStatus = 1;
                return;
            }
            try
            {
                // The popup may close while the request is pending; the reply is then logged and
                // dropped.
                if (_player == null)
                {
                    LogHelper.WriteLog($"播放器是已经释放", LogType.Info);
                    return;
                }
                // A reply for a different device, left over from an earlier request, is ignored.
                if (deviceCode != DeviceCode) return;
                // A new GUID is made for each play and passed in the user-info tag together with
                // the channel, which falls back to "default" when blank.
                var tokenId = System.Guid.NewGuid().ToString();
                _player.GetPlayer().SetTags("LiveSensitive", SaveSettingData.IsLiveSensitive);
                _player.GetPlayer().SetTags("SetUserInfo", new object[] { string.IsNullOrWhiteSpace(NetAutoUpdateEyes.m_Channel) ? "default" : NetAutoUpdateEyes.m_Channel, NetConfig.appVersion, string.IsNullOrWhiteSpace(tokenId) ? Guid.Empty.ToString() : tokenId, 0 });

                if (this.block.PlayInfo?.deviceSource == "20")
                {
                    // Source "20" devices get the security level, the channel id and the Ukey
                    // token as extra init tags before Play.
                    this._player.GetPlayer()?.SetTags("Media35114Init", new object[] { "fp/codec/security_level", Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel });
                    this._player.GetPlayer()?.SetTags("Media35114Init", new object[] { "fp/codec/channel_id", this.DeviceCode });
                    this._player.GetPlayer()?.SetTags("Media35114Init", new object[] { "fp/codec/token", Media35114Mgr.m_UkeyToken });
                }

                // Play receives null when the reply has no data.
                this._player.GetPlayer().Play(response.data?.url);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"播放器是否已经释放：{this._player == null}，{ex.Message}");
            }
        }

        // 播放器状态改变。
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            // 切换线程
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.PlayerStateChangedHandle(playerStateType);
                });
                return;
            }
            LogHelper.WriteLog("live popup=>PlayerStateChangedHandle--" + playerStateType.ToString());
            // Errors set NetworkStatus to 1 with the state name in ErrorMsg; missing-token and
            // camera-offline states also stop the player. Play sets 2, which switches the tab. All
            // other states leave the status as it is.
            switch (playerStateType)
            {
                case PlayerStateTypeEnum.PlayerError:
                    this.NetworkStatus = 1;
                    this.ErrorMsg = "播放器错误:" + playerStateType.ToString();
                    break;
                case PlayerStateTypeEnum.PlayerNoToken:
                case PlayerStateTypeEnum.PlayerCameraNotOnline:
                    this.NetworkStatus = 1;
                    this.ErrorMsg = "播放器错误:" + playerStateType.ToString();
                    this._player?.GetPlayer().Stop();
                    break;
                case PlayerStateTypeEnum.Open:
                    break;
                case PlayerStateTypeEnum.Play:
                    this.NetworkStatus = 2;
                    break;
                case PlayerStateTypeEnum.Stop:
                    break;
                case PlayerStateTypeEnum.Playing:
                    break;
                case PlayerStateTypeEnum.Pause:
                    break;
                case PlayerStateTypeEnum.PlayResume:
                    break;
                case PlayerStateTypeEnum.PlayDestroy:
                    break;
                case PlayerStateTypeEnum.PlayerOpen:
                    break;
                case PlayerStateTypeEnum.PlayerStop:
                    break;
                case PlayerStateTypeEnum.PlayRequestMediaUrl:
                    break;
                case PlayerStateTypeEnum.Closing:
                    break;
                case PlayerStateTypeEnum.PlayerCreateError:break;
                case PlayerStateTypeEnum.ReceivedUrlsFailed:break;
                case PlayerStateTypeEnum.Playback:break;
                default:
                    break;

            }
        }
        #endregion
        /// <summary>
        /// Intercom block created in OnLoadedCommand; OnGetDeviceInfo and OnGetDeviceAbility fill
        /// in its PlayInfo.
        /// </summary>
        VlcPlayerBlockItemVM block;
        #region 语音对讲
        public AudioIntercomAddin _audioIntercomAddin;
        #endregion
        /// <summary>
        /// Read by the IsVolumeEnable setter to ignore mute toggles raised while the intercom
        /// button is held.
        /// </summary>
        public bool isSwitchIntercomMouseDown = false;
        //闪照或录像预览请求
        public bool PreviewPictureEnable = false;
        //闪照或录像回放请求
        public bool PlaybackPictureEnable = false;
    }
}
