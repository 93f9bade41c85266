/*
 * Hosts a grid of VLC player tiles. The constructor lays out grLayout and builds a
 * MultiBlocksGridTool, handing it a factory that creates hidden tiles inside grLayout, plus setter
 * and getter delegates that map tile position and spans onto Grid attached properties. While the
 * panel is loaded, it listens for main-window state changes and asks every tile to refresh its
 * rendering whenever the window is not minimized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Utilities;
using CyveNo.Event;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// MultiVlcPlayersPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MultiVlcPlayersPanel : UserControl
    {
        public MultiBlocksGridTool<VlcPlayerPanelItem> MultiBlocksTool { get; private set; }

        public MultiVlcPlayersPanel()
        {
            InitializeComponent();

            MultiVlcPlayersLayer.CreateDynamicLayout(grLayout, 12, 12);
            // The tool reaches the grid only through these delegates; position pairs pass column
            // first, then row, on both the set and the get side.
            MultiBlocksTool = new MultiBlocksGridTool<VlcPlayerPanelItem>(CreateTHandler,
                SetPositionOfGridHandler, SetRowSpanHandler, SetColumnSpanHander, GetPositionOfGridHandler, GetRowSpanHandler, GetColumnSpanHander);

            // Listener registration is tied to Loaded and Unloaded, so the global event manager
            // holds this handler only while the panel is in the visual tree, and a reload
            // registers it again.
            this.Loaded += MultiVlcPlayersPanel_Loaded;
            this.Unloaded += MultiVlcPlayersPanel_Unloaded;
        }

        private void MultiVlcPlayersPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            DrareTra.Event.EventMgr.RemoveListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
        }

        private void MultiVlcPlayersPanel_Loaded(object sender, RoutedEventArgs e)
        {
            DrareTra.Event.EventMgr.AddListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
        }

        private void HandleWinStateChanged(object obj)
        {
            // The event payload is cast straight to WindowState, so the event must carry a
            // WindowState value; a minimized window skips the refresh.
            if ((WindowState)obj != WindowState.Minimized)
            {
                foreach (var blockItem in MultiBlocksTool.BlockItemList)
                {
                    blockItem.UpdateRender();
                }
            }
        }
        private void SetPositionOfGridHandler(VlcPlayerPanelItem item, int column, int row)
        {
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }

        private void SetRowSpanHandler(VlcPlayerPanelItem item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }

        private void SetColumnSpanHander(VlcPlayerPanelItem item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }

        /// <summary>
        /// Item1 is the column and Item2 the row, matching the argument order of
        /// SetPositionOfGridHandler.
        /// </summary>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerPanelItem item)
        {
            int column = Grid.GetColumn(item);
            int row = Grid.GetRow(item);

            return new Tuple<int, int>(column, row);
        }

        private int GetRowSpanHandler(VlcPlayerPanelItem item)
        {
            return Grid.GetRowSpan(item);
        }

        private int GetColumnSpanHander(VlcPlayerPanelItem item)
        {
            return Grid.GetColumnSpan(item);
        }

        private VlcPlayerPanelItem CreateTHandler(int id)
        {
            var player = new VlcPlayerPanelItem() { Id = id };

            // New tiles start collapsed and take no layout space; adding them here makes them
            // children of grLayout before the tool applies any Grid position.
            player.Visible = false;
            grLayout.Children.Add(player);

            return player;
        }
    }
}
