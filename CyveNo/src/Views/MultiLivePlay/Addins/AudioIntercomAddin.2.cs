/*
 * Runs two-way voice intercom for one player block. Open first picks a route. Devices whose source
 * is local NVR, local IPC, server platform or local box use the websocket route. Any other device
 * uses a route chosen by firmware version: 2, 3, or anything else. Each route gets a native talk
 * handle through HTTP requests, SDK calls or both, and the replies come back through EventMgr
 * listeners or native callbacks. Those callbacks write into a cache, static fields or flags, which
 * the async open methods poll. After a successful open, a BackgroundWorker pushes 8 kHz 16-bit
 * mono microphone data to the handle while a one-second timer reports elapsed time. Close re-reads
 * the device item, cancels the worker and calls the teardown that matches Open's route.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using NAudio.Wave;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra;
using TELNERIO.VLCPlayerForm;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Net;
using CyveNo.SaveData;
using CyveNo.Sdk;
using CyveNo.ViewModels;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 语音对讲
    /// </summary>
	public class AudioIntercomAddin : AddinAbstract
	{
        #region Callback定义
        /// <summary>
        /// Native code calls this delegate through a cdecl function pointer. The integer it passes
        /// is what SetAddDeviceByCTEICallback inspects, and only 0 counts as success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetAddDeviceByCTEIEventCallback(int msg);

        /// <summary>
        /// Signature for the status callback that KjPCSdk.createVoiceTalk receives. errMsg is
        /// marshalled from a native ANSI C string (LPStr).
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void statusCallback(KjPCSdk.VOICE_TALK_STATUS status, ref IntPtr p, KjPCSdk.VOICE_TALK_ERROR_CODE errCode, [MarshalAs(UnmanagedType.LPStr)] string errMsg);
        #endregion

        #region 成员变量
        /// <summary>
        /// Static because the native callback that writes it is static. It is reset to -1 before
        /// each attempt in OpenTalking_Valdelio and becomes 0 only when the callback reports code
        /// 0.
        /// </summary>
        private static int m_CallBackAddDevice_Valdelio = -1;
        /// <summary>
        /// Set to true by SetAddDeviceByCTEICallback for any code, so OpenTalking_Valdelio's wait
        /// can end even when no device pointer arrives.
        /// </summary>
        private static bool m_OccurCallBack = false;
        /// <summary>
        /// 语音对讲时间定时器
        /// </summary>
        private System.Timers.Timer m_intercomTimer;

        /// <summary>
        /// 语音对讲秒数
        /// </summary>
        private double m_intercomSeconds;

        /// <summary>
        /// 语音输入设备
        /// </summary>
        private LumiSoft.Net.Media.AudioIn _audioIn;

        /// <summary>
        /// 对讲连接handle
        /// </summary>
        private int m_DeviceHandle_Calnevio;
        /// <summary>
        /// Every RayNetSdk call picks this 64-bit handle when Environment.Is64BitProcess is true,
        /// and the int field otherwise. Only one of the pair is meaningful in a given process.
        /// </summary>
        private Int64 m_DeviceHandle_Calnevio64;

        /// <summary>
        /// Elife对讲连接handle
        /// </summary>
        private IntPtr m_StartTalkPtr_Valdelio;

        /// <summary>
        /// 4.0对讲连接handle
        /// </summary>
        private IntPtr m_StartTalkPtr_PCSDK;
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable, so the garbage collector
        /// cannot reclaim it while native code still holds the function pointer.
        /// </summary>
        public static SetAddDeviceByCTEIEventCallback SetAddDeviceByCTEICallbackHandle = SetAddDeviceByCTEICallback;

        /// <summary>
        /// Last status written by voiceTalkStatusCallback. It is static because the callback is
        /// static, which also means every instance shares it. OpenTalking_PCSDK seeds it and then
        /// polls it.
        /// </summary>
        private static KjPCSdk.VOICE_TALK_STATUS m_CallBackStatus_PCSDK;
        private static CaptureState lastState;
        /// <summary>
        /// One capture object shared by all instances. Each call to BeginGetAudioData_PCSDK
        /// replaces it.
        /// </summary>
        private static IAudioCapture capture;
        /// <summary>
        /// Guards the capture handler: while one buffer is being split and sent, a handler call
        /// that finds this false returns without sending its data.
        /// </summary>
        private static bool bIsReady = true;
        /// <summary>
        /// Static so the static status callback and the worker's error log can name the device. It
        /// is set by both PCSDK open paths.
        /// </summary>
        private static string m_deviceUid;
        #endregion

        #region 属性
        /// <summary>
        /// Set by the open paths and by the websocket event callbacks. Close clears it before
        /// teardown, and so does ResetIntercomTimer.
        /// </summary>
        public bool IsOpened { get; private set; }

        /// <summary>
        /// 获取是否支持语音对讲
        /// </summary>
		public bool IsTalkEnable
		{
			// True when at least one audio input device exists. Open refuses to continue
			// otherwise, which also guarantees that the Devices[0] used by the open paths exists.
			get { return LumiSoft.Net.Media.AudioIn.Devices.Length > 0; }
		}

        /// <summary>
        /// Stays -1 until Open copies PlayInfo.fwVersion. Open, Close and the worker loop all
        /// switch on it: 2 and 3 have their own branches and every other value, -1 included, takes
        /// the default branch.
        /// </summary>
        private Int32 m_FwVersion = -1;

        /// <summary>
        /// Kept so that Close can still choose the right teardown when the device item lookup
        /// returns null.
        /// </summary>
        private int m_deviceSource = -1;

        /// <summary>
        /// Loops pushing microphone data until CancelAsync is called. The open paths start it only
        /// when it is not already busy, so at most one loop runs per instance.
        /// </summary>
        private BackgroundWorker _bwTalk = new BackgroundWorker(); //发送语音数据

        //对讲相关参数
        public class GetWSBody
        {
            /// <summary>
            /// CallBackGetGatewayByVoice overwrites scheme, hostIP, hostPort, sessionId and token
            /// from the gateway reply. The IPv6 fields and getURL keep these defaults when the
            /// object is serialized into _resp.
            /// </summary>
            public string scheme = "ws";
            public string hostIP = "203.0.113.10";
            public string hostPort = "8788";
            public string getURL = "/";
            public string scheme6 = "";
            public string hostIP6 = "";
            public string hostPort6 = "";
            public string getURL6 = "";
            public string sessionId = "32900";
            public string token = "YOUR_TOKEN";            
            
        }
        /// <summary>
        /// Created in CallBackDeviceOperationByVoice. CloseTalkingGBSB_PCSDK and the failure branch
        /// of eventCallBack stop and dispose it.
        /// </summary>
        private KJuniVoiceTalk handle;
        /// <summary>
        /// Polled by OpenTalkingGBSB_PCSDK. Every failure branch and the success event of the
        /// websocket chain set it, so the open can return before its 60-second limit.
        /// </summary>
        private bool _isFinish = false;
        private GetWSBody info;
        /// <summary>
        /// This delegate and kj_eventcb are passed to native code, and the fields keep them
        /// reachable for as long as the talk handle may call them.
        /// </summary>
        private KJUNI_USER_DELEGATE kj_delegate;
        private KJUNI_EVENT_CALLBACK kj_eventcb;
        /// <summary>
        /// JSON form of info. GetLoginParam hands it to the native side when asked for login
        /// parameters.
        /// </summary>
        private string _resp = "";


        #endregion

        #region 事件
        /// <summary>
        /// 对讲进程事件
        /// </summary>
        public event Action<TimeSpan> IntercomProgress;
        #endregion

        private string _cacheUrlKey
        {
            // Concatenates the response ID, the block Id and the device uid, so two blocks playing
            // the same device, or one block switching devices, use separate cache slots.
            get { return S_GetVideoSecurityCode._ID + PBlock.Id.ToString() + PBlock.PlayInfo.uid; }
        }

        public AudioIntercomAddin(VlcPlayerBlockItemVM block)
            : base(block)
        {
            // Cancellation support is required because Close stops the loop with CancelAsync, and
            // the loop exits only by seeing CancellationPending.
            _bwTalk.WorkerReportsProgress = true;
            _bwTalk.WorkerSupportsCancellation = true;
            _bwTalk.DoWork += bwTalk_DoWork;

            m_intercomTimer = new System.Timers.Timer();
            // 1000 ms, so each Elapsed event adds exactly one second to m_intercomSeconds. Only a
            // successful Open starts the timer.
            m_intercomTimer.Interval = 1000;
            m_intercomTimer.Elapsed += _intercomTimer_Elapsed;
        }

        /// <summary>
        /// 开启语音对讲
        /// </summary>
        /// <returns>开启是否成功</returns>
        public async Task<bool> Open()
        {
            // Checking for a microphone first means no device lookup, HTTP request or SDK call
            // happens without one.
            if (!IsTalkEnable)
            {
                DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_talk_fail", PBlock.PlayInfo.uid);

                MessageBox_Ext.Show("未检测到麦克风");
                return false;
            }

            // A null device item ends the open before any route state changes.
            var deviceItem = DeviceTreeFunction.GetCurrentDeviceItem(PBlock.PlayInfo.uid, PBlock.PlayInfo.treeType);
            if (deviceItem == null)
            {
                MessageBox_Ext.Show("开启语音对讲失败，请稍后再试！");
                return false;
            }

            // Reset so the progress reported by the timer starts from zero for this session.
            m_intercomSeconds = 0;

            m_FwVersion = PBlock.PlayInfo.fwVersion;
            m_deviceSource = deviceItem.deviceSource;

            // These sources always use the websocket route, whatever their firmware version.
            if (deviceItem.deviceSource == (int)TYDeviceSource.SecurityNVRLocal || deviceItem.deviceSource == (int)TYDeviceSource.SecurityIPCLocal || deviceItem.deviceSource == (int)TYDeviceSource.ServerPlatform || deviceItem.deviceSource == (int)TYDeviceSource.ESeeBoxLocal)
            {
                MessageBox_Ext.Show(@"如果设备不支持，设备不会有反应提示");
                IsOpened = await OpenTalkingGBSB_PCSDK();
            }
            else
            {   
                #region  分设备类型对讲
                // Example: fwVersion 3 takes OpenTalking_PCSDK. A value of 0 or -1 falls to the
                // default RayNetSdk route.
                switch (m_FwVersion)
                {
                    case 2: //3.0设备
                        IsOpened = await OpenTalking_Valdelio();
                        break;
                    case 3: //4.0设备
                        IsOpened = await OpenTalking_PCSDK();
                        break;
                    default: //2.0设备
                        IsOpened = await OpenTalking_Calnevio();
                        break;
                }
                #endregion
            }
            

            // The timer runs only after a successful open. When m_FwVersion is 2 no message is
            // shown here, because each failing return in OpenTalking_Valdelio already shows its
            // own message.
            if (IsOpened)
            {
                m_intercomTimer.Start();
            }
            else if (m_FwVersion != 2)
                MessageBox_Ext.Show("开启语音对讲失败，请稍后再试！");

            // Published on success and on failure alike, with the block Id and the result, so
            // listeners can update their state either way.
            EventMgr.TriggerEvent(EventId.AudioIntercomAddinTalkOpen, new object[] { PBlock.Id, IsOpened});
            return IsOpened;
        }

        /// <summary>
        /// 关闭语音对讲
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Close()
        {
            try
            {
                // Cleared before any teardown so that other code reading IsOpened sees the session
                // as closed even if a teardown step throws.
                IsOpened = false;

                if (_bwTalk.IsBusy)
                {
                    // Only requests a stop. The loop exits at its next CancellationPending check.
                    _bwTalk.CancelAsync();
                }

                DeviceItem deviceItem = DeviceTreeFunction.GetCurrentDeviceItem(PBlock.PlayInfo.uid, PBlock.PlayInfo.treeType);
                // Prefers the current firmware version from the device tree and falls back to the
                // one Open stored.
                m_FwVersion = deviceItem == null ? m_FwVersion : deviceItem.fwVersion;

                // Gives the worker loop, which may be sleeping up to 100 ms per idle pass, time to
                // see the cancel before the audio input and handles it reads are released below.
                await Task.Delay(1000);

                bool bResult = false;
                // Uses the same source test as Open, with the value Open stored as a fallback, so
                // the teardown matches the route that was opened.
                int deviceSource = deviceItem == null ? m_deviceSource : deviceItem.deviceSource;
                if (deviceSource == (int)TYDeviceSource.SecurityNVRLocal || deviceSource == (int)TYDeviceSource.SecurityIPCLocal || deviceSource == (int)TYDeviceSource.ServerPlatform || deviceSource == (int)TYDeviceSource.ESeeBoxLocal)
                {
                    bResult = CloseTalkingGBSB_PCSDK();
                }
                else
                {
                    #region 分设备类型关闭对讲
                    switch (m_FwVersion)
                    {
                        case 2: //3.0设备
                            bResult = CloseTalking_Valdelio();
                            break;
                        case 3: //4.0设备
                            bResult = CloseTalking_PCSDK();
                            break;
                        default: //2.0设备
                            bResult = CloseTalking_Calnevio();
                            break;
                    } 
                   #endregion
                }
                // The route's result. Any exception is logged and reported as false instead of
                // being thrown to the caller.
                return bResult;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("audiointercomaddin close:" + ex.ToString(),LogType.ERROR);
                return false;
            }
        }

        /// <summary>
        /// 发送语音数据
        /// </summary>
        private void bwTalk_DoWork(object sender, DoWorkEventArgs e)
        {
            // The firmware branch is chosen again on every pass, using whatever m_FwVersion holds
            // at that moment.
            while (!_bwTalk.CancellationPending)
            {
                // 1024 bytes for the fwVersion-2 and default branches. With the default branch's
                // 8000 Hz 16-bit mono input, 1024 bytes is 512 samples, or 64 ms.
                int bufferSize = 1024;

                switch (m_FwVersion)
                {
                    case 2: //3.0设备
                        #region 3.0设备
                        // Locks the audio source shared through SDKDeviceOpenTalkMrg. Only a full
                        // 1024-byte block is read and written to the SDK; with less available, the
                        // loop sleeps 100 ms inside the lock.
                        lock (SDKDeviceOpenTalkMrg._audioInSDK)
                        {
                            if (SDKDeviceOpenTalkMrg._audioInSDK.Available >= bufferSize)
                            {
                                SDKDeviceOpenTalkMrg._bytes = new byte[bufferSize];
                                SDKDeviceOpenTalkMrg._audioInSDK.Read(SDKDeviceOpenTalkMrg._bytes, 0, bufferSize);                                
                                
                                IntPtr directAllocMem = Marshal.AllocHGlobal(SDKDeviceOpenTalkMrg._bytes.Length);
                                Marshal.Copy(SDKDeviceOpenTalkMrg._bytes, 0, directAllocMem, SDKDeviceOpenTalkMrg._bytes.Length);

                                ValdelioSdk.api_write_audio_frame(0, SDKDeviceOpenTalkMrg._bytes, (uint)bufferSize, 0);

                                Marshal.FreeHGlobal(directAllocMem);
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }                        
                        #endregion
                        break;
                    case 3: //4.0设备
                        #region 4.0设备                        
                        try
                        {                                                        
                            if (_audioIn != null)
                            {
                                // 640 bytes at 8000 Hz, 16-bit, mono is 320 samples, or 40 ms per
                                // send to the PCSDK talk handle.
                                bufferSize = 640;
                                if (_audioIn.Available >= bufferSize)
                                {                                    
                                    var bytes = new byte[bufferSize];
                                    _audioIn.Read(bytes, 0, bufferSize);

                                    IntPtr directAllocMem = Marshal.AllocHGlobal(bytes.Length);
                                    Marshal.Copy(bytes, 0, directAllocMem, bytes.Length);

                                    KjPCSdk.sendVoiceData(m_StartTalkPtr_PCSDK, bytes, bufferSize);

                                    Marshal.FreeHGlobal(directAllocMem);
                                }
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is only logged, and the loop keeps running until it is
                            // cancelled.
                            LogHelper.WriteLog("4.0设备" + m_deviceUid + "发生语音数据异常：" + ex.ToString(), LogType.ERROR);                            
                        }                                           
                        #endregion
                        break;
                    default: //2.0设备
                        #region  2.0设备
                        if (_audioIn != null)
                        {
                            if (_audioIn.Available >= bufferSize)
                            {
                                int iStatus = 0;

                                if (Environment.Is64BitProcess)
                                {
                                    // The SDK is queried each time a full block is available.
                                    // Status 5 makes the code call StartVoice, and status 12
                                    // latches IsTalk.
                                    iStatus = RayNetSdk64.COM_AVD_DEV_EventNotify(m_DeviceHandle_Calnevio64);  //通知服务器是否允许接受数据 
                                }
                                else
                                {
                                    iStatus = RayNetSdk.COM_AVD_DEV_EventNotify(m_DeviceHandle_Calnevio);  //通知服务器是否允许接受数据 
                                }

                                if (iStatus == 5)
                                {                                    
                                    if (Environment.Is64BitProcess)
                                    {
                                        RayNetSdk64.COM_AVD_DEV_StartVoice(m_DeviceHandle_Calnevio64);
                                    }
                                    else
                                    {
                                        RayNetSdk.COM_AVD_DEV_StartVoice(m_DeviceHandle_Calnevio);
                                    }
                                }

                                if (iStatus == 12)
                                {
                                    IsTalk = true;
                                }

                                // IsTalk stays true until ResetIntercomTimer clears it. While it
                                // is false, available audio is left unread in _audioIn.
                                if (IsTalk)
                                {
                                    byte[] buffer = new byte[bufferSize];
                                    
                                    _audioIn.Read(buffer, 0, buffer.Length);

                                    IntPtr directAllocMem = Marshal.AllocHGlobal(buffer.Length);
                                    Marshal.Copy(buffer, 0, directAllocMem, buffer.Length);

                                    if (Environment.Is64BitProcess)
                                    {
                                        RayNetSdk64.COM_AVD_DEV_SendVoiceData(m_DeviceHandle_Calnevio64, directAllocMem, (uint)buffer.Length);  //发送语音数据 
                                    }
                                    else
                                    {
                                        RayNetSdk.COM_AVD_DEV_SendVoiceData(m_DeviceHandle_Calnevio, directAllocMem, (uint)buffer.Length);  //发送语音数据 
                                    }
                                    
                                    Marshal.FreeHGlobal(directAllocMem);
                                }
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }                       
                        #endregion
                        break;
                }
            }
        }

        /// <summary>
        /// 语音对讲定时器回调
        /// </summary>
        private void _intercomTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread when no
            // SynchronizingObject is set, so IntercomProgress handlers run off the UI thread.
            m_intercomSeconds += 1;

            var timeSpan = TimeSpan.FromSeconds(m_intercomSeconds);
            if (IntercomProgress != null)
                IntercomProgress(timeSpan);
        }

        /// <summary>
        /// 重置语音对讲定时器
        /// </summary>
        private void ResetIntercomTimer()
        {
            // Every close path calls this. It reports zero elapsed time once, stops the timer and
            // clears both IsOpened and IsTalk.
            m_intercomSeconds = 0;

            var timeSpan = TimeSpan.FromSeconds(m_intercomSeconds);
            if (IntercomProgress != null)
                IntercomProgress(timeSpan);

            m_intercomTimer.Stop();

            IsOpened = false;
            IsTalk = false;
        }

        public bool IsTalk { get; private set; }

        #region 老设备
        /// <summary>
        /// 开启语音对讲
        /// </summary>
        /// <returns></returns>
        private async Task<bool> OpenTalking_Calnevio()
        {
            if (_audioIn == null)
            {
                // Created once and reused: the first input device at 8000 Hz, 16-bit, mono. The
                // close paths dispose it and set it to null.
                _audioIn = new LumiSoft.Net.Media.AudioIn(LumiSoft.Net.Media.AudioIn.Devices[0], 8000, 16, 1);
            }

            #region 获取设备VideoSecurityCode            
            // Clearing the slot first means the wait below can only be satisfied by this request's
            // reply, never by a handle cached earlier.
            CodingHelper.SetCache(_cacheUrlKey, null);
            var deviceCode = PBlock.PlayInfo.uid;

            // The listener is registered before the request is sent, so the reply cannot arrive
            // unheard. CallBackSecurityCode removes it and writes a handle or -1 into the cache
            // slot.
            EventMgr.AddListener(S_GetVideoSecurityCode._ID, CallBackSecurityCode);
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "deviceCode", deviceCode },
                { "type", PBlock.PlayInfo.treeType }
            };
            // Carries the block Id as a string. CallBackSecurityCode compares args[1] with
            // PBlock.Id to ignore replies meant for other blocks.
            HttpMgr.SendPost(S_GetVideoSecurityCode._ID, S_GetVideoSecurityCode._URL, parameters, PBlock.Id.ToString(), deviceCode, PBlock.PlayInfo?.deviceSource);
            #endregion

            // If the wait ends with the slot still null, Convert.ToInt64(null) gives 0 and the
            // open fails. A cached -1 fails the same way, because only a handle above 0 counts as
            // success.
            await CodingHelper.WaitForTrue(() => CodingHelper.GetCache(_cacheUrlKey) != null, 5);
            if (Environment.Is64BitProcess)
            {
                m_DeviceHandle_Calnevio64 = Convert.ToInt64(CodingHelper.GetCache(_cacheUrlKey));
                return m_DeviceHandle_Calnevio64 > 0;
            }
            m_DeviceHandle_Calnevio = Convert.ToInt32(CodingHelper.GetCache(_cacheUrlKey));
            return m_DeviceHandle_Calnevio > 0;
        }
        
        private void CallBackSecurityCode(object pArgs)
        {
            if (pArgs == null)
                return;
            // Expected layout: args[0] is the reply, args[1] the block Id, args[2] the device code
            // and args[3] the tree type.
            var args = pArgs as object[];
            if (args == null)
                return;
            var blockId = args[1] as string;
            var deviceCode = args[2] as string;
            var treeType = args[3];
            // Replies for other blocks are ignored, and the listener stays registered until this
            // block's reply arrives.
            if (Convert.ToInt32(blockId) == PBlock.Id)
            {
                string videoSecretName = "";                
                string videoSecretKey = "";
                string ddns = "";
                string dormancyStatus = "";                
                EventMgr.RemoveListener(S_GetVideoSecurityCode._ID, CallBackSecurityCode);
                var returnData = args[0] as S_GetVideoSecurityCode;
                // On a non-zero code the message is shown and nothing is cached, so the wait in
                // OpenTalking_Calnevio runs to its limit and reads a handle of 0.
                if (returnData.code != 0)
                {
                    NetDataCommon.ShowNetMsg(returnData);
                    return;
                }

                TalleViaLogHelper.AddTalleViaLog(returnData, "30000", S_GetVideoSecurityCode._URL, "", deviceCode);
                dormancyStatus = returnData.dormancyStatus.ToString()?? "";
                videoSecretName = returnData.videoSecretName;
                videoSecretKey = returnData.videoSecretKey;
				ddns = returnData.ddns;
                
                try
                {
                    // A connection is attempted only when dormancyStatus is "2". Any other value
                    // caches -1 and logs the block's play info.
                    if ("2" == dormancyStatus)
                    {
                        int iStatus = 0;
                        int handle = 0;
                        Int64 handle64 = 0;
                        
                        var uid = PBlock.PlayInfo.uid;
                        var user = videoSecretName.Trim();
                        var pass = videoSecretKey.Trim();
                        byte[] b;
                        byte[] c;

                        // videoSecretName and videoSecretKey arrive Base64-encoded. Invalid text
                        // throws FormatException, which the catch below turns into a cached -1.
                        b = Convert.FromBase64String(user);//转换为byte[]数组
                        c = Convert.FromBase64String(pass);//转换为byte[]数组

                        
                        if (Environment.Is64BitProcess)
                        {
                            iStatus = RayNetSdk64.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref handle64, ddns, uid, null, null, b, b.Length, c, c.Length, 1, 0);
                        }
                        else
                        {
                            iStatus = RayNetSdk.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref handle, ddns, uid, null, null, b, b.Length, c, c.Length, 1, 0);
                        }

                        // Status 1 starts the send loop. The handle is cached either way below, so
                        // Open's success still depends only on the handle being above 0.
                        if (iStatus == 1)
                        {
                            if (!_bwTalk.IsBusy)
                            {
                                _bwTalk.RunWorkerAsync();
                            }

                            TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_talk_success", PBlock.PlayInfo.uid);
                        }                            
                        else
                            TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_talk_fail", PBlock.PlayInfo.uid);


                        if (Environment.Is64BitProcess)
                        {
                            CodingHelper.SetCache(_cacheUrlKey, handle64);
                        }
                        else
                            CodingHelper.SetCache(_cacheUrlKey, handle);
                    }
                    else
                    {
                        CodingHelper.SetCache(_cacheUrlKey, -1);
                        LogHelper.WriteLog("打开2.0设备语音对讲失败，uid: " + PBlock.PlayInfo.uid + " voicePlayFlag: " + PBlock.PlayInfo.voicePlayFlag +
                            " deviceBind: " + PBlock.PlayInfo.deviceBind +
                            " onlineStatus: " + PBlock.PlayInfo.onlineStatus +
                            " fwVersion: " + PBlock.PlayInfo.fwVersion +
                            " deviceSource: " + PBlock.PlayInfo.deviceSource, LogType.ERROR);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while connecting caches -1, which lets the wait in
                    // OpenTalking_Calnevio end at once with a failure.
                    LogHelper.WriteLog("打开2.0设备出错:" + ex.ToString(), LogType.ERROR);
                    TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_talk_fail", IModelDataHandle.RunData.RunDataMgr.CurrentDeviceCode);
                    CodingHelper.SetCache(_cacheUrlKey, -1);
                }
            }
        }

        /// <summary>
        /// 关闭语音对讲
        /// </summary>
        /// <returns></returns>
        private bool CloseTalking_Calnevio()
        {
            #region 关闭连接，并将结束对讲命令发送到设备            

            if (_audioIn != null)
            {
                // The microphone is released before StopVoice is sent to the device.
                _audioIn.Close();
                _audioIn.Dispose();
                _audioIn = null;
            }

            int s = 0;
            if (Environment.Is64BitProcess)
            {
                s = RayNetSdk64.COM_AVD_DEV_StopVoice(m_DeviceHandle_Calnevio64);//发送对讲结束命令
            }
            else
            {
                s = RayNetSdk.COM_AVD_DEV_StopVoice(m_DeviceHandle_Calnevio);//发送对讲结束命令
            }
            
            LogHelper.WriteLog(string.Format("COM_AVD_DEV_StopVoice：{0}", s), LogType.Server);

            // Any non-zero result from StopVoice continues. A 0 returns false at once, leaving the
            // timer running and the camera handle open.
            if (!Convert.ToBoolean(s))
                return false;

            ResetIntercomTimer();


            if (_audioIn != null)
            {
                _audioIn.Dispose();
            }


            // CloseCamera runs only for a positive handle. The field is zeroed either way, so a
            // later close does not reuse the old value.
            if (Environment.Is64BitProcess)
            {
                //关闭连接 
                if (m_DeviceHandle_Calnevio64 > 0)
                {
                    RayNetSdk64.COM_AVD_DEV_CloseCamera(m_DeviceHandle_Calnevio64);//关闭连接 
                }
                m_DeviceHandle_Calnevio64 = 0;
            }
            else
            {
                //关闭连接 
                if (m_DeviceHandle_Calnevio > 0)
                {
                    RayNetSdk.COM_AVD_DEV_CloseCamera(m_DeviceHandle_Calnevio);//关闭连接 
                }
                m_DeviceHandle_Calnevio = 0;
            }

            #endregion

            return true;
        }
        #endregion

        #region 3.0设备
        /// <summary>
        /// Static native callback. m_OccurCallBack is set for every code, code 0 records success,
        /// codes 34001 and 34008 show a retry message, and any other code is only logged.
        /// </summary>
        private static void SetAddDeviceByCTEICallback(int code = -1)
        {
            int msg = code;
            m_OccurCallBack = true;
            LogHelper.WriteLog(string.Format(@"3.0设备语音对讲SetAddDeviceByCTEICallback 回调{0}", msg), LogType.Server);
            if (msg == 0)
            {
                m_CallBackAddDevice_Valdelio = 0;
                return;
            }
            else if (msg == 34001)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show(@"语音对讲打开失败，请重试");
            }
            else if (msg == 34008)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show(@"语音对讲打开失败，请重试！");
            }
        }

        /// <summary>
        /// 开启语音对讲
        /// </summary>
        /// <returns></returns>
        private async Task<bool> OpenTalking_Valdelio()
        {
            // Registers the uid with the shared manager and starts it. Its audio source is what
            // the fwVersion-2 branch of the worker reads.
            SDKDeviceOpenTalkMrg.Add(PBlock.PlayInfo.uid);
            SDKDeviceOpenTalkMrg.Start();

            // A non-zero P2P code fails the open at once, but first forces a fresh P2P login so
            // the next attempt can succeed.
            if (SaveSDKConfig._P2PCode != 0)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show(string.Format("开启语音对讲失败，请稍后再试:{0}", SaveSDKConfig._P2PCode));
                LogHelper.WriteLog("打开3.0设备语音对讲失败，uid: " + PBlock.PlayInfo.uid + " _P2PCode: " + SaveSDKConfig._P2PCode +
                        " voicePlayFlag: " + PBlock.PlayInfo.voicePlayFlag +
                        " deviceBind: " + PBlock.PlayInfo.deviceBind +
                        " onlineStatus: " + PBlock.PlayInfo.onlineStatus +
                        " fwVersion: " + PBlock.PlayInfo.fwVersion +
                        " deviceSource: " + PBlock.PlayInfo.deviceSource, LogType.ERROR);
                SaveSDKConfig._isLoginP2P = false;
                NetDataSDKLogic.P2PCodeLogin();
                return false;
            }

            // A login older than 3 hours is redone before the wait below.
            if (DateTime.Now.Subtract(SaveSDKConfig._LoginTime).TotalHours > 3)
            {
                SaveSDKConfig._isLoginP2P = false;
                NetDataSDKLogic.P2PCodeLogin();
            }

            int waitTimes = 0;
            // waitTimes grows each time the predicate is evaluated, so the wait ends after more
            // than 300 checks even if login never completes. The code goes on regardless of which
            // condition ended it.
            await CodingHelper.WaitForTrue(() => SaveSDKConfig._isLoginP2P
                            || waitTimes++ > 300, 10);
            
            // Resetting both static flags before registering the callback stops values left by an
            // earlier attempt from satisfying the wait below.
            m_CallBackAddDevice_Valdelio = -1;
            m_OccurCallBack = false;
            ValdelioSdk.setAddDeviceByCTEICallBackFunc(SetAddDeviceByCTEICallbackHandle);
            var uidByteArr = Encoding.Default.GetBytes(PBlock.PlayInfo.uid);
            IntPtr devicePtr = IntPtr.Zero;
            // The lookup runs as a background task. The lambda writes devicePtr when the SDK
            // returns, which the wait below observes.
            AsyncExecuteHelper.CreateTask("获取易莱芙对应的设备码CTEI",()=> {
                devicePtr = ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
            });

            LogHelper.WriteLog(@"SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址：" + devicePtr.ToString());

            await CodingHelper.WaitForTrue(()=> m_OccurCallBack || devicePtr != IntPtr.Zero, 10);
            // With no pointer yet, the callback's code decides. Anything but 0, including -1 when
            // the callback never fired, fails and shows the code. A code of 0 allows one
            // synchronous retry of the lookup.
            if (devicePtr == IntPtr.Zero)
			{
                if(m_CallBackAddDevice_Valdelio != 0)
				{
                    MessageBox_Ext.Show(string.Format("开启语音对讲失败，请稍后再试：{0}",m_CallBackAddDevice_Valdelio));
                    return false;
				}
                else
				{
                    devicePtr = ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
                    LogHelper.WriteLog(string.Format(@"补偿结果 SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址{0}：",devicePtr.ToString()));
                }
            }
                
            
            if (devicePtr == IntPtr.Zero)
            {
                MessageBox_Ext.Show("开启语音对讲失败，请稍后再试！");
                return false;
            }
			// The native result is read as an ANSI string and re-encoded with Encoding.Default for
			// the status and start calls.
			string deviceId = Marshal.PtrToStringAnsi(devicePtr);
			byte[] byteDeviceId = Encoding.Default.GetBytes(deviceId);

            //判断设备是否可用
            bool isCanuse = false;
            // Up to three status checks, one second apart. Only status 5 passes, so a device that
            // never reports it fails after about 3 seconds.
            for (int times = 0; times < 3; times++)
			{
                int res = -1;
                res = ValdelioSdk.api_user_device_get_status(byteDeviceId);                    
                LogHelper.WriteLog("SDK方法：api_user_device_get_status res:" + res);

                if (res == 5)
                {
                    isCanuse = true;
                    break;
                }

                await Task.Delay(1000);
            }           

            if(!isCanuse)
			{
                MessageBox_Ext.Show("该设备暂不支持对讲，请稍后重试");
                return false;
			}

            //开始对讲
            m_StartTalkPtr_Valdelio = ValdelioSdk.api_start_rev_audio(byteDeviceId);
            LogHelper.WriteLog("SDK方法：api_start_rev_audio res:" + m_StartTalkPtr_Valdelio, LogType.Server);

            //对讲
            if (!_bwTalk.IsBusy)
            {
                _bwTalk.RunWorkerAsync();
            }

            IsOpened = true;

            return IsOpened;
        }

        /// <summary>
        /// 关闭语音对讲
        /// </summary>
        /// <returns></returns>
        public bool CloseTalking_Valdelio()
        {
            // Does nothing unless m_FwVersion is 2, and returns true in both cases.
            if (m_FwVersion == 2)
            {
                #region 3.0设备

                //关闭对讲
                int res = ValdelioSdk.api_stop_start_rev_audio(m_StartTalkPtr_Valdelio);
                LogHelper.WriteLog("SDK方法：api_stop_start_rev_audio res:" + res);

                ResetIntercomTimer();

                // Undoes the Add and Start calls made in OpenTalking_Valdelio.
                SDKDeviceOpenTalkMrg.Remove(PBlock.PlayInfo?.uid);
                SDKDeviceOpenTalkMrg.Close();

                #endregion
            }

            return true;
        }
        #endregion

        #region 4.0设备
        /// <summary>
        /// Held in a static field so the delegate given to createVoiceTalk stays reachable while
        /// native code may call it.
        /// </summary>
        public static statusCallback voiceStatusCallbackHandle = voiceTalkStatusCallback;

        /// <summary>
        /// 开始获取语音数据
        /// </summary>
        public void BeginGetAudioData_PCSDK()
        {
            // Builds a capture from source device 0 at 8000 Hz, 16-bit, mono, the same format the
            // PCSDK route uses elsewhere.
            AudioCaptureBuilder builder = new AudioCaptureBuilder();
            WaveFormat waveform = new WaveFormat(8000, 16, 1);
            
            builder.fromSourceDevice(0);
            builder.withFormat(waveform);
            // Reset before the new capture is built. OnStateChanged then records each state the
            // capture reports.
            lastState = CaptureState.Stopped;
            capture = builder.build();

            try
            {
                #region AudioCapture发送            
                capture.OnCapturedData += (sender, e) =>
                {                
                    // Nothing is sent until a PCSDK talk handle exists.
                    if (m_StartTalkPtr_PCSDK == IntPtr.Zero)
                    {
                        return;
                    }
                    if (bIsReady)
                    {
                        bIsReady = false;
                        byte[] buffer = e.Buffer;
                        int totalSendBytes = e.BytesRecorded;
                        int alreadySendByte = 0;
                        // Each buffer is cut into 640-byte chunks and the remainder goes last. For
                        // 1600 bytes: 640 is sent (960 left), 640 is sent (320 left), then the
                        // final 320. For exactly 1280 bytes the loop sends one chunk and the last
                        // send carries the other 640. A 0-byte buffer produces one zero-length
                        // send.
                        while (totalSendBytes > 640)
                        {
                            byte[] splitBuffer = new byte[640];
                            Array.Copy(buffer, alreadySendByte, splitBuffer, 0, 640);
                            KjPCSdk.sendVoiceData(m_StartTalkPtr_PCSDK, splitBuffer, 640);
                            totalSendBytes -= 640;
                            alreadySendByte += 640;
                        }
                        byte[] lastSplitBuffer = new byte[totalSendBytes];
                        Array.Copy(buffer, alreadySendByte, lastSplitBuffer, 0, totalSendBytes);
                        KjPCSdk.sendVoiceData(m_StartTalkPtr_PCSDK, lastSplitBuffer, totalSendBytes);
                        bIsReady = true;
                    }                
                };
                #endregion

                capture.OnStateChanged += (sender, e) =>
                {
                    LogHelper.WriteLog(string.Format("4.0设备{0}设置状态回调处理：{1}", PBlock.PlayInfo.uid, e.State), LogType.Server);
                    lastState = e.State;
                    if (e.State == CaptureState.Stopped)
                    {
                        LogHelper.WriteLog(string.Format("4.0设备{0}设置状态回调处理：{1}", PBlock.PlayInfo.uid, e.State), LogType.ERROR);
                    }
                    if (e.LastError != null)
                    {
                        LogHelper.WriteLog("4.0设备" + PBlock.PlayInfo.uid + "设置状态回调处理：" + e.LastError.ToString(), LogType.ERROR);
                    }
                };
                // The volume is set after capturing starts. Any exception from the handlers' setup
                // or from starting is logged, not thrown.
                capture.StartCapture();
                capture.Volume = 100;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("4.0设备" + PBlock.PlayInfo.uid + "发送语音数据异常：" + ex.ToString(), LogType.ERROR);
            }
        }

        /// <summary>
        /// 语音对讲Callback回调
        /// </summary>
        /// <param name="status"></param>
        /// <param name="p"></param>
        /// <param name="errCode"></param>
        /// <param name="errMsg"></param>
        public static void voiceTalkStatusCallback(KjPCSdk.VOICE_TALK_STATUS status, ref IntPtr p, KjPCSdk.VOICE_TALK_ERROR_CODE errCode, [MarshalAs(UnmanagedType.LPStr)] string errMsg)
        {
            // The stored status is what OpenTalking_PCSDK polls for READY or CONNECT_FAILED.
            m_CallBackStatus_PCSDK = status;
            LogHelper.WriteLog(String.Format("4.0设备{0}回调状态：{1}；errCode：{2}；errMsg：{3}", m_deviceUid, status, errCode, errMsg), LogType.Server);
            switch (status)
            {
                case KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_CONNECT_FAILED:
                    {
                        break;
                    }
                case KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_CONNECTED:
                    {
                        break;
                    }
                case KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_LOGINED:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 开启语音对讲
        /// </summary>
        /// <returns></returns>
        private async Task<bool> OpenTalking_PCSDK()
        {
            // Lets the static status callback and the worker's error log name this device.
            m_deviceUid = PBlock.PlayInfo.uid;
            // This listener only removes itself when the media-info reply arrives. The reply's
            // content is not read.
            EventMgr.AddListener(S_GetMediaInfoService._ID, CallBackGetMediaInfoService);
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "deviceCode", PBlock.PlayInfo.uid }
            };
            HttpMgr.SendPost(S_GetMediaInfoService._ID, S_GetMediaInfoService._URL, parameters);

            // Seeding with CONNECTED means the wait below ends only on READY, CONNECT_FAILED, or
            // its evaluation count.
            m_CallBackStatus_PCSDK = KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_CONNECTED;
            // The talk is created with the device uid, the logged-in role id, server mode and the
            // static status callback.
            m_StartTalkPtr_PCSDK = KjPCSdk.createVoiceTalk(PBlock.PlayInfo.uid, LoginUserModel.roleId.ToString(), KjPCSdk.VOICE_TALK_MODE.VT_MODE_SERVER, voiceStatusCallbackHandle);
            KjPCSdk.CALL_TALK_API_REPONSE res = KjPCSdk.startVoiceTalk(m_StartTalkPtr_PCSDK, m_StartTalkPtr_PCSDK, S_GetMediaInfoService._URL);

            if (res != KjPCSdk.CALL_TALK_API_REPONSE.CALL_TALK_API_RESPONSE_SUCCESS)
            {
                LogHelper.WriteLog(String.Format("4.0设备{0}申请开始对讲失败，{1}", PBlock.PlayInfo.uid, res), LogType.Server);
                IsOpened = false;
            }
            else
            {
                int waitTimes = 0;
                // waitTimes counts predicate evaluations, so more than 500 checks without READY or
                // CONNECT_FAILED ends the wait as a timeout.
                await CodingHelper.WaitForTrue(() =>
                        m_CallBackStatus_PCSDK == KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_READY
                            || m_CallBackStatus_PCSDK == KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_CONNECT_FAILED
                            || waitTimes++ > 500, 10);
                if (m_CallBackStatus_PCSDK == KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_READY)
                {
                    LogHelper.WriteLog("4.0设备" + PBlock.PlayInfo.uid + "处于Ready状态，可以开始发送语音数据", LogType.Server);
                    // On READY the microphone is opened at 8000 Hz, 16-bit, mono and the worker
                    // starts sending 640-byte blocks.
                    if (_audioIn == null)
                    {
                        _audioIn = new LumiSoft.Net.Media.AudioIn(LumiSoft.Net.Media.AudioIn.Devices[0], 8000, 16, 1);
                    }

                    if (!_bwTalk.IsBusy)
                    {
                        _bwTalk.RunWorkerAsync();
                    }
                    IsOpened = true;
                }
                else if (m_CallBackStatus_PCSDK == KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_CONNECT_FAILED)
                {
                    LogHelper.WriteLog("4.0设备" + PBlock.PlayInfo.uid + "处于Failed状态，申请开始对讲发生错误，回调上层告知开启语音对讲失败", LogType.Server);
                    IsOpened = false;
                }
                else
                {
                    LogHelper.WriteLog("4.0设备" + PBlock.PlayInfo.uid + "超时5s没有返回状态，申请开始对讲发生错误，回调上层告知开启语音对讲失败", LogType.Server);
                    IsOpened = false;
                }
            }

            // On every failure outcome, whether a rejected start, CONNECT_FAILED or a timeout, the
            // talk handle is destroyed before returning false.
            if (!IsOpened)
                KjPCSdk.destroyVoiceTalk(m_StartTalkPtr_PCSDK);

            return IsOpened;
        }

        private void CallBackGetMediaInfoService(object pArg)
        {
            EventMgr.RemoveListener(S_GetMediaInfoService._ID, CallBackGetMediaInfoService);            
        }

        /// <summary>
        /// 关闭语音对讲
        /// </summary>
        /// <returns></returns>
        public bool CloseTalking_PCSDK()
        {
            // Acts only when m_FwVersion is 3, and returns true in both cases.
            if (m_FwVersion == 3)
            {
                if (_audioIn != null)
                {
                    _audioIn.Close();
                    _audioIn.Dispose();
                    _audioIn = null;
                }

                KjPCSdk.CALL_TALK_API_REPONSE res = KjPCSdk.stopVoiceTalk(m_StartTalkPtr_PCSDK);
                LogHelper.WriteLog("PCSDK方法：stopVoiceTalk res:" + res);

                ResetIntercomTimer();
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Native event callback for the websocket talk. Its result reaches OpenTalkingGBSB_PCSDK
        /// only through IsOpened and _isFinish.
        /// </summary>
        public void eventCallBack(IntPtr hand, IntPtr userdata, int what, Int64 arg1, Int64 arg2, string strarg1, string strarg2)
        {
            try
            {
                // For event 43006, data.talkStatus[0].status is read from strarg1. A status of 0
                // changes nothing, while a non-zero status ends the session as a failure.
                if (arg1 == 43006)
                {
                    var json = (JsonConvert.DeserializeObject(strarg1) as Newtonsoft.Json.Linq.JObject)["data"] as Newtonsoft.Json.Linq.JObject;
                    int status = (int)(json["talkStatus"] as Newtonsoft.Json.Linq.JArray)[0]["status"];
                    if (status != 0)
                    {
                        //对讲异常
                        if (IsOpened)
                        {
                            AsyncExecuteHelper.AsyncExecuteWaitForTrueOrCancel("成功后异常调用停止对讲", () =>
                            {
                                try
                                {
                                    MessageBox_Ext.Show("语音对讲发生异常，请稍后重试");
                                    PBlock.SwitchIntercom(PBlock.Id);
                                }
                                catch (Exception e)
                                {
                                    LogHelper.WriteLog("停止对讲 Exception：" + e.ToString() + e.StackTrace, LogType.ERROR);
                                }


                                return true;
                            });
                        }
                        else
                        {
                            AsyncExecuteHelper.AsyncExecuteWaitForTrueOrCancel("停止对讲", () =>
                            {
                                try
                                {
                                    handle.stopTalk();
                                    handle.Dispose();
                                }
                                catch (Exception e)
                                {
                                    LogHelper.WriteLog("停止对讲 Exception：" + e.ToString() + e.StackTrace, LogType.ERROR);
                                }


                                return true;
                            });
                        }
                        IsOpened = false;
                        LogHelper.WriteLog("语音对讲 KJUNI_RESQUEST_FAILED Exception：" + arg1 + arg2, LogType.ERROR);
                        _isFinish = true;
                    }
                }
                else
                {
                    // Only what == -2 leaves IsOpened true. Every other value, known or not, falls
                    // through to mark the open as failed and finished.
                    switch (what)
                    {
                        case -4:
                            Console.WriteLine("KJUNI_IDLE");
                            LogHelper.WriteLog("KJUNI_IDLE", LogType.ERROR);
                            break;
                        case -1:
                            Console.WriteLine("KJUNI_RESQUEST_FAILED");
                            break;
                        case -2:
                            Console.WriteLine("KJUNI_RESQUEST_SUCC");
                            LogHelper.WriteLog("KJUNI_RESQUEST_SUCC", LogType.Normal);
                            IsOpened = true;
                            _isFinish = true;
                            return;
                        case -3:
                            Console.WriteLine("KJUNI_RESQUESTING");
                            LogHelper.WriteLog("KJUNI_RESQUESTING", LogType.ERROR);
                            break;
                        case -5:
                            Console.WriteLine("KJUNI_CONNECT_INTERRUPT");
                            LogHelper.WriteLog("KJUNI_CONNECT_INTERRUPT", LogType.ERROR);
                            break;
                        case -6:
                        default:
                            break;
                    }
                    IsOpened = false;
                    LogHelper.WriteLog("语音对讲 KJUNI_RESQUEST_FAILED Exception：" + arg1 + arg2, LogType.ERROR);
                    _isFinish = true;
                }
            }
            catch (Exception ex)
            {
                // A malformed JSON payload or any other exception also ends the open as failed, so
                // the polling loop stops early.
                LogHelper.WriteLog(ex.Message, LogType.ERROR);
                IsOpened = false;
                _isFinish = true;
            }
        }

        public string GetLoginParam(IntPtr handle, IntPtr userdata, int what, int arg, string strarg)
        {
            // The serialized connection info is returned only when what is -3 and arg is 100001.
            // Other non-zero args with -3 are logged, and every other case returns an empty
            // string.
            if (what == -3 && arg != 0)
            {
                if (arg == 100001)
                {
                    return _resp;
                }
                else
                {
                    LogHelper.WriteLog("语音对讲 GetLoginParam Exception：" + what + ",arg:" + arg, LogType.ERROR);
                }
            }

            return "";
        }

        /// <summary>
        /// 开启非直连设备语音对讲
        /// </summary>
        /// <returns></returns>
        private async Task<bool> OpenTalkingGBSB_PCSDK()
        {
            m_deviceUid = PBlock.PlayInfo.uid;
            // Cleared so that a finished flag left by an earlier session cannot end this wait at
            // once.
            _isFinish = false;
            // Starts a chain: the gateway reply triggers a device-operation request, and its reply
            // creates and starts the talk handle. Each step's failure sets _isFinish.
            EventMgr.AddListener(S_GetGatewayByVoice._ID, CallBackGetGatewayByVoice);
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "linkNum", "1" }
            };
            HttpMgr.SendPost(S_GetGatewayByVoice._ID, S_GetGatewayByVoice._URL, parameters);
            var begin = DateTime.Now;
            // Polls every 10 ms until _isFinish is set or 60 seconds have passed. On timeout
            // IsOpened keeps whatever value it had.
            while (true)
            {
                 
                await Task.Delay(10);
                if (_isFinish)
                {
                    break;
                }
                else
                {
                    if (DateTime.Now.Subtract(begin).TotalSeconds > 60)
                    {
                        break;
                    }
                }
            }
            return IsOpened;

        }

        private void CallBackGetGatewayByVoice(object pArg)
        {
          
            EventMgr.RemoveListener(S_GetGatewayByVoice._ID, CallBackGetGatewayByVoice);
            var response = pArg as S_GetGatewayByVoice;
            // A fresh object each time, so values from an earlier session do not carry over.
            info = new GetWSBody();
            try
            {
                if (response.code != 0)
                {
                    IsOpened = false;
                    _isFinish = true;
                    NetDataCommon.ShowNetMsg(response);
                }
                else
                {
                    var ipPort = response.data.wss.Split(':');
                    var ip = ipPort[1].Substring(2, ipPort[1].Length - 2);
                    var port = ipPort[2];
                    info.scheme = ipPort[0];
                    info.hostIP = ip;
                    info.hostPort = port;
                    info.sessionId = response.data.sessionId;
                    info.token = response.data.token;

                    // The second request sends the gateway sessionId, operation type "0" and the
                    // device uid. Its reply goes to CallBackDeviceOperationByVoice.
                    EventMgr.AddListener(S_DeviceOperationByVoice._ID, CallBackDeviceOperationByVoice);
                    Dictionary<string, string> parameters1 = new Dictionary<string, string>();
                    parameters1 = new Dictionary<string, string>
                    {
                        { "sessionId", info.sessionId },
                         { "operationType", "0" },
                         { "deviceIds", PBlock.PlayInfo.uid }
                    };
                    HttpMgr.SendPost(S_DeviceOperationByVoice._ID, S_DeviceOperationByVoice._URL, parameters1);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.ERROR);
                IsOpened = false;
                _isFinish = true;
            }
        }

        private void CallBackDeviceOperationByVoice(object pArg)
        {
            EventMgr.RemoveListener(S_DeviceOperationByVoice._ID, CallBackDeviceOperationByVoice);
            var response = pArg as S_DeviceOperationByVoice;
            try
            {
                if (response.code == 0)
                {
                    // The updated info becomes the JSON that GetLoginParam returns to the native
                    // side.
                    var resp = JsonConvert.SerializeObject(info);

                    _resp = resp;
                    handle = new KJuniVoiceTalk(PBlock.PlayInfo.uid, KJUNI_GET_MODE.KJUNI_WEBSOCKET);
                    // A zero native handle ends the open as failed without registering any
                    // callbacks.
                    if (IntPtr.Zero == handle.m_handle)
                    {
                        IsOpened = false;
                        _isFinish = true;
                    }
                    else
                    {

                        // The delegates are stored in fields before being handed to native code.
                        // After startTalk, the outcome arrives through eventCallBack.
                        kj_delegate = GetLoginParam;
                        kj_eventcb = eventCallBack;
                        handle.setDelegate(handle.m_handle, kj_delegate);
                        handle.setEventCallBack(handle.m_handle, kj_eventcb);
                        handle.setDefaultDevice();
                        handle.startTalk();
                    }
                }
                else
                {
                    IsOpened = false;
                    _isFinish = true;
                    NetDataCommon.ShowNetMsg(response);
                }
            }
            catch (Exception ex)
            {
                IsOpened = false;
                _isFinish = true;
                LogHelper.WriteLog(ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// 关闭语音对讲
        /// </summary>
        /// <returns></returns>
        public bool CloseTalkingGBSB_PCSDK()
        {
            // Releases any microphone input, then stops and disposes the websocket talk handle and
            // resets the timer state. It returns true in every case.
            if (_audioIn != null)
            {
                _audioIn.Close();
                _audioIn.Dispose();
                _audioIn = null;
            }
            handle.stopTalk();
            handle.Dispose();
            ResetIntercomTimer();
            return true;
        }
    }
}
