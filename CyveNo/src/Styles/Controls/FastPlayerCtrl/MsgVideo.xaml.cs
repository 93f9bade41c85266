/*
 * Draws one overlay tile over a video player, acting as an IBlockGridItem with an Id and
 * visibility. It keeps its context menu, tab view, error text, background image and intercom timer
 * in step with app-wide events. On load the tile subscribes to FullPush and IntercomProgress
 * through EventMgr, and on unload it removes both, so it only reacts while it is in the visual
 * tree. A fullscreen toggle from a tile's menu is sent out through FullPush, and OnFullPush
 * relabels the menu entry of each tile that receives it.
 */
using Airhack;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using CyveNo.Function;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Views.CloudVideoPlay;

using MessageBox = System.Windows.Forms.MessageBox;
using DrareTra.Utilities;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Security.RightsManagement;
using System.Windows.Media.Animation;
using System.Resources;
using System.Security.Policy;
using DrareTra.Contracts;
using QRCoder;
using System.Drawing;
using HandyControl.Controls;
using System.Windows.Controls.Primitives;
using HandyControl.Data;

namespace CyveNo.Styles.Controls.FastPlayerCtrl
{
    public partial class MsgVideo : UserControl, IBlockGridItem
    {

        /// <summary>
        /// Only LocateMovement sets this; HandleVideoStateChanged moves it back to (0, 0) when it
        /// is present.
        /// </summary>
        TELNERIO.VLCPlayerForm.FastPlayerFormCtl m_TableLayoutPanel;


