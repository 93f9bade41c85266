/*
 * Takes a live-play control out of the Border that hosts it, shows it inside this window's
 * brFullScreen Border, and puts it back when the window goes away. Loading hides the main window
 * and its taskbar entry, shows the Esc hint and publishes the window through Current; unloading
 * reverses each of these. Escape, pressed in this window or in
 * Airhack.AirControl.Current.AlphaWindow, runs the restore and then closes, and _isEscaped makes
 * the later Window_Unloaded call raised by Close skip the restore.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay;
using System.Threading;
using System;

namespace CyveNo.Views
{
    /// <summary>
    /// PreviewLivePlayFullScreenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewLivePlayFullScreenWindow : Window
    {
        /// <summary>
        /// Set once the control has been handed back to its Border, so the restore in
        /// Window_Unloaded runs at most once.
        /// </summary>
        private bool _isEscaped = false;
        private Border _parentPanel = null;
        public static PreviewLivePlayFullScreenWindow Current { get; set; }
        public static MouseEventHandler MouseMoveHandler { get; set; }
        public PreviewLivePlayFullScreenWindow(Control control)
        {
            InitializeComponent();
            Loaded += Window_Loaded;
            Unloaded += Window_Unloaded;
            KeyDown += RalleRel_KeyDown;
            // Listening on AlphaWindow as well lets Escape work while that window has keyboard
            // focus; Window_Unloaded removes this handler again.
            Airhack.AirControl.Current.AlphaWindow.KeyDown += RalleRel_KeyDown;
            HandleToMulitLivingFullScreen(control);
        }

        void RalleRel_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape && this.brFullScreen != null)
            {
                // Restoring before Close puts the control back before the window unloads; the
                // Unloaded call that Close raises then stops at the _isEscaped check.
                Window_Unloaded(null, null);
                this._isEscaped = true;
                this.Close();
            }
        }

        private void HandleToMulitLivingFullScreen(object obj)
        {
            //在线视频最大化
            Control control = obj as Control;
            // A WPF element can have only one parent, so the control is detached from its Border
            // before it becomes brFullScreen's child, and the Border is kept so the control can be
            // put back.
            _parentPanel = control?.Parent as Border;

            if (_parentPanel != null)
            {
                _parentPanel.Child = null;
            }
            brFullScreen.Child = control;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // These two steps sit before the guard, so they run on every call; removing a handler
            // that is already gone does nothing for .NET events.
            MultiLivePlayersCtr.Current.ShowCameraPan(false);
            Airhack.AirControl.Current.AlphaWindow.KeyDown -= RalleRel_KeyDown;
            if (this._isEscaped) return;
            this._isEscaped = true;
            //在线视频最大化
            System.Windows.UIElement fullScreenContent = this.brFullScreen.Child;
            this.brFullScreen.Child = null;
            this._parentPanel.Child = fullScreenContent;
            System.Windows.Application.Current.MainWindow.Show();
            System.Windows.Application.Current.MainWindow.ShowInTaskbar = true;
            PreviewLivePlayFullScreenWindow.Current = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MultiLivePlayersCtr.Current.SwitchEscTips(true);
            MessageBox_Ext.MessageTips(this.CheckToHideTips);
            Application.Current.MainWindow.Hide();
            Application.Current.MainWindow.ShowInTaskbar = false;
            PreviewLivePlayFullScreenWindow.Current = this;
        }

        private void CheckToHideTips()
        {
            // Waits about 2.1 seconds in all: 100 ms, then one 2000 ms pass because i starts at 1
            // (i = n would give n × 2 s). It blocks whichever thread runs it, and the hide step is
            // then passed to AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke.
            System.Threading.Thread.Sleep(100);
            int i = 1;
            while (i > 0)
            {
                i--;
                System.Threading.Thread.Sleep(2000);
            }
            CyveNo.AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("实时视频全屏弹窗提示",()=>
            {
                MultiLivePlayersCtr.Current.SwitchEscTips(false);
            });
        }

        // members carried over from PreviewLivePlayFullScreenWindow.2.xaml.cs, a repeat of this class left out of the build

        private void RalleRel_KeyUp(object sender, KeyEventArgs e)
        {
            // Same Escape handling as RalleRel_KeyDown, triggered when the key is released.
            if (e.Key == Key.Escape && brFullScreen != null)
            {
                Window_Unloaded(null, null);
                _isEscaped = true;
                Close();
            }
        }
    }
}
