/*
 * Runs a two-way voice intercom for one group-call device over one of two native SDK paths. Open
 * posts a security-code request, registers an event listener that drops the response into a cache
 * slot keyed by request id plus device code, and polls that slot. It then takes one of two paths.
 * A device of type 2 starts audio receive after a P2P login and a device-id lookup. Any other type
 * opens the camera with the decoded secret name and key. Either way a BackgroundWorker
 * (bwTalk_DoWork) pushes 1024-byte microphone frames to the chosen SDK until Close cancels it and
 * releases the handles, using the DeviceType that Open wrote back to the model.
 */
using IModelDataHandle.NetData.AlroRen;
using LumiSoft.Net.Media;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay.Addins;

namespace CyveNo.Views.GroupCallPage.Add
{
    /// <summary>
    /// 音频辅助类
    /// </summary>
    public class AudioIntercomGroupCall
    {
        /// <summary>
        /// 手取取消码
        /// </summary>
        private IntPtr m_StartTalkPtr = IntPtr.Zero;

        /// <summary>
        /// SDK类型设备连接号
        /// </summary>
        private int m_DeviceHandle = 0;
        /// <summary>
        /// Native device handle used in a 64-bit process; m_DeviceHandle plays the same role in a
        /// 32-bit one. A value above 0 means the camera is open, and Close resets it to 0.
        /// </summary>
        private long m_DeviceHandle64 = 0;
        /// <summary>
        /// Stays -1 until OpenOld or Open sets it. bwTalk_DoWork reads it on every pass to pick the
        /// audio source and the SDK.
        /// </summary>
        private int m_DeviceType = -1;

        private CancellationTokenSource _cancellationTokenSource;
        private bool _isRuningGroupsCallManagerTask = false;
        /// <summary>
        /// Created once and reused. Each start is guarded by IsBusy because RunWorkerAsync throws
        /// InvalidOperationException while the worker is still running.
        /// </summary>
        private BackgroundWorker _bwTalk = new BackgroundWorker();
        /// <summary>
        /// Created on first use from input device 0 at 8000 Hz, 16-bit, mono. Close disposes it and
        /// sets it back to null.
        /// </summary>
        private AudioIn _audioIn;
        /// <summary>
        /// Result code from the static device-id callback. It is static, so every instance shares
        /// it; Open resets it to -1 before registering the callback, and -1 therefore means "not
        /// reported yet".
        /// </summary>
        private static int m_CallBacktAddDevice = -1;
        /// <summary>
        /// Holding the delegate in a static field keeps one instance referenced for the callback
        /// registrations made in Open and OpenOld.
        /// </summary>
        public static AudioIntercomAddin.SetAddDeviceByCTEIEventCallback SetAddDeviceByCTEICallbackHandle = SetAddDeviceByCTEICallback;

        /// <summary>
        /// 获取或设置是否已开启
        /// </summary>
        public bool IsOpened { get; private set; }

        /// <summary>
        /// 获取或设置对讲状态
        /// </summary>
        public bool IsTalk { get; private set; }


        /// <summary>
        /// 获取或设备一个值表示系统中是否有可用的语音对讲设备
        /// </summary>
        public bool IsTalkEnable => AudioIn.Devices.Length > 0;

        /// <summary>
        /// One instance is reused and returned by every Open call, so a caller holding an earlier
        /// result sees it change. Its codes are 0 success, -1 failure, 1 manually closed, 4
        /// intercom unsupported and 5 no permission.
        /// </summary>
        private CyveNo.Models.CallBackResult m_CallBackResult = new CyveNo.Models.CallBackResult();
        /// <summary>
        /// Shared with the caller. Open writes the resolved DeviceType back into it, and Close and
        /// CloseSDKTalking branch on that value.
        /// </summary>
        private Views.GroupCallPage.VM.GroupCallDeviceModel m_GroupCallDeviceModel;

        public AudioIntercomGroupCall(Views.GroupCallPage.VM.GroupCallDeviceModel groupCallDeviceModel)
        {
            _bwTalk.WorkerReportsProgress = true;
            _bwTalk.WorkerSupportsCancellation = true;
            // The worker is only wired up here. It starts when an open succeeds.
            _bwTalk.DoWork += new DoWorkEventHandler(bwTalk_DoWork);

            m_GroupCallDeviceModel = groupCallDeviceModel;
        }


