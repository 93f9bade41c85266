/*
 * Shows live on-screen content in a window that keeps a fixed width-to-height ratio while the user
 * resizes it, and can switch to a full-screen view. A window procedure hook added on load rewrites
 * each proposed window size to that ratio. Full-screen switching goes through the FullPush event:
 * the screen button and Escape only raise it, and OnFullPush applies it through FrameIsMax.
 * SizeChanged saves the Frame and GridForLive sizes while maximized, so the windowed layout can be
 * restored from them.
 */
using Airhack;

using QRCoder;

using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using DrareTra.Event;


using CyveNo.Function;
using CyveNo.Views.MessageSend.VM;
using CyveNo.Event;

namespace CyveNo.Views.MessageSend
{
    /// <summary>
    /// 实时上屏
    /// </summary>
    public partial class MessageLiveWindbow : Window
    {
        private MessageLiveVM VM => this.DataContext as MessageLiveVM;

        /// <summary>
        /// Ratio of horizontal DPI to 96, used to turn primary-screen pixel sizes into WPF
        /// device-independent units; 1 means no scaling, and 144 DPI gives 1.5.
        /// </summary>
        private double currentGraphics = 1;

        public MessageLiveWindbow()
        {
            this.InitializeComponent();

            this.SizeChanged += this.MainWindow_SizeChanged;
            this.Loaded += this.window_Load;
            this.Unloaded += this.window_unLoad;

            this.currentGraphics = System.Drawing.Graphics.FromHwnd(new WindowInteropHelper(this).Handle).DpiX / 96;

            // The starting frame is the primary screen in device-independent units, less 200 on
            // each axis. A 1920 by 1080 screen at factor 1.5 gives 1080 by 520, so aspectRatio is
            // about 2.08.
            this.originalWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / this.currentGraphics - 200;
            this.originalHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / this.currentGraphics - 200;
            this.aspectRatio = this.originalWidth / this.originalHeight;
        }

        /// <summary>
        /// 窗口宽高比
        /// </summary>
        private double aspectRatio = 1;
        /// <summary>
        /// Null between resize loops. It is set on the first WINDOWPOSCHANGING of a loop to choose
        /// which dimension is derived, and it stays set until EXITSIZEMOVE clears it.
        /// </summary>
        private bool? _adjustingHeight = null;
        /// <summary>
        /// Hook that forces the window to aspectRatio while it is in the Normal state; it always
        /// returns zero without setting handled, so default processing still runs.
        /// </summary>
        private IntPtr DragHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handeled)
        {
            if (this.WindowState == WindowState.Normal)
            {
                switch ((WM)msg)
                {
                    case WM.WINDOWPOSCHANGING:
                        {
                            WINDOWPOS position = (WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(WINDOWPOS));

                            if (((Window)HwndSource.FromHwnd(hwnd).RootVisual) == null)
                            {
                                return IntPtr.Zero;
                            }
                            if (_adjustingHeight == null)
                            {
                                Point pMouse = UIHelper.GetMousePosition();

                                // Distance from the mouse to the nearest vertical edge
                                // (fLeftDelta) and to the nearest horizontal edge (fTopDelta).
                                // When the mouse is closer to a side edge, the height follows the
                                // width.
                                double fLeftDelta = Math.Min(Math.Abs(pMouse.X - position.x), Math.Abs(pMouse.X - position.x - position.cx));
                                double fTopDelta = Math.Min(Math.Abs(pMouse.Y - position.y), Math.Abs(pMouse.Y - position.y - position.cy));

                                _adjustingHeight = fTopDelta > fLeftDelta;
                            }
                            if ((bool)_adjustingHeight)
                            {
                                // For example, width 1000 with ratio 2 gives height 500; the int
                                // cast drops any fraction.
                                position.cy = (int)(position.cx / aspectRatio);
                            }
                            else
                            {
                                position.cx = (int)(position.cy * aspectRatio);
                            }

                            // *** APPLY CHANGES TO WindowPos structure ***
                            Marshal.StructureToPtr(position, lParam, true);

                            // Frame follows the window's Width and Height as read while this
                            // message is handled.
                            this.Frame.Height = this.Height;
                            this.Frame.Width = this.Width;
                            break;
                        }
                    case WM.EXITSIZEMOVE:
                        _adjustingHeight = null;
                        break;
                }
            }
            return IntPtr.Zero;
        }

