/*
 * View model for a live broadcast window that streams the local microphone to a set of chosen
 * devices through AudioCloudClientSDK. The user builds a device list, and starting the broadcast
 * posts it over HTTP. The reply's taskId and policyId go into m_tid and m_sid, and policyId is
 * also the session id for create_live_session. The SDK's session-state callback then opens the
 * microphone, starts the elapsed-time timer and starts a BackgroundWorker that pushes audio chunks
 * into the session. Device callbacks keep TalkingDevice and each model's DeviceStateType in step,
 * and the HTTP handlers are registered on window load and removed on window closing.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Lierda.WPFHelper;
using LumiSoft.Net.Media;
using Microsoft.Maps.MapControl.WPF;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast;
using CyveNo.Sdk;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class AddRealTimeBroadcastVM : ViewModelBase
    {
        /// <summary>
        /// Start time for the elapsed-time display; SetLocalRecordTime shows DateTime.Now minus
        /// this value, and it is reset to this same value whenever the list is cleared or the
        /// window closes.
        /// </summary>
        private DateTime m_LocalRecordTime = DateTime.MinValue.AddSeconds(1);
        /// <summary>
        /// Created stopped in SetTimeControl and started only when the session reports
        /// LIVE_SESSION_STATE_INITIALIZED.
        /// </summary>
        private Timer m_LoaclRecordTimer;
        /// <summary>
        /// Period in milliseconds for the elapsed-time timer, so the displayed time refreshes about
        /// three times a second.
        /// </summary>
        private int m_TimerSpan = 300;
        /// <summary>
        /// Zero means no task exists, so cancel sends nothing and audition shows a warning; it is
        /// set from taskId in CallBackRealBc, with a null taskId stored as 0.
        /// </summary>
        private int m_tid=0;//取消任务id
        /// <summary>
        /// Session id taken from the create reply's policyId; while it is non-empty
        /// OpenBroadCastCallExcute posts nothing, and devices added later are also sent to the
        /// running task. It is cleared when the session leaves the initialized state or the window
        /// closes.
        /// </summary>
        private string m_sid = string.Empty;
        /// <summary>
        /// Uids the SDK currently reports as joined to the session; entries are added without
        /// duplicates and drive the per-device state shown in RealTimeBroadcastModelList.
        /// </summary>
        public ObservableCollection<string> TalkingDevice
        {
            get { return _talkingDevice; }
            set
            {
                _talkingDevice = value;
                this.OnPropertyChanged(() => this.TalkingDevice);
            }
        }
        /// <summary>
        /// Devices chosen for the broadcast; their DeviceCode is matched against SDK uids to update
        /// DeviceStateType.
        /// </summary>
        public ObservableCollection<RealTimeBroadcastModel> RealTimeBroadcastModelList
        {
            get { return _realTimeBroadcastModelList; }
            set
            {
                _realTimeBroadcastModelList = value;
                this.OnPropertyChanged(() => this.RealTimeBroadcastModelList);
            }
        }


        private bool _isShownAddGroup = true;
        public bool IsShownAddGroup
        {
            get
            {
                return _isShownAddGroup;
            }
            set
            {
                _isShownAddGroup = value;
                this.OnPropertyChanged(() => this.IsShownAddGroup);
            }
        }

        private bool _isAddDeviceEnable = true;
        public bool IsAddDeviceEnable
        {
            get { return _isAddDeviceEnable; }
            set
            {
                _isAddDeviceEnable = value;
                this.OnPropertyChanged(() => this.IsAddDeviceEnable);
            }
        }

        private Visibility _isAddDeviceVisiable = Visibility.Collapsed;
        public Visibility IsAddDeviceVisiable
        {
            get { return _isAddDeviceVisiable; }
            set
            {
                _isAddDeviceVisiable = value;
                this.OnPropertyChanged(() => this.IsAddDeviceVisiable);
            }
        }

        private Visibility _isRadioWating;
        public Visibility IsRadioWating
        {
            get { return _isRadioWating; }
            set
            {
                _isRadioWating = value;
                this.OnPropertyChanged(() => this.IsRadioWating);
            }
        }

        private Visibility _isRadioRecording = Visibility.Collapsed;
        public Visibility IsRadioRecording
        {
            get { return _isRadioRecording; }
            set
            {
                _isRadioRecording = value;
                this.OnPropertyChanged(() => this.IsRadioRecording);
            }
        }

        private Visibility _isRadioDone = Visibility.Collapsed;
        public Visibility IsRadioDone
        {
            get { return _isRadioDone; }
            set
            {
                _isRadioDone = value;
                this.OnPropertyChanged(() => this.IsRadioDone);
            }
        }

        private RadioStateEnum _radioState;
        /// <summary>
        /// Setting a state shows exactly one of the waiting, recording and done panels; any value
        /// other than these three only stores the backing field.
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
                switch (value)
                {
                    case RadioStateEnum.准备:

                        IsRadioWating = Visibility.Visible;

                        IsRadioRecording = Visibility.Collapsed;

                        IsRadioDone = Visibility.Collapsed;

                        break;
                    case RadioStateEnum.录音中:

                        IsRadioWating = Visibility.Collapsed;

                        IsRadioRecording = Visibility.Visible;

                        IsRadioDone = Visibility.Collapsed;

                        break;
                    case RadioStateEnum.完成:

                        IsRadioWating = Visibility.Collapsed;

                        IsRadioRecording = Visibility.Collapsed;

                        IsRadioDone = Visibility.Visible;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Shown as mm:ss and reset to "00:01" when recording stops or a cancel succeeds.
        /// </summary>
        private string _recordingTime = "00:01";
        public string RecordingTime
        {
            get
            {
                return _recordingTime;
            }
            set
            {
                _recordingTime = value;
                this.OnPropertyChanged(() => this.RecordingTime);
            }
        }


        public CommandBase AddDeviceCmd { get; set; }

        public CommandBase CloseTalkingCmd { get; set; }
        public CommandBase OpenBroadCastCmd { get; set; }

        public CommandBase ClearDeviceCmd { get; set; }

        public CommandBase AuditionCmd { get; set; }

        private int _groupCallChooseDeviceCount;
        public int GroupCallChooseDeviceCount
        {
            get
            {
                return _groupCallChooseDeviceCount;
            }
            set
            {
                _groupCallChooseDeviceCount = value;
                this.OnPropertyChanged(() => this.GroupCallChooseDeviceCount);
            }
        }

        private int _deviceCount;
        public int DeviceCount
        {
            get
            {
                return _deviceCount;
            }
            set
            {
                _deviceCount = value;
                this.OnPropertyChanged(() => this.DeviceCount);
            }
        }

        private int _successCount;
        public int SuccessCount
        {
            get
            {
                return _successCount;
            }
            set
            {
                _successCount = value;
                this.OnPropertyChanged(() => this.SuccessCount);
            }
        }

        private ImageSource _emptyFile;

        public ImageSource EmptyFile
        {
            get
            {
                // Every read builds a new BitmapImage from the skin directory prefix, so the
                // getter returns that file's image whatever the setter last stored.
                _emptyFile = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/CloudRadio/iCON_EmptyDevice.png", UriKind.RelativeOrAbsolute)); ;
                return _emptyFile;
            }
            set
            {
                _emptyFile = value;
                this.OnPropertyChanged(() => this.EmptyFile);
            }
        }

        private ObservableCollection<string> _talkingDevice = new ObservableCollection<string>();
        private ObservableCollection<RealTimeBroadcastModel> _realTimeBroadcastModelList = new ObservableCollection<RealTimeBroadcastModel>();
        public AddRealTimeBroadcastVM(object windows)
        {
            // The endpoint notification client is registered here and stays registered; the public
            // wrappers below can register or unregister other clients on the same enumerator.
            deviceEnum = new MMDeviceEnumerator();
            _bwTalk = new System.ComponentModel.BackgroundWorker();
            notificationClient = new NotificationClientImplementation();
            notifyClient = notificationClient;
            deviceEnum.RegisterEndpointNotificationCallback(notifyClient);

            ClearDeviceCmd = new CommandBase(ClearDeviceExcute, null);
            CloseTalkingCmd = new CommandBase(CloseGourpCallExcute, null);
            OpenBroadCastCmd = new CommandBase(OpenBroadCastCallExcute, null);
            AddDeviceCmd = new CommandBase(AddDeviceExcute, null);
            AuditionCmd = new CommandBase(AuditionExcute, null);
            IsShownAddGroup = false;

            // The SDK keeps only a native function pointer, so these delegates are held in static
            // fields to keep them from being garbage collected; 10000 is the user_data value the
            // callbacks receive back and log.
            stateCallback = new AudioCloudClientSDK.cb_live_session_state(CallBackSessionState);
            AudioCloudClientSDK.set_live_session_state_callback(stateCallback, 10000);

            devicestateCallback = new AudioCloudClientSDK.cb_live_session_remote_device_state(CallbackDeviceState);
            AudioCloudClientSDK.set_live_session_remote_device_state_callback(devicestateCallback, 10000);


            // The timer must exist before any session callback arrives, because
            // CallBackSessionState calls Change on it.
            SetTimeControl();

            // Cancellation support is needed because DoWork loops until CancellationPending is set
            // by the session callback or window closing.
            _bwTalk.WorkerReportsProgress = true;
            _bwTalk.WorkerSupportsCancellation = true;
            _bwTalk.DoWork += bwTalk_DoWork;
        }

        private MMDeviceEnumerator deviceEnum;
        private NotificationClientImplementation notificationClient;
        private IMMNotificationClient notifyClient;
        /// <summary>
        /// Pass-through to the enumerator created in the constructor; the return value is whatever
        /// the enumerator call returns.
        /// </summary>
        public int RegisterEndpointNotificationCallback([In][MarshalAs(UnmanagedType.Interface)] IMMNotificationClient client)
        {
            return deviceEnum.RegisterEndpointNotificationCallback(client);
        }

        public int UnRegisterEndpointNotificationCallback([In][MarshalAs(UnmanagedType.Interface)] IMMNotificationClient client)
        {
            return deviceEnum.UnregisterEndpointNotificationCallback(client);
        }


        /// <summary>
        /// Static, so a second instance of this view model replaces the delegates registered by the
        /// first.
        /// </summary>
        static AudioCloudClientSDK.cb_live_session_state stateCallback;
        static AudioCloudClientSDK.cb_live_session_remote_device_state devicestateCallback;

        /// <summary>
        /// Rebuilt in GetDeviceList whenever it is bound to another instance, so query results
        /// always reach the view model that asked.
        /// </summary>
        static AudioCloudClientSDK.cb_session_device_data deviceQueryCallback;
        /// <summary>
        /// Last state reported by the SDK.
        /// </summary>
        LIVE_SESSION_STATE m_session_state;

        private System.ComponentModel.BackgroundWorker _bwTalk;


        /// <summary>
        /// 设置计时器
        /// </summary>
        private void SetTimeControl()
        {
            // A Timeout.Infinite due time keeps the timer idle until CallBackSessionState calls
            // Change(0, m_TimerSpan).
            m_LoaclRecordTimer = new Timer(new TimerCallback(SetLocalRecordTime), null, Timeout.Infinite, m_TimerSpan);
        }


        /// <summary>
        /// Runs on a thread-pool thread and hands the update to the UI thread. For example, a start
        /// at 10:00:00 and a tick at 10:01:05.3 give "01:05"; the format shows only the minutes
        /// component, so 1 h 2 min 5 s displays "02:05".
        /// </summary>
        private void SetLocalRecordTime(object state)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("计时器", () =>
            {
                TimeSpan timeSpan = DateTime.Now.Subtract(m_LocalRecordTime);

                RecordingTime = $"{timeSpan.ToString("mm\\:ss")}";
            });
        }

        public void WindowLoad_Excute(object obj)
        {
            // Handlers must be registered before any HTTP reply for this window arrives;
            // RemoveListener undoes this on closing.
            AddListener();
        }

        public void WindowClosing_Excute(object obj)
        {
            // Listeners are removed first, so replies that arrive after closing no longer update
            // this view model.
            RemoveListener();

            RealTimeBroadcastModelList.Clear();

            TalkingDevice.Clear();

            if (IsAddDeviceVisiable != Visibility.Collapsed)
            {
                IsAddDeviceVisiable = Visibility.Collapsed;
            }

            RadioState = RadioStateEnum.准备;

            m_LocalRecordTime = DateTime.MinValue.AddSeconds(1);

            // The worker only stops at its next loop check, so it may still push one chunk after
            // this call.
            if (_bwTalk.IsBusy)
                _bwTalk.CancelAsync();

            // A Timeout.Infinite due time stops the timer; the period argument has no effect then.
            m_LoaclRecordTimer.Change(Timeout.Infinite, m_TimerSpan);

            // The SDK session is stopped only if one was created, and m_sid is cleared so the next
            // open can start a new broadcast.
            if (!string.IsNullOrEmpty(m_sid))
            {
                int v = AudioCloudClientSDK.stop_current_live_sesssion(m_sid);
                LogHelper.WriteLog($"stop_current_live_sesssion 返回：{v}", LogType.DEBUG);
                m_sid = "";
            }
        }

        private void AddListener()
        {
            // Each handler here must match one in RemoveListener; a handler missed there would
            // still fire after the window closes.
            EventMgr.AddListener(S_AddRealBc._ID, CallBackRealBc);
            //增加设备
            EventMgr.AddListener(S_AddDeviceToBc._ID, CallBackInSertRealBc);

            EventMgr.AddListener(S_CancelBc._ID, CallBackCancelRealBc);

            EventMgr.AddListener(EventId.NotifyAddTimedBroadCastDevice, CallBackAddTimedBroadCastDevice);
            EventMgr.AddListener(S_GetBcList._ID, CallBackGetDataList);

            EventMgr.AddListener(EventId.NotifyCloudRadioResetAudio, CallBackResetAudio);
        }


        private void RemoveListener()
        {
            EventMgr.RemoveListener(S_AddRealBc._ID, CallBackRealBc);
            //增加设备
            EventMgr.RemoveListener(S_AddDeviceToBc._ID, CallBackInSertRealBc);

            EventMgr.RemoveListener(S_CancelBc._ID, CallBackCancelRealBc);

            EventMgr.RemoveListener(EventId.NotifyAddTimedBroadCastDevice, CallBackAddTimedBroadCastDevice);

            EventMgr.RemoveListener(S_GetBcList._ID, CallBackGetDataList);

            EventMgr.RemoveListener(EventId.NotifyCloudRadioResetAudio, CallBackResetAudio);
        }

        //是否可以对讲
        public bool IsTalkEnable
        {
            get
            {
                // True when at least one audio input device exists; IsSuccessSetAudio and
                // CallBackResetAudio always use the first device, index 0.
                return AudioIn.Devices.Length > 0;
            }
        }

        //清空设备
        public void ClearDeviceExcute(object obj)
        {
            // Resets only local state: it contacts no server and does not stop a running session
            // or change m_sid or m_tid.
            RealTimeBroadcastModelList.Clear();

            TalkingDevice.Clear();

            RadioState = RadioStateEnum.准备;

            m_LocalRecordTime = DateTime.MinValue.AddSeconds(1);

            if (IsAddDeviceVisiable != Visibility.Collapsed)
            {
                IsAddDeviceVisiable = Visibility.Collapsed;
            }
        }
        //取消广播
        public void CloseGourpCallExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "130000", "", "pc_cloudBroadcast_makeRealTime_oneKeyCancelRealTimeBtn");
            // Only sends the cancel request; stopping the SDK session and resetting device states
            // happen in CallBackCancelRealBc after the server accepts it.
            if (m_tid!=0)
            {
                var parm = new Dictionary<string, string>();
                parm.Add("taskId", m_tid.ToString());
                HttpMgr.SendPost(S_CancelBc._ID, S_CancelBc._URL, parm);
            }
          

        }

        //发起实时广播
        private void OpenBroadCastCallExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_createLiveTAB_beginBroadcast");
            // Checked first, so without a microphone no request is sent even when devices are
            // listed.
            if (!IsTalkEnable)
            {
                MessageBox_Ext.Show("未检测到麦克风");
                return;
            }
            if (string.IsNullOrEmpty(m_sid))
            {
              
                // The payload list is built before the empty-list check; with zero devices the
                // method returns after the prompt and posts nothing.
                List<DeviceInfoWithoutOnlineStatus> deviceinfo = new List<DeviceInfoWithoutOnlineStatus>();
                foreach (var  item in RealTimeBroadcastModelList)
                {
                    deviceinfo.Add(new DeviceInfoWithoutOnlineStatus()
                    {
                        deviceCode = item.DeviceCode,
                        deviceName = item.DeviceName
                    });
                }
                if (RealTimeBroadcastModelList.Count<1)
                {
                    MessageBox_Ext.Show("请先点击「添加设备」添加待播报设备后，进行再发起实时播报！");
                    return;
                }
                else
                {
                    MessageBox_Ext.Show("实时播报过程中，将同步进行录音，用于回听您的播报内容");

                }
                // Serializes the deviceCode and deviceName pairs of every listed device into the
                // devicesJson form field.
                string devicejson = JsonConvert.SerializeObject(deviceinfo);
               
                var parm = new Dictionary<string, string>();

                parm.Add("devicesJson", devicejson);

                //开始播报则删除正在对讲的设备
                TalkingDevice.Clear();

                // The reply arrives through the S_AddRealBc event and is handled by
                // CallBackRealBc, which creates the live session.
                HttpMgr.SendPost(S_AddRealBc._ID, S_AddRealBc._URL, parm);
            }

        }

        // 添加设备
        private void AddDeviceExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_createLiveTAB_addDevice");
            // The dialog receives the current list; ShowDialog runs through
            // AsyncExecuteTaskUIInvoke rather than directly.
            var dialog = new AddRealTimeDevice(RealTimeBroadcastModelList);
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("添加设备提示", () =>
            {
                dialog.ShowDialog();
            });

        }

        //试听
        private void AuditionExcute(object obj)
        {
            // Audition needs a task id from an earlier broadcast.
            if(m_tid == 0)
            {
                MessageBox_Ext.Show("任务ID为0");
                return;
            }

            var parm = new Dictionary<string, string>();
            // Requests only the first page of 100 entries; CallBackGetDataList searches that page
            // for m_tid, so a task not on it opens with duration 0.
            parm.Add("pageNo", "1");
            parm.Add("pageSize", "100");

            HttpMgr.SendPost(S_GetBcList._ID, S_GetBcList._URL, parm);
        }

        //会话状态回调
        /************************
        * int session_state: LIVE_SESSION_STATE_INITIALIZED   = 0, 表示多对讲服务器连接成功； 
        *  LIVE_SESSION_STATE_INIT_FAILED     = 1, 表示多对讲服务器连接失败；
        *  LIVE_SESSION_STATE_CLOSED    = 2, 表示多对讲服务器已断开。
        * const char* session_id: 会话ID
        *************************/
        private int CallBackSessionState(LIVE_SESSION_STATE session_state, string session_id, int user_data)
        {
            // On LIVE_SESSION_STATE_INITIALIZED the microphone is opened and recording starts; on
            // any other state the session id is cleared, the worker is cancelled and the timer is
            // stopped.
            LogHelper.WriteLog($"CallBackSessionState 回调：session_state:{session_state.ToString()}, session_id:{session_id}, user_data:{user_data.ToString()}", LogType.DEBUG);
            m_session_state = session_state;

            if (session_state == LIVE_SESSION_STATE.LIVE_SESSION_STATE_INITIALIZED)
            {
                //录音失败 提示是否打开麦克风权限
                bool isok = false;
                // Up to three attempts with no delay between them, each disposing and reopening
                // the capture device.
                for(int i = 0;i<3;i++)
                {
                    isok = IsSuccessSetAudio();
                    if (isok==true)
                    {
                        break;
                    }
                }
                if (isok==false)
                {
                    // When every attempt fails, the code posts the cancel request, marks the state
                    // as 完成 and returns -1 to the SDK.
                    MessageBox_Ext.Show("请检查是否已打开麦克风权限，是否已安装好音频驱动。");

                    //录音失败 取消播报
                    CloseGourpCallExcute(null);
                    RadioState = RadioStateEnum.完成;
                    return -1;
                }

                //录音成功 开始计时
                if (IsRadioRecording != Visibility.Visible)
                {
                    m_LoaclRecordTimer.Change(0, m_TimerSpan);
                    m_LocalRecordTime = DateTime.Now;
                    RadioState = RadioStateEnum.录音中;
                }

                // IsBusy keeps the worker from being started twice, which RunWorkerAsync would not
                // allow.
                if (!_bwTalk.IsBusy)
                    _bwTalk.RunWorkerAsync();
            }
            else
            {
                // Clearing the session id lets OpenBroadCastCallExcute create a new broadcast and
                // stops later device additions from being posted to the old task.
                m_sid = "";

                if (_bwTalk.IsBusy)
                    _bwTalk.CancelAsync();

                //完成 停止计时
                if (IsRadioRecording == Visibility.Visible)
                {
                    m_LoaclRecordTimer.Change(Timeout.Infinite, m_TimerSpan);
                    m_LocalRecordTime = DateTime.Now;
                    RecordingTime = "00:01";
                    RadioState = RadioStateEnum.完成;
                }
            }

            return 1;
        }


        private AudioIn _audioIn;

        /// <summary>
        /// Opens the first input device at 8000 Hz, 16 bit, mono, which is 16000 bytes per second,
        /// after disposing any earlier instance. Any exception is logged and turned into false, so
        /// callers can retry.
        /// </summary>
        private bool IsSuccessSetAudio()
        {
            try
            {
                if (_audioIn != null)
                {
                    _audioIn.Dispose();
                    _audioIn = null;
                }
                _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
                return true;
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("音频采集异常，可能是未打开麦克风权限，错误信息: " + exp.Message, LogType.ERROR);
                return false;
            }
        }

        #region 设备状态回调

        /// <summary>
        /// An online state adds the uid once and marks its model 正在播报. Any other state marks the
        /// model 结束播报, but only if the uid was in TalkingDevice, so repeated offline reports do
        /// nothing. The callback always returns 0.
        /// </summary>
        private int CallbackDeviceState(string session_id, string uid, DEVICE_SESSION_STATE state, int user_data)
        {
            LogHelper.WriteLog($"产生 CallbackDevicestate 回调，session_id:{session_id}, uid:{uid}, state:{state.ToString()}, user_data:{user_data}", LogType.DEBUG);
            if (state == DEVICE_SESSION_STATE.DEVICE_SESSION_STATE_ONLINE)
            {
                if (!TalkingDevice.Contains(uid))
                {
                    TalkingDevice.Add(uid);

                    var device = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                    if (device != null)
                    {
                        device.DeviceStateType = (int)RealTimeBroadcastPlayStateEnum.正在播报;
                    }
                }
            }
            else
            {
                if (TalkingDevice.Contains(uid))
                {
                    TalkingDevice.Remove(uid);
                    var device = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                    if (device != null)
                    {

                        device.DeviceStateType = (int)RealTimeBroadcastPlayStateEnum.结束播报;
                    }
                }
            }
            return 0;
        }
        #endregion

        #region 设备列表查询回调

        /// <summary>
        /// Called by the SDK with the result of query_device_list; a blank list returns at once.
        /// </summary>
        private int QueryCallback(string session_id, string p_devlst)
        {
            if (string.IsNullOrWhiteSpace(p_devlst))
            {
                return 0;
            }

            // Parses a JSON array of device status entries and keeps only each uid.
            List<string> uidlist = JsonConvert.DeserializeObject<List<CloudRadioDeviceStatusModel>>(p_devlst).Select(t => t.uid).ToList();

            if (uidlist != null && uidlist.Count > 0)
            {
                foreach (var uid in uidlist)
                {
                    if (!TalkingDevice.Contains(uid))
                    {
                        TalkingDevice.Add(uid);
                    }

                    // Unlike CallbackDeviceState, a uid already in TalkingDevice still has its
                    // model set to 正在播报 here.
                    var device = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                    if (device != null)
                    {
                        device.DeviceStateType = (int)RealTimeBroadcastPlayStateEnum.正在播报;
                    }

                }
            }
            return 0;
        }
        #endregion

        #region  发起实时播报回调
        private void CallBackRealBc(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The cast yields null if the event carries another type; the lambda below relies on
            // it being S_AddRealBc.
            S_AddRealBc dataModel = pArg as S_AddRealBc;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("新建实时播报回调", () =>
            {
                // Code -1 shows the server's msg directly; any other non-zero code goes through
                // NetDataCommon.ShowNetMsg, and nothing is started.
                if (dataModel.code != 0)
                {
                    if(dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }
                    return;
                }
                else
                {
                    if (dataModel.data == null)
                    {
                        return;
                    }
                    // The task id is kept for cancel, audition and later device additions; the
                    // policy id becomes the SDK session id.
                    m_tid = dataModel.data.taskId ?? 0;
                    m_sid = dataModel.data.policyId;
                    // Creating the session is what later triggers CallBackSessionState, which
                    // starts capture and timing.
                    int v = AudioCloudClientSDK.create_live_session(dataModel.data.serverIp, dataModel.data.serverPort, m_sid);
                    LogHelper.WriteLog($"create_live_session 返回：{v}", LogType.DEBUG);
                    
                    CloudRadioRealBCDataMgr.SetDataChange(true);
                    // false is sent while the broadcast runs; CallBackCancelRealBc sends true
                    // after a successful cancel.
                    EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, false);

                    // Asks the SDK which devices have already joined; the answer comes back
                    // through QueryCallback.
                    GetDeviceList(m_sid);
                }
            });
        }
        #endregion

        #region  增加播报设备回调
        private void CallBackInSertRealBc(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_AddDeviceToBc dataModel = pArg as S_AddDeviceToBc;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("实时播报任务增加或删除设备播报回调", () =>
            {
                // Only failures are reported; on success the devices were already added to the
                // local list by CallBackAddTimedBroadCastDevice.
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }
                    return;
                }
            });
        }
        #endregion

        #region  取消实时播报回调
        private void CallBackCancelRealBc(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_CancelBc dataModel = pArg as S_CancelBc;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("取消实时播报回调", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }

                    return;
                }
                else
                {
                    // m_sid is not cleared here; it is cleared when the SDK reports the session
                    // has left the initialized state.
                    int v = AudioCloudClientSDK.stop_current_live_sesssion(m_sid);
                    EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);
                    LogHelper.WriteLog($"stop_current_live_sesssion 返回：{v}", LogType.DEBUG);
                }
                //通话中的设备置于结束状态
                foreach (var uid in TalkingDevice)
                {
                    var device = RealTimeBroadcastModelList.Where(t => t.DeviceCode == uid).FirstOrDefault();
                    if (device != null)
                    {
                        device.DeviceStateType = -1;
                    }
                }

                TalkingDevice.Clear();
                RecordingTime = "00:01";
                // Adding devices stays disabled until CallBackAddTimedBroadCastDevice adds a new
                // one.
                IsAddDeviceEnable = false;

            });
        }
        #endregion

        #region 添加设备回调

        private void CallBackAddTimedBroadCastDevice(object obj)
        {
            //需要加入到会话中
            var pList = (obj as ObservableCollection<CameraItemVM>).Where(r => !RealTimeBroadcastModelList.Any(t => r.id == t.DeviceCode)).ToList();

            if (pList.Count > 0)
            {
                List<DeviceInfoWithoutOnlineStatus> deviceinfo = new List<DeviceInfoWithoutOnlineStatus>();
                //将设备添加到列表中
                foreach (var item in pList)
                {
                    RealTimeBroadcastModel model = new RealTimeBroadcastModel();
                    model.DeviceName = item.DisplayName;
                    model.DeviceCode = item.id;
                    model.DeviceStateImg = DeviceTreeFunction.SetSelectedImg(false, 3, item.onlineStatus, item.cloudStatus);
                    model.DeviceOnlineState = item.onlineStatus ? 1 : 0;
                    RealTimeBroadcastModelList.Add(model);

                    //发起播报后添加的设备需要直接通知加入真实对讲
                    if (!string.IsNullOrEmpty(m_sid) && !TalkingDevice.Contains(item.id))
                    {
                        deviceinfo.Add(new DeviceInfoWithoutOnlineStatus()
                        {
                            deviceCode = item.id,
                            deviceName = item.DisplayName
                        });
                    }
                }

                if (IsAddDeviceVisiable != Visibility.Visible)
                {
                    IsAddDeviceVisiable = Visibility.Visible;
                }
                IsAddDeviceEnable = true;
                //播报开始后 中止设备，将该设备加入播报
                if (!string.IsNullOrEmpty(m_sid))
                {
                    string devicejson = JsonConvert.SerializeObject(deviceinfo);

                    var parm = new Dictionary<string, string>();
                    parm.Add("type", "1");//实时播报传1，定时播报传2，
                    parm.Add("taskId", m_tid.ToString());
                    parm.Add("deviceListJson", devicejson);

                    HttpMgr.SendPost(S_AddDeviceToBc._ID, S_AddDeviceToBc._URL, parm);
                }


            }
        }
        #endregion

        #region  列表回调

        private void CallBackGetDataList(object pArg)
        {
            // Replies are ignored while no task exists, since there is nothing to audition.
            if (m_tid == 0)
                return;

            if (pArg == null)
            {
                return;
            }

            S_GetBcList dataModel = pArg as S_GetBcList;
            // A successful reply with no data or bcList returns here; an error code goes on to
            // its message below.
            if(dataModel.code == 0 && (dataModel.data == null || dataModel.data.bcList==null))
            {
                return ;
            }
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取列表回调", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }
                    return;
                }

                double duration = 0;

                // A null playDuration, or no entry matching m_tid, leaves the duration at 0.
                var task = dataModel.data.bcList.Where(t => t.id == m_tid).FirstOrDefault();
                if (task != null)
                    duration = task.playDuration ?? 0;


                // The dialog gets the live broadcast type, the current task id and the duration
                // found above.
                AuditionWindow dialog = new AuditionWindow(GetFileType.实时播报, m_tid, duration);
                dialog.ShowDialog();
            });
        }
        #endregion

        void CallBackResetAudio(object obj)
        {
            // Runs on a background task. If no input device exists, the current capture object is
            // kept. Otherwise it waits one second, opens a new capture on the first device and
            // only then disposes the old one, so _audioIn never points at a disposed object.
            AsyncExecuteHelper.CreateTask("CloudRadioCreateRT2ResetAudio", () =>
            {
                if (AudioIn.Devices.Length > 0)
                {
                    Thread.Sleep(1000);
                    var oldAudioIn = _audioIn;
                    _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
                    if (oldAudioIn != null)
                        oldAudioIn.Dispose();
                }
            });
        }

        #region  查询在线设备列表
        private void GetDeviceList(string sid)
        {
            // The static delegate is reused only while it targets this instance; otherwise a new
            // one bound to this QueryCallback replaces it and stays referenced statically while
            // native code holds it.
            if (deviceQueryCallback == null || deviceQueryCallback.Target != this)
            {
                deviceQueryCallback = new AudioCloudClientSDK.cb_session_device_data(QueryCallback);
            }

            int v = AudioCloudClientSDK.query_device_list(sid, deviceQueryCallback);
            LogHelper.WriteLog($"query_device_list 返回：{v}", LogType.DEBUG);

        }
        #endregion

        /// <summary>
        /// 音频对讲
        /// </summary>
        private void bwTalk_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Each pass sends one 1024-byte chunk when that much is buffered, about 64 ms of audio
            // at 16000 bytes per second, and otherwise sleeps 100 ms. The loop ends only when
            // cancellation is requested.
            while (!_bwTalk.CancellationPending)
            {
                int oneTimeSize = 1024;
                if (_audioIn != null)
                {
                    if (_audioIn.Available >= oneTimeSize)
                    {
                        byte[] audioBuffer = new byte[oneTimeSize];
                        _audioIn.Read(audioBuffer, 0, oneTimeSize);
                        // The SDK takes a native pointer, so the chunk is copied to unmanaged
                        // memory and freed as soon as the upload call returns; it goes to channel
                        // 1 of the current session.
                        IntPtr unmanagedPointer = Marshal.AllocHGlobal(audioBuffer.Length);
                        Marshal.Copy(audioBuffer, 0, unmanagedPointer, audioBuffer.Length);
                        // 上传语音数据

                        /*****************************
                           * session_id: 会话编码
                           * IntPtr audio_data: 采集语音数据包
                           * int data_length: 语音数据包长度
                           * int chanel: 语音数据通道序号
                           ********************************/
                        AudioCloudClientSDK.input_audio_data_to_session(m_sid, unmanagedPointer, audioBuffer.Length, 1);
                        Marshal.FreeHGlobal(unmanagedPointer);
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
