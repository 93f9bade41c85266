/*
 * Drives one playback tile of the cloud, local-record and SD-card playback view. It wraps an
 * IVlcPlayerCtl and its CloudPlayerLayerItem, keeps permission and button-enable flags, and runs
 * the snapshot, record, volume, pause and stop actions. An open goes from OpenDevice, which loads
 * the video list through a VideoStrategyContext, to a permission query for cloud video that the
 * static OnQryDevicePer answers. From there it goes to OpenVideo, which fetches the device's
 * channel ability and then plays an SD-card time point or asks for a cloud URL that
 * CallbackCloudUrlItem plays or retries. m_IsCompletedPlay blocks overlapping opens, and static
 * events report changes together with the sending instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DrareTra.Contracts;
using DrareTra.Helpers;
using TELNERIO.VLCPlayerForm;
using IModelDataHandle;
using System.Text.RegularExpressions;
using DrareTra.Enums;
using DrareTra.UserInfors;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using Microsoft.Maps.MapControl.WPF;
using DrareTra.Net;
using IModelDataHandle.RunData;
using CyveNo.Event;
using DrareTra.Event;
using DrareTra.Actions;
using CyveNo.Views.CloudVideoPlay.Addins;
using CyveNo.Views.CloudVideoPlay.Model;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Views.CloudVideoPlay.Strategy;
using CyveNo.Views.CloudVideoPlay.Factory;
using CyveNo.Views.CloudVideoPlay.VM;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System.Windows.Controls;
using NetData = IModelDataHandle.NetData;
using PlayType = CyveNo.Views.CloudVideoPlay.Model.PlayType;

namespace CyveNo.Views.CloudVideoPlay
{
    /// <summary>
    /// 云回看  显示元素数据
    /// </summary>
    public class CloudPlayerBlockItemVM
    {
        //格式话接口时间
        public static DateTime dtBegin;
        /// <summary>
        /// Shared by every instance because it is static. dtBegin, declared just above, is stamped
        /// with DateTime.Now each time a cloud URL request starts.
        /// </summary>
        public static DateTime dtEnd;
        //开始点赞时间
        public long m_progress = 0;
        /// <summary>
        /// Shared handshake flag for OpenSDCard, OpenVideoCloudUrl and againOpenVideoCloudUrl. Each
        /// of them raises it for 10 ms, which lets an earlier call that is still waiting for the
        /// player end its wait and give up, and then lowers it before waiting itself.
        /// </summary>
        private bool _cancelPlay = false;
        /// <summary>
        /// Cached volume. The VideoVolume getter refreshes it from the player while sound is on,
        /// and any accepted VideoVolume set overwrites it. That includes the 0 written by a mute.
        /// </summary>
        private int _tempVideoVolume; //记录音量

        private bool _isVolumeEnable; //是否播放声音
        private bool _isZoomEnable; //是否局部放大
        private bool _isPauseEnable; //是否暂停
        /// <summary>
        /// Created in the constructor with this instance. It does the snapshot and recording work,
        /// and its RecordingProgress and RecordCompleted events are handled near the end of the
        /// class.
        /// </summary>
        public VideoToolAddin_Cloud _videoToolAddin;
        private bool _CanBeTimeBarBtnControl; //时光轴
        private bool _CanBeLocalRecordBarBtnControl; //本地录像控制
        private bool _CanBeLocalRecordBtnControl; //本地录像
        private bool _CanBePlayBtnControl; //播放
        private bool _CanBeStopBtnControl; //停止
        private bool _CanBeNextFrameBtnControl; //下一帧
        private bool _CanBeSpeedBtnControl; //速度
        private bool _CanBeSoundBtnControl; //声音
        private bool _CanBeScreensCaptureBtnControl; //截图
        private bool _CanBeRecordBtnControl; //录制
        private bool _CanBeFullScreenBtnControl; //全屏
        private bool _CanBeSDCardBtnControl; //监控显示控制
        private bool _showWaterMark; //水印开关
        private bool _IsShowWaterMark; //水印开关
        private bool _IsCutWaterMark; //是否有水印
        public DateTime GetPlayUrlTime;
        //当前云回看视频的地址
        public string m_fileId = "";

        //用于存储视频列表中的时间list
        public static NetDataVideoCloud[] VideoCloudDataList;
        public static NetDataLocalRecord[] LocalRecordDataList;

        /// <summary>
        /// Guard against overlapping opens. It starts true, the private OpenDevice sets it to
        /// false, and it goes back to true from several places: the end of OpenDevice after 500 ms,
        /// OnQryDevicePer, OpenSDCard, CallbackCloudUrlItem and the CloseView continuation.
        /// </summary>
        private bool m_IsCompletedPlay = true;
        /// <summary>
        /// Drives IsRecordEnable. SwitchRecordVideo sets it to false when recording starts and back
        /// to true when recording stops.
        /// </summary>
        private bool _isRecordEnable = true;
        /// <summary>
        /// While true, volume changes go through the sound-permission gate and are reported with
        /// TalleViaLogHelper. ReapplyMute lowers it for one automatic mute.
        /// </summary>
        public bool m_isSendTallevia = true;

        /// <summary>
        /// Filled from the permission response as voicePer != "0". It starts true, so the sound
        /// gate blocks nothing until a response has said otherwise.
        /// </summary>
        public bool VolumeEnable = true;
        /// <summary>
        /// Source of the device permission from the permission response. Only 1 and 2 pick a
        /// message; the default -1, or any other value, refuses silently.
        /// </summary>
        public int DeviceCascadingPermissionSource = -1;
        /// <summary>
        /// Filled from backSeePer in OnQryDevicePer. When it is false, that handler shows the
        /// matching message and sets NoVideoData instead of opening the video.
        /// </summary>
        public bool PlaybackPictureEnable = true;
        /// <summary>
        /// Resolution given to a UserInfor that OpenDevice or CloudPlayVideo creates when PlayInfo
        /// is still null.
        /// </summary>
        public static MultiLivePlay.ResolutionTypeEnum DefaultSettingResolution { get; set; }

        /// <summary>
        /// Static, so one subscription hears every tile; the first argument tells which tile raised
        /// it. Besides real player state changes, it is also raised with PlayingVideo after the
        /// sound, record, pause and next-frame actions.
        /// </summary>
        public static event Action<CloudPlayerBlockItemVM, PlayerStateTypeEnum> ItemPlayerStateTypeChanged;
        /// <summary>
        /// Static event carrying the changed property name as a string. Some setters invoke it with
        /// ?. and some call Invoke directly.
        /// </summary>
        public static event Action<CloudPlayerBlockItemVM, string> PropertyChanged;

        #region Cmd属性

        private bool _CanBeDownloadControl = true;
        public CommandBase DownloadCmd { get; set; }
        public CommandBase ScreenCapture_MouseLeftButtonUpCommand { get; set; }
        public CommandBase VideoRecord_MouseLeftButtonUpCommand { get; set; }
        public CommandBase IsSoundCheckedCommand { get; set; }
        public CommandBase NextFrame_MouseLeftButtonUpCommand { get; set; }
        public CommandBase FullScreen_MouseLeftButtonUpCommand { get; set; }
        public CommandBase Play_MouseLeftButtonUpCommand { get; set; }
        public CommandBase Stop_MouseLeftButtonUpCommand { get; set; }

        #endregion
        //__________________________________________________
        #region Property

        public int Id
        {
            // Comes from the wrapped player control, so it identifies the tile in the log lines
            // written on failed opens.
            get { return this.VlcPlayerCtl.Id; }
        }

        /// <summary>
        /// Set by the public OpenDevice, created or updated by the private OpenDevice and by
        /// CloudPlayVideo, and replaced by DownloadExcute with the selected tile's info. CloseView
        /// clears its uid, and after that VlcPlayerCtl_PlayerStateChanged ignores every state
        /// except None.
        /// </summary>
        public UserInfor PlayInfo { get; private set; }

        public DateTime BeginDateTime { get; private set; }

        public DateTime EndDateTime { get; private set; }

        public RegionItem m_CurrentRegionItem { get; set; }

        /// <summary>
        /// The getter reads the live player volume only while sound is on. While muted it returns
        /// the cached value, which is 0 after a mute done through IsVolumeEnable.
        /// </summary>
        public int VideoVolume
        {
            get
            {
                if (IsVolumeEnable)
                {
                    _tempVideoVolume = this.VlcPlayerCtl.VlcPlayer.GetVideoVolume();
                }

                return _tempVideoVolume;
            }
            set
            {
                // For cloud video without sound permission the change is refused. A message
                // appears only for source 1 (cascaded) or 2 (owner). m_isSendTallevia false skips
                // this check, so internal mutes always go through.
                if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo && m_isSendTallevia && !VolumeEnable)
                {
                    if (DeviceCascadingPermissionSource == 1)
                    {
                        MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
                        return;
                    }
                    else if (DeviceCascadingPermissionSource == 2)
                    {
                        MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
                        return;
                    }
                    return;
                }
                // The cache is stored before the toggle below, because the IsVolumeEnable setter
                // reads it. For example, setting 30 while muted stores 30, the toggle sets
                // VideoVolume to Max(30,50)=50 (cache 50, player 50), and then this outer call
                // applies 30 to the player.
                this._tempVideoVolume = value;
                if (value > 0 && !this.IsVolumeEnable)
                {
                    this.IsVolumeEnable = true;
                }
                else if (value == 0 && this.IsVolumeEnable)
                {
                    this.IsVolumeEnable = false;
                }
                this.VlcPlayerCtl.VlcPlayer.SetVideoVolume(value);
            }
        }

        public bool IsVolumeEnable
        {
            get
            {
                return this._isVolumeEnable;
            }
            set
            {
                // Same sound-permission gate as in the VideoVolume setter, so a refused change
                // leaves the flag, the volume and the logs untouched.
                if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo && m_isSendTallevia && !VolumeEnable)
                {
                    if (DeviceCascadingPermissionSource == 1)
                    {
                        MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
                        return;
                    }
                    else if (DeviceCascadingPermissionSource == 2)
                    {
                        MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
                        return;
                    }
                    return;
                }
                // The flag is stored before VideoVolume is set. When muting, the VideoVolume
                // setter then sees sound already off and does not toggle back in. Unmuting
                // restores at least 50: a volume of 80 that is muted caches 0, and unmuting gives
                // Max(0,50)=50.
                this._isVolumeEnable = value;
                this.VideoVolume = value ? Math.Max(this._tempVideoVolume, 50) : 0;
                PropertyChanged?.Invoke(this, (nameof(this.IsVolumeEnable)));
                ItemPlayerStateTypeChanged?.Invoke(this, PlayerStateTypeEnum.PlayingVideo);
                if (m_isSendTallevia)
                {
                    // Reported only for user-driven changes. ReapplyMute clears m_isSendTallevia
                    // so its automatic mute is not reported, while the local log line below is
                    // still written.
                    TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_sound", PlayInfo?.uid);
                }
                LogHelper.WriteLog(string.Format("设置云回看视频【{0}】语音监听为{1}", PlayInfo?.uid, IsVolumeEnable), LogType.Normal);
            }

        }

        /// <summary>
        /// LocalZoomCamera toggles this flag, and every open sets it to false before calling
        /// OpenVideo.
        /// </summary>
        public bool IsZoomEnable
        {
            get
            {
                return this._isZoomEnable;
            }
            set
            {
                this._isZoomEnable = value;
                PropertyChanged?.Invoke(this, (nameof(this.IsZoomEnable)));
            }
        }

        /// <summary>
        /// True means paused. PlayOrPauseCloudVideo flips it after PauseVideo, NextFrameExcute sets
        /// it to true, and SetPageControlEnabled sets it to the opposite of the enable flag.
        /// </summary>
        public bool IsPauseEnable
        {
            get
            {
                return this._isPauseEnable;
            }
            set
            {
                this._isPauseEnable = value;
                PropertyChanged?.Invoke(this, nameof(this.IsPauseEnable));
            }
        }

        public bool IsPlaying
        {
            get
            {
                // Six player states count as playing, including cut-screen and both seeking
                // states. IsOneSpeed and SwitchRecordVideo pass this to the layer's context-menu
                // update.
                return this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Playing || this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Playing2 || this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.ReFlashSucess || this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.CutSreen || this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Seeking || this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.LocalSeeking;
            }
        }

        /// <summary>
        /// False while a recording is running. SwitchRecordVideo sets it and notifies through
        /// PropertyChanged.
        /// </summary>
        public bool IsRecordEnable
        {
            get
            {
                return this._isRecordEnable;
            }
            set
            {
                this._isRecordEnable = value;
                PropertyChanged?.Invoke(this, (nameof(this.IsRecordEnable)));
            }
        }

        /// <summary>
        /// 是否可以进行时间条的按钮控制
        /// </summary>
        public bool CanBeTimeBarBtnControl
        {
            get { return this._CanBeTimeBarBtnControl; }
            set { _CanBeTimeBarBtnControl = value; }
        }

        public bool CanBeLocalRecordBarBtnControl
        {
            get { return this._CanBeLocalRecordBarBtnControl; }
            set { _CanBeLocalRecordBarBtnControl = value; }
        }

        public bool CanBeDownloadControl
        {
            get { return this._CanBeDownloadControl; }
            set
            {
                // Only the cloud-video context keeps the requested value; local-record and SD-card
                // contexts force false. The player state handler switches this on every state
                // change.
                if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                    this._CanBeDownloadControl = value;
                else
                    this._CanBeDownloadControl = false;
            }
        }

        /// <summary>
        /// 是否可以进行本地录像  的按钮控制
        /// </summary>
        public bool CanBeLocalRecordBtnControl
        {
            get { return this._CanBeLocalRecordBtnControl; }
            set { _CanBeLocalRecordBtnControl = value; }
        }
        /// <summary>
        /// 是否可以进行播放 的按钮控制
        /// </summary>
        public bool CanBePlayBtnControl
        {
            get { return this._CanBePlayBtnControl; }
            set { _CanBePlayBtnControl = value; }
        }
        /// <summary>
        /// 是否可以进行停止 的按钮控制
        /// </summary>
        public bool CanBeStopBtnControl
        {
            get { return this._CanBeStopBtnControl; }
            set { _CanBeStopBtnControl = value; }
        }
        /// <summary>
        /// 是否可以进行下一帧  的按钮控制
        /// </summary>
        public bool CanBeNextFrameBtnControl
        {
            get { return this._CanBeNextFrameBtnControl; }
            set
            {
                // Next frame is offered only for cloud video; other contexts store false whatever
                // value is passed.
                if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                    this._CanBeNextFrameBtnControl = value;
                else
                    this._CanBeNextFrameBtnControl = false;
            }
        }
        /// <summary>
        /// 是否可以进行速度控制  的按钮控制
        /// </summary>
        public bool CanBeSpeedBtnControl
        {
            get { return this._CanBeSpeedBtnControl; }
            set
            {
                // Speed control follows the same rule: the value is kept only for cloud video.
                if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                    this._CanBeSpeedBtnControl = value;
                else
                    this._CanBeSpeedBtnControl = false;
            }
        }
        private float _SpeedNumber = 1;
        public float SpeedNumber
        {
            get { return this._SpeedNumber; }
            set { _SpeedNumber = value; }
        }
        /// <summary>
        /// 是否可以进行声音控制 的按钮控制
        /// </summary>
        public bool CanBeSoundBtnControl
        {
            get { return this._CanBeSoundBtnControl; }
            set { _CanBeSoundBtnControl = value; }
        }
        /// <summary>
        /// 是否可以进行截图 的按钮控制
        /// </summary>
        public bool CanBeScreensCaptureBtnControl
        {
            get { return this._CanBeScreensCaptureBtnControl; }
            set { _CanBeScreensCaptureBtnControl = value; }
        }
        /// <summary>
        /// 是否可以进行录像 的按钮控制
        /// </summary>
        public bool CanBeRecordBtnControl
        {
            // Both the stored flag and the one-speed flag must be true.
            // SetPageControlEnabled(true) while IsOneSpeed is false therefore still reports the
            // record button as disabled.
            get { return this._CanBeRecordBtnControl && _isOneSpeed; }
            set { _CanBeRecordBtnControl = value; }
        }

        public bool IsOneSpeed
        {
            get => _isOneSpeed;
            // Setting it refreshes the layer's context menu, because the record entry depends on
            // the one-speed state through CanBeRecordBtnControl.
            set
            {
                _isOneSpeed = value;
                this.LayerItem.UpdateContextMenuEnable(IsPlaying);
            }
        }
        /// <summary>
        /// 是否可以进行全屏播放 的按钮控制
        /// </summary>
        public bool CanBeFullScreenBtnControl
        {
            get { return this._CanBeFullScreenBtnControl; }
            set { _CanBeFullScreenBtnControl = value; }
        }
        /// <summary>
        /// 是否可以进行监控SD卡 的按钮控制
        /// </summary>
        public bool CanBeSDCardBtnControl
        {
            get { return this._CanBeSDCardBtnControl; }
            set { _CanBeSDCardBtnControl = value; }
        }


        #endregion
        //__________________________________________________
        public IVlcPlayerCtl VlcPlayerCtl { get; private set; }

        public CloudPlayerLayerItem LayerItem { get; private set; }

        public bool IsShowWaterMark
        {
            get => _IsShowWaterMark;
            // Set from playWaterPer == 1 in OnQryDevicePer.
            set
            {
                this._IsShowWaterMark = value;
                PropertyChanged.Invoke(this, nameof(IsShowWaterMark));
            }
        }

        /// <summary>
        /// Set from cutWaterPer == 1. When it is true, SnapShot stamps the masked login name onto
        /// the saved image.
        /// </summary>
        public bool IsCutWaterMark
        {
            get => _IsCutWaterMark;
            set
            {
                this._IsCutWaterMark = value;
                PropertyChanged.Invoke(this, nameof(IsCutWaterMark));
            }
        }

        private bool _IsSupportDownload = true;
        private bool _IsSupportRecord = true;
        /// <summary>
        /// 是否支持下载
        /// </summary>
        public bool IsSupportDownload
        {
            // Set from cloudDownPer == 1. When it is false, DownloadExcute shows a message and
            // opens no download form.
            get => _IsSupportDownload;
            set
            {
                this._IsSupportDownload = value;
                PropertyChanged.Invoke(this, nameof(IsSupportDownload));
            }
        }
        /// <summary>
        /// 是否支持视频录制
        /// </summary>
        public bool IsSupportRecord
        {
            // Set from recordPer == 1. When it is false, SwitchRecoredVideo refuses with a message
            // before reaching SwitchRecordVideo.
            get => _IsSupportRecord;
            set
            {
                this._IsSupportRecord = value;
                PropertyChanged.Invoke(this, nameof(IsSupportRecord));
            }
        }

        /// <summary>
        /// Set to true when the ability response reports channelAbility == 1. OpenVideo resets it
        /// to false when the device changes, passes it to the player as the "IsDouble" tag, and
        /// SnapShot hands it to the screenshot window.
        /// </summary>
        private bool _isDouble;
        private int xPos;
        private int yPos;
        /// <summary>
        /// Only wfPanel_MouseUp touches numPos and MoveFlag; it resets both.
        /// </summary>
        private int numPos;
        private bool MoveFlag;

        private string _MarkContent = "";
        /// <summary>
        /// Starts true, so recording is allowed until IsOneSpeed is set to false.
        /// </summary>
        private bool _isOneSpeed = true;

        public string MarkContent
        {
            // Set by OnQryDevicePer to the login mobile name with its middle four digits masked.
            get => _MarkContent;
            set
            {
                this._MarkContent = value;
                PropertyChanged.Invoke(this, nameof(MarkContent));
            }
        }

        /// <summary>
        /// Per-tile strategy holder. It keeps the list data loaded by RefreshVideo that
        /// CheckListDataExist looks up, and it requests cloud URLs. OnQryDevicePer reaches it
        /// through the selected tile.
        /// </summary>
        VideoStrategyContext strategyContext = new VideoStrategyContext();
        /// <summary>
        /// Device whose ability response was last handled. It starts empty, so the first OpenVideo
        /// call always asks for the device ability.
        /// </summary>
        private string _preDeviceCode = "";

        /// <summary>
        /// Subscribes to the player control and the addin, resets the event-manager listeners, and
        /// only then builds the commands.
        /// </summary>
        public CloudPlayerBlockItemVM(IVlcPlayerCtl vlcCtl, CloudPlayerLayerItem layer)
        {
            this.VlcPlayerCtl = vlcCtl;
            this.LayerItem = layer;

            this.VlcPlayerCtl.PlayerStateChanged += this.VlcPlayerCtl_PlayerStateChanged;
            this.VlcPlayerCtl.CallBackTrigger += VlcPlayerCtl_CallBackTrigger;

            //时光轴相关
            _videoToolAddin = new VideoToolAddin_Cloud(this);
            _videoToolAddin.RecordingProgress += _videoToolAddin_RecordingProgress;
            _videoToolAddin.RecordCompleted += _videoToolAddin_RecordCompleted;

            // 事件注册
            EventMgr.ClearListener(EventId.NotifySetPageControlEnabled);
            EventMgr.ClearListener(EventId.StopCurrentPlayingVideo);
            EventMgr.ClearListener(EventId.CloudUrlItem);
            // OnQryDevicePer is static, so every construction passes an equal delegate. It is
            // removed before being added again.
            EventMgr.RemoveListener(NetData.CloudEyes.S_QryDevicePer._ID, OnQryDevicePer);
            EventMgr.AddListener(EventId.NotifySetPageControlEnabled, CallBackSetPageControlEnabled);
            EventMgr.AddListener(EventId.StopCurrentPlayingVideo, CallbackStopCurrentPlayingVideo);
            EventMgr.AddListener(EventId.CloudUrlItem, CallbackCloudUrlItem);
            EventMgr.AddListener(NetData.CloudEyes.S_QryDevicePer._ID, OnQryDevicePer);

            InitCmds();
        }

        #region VlcPlayerCtl.PalyerStateChanged

        private void VlcPlayerCtl_PlayerStateChanged(PlayerStateTypeEnum playerStateType)
        {

            // Once CloseView has cleared uid, any late state other than None is dropped before it
            // reaches the layer or the subscribers.
            if (string.IsNullOrWhiteSpace(this.PlayInfo?.uid) && playerStateType != PlayerStateTypeEnum.None)
            {
                return;
            }

            this.LayerItem?.PlayerStateChangedHandle(playerStateType);

            ItemPlayerStateTypeChanged?.Invoke(this, playerStateType);

            // When the player switches screens while muted, the mute is applied again 100 ms later
            // on the UI dispatcher. It goes through the IsVolumeEnable setter rather than straight
            // to the player.
            if (!this.IsVolumeEnable && playerStateType == PlayerStateTypeEnum.CutSreen)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(100);
                    Application.Current.Dispatcher.Invoke(new Action(ReapplyMute));
                });
            }

            // This reads the control's current state, not the argument. Download stays disabled
            // while the URL is loading or connecting.
            if (this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.LoadPlayUrl || this.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Connecting)
            {
                CanBeDownloadControl = false;
            }
            else
            {
                CanBeDownloadControl = true;
            }

            //报错播放异常暂停，跳出底部状态栏里的快照等内容显隐如下操作
            ItemPlayerStateTypeChanged?.Invoke(this, this.VlcPlayerCtl.PlayerStateType);


            void ReapplyMute()
            {
                // m_isSendTallevia is lowered so that this automatic mute is not logged as a user
                // sound action. It also bypasses the permission gate, which only applies when
                // m_isSendTallevia is true.
                this.m_isSendTallevia = false;
                this.IsVolumeEnable = false;
                this.m_isSendTallevia = true;
                // Next frame is also disabled here. The log records the state that triggered the
                // re-mute.
                this.CanBeNextFrameBtnControl = false;
                LogHelper.WriteLog(string.Format("设置云回看视频【{0}】语音监听为{1},播放状态为{2}", PlayInfo?.uid, IsVolumeEnable, playerStateType), LogType.Normal);

            }
        }

        /// <summary>
        /// pArg1 carries the error text and pArg2 the device's UserInfor. A report is sent only
        /// when both are present, with a code and tag chosen by the playback context; any other
        /// context reports nothing.
        /// </summary>
        private void VlcPlayerCtl_CallBackTrigger(object pArg1, object pArg2)
        {
            UserInfor infor = pArg2 as UserInfor;
            if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo && pArg1 != null && infor != null)
            {
                TalleViaLogHelper.playInfoToReport(infor, "40002", pArg1.ToString(), "cloud_playError");
            }
            else if (PlayCloudVideoVM.CloudVideoContext == VideoType.LocalRecord && pArg1 != null && infor != null)
            {
                TalleViaLogHelper.playInfoToReport(infor, "50002", pArg1.ToString(), "record_playRtspError");
            }
            else if (PlayCloudVideoVM.CloudVideoContext == VideoType.SDCard && pArg1 != null && infor != null)
            {
                TalleViaLogHelper.playInfoToReport(infor, "50002", pArg1.ToString(), "record_playP2pError");
            }
        }
        #endregion

        #region OpenDevice CloseView

        /// <summary>
        /// 打开设备视频 云
        /// </summary>
        public async Task OpenDevice(UserInfor deviceUserInfo, DateTime beginDateTime, DateTime endDateTime, long progress)
        {
            // A null device breaks into an attached debugger and returns without changing any
            // state.
            if (deviceUserInfo == null)
            {
                System.Diagnostics.Debugger.Break();
                return;
            }
            this.PlayInfo = deviceUserInfo;
            this.BeginDateTime = beginDateTime;
            this.EndDateTime = endDateTime;

            //显示底部状态栏的  设备名		
            this.LayerItem.Dispatcher.Invoke(() =>
            {
                this.LayerItem.tDeviceName.Text = deviceUserInfo.currentDevice;
            });
            // The private overload takes the uid and does the actual open; PlayInfo has already
            // been replaced with deviceUserInfo.
            await this.OpenDevice(deviceUserInfo.uid, beginDateTime, endDateTime, progress);
        }

        /// <summary>
        /// 警戒视频截图
        /// </summary>
        public void SnapShot()
        {
            // The addin calls back with success, folder and file name. Failure only shows a
            // message; success may stamp a watermark and then opens either the editor or the
            // result window.
            this._videoToolAddin.SnapShot((ok, directory, filename) =>
            {
                if (!ok)
                {
                    MessageBox_Ext.Show("截图失败，请稍后再试！");
                }
                else
                {
                    var filePath = directory + "\\" + filename;
                    if (IsCutWaterMark)
                    {
                        // The watermark text masks the middle four of eleven digits, so
                        // "12345678901" becomes "123****8901". The image is overwritten in place
                        // because source and target paths are the same.
                        WaterMarkTagger.AddWaterMark(Regex.Replace(RunDataMgr.login.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2"), filePath, filePath, -30);
                    }
                    if (SaveSettingData.IsSnapshotEditing)
                    {
                        // With snapshot editing turned on in the saved settings, the file opens in
                        // mspaint. The path is quoted so spaces survive.
                        System.Diagnostics.Process.Start("mspaint.exe", "\"" + filePath + "\"");
                    }
                    else
                    {
                        // Without device info the result window is skipped, because it needs
                        // PlayInfo.currentDevice.
                        if (PlayInfo == null)
                            return;
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ScreenshotResultWindow win = new ScreenshotResultWindow(this._isDouble, this.PlayInfo.currentDevice, directory, filename);
                            win.ShowDialog();
                        }));
                    }
                }
            });
        }

        /// <summary>
        /// 开始录像或者结束，允许开始录像返回true，允许停止录像返回false
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SwitchRecordVideo()
        {
            // Stopping turns the page controls back on before awaiting the stop. Starting disables
            // them only when StartRecord reports success, then turns the record button back on so
            // the recording can be stopped.
            if (_videoToolAddin.IsRecording)
            {
                IsRecordEnable = true;
                SetPageControlEnabled(true);
                await _videoToolAddin.StopRecord();
            }
            else
            {
                if (await _videoToolAddin.StartRecord())
                {
                    IsRecordEnable = false;
                    SetPageControlEnabled(false);
                    this.CanBeRecordBtnControl = true;
                }
            }

            // The result is the addin's state after the switch: true means a recording is now
            // running. If StartRecord fails, it returns false and nothing was disabled.
            bool isRecording = _videoToolAddin.IsRecording;
            this.LayerItem.IsRecording = isRecording;
            this.LayerItem.UpdateContextMenuEnable(IsPlaying);
            PropertyChanged?.Invoke(this, "IsRecording");
            ItemPlayerStateTypeChanged?.Invoke(this, PlayerStateTypeEnum.PlayingVideo);
            return isRecording;
        }

        /// <summary>
        /// 云回看设置声音的大小
        /// </summary>
        /// <param name="volume"></param>
        public void SetVolume(int volume)
        {
            // Sets the player volume directly. It bypasses the permission gate, the cached volume
            // and IsVolumeEnable.
            this.VlcPlayerCtl.VlcPlayer.SetVideoVolume(volume);
        }

        /// <summary>
        /// 云存视频下一帧操作
        /// </summary>
        public void NextFrame()
        {
            this.VlcPlayerCtl.VlcPlayer.VideoNextFrame();
        }

        /// <summary>
        /// 关闭视频显示
        /// </summary>
        /// <param name="onComplete">视频播放资源停止释放后回调函数</param>
        public async void CloseView(Action onComplete = null)
        {
            try
            {
                if (this.PlayInfo == null)
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    return;
                }
                // The shared playback-device marker is cleared before the recording stop and the
                // player stop.
                SaveDataPlayDevice.g_playBackDevice = string.Empty;
                if (this._videoToolAddin.IsRecording)
                {
                    await this.SwitchRecordVideo();
                }

                //开辟的线程是为了避免视图卡死
                Task.Run(() =>
                {
                    this.VlcPlayerCtl.VlcPlayer?.Stop();
                }).GetAwaiter().OnCompleted(() =>
                {
                    this.LayerItem.ReSetStatus();
                    this.PlayInfo.uid = string.Empty;
                    // Reopens the open guard so a later OpenDevice is accepted.
                    m_IsCompletedPlay = true;
                    if (onComplete != null)
                    {
                        onComplete(); //将播放的资源出席后的回调方法，进行相应的操作完成
                    }
                });
            }
            catch (Exception exc)
            {
                LogHelper.WriteLog(exc.Message, LogType.Error);
            }
        }

        /// <summary>
        /// 云回看视频 暂停/播放函数
        /// </summary>
        public void PauseVideo()
        {

            // This reads the flag before PlayOrPauseCloudVideo flips it. When playing (false),
            // next frame is enabled as the video pauses; when paused (true), next frame is
            // disabled as it resumes.
            if (this.IsPauseEnable)
            {
                this.CanBeNextFrameBtnControl = false;//下一帧
            }
            else
            {
                this.CanBeNextFrameBtnControl = true;
            }
            this.VlcPlayerCtl.VlcPlayer.Pause();
            LogHelper.WriteLog("设置云回看视频暂停/开始播放", LogType.Info);
        }

        /// <summary>
        /// 视频画面比例改变
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetAspectRatio(int width, int height)
        {
            IVlcPlayer vlc = this.VlcPlayerCtl.VlcPlayer;
            if (vlc != null)
            {
                // Builds a "w:h" string, so 16 and 9 give "16:9". Nothing happens when the player
                // does not exist yet.
                vlc.VideoSetAspectRatio(Convert.ToString(width) + ":" + Convert.ToString(height));
            }
        }

        /// <summary>
        /// 设置视频的播放时间点--云
        /// </summary>
        public void SetVideoTime(long progress)
        {
            IVlcPlayer vlc = this.VlcPlayerCtl.VlcPlayer;
            if (vlc != null)
            {
                // The seek runs as a background task so the caller returns at once. The numeric
                // progress form is the cloud one.
                AsyncExecuteHelper.CreateTask("设置云回看播放时间点", () =>
                {
                    vlc.setVideoTime(progress);
                });
            }
        }

        public void SetVideoTime(string date)
        {
            IVlcPlayer vlc = this.VlcPlayerCtl.VlcPlayer;
            if (vlc != null)
            {
                // SD-card seek by a date string. OpenSDCard formats such dates as "yyyy-MM-dd
                // HH:mm:ss".
                AsyncExecuteHelper.CreateTask("设置SD卡播放时间点", () =>
                {
                    vlc.setVideoTime(date);
                });
            }
        }

        /// <summary>
        /// 清空播放策略上下文的数据
        /// </summary>
        public void ClearVideoStrateryContextData()
        {
            // Drops the list data that CheckListDataExist would otherwise find for the next open.
            this.strategyContext?.ClearCurrntListData();
        }


        #endregion

        #region OpenVideo 打开视频显示

        /// <summary>
        /// 打开设备视频 云
        /// </summary>
        /// <param name="deviceCode">设备序列号</param>
        /// <param name="beginDateTime">开始时间</param>
        /// <param name="endDateTime">结束时间</param>
        /// <param name="progress">播放进度</param>
        private async Task OpenDevice(string deviceCode, DateTime beginDateTime, DateTime endDateTime, long progress)
        {
            try
            {
                // PlayInfo's uid is updated before the guard below, so a call rejected while
                // another open runs still changes the uid.
                if (this.PlayInfo == null)
                {
                    this.PlayInfo = new UserInfor { uid = deviceCode, resolution = (int)DefaultSettingResolution };
                }
                else
                {
                    this.PlayInfo.uid = deviceCode;
                }

                //防止播放过程中，重进重播
                if (this.m_IsCompletedPlay == false)
                {
                    return;
                }
                // From here until the guard reopens, further OpenDevice calls return at once. For
                // cloud video, OnQryDevicePer is what reopens it.
                this.m_IsCompletedPlay = false;
                this.VlcPlayerCtl.userInfor = this.PlayInfo;

                // The loading state shown on the tile. Through the state handler it also disables
                // download.
                this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.LoadPlayUrl);

                var dtGetVideoData = DateTime.Now;

                // Every deviceSource takes the default branch: the list is cleared, error tips are
                // suppressed, a strategy is chosen for the current context, and the list for the
                // time range is awaited.
                switch (PlayInfo.deviceSource)
                {
                    //yw 云存储库，本地录像库
                    default:
                        await strategyContext
                        .ClearCurrntListData()
                        .ShowErrorTipOrNot(false)
                        .SetVideoStrategy(VideoStrategyFactory.CreateVideoStrategy(PlayCloudVideoVM.CloudVideoContext))
                        .RefreshVideo(deviceCode, beginDateTime, endDateTime);
                        break;
                }
                #region 获取设备权限
                if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("deviceCode", deviceCode);

                    // The device code and progress travel as the request's extra objects;
                    // OnQryDevicePer reads them back from the response payload. Returning here
                    // skips the 500 ms delay and leaves the guard closed.
                    HttpMgr.SendPost(NetData.CloudEyes.S_QryDevicePer._ID, NetData.CloudEyes.S_QryDevicePer._URL, param, new object[] { deviceCode, progress });
                    LogHelper.WriteLog(string.Format("{0}云回看获取本地录像or云存列表耗时：{1}秒", PlayInfo?.uid, DateTime.Now.Subtract(dtGetVideoData).TotalSeconds), LogType.Normal);
                    return;
                }
                else
                {
                    // For local record and SD card, the list is checked right away. No region item
                    // means NoVideoData; otherwise the video opens with no file id.
                    var regionItem = this.strategyContext.CheckListDataExist(deviceCode);

                    if (regionItem == null)
                    { // 没有获取到视频列表数据  SD卡
                        LogHelper.WriteLog("没有获取到网络视频列表数据", LogType.Error);
                        this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.NoVideoData);
                    }
                    else
                    { //摄像头、iDVR设备、云存储
                        this.IsZoomEnable = false;
                        AsyncExecuteHelper.AsyncExecuteWaitForSeconds("打开云存视频", () =>
                        {
                            this.OpenVideo(deviceCode, null, progress, regionItem);
                        }, 0);
                    }
                }
                #endregion
                // The guard reopens only 500 ms after a local open has been scheduled.
                await Task.Delay(500);
                this.m_IsCompletedPlay = true;
            }
            catch
            {
                // Any exception during the open shows TimeOut on the tile.
                this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.TimeOut);
            }
        }


        /// <summary>
        /// 打开设备视频 云存储
        /// </summary>
        /// <param name="deviceCode"></param>
        public void OpenVideo(string deviceCode, string fileId, long progress, RegionItem regionItem)
        {
            // Two steps. For a device different from the last one, the ability is requested, and
            // the one-shot listener calls OpenVideo again with the same arguments once the
            // response arrives.
            if (_preDeviceCode != deviceCode)
            {
                _isDouble = false;

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("deviceCode", deviceCode);

                LogHelper.WriteLog("云回看请求设备能力===>Request:" + deviceCode, LogType.Normal);
                EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay._ID, (pArg) =>
                {
                    // Clearing every listener on this id, including this lambda, makes the handler
                    // run once per request.
                    EventMgr.ClearListener(NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay._ID);
                    try
                    {

                        // The device code is recorded before parsing. Even if parsing throws, the
                        // repeated call passes the device check with _isDouble left false, so the
                        // request is not sent again.
                        _preDeviceCode = deviceCode;
                        NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay dev = (pArg as object[])[0] as NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay;
                        _isDouble = 1 == dev.deviceList[0].channelAbility;
                        LogHelper.WriteLog("云回看请求设备能力===>Response:" + deviceCode, LogType.Normal);

                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(@"云回看请求设备能力===>Exception:" + deviceCode + ' ' + ex.Message, LogType.Error);
                    }
                    OpenVideo(deviceCode, fileId, progress, regionItem);
                });
                HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay._ID, NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay._URL, param, new object[] { deviceCode });
                return;
            }

            // Reached only for the device whose ability is known; the tag is set before either
            // playback path starts.
            VlcPlayerCtl.VlcPlayer.SetTags("IsDouble", _isDouble);

            // SD-card regions play by time point; every other play type asks for a cloud URL.
            if (regionItem.playType == PlayType.SDCard)
            {
                OpenSDCard(regionItem);
            }
            else
            {
                OpenVideoCloudUrl(deviceCode, fileId, progress, regionItem);
            }
        }

        private async void OpenSDCard(RegionItem regionItem)
        {
            // An active recording is stopped before switching the SD-card time point.
            if (_videoToolAddin.IsRecording)
            {
                await this.SwitchRecordVideo();
            }
            this.m_CurrentRegionItem = regionItem;

            _cancelPlay = true;
            await Task.Delay(10);
            _cancelPlay = false;
            //等待可以播放返回
            await CodingHelper.WaitForTrue(() =>
            {
                return this.VlcPlayerCtl.VlcPlayer != null || this._cancelPlay;
            }, 5);

            if (_cancelPlay)
            {
                LogHelper.WriteLog("云回看获取播放SD卡视频过于频繁", LogType.Normal);
                return;
            }
            // The region's start time is formatted as "yyyy-MM-dd HH:mm:ss", for example
            // 2015-09-16 17:46:44.
            string date = regionItem.beginDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            VlcPlayerCtl.VlcPlayer.PlayUrl(date, 1);
            LogHelper.WriteLog($"{DateTime.Now}-本地录像播放SD卡视频地址 时间点：{date}", LogType.Normal);
            await Task.Delay(500);
            // An SD-card open reopens the guard 500 ms after PlayUrl, without waiting for a URL
            // callback.
            m_IsCompletedPlay = true;
        }

        private async void OpenVideoCloudUrl(string deviceCode, string fileId, long progress, RegionItem regionItem)
        {
            this.m_CurrentRegionItem = regionItem;
            // A progress of 0 means "start of region", so with startProgress 3600 a call passing 0
            // stores 3600, while a call passing 120 stores 120.
            this.m_progress = (progress == 0) ? regionItem.startProgress : progress;//开始点赞时间
            this.m_fileId = fileId;   //记录当前云回看视频的地址
            _cancelPlay = true;
            await Task.Delay(10);
            _cancelPlay = false;
            //等待可以播放返回
            await CodingHelper.WaitForTrue(() =>
            {
                return this.VlcPlayerCtl.VlcPlayer != null || this._cancelPlay;
            }, 5);

            if (_cancelPlay)
            {
                LogHelper.WriteLog("云回看获取播放视频地址过于频繁", LogType.Normal);
                return;
            }
            // No URL is played here. The strategy request runs with error tips off, and playing a
            // returned URL is handled in CallbackCloudUrlItem for the CloudUrlItem event.
            dtBegin = DateTime.Now;
            switch (PlayInfo.deviceSource)
            {
                //多终端
                default:
                    strategyContext.ShowErrorTipOrNot(false)
                        .RefreshVideoURL(deviceCode, 0, regionItem, false);
                    break;
            }
        }

        /// <summary>
        /// Retry path used by CallbackCloudUrlItem. Unlike OpenVideoCloudUrl, it stores progress as
        /// given without the 0 substitution, and it asks the strategy with error tips on and the
        /// final flag true.
        /// </summary>
        private async void againOpenVideoCloudUrl(string deviceCode, string fileId, long progress, RegionItem regionItem)
        {
            this.m_CurrentRegionItem = regionItem;
            this.m_progress = progress;//开始点赞时间
            this.m_fileId = fileId;   //记录当前云回看视频的地址
            _cancelPlay = true;
            await Task.Delay(10);
            _cancelPlay = false;
            //等待可以播放返回
            await CodingHelper.WaitForTrue(() =>
            {
                return this.VlcPlayerCtl.VlcPlayer != null || this._cancelPlay;
            }, 5);
            if (_cancelPlay)
            {
                LogHelper.WriteLog("云回看获取播放视频地址过于频繁", LogType.Normal);
                return;
            }
            dtBegin = DateTime.Now;
            switch (PlayInfo.deviceSource)
            {
                //多终端
                default:
                    strategyContext.ShowErrorTipOrNot(true)
                        .RefreshVideoURL(deviceCode, 0, regionItem, true);
                    break;
            }
        }

        /*
         * 打开屏幕共享的视频
         */
        public void CloudPlayVideo(string deviceCode, string cloudUrl)
        {
            // Plays a URL that is already known, skipping the list, permission and ability steps.
            // It does not touch the open guard.
            if (this.PlayInfo == null)
            {
                this.PlayInfo = new UserInfor { uid = deviceCode, resolution = (int)DefaultSettingResolution };
            }
            else
            {
                this.PlayInfo.uid = deviceCode;
            }

            if (string.IsNullOrWhiteSpace(cloudUrl))
            {
                // An empty URL is shown as TimeOut. A URL the control refuses is also TimeOut, and
                // is logged in encrypted form.
                this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.TimeOut);
            }
            else
            {
                this.VlcPlayerCtl.userInfor = this.PlayInfo;
                var isSucc = this.VlcPlayerCtl.PlayUrl(cloudUrl);

                if (!isSucc)
                {
                    LogHelper.WriteLog(string.Format("Block{0}--VlcPlayerCtl.PlayUrl打开云存视频 {1}", Id, LogHelper.RetEncrptMsg(cloudUrl)), LogType.Error);
                    this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.TimeOut);
                }
            }
        }


        #endregion

        #region VideoToolAddin Event

        /// <summary>
        /// 录像时长改变
        /// </summary>
        /// <param name="ts"></param>
        private void _videoToolAddin_RecordingProgress(TimeSpan ts)
        {
            // The label belongs to the layer's UI thread. One minute five seconds is shown as
            // "00:01:05".
            this.LayerItem.Dispatcher.Invoke(() =>
            {
                this.LayerItem.tRecordTime.Text = ts.ToString("hh\\:mm\\:ss");
            });
        }

        /// <summary>
        /// 录像完成
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="fileName"></param>
        private void _videoToolAddin_RecordCompleted(string folderPath, string fileName)
        {
            // Resets the time label and the layer's recording flag, then shows a modal message
            // window with the device name and save folder.
            this.LayerItem.Dispatcher.Invoke(() =>
            {
                this.LayerItem.tRecordTime.Text = "准备中";
                this.LayerItem.IsRecording = false;
                VideoFunShowMessageWindow win = new VideoFunShowMessageWindow();
                VideoFunShowMessageVM vm = win.DataContext as VideoFunShowMessageVM;
                vm.DeviceName = this.PlayInfo?.currentDevice;
                vm.SaveFilePath = folderPath;
                vm.FunType = 2;
                win.ShowDialog();
            });
        }
        #endregion

        /// <summary>
        /// 将日期格式的字符串转换为datetime
        /// </summary>
        /// <param name="DateTimeString">传入14位日期格式的字符串，如：20150916094422</param>
        /// <returns></returns>
        private DateTime DateTimeStringToDateTime(string DateTimeString)
        {
            // Only a 14-character string is parsed; anything else returns default(DateTime).
            // "20150916094422" is cut into "2015-09-16 09:44:22" before conversion.
            DateTime dt = new DateTime(); //记录默认的日期
            if (!string.IsNullOrWhiteSpace(DateTimeString))
            {//如果字符串不为空
                if (DateTimeString.Length == 14)
                {// 云端传过来的时间参数为20150916174644
                    string dtString = DateTimeString.Substring(0, 4);
                    dtString = dtString + "-" + DateTimeString.Substring(4, 2);
                    dtString = dtString + "-" + DateTimeString.Substring(6, 2);
                    dtString = dtString + " " + DateTimeString.Substring(8, 2);
                    dtString = dtString + ":" + DateTimeString.Substring(10, 2);
                    dtString = dtString + ":" + DateTimeString.Substring(12, 2);

                    System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
                    dtFormat.ShortDatePattern = "yyyy-MM-dd HH:mm:ss";
                    dt = Convert.ToDateTime(dtString, dtFormat);
                }
            }
            return dt;
        }


        #region 新建UI操作按钮

        /// <summary>
        /// 云视频  截图命令
        /// </summary>
        public CommandBase SnapShotCmd { get; set; }

        /// <summary>
        /// 云视频  录像命令函数
        /// </summary>
        public CommandBase SwitchRecordVideoCmd { get; set; }

        #endregion

        #region cmd执行函数

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitCmds()
        {
            // Two pairs of commands share handlers: both snapshot commands call SnapShot, and both
            // record commands call SwitchRecoredVideo.
            SnapShotCmd = new CommandBase(this.SnapShot, null);                //截图函数
            SwitchRecordVideoCmd = new CommandBase(this.SwitchRecoredVideo, null);//录像函数
            DownloadCmd = new CommandBase(this.DownloadExcute, null);//下载函数
            NextFrame_MouseLeftButtonUpCommand = new CommandBase(this.NextFrameExcute, null);//下一帧函数
            Play_MouseLeftButtonUpCommand = new CommandBase(this.PlayOrPauseCloudVideo, null);//播放暂停函数
            Stop_MouseLeftButtonUpCommand = new CommandBase(this.StopCloudVideo, null);//停止

            VideoRecord_MouseLeftButtonUpCommand = new CommandBase(this.SwitchRecoredVideo, null);//录像
            ScreenCapture_MouseLeftButtonUpCommand = new CommandBase(this.SnapShot, null);//截图函数         
            IsSoundCheckedCommand = new CommandBase(this.SetCloudVideoMute, null);//静音操作
            FullScreen_MouseLeftButtonUpCommand = new CommandBase(this.CloudVideoFullScreen, null);//全屏操作
        }

        /// <summary>
        /// 警戒视频截图
        /// </summary>
        /// <param name="obj"></param>
        public void SnapShot(object obj)
        {
            SnapShot();
        }

        /// <summary>
        /// 录像
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchRecoredVideo(object obj)
        {
            // The record permission comes from OnQryDevicePer, and its refusal message is shown
            // through the application dispatcher.
            if (!IsSupportRecord)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBox_Ext.Show("企业主给您分配该设备时未授权录像权限，您无法使用录像功能");
                }));
                return;
            }
            // The task is started without being awaited, so the command returns before recording
            // has started or stopped.
            SwitchRecordVideo();

        }

        /// <summary>
        /// 警戒视频放大
        /// </summary>
        /// <param name="obj"></param>
        public void LocalZoomCamera(object obj)
        {
            // The check is a substring test on the reported OS name; on a match, zoom stays
            // unchanged.
            if (TalleViaCommon.appOSName.Contains("Windows 7"))
            {
                MessageBox_Ext.Show("Windows7暂不支持局部放大，请升级操作系统到Windows10以上");
                return;
            }
            if (!IsZoomEnable)
            {
                LogHelper.WriteLog("开启局部放大功能", LogType.Normal);
            }
            else
            {
                LogHelper.WriteLog("关闭局部放大功能", LogType.Normal);
            }
            IsZoomEnable = !IsZoomEnable;
        }

        /// <summary>
        /// 鼠标按下时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wfPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// 鼠标弹起时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wfPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ends a drag by clearing the position counter and the move flag.
            numPos = 0;
            MoveFlag = false;
        }

        /// <summary>
        /// 鼠标进行拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wfPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wfPanel_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// 转至摄像头管理转义函数
        /// </summary>
        public void LocateToTree()
        {
            // Asks the left device list to expand to this tile's device uid.
            SquaredAction.NotifyLeftListToExpandTree(this.PlayInfo.uid);
        }

        /// <summary>
        /// 云存视频下载
        /// </summary>
        private void DownloadExcute(object obj)
        {
            if (!IsSupportDownload)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBox_Ext.Show("企业主给您分配该设备时未授权下载权限，您无法使用下载功能");
                }));

                return;
            }
            // The download acts on the selected tile, whose PlayInfo replaces this tile's PlayInfo
            // before the device code and name are published to RunDataMgr.
            CloudPlayerBlockItemVM player = MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);

            if (player != null && player.PlayInfo != null)
            {
                PlayInfo = player.PlayInfo;
            }
            else
            {
                MessageBox_Ext.Show("没有选择摄像头设备！");
                LogHelper.WriteLog("云存管理，未选择摄像头！", LogType.Warn);
                return;
            }

            RunDataMgr.CurrentDeviceCode = PlayInfo?.uid;
            RunDataMgr.CurrentDeviceName = PlayInfo?.currentDevice;

            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_clickvideodownload", PlayInfo?.uid);

            // The download form is modal, so this command blocks until the form is closed.
            frmCloudVideoDownLoad frm = new frmCloudVideoDownLoad();
            frm.ShowDialog();
        }

        /// <summary>
        /// 云存视频下一帧函数
        /// </summary>
        private void NextFrameExcute(object obj)
        {
            // Steps the selected tile, not necessarily this one, but marks this tile as paused and
            // raises the event for this tile.
            CloudPlayerBlockItemVM player = MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);
            if (player != null)
            {
                player.NextFrame();
                IsPauseEnable = true;
                ItemPlayerStateTypeChanged?.Invoke(this, PlayerStateTypeEnum.PlayingVideo);
            }
        }

        /// <summary>
        /// 云视频设置静音操作函数
        /// </summary>
        public void SetCloudVideoMute(object obj)
        {
            // Toggling through the property keeps the permission gate, the minimum volume of 50
            // when unmuting, and the reporting.
            IsVolumeEnable = !IsVolumeEnable;
        }

        /// <summary>
        /// 云视频全屏函数
        /// </summary>
        private void CloudVideoFullScreen(object obj)
        {
            MultiCloudPlayersCtr.Current.SwitchFullScreen(true);
        }

        /// <summary>
        /// 设置云视频的暂停或者播放
        /// </summary>
        /// <param name="obj"></param>
        public void PlayOrPauseCloudVideo(object obj)
        {
            // PauseVideo must read the flag before the flip; the flip then records the new paused
            // state.
            this.PauseVideo();
            IsPauseEnable = !IsPauseEnable;
            ItemPlayerStateTypeChanged?.Invoke(this, PlayerStateTypeEnum.PlayingVideo);
        }

        /// <summary>
        /// 云视频关闭视频函数
        /// </summary>
        /// <param name="obj"></param>
        public void StopCloudVideo(object obj)
        {
            // Controls are disabled first, then the tile closes with no completion callback.
            this.SetPageControlEnabled(false);
            this.CloseView();
        }

        /// <summary>
        /// 回调函数设置云视频可以操作的功能按钮回调函数
        /// </summary>
        /// <param name="obj"></param> 
        public void CallBackSetPageControlEnabled(object obj)
        {
            this.SetPageControlEnabled(false);
            this.CanBeTimeBarBtnControl = true;//播放条控制 
            this.CanBeLocalRecordBarBtnControl = true;//本地录像控制              
        }
        #endregion

        #region Event Callback
        /// <summary>
        /// 设备水印权限事件回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnQryDevicePer(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            if (objs == null)
            {
                return;
            }
            if (objs.Length < 3)
            {
                return;
            }

            NetData.CloudEyes.S_QryDevicePer obj = objs[0] as NetData.CloudEyes.S_QryDevicePer;
            string deviceCode = objs[1] as string;
            int progress = Convert.ToInt32(objs[2]);


            if (obj == null)
            {
                return;
            }
            if (obj.code == 0) //成功 
            {
                CloudPlayerBlockItemVM blockItem = MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);

                if (blockItem != null)
                {
                    // Same mask as in SnapShot: "12345678901" becomes "123****8901".
                    blockItem.MarkContent = Regex.Replace(RunDataMgr.login.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2");

                    // The voice and playback permissions are strings where "0" means denied. The
                    // other permissions count as granted only when they equal 1.
                    blockItem.VolumeEnable = obj.data.voicePer != "0"; //是否有声音权限
                    blockItem.PlaybackPictureEnable = obj.data.backSeePer != "0"; //是否有回看权限
                    blockItem.DeviceCascadingPermissionSource = Convert.ToInt32(obj.data.source); //获取设备权限来着
                    blockItem.IsShowWaterMark = obj.data.playWaterPer == 1;
                    blockItem.IsCutWaterMark = obj.data.cutWaterPer == 1;
                    blockItem.IsSupportDownload = obj.data.cloudDownPer == 1;
                    blockItem.IsSupportRecord = obj.data.recordPer == 1;
                    // When playback is denied, a message is shown for sources 1 and 2, the tile
                    // gets NoVideoData, and the guard reopens without opening any video.
                    if (!blockItem.PlaybackPictureEnable)
                    {
                        if (blockItem.DeviceCascadingPermissionSource == 1)
                        {
                            MessageBox_Ext.Show("下级未授权回看权限，您无法看到该级联设备的回看画面", "暂无回看权限");
                        }
                        else if (blockItem.DeviceCascadingPermissionSource == 2)
                        {
                            MessageBox_Ext.Show("企业主未授权回看权限，您无法看到该设备的回看画面", "暂无回看权限");
                        }
                        blockItem.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.NoVideoData);
                        blockItem.m_IsCompletedPlay = true;
                        return;
                    }
                    // The list check and the open run through the UI helper. The guard reopens
                    // there whether or not a region item was found.
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("查询设备权限", () =>
                    {
                        var regionItem = blockItem.strategyContext.CheckListDataExist(deviceCode);
                        if (regionItem == null)
                        { // 没有获取到视频列表数据  SD卡
                            LogHelper.WriteLog("没有获取到网络视频列表数据", LogType.Error);
                            blockItem.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.NoVideoData);
                        }
                        else
                        {
                            blockItem.IsZoomEnable = false;
                            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("打开云存视频", () =>
                            {
                                blockItem.OpenVideo(deviceCode, null, progress, regionItem);
                            }, 0);
                        }
                        blockItem.m_IsCompletedPlay = true;
                    });
                }
            }
            else
            {
                // On a failed query the video still opens. The permission fields keep whatever
                // values they held before this response.
                CloudPlayerBlockItemVM blockItem = MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);
                if (blockItem != null)
                {
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("查询设备权限", () =>
                    {
                        var regionItem = blockItem.strategyContext.CheckListDataExist(deviceCode);
                        if (regionItem == null)
                        { // 没有获取到视频列表数据  SD卡
                            LogHelper.WriteLog("没有获取到网络视频列表数据", LogType.Error);
                            blockItem.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.NoVideoData);
                        }
                        else
                        {
                            blockItem.IsZoomEnable = false;
                            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("打开云存视频", () =>
                            {
                                blockItem.OpenVideo(deviceCode, null, progress, regionItem);
                            }, 0);
                        }
                        blockItem.m_IsCompletedPlay = true;
                    });
                }
                // Code 10002 also shows the response message to the user; every failure is logged
                // with the serialized response.
                if (obj.code == 10002)
                {
                    NetDataCommon.ShowNetMsg(obj);
                    LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(obj, false), LogType.Exception);
                }
                else
                {
                    LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(obj, false), LogType.Exception);
                }
            }
        }

        /// <summary>
        /// 播放视频回调函数
        /// </summary>
        /// <param name="obj"></param>
        private void CallbackCloudUrlItem(object obj)
        {
            // The payload is {CloudUrlItem, isLocalRecord, deviceCode} plus, for failed cloud
            // requests, an optional NetDataBase with the error code and message.
            object[] objs = obj as object[];
            if (objs == null || objs.Count() < 3)
                return;
            CloudUrlItem cloudUrlItem = objs[0] as CloudUrlItem;
            CloudPlayerBlockItemVM cdPlayerBlock = MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);
            string cloudUrl = cloudUrlItem.cloudUrl;
            string oldUrl = this.VlcPlayerCtl.VlcPlayer?.Url;
            bool isLocalRecord = Convert.ToBoolean(objs[1]);
            string deviceCode = objs[2] as string;

            if (isLocalRecord == true)
            { //本地录像回看开始播放
                CloudPlayerBlockItemVM playBlock = MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);

                // On the local-record path an empty URL shows Error, while a refused URL shows
                // TimeOut and returns with the guard still closed.
                if (string.IsNullOrWhiteSpace(cloudUrl))
                {
                    LogHelper.WriteLog(string.Format("Block{0}--打开失败重试rtspUrl为空 {1}", Id, cloudUrl), LogType.Error);
                    this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Error);
                }
                else
                {
                    this.VlcPlayerCtl.userInfor = this.PlayInfo;
                    bool isSucc = this.VlcPlayerCtl.PlayUrl(cloudUrl);
                    if (isSucc == false)
                    {
                        LogHelper.WriteLog(string.Format("Block{0}--打开失败重试VlcPlayerCtl.PlayUrl打开本地录像 {1}", Id, LogHelper.RetEncrptMsg(cloudUrl)), LogType.Error);
                        this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.TimeOut);
                        return;
                    }
                }
                LogHelper.WriteLog($"{DateTime.Now}-本地录像播放视频地址：{LogHelper.RetEncrptMsg(cloudUrl)}", LogType.Normal);
                Task.Delay(500);
                m_IsCompletedPlay = true;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(cloudUrl))
                {
                    if (objs.Length == 4)
                    {
                        NetDataBase netStatus = objs[3] as NetDataBase;
                        // The memo joins the code and message with '#', so code 500 with message
                        // "fail" gives "500#fail".
                        string tempMemo = netStatus.code.ToString() + "#" + netStatus.msg;
                        if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                        {

                            TalleViaLogHelper.playInfoToReport(cdPlayerBlock.PlayInfo, "40001", tempMemo, "cloud_getMediaUrlError");
                        }
                        else if (PlayCloudVideoVM.CloudVideoContext == VideoType.LocalRecord)
                        {

                            TalleViaLogHelper.playInfoToReport(cdPlayerBlock.PlayInfo, "50001", tempMemo, "record_getRtspUrlError");
                        }
                    }
                    else
                    {
                        if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                        {
                            TalleViaLogHelper.playInfoToReport(cdPlayerBlock.PlayInfo, "40001", "获取云存视频地址失败", "cloud_getMediaUrlError");
                        }
                        else if (PlayCloudVideoVM.CloudVideoContext == VideoType.LocalRecord)
                        {
                            TalleViaLogHelper.playInfoToReport(cdPlayerBlock.PlayInfo, "50001", "获取本地录像回看地址失败", "record_getRtspUrlError");
                        }
                    }
                    LogHelper.WriteLog(string.Format("Block{0}--打开失败重试rtspUrl为空 {1}", Id, cloudUrl), LogType.Error);
                    // The retry reuses the selected tile's file id together with this tile's
                    // stored progress and region.
                    this.againOpenVideoCloudUrl(deviceCode, cdPlayerBlock.m_fileId, this.m_progress, m_CurrentRegionItem);//获取失败时  会进行再次获取
                }
                else
                {
                    this.VlcPlayerCtl.userInfor = this.PlayInfo;
                    bool isSucc = this.VlcPlayerCtl.PlayUrl(cloudUrl);
                    // A URL the player refuses is reported according to the context and then
                    // requested again through the same retry path.
                    if (isSucc == false)
                    {
                        if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                        {
                            TalleViaLogHelper.playInfoToReport(cdPlayerBlock.PlayInfo, "40002", "云存视频地址无法播放", "cloud_playError");
                        }
                        else if (PlayCloudVideoVM.CloudVideoContext == VideoType.LocalRecord)
                        {
                            TalleViaLogHelper.playInfoToReport(cdPlayerBlock.PlayInfo, "50002", "本地录像回看无法播放", "record_playRtspError");
                        }
                        else if (PlayCloudVideoVM.CloudVideoContext == VideoType.SDCard)
                        {
                            TalleViaLogHelper.playInfoToReport(cdPlayerBlock.PlayInfo, "50002", "本地录像回看无法播放", "record_playP2pError");
                        }
                        LogHelper.WriteLog(string.Format("Block{0}--打开失败重试VlcPlayerCtl.PlayUrl打开本地录像 {1}", Id, LogHelper.RetEncrptMsg(cloudUrl)), LogType.Error);
                        this.againOpenVideoCloudUrl(deviceCode, cdPlayerBlock.m_fileId, this.m_progress, m_CurrentRegionItem);//播链接有问题的时候，就重新打开链接                       

                    }
                }
                LogHelper.WriteLog($"{DateTime.Now}-本地录像播放视频地址：{LogHelper.RetEncrptMsg(cloudUrl)}", LogType.Normal);
                Task.Delay(500);
                // The guard reopens here on every cloud path, including the ones that just
                // scheduled a retry.
                m_IsCompletedPlay = true;

            }
        }

        /// <summary>
        /// 回调函数设置云视频的停止
        /// </summary>
        /// <param name="obj"></param> 
        private void CallbackStopCurrentPlayingVideo(object obj)
        {
            this.SetPageControlEnabled(false);
            // A payload that is not an Action is passed as null, so CloseView runs with no
            // completion callback.
            this.CloseView(obj == null ? null : obj as Action);
        }

        #endregion

        /// <summary>
        /// 设置播放器的控制条是否可以操作
        /// </summary>
        /// <param name="IsEnabled"></param>
        public void SetPageControlEnabled(bool IsEnabled)
        {
            this.CanBePlayBtnControl = IsEnabled;              //播放控制           
            this.CanBeStopBtnControl = IsEnabled;              //关闭播放控制
            this.CanBeSoundBtnControl = IsEnabled;             //声音控制
            // Next frame is only ever disabled here; enabling it is left to PauseVideo.
            if (!IsEnabled)
            {
                this.CanBeNextFrameBtnControl = IsEnabled;         //下一帧
            }
            this.CanBeSpeedBtnControl = IsEnabled;             //速度控制
            this.CanBeScreensCaptureBtnControl = IsEnabled;    //视频截图按钮      
            // Setting true does not by itself enable recording, because the getter also requires
            // IsOneSpeed.
            this.CanBeRecordBtnControl = IsEnabled;            //视频录制按钮
            this.CanBeFullScreenBtnControl = IsEnabled;        //全屏功能
            this.CanBeTimeBarBtnControl = IsEnabled; //播放条控制 
            this.CanBeLocalRecordBtnControl = IsEnabled;
            this.CanBeSDCardBtnControl = IsEnabled;
            // The paused flag is the opposite of the enable flag: enabled controls mean playing,
            // disabled controls mean the pause state is shown.
            if (IsEnabled)
            {
                this.IsPauseEnable = false;       //视频暂停/播放按钮
            }
            else
            {
                this.IsPauseEnable = true;       //视频暂停/播放按钮
            }
        }

    }
}
