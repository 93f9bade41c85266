/*
 * A blocking update prompt: every way of closing the window ends the whole application. Confirming
 * checks that both the update address and its hash are non-blank. It then closes any running
 * TY.AutoUpdate instances, starts TY.AutoUpdate.exe from the application folder with the address,
 * hash and "Pro" as arguments, and exits through the main window's dispatcher. If the address or
 * hash is blank, it shows a message and exits instead.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using DrareTra.Helpers;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// AppForceUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AppForceUpdateWindow : Window
    {

        /// <summary>
        /// Set once by the constructor and passed unchanged as the updater's first two arguments.
        /// </summary>
        string m_UpdateURL;
        string m_URLMD5;
        public AppForceUpdateWindow(string updateUrl,string UrlMd5)
        {
            InitializeComponent();
            m_UpdateURL = updateUrl;
            m_URLMD5 = UrlMd5;
        }

        #region Events
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Closing the window by any means shuts the application down, so the app cannot be used
        /// without going through the update.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            CloseProcess();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.CloseProcess();
        }

        private void btnOK_Click(object sender,RoutedEventArgs e)
        {
            try
            {
                // Both values are required; if either is blank the user is told to download
                // manually and the app exits.
                if (string.IsNullOrWhiteSpace(m_UpdateURL) || string.IsNullOrWhiteSpace(m_URLMD5))
                {
                    MessageBox_Ext.Show("升级失败，请前往官网下载最新版本或者稍后重试！");
                    CloseProcess();
                    return;
                }
                UpdateLoadSystem(m_UpdateURL, m_URLMD5);
            }
            catch(Exception ex)
            {
                // Here the application is not exited, so the window stays open and OK can be
                // pressed again.
                MessageBox_Ext.Show("升级发生异常，请前往官网下载最新版本！");
                LogHelper.WriteLog("升级发生异常！" + ex.ToString());
            }
        }

        private void UpdateLoadSystem(string updateUrl,string UrlMd5)
        {
            try
            {
                dExitThread d = new dExitThread(CloseProcess);
                //启动升级程序
                Process[] oProcess = Process.GetProcessesByName("TY.AutoUpdate");
                // Running updater instances are asked to close their main window first. Any
                // instance where CloseMainWindow returns false is killed, so the new launch does
                // not overlap an old one.
                if (oProcess.Length > 0)
                {
                    //关闭
                    for (int i = 0; i < oProcess.Length; i++)
                    {
                        if (!oProcess[i].CloseMainWindow())
                        {
                            oProcess[i].Kill();
                        }
                    }
                }
                ProcessStartInfo oInfo = new ProcessStartInfo();//创建程序运行信息的对象
                oInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "TY.AutoUpdate.exe";//所要运行的文件
                // The arguments are joined with single spaces, e.g. "U", "M" gives "U M Pro".
                oInfo.Arguments = String.Join(" ", updateUrl, UrlMd5,"Pro");//要传入的参数
                // The "runas" verb asks Windows to start the updater with elevated rights.
                oInfo.Verb = "runas";
                Process.Start(oInfo);
                //退出程序
                DoInvoke(d);
            }
            catch 
            {
                
            }
        }

        private void DoInvoke(dExitThread d)
        {
            // Invoke runs CloseProcess synchronously on the main window's UI thread, so shutdown
            // happens there and not on whichever thread called it.
            Application.Current.MainWindow.Dispatcher.Invoke(d); ;
        }
        #endregion

        /// <summary>
        /// Shuts down the WPF application and closes the main window. Environment.Exit(0) then ends
        /// the process with code 0 even if other threads are still running.
        /// </summary>
        private void CloseProcess()
        {
            //关闭应用程序
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }
        /// <summary>
        /// Its signature matches CloseProcess so the method can be marshalled through
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void dExitThread();
    }
}
