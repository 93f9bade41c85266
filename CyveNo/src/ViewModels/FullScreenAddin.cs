/*
 * Moves the live-player control between a normal Border and a full-screen Border, and restores the
 * main window state on exit. HandlePasteCtl records the control's current parent and its new host
 * in the two border fields. ExitFullScreen swaps them back, and Escape on either window runs that
 * exit only while a full-screen border is set.
 */
using Airhack;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 全屏功能
    /// </summary>
    public class FullScreenAddin
    {
        /// <summary>
        /// 正常展示分屏
        /// </summary>
        Border _normalWinBorder;

        /// <summary>
        /// 全屏展示分屏
        /// </summary>
        Border _fullWinBorder;

        WindowState _normalWinState;

        public FullScreenAddin()
        {
            // Both windows share one handler, so Escape works whichever window has focus.
            Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;
            AirControl.Current.AlphaWindow.KeyDown += MainWindow_KeyDown;
        }

        private void MainWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_fullWinBorder == null)
                return;
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                ExitFullScreen();
            }
        }

        /// <summary>
        /// 退出全屏窗口
        /// </summary>
        public void ExitFullScreen()
        {
            MultiLivePlayersCtr.Current.ShowCameraPan(false);
            // HandlePasteCtl leaves _normalWinBorder as the full-screen border and _fullWinBorder
            // as the normal one, so the next two lines store the normal border and clear the
            // full-screen state.
            HandlePasteCtl(_fullWinBorder.Child as MultiLivePlayersCtr, _normalWinBorder);
            _normalWinBorder = _fullWinBorder;
            _fullWinBorder = null;
            (Application.Current.MainWindow as RalleRel).WindowState = this._normalWinState;
        }

        /// <summary>
        /// 处理粘贴
        /// </summary>
        public void HandlePasteCtl(MultiLivePlayersCtr ctl, Border targetBorder)
        {
            if (ctl == null)
                return;
            _normalWinBorder = ctl?.Parent as Border;
            if (_normalWinBorder != null)
            {
                // A WPF element can have only one parent, so it is detached here before being
                // placed in the target, which must not be null.
                _normalWinBorder.Child = null;
            }
            _fullWinBorder = targetBorder;
            _fullWinBorder.Child = ctl;
        }

        /// <summary>
        /// Blocks the calling thread for about 2.1 s (100 ms plus one 2000 ms pass) before hiding
        /// the Esc tip on the UI thread.
        /// </summary>
        private void CheckToHideTips()
        {
            Thread.Sleep(100);
            int count = 1;
            while (count > 0)
            {
                count -= 1;
                Thread.Sleep(2000);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("实时视频全屏弹窗提示隐藏", () =>
            {
                MultiLivePlayersCtr.Current.SwitchEscTips(false);
            });
        }
    }
}
