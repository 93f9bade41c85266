/*
 * Provides three launch entries. Two of them send a single-sign-on request with a fixed menu path.
 * The AR map entry first looks in the registry for a locally installed client: if none is found it
 * requests the download page, and if one is found it requests a ticket. Responses are handled by
 * EventMgr listeners keyed by the same IDs passed to HttpMgr.SendPost; these are added on Load and
 * removed on Closing. A successful sign-on response opens the returned http/https address in the
 * default browser, a successful ticket response builds a custom-scheme launch command run through
 * a hidden cmd process, and server failures are shown through NetDataCommon.ShowNetMsg.
 */
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// RalnoRiaFuntionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RalnoRiaFuntionWindow : Window
    {
        public RalnoRiaFuntionWindow()
        {
            InitializeComponent();
        }

        #region 窗体关联方法
        private void MoreAppWin_Load(object sender, RoutedEventArgs e)
        {
            // Registered on Load so that responses to requests sent from the click handlers have a
            // receiver.
            EventMgr.AddListener(S_LoginWithOutRedirect._ID, CallBackLoginWithOutRedirect);
            EventMgr.AddListener(S_GetTgc._ID, CallBackGetTgc);
        }

        private void MoreAppWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            EventMgr.RemoveListener(S_LoginWithOutRedirect._ID, CallBackLoginWithOutRedirect);
            EventMgr.RemoveListener(S_GetTgc._ID, CallBackGetTgc);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only allowed on a window opened with ShowDialog.
            this.DialogResult = false;
           this.Close();
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion

        #region 鼠标事件
        private void brARmap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var param = new Dictionary<string, string>();
            // When the client is not installed, the sign-on request is sent with the download page
            // path instead, and the method returns without requesting a ticket.
            if (!CheckAppInstall())
            {               
                param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
                param.Add("menuUrl", "/portal/download");
                HttpMgr.SendPost(S_LoginWithOutRedirect._ID, S_LoginWithOutRedirect._URL, param, "下载页");
                return;
            }
            param = new Dictionary<string, string>();
            param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
            // The response to this ticket request arrives in CallBackGetTgc, which starts the
            // installed client.
            HttpMgr.SendPost(S_GetTgc._ID, S_GetTgc._URL, param);
        }

        private void brTreeFireApp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var param = new Dictionary<string, string>();
            param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
            param.Add("menuUrl", "/bfportal");
            HttpMgr.SendPost(S_LoginWithOutRedirect._ID, S_LoginWithOutRedirect._URL, param, "森林防火应用");
        }

        private void brDeviceBind_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var param = new Dictionary<string, string>();
            param.Add("thirdAppId", "YOUR_THIRD_APP_ID");
            param.Add("menuUrl", "/portal/config");
            HttpMgr.SendPost(S_LoginWithOutRedirect._ID, S_LoginWithOutRedirect._URL, param, "鹰眼设备绑定");
        }

        private void lbUseDocs_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 查询AR地图获取TGC
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetTgc(object pArg)
        {
            if (pArg == null) return;
            S_GetTgc model = (S_GetTgc)pArg;
            // A code of 0 means success; any other code shows the server's message.
            if (model.code == 0)
            {
                int left, top, currentWidth, currentHeight;
                currentWidth = 1230; currentHeight = 690;
                left = 0; top = 0;
                //窗口位置转整数
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取AR窗口location", () =>
                {
                    // Integer arithmetic centred on the fixed 1230x690 size. For example,
                    // Margin.Left 0 and Width 1000 give (615 - (0 + 500)) / 2 = 57.
                    left = (currentWidth / 2 - ((int)this.Margin.Left + (int)this.Width / 2)) / 2;
                    top = (currentHeight / 2 - ((int)this.Margin.Top + (int)this.Height / 2)) / 2;
                });

                // The empty quoted title makes start treat the quoted custom-scheme URI as the
                // target to open. The phone number and ticket go through CleanCommandArgument so
                // they cannot close the quoted argument or chain on further shell commands.
                ExcuteDosCommand("start \"\" \"pccloud://UP relay.example:443 " + CleanCommandArgument(LoginUserModel.phone) + " " + CleanCommandArgument(model.data) + " 01 " + left + " " + top + " " + currentWidth + " " + currentHeight + " tgc 3\"");
                return;
            }
            NetDataCommon.ShowNetMsg(model);
        }

        /// <summary>
        /// 获取页面链接
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoginWithOutRedirect(object pArgs)
        {
            if (pArgs == null) return;
            // The payload is expected to be an object array, with the response at index 0 and the
            // log label at index 1.
            object[] args = pArgs as object[];
            S_LoginWithOutRedirect response = args[0] as S_LoginWithOutRedirect;
            string pLogText = args[1] as string;
            if (response != null)
            {
                if (response.code == 0 && !string.IsNullOrWhiteSpace(response.data))//返回成功
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("单点登录" + pLogText, () =>
                    {
                        Uri pageUri;
                        // Only absolute http or https URIs are passed to Process.Start, which
                        // opens them in the default browser. Any other scheme, or text that does
                        // not parse, is logged instead of being run.
                        if (Uri.TryCreate(response.data.Trim(), UriKind.Absolute, out pageUri)
                            && (pageUri.Scheme == Uri.UriSchemeHttp || pageUri.Scheme == Uri.UriSchemeHttps))
                        {
                            System.Diagnostics.Process.Start(pageUri.AbsoluteUri);
                        }
                        else
                        {
                            LogHelper.WriteLog("单点登录返回的页面地址无效：" + response.data, LogType.ERROR);
                        }
                    });
                }
                else
                {
                    NetDataCommon.ShowNetMsg(response);
                }
            }
        }

        /// <summary>
        /// 检测本地是否安装包激光客户端AR插件
        /// 改为HKLM:SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths自动查找
        /// </summary>
        /// <returns></returns>
        private bool CheckAppInstall()
        {
            try
            {
                string subPath = "arrmclient";
                var appPathKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + subPath);
                if (appPathKey != null)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                MessageBox_Ext.Show("未获取到路径，请检查是否有安装AR插件！");
                return false;
            }
        }

        /// <summary>
        /// 去除命令行中具有特殊含义的字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string CleanCommandArgument(object value)
        {
            string text = Convert.ToString(value);
            if (string.IsNullOrEmpty(text)) return text;
            return System.Text.RegularExpressions.Regex.Replace(text, "[\"%&|<>^\\r\\n]", string.Empty);
        }

        /// <summary>
        /// Starts cmd hidden with its streams redirected, writes the command line to its standard
        /// input, and waits for cmd to exit. Any failure is logged and shown in a message box.
        /// </summary>
        void ExcuteDosCommand(string cmd)
        {
            try
            {
                Console.WriteLine("执行的AR实景地图命令：" + cmd);
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "cmd";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                //执行命令
                System.IO.StreamWriter sIn = p.StandardInput;
                // Standard output is read asynchronously so a full output pipe cannot stall cmd.
                // No handler is attached, so the lines are discarded.
                p.BeginOutputReadLine();
                if (!string.IsNullOrEmpty(cmd))
                {
                    sIn.WriteLine(cmd);
                    Console.WriteLine(cmd);
                }
                // Closing standard input gives cmd end of input, so it exits after running the
                // line; without this, WaitForExit would keep waiting. With an empty command, cmd
                // gets only end of input and exits.
                sIn.Close();
                p.WaitForExit();
                p.Close();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("执行命令失败：" + ex.ToString(), LogType.ERROR);
                System.Windows.MessageBox.Show("执行命令失败，请检查输入的命令是否正确！");
            }
        }
        #endregion
    }
}
