/*
 * Gives the logged-in user buttons that hand off to other applications, passing the device code
 * given at construction to the AR client. The AR map button checks the registry for the AR client.
 * If the client is absent it requests a single-sign-on link to a download page. If it is present
 * it requests a ticket and launches the client through a pccloud URI, run by a hidden cmd process
 * and sized to the screen work area. The forest-fire and device-binding buttons request sign-on
 * links that open in a maximized web window. Each request registers its callback just before
 * sending, and the callback removes itself on its first non-null reply.
 */
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.WorkBenchs;

namespace CyveNo.Views
{
    /// <summary>
    /// RalnoRiaArMapWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RalnoRiaArMapWindow : Window
    {
        /// <summary>
        /// Sent as the fourth launch field. It stays null with the parameterless constructor, and a
        /// null string interpolates as an empty value.
        /// </summary>
        private string m_DeviceCode;
        public RalnoRiaArMapWindow()
        {
            InitializeComponent();
        }
        public RalnoRiaArMapWindow(string deviceCode)
        {
            InitializeComponent();
            m_DeviceCode = deviceCode;
        }
        private void MoreAppWin_Load(object sender, RoutedEventArgs e)
        {

        }
        private void MoreAppWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left button is down, so the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // WPF accepts DialogResult only on a window opened with ShowDialog and throws
            // otherwise.
            this.DialogResult = false;
            this.Close();
        }
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// The two branches answer through different callbacks: a missing client leads to
        /// CallBackLoginWithOutRedirect with the download link, and an installed client leads to
        /// CallBackGetTgc with the ticket.
        /// </summary>
        public void brARmap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            if (!this.CheckAppInstall())
            {
                EventMgr.AddListener(S_LoginWithOutRedirect._ID, CallBackLoginWithOutRedirect);
                param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
                param.Add("menuUrl", "/portal/download");
                // The callback reads this last argument back as args[1] and uses it as the web
                // window title.
                HttpMgr.SendPost(S_LoginWithOutRedirect._ID, S_LoginWithOutRedirect._URL, param, "下载页");
                return;
            }
            EventMgr.AddListener(S_GetTgc._ID, CallBackGetTgc);
            param = new Dictionary<string, string>();
            param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
            HttpMgr.SendPost(S_GetTgc._ID, S_GetTgc._URL, param);
        }
        /// <summary>
        /// Uses the same sign-on flow as the download branch, with a different menu path and window
        /// title.
        /// </summary>
        private void brTreeFireApp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EventMgr.AddListener(S_LoginWithOutRedirect._ID, CallBackLoginWithOutRedirect);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
            param.Add("menuUrl", "/bfportal");
            HttpMgr.SendPost(S_LoginWithOutRedirect._ID, S_LoginWithOutRedirect._URL, param, "森林防火应用");
        }
        private void brDeviceBind_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EventMgr.AddListener(S_LoginWithOutRedirect._ID, CallBackLoginWithOutRedirect);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
            param.Add("menuUrl", "/portal/config");
            HttpMgr.SendPost(S_LoginWithOutRedirect._ID, S_LoginWithOutRedirect._URL, param, "鹰眼设备绑定");
        }

        private void CallBackGetTgc(object pArg)
        {
            if (pArg == null)
                return;
            // Removed on the first non-null reply, so each click listens for one answer.
            EventMgr.RemoveListener(S_GetTgc._ID, CallBackGetTgc);
            S_GetTgc response = (S_GetTgc)pArg;
            if (response.code == 0)
            {
                // Convert.ToInt32 rounds the work-area doubles; for example, a 1920 by 1040 work
                // area gives width 1920 and height 1040, with the origin fixed at 0,0.
                int width = Convert.ToInt32(SystemParameters.WorkArea.Size.Width);
                int height = Convert.ToInt32(SystemParameters.WorkArea.Size.Height);
                int x = 0;
                int y = 0;
                // With start, an empty first quoted argument is taken as the console title, so the
                // quoted pccloud URI goes to the handler Windows has registered for that scheme.
                // The space-separated fields are server, phone, ticket, device code, x, y, width,
                // height, then tgc and 3.
                ExcuteDosCommand("start \"\" \"" + $"pccloud://UP {"ar-relay.example:443"} {SafeArg(LoginUserModel.phone)} {SafeArg(response.data)} {SafeArg(m_DeviceCode)} {x} {y} {width} {height} tgc 3"
                    + "\"");
            }
            else
            {
                NetDataCommon.ShowNetMsg(response);
            }
        }
        private void CallBackLoginWithOutRedirect(object pArgs)
        {
            if (pArgs == null)
                return;
            EventMgr.RemoveListener(S_LoginWithOutRedirect._ID, CallBackLoginWithOutRedirect);
            // The reply sits at index 0, and the extra SendPost argument (the title) comes back at
            // index 1.
            object[] args = pArgs as object[];
            var response = args[0] as S_LoginWithOutRedirect;
            var title = args[1] as string;
            if (response != null)
            {
                if (response.code == 0 && !string.IsNullOrWhiteSpace(response.data))
                {
                    // Runs through AsyncExecuteAppUIInvoke under a label built from the title. It
                    // closes this window first, then shows a maximized WorkBenchAppWindow hosting
                    // a RalnoRiaFuntionNormalWeb built from the returned data.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("单点登录" + title, () =>
                    {
                        this.Close();
                        WorkBenchAppWindow appWindow = new WorkBenchAppWindow(title, 1230)
                        {
                            WindowState = WindowState.Maximized,
                        };
                        RalnoRiaFuntionNormalWeb webView = new RalnoRiaFuntionNormalWeb(response.data);
                        appWindow.contentControl.Children.Add(webView);
                        appWindow.Show();
                    });
                }
                else
                {
                    // A non-zero code and blank data both end here and show the reply's message.
                    NetDataCommon.ShowNetMsg(response);
                }
            }
        }

        /// <summary>
        /// 检测客户端 AR地图 是否安装
        /// </summary>
        /// <returns></returns>
        private bool CheckAppInstall()
        {
            try
            {
                string vAppName = "arrmclient";
                // Returns true exactly when the client's App Paths subkey exists under HKLM;
                // OpenSubKey returns null for a missing key, which gives false.
                if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + vAppName) != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any registry exception, such as a permission error, shows a notice and counts as
                // not installed.
                MessageBox_Ext.Show("未获取到路径，请检查是否有安装AR插件！");
                return false;
            }
        }

        private static string SafeArg(object value)
        {
            // Null and empty input come back unchanged, so null stays null. For example, "138&00"
            // becomes "13800".
            string text = value?.ToString();
            if (string.IsNullOrEmpty(text))
                return text;
            // Drops every double quote, &, |, <, >, ^, %, CR and LF. These are the characters that
            // would end the quoted URI, or that cmd reads as operators, variable markers or line
            // breaks.
            return new string(text.Where(c => "\"&|<>^%\r\n".IndexOf(c) < 0).ToArray());
        }

        /// <summary>
        /// Starts cmd hidden with redirected streams and writes the command as one line to its
        /// input. Closing that input makes cmd exit after the line, so WaitForExit returns; start
        /// hands the URI off without waiting for the launched client.
        /// </summary>
        private void ExcuteDosCommand(string cmd)
        {
            try
            {
                Console.WriteLine("执行的AR实景地图命令：" + cmd);
                System.Diagnostics.Process pro = new System.Diagnostics.Process();
                pro.StartInfo.FileName = "cmd";
                pro.StartInfo.UseShellExecute = false;
                pro.StartInfo.RedirectStandardInput = true;
                pro.StartInfo.RedirectStandardOutput = true;
                pro.StartInfo.RedirectStandardError = true;
                pro.StartInfo.CreateNoWindow = true;
                pro.Start();
                System.IO.StreamWriter myStreamWriter = pro.StandardInput;
                pro.BeginOutputReadLine();
                // An empty command writes nothing, and cmd still exits once its input closes.
                if (!string.IsNullOrEmpty(cmd))
                {
                    myStreamWriter.WriteLine(cmd);
                    Console.WriteLine(cmd);
                }
                myStreamWriter.Close();
                pro.WaitForExit();
                pro.Close();
            }
            catch (Exception ex)
            {
                // Failures to start or feed cmd are logged and shown, not rethrown.
                DrareTra.Helpers.LogHelper.WriteLog("执行命令失败：" + ex.ToString());
                System.Windows.MessageBox.Show("执行命令失败，请检查输入的命令是否正确！");//弹出提示
            }
        }

        private void brBuildAccount_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only shows a notice; no request is sent.
            MessageBox_Ext.Show("需先联系客服创建相关账号，已创建请忽略！");
        }

        private void lbUseDocs_Click(object sender, RoutedEventArgs e)
        {
            // Opens the document link through the default shell handler.
            System.Diagnostics.Process.Start("https://docs.qq.com/doc/DQkNXcXBjbHFjaHZG");
        }
    }
}
