/*
 * Backs the settings window: when the window loads it copies stored options from the static
 * SaveSettingData into bindable properties, view commands edit them, and they are written back and
 * saved when the window closes. Message-push options are fetched from and posted to the server
 * through HttpMgr. The replies reach handlers that the constructor registers on EventMgr and that
 * Window_Closing removes. Skin, decoder, live-background and start-up-background choices are saved
 * at once and broadcast through EventMgr. A channel code leads to a resource request, a zip
 * download into the ChannelImages folder, a path check on every entry and then extraction, with
 * static delegates notifying other code of channel and app-name changes.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using DrareTra;
using DrareTra.DownLoad;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Net;
using CyveNo.SaveData;
using CyveNo.Views;
using CyveNo.Views.MessageSend.VM;
using CyveNo.Views.SettingPage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ICSharpCode.SharpZipLib.Zip;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// Every property setter except IsHardDecoder raises OnPropertyChanged, so bound controls
    /// follow changes made here and in the server callbacks.
    /// </summary>
    public class SettingWindowVM : ViewModelBase
    {
        #region Property and Field and constructor
        /// <summary>
        /// Both delegates are static fields, so every SettingWindowVM instance shares one
        /// invocation list. channelChangeDelegate is invoked with null after a channel package is
        /// extracted. appnameDelegate receives the new name and logo once the sensitive-word check
        /// accepts them.
        /// </summary>
        public delegate void ChannelChangeDelegate(object obj);      //渠道变更代理
        public static ChannelChangeDelegate channelChangeDelegate;
        public delegate void AppnameDelegate(string name,LogoEnum logoEnum);      //应用名称变更代理
        public static AppnameDelegate appnameDelegate;

        /// <summary>
        /// SetChooseDateTime runs first, so the hour, minute and second lists are filled before the
        /// view binds. The four EventMgr listeners added here route HTTP replies to the CallBack
        /// methods by message ID. Window_Closing removes the same four handlers. Each command wraps
        /// one private Excute method.
        /// </summary>
        public SettingWindowVM()
        {
            SetChooseDateTime();
            EventMgr.AddListener(S_GetMsgPushConfig._ID, CallBackGetMsgPushConfig);
            EventMgr.AddListener(S_GetResourceByChannelId._ID, CallBackGetResourceByChannelId);
            EventMgr.AddListener(S_SetMsgPushConfig._ID, CallBackMsgPushConfig);
            EventMgr.AddListener(S_SensitiveWordCheck._ID, CallBackSensitiveWordCheck);

            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            CheckUpdaterCmd = new CommandBase(CheckUpdaterExcute);
            CheckChannelCmd = new CommandBase(CheckChannelExcute);
            UpdateAppNameCmd = new CommandBase(UpdateAppNameExcute);
            ChooseFilePathCmd = new CommandBase(ChooseFilePathExcute);
            PatrolIntervalSelectionChangedCmd = new CommandBase(PatrolIntervalSelectionChangedExcute);
            PatrolTimesSelectionChangedCmd = new CommandBase(PatrolTimesSelectionChangedExcute);
            ChooseColorStyleCmd = new CommandBase(ChooseColorStyleExcute);
            SelectionChangedCmd = new CommandBase(SelectionChangedExcute);
            MsgAplyCommand = new CommandBase(MsgAplyExcute);
            NotifyFreqCommand = new CommandBase(NotifyFreqExcute);
            NotifyMsgTypeCommand = new CommandBase(NotifyMsgTypeExcute);
            SwitchCommand = new CommandBase(SwitchExcute);
            MsgCheckedDisturbCommand = new CommandBase(MsgCheckedDisturbExcute);
            MsgCheckedSoundCommand = new CommandBase(MsgCheckedSoundExcute);
            AudioPlayCommand = new CommandBase(AudioPlayExcute);
            IsMsgPushCommand = new CommandBase(IsMsgPushExcute);
            DecoderCmd = new CommandBase(DecoderExcute);

            DefaultLiveBackgroundCmd = new CommandBase(DefaultLiveBackgroundExcute);
            StartUpBackgroundCmd = new CommandBase(StartUpBackgroundExcute);
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        private SaveSettingData saveSettingData = new SaveSettingData();

        /// <summary>
        /// 保存渠道图片的目录
        /// </summary>
        private String pSavePath = AppDomain.CurrentDomain.BaseDirectory + "ChannelImages";
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase CheckChangedCmd { get; set; }
        public CommandBase CheckUpdaterCmd { get; set; }
        /// <summary>
        /// 校验渠道包
        /// </summary>
        public CommandBase CheckChannelCmd { get; set; }

        public CommandBase UpdateAppNameCmd { get; set; }

        public CommandBase ChooseFilePathCmd { get; set; }
        public CommandBase PatrolIntervalSelectionChangedCmd { get; set; }

        public CommandBase PatrolTimesSelectionChangedCmd { get; set; }

        /// <summary>
        /// 是否开启硬件解码器
        /// </summary>
        private bool _isHardDecoder = true;
        /// <summary>
        /// The setter raises no change notification. For this reason PlaySet_Load and Window_Load
        /// call OnPropertyChanged for this property themselves after assigning it. DecoderExcute
        /// copies the value to SaveSettingData whenever the decoder option is toggled.
        /// </summary>
        public bool IsHardDecoder
        {
            get { return _isHardDecoder; }
            set
            {
                _isHardDecoder = value;
            }
        }
        public CommandBase ChooseColorStyleCmd { get; set; }

        public CommandBase SelectionChangedCmd { get; set; }

        //是否是默认直播背景 true=默认；false=特色
        private bool _isDefaultLiveBackground = true;
        /// <summary>
        /// Set from stored data in Window_Load and by DefaultLiveBackgroundExcute, which also saves
        /// it and raises NotifyLiveBackgroundChanged with the new bool.
        /// </summary>
        public bool IsDefaultLiveBackground
        {
            get { return _isDefaultLiveBackground; }
            set
            {
                _isDefaultLiveBackground = value;
                this.OnPropertyChanged(() => IsDefaultLiveBackground);
            }
        }
        private bool _DefaultIndex = true;
        /// <summary>
        /// True corresponds to a stored DefaultIndex of 0 and false to 1. Window_Load converts 0 to
        /// true, and StartUpBackgroundExcute writes true back as 0 and false as 1.
        /// </summary>
        public bool DefaultIndex
        {
            get { return _DefaultIndex; }
            set
            {
                _DefaultIndex = value;
                this.OnPropertyChanged(() => DefaultIndex);
            }
        }

        //消息config
        public CommandBase MsgAplyCommand { get; set; }         //保存设置
        public CommandBase NotifyFreqCommand { get; set; }      //通知频度
        public CommandBase NotifyMsgTypeCommand { get; set; }   //告警类型
        public CommandBase SwitchCommand { get; set; }          //组
        public CommandBase MsgCheckedDisturbCommand { get; set; }       //免打扰
        public CommandBase MsgCheckedSoundCommand { get; set; }        //声音
        public CommandBase AudioPlayCommand { get; set; }       //试听声音
        public CommandBase IsMsgPushCommand { get; set; }       //非免打扰

        public CommandBase DecoderCmd { get; set; }       //解码
        public CommandBase DefaultLiveBackgroundCmd { get; set; }       //默认直播背景

        public CommandBase StartUpBackgroundCmd { get; set; }       //启动应用背景

        Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// Loading indicator shown before each server request (GetMsgNotify, MessagePush,
        /// UpdateAppNameExcute) and collapsed by the matching callback on every exit path,
        /// including exceptions. Each change is guarded by a comparison, so an unchanged value
        /// raises no notification.
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                this.OnPropertyChanged(() => LoadingVisiable);
            }
        }
        /// <summary>
        /// tab页索引 0：基本设置 。1：消息通知
        /// </summary>
        private int _selectTabIndex;
        /// <summary>
        /// Window_Load switches this to 1 for users whose LoginUserModel.roleType is 4.
        /// </summary>
        public int SelectTabIndex
        {
            get { return _selectTabIndex; }
            set
            {
                _selectTabIndex = value;
                this.OnPropertyChanged(() => SelectTabIndex);
            }
        }
        /// <summary>
        /// 是否开启消息通知
        /// </summary>
        private bool _IsMsgPush;
        /// <summary>
        /// Loaded from globalStatus, where 1 means true, by CallBackGetMsgPushConfig. MessagePush
        /// sends it back as "1" or "0", and Window_Closing also copies it into SaveSettingData.
        /// </summary>
        public bool IsMsgPush
        {
            get { return _IsMsgPush; }
            set
            {
                _IsMsgPush = value;
                this.OnPropertyChanged(() => IsMsgPush);
            }
        }
        /// <summary>
        /// 是否开启消息免打扰
        /// </summary>
        private bool _NoDisturb;

        public List<NoticeIntervaDto> _noticeIntervalList = new List<NoticeIntervaDto>();
        /// <summary>
        /// Replaced as a whole by the server's noticeIntervalList on each successful config load.
        /// The new list object is what triggers the change notification.
        /// </summary>
        public List<NoticeIntervaDto> NoticeIntervalList
        {
            get { return _noticeIntervalList; }
            set
            {
                _noticeIntervalList = value;
                this.OnPropertyChanged(() => NoticeIntervalList);
            }
        }

        private List<string> _timeList = new List<string>();
        public List<string> TimeList
        {
            get { return _timeList; }
            set
            {
                _timeList = value;
                this.OnPropertyChanged(() => TimeList);
            }
        }
        /// <summary>
        /// Maps disturbStatus: 1 loads as true and any other value as false. MessagePush sends true
        /// as "1" and false as "2", not "0".
        /// </summary>
        public bool NoDisturb
        {
            get { return _NoDisturb; }
            set
            {
                _NoDisturb = value;
                this.OnPropertyChanged(() => NoDisturb);
            }
        }
        /// <summary>
        /// 是否开启消息通知声音
        /// </summary>
        private bool _HasSound;
        /// <summary>
        /// Maps alertVoiceStatus: 1 loads as true. MessagePush sends it as "1" or "0", and
        /// Window_Closing copies it to SaveSettingData.IsHasSound.
        /// </summary>
        public bool HasSound
        {
            get { return _HasSound; }
            set
            {
                _HasSound = value;
                this.OnPropertyChanged(() => HasSound);
            }
        }
        /// <summary>
        /// 长时段的开始时间
        /// </summary>
        private string _StartLongTime = "21:00:00";

        /// <summary>
        /// 长时段的结束时间
        /// </summary>
        private string _EndLongTime = "09:00:00";


        //开始hour
        private string _StartLongTimeForHour = "09";
        /// <summary>
        /// The six hour, minute and second parts hold two-digit strings that match the TimeName
        /// values in HourList, MinuteList and SecondList. ListBox_SelectionChanged joins them into
        /// StartLongTime and EndLongTime, and CallBackGetMsgPushConfig splits the server times back
        /// into them.
        /// </summary>
        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set
            {
                _StartLongTimeForHour = value;
                this.OnPropertyChanged(() => StartLongTimeForHour);
            }
        }

        //开始minute
        private string _StartLongTimeForMinute = "00";
        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set
            {
                _StartLongTimeForMinute = value;
                this.OnPropertyChanged(() => StartLongTimeForMinute);
            }
        }

        //开始second
        private string _StartLongTimeForSecond = "00";
        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set
            {
                _StartLongTimeForSecond = value;
                this.OnPropertyChanged(() => StartLongTimeForSecond);
            }
        }


        //时间表hour
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();

        /// <summary>
        /// The three ObservableCollections are created once and refilled in place by
        /// SetChooseDateTime, so Clear and Add notify the bound list boxes without replacing the
        /// collection.
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get { return _hourlist; }
            set
            {
                _hourlist = value;
                this.OnPropertyChanged(() => HourList);
            }
        }

        //时间表minute
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();

        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get { return _minutelist; }
            set
            {
                _minutelist = value;
                this.OnPropertyChanged(() => MinuteList);
            }
        }

        //时间表second
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();

        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get { return _secondlist; }
            set
            {
                _secondlist = value;
                this.OnPropertyChanged(() => SecondList);
            }
        }



        //结束hour
        private string _EndLongTimeForHour = "21";

        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set
            {
                _EndLongTimeForHour = value;
                this.OnPropertyChanged(() => EndLongTimeForHour);
            }
        }

        //结束minute
        private string _EndLongTimeForMinute = "00";
        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set
            {
                _EndLongTimeForMinute = value;
                this.OnPropertyChanged(() => EndLongTimeForMinute);
            }
        }

        //结束second
        private string _EndLongTimeForSecond = "00";
        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set
            {
                _EndLongTimeForSecond = value;
                this.OnPropertyChanged(() => EndLongTimeForSecond);
            }
        }


        /// <summary>
        /// Holds "HH:mm:ss" text. MessagePush appends ":000" when sending, and
        /// CallBackGetMsgPushConfig keeps only the first eight characters of the reply, so both
        /// directions use the same shape.
        /// </summary>
        public string StartLongTime
        {
            get
            {
                return _StartLongTime;
            }
            set { _StartLongTime = value; this.OnPropertyChanged(() => StartLongTime); }
        }
        public string EndLongTime
        {
            get
            {
                return _EndLongTime;
            }
            set { _EndLongTime = value; this.OnPropertyChanged(() => EndLongTime); }
        }
        /// <summary>
        /// 推送配置的ID
        /// </summary>
        private string _MsgPushId;
        /// <summary>
        /// Server ID of the push configuration, taken from the GetMsgPushConfig reply. MessagePush
        /// sends it as "id" and NotifyFreqExcute passes it to NotifyFreqWindow, so both use the
        /// value from the last successful load, or null before any load.
        /// </summary>
        public string MsgPushId
        {
            get { return _MsgPushId; }
            set
            {
                _MsgPushId = value;
                this.OnPropertyChanged(() => MsgPushId);
            }
        }

        /// <summary>
        /// 是否有消息通知设置权限
        /// </summary>
        private bool _IsHasMsgPush = true;
        /// <summary>
        /// Starts as true and is turned off only in Window_Load, for roleType 4.
        /// </summary>
        public bool IsHasMsgPush
        {
            get { return _IsHasMsgPush; }
            set
            {
                _IsHasMsgPush = value;
                this.OnPropertyChanged(() => IsHasMsgPush);
            }
        }
        /// <summary>
        /// Set by ListBox_SelectionChanged when the user picks a time. While it is true,
        /// GetMsgNotify skips the server reload, so picks not yet sent are not overwritten by
        /// server values. SelectionChangedExcute clears it when any tab other than 消息通知 is
        /// selected.
        /// </summary>
        bool _IsTimeChose;
        /// <summary>
        /// 是否有消息时间段设置
        /// </summary>
        public bool IsTimeChose
        {
            get { return _IsTimeChose; }
            set
            {
                _IsTimeChose = value;
                this.OnPropertyChanged(() => IsTimeChose);
            }
        }
        private bool _IsInstallPathTips;
        /// <summary>
        /// True when the shortened install path text contains a Chinese character; computed once in
        /// Window_Load.
        /// </summary>
        public bool IsInstallPathTips
        {
            get { return _IsInstallPathTips; }
            set
            {
                _IsInstallPathTips = value;
                this.OnPropertyChanged(() => IsInstallPathTips);
            }
        }
        private string _InstallPath;
        /// <summary>
        /// Display text only: it may be cut to 20 characters and end in "...", so it is not a
        /// usable path.
        /// </summary>
        public string InstallPath
        {
            get { return _InstallPath; }
            set
            {
                _InstallPath = value;
                this.OnPropertyChanged(() => InstallPath);
            }
        }

        #endregion

        #region event handle
        /// <summary>
        /// 播放设置页加载：重新读取播放设置
        /// </summary>
        public void PlaySet_Load(object obj)
        {
            // Rereads only the decoder flag from SaveSettingData. The notification is raised by
            // hand because the IsHardDecoder setter raises none.
            IsHardDecoder = SaveSettingData.IsHardDecoder;
            this.OnPropertyChanged(() => IsHardDecoder);
        }

        /// <summary>
        /// Copies the stored options into the bound properties, derives the displayed install path
        /// and syncs the skin radio flags. It then maps the stored patrol labels to combo-box
        /// indices, applies the role restriction and finally requests the message-push config from
        /// the server.
        /// </summary>
        private void Window_Load(object obj)
        {
            #region local Setting data

            SaveSettingData.LoadSettingData();
            SaveSettingData.LoadChannelSettingData();

            //视频最大时长
            VideoMaxDurationMinute = SaveSettingData.VideoMaxDurationMinute;
            // This must follow the VideoMaxDurationMinute assignment, because the setter fills in
            // "10" only when the minutes are still blank. For example, enabled with stored ""
            // becomes "10", while stored "30" stays "30".
            IsVideoMaxDuration = SaveSettingData.IsVideoMaxDuration;
            //抓图编辑
            IsSnapshotEditing = SaveSettingData.IsSnapshotEditing;

            //抓图显示子窗口
            IsSnapshotShowWindow = SaveSettingData.IsSnapshotShowWindow;
            //录像文件目录
            VideoFilePath = SaveSettingData.VideoFilePath;
            //抓图文件目录
            SnapshotFilePath = SaveSettingData.SnapshotFilePath;
            //下载文件目录
            DownLoadFilePath = SaveSettingData.DownLoadFilePath;
            //轮训间隔
            PatrolInterval = SaveSettingData.PatrolInterval;
            //轮训次数
            PatrolTimes = SaveSettingData.PatrolTimes;
            //是否限制次数
            IsPatrolTimesLimit = SaveSettingData.IsPatrolTimesLimit;
            //上线提醒
            IsOnlineReminder = SaveSettingData.IsOnlineReminder;
            //下线提醒
            IsOfflineReminder = SaveSettingData.IsOfflineReminder;
            //渠道号
            ChannelNumber = SaveSettingData.ChannelNumber;
            //应用版本
            AppVersion = SaveSettingData.AppVersion;

            IsNetWorkSpeed = SaveSettingData.IsNetWorkSpeed;
            //是否是默认的直播界面背景
            IsDefaultLiveBackground = SaveSettingData.IsDefaultLiveBackground;
            //是否是默认的开始背景
            DefaultIndex = SaveSettingData.DefaultIndex == 0 ? true : false;

            // Example: the base directory "C:\Program Files\Xyz\" loses its trailing separator and
            // becomes "C:\Program Files\Xyz", which is exactly 20 characters, so it is not cut. A
            // longer path keeps its first 20 characters and gains "...", so 23 characters are
            // shown.
            InstallPath = AppDomain.CurrentDomain.BaseDirectory;
            InstallPath = InstallPath.Substring(0, InstallPath.Length - 1);
            if (InstallPath.Length > 20)
            {
                InstallPath = InstallPath.Substring(0, 20);
                InstallPath += "...";
            }
            string pattern = "[\u4e00-\u9fa5]";
            if (Regex.IsMatch(InstallPath.Trim(), pattern))
            {
                IsInstallPathTips = true;
            }
            else
            {
                IsInstallPathTips = false;
            }

            //皮肤设置
            SetConfigSkin();

            //云服务名称设置
            AppName = SaveSettingData.AppName;

            //云服务Logo设置
            AppLogo = SaveSettingData.logoEnum;
            #endregion

            //播放设置
            IsHardDecoder = SaveSettingData.IsHardDecoder;
            this.OnPropertyChanged(() => IsHardDecoder);


            // Converts the stored label to the combo-box index. Any label not listed, including
            // null, falls to index 0, so a stored "45秒" is shown as "10秒" and saved as "10秒" on
            // close.
            switch (PatrolInterval)
            {
                case "10秒":
                    PatrolIntervalIndex = 0;
                    break;
                case "20秒":
                    PatrolIntervalIndex = 1;
                    break;
                case "30秒":
                    PatrolIntervalIndex = 2;
                    break;
                case "40秒":
                    PatrolIntervalIndex = 3;
                    break;
                case "50秒":
                    PatrolIntervalIndex = 4;
                    break;
                case "60秒":
                    PatrolIntervalIndex = 5;
                    break;
                default:
                    PatrolIntervalIndex = 0;
                    break;
            }
            // Same mapping for the patrol count. Index 0 is "无限次", which Window_Closing pairs with
            // IsPatrolTimesLimit set to true.
            switch (PatrolTimes)
            {
                case "无限次":
                    PatrolTimesIndex = 0;
                    break;
                case "20次":
                    PatrolTimesIndex = 1;
                    break;
                case "30次":
                    PatrolTimesIndex = 2;
                    break;
                case "50次":
                    PatrolTimesIndex = 3;
                    break;
                case "100次":
                    PatrolTimesIndex = 4;
                    break;
                default:
                    PatrolTimesIndex = 0;
                    break;
            }

            //业务权限设置
            if (LoginUserModel.roleType == 4)
            {
                // For roleType 4 the message-push setting is disabled and the tab index is moved
                // to 1.
                IsHasMsgPush = false;
                SelectTabIndex = 1;
            }

            // Requests the server config on every window load, unless IsTimeChose is already set.
            GetMsgNotify();
        }


        /// <summary>
        /// Turns the combo indices back into labels, copies the edited options into
        /// SaveSettingData, saves the three setting groups and detaches the four reply handlers.
        /// Options that are saved immediately elsewhere (skin, decoder, backgrounds, app name) are
        /// not copied here.
        /// </summary>
        void Window_Closing(object obj)
        {
            switch (PatrolIntervalIndex)
            {
                case 0:
                    PatrolInterval = "10秒";
                    break;
                case 1:
                    PatrolInterval = "20秒";
                    break;
                case 2:
                    PatrolInterval = "30秒";
                    break;
                case 3:
                    PatrolInterval = "40秒";
                    break;
                case 4:
                    PatrolInterval = "50秒";
                    break;
                case 5:
                    PatrolInterval = "60秒";
                    break;
                default:
                    PatrolInterval = "10秒";
                    break;
            }

            // Index 0 and any unknown index both give "无限次" with IsPatrolTimesLimit true. Each
            // finite count sets it to false, matching PatrolTimesSelectionChangedExcute.
            switch (PatrolTimesIndex)
            {
                case 0:
                    PatrolTimes = "无限次";
                    IsPatrolTimesLimit = true;
                    break;
                case 1:
                    PatrolTimes = "20次";
                    IsPatrolTimesLimit = false;
                    break;
                case 2:
                    PatrolTimes = "30次";
                    IsPatrolTimesLimit = false;
                    break;
                case 3:
                    PatrolTimes = "50次";
                    IsPatrolTimesLimit = false;
                    break;
                case 4:
                    PatrolTimes = "100次";
                    IsPatrolTimesLimit = false;
                    break;
                default:
                    PatrolTimes = "无限次";
                    IsPatrolTimesLimit = true;
                    break;
            }

            SaveSettingData.IsVideoMaxDuration = IsVideoMaxDuration;
            SaveSettingData.IsSnapshotEditing = IsSnapshotEditing;
            SaveSettingData.IsSnapshotShowWindow = IsSnapshotShowWindow;
            // A blank minutes field is saved as "10", the same default the IsVideoMaxDuration
            // setter uses.
            SaveSettingData.VideoMaxDurationMinute = string.IsNullOrWhiteSpace(VideoMaxDurationMinute) ? "10" : VideoMaxDurationMinute;
            SaveSettingData.VideoFilePath = VideoFilePath;
            SaveSettingData.SnapshotFilePath = SnapshotFilePath;
            SaveSettingData.DownLoadFilePath = DownLoadFilePath;

            SaveSettingData.PatrolInterval = PatrolInterval;
            SaveSettingData.PatrolTimes = PatrolTimes;
            SaveSettingData.IsPatrolTimesLimit = IsPatrolTimesLimit;
            SaveSettingData.IsOnlineReminder = IsOnlineReminder;
            SaveSettingData.IsOfflineReminder = IsOfflineReminder;
            SaveSettingData.ChannelNumber = ChannelNumber;
            SaveSettingData.AppVersion = AppVersion;
            SaveSettingData.IsNetWorkSpeed = IsNetWorkSpeed;
            SaveSettingData.IsMsgPush = IsMsgPush;
            SaveSettingData.IsHasSound = HasSound;

            SaveSettingData.SaveSetting();
            SaveSettingData.SaveAppSetting();
            SaveSettingData.SaveChannelSetting();

            // These are the same ID and handler pairs the constructor registered, so after closing
            // this instance no longer receives the four replies through them.
            EventMgr.RemoveListener(S_GetResourceByChannelId._ID, CallBackGetResourceByChannelId);
            EventMgr.RemoveListener(S_SetMsgPushConfig._ID, CallBackMsgPushConfig);
            EventMgr.RemoveListener(S_GetMsgPushConfig._ID, CallBackGetMsgPushConfig);
            EventMgr.RemoveListener(S_SensitiveWordCheck._ID, CallBackSensitiveWordCheck);
        }

        /// <summary>
        /// Branches on the selected tab's header text. The skin tab logs a visit and clears
        /// IsTimeChose. The message tab reloads the push config through GetMsgNotify, which still
        /// honours IsTimeChose. Any other tab clears IsTimeChose. Renaming a header in the view
        /// changes which branch runs.
        /// </summary>
        public void SelectionChangedExcute(object obj)
        {
            TabControl tc = obj as TabControl;
            if (tc != null)
            {
                if ((tc.SelectedItem as TabItem).Header.ToString() == "换肤")
                {
                    TalleViaLogHelper.AddTalleViaLog(snt: null, "70000", "", "pc_more_colour");
                    IsTimeChose = false;
                }
                else if ((tc.SelectedItem as TabItem).Header.ToString() == "消息通知")
                {
                    GetMsgNotify();
                }
                else
                {
                    IsTimeChose = false;
                }
            }
        }

        /// <summary>
        /// Before sending, the three init-load flags are re-armed, so the Checked/Unchecked
        /// commands fired when the reply's values bind do not post the config straight back. The
        /// request carries an empty parameter dictionary. The indicator is shown through a
        /// Background-priority BeginInvoke, so it can appear after the post has been issued.
        /// </summary>
        public void GetMsgNotify()
        {
            TalleViaLogHelper.AddTalleViaLog(snt: null, "80000", "", "pc_Setting_newsNotice");
            if (!IsTimeChose)
            {
                msgCheckedDisturbInitLoad = true;
                isMsgPushInitLoad = true;
                isCheckedSoundInitLoad = true;
                Dictionary<string, string> pReq = new Dictionary<string, string>();
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("切消息通知tab菊花", () =>
                {
                    if (LoadingVisiable != Visibility.Visible)
                    {
                        LoadingVisiable = Visibility.Visible;
                    }
                }, DispatcherPriority.Background);
                HttpMgr.SendPost(S_GetMsgPushConfig._ID, S_GetMsgPushConfig._URL, pReq);
            }
        }


        /// <summary>
        /// Posts the current toggles and times without any init-load guard, unlike the checkbox
        /// handlers below.
        /// </summary>
        private void MsgAplyExcute(object obj)
        {
            MessagePush();
        }

        /// <summary>
        /// Opens the frequency dialog modally with the current config ID; ShowDialog blocks this
        /// handler until the dialog closes.
        /// </summary>
        private void NotifyFreqExcute(object obj)
        {
            NotifyFreqWindow notifyFreqWindow = new NotifyFreqWindow(MsgPushId);
            notifyFreqWindow.ShowDialog();
        }

        private void NotifyMsgTypeExcute(object obj)
        {
            NotifyMsgTypeWindow notifyMsgTypeWindow = new NotifyMsgTypeWindow();
            notifyMsgTypeWindow.ShowDialog();
        }

        private void SwitchExcute(object obj)
        {
            GroupSwitchSettingWindow groupSwitchSettingWindow = new GroupSwitchSettingWindow();
            groupSwitchSettingWindow.ShowDialog();
        }

        /// <summary>
        /// Init-load guard: after GetMsgNotify re-arms it, the command ignores exactly one call,
        /// the one produced by binding the loaded value, and later calls post through MessagePush.
        /// For example, when NoDisturb loads as true after being false, the checkbox fires once and
        /// the flag absorbs it, so the user's next click posts.
        /// </summary>
        private bool msgCheckedDisturbInitLoad = true;
        private void MsgCheckedDisturbExcute(object obj)
        {
            if (msgCheckedDisturbInitLoad)
            {
                msgCheckedDisturbInitLoad = false;
                return;
            }
            MessagePush();
        }

        private bool isCheckedSoundInitLoad = true;
        /// <summary>
        /// Same guard pattern as the disturb handler. SaveSettingData.IsHasSound is updated right
        /// after the request is issued, without waiting for the reply, so the local value follows
        /// the checkbox even if the server returns an error code.
        /// </summary>
        private void MsgCheckedSoundExcute(object obj)
        {
            if (isCheckedSoundInitLoad)
            {
                isCheckedSoundInitLoad = false;
                return;
            }
            MessagePush();

            SaveSettingData.IsHasSound = HasSound;
        }

        private void AudioPlayExcute(object obj)
        {
            // Plays the alert sound through the shared MessageBoxBarVM instance so the user can
            // preview it.
            MessageBoxBarVM.GetInstance().PlayingVoice();
        }

        private bool isMsgPushInitLoad = true;
        /// <summary>
        /// Same guard pattern. SaveSettingData.IsMsgPush is updated immediately after the post,
        /// independent of the server's answer.
        /// </summary>
        private void IsMsgPushExcute(object obj)
        {
            if (isMsgPushInitLoad)
            {
                isMsgPushInitLoad = false;
                return;
            }
            MessagePush();

            SaveSettingData.IsMsgPush = IsMsgPush;
        }

        //解码（硬解，软解。默认硬解）
        private void DecoderExcute(object obj)
        {
            // Stores the decoder choice at once with SaveAppSetting and logs the chosen mode. It
            // then raises NotifyRreshVideo with no payload for subscribers that depend on the
            // decoder setting.
            SaveSettingData.IsHardDecoder = IsHardDecoder;
            if (IsHardDecoder)
            {
                TalleViaLogHelper.AddTalleViaLog(snt: null, "140000", "", "pc_Setting_livingSetting_HardDecode");
            }
            else
            {
                TalleViaLogHelper.AddTalleViaLog(snt: null, "140000", "", "pc_Setting_livingSetting_SoftDecode");
            }
            SaveSettingData.SaveAppSetting();
            EventMgr.TriggerEvent(EventId.NotifyRreshVideo, null);
        }

        /// <summary>
        /// Branches on the RadioButton's Name, so the view's names must stay
        /// "radioBtnDefaultBackground" and "radioBtnSpecialBackground". Each branch saves
        /// immediately and broadcasts the new bool. Other names, or an argument that is not a
        /// RadioButton, do nothing, and exceptions are only logged.
        /// </summary>
        private void DefaultLiveBackgroundExcute(object obj)
        {
            try
            {
                RadioButton rbtn = obj as RadioButton;
                if (rbtn != null && rbtn.Name != null)
                {
                    switch (rbtn.Name.ToString())
                    {
                        case "radioBtnDefaultBackground":
                            IsDefaultLiveBackground = true;
                            SaveSettingData.IsDefaultLiveBackground = IsDefaultLiveBackground;
                            SaveSettingData.SaveSetting();
                            EventMgr.TriggerEvent(EventId.NotifyLiveBackgroundChanged, IsDefaultLiveBackground);
                            break;
                        case "radioBtnSpecialBackground":
                            IsDefaultLiveBackground = false;
                            SaveSettingData.IsDefaultLiveBackground = IsDefaultLiveBackground;
                            SaveSettingData.SaveSetting();
                            EventMgr.TriggerEvent(EventId.NotifyLiveBackgroundChanged, IsDefaultLiveBackground);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("DefaultLiveBackgroundExcute Exception：" + ex.ToString());
            }
        }
        /// <summary>
        /// Unlike the live-background handler, the save runs after the switch for any named
        /// RadioButton, so an unrecognised name writes the current DefaultIndex again unchanged.
        /// </summary>
        private void StartUpBackgroundExcute(object obj)
        {
            try
            {
                RadioButton rbtn = obj as RadioButton;
                if (rbtn != null && rbtn.Name != null)
                {
                    switch (rbtn.Name.ToString())
                    {
                        case "radioBtnWorkBackground":
                            DefaultIndex = true;
                            break;
                        case "radioBtnLiveBackground":
                            DefaultIndex = false;
                            break;
                        default:
                            break;
                    }
                    SaveSettingData.DefaultIndex = DefaultIndex == true ? 0 : 1; ;
                    SaveSettingData.SaveSetting();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("DefaultLiveBackgroundExcute Exception：" + ex.ToString());
            }
        }


        /// <summary>
        /// 消息推送设置
        /// </summary>
        public void MessagePush()
        {
            // Example: IsMsgPush true, NoDisturb false, times "21:00:00" and "09:00:00", sound on.
            // This sends globalStatus "1", disturbStatus "2", startTime "21:00:00:000", endTime
            // "09:00:00:000" and alertVoiceStatus "1". The reply goes to CallBackMsgPushConfig,
            // which hides the indicator shown here.
            Dictionary<string, string> pReq = new Dictionary<string, string>();
            pReq.Add("id", MsgPushId);
            pReq.Add("globalStatus", IsMsgPush ? "1" : "0");
            pReq.Add("disturbStatus", NoDisturb ? "1" : "2");
            pReq.Add("startTime", StartLongTime + ":000");
            pReq.Add("endTime", EndLongTime + ":000");
            pReq.Add("alertVoiceStatus", HasSound ? "1" : "0");
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            HttpMgr.SendPost(S_SetMsgPushConfig._ID, S_SetMsgPushConfig._URL, pReq);
        }

        private void PatrolIntervalSelectionChangedExcute(object obj)
        {
            ComboBox cb = obj as ComboBox;
            // Takes the ComboBoxItem's Content text as the label. Window_Closing later overwrites
            // PatrolInterval from PatrolIntervalIndex, so the index binding decides what is
            // finally saved.
            if (cb.SelectedValue != null)
            {
                PatrolInterval = (cb.SelectedValue as ComboBoxItem).Content.ToString();
            }
        }
        private void PatrolTimesSelectionChangedExcute(object obj)
        {
            ComboBox cb = obj as ComboBox;
            PatrolTimes = (cb.SelectedValue as ComboBoxItem).Content.ToString();
            // IsPatrolTimesLimit is true only for "无限次", the same rule Window_Closing applies when
            // mapping the index.
            IsPatrolTimesLimit = PatrolTimes == "无限次" ? true : false;

        }

        //检查应用更新
        private void CheckUpdaterExcute(object obj)
        {
            NetAutoUpdateEyes.CheckAppUpdate(2);
        }

        /// <summary>
        /// 皮肤选择
        /// </summary>
        /// <param name="obj"></param>
        private void ChooseColorStyleExcute(object obj)
        {
            // Branches on the RadioButton's visible Content text. A click on the skin already in
            // use returns at once. Declining the confirmation calls SetConfigSkin, which resets
            // all three radio flags from the skin actually in use, so the clicked button unchecks.
            // On confirmation one flag is set true and the other two false, the skin is written
            // and reread, and three events carry the new style to the cloud radio image, the web
            // view and the navigation.
            try
            {
                RadioButton rbtn = obj as RadioButton;
                if (rbtn != null && rbtn.Content != null)
                {
                    switch (rbtn.Content.ToString())
                    {
                        case "星空灰":
                            if (IsCheckStarryGreyStyle)
                            {
                                return;
                            }
                            if (MessageBox_Ext.Show("是否要将界面调整为星空灰皮肤？", "更换皮肤", MessageBox_ExtButton.OKCancel).Value == false)
                            {
                                SetConfigSkin();
                                return;
                            }
                            TalleViaLogHelper.AddTalleViaLog(snt: null, "70000", "", "pc_more_colour_grey");
                            IsCheckStarryGreyStyle = true;
                            IsCheckTelecomBlueStyle = false;
                            IsCheckChineseRedStyle = false;
                            SkinHelper.WriteSkinResource(SkinThemeStyle.StarryGreyStyle);
                            SkinHelper.ReadSkinResource();
                            EventMgr.TriggerEvent(EventId.NotifyChangeCloudRadioImg, obj);
                            EventMgr.TriggerEvent(EventId.NotifyWebWiewSetStyle, "StarryGreyStyle");
                            EventMgr.TriggerEvent(EventId.NotifyNavigationStyleChanged, SkinThemeStyle.StarryGreyStyle.ToString());
                            break;
                        case "电信蓝":
                            if (IsCheckTelecomBlueStyle)
                            {
                                return;
                            }
                            if (MessageBox_Ext.Show("是否要将界面调整为电信蓝？", "更换皮肤", MessageBox_ExtButton.OKCancel).Value == false)
                            {
                                SetConfigSkin();
                                return;
                            }
                            TalleViaLogHelper.AddTalleViaLog(snt: null, "70000", "", "pc_more_colour_blue");
                            IsCheckStarryGreyStyle = false;
                            IsCheckTelecomBlueStyle = true;
                            IsCheckChineseRedStyle = false;
                            SkinHelper.WriteSkinResource(SkinThemeStyle.TelecomBlueStyle);
                            SkinHelper.ReadSkinResource();
                            EventMgr.TriggerEvent(EventId.NotifyChangeCloudRadioImg, obj);
                            EventMgr.TriggerEvent(EventId.NotifyWebWiewSetStyle, "TelecomBlueStyle");
                            EventMgr.TriggerEvent(EventId.NotifyNavigationStyleChanged, SkinThemeStyle.TelecomBlueStyle.ToString());
                            break;
                        case "中国红":
                            if (IsCheckChineseRedStyle)
                            {
                                return;
                            }
                            if (MessageBox_Ext.Show("是否要将界面调整为中国红？", "更换皮肤", MessageBox_ExtButton.OKCancel).Value == false)
                            {
                                SetConfigSkin();
                                return;
                            }
                            TalleViaLogHelper.AddTalleViaLog(snt: null, "70000", "", "pc_more_colour_red");
                            IsCheckStarryGreyStyle = false;
                            IsCheckTelecomBlueStyle = false;
                            IsCheckChineseRedStyle = true;
                            SkinHelper.WriteSkinResource(SkinThemeStyle.ChineseRedStyle);
                            SkinHelper.ReadSkinResource();
                            EventMgr.TriggerEvent(EventId.NotifyChangeCloudRadioImg, obj);
                            EventMgr.TriggerEvent(EventId.NotifyWebWiewSetStyle, "ChineseRedStyle");
                            EventMgr.TriggerEvent(EventId.NotifyNavigationStyleChanged, SkinThemeStyle.ChineseRedStyle.ToString());
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while switching is logged and the user is told to restart the
                // program; the radio flags are left as they were at the point of failure.
                LogHelper.WriteLog("换肤过程发生异常！" + ex.ToString());
                MessageBox_Ext.Show("换肤过程发生异常，请退出程序后重试！");
                return;
            }
        }

        /// <summary>
        /// 设置皮肤
        /// </summary>
        private void SetConfigSkin()
        {
            // Sets exactly one of the three radio flags from SkinHelper's current style name. An
            // unrecognised or null name falls back to telecom blue, the same result as the telecom
            // blue branch.
            var skinStyle = SkinHelper.GetCurrentSkinStyle();
            if (skinStyle == SkinThemeStyle.ChineseRedStyle.ToString())
            {
                IsCheckChineseRedStyle = true;
                IsCheckStarryGreyStyle = false;
                IsCheckTelecomBlueStyle = false;
            }
            else if (skinStyle == SkinThemeStyle.StarryGreyStyle.ToString())
            {
                IsCheckChineseRedStyle = false;
                IsCheckStarryGreyStyle = true;
                IsCheckTelecomBlueStyle = false;
            }
            else if (skinStyle == SkinThemeStyle.TelecomBlueStyle.ToString())
            {
                IsCheckChineseRedStyle = false;
                IsCheckStarryGreyStyle = false;
                IsCheckTelecomBlueStyle = true;
            }
            else
            {
                IsCheckChineseRedStyle = false;
                IsCheckStarryGreyStyle = false;
                IsCheckTelecomBlueStyle = true;
            }
        }

        /// <summary>
        /// 重启应用，并退出登录
        /// </summary>
        private void ReStartAppAndLoginOut()
        {
            // Sets the static LoginWindow.isOutLogin flag and rereads the skin resources.
            LoginWindow.isOutLogin = true;
            SkinHelper.ReadSkinResource();
        }

        /// <summary>
        /// 検査渠道包动作（点击）
        /// </summary>
        /// <param name="obj"></param>
        private void CheckChannelExcute(object obj)
        {
            // ChannelNumber is copied into SaveSettingData before validation, so the stored value
            // follows the text box even when the code is rejected. Both the zip path and the
            // extraction folder are built from the raw code and must resolve inside ChannelImages.
            // For example, "abc" passes, while "..\abc" resolves beside ChannelImages and is
            // refused. Prompts use Dispatcher.Invoke at Send priority, so they run synchronously
            // on the UI thread.
            SaveSettingData.ChannelNumber = ChannelNumber;
            if (SaveSettingData.ChannelNumber == null || SaveSettingData.ChannelNumber == "")
            {
                Application.Current.Dispatcher.Invoke(
                new Action(() =>
                {
                    MessageBox_Ext.Show("请先输入渠道码");
                }), DispatcherPriority.Send);
                return;
            }
            if (!IsInsideChannelFolder(pSavePath + "\\" + ChannelNumber + ".zip")
                || !IsInsideChannelFolder(pSavePath + "\\" + ChannelNumber))
            {
                Application.Current.Dispatcher.Invoke(
                new Action(() =>
                {
                    MessageBox_Ext.Show("渠道码不正确，请重新输入。");
                }), DispatcherPriority.Send);
                return;
            }
            Dictionary<String, String> pReq = new Dictionary<string, string>();
            pReq.Add("channelId", ChannelNumber);
            // Continues in CallBackGetResourceByChannelId, which receives the package URL for this
            // code.
            HttpMgr.SendPost(S_GetResourceByChannelId._ID, S_GetResourceByChannelId._URL, pReq);
        }

        private void UpdateAppNameExcute(object obj)
        {
            // The trimmed name is written back to AppName before the blank check, so "  abc "
            // becomes "abc" in the text box. The name is not stored here.
            // CallBackSensitiveWordCheck stores it, together with the current logo, only when the
            // server accepts the word.
            TalleViaLogHelper.AddTalleViaLog(snt: null, "140000", "", "pc_Setting_changeName_OKbtn");
            AppName = AppName.Trim();
            if (string.IsNullOrWhiteSpace(AppName))
            {
                MessageBox_Ext.Show("名称为空!");
                return;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("word", AppName);

            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }

            HttpMgr.SendPost(S_SensitiveWordCheck._ID, S_SensitiveWordCheck._URL, dic);
        }

        #endregion

        #region Help method
        /// <summary>
        /// Runs when the channel request returns. On code 0 it creates ChannelImages if absent,
        /// rechecks the paths and starts downloading pResult.url to "&lt;code&gt;.zip", with
        /// completion handled by CallBackDownLoadCompleted. Any other code shows the server message
        /// followed by the wrong-code prompt.
        /// </summary>
        private void CallBackGetResourceByChannelId(object pArg)
        {
            // A null reply, or one whose ToString is blank, is dropped without any message to the
            // user.
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            S_GetResourceByChannelId pResult = pArg as S_GetResourceByChannelId;

            pResult.at = 3;
            TalleViaLogHelper.AddTalleViaLog(pResult, "80000", S_GetResourceByChannelId._URL, "");
            if (pResult != null && pResult.code == 0)
            {
                if (!Directory.Exists(pSavePath))
                {
                    Directory.CreateDirectory(pSavePath);
                }
                // The paths are rebuilt from the ChannelNumber property at the time the reply
                // arrives, and must again resolve inside ChannelImages before any download starts.
                String saveFilePath = pSavePath + "\\" + ChannelNumber + ".zip";
                if (!IsInsideChannelFolder(saveFilePath) || !IsInsideChannelFolder(pSavePath + "\\" + ChannelNumber))
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("提示渠道码输入不正确", () =>
                    {
                        MessageBox_Ext.Show("渠道码不正确，请重新输入。");
                    });
                    return;
                }
                // A return of 0 is logged as a failed start. The URL passes through
                // LogHelper.RetEncrptMsg before it is written to the log, and the user sees no
                // prompt in that case.
                var result = DownLoadMgr.CreateAndStartDownLoad(pResult.url, saveFilePath, null, CallBackDownLoadProgress, CallBackDownLoadCompleted);
                if (result == 0)
                {
                    LogHelper.WriteLog("发起下载失败：" + LogHelper.RetEncrptMsg(pResult.url));
                }
            }
            else
            {
                NetDataCommon.ShowNetMsg(pResult);
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("提示渠道码输入不正确", () =>
                {
                    MessageBox_Ext.Show("渠道码不正确，请重新输入。");
                });
            }
        }

        /// <summary>
        /// Applies the server config to the bound properties. Times arrive like "21:30:15:000":
        /// Substring(0,8) gives "21:30:15", and offsets 0, 3 and 6 give "21", "30" and "15" for the
        /// list-box parts. The three toggles' previous values are captured first so the init-load
        /// flags can be compared afterwards. The indicator is collapsed on the error, success and
        /// exception paths alike.
        /// </summary>
        private void CallBackGetMsgPushConfig(object pArg)
        {
            try
            {
                S_GetMsgPushConfig pResult = pArg as S_GetMsgPushConfig;
                if (pResult.code != 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取消息通知数据菊花", () =>
                    {
                        if (LoadingVisiable != Visibility.Collapsed)
                        {
                            LoadingVisiable = Visibility.Collapsed;
                        }
                    }, DispatcherPriority.Background);

                    NetDataCommon.ShowNetMsg(pResult);
                    return;
                }
                if (pResult.data != null)
                {
                    MsgPushId = pResult.data.id;
                    bool _isMsgPush = IsMsgPush, _noDisturb = NoDisturb, _hasSound = HasSound;
                    IsMsgPush = pResult.data.globalStatus == 1 ? true : false;
                    NoDisturb = pResult.data.disturbStatus == 1 ? true : false;
                    //注意这里去掉了时间中的毫秒
                    StartLongTime = pResult.data.startTime.Substring(0, 8);
                    EndLongTime = pResult.data.endTime.Substring(0, 8);

                    StartLongTimeForHour = pResult.data.startTime.Substring(0, 2);
                    StartLongTimeForMinute = pResult.data.startTime.Substring(3, 2);
                    StartLongTimeForSecond = pResult.data.startTime.Substring(6, 2);
                    EndLongTimeForHour = pResult.data.endTime.Substring(0, 2);
                    EndLongTimeForMinute = pResult.data.endTime.Substring(3, 2);
                    EndLongTimeForSecond = pResult.data.endTime.Substring(6, 2);

                    NoticeIntervalList = pResult.data.noticeIntervalList;
                    HasSound = pResult.data.alertVoiceStatus == 1 ? true : false;
                    // The init-load flags swallow the first Checked/Unchecked command that comes
                    // from binding the loaded values. When a value loads unchanged, no toggle event
                    // fires, so the flag is cleared now; otherwise the user's first real click
                    // would be ignored.
                    if (NoDisturb == _noDisturb)
                    {
                        msgCheckedDisturbInitLoad = false;
                    }
                    if (IsMsgPush == _isMsgPush)
                    {
                        isMsgPushInitLoad = false;
                    }
                    if (HasSound == _hasSound)
                    {
                        isCheckedSoundInitLoad = false;
                    }
                }
                else
                {
                    // With data null nothing is applied and the three init-load flags stay armed,
                    // so each checkbox still ignores its next command.
                    LogHelper.WriteLog("getAlertUserConfAttr接口返回的data对象为null");
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取消息通知数据菊花", () =>
                {
                    if (LoadingVisiable != Visibility.Collapsed)
                    {
                        LoadingVisiable = Visibility.Collapsed;
                    }
                }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                // Times shorter than eight characters make Substring throw and land here. The
                // indicator is hidden and the exception text is shown, while properties assigned
                // before the throw keep their new values.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取消息通知数据菊花", () =>
                {
                    if (LoadingVisiable != Visibility.Collapsed)
                    {
                        LoadingVisiable = Visibility.Collapsed;
                    }
                }, DispatcherPriority.Background);
                MessageBox_Ext.Show("获取消息告警数据异常！" + ex.Message);
            }

        }

        /// <summary>
        /// On code 0 it calls SaveSettingData.SaveSetting, confirms success to the user and then
        /// hides the indicator. A non-zero code hides the indicator and shows the server message,
        /// and an exception hides it and shows the error text.
        /// </summary>
        private void CallBackMsgPushConfig(object pArg)
        {
            try
            {
                S_SetMsgPushConfig pResult = pArg as S_SetMsgPushConfig;
                if (pResult.code != 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("推送设置接口菊花", () =>
                    {
                        if (LoadingVisiable != Visibility.Collapsed)
                        {
                            LoadingVisiable = Visibility.Collapsed;
                        }
                    }, DispatcherPriority.Background);
                    NetDataCommon.ShowNetMsg(pResult);
                    return;
                }
                SaveSettingData.SaveSetting();
                MessageBox_Ext.Show("设置成功");
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("推送设置接口菊花", () =>
                {
                    if (LoadingVisiable != Visibility.Collapsed)
                    {
                        LoadingVisiable = Visibility.Collapsed;
                    }
                }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("推送设置接口菊花", () =>
                {
                    if (LoadingVisiable != Visibility.Collapsed)
                    {
                        LoadingVisiable = Visibility.Collapsed;
                    }
                }, DispatcherPriority.Background);
                MessageBox_Ext.Show("设置消息通知数据异常！" + ex.Message);
            }
        }

        private void CallBackSensitiveWordCheck(object pArg)
        {
            // The indicator is hidden first, before any early return, so every reply clears it,
            // including null or blank ones.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("敏感词校验菊花", () =>
            {
                if (LoadingVisiable != Visibility.Collapsed)
                {
                    LoadingVisiable = Visibility.Collapsed;
                }
            }, DispatcherPriority.Background);
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            S_SensitiveWordCheck pResult = pArg as S_SensitiveWordCheck;

            if (pResult != null && pResult.code == 0)
            {
                // A data value of 1 means the name passes. Null becomes 2 through ?? and is
                // rejected like every other value.
                if ((pResult.data ?? 2) != 1)
                {
                    MessageBox_Ext.Show("存在敏感词，请重新输入");
                }
                else
                {
                    // On acceptance the name and logo go into SaveSettingData, appnameDelegate
                    // informs its listeners, and both the setting and app-setting groups are
                    // saved.
                    SaveSettingData.AppName = AppName;
                    SaveSettingData.logoEnum = AppLogo;
                    appnameDelegate(AppName,AppLogo);

                    SaveSettingData.SaveSetting();
                    SaveSettingData.SaveAppSetting();
                }
            }
            else
            {
                NetDataCommon.ShowNetMsg(pResult);
            }
        }
        /// <summary>
        /// 渠道包下载进度的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pEvent"></param>
        public void CallBackDownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
        {
        }


        /// <summary>
        /// 渠道包文件下载完成的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pEvent"></param>
        private void CallBackDownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent)
        {
            // The body runs through AsyncExecuteAppUIInvoke, so the prompts and the extraction
            // happen on the UI thread. A cancelled or failed download stops with a message.
            // Otherwise the paths are checked again, the zip must exist, the target folder is
            // created and every entry is checked before FastZip extracts. Any exception, including
            // the InvalidDataException from the entry check, is logged and reported as a failed
            // download, and channelChangeDelegate is then not called.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("渠道码下载完成", () =>
            {
                if (pEvent.Cancelled || pEvent.Error != null)//如果下载过程中出现错误
                {
                    LogHelper.WriteLog("下载渠道包失败：" + pEvent.Error?.Message);
                    MessageBox_Ext.Show("下载渠道包失败！");
                    return;
                }

                try
                {
                    if (!IsInsideChannelFolder(pSavePath + "\\" + ChannelNumber + ".zip")
                        || !IsInsideChannelFolder(pSavePath + "\\" + ChannelNumber))
                    {
                        MessageBox_Ext.Show("渠道码不正确，请重新输入。");
                        return;
                    }

                    // The zip's existence is checked before the folder is created, so a missing
                    // file leaves no empty "<code>" folder behind.
                    if (!File.Exists(pSavePath + "\\" + ChannelNumber + ".zip"))
                    {
                        MessageBox_Ext.Show("渠道码验证失败，无法找到渠道包！");
                        return;
                    }

                    if (!Directory.Exists(pSavePath + "\\" + ChannelNumber))
                    {
                        Directory.CreateDirectory(pSavePath + "\\" + ChannelNumber);
                    }

                    // This runs before ExtractZip and throws on the first bad entry, so an archive
                    // with any such entry is rejected before anything is extracted.
                    EnsureZipEntriesInsideFolder(pSavePath + "\\" + ChannelNumber + ".zip", pSavePath + "\\" + ChannelNumber);

                    FastZip fastZipUtilNormal = new FastZip();
                    fastZipUtilNormal.Password = null;//压缩文件时，可以设置密码。如不需要，该行可以不要
                    fastZipUtilNormal.ExtractZip(pSavePath + "\\" + ChannelNumber + ".zip", pSavePath + "\\" + ChannelNumber, "");

                    // Invoked only when it has subscribers and extraction finished without an
                    // exception; the null argument is all it receives.
                    if (channelChangeDelegate != null)
                    {
                        channelChangeDelegate(null);
                    }

                    MessageBox_Ext.Show("渠道码验证成功，更新完成！");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("下载渠道包失败：" + ex.ToString());
                    MessageBox_Ext.Show("下载渠道包失败！");
                }
            });
        }

        /// <summary>
        /// 判断路径是否位于渠道图片目录之内
        /// </summary>
        private bool IsInsideChannelFolder(string path)
        {
            try
            {
                // Both sides go through Path.GetFullPath, which resolves ".." and relative
                // segments. The base gets exactly one trailing backslash, so a sibling such as
                // "ChannelImages2\x" does not match the prefix "ChannelImages\". The comparison
                // ignores case. Any path that GetFullPath rejects, for example one with illegal
                // characters, makes the method return false.
                string basePath = Path.GetFullPath(pSavePath).TrimEnd('\\') + "\\";
                return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 确认压缩包内所有条目都解压到目标目录之内
        /// </summary>
        private static void EnsureZipEntriesInsideFolder(string zipFilePath, string targetDirectory)
        {
            // Opens the archive only to read entry names, and throws InvalidDataException on the
            // first entry whose combined, fully resolved path leaves the target root. Example:
            // with target C:\App\ChannelImages\abc\, the entry "img/a.png" becomes
            // C:\App\ChannelImages\abc\img\a.png and passes, while "../b.png" becomes
            // C:\App\ChannelImages\b.png and throws. Path.Combine with a rooted entry name returns
            // that name alone, which then fails the same prefix test.
            string targetRoot = Path.GetFullPath(targetDirectory).TrimEnd('\\') + "\\";
            using (ZipFile zipFile = new ZipFile(zipFilePath))
            {
                foreach (ZipEntry entry in zipFile)
                {
                    string entryPath = Path.GetFullPath(Path.Combine(targetRoot, entry.Name));
                    if (!entryPath.StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("压缩包条目路径超出目标目录：" + entry.Name);
                    }
                }
            }
        }

        #endregion


        #region 设置页面逻辑

        /// <summary>
        /// The clicked Button's Name picks which of the three path properties seeds the folder
        /// dialog and receives the choice. Names other than ImgVideo, ImgSnapshot and ImgDownLoad
        /// still open the dialog but store nothing. A trailing backslash is cut, so a drive root
        /// "D:\" becomes "D:".
        /// </summary>
        private void ChooseFilePathExcute(object obj)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            Button btn = obj as Button;

            switch (btn.Name)
            {
                case "ImgVideo":
                    dialog.SelectedPath = VideoFilePath;
                    break;
                case "ImgSnapshot":
                    dialog.SelectedPath = SnapshotFilePath;
                    break;
                case "ImgDownLoad":
                    dialog.SelectedPath = DownLoadFilePath;
                    break;
                default:
                    break;

            }
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var path = dialog.SelectedPath;
                if (path.Last() == '\\')
                {
                    path = path.Substring(0, path.LastIndexOf('\\'));
                }
                switch (btn.Name)
                {
                    case "ImgVideo":
                        VideoFilePath = path;
                        break;
                    case "ImgSnapshot":
                        SnapshotFilePath = path;
                        break;
                    case "ImgDownLoad":
                        DownLoadFilePath = path;
                        break;
                    default:
                        break;

                }
            }
        }

        private bool _videoMaxDuration;
        /// <summary>
        /// Turning the limit on while the minutes are blank fills in "10". Turning it off never
        /// clears the minutes.
        /// </summary>
        public bool IsVideoMaxDuration
        {
            get
            {
                return _videoMaxDuration;
            }
            set
            {
                _videoMaxDuration = value;
                if (IsVideoMaxDuration && string.IsNullOrWhiteSpace(VideoMaxDurationMinute))
                {
                    VideoMaxDurationMinute = "10";
                }
                this.OnPropertyChanged(() => IsVideoMaxDuration);

            }
        }
        private bool _SnapshotEditing;
        public bool IsSnapshotEditing
        {
            get
            {
                return _SnapshotEditing;
            }
            set
            {
                _SnapshotEditing = value;
                this.OnPropertyChanged(() => IsSnapshotEditing);

            }
        }


        private bool _SnapshotShowWindow;
        public bool IsSnapshotShowWindow
        {
            get
            {
                return _SnapshotShowWindow;
            }
            set
            {
                _SnapshotShowWindow = value;
                this.OnPropertyChanged(() => IsSnapshotShowWindow);

            }
        }

        private string _VideoMaxDurationMinute;
        public string VideoMaxDurationMinute
        {
            get
            {
                return _VideoMaxDurationMinute;
            }
            set
            {
                _VideoMaxDurationMinute = value;
                this.OnPropertyChanged(() => VideoMaxDurationMinute);

            }
        }
        private string _videoFilePath;
        public string VideoFilePath
        {
            get
            {
                return _videoFilePath;
            }
            set
            {
                _videoFilePath = value;
                this.OnPropertyChanged(() => VideoFilePath);

            }
        }
        private string _SnapshotFilePath;
        public string SnapshotFilePath
        {
            get
            {
                return _SnapshotFilePath;
            }
            set
            {
                _SnapshotFilePath = value;
                this.OnPropertyChanged(() => SnapshotFilePath);

            }
        }
        private string _DownLoadFilePath;
        public string DownLoadFilePath
        {
            get
            {
                return _DownLoadFilePath;
            }
            set
            {
                _DownLoadFilePath = value;
                this.OnPropertyChanged(() => DownLoadFilePath);

            }
        }
        private int _PatrolIntervalIndex;
        /// <summary>
        /// This index, not PatrolInterval, is what Window_Closing turns into the saved label: 0
        /// through 5 map to "10秒" through "60秒", and any other value maps to "10秒".
        /// </summary>
        public int PatrolIntervalIndex
        {
            get
            {
                return _PatrolIntervalIndex;
            }
            set
            {
                _PatrolIntervalIndex = value;
                this.OnPropertyChanged(() => PatrolIntervalIndex);

            }
        }

        private string _PatrolInterval;
        public string PatrolInterval
        {
            get
            {
                return _PatrolInterval;
            }
            set
            {
                _PatrolInterval = value;
                this.OnPropertyChanged(() => PatrolInterval);

            }
        }
        private string _PatrolTimes;
        public string PatrolTimes
        {
            get
            {
                return _PatrolTimes;
            }
            set
            {
                _PatrolTimes = value;
                this.OnPropertyChanged(() => PatrolTimes);

            }
        }
        private int _PatrolTimesIndex;
        /// <summary>
        /// On save, 0 becomes "无限次" and 1 to 4 become "20次", "30次", "50次" and "100次"; any other
        /// value becomes "无限次".
        /// </summary>
        public int PatrolTimesIndex
        {
            get
            {
                return _PatrolTimesIndex;
            }
            set
            {
                _PatrolTimesIndex = value;
                this.OnPropertyChanged(() => PatrolTimesIndex);

            }
        }
        private bool _PatrolTimesLimit;
        /// <summary>
        /// True exactly when the count is "无限次", both in PatrolTimesSelectionChangedExcute and in
        /// Window_Closing. Window_Load reads the stored value as is.
        /// </summary>
        public bool IsPatrolTimesLimit
        {
            get
            {
                return _PatrolTimesLimit;
            }
            set
            {
                _PatrolTimesLimit = value;
                this.OnPropertyChanged(() => IsPatrolTimesLimit);

            }
        }
        private bool _OnlineReminder;
        public bool IsOnlineReminder
        {
            get
            {
                return _OnlineReminder;
            }
            set
            {
                _OnlineReminder = value;
                this.OnPropertyChanged(() => IsOnlineReminder);

            }
        }
        private bool _OfflineReminder;
        public bool IsOfflineReminder
        {
            get
            {
                return _OfflineReminder;
            }
            set
            {
                _OfflineReminder = value;
                this.OnPropertyChanged(() => IsOfflineReminder);

            }
        }
        private string _channelNumber;
        /// <summary>
        /// Raw code typed by the user. It becomes both a file name ("&lt;code&gt;.zip") and a
        /// folder name under ChannelImages, which is why every use is preceded by
        /// IsInsideChannelFolder.
        /// </summary>
        public string ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
            set
            {
                _channelNumber = value;
                this.OnPropertyChanged(() => ChannelNumber);

            }
        }
        private string _appVersion;
        public string AppVersion
        {
            get
            {
                return _appVersion;
            }
            set
            {
                _appVersion = value;
                this.OnPropertyChanged(() => AppVersion);

            }
        }

        private string _appName;
        /// <summary>
        /// Edited freely in the view. It reaches SaveSettingData and appnameDelegate only after the
        /// sensitive-word check accepts it.
        /// </summary>
        public string AppName
        {
            get
            {
                return _appName;
            }
            set
            {
                _appName = value;
                this.OnPropertyChanged(() => AppName);
            }
        }

        private LogoEnum _appLogo;
        public LogoEnum AppLogo
        {
            get
            {
                return _appLogo;
            }
            set
            {
                _appLogo = value;
                this.OnPropertyChanged(() => AppLogo);
            }
        }

        private bool _networkSpeed;
        public bool IsNetWorkSpeed
        {
            get
            {
                return _networkSpeed;
            }
            set
            {
                _networkSpeed = value;
                this.OnPropertyChanged(() => IsNetWorkSpeed);

            }
        }


        private bool _isCheckChineseRedStyle;
        /// <summary>
        /// The three IsCheck…Style flags are bound to the skin radio buttons. SetConfigSkin and
        /// ChooseColorStyleExcute keep one of them true and the others false, and
        /// ChooseColorStyleExcute reads them to detect a click on the skin already in use.
        /// </summary>
        public bool IsCheckChineseRedStyle
        {
            get
            {
                return _isCheckChineseRedStyle;
            }
            set
            {
                _isCheckChineseRedStyle = value;
                this.OnPropertyChanged(() => IsCheckChineseRedStyle);
            }
        }
        private bool _isCheckTelecomBlueStyle;
        public bool IsCheckTelecomBlueStyle
        {
            get
            {
                return _isCheckTelecomBlueStyle;
            }
            set
            {
                _isCheckTelecomBlueStyle = value;
                this.OnPropertyChanged(() => IsCheckTelecomBlueStyle);
            }
        }
        private bool _isCheckStarryGreyStyle;
        public bool IsCheckStarryGreyStyle
        {
            get
            {
                return _isCheckStarryGreyStyle;
            }
            set
            {
                _isCheckStarryGreyStyle = value;
                this.OnPropertyChanged(() => IsCheckStarryGreyStyle);
            }
        }
        #endregion
        /// <summary>
        /// 选择器改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The ListBox Name selects which part to update, and the selected item's TimeName
            // replaces it; then both full strings are rebuilt. Example: choosing "22" in startHour
            // with minute and second "00" gives StartLongTime "22:00:00". IsTimeChose is set for
            // any list, so the next GetMsgNotify skips the server reload and keeps this pick until
            // it is posted or another tab clears the flag.
            ListBox lb = sender as ListBox;
            switch (lb.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startSecond":
                    StartLongTimeForSecond = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    EndLongTimeForSecond = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                default:
                    break;
            }
            IsTimeChose = true;
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }
        private void SetChooseDateTime()
        {
            // Fills the lists with zero-padded two-digit labels: 24 hours "00" to "23", and 60
            // minutes and 60 seconds "00" to "59". For example, i = 5 has length 1 and becomes
            // "05". These labels match the two-character slices taken from the server times in
            // CallBackGetMsgPushConfig.
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel model = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                HourList.Add(model);
            }
            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel model = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                MinuteList.Add(model);
            }
            SecondList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel model = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                SecondList.Add(model);
            }
        }
    }
}
