/*
 * Hosts the cloud playback tiles in a FastPlayerCtrl placed in brContainer, and keeps a static
 * cache of CloudPlayerBlockItemVM objects. Each one is built on first lookup from the player and
 * layer that share an id. Escape pressed in the main window or the AlphaWindow leaves full screen.
 * Entering full screen raises a global event, shows the Esc hint on the first layer item and
 * schedules a tip callback that hides the hint about two seconds later. Unloading the player host
 * stops every cached block that has a uid and empties the cache.
 */
using HandyControl.Controls;
using DrareTra.Event;
using CALVOTEC.Views.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.Views.CloudVideoPlay.VM;
using TELNERIO.VLCPlayerForm;

namespace CyveNo.Views.CloudVideoPlay
{
    /// <summary>
    /// MultiCloudPlayersCtr.xaml 的交互逻辑
    /// </summary>
    public partial class MultiCloudPlayersCtr : UserControl
    {
        /// <summary>
        /// Set before the design-mode check, so it always points at the most recently constructed
        /// instance.
        /// </summary>
        public static MultiCloudPlayersCtr Current { get; private set; }

        /// <summary>
        /// Static, so it is shared by all instances and lasts until CloseAll clears it.
        /// </summary>
        public static readonly List<CloudPlayerBlockItemVM> CloudPlayerBlockItems=new List<CloudPlayerBlockItemVM>();

        private CALVOTEC.Views.Controls.FastPlayerCtrl<CloudPlayerLayerItem> _playerCtrl;

        public FullScreenAddin PreviewLivePlayFullScreenVM { get; private set; }

        public MultiCloudPlayersCtr()
        {
            InitializeComponent();

            Current = this;

            // In the designer, Init is skipped, so no player control or window key hooks are
            // created.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            Init();
        }
        
        void Init()
        {
            _playerCtrl = new CALVOTEC.Views.Controls.FastPlayerCtrl<CloudPlayerLayerItem>();
            _playerCtrl.Loaded += _cloudVlcPlayersHost_Loaded;
            _playerCtrl.Unloaded += _cloudVlcPlayersHost_Unloaded;
            this.brContainer.Child = _playerCtrl;

            // The result is discarded; the call only caches a view model for id -1 if both the
            // player and layer lists hold that id.
            this.GetPlayBlockItem(-1);

            // Hooking both windows lets Escape leave full screen whichever of them receives the
            // key.
            Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;
            Airhack.AirControl.Current.AlphaWindow.KeyDown += MainWindow_KeyDown;
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                SwitchFullScreen(false);
            }
        }

        /// <summary>
        /// Checks the cache first. Otherwise it needs a player and a layer with the same id,
        /// returns null if either is missing, and caches the new view model. With duplicate ids the
        /// first match wins.
        /// </summary>
        public CloudPlayerBlockItemVM GetPlayBlockItem(int id)
        {
            var vm = CloudPlayerBlockItems.FirstOrDefault(p => p.Id == id);
            if (vm != null)
            {
                return vm;
            }

            var item = _playerCtrl.Players.BlockItemList.FirstOrDefault(p => p.Id == id);
            if (item == null)
            {
                return null;
            }

            var layerItem = _playerCtrl.Layers.BlockItemList.FirstOrDefault(p => p.Id == id);
            if (layerItem == null)
            {
                return null;
            }

            vm = new CloudPlayerBlockItemVM(item, layerItem);
            CloudPlayerBlockItems.Add(vm);

            return vm;
        }

        public void SwitchFullScreen(bool isFullScreen)
        {
            EventMgr.TriggerEvent(Event.EventId.ToMulitLivingFullScreen, isFullScreen);

            SwitchEscTips(isFullScreen);

            // Only entering full screen schedules the hint to hide itself.
            if (isFullScreen)
            {
                MessageBox_Ext.MessageTips(CheckToHideTips);
            }
        }

        /// <summary>
        /// Waits 100 ms and then 2000 ms (the loop runs once because count starts at 1), then hides
        /// the hint through the dispatcher because the image must be changed on the UI thread.
        /// </summary>
        private void CheckToHideTips()
        {
            Thread.Sleep(100);

            int count = 1;
            while (count > 0)
            {
                count--;

                Thread.Sleep(2000);
            }

            Application.Current.Dispatcher.Invoke((() => { 
                SwitchEscTips(false); 
            }));
        }

        public void SwitchEscTips(bool isShow = false)
        {
            // Only the first layer item shows the hint; First() throws if the layer list is empty.
            this._playerCtrl.Layers.BlockItemList.First().imgEsc.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Only items with a non-blank uid are stopped. Clearing the cache makes later lookups
        /// build new view models.
        /// </summary>
        public static void CloseAll()
        {
            foreach (CloudPlayerBlockItemVM item in CloudPlayerBlockItems)
            {
                if (!string.IsNullOrWhiteSpace(item?.PlayInfo?.uid))
                {
                    item.StopCloudVideo(null);
                }
            }
            CloudPlayerBlockItems.Clear();
        }

        private void _cloudVlcPlayersHost_Unloaded(object sender, RoutedEventArgs e)
        {
            CloseAll();
        }

        bool _loaded;

        private void _cloudVlcPlayersHost_Loaded(object sender, RoutedEventArgs e)
        {
            if (_loaded)
            {
                return;
            }
            _loaded = true;
        }

        // members carried over from MultiCloudPlayersCtr.xaml.cs, a repeat of this class left out of the build
        /// <summary>
        /// Hosts the four playback tiles; each tile's player and layer are looked up from it by id.
        /// </summary>
        private CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<CloudPlayerLayerItem> PlayerCtrl;

        /// <summary>
        /// Selects the first tile in the shared PlaybackViewModel.
        /// </summary>
        private void MultiCloudPlayersCtr_Loaded(object sender, RoutedEventArgs e)
        {
            Views.CloudVideoPlay.VM.PlaybackViewModel.Instance.SelectItem(0);
        }


        /// <summary>
        /// 全屏切换
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlaybackFullScreenSwitch(object obj)
        {
            // obj must print as "True" or "False"; any other text makes bool.Parse throw.
            SwitchFullScreen(bool.Parse(obj.ToString()));
        }

        /// <summary>
        /// 切换画面
        /// </summary>
        /// <param name="obj"></param>
        private void OnSwitchPlaybackSquare(object obj)
        {
            // obj's text is parsed as the mode number; non-numeric text throws FormatException.
            PlayerCtrl.SwitchMode(int.Parse(obj.ToString()));
        }

        /// <summary>
        /// 双击事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlaybackDoubleClick(object obj)
        {

            // obj's text must be the numeric tile index.
            PlayerCtrl.DoubleClick(int.Parse(obj.ToString()));
        }

        private void CloudVlcPlayersHostUnloaded(object sender, RoutedEventArgs e)
        {
            // Passes -1 to the view model's CloseAll.
            PlaybackViewModel.Instance.CloseAll(-1);
        }
    }
}
