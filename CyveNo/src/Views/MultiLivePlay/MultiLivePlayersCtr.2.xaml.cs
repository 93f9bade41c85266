/*
 * Runs a split-screen live video view in which a back video panel and a front overlay layer each
 * hold block items with matching Ids. GetPlayBlockItem pairs those items into view models and
 * caches them in the static VlcPlayerBlockItems list, which almost every other method reads. A
 * mode switch goes through both MultiBlocksTool instances together, makes sure the visible blocks
 * have view models, and then either re-opens streams at a resolution that depends on the mode (on
 * a background task) or refreshes the selection directly. After that it raises ModeChanged and
 * resets each block's controls and HD/SD menus. Unloading the panel closes its streams and loading
 * reopens them, while CloseAll writes the layout to an encrypted INI entry before it closes
 * everything.
 */
using Airhack;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.Utilities;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.ViewModels;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// MultiLivePlayersCtr.xaml 的交互逻辑
    /// </summary>
    public partial class MultiLivePlayersCtr
    {
        /// <summary>
        /// Static cache of block view models, one per Id, shared by every instance. Only
        /// GetPlayBlockItem adds to it, only CloseAll clears it, and lookups go through
        /// FirstOrDefault on Id.
        /// </summary>
        public static readonly List<VlcPlayerBlockItemVM> VlcPlayerBlockItems = new List<VlcPlayerBlockItemVM>();

        /// <summary>
        /// 用于全部查询请求事件的CancellationTokenSource
        /// </summary>
        public CancellationTokenSource _cancellationTokenSourceByFastPlay;

        /// <summary>
        /// Blocks waiting for a background snapshot. SnapBackgroundWorker_DoWork takes out at most
        /// one of them on each one-second pass.
        /// </summary>
        public System.Collections.Generic.Queue<VlcPlayerBlockItemVM> VlcPlayerBlockItemsForSnap = new Queue<VlcPlayerBlockItemVM>();
        /// <summary>
        /// Runs SnapBackgroundWorker_DoWork, which the constructor attaches. Its loop has no exit
        /// condition, so it ends only when an exception is thrown.
        /// </summary>
        public System.ComponentModel.BackgroundWorker snapBackgroundWorker = new System.ComponentModel.BackgroundWorker();


        /// <summary>
        /// Read once in the constructor before Init, where it sets the total block count that is
        /// built up front to 36 when true and 16 when false.
        /// </summary>
        public readonly bool g_IsSupport36Blocks;
        /// <summary>
        /// Set by each constructor to the newest instance. The static CloseAll and the full-screen
        /// tip code reach the control through it.
        /// </summary>
        public static MultiLivePlayersCtr Current { get; private set; }

        /// <summary>
        /// Back video surface, placed as AirControl.Back in Init. Block lookups, ordering and
        /// ResumeCtl use its BlockItemList.
        /// </summary>
        private MultiVlcPlayersPanel _multiVlcPlayersHost;
        /// <summary>
        /// Front overlay, placed as AirControl.Front. It owns the pan and zoom panels and the mode
        /// table (BlocksModeActionsDict) that mode cycling steps through.
        /// </summary>
        public MultiVlcPlayersLayer _multiVlcPlayersLayer;

        /// <summary>
        /// 当前分屏模式
        /// 16：16分屏，9：9分屏，6：6分屏，4：四分屏，1：单分屏
        /// </summary>
        public int Mode => _multiVlcPlayersLayer == null ? 4 : _multiVlcPlayersLayer.MultiBlocksTool.Mode;

        /// <summary>
        /// 点击列表中的设备，正在展示的视频ID
        /// </summary>
        public int ViewingItemId => _multiVlcPlayersLayer.MultiBlocksTool.ViewingItemId;


        /// <summary>
        /// 切换MultiBlocks时引发，参数fromMode：切换前，参数toMode：切换后。
        /// </summary>
        public event Action<int, int> ModeChanged;


        /// <summary>
        /// Makes sure the entry storyboard plays only on the first Loaded event. Later reloads
        /// still reopen devices.
        /// </summary>
        private bool _hadLoad;


        /// <summary>
        /// 暂时用来记录将要切换到（尚未切换）的多分屏模式左边菜单事件所索引位置，如：鼠标从全屏移出到非全屏时所触发
        /// </summary>
        private int index = 1;

        /// <summary>
        /// A single list reused by GetVlcPlayerPanelItems, which clears and refills it on every
        /// call, so a list returned earlier changes when the method is called again.
        /// </summary>
        private readonly List<VlcPlayerPanelItem> VlcPlayerPanelItems = new List<VlcPlayerPanelItem>();


        public MultiLivePlayersCtr()
        {
            InitializeComponent();
            // Set before the design-mode check, so Current is assigned in the designer as well.
            Current = this;

            // In the designer the method stops here, so no config read, no player setup and no
            // listeners happen there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            // Convert.ToBoolean returns false for a missing (null) setting, which gives 16 blocks.
            // This has to run before Init, because Init reads the flag.
            g_IsSupport36Blocks = Convert.ToBoolean(ConfigurationManager.AppSettings["IsSupport36Blocks"]);
            Init();

            // Pan and zoom availability is recalculated each time this event fires. See
            // HandleNotifyFocusZoomPanDataContextChanged.
            EventMgr.AddListener(EventId.NotifyCameraPanDataContextChanged, HandleNotifyFocusZoomPanDataContextChanged);
            // Only DoWork is attached here. The worker does nothing until RunWorkerAsync is called
            // on it.
            snapBackgroundWorker.DoWork += SnapBackgroundWorker_DoWork;
        }

        private void SnapBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                while (true)
                {
                    // An empty queue only leads to the sleep, so the loop polls once a second.
                    // When the queue holds items, one is handled per pass; for example, three
                    // queued blocks take about three seconds.
                    if (VlcPlayerBlockItemsForSnap.Count > 0)
                    {
                        VlcPlayerBlockItemVM blockItem = VlcPlayerBlockItemsForSnap.Dequeue();
                        //背景截图
                        var result = blockItem.SnapShotTemp((blockItem.Id));
                        DrareTra.Helpers.LogHelper.WriteLog($"设备码【{blockItem.PlayInfo?.uid}】 分屏位置：【{blockItem.Id}】 背景截图：【{result}】", LogType.Debug);
                        // Raised after every snapshot, carrying the current default-background
                        // setting, so listeners can refresh the live background.
                        EventMgr.TriggerEvent(EventId.NotifyLiveBackgroundChanged, SaveSettingData.IsDefaultLiveBackground);
                    }

                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                // Any exception in a snapshot or in the event ends the loop for good. It is only
                // logged.
                LogHelper.WriteLog($"SnapBackgroundWorker_DoWork发生异常：{ex.ToString()}");
            }
        }

        /// <summary>
        /// Updates the pan and zoom controls on the UI thread through Dispatcher.Invoke. A payload
        /// that is not a UserInfor disables both controls and shows both unavailability tips.
        /// </summary>
        private void HandleNotifyFocusZoomPanDataContextChanged(object obj)
        {
            if (!(obj is DrareTra.UserInfors.UserInfor user))
            {
                Dispatcher.Invoke(() =>
                {
                    _multiVlcPlayersLayer.multFocusZoomPan.IsEnabled = false;
                    _multiVlcPlayersLayer.grFocusZoomPanToolTip.Visibility = Visibility.Visible; ;
                    _multiVlcPlayersLayer.multCameraPan.IsEnabled = false;
                    _multiVlcPlayersLayer.grCameraPanToolTip.Visibility = Visibility.Visible; ;
                });
                return;
            }

            Dispatcher.Invoke(() =>
            {
                // The availability check is made against the block that is currently selected in
                // the grid.
                var item = GetPlayBlockItem(MultiBlocksGridTool.SelectedId);

                // The focus/zoom panel wins: when it is visible, only it is updated, and the
                // camera pan branch is skipped because of the return.
                if (_multiVlcPlayersLayer.grFocusZoomPan.Visibility == Visibility.Visible)
                {
                    bool flag = !item.CanBeFocusZoomPanControl;

                    _multiVlcPlayersLayer.multFocusZoomPan.IsEnabled = !flag;
                    _multiVlcPlayersLayer.grFocusZoomPanToolTip.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;

                    return;
                }

                if (_multiVlcPlayersLayer.grCameraPan.Visibility == Visibility.Visible)
                {
                    bool flag = !item.CanBeCameraPanControl;
                    _multiVlcPlayersLayer.multCameraPan.IsEnabled = !flag;
                    // When disabled, camera pan is also dimmed to half opacity. The focus/zoom
                    // control is only disabled.
                    _multiVlcPlayersLayer.multCameraPan.Opacity = flag ? 0.5 : 1;
                    _multiVlcPlayersLayer.grCameraPanToolTip.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// <para>1.初始化 多分屏 实时视频控件</para>
        /// <para>2.初始化 9、6、4、单分屏 (图层)控件</para>
        /// <para>3.初插件化控件</para>
        /// <para>4.初始化默认 4分屏 VlcPlayerBlockItems 对象</para>
        /// <para>5.初始化默认 4分屏 VlcPlayers 播放器</para>
        /// </summary>
        private void Init()
        {
            // Timings for building the controls are written to the console. dt1 is reset between
            // the two phases, so the last line covers the mode setup onward and not the whole
            // method.
            DateTime dt1 = DateTime.Now;
            _multiVlcPlayersHost = new MultiVlcPlayersPanel();
            _multiVlcPlayersLayer = new MultiVlcPlayersLayer();
            // AirControl stacks the overlay layer (Front) above the video panel (Back).
            brContainer.Child = new AirControl { Back = _multiVlcPlayersHost, Front = _multiVlcPlayersLayer };

            // These handlers close streams when the panel leaves the visual tree and reopen them
            // when it comes back.
            _multiVlcPlayersHost.Loaded += _multiVlcPlayersHost_Loaded;
            _multiVlcPlayersHost.Unloaded += _multiVlcPlayersHost_Unloaded;
            Console.WriteLine($"\r\n初始化多分屏控件对象耗时：{DateTime.Now.Subtract(dt1).TotalSeconds} s");

            dt1 = DateTime.Now;

            // Every block is created up front. A later mode only chooses how many are shown; for
            // example, mode 9 of 16 shows Ids 0–8.
            int allBlocksCount = g_IsSupport36Blocks ? 36 : 16;

            _multiVlcPlayersHost.MultiBlocksTool.InitWithMode(4, allBlocksCount);

            // The panel and the layer are set up with the same mode and count so their Ids line
            // up. GetPlayBlockItem pairs them by Id and returns null when either side is missing.
            _multiVlcPlayersLayer.MultiBlocksTool.InitWithMode(4, allBlocksCount);

            Console.WriteLine($"\r\n初始化默认四分屏控件对象耗时：{DateTime.Now.Subtract(dt1).TotalSeconds} s");

            // Builds and caches view models for Ids 0–3, the blocks shown in the default
            // four-split. This has to come before InitSelectBlockItem.
            for (int i = 0; i < 4; i++)
            {
                GetPlayBlockItem(i);
            }
            _multiVlcPlayersLayer.InitSelectBlockItem();

            // Sets up the add-in handler for the default four-block layout, then starts its add-in
            // process.
            AddinControlsHandle.GetInstance().setMaxBlockCount(4);
            AddinControlsHandle.GetInstance().setInitAddInCount(4, 12);
            AddinControlsHandle.GetInstance().initAddInProcess();
            // Media URL replies are sent on to the block named in their arguments. See
            // CallBackMediaUrl.
            EventMgr.AddListener(S_GetDeviceMediaUrl._ID, CallBackMediaUrl);
            Console.WriteLine($"\r\n初始化默认四分屏控件对象总耗时：{DateTime.Now.Subtract(dt1).TotalSeconds} s");
        }

        private void CallBackMediaUrl(object pArgs)
        {
            // The payload must be an object[] whose element 1 holds the block Id as text; for
            // example, "2" goes to block 2. If no block has that Id, GetPlayBlockItem returns
            // null.
            string mBlock = (pArgs as object[])[1].ToString();
            int nBlock = Convert.ToInt32(mBlock);
            GetPlayBlockItem(nBlock).CallBackMediaUrl(pArgs);
        }

        /// <summary>
        /// 获取视频播放器列表（在左侧第一个分屏位置起）
        /// </summary>
        /// <returns></returns>
        public List<VlcPlayerPanelItem> GetVlcPlayerPanelItems()
        {
            VlcPlayerPanelItems.Clear();
            // Sorted by ascending Id, so element 0 is the first block position whatever order the
            // tool keeps internally.
            var items = _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.OrderBy(n => n.Id).ToArray();
            foreach (var item in items)
            {
                VlcPlayerPanelItems.Add(item);
            }
            return VlcPlayerPanelItems;
        }


        /// <summary>
        /// 切换分屏状态（左边菜单事件，仅一次有效）
        /// </summary>
        public void SwitchBlocksMode(bool isNext)
        {

            // Steps through the mode keys in dictionary order and wraps around at both ends. With
            // 5 keys, next from index 4 gives 5, which wraps to 0, and previous from 0 gives -1,
            // which wraps to 4.
            index += isNext ? 1 : -1;
            int[] idx = _multiVlcPlayersLayer.MultiBlocksTool.BlocksModeActionsDict.Keys.ToArray();
            if (index < 0) index = idx.Length - 1;
            if (index >= idx.Count()) index = 0;
            int mode = idx[index];
            // SwitchMode then sets index to the position of the chosen mode, so the next step
            // starts from the mode actually in use.
            SwitchMode(mode);
        }

        /// <summary>
        /// 切换分屏状态
        /// </summary>
        /// <param name="toMode"></param>
        /// <param name="IsAutoUpdateResolution"></param>
        public void SwitchMode(int toMode, bool IsAutoUpdateResolution = true)
        {
            //进行多分屏更新之前先设置选中按钮为第一个
            if (toMode == 1)
            {
                // Single mode always shows block 0, so the selection is moved there before the
                // switch.
                MultiBlocksGridTool.SelectedId = 0;
            }

            // Read before the switch, because Mode is read from the layer tool. ModeChanged and
            // UpdateResolution both need the old value.
            int fromMode = Mode;

            // The panel and the layer are switched together. If only one were switched, Id lookups
            // between video and overlay would no longer match.
            _multiVlcPlayersHost.MultiBlocksTool.SwitchMode(toMode);

            _multiVlcPlayersLayer.MultiBlocksTool.SwitchMode(toMode);
            //处理界面渲染，避免视频获取重叠问题
            Dispatcher.Yield(DispatcherPriority.Normal);

            // Makes sure every visible Id from 0 to toMode-1 has a cached view model before
            // resolution and menu updates run over the cache.
            for (int i = 0; i < toMode; i++)
            {
                GetPlayBlockItem(i);
            }

            // When resolution is updated automatically, the selection refresh happens at the end
            // of UpdateResolution on a background task. Otherwise it happens here straight away.
            if (IsAutoUpdateResolution)
            {
                AsyncExecuteHelper.CreateTask("动态处理视频分辨率逻辑", () =>
                {
                    UpdateResolution(fromMode, toMode);
                });
            }
            else
            {
                // A selection outside the new layout falls back to block 0, unless the mode is
                // single. For example, with block 5 selected, switching to 4 selects 0, and
                // switching to 9 keeps 5.
                if (MultiBlocksGridTool.SelectedId >= toMode)
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(Mode == 1 ? MultiBlocksGridTool.SelectedId : 0);
                }
                else
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);
                }
            }

            // Raised right after the resolution task is queued, so listeners may run before any
            // stream has been reopened.
            ModeChanged?.Invoke(fromMode, toMode);

            UpdateBlockAfterModeChanged();

            // If toMode is not one of the mode keys, index keeps its old value.
            int[] idx = _multiVlcPlayersLayer.MultiBlocksTool.BlocksModeActionsDict.Keys.ToArray();
            for (int i = 0; i < idx.Length; i++)
            {
                if (toMode == idx[i])
                {
                    index = i;
                    break;
                }
            }
        }

        /// <summary>
        /// 分屏改变后处理画面
        /// </summary>
        private void UpdateBlockAfterModeChanged()
        {
            int i;
            // InitControl runs on every cached block, including blocks hidden by the new mode.
            int currMode = Mode;
            for (i = 0; i < VlcPlayerBlockItems.Count; i++)
            {
                VlcPlayerBlockItems[i].InitControl();
            }

            // In 36-block mode, every block's common menu is disabled and the main window is told
            // to turn off HD/SD. In any other mode, HD/SD menus come back only on blocks that
            // allow HD/SD control.
            if (currMode == 36)
            {
                foreach (var playerBlockItem in VlcPlayerBlockItems)
                {
                    playerBlockItem.LayerItem.UpdateContextMenuEnable(MenuType.CommonMenu, false);
                }
                EventMgr.TriggerEvent(EventId.NotifyMainWindowEnableHDSD, false);
            }
            else
            {
                foreach (var playerBlockItem in VlcPlayerBlockItems)
                {
                    if (playerBlockItem.CanBeHDSDControl)
                    {
                        playerBlockItem.LayerItem.ResetHDSDMenuEnable();
                    }
                }
                EventMgr.TriggerEvent(EventId.NotifyMainWindowEnableHDSD, true);
            }
        }

        /// <summary>
        ///  获取播放器块对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public VlcPlayerBlockItemVM GetPlayBlockItem(int id)
        {
            //先从全局中获取缓存对象
            VlcPlayerBlockItemVM result = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == id);
            // A cache hit returns the same instance every time, so state kept on the view model
            // carries over mode switches.
            if (result != null)
            {
                return result;
            }

            //查找Panel对象
            VlcPlayerPanelItem panelItem = this._multiVlcPlayersHost.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
            // Returns null for an Id with no panel item, for example Id 20 when 16 blocks were
            // created.
            if (panelItem == null)
            {
                return null;
            }

            //查找Layer对象
            VlcPlayerLayerItem layerItem = this._multiVlcPlayersLayer.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
            // The overlay needs a matching item too; without one, no view model is built and null
            // is returned.
            if (layerItem == null)
            {
                return null;
            }

            //构造新对象
            VlcPlayerBlockItemVM resultNew = new VlcPlayerBlockItemVM(panelItem, layerItem);
            //加入全局数组
            VlcPlayerBlockItems.Add(resultNew);
            // The new pair has just been cached, so later calls for this Id return this same
            // object.
            return resultNew;
        }

        /// <summary>
        /// 获得下一个可用播放对象(因为存在断开链接情况所以重新排序)
        /// </summary>
        /// <returns></returns>
        public VlcPlayerBlockItemVM GetNextPlayBlockItem()
        {
            // Rewrites BlockItemList in place in ascending Id order, so the FirstOrDefault scans
            // below meet the lowest Id first. This local index hides the field of the same name.
            int index = 0;
            foreach (var item in this._multiVlcPlayersHost.MultiBlocksTool.BlockItemList.OrderBy(n => n.Id).ToArray())
            {
                _multiVlcPlayersHost.MultiBlocksTool.BlockItemList[index] = item;
                index++;
            }

            // Picks the lowest visible block (Id < Mode) that has no device uid. For example, in
            // mode 4 with blocks 0 and 1 playing and block 2 empty, block 2 is returned.
            var nullItem = _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id < this.Mode && string.IsNullOrWhiteSpace(GetPlayBlockItem(p.Id)?.PlayInfo?.uid));
            if (nullItem != null)
            {
                return GetPlayBlockItem(nullItem.Id);
            }

            // Reached only when every visible block has a device. The selected block is checked
            // next.
            int selectId = MultiBlocksGridTool.SelectedId;
            //取选中框对应对象
            var firstIsPlaying = _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == selectId);
            var firstPlayInfo = firstIsPlaying != null ? GetPlayBlockItem(firstIsPlaying.Id) : null;

            if (firstIsPlaying != null)
            {
                // The selected block is returned as is when a single item is being viewed
                // (ViewingItemId is not -1), when it has no uid, or when its state is one of the
                // 3D, locked, no-stream or USB states listed.
                if (ViewingItemId != -1
                    || string.IsNullOrWhiteSpace(firstPlayInfo?.PlayInfo?.uid)
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_3D
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_正常加锁_不播放
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_异常加锁_不播放
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_正常加锁_播放
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_异常加锁_播放
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_未接收视频流
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_USB回放
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_USB实时预览
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_USB实时预览_加锁
                    || firstIsPlaying.PlayerStateType == PlayerStateTypeEnum.标志_USB回放_加锁
                )
                {
                    return firstPlayInfo;
                }
            }

            //没有休闲格子；且在当前分屏布局格子集合里都有正在播放的对象
            //选中位置在当前分屏内就用选中位置，否则用最后一个
            int surplusItemIndex = this.Mode - 1;
            // For example, in mode 4 with block 2 selected, block 2 is returned. With block 7
            // selected, or nothing selected (-1), block 3 is returned.
            if (selectId > -1 && selectId < this.Mode)
            {
                surplusItemIndex = selectId;
            }
            return GetPlayBlockItem(surplusItemIndex);
        }

        /// <summary>
        /// 获得所有播放对象集合
        /// </summary>
        /// <returns></returns>
        public List<VlcPlayerBlockItemVM> GetAllPlayBlocks()
        {
            // Returns only blocks that have both a panel item and a cached view model, in the
            // panel list's current order. Ids never fetched through GetPlayBlockItem are left out.
            List<VlcPlayerBlockItemVM> result = new List<VlcPlayerBlockItemVM>();

            VlcPlayerPanelItem[] panels = this._multiVlcPlayersHost.MultiBlocksTool.BlockItemList.ToArray();

            for (int i = 0; i < panels.Length; i++)
            {
                var ctl = panels[i];
                VlcPlayerBlockItemVM item = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == ctl.Id);

                if (item != null)
                {
                    //加入返回集合
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// 切换全屏状态
        /// </summary>
        /// <param name="isFullScreen"></param>
        public void SwitchFullScreen(bool isFullScreen)
        {
            // Does nothing while the preview full-screen window is open.
            if (PreviewLivePlayFullScreenWindow.Current != null) return;
            EventMgr.TriggerEvent(EventId.ToMulitLivingFullScreen, isFullScreen);

            // Shows the Esc tip right away. CheckToHideTips hides it again after about two
            // seconds.
            Current.SwitchEscTips(isFullScreen);
            MessageBox_Ext.MessageTips(CheckToHideTips);
        }



        /// <summary>
        /// 切换提示状态
        /// </summary>
        /// <param name="isShow"></param>
        public void SwitchEscTips(bool? isShow = null)
        {
            this._multiVlcPlayersLayer.SwitchEscTips(isShow);
        }

        /// <summary>
        /// 显示或关闭云台控制面板
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowCameraPan(bool? isShow)
        {
            this.Dispatcher.Invoke(() =>
            {
                // A null isShow toggles the panel: it is shown if it is currently collapsed. A
                // value forces the state.
                bool flag = this._multiVlcPlayersLayer.grCameraPan.Visibility == Visibility.Collapsed;
                if (isShow != null) flag = isShow.Value;

                // Called inside the Invoke because it changes layer controls directly and does not
                // marshal to the UI thread itself.
                ShowCameraPanErrorTips();

                // Hiding the focus/zoom panel keeps at most one control panel visible.
                this._multiVlcPlayersLayer.grFocusZoomPan.Visibility = Visibility.Collapsed;
                this._multiVlcPlayersLayer.grCameraPan.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            });

        }

        /// <summary>
        /// 显示或关闭云台控制面板不可用提示
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowCameraPanErrorTips(bool? isShow = null)
        {
            // Uses the selected block. isShow overrides the capability check: true forces the
            // disabled state with the tip shown, and false forces enabled.
            var item = GetPlayBlockItem(MultiBlocksGridTool.SelectedId);

            bool flag = !item.CanBeCameraPanControl;
            if (isShow != null) flag = isShow.Value;
            this._multiVlcPlayersLayer.multCameraPan.IsEnabled = !flag;
            this._multiVlcPlayersLayer.multCameraPan.Opacity = flag ? 0.5 : 1;
            this._multiVlcPlayersLayer.grCameraPanToolTip.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 显示或关闭变倍聚焦面板
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowFocusZoomPan(bool? isShow)
        {
            this.Dispatcher.Invoke(() =>
            {
                // A null isShow toggles the panel from its current visibility, the same way
                // ShowCameraPan does.
                bool flag = this._multiVlcPlayersLayer.grFocusZoomPan.Visibility == Visibility.Collapsed;
                if (isShow != null) flag = isShow.Value;
                // This method does its own Dispatcher.Invoke. Called from the UI thread, that
                // inner Invoke runs at once.
                ShowFocusZoomPanErrorTips();

                // Hiding the camera pan panel means the two panels are never shown together.
                this._multiVlcPlayersLayer.grCameraPan.Visibility = Visibility.Collapsed;
                this._multiVlcPlayersLayer.grFocusZoomPan.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        /// <summary>
        /// 显示或关闭变倍聚焦面板不可用提示
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowFocusZoomPanErrorTips(bool? isShow = null)
        {
            this.Dispatcher.Invoke(() =>
            {
                // true in flag means not available: the control is disabled and the tip is shown.
                var item = GetPlayBlockItem(MultiBlocksGridTool.SelectedId);

                bool flag = !item.CanBeFocusZoomPanControl;
                if (isShow != null) flag = isShow.Value;
                this._multiVlcPlayersLayer.multFocusZoomPan.IsEnabled = !flag;
                this._multiVlcPlayersLayer.grFocusZoomPanToolTip.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        /// <summary>
        /// 恢复控制
        /// </summary>
        public void ResumeCtl(int blockId = -1)
        {
            var panels = this._multiVlcPlayersHost.MultiBlocksTool.BlockItemList.ToArray();
            foreach (var panelItem in panels)
            {
                // With -1, the first panel in the list matches and receives true. Otherwise the
                // panel with that Id receives false. The break means at most one panel is resumed.
                if (panelItem.Id == blockId || blockId == -1)
                {
                    panelItem.ResumeCtl(blockId == -1 ? true : false);
                    break;
                }
            }
        }

        /// <summary>
        /// 保存当前预览信息并关闭所有视频
        /// </summary>
        public static void CloseAll()
        {
            // Works on a copy, so closing views below cannot change the list being read.
            List<VlcPlayerBlockItemVM> tmps = MultiLivePlayersCtr.VlcPlayerBlockItems.ToList();

            PreViewModel preView = new PreViewModel();
            // Needs Current to be set, because it reads the live mode.
            preView.viewCount = MultiLivePlayersCtr.Current.Mode;
            preView.viewInfoList = new List<ViewModel>();
            foreach (VlcPlayerBlockItemVM item in tmps.ToArray())
            {
                // Only blocks that have PlayInfo are saved. Their Id is stored as viewId so each
                // one can be put back in the same position.
                if (item.PlayInfo != null)
                {
                    ViewModel view = new ViewModel();
                    view.uid = item.PlayInfo.uid;
                    view.deviceName = item.PlayInfo.currentDevice;
                    view.canDeviceCtrl = item.PlayInfo.deviceControlStatus;
                    view.resolution = (ResolutionTypeEnum)item.PlayInfo.resolution;
                    view.viewId = item.Id;
                    preView.viewInfoList.Add(view);
                }
            }

            // The layout is serialized to JSON and then encrypted with XXTea using the app secret
            // before it is written.
            string param = XXTeaHelper.Encrypt(Newtonsoft.Json.JsonConvert.SerializeObject(preView), NetConfig.appsecret);
            // Builds Documents\CyveNo\PreViewInfo.
            string path = string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.Personal), "CyveNo", "PreViewInfo");

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            // One file per login mobileName under Documents\CyveNo\PreViewInfo. Each save
            // overwrites the single curInfo key.
            IniHelper ini = new IniHelper(string.Format(@"{0}\{1}.ini", path, IModelDataHandle.RunData.RunDataMgr.login.mobileName));
            ini.IniWriteValue("Info", "curInfo", param);

            // Only blocks with a device uid are closed. Clearing the cache afterwards means the
            // next GetPlayBlockItem builds new view models.
            foreach (VlcPlayerBlockItemVM item in VlcPlayerBlockItems.ToArray())
            {
                if (!string.IsNullOrWhiteSpace(item?.PlayInfo?.uid))
                {
                    item.CloseView();
                }
            }

            VlcPlayerBlockItems.Clear();
        }

        private void _multiVlcPlayersHost_Unloaded(object sender, RoutedEventArgs e)
        {
            string leaveDevices = "";
            // Marks each cached block as unloaded and records its uid and Id in a debug log.
            // Blocks with a device have their stream closed through CloseViewTemp(true).
            var playerBlocks = this.GetAllPlayBlocks().ToArray();
            foreach (var playerBlock in playerBlocks)
            {
                playerBlock.unload = true;
                leaveDevices += "设备码：【" + playerBlock.PlayInfo?.uid + "】id【" + playerBlock.Id.ToString() + "】  ";
                if (playerBlock.PlayInfo != null && !string.IsNullOrWhiteSpace(playerBlock.PlayInfo.uid))
                {
                    playerBlock.CloseViewTemp(true);
                }
            }
            DrareTra.Helpers.LogHelper.WriteLog("离开实时视频页面，记录正在播放的设备及索引：" + leaveDevices, DrareTra.Helpers.LogType.Debug,"","");
        }

        /// <summary>
        /// Clears the unload flag on each cached block. Blocks with a device are set to the normal
        /// state and reopened from their PlayInfo, each one awaited before the next; all other
        /// blocks are set to the closed state.
        /// </summary>
        private async void _multiVlcPlayersHost_Loaded(object sender, RoutedEventArgs e)
        {
            string leaveDevices = "";
            var playerBlocks = this.GetAllPlayBlocks().ToArray();
            foreach (var playerBlock in playerBlocks)
            {
                playerBlock.unload = false;
                leaveDevices += "设备码：【" + playerBlock.PlayInfo?.uid + "】id【" + playerBlock.Id.ToString() + "】  ";
                if (playerBlock.PlayInfo != null && !string.IsNullOrWhiteSpace(playerBlock.PlayInfo.uid))
                {
                    playerBlock.VlcPlayerCtl?.InvokePlayerStateChanged(PlayerStateTypeEnum.正常连接状态);
                    await playerBlock.OpenDevice(playerBlock.PlayInfo);
                }
                else
                {
                    playerBlock.VlcPlayerCtl?.InvokePlayerStateChanged(PlayerStateTypeEnum.关闭状态);
                }
            }
            DrareTra.Helpers.LogHelper.WriteLog("恢复实时视频页面，记录正在播放的设备及索引：" + leaveDevices, DrareTra.Helpers.LogType.Debug, "", "");
            // The entry animation plays only on the first load.
            if (_hadLoad) return;
            _hadLoad = true;

            var sb = _multiVlcPlayersLayer?.Resources["StoryboardEnter"] as System.Windows.Media.Animation.Storyboard;
            sb.Begin();
        }

        /// <summary>
        /// Resolution rules: modes 16 and 36 always use BD. Modes 4, 5, 6, 8 and 9 use BD unless
        /// the default-high setting is on. Every other case, such as mode 1 or high with mode 9,
        /// uses HD. Only blocks whose resolution differs are reopened.
        /// </summary>
        private async void UpdateResolution(int fromMode, int toMode)
        {
            try
            {
                //分屏处理
                if (toMode == 16 || toMode == 36)
                {
                    // For example, switching to 16 with one block at HD changes that block to BD
                    // and reopens it. Blocks already at BD are left alone.
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                    int resolution = (int)ResolutionTypeEnum.BD;
                    foreach (VlcPlayerBlockItemVM item in VlcPlayerBlockItems.ToArray())
                    {
                        if (item.PlayInfo != null)
                        {
                            if (item.PlayInfo.resolution != resolution)
                            {
                                item.PlayInfo.resolution = resolution;
                                await item.OpenDevice(item.PlayInfo);
                            }
                        }
                    }
                }
                else if ((toMode == 9 || toMode == 8 || toMode == 6 || toMode == 5 || toMode == 4) && !SaveSettingData.IsDefaultHigh)
                {
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                    int resolution = (int)ResolutionTypeEnum.BD;
                    foreach (VlcPlayerBlockItemVM item in VlcPlayerBlockItems.ToArray())
                    {
                        if (item.PlayInfo != null)
                        {
                            if (item.PlayInfo.resolution != resolution)
                            {
                                item.PlayInfo.resolution = resolution;
                                await item.OpenDevice(item.PlayInfo);
                            }
                        }
                    }
                }
                else
                {
                    // Also sets the default resolution that new blocks take.
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.HD;
                    for (int i = 0; i < VlcPlayerBlockItems.Count; i++)
                    {
                        // Walks Ids from 0 to Count-1 and stops the whole method at the first Id
                        // that is not cached, which also skips the selection refresh below.
                        var item = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == i);
                        if (item == null)
                        {
                            return;
                        }

                        int resolution = (int)ResolutionTypeEnum.HD;
                        if (item.PlayInfo != null)
                        {
                            if (item.PlayInfo.resolution != resolution)
                            {
                                if (item.PlayInfo.resolution != resolution)
                                {
                                    item.PlayInfo.resolution = resolution;
                                    // Hidden blocks (Id >= toMode) only have HD recorded. For
                                    // example, switching to mode 1 reopens block 0 alone.
                                    if (i < toMode)
                                    {
                                        await item.OpenDevice(item.PlayInfo);
                                    }
                                }
                            }
                        }
                    }
                }


                // Same selection rule as the non-automatic path in SwitchMode: a selection outside
                // the new mode goes back to block 0 unless the mode is single.
                if (MultiBlocksGridTool.SelectedId >= toMode)
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(Mode == 1 ? MultiBlocksGridTool.SelectedId : 0);
                }
                else
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);
                }


            }
            catch (Exception ex)
            {
                // Errors from reopening a device are logged with their stack trace, and the rest
                // of the pass is dropped.
                LogHelper.WriteLog("处理更新动态变化分辨率逻辑" + ex.Message + ex.StackTrace, LogType.Error);
            }
        }

        /// <summary>
        /// 检查是否隐藏按键提示窗口
        /// </summary>
        private void CheckToHideTips()
        {
            // Blocks the calling thread for about 2.1 seconds: 100 ms, then one 2 s pass of the
            // loop. After that it hides the Esc tip on the UI thread.
            Thread.Sleep(100);
            int keepTime = 1;
            while (keepTime > 0)
            {
                keepTime--;
                Thread.Sleep(2 * 1000);
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("实时视频全屏弹窗提示", () =>
                Current.SwitchEscTips(false));
        }

        private void DeviceMgr_DeviceTreeCleared()
        {
            // Closes every cached block that has a device. Unlike CloseAll, it saves nothing and
            // keeps the cache.
            foreach (VlcPlayerBlockItemVM item in VlcPlayerBlockItems.ToArray())
            {
                if (!string.IsNullOrWhiteSpace(item?.PlayInfo?.uid))
                {
                    item.CloseView();
                }
            }
        }
    }
}
