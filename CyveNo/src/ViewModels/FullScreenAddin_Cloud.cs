/*
 * Moves a MultiCloudPlayersCtr between a normal Border and a full-screen Border, and restores the
 * main window state when full screen ends. The constructor hooks KeyDown on both the main window
 * and the AirControl alpha window, so Escape exits from either, but only while a full-screen
 * border is held. HandlePasteCtl records the player's current parent as the normal border and
 * places the player in the target border; ExitFullScreen calls it with the two borders swapped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.CloudVideoPlay;

namespace CyveNo.ViewModels
{
    public class FullScreenAddin_Cloud
    {
        private Border _normalWinBorder;
        private Border _fullWinBorder;
        private WindowState _normalWinState;
        public FullScreenAddin_Cloud()
        {
            Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;
            Airhack.AirControl.Current.AlphaWindow.KeyDown += MainWindow_KeyDown;
        }
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (_fullWinBorder == null)
            {
                return;
            }
            if (e.Key == Key.Escape)
            {
                ExitFullScreen();
            }
        }


        public void EnterFullScreen(MultiCloudPlayersCtr ctl)
        {
        }

        public void ExitFullScreen()
        {
            HandlePasteCtl(_fullWinBorder.Child as MultiCloudPlayersCtr, _normalWinBorder);
            // After HandlePasteCtl, _fullWinBorder holds the normal border; copying it back and
            // nulling _fullWinBorder returns to the windowed state, which also disables the Escape
            // handler.
            _normalWinBorder = _fullWinBorder;
            _fullWinBorder = null;
            var mainWindow = Application.Current.MainWindow as RalleRel;
            mainWindow.WindowState = _normalWinState;
        }

        public void HandlePasteCtl(MultiCloudPlayersCtr ctl, Border targetBorder)
        {
            if (ctl == null) return;
            _normalWinBorder = ctl?.Parent as Border;
            if (_normalWinBorder != null)
                _normalWinBorder.Child = null;
            _fullWinBorder = targetBorder;
            _fullWinBorder.Child = ctl;
        }

        /// <summary>
        /// Sleeps the calling thread for about 2.1 seconds (100 ms, then one 2000 ms pass), then
        /// hides the Escape tip through the UI dispatcher.
        /// </summary>
        private void CheckToHideTips()
        {
            System.Threading.Thread.Sleep(100);
            int i = 1;
            while (i > 0)
            {
                i--;
                System.Threading.Thread.Sleep(2000);
            }
            Application.Current.Dispatcher.Invoke(() => MultiCloudPlayersCtr.Current.SwitchEscTips(false));
        }
    }
}
