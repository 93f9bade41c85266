/*
 * Shows an ordering QR code in the package purchase window and keeps it current. Loading the
 * window fetches an order URL from the server at once and again every minute through a
 * DispatcherTimer, and closing it stops the timer and drops all listeners for that request. Each
 * response URL gets the package type appended, is drawn as a bitmap, and is converted on the UI
 * thread into the bindable QRcode image.
 */
using System;
using CyveNo.ViewModels;
using System.Windows;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Event;
using DrareTra.Net;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using CyveNo.Function;
using System.Drawing;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using DrareTra.Helpers;

namespace CyveNo.Views.DevicePackage.Vms
{
    /// <summary>
    /// 视频服务购买套餐窗口
    /// </summary>
    public class VideoServicePackageBuyVM : ViewModelBase
    {
        /// <summary>
        /// Assigned from outside; the methods shown here never read it.
        /// </summary>
        public CameraItemVM m_CameraItemVM;
        #region 实例
        private static volatile VideoServicePackageBuyVM _instance = null;
        private static readonly object Obj = new object();

        /// <summary>
        /// Returns a lazily created shared instance using double-checked locking. The constructor
        /// is public, though, so windows may also create their own instances.
        /// </summary>
        public static VideoServicePackageBuyVM Instance()
        {
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                    {
                        _instance = new VideoServicePackageBuyVM();
                    }
                }
            }

            return _instance;
        }
        #endregion
        #region 操作相关
        /// <summary>
        /// 视频服务购买套餐窗口加载
        /// </summary>
        public CommandBase VideoServicePackageBuyLoadCommand { get; set; }

        /// <summary>
        /// 购买套餐窗口关闭时
        /// </summary>
        public CommandBase VideoServicePackageBuyCloseCommand { get; set; }
        #endregion

        #region 属性相关
        private BitmapSource _qrCode = default(BitmapSource);
        /// <summary>
        /// 二维码
        /// </summary>
        public BitmapSource QRcode
        {
            get { return _qrCode; }
            set
            {
                _qrCode = value; OnPropertyChanged(() => QRcode);
            }
        }
        #endregion
        /// <summary>
        /// Appended to the order URL as convergeType, so it must be set before the window loads to
        /// affect the first code.
        /// </summary>
        public string m_packageType = "1";//默认基础版本服务
        #region 构造函数
        public VideoServicePackageBuyVM()
        {
            VideoServicePackageBuyLoadCommand = new CommandBase(VideoServicePackageBuyLoadExcute);
            VideoServicePackageBuyCloseCommand = new CommandBase(VideoServicePackageBuyCloseExcute);
        }

        /// <summary>
        /// TimeSpan(0, 0, 1, 00, 0) is days, hours, minutes, seconds and milliseconds, so the code
        /// is requested again once a minute.
        /// </summary>
        private void StartGetAIByOrderOnlineWebUrlForQRCode()
        {
            ShowTimer = new System.Windows.Threading.DispatcherTimer();
            ShowTimer.Tick += new EventHandler(GetAIByOrderOnlineWebUrl);
            ShowTimer.Interval = new TimeSpan(0, 0, 1, 00, 0);
            ShowTimer.Start();
        }
        #endregion
        private DispatcherTimer ShowTimer;

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Also serves as the timer's Tick handler. Each call registers the callback before posting
        /// the request with an empty body.
        /// </summary>
        public void GetAIByOrderOnlineWebUrl(object sender, EventArgs e)
        {
            EventMgr.AddListener(S_GetAIByOrderOnlineWebUrl._ID, CallbackGetAIByOrderOnlineWebUrl);
            HttpMgr.SendPost(S_GetAIByOrderOnlineWebUrl._ID, S_GetAIByOrderOnlineWebUrl._URL, "");
        }
        /// <summary>
        /// 视频服务购买套餐窗口加载
        /// </summary>
        /// <param name="obj"></param>
        private void VideoServicePackageBuyLoadExcute(object obj)
        {
            // The timer's first tick comes a minute after it starts, so the direct call shows a
            // code as soon as the window loads.
            StartGetAIByOrderOnlineWebUrlForQRCode();
            GetAIByOrderOnlineWebUrl(null, null);
        }
        /// <summary>
        /// 购买套餐窗口关闭时
        /// </summary>
        /// <param name="obj"></param>
        private void VideoServicePackageBuyCloseExcute(object obj)
        {
            // ClearListener removes every listener registered for this request ID, so responses
            // arriving after closing find no handler.
            ShowTimer.Stop();
            EventMgr.ClearListener(S_GetAIByOrderOnlineWebUrl._ID);
        }

        /// <summary>
        /// On success, the URL from the response gets the package type appended and is drawn as a
        /// QR bitmap; any exception while building it is logged instead of shown. A null or failed
        /// response goes to NetDataCommon.ShowNetMsg.
        /// </summary>
        private void CallbackGetAIByOrderOnlineWebUrl(object pArg)
        {
            EventMgr.RemoveListener(S_GetAIByOrderOnlineWebUrl._ID, CallbackGetAIByOrderOnlineWebUrl);
            S_GetAIByOrderOnlineWebUrl remote = pArg as S_GetAIByOrderOnlineWebUrl;
            if (null != remote && remote.code == 0)
            {
                try
                {
                    string url = remote.data + "&direct=converge&convergeType="+ m_packageType;
                    Bitmap bmp = QRCodeHelper.BuildCode(url, 15, 2, null, 0, 5, false);
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("生成订购二维码", () =>
                    {
                        // GetHbitmap makes a GDI bitmap handle that the garbage collector does not
                        // free, so the finally block deletes it with DeleteObject and disposes the
                        // source bitmap even if conversion fails.
                        IntPtr hBitmap = bmp.GetHbitmap();
                        try
                        {
                            QRcode = Imaging.CreateBitmapSourceFromHBitmap(
                hBitmap,
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
                        }
                        finally
                        {
                            DeleteObject(hBitmap);
                            bmp.Dispose();
                        }
                    }, DispatcherPriority.Background);

                }
                catch (Exception e)
                {
                    LogHelper.WriteLog(string.Format("生成订购二维码失败：{0}", e.Message), LogType.Error, "", "");

                }
            }
            else
            {
                NetDataCommon.ShowNetMsg(remote);
            }
        }
    }
}
