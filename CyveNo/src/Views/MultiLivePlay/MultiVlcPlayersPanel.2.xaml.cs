/*
 * Lays out a WPF grid of video player blocks and keeps those blocks drawing after the main window
 * changes state. The constructor builds the grid layout and then creates a MultiBlocksGridTool.
 * The tool is given the seven private handlers below, which create blocks as children of grLayout
 * and read or write their cell and span through Grid attached properties. While the panel is
 * loaded, it listens for main window state changes and asks every block to re-render unless the
 * window was minimized.
 */
using CyveNo.Event;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// MultiVlcPlayersPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MultiVlcPlayersPanel : UserControl
    {
        /// <summary>
        /// Grid 块区域容器
        /// </summary>
        public DrareTra.Utilities.MultiBlocksGridTool<VlcPlayerPanelItem> MultiBlocksTool { get; private set; }

        /// <summary>
        /// The layout is built before the block tool so that grLayout is ready for any blocks the
        /// tool creates.
        /// </summary>
        public MultiVlcPlayersPanel()
        {
            InitializeComponent();

            //分屏动态初始化
            MultiVlcPlayersLayer.CreateDynamicLayout(this.grLayout, 12, 12);

            //区域初始化多块区域Panel
            MultiBlocksTool = new DrareTra.Utilities.MultiBlocksGridTool<VlcPlayerPanelItem>(
                CreateTHandler,
                SetPositionOfGridHandler,
                SetRowSpanHandler,
                SetColumnSpanHander,
                GetPositionOfGridHandler,
                GetRowSpanHandler,
                GetColumnSpanHander);

            // The listener is added on Loaded and removed on Unloaded, so the panel is registered
            // only while it is in the visual tree, and again each time it is loaded.
            this.Loaded += MultiVlcPlayersPanel_Loaded;
            this.Unloaded += MultiVlcPlayersPanel_Unloaded;
        }

        private void MultiVlcPlayersPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            //移除监听 主窗体状态改变
            DrareTra.Event.EventMgr.RemoveListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
        }

        private void MultiVlcPlayersPanel_Loaded(object sender, RoutedEventArgs e)
        {
            //监听 主窗体状态改变
            DrareTra.Event.EventMgr.AddListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
        }

        /// <summary>
        /// The payload must be a boxed WindowState, because the cast throws on any other type.
        /// Restoring or maximizing calls UpdateRender on every block, and minimizing skips it.
        /// </summary>
        void HandleWinStateChanged(object obj)
        {
            if ((WindowState)obj != WindowState.Minimized)
            {
                foreach (var item in this.MultiBlocksTool.BlockItemList)
                {
                    item.UpdateRender();
                }
            }

            //获取UI优先级
            System.Windows.Threading.Dispatcher.Yield(System.Windows.Threading.DispatcherPriority.Normal);
        }


        /// <summary>
        /// 设置区域 GRID行列坐标
        /// </summary>
        /// <param name="item"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        private void SetPositionOfGridHandler(VlcPlayerPanelItem item, int column, int row)
        {
            // The handler takes column before row, the reverse of Grid's usual row-first order, so
            // callers must pass column first.
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }

        /// <summary>
        /// 设置区域Grid的行展开
        /// </summary>
        /// <param name="item"></param>
        /// <param name="rowSpan"></param>
        private void SetRowSpanHandler(VlcPlayerPanelItem item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }

        /// <summary>
        /// 设置区域的Grid列展开
        /// </summary>
        /// <param name="item"></param>
        /// <param name="columnSpan"></param>
        private void SetColumnSpanHander(VlcPlayerPanelItem item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }

        /// <summary>
        /// 获取区域位置的Tuple： Column, Row
        /// </summary>
        /// <param name="item"></param>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerPanelItem item)
        {
            // Item1 is the column and Item2 the row, matching SetPositionOfGridHandler, so a block
            // at row 2, column 5 returns (5, 2).
            int column = Grid.GetColumn(item);
            int row = Grid.GetRow(item);

            return new Tuple<int, int>(column, row);
        }

        /// <summary>
        /// 获取区域Grid的行展开
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private int GetRowSpanHandler(VlcPlayerPanelItem item)
        {
            return Grid.GetRowSpan(item);
        }

        /// <summary>
        /// 获取Grid的Columnspan
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private int GetColumnSpanHander(VlcPlayerPanelItem item)
        {
            return Grid.GetColumnSpan(item);
        }

        /// <summary>
        /// 创建区域块并加入Grid
        /// </summary>
        /// <param name="id"></param>
        private VlcPlayerPanelItem CreateTHandler(int id)
        {
            // A new block starts collapsed. It is added to grLayout so that the Grid attached
            // properties set by the tool take effect.
            var blockitem = new VlcPlayerPanelItem() { Id = id };
            blockitem.Visible = false;
            this.grLayout.Children.Add(blockitem);
            return blockitem;
        }
    }
}
