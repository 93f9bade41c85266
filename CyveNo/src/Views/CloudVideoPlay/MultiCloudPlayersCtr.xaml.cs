/*
 * Hosts a FastPlayerCtrl for cloud playback inside brContainer and creates view models for its
 * first four blocks in the shared PlaybackViewModel. EventMgr events for full screen, double-click
 * and layout switching are passed to the player control. Escape on the main window or the Airhack
 * alpha window leaves full screen. Entering full screen shows an Esc hint that CheckToHideTips
 * closes about two seconds later. When the player control unloads, all playback is closed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using TELNERIO.VLCPlayerForm;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.Views.CloudVideoPlay.VM;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay
{
    /// <summary>
    /// MultiCloudPlayersCtr.xaml 的交互逻辑
    /// </summary>
    public partial class MultiCloudPlayersCtr : UserControl
    {
        private FastPlayerCtrl<CloudPlayerLayerItem> PlayerCtrl;

        public MultiCloudPlayersCtr()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            PlayerCtrl = new FastPlayerCtrl<CloudPlayerLayerItem>();
            PlayerCtrl.Unloaded += CloudVlcPlayersHostUnloaded;

            brContainer.Child = PlayerCtrl;

            Application.Current.MainWindow.KeyDown += new KeyEventHandler(MainWindow_KeyDown);

            Airhack.AirControl.Current.AlphaWindow.KeyDown += new KeyEventHandler(MainWindow_KeyDown);

            // GetPlayBlockItem returns null and adds nothing for any id that has no player or
            // layer control.
            for (int i = 0; i < 4; i++)
            {
                GetPlayBlockItem(i);
            }

            EventMgr.AddListener(EventId.PlaybackFullScreenSwitch, OnPlaybackFullScreenSwitch);
            EventMgr.AddListener(EventId.PlaybackDoubleClick, OnPlaybackDoubleClick);
            EventMgr.AddListener(EventId.SwitchPlaybackSquare, OnSwitchPlaybackSquare);
            this.Loaded += MultiCloudPlayersCtr_Loaded;
        }

        private void MultiCloudPlayersCtr_Loaded(object sender, RoutedEventArgs e)
        {
            // Selects block 0 once loaded, after Init has prepared blocks 0 to 3.
            Views.CloudVideoPlay.VM.PlaybackViewModel.Instance.SelectItem(0);
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                SwitchFullScreen(false);
            }
        }

        /// <summary>
        /// 获取ViewModel
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PlaybackBlockItemViewModel GetPlayBlockItem(int id)
        {
            // Runs on the UI dispatcher, so player controls are read and BlockVMs changed on the
            // UI thread. An existing view model with a matching Id is returned as is; otherwise a
            // new one is built from the block's player and layer and added.
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var model = PlaybackViewModel.Instance.BlockVMs.FirstOrDefault(p => p.Id == id);
                if (model != null)
                {
                    return model;
                }
                var player = PlayerCtrl.GetPlayerFormCtl(id);
                if (player == null)
                {
                    return null;
                }
                var layer = PlayerCtrl.GetPlayerFormLayerCtl(id);
                if (layer == null)
                {
                    return null;
                }
                model = new PlaybackBlockItemViewModel(player, layer);
                PlaybackViewModel.Instance.BlockVMs.Add(model);
                return model;
            });
        }

        #region 事件响应

        /// <summary>
        /// 全屏切换
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlaybackFullScreenSwitch(object obj)
        {
            // The payload is turned into text and parsed; anything other than True or False, in
            // any case, throws a FormatException.
            SwitchFullScreen(bool.Parse(obj.ToString()));
        }

        /// <summary>
        /// 切换画面
        /// </summary>
        /// <param name="obj"></param>
        private void OnSwitchPlaybackSquare(object obj)
        {
            // The payload text must parse as an int, which is the mode number given to SwitchMode.
            PlayerCtrl.SwitchMode(int.Parse(obj.ToString()));
        }

        /// <summary>
        /// 双击事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlaybackDoubleClick(object obj)
        {

            PlayerCtrl.DoubleClick(int.Parse(obj.ToString()));
        }

        /// <summary>
        /// 进入/离开 全屏播放
        /// </summary>
        public void SwitchFullScreen(bool isFullScreen)
        {
            // Raises the shared full-screen event first. The Esc hint is shown only when entering
            // full screen; leaving hides it.
            EventMgr.TriggerEvent(CyveNo.Event.EventId.ToMulitLivingFullScreen, isFullScreen);
            SwitchEscTips(isFullScreen);
            if (isFullScreen)
            {
                MessageBox_Ext.MessageTips(CheckToHideTips);
            }
        }

        private void CheckToHideTips()
        {
            // Blocks its thread for about 2.1 seconds: 100 ms, then one 2000 ms pass because space
            // starts at 1.
            System.Threading.Thread.Sleep(100);
            int space = 1;
            while (space > 0)
            {
                space--;
                System.Threading.Thread.Sleep(2000);
            }
            // Hides the hint through the dispatcher because imgEsc belongs to the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                SwitchEscTips();
            });
        }
        /// <summary>
        /// 显示或隐藏Esc提示
        /// </summary>
        public void SwitchEscTips(bool isShow = false)
        {
            imgEsc.IsOpen = isShow;
        }

        private void CloudVlcPlayersHostUnloaded(object sender, RoutedEventArgs e)
        {
            // Passes -1 to CloseAll when the player control unloads.
            PlaybackViewModel.Instance.CloseAll(-1);
        }

        #endregion
    }
}
