/*
 * Implements a hands-off update window: the command-line URL and optional MD5 go from the window
 * constructor into a view model, whose load handler begins an asynchronous HTTP request off the UI
 * thread. The callback writes the response to install.exe in the program folder, with a one-second
 * timer feeding the percentage to the window through DataContext resets. After the download the
 * file is compared with the MD5, launched, announced as finished for five seconds, and the process
 * ends. Network and file errors are shown in two labels and logged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Net;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
namespace TELNERIO.AutoUpdate
{
    public partial class MainWindowPro: Window
    {
        public MainWindowPro()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// args[0] becomes the URL and args[1], when present, the MD5; without it the MD5 is empty
        /// and no hash check happens. An exception here is logged and the window is left without a
        /// DataContext.
        /// </summary>
        public MainWindowPro(string[] args)
        {

            this.InitializeComponent();
            try
            {
                MainWindowProVM viewModel = new MainWindowProVM();
                if (args != null && args.Length > 0)
                {

                    viewModel.updateUrl = args[0];
                    viewModel.updateMd5 = args.Length > 1 ? args[1] : "";
                }
                this.DataContext = viewModel;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("AppUpdate error:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
        }
    }

    public class MainWindowProVM
    {
        /// <summary>
        /// Set once in the constructor from the application's main window; it is null when that
        /// window is not a MainWindowPro, and every label update goes through it.
        /// </summary>
        private MainWindowPro frmMain;
        public string updateUrl { get; set; }

        public string updateMd5 { get; set; }

        /// <summary>
        /// Initial values shown before the first timer tick: the title "正在下载..." and both percent
        /// strings "0".
        /// </summary>
        public string _downloadtitle = "正在下载...";
        public string _downloadpercent = "0";
        public string _progresspercent = "0";
        public bool _isLblButtonVisiable = true;
        public bool _isDownLoadPercentVisiable = true;
        public bool _isProgressBarVisiable = true;

        public MainWindowProVM()
        {
            frmMain = Application.Current.MainWindow as MainWindowPro;
        }

        /// <summary>
        /// A null, empty or whitespace URL is logged and no request is made. Otherwise a Task
        /// creates and begins the request so connecting does not block the window.
        /// </summary>
        public void MainWindowPro_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = updateUrl;
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Task task = new Task(() =>
                    {
                        // Global for the process: raises the per-host connection limit to 1024 and
                        // enables SSL 3 and TLS 1.0 through 1.2 for all later requests.
                        System.Net.ServicePointManager.DefaultConnectionLimit = 1024;
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Ssl3;
                        HttpWebRequest resWebRequest = (HttpWebRequest)WebRequest.Create(url);
                        IAsyncResult asyncResult = resWebRequest.BeginGetResponse(new AsyncCallback(GetAsyncResultMsg), resWebRequest);
                    });

                    task.Start();
                }
                else
                {
                    DrareTra.Helpers.LogHelper.WriteLog("AppUpdate error:请求更新url为空");
                }
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("AppUpdate error:" + ex.ToString());
            }
        }




        /// <summary>
        /// Callback that completes the request and performs the download. The copy loop ends when
        /// Read returns 0; then the streams are closed, install.exe is hashed if an MD5 was given,
        /// and a match or no MD5 leads to launching it and exiting. A WebException or IOException
        /// anywhere in this sequence is shown and logged instead.
        /// </summary>
        private void GetAsyncResultMsg(IAsyncResult asyncResult)
        {
            try
            {
                System.Net.HttpWebResponse httpResponse = (System.Net.HttpWebResponse)((System.Net.HttpWebRequest)asyncResult.AsyncState).EndGetResponse(asyncResult);
                // This is -1 when the server sends no length, in which case percent is never
                // updated and the display stays at 0.
                long totalBytes = httpResponse.ContentLength;
                Stream responseStream = httpResponse.GetResponseStream();
                Stream fileStream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "install.exe", FileMode.Create);//这个exe 包名可以自行何配置
                byte[] buffer = new byte[1024];
                int size = responseStream.Read(buffer, 0, buffer.Length);
                long totalDownloadedByte = 0;
                int percent = 0;
                // The closure reads this thread's percent every second; it marshals to the UI
                // thread because the controls and their bindings belong to it.
                System.Timers.Timer timView = new System.Timers.Timer(1000);
                timView.Elapsed += delegate (object sender, System.Timers.ElapsedEventArgs e)
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        DownLoadPercent = percent.ToString() + "%";
                        ProgressPercent = percent.ToString();
                        // Resetting DataContext forces the bindings to re-read; the class raises
                        // PropertyChanged without implementing INotifyPropertyChanged, so the
                        // reset is what updates the view.
                        frmMain.DataContext = null;
                        frmMain.DataContext = this;
                    }));
                };
                timView.AutoReset = true;
                timView.Enabled = true;

                // Example: with totalBytes 4,194,304, reads totalling 3,145,728 bytes give 0.75,
                // times 100, so percent becomes 75.
                while (size > 0)
                {
                    totalDownloadedByte = size + totalDownloadedByte;
                    fileStream.Write(buffer, 0, size);
                    size = responseStream.Read(buffer, 0, buffer.Length);

                    if (totalBytes > 0)
                        percent = Convert.ToInt32(((float)totalDownloadedByte / (float)totalBytes) * 100.0);
                }
                // Streams are closed before hashing so the file holds every written byte.
                fileStream.Close();
                responseStream.Close();


                // The hex strings are compared upper-cased, so case does not matter; a mismatch
                // leaves the file unlaunched and the window open with the error text.
                if (!string.IsNullOrWhiteSpace(updateMd5) && updateMd5.ToUpper() != DrareTra.Helpers.FileHelper.GetMD5HashFromFile(AppDomain.CurrentDomain.BaseDirectory + "install.exe").ToUpper())
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblDownLoadPercent.Content = "更新文件出错！";
                    }));
                }
                else
                {
                    // Launched through the shell with no verb, so no elevation is requested.
                    Process.Start(AppDomain.CurrentDomain.BaseDirectory + "install.exe");

                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblUpdateTips.Content = "下载完成";
                    }));

                    // Five seconds on the worker thread let the finished text show before
                    // CloseProcess ends the process.
                    Thread.Sleep(5000);

                    dExitThread d = new dExitThread(CloseProcess);
                    DoInvoke(d);
                }
            }
            catch (WebException ex)
            {
                // Connection and HTTP status failures land here; the tip shows "升级下载出错！" and the
                // percent label shows the exception message.
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    frmMain.lblUpdateTips.Content = "升级下载出错！";
                    frmMain.lblDownLoadPercent.Content = ex.Message.ToString();
                }));

                DrareTra.Helpers.LogHelper.WriteLog($"CheckUpdate GetAsyncResultMsg 发生WebException异常获取服务器返回对象异常：" + ex.ToString());
            }
            catch (IOException ex)
            {
                // File write errors and read errors from the response stream get the same display
                // and are logged with their own message.
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    frmMain.lblUpdateTips.Content = "升级下载出错！";
                    frmMain.lblDownLoadPercent.Content = ex.Message.ToString();
                }));

                DrareTra.Helpers.LogHelper.WriteLog($"CheckUpdate GetAsyncResultMsg 发生IOException异常：" + ex.ToString());
            }
        }




        /// <summary>
        /// Takes the percentage from a DownloadProgressChangedEventArgs instead of computing it,
        /// then refreshes the view like the timer does.
        /// </summary>
        private void CallBackDownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
        {
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                DownLoadPercent = pEvent.ProgressPercentage.ToString() + "%";
                ProgressPercent = pEvent.ProgressPercentage.ToString();
                frmMain.DataContext = null;
                frmMain.DataContext = this;
            }));
        }

        /// <summary>
        /// 更新下载完成回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pEvent"></param>
        private void CallBackDownLoadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs pEvent)
        {
            // Cancelled or failed downloads are logged only; a completed one follows the same
            // check, launch and five-second exit as GetAsyncResultMsg.
            if (pEvent.Cancelled || pEvent.Error != null)
            {
                DrareTra.Helpers.LogHelper.WriteLog("AppUpdate error:" + pEvent.Error.Message.ToString());
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(updateMd5) && updateMd5.ToUpper() != DrareTra.Helpers.FileHelper.GetMD5HashFromFile(AppDomain.CurrentDomain.BaseDirectory + "install.exe").ToUpper())
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblDownLoadPercent.Content = "更新文件出错！";
                    }));
                }
                else
                {
                    Process.Start(AppDomain.CurrentDomain.BaseDirectory + "install.exe");

                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblUpdateTips.Content = "下载完成";
                    }));

                    Thread.Sleep(5000);

                    dExitThread d = new dExitThread(CloseProcess);
                    DoInvoke(d);
                }
            }
        }

        /// <summary>
        /// Exit path shared with the close button: Shutdown, Close on the main window, and
        /// Environment.Exit(0).
        /// </summary>
        public void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }

        private delegate void dExitThread();
        private void CloseProcess()
        {
            System.Windows.Application.Current.Shutdown();
            System.Windows.Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }
        /// <summary>
        /// Runs the delegate on the main window's dispatcher and waits for it; CloseProcess never
        /// returns because the process exits.
        /// </summary>
        private void DoInvoke(dExitThread d)
        {
            System.Windows.Application.Current.MainWindow.Dispatcher.Invoke(d);
        }


        public void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// The close and minimize handlers swap packed image resources for hover, normal and
        /// pressed looks; releasing the close image exits and releasing minimize minimizes.
        /// </summary>
        public void btnClose_MouseEnter(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_hover.png"));
        }

        public void btnClose_Leave(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_normal.png"));
        }

        public void btnClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_click.png"));
        }

        public void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }

        public void btnMin_MouseEnter(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Minimize_hover.png"));
        }

        public void btnMin_Leave(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Minimize_normal.png"));
        }

        public void btnMin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Minimize_click.png"));
        }

        public void btnMin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            frmMain.WindowState = WindowState.Minimized;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged fires only when there are subscribers; the name tells them which
        /// property changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Every setter notifies, whether or not the value changed.
        /// </summary>
        public string DownLoadTitle
        {
            get { return _downloadtitle; }
            set
            {
                _downloadtitle = value;
                OnPropertyChanged("DownLoadTitle");
            }
        }

        public string DownLoadPercent
        {
            get { return _downloadpercent; }
            set
            {
                _downloadpercent = value;
                OnPropertyChanged("DownLoadPercent");
            }
        }

        public string ProgressPercent
        {
            get { return _progresspercent; }
            set
            {
                _progresspercent = value;
                OnPropertyChanged("ProgressPercent");
            }
        }

        public bool IsLblButtonVisiable
        {
            get { return _isLblButtonVisiable; }
            set
            {
                _isLblButtonVisiable = value;
                OnPropertyChanged("IsLblButtonVisiable");
            }
        }
        public bool IsDownLoadPercentVisiable
        {
            get { return _isDownLoadPercentVisiable; }
            set
            {
                _isDownLoadPercentVisiable = value;
                OnPropertyChanged("IsDownLoadPercentVisiable");
            }
        }
        public bool IsProgressBarVisiable
        {
            get { return _isProgressBarVisiable; }
            set
            {
                _isProgressBarVisiable = value;
                OnPropertyChanged("IsProgressBarVisiable");
            }
        }
    }
}