        /// <summary>
        /// 打开语音对讲
        /// </summary> 
        public async Task<bool> OpenOld()
        {
            // Without a microphone nothing is attempted.
            if (IsTalkEnable == false)
            {
                return false;
            }
            if (m_GroupCallDeviceModel == null)
            {
                return false;

            }
            // Here the type comes from the model as passed in, not from the server response.
            m_DeviceType = m_GroupCallDeviceModel.DeviceType;

            if (m_DeviceType == 2)
            {
                var dtBegin = DateTime.Now;
                // The device is registered with the shared SDK talk manager before the P2P error
                // code is checked.
                SDKDeviceOpenTalkMrg.Add(m_GroupCallDeviceModel.DeviceCode);
                SDKDeviceOpenTalkMrg.Start();
                if (CyveNo.SaveData.SaveSDKConfig._P2PCode != 0)
                {
                    LogHelper.WriteLog(string.Format("开启语音对讲失败，请稍后再试:{0}", CyveNo.SaveData.SaveSDKConfig._P2PCode), LogType.Warn);
                    return false;
                }
                //每3个小时重登一次
                if ((DateTime.Now - CyveNo.SaveData.SaveSDKConfig._LoginTime).TotalHours > 3)
                {
                    // Clearing the flag makes the wait below block until the login sets it again.
                    CyveNo.SaveData.SaveSDKConfig._isLoginP2P = false;
                    CyveNo.Net.NetDataSDKLogic.P2PCodeLogin();
                }
                var waitTimes = 0;
                // The counter makes the condition true on its 301st evaluation even if login never
                // completes.
                await CodingHelper.WaitForTrue(() =>
                {
                    return CyveNo.SaveData.SaveSDKConfig._isLoginP2P || ++waitTimes > 300;
                }, 10);
                // The callback result is reset before registering, so a value left by an earlier
                // device is not taken.
                m_CallBacktAddDevice = -1;
                CyveNo.Sdk.ValdelioSdk.setAddDeviceByCTEICallBackFunc(SetAddDeviceByCTEICallbackHandle);


                byte[] uidByteArr = System.Text.Encoding.Default.GetBytes(m_GroupCallDeviceModel.DeviceCode);
                IntPtr devicePtr = IntPtr.Zero;
                // The lookup runs on a separate task and writes the captured devicePtr. The log
                // line that follows can therefore still print zero.
                AsyncExecuteHelper.CreateTask("获取易莱芙对应的设备码CTEI", () =>
                {
                    devicePtr = CyveNo.Sdk.ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
                });
                LogHelper.WriteLog("SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址：" + devicePtr.ToString());
                // The wait ends when the callback reports a code or the task returns a non-zero
                // pointer.
                await CodingHelper.WaitForTrue(() =>
                {
                    return m_CallBacktAddDevice != -1 || devicePtr != IntPtr.Zero;
                }, 10);
                // The method gives up only when there is no pointer and the callback code is not
                // 0. A code of -1 (never reported) fails; a code of 0 with no pointer goes on to
                // the synchronous retry.
                if (m_CallBacktAddDevice != 0 && devicePtr == IntPtr.Zero)
                {
                    LogHelper.WriteLog("SDK方法：m_CallBacktAddDevice == " + m_CallBacktAddDevice.ToString());
                    return false;
                }
                if (devicePtr == IntPtr.Zero)
                {
                    devicePtr = CyveNo.Sdk.ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
                    LogHelper.WriteLog(string.Format("补偿结果 SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址{0}：", devicePtr.ToString()));
                }
                if (devicePtr == IntPtr.Zero)
                {
                    return false;
                }
                // The returned pointer is read as an ANSI C string and re-encoded to bytes for the
                // status and audio calls.
                byte[] byteDeviceId = System.Text.Encoding.Default.GetBytes(Marshal.PtrToStringAnsi(devicePtr));
                //获取设备状态
                int res = -1;
                // The status is queried up to 3 times, 1 s apart, and the loop stops early on 5.
                // Audio receive is started after the loop whatever res ended as.
                for (int i = 0; i < 3; i++)
                {
                    res = -1;
                    res = Sdk.ValdelioSdk.api_user_device_get_status(byteDeviceId);
                    LogHelper.WriteLog($"SDK方法：api_user_device_get_status res:{res}");
                    if (res == 5)//5为在线
                    {
                        break;
                    }
                    await Task.Delay(1000);
                }
                //在线的话，调用音频
                m_StartTalkPtr = Sdk.ValdelioSdk.api_start_rev_audio(byteDeviceId);
                LogHelper.WriteLog($"SDK方法：api_start_rev_audio res:{m_StartTalkPtr}", LogType.Warn);
                // The IsBusy guard keeps a running worker from being started a second time.
                if (!_bwTalk.IsBusy)
                {
                    _bwTalk.RunWorkerAsync();
                }
                IsOpened = true;
                var dtEnd = DateTime.Now;
                Console.WriteLine($"打开统一SDK设备对讲耗时：{dtEnd.Subtract(dtBegin).TotalSeconds}");
            }
            else
            {
                if (_audioIn == null)
                {
                    _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
                }
                // The cache slot is cleared so the wait below cannot match a previous result.
                CodingHelper.SetCache(_cacheUrlKey, null);

                // CallBackSecurityCode opens the camera itself and stores the resulting handle (or
                // 0 or -1) in the cache slot.
                EventMgr.AddListener(S_GetTroopVideoSecurityCode_Pro._ID, CallBackSecurityCode);
                var _paramsDict = new Dictionary<string, string>();
                _paramsDict.Add("deviceCode", m_GroupCallDeviceModel.DeviceCode);
                // The listener matches on the device code, which it reads at index 2 of its
                // argument array.
                HttpMgr.SendPost(S_GetTroopVideoSecurityCode_Pro._ID, S_GetTroopVideoSecurityCode_Pro._URL, _paramsDict, new object[] { -1, m_GroupCallDeviceModel.DeviceCode });
                await CodingHelper.WaitForTrue(() =>
                {
                    return CodingHelper.GetCache(_cacheUrlKey) != null;
                }, 5);

                // The callback stores the handle, 0 or -1, in the cache; a wait that times out
                // leaves null, which Convert.ToInt64 and Convert.ToInt32 turn into 0.
                if (Environment.Is64BitProcess)
                {
                    m_DeviceHandle64 = Convert.ToInt64(CodingHelper.GetCache(_cacheUrlKey));
                    // Only a positive handle counts as opened.
                    IsOpened = m_DeviceHandle64 > 0;
                }
                else
                {
                    m_DeviceHandle = Convert.ToInt32(CodingHelper.GetCache(_cacheUrlKey));
                    IsOpened = m_DeviceHandle > 0;
                }
            }
            return IsOpened;
        }

