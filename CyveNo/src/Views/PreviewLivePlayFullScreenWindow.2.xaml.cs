/*
 * Shows a live-play control full screen by moving it out of its Border parent into this window's
 * brFullScreen, hiding the main window and briefly showing an Esc tip. Pressing Escape here or in
 * the AirControl alpha window runs the restore in Window_Unloaded and then closes the window. The
 * restore returns the control to its original Border and shows the main window again. _isEscaped
 * lets that restore run at most once, because Close raises Unloaded again. The static Current
 * holds this window from Loaded until the restore runs.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.Views
{
    /// <summary>
    /// 实时视频全屏窗口
    /// </summary>
    public partial class PreviewLivePlayFullScreenWindow : Window
    {
        /// <summary>
        /// Set once the restore has run (or by the Escape path), so later Window_Unloaded calls
        /// return after the unhook step.
        /// </summary>
        private bool _isEscaped;
        /// <summary>
        /// The Border the control was taken from; the restore puts the control back into it.
        /// </summary>
        private Border _parentPanel;

        public static PreviewLivePlayFullScreenWindow Current { get; set; }

        public static MouseEventHandler MouseMoveHandler { get; set; }

        public PreviewLivePlayFullScreenWindow(Control control)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Window_Loaded);
            this.Unloaded += new RoutedEventHandler(Window_Unloaded);
            this.KeyDown += new KeyEventHandler(RalleRel_KeyUp);
            // Also listens on the AirControl alpha window so Escape works when that window has
            // focus; Window_Unloaded removes this handler.
            Airhack.AirControl.Current.AlphaWindow.KeyDown += new KeyEventHandler(RalleRel_KeyUp);
            HandleToMulitLivingFullScreen(control);
        }

        private void RalleRel_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && brFullScreen != null)
            {
                // Restores before closing, and the flag then keeps the Unloaded event raised by
                // Close from restoring a second time.
                Window_Unloaded(null, null);
                _isEscaped = true;
                Close();
            }
        }

        /// <summary>
        /// 将播放控件移入全屏容器
        /// </summary>
        private void HandleToMulitLivingFullScreen(object obj)
        {
            Control control = obj as Control;
            _parentPanel = control?.Parent as Border;
            if (_parentPanel != null)
            {
                // A WPF element can have only one logical parent, so it is detached before it is
                // assigned to brFullScreen.
                _parentPanel.Child = null;
            }
            brFullScreen.Child = control;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MultiLivePlayersCtr.Current.SwitchEscTips(true);
            MessageBox_Ext.MessageTips(new Action(CheckToHideTips));
            Application.Current.MainWindow.Hide();
            Application.Current.MainWindow.ShowInTaskbar = false;
            Current = this;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // These two steps sit before the guard, so they run on every call, including the
            // second one after Close.
            MultiLivePlayersCtr.Current.ShowCameraPan(false);
            Airhack.AirControl.Current.AlphaWindow.KeyDown -= new KeyEventHandler(RalleRel_KeyUp);
            if (_isEscaped)
            {
                return;
            }
            _isEscaped = true;
            UIElement child = brFullScreen.Child;
            brFullScreen.Child = null;
            _parentPanel.Child = child;
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.ShowInTaskbar = true;
            Current = null;
        }

        /// <summary>
        /// 延时隐藏Esc提示
        /// </summary>
        private void CheckToHideTips()
        {
            Thread.Sleep(100);
            // The loop runs exactly once, so the tip is hidden about 100 ms plus 2000 ms after
            // this method starts.
            int remaining = 1;
            while (remaining > 0)
            {
                remaining--;
                Thread.Sleep(2000);
            }
            // The hide is routed through AsyncExecuteAppUIInvoke because it touches a UI control.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("实时视频全屏弹窗提示", new Action(() =>
            {
                MultiLivePlayersCtr.Current.SwitchEscTips(false);
            }));
        }
    }
}
