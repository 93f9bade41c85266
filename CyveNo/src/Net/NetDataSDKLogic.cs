/*
 * Drives the native SDK start-up and its peer-to-peer login, with bounded retries.
 * SetSDKDeviceInit resets the shared login flags, creates the config, cache and log folders and
 * initialises the SDK. When not logged in, it calls P2PCodeLogin, which requests a login code over
 * HTTP. The response reaches CallBackGetP2PCode, registered by Init, which logs in with that code
 * and starts another round if no success follows within 2.5 seconds. The native result arrives in
 * P2PLoginCallback, which records success in SaveSDKConfig or retries on 34001; each retry path
 * stops after three extra attempts.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.Sdk;

namespace CyveNo.Net
{
    public class NetDataSDKLogic
    {
        public static void Init()
        {
            EventMgr.AddListener(S_GetP2PCode._ID, CallBackGetP2PCode);
        }

        /// <summary>
        /// Counts 34001 results since the last successful login; only a success resets it, so
        /// used-up retries stay used until a login succeeds.
        /// </summary>
        private static int m_P2PLoginFailTimes = 0;

        /// <summary>
        /// Counts rounds with no login success 2.5 seconds after logging in; SetSDKDeviceInit
        /// resets it to zero.
        /// </summary>
        private static int m_ValdelioLoginNoResponTimes = 0;

        /// <summary>
        /// Numbers each login started by CallBackGetP2PCode or retried after a 34001 result, so a
        /// wait can tell whether a newer login has begun since it started.
        /// </summary>
        private static int m_LoginAttempt = 0;

        private static int m_MaxFailTimes = 3;

        /// <summary>
        /// Kept in a static field so the delegate stays reachable for as long as the native SDK may
        /// call it; the other handle fields work the same way.
        /// </summary>
        public static InternalEventCallback P2PLoginCallbackHandle = new InternalEventCallback(P2PLoginCallback);

        private static void P2PLoginCallback(int code = -1)
        {
            int iRet = code;
            // The raw code is stored before branching, so SaveSDKConfig._P2PCode holds the latest
            // result whatever its value.
            SaveSDKConfig._P2PCode = code;
            LogHelper.WriteLog("产生回调：setP2PLoginResultCallBackFunc 参数为：" + iRet, LogType.Info);
            if (iRet == 0)
            {
                //登陆成功，获取设备信息
                ValdelioSdk.api_user_device_list_init(1);
                LogHelper.WriteLog("结束调用：api_user_device_list_init ", LogType.Info);
                m_P2PLoginFailTimes = 0;
                SaveSDKConfig._isLoginP2P = true;
                SaveSDKConfig._LoginTime = DateTime.Now;
            }
            else if (iRet == 34001)
            {
                SaveSDKConfig._isLoginP2P = false;
                // The post-increment compares the old count: with m_MaxFailTimes at 3, counts 0, 1
                // and 2 retry, so the fourth 34001 in a row no longer retries.
                if (m_P2PLoginFailTimes++ < m_MaxFailTimes)
                {
                    // Bumping the attempt number makes a CallBackGetP2PCode wait that is still
                    // pending see a newer login and skip its own retry.
                    m_LoginAttempt++;
                    P2PCodeLogin();
                }
            }
            else
            {
                LogHelper.WriteLog($"P2PLoginCallbackCallback 回调{iRet},可能是切换正式环境或测试环境后未删除confPath文件", LogType.Info);
            }
        }

        public static SetSelfAuthStatusCallBack SetSelfAuthStatusCallBackHandle = new SetSelfAuthStatusCallBack(SetSelfAuthStatusCallBackFunc);

        private static void SetSelfAuthStatusCallBackFunc(int msg)
        {
            LogHelper.WriteLog($"setSelfAuthStatusCallBackFunc 回调:{msg}");
            if (msg == 2008)
            {
                //登录另一个账号
                P2PCodeLogin();
            }
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void P2PInitCallback(ref tagDevItem msg);

        public static P2PInitCallback P2PInitCallbackHandle = new P2PInitCallback(P2PInitCallbackFunc);
        private static void P2PInitCallbackFunc(ref tagDevItem input)
        {
        }

        private static async void CallBackGetP2PCode(object obj)
        {
            var input = obj as S_GetP2PCode;
            var rt = input.code;
            try
            {
                if (input.data == null)
                {
                    LogHelper.WriteLog("CallBackGetP2PCode input.data 为 null", LogType.Error);
                    return;
                }
                var openId = input.data.openId;
                var checkCode = input.data.checkCode;
                int res = -2;

                // Both values become bytes through Encoding.Default, so the bytes depend on the
                // system's default encoding.
                byte[] uuid = System.Text.Encoding.Default.GetBytes(openId); //App侧约定UID
                byte[] pwd = System.Text.Encoding.Default.GetBytes(checkCode); //App侧约定登陆密码

                int attempt = ++m_LoginAttempt;
                //P2P登录注册回调
                ValdelioSdk.setP2PLoginResultCallBackFunc(P2PLoginCallbackHandle);
                // Up to three login calls are made, stopping at the first that returns 0; the last
                // return value is only logged.
                for (int t = 0; t < 3; t++)
                {
                    res = ValdelioSdk.api_common_login_by_third_party(23, uuid, pwd);
                    LogHelper.WriteLog("SDK方法：api_common_login_by_third_party 返回:" + res);
                    if (res == 0)
                    {
                        break;
                    }
                }

                // P2PLoginCallback sets _isLoginP2P; after this wait a retry happens only if it is
                // still false and no newer login has begun, at most three times per
                // SetSDKDeviceInit.
                await Task.Delay(2500);
                //对接过程中总是在开始登陆时就报回调失败

                if (!SaveSDKConfig._isLoginP2P && attempt == m_LoginAttempt)
                {
                    if (m_ValdelioLoginNoResponTimes++ < m_MaxFailTimes)
                    {
                        SaveSDKConfig._isStartSDK = false;
                        SaveSDKConfig._isLoginP2P = false;
                        P2PCodeLogin();
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        public static void P2PCodeLogin()
        {
            var getP2PCode = new S_GetP2PCode();
            #region 使用Http Get|Post 获取验证码
            System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
            dic.Add("accessToken", HttpMgr.accessToken);
            dic.Add("channel", "3");
            dic.Add("signaureMethod", "1010");  //1010 字符串拼接   101 MD5   100 sha1
            dic.Add("seqId", S_GetP2PCode.SeqId.ToString());
            HttpMgr.SendGet(S_GetP2PCode._ID, S_GetP2PCode._URL, dic);
            #endregion
        }

        public static void SetSDKDeviceInit()
        {
            var currentTime = DateTime.Now;
            try
            {
                AsyncExecuteHelper.AsyncExecuteWaitForSeconds("统一SDK设备对讲前初始化任务", () =>
                {
                    // Resetting the flags and the no-response counter makes each call start a
                    // fresh init and login cycle with a full set of retries.
                    SaveSDKConfig._isStartSDK = false;
                    SaveSDKConfig._isLoginP2P = false;
                    SaveSDKConfig._P2PCode = -1;
                    m_ValdelioLoginNoResponTimes = 0;
                    if (!SaveSDKConfig._isStartSDK)
                    {
                        System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();

                        string appPath = System.Windows.Forms.Application.StartupPath;
                        LogHelper.WriteLog("统一SDKInitialize程序路径：" + appPath, LogType.Info);
                        // confPath, pucCachePath and the log folder under confPath sit in
                        // ValdeLioConfig beside the executable and are created when missing; the
                        // two paths go to the SDK as UTF-8 bytes.
                        string confPath = System.IO.Path.Combine(appPath, "ValdeLioConfig", "confPath");
                        string pucCachePath = System.IO.Path.Combine(appPath, "ValdeLioConfig", "pucCachePath");
                        byte[] byleConfigPath = utf8.GetBytes(confPath);
                        byte[] byleCachePath = utf8.GetBytes(pucCachePath);
                        if (!System.IO.Directory.Exists(confPath))
                        {
                            System.IO.Directory.CreateDirectory(confPath);
                        }
                        if (!System.IO.Directory.Exists(pucCachePath))
                        {
                            System.IO.Directory.CreateDirectory(pucCachePath);
                        }
                        string logdir = System.IO.Path.Combine(appPath, "ValdeLioConfig", "confPath", "log");
                        if (!System.IO.Directory.Exists(logdir))
                        {
                            System.IO.Directory.CreateDirectory(logdir);
                        }

                        int res = -2;
                        // The auth-status callback is registered before api_common_init, so a
                        // status raised during init has a handler.
                        ValdelioSdk.setSelfAuthStatusCallBackFunc(SetSelfAuthStatusCallBackHandle);
                        // A base URL containing "://beta" gives client type 0; any other gives 1.
                        var clientType = NetDataBase._BaseURLs.Contains("://beta") == true ? 0 : 1;
                        res = ValdelioSdk.api_common_init(byleConfigPath, byleCachePath, clientType);
                        LogHelper.WriteLog($"调用 api_common_init——res：{res} type：{clientType}");
                    }
                    if (!SaveSDKConfig._isLoginP2P)
                    {
                        P2PCodeLogin();
                    }
                    // The elapsed time is measured from before the task was scheduled, so it
                    // includes any wait before the task ran.
                    Console.WriteLine($"\r\n统一SDK初始化耗时：{DateTime.Now.Subtract(currentTime).TotalSeconds} s");
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("统一SDK设备对讲前初始化:" + ex.Message);
            }
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InternalEventCallback(int msg);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetSelfAuthStatusCallBack(int msg);
    }

    public class GetDeviceAbility
    {
        public string method = "ZJ_GetDeviceAbility";
        /// <summary>
        /// Nonce and timestamp are computed when each instance is created, so every new request
        /// object gets fresh values.
        /// </summary>
        public string nonce = ConnectSDKHelper.GuidTo16String();
        public long timestamp = ConnectSDKHelper.GetTimeStamp();
        /// <summary>
        /// 复制TO.DID和FROM.USERTOKEN
        /// </summary>
        public string data = "{\"FROM\":{\"UserToken\":\"tokenStr\"},\"TO\":{\"DID\":\"userDid\"},\"METHOD\":\"331A\",\"SEQID\":\"200001\"}";
        public string params_1 = "";
        public string signature = "";
    }
}
