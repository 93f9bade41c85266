/*
 * Lays out the live-view player tiles on a 12x12 star grid and turns mouse input on them into
 * selection, drag-to-swap, double-click maximize and restore, and optional wheel zoom and drag pan
 * of the matching player control. MultiBlocksGridTool creates the tiles through CreateTHandler and
 * positions them only through the get and set delegates passed in the constructor, so it never
 * touches grLayout directly. EventMgr listeners switch the layer and grid on or off and set up the
 * camera-pan and focus-zoom panels for the current device. Static callbacks handle focus, zoom and
 * PTZ replies, with the shared static cmdList, guarded by a lock, queuing pending PTZ command
 * codes. Two overlay panels can be dragged around through their own TranslateTransform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DrareTra.Event;
using DrareTra.Utilities;
using IModelDataHandle;
using DrareTra.UserInfors;
using CyveNo.Live;
using CyveNo.Styles.Controls;
using System.Windows.Interactivity;
using CyveNo.Remote;
using CyveNo.Function;
using DrareTra.Actions;
using CyveNo.Views.MultiLivePlay.Addins;
using DrareTra.Enums;
using Airhack;
using NetData = IModelDataHandle.NetData;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// MultiVlcPlayersLayer.xaml 的交互逻辑
    /// </summary>
    public partial class MultiVlcPlayersLayer : UserControl
    {
        /// <summary>
        /// When true, turns on wheel zoom, drag pan and tile-size syncing of the player control in
        /// Pb_MouseWheel, Pb_MouseMove and Pb_SizeChanged; each of them returns at once or skips
        /// that work while it is false.
        /// </summary>
        private bool m_IsOpenMouseWheelVlc;

        /// <summary>
        /// Built once in the constructor; its BlockItemList is searched by Id to find tiles for
        /// selection, context menus and re-selection.
        /// </summary>
        public MultiBlocksGridTool<VlcPlayerLayerItem> MultiBlocksTool { get; private set; }

        /// <summary>
        /// 标记是否双击
        /// </summary>
        private bool _isScreenDbClick = false;
        /// <summary>
        /// Id of the tile where the last press began; Pb_MouseUp compares it with the tile under
        /// the release to detect a drag onto another tile, and double-click and mouse-up both clear
        /// it.
        /// </summary>
        private int? _lastMouseDownId;
        /// <summary>
        /// Set by a double-click so the mouse-up that follows it does not count as a drag-swap;
        /// cleared on every mouse-up.
        /// </summary>
        private int? _lastMouseDoubleClickId;
        /// <summary>
        /// Last size of a double-clicked tile, stored only when that tile differs from the layer in
        /// both width and height.
        /// </summary>
        double currentWidth = 0;
        double currentHeight = 0;
        /// <summary>
        /// Gates the drag-pan branch of Pb_MouseMove; Pb_MouseUp resets it to false.
        /// </summary>
        private bool MoveFlag;
        /// <summary>
        /// 指令接收表
        /// </summary>
        public static List<int> cmdList = new List<int>();

        /// <summary>
        /// Grid rows and columns are built before the tool is created, because the tool positions
        /// tiles through Grid attached properties on grLayout.
        /// </summary>
        public MultiVlcPlayersLayer()
        {
            InitializeComponent();
            // The layout border starts hidden and fully transparent.
            brLayout.Visibility = Visibility.Hidden;
            brLayout.Opacity = 0;
            // 12 equal star rows and columns, the units MultiBlocksGridTool places its tiles in; for
            // example, a 4x4 split spans 3 cells per tile and a 6x6 split spans 2.
            CreateDynamicLayout(grLayout, 12, 12);
            // Both overlay panels start collapsed with their drag handlers attached.
            InitCameraPan();
            InitFocusZoonPan();

            // The factory plus three setters and three getters let the tool create tiles and read
            // or write their column, row and spans without holding a reference to the Grid.
            MultiBlocksTool = new MultiBlocksGridTool<VlcPlayerLayerItem>(
                CreateTHandler,
                this.SetPositionOfGridHandler,
                this.SetRowSpanHandler,
                this.SetColumnSpanHander,
                this.GetPositionOfGridHandler,
                this.GetRowSpanHandler,
                this.GetColumnSpanHander);

            // ContextMenuRequest is a static event, so the request arrives with only a block id
            // and the tile is looked up here.
            MultiBlocksGridTool.ContextMenuRequest += MultiBlocksGridTool_ContextMenuRequest;

            EventMgr.AddListener(CyveNo.Event.EventId.LivePlayCtrLock, SetMultiLivePlayersCtrEnabled);

            EventMgr.AddListener("PreviewLivePlayCtrIsEnabled", this.grLayoutIsEnabled);
            // The tile grid stays disabled until a "PreviewLivePlayCtrIsEnabled" event delivers
            // true.
            grLayout.IsEnabled = false;
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyCameraPanDataContextChanged, HandleNotifyCameraPanDataContextChanged);
        }

        /// <summary>
        /// Clears the double-click guard after a 350 ms delay.
        /// </summary>
        private async Task ResetScreenDbClickAsync()
        {
            await Task.Delay(350);
            _isScreenDbClick = false;
        }

        /// <summary>
        /// With a payload that is not a UserInfor, every pan and focus-zoom control is disabled,
        /// the pan controls are dimmed to 0.5 and both tooltips are hidden, queued through the UI
        /// helper. Otherwise the controls are set up synchronously on the dispatcher from the
        /// device's source and status flags.
        /// </summary>
        private void HandleNotifyCameraPanDataContextChanged(object obj)
        {
            var playInfo = obj as UserInfor;
            if (playInfo == null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("HandleNotifyCameraPanDataContextChanged && playInfo == null", () =>
                {
                    multCameraPan.Opacity = 0.5;
                    multCameraPan2.Opacity = 0.5;
                    multCameraPan2.IsEnabled = false;
                    multCameraPan.IsEnabled = false;
                    grFocusZoomPanToolTip.Visibility = Visibility.Collapsed;
                    grCameraPanToolTip.Visibility = Visibility.Collapsed;
                    multFocusZoomPan.IsEnabled = false;
                    multFocusZoomPan2.IsEnabled = false;
                    eightMultCameraPan.Opacity = 0.5;
                    eightMultCameraPan2.Opacity = 0.5;
                    eightMultCameraPan.IsEnabled = false;
                    eightMultCameraPan2.IsEnabled = false;
                });
                return;
            }
            this.Dispatcher.Invoke(()=>{
            DrareTra.Event.EventMgr.TriggerEvent(CyveNo.Event.EventId.LeftFocusZoomAndPtzPanBarShow, true, false);
            // The pan tooltip shows only when deviceControlStatus is false and deviceSource is
            // none of "20", "8", "7", "6". The focus-zoom tooltip shows for exactly those four
            // sources.
            grCameraPanToolTip.Visibility = (playInfo.deviceControlStatus || playInfo.deviceSource == "20"||playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6") ? Visibility.Collapsed : Visibility.Visible;
            grFocusZoomPanToolTip.Visibility = (playInfo.deviceSource == "20"|| playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6") ? Visibility.Visible : Visibility.Collapsed;
            // Visibility.Visible is 0, so a visible pan tooltip dims the pan control to 0.5 and
            // any other state leaves it at full opacity. The same test is used for the other three
            // pan controls below.
            multCameraPan.Opacity = (byte)grCameraPanToolTip.Visibility == 0 ? 0.5 : 1;
            // A pan control is enabled only when its tooltip is collapsed and currentDevice is not
            // blank. For example, deviceControlStatus true with a non-blank currentDevice gives a
            // collapsed tooltip, so the control is enabled.
            multCameraPan.IsEnabled = grCameraPanToolTip.Visibility == Visibility.Collapsed ? (string.IsNullOrWhiteSpace(playInfo.currentDevice) ? false : true) : false;
            multCameraPan2.Opacity = (byte)grCameraPanToolTip.Visibility == 0 ? 0.5 : 1;
            multCameraPan2.IsEnabled = grCameraPanToolTip.Visibility == Visibility.Collapsed ? (string.IsNullOrWhiteSpace(playInfo.currentDevice) ? false : true) : false;
            // Enabled when either focus or zoom control is allowed.
            multFocusZoomPan.IsEnabled = playInfo.focusControlStatus ? true : playInfo.zoomControlStatus;
            multFocusZoomPan2.IsEnabled = playInfo.focusControlStatus ? true : playInfo.zoomControlStatus;
            eightMultCameraPan.IsEnabled = grCameraPanToolTip.Visibility == Visibility.Collapsed ? (string.IsNullOrWhiteSpace(playInfo.currentDevice) ? false : true) : false;
            eightMultCameraPan.Opacity = (byte)grCameraPanToolTip.Visibility == 0 ? 0.5 : 1;
            eightMultCameraPan2.IsEnabled = grCameraPanToolTip.Visibility == Visibility.Collapsed ? (string.IsNullOrWhiteSpace(playInfo.currentDevice) ? false : true) : false;
            eightMultCameraPan2.Opacity = (byte)grCameraPanToolTip.Visibility == 0 ? 0.5 : 1;

            // The standard pan control and the eight-direction one are mutually exclusive. The
            // eight-direction control shows for the four listed sources and the standard one for
            // all others. The second pair below follows the same rule.
            multCameraPan.Visibility = (playInfo.deviceSource == "20"|| playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6" ) ? Visibility.Collapsed : Visibility.Visible;
            eightMultCameraPan.Visibility = (playInfo.deviceSource == "20"|| playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6" ) ? Visibility.Visible : Visibility.Collapsed;

            multCameraPan2.Visibility = (playInfo.deviceSource == "20"|| playInfo.deviceSource == "8" || playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6" ) ? Visibility.Collapsed : Visibility.Visible;
            eightMultCameraPan2.Visibility = (playInfo.deviceSource == "20" || playInfo.deviceSource == "8" || playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6" ) ? Visibility.Visible : Visibility.Collapsed;

              });
        }

        private void grLayoutIsEnabled(object obj)
        {
            // The payload must be a bool; the cast inside the queued action fails on anything
            // else.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"设置实时视频控件可用（{obj}）", () =>
            {
                grLayout.IsEnabled = (bool)obj;
            });
        }

        /// <summary>
        /// 切换块选中
        /// </summary>
        public void InitSelectBlockItem()
        {
            // Re-runs the mouse-down selection logic for the tile whose Id equals the static
            // SelectedId. If no tile matches, Pb_MouseDown receives null and returns at once.
            var playItem = MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == MultiBlocksGridTool.SelectedId);
            Pb_MouseDown(playItem, null);
        }

        /// <summary>
        /// ESC提示
        /// </summary>
        public void SwitchEscTips(bool? isShow = null)
        {
            // A null argument toggles the hint: when imgEsc is Collapsed it becomes Visible. A
            // true or false argument forces that state.
            var switchShowHide = isShow.HasValue ? isShow.GetValueOrDefault() : imgEsc.Visibility != Visibility.Visible;
            imgEsc.Visibility = switchShowHide ? Visibility.Visible: Visibility.Collapsed;
        }

        private void SetMultiLivePlayersCtrEnabled(object obj)
        {
            // Sets IsEnabled on the whole layer, which also disables or enables every tile inside
            // it. The payload must be a bool.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"设置实时视频浮层控件可用性（{obj}）", () =>
            {
                IsEnabled = (bool)obj;
            });
        }

        private void MultiBlocksGridTool_ContextMenuRequest(int id)
        {
            var blockVM = MultiLivePlayersCtr.Current.GetPlayBlockItem(id);
            // No context menu is shown for an id with no block, or for a block whose player is in
            // the TryFailed state.
            if (blockVM == null || blockVM.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.TryFailed)
            {
                return;
            }

            var playItem = MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
            if (playItem != null && playItem.ContextMenu != null)
            {
                playItem.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// 设置Grid控件显示位置
        /// </summary>
        /// <param name="item"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        private void SetPositionOfGridHandler(VlcPlayerLayerItem item, int column, int row)
        {
            // The tool passes column before row, and this handler sets them in the opposite order;
            // keep the parameter order when changing callers.
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }

        /// <summary>
        /// 设置行跨度
        /// </summary>
        /// <param name="item"></param>
        /// <param name="rowSpan"></param>
        private void SetRowSpanHandler(VlcPlayerLayerItem item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }

        /// <summary>
        /// 设置列跨度
        /// </summary>
        /// <param name="item"></param>
        /// <param name="columnSpan"></param>
        private void SetColumnSpanHander(VlcPlayerLayerItem item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }

        /// <summary>
        /// 获取Item所在坐标
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerLayerItem item)
        {
            var column = Grid.GetColumn(item);
            var row = Grid.GetRow(item);
            // Item1 is the column and Item2 the row, matching the argument order of
            // SetPositionOfGridHandler.
            return new Tuple<int, int>(column, row);
        }

        /// <summary>
        /// 获取Item行跨度
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private int GetRowSpanHandler(VlcPlayerLayerItem item)
        {
            return Grid.GetRowSpan(item);
        }

        /// <summary>
        /// 获取Item列跨度
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private int GetColumnSpanHander(VlcPlayerLayerItem item)
        {
            return Grid.GetColumnSpan(item);
        }

        /// <summary>
        /// 创建画面分割控件
        /// </summary>
        /// <returns></returns>
        private VlcPlayerLayerItem CreateTHandler(int id)
        {
            // New tiles start with Visible false and stay in grLayout.Children; the tool decides
            // where each one goes and when it shows.
            var item = new VlcPlayerLayerItem() { Id = id };
            item.Visible = false;

            grLayout.Children.Add(item);
            // Double-clicks go to VlcPlayerLayerItem_MouseDoubleClick, the handler that also
            // toggles maximize state and stream resolution.
            item.MouseDoubleClick += this.VlcPlayerLayerItem_MouseDoubleClick;

            item.MouseDown += this.Pb_MouseDown;
            item.MouseUp += this.Pb_MouseUp;
            item.MouseWheel += this.Pb_MouseWheel;
            // 处理鼠标移动事件
            item.MouseMove += this.Pb_MouseMove;
            // Size changes keep the zoomed player control matched to the tile while wheel zoom is
            // on.
            item.SizeChanged += Pb_SizeChanged;
            item.MouseLeave += Pb_MouseLeave;
            return item;
        }


        /// <summary>
        /// 创建分栏数据
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public static void CreateDynamicLayout(Grid grid, int row, int col)
        {
            // Existing definitions are cleared first, so calling this again replaces the layout
            // rather than adding to it. Every row and column gets the same star weight, so each
            // takes 1/row of the height and 1/col of the width. A count of 0 leaves no
            // definitions, and the grid acts as a single cell.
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
        /// Reference point from which Pb_MouseMove measures the drag offset.
        /// </summary>
        private Point previousMousePoint = new Point();

        /// <summary>
        /// 变焦回调
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackFocusControl(object obj)
        {
            // Expects an object[] holding the reply (NetDataBase) followed by the uid. A null
            // payload or an array with fewer than two items is ignored. On code 0 the focus flag
            // is cleared on the UI thread, the focus and PTZ reply listeners are removed, and a
            // Stop focus command is sent for the uid. On any other code only the flag is cleared.
            if (obj == null)
            {
                return;
            }
            var callback = obj as object[];
            if (callback.Length > 1)
            {
                var netData = callback[0] as NetDataBase;
                var uid = callback[1] as string;
                //处理请求结果

                if (netData.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("变焦回调", () =>
                    {
                        FullScreenFocusZoomPan.IsFocusControl = false;
                    });
                    EventMgr.ClearListener(NetData.CloudEyes.S_FocusControl._ID);
                    EventMgr.ClearListener(NetData.CloudEyes.S_ExecutePTZ._ID);
                    SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Stop), uid);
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
        /// 变倍回调
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackZoomControl(object obj)
        {
            // Same flow as CallBackFocusControl, for zoom. On code 0 it clears IsZoomControl,
            // removes the PTZ and zoom reply listeners and sends a Stop zoom command for the uid.
            if (obj == null)
            {
                return;
            }
            var callback = obj as object[];
            if (callback.Length > 1)
            {
                var netData = callback[0] as NetDataBase;
                var uid = callback[1] as string;
                //处理请求结果

                if (netData.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("变倍回调", () =>
                    {
                        FullScreenFocusZoomPan.IsZoomControl = false;
                    });
                    EventMgr.ClearListener(NetData.CloudEyes.S_ExecutePTZ._ID);
                    EventMgr.ClearListener(NetData.CloudEyes.S_ZoomControl._ID);
                    SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Stop), uid);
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
        /// 云台控制回调
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackDeviceControl(object obj)
        {
            // The lock on cmdList serializes this callback with the deferred resend and the error
            // branch, which take the same lock. The payload is read positionally: [0] reply, [1]
            // DeviceControlType, [2] uid, [3] treeType, [4] speed, [5] fwVersion, [6]
            // deviceSource.
            lock (cmdList)
            {
                if (obj == null)
                {
                    return;
                }
                var callback = obj as object[];
                if (callback == null || callback.Length < 2)
                {
                    return;
                }
                var netData = callback[0] as NetDataBase;
                DeviceControlType type = (DeviceControlType)callback[1];
                var uid = callback[2] as string;
                var treeType = callback[3] as string;
                var speed = (int)callback[4];
                var fwVersion = (int)callback[5];
                var deviceSource = callback[6] as string;
                //处理请求结果

                if (netData != null)
                {
                    // cmdList works as a FIFO of pending command codes. A reply whose type matches
                    // the head removes that head. For example, a queue of [Up, Stop] with a reply
                    // for Up leaves [Stop].
                    if (cmdList.Count != 0)
                        if (cmdList[0] == Convert.ToInt32(type)) cmdList.RemoveAt(0);

                    if (netData.code == 0)
                    {
                        // A successful Stop ends panning: both pan-active flags are cleared, the
                        // reply listeners are removed and the queue is emptied, so the switch
                        // below finds it empty.
                        if (type == DeviceControlType.Stop)
                        {
                            FullScreenFanShapedButton.IsCameraPanControl = false;
                            FullScreenEightFanShapedButton.IsCameraPanControl = false;
                            EventMgr.ClearListener(NetData.CloudEyes.S_ExecutePTZ._ID);
                            EventMgr.ClearListener(NetData.CloudEyes.S_DeviceControl._ID);
                            cmdList.Clear();
                        }

                        switch (deviceSource)
                        {
                            // For these sources, any command still queued after the reply leads
                            // straight to a Stop, sent through the policy chosen by fwVersion and
                            // deviceSource.
                            case "6":
                            case "7":
                            case "8":
                            case "11":
                                if (cmdList.Count != 0)
                                    Addins.DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(DeviceControlType.Stop, uid, treeType, speed, fwVersion, deviceSource);
                                break;
                            // For other sources, a Stop waiting at the head is sent at once.
                            // Otherwise the same command is scheduled again after a delay, which
                            // keeps the camera moving while a pan button is still active.
                            default:
                                if (cmdList.Count != 0 && cmdList[0] == Convert.ToInt32(DeviceControlType.Stop))
                                {
                                    Addins.DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(DeviceControlType.Stop, uid, treeType, speed, fwVersion, deviceSource);
                                }
                                else
                                {
                                    AsyncExecuteHelper.AsyncExecuteWaitForSeconds("企标云台执行", () =>
                                    {
                                        if (FullScreenFanShapedButton.IsCameraPanControl || FullScreenEightFanShapedButton.IsCameraPanControl)
                                        {
                                            // The deferred action runs outside the outer lock, so
                                            // it takes the lock again before queuing. The code is
                                            // queued before sending, so the next reply finds it at
                                            // the head.
                                            lock (cmdList)
                                            {
                                                cmdList.Add(Convert.ToInt32(type));
                                            }
                                            Addins.DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(type, uid, treeType, speed, fwVersion, deviceSource);
                                        }
                                    }, 250);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // On an error code a Stop is queued. It is also sent through SquaredAction
                        // only when the queue was empty beforehand. Both pan-active flags are then
                        // cleared on the UI thread.
                        AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("云台控制回调接口报错", () =>
                        {
                            lock (cmdList)
                            {
                                if (cmdList.Count == 0)
                                {
                                    cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                                    SquaredAction.NotifyDeviceControl(Convert.ToInt32(DeviceControlType.Stop));
                                }
                                else
                                {
                                    cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                                }
                            }

                            FullScreenFanShapedButton.IsCameraPanControl = false;
                            FullScreenEightFanShapedButton.IsCameraPanControl = false;
                        });
                    }
                }
            }
        }

        private void Pb_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerLayerItem;
            // Forwards a double-click on a tile to the tool's static double-click notification.
            MultiBlocksGridTool.InvokeItemDoubleClicked(item, item.Id);
        }

        private void Pb_MouseUp(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerLayerItem;
            // A swap happens only when the press began on a different tile and no double-click
            // came between them. Selection follows the drag: with a press on tile 2 and a release
            // on tile 5, if 5 was selected the selection moves to 2; otherwise 5 becomes selected.
            if (_lastMouseDownId.HasValue && _lastMouseDownId.Value != item.Id && !_lastMouseDoubleClickId.HasValue)
            {
                if (MultiBlocksGridTool.SelectedId == item.Id)
                {
                    MultiBlocksGridTool.SelectedId = _lastMouseDownId.Value;
                }
                else
                {
                    MultiBlocksGridTool.SelectedId = item.Id;
                }
                // Snapshot indexes are exchanged first, then the tool swaps the blocks, and then
                // the service is told about the pressed id and the resulting selection.
                item.ChangeBlockSnapShotIndex(item.Id, _lastMouseDownId.Value);
                MultiBlocksGridTool.InvokeExchangeBlockRequest(item.Id, _lastMouseDownId.Value);
                ServiceProvider.Instance.SwitchBlock(_lastMouseDownId.Value, MultiBlocksGridTool.SelectedId);
            }

            // Press state is reset on every release, whether or not a swap happened.
            _lastMouseDownId = null;
            _lastMouseDoubleClickId = null;
            MoveFlag = false;
        }

        /// <summary>
        /// The event args are never read, which is why InitSelectBlockItem can pass null.
        /// </summary>
        private void Pb_MouseDown(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerLayerItem;
            if (item == null)
            {
                return;
            }
            _lastMouseDownId = item.Id;
            // The selection change is broadcast before the IsSelected flags are updated.
            MultiBlocksGridTool.InvokeSelectedItemChanged(item.Id);
            if (VlcPlayerLayerItem.IsEnableSelected)
            {
                // When the static IsEnableSelected is set, exactly the pressed tile is marked
                // selected and all others are unmarked.
                foreach (var playItem in MultiBlocksTool.BlockItemList)
                {
                    playItem.IsSelected = playItem == item;
                }
            }
            //前端属性面板下发信息用的
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyYuntaiDeviceNameChanged, item.tTips.Text);
        }

        private void VlcPlayerLayerItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = sender as VlcPlayerLayerItem;
            // The tile's size is recorded only when it differs from the layer in both width and
            // height, compared after rounding to int.
            if (Convert.ToInt32(item.ActualWidth) != Convert.ToInt32(ActualWidth) && 
                Convert.ToInt32(item.ActualHeight) != Convert.ToInt32(ActualHeight))
            {
                currentWidth = item.ActualWidth;
                currentHeight = item.ActualHeight;
            }
            // Clearing the press id stops the mouse-up after a double-click from being read as a
            // drag onto another tile.
            _lastMouseDownId = null;
            // A double-click that arrives while the guard is set is dropped. The background task
            // sets the guard and clears it again after 50 ms.
            if (_isScreenDbClick)
            {
                return;
            }
            Task.Run(async () =>
            {
                _isScreenDbClick = true;
                await Task.Delay(50);
                _isScreenDbClick = false;
            });
            _lastMouseDoubleClickId = item.Id;
            MultiBlocksGridTool.InvokeItemDoubleClicked(item, item.Id);
    
            // When the tile's rounded size equals the layer's, every block with a uid gets its
            // aspect ratio set again. It is 32:9 when the device tree item has channelAbility 1,
            // and the picture's own width and height otherwise.
            if (Convert.ToInt32(item.ActualWidth) == Convert.ToInt32(this.ActualWidth) &&
                Convert.ToInt32(item.ActualHeight) == Convert.ToInt32(this.ActualHeight))
            {
              foreach(var playBlock in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
                {
                    if (playBlock.PlayInfo == null || string.IsNullOrWhiteSpace(playBlock.PlayInfo.uid)) continue;
                    var blockVM = MultiLivePlayersCtr.Current.GetPlayBlockItem(playBlock.Id);
                    if(blockVM!=null)
                    {
                        var deviceItem = Function.DeviceTreeFunction.GetCurrentDeviceItem(blockVM.PlayInfo?.uid,blockVM.PlayInfo?.treeType);
                        if(deviceItem!=null && deviceItem.channelAbility == 1)
                        {
                            blockVM.SetAspectRatio(32, 9);
                        } else
                        {
                            blockVM.SetAspectRatio(blockVM.VlcPlayerCtl.PictureWidth, blockVM.VlcPlayerCtl.PictureHeight);
                        }
                       
                    }
                    
                }
          
            }

            // isDbClick flips on each handled double-click, so double-clicks alternate between the
            // two branches below, which only act in the 36-block and 25-block modes.
            MultiLivePlayersCtr.Current.isDbClick = !MultiLivePlayersCtr.Current.isDbClick;
            if (MultiLivePlayersCtr.Current.isDbClick)
            {
                if (MultiLivePlayersCtr.Current.Mode == (int)BlockMode.ThirtySixBlocksMode|| MultiLivePlayersCtr.Current.Mode == (int)BlockMode.TwentyFiveBlocksMode)
                {
               
                        foreach (var VlcPlayerBlockItemVM in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
                        {
                            if (VlcPlayerBlockItemVM.PlayInfo == null || string.IsNullOrWhiteSpace(VlcPlayerBlockItemVM.PlayInfo.uid)) continue;
                            var blockVM = MultiLivePlayersCtr.Current.GetPlayBlockItem(VlcPlayerBlockItemVM.Id);
                            // When isDbClick becomes true, the DoubleShots menu entry is enabled
                            // for each playing block whose deviceSource is not "6", "7", "8" or
                            // "20".
                            if (blockVM?.PlayInfo?.deviceSource != "6" && blockVM?.PlayInfo?.deviceSource != "7" && blockVM?.PlayInfo?.deviceSource != "8" && blockVM?.PlayInfo?.deviceSource != "20") blockVM.LayerItem.UpdateContextMenuEnable((int)ContextMenuType.DoubleShots, true);
                           

                        }
                    }
      

            }
            else
            {
                if (MultiLivePlayersCtr.Current.Mode == (int)BlockMode.ThirtySixBlocksMode || MultiLivePlayersCtr.Current.Mode == (int)BlockMode.TwentyFiveBlocksMode)
                {

                    // When isDbClick becomes false, the default resolution for blocks is set to
                    // BD. Each playing block gets DoubleShots disabled, and a block whose
                    // resolution differs from BD is reopened at BD, with index set to its Id and
                    // FirstClick set.
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                    int resolution = (int)ResolutionTypeEnum.BD;
                    foreach (var VlcPlayerBlockItemVM in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
                    {

                        if (VlcPlayerBlockItemVM.PlayInfo == null || string.IsNullOrWhiteSpace(VlcPlayerBlockItemVM.PlayInfo.uid)) continue;
                        var blockVM = MultiLivePlayersCtr.Current.GetPlayBlockItem(VlcPlayerBlockItemVM.Id);
                        blockVM.LayerItem.UpdateContextMenuEnable((int)ContextMenuType.DoubleShots, false);
                        if (blockVM != null && VlcPlayerBlockItemVM.PlayInfo.resolution != resolution)
                        {
                            VlcPlayerBlockItemVM.PlayInfo.resolution = (int)ResolutionTypeEnum.BD;
                            VlcPlayerBlockItemVM.PlayInfo.index = VlcPlayerBlockItemVM.Id;
                            VlcPlayerBlockItemVM.FirstClick = true;
                            LivePlayHelper.GetInstance().OpenDevice(VlcPlayerBlockItemVM.PlayInfo, false);
                        }
                    }
                }
            }
        }

        private void Pb_MouseLeave(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerLayerItem;

            // Leaving a tile always hides the unlock border. The lock border is shown only while
            // the tile's last state is Playing.
            item.unLockBorder.Visibility = Visibility.Hidden;
            if (item.getLastPlayType() == PlayerStateTypeEnum.Playing)
            {
                item.lockBorder.Visibility = Visibility.Visible;
            }
        }

        private void Pb_MouseMove(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerLayerItem;
            var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(item.Id);
            // Hovering a playing tile shows both the lock and unlock borders.
            if (item.getLastPlayType() == PlayerStateTypeEnum.Playing)
            {
                item.unLockBorder.Visibility = Visibility.Visible;
                item.lockBorder.Visibility = Visibility.Visible;
            }
            if (m_IsOpenMouseWheelVlc)
            {
                Console.WriteLine("Pb_MouseMove");

                if (MoveFlag)
                {
                    var curMousePoint = e.GetPosition(item);
                    // Walks up the visual tree to the nearest Alpha ancestor. The player control
                    // is then taken from the MultiVlcPlayersPanel that is the first child of the
                    // Grid inside that ancestor's bckgnd content.
                    DependencyObject parent = VisualTreeHelper.GetParent(item);
                    while (parent != null && !(parent is Alpha))
                    {
                        parent = VisualTreeHelper.GetParent(parent);
                    }
                    if (parent is Alpha)
                    {
                        var uc = (parent as Alpha).bckgnd;
                        if ((uc.Content as Grid).Children != null && (uc.Content as Grid).Children.Count > 0 && (uc.Content as Grid).Children[0] is MultiVlcPlayersPanel)
                        {
                            var ctl = ((uc.Content as Grid).Children[0] as MultiVlcPlayersPanel).MultiBlocksTool.GetVlcPlayerCtl(item.Id, true, false);
                            if (ctl != null && ctl.IsPictureShow)
                            {
                                // An existing TranslateTransform is reused. Any other or missing
                                // RenderTransform is replaced with a new one.
                                var transform = ctl.RenderTransform as TranslateTransform;
                                if (transform == null)
                                {
                                    transform = new TranslateTransform();
                                    ctl.RenderTransform = transform;
                                }
                                // Movement toward positive X or Y resets that axis's offset to 0.
                                // An axis that did not move positively is left as it was in this
                                // branch.
                                if (curMousePoint.X - previousMousePoint.X > 0 || curMousePoint.Y - previousMousePoint.Y > 0)
                                {
                                    if (curMousePoint.X - previousMousePoint.X > 0)
                                    {
                                        transform.X = 0;
                                    }
                                    if (curMousePoint.Y - previousMousePoint.Y > 0)
                                    {
                                        transform.Y = 0;
                                    }
                                }
                                else
                                {
                                    // Negative offsets are applied only while the tile size minus
                                    // the offset stays within the control size. For example, a
                                    // tile 400 wide, a control 600 wide and dx -150 give 550,
                                    // which is within 600, so X becomes -150; dx -250 gives 650,
                                    // which is too far, so nothing changes. The height is checked
                                    // the same way.
                                    if (item.ActualWidth - (curMousePoint.X - previousMousePoint.X) > ctl.ActualWidth ||
                                        item.ActualHeight - (curMousePoint.Y - previousMousePoint.Y) > ctl.ActualHeight)
                                    {
                                        return;
                                    }
                                    transform.X = (curMousePoint.X - previousMousePoint.X);
                                    transform.Y = (curMousePoint.Y - previousMousePoint.Y);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void Pb_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            var item = sender as VlcPlayerLayerItem;
            Console.WriteLine($"Pb_MouseWheel：{item.Id}");
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (parent != null && !(parent is Alpha))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (parent is Alpha)
            {
                var uc = (parent as Alpha).bckgnd;
                if ((uc.Content as Grid).Children != null && (uc.Content as Grid).Children.Count > 0 && (uc.Content as Grid).Children[0] is MultiVlcPlayersPanel)
                {
                    var ctl = ((uc.Content as Grid).Children[0] as MultiVlcPlayersPanel).MultiBlocksTool.GetVlcPlayerCtl(item.Id, true, false);
                    if (ctl == null || !ctl.IsPictureShow)
                    {
                        return;
                    }
                    // Width and height each change by Delta/20, so one notch of +120 adds 6 pixels
                    // to both. Shrinking is refused only when both new dimensions would fall below
                    // the tile's size.
                    if (ctl.ActualWidth + e.Delta / 20d < item.ActualWidth && ctl.ActualHeight + e.Delta / 20d < item.ActualHeight
                        && e.Delta < 0)
                    {
                        return;
                    }
                    // Growth stops once the new width would pass 5000.
                    if (ctl.ActualWidth + e.Delta / 20d > 5000)
                    {
                        return;
                    }

                    ctl.Width = ctl.ActualWidth + e.Delta / 20d;
                    ctl.Height = ctl.ActualHeight + e.Delta / 20d;
                }
            }
        }

        private void Pb_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!m_IsOpenMouseWheelVlc)
            {
                return;
            }
            var item = sender as VlcPlayerLayerItem;
            Console.WriteLine($"Pb_MouseWheel：{item.Id}");
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (parent != null && !(parent is Alpha))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (parent is Alpha)
            {
                var uc = (parent as Alpha).bckgnd;
                if ((uc.Content as Grid).Children != null && (uc.Content as Grid).Children.Count > 0 && (uc.Content as Grid).Children[0] is MultiVlcPlayersPanel)
                {
                    var ctl = ((uc.Content as Grid).Children[0] as MultiVlcPlayersPanel).MultiBlocksTool.GetVlcPlayerCtl(item.Id, true, false);
                    if (ctl == null)
                    {
                        return;
                    }
                    // The control is reset to the tile's current size, which undoes any wheel zoom
                    // whenever the tile is resized.
                    ctl.Width = item.ActualWidth;
                    ctl.Height = item.ActualHeight;
                }
            }
        }

        #region 3.0视界云台控制
        /// <summary>
        /// Holds the panel's accumulated drag offset; the panel's RenderTransform points to this
        /// same instance.
        /// </summary>
        private TranslateTransform _cameraPanTTform = null;//云台控制的偏移量
        private Point? _lastDragPoint = null;
        /// <summary>
        /// A drag starts on left button down and ends on mouse up or mouse leave. There is no mouse
        /// capture, so moving the pointer off the panel ends the drag.
        /// </summary>
        private void InitCameraPan()
        {
            _cameraPanTTform = new TranslateTransform();
            grCameraPan.Visibility = Visibility.Collapsed;
            grCameraPan.RenderTransformOrigin = new Point(0.5, 0.5);
            grCameraPan.RenderTransform = _cameraPanTTform;
            grCameraPan.MouseLeftButtonDown += GrCameraPan_MouseLeftButtonDown;
            grCameraPan.MouseMove += GrCameraPan_MouseMove;
            grCameraPan.MouseUp += GrCameraPan_MouseUp;
            grCameraPan.MouseLeave += GrCameraPan_MouseLeave;
            btnHideCameraPan.Click += BtnHideCameraPan_Click;
            btnHideCameraPan2.Click += BtnHideCameraPan_Click2;

        }

        private void BtnHideCameraPan_Click(object sender, RoutedEventArgs e)
        {
            grCameraPan.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This second button hides the combined focus-zoom and camera-pan panel, not grCameraPan.
        /// </summary>
        private void BtnHideCameraPan_Click2(object sender, RoutedEventArgs e)
        {
            grFocusZoomAndCameraPan.Visibility = Visibility.Collapsed;
        }
        private void GrCameraPan_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_lastDragPoint.HasValue) { return; }
            // Offsets are measured in this layer's coordinates, and the last point is then moved
            // forward. For example, going from (100,100) to (110,95) adds 10 to X and subtracts 5
            // from Y.
            var position = e.GetPosition(this);
            _cameraPanTTform.X += position.X - _lastDragPoint.Value.X;
            _cameraPanTTform.Y += position.Y - _lastDragPoint.Value.Y;
            _lastDragPoint = position;
        }

        private void GrCameraPan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastDragPoint = e.GetPosition(this);
        }

        private void GrCameraPan_MouseLeave(object sender, MouseEventArgs e)
        {
            _lastDragPoint = null;
        }

        private void GrCameraPan_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _lastDragPoint = null;
        }
        #endregion

        #region 3.0视界调焦调倍
        /// <summary>
        /// Drag offset for the focus-zoom panel; it works the same way as the camera-pan drag
        /// above.
        /// </summary>
        private TranslateTransform _focusZoomPanTTform = null;//调焦调倍的偏移量
        private Point? _focusZoomPt = null;
        /// <summary>
        /// Sets up the focus-zoom panel: it starts collapsed, turns around its center, and is
        /// dragged with the left button until mouse up or leave.
        /// </summary>
        private void InitFocusZoonPan()
        {
            _focusZoomPanTTform = new TranslateTransform();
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
        private void GrFocusZoomPan_MouseMove(object sender, MouseEventArgs e)
        {
            // Only moves while a drag point is held, that is, between left button down and mouse
            // up or leave on this panel.
            if (!_focusZoomPt.HasValue) { return; }
            var position = e.GetPosition(this);
            _focusZoomPanTTform.X += position.X - _focusZoomPt.Value.X;
            _focusZoomPanTTform.Y += position.Y - _focusZoomPt.Value.Y;
            _focusZoomPt = position;

        }

        private void GrFocusZoomPan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _focusZoomPt = e.GetPosition(this);
        }

        private void GrFocusZoomPan_MouseLeave(object sender, MouseEventArgs e)
        {
            _focusZoomPt = null;
        }

        private void GrFocusZoomPan_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _focusZoomPt = null;
        }
        /// <summary>
        /// Last pointer position seen by LiveViewMouseMove.
        /// </summary>
        private Point _lastestMousePos;

        private void LiveViewMouseMove(object sender, MouseEventArgs e)
        {
            // Repeated move events at an unchanged position are skipped, so NotifyLiveMouseMove
            // fires only when the pointer has actually moved.
            if (Mouse.GetPosition(this) == _lastestMousePos)
                return;
            _lastestMousePos = Mouse.GetPosition(this);
            DrareTra.Event.EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyLiveMouseMove);
        }
        #endregion

    }
}