        /// <summary>
        /// 打开语音对讲
        /// </summary> 
        public async Task<CyveNo.Models.CallBackResult> Open()
        {
            if (IsTalkEnable == false)
            {
                m_CallBackResult.result = -1;
                m_CallBackResult.msg = "未检测到麦克风";
                return m_CallBackResult;
            }
            if (m_GroupCallDeviceModel == null)
            {
                m_CallBackResult.result = -1;
                m_CallBackResult.msg = "m_GroupCallDeviceModel设备对象为空";
                return m_CallBackResult;
            }

            // The slot is cleared first so the wait only ends on this request's response.
            CodingHelper.SetCache(_cacheUrlKey, null);
            // 注册回调
            EventMgr.AddListener(S_GetTroopVideoSecurityCode_Pro._ID, CallBackGetSecurityCode);
            var _paramsDict = new Dictionary<string, string>();
            _paramsDict.Add("deviceCode", m_GroupCallDeviceModel.DeviceCode);
            HttpMgr.SendPost(S_GetTroopVideoSecurityCode_Pro._ID, S_GetTroopVideoSecurityCode_Pro._URL, _paramsDict, new object[] { -1, m_GroupCallDeviceModel.DeviceCode });
            await CodingHelper.WaitForTrue(() =>
            {
                return CodingHelper.GetCache(_cacheUrlKey) != null;
            }, 5);

            S_GetTroopVideoSecurityCode_Pro getSecurityCodeData = CodingHelper.PopCache(_cacheUrlKey) as S_GetTroopVideoSecurityCode_Pro;
            // The response is null when the 5-unit wait ended without a response, or when the
            // cached value is not this response type.
            if (getSecurityCodeData == null)
            {
                m_CallBackResult.result = -1;
                m_CallBackResult.msg = "S_GetVideoSecurityCode接口回调对象为空";
                return m_CallBackResult;
            }

            // Codes 0 and 20036 continue. The others map as follows: 20025 gives result 5, 20035
            // gives result 4, and 20037 or any unlisted code gives result -1, with the device code
            // and server message.
            if (getSecurityCodeData.code != 0 && getSecurityCodeData.code != 20036)
            {
                m_CallBackResult.result = -1;
                m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}获取语音对讲密钥回调：{getSecurityCodeData.code}，{getSecurityCodeData.msg}";
                switch (getSecurityCodeData.code)
                {
                    case 20025:
                        m_CallBackResult.result = 5;
                        m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}无权限查看该设备信息";
                        break;
                    case 20035:
                        m_CallBackResult.result = 4;
                        m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}设备不支持语音对讲";
                        break;
                    case 20037:
                        m_CallBackResult.result = -1;
                        m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}现网设备下发密钥失败";
                        break;
                }
                return m_CallBackResult;
            }

            // The server's deviceType string picks the SDK: "2" selects the ValdelioSdk path and any
            // other value, including null, falls back to type 1 and the RayNetSdk path. The result
            // is written back to the model because Close and CloseSDKTalking branch on the model's
            // DeviceType.
            m_GroupCallDeviceModel.DeviceType = m_DeviceType = getSecurityCodeData.deviceType == "2" ? 2 : 1;

            // Only devices off the type 2 path must report dormancyStatus "2" to continue.
            if (m_GroupCallDeviceModel.DeviceType != 2)
            {
                if (getSecurityCodeData.dormancyStatus != "2")
                {
                    m_CallBackResult.result = -1;
                    m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}设备休眠状态为{getSecurityCodeData.dormancyStatus}，不做处理";
                    return m_CallBackResult;
                }
            }
            //都到这里 说明点过手动关闭
            if (m_GroupCallDeviceModel.DeviceStateType != 2 && m_GroupCallDeviceModel.DeviceStateType != 3)
            {
                m_CallBackResult.result = 1;
                m_CallBackResult.msg = $"已经手动关闭，不做处理";
                return m_CallBackResult;
            }

            // 打开手机语音对讲
            try
            {
                // This type 2 path repeats the login, callback and device-id steps of OpenOld.
                if (m_GroupCallDeviceModel.DeviceType == 2)
                {
                    var dtBegin = DateTime.Now;

                    SDKDeviceOpenTalkMrg.Add(m_GroupCallDeviceModel.DeviceCode);
                    SDKDeviceOpenTalkMrg.Start();
                    if (CyveNo.SaveData.SaveSDKConfig._P2PCode != 0)
                    {
                        m_CallBackResult.result = -1;
                        m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}开启语音对讲失败，请稍后再试:{CyveNo.SaveData.SaveSDKConfig._P2PCode}";
                        return m_CallBackResult;
                    }
                    //每3个小时重登一次
                    var dtLoTime = DateTime.Now;
                    var sinceLogin = dtLoTime - CyveNo.SaveData.SaveSDKConfig._LoginTime;
                    if (sinceLogin.TotalHours > 3)
                    {
                        CyveNo.SaveData.SaveSDKConfig._isLoginP2P = false;
                        CyveNo.Net.NetDataSDKLogic.P2PCodeLogin();
                    }
                    var waitTimes = 0;
                    await CodingHelper.WaitForTrue(() =>
                    {
                        return CyveNo.SaveData.SaveSDKConfig._isLoginP2P || ++waitTimes > 300;
                    }, 10);
                    m_CallBacktAddDevice = -1;
                    CyveNo.Sdk.ValdelioSdk.setAddDeviceByCTEICallBackFunc(SetAddDeviceByCTEICallbackHandle);


                    byte[] uidByteArr = System.Text.Encoding.Default.GetBytes(m_GroupCallDeviceModel.DeviceCode);
                    IntPtr devicePtr = IntPtr.Zero;
                    AsyncExecuteHelper.CreateTask("获取易莱芙对应的设备码CTEI", () =>
                    {
                        devicePtr = CyveNo.Sdk.ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
                    });
                    LogHelper.WriteLog("SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址：" + devicePtr.ToString());
                    await CodingHelper.WaitForTrue(() =>
                    {
                        return m_CallBacktAddDevice != -1 || devicePtr != IntPtr.Zero;
                    }, 10);
                    // A callback code other than 0 with no pointer ends with result -1. That
                    // includes -1 when the callback never fired.
                    if (m_CallBacktAddDevice != 0 && devicePtr == IntPtr.Zero)
                    {
                        m_CallBackResult.result = -1;
                        m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}——SDK方法：m_CallBacktAddDevice == {m_CallBacktAddDevice.ToString()}";
                        return m_CallBackResult;
                    }
                    // A synchronous second lookup is made when only the callback reported success.
                    if (devicePtr == IntPtr.Zero)
                    {
                        devicePtr = CyveNo.Sdk.ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
                        LogHelper.WriteLog(string.Format("补偿结果 SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址{0}：", devicePtr.ToString()));
                    }
                    // If the pointer is still zero, PtrToStringAnsi returns null and GetBytes
                    // throws ArgumentNullException. The catch block then returns result -1.
                    byte[] byteDeviceId = System.Text.Encoding.Default.GetBytes(Marshal.PtrToStringAnsi(devicePtr));
                    //获取设备状态
                    int res = -1;
                    // The status is queried up to 3 times, 100 ms apart, so at most about 200 ms
                    // is spent waiting before audio starts.
                    for (int i = 0; i < 3; i++)
                    {
                        res = -1;
                        res = Sdk.ValdelioSdk.api_user_device_get_status(byteDeviceId);
                        LogHelper.WriteLog($"SDK方法：api_user_device_get_status res:{res}");
                        if (res == 5)//5为在线
                        {
                            break;
                        }
                        await Task.Delay(100);
                    }
                    //在线的话，调用音频
                    m_StartTalkPtr = Sdk.ValdelioSdk.api_start_rev_audio(byteDeviceId);
                    LogHelper.WriteLog($"SDK方法：api_start_rev_audio res:{m_StartTalkPtr}", LogType.Warn);
                    if (!_bwTalk.IsBusy)
                    {
                        _bwTalk.RunWorkerAsync();
                    }
                    IsOpened = true;
                    var dtEnd = DateTime.Now;
                    Console.WriteLine($"打开统一SDK设备对讲耗时：{dtEnd.Subtract(dtBegin).TotalSeconds}");
                    m_CallBackResult.result = 0;
                    return m_CallBackResult;
                }
                // The remaining path is the camera SDK for device types other than 2.
                if (_audioIn == null)
                {
                    _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
                }
                DateTime dtLogBegin = DateTime.Now;
                // The secret name and key arrive as Base64 text. Malformed input throws
                // FormatException, which the catch block turns into result -1.
                var _videoSecretName = Convert.FromBase64String(getSecurityCodeData.videoSecretName.Trim());
                var _videoSecretKey = Convert.FromBase64String(getSecurityCodeData.videoSecretKey.Trim());
                int _errNo = 0;
                if (Environment.Is64BitProcess)
                {
                    // The open call writes the handle into the field by ref, and the worker later
                    // reads that field.
                    _errNo = Sdk.RayNetSdk64.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref m_DeviceHandle64, getSecurityCodeData.ddns, m_GroupCallDeviceModel.DeviceCode, null, null, _videoSecretName, _videoSecretName.Length, _videoSecretKey, _videoSecretKey.Length, 1, 0);
                }
                else
                {
                    _errNo = Sdk.RayNetSdk.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref m_DeviceHandle, getSecurityCodeData.ddns, m_GroupCallDeviceModel.DeviceCode, null, null, _videoSecretName, _videoSecretName.Length, _videoSecretKey, _videoSecretKey.Length, 1, 0);
                }

                // Only a return value of 1 is treated as success. Any other value leaves IsOpened
                // false.
                if (_errNo == 1)
                {
                    if (!_bwTalk.IsBusy)
                    {
                        _bwTalk.RunWorkerAsync();
                    }

                    m_CallBackResult.result = 0;
                    IsOpened = true;
                }
                else
                {
                    m_CallBackResult.result = -1;
                    m_CallBackResult.msg = $"{m_GroupCallDeviceModel.DeviceCode}设备休眠状态不等于未休眠，不做处理";
                    IsOpened = false;
                    return m_CallBackResult;
                }
                var dtLogEnd = DateTime.Now;
                Console.WriteLine($"打开赛达SDK设备对讲耗时：{dtLogEnd.Subtract(dtLogBegin).TotalSeconds}");
                return m_CallBackResult;
            }
            catch (Exception ex)
            {
                // Any exception inside the open path is logged with the device code and type, and
                // result -1 is returned.
                LogHelper.WriteLog($"设备码:{m_GroupCallDeviceModel.DeviceCode}, 设备类型:{m_GroupCallDeviceModel.DeviceType}, 打开设备语音对讲发生异常:{ex.ToString()}", LogType.Error);
                m_CallBackResult.result = -1;
                m_CallBackResult.msg = $"打开设备语音对讲发生异常!";
                return m_CallBackResult;
            }
        }

        /// <summary>
        /// 关闭语音对讲
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<bool> Close()
        {
            // The HandleProcessCorruptedStateExceptions attribute lets this catch also receive
            // corrupted-state exceptions, such as access violations from the native calls, on .NET
            // Framework.
            try
            {
                IsOpened = false;
                // This only requests cancellation. The worker checks CancellationPending at the
                // top of each pass, and the 20 ms delay gives it a chance to exit before the
                // handles are stopped.
                CancelWalk();
                await Task.Delay(20);
                // Type 2 devices are released through CloseSDKTalking. This path always returns
                // true and leaves _audioIn as it is.
                if (m_GroupCallDeviceModel.DeviceType == 2)
                {
                    IsTalk = false;
                    IsOpened = false;
                    CloseSDKTalking();
                    return true;
                }

                int CloseRes = 0;
                if (Environment.Is64BitProcess)
                {
                    // A nonzero StopVoice result is success; Convert.ToBoolean maps 0 to false and
                    // any other value to true.
                    CloseRes = Sdk.RayNetSdk64.COM_AVD_DEV_StopVoice(m_DeviceHandle64);
                }
                else
                {
                    CloseRes = Sdk.RayNetSdk.COM_AVD_DEV_StopVoice(m_DeviceHandle);
                }

                LogHelper.WriteLog($"COM_AVD_DEV_StopVoice：{CloseRes}", LogType.Debug);
                Console.WriteLine($"COM_AVD_DEV_StopVoice：{CloseRes}");
                // A StopVoice result of 0 is logged; _audioIn and the camera handle are still
                // released below and Close returns false.
                if (Convert.ToBoolean(CloseRes) == false)
                {
                    LogHelper.WriteLog($"COM_AVD_DEV_StopVoice 失败：{CloseRes}", LogType.Warn);
                }

                // The microphone input is released here, so the next Open creates a new one.
                if (_audioIn != null)
                {
                    _audioIn.Dispose();
                    _audioIn = null;
                }
                IsTalk = false;
                IsOpened = false;
                if (Environment.Is64BitProcess)
                {
                    // CloseCamera is skipped when the handle is not positive. Resetting the handle
                    // to 0 makes a repeated Close skip it too.
                    if (m_DeviceHandle64 > 0)
                    {
                        int CloseRet = 0;
                        CloseRet = Sdk.RayNetSdk64.COM_AVD_DEV_CloseCamera(m_DeviceHandle64);
                        LogHelper.WriteLog($"COM_AVD_DEV_CloseCamera 返回：{CloseRet}", LogType.Debug);
                    }
                    m_DeviceHandle64 = 0;
                }
                else
                {
                    if (m_DeviceHandle > 0)
                    {
                        int CloseRet = 0;
                        CloseRet = Sdk.RayNetSdk.COM_AVD_DEV_CloseCamera(m_DeviceHandle);
                        LogHelper.WriteLog($"COM_AVD_DEV_CloseCamera 返回：{CloseRet}", LogType.Debug);
                    }
                    m_DeviceHandle = 0;
                }
                // The return value reflects StopVoice alone, not CloseCamera.
                return Convert.ToBoolean(CloseRes);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("关闭语音对讲发生异常：" + ex.ToString(), LogType.Error);
                // Besides logging, the failure is shown to the user in a message box.
                MessageBox_Ext.Show("关闭群呼发生异常" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 当数据未返回完成的时候调用
        /// </summary>
        public void CancelWalk()
        {
            // CancelAsync only sets CancellationPending. It does not wait for the worker to
            // finish.
            if (_bwTalk.IsBusy)
            {
                _bwTalk.CancelAsync();
            }
        }

        /// <summary>
        /// 关闭声达手机SDK语音对讲
        /// </summary>
        public void CloseSDKTalking()
        {
            // For devices other than type 2 this method does nothing.
            if (m_GroupCallDeviceModel.DeviceType == 2)
            {
                //关闭语音对讲结果
                var stopStartRev = Sdk.ValdelioSdk.api_stop_start_rev_audio(this.m_StartTalkPtr);
                LogHelper.WriteLog($"SDK方法：api_stop_start_rev_audio res:{stopStartRev}");
                // The device is removed from the shared talk manager before the manager is closed.
                SDKDeviceOpenTalkMrg.Remove(m_GroupCallDeviceModel.DeviceCode);
                SDKDeviceOpenTalkMrg.Close();
            }
        }

        /// <summary>
        /// SDK添加用户机设备，异步
        /// </summary>
        /// <param name="code"></param>
        static void SetAddDeviceByCTEICallback(int code = -1)
        {
            // The code is written to the static field that the wait loops in Open and OpenOld
            // poll. The default of -1 matches the "not reported" value.
            int _code = code;
            LogHelper.WriteLog($"SetAddDeviceByCTEICallback 回调{_code}", LogType.Warn);
            m_CallBacktAddDevice = _code;
        }

        /// <summary>
        /// The key is the request id concatenated with the device code. Instances for different
        /// devices therefore use separate slots, while instances for the same device share one.
        /// </summary>
        private string _cacheUrlKey
        {
            get { return S_GetTroopVideoSecurityCode_Pro._ID + m_GroupCallDeviceModel.DeviceCode; }
        }

        /// <summary>
        /// 获取解密加密秘钥回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackGetSecurityCode(object pArgs)
        {
            // Arguments that are null or not an object array are ignored, and the listener stays
            // registered.
            if (pArgs == null)
            {
                return;
            }
            var _paramsObjs = pArgs as object[];
            if (_paramsObjs == null)
            {
                return;
            }

            // The event id is shared by all devices, so responses for other device codes are
            // skipped and the listener keeps waiting.
            if ((_paramsObjs[2] as string) != m_GroupCallDeviceModel.DeviceCode)
            {
                return;
            }
            // The listener removes itself on the first matching response, so it handles one
            // response per Open.
            EventMgr.RemoveListener(S_GetTroopVideoSecurityCode_Pro._ID, CallBackGetSecurityCode);

            var _sn = _paramsObjs[1];// 第二个参数是设备码
            var item = _paramsObjs[2];
            var getSecurityCodeData = _paramsObjs[0] as S_GetTroopVideoSecurityCode_Pro;
            // Storing the response ends the poll in Open. If the cast yields null, the slot stays
            // null and Open's wait runs out.
            CodingHelper.SetCache(_cacheUrlKey, getSecurityCodeData);

            // For a non-zero code the full argument array is serialized into a warning log.
            if (getSecurityCodeData.code != 0)
            {
                LogHelper.WriteLog($"CallBackSecurityCode 回调{JsonHelper.JsonSerializerByObj(pArgs, false)}", LogType.Warn);
            }
        }

        /// <summary>
        /// 获取加密秘钥回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackSecurityCode(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            var _paramsObjs = pArgs as object[];
            if (_paramsObjs == null)
            {
                return;
            }

            var cacheUrlParam = _paramsObjs[1];
            var sn = _paramsObjs[2] as string;
            // A response for another device is ignored, and the listener stays registered.
            if (sn != m_GroupCallDeviceModel.DeviceCode)
            {
                return;
            }

            EventMgr.RemoveListener(S_GetTroopVideoSecurityCode_Pro._ID, CallBackSecurityCode);


            var getSecurityCodeData = _paramsObjs[0] as S_GetTroopVideoSecurityCode_Pro;

            if (getSecurityCodeData.code != 0)
            {
                LogHelper.WriteLog($"CallBackSecurityCode 回调{JsonHelper.JsonSerializerByObj(pArgs, false)}", LogType.Warn);
            }

            // Any error code or dormancyStatus other than "2" stores 0. OpenOld reads that as
            // handle 0 and leaves IsOpened false.
            if (getSecurityCodeData.code != 0 || getSecurityCodeData.dormancyStatus != "2")
            {
                CodingHelper.SetCache(_cacheUrlKey, 0);
                LogHelper.WriteLog($"休眠状态不等于未休眠，不做处理", LogType.Warn);
                return;
            }

            try
            {
                DateTime dtLogBegin = DateTime.Now;
                // The handles are locals. OpenOld copies them into the fields from the cache after
                // its wait ends.
                int _DeviceHandle = 0;
                Int64 _DeviceHandle64 = 0;

                var _videoSecretName = Convert.FromBase64String(getSecurityCodeData.videoSecretName.Trim());
                var _videoSecretKey = Convert.FromBase64String(getSecurityCodeData.videoSecretKey.Trim());
                int _errNo = 0;
                if (Environment.Is64BitProcess)
                {
                    _errNo = Sdk.RayNetSdk64.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref _DeviceHandle64, getSecurityCodeData.ddns, sn, null, null, _videoSecretName, _videoSecretName.Length, _videoSecretKey, _videoSecretKey.Length, 1, 0);
                }
                else
                {
                    _errNo = Sdk.RayNetSdk.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref _DeviceHandle, getSecurityCodeData.ddns, sn, null, null, _videoSecretName, _videoSecretName.Length, _videoSecretKey, _videoSecretKey.Length, 1, 0);
                }

                // The worker starts here, but its field handles stay 0 until OpenOld assigns them
                // from the cache.
                if (_errNo == 1)
                {
                    if (!_bwTalk.IsBusy)
                    {
                        _bwTalk.RunWorkerAsync();
                    }

                    // A success or failure event is logged with the device code.
                    TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_talk_success", sn);
                }
                else
                {
                    TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_talk_fail", sn);
                }

                // The handle is stored even when the open failed. OpenOld's positive-handle check
                // decides the outcome.
                if (Environment.Is64BitProcess)
                {
                    CodingHelper.SetCache(_cacheUrlKey, _DeviceHandle64);
                }
                else
                {
                    CodingHelper.SetCache(_cacheUrlKey, _DeviceHandle);
                }
                var dtLogEnd = DateTime.Now;
                Console.WriteLine($"打开赛达SDK设备对讲耗时：{dtLogEnd.Subtract(dtLogBegin).TotalSeconds}");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("打开设备出错:" + ex.ToString(), LogType.Error);
                // An exception stores -1, which OpenOld does not count as opened.
                CodingHelper.SetCache(_cacheUrlKey, -1);
            }
        }

        #region 语音对讲
        /// <summary>
        /// Each pass moves at most one 1024-byte frame. With the 8000 Hz, 16-bit mono input, that
        /// is 512 samples, or 64 ms of audio.
        /// </summary>
        private void bwTalk_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!_bwTalk.CancellationPending)
            {
                var frameWidth = 1024;
                if (m_DeviceType == 2)
                {
                    // The shared SDK audio input is locked for the whole pass, including the 100
                    // ms sleep when less than a frame is buffered.
                    lock (SDKDeviceOpenTalkMrg._audioInSDK)
                    {
                        if (SDKDeviceOpenTalkMrg._audioInSDK.Available >= frameWidth)
                        {
                            // The frame goes into the manager's shared byte array, which is then
                            // passed to the audio write with its 1024-byte length.
                            SDKDeviceOpenTalkMrg._bytes = new byte[frameWidth];
                            SDKDeviceOpenTalkMrg._audioInSDK.Read(SDKDeviceOpenTalkMrg._bytes, 0, frameWidth);
                            var _audioPtr = Marshal.AllocHGlobal(SDKDeviceOpenTalkMrg._bytes.Length);
                            Marshal.Copy(SDKDeviceOpenTalkMrg._bytes, 0, _audioPtr, SDKDeviceOpenTalkMrg._bytes.Length);
                            Sdk.ValdelioSdk.api_write_audio_frame(0, SDKDeviceOpenTalkMrg._bytes, (uint)frameWidth, 0);
                            Marshal.FreeHGlobal(_audioPtr);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
                else
                {
                    if (_audioIn != null)
                    {
                        if (_audioIn.Available >= frameWidth)
                        {
                            // The device event is polled before each frame. A value of -1 is
                            // ignored, 5 starts voice on the handle, and 12 sets IsTalk.
                            int _dev_event = 0;

                            if (Environment.Is64BitProcess)
                            {
                                _dev_event = Sdk.RayNetSdk64.COM_AVD_DEV_EventNotify(m_DeviceHandle64);
                            }
                            else
                            {
                                _dev_event = Sdk.RayNetSdk.COM_AVD_DEV_EventNotify(m_DeviceHandle);
                            }

                            if (_dev_event != -1)
                            {
                                if (_dev_event == 5)
                                {
                                    if (Environment.Is64BitProcess)
                                    {
                                        Sdk.RayNetSdk64.COM_AVD_DEV_StartVoice(m_DeviceHandle64);
                                    }
                                    else
                                    {
                                        Sdk.RayNetSdk.COM_AVD_DEV_StartVoice(m_DeviceHandle);
                                    }

                                }
                                if (_dev_event == 12)
                                {
                                    IsTalk = true;
                                }
                            }
                            // Until IsTalk is set the frame stays unread, so the next pass sees
                            // the same buffered data and polls the event again.
                            if (IsTalk)
                            {
                                byte[] buffer = new byte[frameWidth];
                                _audioIn.Read(buffer, 0, frameWidth);

                                // The frame is copied into unmanaged memory for the send call, and
                                // that memory is freed right after the call.
                                IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
                                Marshal.Copy(buffer, 0, ptr, buffer.Length);
                                if (Environment.Is64BitProcess)
                                {
                                    Sdk.RayNetSdk64.COM_AVD_DEV_SendVoiceData(m_DeviceHandle64, ptr, (uint)frameWidth);
                                }
                                else
                                {
                                    Sdk.RayNetSdk.COM_AVD_DEV_SendVoiceData(m_DeviceHandle, ptr, (uint)frameWidth);
                                }

                                Marshal.FreeHGlobal(ptr);
                            }

                        }
                        else
                        {
                            // With less than one frame buffered, the loop sleeps 100 ms before
                            // checking again.
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
            }
        }
        #endregion


        private void _intercomTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

        }
    }
}
