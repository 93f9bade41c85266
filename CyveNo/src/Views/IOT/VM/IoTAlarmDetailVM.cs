/*
 * Backs the IoT alarm detail window. The constructor copies an alert record into bindable
 * properties, picks one linked device as the current one, requests that device's location path and
 * icon, and wires up the commands and the window's Media element. When LoadCmd runs in a video
 * window, a fast player control is created and a stream starts, either from a cached URL or from
 * one requested from the server; every load also requests device detail. The sound commands
 * download the alert's audio file and play it through the window's Media element. Player state
 * callbacks and server replies update the shared UI flags through SetPlayUI.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using CALVOTEC.Views.Controls;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra;
using DrareTra.DownLoad;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.SaveData;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.Views.IOT.Model;
using CyveNo.Views.IOT.Utils;
using CyveNo.Views.MultiLivePlay;
using IModelDataHandle.NetData.CloudEyes.IOT;
using CyveNo.Sdk;

namespace CyveNo.Views.IOT.VM
{
    public class IoTAlarmDetailVM : ViewModels.ViewModelBase
    {
        #region 属性

        private string m_treeType = "-1";

        private string _Icon;

        /// <summary>
                /// 设备图标
                /// </summary>
        public string Icon
        {
            get { return _Icon; }
            set
            {
                _Icon = value;
                OnPropertyChanged(() => Icon);
            }
        }

        private bool isShowIOTSetting;

        /// <summary>
                /// 是否显示IOT设备菜单
                /// </summary>
        public bool IsShowIOTSetting { get { return isShowIOTSetting; } set { isShowIOTSetting = value; OnPropertyChanged(() => IsShowIOTSetting); } }

        private bool isVideoWindow;

        /// <summary>
                /// 是否为视频预览窗口
                /// </summary>
        public bool IsVideoWindow { get { return isVideoWindow; } set { isVideoWindow = value; OnPropertyChanged(() => IsVideoWindow); } }

        /// <summary>
                /// 告警id
                /// </summary>
        private string id;

        private string deviceName;

        /// <summary>
                /// 设备名称
                /// </summary>
        public string DeviceName { get { return deviceName; } set { deviceName = value; OnPropertyChanged(() => DeviceName); } }

        private string deviceCode;

        /// <summary>
                /// 设备编号
                /// </summary>
        public string DeviceCode { get { return deviceCode; } set { deviceCode = value; OnPropertyChanged(() => DeviceCode); } }

        private ImageSource snapImgUrl;

        /// <summary>
                /// 设备抓拍图URL
                /// </summary>
        public ImageSource SnapImgUrl { get { return snapImgUrl; } set { snapImgUrl = value; OnPropertyChanged(() => SnapImgUrl); } }

        private string content;

        /// <summary>
                /// 设备告警内容
                /// </summary>
        public string Content { get { return content; } set { content = value; OnPropertyChanged(() => Content); } }

        private string createTime;

        /// <summary>
                /// 告警时间 yyyy-MM-dd HH:mm:ss
                /// </summary>
        public string CreateTime { get { return createTime; } set { createTime = value; OnPropertyChanged(() => CreateTime); } }

        private ImageSource iotIcon;

        /// <summary>
                /// IOT设备图标
                /// </summary>
        public ImageSource IotIcon { get { return iotIcon; } set { iotIcon = value; OnPropertyChanged(() => IotIcon); } }

        /// <summary>
                /// 设备位置路径
                /// </summary>
        public string deviceTreeLocation;

        /// <summary>
                /// 设备位置路径
                /// </summary>
        public string DeviceTreeLocation { get { return deviceTreeLocation; } set { deviceTreeLocation = value; OnPropertyChanged(() => DeviceTreeLocation); } }

        private string longitude;

        // <summary>
        // 经度 范围：-180度至180度
        // </summary>
        public string Longitude { get { return longitude; } set { longitude = value; OnPropertyChanged(() => Longitude); } }

        private string latitude;

        /// <summary>
        /// 纬度 范围：-90度至90度
        /// </summary>
        public string Latitude { get { return latitude; } set { latitude = value; OnPropertyChanged(() => Latitude); } }

        private bool onlineStatus;

        /// <summary>
                /// 是否在线，在线：true，离线：false
                /// </summary>
        public bool OnlineStatus
        {
            get { return onlineStatus; }
            set
            {
                // OnlineStatusStr has no backing field, so this setter also raises its change.
                // Without the second notification, the bound label would keep showing the old
                // online or offline text.
                onlineStatus = value; OnPropertyChanged(() => OnlineStatus);
                OnPropertyChanged(() => OnlineStatusStr);
            }
        }

        public string OnlineStatusStr
        {
            get
            {
                return OnlineStatus == true ? "在线" : "离线";
            }
        }
        private string deviceModel;

        /// <summary>
                /// 设备型号
                /// </summary>
        public string DeviceModel { get { return deviceModel; } set { deviceModel = value; OnPropertyChanged(() => DeviceModel); } }

        private string deviceType;

        /// <summary>
                /// 设备类型
                /// </summary>
        public string DeviceType { get { return deviceType; } set { deviceType = value; OnPropertyChanged(() => DeviceType); } }

        private string ctei;

        /// <summary>
                /// 国标编号
                /// </summary>
        public string Ctei { get { return ctei; } set { ctei = value; OnPropertyChanged(() => Ctei); } }

        private string _MAC1 = "";
        public string MAC1
        {
            get { return _MAC1; }
            set
            {
                _MAC1 = value;
                OnPropertyChanged(() => MAC1);
            }
        }

        private string _MAC2 = "";
        public string MAC2
        {
            get { return _MAC2; }
            set
            {
                _MAC2 = value;
                OnPropertyChanged(() => MAC2);
            }
        }

        public string TreeType
        {
            get
            {
                return m_treeType;
            }
            set
            {
                m_treeType = value;
                OnPropertyChanged(() => TreeType);
            }
        }

        private string imei;
        /// <summary>
                /// 设备IMEI
                /// </summary>
        public string Imei { get { return imei; } set { imei = value; OnPropertyChanged(() => Imei); } }

        /// <summary>
        /// Starts as an empty instance, so its flags can be set without a null check.
        /// FillinMsDeviceInfo sets them from the alert text, and the device detail reply later
        /// overwrites IsMsDevice.
        /// </summary>
        private MsDeviceInfo _MsDevice = new MsDeviceInfo();

        /// <summary>
                /// 毫米波设备信息
                /// </summary>
        public MsDeviceInfo MsDevice
        {
            get { return _MsDevice; }
            set
            {
                _MsDevice = value;
                OnPropertyChanged(() => MsDevice);
            }
        }

        /// <summary>
        /// FillinBullyInfo fills this object in place. The sound commands read SoundFileUrl and
        /// KeyWord from it.
        /// </summary>
        private BullyInfo _BullyInfo = new BullyInfo();

        /// <summary>
                /// 校园霸凌数据对象
                /// </summary>
        public BullyInfo BullyInfo
        {
            get { return _BullyInfo; }
            set
            {
                _BullyInfo = value;
                OnPropertyChanged(() => BullyInfo);
            }
        }

        /// <summary>
        /// The linked device chosen in the constructor. It is removed from FriendDeviceInfoList,
        /// and the full-path reply updates it only while its device code still matches.
        /// </summary>
        private FriendDeviceInfoVM currentDeviceInfo;

        /// <summary>
                /// 当前选中的设备信息
                /// </summary>
        public FriendDeviceInfoVM CurrentDeviceInfo
        {
            get { return currentDeviceInfo; }
            set { currentDeviceInfo = value; OnPropertyChanged(() => CurrentDeviceInfo); }
        }

        private bool isReletedIOT;

        /// <summary>
                /// 是否关联IOT设备，默认false
                /// </summary>
        public bool IsReleatedIOT { get { return isReletedIOT; } set { isReletedIOT = value; OnPropertyChanged(() => IsReleatedIOT); } }

        private int relCount;

        /// <summary>
                /// 关联设备数量
                /// </summary>
        public int RelCount { get { return relCount; } set { relCount = value; OnPropertyChanged(() => RelCount); } }

        /// <summary>
        /// Once the constructor has made its choice, this holds the linked devices other than
        /// CurrentDeviceInfo. Preview, LoadData and PlayUrl search it by device code.
        /// </summary>
        private ObservableCollection<FriendDeviceInfoVM> friendDeviceInfoList = new ObservableCollection<FriendDeviceInfoVM>();

        /// <summary>
                /// 关联设备列表
                /// </summary>
        public ObservableCollection<FriendDeviceInfoVM> FriendDeviceInfoList
        {
            get
            {
                return friendDeviceInfoList;
            }
            set
            {
                friendDeviceInfoList = value;
                OnPropertyChanged(() => FriendDeviceInfoList);
            }
        }

        /// <summary>
        /// The owning window. The constructor subscribes to its Media element right away, so it
        /// must be non-null. The player code places the fast player control in its grPlayer
        /// element.
        /// </summary>
        private IOTAlarmDetailWindow m_window;

        /// <summary>
                /// 声音播放状态，0：播放 1： ； 2：继续 ； 3：暂停
                /// </summary>
        private int _SoundStatus;

        public int SoundStatus
        {
            get
            {
                return _SoundStatus;
            }
            set
            {
                _SoundStatus = value;
                // Values 2 and 3 both select the playing text, so a clip paused by OnSoundPauseCmd
                // (3) still shows it. The value 0, set on start, on failure and at media end,
                // selects the finished text.
                if (_SoundStatus == 3 || _SoundStatus == 2)
                {
                    SoundTips = "播放中...";
                }
                else
                {
                    SoundTips = "录制已完成";
                }
                OnPropertyChanged(() => SoundStatus);
            }
        }

        /// <summary>
                /// 声音播放提示文字 播放中... 录制已完成
                /// </summary>
        private string _SoundTips = "录制已完成";

        public string SoundTips
        {
            get
            {
                return _SoundTips;
            }
            set
            {
                _SoundTips = value;
                OnPropertyChanged(() => SoundTips);
            }
        }

        /// <summary>
        /// Replaced by the constructor's message argument. FillinBullyInfo reads MsgType, PlayUrl
        /// and DeviceCode from it.
        /// </summary>
        private MsgMoveModel detailModel = new MsgMoveModel();
        /// <summary>
        /// Device code used for the live stream request. In this class it is set only for bully
        /// alarms in a video window, and LoadData requests a URL only when it is non-blank.
        /// </summary>
        private string freDeviceCode;
        public string FreDeviceCode
        {
            get { return freDeviceCode; }
            set { freDeviceCode = value; OnPropertyChanged(() => FreDeviceCode); }
        }
        /// <summary>
        /// Cached stream URL, filled from the message's PlayUrl or from the live URL reply. Once it
        /// is set, LoadData (and so RefreshCmd) replays it instead of asking the server again.
        /// </summary>
        string currentUrl = string.Empty;
        /// <summary>
        /// Player control hosted in the window. FillinBullyInfo and Init each build a new instance
        /// and make it the grPlayer child. While it is null, PlayUrl only logs, and Pause and
        /// Dispose do nothing.
        /// </summary>
        CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer> m_fastPlayerCtrl;

        bool _useFP;
        public bool UseFP
        {
            get { return _useFP; }
            set
            {
                _useFP = value;
                OnPropertyChanged(() => UseFP);
            }
        }

        bool _videoWait;
        public bool VideoWait
        {
            get { return _videoWait; }
            set
            {
                _videoWait = value;
                OnPropertyChanged(() => VideoWait);
            }
        }

        bool _playing = true;
        public bool Playing
        {
            get { return _playing; }
            set
            {
                _playing = value;
                OnPropertyChanged(() => Playing);
            }
        }

        bool _isEnabledToolsBar = false;
        public bool IsEnabledToolsBar { get { return _isEnabledToolsBar; } set { _isEnabledToolsBar = value; OnPropertyChanged(() => IsEnabledToolsBar); } }

        bool _canBePlayBtnControl = true;
        public bool CanBePlayBtnControl { get { return _canBePlayBtnControl; } set { _canBePlayBtnControl = value; OnPropertyChanged(() => CanBePlayBtnControl); } }

        bool _canBePlayAgainBtnControl = true;
        public bool CanBePlayAgainBtnControl { get { return _canBePlayAgainBtnControl; } set { _canBePlayAgainBtnControl = value; OnPropertyChanged(() => CanBePlayAgainBtnControl); } }

        /// <summary>
        /// Set when buffering starts, and cleared by PlayUrl before each new play attempt.
        /// </summary>
        bool _isShowWeakNet;
        public bool IsShowWeakNet { get { return _isShowWeakNet; } set { _isShowWeakNet = value; OnPropertyChanged(() => IsShowWeakNet); } }

        bool _isShowBackground = true;
        public bool IsShowBackground { get { return _isShowBackground; } set { _isShowBackground = value; OnPropertyChanged(() => IsShowBackground); } }

        bool _isLoading = false;
        public bool IsShowLoading { get { return _isLoading; } set { _isLoading = value; OnPropertyChanged(() => IsShowLoading); } }

        bool _isPlayAgainVisible = false;
        public bool IsPlayAgainVisible { get { return _isPlayAgainVisible; } set { _isPlayAgainVisible = value; OnPropertyChanged(() => IsPlayAgainVisible); } }

        string _titleStr;
        public string TitleStr
        {
            get { return _titleStr; }
            set
            {
                _titleStr = value;
                OnPropertyChanged(() => TitleStr);
            }
        }

        bool _HaveBullyPic = false;
        public bool HaveBullyPic
        {
            get { return _HaveBullyPic; }
            set
            {
                _HaveBullyPic = value;
                OnPropertyChanged(() => HaveBullyPic);
            }
        }

        private string _BullySnapshotUrl = "";

        /// <summary>
                /// 校园霸凌设备的抓拍图
                /// </summary>
        public string BullySnapshotUrl
        {
            get
            {
                return _BullySnapshotUrl;
            }
            set
            {
                _BullySnapshotUrl = value;
                // HaveBullyPic follows the URL, so a null or empty value hides the picture. Its
                // change is raised before BullySnapshotUrl's own.
                HaveBullyPic = !string.IsNullOrEmpty(value);
                OnPropertyChanged(() => BullySnapshotUrl);
            }
        }

        /// <summary>
        /// Compared with the message's MsgType as a string to decide whether the alarm carries
        /// bully data.
        /// </summary>
        private const string _BullyInfoTypeId = "136";

        #endregion 属性

        #region 命令绑定

        public ViewModels.CommandBase LoadCmd { get; set; }

        /// <summary>
        ///  进行告警窗口加载
        /// </summary>
        private void LoadCmd_Excute(object obj)
        {
            // Only a video window gets a player. State 1 resets the flags, Init builds the
            // control, state 2 shows loading, and then LoadData starts playback. The two SetPlayUI
            // calls go through AsyncExecuteUIHelper, so the loading state is queued after the
            // reset.
            if (IsVideoWindow)
            {
                SetPlayUI(1);
                Init();
                SetPlayUI(2);
                LoadData();
            }
            // Runs for every window type and requests detail for the alarm's DeviceCode under the
            // key deviceCodes. The listener must be added before the post, because
            // CallBackGetIotDeviceDetai removes it when the reply arrives.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCodes", DeviceCode);
            EventMgr.AddListener(S_GetIotDeviceDetail._ID, CallBackGetIotDeviceDetai);
            HttpMgr.SendPost(S_GetIotDeviceDetail._ID, S_GetIotDeviceDetail._URL, dic);
        }

        private void LoadData()
        {
            // A cached URL takes precedence. Bully alarms in a video window get one from the
            // message, and an earlier live URL reply leaves one set, so a refresh replays it.
            if (!string.IsNullOrWhiteSpace(currentUrl))
            {
                PlayUrl(currentUrl);
            }
            else
            {
                // Without a cached URL, a stream is requested only when FreDeviceCode is set;
                // otherwise nothing is played.
                if (!string.IsNullOrWhiteSpace(FreDeviceCode))
                {
                    // Looks up the linked device whose code equals the alarm's DeviceCode. A
                    // GB35114 source adds the Ukey checks below before any request is sent.
                    var device = FriendDeviceInfoList.Where(p => p.DeviceCode == deviceCode).FirstOrDefault();
                    if ((device?.DeviceSource) == (int)DeviceSource.ThreeFiveOne14)
                    {
                        //获取Ukey授权
                        if (!CyveNo.Function.MediaSdkHelper.GetInstance().MsgCheckMediaSdkInit())
                        {
                            // When the media SDK check fails, no stream request is sent.
                            return;
                        }
                        // Counts player blocks that are playing and whose PlayInfo marks a GB35114
                        // source. This count only feeds the mismatch log below and does not gate
                        // playback.
                        var count = MultiLivePlayersCtr.Current.GetAllPlayBlocks().Where(t => t.IsPlaying == true && t.m_lastPlayerState == PlayerStateTypeEnum.Playing).ToList().Where(p => p.PlayInfo?.deviceSource == ((int)DeviceSource.ThreeFiveOne14).ToString()).ToList().Count;
                        if (Media35114Mgr.m_UkeyStatus == UkeyStatus.Success && Media35114Mgr.GetInstance().GetSdkInfo() == (int)CyveNo.Sdk.StreamSdkResult.NOERR)
                        {
                            if (count != Media35114Mgr.m_UkeyCurrentPlayCount)
                            {
                                LogHelper.WriteLog(string.Format("35114设备占用播放数量与实际不一致，客户端记录：{0}，SDK记录：{1}", count, Media35114Mgr.m_UkeyCurrentPlayCount), LogType.DEBUG);
                            }
                        }
                        // The gate uses the manager's own count. For example, with a maximum of 4
                        // and 4 streams already counted, the message is shown and no URL is
                        // requested.
                        if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
                        {
                            ViewModels.MessageBox_Ext.Show(string.Format("当前Ukey最多支持{0}路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放", Media35114Mgr.m_UkeyMaxPlayCount), "Ukey提示");
                            return;
                        }
                    }
                    // Asks the server for a live URL; playback continues in CallBackGetLiveUrl.
                    GetDeviceMediaUrl();
                }
            }
        }

        private void RefreshExcute(object obj)
        {
            // Shows the loading state and reruns LoadData, which replays currentUrl if one is
            // cached and otherwise requests a new URL.
            QueryVideo();
        }

        void GetDeviceMediaUrl()
        {
            // Requests the stream URL for FreDeviceCode with fixed mediaType and encrypt values.
            // The reply goes to CallBackGetLiveUrl, which removes this listener, so each call
            // registers it again.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", FreDeviceCode);
            dic.Add("mediaType", "1");
            dic.Add("encrypt", "1");
            EventMgr.AddListener(S_GetDeviceMediaUrl._ID, CallBackGetLiveUrl);
            HttpMgr.SendPost(S_GetDeviceMediaUrl._ID, S_GetDeviceMediaUrl._URL, dic);
        }

        void CallBackGetLiveUrl(object obj)
        {
            // The listener is removed before any check, so exactly one reply is handled for each
            // GetDeviceMediaUrl call.
            EventMgr.RemoveListener(S_GetDeviceMediaUrl._ID, CallBackGetLiveUrl);
            var msg = obj as S_GetDeviceMediaUrl;
            // A non-zero code shows the server message and leaves currentUrl as it was.
            if (msg.code != 0)
            {
                ViewModels.NetDataCommon.ShowNetMsg(msg);
                return;
            }
            // The URL is cached before playing so that later refreshes reuse it. A blank value is
            // logged and resets the UI to state 1, and it is still passed to PlayUrl.
            currentUrl = msg.data.url;
            if (string.IsNullOrWhiteSpace(currentUrl))
            {
                LogHelper.WriteLog("联动直播窗口获取url为空:", LogType.ERROR);
                SetPlayUI(1);
            }
            PlayUrl(currentUrl);
        }
        #endregion 命令绑定

        #region 命令

        public CyveNo.ViewModels.CommandBase PreviewCmd
        {
            get;
            set;
        }

        // 下载
        public CyveNo.ViewModels.CommandBase DownloadSoundCMD
        {
            get;
            set;
        }

        private void OnDownloadSoundCMD(object obj)
        {
            // Offers a .wav save dialog whose suggested name is the bully keyword plus the current
            // date as yyyyMMdd. The download starts only on OK, and the callback passed to
            // CreateDownLoad has an empty body.
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Title = "请选择文件";
            dlg.Filter = "(*.wav)|*.wav";
            dlg.FileName = _BullyInfo.KeyWord + DateTime.Now.ToString("yyyyMMdd");
            dlg.FilterIndex = 1;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                DownLoadMgr.StartDownLoad(DownLoadMgr.CreateDownLoad(_BullyInfo.SoundFileUrl, dlg.FileName, null, null, (p1, p2) =>
                {
                }));
            }
        }

        private void Preview(object obj)
        {
            ViewModels.CameraItemVM item = new ViewModels.CameraItemVM();
            FriendDeviceInfoVM device = null;
            // The command parameter is a device code string. The current device is checked first
            // because it is no longer in FriendDeviceInfoList.
            var deviceCode = obj as string;
            if (deviceCode == CurrentDeviceInfo?.DeviceCode)
            {
                device = CurrentDeviceInfo;
            }
            else
            {
                device = FriendDeviceInfoList.Where(p => p.DeviceCode == deviceCode).FirstOrDefault();
            }
            if (device != null)
            {
                // Builds a camera item for the preview from the matched device. videoIsDisable is
                // fixed at 1, and deviceSource is copied only when the device has one; otherwise
                // the item keeps its default.
                item.id = device.DeviceCode;
                item.DisplayName = device.DeviceName;
                item.TreeNodeType = CyveNo.ViewModels.NodeType.Device;
                item.videoIsDisable = 1;
                item.onlineStatus = device.OnlineStatus;
                item.treeType = device.TreeType;
                if (device.DeviceSource != null)
                {
                    item.deviceSource = (int)device.DeviceSource;
                }
                AlarmMessageMgr.GotoPreView(item);
            }
            // The window closes on the UI thread whether or not a device matched, so an unknown
            // code only closes the alarm.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(
                "关闭告警弹窗",
                () =>
                {
                    m_window?.Close();
                });
        }

        public CyveNo.ViewModels.CommandBase SoundPauseCmd
        {
            get;
            set;
        }

        public CyveNo.ViewModels.CommandBase SoundPlayCmd
        {
            get;
            set;
        }

        public CyveNo.ViewModels.CommandBase SoundGoOnCmd
        {
            get;
            set;
        }

        public ViewModels.CommandBase RefreshCmd { get; set; }

        private void OnSoundGoOnCmd(object obj)
        {
            // Resumes the source already loaded into Media; SoundStatus 2 shows the playing text.
            SoundStatus = 2;
            m_window.Media.Play();
        }

        private void OnSoundPauseCmd(object obj)
        {
            // Pauses without touching the source, so SoundGoOnCmd can resume it.
            SoundStatus = 3;
            m_window.Media.Pause();
        }

        private void OnSoundPlayCmd(object obj)
        {
            // Each press downloads the sound file again into the Audio folder. The file name is a
            // timestamp to the second, so presses within the same second target the same path.
            SoundStatus = 0;
            string filename = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            DownLoadMgr.StartDownLoad(DownLoadMgr.CreateDownLoad(BullyInfo.SoundFileUrl, GetVoiceLocalStore(filename), null, null, (p1, p2) =>
            {
                // The download callback switches to the UI dispatcher because it updates the Media
                // element and bound properties.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // Success is judged from the file on disk; the callback's arguments are
                        // not read. A missing or zero-length file resets SoundStatus to 0 and
                        // shows a message. Otherwise the file becomes the Media source and
                        // playback starts.
                        var fileLength = new System.IO.FileInfo(GetVoiceLocalStore(filename));
                        if (fileLength.Exists)
                        {
                            if (fileLength.Length == 0)
                            {
                                SoundStatus = 0;
                                ViewModels.MessageBox_Ext.Show("音频播放失败,文件大小为0！");
                                return;
                            }
                            SoundStatus = 2;
                            m_window.Media.Source = new Uri(GetVoiceLocalStore(filename));
                            m_window.Media.Play();
                        }
                        else
                        {
                            SoundStatus = 0;
                            ViewModels.MessageBox_Ext.Show("音频播放失败,文件下载失败！");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while opening or playing resets the status and shows the
                        // sound URL together with the exception message.
                        SoundStatus = 0;
                        ViewModels.MessageBox_Ext.Show("音频播放失败 url:" + BullyInfo.SoundFileUrl + " reason：" + ex.Message);
                    }
                });
            }));
        }

        private string GetVoiceLocalStore(string voicename)
        {
            // Builds the path under the configured download folder, creating the Audio subfolder
            // if it is missing; for example, the name X gives DownLoadFilePath\Audio\X.wav.
            // OnSoundPlayCmd calls this more than once with the same name, and each call gives the
            // same path.
            string store_folder = SaveSettingData.DownLoadFilePath + "\\Audio\\";
            if (!System.IO.Directory.Exists(store_folder))
            {
                System.IO.Directory.CreateDirectory(store_folder);
            }
            return store_folder + voicename + ".wav";
        }

        #endregion 命令

        #region 方法

        public IoTAlarmDetailVM(IOTAlertInfoDetailDto iotInfo, IOTAlarmDetailWindow window, MsgMoveModel message)
        {
            // The IoT settings menu is hidden only for role type 4.
            IsShowIOTSetting = LoginUserModel.roleType != 4;
            // message is read here before any check, so it must be non-null. iotInfo may be null,
            // in which case only the commands and the window are wired up.
            detailModel = message;
            IsVideoWindow = message.IsVideoWindow;
            if (iotInfo != null)
            {
                id = iotInfo.id;
                DeviceName = iotInfo.deviceName;
                DeviceCode = iotInfo.deviceCode;
                Content = iotInfo.content;
                CreateTime = iotInfo.createTime;
                // A null iotIcon falls back to the skin's default device icon. Otherwise the value
                // goes straight to the Uri constructor without a kind, so it must be an absolute
                // URI.
                if (iotInfo.iotIcon == null)
                {
                    IotIcon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/IOT/iCON-Device.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    IotIcon = new BitmapImage(new Uri(iotInfo.iotIcon));
                }
                // Longitude is first copied raw, then replaced by a six-decimal form when
                // non-blank; for example, "116.4" becomes "116.400000". Latitude is set only when
                // non-blank, so a blank latitude stays null.
                Longitude = iotInfo.longitude;
                if (!string.IsNullOrWhiteSpace(iotInfo.longitude))
                {
                    Longitude = Convert.ToDouble(iotInfo.longitude).ToString("f6");
                }
                if (!string.IsNullOrWhiteSpace(iotInfo.latitude))
                {
                    Latitude = Convert.ToDouble(iotInfo.latitude).ToString("f6");
                }
                // Location names are joined in list order with ">", so [A, B, C] gives "A>B>C". A
                // null or empty list leaves DeviceTreeLocation unset.
                if (iotInfo.deviceTreeLocation != null && iotInfo.deviceTreeLocation.Count > 0)
                {
                    DeviceTreeLocation = string.Join(">", iotInfo.deviceTreeLocation);
                }
                // A new list replaces the initial one, so views bound to FriendDeviceInfoList
                // receive a property change.
                FriendDeviceInfoList = new ObservableCollection<FriendDeviceInfoVM>();
                if (iotInfo.friendDeviceInfoList != null && iotInfo.friendDeviceInfoList.Count > 0)
                {
                    foreach (var friend in iotInfo.friendDeviceInfoList)
                    {
                        var friendVM = new FriendDeviceInfoVM
                        {
                            DeviceName = friend.deviceName,
                            DeviceCode = friend.deviceCode,
                            DeviceSource = friend.deviceSource,
                            OnlineStatus = friend.onlineStatus,
                            TreeType = friend.treeType.ToString() ?? ""
                        };
                        // A blank snapshot URL leaves SnapImgUrl null, which gives the device
                        // lower priority when the current device is chosen below.
                        if (!string.IsNullOrWhiteSpace(friend.snapImgUrl))
                        {
                            friendVM.SnapImgUrl = new BitmapImage(new Uri(friend.snapImgUrl));
                        }
                        FriendDeviceInfoList.Add(friendVM);
                    }
                    // IsReleatedIOT is computed before the current device is removed, so RelCount
                    // ends up one lower. With linked devices A (no snapshot), B and C (both with
                    // snapshots), B becomes current, the list keeps A and C, IsReleatedIOT is true
                    // and RelCount is 2. A single linked device gives RelCount 0.
                    IsReleatedIOT = FriendDeviceInfoList.Count > 0;
                    // 优先选择有抓拍图的关联设备
                    var current = FriendDeviceInfoList.Where(t => t.SnapImgUrl != null).FirstOrDefault();
                    if (current == null && FriendDeviceInfoList.Count > 0)
                    {
                        current = FriendDeviceInfoList[0];
                    }
                    // The chosen device leaves the list so it is not shown twice. Its snapshot
                    // becomes the main image, and its location path and icon are requested
                    // asynchronously.
                    if (current != null)
                    {
                        CurrentDeviceInfo = current;
                        FriendDeviceInfoList.Remove(current);
                        SnapImgUrl = CurrentDeviceInfo.SnapImgUrl;
                        GetFullPath(current.DeviceCode, current.TreeType);
                        new IOTUtils().GetIcon(current.DeviceCode, url =>
                        {
                            Icon = url;
                        });
                    }
                    RelCount = FriendDeviceInfoList.Count();
                }
            }
            // Commands are created after the data, so they exist even when iotInfo is null.
            LoadCmd = new ViewModels.CommandBase(LoadCmd_Excute, null);
            PreviewCmd = new ViewModels.CommandBase(Preview, null);
            DownloadSoundCMD = new ViewModels.CommandBase(OnDownloadSoundCMD, null);
            SoundPauseCmd = new ViewModels.CommandBase(OnSoundPauseCmd, null);
            SoundPlayCmd = new ViewModels.CommandBase(OnSoundPlayCmd, null);
            SoundGoOnCmd = new ViewModels.CommandBase(OnSoundGoOnCmd, null);
            RefreshCmd = new ViewModels.CommandBase(RefreshExcute, null);
            // m_window must be assigned before FillinBullyInfo runs, because that method sizes the
            // player from the window's grPlayer and places it there.
            m_window = window;
            m_window.Media.MediaEnded += OnMediaEnded;
            if (iotInfo != null)
            {
                // content must be non-null here, because FillinMsDeviceInfo calls Contains on it
                // directly.
                FillinMsDeviceInfo(iotInfo.content);
                FillinBullyInfo(iotInfo);
            }
        }

        private void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            // When the clip ends, SoundStatus returns to 0, which switches the tip back to the
            // finished text.
            SoundStatus = 0;
        }

        // 填充霸凌数据
        private void FillinBullyInfo(IOTAlertInfoDetailDto info)
        {
            // Only the bully flag is decided here. The keyword, sound URL and time are copied for
            // every alarm, so the sound commands use whatever the alert carried.
            _BullyInfo.IsBully = detailModel.MsgType.ToString() == _BullyInfoTypeId;
            _BullyInfo.KeyWord = info.keyword;
            _BullyInfo.SoundFileUrl = info.soundFileUrl;
            _BullyInfo.BullyTime = info.createTime;
            if (_BullyInfo.IsBully)
            {
                // In a video window, a bully alarm caches the message's play URL and device code,
                // so LoadData plays that URL directly. If LoadCmd runs later, its Init builds
                // another control and replaces this one.
                if (IsVideoWindow)
                {
                    currentUrl = detailModel.PlayUrl;
                    FreDeviceCode = detailModel.DeviceCode;
                    UseFP = true;

                    m_fastPlayerCtrl = new CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer>();
                    m_fastPlayerCtrl.GetPlayerFormCtl(0).PlayerStateChanged += PlayerStateChangedHandle;
                    // The size comes from grPlayer's ActualWidth and ActualHeight at this moment;
                    // WPF reports these as zero before the first layout pass.
                    m_fastPlayerCtrl.Width = m_window.grPlayer.ActualWidth;
                    m_fastPlayerCtrl.Height = m_window.grPlayer.ActualHeight;
                    m_fastPlayerCtrl.SwitchMode(1);
                    m_window.grPlayer.Child = m_fastPlayerCtrl;
                }
                // Outside a video window, the first linked device with a non-empty snapshot
                // supplies the bully picture. It is read from the raw alert list, which still
                // includes the current device.
                if (!IsVideoWindow && info.friendDeviceInfoList != null)
                {
                    foreach (var friendDevice in info.friendDeviceInfoList)
                    {
                        if (!string.IsNullOrEmpty(friendDevice.snapImgUrl))
                        {
                            BullySnapshotUrl = friendDevice.snapImgUrl;
                            break;
                        }
                    }
                }
            }
        }

        // 填充毫米波数据
        private void FillinMsDeviceInfo(string content)
        {
            // 毫米波设备是通用产品，只能在内容中确认。所以应该约定如下的格式字符串
            // 毫米波设备...
            // 内容有：无人，有人移动，有人跌倒
            MsDevice.IsMsDevice = content.Contains("毫米波雷达");
            if (!MsDevice.IsMsDevice)
            {
                return;
            }
            // The checks run in order and the first match wins; the fall case sets both Move and
            // Drop. Text matching none of the three phrases leaves the flags as they were.
            if (content.Contains("无人"))
            {
                MsDevice.NoPerson = true;
                MsDevice.Move = false;
                MsDevice.Drop = false;
            }
            else if (content.Contains("有人移动"))
            {
                MsDevice.NoPerson = false;
                MsDevice.Move = true;
                MsDevice.Drop = false;
            }
            else if (content.Contains("有人跌倒"))
            {
                MsDevice.NoPerson = false;
                MsDevice.Move = true;
                MsDevice.Drop = true;
            }
        }

        private void GetFullPath(string deviceCode, string treeType)
        {
            // The listener is added before sending. The device code is passed as an extra
            // argument, which CallBackGetFullPath reads back as args[1] next to the response in
            // args[0].
            EventMgr.AddListener(S_GetDeviceFullPath._ID, CallBackGetFullPath);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", deviceCode);
            dic.Add("type", treeType);
            HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, dic, new object[] { deviceCode });
        }


        private void CallBackGetFullPath(object pArg)
        {
            var args = pArg as object[];
            // Replies with the wrong shape, or without a response object in args[0], return before
            // the listener is removed, so it stays registered for the next reply.
            if (args == null || args.Count() != 2)
            {
                return;
            }
            var deviceCode = args[1] as string;
            var msg = args[0] as S_GetDeviceFullPath;
            if (msg == null)
            {
                return;
            }
            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, CallBackGetFullPath);
            // A failed lookup is only logged; the current device keeps its previous path.
            if (msg.code != 0)
            {
                LogHelper.WriteLog("打开IOT设备详情窗口获取设备路径失败", LogType.ERROR);
                return;
            }
            if (msg.data != null && msg.data.Count > 0)
            {
                if (msg.data?.Count > 0)
                {
                    var sortList = new List<NetDataGroupInfo>();
                    var firstPid = "";
                    // 拿到来往关系
                    foreach (var note in msg.data)
                    {
                        // 外层节点pid为“.”
                        var parent = msg.data.Find(t => t.id == note.pid);
                        // A node whose pid matches no id in the list is taken as the root. When
                        // several nodes qualify, the last one found wins.
                        if (parent == null)
                        {
                            firstPid = note.pid;
                        }
                    }

                    // 设定一个阈值自减，防止子节点与父节点的关系有问题导致死循环
                    var loopCount = msg.data.Count;

                    // Each pass moves down one level by finding the node whose pid is the current
                    // id. With {id 1, pid "."}, {id 2, pid 1} and {id 3, pid 2}, firstPid "."
                    // picks 1, then 2, then 3. Only the first child found is followed at each
                    // level.
                    do
                    {
                        // 从最外层开始存储
                        var child = msg.data.Find(t => t.pid == firstPid);
                        if (child != null)
                        {
                            // 下一轮
                            firstPid = child.id;
                            // 最外层的排在第一位
                            sortList.Add(child);
                        }
                        --loopCount;
                    } while (loopCount > 0);
                    // The names are joined with ">", so the three nodes above give
                    // "name1>name2>name3", outermost first.
                    var deviceLocation = string.Join(">", sortList.Select(t => t.name).ToList());
                    // 防止返回数据较慢，导致设备路径错乱，要判断返回数据中的设备编码和当前是否完全匹配
                    if (deviceCode == this.CurrentDeviceInfo.DeviceCode)
                    {
                        // 更新数据
                        this.CurrentDeviceInfo.DeviceTreeLocation = deviceLocation;
                    }
                }
            }
        }

        private void CallBackGetIotDeviceDetai(object obj)
        {
            // The listener is removed before any check, so a failed or empty reply is not retried
            // here.
            EventMgr.RemoveListener(S_GetIotDeviceDetail._ID, CallBackGetIotDeviceDetai);
            var msg = obj as S_GetIotDeviceDetail;
            if (msg == null)
            {
                return;
            }
            if (msg.code != 0)
            {
                ViewModels.NetDataCommon.ShowNetMsg(msg);
                LogHelper.WriteLog("获取iot设备详情失败", LogType.ERROR);
                return;
            }
            if (msg.data != null && msg.data.Count > 0)
            {
                // Only the first record is used. onlineStatus 1 maps to true and any other value
                // to false. IsMsDevice is overwritten from deviceType, replacing the value
                // FillinMsDeviceInfo took from the alert text.
                var device = msg.data[0];
                Ctei = device.ctei;
                DeviceModel = device.deviceModel;
                OnlineStatus = device.onlineStatus == 1;
                MsDevice.IsMsDevice = device.deviceType == "3";
                DeviceType = device.deviceType;
                Imei = device.imei;
            }
        }

        /// <summary>
        /// 检查网络
        /// </summary>
        private void CheckNetWork()
        {
            // Shows a message when InternetHelper.Status is false. The caller continues either
            // way, so ShowPlayErrorTip still follows.
            if (!InternetHelper.Status)
            {
                ViewModels.MessageBox_Ext.Show("无法连接网络！");
                return;
            }
        }

        /// <summary>
        /// 显示网络错误
        /// </summary>
        private void ShowPlayErrorTip()
        {
            ViewModels.MessageBox_Ext.Show("视频无法播放，请重试！");
        }

        void SetPlayUI(int uiType)
        {
            // Each state sets a fixed group of flags through AsyncExecuteUIHelper; a flag a state
            // does not list keeps its value, for example state 1 leaves CanBePlayBtnControl alone.
            // States: 1 idle, 2 loading, 3 and 6 playing with controls, 4 playing with the toolbar
            // off, 5 stopped with the play-again button, 7 waiting. Any other value changes
            // nothing.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(
                "设置播放页面的UI页面交互",
                () =>
                {
                    switch (uiType)
                    {
                        case 1://刚加载完窗口
                            {
                                Playing = false;
                                IsShowLoading = false;
                                IsShowBackground = true;
                                IsEnabledToolsBar = false;
                                IsPlayAgainVisible = false;
                                VideoWait = false;
                            }
                            break;
                        case 2:
                            {
                                VideoWait = false;
                                Playing = false;
                                IsShowLoading = true;
                                IsShowBackground = false;
                                IsEnabledToolsBar = true;
                                CanBePlayBtnControl = false;
                                CanBePlayAgainBtnControl = true;
                                IsPlayAgainVisible = false;
                            }
                            break;
                        case 3:
                            {
                                Playing = true;
                                IsShowLoading = false;
                                IsShowBackground = false;
                                CanBePlayBtnControl = true;
                                IsEnabledToolsBar = true;
                                IsPlayAgainVisible = false;
                                VideoWait = false;
                            }
                            break;
                        case 4:
                            {
                                Playing = true;
                                IsShowLoading = false;
                                IsShowBackground = false;
                                IsEnabledToolsBar = false;
                                IsPlayAgainVisible = false;
                                VideoWait = false;
                            }
                            break;
                        case 5:
                            {
                                Playing = false;
                                IsShowLoading = false;
                                IsShowBackground = true;
                                IsEnabledToolsBar = true;
                                CanBePlayBtnControl = false;
                                CanBePlayAgainBtnControl = true;
                                IsPlayAgainVisible = true;
                                VideoWait = false;
                            }
                            break;
                        case 6:
                            {
                                Playing = true;
                                IsShowLoading = false;
                                IsShowBackground = false;
                                CanBePlayBtnControl = true;
                                IsEnabledToolsBar = true;
                                IsPlayAgainVisible = false;
                                VideoWait = false;
                            }
                            break;
                        case 7:
                            {
                                VideoWait = true;
                                Playing = false;
                                IsShowLoading = false;
                                IsShowBackground = false;
                                CanBePlayBtnControl = false;
                                IsEnabledToolsBar = false;
                                IsPlayAgainVisible = false;
                            }
                            break;
                        default:
                            break;
                    }
                });
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void Init()
        {
            // Each call builds a new control, makes it the grPlayer child in place of any earlier
            // one, and subscribes to player 0's state changes. The size is taken from grPlayer's
            // current actual size.
            UseFP = true;

            m_fastPlayerCtrl = new CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer>();
            m_fastPlayerCtrl.GetPlayerFormCtl(0).PlayerStateChanged += PlayerStateChangedHandle;
            m_fastPlayerCtrl.Width = m_window.grPlayer.ActualWidth;
            m_fastPlayerCtrl.Height = m_window.grPlayer.ActualHeight;
            m_fastPlayerCtrl.SwitchMode(1);
            m_window.grPlayer.Child = m_fastPlayerCtrl;
        }
        #region 播放器方法

        void PlayUrl(string playUrl)
        {
            // Nothing plays without a control, so Init or FillinBullyInfo must have run first.
            if (m_fastPlayerCtrl == null)
            {
                LogHelper.WriteLog("m_fastPlayerCtrl对象为空");
                return;
            }

            // Clears the weak-network hint left by an earlier attempt.
            if (IsShowWeakNet)
            {
                IsShowWeakNet = false;
            }
            try
            {
                m_fastPlayerCtrl.GetPlayerFormCtl(0).IsPictureShow = true;

                // Tags are set on player 0 before Play. They are the sensitive-live setting, then
                // the user info: the channel (or "default" when blank), the app version, a new
                // GUID for each attempt, and 0.
                var playId = System.Guid.NewGuid().ToString();
                m_fastPlayerCtrl.GetPlayer(0).SetTags("LiveSensitive", CyveNo.SaveData.SaveSettingData.IsLiveSensitive);
                m_fastPlayerCtrl.GetPlayer(0).SetTags(
                    "SetUserInfo", new object[]
                    {
                        string.IsNullOrWhiteSpace(CyveNo.Net.NetAutoUpdateEyes.m_Channel)?"default":CyveNo.Net.NetAutoUpdateEyes.m_Channel,
                        DrareTra.Net.NetConfig.appVersion,
                        string.IsNullOrWhiteSpace(playId) ? (System.Guid.Empty).ToString() : playId,
                        0
                    });
                // 判断是不是GB35114设备
                var device = FriendDeviceInfoList.Where(p => p.DeviceCode == deviceCode).FirstOrDefault();
                // GB35114 sources also receive the Ukey security level, the alarm's DeviceCode as
                // channel id, and the Ukey token. The security level is passed as null when there
                // is no auth data.
                if (device?.DeviceSource == (int)DeviceSource.ThreeFiveOne14)
                {
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/security_level", CyveNo.Sdk.Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/channel_id", DeviceCode });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/token", CyveNo.Sdk.Media35114Mgr.m_UkeyToken });
                }
                m_fastPlayerCtrl.GetPlayer(0).Play(playUrl, DrareTra.Contracts.PlayType.STREAM, true);
            }
            catch (Exception ex)
            {
                // Any failure while tagging or starting is only logged; the player callbacks are
                // left to change the UI state.
                LogHelper.WriteLog($"{ex.Message}", LogType.ERROR);
            }
        }

        void Pause()
        {
            // Pause and Dispose act on player 0 and on the whole control, and only when a control
            // exists.
            if (m_fastPlayerCtrl != null)
            {
                m_fastPlayerCtrl.GetPlayer(0).Pause();
            }
        }

        void Dispose()
        {
            if (m_fastPlayerCtrl != null)
            {
                m_fastPlayerCtrl.Release();
            }
        }
        #endregion

        #region 访问服务器获取播放地址方法
        void QueryVideo()
        {
            SetPlayUI(2);
            LoadData();
        }

        /// <summary>
        /// 准备播放状态
        /// </summary>
        /// <param name="playUrl"></param>
        void SetVideoUIToReadyPlay(string playUrl)
        {
            // Only logs the address in the form returned by LogHelper.RetEncrptMsg; it changes no
            // UI state.
            LogHelper.WriteLog("播放地址:" + LogHelper.RetEncrptMsg(playUrl));
        }

        #endregion

        #endregion 方法

        #region 播放器状态更改回调

        private void M_MediaPlayer_Playing(object sender, EventArgs e)
        {
            // These media player handlers only write the event name to the console and to the
            // debug log.
            Console.WriteLine("视频回调M_MediaPlayer_Playing");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Playing", LogType.DEBUG);
        }

        private void M_MediaPlayer_Opening(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Opening");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Opening", LogType.DEBUG);
        }

        private void M_MediaPlayer_Stopped(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Stopped");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Stopped", LogType.DEBUG);
        }

        private void M_MediaPlayer_Corked(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Corked");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Corked", LogType.DEBUG);
        }

        private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Uncorked");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Uncorked", LogType.DEBUG);
        }

        /// <summary>
        /// 播放出错
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            // A player error moves to state 5, which shows the play-again button, and then informs
            // the user.
            SetPlayUI(5);
            ViewModels.MessageBox_Ext.Show("视频播放失败，请稍后再试");
        }

        private void M_MediaPlayer_EndReached(object sender, EventArgs e)
        {
            // End of stream also moves to state 5, so the user can play again.
            SetPlayUI(5);
            Console.WriteLine("视频播放结束：EndReached playFinished");
        }

        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            Console.WriteLine($"PlayerStateChangedHandle--{playerStateType.ToString()}");

            // The mapping runs through AsyncExecuteUIHelper before it touches bound flags. Each
            // SetPlayUI call inside it queues a further step.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(
                     "更新播放器状态",
                     () =>
                     {
                         switch (playerStateType)
                         {
                             case PlayerStateTypeEnum.PlayEnd:
                                 SetPlayUI(5);
                                 LogHelper.WriteLog($"{TitleStr}" + $"当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}" + "结束：PlayEnd", LogType.INFO);
                                 break;
                             case PlayerStateTypeEnum.None:
                                 SetPlayUI(1);
                                 break;
                             // Playing and Play both switch to state 3. Playing also logs player
                             // 0's duration divided by 1000.
                             case PlayerStateTypeEnum.Playing:
                                 SetPlayUI(3);
                                 var currentLen = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
                                 LogHelper.WriteLog($"{TitleStr}" + $"当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}时长为：" + currentLen, LogType.INFO);
                                 break;
                             case PlayerStateTypeEnum.BufferingStart:
                                 // Buffering only shows the weak-network hint, which PlayUrl
                                 // clears on the next attempt.
                                 IsShowWeakNet = true;
                                 break;
                             // The stopped, parsed and request-error states are only logged and
                             // leave the UI unchanged.
                             case PlayerStateTypeEnum.Stoped:
                                 LogHelper.WriteLog($"{TitleStr}" + $"当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}" + "状态：StopError", LogType.INFO);
                                 break;
                             case PlayerStateTypeEnum.MediaParsed:
                                 LogHelper.WriteLog($"{TitleStr}" + $"当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}" + "状态：MediaParsed", LogType.INFO);
                                 break;
                             case PlayerStateTypeEnum.Play:
                                 SetPlayUI(3);
                                 LogHelper.WriteLog($"{TitleStr}" + $"当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}" + "状态：Play", LogType.INFO);
                                 break;
                             case PlayerStateTypeEnum.RequestError:
                                 LogHelper.WriteLog($"{TitleStr}" + $"当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}" + "出错：RequestError", LogType.INFO);
                                 break;
                             // Connection-confirm and play errors show state 5, the network
                             // message when offline and the retry tip, and then close the window,
                             // so this window offers no replay after such an error.
                             case PlayerStateTypeEnum.ErrorConnConfrim:
                             case PlayerStateTypeEnum.PlayError:
                                 SetPlayUI(5);
                                 CheckNetWork();
                                 ShowPlayErrorTip();
                                 LogHelper.WriteLog($"{TitleStr}" + $"当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}" + "出错：PlayError", LogType.INFO);
                                 m_window.Close();
                                 break;
                            default:
                                 break;
                         }
                     });
        }
        #endregion
    }
}
