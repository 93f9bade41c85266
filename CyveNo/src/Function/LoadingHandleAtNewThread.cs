/*
 * Shows a small "loading" window on its own STA thread with its own dispatcher, so it keeps
 * redrawing while the main UI thread is busy. Start resets the two static flags and launches the
 * thread. A 100 ms timer on that thread watches isLoading, and when another thread sets it to true
 * the window closes. The Closed handler sets isComplete and shuts the dispatcher down, which ends
 * the thread. The flags are static and volatile, so they are shared by all instances and read
 * across threads without locks.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace CyveNo
{
    /// <summary>
    /// 主窗口数据加载期间，在独立的界面线程上显示"加载中"窗口(主界面线程忙时它照常刷新)。
    /// isLoading 置 true 后窗口关闭，随后 isComplete 为 true。
    /// </summary>
    public class LoadingHandleAtNewThread
    {
        /// <summary>
        /// 加载结束：置 true 后加载窗口关闭
        /// </summary>
        public static volatile bool isLoading = false;

        /// <summary>
        /// 加载窗口已关闭
        /// </summary>
        public static volatile bool isComplete = false;

        private readonly Rect m_OwnerBounds;
        private readonly int m_Type;

        /// <summary>
        /// owner 为被遮盖的窗口(在其当前位置居中显示)，type 为加载样式，1 为主窗口启动加载
        /// </summary>
        public LoadingHandleAtNewThread(Window owner, int type)
        {
            m_Type = type;
            // Captures the owner's bounds on the caller's thread, since the loading thread cannot
            // touch the owner. A null owner centres on the primary screen, and a window not yet
            // laid out falls back to its Width and Height.
            m_OwnerBounds = owner == null
                ? new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight)
                : new Rect(owner.Left, owner.Top, owner.ActualWidth > 0 ? owner.ActualWidth : owner.Width, owner.ActualHeight > 0 ? owner.ActualHeight : owner.Height);
        }

        /// <summary>
        /// 在新的 STA 线程上打开加载窗口
        /// </summary>
        public void Start()
        {
            // Reset on every Start, so the flags describe only the most recent loading window.
            isLoading = false;
            isComplete = false;
            Thread thread = new Thread(Run);
            // WPF windows need an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive if the application exits while
            // loading.
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run()
        {
            Window window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                Width = 200,
                Height = 80,
                Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x20, 0x20, 0x20)),
                Content = new TextBlock
                {
                    Text = m_Type == 1 ? "数据加载中..." : "加载中...",
                    Foreground = Brushes.White,
                    FontSize = 16,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            // Centres the 200x80 window on the owner: for bounds 0,0,1920,1080 it is placed at
            // 860,500.
            window.Left = m_OwnerBounds.Left + (m_OwnerBounds.Width - window.Width) / 2;
            window.Top = m_OwnerBounds.Top + (m_OwnerBounds.Height - window.Height) / 2;

            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Tick += (s, e) =>
            {
                if (isLoading)
                {
                    timer.Stop();
                    window.Close();
                }
            };
            window.Closed += (s, e) =>
            {
                isComplete = true;
                // Ends the Dispatcher.Run loop below so Run returns and the thread finishes.
                Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
            };
            timer.Start();
            window.Show();
            // Pumps messages for this thread's window and timer until the shutdown above.
            Dispatcher.Run();
        }
    }
}
