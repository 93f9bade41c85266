/*
 * Shows short coloured notices in one shared, topmost, transparent window. Every call moves onto
 * the UI thread, creates and shows the window on first use, and puts the notice at the top of its
 * panel. A separate timer for each notice removes it three seconds later, and the window stays
 * open afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace CyveNo.Controls
{
    /// <summary>
    /// 屏幕右上角的消息提示(GrowlWindow)，几秒后自动消失
    /// </summary>
    public static class Growl
    {
        /// <summary>
        /// Created once by the first call and reused; it is only read or written inside the
        /// dispatcher callback, so only the UI thread touches it.
        /// </summary>
        private static GrowlWindow m_GrowlWindow;

        /// <summary>
        /// 显示一条提示
        /// </summary>
        /// <param name="message">提示内容</param>
        /// <param name="type">successed 或 failed</param>
        /// <param name="token">发出提示的页面</param>
        public static void Info(string message, string type, string token)
        {
            // Invoke is synchronous, so a caller on a background thread waits until the notice has
            // been added.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (m_GrowlWindow == null)
                {
                    m_GrowlWindow = new GrowlWindow { Width = 320, Topmost = true, ShowInTaskbar = false, Background = Brushes.Transparent };
                    m_GrowlWindow.Init();
                    m_GrowlWindow.Show();
                }
                // Any type other than "failed", including null, gets the green background.
                Border item = new Border
                {
                    Background = type == "failed" ? Brushes.IndianRed : Brushes.SeaGreen,
                    CornerRadius = new CornerRadius(4),
                    Margin = new Thickness(0, 0, 0, 8),
                    Padding = new Thickness(12, 8, 12, 8),
                    Tag = token,
                    Child = new TextBlock { Text = message, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap }
                };
                m_GrowlWindow.GrowlPanel.Children.Insert(0, item);
                // The lambda captures this notice and this timer, so each tick removes only its
                // own notice, and stopping the timer makes it fire once.
                DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    m_GrowlWindow.GrowlPanel.Children.Remove(item);
                };
                timer.Start();
            }));
        }
    }
}
