using CefSharp;
using CefSharp.Wpf;
using HandyControl.Controls;
using IModelDataHandle;
using IModelDataHandle.NetData.Common;

using IModelDataHandle.RunData;
using Microsoft.Win32;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using TY.AudioLib;

using DrareTra;

using DrareTra.Helpers;

using DrareTra.Net;


using TELNERIO.Jpush;
using TELNERIO.VLCPlayerForm.VlcPlayers;

using CyveNo.Event;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Net;
using CyveNo.Remote;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views;
using DrareTra.Event;

namespace CyveNo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region 数据库操作
        public static SQLiteHelper db;
        public async Task InitDataBase()
        {
            await Task.Run(() =>
            {
                db = SQLiteHelper.GetInstance();
                LoginUserModel.CreateTable();
                PatrolMgr.CreateTable();
                PatrolMgr.DeleteOverdueMonthData();
                SearchMgr.CreateTable();

                DeviceBackGroundImageMgr.CreateTable();
                DeviceBackGroundImageMgr.UpdateTable();
            });
        }
        #endregion

        Lierda.WPFHelper.LierdaCracker cracker = new Lierda.WPFHelper.LierdaCracker();
        public App()
        {
            AppDomain.CurrentDomain.AssemblyResolve += Resolver;
            ErrorReporterHelper.RunErrorReport();
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            InitializeCefSharp();
            Deactivated += OnDeactivated;
            Activated += OnActivated;
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            EventMgr.TriggerEvent(EventId.AppActive, false);
        }

        private void OnActivated(object sender, EventArgs e)
        {
            EventMgr.TriggerEvent(EventId.AppActive, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitializeCefSharp()
        {         
            try
            {
                CefSettings settings = new CefSettings();
                settings.BrowserSubprocessPath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "CefSharp.BrowserSubprocess.exe");
                settings.Locale = "zh-CN";
                CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                CefSharpSettings.SubprocessExitIfParentProcessClosed = true;
                settings.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/50.0.2661.102 Safari/537.36 cloudEyes";
                settings.CefCommandLineArgs.Add("enable-media-stream", "1");
                settings.CefCommandLineArgs.Add("--allow-running-insecure-content", "1");
                settings.CefCommandLineArgs.Add("--ignore-urlfetcher-cert-requests", "1");
#if DEBUG
                settings.RemoteDebuggingPort = 8080; // 允许远程调试
#endif
                Cef.Initialize(settings);
                LogHelper.WriteLog(string.Format("Application is running with server GC={0}", GCSettings.IsServerGC));
            }
            catch (System.Exception e)
            {
                LogHelper.WriteLog(e.Message, LogType.Error);
            }
        }


        /// <summary>
        /// 查找要引用的程序集路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly Resolver(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("CefSharp"))
            {
                string assemblyName = args.Name.Split(new[] { ',' }, 2)[0] + ".dll";
                string archSpecificPath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                                                           assemblyName);

                return System.IO.File.Exists(archSpecificPath)
                           ? Assembly.LoadFile(archSpecificPath)
                           : null;
            }

            return null;
        }


        private static void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                if (e.Exception != null)
                    LogHelper.WriteLog("TaskScheduler_UnobservedTaskException:" + string.Format("{0}{1}", Environment.NewLine, e.Exception?.GetType()) + Environment.NewLine +
               e.Exception?.Message + Environment.NewLine + e.Exception?.InnerException.Message + Environment.NewLine +
               e.Exception?.StackTrace);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("TaskScheduler_UnobservedTaskException:" + ex.ToString() + ex.StackTrace);

            }
            finally
            {
                e.SetObserved();
            }
        }


        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.WriteLog($"App_DispatcherUnhandledException exception occurred:{Environment.NewLine}" +
                $"{e.Exception?.GetType()}{Environment.NewLine}{e.Exception?.Message}{Environment.NewLine}" +
                $"{e.Exception?.StackTrace}", LogType.Error);

            e.Handled = true;
        }

        /// <summary>  
        /// 注册不允许windows消息框弹出
        /// </summary>  
        private void RegisterDontshowUI()
        {
            //屏蔽当前用户程序错误
            try
            {
                RegistryKey rkroot = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\Windows Error Reporting", true);
                if (rkroot != null)
                {
                    object value = 0;
                    value = 1;
                    rkroot.SetValue(@"DontShowUI", value, RegistryValueKind.DWord);
                    rkroot.SetValue(@"Disabled", value, RegistryValueKind.DWord);
                    rkroot.Close();
                }

                //屏蔽所有用户程序错误
                RegistryKey rkMachine = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\Windows Error Reporting", true);
                if (rkMachine != null)
                {
                    object value = 0;
                    value = 1;
                    rkMachine.SetValue(@"DontShowUI", value, RegistryValueKind.DWord);
                    rkMachine.SetValue(@"Disabled", value, RegistryValueKind.DWord);
                    rkMachine.Close();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("修改注册表异常RegisterDontshowUI:" + ex.ToString(), LogType.Error);
            }
        }



        private void Application_Exit(object sender, ExitEventArgs e)
        {

        }

        /// <summary>
        /// 杀掉进程再启动（防止程序卡顿无法无法启动）
        /// </summary>
        /// <returns></returns>
        public Task runLog()
        {
            return Task.Run(() =>
            {
                #region 杀进程
                string appName = "SpdlogProject";
                var processes = Process.GetProcessesByName(appName);

                foreach (Process p in processes)
                {
                    try
                    {
                        p.Kill();
                        p.WaitForExit();
                        LogHelper.WriteLog("Process " + appName + " has been killed.");
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteLog("Error killing process " + appName + ": " + e.Message, LogType.Error);
                    }
                }
                #endregion
                #region 启动进程
                try
                {
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = AppDomain.CurrentDomain.BaseDirectory + "SpdlogProject\\SpdlogProject.exe",
                        Verb = "runas"
                    });
                }
                catch (Exception e)
                {

                    LogHelper.WriteLog("应用启动异常:" + e.ToString(), LogType.Error);
                }
                #endregion
            });
        }

        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            MultiBusPlayer.Initialize();
            ServiceProvider.Instance.StartService(Process.GetCurrentProcess().Id);//获得当前进程的Id
            NetRegister.Init();
            NetAutoUpdateEyes.Init();//检查app是否有最新版本
            NetModelRegister.Init();
            RunDataMgr.Init();
            DeviceMgr.Init();
            AIDeviceMgr.Init();
            CusDeviceMgr.Init();
            ShareDeviceMgr.Init();

            AlarmMessageMgr.Init();
            FaceAIMgr.Init();
            CarAIMgr.Init();
            GroupDataMgr.Init();
            await Task.WhenAll(TalleViaCommonInit(),
                        InitDataBase());
            CloudRadioSetting.Init();
            NetDataSDKLogic.Init();
            TY.MQTT.Net.NetRegister.Init();//starvm之后再注册mqtt的处理
            BigScreenGateWay.Init();
            ContextMenuBase.InitContextMenuBase();
            SaveSettingData.LoadChannelSettingData();
            NetDataCommon.SetChooseDateTime();
            TY.MQTT.Net.NetData.MQTT_ResetUrl.ResetUrl(ConfigurationManager.AppSettings["BASEURL"].ToString());
            RegisterDontshowUI();
            FileDirInit();
            ExceptionCollector.Instance.OpenCrash();
            cracker.Cracker(30);
            if (e.Args.Length > 0)
            {
                // 处理参数
                LogHelper.WriteLog("Application_Startup Args：" + e.Args.Length, LogType.Call);
            }
            if (!InternetHelper.Status)//有网络才登录
            {
                MessageBox_Ext.Show("无法连接网络，请检查网络。");
                LogHelper.WriteLog("无法连接网络，请检查网络。", LogType.Call);
                Current.Shutdown();
            }
            else
            {
                SkinHelper.ReadSkinResource();
                LogHelper.WriteLog("Reading login setting info！");
                LoginWindow LW = new LoginWindow();
                var singleLoginInfo = FreeSignOnManager.ReturnSingleToLoginInfo(e.Args).Result;
                if (!string.IsNullOrWhiteSpace(singleLoginInfo))
                {
                    RunDataMgr.login = new S_Login();
                    RunDataMgr.login.accessToken = HttpMgr.accessToken = singleLoginInfo;
                    ErrorReporterHelper.WriteLoginMsg();
                    LW.GotoLoginMainWindows();
                    return;
                }
                IniHelper iniHelper = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
                string _accessToken = iniHelper.IniReadValue("LoginInfo", "user");//自动登录配置文件中的uuid
                string _roleId = iniHelper.IniReadValue("RoleId", "roleId");
                string roleName = iniHelper.IniReadValue("RoleName", "roleName");
                string _IsReLogic = iniHelper.IniReadValue("ReLogic", "IsReLogic");

                S_Login _s = null;
                try
                {
                    if (!string.IsNullOrWhiteSpace(_accessToken))
                    {
                        _s = JsonHelper.JsonDeserializeByObj<S_Login>(XXTeaHelper.Decrypt(_accessToken, TalleViaCommon.appMacId));
                    }
                }
                catch
                {

                }
                if (_s == null)
                {
                    _s = new S_Login();
                }
                DateTime time = DateTime.Now;
                try
                {
                    if (!string.IsNullOrWhiteSpace(_s.loginDateTime))
                    {
                        time = DateTimeHelper.ConvertStringToDateTime(_s.loginDateTime);
                    }
                }
                catch
                {

                }

                DateTime timeNow = DateTime.Now;
                double difference = timeNow.Subtract(time).TotalSeconds;


                if ((_s.saveNameType == "1" && difference > 7 * 24 * 3600) || (_s.saveNameType == "2" && difference > 15 * 24 * 3600) ||
                    (_s.saveNameType == "3" && difference > 30 * 24 * 3600) || string.IsNullOrWhiteSpace(_s.accessToken))
                {
                    _s = new S_Login();
                }

                RunDataMgr.login = new S_Login();
                RunDataMgr.login.accessToken = HttpMgr.accessToken = _s.accessToken;
                RunDataMgr.login.mobileName = _s.mobileName;
                RunDataMgr.login.loginMode = _s.loginMode;
                RunDataMgr.login.isSaveName = _s.isSaveName;
                RunDataMgr.login.saveNameType = _s.saveNameType;
                ErrorReporterHelper.WriteLoginMsg();
                if (string.IsNullOrWhiteSpace(HttpMgr.accessToken))
                {
                    LW.Show();
                }
                else if (!string.IsNullOrWhiteSpace(HttpMgr.accessToken) && (_s.loginMode == -1 || RunDataMgr.login.saveNameType != "0"))
                {
                    NetConfig.roleId = _roleId;
                    if (!LW.CheckUserInformation())
                    {
                        LW.Show();
                        return;
                    }
                    LoginUserModel.roleName = roleName;
                    LW.OpenMainWindow();
                    BigScreenGateWay.SaveLogInUserInfo(_s);
                }
                else if (!string.IsNullOrWhiteSpace(HttpMgr.accessToken) && _IsReLogic == "1")
                {
                    //重新登录
                    iniHelper.IniWriteValue("ReLogic", "IsReLogic", "0");
                    LoginUserModel.roleId = Convert.ToInt64(_roleId);
                    LoginUserModel.roleName = roleName;
                    NetConfig.roleId = _roleId;
                    if (!LW.CheckUserInformation())
                    {
                        LW.Show();
                        return;
                    }
                    LoginUserModel.roleName = roleName;
                    LW.OpenMainWindow();
                    BigScreenGateWay.SaveLogInUserInfo(_s);
                }
                else
                {
                    LW.Show();
                }
            }

        }

        Task TalleViaCommonInit()
        {
            return Task.Run(() =>
            {
                try
                {
                    TalleViaCommon.appId = NetConfig.productId ?? "";
                    TalleViaCommon.appType = 5;
                    TalleViaCommon.appVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString() ?? "";
                    if (Environment.Is64BitOperatingSystem)
                    {
                        TalleViaCommon.appChannel = ConfigurationManager.AppSettings["windowAppChannel64"].ToString() ?? "defaultQD64";
                    }
                    else
                    {
                        TalleViaCommon.appChannel = ConfigurationManager.AppSettings["windowAppChannel"].ToString() ?? "defaultQD";
                    }
                    TalleViaCommon.appAdreessIP = ComputerSignHelper.GetHostIp(ConfigurationManager.AppSettings["BASEURL"].ToString()) ?? "";
                    TalleViaCommon.appMacId = ComputerSignHelper.MacId() ?? "";
                    TalleViaCommon.appScreenSize = ComputerSignHelper.GetScreenSize() ?? "";
                    TalleViaCommon.appOSName = ComputerSignHelper.GetOSName() ?? "";
                    TalleViaCommon.appOSVersion = ComputerSignHelper.GetOSVersion() ?? "";
                    TalleViaCommon.networkType = ComputerSignHelper.GetNetworkType();
                    TalleViaCommon.appResolutionRatio = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width.ToString() + "*" + System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height.ToString();
                    TalleViaCommon.baseUrl = NetDataBase._BaseURLs;
                    TalleViaLogHelper.Init();
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog(e.Message, LogType.Error);
                }
            });
        }

        /// <summary>
        /// 初始化app/config/文件夹
        /// </summary>
        private void FileDirInit()
        {
            try
            {
                var _version = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
            "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\config";
                if (!Directory.Exists(_version))
                {
                    Directory.CreateDirectory(_version);
                }
            }
            catch (Exception)
            {
            }
        }

        #region 应用程序异常处理
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                string msg = "CurrentDomain_UnhandledException exception occurred." + Environment.NewLine;
                Exception ex = e.ExceptionObject as Exception;
                if (e.IsTerminating)
                {
                    msg = msg + "program dead exception:" + Environment.NewLine + ex?.Message + Environment.NewLine +
                         ex?.StackTrace + Environment.NewLine + ex?.InnerException?.StackTrace;
                }
                else
                {
                    msg = msg + "program exception occurred but do not crash :" + Environment.NewLine + Environment.NewLine +
                     ex?.Message + Environment.NewLine + ex?.StackTrace + Environment.NewLine + ex?.InnerException?.StackTrace;
                }

                LogHelper.WriteLog(msg, LogType.Error);
            }
            catch
            {
            }
        }

        private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            try
            {
                string text = "CurrentDomain_FirstChanceException exception occurred." + Environment.NewLine;
                Exception exception = e.Exception;
                text = text + "program exception first occurred:" + Environment.NewLine + exception?.Message + Environment.NewLine +
                     exception?.StackTrace + Environment.NewLine + exception?.InnerException?.StackTrace;
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// 异步删除本地日志文件(保存7天)
        /// </summary>
        public static void DeleteLocalLogBefore()
        {
            try
            {
                AsyncExecuteHelper.CreateTask("删除多余本地日志文件", () =>
                {
                    string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "logs");
                    for (int i = files.Length - 1; i >= 0; i--)
                    {
                        string file = files[i];
                        // 获得文件名
                        string fileName = System.IO.Path.GetFileName(file);
                        // 获得文件名 不带扩展名
                        string fileNameExceptExe = System.IO.Path.GetFileNameWithoutExtension(file);

                        // 判断扩展名
                        if (System.IO.Path.GetExtension(file) != ".txt")
                            continue;
                        try
                        {

                            bool bFind = false;
                            //保存7天的日志
                            for (int index = 0; index < 7; index++)
                            {
                                string compactDate = DateTime.Now.AddDays(0 - index).ToString("yyyyMMdd");
                                string dashedDate = DateTime.Now.AddDays(0 - index).ToString("yyyy-MM-dd");
                                if (fileNameExceptExe.Contains(compactDate) || fileNameExceptExe.Contains(dashedDate))
                                {
                                    bFind = true;
                                    break;
                                }
                            }
                            if (!bFind)
                            {
                                File.Delete(file);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("异步删除本地日志文件失败" + ex.Message, LogType.Error);
                        }
                    }

                    string[] kjLogFiles = Directory.GetFiles(System.AppDomain.CurrentDomain.BaseDirectory + "logs//KJ_Log");
                    int filemax = 7;
                    Array.Sort(kjLogFiles, (first, second) => File.GetCreationTime(first).CompareTo(File.GetCreationTime(second)));

                    // 如果文件数量大于 filemax，则删除最旧的文件
                    if (kjLogFiles.Length > filemax)
                    {
                        for (int j = 0; j < kjLogFiles.Length - filemax; j++)
                        {
                            try
                            {
                                File.Delete(kjLogFiles[j]);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("异步删除前天之前的本地日志文件" + ex.Message, LogType.Error);
                            }
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("异步删除前天之前的本地日志文件" + ex.Message, LogType.Error);
            }
        }
        /// <summary>
        /// 退出
        /// </summary>
        internal static void Exist()
        {
            ExceptionCollector.Instance.Stop();//停止异常崩溃日志监听
            Process.GetCurrentProcess().Kill();
            Environment.Exit(0);
        }
        public static bool isfirstLoad = true;
    }
}
