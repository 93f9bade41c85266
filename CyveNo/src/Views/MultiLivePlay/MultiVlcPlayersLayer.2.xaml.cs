/*
 * Lays out live-video tiles on a 12×12 star grid and turns mouse input on them into block
 * selection, swapping between blocks, double-click enlargement and, when the wheel flag is on, pan
 * and zoom of the matching player control in a MultiVlcPlayersPanel found up the visual tree. The
 * constructor builds the grid, sets up two draggable floating panels, and hands seven callbacks to
 * MultiBlocksGridTool, which creates tiles through CreateTHandler and reads and writes their Grid
 * cell and span attached properties through the others. Mouse-down records a tile id and mouse-up
 * compares it to decide on a swap, while a double click clears that id first. Static callbacks
 * handle responses for focus, zoom and pan and schedule a stop command after a delay.
 * Event-manager listeners set enabled states on the UI thread.
 */
using IModelDataHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DrareTra;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Utilities;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Styles;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;
using Request = TY.ProtocolCenter.Client.Request;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// MultiVlcPlayersLayer.xaml 的交互逻辑
    /// </summary>
    public partial class MultiVlcPlayersLayer : UserControl
    {
        /// <summary>
        /// Built in the constructor, so it is set once construction completes; BlockItemList on it
        /// is the list of tiles that selection and context menus search by id.
        /// </summary>
        public MultiBlocksGridTool<VlcPlayerLayerItem> MultiBlocksTool { get; private set; }

        /// <summary>
        /// Gates Pb_MouseMove, Pb_MouseWheel and Pb_SizeChanged; while it is false each of them
        /// returns at its first line.
        /// </summary>
        private bool m_IsOpenMouseWheelVlc = false;
        /// <summary>
        /// Debounce flag for double clicks, set and then cleared 50 ms later by a background task.
        /// </summary>
        private bool _isScreenDbClick = false;
        /// <summary>
        /// Checked by Pb_MouseMove before any drag is applied; Pb_MouseUp resets it to false on
        /// every release.
        /// </summary>
        private bool MoveFlag;

        public MultiVlcPlayersLayer()
        {
            InitializeComponent();
            // The layout border starts both hidden and fully transparent.
            this.brLayout.Visibility = Visibility.Hidden;
            this.brLayout.Opacity = 0;

            // Twelve rows by twelve columns of equal size form the cells that tiles are placed in
            // and spanned across; for example a tile with row span 6 and column span 6 covers a
            // quarter of the layer.
            CreateDynamicLayout(this.grLayout, 12, 12);

            // Each floating panel gets its own TranslateTransform and drag handlers and is
            // collapsed until shown.
            InitCameraPan();
            InitFocusZoonPan();


            // The tool calls back into this control to create tiles and to set or read their row,
            // column and spans, which are kept as Grid attached properties on each tile.
            MultiBlocksTool = new MultiBlocksGridTool<VlcPlayerLayerItem>(
            CreateTHandler, //创建元素的支持
            SetPositionOfGridHandler, //如何在Grid中布局支持
            SetRowSpanHandler, //设置行展的回调方法
            SetColumnSpanHander, //设置列展的回调方法
            GetPositionOfGridHandler,
            GetRowSpanHandler,
            GetColumnSpanHander
            );

            // ContextMenuRequest is a static event, so the request arrives with only a block id,
            // which the handler resolves to a tile.
            MultiBlocksGridTool.ContextMenuRequest += MultiBlocksGridTool_ContextMenuRequest;

            //监听窗体锁定，隐藏浮窗
            EventMgr.AddListener(EventId.LivePlayCtrLock, SetMultiLivePlayersCtrEnabled);
            // Both listeners receive a boxed bool and apply it through the UI dispatcher helper;
            // the lock event sets the whole control's IsEnabled, the preview event only the
            // grid's.
            EventMgr.AddListener("PreviewLivePlayCtrIsEnabled", grLayoutIsEnabled);

            // The grid stays disabled until a PreviewLivePlayCtrIsEnabled event passes true.
            this.grLayout.IsEnabled = false;
        }

        /// <summary>
        /// obj must be a boxed bool; the cast runs inside the UI-thread delegate rather than where
        /// the event is raised.
        /// </summary>
        private void grLayoutIsEnabled(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"设置实时视频控件可用（{obj}）", () =>
            {
                this.grLayout.IsEnabled = (bool)obj;
            });
        }

        /// <summary>
        /// 选中画面
        /// </summary>
        /// 
        public void InitSelectBlockItem()
        {
            // Re-applies the selection stored in SelectedId by feeding the matching tile to the
            // mouse-down handler, so it also sets _lastMouseDownId and raises the selection and
            // device-name events; with no matching tile item is null and Pb_MouseDown returns with
            // no effect.
            var item = MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == MultiBlocksGridTool.SelectedId);
            Pb_MouseDown(item, null);
        }

        /// <summary>
        /// 启动ESC提示框或隐藏
        /// </summary>
        /// <param name="isShow">显示状态 null:切换 true:显示 false:隐藏</param>
        public void SwitchEscTips(bool? isShow = null)
        {
            // A null argument toggles: with imgEsc visible, isShown becomes false and the tip
            // collapses; true or false sets the state directly.
            var isShown = isShow != null ? isShow.GetValueOrDefault() : imgEsc.Visibility != Visibility.Visible;
            imgEsc.Visibility = isShown ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 设置界面可用性
        /// </summary>
        /// <param name="obj"></param>
        private void SetMultiLivePlayersCtrEnabled(object obj)
        {
            // Disabling the control also disables every child in WPF, including the grid and both
            // floating panels.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"设置实时视频浮层控件可用性（{obj}）", () =>
            {
                this.IsEnabled = (bool)obj;
            });
        }

        private void MultiBlocksGridTool_ContextMenuRequest(int id)
        {
            // A menu opens only for a block with a play item whose player is not stopped; a null
            // item or the Stoped state returns early.
            var item = MultiLivePlayersCtr.Current.GetPlayBlockItem(id);
            if (item == null || item.VlcPlayerCtl.PlayerStateType == DrareTra.Enums.PlayerStateTypeEnum.Stoped) return;

            // The play-side item and the layer tile are matched by the same id.
            var blockItem = MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
            if (blockItem != null && blockItem.ContextMenu != null)
            {
                // The menu is opened from code; tiles without a ContextMenu are skipped.
                blockItem.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Column comes before row here, the same order GetPositionOfGridHandler returns them in.
        /// </summary>
        private void SetPositionOfGridHandler(VlcPlayerLayerItem item, int column, int row)
        {
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }

        private void SetRowSpanHandler(VlcPlayerLayerItem item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }

        private void SetColumnSpanHander(VlcPlayerLayerItem item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }

        /// <summary>
        /// Returns (column, row): Item1 is the column and Item2 the row, matching the argument
        /// order of SetPositionOfGridHandler.
        /// </summary>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerLayerItem item)
        {
            int column = Grid.GetColumn(item);
            int row = Grid.GetRow(item);
            return new Tuple<int, int>(column, row);
        }

        /// <summary>
        /// Span getters read back what the setters wrote; a tile with no span set reads as the WPF
        /// default of 1.
        /// </summary>
        private int GetRowSpanHandler(VlcPlayerLayerItem item)
        {
            return Grid.GetRowSpan(item);
        }

        private int GetColumnSpanHander(VlcPlayerLayerItem item)
        {
            return Grid.GetColumnSpan(item);
        }


        /// <summary>
        /// Each new tile starts invisible and is added to grLayout before the tool positions it;
        /// its double click is wired to VlcPlayerLayerItem_MouseDoubleClick, and press, release,
        /// wheel, move and size events go to the Pb_ handlers.
        /// </summary>
        private VlcPlayerLayerItem CreateTHandler(int id)
        {
            VlcPlayerLayerItem item = new VlcPlayerLayerItem
            {
                Id = id,
            };
            item.Visible = false;
            this.grLayout.Children.Add(item);
            item.MouseDoubleClick += VlcPlayerLayerItem_MouseDoubleClick;
            item.MouseDown += Pb_MouseDown;
            item.MouseUp += Pb_MouseUp;
            item.MouseWheel += Pb_MouseWheel;
            item.MouseMove += Pb_MouseMove;
            item.SizeChanged += Pb_SizeChanged;
            return item;
        }

        /// <summary>
        /// Clears and rebuilds both definition collections, so calling it again replaces the
        /// layout; with row or col at 0 that direction gets no explicit definitions and WPF uses a
        /// single implicit cell.
        /// </summary>
        public static void CreateDynamicLayout(Grid grid, int row, int col)
        {
            grid.RowDefinitions.Clear();
            for (int i = 0; i < row; i++)
            {
                // Equal star weights mean each row receives 1/row of the height; only the ratio
                // matters, so 100 behaves like 1.
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star) });
            }

            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < col; i++)
            {
                // Columns use the same equal star weights, each receiving 1/col of the width.
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100, GridUnitType.Star) });
            }
        }

        /// <summary>
        /// 聚焦/调焦 - 停止：3 秒后自动发送停止调焦
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackFocusControl(object obj)
        {
            // Expects object[] { NetDataBase result, string uid }; an array with fewer than two
            // entries is ignored.
            if (obj == null) { return; }
            var param = obj as object[];
            if (param.Length > 1)
            {
                var result = param[0] as NetDataBase;
                var uid = param[1] as string;
                // On success the flag is cleared, this listener removed and a Stop focus command
                // sent for the same uid, all inside a delegate run after 3000 ms; on failure only
                // the flag is cleared and the listener stays registered.
                if (result.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("变焦回调", () =>
                    {
                        FullScreenFocusZoomPan.IsFocusControl = false;
                        EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, CallBackFocusControl);
                        SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Stop), uid);
                    }, 3000);
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("变焦回调接口报错", () =>
                    {
                        FullScreenFocusZoomPan.IsFocusControl = false;
                    });
                }
            }
        }

        /// <summary>
        /// 变倍 - 停止：3 秒后自动发送停止变倍
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackZoomControl(object obj)
        {
            // Same shape as CallBackFocusControl but for zoom: object[] { NetDataBase result,
            // string uid }, shorter arrays ignored.
            if (obj == null) { return; }
            var param = obj as object[];
            if (param.Length > 1)
            {
                var result = param[0] as NetDataBase;
                var uid = param[1] as string;
                // On success a Stop zoom command for the uid is sent after 3000 ms together with
                // clearing IsZoomControl and removing this listener; on failure only the flag is
                // cleared.
                if (result.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("变倍回调", () =>
                    {
                        FullScreenFocusZoomPan.IsZoomControl = false;
                        EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, CallBackZoomControl);
                        SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Stop), uid);
                    }, 3000);
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("变倍回调接口报错", () =>
                    {
                        FullScreenFocusZoomPan.IsZoomControl = false;
                    });
                }
            }
        }

        /// <summary>
        /// 云台回调 - 停止：500 毫秒后自动发送停止
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackDeviceControl(object obj)
        {
            if (obj == null) return;
            // The pattern match returns for a non-array or an array shorter than two; the second
            // entry must be a boxed int and a null result returns silently.
            if (!(obj is object[] blockItemData) || blockItemData.Length < 2) return;
            NetDataBase result = blockItemData[0] as NetDataBase;
            int isStopOrStart = (int)blockItemData[1];
            if (result != null)
            {
                if (result.code == 0)
                {
                    // A value of 0 clears the pan flag and removes this listener at once, on the
                    // calling thread; any other value keeps the listener and sends a Stop device
                    // command after 500 ms.
                    if (isStopOrStart == 0)
                    {
                        FullScreenFanShapedButton.IsCameraPanControl = false;
                        EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_DeviceControl._ID, CallBackDeviceControl);
                    }
                    else
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("云台控制回调", () =>
                        {
                            SquaredAction.NotifyDeviceControl(Convert.ToInt32(DeviceControlType.Stop));
                        }, 500);
                    }
                }
                else
                {
                    // On an error code only the pan flag is cleared, through the UI task helper,
                    // and the listener stays registered.
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("云台控制回调接口报错", () =>
                    {
                        FullScreenFanShapedButton.IsCameraPanControl = false;
                    });
                }
            }
        }

        /// <summary>
        /// Forwards the tile and its id to the tool's double-click notification.
        /// </summary>
        private void Pb_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var pb = sender as Control as VlcPlayerLayerItem;
            MultiBlocksGridTool.InvokeItemDoubleClicked(pb, pb.Id);
        }

        //记录鼠标按下时元素ID
        int? _lastMouseDownId;
        /// <summary>
        /// Set by the double-click handler; Pb_MouseUp starts a swap only while this is null and
        /// clears both ids afterwards.
        /// </summary>
        int? _lastMouseDoubleClickId;

        /// <summary>
        /// A swap happens when the press was on one tile and the release on another with no double
        /// click in between: selection then follows the block, so pressing on 3 and releasing on 5
        /// while 5 is selected selects 3, while with 1 selected it selects 5.
        /// </summary>
        private void Pb_MouseUp(object sender, MouseEventArgs e)
        {
            var pb = sender as Control as VlcPlayerLayerItem;
            if (_lastMouseDownId != null
                && _lastMouseDownId != pb.Id
                && _lastMouseDoubleClickId == null)
            {
                // Swapping is refused with a message box while patrol playback is running.
                if (LivePatrol.IsPlayPatroling)
                {
                    MessageBox_Ext.Show("轮巡模式下，不支持交换分屏.");
                    return;
                }

                // Both the preview tiles and the live blocks are swapped, the preview through the
                // tile and the live view through the tool's exchange request.
                if (MultiBlocksGridTool.SelectedId == pb.Id)
                {
                    MultiBlocksGridTool.SelectedId = _lastMouseDownId.Value;
                }
                else
                {
                    MultiBlocksGridTool.SelectedId = pb.Id;
                }
                //预览界面做切换
                pb.ChangeBlockSnapShotIndex(pb.Id, _lastMouseDownId.Value);
                //直播界面做切换
                MultiBlocksGridTool.InvokeExchangeBlockRequest(pb.Id, _lastMouseDownId.Value);
            }

            // Cleared on every release so each press-and-release pair is judged on its own.
            _lastMouseDownId = null;
            _lastMouseDoubleClickId = null;
            MoveFlag = false;
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pb_MouseDown(object sender, MouseEventArgs e)
        {
            var item = sender as Control as VlcPlayerLayerItem;
            if (item == null) return;
            // Remembered so that Pb_MouseUp can tell whether the release happened over a different
            // tile.
            _lastMouseDownId = item.Id;
            MultiBlocksGridTool.InvokeSelectedItemChanged(item.Id);
            // Exactly one tile is highlighted only when selection display is enabled; the
            // selection event above and the device-name event below are raised either way.
            if (VlcPlayerLayerItem.IsEnableSelected)
            {
                foreach (var blockItem in MultiBlocksTool.BlockItemList)
                {
                    blockItem.IsSelected = blockItem == item;
                }
            }
            //点击画面时，将设备名字通知到云台
            EventMgr.TriggerEvent(EventId.NotifyYuntaiDeviceNameChanged, item.tTips.Text);
        }

        /// <summary>
        /// Tile size captured by the double-click handler while the tile does not fill the layer.
        /// </summary>
        double currentWidth;
        double currentHeight;
        private void VlcPlayerLayerItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = sender as Control as VlcPlayerLayerItem;
            // Sizes are compared after rounding to int, and stored only when both width and height
            // differ from the layer's.
            if (Convert.ToInt32(item.ActualWidth) != Convert.ToInt32(this.ActualWidth) && Convert.ToInt32(item.ActualHeight) != Convert.ToInt32(this.ActualHeight))
            {
                currentWidth = item.ActualWidth;
                currentHeight = item.ActualHeight;
            }
            // Clearing the pressed id stops the release that ends the double click from being
            // judged as a swap.
            _lastMouseDownId = null;

            #region //修复窗体双击无响应，防止快速点击
            // A second double click within about 50 ms of the first returns here.
            if (_isScreenDbClick) return;
            _ = Task.Run(async () =>
            {
                _isScreenDbClick = true;
                await Task.Delay(50);
                _isScreenDbClick = false;
            });
            #endregion

            _lastMouseDoubleClickId = item.Id;
            MultiBlocksGridTool.InvokeItemDoubleClicked(item, item.Id);

            // When the tile's rounded size equals the layer's, each block with a non-blank uid
            // gets its aspect ratio set: 32:9 for devices whose channelAbility is 1, otherwise the
            // player's own picture width and height.
            if (Convert.ToInt32(item.ActualWidth) == Convert.ToInt32(this.ActualWidth) && Convert.ToInt32(item.ActualHeight) == Convert.ToInt32(this.ActualHeight))
            {
                var items = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
                foreach (var v in items)
                {
                    if (v.PlayInfo != null && !string.IsNullOrWhiteSpace(v.PlayInfo.uid))
                    {
                        var playItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(v.Id);
                        if (playItem != null)
                        {
                            // The device is looked up by uid and tree type; a null result falls
                            // through to the picture-size branch.
                            var deviceData = DeviceTreeFunction.GetCurrentDeviceItem(playItem.PlayInfo?.uid, playItem.PlayInfo?.treeType);
                            if (deviceData != null && deviceData.channelAbility == 1)
                            {
                                playItem.SetAspectRatio(32, 9);
                            }
                            else
                            {
                                playItem.SetAspectRatio(playItem.VlcPlayerCtl.PictureWidth, playItem.VlcPlayerCtl.PictureHeight);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reference point subtracted from the cursor position in Pb_MouseMove to get the drag
        /// offset.
        /// </summary>
        private Point previousMousePoint = new Point(0, 0);

        /// <summary>
        /// MouseMove
        /// </summary>
        private void Pb_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging runs only when both the wheel flag and MoveFlag are set.
            if (m_IsOpenMouseWheelVlc == false) return;
            Console.WriteLine("Pb_MouseMove");
            if (MoveFlag)
            {
                var pb = sender as Control as VlcPlayerLayerItem;
                Point s = e.GetPosition(pb);
                // Walks up the visual tree to the nearest Airhack.Alpha; when the first child of
                // its bckgnd content grid is a MultiVlcPlayersPanel, that panel holds the player
                // control with this tile's id.
                DependencyObject parents = VisualTreeHelper.GetParent(pb);
                while (parents != null)
                {
                    if (parents is Airhack.Alpha) break;
                    parents = VisualTreeHelper.GetParent(parents);
                }
                if (parents is Airhack.Alpha)
                {
                    var playLivegGrid = (parents as Airhack.Alpha).bckgnd;
                    if ((playLivegGrid.Content as Grid).Children != null && (playLivegGrid.Content as Grid).Children.Count > 0 && (playLivegGrid.Content as Grid).Children[0] is MultiVlcPlayersPanel)
                    {
                        var lastPlayer = (((playLivegGrid.Content as Grid).Children[0]) as MultiVlcPlayersPanel).MultiBlocksTool.GetVlcPlayerCtl(pb.Id);
                        if (lastPlayer == null) return;
                        if (lastPlayer.IsPictureShow)
                        {
                            //鼠标拖动
                            TranslateTransform translateTransform = lastPlayer.RenderTransform as TranslateTransform;
                            // The player's RenderTransform is replaced with a new
                            // TranslateTransform when it is not one already.
                            if (translateTransform == null) { translateTransform = new TranslateTransform(); lastPlayer.RenderTransform = translateTransform; }

                            // A positive dx snaps X back to 0 and a positive dy snaps Y back to 0
                            // and returns; only when neither is positive are both offsets applied.
                            if ((s.X - previousMousePoint.X) > 0 || (s.Y - previousMousePoint.Y) > 0)
                            {
                                if ((s.X - previousMousePoint.X) > 0)
                                {
                                    translateTransform.X = 0;
                                }
                                if ((s.Y - previousMousePoint.Y) > 0)
                                {
                                    translateTransform.Y = 0;
                                    return;
                                }
                            }
                            else
                            {
                                // Offsets are dropped when the tile size minus the offset exceeds
                                // the player size: with the tile 400 wide and the player 600, dx =
                                // -150 gives 550 and X becomes -150, while dx = -250 gives 650 and
                                // nothing moves.
                                if ((pb.ActualWidth - (s.X - previousMousePoint.X)) > lastPlayer.ActualWidth || (pb.ActualHeight - (s.Y - previousMousePoint.Y)) > lastPlayer.ActualHeight) return;
                                translateTransform.X = s.X - previousMousePoint.X;
                                translateTransform.Y = s.Y - previousMousePoint.Y;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// MouseWheel
        /// </summary>
        private void Pb_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel zoom runs only when the flag is on and the panel's player for this id is
            // showing a picture.
            if (m_IsOpenMouseWheelVlc == false) return;
            var pb = sender as Control as VlcPlayerLayerItem;
            Console.WriteLine($"Pb_MouseWheel：{pb.Id}");
            DependencyObject parents = VisualTreeHelper.GetParent(pb);
            while (parents != null)
            {
                if (parents is Airhack.Alpha) break;
                parents = VisualTreeHelper.GetParent(parents);
            }
            if (parents is Airhack.Alpha)
            {
                var playLivegGrid = (parents as Airhack.Alpha).bckgnd;
                if ((playLivegGrid.Content as Grid).Children != null && (playLivegGrid.Content as Grid).Children.Count > 0 && (playLivegGrid.Content as Grid).Children[0] is MultiVlcPlayersPanel)
                {
                    var lastPlayer = (((playLivegGrid.Content as Grid).Children[0]) as MultiVlcPlayersPanel).MultiBlocksTool.GetVlcPlayerCtl(pb.Id);
                    if (lastPlayer == null || !lastPlayer.IsPictureShow) return;

                    // Size changes by Delta/20, so a standard notch of 120 gives 6 pixels; zooming
                    // out is refused only when both new dimensions would fall below the tile, e.g.
                    // player and tile both 500×300 with Delta -120 gives 494 and 294, so it
                    // returns.
                    if ((lastPlayer.ActualWidth + e.Delta / 20d) < pb.ActualWidth && (lastPlayer.ActualHeight + e.Delta / 20d) < pb.ActualHeight && e.Delta < 0)
                    {
                        return;
                    }

                    // Growth stops once the new width would pass 5000, e.g. width 4996 plus 6;
                    // height is not checked.
                    if (lastPlayer.ActualWidth + e.Delta / 20d > 5000) return;
                    // Width and height change by the same absolute amount, so the player's aspect
                    // ratio is not kept.
                    lastPlayer.Width = lastPlayer.ActualWidth + e.Delta / 20d;
                    lastPlayer.Height = lastPlayer.ActualHeight + e.Delta / 20d;
                }
            }
        }

        /// <summary>
        /// SizeChanged
        /// </summary>
        private void Pb_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Any tile resize sets the player back to the tile's size, undoing a wheel zoom.
            if (m_IsOpenMouseWheelVlc == false) return;
            var pb = sender as Control as VlcPlayerLayerItem;
            Console.WriteLine($"Pb_MouseWheel：{pb.Id}");
            DependencyObject parents = VisualTreeHelper.GetParent(pb);
            while (parents != null)
            {
                if (parents is Airhack.Alpha) break;
                parents = VisualTreeHelper.GetParent(parents);
            }
            if (parents is Airhack.Alpha)
            {
                var playLivegGrid = (parents as Airhack.Alpha).bckgnd;
                if ((playLivegGrid.Content as Grid).Children != null && (playLivegGrid.Content as Grid).Children.Count > 0 && (playLivegGrid.Content as Grid).Children[0] is MultiVlcPlayersPanel)
                {
                    var lastPlayer = (((playLivegGrid.Content as Grid).Children[0]) as MultiVlcPlayersPanel).MultiBlocksTool.GetVlcPlayerCtl(pb.Id);
                    if (lastPlayer == null) return;
                    lastPlayer.Width = pb.ActualWidth;
                    lastPlayer.Height = pb.ActualHeight;
                }
            }
        }

        #region 浮窗  
        /// <summary>
        /// 初始化云台控制按钮
        /// </summary>
        #region 云台画面拖动

        private void InitCameraPan()
        {
            // One transform per panel is shared by its drag handlers and persists between drags.
            _cameraPanTTform = new TranslateTransform();

            //云台事件
            grCameraPan.Visibility = Visibility.Collapsed;
            // Scaling or rotating around the centre would use this origin; a translation ignores
            // it.
            grCameraPan.RenderTransformOrigin = new Point(0.5, 0.5);
            grCameraPan.RenderTransform = _cameraPanTTform;
            grCameraPan.MouseLeftButtonDown += GrCameraPan_MouseLeftButtonDown;
            grCameraPan.MouseMove += GrCameraPan_MouseMove;
            grCameraPan.MouseUp += GrCameraPan_MouseUp;
            grCameraPan.MouseLeave += GrCameraPan_MouseLeave;

            btnHideCameraPan.Click += BtnHideCameraPan_Click;
        }

        private void BtnHideCameraPan_Click(object sender, RoutedEventArgs e)
        {
            grCameraPan.Visibility = Visibility.Collapsed;
        }

        private TranslateTransform _cameraPanTTform;
        /// <summary>
        /// Last cursor position in layer coordinates during a drag; null means no drag is in
        /// progress.
        /// </summary>
        private Point? _pt = null;

        /// <summary>
        /// 控制面板_鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrCameraPan_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_pt.HasValue) return;
            var pt = e.GetPosition(this);
            // Each move adds the change since the last event and then stores the new point, so
            // offsets accumulate: pressing at (100,100) and moving to (110,95) adds 10 to X and -5
            // to Y.
            _cameraPanTTform.X = _cameraPanTTform.X + (pt.X - _pt.Value.X);
            _cameraPanTTform.Y = _cameraPanTTform.Y + (pt.Y - _pt.Value.Y);

            _pt = pt;
        }

        /// <summary>
        /// 不需要鼠标拖动时，向下、左移动调用了父容器的控制事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrCameraPan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Positions are taken relative to the layer, not the panel, so the panel moving under
            // the cursor does not change the measured delta.
            _pt = e.GetPosition(this);
        }

        private void GrCameraPan_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the panel ends the drag, so a move that outruns the panel stops it until the
            // button is pressed again.
            _pt = null;
        }

        private void GrCameraPan_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _pt = null;
        }

        #endregion

        #region 变焦变倍控制 

        /// <summary>
        /// Transform and last-point state for the focus/zoom panel, used the same way as
        /// _cameraPanTTform and _pt.
        /// </summary>
        private TranslateTransform _focusZoomPanTTform;
        private Point? _focusZoomPt = null;

        /// <summary>
        /// 初始化变焦变倍控制
        /// </summary>
        #region 变焦变倍画面拖动

        private void InitFocusZoonPan()
        {
            // Same setup as InitCameraPan but for the focus/zoom panel and its hide button.
            _focusZoomPanTTform = new TranslateTransform();

            //变焦变倍事件
            grFocusZoomPan.Visibility = Visibility.Collapsed;
            grFocusZoomPan.RenderTransformOrigin = new Point(0.5, 0.5);
            grFocusZoomPan.RenderTransform = _focusZoomPanTTform;
            grFocusZoomPan.MouseLeftButtonDown += GrFocusZoomPan_MouseLeftButtonDown;
            grFocusZoomPan.MouseMove += GrFocusZoomPan_MouseMove;
            grFocusZoomPan.MouseUp += GrFocusZoomPan_MouseUp;
            grFocusZoomPan.MouseLeave += GrFocusZoomPan_MouseLeave;

            btnHideFocusZoomPan.Click += BtnHideFocusZoomPan_Click;
        }

        private void BtnHideFocusZoomPan_Click(object sender, RoutedEventArgs e)
        {
            grFocusZoomPan.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 控制面板_鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrFocusZoomPan_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_focusZoomPt.HasValue) return;
            var pt = e.GetPosition(this);
            // Accumulates the change since the previous move, e.g. from (50,50) to (60,70) adds 10
            // to X and 20 to Y.
            _focusZoomPanTTform.X = _focusZoomPanTTform.X + (pt.X - _focusZoomPt.Value.X);
            _focusZoomPanTTform.Y = _focusZoomPanTTform.Y + (pt.Y - _focusZoomPt.Value.Y);

            _focusZoomPt = pt;
        }

        /// <summary>
        /// 不需要鼠标拖动时，向下、左移动调用了父容器的控制事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrFocusZoomPan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left press starts a drag, with the point in layer coordinates as for the camera
            // panel.
            _focusZoomPt = e.GetPosition(this);
        }

        private void GrFocusZoomPan_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving or releasing ends the drag by clearing the stored point.
            _focusZoomPt = null;
        }

        private void GrFocusZoomPan_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _focusZoomPt = null;
        }

        #endregion
        #endregion
        #endregion

        #region 防止页面底部三个按钮图片变灰
        /// <summary>
        /// Last cursor position seen, compared so that a MouseMove at an unchanged point raises
        /// nothing.
        /// </summary>
        Point _lastestMousePos;
        /// <summary>
        /// Raises NotifyLiveMouseMove only when the cursor position relative to this control has
        /// actually changed since the last event.
        /// </summary>
        private void LiveViewMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.GetPosition(this) == _lastestMousePos) return;
            _lastestMousePos = Mouse.GetPosition(this);
            EventMgr.TriggerEvent(EventId.NotifyLiveMouseMove, null);
        }
        #endregion
    }
}
