/*
 * Offers the same buttons as the AR map window, but launches the AR client with device code 01 and
 * a fixed 1230 by 690 area. The area is offset by this window's margin and size. The ticket
 * listener lasts for the whole life of the window: it is added on load, removed on closing and
 * never removed by its callback, so every successful ticket reply while the window is open
 * launches the client. Sign-on requests register their callback per click. That callback removes
 * itself on its first non-null reply, closes this window and opens the returned link in a
 * maximized web window.
 */
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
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
    /// RalnoRiaTreeFireWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RalnoRiaTreeFireWindow : Window
    {
        public RalnoRiaTreeFireWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// This pairs with the Closing handler: the ticket callback is registered only while the
        /// window is open, which is why brARmap sends its ticket request without registering.
        /// </summary>
        private void MoreAppWin_Load(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(S_GetTgc._ID, CallBackGetTgc);
        }
        private void MoreAppWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            EventMgr.RemoveListener(S_GetTgc._ID, CallBackGetTgc);
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is valid only while the left button is held.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Throws unless this window was opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// When the client is installed, the ticket request relies on the listener added at load
        /// and registers nothing itself.
        /// </summary>
        private void brARmap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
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
            }
            else
            {
                param = new Dictionary<string, string>();
                param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
                HttpMgr.SendPost(S_GetTgc._ID, S_GetTgc._URL, param);
            }
        }
        /// <summary>
        /// The callback is registered before the post, so the reply arrives with the title at index
        /// 1.
        /// </summary>
        public void brTreeFireApp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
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

        /// <summary>
        /// Stays registered after handling, so each successful reply starts another launch.
        /// </summary>
        private void CallBackGetTgc(object pArg)
        {
            if (pArg == null)
                return;
            S_GetTgc response = (S_GetTgc)pArg;
            if (response.code == 0)
            {
                // The client area is fixed rather than taken from the screen work area.
                int currentWidth = 1230;
                int currentHeight = 690;
                int left = 0;
                int top = 0;
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取AR窗口location", () =>
                {
                    // Each double is truncated before the integer division. For example, with a
                    // margin of 0 and a size of 600 by 400, left is (615 - 300) / 2 = 157 and top
                    // is (345 - 200) / 2 = 72.
                    left = (currentWidth / 2 - ((int)Margin.Left + (int)Width / 2)) / 2;
                    top = (currentHeight / 2 - ((int)Margin.Top + (int)Height / 2)) / 2;
                });
                // The fields are the same as the AR map launch, except the device code is always
                // 01 and the position and size come from the values computed above.
                this.ExcuteDosCommand("start \"\" \"" + $"pccloud://UP {"ar-relay.example:443"} {SafeArg(LoginUserModel.phone)} {SafeArg(response.data)} 01 {left} {top} {currentWidth} {currentHeight} tgc 3"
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
            // Index 0 holds the reply and index 1 holds the title passed to SendPost.
            object[] args = pArgs as object[];
            var response = args[0] as S_LoginWithOutRedirect;
            var title = args[1] as string;
            if (response != null)
            {
                // The web view opens only on a success code with non-blank data, and that data is
                // handed to RalnoRiaFuntionNormalWeb unchanged.
                if (response.code == 0 && !string.IsNullOrWhiteSpace(response.data))
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("单点登录" + title, () =>
                    {
                        // This window is closed before the web window opens.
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
                    // This branch is reached on a non-zero code or blank data.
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
                // True only when the App Paths subkey for the client name exists under HKLM.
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
                // A registry exception shows a prompt and is treated as the client missing.
                MessageBox_Ext.Show("未获取到路径，请检查是否有安装AR插件！");
                return false;
            }
        }

        private static string SafeArg(object value)
        {
            // Null stays null and empty stays empty; other values keep only the characters allowed
            // below.
            string text = value?.ToString();
            if (string.IsNullOrEmpty(text))
                return text;
            // Removes quote, ampersand, pipe, angle brackets, caret, percent and line breaks, for
            // example turning a%b|c into abc.
            return new string(text.Where(c => "\"&|<>^%\r\n".IndexOf(c) < 0).ToArray());
        }

        /// <summary>
        /// Blocks the caller until the hidden cmd has read the one line, run it and exited after
        /// its input was closed.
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
                // With an empty command, cmd simply reaches end of input and exits.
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
                // The exception is logged in full and the user sees a generic message; nothing
                // propagates.
                DrareTra.Helpers.LogHelper.WriteLog("执行命令失败：" + ex.ToString());
                System.Windows.MessageBox.Show("执行命令失败，请检查输入的命令是否正确！");//弹出提示
            }
        }

        private void brBuildAccount_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shows a notice only.
            MessageBox_Ext.Show("需先联系客服创建相关账号，已创建请忽略！");
        }

        private void lbUseDocs_Click(object sender, RoutedEventArgs e)
        {
            // The link is opened by the shell's default handler.
            System.Diagnostics.Process.Start("https://docs.qq.com/doc/DQlFsQVlyQUpZeGNk");
        }
    }
}
