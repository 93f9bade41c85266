/*
 * Runs the dialog that creates a cloud-broadcast media file from one of three sources: an uploaded
 * local audio file, a microphone recording, or text-to-speech. The same dialog also shows the
 * details of an existing file. Commands call the upload, record, preview and submit handlers, and
 * EventMgr listeners added when the window loads receive the HTTP responses. Upload and recording
 * submissions go through the same chain: transcode to a temporary mp3, request an upload URL, PUT
 * the file, then post S_AddMedia and close. Text-to-speech posts S_AddMedia directly. One player
 * and one one-second timer are shared by upload preview, recording and recording playback, and the
 * flags below record which of these is active.
 */
using IModelDataHandle.NetData.CloudEyes;
using Ionic.Zip;
using LumiSoft.Net.Media;
using QRCoder;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.VLC;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Sdk;
using CyveNo.ViewModels;
using System.IO.Compression;
using System.Windows.Media;
using WMPLib;
using System.Threading;
using NAudio.Wave;
using CyveNo.SaveData;
using MediaInfoDotNet;
using CyveNo.Device;
using System.Windows.Media.Animation;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.NetData;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// m_MediaFileListModel being null marks creation mode, and it is non-null only in detail mode;
    /// many branches below test it to choose between a local file and a server request, and between
    /// the two duration displays.
    /// </summary>
    public class NewMediaFileVM : ViewModelBase
    {
        #region 声明字段

        /// <summary>
        /// 云广播内置播放器
        /// </summary>
        private CloudRadioPlayer m_cloudRadioPlayer;

        /// <summary>
        /// 窗口类
        /// </summary>
        private NewMediaFileWindow m_Windows;

        /// <summary>
        /// 文件列表数据
        /// </summary>
        private MediaFileListModel m_MediaFileListModel = null;
        /// <summary>
        /// 防止重复弹窗
        /// </summary>
        private bool m_hasToast = false;

        /// <summary>
        /// 本机文件地址
        /// </summary>
        private string m_LocalFilePath = string.Empty;

        /// <summary>
        /// 拷贝音频文件地址
        /// </summary>
        private string m_CopyFilePath = string.Empty;

        /// <summary>
        /// 转码后的文件地址
        /// </summary>
        private string m_EncondingCopyFilePath = string.Empty;

        /// <summary>
        /// 上传资源直传地址数据
        /// </summary>
        private S_CloudRadioGetUrl m_CloudRadioGetUrl;

        /// <summary>
        /// 当前事件
        /// </summary>
        private string m_CurrentEvent;

        //设置文件时长限制
        private TimeSpan m_MaxRecordTime = new TimeSpan(0, SaveData.CloudRadioSetting.AudioFileMaxLength, 0);

        /// <summary>
        /// 录制定时器间隔时长
        /// </summary>
        private int m_TimerSpan = 1000;

        /// <summary>
        /// 播放器状态是否停止（
        /// 1.刚开始，
        /// 2.调用stop方法,
        /// 3.播放完成后,
        /// 4.如果前面点击了暂停，再输入，会自动触发onStatusChange方法，基他情况下，该方法停止）
        /// </summary>
        private bool m_IsPlayerStop = true;

        /// <summary>
        /// 录制时是否第一次启动
        /// </summary>
        private bool m_IsStartRecord = true;

        /// <summary>
        /// 第一次点击录制音频预览
        /// </summary>
        private bool m_IsFirstTimeClickPreViewRecord = true;

        /// <summary>
        /// 本地录制计时器
        /// </summary>
        private System.Threading.Timer m_LoaclRecordTimer;

        /// <summary>
        /// 本地开始录音时间
        /// </summary>
        private DateTime m_LocalRecordTime;

        /// <summary>
        /// 本地录制故意间隔计算时间
        /// </summary>
        private DateTime m_LocalRecordIntervalTime;


        /// <summary>
        /// 云广播录制时是否为暂停状态
        /// </summary>
        private bool IsCloudRadioLocalRecordSuspend { get; set; } = false;

        /// <summary>
        /// 选择文件的播放时长，
        /// 如果选择的是录制的文件，则值在录制完成后赋给MediaDurationStr
        /// </summary>
        private DateTime m_InputPlayDuartion = DateTime.MinValue;

        /// <summary>
        /// 正在播放的时间
        /// </summary>
        private DateTime m_PlayingDuartion = DateTime.MinValue;
        /// <summary>
        /// 文件播放地址
        /// </summary>
        private string m_Url;

        /// <summary>
        /// Re-evaluated on each read; LocalRecordRecordExcute checks it before touching the capture
        /// helper, so a machine with zero input devices never starts a recording.
        /// </summary>
        public bool IsTalkEnable => AudioIn.Devices.Length > 0;
        /// <summary>
        /// 是否第一次点击预览
        /// </summary>
        private bool m_IsFirstTimeClickPreView = false;

        #region ViewModel字段

        private Visibility _loadingVisiable;

        /// <summary>
        /// Shown at the start of a submit; every failure branch of the submit chain sets it back to
        /// Collapsed, and so does the add-media response, whether or not it succeeded.
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value; OnPropertyChanged(() => LoadingVisiable);
            }
        }


        private string _titleStr;

        public string TitleStr
        {
            get { return _titleStr; }
            set { _titleStr = value; OnPropertyChanged(() => TitleStr); }
        }

        private string _fileNameText;

        public string FileNameText
        {
            get { return _fileNameText; }
            set { _fileNameText = value; OnPropertyChanged(() => FileNameText); }
        }

        private int _fileTypeIndex;

        /// <summary>
        /// 文件类型索引
        /// </summary>
        public int FileTypeIndex
        {
            // Setting this drives the whole panel: it derives FileSourceType (index 2 becomes
            // source type 3), resets the controls in creation mode, and logs which source was
            // chosen.
            get { return _fileTypeIndex; }
            set
            {
                _fileTypeIndex = value;
                #region 改变新建文件类型对应FileSourceTtpe（和FileTypeIndex相比，枚举的值大一）
                FileSourceType = (MediaFileSourceType)(value + 1);
                #endregion

                // Only in creation mode does switching source wipe the player, paths and recording
                // state; the detail constructor sets m_MediaFileListModel first, so this reset is
                // skipped there.
                if (m_MediaFileListModel == null)
                {
                    InitControl();
                }
                // Indices outside 0 to 2 log nothing but still raise the property change.
                switch (value)
                {
                    case 0:
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", string.Empty, "pc_AIcenter_cloudAudio_mediaFileList_newMediaFile_uploadMedia");
                        break;
                    case 1:
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", string.Empty, "pc_AIcenter_cloudAudio_mediaFileList_newMediaFile_recordMedia");
                        break;
                    case 2:
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", string.Empty, "pc_AIcenter_cloudAudio_mediaFileList_newMediaFile_ttsMedia");
                        break;
                }
                OnPropertyChanged(() => FileTypeIndex);
            }
        }
        /// <summary>
        /// 是否显示上传本机文件
        /// </summary>
        private Visibility _isUpLoadLocalFile = Visibility.Collapsed;

        public Visibility IsUpLoadLocalFile
        {
            get { return _isUpLoadLocalFile; }
            set
            { _isUpLoadLocalFile = value; OnPropertyChanged(() => IsUpLoadLocalFile); }
        }

        /// <summary>
        /// 是否显示文字转媒体资料
        /// </summary>
        private Visibility _isStringToMedia = Visibility.Collapsed;

        public Visibility IsStringToMedia
        {
            get { return _isStringToMedia; }
            set
            { _isStringToMedia = value; OnPropertyChanged(() => IsStringToMedia); }
        }

        /// <summary>
        /// 是否显示在线录制
        /// </summary>
        private Visibility _isLocalRecord = Visibility.Collapsed;

        public Visibility IsLocalRecord
        {
            get { return _isLocalRecord; }
            set
            { _isLocalRecord = value; OnPropertyChanged(() => IsLocalRecord); }
        }


        private string _chooseFileBtnStr = "点击上传音频文件";

        /// <summary>
        /// 文件类型选择按钮文本
        /// </summary>
        public string ChooseFileBtnStr
        {
            get { return _chooseFileBtnStr; }
            set
            { _chooseFileBtnStr = value; OnPropertyChanged(() => ChooseFileBtnStr); }
        }


        private MediaFileSourceType _fileSourceType;
        /// <summary>
        /// 媒体资源文件来源类型
        /// </summary>
        public MediaFileSourceType FileSourceType
        {
            get { return _fileSourceType; }
            // Shows exactly one of the three source panels for the three known values; any other
            // value leaves the panel visibility as it was.
            set
            {
                _fileSourceType = value;
                if (value == MediaFileSourceType.上传音频文件)
                {
                    // Both branches end with the upload panel visible; the inner check only skips
                    // a redundant property change when submit is enabled and the panel is already
                    // shown.
                    if (IsSubmitBtnEnable)
                    {
                        if (IsUpLoadLocalFile != Visibility.Visible)
                        {
                            IsUpLoadLocalFile = Visibility.Visible;
                        }
                    }
                    else
                    {
                        IsUpLoadLocalFile = Visibility.Visible;
                    }
                    IsLocalRecord = Visibility.Collapsed;
                    IsStringToMedia = Visibility.Collapsed;
                }
                else if (value == MediaFileSourceType.在线录音)
                {
                    if (IsLocalRecord != Visibility.Visible)
                    {
                        IsLocalRecord = Visibility.Visible;
                    }
                    IsUpLoadLocalFile = Visibility.Collapsed;
                    IsStringToMedia = Visibility.Collapsed;

                    // IsSupportAudition becomes Visible only after a local file was picked, so the
                    // recording widgets are hidden when the user comes here from an upload that
                    // already has a preview.
                    if (IsSupportAudition == Visibility.Visible)
                    {
                        IsShowLocalRecord = Visibility.Collapsed;
                    }
                    // Done stays disabled until recording starts, because the IsLocalRecording
                    // setter turns it back on once it becomes true.
                    IsDoneEnabled = false;
                }
                else if (value == MediaFileSourceType.文字转语音)
                {
                    if (IsStringToMedia != Visibility.Visible)
                    {
                        IsStringToMedia = Visibility.Visible;
                    }
                    IsLocalRecord = Visibility.Collapsed;
                    IsUpLoadLocalFile = Visibility.Collapsed;
                    if (IsSupportAudition == Visibility.Visible)
                    {
                        IsShowLocalRecord = Visibility.Collapsed;
                    }
                }
            }
        }

        private string _mediaDurationStr;

        /// <summary>
        /// 文件播放时间
        /// </summary>
        public string MediaDurationStr
        {
            get { return _mediaDurationStr; }
            set
            {
                _mediaDurationStr = value;
                OnPropertyChanged(() => MediaDurationStr);
            }
        }


        private bool _isCloudRadioPreview;
        /// <summary>
        /// 是否在预览
        /// </summary>
        public bool IsCloudRadioPreview
        {
            get { return _isCloudRadioPreview; }
            // The setter overwrites CloudRadioPreviewStr, so callers that want the label "预览" must
            // set that string after this flag, as AddLocalFileExcute, OnPlayStatusChange and
            // InitControl do.
            set
            {
                _isCloudRadioPreview = value;
                CloudRadioPreviewStr = value ? "暂停" : "继续";
                OnPropertyChanged(() => IsCloudRadioPreview);
            }
        }


        private string _cloudRadioPreviewStr;

        /// <summary>
        /// 预览文本
        /// </summary>
        public string CloudRadioPreviewStr
        {
            get { return _cloudRadioPreviewStr; }
            set { _cloudRadioPreviewStr = value; OnPropertyChanged(() => CloudRadioPreviewStr); }
        }


        private string _localRecordingStr;
        /// <summary>
        /// 在线录制Label文字
        /// </summary>
        public string LocalRecordingStr
        {
            get { return _localRecordingStr; }
            set { _localRecordingStr = value; OnPropertyChanged(() => LocalRecordingStr); }
        }


        private bool _isDoneEnabled;
        /// <summary>
        /// 完成按钮是否可用
        /// </summary>
        public bool IsDoneEnabled
        {
            get { return _isDoneEnabled; }
            set { _isDoneEnabled = value; OnPropertyChanged(() => IsDoneEnabled); }
        }


        private bool _isLocalRecording;
        /// <summary>
        /// 是否在录制
        /// </summary>
        public bool IsLocalRecording
        {
            get { return _isLocalRecording; }
            // Setting true enables Done, but setting false never disables it;
            // LocalRecordDoneExcute sets LocalRecordingStr to "开始" after clearing this flag,
            // otherwise the setter's "继续" would win.
            set
            {
                _isLocalRecording = value;
                if (value)
                {
                    IsDoneEnabled = true;
                }
                BorderBrushColor = value ? "#6071DF" : "#454757";
                LocalRecordingStr = value ? "暂停" : "继续";
                OnPropertyChanged(() => IsLocalRecording);
            }
        }


        private string _localRecordPlayStr;
        /// <summary>
        /// 播放预览文本
        /// </summary>
        public string LocalRecordPlayStr
        {
            get { return _localRecordPlayStr; }
            set { _localRecordPlayStr = value; OnPropertyChanged(() => LocalRecordPlayStr); }
        }


        private bool _isLocalRecordPlaying;
        /// <summary>
        /// 是否预览播放中
        /// </summary>
        public bool IsLocalRecordPlaying
        {
            get { return _isLocalRecordPlaying; }
            // Drives the playback button text; callers that need "预览" set LocalRecordPlayStr after
            // clearing this flag.
            set
            {
                _isLocalRecordPlaying = value;
                LocalRecordPlayStr = value ? "暂停" : "继续";
                OnPropertyChanged(() => IsLocalRecordPlaying);
            }
        }
        /// <summary>
        /// 录制按纽是否显示
        /// </summary>
        private Visibility _isLocalRecordRecordVisiable = Visibility.Visible;

        public Visibility IsLocalRecordRecordVisiable
        {
            get { return _isLocalRecordRecordVisiable; }
            set { _isLocalRecordRecordVisiable = value; OnPropertyChanged(() => IsLocalRecordRecordVisiable); }
        }



        /// <summary>
        /// 预览按纽是否显示
        /// </summary>
        private Visibility _isLocalRecordPlayVisiable = Visibility.Collapsed;

        public Visibility IsLocalRecordPlayVisiable
        {
            get { return _isLocalRecordPlayVisiable; }
            set { _isLocalRecordPlayVisiable = value; OnPropertyChanged(() => IsLocalRecordPlayVisiable); }
        }




        private string _borderBrushColor = "#454757";

        /// <summary>
        /// 录音框背景色
        /// </summary>
        public string BorderBrushColor
        {
            get { return _borderBrushColor; }
            set { _borderBrushColor = value; OnPropertyChanged(() => BorderBrushColor); }
        }


        private string _cloudRadioTipStr = "";
        /// <summary>
        /// 预览录制提示
        /// </summary>
        public string CloudRadioTipStr
        {
            get { return _cloudRadioTipStr; }
            set
            {
                _cloudRadioTipStr = value;
                OnPropertyChanged(() => CloudRadioTipStr);
            }
        }


        /// <summary>
        /// Doubles as the recording counter and the playback position; SetLocalRecordTime decides
        /// which one to show each tick.
        /// </summary>
        private string _localRecordMediaDurationStr = "0:00";
        /// <summary>
        /// 没有预览，显示录制的时间
        /// 在进行预览播放时，显示播放进度
        /// </summary>
        public string LocalRecordMediaDurationStr
        {
            get { return _localRecordMediaDurationStr; }
            set { _localRecordMediaDurationStr = value; OnPropertyChanged(() => LocalRecordMediaDurationStr); }
        }


        /// <summary>
        /// Starts from the configured maximum in minutes, so a setting of 5 gives "5:00"; the reset
        /// paths below write a literal "05:00" instead.
        /// </summary>
        private string _playTotalTime = SaveData.CloudRadioSetting.AudioFileMaxLength + ":00";

        /// <summary>
        /// 录制总时长
        /// </summary>
        public string PlayTotalTime
        {
            get { return _playTotalTime; }
            set { _playTotalTime = value; OnPropertyChanged(() => PlayTotalTime); }
        }


        private bool _isCloudRadioLocalRecordEnable;
        /// <summary>
        /// 是否在录制
        /// </summary>
        public bool IsCloudRadioLocalRecordEnable
        {
            get { return _isCloudRadioLocalRecordEnable; }
            set { _isCloudRadioLocalRecordEnable = value; OnPropertyChanged(() => IsCloudRadioLocalRecordEnable); }
        }



        private bool _isCloudRadioLocalRecordDone;
        /// <summary>
        /// 录制过了,要么处于录制完成状态
        /// </summary>
        public bool IsCloudRadioLocalRecordDone
        {
            get { return _isCloudRadioLocalRecordDone; }
            // Marks a finished recording: it swaps the record button for the playback button and
            // relabels the done button "重录", so the same button then triggers the unchecked,
            // re-record branch of LocalRecordDoneExcute.
            set
            {
                _isCloudRadioLocalRecordDone = value;
                IsLocalRecordRecordVisiable = value ? Visibility.Collapsed : Visibility.Visible;
                IsLocalRecordPlayVisiable = value ? Visibility.Visible : Visibility.Collapsed;
                CloudRadioLocalRecordDoneStr = value ? "重录" : "完成";
                OnPropertyChanged(() => IsCloudRadioLocalRecordDone);
            }
        }

        private bool _isTypeComboBoxEnable = true;

        /// <summary>
        /// 文件来源类型是否可用
        /// </summary>
        public bool IsTypeComboBoxEnable
        {
            get { return _isTypeComboBoxEnable; }
            // Disabling also disables submit and makes the text box read-only; re-enabling unlocks
            // the text box but leaves submit as it was.
            set
            {
                if (!value)
                {
                    IsSubmitBtnEnable = false;
                }
                IsTextBoxReadOnly = !value;
                _isTypeComboBoxEnable = value;
                OnPropertyChanged(() => IsTypeComboBoxEnable);
            }
        }

        private bool _isSubmitBtnEnable = true;
        /// <summary>
        /// 确定按钮是否可用
        /// </summary>
        public bool IsSubmitBtnEnable
        {
            get { return _isSubmitBtnEnable; }
            set { _isSubmitBtnEnable = value; OnPropertyChanged(() => IsSubmitBtnEnable); }
        }


        private string _cloudRadioLocalRecordDoneStr = "完成";
        /// <summary>
        /// 录制完成按钮文本
        /// </summary>
        public string CloudRadioLocalRecordDoneStr
        {
            get { return _cloudRadioLocalRecordDoneStr; }
            set { _cloudRadioLocalRecordDoneStr = value; OnPropertyChanged(() => CloudRadioLocalRecordDoneStr); }
        }


        private Visibility _isShowLocalRecord = Visibility.Visible;

        /// <summary>
        /// 是否显示录制
        /// </summary>
        public Visibility IsShowLocalRecord
        {
            get { return _isShowLocalRecord; }
            set { _isShowLocalRecord = value; OnPropertyChanged(() => IsShowLocalRecord); }
        }


        private bool _isTextBoxReadOnly;
        /// <summary>
        /// 文本输入框是否可用
        /// </summary>
        public bool IsTextBoxReadOnly
        {
            // Only written from the IsTypeComboBoxEnable setter in this class, as its inverse.
            get { return _isTextBoxReadOnly; }
            set
            { _isTextBoxReadOnly = value; OnPropertyChanged(() => IsTextBoxReadOnly); }
        }


        private string _stringCount;
        /// <summary>
        ///  文本输出框字符统计
        /// </summary>
        public string StringCount
        {
            // Written as "length/2000" by TextBox_TextChanged and reset to "0/2000" by
            // InitControl.
            get { return _stringCount; }
            set
            { _stringCount = value; OnPropertyChanged(() => StringCount); }
        }


        private bool _isWoman;

        /// <summary>
        /// IsWoman and IsMan pick the TTS voice on submit: IsWoman wins, and any other state sends
        /// a male voice.
        /// </summary>
        public bool IsWoman
        {
            get { return _isWoman; }
            set
            {
                _isWoman = value;
                OnPropertyChanged(() => IsWoman);
            }
        }


        private bool _isMan;

        public bool IsMan
        {
            get { return _isMan; }
            set
            {
                _isMan = value;
                OnPropertyChanged(() => IsMan);
            }
        }


        private bool _isSpeedNormal;

        /// <summary>
        /// Of the three speed flags, submit checks slow first, then fast, and falls back to normal,
        /// so normal applies whenever neither of the other two is set.
        /// </summary>
        public bool IsSpeedNormal
        {
            get { return _isSpeedNormal; }
            set
            {
                _isSpeedNormal = value;
                OnPropertyChanged(() => IsSpeedNormal);
            }
        }


        private bool _isSpeedSlow;

        public bool IsSpeedSlow
        {
            get { return _isSpeedSlow; }
            set
            {
                _isSpeedSlow = value;
                OnPropertyChanged(() => IsSpeedSlow);
            }
        }


        private bool _isSpeedFast;

        public bool IsSpeedFast
        {
            get { return _isSpeedFast; }
            set
            {
                _isSpeedFast = value;
                OnPropertyChanged(() => IsSpeedFast);
            }
        }


        private string _playText;

        /// <summary>
        /// The text sent as content for text-to-speech; it is checked for forbidden words and
        /// emptiness before submit.
        /// </summary>
        public string PlayText
        {
            get
            {
                return _playText;
            }
            set
            {
                _playText = value; OnPropertyChanged(() => PlayText);
            }
        }


        private Visibility _isSupportAudition = Visibility.Collapsed;

        /// <summary>
        /// Collapsed until a local file is chosen; FileSourceType reads it to decide whether to
        /// hide the recording panel.
        /// </summary>
        public Visibility IsSupportAudition
        {
            get { return _isSupportAudition; }
            set
            {
                _isSupportAudition = value;
                OnPropertyChanged(() => IsSupportAudition);
            }
        }


        #endregion

        #endregion

        #region 命令声明

        /// <summary>
        /// Bound from the window; each is created in InitPlayerAndCommands, so both constructors
        /// expose the same set.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase AddLocalFileCmd { get; set; }
        public CommandBase SubmitCmd { get; set; }
        public CommandBase LocalRecordRecordCmd { get; set; }
        public CommandBase LocalRecordPlayCmd { get; set; }

        public CommandBase LocalRecordDoneCmd { get; set; }
        public CommandBase PreviewCmd { get; set; }
        #endregion

        #region 构造函数

        /// <summary>
        /// 新建媒体文件
        /// </summary>
        public NewMediaFileVM(NewMediaFileWindow window)
        {
            // Creation mode: the player and timer must exist before FileTypeIndex is set, because
            // its setter calls InitControl, which stops the player and changes the timer.
            m_Windows = window;
            InitPlayerAndCommands();
            TitleStr = "新建媒体文件";
            FileTypeIndex = 0;
        }

        /// <summary>
        /// 查看已有媒体文件: 来源类型锁定, 详情在窗体加载时请求
        /// </summary>
        public NewMediaFileVM(NewMediaFileWindow window, MediaFileListModel mediaFileListModel)
        {
            m_Windows = window;
            // Stored before FileTypeIndex is assigned, so the setter sees detail mode and skips
            // InitControl.
            m_MediaFileListModel = mediaFileListModel;
            InitPlayerAndCommands();
            TitleStr = "媒体文件详情";
            FileNameText = mediaFileListModel.FileName;
            // The combo index is one lower than the source type.
            FileTypeIndex = (int)mediaFileListModel.FileSourceType - 1;
            // Also disables submit and makes the text box read-only, so the details view cannot be
            // resubmitted unless something enables submit again.
            IsTypeComboBoxEnable = false;
        }

        private void InitPlayerAndCommands()
        {
            // One player instance is reused for upload preview, server preview and recording
            // playback; the timer is created stopped.
            m_cloudRadioPlayer = new CloudRadioPlayer();
            SetTimeControl();

            Window_LoadedCommand = new CommandBase(WindowsLoad);
            Window_ClosingCommand = new CommandBase(WindowsClosed);
            AddLocalFileCmd = new CommandBase(AddLocalFileExcute);
            SubmitCmd = new CommandBase(SubmitCmdExcute);
            LocalRecordRecordCmd = new CommandBase(LocalRecordRecordExcute);
            LocalRecordPlayCmd = new CommandBase(LocalRecordPlayExcute);
            LocalRecordDoneCmd = new CommandBase(LocalRecordDoneExcute);
            PreviewCmd = new CommandBase(PreviewExcute);
        }
        #endregion

        #region 窗体生命周期

        private void WindowsLoad(object obj)
        {
            // Listeners are registered on load rather than in the constructor, and the detail
            // request is sent only after registration so its response is not missed; WindowsClosed
            // removes the same set.
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(S_GetMediaInfo._ID, CallBackGetMediaFileDetail);
            EventMgr.AddListener(S_CloudRadioGetUrl._ID, CallBackGetUrl);
            EventMgr.AddListener(S_CloudRadioGetMediaUrl._ID, CallBackGetMediUrl);
            EventMgr.AddListener(S_AddMedia._ID, CallBackAddMedia);
            EventMgr.AddListener(S_CloudRadioUpLoadLocalFile._ID, CallBackUpLoadLocalFile);
            EventMgr.AddListener(EventId.NotifyCloudRadioResetAudio, CallBackResetAudio);
            // Only detail mode fetches server data; its response fills the duration, the
            // text-to-speech fields and m_Url.
            if (m_MediaFileListModel != null)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("mediaId", m_MediaFileListModel.FileId);
                HttpMgr.SendPost(S_GetMediaInfo._ID, S_GetMediaInfo._URL, param);
            }

        }

        private void WindowsClosed(object obj)
        {
            // Stops playback only when playing or paused, then halts and disposes the shared
            // timer, so no tick runs against a closed window.
            if (m_cloudRadioPlayer.player.playState == WMPPlayState.wmppsPlaying || m_cloudRadioPlayer.player.playState == WMPPlayState.wmppsPaused)
            {
                m_cloudRadioPlayer.player.stop();
            }
            m_LoaclRecordTimer?.Change(Timeout.Infinite, m_TimerSpan);
            m_LoaclRecordTimer?.Dispose();
            // Ends an active microphone capture so the helper does not keep writing to the
            // temporary recording file after the dialog is gone.
            if (IsCloudRadioLocalRecordEnable)
            {
                CloudRadioWaveInHelper.StopGetAudioData();
                IsCloudRadioLocalRecordEnable = false;
            }
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(S_GetMediaInfo._ID, CallBackGetMediaFileDetail);
            EventMgr.RemoveListener(S_CloudRadioGetUrl._ID, CallBackGetUrl);
            EventMgr.RemoveListener(S_CloudRadioGetMediaUrl._ID, CallBackGetMediUrl);
            EventMgr.RemoveListener(S_AddMedia._ID, CallBackAddMedia);
            EventMgr.RemoveListener(S_CloudRadioUpLoadLocalFile._ID, CallBackUpLoadLocalFile);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioResetAudio, CallBackResetAudio);
        }

        /// <summary>
        /// 事件：窗体正在关闭
        /// </summary>
        private void WindowCloing(object pArgs)
        {

        }

        #endregion

        #region UI事件


        public void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Assumes the sender is a TextBox; it only updates the counter and does not limit the
            // length itself.
            var text = (sender as System.Windows.Controls.TextBox);
            StringCount = string.Format("{0}/2000", text.Text.Length);
        }
        #endregion

        #region 控件方法
        /// <summary>
        /// 设置时长计数
        /// </summary>
        private void SetTimeControl()
        {
            // A due time of Timeout.Infinite keeps the timer idle until some handler calls
            // Change(0, m_TimerSpan), which fires at once and then every 1000 ms.
            m_LoaclRecordTimer = new System.Threading.Timer(SetLocalRecordTime, null, Timeout.Infinite, m_TimerSpan);
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        private void SetLocalRecordTime(object state)
        {
            // Runs on a thread-pool thread. The counter advances by a fixed 1000 ms per tick
            // instead of reading the clock, so elapsed recording time is the number of ticks: the
            // first tick shows 00:01, the third 00:03.
            m_LocalRecordIntervalTime = m_LocalRecordIntervalTime.AddMilliseconds(m_TimerSpan);//本地录制的下标计算时间
            // Before anything is loaded the player reports an empty position string, which is
            // shown as "00:00".
            string currentPos = m_cloudRadioPlayer.player.controls.currentPositionString;
            if (string.IsNullOrWhiteSpace(currentPos))
            {
                currentPos = "00:00";
            }

            if (m_MediaFileListModel == null)
            {
                // Recording mode: the elapsed time is the tick counter minus the start time set
                // when recording began or playback started.
                if (FileTypeIndex == 1)
                {
                    TimeSpan timeSpan = m_LocalRecordIntervalTime.Subtract(m_LocalRecordTime);

                    //录制满5分钟则停止录制
                    if (timeSpan.TotalMinutes >= 5)
                    {
                        // At five minutes, a checked Done press is simulated on the UI thread with
                        // a new CheckBox so LocalRecordDoneExcute takes its finish branch; this
                        // limit is fixed here, independent of AudioFileMaxLength.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("计时满5分钟按钮停止", () =>
                        {
                            CheckBox checkBox = new CheckBox();
                            checkBox.IsChecked = true; ;
                            LocalRecordDoneExcute(checkBox);
                        });
                    }
                    // While the microphone is capturing, the label shows the tick counter;
                    // otherwise it shows the player position, which is what recording playback
                    // needs.
                    if (IsLocalRecording)
                    {
                        LocalRecordMediaDurationStr = $"{timeSpan.ToString(@"mm\:ss")}";
                    }
                    else
                    {
                        LocalRecordMediaDurationStr = currentPos;
                    }

                    //如果在录制中,且是暂停,且到了总时长
                    if (IsCloudRadioLocalRecordEnable && IsCloudRadioLocalRecordSuspend)
                    {
                        // While a recording is paused the counter keeps ticking. Once it passes
                        // the file's real length, the timer stops and the counter is moved back to
                        // that length. For example, if the file reads 42 s and the counter reaches
                        // 43 s, the start time plus 42 s is stored, so after resuming the next
                        // tick shows 43 s.
                        LocalRecordMediaDurationStr = $"{timeSpan.ToString(@"mm\:ss")}";
                        double playDuartion = new MediaFile(m_CopyFilePath).General.Duration / 1000;

                        // A zero duration means the capture file could not be measured yet, so the
                        // timer keeps running until a positive length is read.
                        if (playDuartion > 0)//必须大于0才会结束定时器，因为打开文件的时考虑到读取文件时间的问题
                        {
                            if (timeSpan.TotalSeconds > playDuartion)
                            {
                                m_LoaclRecordTimer.Change(Timeout.Infinite, m_TimerSpan);
                                CloudRadioTipStr = "录制已暂停";
                                DateTime recordedDuration = CloudRadioTimeHelper.GetPlayDurationDateTime(playDuartion);
                                m_LocalRecordIntervalTime = m_LocalRecordTime.AddSeconds(playDuartion);
                                LocalRecordMediaDurationStr = $"{recordedDuration.ToString(@"mm:ss")}";

                            }
                        }
                    }
                }
                else if (FileTypeIndex == 0)
                {
                    // Upload preview shows "position | total", where the total comes from the
                    // chosen file.
                    MediaDurationStr = $"{currentPos} | {m_InputPlayDuartion.ToString("mm:ss")}";
                }
            }
            else
            {
                // Detail mode uses the same "position | total" format, with the total taken from
                // the server's playDuration.
                MediaDurationStr = $"{currentPos} | {m_InputPlayDuartion.ToString("mm:ss")}";
            }

        }


        /// <summary>
        /// 添加本地文件
        /// </summary>
        /// <param name="obj"></param>
        private void AddLocalFileExcute(object obj)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // Only these five extensions are offered in the file dialog, and the size is checked
            // before anything else changes.
            openFileDialog.Filter = "音频文件|*.mp3;*.aac;*.m4a;*.wav;*.amr";
            if (openFileDialog.ShowDialog() == true)
            {
                FileInfo info = new FileInfo(openFileDialog.FileName);
                // The size is converted to megabytes, for example 15 728 640 bytes is 15 MB, and
                // rejected when it exceeds the configured limit, leaving the previous selection
                // untouched.
                if (Convert.ToDouble(info.Length) / 1024 / 1024 > SaveData.CloudRadioSetting.LocalFileMaxSize)
                {
                    ShowErrMsg($"文件大于{SaveData.CloudRadioSetting.LocalFileMaxSize}M");
                    return;
                }
                m_LocalFilePath = openFileDialog.FileName;
                ChooseFileBtnStr = "重新选择";
                if (IsSupportAudition != Visibility.Visible)
                {
                    IsSupportAudition = Visibility.Visible;
                }
                FileNameText = openFileDialog.SafeFileName;
                // SafeFileName includes the extension, so names longer than 20 characters are cut
                // there, extension included.
                if (FileNameText.Length > 20)
                {
                    FileNameText = FileNameText.Substring(0, 20);
                }

                //获取媒体播放时长
                double media_play_duration = new MediaFile(openFileDialog.FileName).General.Duration / 1000;
                // When MediaInfo reports 0, WPF MediaPlayer is tried as a second source; it waits
                // 500 ms on the calling thread for the file to open, and if the duration is still
                // unknown the value stays 0. Exceptions are only logged.
                if (media_play_duration == 0)
                {
                    try
                    {
                        MediaPlayer mp = new MediaPlayer();
                        mp.Open(new Uri(openFileDialog.FileName, UriKind.Absolute));
                        System.Threading.Thread.Sleep(500);
                        Duration dur = mp.NaturalDuration;
                        if (dur.HasTimeSpan)
                        {
                            media_play_duration = dur.TimeSpan.TotalSeconds;
                        }
                        mp.Stop();
                        mp.Close();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog($"获取{openFileDialog.FileName}音频时长失败,异常信息:{ex.Message}", LogType.Error);
                    }
                }
                // The total is stored for later ticks and stop events, and the label starts at
                // "00:00 | total".
                m_InputPlayDuartion = CloudRadioTimeHelper.GetPlayDurationDateTime(media_play_duration);
                MediaDurationStr = $"{"00:00"} | {m_InputPlayDuartion.ToString("mm:ss")}";

                m_Url = openFileDialog.FileName;
                // The first-preview flag makes the next preview load this file instead of resuming
                // the old one.
                m_IsFirstTimeClickPreView = true;
                // Only a playing player is stopped here, and the timer is halted with it; a paused
                // one keeps its old media until the next preview replaces the URL.
                if (m_cloudRadioPlayer.player.playState == WMPPlayState.wmppsPlaying)
                {
                    m_cloudRadioPlayer.player.stop();
                    m_LoaclRecordTimer.Change(Timeout.Infinite, m_TimerSpan);
                }
                // The flag setter would write "继续", so the "预览" label is set after it.
                if (IsCloudRadioPreview || CloudRadioPreviewStr == "继续")
                {
                    IsCloudRadioPreview = false;
                    CloudRadioPreviewStr = "预览";
                }
            }
        }

        private void LocalRecordRecordExcute(object obj)
        {
            // With no microphone, the toggle is turned back off so the button does not stay in the
            // recording state.
            if (!IsTalkEnable)
            {
                MessageBox_Ext.Show("未检测到麦克风");
                if (IsLocalRecording)
                {
                    IsLocalRecording = false;
                }
                return;
            }

            // The parameter must be the CheckBox; checked means record or resume, unchecked means
            // pause.
            var ischecked = (obj as CheckBox).IsChecked;
            // The first press creates a new GUID-named mp3 path under Documents\<assembly name>
            // and starts capturing to it; later presses only pause or resume.
            if (m_IsStartRecord)
            {
                m_CopyFilePath = string.Format("{0}.mp3", Guid.NewGuid().ToString().Replace("-", ""));
                m_CopyFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name
                   + "\\" + m_CopyFilePath;


                m_LocalRecordTime = DateTime.Now;   //记录开始录制时间
                m_LocalRecordIntervalTime = m_LocalRecordTime;  //刚开始录制时间和间隔时间一样

                // If capture cannot start, m_IsStartRecord stays true, so the next press retries
                // with a fresh file name.
                if (!CloudRadioWaveInHelper.BeginGetAudioData(m_CopyFilePath))
                {
                    IsLocalRecording = false;
                    LocalRecordingStr = "开始";
                    return;
                }
                // Submit stays disabled until Done finishes the recording.
                IsSubmitBtnEnable = false;
                m_LoaclRecordTimer.Change(0, m_TimerSpan);
                CloudRadioTipStr = "正在录制……";
                IsCloudRadioLocalRecordEnable = true;
                IsCloudRadioLocalRecordSuspend = false;
                m_IsStartRecord = false;
            }
            else
            {
                if (ischecked == false)
                {
                    // Pausing leaves the timer running; SetLocalRecordTime's paused branch stops
                    // it once the counter passes the recorded length.
                    CloudRadioWaveInHelper.SuspendGetAudioData();
                    IsCloudRadioLocalRecordSuspend = true;
                    CloudRadioTipStr = "录制暂停中……";
                }
                else if (ischecked == true)
                {
                    // Resuming restarts the timer from now, continuing the counter from where the
                    // paused branch left it.
                    m_LoaclRecordTimer.Change(0, m_TimerSpan);
                    CloudRadioWaveInHelper.ContinueGetAudioData();
                    IsCloudRadioLocalRecordEnable = true;
                    IsCloudRadioLocalRecordSuspend = false;
                    CloudRadioTipStr = "正在录制……";
                }
            }
        }

        private void LocalRecordPlayExcute(object obj)
        {
            var ischecked = (obj as CheckBox).IsChecked;
            if (ischecked == true)
            {
                m_LoaclRecordTimer.Change(0, m_TimerSpan);
                // The first playback after finishing reads the recorded length for the total
                // label, resets the start time, and loads the file; later presses just resume.
                if (m_IsFirstTimeClickPreViewRecord)
                {
                    MediaFile mediaFile = new MediaFile(m_CopyFilePath);
                    var media_play_duration = mediaFile.General.Duration / 1000;
                    DateTime now = CloudRadioTimeHelper.GetPlayDurationDateTime(media_play_duration);
                    PlayTotalTime = now.ToString("mm:ss");
                    m_LocalRecordTime = System.DateTime.Now;
                    LocalRecordMediaDurationStr = "00:00";
                    m_cloudRadioPlayer.player.URL = m_CopyFilePath;
                    m_cloudRadioPlayer.player.play();
                    m_IsFirstTimeClickPreViewRecord = false;
                }
                else
                {
                    m_cloudRadioPlayer.player.play();
                }
            }
            else if (ischecked == false)
            {
                // Pausing leaves the timer running, so the label keeps showing the frozen player
                // position.
                m_cloudRadioPlayer.player.pause();
            }
        }

        private void LocalRecordDoneExcute(object obj)
        {

            // Checked finishes the recording; unchecked is the "重录" press that discards it. Either
            // way the recording toggle is cleared first.
            var ischecked = (obj as CheckBox).IsChecked;
            if (IsLocalRecording)
            {
                IsLocalRecording = false;
            }
            LocalRecordingStr = "开始";

            if (ischecked == true)
            {
                // Capture stops before the file is measured, so MediaInfo reads the complete
                // recording.
                CloudRadioWaveInHelper.StopGetAudioData();
                m_LoaclRecordTimer.Change(Timeout.Infinite, m_TimerSpan);
                IsSubmitBtnEnable = true;
                m_IsFirstTimeClickPreViewRecord = true;
                IsCloudRadioLocalRecordEnable = false;
                IsCloudRadioLocalRecordSuspend = false;
                CloudRadioTipStr = "录制已完成";

                MediaFile mediaFile = new MediaFile(m_CopyFilePath);
                var media_play_duration = mediaFile.General.Duration / 1000;
                DateTime now = CloudRadioTimeHelper.GetPlayDurationDateTime(media_play_duration);
                PlayTotalTime = now.ToString("mm:ss");
                LocalRecordMediaDurationStr = PlayTotalTime;
                // The first finish swaps the record button for the playback button;
                // m_IsFirstTimeClickPreViewRecord was reset above, so the next play reloads the
                // file.
                if (IsCloudRadioLocalRecordDone == false)
                {
                    IsCloudRadioLocalRecordDone = true;
                }
            }
            else if (ischecked == false)
            {
                // The player is stopped only if it is actually playing or paused. This avoids a stop
                // call on an idle player.
                m_LoaclRecordTimer.Change(Timeout.Infinite, m_TimerSpan);
                if (!m_IsPlayerStop || m_cloudRadioPlayer.player.playState == WMPPlayState.wmppsPaused)
                {
                    m_cloudRadioPlayer.player.stop();
                }
                // Resets playback and recording state so the next press on the record button
                // starts a new file with a new name.
                if (IsLocalRecordPlaying)
                {
                    IsLocalRecordPlaying = false;
                }
                LocalRecordPlayStr = "预览";
                IsDoneEnabled = false;



                m_IsStartRecord = true;
                PlayTotalTime = "05:00";
                LocalRecordMediaDurationStr = "00:00";
                IsCloudRadioLocalRecordEnable = false;
                IsCloudRadioLocalRecordSuspend = false;
                IsSubmitBtnEnable = false;
                CloudRadioTipStr = "";


                // The lambda reads m_CopyFilePath when the task runs, not when it is created;
                // nothing in this branch changes the field before then.
                if (!string.IsNullOrEmpty(m_CopyFilePath))
                {
                    AsyncExecuteHelper.CreateTask("删除文件", () =>
                    {
                        File.Delete(m_CopyFilePath);
                    });
                }
            }
        }

        private void PreviewExcute(object obj)
        {
            var ischecked = (obj as CheckBox).IsChecked;
            if (ischecked == true)
            {
                // Marks that the user wants playback, which CallBackGetMediUrl checks before it
                // auto-plays the URL that arrives later.
                m_IsPlayerStop = false;
                if (m_IsFirstTimeClickPreView == true)
                {
                    // Detail mode fetches a playable URL from the server (type 1) and plays it in
                    // the callback; creation mode plays the chosen local file directly.
                    if (m_MediaFileListModel != null)
                    {
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("type", "1");
                        param.Add("mediaId", m_MediaFileListModel.FileId);
                        HttpMgr.SendPost(S_CloudRadioGetMediaUrl._ID, S_CloudRadioGetMediaUrl._URL, param);
                    }
                    else if (m_MediaFileListModel == null)
                    {
                        // The selected file can be moved or deleted after choosing it, so
                        // existence is checked before loading.
                        if (!File.Exists(m_Url))
                        {
                            MessageBox_Ext.Show("找不到音频文件");
                            return;
                        }
                        m_LoaclRecordTimer.Change(0, m_TimerSpan);
                        m_cloudRadioPlayer.player.URL = m_Url;
                        m_PlayingDuartion = DateTime.MinValue;
                        m_cloudRadioPlayer.player.play();
                        m_IsFirstTimeClickPreView = false;
                    }
                }
                else
                {
                    // When the suspend flag is set, the timer is restarted and m_Url is assigned
                    // again before play; otherwise play resumes the loaded media.
                    if (IsCloudRadioLocalRecordSuspend)
                    {
                        m_LoaclRecordTimer.Change(0, m_TimerSpan);
                        m_cloudRadioPlayer.player.URL = m_Url;
                    }
                    m_cloudRadioPlayer.player.play();
                }
            }
            else if (ischecked == false)
            {
                m_cloudRadioPlayer.player.pause();
                // Marking the player stopped keeps a URL response that arrives after this pause
                // from starting playback.
                m_IsPlayerStop = true;
            }
        }


        /// <summary>
        /// 提交操作
        /// </summary>
        /// <param name="obj"></param>
        private void SubmitCmdExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "130000", string.Empty, "pc_cloudBroadcast_mediaFileList_newMediaFile_summit");

            // The name checks run before the loading overlay is shown, so they return without
            // having to hide it.
            if (string.IsNullOrWhiteSpace(FileNameText))
            {
                ShowErrMsg("文件名为空");
                return;
            }
            #region 防XSS特殊字符
            if (DeviceTreeFunction.IsContainsWrongWord(FileNameText))
            {
                MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                return;
            }
            #endregion
            // From here each submit path is responsible for hiding the overlay on failure.
            LoadingVisiable = Visibility.Visible;
            #region 选择新增的类型
            //选择新增的类型
            if (FileTypeIndex == 2)//文字转媒体资源
            {
                //防XSS特殊字符
                if (DeviceTreeFunction.IsContainsWrongWord(PlayText))
                {
                    LoadingVisiable = Visibility.Collapsed;
                    MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                    return;
                }
                SubmitCmdExcuteStringToMediaFile();
            }
            else if (FileTypeIndex == 0)//上传本地文件
            {
                SubmitCmdExcuteUpLoadLocalFile();
            }
            else if (FileTypeIndex == 1)//录制文件
            {
                SubmitCmdExcuteUpLoadRecordFile();
            }
            #endregion


        }

        /// <summary>
        /// 选择的是字符转媒体资料
        /// </summary>
        private void SubmitCmdExcuteStringToMediaFile()
        {
            // DataCheck hides the overlay itself when it fails.
            if (!DataCheck())
            {
                return;
            }
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                ["mediaName"] = FileNameText,
                ["mediaType"] = "3",
                ["content"] = PlayText
            };
            if (this.IsWoman)
            {
                // TTSDic maps voice keys to 1 for female and 2 for male; the configured index
                // picks among the matching keys in dictionary order, for example WomanIndex 0
                // takes the first key whose value is 1. The index must be below the number of
                // matches, or the array access throws.
                param.Add("soundType", NewMediaFileModel.TTSDic.Where(t => t.Value == 1).ToArray()[CloudRadioSetting.WomanIndex].Key);
            }
            else
            {
                param.Add("soundType", NewMediaFileModel.TTSDic.Where(t => t.Value == 2).ToArray()[CloudRadioSetting.ManIndex].Key);
            }

            //语速
            if (this.IsSpeedSlow)
            {
                param.Add("word_speed", CloudRadioSetting.SlowSpeed.ToString());
            }
            else if (this.IsSpeedFast)
            {
                param.Add("word_speed", CloudRadioSetting.FastSpeed.ToString());
            }
            else
            {
                param.Add("word_speed", CloudRadioSetting.NormalSpeed.ToString());
            }
            // The reply arrives in CallBackAddMedia, which closes the dialog on success.
            HttpMgr.SendPost(S_AddMedia._ID, S_AddMedia._URL, param);
        }

        /// <summary>
        /// 选择的是本机上传
        /// 先上传文件，再告知新增
        /// </summary>
        private void SubmitCmdExcuteUpLoadLocalFile()
        {
            // Nothing is sent unless a file was chosen in AddLocalFileExcute.
            string localFilePath = m_LocalFilePath;
            if (string.IsNullOrEmpty(localFilePath))
            {
                LoadingVisiable = Visibility.Collapsed;
                ShowErrMsg("请选择文件!");
                return;
            }
            // The copy keeps the original extension; only the transcoded output is forced to mp3.
            string ext = Path.GetExtension(localFilePath);


            //新建块文件
            string copyPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name;
            if (!Directory.Exists(copyPath))
            {
                Directory.CreateDirectory(copyPath);
            }

            string copyFile = string.Format("{0}{1}", Guid.NewGuid().ToString().Replace("-", ""), ext);
            copyFile = copyPath + "\\" + copyFile;
            m_CopyFilePath = copyFile;
            //源地址存在，拷贝到新建块位置
            if (File.Exists(localFilePath))
            {
                // The copy is started without being awaited; the transcode task below runs
                // independently of it.
                AsyncExecuteHelper.CreateTask("拷贝文件", () =>
                {
                    File.Copy(localFilePath, copyFile, true);
                });
            }

            // The transcoded file gets its own GUID name and is the file that is measured,
            // uploaded and later deleted.
            string outPath = string.Format("{0}.mp3", Guid.NewGuid().ToString().Replace("-", ""));
            outPath = copyPath + "\\" + outPath;
            m_EncondingCopyFilePath = outPath;

            // Each backslash is doubled, so C:\a\b.mp3 becomes C:\\a\\b.mp3; only these doubled
            // forms go to the transcoder, while outPath itself goes undoubled to the upload
            // request.
            string inputPath = copyFile.Replace("\\", "\\\\");
            string outputPath = outPath.Replace("\\", "\\\\");

            m_CurrentEvent = "转码中……";

            // res is shared by the worker and the continuation and stays -1 unless a transcoder
            // call returns.
            int res = -1;
            Task.Run(() =>
            {
                // attempt goes 0..3, so there are at most four attempts, each after a one-second
                // wait. The loop stops at the first result of 0. An exception leaves res at its
                // previous value.
                int attempt = 0;
                do
                {
                    System.Threading.Thread. Sleep(1000);
                    try
                    {
                        res = TranscoderSdk.ffcmd_media_transcode_g711a_wav(inputPath, outputPath);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog($"云存文件：{inputPath}——ps转码mp3失败，ErrorMsg:{ex.Message}", LogType.Error);
                    }
                    attempt++;
                } while (attempt <= 3 && res != 0);//调用接口转码，转码失败，最大尝试次数3次
            }).GetAwaiter().OnCompleted(new System.Action(() =>
            {
                // On success the output path is passed as extra request data, and CallBackGetUrl
                // reads it back as the second array element to know which file to PUT.
                if (res == 0)
                {
                    //请求上传资源直传地址
                    HttpMgr.SendPost(S_CloudRadioGetUrl._ID, S_CloudRadioGetUrl._URL, string.Empty, new object[] { outPath });
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("音频文件转码失败提示", () =>
                    {
                        LoadingVisiable = Visibility.Collapsed;
                        MessageBox_Ext.Show("音频文件转码失败,请重试");
                    });
                }

            }));

        }

        /// <summary>
        /// 选择的是在线录制
        /// 先上传文件，再告知新增
        /// </summary>
        private void SubmitCmdExcuteUpLoadRecordFile()
        {

            // Same chain as the upload path, but the input is the recording file m_CopyFilePath,
            // and there is a single transcode attempt with no wait or retry.
            string outPath = string.Format("{0}.mp3", Guid.NewGuid().ToString().Replace("-", ""));
            string copyPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name;
            if (!Directory.Exists(copyPath))
            {
                Directory.CreateDirectory(copyPath);
            }
            outPath = copyPath + "\\" + outPath;
            m_EncondingCopyFilePath = outPath;

            // The recording path is doubled the same way as in the upload path before going to the
            // transcoder.
            string inputPath = m_CopyFilePath.Replace("\\", "\\\\");
            string outputPath = outPath.Replace("\\", "\\\\");

            m_CurrentEvent = "转码中……";

            int res = -1;
            Task.Run(() =>
            {
                try
                {
                    res = TranscoderSdk.ffcmd_media_transcode_g711a_wav(inputPath, outputPath);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"云存文件：{inputPath}——ps转码mp3失败，ErrorMsg:{ex.Message}", LogType.Error);
                }

            }).GetAwaiter().OnCompleted(new System.Action(() =>
            {
                // A result of 0 counts as success; anything else, including -1 from a thrown call,
                // shows the failure message.
                if (res == 0)
                {
                    //请求上传资源直传地址
                    HttpMgr.SendPost(S_CloudRadioGetUrl._ID, S_CloudRadioGetUrl._URL, string.Empty, new object[] { outPath });
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("音频文件转码失败提示", () =>
                    {
                        LoadingVisiable = Visibility.Collapsed;
                        MessageBox_Ext.Show("音频文件转码失败");
                    });
                }

            }));
        }
        #endregion


        #region 帮助方法
        /// <summary>
        /// 显示错误提示消息
        /// </summary>
        /// <param name="msg"></param>
        private void ShowErrMsg(string msg)
        {
            // Suppresses a second toast while one is showing; the flag is set on the UI thread
            // just before Show and cleared when the toast closes after 2000 ms.
            if (m_hasToast)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("半透明弹窗提示msg+延时自动关闭", () =>
            {
                TipWindow.frmTransparent frm = new TipWindow.frmTransparent(msg);
                frm.Owner = m_Windows;
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("半透明弹窗提示延时自动关闭", () =>
                {
                    frm?.Close();
                    m_hasToast = false;
                }, 2000);
                frm.Topmost = true;
                m_hasToast = true;
                frm.Show();
            });
        }

        /// <summary>
        /// 获取媒体文件详情
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMediaFileDetail(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // Assumes the argument is S_GetMediaInfo; the fields below are read on the UI thread.
            var dataModel = pArg as S_GetMediaInfo;

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件详情回调", () =>
            {

                // Code -1 shows the server's own message; other non-zero codes go to the generic
                // network message.
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }

                if (dataModel?.data == null)
                    return;
                if (dataModel.data.broadcastMedia == null)
                    return;

                // A missing playDuration counts as 0 seconds, giving a total of "00:00".
                var time = dataModel.data.broadcastMedia.playDuration ?? 0;
                m_InputPlayDuartion = CloudRadioTimeHelper.GetPlayDurationDateTime(time);
                MediaDurationStr = $"{"00:00"} | {m_InputPlayDuartion.ToString("mm:ss")}";
                // Only text-to-speech files restore text, voice and speed; a soundType missing
                // from TTSDic leaves both voice flags unchanged.
                if (FileTypeIndex == 2)
                {
                    this.PlayText = dataModel.data.broadcastMedia.content;
                    if (NewMediaFileModel.TTSDic.ContainsKey(dataModel.data.broadcastMedia.soundType))
                    {
                        if (1 == NewMediaFileModel.TTSDic[dataModel.data.broadcastMedia.soundType])
                        {
                            this.IsWoman = true;
                        }
                        else
                        {
                            this.IsMan = true;
                        }
                    }

                    // The sign of word_speed picks the radio: negative is slow, 0 is normal,
                    // positive is fast; a null value converts to 0 and reads as normal.
                    var word_speed = Convert.ToInt32(dataModel.data.broadcastMedia.word_speed);
                    if (word_speed < 0)
                    {
                        this.IsSpeedSlow = true;
                    }
                    else if (word_speed == 0)
                    {

                        this.IsSpeedNormal = true;
                    }
                    else
                    {
                        this.IsSpeedFast = true;
                    }
                }
                // Stores the server URL from the details response; PreviewExcute reads m_Url.
                m_Url = dataModel.data.broadcastMedia.mediaUrl;
            });
        }

        /// <summary>
        /// 上传文件直传地址回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetUrl(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            string path = string.Empty;
            // The argument is either the response model alone or an array of the model and the
            // path that was passed with the request; in the first case path stays empty.
            S_CloudRadioGetUrl dataModel = new S_CloudRadioGetUrl();
            if (pArg is S_CloudRadioGetUrl)
            {
                dataModel = pArg as S_CloudRadioGetUrl;
            }
            else
            {
                var array = pArg as object[];
                dataModel = array[0] as S_CloudRadioGetUrl;
                path = array[1].ToString();
            }
            // Kept for CallBackUpLoadLocalFile, which reads objectId and containerId from it after
            // the PUT succeeds.
            m_CloudRadioGetUrl = dataModel;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取音频文件直传地址", () =>
            {
                // Failures hide the overlay; code -1 shows the server message and other codes the
                // generic one.
                if (dataModel.code != 0)
                {
                    LoadingVisiable = Visibility.Collapsed;
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                if (dataModel?.data == null)
                    return;
                if (dataModel.data.uploadUrlBo == null)
                    return;
                m_CurrentEvent = "上传本地文件中……";

                var requestDate = dataModel.data.uploadUrlBo.requestDate;
                var authorization = dataModel.data.uploadUrlBo.authorization;
                var requestURL = dataModel.data.uploadUrlBo.requestURL;

                // PUTs the transcoded file to the returned URL using the returned authorization
                // and date; the status code arrives in CallBackUpLoadLocalFile.
                HttpMgr.SendPutByMediaFile(S_CloudRadioUpLoadLocalFile._ID, requestURL, path, authorization, "application/octet-stream", requestDate);
                Console.WriteLine(dataModel);
            });

        }

        /// <summary>
        /// 获取预览音频Url回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMediUrl(object pArg)
        {

            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as S_CloudRadioGetMediaUrl;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取预览音频Url回调", () =>
            {
                // Unlike the other callbacks, every non-zero code here goes to the generic
                // message.
                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                if (dataModel?.data == null)
                    return;

                if (string.IsNullOrWhiteSpace(dataModel.data.mediaUrl))
                {
                    MessageBox_Ext.Show("音频文件Url 为空");
                    return;
                }
                m_Url = dataModel.data.mediaUrl;
                m_PlayingDuartion = DateTime.MinValue;
                // Clearing the first-preview flag means later preview presses resume instead of
                // asking the server again.
                m_IsFirstTimeClickPreView = false;

                // Plays only if the user has not paused or stopped since asking; otherwise the URL
                // is kept for the next press.
                if (m_IsPlayerStop == false)
                {
                    m_LoaclRecordTimer.Change(0, m_TimerSpan);
                    m_cloudRadioPlayer.player.URL = m_Url;
                    m_cloudRadioPlayer.player.play();
                }
            });
        }

        /// <summary>
        /// 新建媒体文件回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackAddMedia(object pArg)
        {
            // The overlay is hidden on any response, including a null argument, before the result
            // is checked.
            LoadingVisiable = Visibility.Collapsed;

            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as S_AddMedia;

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("新建音频文件回调", () =>
            {

                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                // On success the media list is marked changed and told to refresh before the
                // dialog closes with DialogResult true.
                CloudRadioMediaFileDataMgr.SetDataChange(true);
                EventMgr.TriggerEvent(EventId.NotifyRefreshCloudRadioMediaFileList, null);
                m_Windows.DialogResult = true;
                m_Windows.Close();
            });
        }

        /// <summary>
        /// 上传本地文件回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackUpLoadLocalFile(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as NetDataBase;

            // Only HTTP status 200 counts as a successful upload; any other code is shown to the
            // user and stops the chain.
            int code = dataModel.statusCode;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("上传本地文件回调", () =>
            {
                if (code != 200)
                {
                    MessageBox_Ext.Show($"上传文件到资源池失败：{code}");
                    LoadingVisiable = Visibility.Collapsed;
                    return;
                }


                // Duration and size come from the transcoded file that was uploaded; for example a
                // Size of 2 097 152 bytes is sent as 2048 KB.
                MediaFile mediaFile = new MediaFile(m_EncondingCopyFilePath);
                var media_play_duration = mediaFile.General.Duration / 1000; //毫秒转为秒
                var fileSize = mediaFile.General.Size / 1024;   //字节转KB

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("mediaName", FileNameText);
                // mediaType is the index plus one, so an upload sends "1" and a recording "2",
                // while text-to-speech sends "3" from its own path.
                param.Add("mediaType", (FileTypeIndex + 1).ToString());
                param.Add("playDuration", media_play_duration.ToString());
                param.Add("object_id", m_CloudRadioGetUrl?.data.uploadUrlBo.objectId);
                param.Add("container_id", m_CloudRadioGetUrl?.data.uploadUrlBo.containerId);
                param.Add("fileSize", fileSize.ToString());
                HttpMgr.SendPost(S_AddMedia._ID, S_AddMedia._URL, param);

                // Both temporary files are deleted after the add request is sent: the copy or
                // recording, and its transcoded mp3.
                AsyncExecuteHelper.CreateTask("上传文件后删除拷贝文件", () =>
                {
                    File.Delete(m_CopyFilePath);
                    File.Delete(m_EncondingCopyFilePath);
                });
            });
            return;
        }
        private void CallBackResetAudio(object obj)
        {
            // Passes the audio reset notification on to the capture helper.
            CloudRadioWaveInHelper.ResetAudio();

        }

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <returns></returns>
        private bool DataCheck()
        {
            // Messages are concatenated, so an empty name and empty text give "文件名为空 播放文本为空" in
            // one toast.
            string errStr = string.Empty;
            if (string.IsNullOrWhiteSpace(FileNameText))
            {
                errStr = errStr + "文件名为空";
            }
            if (FileSourceType == MediaFileSourceType.文字转语音)
            {
                if (string.IsNullOrWhiteSpace(PlayText))
                {
                    errStr = errStr + " 播放文本为空";
                }
            }
            if (!string.IsNullOrEmpty(errStr))
            {
                LoadingVisiable = Visibility.Collapsed;
                ShowErrMsg(errStr);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 播放状态变化
        /// </summary>
        /// <param name="status">1 - Stopped, 2 - Paused, 3 - Playing</param>
        private void OnPlayStatusChange(int status)
        {
            // The integer is cast to WMPPlayState; Stopped resets the preview labels, while Paused
            // and Playing only update m_IsPlayerStop, which LocalRecordDoneExcute and
            // CallBackGetMediUrl read.
            if ((WMPPlayState)status == WMPPlayState.wmppsStopped)
            {
                m_IsPlayerStop = true;
                if (m_MediaFileListModel == null)
                {
                    if (IsLocalRecordPlaying)
                    {
                        IsLocalRecordPlaying = false;
                    }
                    // The preview flag is cleared before the "预览" label is written, since the
                    // setter would otherwise leave "继续".
                    IsCloudRadioPreview = false;
                    CloudRadioPreviewStr = "预览";

                    LocalRecordPlayStr = "预览";
                    LocalRecordMediaDurationStr = "00:00";
                    MediaDurationStr = $"{"00:00"} | {m_InputPlayDuartion.ToString("mm:ss")}";
                }
                else
                {
                    // Detail mode resets the played time to DateTime.MinValue, so the label shows
                    // "00:00 | total".
                    this.m_PlayingDuartion = DateTime.MinValue;

                    if (IsCloudRadioPreview)
                    {
                        IsCloudRadioPreview = false;
                    }
                    CloudRadioPreviewStr = "预览";
                    MediaDurationStr = $"{m_PlayingDuartion.ToString("mm:ss")} | {m_InputPlayDuartion.ToString("mm:ss")}";

                }

            }
            else if ((WMPPlayState)status == WMPPlayState.wmppsPaused)
            {
                m_IsPlayerStop = true;
            }
            else if ((WMPPlayState)status == WMPPlayState.wmppsPlaying)
            {
                m_IsPlayerStop = false;
            }
        }



        /// <summary>
        /// 每次选中后，初始化所有UI控件
        /// </summary>
        private void InitControl()
        {
            // The player is stopped first so no playback from the previous source continues into
            // the new one.
            if (m_cloudRadioPlayer.player.playState == WMPPlayState.wmppsPlaying || m_cloudRadioPlayer.player.playState == WMPPlayState.wmppsPaused)
            {
                m_cloudRadioPlayer.player.stop();
            }

            // Temporary paths are cleared without deleting the files; each submit later creates
            // new ones.
            m_LocalFilePath = string.Empty;
            m_CopyFilePath = string.Empty;
            m_EncondingCopyFilePath = string.Empty;

            m_IsPlayerStop = true;
            m_IsStartRecord = true;
            m_IsFirstTimeClickPreViewRecord = true;

            ChooseFileBtnStr = "点击上传音频文件";
            MediaDurationStr = "";
            IsCloudRadioPreview = false;
            CloudRadioPreviewStr = "预览";

            IsLocalRecording = false;
            LocalRecordingStr = "开始";

            IsLocalRecordPlaying = false;
            LocalRecordPlayStr = "预览";

            IsLocalRecordRecordVisiable = Visibility.Visible;
            IsLocalRecordPlayVisiable = Visibility.Collapsed;

            BorderBrushColor = "#454757";

            CloudRadioTipStr = "";
            LocalRecordMediaDurationStr = "0:00";
            PlayTotalTime = "05:00";
            IsCloudRadioLocalRecordEnable = false;
            IsCloudRadioLocalRecordDone = false;
            CloudRadioLocalRecordDoneStr = "完成";

            IsShowLocalRecord = Visibility.Visible;
            IsSubmitBtnEnable = true;
            // Defaults for text-to-speech: female voice and normal speed, with empty text and a
            // zero counter.
            IsWoman = true;
            IsMan = false;
            IsSpeedNormal = true;
            PlayText = "";
            StringCount = "0/2000";
            IsSupportAudition = Visibility.Collapsed;
            // The shared timer is stopped last so no tick updates the labels that were just reset.
            m_LoaclRecordTimer.Change(Timeout.Infinite, m_TimerSpan);
        }

        #endregion
    }
}
