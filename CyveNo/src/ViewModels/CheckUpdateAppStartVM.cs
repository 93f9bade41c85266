/*
 * Drives the update prompt shown at app start: it holds the version details the view binds to and,
 * when the user confirms, stops any running TY.AutoUpdate processes, starts TY.AutoUpdate.exe from
 * the app folder with the quoted URL, the MD5 value and Pro, then exits. The handlers take view
 * event signatures and read the sender controls directly. A ForceFlag of "1" makes closing the
 * prompt end the app. The cancel button's caption decides whether only the dialog closes or the
 * whole app shuts down.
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

namespace CyveNo.ViewModels
{
    public class CheckUpdateAppStartVM : ViewModelBase
    {
        #region viewmodel
        /// <summary>
        /// Created on the first GetInstance call; the constructor is public, so separate instances
        /// that share none of this state can still be built.
        /// </summary>
        static CheckUpdateAppStartVM instance = null;
        static readonly object padlock = new object();
        public static CheckUpdateAppStartVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new CheckUpdateAppStartVM();
                }
                return instance;
            }
        }
        #endregion
        #region 注入内容
        /// <summary>
        /// Backing fields are public; writing them directly skips change notification, so bound
        /// views refresh only when the properties below are set.
        /// </summary>
        public string _updateTime = "";
        public string _currentVersion = "";
        public string _updateVersion = "";
        public string _forceFlag = "";
        public string _updateRemark = "";
        public string _url = "";
        public string _md5 = "";
        #endregion

        #region commands

        public CheckUpdateAppStartVM()
        {
        }

        public void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // A caption of 取消 closes only this dialog with DialogResult false; any other caption
            // shuts the whole application down. ToString is called on Content, so the button must
            // have content.
            if (btn.Content.ToString() == "取消")
            {
                Window w = Window.GetWindow(btn);
                w.DialogResult = false;

                w.Close();
            }
            else
            {
                Application.Current.Shutdown();
                Application.Current.MainWindow.Close();

            }
        }

        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //版本升级处理
            UpdateLoadSystem();
        }

        public void CloseClicked(object sender, RoutedEventArgs e)
        {
            // Only exactly "1" reacts; any other value, empty or null included, leaves the app
            // running.
            if ("1" == ForceFlag)
            {
                //强制
                dExitThread d = new dExitThread(CloseProcess);
                DoInvoke(d);
            }
        }

        /// <summary>
        /// Existing updater processes are stopped first so the new one starts alone, and the exit
        /// is attempted only after Start returns. If any step throws, the empty catch keeps the app
        /// open and no exit happens.
        /// </summary>
        private void UpdateLoadSystem()
        {
            try
            {
                dExitThread d = new dExitThread(CloseProcess);
                Process[] processes = Process.GetProcessesByName("TY.AutoUpdate");
                if (processes.Length > 0)
                {
                    for (int i = 0; i < processes.Length; i++)
                    {
                        // CloseMainWindow returns false when no close message could be sent, for
                        // example when the process has no main window; only then is the process
                        // killed.
                        if (!processes[i].CloseMainWindow())
                        {
                            processes[i].Kill();
                        }
                    }

                }
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "TY.AutoUpdate.exe";
                processStartInfo.Arguments = string.Join(" ", QuoteArgument(this.UpdateUrl), QuoteArgument(UrlMd5), "Pro");
                // The runas verb asks the shell to start the updater elevated.
                processStartInfo.Verb = "runas";
                Process.Start(processStartInfo);
                DoInvoke(d);
            }
            catch
            { }

        }

        /// <summary>
        /// Quotes one argument for Windows command-line parsing, where backslashes are literal
        /// unless they precede a quote. Null or empty input becomes a pair of quotes, so the
        /// argument keeps its position. Example: x\"y gives "x\\\"y", where the one backslash is
        /// doubled and one more escapes the quote. C:\dir\ gives "C:\dir\\", so the trailing
        /// backslash cannot escape the closing quote.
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
                // Before a quote, the pending backslash run is doubled plus one to escape the
                // quote; before any other character, it is written unchanged.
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
        /// Environment.Exit(0) ends the process at once with code 0, after shutdown and the window
        /// close have been requested.
        /// </summary>
        private void CloseProcess()
        {
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            System.Environment.Exit(0);
        }

        private void DoInvoke(dExitThread d)
        {
            // The delegate runs only while the main window is not loaded; otherwise nothing is
            // invoked and the app keeps running.
            if (!Application.Current.MainWindow.IsLoaded)
            {
                Application.Current.MainWindow.Dispatcher.Invoke(d);
            }
        }


        public void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a Rectangle inside the window.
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

        /// <summary>
        /// Releasing the close button always exits the process, whatever ForceFlag holds.
        /// </summary>
        public void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            System.Environment.Exit(0);
        }
        #endregion


        #region INotifyPropertyChanged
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
