/*
 * User control that lays out one wall window's split panes. On first load it builds a 12 by 12
 * grid and creates a MultiBlocksGridTool, giving it handlers that create TvWallItemView panes and
 * read or write their grid row, column and spans. It then initialises the tool from the bound
 * DeviceFormItem's squareCount and selects the first pane. Double-clicking toggles one zoomed pane
 * and updates tooltips on every pane. The NotifyWallZoomRecovery event clears that zoom state, and
 * a mouse press selects a pane through ItemSelector.
 */
using Lierda.WPFHelper;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra.Utilities;
using CyveNo.Event;
using DrareTra.Event;

namespace CyveNo.Views
{
    /// <summary>
    /// MultiTvWallFormItems.xaml 的交互逻辑
    /// </summary>
    public partial class MultiTvWallFormItems : UserControl
    {
        /// <summary>
        /// Rows and Columns both default to 2.
        /// </summary>
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
            "Rows", typeof(int), typeof(MultiTvWallFormItems), new PropertyMetadata(2));

        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            "Columns", typeof(int), typeof(MultiTvWallFormItems), new PropertyMetadata(2));

        /// <summary>
        /// The default value is one manager instance, created when the property is registered.
        /// </summary>
        public static readonly DependencyProperty ItemSelectorProperty = DependencyProperty.Register(
            "ItemSelector", typeof(MultiTvWallManager<IBlockGridItemSelector>), typeof(MultiTvWallFormItems), new PropertyMetadata(new MultiTvWallManager<IBlockGridItemSelector>()));

        public static readonly DependencyProperty TvWallTreeItemProperty = DependencyProperty.Register(
            "TvWallTreeItem", typeof(TvWallTreeItem), typeof(MultiTvWallFormItems), new PropertyMetadata(null));

        public MultiTvWallFormItems()
        {
            InitializeComponent();
            this.Loaded += MultiTvWallFormItems_Loaded;
        }

        private void MultiTvWallFormItems_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed on first load, so loading again neither rebuilds the grid nor adds the
            // zoom-recovery listener a second time.
            this.Loaded -= MultiTvWallFormItems_Loaded;

            EventMgr.AddListener(EventId.NotifyWallZoomRecovery, HandleNotifyWallZoomRecovery);
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载，防止长时间占用ui线程", async () =>
            {
                // Nothing is built unless DataContext is a DeviceFormItem.
                if (VM != null)
                {
                    // 12 by 12 equal star cells. The grid tool places and spans panes on this grid
                    // through the handlers passed below.
                    CreateDynamicLayout(grLayout, 12, 12);

                    MultiBlocksTool = new DrareTra.Utilities.MultiBlocksGridTool<TvWallItemView>(
                        CreateTHandler, SetPositionOfGridHandler, SetRowSpanHandler,
                        SetColumnSpanHander, GetPositionOfGridHandler, GetRowSpanHandler,
                        GetColumnSpanHander);
                    // Dispatcher processing is suspended while the tool creates and positions
                    // panes, so no layout or input runs partway through.
                    using (this.Dispatcher.DisableProcessing())
                    {
                        MultiBlocksTool.InitWithMode(VM.squareCount, 16);
                    }

                    ItemSelector.SelectFirst();
                    await Task.Delay(10);
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Resets the control's zoom flag and every pane's zoom flags and tooltip, matching the
        /// state before any double-click.
        /// </summary>
        private void HandleNotifyWallZoomRecovery(object obj)
        {
            zoom = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新AI设备树的设备总数", () =>
            {
                foreach (TvWallItemView item in grLayout.Children)
                {
                    item.zoom = false;
                    item.hasZoom = false;
                    item.myToolTip.Visibility = Visibility.Collapsed;
                }
            }, DispatcherPriority.Background);
        }

        private int GetColumnSpanHander(TvWallItemView item)
        {
            return Grid.GetColumnSpan(item);
        }

        private int GetRowSpanHandler(TvWallItemView item)
        {
            return Grid.GetRowSpan(item);
        }

        /// <summary>
        /// Returns (column, row), the same order that SetPositionOfGridHandler takes.
        /// </summary>
        private Tuple<int, int> GetPositionOfGridHandler(TvWallItemView item)
        {
            var column = Grid.GetColumn(item);
            var row = Grid.GetRow(item);
            return new Tuple<int, int>(column, row);
        }

        private void SetColumnSpanHander(TvWallItemView item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }

        private void SetRowSpanHandler(TvWallItemView item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }

        private void SetPositionOfGridHandler(TvWallItemView item, int column, int row)
        {
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }


        /// <summary>
        /// Each pane the tool creates is registered with the selector, starts hidden, and is wired
        /// for double-click zoom and mouse-down selection.
        /// </summary>
        private TvWallItemView CreateTHandler(int id)
        {
            var blockItem = new TvWallItemView()
            {
                Id = id,
                WinId = VM.WinNumber,
                ItemSelector = ItemSelector,
                DecoderItem = VM.DecoderItem,
            };
            ItemSelector.Add(blockItem);
            blockItem.Visible = false;
            grLayout.Children.Add(blockItem);

            blockItem.MouseDoubleClick += VlcPlayerLayerItem_MouseDoubleClick;
            blockItem.MouseDown += Pb_MouseDown;

            return blockItem;
        }
        public MultiBlocksGridTool<TvWallItemView> MultiBlocksTool { get; private set; }

        /// <summary>
        /// labelzoom窗口属性
        /// </summary>
        bool zoom = false;
        /// <summary>
        /// The control-level flag lets only one pane be zoomed at a time. With nothing zoomed, both
        /// flags are false, so the clicked pane toggles and both become true. Another pane's
        /// double-click then finds true versus false and is ignored, and only the zoomed pane can
        /// toggle back.
        /// </summary>
        private void VlcPlayerLayerItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TvWallItemView curItem = sender as TvWallItemView;
            if (curItem == null)
                return;


            if (zoom != curItem.zoom)
                return;
            zoom = !zoom;
            curItem.zoom = zoom;
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新AI设备树的设备总数", () =>
            {
                if (zoom)
                {
                    foreach (TvWallItemView item in grLayout.Children)
                    {
                        item.hasZoom = true;
                        item.myToolTip.Visibility = Visibility.Visible;
                        // The tooltip shows a 1-based pane number, so the pane with Id 0 reads as
                        // 1.
                        item.myToolTip.Content = "窗口" + VM.WinNumber + "分屏" + (curItem.Id + 1) + "已放大显示，双击后还原";
                    }

                    return;
                }
                foreach (TvWallItemView item in grLayout.Children)
                {
                    item.hasZoom = false;
                    item.myToolTip.Visibility = Visibility.Collapsed;
                }
            }, DispatcherPriority.Background);
            // The pane's own zoom runs on a worker thread with mode 1 to zoom in or 0 to restore;
            // any exception is logged rather than rethrown.
            Task.Run(async () =>
            {
                try
                {
                    await curItem.LV_MouseDoubleClick(curItem, zoom ? 1 : 0);

                }
                catch (Exception ex)
                {
                    LogHelperExtends.Error(ex);
                }
            });

        }

        /// <summary>
        /// 选中当前的item
        /// </summary>
        int? _lastMouseDownId;
        /// <summary>
        /// Records the pressed pane, marks it selected and reports it to the selector, which raises
        /// the selection change the control panel listens for.
        /// </summary>
        private void Pb_MouseDown(object sender, MouseEventArgs e)
        {

            var curItem = sender as TvWallItemView;
            if (curItem == null)
                return;

            _lastMouseDownId = curItem.Id;
            curItem.IsSelected = true;
            ItemSelector.OnSelected(curItem);
        }

        /// <summary>
        /// 创建动态布局
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void CreateDynamicLayout(Grid grid, int row, int col)
        {
            // Every row and column gets the same star weight of 100, so each takes an equal share;
            // a 12 by 12 call gives cells of one twelfth of the width and height.
            grid.RowDefinitions.Clear();
            for (int i = 0; i < row; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star) });
            }
            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < col; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100, GridUnitType.Star) });
            }
        }

        /// <summary>
        /// Null when DataContext is not a DeviceFormItem.
        /// </summary>
        DeviceFormItem VM => DataContext as DeviceFormItem;
        /// <summary>
        /// 行数
        /// </summary>
        public int Rows
        {
            get => (int)GetValue(RowsProperty);
            set => SetValue(RowsProperty, value);
        }
        /// <summary>
        /// 列数
        /// </summary>
        public int Columns
        {
            get => (int)GetValue(ColumnsProperty);
            set => SetValue(ColumnsProperty, value);
        }
        /// <summary>
        /// 视图选择器
        /// </summary>
        public MultiTvWallManager<IBlockGridItemSelector> ItemSelector
        {
            get => (MultiTvWallManager<IBlockGridItemSelector>)GetValue(ItemSelectorProperty);
            set => SetValue(ItemSelectorProperty, value);
        }
        /// <summary>
        /// 电视墙树节点
        /// </summary>
        public TvWallTreeItem TvWallTreeItem
        {
            get => (TvWallTreeItem)GetValue(TvWallTreeItemProperty);
            set => SetValue(TvWallTreeItemProperty, value);
        }
    }
}
