/*
 * Runs a real-time broadcast window. The user gathers target devices and starts a task over HTTP.
 * The reply carries a task id, a session token and a server address, which are used to open a live
 * session through AudioCloudClientSDK and stream microphone audio into it. Server replies come
 * back as EventMgr events, registered in AddListener and removed in RemoveListener, while SDK
 * callbacks for the session, device state and device query keep TalkingDevice and each model's
 * DeviceStateType up to date. RadioState switches the waiting, recording and done panels, and a
 * timer refreshes the elapsed-time text. A BackgroundWorker pushes captured audio frames to the
 * session until it is cancelled, and closing the window cancels the task, stops the session and
 * resets all view state.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using LumiSoft.Net.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Sdk;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// One task and one live session are held at a time. A non-empty m_sid is the test used
    /// throughout for "a live session exists", and a non-zero m_tid is the test for "a task id was
    /// returned".
    /// </summary>
    public class AddRealTimeBroadcastVM : ViewModelBase
    {
        /// <summary>
        /// Nothing in this class assigns it. When it is null, CallBackCancelRealBc stops the live
        /// session through AudioCloudClientSDK instead of calling stopTalk on it.
        /// </summary>
        private KJuniVoiceTalk kj_handle = null;
        /// <summary>
        /// Handed back by GetLoginParam only for the one request code it matches. No shown code
        /// assigns it.
        /// </summary>
        string _resp = "";

        /// <summary>
        /// Start time of the current recording. SetLocalRecordTime shows DateTime.Now minus this
        /// value. For example, a start at 10:00:00 and a tick at 10:01:05 show "01:05". The format
        /// keeps only the minutes and seconds parts, so 1 h 05 min displays as "05:00".
        /// </summary>
        DateTime m_LocalRecordTime = DateTime.MinValue.AddSeconds(1);
        /// <summary>
        /// 录音计时器
        /// </summary>
        System.Threading.Timer m_LoaclRecordTimer;
        /// <summary>
        /// 计时器间隔
        /// </summary>
        int m_TimerSpan = 300;

        /// <summary>
        /// 实时播报任务id
        /// </summary>
        int m_tid = 0;
        /// <summary>
        /// 播报sdk需要的token
        /// </summary>
        string m_sid = string.Empty;

        /// <summary>
        /// 正在播报的设备的集合，用于避免天翼sdk的设备状态反馈问题
        /// </summary>
        private ObservableCollection<string> _talkingDevice = new ObservableCollection<string>();
        /// <summary>
        /// 正在播报的设备的集合，用于避免天翼sdk的设备状态反馈问题
        /// </summary>
        public ObservableCollection<string> TalkingDevice
        {
            // Holds the device codes currently counted as talking. CallbackDeviceState,
            // QueryCallback and SetTalkStatus add to it and remove from it. When SetTalkStatus
            // empties it, the recording ends and the view moves to the done panel.
            get { return _talkingDevice; }
            set
            {
                _talkingDevice = value;
                OnPropertyChanged(() => TalkingDevice);
            }
        }
        /// <summary>
        /// 设备的状态类型集合
        /// </summary>
        private ObservableCollection<RealTimeBroadcastModel> _realTimeBroadcastModelList = new ObservableCollection<RealTimeBroadcastModel>();
        /// <summary>
        /// Holds the devices shown in the window. DeviceStateType is set to 0 when a device is
        /// talking, 1 when it failed or dropped, and -1 after a successful cancel. Devices are
        /// matched to SDK and server data by DeviceCode.
        /// </summary>
        public ObservableCollection<RealTimeBroadcastModel> RealTimeBroadcastModelList
        {
            get { return _realTimeBroadcastModelList; }
            set
            {
                _realTimeBroadcastModelList = value;
                OnPropertyChanged(() => RealTimeBroadcastModelList);
            }
        }
        /// <summary>
        /// 是否显示添加组
        /// </summary>
        private bool _isShownAddGroup = true;
        public bool IsShownAddGroup
        {
            get { return _isShownAddGroup; }
            set
            {
                _isShownAddGroup = value;
                OnPropertyChanged(() => IsShownAddGroup);
            }
        }
        /// <summary>
        /// 是否可以添加设备
        /// </summary>
        private bool _isAddDeviceEnable = true;
        /// <summary>
        /// Turned on when devices are added and turned off after a successful cancel.
        /// </summary>
        public bool IsAddDeviceEnable
        {
            get { return _isAddDeviceEnable; }
            set
            {
                _isAddDeviceEnable = value;
                OnPropertyChanged(() => IsAddDeviceEnable);
            }
        }
        /// <summary>
        /// 是否显示添加设备
        /// </summary>
        private Visibility _isAddDeviceVisiable = Visibility.Collapsed;
        /// <summary>
        /// Becomes visible once CallBackAddTimedBroadCastDevice has added devices. Clearing the
        /// list or closing the window collapses it again.
        /// </summary>
        public Visibility IsAddDeviceVisiable
        {
            get { return _isAddDeviceVisiable; }
            set
            {
                _isAddDeviceVisiable = value;
                OnPropertyChanged(() => IsAddDeviceVisiable);
            }
        }

        /// <summary>
        /// 准备窗体显示状态
        /// </summary>
        private Visibility _isRadioWating;
        public Visibility IsRadioWating
        {
            get { return _isRadioWating; }
            set
            {
                _isRadioWating = value;
                OnPropertyChanged(() => IsRadioWating);
            }
        }


        /// <summary>
        /// 录音中窗体显示状态
        /// </summary>
        private Visibility _isRadioRecording = Visibility.Collapsed;

        public Visibility IsRadioRecording
        {
            get { return _isRadioRecording; }
            set
            {
                _isRadioRecording = value;
                OnPropertyChanged(() => IsRadioRecording);
            }
        }

        /// <summary>
        /// 完成窗体显示状态
        /// </summary>
        private Visibility _isRadioDone = Visibility.Collapsed;
        public Visibility IsRadioDone
        {
            get { return _isRadioDone; }
            set
            {
                _isRadioDone = value;
                OnPropertyChanged(() => IsRadioDone);
            }
        }

        /// <summary>
        /// 窗体状态
        /// </summary>
        private RadioStateEnum _radioState;
        /// <summary>
        /// Reading returns the stored state with no side effects.
        /// </summary>
        public RadioStateEnum RadioState
        {
            get
            {
                return _radioState;
            }

            set
            {
                _radioState = value;

                // Each known state shows exactly one of the three panels. An enum value not listed
                // here stores the state but leaves all three visibilities unchanged.
                if (value == RadioStateEnum.准备)
                {

                    IsRadioWating = Visibility.Visible;
                    IsRadioRecording = Visibility.Collapsed;
                    IsRadioDone = Visibility.Collapsed;
                }
                else if (value == RadioStateEnum.录音中)
                {
                    IsRadioWating = Visibility.Collapsed;
                    IsRadioRecording = Visibility.Visible;
                    IsRadioDone = Visibility.Collapsed;
                }
                else if (value == RadioStateEnum.完成)
                {
                    IsRadioWating = Visibility.Collapsed;
                    IsRadioRecording = Visibility.Collapsed;
                    IsRadioDone = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 已录制时间
        /// </summary>
        private string _recordingTime = "00:01";

        /// <summary>
        /// "00:01" is both the starting text and the text restored whenever a recording ends.
        /// </summary>
        public string RecordingTime
        {
            get { return _recordingTime; }
            set
            {
                _recordingTime = value;
                OnPropertyChanged(() => RecordingTime);
            }
        }
        /// <summary>
        ///  点击添加设备时组播所选中的设备数
        /// </summary>
        private int _groupCallChooseDeviceCount = 0;

        public int GroupCallChooseDeviceCount
        {
            get { return _groupCallChooseDeviceCount; }
            set
            {
                _groupCallChooseDeviceCount = value;
                OnPropertyChanged(() => GroupCallChooseDeviceCount);
            }
        }
        /// <summary>
        ///  组播总数量
        /// </summary>
        private int _deviceCount = 0;

        public int DeviceCount
        {
            get { return _deviceCount; }
            set
            {
                _deviceCount = value;
                OnPropertyChanged(() => DeviceCount);
            }
        }
        /// <summary>
        ///  组播成功数量
        /// </summary>
        private int _successCount = 0;

        public int SuccessCount
        {
            get { return _successCount; }
            set
            {
                _successCount = value;
                OnPropertyChanged(() => SuccessCount);
            }
        }

        /// <summary>
        /// 空录音图片
        /// </summary>
        private ImageSource _emptyFile;

        public ImageSource EmptyFile
        {
            get
            {
                // Every read builds a new BitmapImage from the skin directory prefix plus the
                // fixed relative path.
                _emptyFile = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/CloudRadio/iCON_EmptyDevice.png", UriKind.RelativeOrAbsolute));
                return _emptyFile;
            }

            set
            {
                _emptyFile = value;
                OnPropertyChanged(() => EmptyFile);
            }
        }

        /// <summary>
        /// 初始化mmd
        /// </summary>
        MMDeviceEnumerator deviceEnum = new MMDeviceEnumerator();
        /// <summary>
        /// 音频设备状态
        /// </summary>
        NotificationClientImplementation notificationClient;
        /// <summary>
        /// 音频设备状态
        /// </summary>
        IMMNotificationClient notifyClient;

        /// <summary>
        /// 直播SDK会话连接或断开消息回调对象
        /// </summary>
        static AudioCloudClientSDK.cb_live_session_state stateCallback;
        /// <summary>
        /// 直播SDK设备状态消息变化回调对象
        /// </summary>
        static AudioCloudClientSDK.cb_live_session_remote_device_state devicestateCallback;
        /// <summary>
        /// 直播SDK设设备列表回调
        /// </summary>
        static AudioCloudClientSDK.cb_session_device_data deviceQueryCallback;

        /// <summary>
        /// 增加设备
        /// </summary>
        public CommandBase AddDeviceCmd { get; set; }
        /// <summary>
        /// 关闭实时广播
        /// </summary>
        public CommandBase CloseTalkingCmd { get; set; }
        /// <summary>
        /// 打开实时广播
        /// </summary>
        public CommandBase OpenBroadCastCmd { get; set; }
        /// <summary>
        /// 清空设备
        /// </summary>
        public CommandBase ClearDeviceCmd { get; set; }
        /// <summary>
        /// 试听
        /// </summary>
        public CommandBase AuditionCmd { get; set; }

        /// <summary>
        /// Holds the last state passed to CallBackSessionState.
        /// </summary>
        LIVE_SESSION_STATE m_session_state;
        /// <summary>
        /// 实时播报进度
        /// </summary>
        BackgroundWorker _bwTalk = new BackgroundWorker();
        /// <summary>
        /// 在播报之前建立的语音采集客户端对象实例
        /// </summary>
        AudioIn _audioIn;

        /// <summary>
        /// The constructor runs in this order: register for audio endpoint notifications, bind the
        /// commands, register the SDK callbacks, create the stopped timer, and wire the worker's
        /// DoWork. The windows argument is not read.
        /// </summary>
        public AddRealTimeBroadcastVM(object windows)
        {
            deviceEnum = new MMDeviceEnumerator();

            _bwTalk = new BackgroundWorker();

            //注册音频设备状态
            notificationClient = new NotificationClientImplementation();
            notifyClient = notificationClient;
            deviceEnum.RegisterEndpointNotificationCallback(notifyClient);

            ClearDeviceCmd = new CommandBase(ClearDeviceExcute);
            CloseTalkingCmd = new CommandBase(CloseGourpCallExcute);
            OpenBroadCastCmd = new CommandBase(OpenBroadCastCallExcute);
            AddDeviceCmd = new CommandBase(AddDeviceExcute);

            AuditionCmd = new CommandBase(AuditionExcute);

            IsShownAddGroup = false;
            kj_handle = null;

            //实例化回调
            stateCallback = CallBackSessionState;
            //传入回调处理
            AudioCloudClientSDK.set_live_session_state_callback(stateCallback, 10000);//设置会话状态回调处理

            // Kept in a static field for the same reason as stateCallback, because the SDK calls
            // it back from native code.
            devicestateCallback = CallbackDeviceState;
            AudioCloudClientSDK.set_live_session_remote_device_state_callback(devicestateCallback, 10000);//设置设备状态回调处理

            SetTimeControl();

            // Cancellation support is required because the session-state callback, the cancel path
            // and window closing all call CancelAsync, and DoWork polls CancellationPending.
            _bwTalk.WorkerReportsProgress = true;
            _bwTalk.WorkerSupportsCancellation = true;
            _bwTalk.DoWork += bwTalk_DoWork;
        }

        /// <summary>
        /// Registers another endpoint notification client on the same enumerator and returns the
        /// enumerator's result code unchanged.
        /// </summary>
        public int RegisterEndpointNotificationCallback([In][MarshalAs(UnmanagedType.Interface)] IMMNotificationClient client)
        {
            return deviceEnum.RegisterEndpointNotificationCallback(client);
        }

        /// <summary>
        /// Counterpart of RegisterEndpointNotificationCallback, returning the enumerator's result
        /// code.
        /// </summary>
        public int UnRegisterEndpointNotificationCallback([In][MarshalAs(UnmanagedType.Interface)] IMMNotificationClient client)
        {
            return deviceEnum.UnregisterEndpointNotificationCallback(client);
        }
        #region 设置计时器
        private void SetTimeControl()
        {
            // A due time of Timeout.Infinite creates the timer without starting it. Change(0,
            // m_TimerSpan) starts ticks every 300 ms, and Change(-1, ...) stops them again.
            m_LoaclRecordTimer = new Timer(SetLocalRecordTime, null, Timeout.Infinite, m_TimerSpan);
        }

        private void SetLocalRecordTime(object state)
        {
            // The timer fires on a thread-pool thread, so the bound RecordingTime is updated
            // through the UI invoke helper.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("计时器", () =>
            {
                TimeSpan ts = (DateTime.Now - m_LocalRecordTime);
                RecordingTime = string.Format("{0}", ts.ToString(@"mm\:ss"));
            });
        }

        #endregion
        /// <summary>
        /// 实时播报界面打开事件
        /// </summary>
        /// <param name="obj"></param>
        public void WindowLoad_Excute(object obj)
        {
            // Pairs with RemoveListener in WindowClosing_Excute, so handlers are attached only
            // while the window is open.
            AddListener();
        }

        /// <summary>
        /// 实时播报界面关闭事件
        /// </summary>
        /// <param name="obj"></param>
        public void WindowClosing_Excute(object obj)
        {
            // Listeners are removed first, so the cancel reply triggered below no longer reaches
            // CallBackCancelRealBc. For that reason this method stops the live session and unlocks
            // the preview itself.
            RemoveListener();
            m_LoaclRecordTimer.Change(-1, m_TimerSpan);
            // A non-empty m_sid means CallBackRealBc created a live session and no disconnect or
            // cancel has cleared it yet.
            if (!string.IsNullOrEmpty(m_sid))
            {
                CloseGourpCallExcute(null);
                int err = AudioCloudClientSDK.stop_current_live_sesssion(m_sid);
                LogHelper.WriteLog(string.Format("stop_current_live_sesssion 返回：{0}", err));
                m_sid = "";
                EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);//解锁实时预览界面
            }
            RealTimeBroadcastModelList.Clear();
            TalkingDevice.Clear();

            if (IsAddDeviceVisiable != Visibility.Collapsed)
            {
                IsAddDeviceVisiable = Visibility.Collapsed;
            }
            RadioState = RadioStateEnum.准备;
            // Restores the sentinel start time used before any recording.
            m_LocalRecordTime = DateTime.MinValue.AddSeconds(1);
            // CancelAsync only sets CancellationPending. The DoWork loop exits the next time it
            // checks that flag.
            if (_bwTalk.IsBusy)
            {
                _bwTalk.CancelAsync();
            }
        }

        #region 添加删除侦听
        /// <summary>
        /// 添加侦听事件
        /// </summary>
        private void AddListener()
        {
            //开启实时广播任务返回结果
            EventMgr.AddListener(S_AddRealBc._ID, CallBackRealBc);
            //实时播报任务增加或删除设备回调
            EventMgr.AddListener(S_AddDeviceToBc._ID, CallBackInSertRealBc);
            //取消实时播报
            EventMgr.AddListener(S_CancelBc._ID, CallBackCancelRealBc);
            //实时播报界面添加设备事件回调
            EventMgr.AddListener(EventId.NotifyAddTimedBroadCastDevice, CallBackAddTimedBroadCastDevice);
            //获取列表返回结果
            EventMgr.AddListener(S_GetBcList._ID, CallBackGetDataList);
            //实时广播当没有麦克风的时候插入麦克风重置
            EventMgr.AddListener(EventId.NotifyCloudRadioResetAudio, CallBackResetAudio);


        }
        /// <summary>
        /// 删除侦听事件
        /// </summary>
        public void RemoveListener()
        {
            EventMgr.RemoveListener(S_AddRealBc._ID, CallBackRealBc);
            EventMgr.RemoveListener(S_AddDeviceToBc._ID, CallBackInSertRealBc);
            EventMgr.RemoveListener(S_CancelBc._ID, CallBackCancelRealBc);
            EventMgr.RemoveListener(EventId.NotifyAddTimedBroadCastDevice, CallBackAddTimedBroadCastDevice);
            EventMgr.RemoveListener(S_GetBcList._ID, CallBackGetDataList);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioResetAudio, CallBackResetAudio);

        }
        #endregion

        /// <summary>
        /// 是否支持实时说话
        /// </summary>
        public bool IsTalkEnable
        {
            get
            {
                // True when at least one audio capture device is present. OpenBroadCastCallExcute
                // checks this before any request is sent.
                return AudioIn.Devices.Length > 0;
            }
        }
        /// <summary>
        /// 清空设备
        /// </summary>
        public void ClearDeviceExcute(object obj)
        {
            // Only the local lists and view state are reset. m_tid, m_sid and any live session are
            // left untouched.
            RealTimeBroadcastModelList.Clear();
            TalkingDevice.Clear();

            RadioState = RadioStateEnum.准备;
            m_LocalRecordTime = DateTime.MinValue.AddSeconds(1);
            if (IsAddDeviceVisiable != Visibility.Collapsed)
            {
                IsAddDeviceVisiable = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 结束实时播报
        /// </summary>
        /// <param name="obj"></param>
        public void CloseGourpCallExcute(object obj)
        {
            // With no task id (0) nothing is sent. The server's reply is handled by
            // CallBackCancelRealBc while listeners are attached.
            if (m_tid != 0)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("taskId", m_tid.ToString());
                HttpMgr.SendPost(S_CancelBc._ID, S_CancelBc._URL, dic);
            }
        }
        /// <summary>
        /// 开始实时播报
        /// </summary>
        private void OpenBroadCastCallExcute(object obj)
        {
            // The microphone check comes first, so without a capture device no task is requested,
            // even when devices are selected.
            if (!IsTalkEnable)
            {
                MessageBox_Ext.Show("未检测到麦克风");
                return;
            }
            // A new task is started only when no session token is held. While a session is live,
            // pressing the command again does nothing.
            if (string.IsNullOrEmpty(m_sid))
            {
                List<DeviceInfoWithoutOnlineStatus> device = new List<DeviceInfoWithoutOnlineStatus>();
                foreach (var item in RealTimeBroadcastModelList)
                {
                    device.Add(new DeviceInfoWithoutOnlineStatus()
                    {
                        deviceCode = item.DeviceCode,
                        deviceName = item.DeviceName,
                    });
                }
                // The device list is built before this check, so an empty selection produces an
                // empty list and returns with a prompt, before any request is sent.
                if (RealTimeBroadcastModelList.Count < 1)
                {
                    MessageBox_Ext.Show("请先点击「添加设备」添加待播报设备后，进行再发起实时播报！");
                    return;
                }
                else
                {
                    MessageBox_Ext.Show("实时播报过程中，将同步进行录音，用于回听您的播报内容");
                }

                var json = JsonConvert.SerializeObject(device);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("devicesJson", json);
                // TalkingDevice is cleared before the request so that talk states left over from
                // an earlier session are not counted again.
                TalkingDevice.Clear();
                // The extra device argument goes along with the request. CallBackRealBc requires
                // an array of at least two items whose first item is the S_AddRealBc reply.
                HttpMgr.SendPost(S_AddRealBc._ID, S_AddRealBc._URL, dic, device);
            }

        }
        /// <summary>
        /// 添加设备窗体
        /// </summary>
        /// <param name="obj"></param>
        private void AddDeviceExcute(object obj)
        {
            // The dialog receives the live list. New selections are merged in by
            // CallBackAddTimedBroadCastDevice, which listens for NotifyAddTimedBroadCastDevice.
            AddRealTimeDevice addDevice = new AddRealTimeDevice(RealTimeBroadcastModelList);

            addDevice.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("添加设备提示", () =>
            {
                addDevice.ShowDialog();
            });

        }
        /// <summary>
        /// 试听
        /// </summary>
        /// <param name="obj"></param>
        private void AuditionExcute(object obj)
        {
            // Listening back needs the task id, because CallBackGetDataList finds this task's
            // record by comparing ids with m_tid.
            if (m_tid == 0)
            {
                MessageBox_Ext.Show("任务ID为0");
                return;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Only the first page of up to 100 records is requested. If the task is not on that
            // page, the audition window opens with a play duration of 0.
            dic.Add("pageNo", "1");
            dic.Add("pageSize", "100");
            HttpMgr.SendPost(S_GetBcList._ID, S_GetBcList._URL, dic);

        }
        #region 回调
        /// <summary>
        /// 会话实时状态回调
        /// </summary>
        /// <param name="session_state"></param>
        /// <param name="session_id"></param>
        /// <param name="user_data"></param>
        /// <returns></returns>
        private int CallBackSessionState(LIVE_SESSION_STATE session_state, string session_id, int user_data)
        {
            // On LSS_CONNECTED, the audio capture is set up, then the timer and the worker start.
            // Any other state is treated as the session ending. The return value is -1 only when
            // capture could not be created, and 1 otherwise.
            LogHelper.WriteLog(string.Format("CallBackSessionState 回调：session_state:{0}, session_id:{1}, user_data:{2}", session_state.ToString(), session_id, user_data.ToString()));
            m_session_state = session_state;
            if (session_state == LIVE_SESSION_STATE.LSS_CONNECTED)
            {
                bool success = false;
                // Up to three attempts are made, each building a fresh AudioIn. The loop stops at
                // the first success.
                for (int i = 0; i < 3; i++)
                {
                    success = IsSuccessSetAudio();

                    if (success)
                    {
                        break;
                    }
                }


                // If all three attempts fail, a message is shown, the task is cancelled and the
                // view moves to done. The worker is not started.
                if (!success)
                {
                    MessageBox_Ext.Show("请检查是否已打开麦克风权限，是否已安装好音频驱动。");
                    CloseGourpCallExcute(null);
                    RadioState = RadioStateEnum.完成;

                    return -1;
                }

                // The guard keeps a repeated connect callback from restarting the clock while the
                // recording panel is already showing.
                if (IsRadioRecording != Visibility.Visible)
                {
                    m_LoaclRecordTimer.Change(0, m_TimerSpan);
                    m_LocalRecordTime = DateTime.Now;
                    RadioState = RadioStateEnum.录音中;
                }
                // The worker is started only if it is idle, so only one DoWork loop pushes frames
                // at a time.
                if (!_bwTalk.IsBusy)
                {
                    _bwTalk.RunWorkerAsync();
                }
            }
            else
            {
                // Clearing the token lets OpenBroadCastCallExcute start a new task later.
                m_sid = "";

                if (_bwTalk.IsBusy)
                {
                    _bwTalk.CancelAsync();
                }
                // The done transition happens only if recording had begun. A session that drops
                // before connecting leaves the panels as they are.
                if (IsRadioRecording == Visibility.Visible)
                {
                    m_LoaclRecordTimer.Change(-1, m_TimerSpan);
                    m_LocalRecordTime = DateTime.Now;
                    RecordingTime = "00:01";
                    RadioState = RadioStateEnum.完成;
                }
            }
            return 1;
        }

        /// <summary>
        /// Opens the first capture device at 8000 Hz, 16-bit, mono, which is 16000 bytes per
        /// second. The replacement is assigned before the old instance is disposed. With no capture
        /// device, Devices[0] throws, and IsSuccessSetAudio reports that as false.
        /// </summary>
        private void ReplaceAudioIn()
        {
            AudioIn old = _audioIn;
            _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
            if (old != null)
            {
                old.Dispose();
            }
        }

        /// <summary>
        /// Converts any exception from building the capture into a logged false, so
        /// CallBackSessionState can retry.
        /// </summary>
        private bool IsSuccessSetAudio()
        {
            try
            {
                ReplaceAudioIn();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("音频采集异常，可能是未打开麦克风权限，错误信息: " + ex.Message, LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// 设备状态回调
        /// </summary>
        /// <param name="session_id"></param>
        /// <param name="uid"></param>
        /// <param name="state"></param>
        /// <param name="user_data"></param>
        /// <returns></returns>
        private int CallbackDeviceState(string session_id, string uid, DEVICE_SESSION_STATE state, int user_data)
        {
            // DSS_AUDIO_CONNECTED adds the device and marks it 0. Any other state removes it and
            // marks it 1, but only if it was counted as talking. The Contains checks make repeated
            // reports of the same state no-ops. The return value is always 0.
            LogHelper.WriteLog(string.Format("产生 CallbackDevicestate 回调，session_id:{0}, uid:{1}, state:{2}, user_data:{3}", session_id, uid, state.ToString(), user_data));

            if (state == DEVICE_SESSION_STATE.DSS_AUDIO_CONNECTED)
            {
                if (!TalkingDevice.Contains(uid))
                {
                    TalkingDevice.Add(uid);
                    var model = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                    if (model != null)
                    {
                        model.DeviceStateType = 0;
                    }
                }
            }
            else
            {
                if (TalkingDevice.Contains(uid))
                {
                    TalkingDevice.Remove(uid);
                    var model = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                    if (model != null)
                    {
                        model.DeviceStateType = 1;
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Receives the SDK's answer to query_device_list, a JSON array of status entries. Every
        /// uid in it is counted as talking. An empty or whitespace string returns 0 without
        /// parsing.
        /// </summary>
        private int QueryCallback(string session_id, string p_devlst)
        {
            if (string.IsNullOrWhiteSpace(p_devlst))
            {
                return 0;
            }
            List<string> deviceStatusIds = JsonConvert.DeserializeObject<List<CloudRadioDeviceStatusModel>>(p_devlst).Select(t => t.uid).ToList();
            if (deviceStatusIds != null && deviceStatusIds.Count > 0)
            {
                foreach (var uid in deviceStatusIds)
                {
                    if (!TalkingDevice.Contains(uid))
                    {
                        TalkingDevice.Add(uid);
                    }
                    // The model is marked 0 even when the uid was already in TalkingDevice. This
                    // differs from CallbackDeviceState, which skips devices it already counts.
                    var model = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                    if (model != null)
                    {
                        model.DeviceStateType = 0;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 开启实时播报任务回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackRealBc(object pArg)
        {
            // Handles the reply to the start request. On success, the task id and session token
            // are stored, the SDK live session is created, and the device query is started. A code
            // of -1 shows the server message, and any other code goes to NetDataCommon.
            if (pArg == null)
            {
                return;
            }
            object[] arg = pArg as object[];
            if (arg.Length < 2)
            {
                return;
            }
            var dataModel = arg[0] as S_AddRealBc;
            if (dataModel.code == 0)
            {
                if (dataModel.data == null)
                {
                    return;
                }
                // A missing task id becomes 0, which makes CloseGourpCallExcute and AuditionExcute
                // do nothing.
                m_tid = dataModel.data.taskId.GetValueOrDefault();
                m_sid = dataModel.data.policyId;

                // The live session is created with the server address and port from the reply, and
                // is keyed by m_sid. Connection progress is then reported through
                // CallBackSessionState.
                int err = AudioCloudClientSDK.create_live_session(dataModel.data.serverIp, dataModel.data.serverPort, m_sid);//创建sdk直播对象
                LogHelper.WriteLog(string.Format("create_live_session 返回：{0}", err));

                CloudRadioRealBCDataMgr.SetDataChange(true);
                // Sends false here, the opposite of the true sent on close and successful cancel,
                // which the existing comments mark as unlocking the preview.
                EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, false);
                // Asks the SDK which devices are already in the session. The answer arrives in
                // QueryCallback.
                GetDeviceList(m_sid);
            }
            else if (dataModel.code == -1)
            {
                MessageBox_Ext.Show(dataModel.msg);
            }
            else
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
        }

        /// <summary>
        /// 实时广播异步回调
        /// </summary>
        private string GetLoginParam(IntPtr handle, IntPtr userdata, int what, int arg, string strarg)
        {
            // Returns _resp only for what = -3 combined with the one arg constant tested below.
            // Other -3 calls are logged, and every call except that match returns an empty string.
            if (what == -3)
            {
                if (arg == 0x186A1)
                {
                    return _resp;
                }
                LogHelper.WriteLog("天翼云播 GetLoginParam Exception：" + what.ToString() + ",arg:" + arg.ToString(), LogType.Error);
            }
            return "";
        }

        /// <summary>
        /// SDK事件回调
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="userdata"></param>
        /// <param name="what"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="strarg1"></param>
        /// <param name="strarg2"></param>
        public void eventCallBack(IntPtr handle, IntPtr userdata, int what, long arg1, long arg2, string strarg1, string strarg2)
        {
            // The talk-status event (arg1 43006) is parsed and handled, then the method returns.
            // Every other event is sorted by what and logged. Malformed JSON, or a missing data or
            // talkStatus node, throws inside the try and is only logged.
            try
            {
                if (arg1 == 43006)//讲话状态改变
                {
                    Console.WriteLine("eventCallBack回调strarg1：" + strarg1);
                    LogHelper.WriteLog("eventCallBack回调strarg1：" + strarg1);
                    //talkstatue变化，这个和status变化的字段，一般是talkstatus为1在通话中time才有意义，否则设备说话会报错误
                    //reason 有定时、心跳保持、内容下载有误等情况
                    JArray talksatues = (JArray)((JObject)((JObject)JsonConvert.DeserializeObject(strarg1))["data"])["talkStatus"];
                    int status = 0;
                    string sid = "";
                    string errorMsg = "";

                    if (talksatues.Count() > 0)
                    {
                        foreach (var item in talksatues)
                        {
                            status = (int)item["status"];//0：成功，其他：失败
                            sid = (string)item["deviceId"];//设备编码devices.whole_code
                            errorMsg = (string)item["errorMsg"];//错误原因

                            // An entry with an empty deviceId marks a failure under that empty id
                            // and stops processing the remaining entries.
                            if (string.IsNullOrWhiteSpace(sid))//如果返回的为空
                            {
                                SetTalkStatus(1, sid, errorMsg);
                                break;
                            }
                            // For example, entries with status 0 for A and status 5 for B mark A
                            // as talking and B as failed. A failure can end the recording once no
                            // talking devices remain.
                            if (status == 0)//设备工作状态
                            {

                                SetTalkStatus(0, sid, errorMsg);
                            }
                            else
                            {
                                SetTalkStatus(1, sid);
                                LogHelper.WriteLog("实时广播 eventCallBack Exception：" + arg1.ToString() + arg2.ToString(), LogType.Error);
                            }

                        }
                    }

                    return;
                }

                // Only -2 returns without the error log below. Every other what value falls
                // through to it, including -6 and values that are not listed.
                switch (what)
                {
                    case -4:
                        Console.WriteLine("KJUNI_IDLE");
                        LogHelper.WriteLog("KJUNI_IDLE", LogType.Error);
                        break;
                    case -1:
                        Console.WriteLine("KJUNI_RESQUEST_FAILED");
                        LogHelper.WriteLog("KJUNI_RESQUEST_FAILED", LogType.Error);
                        break;
                    case -2:
                        Console.WriteLine("KJUNI_RESQUEST_SUCC");
                        LogHelper.WriteLog("KJUNI_RESQUEST_SUCC", LogType.Debug);
                        return;
                    case -3:
                        Console.WriteLine("KJUNI_RESQUESTING");
                        LogHelper.WriteLog("KJUNI_RESQUESTING", LogType.Error);
                        break;
                    case -5:
                        Console.WriteLine("KJUNI_CONNECT_INTERRUPT");
                        LogHelper.WriteLog("KJUNI_CONNECT_INTERRUPT", LogType.Error);
                        break;
                    case -6://记录远程指令生效情况
                        break;
                }
                LogHelper.WriteLog("实时广播 eventCallBack Exception：" + arg1.ToString() + arg2.ToString(), LogType.Error);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// 设置播报状态
        /// </summary>
        /// <param name="linkStatus">连接状态：0--成功，其他--失败</param>
        /// <param name="uid"></param>
        /// <param name="msg"></param>
        private void SetTalkStatus(int linkStatus, string uid, string msg = "")
        {

            // On success, the device is marked and counted, and recording starts if it is not
            // already showing. On failure, the device is marked 1 with the message and uncounted.
            // For example, with three talking devices, two failures leave the count at 1 and the
            // recording continues, and the third failure brings it to 0 and ends the recording.
            if (linkStatus == 0)
            {
                var model = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                if (model != null)
                {
                    model.DeviceStateType = 0;
                }
                if (!TalkingDevice.Contains(uid))
                {
                    TalkingDevice.Add(uid);
                }


                if (IsRadioRecording != Visibility.Visible)
                {
                    m_LoaclRecordTimer.Change(0, m_TimerSpan);
                    m_LocalRecordTime = DateTime.Now;
                    RadioState = RadioStateEnum.录音中;
                }
            }
            else
            {
                var model = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                if (model != null)
                {
                    model.DeviceStateType = 1;
                    model.DeviceState = msg;
                }

                if (TalkingDevice.Contains(uid))
                {
                    TalkingDevice.Remove(uid);
                }

                if (TalkingDevice.Count == 0)
                {
                    if (IsRadioRecording == Visibility.Visible)
                    {
                        m_LoaclRecordTimer.Change(-1, m_TimerSpan);
                        m_LocalRecordTime = DateTime.Now;
                        RecordingTime = "00:01";
                        RadioState = RadioStateEnum.完成;
                    }

                    // The stop is run on another thread through AsyncExecuteWaitForSeconds with a
                    // delay argument of 200. The existing comment links this to an exception seen
                    // on a double click of start.
                    AsyncExecuteHelper.AsyncExecuteWaitForSeconds("在新建线程中调用SDK的stop", () =>//解决双击开始空指针异常问题
                    {
                        if (kj_handle != null && kj_handle.m_handle != IntPtr.Zero)
                        {
                            kj_handle.stopTalk();
                            kj_handle.Dispose();//当设备回应全部为错误时关闭访问
                        }
                    }, 200);
                }
            }
        }

        /// <summary>
        /// 实时播报任务增加或删除设备播报回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackInSertRealBc(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as S_AddDeviceToBc;
            // The reply is handled on the UI thread because it changes bound models and the
            // observable TalkingDevice collection.
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("实时播报任务增加或删除设备播报回调", () =>
            {
                if (dataModel.code == 0)
                {
                    // 1--占用成功，2--占用状态未知，3--下发状态失败，4--下发超时(90s)，5--主叫取消(无娇流程)
                    if (dataModel.data != null && dataModel.data.deviceList != null && dataModel.data.deviceList.Count > 0)
                    {
                        foreach (var item in dataModel.data.deviceList)
                        {
                            if (item != null)
                            {
                                // Devices with sendStatus 3 or occupyStatus 1 are marked as not
                                // talking; other entries are skipped. occupyStatus 1 gets the
                                // message "已占用", otherwise sendStatus 3 gets "下发失败".
                                if (item.sendStatus == 3 || item.occupyStatus == 1)
                                {
                                    SetTalkStatus(1, item.deviceCode, item.occupyStatus == 1 ? "已占用" : (item.sendStatus == 3 ? "下发失败" : ""));
                                }
                            }
                        }
                    }
                }
                else if (dataModel.code == -1)
                {
                    MessageBox_Ext.Show(dataModel.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }
            });
        }
        /// <summary>
        /// 取消实时播报回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackCancelRealBc(object pArg)
        {
            // Handles the server's reply to a cancel request.
            if (pArg == null)
            {
                return;
            }
            // Work is done on the UI thread because it resets bound models, collections and panel
            // visibility.
            var dataModel = pArg as S_CancelBc;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("取消实时播报回调", () =>
            {
                if (dataModel.code == 0)
                {
                    if (kj_handle != null && kj_handle.m_handle != IntPtr.Zero)
                    {
                        kj_handle.stopTalk();
                        kj_handle.Dispose();
                    }
                    // This check runs after the block above. A handle that was only disposed there
                    // is not null, so it does not trigger this direct session stop.
                    if (kj_handle == null)//没有成功开始
                    {
                        int err = AudioCloudClientSDK.stop_current_live_sesssion(m_sid);
                        LogHelper.WriteLog(string.Format("stop_current_live_sesssion 返回：{0}", err));
                    }
                    EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);//解锁实时预览界面
                    // Every model is set to -1 after a cancel, including devices that never joined
                    // the session.
                    foreach (var item in RealTimeBroadcastModelList)
                    {
                        if (item != null)
                        {
                            item.DeviceStateType = -1;
                        }
                    }
                    m_sid = "";
                    TalkingDevice.Clear();

                    RecordingTime = "00:01";
                    // Adding devices is turned off after a cancel. CallBackAddTimedBroadCastDevice
                    // turns it back on when new devices arrive.
                    IsAddDeviceEnable = false;

                    // TalkingDevice was just cleared, so this branch depends only on whether the
                    // recording panel is showing.
                    if (TalkingDevice.Count == 0 && IsRadioRecording == Visibility.Visible)
                    {
                        m_LoaclRecordTimer.Change(-1, m_TimerSpan);
                        m_LocalRecordTime = DateTime.Now;
                        RecordingTime = "00:01";
                        RadioState = RadioStateEnum.完成;
                    }
                }
                else if (dataModel.code == -1)
                {
                    MessageBox_Ext.Show(dataModel.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }
            });
        }
        /// <summary>
        /// 实时播报界面添加设备回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackAddTimedBroadCastDevice(object obj)
        {
            // Keeps only incoming cameras whose id is not already in the list. For example, with A
            // and B listed and an event carrying B, C and D, only C and D are added.
            List<CameraItemVM> cameraItemVMList = (obj as ObservableCollection<CameraItemVM>).Where(r => !RealTimeBroadcastModelList.Any(t => r.id == t.DeviceCode)).ToList();

            if (cameraItemVMList.Count > 0)
            {
                List<DeviceInfoWithoutOnlineStatus> realBroadcastDevice = new List<DeviceInfoWithoutOnlineStatus>();
                foreach (CameraItemVM camera in cameraItemVMList)
                {
                    RealTimeBroadcastModel ReBroadcastModel = new RealTimeBroadcastModel();
                    ReBroadcastModel.DeviceName = camera.DisplayName;
                    ReBroadcastModel.DeviceCode = camera.id;
                    ReBroadcastModel.DeviceStateImg = DeviceTreeFunction.SetSelectedImg(false, 3, camera.onlineStatus, camera.cloudStatus);
                    ReBroadcastModel.DeviceOnlineState = camera.onlineStatus ? 1 : 0;
                    RealTimeBroadcastModelList.Add(ReBroadcastModel);
                    // While a session is live, new devices that are not already talking are also
                    // collected so they can be added to the running task.
                    if (!string.IsNullOrEmpty(m_sid) && !TalkingDevice.Contains(camera.id))
                    {
                        realBroadcastDevice.Add(new DeviceInfoWithoutOnlineStatus()
                        {
                            deviceCode = camera.id,
                            deviceName = camera.DisplayName,
                        });
                    }
                }
                if (IsAddDeviceVisiable != Visibility.Visible)
                {
                    IsAddDeviceVisiable = Visibility.Visible;
                }

                IsAddDeviceEnable = true;
                // A post with type "1" and the current task id adds the collected devices to the
                // task. The reply is handled by CallBackInSertRealBc. With no live session,
                // devices are only added to the local list.
                if (!string.IsNullOrEmpty(m_sid))
                {
                    var json = JsonConvert.SerializeObject(realBroadcastDevice);
                    Dictionary<string, string> dic = new Dictionary<string, string>()
                    {
                        {"type","1" },
                        {"taskId",m_tid.ToString() },
                        {"deviceListJson",json }
                    };
                    HttpMgr.SendPost(S_AddDeviceToBc._ID, S_AddDeviceToBc._URL, dic);
                }
            }
        }
        /// <summary>
        /// Handles the broadcast-list reply requested by AuditionExcute. It does nothing when no
        /// task id is held, or when a success reply carries no list.
        /// </summary>
        private void CallBackGetDataList(object pArg)
        {
            if (m_tid == 0)
            {
                return;
            }
            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as S_GetBcList;

            if (dataModel.code == 0 && (dataModel.data == null || dataModel.data.bcList == null))
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取列表回调", () =>
            {
                if (dataModel.code == 0)
                {
                    double playDuration = 0;
                    // Finds this task's record by id to get its play duration. If the record is
                    // missing or has no duration, 0 is passed to the audition window.
                    var model = dataModel.data.bcList.Where(t => t.id == m_tid).FirstOrDefault();
                    if (model != null)
                    {
                        playDuration = model.playDuration.GetValueOrDefault();
                    }
                    AuditionWindow audition = new AuditionWindow(GetFileType.实时播报, m_tid, playDuration, "");
                    audition.ShowDialog();
                }
                else if (dataModel.code == -1)
                {
                    MessageBox_Ext.Show(dataModel.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }
            });
        }
        /// <summary>
        /// Runs on a background task. If a capture device is now present, it waits one second and
        /// then replaces the capture object, so the streaming worker reads from the new device on
        /// its next pass.
        /// </summary>
        private void CallBackResetAudio(object obj)
        {
            AsyncExecuteHelper.CreateTask("CloudRadioCreateRT2ResetAudio", () =>
            {
                if (AudioIn.Devices.Length > 0)
                {
                    Thread.Sleep(1000);
                    ReplaceAudioIn();
                }
            });
        }
        #endregion


        private void GetDeviceList(string sid)
        {
            // The query delegate is kept in a static field so it stays alive while the SDK can
            // still call it; it is made again when it targets an earlier instance.
            if (deviceQueryCallback == null || deviceQueryCallback.Target != this)
            {
                deviceQueryCallback = QueryCallback;
            }
            // The device query is sent under the current session token, and its answer is handled
            // by QueryCallback.
            int err = AudioCloudClientSDK.query_device_list(sid, deviceQueryCallback);
            LogHelper.WriteLog(string.Format("query_device_list 返回：{0}", err));
        }

        /// <summary>
        /// Loops until cancellation is requested. Whenever at least 1024 bytes are captured, one
        /// frame is read and sent to the session named by m_sid. Otherwise the loop sleeps 100 ms.
        /// At 16000 bytes per second, a 1024-byte frame is 512 samples, or 64 ms of audio.
        /// </summary>
        private void bwTalk_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!_bwTalk.CancellationPending)
            {
                int frameSize = 1024;
                if (_audioIn != null)
                {
                    if (_audioIn.Available >= frameSize)
                    {
                        var send = new byte[frameSize];
                        _audioIn.Read(send, 0, frameSize);
                        // Each frame is copied into a fresh unmanaged buffer for the native call,
                        // and the buffer is freed as soon as the call returns.
                        var sendptr = Marshal.AllocHGlobal(send.Length);
                        Marshal.Copy(send, 0, sendptr, send.Length);
                        AudioCloudClientSDK.input_audio_data_to_session(m_sid, sendptr, send.Length, 1);
                        Marshal.FreeHGlobal(sendptr);
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }
    }
}
