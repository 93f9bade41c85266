/*
 * Backs the frmUpdateDeviceInfo update dialog: it holds the version details the view binds to and,
 * on confirm, stops running TY.AutoUpdate processes, starts TY.AutoUpdate.exe elevated with the
 * quoted URL, MD5 and Pro, and then exits the app through the main window's dispatcher. Both
 * cancel and the close button check a cancel-button caption: 取消 dismisses only the dialog with
 * DialogResult false, and anything else shuts the app down. Instances come from a locked
 * singleton, although the constructor is public.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    public class vm_UpdateDeviceInfo : ViewModelBase
    {
        #region 注入内容
        /// <summary>
        /// Public backing fields with no initializer, so they start as null; QuoteArgument turns a
        /// null URL or MD5 into an empty quoted argument.
        /// </summary>
        public string _updateTime;
        public string _currentVersion;
        public string _updateVersion;
        public string _forceFlag;
        public string _updateRemark;

        public string _url;

        public string _md5;
        #endregion

        #region ViewModel
        static vm_UpdateDeviceInfo instance = null;
        static readonly object padlock = new object();
        public static vm_UpdateDeviceInfo GetInstance()
        {

            // The lock keeps two threads from each creating an instance on first use.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new vm_UpdateDeviceInfo();
                }
                return instance;
            }
        }

        public vm_UpdateDeviceInfo() { }
        public void frmUpdateDeviceInfo_Load(object sender, RoutedEventArgs e)
        {

        }

        public void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // ToString is called on Content, so the button must have content; the caption alone
            // picks between closing the dialog and shutting the app down.
            if (btn.Content.ToString() == "取消")
            {
                Window w = Window.GetWindow(btn);
                w.DialogResult = false;

                w.Close();
            }
            else
            {
                // Shutdown is requested and then the main window is closed; unlike CloseProcess,
                // no Environment.Exit follows here.
                Application.Current.Shutdown();
                Application.Current.MainWindow.Close();

            }
        }

        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //版本升级处理
            UpdateLoadSystem();
        }
        /// <summary>
        /// Old updater processes are ended, then the new one is started, and only then does the app
        /// exit. Any exception is swallowed, which leaves the app running.
        /// </summary>
        private void UpdateLoadSystem()
        {
            try
            {
                dExitThread d = new dExitThread(CloseProcess);
                string urlPath = this.UpdateUrl;
                Process[] processes = Process.GetProcessesByName("TY.AutoUpdate");
                if (processes.Length > 0)
                {
                    for (int i = 0; i < processes.Length; i++)
                    {
                        // A process that cannot receive a close message, for example one with no
                        // main window, is killed instead.
                        if (!processes[i].CloseMainWindow())
                        {
                            processes[i].Kill();
                        }
                    }

                }
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "TY.AutoUpdate.exe";
                processStartInfo.Arguments = string.Join(" ", QuoteArgument(urlPath), QuoteArgument(this.UrlMd5), "Pro");
                // The runas verb requests elevation when the process is started through the shell.
                processStartInfo.Verb = "runas";
                Process.Start(processStartInfo);
                DoInvoke(d);
            }
            catch { }

        }

        /// <summary>
        /// Quotes one argument for Windows command-line parsing, where backslashes stay literal
        /// unless they come before a quote or the closing quote. Example: a\b"c gives "a\b\"c",
        /// keeping the backslash before b as is and escaping the quote. Likewise, d\ gives "d\\".
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (string.IsNullOrEmpty(arg))
                return "\"\"";
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Before a quote, a pending run is doubled with one extra to escape the quote;
                // before any other character, it is written as is.
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        delegate void dExitThread();

        /// <summary>
        /// Environment.Exit(0) ends the process immediately, after shutdown and the window close
        /// have been requested.
        /// </summary>
        private void CloseProcess()
        {
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            System.Environment.Exit(0);
        }

        private void DoInvoke(dExitThread d)
        {
            // Always invokes the delegate, running CloseProcess synchronously on the main window's
            // UI thread, so confirming ends the app once the updater has started.
            Application.Current.MainWindow.Dispatcher.Invoke(d);
        }


        public void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a Rectangle hosted in the window.
            Window win = Window.GetWindow(sender as Rectangle);
            win.DragMove();
        }


        public void btnClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/btn_Close_hover.png"));
        }

        public void btnClose_Leave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/btn_Close_normal.png"));
        }

        public void btnClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/btn_Close_click.png"));
        }

        public void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The window is cast to frmUpdateDeviceInfo and the caption of its embedded
            // uc_AppUpdateCtl cancel button is read, so releasing the close button behaves like
            // clicking cancel.
            frmUpdateDeviceInfo view = Window.GetWindow(sender as Image) as frmUpdateDeviceInfo;

            if (view.uc_AppUpdateCtl.btnCanel.Content.ToString() == "取消")
            {
                view.DialogResult = false;
                view.Close();
            }
            else
            {
                Application.Current.Shutdown();
                Application.Current.MainWindow.Close();

            }
        }
        #endregion

        #region NotifyOfProperty
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set { _currentVersion = value; OnPropertyChanged("CurrentVersion"); }
        }

        public string UpdateVersion
        {
            get { return _updateVersion; }
            set { _updateVersion = value; OnPropertyChanged("UpdateVersion"); }
        }


        public string ForceFlag
        {
            get { return _forceFlag; }
            set { _forceFlag = value; OnPropertyChanged("ForceFlag"); }
        }


        public string UpdateReMark
        {
            get { return _updateRemark; }
            set { _updateRemark = value; OnPropertyChanged("UpdateReMark"); }
        }


        public string UpdateUrl
        {
            get { return _url; }
            set { _url = value; OnPropertyChanged("UpdateUrl"); }
        }

        public string UrlMd5
        {
            get { return _md5; }
            set { _md5 = value; OnPropertyChanged("UrlMd5"); }
        }

        public string UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; OnPropertyChanged("UpdateTime"); }
        }


        /// <summary>
        /// Declared in this class and raised by the property setters above through the string
        /// overload.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