        public bool m_IsOpenMouseWheelVlc { get; set; } = false;
        public MsgVideo()
        {
            InitializeComponent();
            this.Loaded += CloudPlayerLayerItemLoaded;
            this.Unloaded += CloudPlayerLayerItemUnloaded;
        }
        /// <summary>
        /// Null when there is no DataContext or when it holds a different type.
        /// </summary>
        CyveNo.Views.CloudVideoPlay.VM.PlaybackBlockItemViewModel VM
        {
            get
            {
                if (DataContext == null)
                {
                    return null;
                }
                return this.DataContext as CyveNo.Views.CloudVideoPlay.VM.PlaybackBlockItemViewModel;
            }
        }
        private void CloudPlayerLayerItemUnloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.FullPush, OnFullPush);
            EventMgr.RemoveListener(EventId.IntercomProgress, _audioIntercomAddin_IntercomProgress);
        }

        private void CloudPlayerLayerItemLoaded(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(EventId.FullPush, OnFullPush);
            EventMgr.AddListener(EventId.IntercomProgress, _audioIntercomAddin_IntercomProgress);
            // The menu is rebuilt on every load, replacing any earlier one, and the intercom panel
            // starts hidden.
            InitContextMenu();
            IsIntercom = false;
        }

        private void HandleVideoStateChanged(object obj)
        {
            Dispatcher.Invoke(() =>
            {
                if (m_TableLayoutPanel != null)
                {
                    m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
                }
            });
        }

        public void ReSetStatus()
        {
            // Blocks the caller until the tile is back on its default tab with the intercom panel
            // hidden.
            Dispatcher.Invoke(new Action(() =>
            {
                SwitchView(ViewIdx.DefaultView);
            }));
        }

        private string _ErrorMsg = "";
        public string ErrorMsg
        {
            get { return _ErrorMsg; }
            set
            {
                _ErrorMsg = value;
                // Without playerError, only the field is updated.
                if (null != playerError)
                {
                    playerError.Text = _ErrorMsg;
                }
            }
        }

        private void InitContextMenu()
        {
            ContextMenu myCm = new ContextMenu();
            myCm.Items.Add(UIHelper.CreateMenuItem("全屏", HandleMenuItemClick));
            this.ContextMenu = myCm;
            // The style comes from application resources; if the CommonCMenuStyle key is absent,
            // the lookup returns null and the menu gets no style.
            this.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;

        }
        private void SwitchView(ViewIdx id)
        {

            // Calls from other threads are queued on the application dispatcher and return at
            // once, so the view changes after SwitchView has returned.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    SwitchView(id);
                }));
                return;
            }

            // ViewIdx.None (-1) collapses the tab control and, as SelectedIndex -1, leaves no tab
            // selected; DefaultView (0) shows the first tab. Every switch also hides the intercom
            // panel.
            tabMain.Visibility = id == ViewIdx.None ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            grIntercom.Visibility = System.Windows.Visibility.Collapsed;
            tabMain.SelectedIndex = (int)id;


        }
        private void LocateMovement()
        {
            CloudPlayerLayerItem cloudVlcPlayLayerItemCtl = (object)this as CloudPlayerLayerItem;
            Console.WriteLine(string.Format("Pb_MouseWheel：{0}", cloudVlcPlayLayerItemCtl.Id));
            var topWindow = VisualTreeHelper.GetParent(cloudVlcPlayLayerItemCtl);
            // Walks up the visual parents until it finds an Alpha ancestor or passes the root.
            while (topWindow != null)
            {
                if (topWindow is Alpha)
                {
                    break;
                }
                topWindow = VisualTreeHelper.GetParent(topWindow);
            }
            if (topWindow is Alpha)
            {
                UserControl userControl = (topWindow as Alpha).bckgnd;
                Grid grid = userControl.Content as Grid;

                if (grid != null && grid.Children != null && grid.Children.Count > 0)
                {
                    FastPlayerHostAgreegate fastPlayer = grid.Children[0] as FastPlayerHostAgreegate;
                    if (fastPlayer != null)
                    {
                        // Id is used directly as an index into the host grid's children, so a
                        // tile's Id must match its player's position there.
                        PlayerHost playerHost = fastPlayer.GridAgreegate.Children[this.Id] as PlayerHost;
                        m_TableLayoutPanel = playerHost.CloudVlcPlayersFormCtl;

                    }
                }

            }
        }

        private double GetDpiWidth(double actualWidth)///当前窗体放大比例
        {
            var dpiInfo = VisualTreeHelper.GetDpi(this);

            // Turns device-independent units into pixels: at 144 DPI a width of 200 becomes 200 ×
            // 1.5 = 300.
            return actualWidth * (dpiInfo.PixelsPerInchX / 96);
        }
        private double GetDpiHeight(double actualHeight)
        {
            var dpiInfo = VisualTreeHelper.GetDpi(this);
            return actualHeight * (dpiInfo.PixelsPerInchY / 96);
        }

        private async void HandleMenuItemClick(object sender, RoutedEventArgs e)
        {

            var headTxt = (sender as MenuItem)?.Header;
            // For a MenuItem sender the Button part is null and adds nothing, so the key is just
            // the header text. The header then flips and the new state is sent out.
            switch (headTxt + (sender as Button)?.Content?.ToString())
            {
                case "全屏":
                    System.Windows.Controls.MenuItem item = (System.Windows.Controls.MenuItem)sender;
                    item.Header = "退出全屏";
                    EventMgr.TriggerEvent(EventId.FullPush, true);
                    break;
                case "退出全屏":
                    System.Windows.Controls.MenuItem item2 = (System.Windows.Controls.MenuItem)sender;
                    item2.Header = "全屏";
                    EventMgr.TriggerEvent(EventId.FullPush, false);
                    break;

            }
        }
        
        /// <summary>
        /// Loaded from application resources once, when the type is first used, and shared by all
        /// tiles.
        /// </summary>
        private static ImageSource DefaultPic = Application.Current.Resources["LiveBackBackgroundNomarl"] as ImageSource;
        private string _BackImage;
        public string BackImage
        {
            get { return _BackImage; }
            set
            {
                // Invoke blocks the setting thread until the UI thread has stored the value and
                // applied the image.
                this.Dispatcher.Invoke(() =>
                {
                    _BackImage = value;
                    ImgBackground.Source = DefaultPic;
                });
            }
        }

        private enum ViewIdx
        {
            None = -1,
            DefaultView,

        }
        #region Object of IBlockGridItem
        public bool IsIntercom
        {
            get { return grIntercom.Visibility == Visibility.Visible; }
            set { grIntercom.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public int Id { get; set; }


        /// <summary>
        /// Hiding collapses the tile, so it gives up its layout space.
        /// </summary>
        public bool Visible { get => this.Visibility == Visibility.Visible; set => this.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        #endregion
        private void OnFullPush(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // True means fullscreen is on, so the first menu item offers to leave it. The menu
            // exists here because the listener is only registered on load, alongside
            // InitContextMenu.
            if (Convert.ToBoolean(pArg))
            {
                MenuItem item = this.ContextMenu.Items[0] as MenuItem;
                if (item != null)
                    item.Header = "退出全屏";
            }
            else
            {
                MenuItem item = this.ContextMenu.Items[0] as MenuItem;
                if (item != null)
                    item.Header = "全屏";
            }
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }



        private void _audioIntercomAddin_IntercomProgress(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取分组设备列表数据回调", () =>
            {
                TimeSpan ts = (TimeSpan)obj;
                // hh shows only the hours part, so 1 h 2 min 5 s reads "01:02:05" and a span of 26
                // hours reads "02:00:00".
                tIntercomTime.Text = ts.ToString("hh\\:mm\\:ss");
            });
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Raises VideoRefreshEvent with true for its listeners.
            EventMgr.TriggerEvent(EventId.VideoRefreshEvent, true);
        }

    }

}
