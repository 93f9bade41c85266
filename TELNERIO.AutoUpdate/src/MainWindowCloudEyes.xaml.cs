/*
 * Drives a one-window updater: the constructor takes a download URL and optional MD5 from the
 * arguments and gives them to a view model, whose load handler starts an asynchronous HTTP
 * request. The response callback streams the body into install.exe beside the program while a
 * one-second timer pushes percent and size into properties, then closes the streams, checks the
 * MD5 and switches the window to a finished or failed view. The view model changes controls
 * directly through frmMain and refreshes bound values by resetting DataContext. Button handlers
 * launch the installer elevated, restart this program to retry, or end the process.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using DrareTra.Helpers;
using DrareTra.Net;

namespace TELNERIO.AutoUpdate
{
    public partial class MainWindowCloudEyes:Window
    {
        /// <summary>
        /// The parameterless form only builds the controls; no view model is attached, so
        /// DataContext stays empty.
        /// </summary>
        public MainWindowCloudEyes()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The first argument is the update URL and the second the expected MD5. When only one
        /// argument is given the MD5 becomes an empty string, which later turns the hash check off.
        /// With no arguments the URL stays null, so MainWindowPro_Load, when it runs, shows the
        /// empty-URL failure view. Any exception here is logged and leaves DataContext unset.
        /// </summary>
        public MainWindowCloudEyes(string[] args)
        {
            this.InitializeComponent();
            try
            {
                MainWindowCloudEyesVM viewModel = new MainWindowCloudEyesVM();
                if (args != null && args.Length > 0)
                {
                    viewModel.updateUrl = args[0];
                    viewModel.updateMd5 = args.Length > 1 ? args[1] : "";
                }
                this.DataContext = viewModel;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("AppUpdate error:" + ex.ToString(), LogType.Error);
            }
        }
    }

    public class MainWindowCloudEyesVM
    {
        /// <summary>
        /// The application's main window cast to this type, or null when the main window is of
        /// another type. Every direct control update below goes through it, so those updates need
        /// this window to be the main window.
        /// </summary>
        private MainWindowCloudEyes frmMain;
        public string updateUrl { get; set; }

        public string updateMd5 { get; set; }

        /// <summary>
        /// Backing fields for the properties further down; because they are public, writing them
        /// directly skips the PropertyChanged notification that the setters raise.
        /// </summary>
        public string _downloadtitle = "正在下载...";
        public string _downloadpercent;
        public string _downLoadSize;
        /// <summary>
        /// Starts as "0", so progress begins at zero; the timer later overwrites it with
        /// whole-number strings such as "50".
        /// </summary>
        public string _progresspercent = "0";
        public bool _isLblButtonVisiable = true;
        public bool _isDownLoadPercentVisiable = true;
        public bool _isProgressBarVisiable = true;
        /// <summary>
        /// Only the OK button starts hidden; the empty-URL path flips all four flags the other way.
        /// </summary>
        public bool _isBtnOkVisiable = false;
        private string _lblButtonText = "取消";
        private string _btnOkText = "立即安装";

        /// <summary>
        /// Native Windows call that reports whether the machine has a connection; IsConnected
        /// passes 0 as the reserved value and ignores the description flags it returns.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        /// <summary>
        /// Reads the main window at construction time, so the view model must be created after the
        /// window has been registered as main; the window's own constructor creates it.
        /// </summary>
        public MainWindowCloudEyesVM()
        {
            frmMain = Application.Current.MainWindow as MainWindowCloudEyes;
        }

        /// <summary>
        /// Starts the download without blocking the UI thread: the request is created and begun
        /// inside a Task, and the response is handled by GetAsyncResultMsg on a callback thread. A
        /// null, empty or whitespace URL never reaches the network and shows the failure view at
        /// once.
        /// </summary>
        public void MainWindowPro_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                LogHelper.WriteLog($"AppUpdate url:{updateUrl}", LogType.Info);
                string url = updateUrl;
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Task task = new Task(() =>
                    {
                        LogHelper.WriteLog($"云眼启动更新下载！", LogType.Info);
                        //安全协议
                        HttpUtil.SetCertificatePolicy();
                        // These ServicePointManager settings are process-wide and apply to every
                        // later request, not only this one; the protocol mask allows SSL 3 through
                        // TLS 1.2 for the handshake.
                        ServicePointManager.DefaultConnectionLimit = 1024;
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        //网络请求
                        HttpWebRequest resWebRequest = (HttpWebRequest)WebRequest.Create(url);
                        // BeginGetResponse returns at once and passes the request itself as the
                        // async state, which GetAsyncResultMsg casts back to call EndGetResponse
                        // on the same request.
                        IAsyncResult asyncResult = resWebRequest.BeginGetResponse(new AsyncCallback(GetAsyncResultMsg), resWebRequest);
                    });

                    // The Task is created cold and started here; exceptions thrown inside it do
                    // not reach the surrounding catch, which only covers the setup on the UI
                    // thread.
                    task.Start();
                }
                else
                {
                    LogHelper.WriteLog("AppUpdate error:请求更新url为空", LogType.Error);
                    // Invoke runs this on the UI thread; the label texts are set on the controls
                    // directly while the four flags and the OK text go through property setters,
                    // leaving only the OK button visible.
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblUpdateTips.Text = "下载失败";
                        frmMain.lblDownLoadSize.Text = "更新地址为空";
                        frmMain.lblDownLoadPercent.Text = "";
                        IsLblButtonVisiable = false;
                        IsDownLoadPercentVisiable = false;
                        IsProgressBarVisiable = false;
                        IsBtnOkVisiable = true;
                        BtnOkText = "重新下载失败";
                    }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("AppUpdate error:" + ex.ToString(), LogType.Error);
            }
        }




        /// <summary>
        /// Runs on a callback thread once the response headers arrive. It copies the body in
        /// 1024-byte reads into install.exe, keeping percent current for the timer, then checks
        /// completeness: a missing length is taken as finished at 100, while fewer bytes than the
        /// declared length throws so the catch shows the error view. Cleanup runs after the try
        /// whatever happened, and the completion section acts only when percent equals 100.
        /// </summary>
        private void GetAsyncResultMsg(IAsyncResult asyncResult)
        {
            string responseResult = string.Empty;
            Stream fileStream = null;
            Stream responseStream = null;
            HttpWebResponse httpResponse = null;
            StreamReader myStreamReader = null;
            // Declared outside the try so the cleanup and the completion check after it can read
            // them; percent and the byte counts are also captured by the timer closure.
            int percent = 0;
            long totalBytes = 0;
            try
            {
                //安全协议
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest resWebRequest = (HttpWebRequest)asyncResult.AsyncState;
                // EndGetResponse throws WebException both for failed connections and for error
                // status codes, and the catch turns either into the error view showing the
                // exception's HResult.
                httpResponse = (HttpWebResponse)resWebRequest.EndGetResponse(asyncResult);

                //// 读取服务返回信息
                totalBytes = httpResponse.ContentLength;

                //// 输入流
                responseStream = httpResponse.GetResponseStream();
                // FileMode.Create truncates any earlier install.exe, so each attempt starts from
                // an empty file and a failed attempt leaves only a partial one.
                fileStream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "install.exe", FileMode.Create);//这个exe 包名可以自行何配置

                /// BUFFER大小，可自行配置
                byte[] buffer = new byte[1024];
                // The first read happens before the loop so an empty body skips it entirely; Read
                // returns 0 only at the end of the stream.
                int size = responseStream.Read(buffer, 0, buffer.Length);
                long totalDownloadedByte = 0;

                // Fires every 1000 ms on a pool thread and copies the captured percent and byte
                // counts into the properties through the dispatcher. Example: 3,670,016 of
                // 10,485,760 bytes gives percent 35 and the size text "3.5MB/10MB", because the
                // downloaded part keeps one decimal while the total is rounded to whole megabytes.
                System.Timers.Timer timView = new System.Timers.Timer(1000);
                timView.Elapsed += delegate (object sender, ElapsedEventArgs e)
                 {
                     Application.Current.Dispatcher.Invoke(new Action(delegate
                     {
                         DownLoadPercent = percent.ToString() + "%";
                         ProgressPercent = percent.ToString();
                         DownLoadSize = Math.Round(totalDownloadedByte / 1024f / 1024f, 1).ToString() + "MB/" + Math.Round(totalBytes / 1024f / 1024f).ToString() + "MB";
                         // Clearing and reassigning DataContext makes every binding on the window
                         // read the properties again; the class declares PropertyChanged but does
                         // not implement INotifyPropertyChanged, so WPF does not listen to the
                         // setters' notifications and this reset is what refreshes the view.
                         frmMain.DataContext = null;
                         frmMain.DataContext = this;
                     }));
                 };
                timView.AutoReset = true;
                timView.Enabled = true;

                // Each pass counts and writes the block already read, then reads the next one;
                // percent is recomputed only when the server sent a length.
                while (size > 0)
                {
                    totalDownloadedByte = size + totalDownloadedByte;
                    fileStream.Write(buffer, 0, size);
                    size = responseStream.Read(buffer, 0, buffer.Length);

                    // Example: after 5,242,880 of 10,485,760 bytes the ratio is 0.5, times 100
                    // gives 50; Convert.ToInt32 rounds the float to the nearest integer rather
                    // than truncating it.
                    if (totalBytes > 0)
                        percent = Convert.ToInt32(((float)totalDownloadedByte / (float)totalBytes) * 100f);
                }

                // ContentLength is -1 when the response carries no length, so whatever arrived is
                // taken as the whole file and marked 100 percent. A declared length with fewer
                // bytes received raises IOException, which the catch below shows as a failure.
                if (totalBytes < 0)
                {
                    totalBytes = totalDownloadedByte;
                    percent = 100;
                }
                else if (totalDownloadedByte < totalBytes)
                {
                    throw new IOException("下载不完整");
                }
            }
            catch (Exception ex)
            {
                // Error view: the tip turns red, the progress parts collapse, the error label
                // shows the exception's HResult, and the OK button becomes "重新下载", the caption
                // btnOK_Click matches to restart the download.
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    frmMain.lblUpdateTips.Text = "下载失败";
                    frmMain.lblUpdateTips.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F95D5D"));

                    frmMain.lblDownLoadPercent.Text = "";
                    frmMain.lblError.Text = "网络连接失败(" + ex.HResult + ")";

                    frmMain.ImgBackground.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Images/iMG_download_error_normal.png"));

                    frmMain.lblButton.Visibility = Visibility.Collapsed;
                    frmMain.lblDownLoadPercent.Visibility = Visibility.Collapsed;
                    frmMain.lblDownLoadSize.Visibility = Visibility.Collapsed;
                    frmMain.progressBar.Visibility = Visibility.Collapsed;

                    frmMain.lblError.Visibility = Visibility.Visible;
                    frmMain.btnOk.Visibility = Visibility.Visible;
                    frmMain.btnOk.Content = "重新下载";
                }));

                LogHelper.WriteLog($"CheckUpdate GetAsyncResultMsg 发生WebException异常获取服务器返回对象异常：" + ex.ToString(), LogType.Error);
            }
            // Cleanup sits after the catch so it runs on success and failure alike. The file
            // stream has to be closed before the MD5 below is computed, since closing flushes
            // buffered writes to install.exe and releases the file.
            if (myStreamReader != null)
                myStreamReader.Close();

            if (fileStream != null)
                fileStream.Close();

            if (responseStream != null)
                responseStream.Close();

            if (httpResponse != null)
                httpResponse.Close();

            if (httpResponse != null)
                httpResponse.Dispose();

            // Completion runs only when percent is 100, set either by the last loop pass reaching
            // the declared length or by the length-less branch above.
            if (percent == 100)
            {
                // The hash check is skipped when no MD5 was passed; otherwise both sides are
                // upper-cased, so a lowercase hex argument still matches. A mismatch shows
                // "更新文件出错！" and returns before the finished view.
                if (!string.IsNullOrWhiteSpace(updateMd5) && updateMd5.ToUpper() != FileHelper.GetMD5HashFromFile(AppDomain.CurrentDomain.BaseDirectory + "install.exe").ToUpper())
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblUpdateTips.Text = "下载失败";
                        frmMain.lblUpdateTips.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F95D5D"));
                        frmMain.lblError.Text = "更新文件出错！";
                        frmMain.lblDownLoadPercent.Text = "";

                        frmMain.lblButton.Visibility = Visibility.Collapsed;
                        frmMain.lblDownLoadPercent.Visibility = Visibility.Collapsed;
                        frmMain.lblDownLoadSize.Visibility = Visibility.Collapsed;
                        frmMain.progressBar.Visibility = Visibility.Collapsed;
                        frmMain.lblError.Visibility = Visibility.Visible;
                        frmMain.btnOk.Visibility = Visibility.Visible;
                        frmMain.btnOk.Content = "重新下载";
                    }));
                    return;
                }

                // Finished view: the size label shows the whole-megabyte total, for example
                // 10,485,760 bytes gives "10 MB"; the link label becomes "打开所在文件夹" and the OK
                // button "立即安装", the texts that btnLabel_MouseDown and btnOK_Click compare
                // against.
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    frmMain.lblUpdateTips.Text = "下载完成";
                    frmMain.lblUpdateTips.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2246FF"));

                    frmMain.lblDownLoadSize.Text = Math.Round(totalBytes / 1024f / 1024f).ToString() + " MB";
                    frmMain.lblDownLoadSize.Width = 80;
                    frmMain.lblButton.Text = "打开所在文件夹";
                    frmMain.ImgBackground.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Images/iMG_downloadfinish_normal.png"));
                    frmMain.lblError.Text = "";
                    frmMain.lblDownLoadPercent.Text = "";

                    frmMain.lblDownLoadPercent.Visibility = Visibility.Collapsed;
                    frmMain.progressBar.Visibility = Visibility.Collapsed;
                    frmMain.lblError.Visibility = Visibility.Collapsed;

                    frmMain.lblDownLoadSize.Visibility = Visibility.Visible;
                    frmMain.lblButton.Visibility = Visibility.Visible;
                    frmMain.btnOk.Visibility = Visibility.Visible;
                    frmMain.btnOk.Content = "立即安装";
                }));
            }
        }




        /// <summary>
        /// Handler with the DownloadProgressChangedEventArgs signature; it copies the event's
        /// percentage into the same two properties the timer sets and re-binds the window in the
        /// same way.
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
            // A cancelled or failed download shows the error view with the exception message
            // instead of an HResult; a completed one gets the same MD5 check as in
            // GetAsyncResultMsg before the finished view.
            if (pEvent.Cancelled || pEvent.Error != null)
            {
                LogHelper.WriteLog("AppUpdate error:" + pEvent.Error.Message.ToString(), LogType.Error);
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    frmMain.lblUpdateTips.Text = "下载失败";
                    frmMain.lblUpdateTips.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F95D5D"));
                    frmMain.lblError.Text = "网络连接失败(" + pEvent.Error.Message.ToString() + ")";
                    frmMain.lblDownLoadPercent.Text = "";

                    frmMain.lblButton.Visibility = Visibility.Collapsed;
                    frmMain.lblDownLoadPercent.Visibility = Visibility.Collapsed;
                    frmMain.lblDownLoadSize.Visibility = Visibility.Collapsed;
                    frmMain.progressBar.Visibility = Visibility.Collapsed;
                    frmMain.lblError.Visibility = Visibility.Visible;
                    frmMain.btnOk.Visibility = Visibility.Visible;
                    frmMain.btnOk.Content = "重新下载";
                }));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(updateMd5) && updateMd5.ToUpper() != FileHelper.GetMD5HashFromFile(AppDomain.CurrentDomain.BaseDirectory + "install.exe").ToUpper())
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblUpdateTips.Text = "下载失败";
                        frmMain.lblUpdateTips.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F95D5D"));
                        frmMain.lblError.Text = "更新文件出错！";
                        frmMain.lblDownLoadPercent.Text = "";

                        frmMain.lblButton.Visibility = Visibility.Collapsed;
                        frmMain.lblDownLoadPercent.Visibility = Visibility.Collapsed;
                        frmMain.lblDownLoadSize.Visibility = Visibility.Collapsed;
                        frmMain.progressBar.Visibility = Visibility.Collapsed;
                        frmMain.lblError.Visibility = Visibility.Visible;
                        frmMain.btnOk.Visibility = Visibility.Visible;
                        frmMain.btnOk.Content = "重新下载";
                    }));
                }
                else
                {
                   
                    // Unlike the finished view in GetAsyncResultMsg, this one leaves the size
                    // label's text and width as they were.
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        frmMain.lblUpdateTips.Text = "下载完成";
                        frmMain.lblUpdateTips.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2246FF"));
                        
                        frmMain.lblButton.Text = "打开所在文件夹";
                        frmMain.ImgBackground.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Images/iMG_downloadfinish_normal.png"));
                        frmMain.lblError.Text = "";
                        frmMain.lblDownLoadPercent.Text = "";

                        frmMain.lblDownLoadPercent.Visibility = Visibility.Collapsed;
                        frmMain.progressBar.Visibility = Visibility.Collapsed;
                        frmMain.lblError.Visibility = Visibility.Collapsed;
                        frmMain.lblDownLoadSize.Visibility = Visibility.Visible;
                        frmMain.lblButton.Visibility = Visibility.Visible;
                        frmMain.btnOk.Visibility = Visibility.Visible;
                        frmMain.btnOk.Content = "立即安装";
                    }));
                }
            }
        }

        /// <summary>
        /// Shutdown asks the application to stop, Close closes the main window, and
        /// Environment.Exit(0) then ends the process at once with exit code 0 regardless of other
        /// running threads.
        /// </summary>
        public void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }


        /// <summary>
        /// Acts on the OK button's current caption, which the result views set: "立即安装" launches the
        /// installer and "重新下载" restarts this program; any other caption does nothing.
        /// </summary>
        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button.Content.ToString() == "立即安装")
            {

                try
                {
                    // The "runas" verb asks Windows to start install.exe elevated; if it cannot
                    // start, for example when the elevation prompt is declined, the exception is
                    // logged and the updater stays open.
                    Process.Start(new ProcessStartInfo()
                    {
                        FileName = AppDomain.CurrentDomain.BaseDirectory + "install.exe",//这个exe 包名可以自行何配置
                        Verb = "runas",
                    });
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("启动安装程序异常：" + ex.ToString(), LogType.Error);
                    return;
                }

                // Only after a successful launch does the updater exit, through CloseProcess on
                // the main window's dispatcher.
                dExitThread d = new dExitThread(CloseProcess);
                DoInvoke(d);

                return;
            }
            else if (button.Content.ToString() == "重新下载")
            {
                // A failed connectivity check shows a message and stops; an exception from the
                // check itself is ignored and the restart goes ahead.
                try
                {
                    if (!IsConnected())
                    {
                        MessageBox.Show("未连接网络！", "提示");
                        return;
                    }
                }
                catch { }

                Reboot();
            }
        }
        /// <summary>
        /// Wraps InternetGetConnectedState; only its boolean result is used.
        /// </summary>
        private bool IsConnected()
        {
            int connectionDescription = 0;
            return InternetGetConnectedState(out connectionDescription, 0);

        }

        /// <summary>
        /// 自动重启下载
        /// </summary>
        private void Reboot()
        {
            // Starts a new elevated copy of this assembly's executable with the URL and MD5 quoted
            // as the first two arguments, matching what the window constructor reads, plus a third
            // argument "Pro". With an empty MD5 the arguments are the quoted URL, "" and Pro. The
            // current process then exits, so only the new copy keeps running.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            startInfo.Arguments = string.Join(" ", "\"" + this.updateUrl + "\"", "\"" + this.updateMd5 + "\"", "Pro");
            startInfo.Verb = "runas";
            Process.Start(startInfo);

            dExitThread d = new dExitThread(CloseProcess);
            DoInvoke(d);
        }

        /// <summary>
        /// Parameterless delegate used to hand CloseProcess to the dispatcher.
        /// </summary>
        private delegate void dExitThread();
        private void CloseProcess()
        {
            System.Windows.Application.Current.Shutdown();
            System.Windows.Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }
        /// <summary>
        /// Dispatcher.Invoke runs the delegate synchronously on the main window's thread, calling
        /// it inline when already on that thread; since CloseProcess ends the process, control
        /// never returns to the caller.
        /// </summary>
        private void DoInvoke(dExitThread d)
        {
            System.Windows.Application.Current.MainWindow.Dispatcher.Invoke(d);
        }

        /// <summary>
        /// DragMove must be called while the left button is held, which this handler guarantees,
        /// and lets the window be dragged by that press.
        /// </summary>
        public void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            frmMain.DragMove();
        }
        /// <summary>
        /// Each close-button handler swaps the Image's source to a packed resource for its hover,
        /// normal or pressed look; releasing the button then ends the process like btnCanel_Click.
        /// </summary>
        public void btnClose_MouseEnter(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_hover.png"));
        }

        public void btnClose_Leave(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_normal.png"));
        }

        public void btnClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_click.png"));
        }

        public void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }

        /// <summary>
        /// The minimize button uses the same three-state image swap; releasing it minimizes the
        /// window through frmMain.
        /// </summary>
        public void btnMin_MouseEnter(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/btn_Minimize_hover.png"));
        }

        public void btnMin_Leave(object sender, MouseEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/btn_Minimize_normal.png"));
        }

        public void btnMin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/btn_Minimize_click.png"));
        }

        public void btnMin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            frmMain.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Dispatches on the clicked TextBlock's text: "取消" cancels and exits, and "打开所在文件夹" opens
        /// Explorer on the program folder, creating it first if missing. A failure to start
        /// Explorer is only logged.
        /// </summary>
        public void btnLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var label = sender as TextBlock;
            if (label.Text.ToString() == "取消")
            {
                this.btnCanel_Click(null, null);
            }
            else if (label.Text.ToString() == "打开所在文件夹")
            {
                try
                {
                    string filepath = AppDomain.CurrentDomain.BaseDirectory;

                    if (!Directory.Exists(filepath))
                    {
                        Directory.CreateDirectory(filepath);
                    }
                    Process.Start(new ProcessStartInfo("Explorer.exe")
                    {
                        Arguments = filepath,
                        Verb = "runas",
                    });
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("打开下载文件夹异常：" + ex.ToString(), LogType.Error);
                }
            }
        }

        /// <summary>
        /// Listeners receive the property name passed by each setter, so those strings must match
        /// the property names exactly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Checks for subscribers first, since raising an event with none attached would
        /// dereference null.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged, even when the new value equals
        /// the old one.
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

        public string DownLoadSize
        {
            get { return _downLoadSize; }
            set
            {
                _downLoadSize = value;
                OnPropertyChanged("DownLoadSize");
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
        public bool IsBtnOkVisiable
        {
            get { return _isBtnOkVisiable; }
            set
            {
                _isBtnOkVisiable = value;
                OnPropertyChanged("IsBtnOkVisiable");
            }
        }
        public string LblButtonText
        {
            get { return _lblButtonText; }
            set
            {
                _lblButtonText = value;
                OnPropertyChanged("LblButtonText");
            }
        }
        public string BtnOkText
        {
            get { return _btnOkText; }
            set
            {
                _btnOkText = value;
                OnPropertyChanged("BtnOkText");
            }
        }
    }
}
