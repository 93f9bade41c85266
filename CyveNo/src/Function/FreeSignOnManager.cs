/*
 * Keeps one running copy of the program and handles single-sign-on launch arguments.
 * ControlApplication uses a named mutex and a scan of same-named processes to decide whether this
 * is the first copy. If it is not, the first argument goes to the running copy's window through
 * WM_COPYDATA and that window is brought forward. ReturnSingleToLoginInfo parses a launch URL,
 * checks its source against an app-name list from the server, and exchanges its tokenCode for an
 * access token. Each request clears a static flag, registers an EventMgr listener, sends and then
 * polls until the callback sets the flag, so requests must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;

namespace CyveNo.Function
{
    /// <summary>
    /// Windows程序只能启动一个实例Helper类
    /// </summary>
    public class FreeSignOnManager
    {
        //创建Mutex（临界资源）
        static System.Threading.Mutex mutex;

        //是否第一次创建Mutex
        static bool isNew;

        //判断是否需要回调TokenCode
        static bool m_IsCallBackTokenCode = false;

        //判断是否需要回调Token
        static bool m_IsCallBackToken = false;

        //AccessToken
        static string m_AccessToken = "";

        //TokenCode
        static string m_tokenCode = "";

        //判断是否需要回调字典
        static bool m_IsCallBackDict = false;

        //AppName
        static string m_AppName = "";

        #region SendMessage Code
        //组织数据
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;//自定义的消息码
            /// <summary>
            /// Byte count including the terminating NUL that LPStr marshalling appends.
            /// ControlApplication sets it to the ANSI byte length plus one.
            /// </summary>
            public int cbData; //传送的数据长度
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] //表明为结构体内的字符串编码方式
            public string lpData;//传送的实体数据
        }
        //WM_COPYDATA Code
        private const int WM_COPYDATA = 0x4A;

        /// <summary>
        /// 原始尺寸
        /// </summary>
        public const int WS_SHOWNORMAL = 1;
        #endregion

        #region Import Method

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        extern static int SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        /// <summary> 
        /// 查找窗口 
        /// </summary> 
        /// <param name="lpClassName"></param> 
        /// <param name="lpWindowName"></param> 
        /// <returns></returns> 
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary> 
        /// 查找窗口 
        /// </summary> 
        /// <param name="lpClassName"></param> 
        /// <param name="lpWindowName"></param> 
        /// <returns></returns> 
        [System.Runtime.InteropServices.DllImport("User32.dll ")]
        public static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childe, string strclass, string FrmText);

        /// <summary> 
        /// 激活窗口 
        /// </summary> 
        /// <param name="hWnd"></param> 
        /// <param name="cmdShow"></param> 
        /// <returns></returns> 
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        /// <summary> 
        /// 设置窗口获取焦点 
        /// </summary> 
        /// <param name="hWnd"></param> 
        /// <returns></returns> 
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetF(IntPtr hWnd);

        [DllImport("user32")]
        private static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32")]
        private static extern bool OpenIcon(IntPtr hWnd);
        #endregion



        /// <summary>
        /// 获取TokenCode
        /// </summary>
        /// <returns></returns>
        public static async Task<string> GetTokenCodeByToken()
        {
            // Cleared before sending, so the wait below ends only on this request's callback.
            m_IsCallBackTokenCode = false;
            m_AccessToken = HttpMgr.accessToken;
            // The listener is registered before the request goes out, so a fast response is not
            // missed.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetTokenCodeByToken._ID, new EventCallBack(CallBackGetTokenCodeByToken));

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("accessToken", m_AccessToken);
            param.Add("thirdAppId", NetConfig.appId);
            param.Add("encrypt", "0");
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetTokenCodeByToken._ID, 
                IModelDataHandle.NetData.CloudEyes.S_GetTokenCodeByToken._URL, param, new object[] { });

            ///等待结束
            while (!m_IsCallBackTokenCode)
            {
                // The method has no await, so although it is declared async it runs synchronously.
                // This 20 ms poll blocks the calling thread until the callback arrives.
                System.Threading.Thread.Sleep(20);
            }
            //返回结果
            return m_tokenCode;
        }

        public static void CallBackGetTokenCodeByToken(object pArg)
        {
            // A null response, or one of another type, yields a null token code.
            m_tokenCode = (pArg as IModelDataHandle.NetData.CloudEyes.S_GetTokenCodeByToken)?.data;
            // The flag is set after the value, so the waiting loop never reads m_tokenCode before
            // it has been written.
            m_IsCallBackTokenCode = true;
        }

        /// <summary>
        /// 返回单点登录Token信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static async Task<string> ReturnSingleToLoginInfo(string[] args)
        {
            // Reset so that every early return or caught exception yields "" instead of an earlier
            // token.
            m_AccessToken = "";

            try
            {

                // A null args array throws here; the catch below handles it and the method returns
                // "".
                if (args.Length > 0)
                {
                    string arg = args[0];
                    LogHelper.WriteLog("接收到原始数据：" + HideTokenCode(arg));
                    // Removes the scheme prefix. The rest is treated as a path followed by a query
                    // string.
                    arg = arg.Replace("ValraLix://", "");
                    if (arg.Length > 1)
                    {
                        // Without this, a trailing slash would end up inside the token code, which
                        // is taken from the last segment.
                        if (arg.EndsWith("/"))
                        {
                            arg = arg.Substring(0, arg.Length - 1);
                        }
                        LogHelper.WriteLog("接收到原始截取数据：" + HideTokenCode(arg));

                        //查找最后一个 & 位置
                        int lastAmpersandIndex = arg.LastIndexOf("&");

                        //截取第一个段落 source参数值
                        int questionMarkIndex = arg.IndexOf("?");
                        int firstAmpersandIndex = arg.IndexOf("&");
                        // The source is the text between '?' and the first '&'. For
                        // "login?source=abc&x=1&tokenCode=XYZ" that is "source=abc", which gives
                        // "abc". With no '&', the length turns negative and Substring throws,
                        // which the catch below handles. With no '?', the text starts at index 0.
                        string sourceStr = arg.Substring(questionMarkIndex + 1, firstAmpersandIndex - questionMarkIndex - 1);
                        string sourceValue = sourceStr.Replace("source=", "");
                        LogHelper.WriteLog("GetSourceValue Values：" + sourceValue);
                        //读取appName配置项
                        string m_AppName = await GetAppDict("client_freelogin_appname", "appName");
                        //校验来源的应用
                        if (!string.IsNullOrWhiteSpace(m_AppName))
                        {
                            // The configured value is either a comma-separated list, where
                            // "abc,def" accepts "abc", or a single name that must match exactly. A
                            // blank value rejects every source.
                            if (m_AppName.Contains(","))
                            {
                                string[] appNames = m_AppName.Split(',');
                                if (appNames != null && appNames.Length > 0)
                                {
                                    if (!appNames.Contains(sourceValue))
                                    {
                                        return "";
                                    }
                                }
                            }
                            else
                            {
                                if (sourceValue != m_AppName)
                                {
                                    return "";
                                }
                            }
                        }
                        else
                        {
                            return "";
                        }

                        //截取最后一个段落 tokenCode参数值
                        //替换掉字符串
                        string tokencode = arg.Substring(lastAmpersandIndex + 1).Replace("tokenCode=", "");
                        // Only the length is logged, so the token code itself stays out of the
                        // log.
                        LogHelper.WriteLog("GetTokenCode Length：" + tokencode.Length);
                        // The exchanged token reaches m_AccessToken through the callback, and that
                        // field is what this method returns.
                        await GetTokenByTokenCode(tokencode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ReturnSingleToLoginInfo Exception：" + ex.ToString(),LogType.ERROR);
            }
            return m_AccessToken;
        }

        /// <summary>
        /// 隐藏tokenCode参数值
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string HideTokenCode(string text)
        {
            // For example, "a?source=b&tokenCode=XYZ" becomes "a?source=b&tokenCode=***".
            // Everything after the marker is dropped, and text without the marker is returned
            // unchanged.
            int index = text.IndexOf("tokenCode=");
            return index < 0 ? text : text.Substring(0, index + "tokenCode=".Length) + "***";
        }

        /// <summary>
        /// 程序控制器
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static int ControlApplication(string[] args)
        {
            // Return codes: 1 means first copy, 2 means the argument was forwarded, 3 means the
            // running copy was activated. 0 means another copy was expected but none from the same
            // executable was found.
            int res = 0;
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);

            // With initiallyOwned set to true, the mutex is owned only if this call created it,
            // and isNew reports whether it did.
            mutex = new System.Threading.Mutex(true, NetConfig.productId, out isNew);
            // The process count includes same-named processes from any folder, so any such process
            // also rules out the first-copy path.
            if (isNew && processes.Length < 2)  //第一次创建Mutex且程序第一次被创建
            {
                LogHelper.WriteLog("判断程序不存在，第一次打开！current.Id:" + Process.GetCurrentProcess().Id.ToString());
                res = 1;

                // This thread already owns the mutex, so WaitOne returns at once and raises its
                // recursion count.
                mutex.WaitOne();
            }
            else if (args != null && args.Length > 0) //程序已经启动,存在参数
            {
                LogHelper.WriteLog("判断程序已打开，存在参数，进行参数传递！current.Id:" + Process.GetCurrentProcess().Id.ToString());
                Process instance = RunningInstance();
                if (instance != null)
                {
                    //非第一次启动,传递参数
                    string argument = args[0];
                    // On .NET Framework, Encoding.Default is the ANSI code page, which matches the
                    // LPStr marshalling of lpData. len is therefore the marshalled byte count
                    // without the NUL.
                    int len = System.Text.Encoding.Default.GetBytes(argument).Length;

                    COPYDATASTRUCT cds;
                    cds.dwData = (IntPtr)(Convert.ToInt16(0));
                    cds.cbData = len + 1;
                    cds.lpData = argument;
                    // SendMessage returns only after the target window has handled WM_COPYDATA, so
                    // the marshalled string stays valid for the whole copy.
                    SendMessage(instance.MainWindowHandle, FreeSignOnManager.WM_COPYDATA, 0, ref cds);

                    HandleRunningInstance(instance);
                    res = 2;
                }
            }
            else
            {
                LogHelper.WriteLog("判断程序已打开，不存在参数，激活程序！current.Id:" + Process.GetCurrentProcess().Id.ToString());
                //非第一次启动,激活程序
                Process instance = RunningInstance();
                if (instance != null)
                {
                    HandleRunningInstance(instance);    //显示,激活已运行的程序
                    res = 3;
                }
            }
            return res;
        }

        #region Requests & Network

        /// <summary>
        /// Token兑换请求
        /// </summary>
        /// <param name="tokenCodeValue"></param>
        private static async Task<string> GetTokenByTokenCode(string tokenCodeValue)
        {
            // Same flag, listener and poll pattern as GetTokenCodeByToken, polling every 50 ms.
            m_IsCallBackToken = false;
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetTokenByTokenCode._ID, new EventCallBack(CallBackGetTokenByTokenCode));
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("tokenCode", tokenCodeValue);
            HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetTokenByTokenCode._ID, 
                IModelDataHandle.NetData.CloudEyes.S_GetTokenByTokenCode._URL, param);
            while (!m_IsCallBackToken)
            {
                System.Threading.Thread.Sleep(50);
            }
            return m_AccessToken;
        }

        private static void CallBackGetTokenByTokenCode(object pArg)
        {
            m_IsCallBackToken = true;
            // A null response still ends the wait but leaves m_AccessToken unchanged, which is ""
            // when ReturnSingleToLoginInfo is the caller.
            if (pArg == null)
                return;
            var ret = pArg as IModelDataHandle.NetData.CloudEyes.S_GetTokenByTokenCode;

            m_AccessToken = ret?.data;
        }

        /// <summary>
        /// 读取字典中的应用名字
        /// </summary>
        /// <param name="dictField"></param>
        /// <param name="dictKey"></param>
        /// <returns></returns>
        private static async Task<string> GetAppDict(string dictField, string dictKey)
        {
            // Same flag, listener and poll pattern. The result comes back through the m_AppName
            // field, taken from the first dictionary entry's dictValue.
            m_IsCallBackDict = false;
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDict._ID, new EventCallBack(CallBackGetAppDict));
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("dictField", dictField);
            param.Add("dictKey", dictKey);
            HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetDict._ID,
                IModelDataHandle.NetData.CloudEyes.S_GetDict._URL, param);
            ///等待结束
            while (!m_IsCallBackDict)
            {
                System.Threading.Thread.Sleep(50);
            }
            //回调
            return m_AppName;
        }

        private static void CallBackGetAppDict(object pArg)
        {
            // The flag is set first, so a null response also ends the wait and m_AppName keeps its
            // previous value. The listener is removed only when a response arrives.
            m_IsCallBackDict = true;
            if (pArg == null)
                return;
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDict._ID, new EventCallBack(CallBackGetAppDict));
            var ret = pArg as IModelDataHandle.NetData.CloudEyes.S_GetDict;
            //赋值应用名字段
            m_AppName = ret?.data?[0].dictValue;
        }
        #endregion

        #region Functions
        /// <summary>
        /// 实例运行判断实例
        /// </summary>
        /// <returns></returns>
        public static Process RunningInstance()
        {
            // Returns the last process with the same name and program file other than this one, or null.
            Process instance = null;
            // A match needs the same process name and the same executable. The assembly path has
            // '/' replaced by '\' and is then compared exactly, case included, with the other
            // process's main module file name.
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            foreach (Process processTemp in processes)
            {
                LogHelper.WriteLog(string.Format("processTemp.Id：{0}——processes.Length：{1}", processTemp.Id,processes.Length));
                if (processTemp.Id != current.Id)
                {//相同进程ID的实例不做比较
                    if (System.Reflection.Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == processTemp.MainModule.FileName)
                    {
                        // Later matches overwrite earlier ones, so the last match in enumeration
                        // order is returned.
                        instance = processTemp;    //获取其他ID的实例
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 关闭同一进程下的其他进程
        /// </summary>
        /// <param name="processId"></param>
        public static void KillOtherInstance(int processId)
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            foreach (Process processTemp in processes)
            {
                LogHelper.WriteLog(string.Format("processTemp.Id：{0}——processId：{1}——processes.Length：{2}", 
                    processTemp.Id,processId, processes.Length));
                // Kills every same-executable process except processId. Passing any id other than
                // this process's own also kills this process.
                if (processTemp.Id != processId)
                {//相同进程ID的实例不做比较
                    if (System.Reflection.Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == processTemp.MainModule.FileName)
                    {
                        processTemp.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// 句柄运行实例
        /// </summary>
        /// <param name="instance"></param>
        public static void HandleRunningInstance(Process instance)
        {
            // SW_SHOWNORMAL restores a minimized or maximized window before it is brought to the
            // foreground.
            ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);//显示
            SetForegroundWindow(instance.MainWindowHandle);//当到最前端
        }

        #endregion
    }


}