        private double originalWidth;
        private double originalHeight;
        private double GridForLiveWidth;
        private double GridForLiveHeight;
        /// <summary>
        /// Records sizes only while maximized; FrameIsMax(false) restores Frame and GridForLive
        /// from these fields.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            if (WindowState == WindowState.Maximized)
            {
                //海报最大化之前的宽高
                originalWidth = this.Frame.Width;
                originalHeight = this.Frame.Height;

                //二维横屏码原来的宽高，用来恢复
                GridForLiveWidth = GridForLive.Width;
                GridForLiveHeight = GridForLive.Height;
            }
        }

        /// <summary>
        /// Adds DragHook to the window's HwndSource. Also listens for FullPush, and for Escape on
        /// this window and, when AirControl.Current is set, on its AlphaWindow.
        /// </summary>
        public void window_Load(object sender, RoutedEventArgs e)
        {
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
            source.AddHook(this.DragHook);


            EventMgr.AddListener(EventId.FullPush, this.OnFullPush);
            this.KeyDown += this.RalleRel_KeyDown;

            if (AirControl.Current != null)
            {
                AirControl.Current.AlphaWindow.KeyDown += this.RalleRel_KeyDown;
            }
        }

        /// <summary>
        /// Undoes the FullPush and key subscriptions made in window_Load.
        /// </summary>
        public void window_unLoad(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.FullPush, this.OnFullPush);
            this.KeyDown -= this.RalleRel_KeyDown;
            if (AirControl.Current != null)
            {
                AirControl.Current.AlphaWindow.KeyDown -= this.RalleRel_KeyDown;
            }
        }

        /// <summary>
        /// Escape only raises FullPush with false, so leaving full screen goes through OnFullPush
        /// like any other switch.
        /// </summary>
        private void RalleRel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                //设为非全屏
                EventMgr.TriggerEvent(EventId.FullPush, false);
            }
        }
        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }


        /// <summary>
        /// Null is ignored and a bool is used as is. Other values go through Convert.ToBoolean:
        /// "True" gives true, 0 gives false, and any value that fails to convert gives false.
        /// </summary>
        private void OnFullPush(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            bool isMax;

            if (pArg is bool)
            {
                isMax = (bool)pArg;
            }
            else
            {
                try
                {
                    isMax = Convert.ToBoolean(pArg);
                }
                catch
                {
                    isMax = false;
                }
            }


            this.FrameIsMax(isMax);
        }

        private void ScreenButtonClick(object sender, RoutedEventArgs e)
        {
            // Toggles through the event rather than calling FrameIsMax directly; a minimized
            // window raises nothing.
            if (this.WindowState == WindowState.Maximized)
            {
                //设为非全屏
                EventMgr.TriggerEvent(EventId.FullPush, false);
            }
            else if (this.WindowState == WindowState.Normal)
            {
                //设为全屏
                EventMgr.TriggerEvent(EventId.FullPush, true);
            }
        }

        //是否最大化
        private void FrameIsMax(bool IsMax)
        {
            // Full screen hides the three screen rows, zeroes the two fixed heights, and sizes
            // Frame and GridForLive to the primary screen in device-independent units.
            if (IsMax)
            {
                this.WindowState = WindowState.Maximized;

                this.screen1.Height = 0;
                this.screen3.Height = 0;

                this.screen1.Visibility = Visibility.Collapsed;
                this.screen2.Visibility = Visibility.Collapsed;
                this.screen3.Visibility = Visibility.Collapsed;

                this.GridForLive.Width = this.Frame.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / this.currentGraphics;
                this.GridForLive.Height = this.Frame.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / this.currentGraphics;

                this.GridForLive.Margin = new Thickness(0);
            }
            else
            {
                // Windowed mode brings the rows back at heights 40 and 60 and restores the sizes
                // saved by MainWindow_SizeChanged.
                this.WindowState = WindowState.Normal;
                this.screen1.Visibility = Visibility.Visible;
                this.screen2.Visibility = Visibility.Visible;
                this.screen3.Visibility = Visibility.Visible;
                this.screen1.Height = 40;
                this.screen3.Height = 60;
                this.Frame.Width = this.originalWidth;
                this.Frame.Height = this.originalHeight;
                this.GridForLive.Width = this.GridForLiveWidth;
                this.GridForLive.Height = this.GridForLiveHeight;
                this.GridForLive.Margin = new Thickness(10, 0, 0.5, 0);
            }
        }
    }
}
