/*
 * Hosts a grid of live-video blocks that can switch between several layouts. It pairs a video
 * panel with an overlay layer through an AirControl and caches one VlcPlayerBlockItemVM per block
 * id in a static list. The control shows which devices are playing, replays them when the view is
 * loaded again, and saves them to an encrypted ini file on exit. Changing the layout rebuilds the
 * block view models, adjusts stream resolution in a background task, and updates the selection and
 * context menus. A polling background worker turns queued blocks into snapshot files and announces
 * each file through an event.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.IO;
using System.Diagnostics;
using CyveNo.Function;
using DrareTra.Event;
using DrareTra.Utilities;
using DrareTra.Helpers;
using DrareTra.Enums;
using CyveNo.Views.MultiLivePlay;
using System.Windows.Threading;
using System.Threading.Tasks;
using DrareTra.UserInfors;
using CyveNo.ViewModels;
using CyveNo.Models;
using Newtonsoft.Json;
using DrareTra.Net;
using System.ComponentModel;
using IModelDataHandle.RunData;
using System.Windows.Interop;
using TELNERIO.VLCPlayerForm;
using CyveNo.Live;
using System.Windows.Media.Animation;
using Airhack;
using CyveNo.Event;
using CyveNo.SaveData;
using DrareTra;
using IModelDataHandle.NetData.CloudEyes;
using System.Configuration;
using IModelDataHandle.Remote;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Interaction logic for MultiLivePlayersCtr.xaml
    /// </summary>
    public partial class MultiLivePlayersCtr : UserControl
    {
        /// <summary>
        /// Set by the constructor, so it always points at the most recently constructed instance;
        /// code below calls it in place of this.
        /// </summary>
        public static MultiLivePlayersCtr Current { get; private set; }

        /// <summary>
        /// 各个分屏控件的分割后放置它们的集合
        /// </summary>
        public static readonly List<VlcPlayerBlockItemVM> VlcPlayerBlockItems = new List<VlcPlayerBlockItemVM>();

        /// <summary>
        /// 开启快速播放的任务取消控制对象
        /// </summary>
        public CancellationTokenSource _cancellationTokenSourceByFastPlay = null;

        /// <summary>
        /// 是否支持36分屏
        /// </summary>
        public readonly bool g_IsSupport36Blocks = false;

        /// <summary>
        /// The panel behind the overlay; its MultiBlocksTool.BlockItemList decides the order and
        /// ids used by GetAllPlayBlocks, GetNextPlayBlockItem and GetVlcPlayerPanelItems.
        /// </summary>
        private MultiVlcPlayersPanel _multiVlcPlayersHost;
        /// <summary>
        /// The overlay in front of the panel; it holds the control panels, tooltips and layer items
        /// that each block view model pairs with a panel item.
        /// </summary>
        public MultiVlcPlayersLayer _multiVlcPlayersLayer;

        /// <summary>
        /// Marks every cached block as loaded again and shows a Loading state for blocks that have
        /// a device uid, or CanAddDevice for empty ones. It then hands the blocks that have a uid
        /// to LiveMgr.RunLoadLive with a new cancellation source. The entry storyboard runs only
        /// the first time.
        /// </summary>
        private async Task ReLoadLastPlayBlocks()
        {
            // Collects "uid and id" pairs for every block, empty ones included, so the debug log
            // records the layout as it was restored.
            var blocksLog = "";

            var nowPlayVideos = new List<LivePlayData>();
            foreach (var item in this.GetAllPlayBlocks().ToArray())
            {
                item.unload = false;
                blocksLog += "设备码：【" + item.PlayInfo?.uid + "】id【" + item.Id + "】  ";
                if (item.PlayInfo != null && !string.IsNullOrWhiteSpace(item.PlayInfo.uid))
                {
                    item.VlcPlayerCtl?.InvokePlayerStateChanged(DrareTra.Enums.PlayerStateTypeEnum.Loading);
                    LivePlayData live = new LivePlayData();
                    live.deviceItem = DeviceTreeFunction.CameraItemInfo(item.PlayInfo);
                    // Each restored block is queued as a first play at its own squaredIndex, so it
                    // comes back in the same grid cell.
                    live.playCode = (int)DrareTra.Enums.LivePlayEnum.firstPlay;
                    live.squaredIndex = item.Id;
                    nowPlayVideos.Add(live);
                }
                else
                {
                    item.VlcPlayerCtl?.InvokePlayerStateChanged(DrareTra.Enums.PlayerStateTypeEnum.CanAddDevice);
                }
            }
            // A fresh token source replaces the previous one on every reload, so the field always
            // refers to the latest fast-play run.
            Current._cancellationTokenSourceByFastPlay = new CancellationTokenSource();
            LiveMgr.RunLoadLive(nowPlayVideos, GetAllPlayBlocks().Count, Current._cancellationTokenSourceByFastPlay);
            LogHelper.WriteLog("恢复实时视频页面，记录正在播放的设备及索引：" + blocksLog, LogType.DEBUG);

            // Replaying the streams happens on every load, but from here on the code runs only
            // once per control: _hadLoad stays true after the first pass.
            if (_hadLoad)
            {
                return;
            }
            _hadLoad = true;
            (_multiVlcPlayersLayer?.Resources["StoryboardEnter"] as Storyboard).Begin();
        }
        /// <summary>
        /// Falls back to FourBlocksMode before the layer exists. The code uses a mode value as the
        /// block count, as the loops "i &lt; toMode" show.
        /// </summary>
        public int Mode => _multiVlcPlayersLayer == null ? (int)BlockMode.FourBlocksMode : _multiVlcPlayersLayer.MultiBlocksTool.Mode;
        /// <summary>
        /// Compared with -1 in GetNextPlayBlockItem to decide whether a block is currently being
        /// viewed.
        /// </summary>
        public int ViewingItemId => _multiVlcPlayersLayer.MultiBlocksTool.ViewingItemId;

        /// <summary>
        /// Raised by SwitchMode with (fromMode, toMode) after both grids have switched and the
        /// block view models exist.
        /// </summary>
        public event Action<int, int> ModeChanged;
        /// <summary>
        /// 相应设备码索引对应的画面即将截图的VLC对象，因为vlc控件显示在背景截图的上层，
        /// 如果不先隐藏vlc控件则截图显示上看界面会有一瞬间的时间差。
        /// </summary>
        public Queue<VlcPlayerBlockItemVM> VlcPlayerBlockItemsForSnap = new Queue<VlcPlayerBlockItemVM>();
        /// <summary>
        /// Runs SnapBackgroundWorker_DoWork once it is started; the handler is attached in the
        /// constructor.
        /// </summary>
        public BackgroundWorker snapBackgroundWorker = new BackgroundWorker();

        /// <summary>
        /// 分屏切换索引
        /// </summary>
        private int index = 1;
        /// <summary>
        /// Reused buffer that GetVlcPlayerPanelItems clears and refills, so a list it returned
        /// earlier changes on the next call.
        /// </summary>
        private readonly List<VlcPlayerPanelItem> VlcPlayerPanelItems = new List<VlcPlayerPanelItem>();
        public MultiLivePlayersCtr()
        {
            // Both the XAML tree and Current must exist before Init, because Init reaches
            // brContainer and the block view models through them.
            this.InitializeComponent();

            MultiLivePlayersCtr.Current = this;

            // A missing setting gives null, and Convert.ToBoolean(null) returns false, so the
            // limit stays at 16 blocks. A value that is not a boolean string throws here.
            this.g_IsSupport36Blocks = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsSupport36Blocks"]);
            this.Init();

            EventMgr.AddListener(EventId.NotifyCameraPanDataContextChanged, this.HandleNotifyFocusZoomPanDataContextChanged);

            // Only the DoWork handler is attached; nothing in this class listens for progress or
            // completion.
            snapBackgroundWorker.DoWork +=SnapBackgroundWorker_DoWork;
        }

        /// <summary>
        /// Polls VlcPlayerBlockItemsForSnap every 200 ms for as long as the worker runs. Any
        /// exception is logged and ends the loop for good.
        /// </summary>
        private void SnapBackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            try
            {
                while (true)
                {
                    if (VlcPlayerBlockItemsForSnap.Count > 0)
                    {
                        var vlcPlayerBlockItemForSnap = VlcPlayerBlockItemsForSnap.Dequeue();
                        if (vlcPlayerBlockItemForSnap == null)
                        {
                            continue;
                        }
                        // A block with no device uid gives no usable snapshot path, since the file
                        // name is built from the uid.
                        if (string.IsNullOrWhiteSpace(vlcPlayerBlockItemForSnap.PlayInfo?.uid))
                        {
                            continue;
                        }

                        // The result of SnapShotTemp only goes into the log. Whether the
                        // background changes depends on the file check below.
                        var snapshotTaken= vlcPlayerBlockItemForSnap.SnapShotTemp(vlcPlayerBlockItemForSnap.Id);

                        
                        // The path is Documents\<assembly name>\PictureTemp\<login
                        // mobileName>\<uid>.jpg. For example, uid "A1" resolves to
                        // ...\PictureTemp\<mobileName>\A1.jpg.
                        string picDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\PictureTemp\\" + RunDataMgr.login.mobileName;
                        string fileName = vlcPlayerBlockItemForSnap.PlayInfo.uid + ".jpg";
                        var fileSaveFullPath = picDir + "\\" + fileName;
                        // If no file exists at that path, the block is dropped without an event
                        // and is not queued again.
                        if (!File.Exists(fileSaveFullPath))
                        {
                            continue;
                        }
                        LogHelper.WriteLog(string.Format("设备码【{0}】 分屏位置：【{1}】 背景截图：【{2}】", vlcPlayerBlockItemForSnap.PlayInfo?.uid, vlcPlayerBlockItemForSnap.Id, snapshotTaken), LogType.DEBUG);


                        // Listeners get the block id and the full jpg path as an object array, in
                        // that order.
                        EventMgr.TriggerEvent(EventId.NotifyLiveBackgroundChanged, new object[] { vlcPlayerBlockItemForSnap.Id, fileSaveFullPath });

                    }

                    
                    Thread.Sleep(200);
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SnapBackgroundWorker_DoWork发生异常：" + ex.ToString());
            }
        }


        /// <summary>
        /// Refreshes the focus/zoom and camera control panels when the camera data context changes.
        /// A payload that is not a UserInfor disables every panel and shows the tooltips, posted
        /// asynchronously.
        /// </summary>
        private void HandleNotifyFocusZoomPanDataContextChanged(object obj)
        {
            UserInfor userInfo = obj as UserInfor;
            if (userInfo == null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新变焦变倍控制面板为不可用", () =>
                {
                    this._multiVlcPlayersLayer.multFocusZoomPan.IsEnabled = false;
                    this._multiVlcPlayersLayer.grFocusZoomPanToolTip.Visibility = System.Windows.Visibility.Visible;
                    this._multiVlcPlayersLayer.multCameraPan.IsEnabled = false;
                    this._multiVlcPlayersLayer.eightMultCameraPan.IsEnabled = false;
                    this._multiVlcPlayersLayer.grCameraPanToolTip.Visibility = System.Windows.Visibility.Visible;
                });
                return;
            }
            //切换不同的控制面板UI后，碰见设备不能变焦时，切换菜单隐藏时提示错误
            this.Dispatcher.Invoke(new Action(() =>
            {
                VlcPlayerBlockItemVM vlcPlayerBlockItemVM = this.GetPlayBlockItem(MultiBlocksGridTool.SelectedId);
                // Only the panel that is currently visible is refreshed; the focus/zoom panel is
                // checked first.
                if (this._multiVlcPlayersLayer.grFocusZoomPan.Visibility == System.Windows.Visibility.Visible)
                {
                    bool isSelectedError = !vlcPlayerBlockItemVM.CanBeFocusZoomPanControl;
                    this._multiVlcPlayersLayer.multFocusZoomPan.IsEnabled = !isSelectedError;
                    this._multiVlcPlayersLayer.grFocusZoomPanToolTip.Visibility = isSelectedError ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                else if (this._multiVlcPlayersLayer.grCameraPan.Visibility == System.Windows.Visibility.Visible)
                {
                    bool isSelectedError = !vlcPlayerBlockItemVM.CanBeCameraPanControl;
                    this._multiVlcPlayersLayer.multCameraPan.IsEnabled = !isSelectedError;
                    this._multiVlcPlayersLayer.multCameraPan.Opacity = isSelectedError ? 0.5 : 1;
                    this._multiVlcPlayersLayer.grCameraPanToolTip.Visibility = isSelectedError ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    this._multiVlcPlayersLayer.eightMultCameraPan.IsEnabled = !isSelectedError;
                    this._multiVlcPlayersLayer.eightMultCameraPan.Opacity = isSelectedError ? 0.5 : 1;
                    // The device sources "20", "8", "7" and "6" show eightMultCameraPan and
                    // collapse multCameraPan; every other source shows the reverse pair.
                    this._multiVlcPlayersLayer.multCameraPan.Visibility = userInfo.deviceSource == "20" || userInfo.deviceSource == "8" || userInfo.deviceSource == "7" || userInfo.deviceSource == "6" ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    this._multiVlcPlayersLayer.eightMultCameraPan.Visibility = userInfo.deviceSource == "20" || userInfo.deviceSource == "8" || userInfo.deviceSource == "7" || userInfo.deviceSource == "6" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }));
        }


        /// <summary>
        /// Builds the panel and the overlay, stacks them in an AirControl with the panel behind,
        /// and subscribes to the remote big-screen events. Both grid tools then start in four-block
        /// mode, with the same maximum of 36 or 16 blocks.
        /// </summary>
        private void Init()
        {
            var firstStartTime = DateTime.Now;
            this._multiVlcPlayersHost = new MultiVlcPlayersPanel();
            this._multiVlcPlayersLayer = new MultiVlcPlayersLayer();
            // The panel is Back and the layer is Front, so the overlay widgets draw over the video
            // panel.
            this.brContainer.Child = new Airhack.AirControl() { Back = this._multiVlcPlayersHost, Front = this._multiVlcPlayersLayer };
            // Loaded replays the saved blocks and Unloaded closes them temporarily; these two
            // handlers also drive isLoaded.
            this._multiVlcPlayersHost.Loaded += _multiVlcPlayersHost_Loaded;
            this._multiVlcPlayersHost.Unloaded += _multiVlcPlayersHost_Unloaded;

            EventMgr.AddListener(RemoteEventId.BigScreenNotifyToExit, this.OnClientExited);
            EventMgr.AddListener(RemoteEventId.BigScreenNotifyToActived, this.OnClientActivateHandler);

            Console.WriteLine(string.Format("\r\n初始化多分屏控件对象耗时：{0} s", DateTime.Now.Subtract(firstStartTime).TotalSeconds));
            firstStartTime = DateTime.Now;
            var maxNum = g_IsSupport36Blocks ? 36 : 16;
            // Both grid tools get identical settings so that panel and layer items keep matching
            // ids, which GetPlayBlockItem relies on.
            this._multiVlcPlayersHost.MultiBlocksTool.InitWithMode((int)BlockMode.FourBlocksMode, maxNum);
            this._multiVlcPlayersLayer.MultiBlocksTool.InitWithMode((int)BlockMode.FourBlocksMode, maxNum);

            Console.WriteLine(string.Format("\r\n初始化默认四分屏控件对象耗时：{0} s", DateTime.Now.Subtract(firstStartTime).TotalSeconds));

            //初始化4个默认VLC控件对象
            for (int i = 0; i < (int)BlockMode.FourBlocksMode; i++)
            {
                // Called only for its side effect of creating and caching view models for blocks 0
                // to 3.
                this.GetPlayBlockItem(i);
            }
            // Runs after the four view models exist, so selecting an initial block can find them.
            this._multiVlcPlayersLayer.InitSelectBlockItem();


            Console.WriteLine(string.Format("\r\n初始化默认四分屏控件对象总耗时：{0} s", DateTime.Now.Subtract(firstStartTime).TotalSeconds));
        }

        /// <summary>
        /// When the remote big screen exits, streams are replayed, but only while the panel is
        /// loaded.
        /// </summary>
        private void OnClientExited(object obj)
        {
            if (isLoaded)
            {
                ReLoadLastPlayBlocks();
            }
        }

        /// <summary>
        /// When the remote big screen becomes active, the local streams are closed temporarily, but
        /// only while the panel is loaded.
        /// </summary>
        private void OnClientActivateHandler(object obj)
        {
            if (isLoaded)
            {
                CloseTempView();
            }
        }
        /// <summary>
        /// Expects an object array whose element 1 parses as a block id, and passes the whole array
        /// on to that block. Fewer than two elements, or an id that does not parse, is ignored.
        /// </summary>
        private void CallBackMediaUrl(object pArgs)
        {
            ///根据传进来的索引在这里做事
            var objects = pArgs as object[];
            if (objects == null || objects.Count() < 2)
            {
                return;
            }
            var index = 0;
            if (int.TryParse(objects[1].ToString(), out index))
            { 
                this.GetPlayBlockItem(index).CallBackLiveMediaUrl(pArgs);
            }

        }

        /// <summary>
        /// Returns the panel items ordered by Id, in the shared buffer described on
        /// VlcPlayerPanelItems.
        /// </summary>
        public List<VlcPlayerPanelItem> GetVlcPlayerPanelItems()
        {
            VlcPlayerPanelItems.Clear();
            foreach (var item in _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.OrderBy(n => n.Id).ToArray())
            {
                VlcPlayerPanelItems.Add(item);
            }
            return VlcPlayerPanelItems;
        }

        /// <summary>
        /// Steps through the BlocksModeActionsDict keys in order and wraps at both ends. With 5
        /// keys and index 4, "next" gives 5, which wraps to 0; "previous" from 0 gives -1, which
        /// wraps to 4.
        /// </summary>
        public void SwitchBlocksMode(bool isNext)
        {

            index += isNext ? 1 : -1;
            int[] modeKeys = _multiVlcPlayersLayer.MultiBlocksTool.BlocksModeActionsDict.Keys.ToArray();
            if (index < 0)
            {
                index = modeKeys.Length - 1;
            }
            if (index>= modeKeys.Count())
            {
                index = 0;
            }
            int l_Mode = modeKeys[index];
            this.SwitchMode(l_Mode, true);

        }

        //是否正响应视频标题栏上面的双击事件
        public bool isDbClick = false;
        /// <summary>
        /// Switches both grids to toMode and makes sure view models exist for blocks 0 to toMode-1.
        /// It then fixes resolution and selection, raises ModeChanged, and refreshes the block
        /// menus.
        /// </summary>
        public void SwitchMode(int toMode, bool IsAutoUpdateResolution = true)
        {
            isDbClick = false;

            // Single-block mode always shows block 0, so the selection moves there first.
            if (toMode == (int)BlockMode.OneBlocksMode)
            {
                MultiBlocksGridTool.SelectedId = 0;
            }
            // Read before the grids switch, because Mode reports the layer's new mode once it has
            // switched.
            var fromMode = this.Mode;

            this._multiVlcPlayersHost.MultiBlocksTool.SwitchMode(toMode);
            this._multiVlcPlayersLayer.MultiBlocksTool.SwitchMode(toMode);

            Dispatcher.Yield(DispatcherPriority.Normal);

            //初始化相应的VLC控件对象,将VlcPlayerCtr的init方法放在MultiLivePlayersCtr的get里面，减轻同一和调用等待时间，加快切换
            for (int i = 0; i < toMode; i++)
            {
                this.GetPlayBlockItem(i);
            }

            if (IsAutoUpdateResolution)
            {
                // The resolution change runs on a task, and UpdateResolution also fixes the
                // selection when it finishes. The else branch therefore fixes the selection only
                // when no resolution update is requested.
                AsyncExecuteHelper.CreateTask("动态处理视频分辨率逻辑", () =>
                {
                    UpdateResolution(fromMode, toMode);
                });

            }
            else
            {
                // A selection beyond the new block count cannot be shown. Outside single-block
                // mode it falls back to FirstBlockSelected; otherwise the current id is kept.
                if (MultiBlocksGridTool.SelectedId >= toMode)
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(this.Mode == (int)BlockMode.OneBlocksMode ? MultiBlocksGridTool.SelectedId : (int)SelectedBlocksEnum.FirstBlockSelected);
                }
                else
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);
                }
            }


            ModeChanged?.Invoke(fromMode, toMode);

            UpdateBlockAfterModeChanged();

            // Puts index back in line with the mode that is now active, so the next
            // SwitchBlocksMode call steps from the correct key.
            var modesArray = _multiVlcPlayersLayer.MultiBlocksTool.BlocksModeActionsDict.Keys.ToArray();
            for (int i = 0; i < modesArray.Length; i++)
            {
                if (toMode == modesArray[i])
                {
                    index = i;
                    break;
                }

            }
        }

        /// <summary>
        /// Reinitialises every cached block. The 36- and 25-block layouts disable the preset
        /// context menu on every block and turn off the main window's HD/SD option. Other layouts
        /// re-enable the HD/SD menu for blocks that allow it and turn the option back on.
        /// </summary>
        private void UpdateBlockAfterModeChanged()
        {
            var curMode = this.Mode;
            for (int i = 0; i < VlcPlayerBlockItems.Count; i++)
            {
                VlcPlayerBlockItems[i].InitControl();
            }

            if (Mode == (int)BlockMode.ThirtySixBlocksMode || Mode == (int)BlockMode.TwentyFiveBlocksMode)
            {
                foreach (var item in VlcPlayerBlockItems)
                {
                    //关闭云台预置点
                    item.LayerItem.UpdateContextMenuEnable((int)VlcPlayerContextMenuActionType.PreposeSite, false);
                }

                EventMgr.TriggerEvent(EventId.NotifyMainWindowEnableHDSD, false);
            }
            else
            {
                foreach (var item in VlcPlayerBlockItems)
                {
                    if (item.CanBeHDSDControl)
                    {
                        item.LayerItem.ResetHDSDMenuEnable();
                    }

                }
                EventMgr.TriggerEvent(EventId.NotifyMainWindowEnableHDSD, true);
            }
        }

        /// <summary>
        /// Always runs on the UI thread. It returns the cached view model for id, or else creates
        /// and caches one from the panel and layer items that share that id. If either item is
        /// missing, it returns null and caches nothing.
        /// </summary>
        public VlcPlayerBlockItemVM GetPlayBlockItem(int id)
        {
            return this.Dispatcher.Invoke(() =>
            {
                var selectedBlockaItem = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == id);
                if (selectedBlockaItem != null)
                {
                    return selectedBlockaItem;
                }
                var panelItem = _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
                if (panelItem == null)
                {
                    return null;
                }
                var layerItem = _multiVlcPlayersLayer.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
                if (layerItem == null)
                {
                    return null;
                }
                var vlcPlayerBlockItem = new VlcPlayerBlockItemVM(panelItem, layerItem);
                VlcPlayerBlockItems.Add(vlcPlayerBlockItem);
                return vlcPlayerBlockItem;
            });
        }

        /// <summary>
        /// Chooses the block that the next played device should go to. First it looks for the
        /// lowest-ordered block below Mode with no uid. Failing that, it takes the selected block
        /// if that block is empty, being viewed, or in one of the listed non-playing states.
        /// Otherwise it takes the selected id, or Mode-1 when the selection is out of range.
        /// </summary>
        public VlcPlayerBlockItemVM GetNextPlayBlockItem()
        {
            return this.Dispatcher.Invoke(() =>
            {
                var i = 0;
                // Rewrites BlockItemList in place so it is sorted by Id; FirstOrDefault below then
                // finds the lowest free id. For example, ids [2,0,1,3] become [0,1,2,3].
                foreach (var item in _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.OrderBy(n => n.Id).ToArray())
                {
                    _multiVlcPlayersHost.MultiBlocksTool.BlockItemList[i] = item;
                    i++;
                }

                //查找列表中下一个还没有输入设备码的VLC播放控件
                VlcPlayerPanelItem notInputDeviceVlcItem = null;
                //获取还可以添加设备的索引
                notInputDeviceVlcItem = _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id < this.Mode && string.IsNullOrWhiteSpace(this.GetPlayBlockItem(p.Id)?.PlayInfo?.uid));
                if (notInputDeviceVlcItem != null)
                {
                    return this.GetPlayBlockItem(notInputDeviceVlcItem.Id);
                }

                //查看本次双击播放是不是设置在下一个等待区域的
                var curId = MultiBlocksGridTool.SelectedId;
                VlcPlayerPanelItem toChangeDeviceVlcItem = _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == curId);
                var curPlayBlockItem = toChangeDeviceVlcItem == null ? null : this.GetPlayBlockItem(toChangeDeviceVlcItem.Id);
                if (toChangeDeviceVlcItem != null)
                {
                    if (ViewingItemId != -1 || string.IsNullOrWhiteSpace(curPlayBlockItem?.PlayInfo?.uid) || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.CanNotPlay || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.DisConnected || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.OffLine || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.ConnectedFail || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.AccessLimited || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.TokenNotValid || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.UnOpen || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.CameraIsDormant || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.Stop || toChangeDeviceVlcItem.PlayerStateType == PlayerStateTypeEnum.CanBePlayed)
                    {
                        return curPlayBlockItem;
                    }
                }

                //没有可以放置播放控件对象的索引
                //判断原本双击区域是否是正在显示当前有设备的区域
                int c_NextIndex = this.Mode - 1;
                // Example: in four-block mode with all blocks busy, SelectedId 1 returns block 1,
                // while SelectedId 7 or -1 returns block 3.
                if (curId > -1 && curId < this.Mode)
                {
                    c_NextIndex = curId;
                }

                return this.GetPlayBlockItem(c_NextIndex);
            });

        }

        /// <summary>
        /// Returns cached view models in BlockItemList order. Panel items whose view model has not
        /// been created yet are skipped and not created here.
        /// </summary>
        public List<VlcPlayerBlockItemVM> GetAllPlayBlocks()
        {
            var blockItems = new List<VlcPlayerBlockItemVM>();
            var panelItems = _multiVlcPlayersHost.MultiBlocksTool.BlockItemList.ToArray();
            for (int i = 0; i < panelItems.Length; i++)
            {
                var panelItem = panelItems[i];
                var blockItem = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == panelItem.Id);
                if (blockItem != null)
                {
                    blockItems.Add(blockItem);
                }
            }
            return blockItems;
        }

        /// <summary>
        /// Does nothing while PreviewLivePlayFullScreenWindow is open. Otherwise it announces the
        /// full-screen change, shows the Esc tip, and passes CheckToHideTips to MessageTips so the
        /// tip can be hidden again.
        /// </summary>
        public void SwitchFullScreen(bool isFullScreen)
        {
            if (PreviewLivePlayFullScreenWindow.Current != null)
            {
                return;
            }
            //触发是否能执行搜索操作事件
            EventMgr.TriggerEvent(EventId.ToMulitLivingFullScreen, isFullScreen);

            MultiLivePlayersCtr.Current.SwitchEscTips(isFullScreen);
            CyveNo.ViewModels.MessageBox_Ext.MessageTips(CheckToHideTips);
        }

        /// <summary>
        /// A null isShow is passed to the layer unchanged.
        /// </summary>
        public void SwitchEscTips(bool?
 isShow = null)
        {
            _multiVlcPlayersLayer.SwitchEscTips(isShow);
        }

        /// <summary>
        /// A null isShow toggles the camera panel: it is shown if it is currently collapsed, and
        /// hidden otherwise. The other two control panels are always collapsed, so at most one
        /// panel is visible.
        /// </summary>
        public void ShowCameraPan(bool? isShow)
        {

            this.Dispatcher.Invoke(() =>
            {
                bool curShowStatus = _multiVlcPlayersLayer.grCameraPan.Visibility == System.Windows.Visibility.Collapsed;
                if (isShow != null)
                {
                    curShowStatus = (bool)isShow;
                }

                // Refreshes the enabled state and tooltip from the selected block before the panel
                // appears.
                this.ShowCameraPanErrorTips(null);

                this._multiVlcPlayersLayer.grFocusZoomPan.Visibility = System.Windows.Visibility.Collapsed;
                this._multiVlcPlayersLayer.grCameraPan.Visibility = curShowStatus ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                this._multiVlcPlayersLayer.grFocusZoomAndCameraPan.Visibility = System.Windows.Visibility.Collapsed;
            });

        }
        /// <summary>
        /// Grays out both camera-pan controls (opacity 0.5) and shows the tooltip when the selected
        /// block can't be camera-controlled. A non-null isShow overrides that check. It does not
        /// marshal to the UI thread itself; ShowCameraPan calls it from inside its
        /// Dispatcher.Invoke.
        /// </summary>
        public void ShowCameraPanErrorTips(bool? isShow = null)
        {

            bool isSelectedError = !this.GetPlayBlockItem(MultiBlocksGridTool.SelectedId).CanBeCameraPanControl;
            if (isShow != null)
            {
                isSelectedError = (bool)isShow;

            }
            this._multiVlcPlayersLayer.multCameraPan.IsEnabled = !isSelectedError;
            this._multiVlcPlayersLayer.multCameraPan.Opacity = isSelectedError ? 0.5 : 1;
            this._multiVlcPlayersLayer.grCameraPanToolTip.Visibility = isSelectedError ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            this._multiVlcPlayersLayer.eightMultCameraPan.IsEnabled = !isSelectedError;
            this._multiVlcPlayersLayer.eightMultCameraPan.Opacity = isSelectedError ? 0.5 : 1;
        }

        /// <summary>
        /// Works like ShowCameraPan for the focus/zoom panel: null toggles, and the camera and
        /// combined panels are collapsed.
        /// </summary>
        public void ShowFocusZoomPan(bool? isShow)
        {

            this.Dispatcher.Invoke(() =>
            {
                bool curShowStatus = this._multiVlcPlayersLayer.grFocusZoomPan.Visibility == System.Windows.Visibility.Collapsed;
                if (isShow != null)
                {
                    curShowStatus = (bool)isShow;
                }

                ShowFocusZoomPanErrorTips(null);

                this._multiVlcPlayersLayer.grCameraPan.Visibility = System.Windows.Visibility.Collapsed;
                this._multiVlcPlayersLayer.grFocusZoomAndCameraPan.Visibility = System.Windows.Visibility.Collapsed;
                this._multiVlcPlayersLayer.grFocusZoomPan.Visibility = curShowStatus ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            });

        }

        /// <summary>
        /// Works like ShowCameraPan for the combined focus/zoom and camera panel.
        /// </summary>
        public void ShowFocusZoomAndPtzPan(bool? isShow)
        {

            this.Dispatcher.Invoke(() =>
            {
                bool curShowStatus = this._multiVlcPlayersLayer.grFocusZoomAndCameraPan.Visibility == System.Windows.Visibility.Collapsed;
                if (isShow != null)
                {
                    curShowStatus = (bool)isShow;
                }

                ShowFocusZoomAndPtzPanErrorTips(null);

                this._multiVlcPlayersLayer.grCameraPan.Visibility = System.Windows.Visibility.Collapsed;
                this._multiVlcPlayersLayer.grFocusZoomPan.Visibility = System.Windows.Visibility.Collapsed;
                this._multiVlcPlayersLayer.grFocusZoomAndCameraPan.Visibility = curShowStatus ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            });

        }
        /// <summary>
        /// Only the enabled state and tooltip change here; unlike the camera-pan version, opacity
        /// is not touched.
        /// </summary>
        public void ShowFocusZoomPanErrorTips(bool? isShow = null)
        {
            this.Dispatcher.Invoke(() =>
            {
                bool isSelectedError = !this.GetPlayBlockItem(MultiBlocksGridTool.SelectedId).CanBeFocusZoomPanControl;
                if (isShow != null)
                {
                    isSelectedError = (bool)isShow;

                }
                this._multiVlcPlayersLayer.multFocusZoomPan.IsEnabled = !isSelectedError;
                this._multiVlcPlayersLayer.grFocusZoomPanToolTip.Visibility = isSelectedError ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            });

        }

        /// <summary>
        /// For the combined panel, whether it is disabled depends on CanBeFocusZoomPanControl, and
        /// only multFocusZoomPan2 and its tooltip change.
        /// </summary>
        public void ShowFocusZoomAndPtzPanErrorTips(bool? isShow = null)
        {
            this.Dispatcher.Invoke(() =>
            {
                bool isSelectedError = !this.GetPlayBlockItem(MultiBlocksGridTool.SelectedId).CanBeFocusZoomPanControl;
                if (isShow != null)
                {
                    isSelectedError = (bool)isShow;

                }
                this._multiVlcPlayersLayer.multFocusZoomPan2.IsEnabled = !isSelectedError;
                this._multiVlcPlayersLayer.grFocusZoomAndCameraPanToolTip.Visibility = isSelectedError ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            });

        }
        //关闭其他界面,点击退出程序的时候关闭程序
        public void CloseAll()
        {
            // Saves the current layout before closing. The saved data is the mode as viewCount
            // plus one entry per cached block that has PlayInfo, holding uid, name, control flag,
            // resolution and block id.
            List<VlcPlayerBlockItemVM> vlcPlayerPanelItems = MultiLivePlayersCtr.VlcPlayerBlockItems.ToList();

            PreViewModel preViewModel = new PreViewModel();
            preViewModel.viewCount = MultiLivePlayersCtr.Current.Mode;
            preViewModel.viewInfoList = new List<ViewModel>();
            foreach (var item in vlcPlayerPanelItems.ToArray())
            {
                if (item.PlayInfo != null)
                {
                    ViewModel viewModel = new ViewModel();
                    viewModel.uid = item.PlayInfo.uid;
                    viewModel.deviceName = item.PlayInfo.currentDevice;
                    viewModel.canDeviceCtrl = item.PlayInfo.deviceControlStatus;
                    viewModel.resolution = (ResolutionTypeEnum)item.PlayInfo.resolution;
                    viewModel.viewId = item.Id;
                    preViewModel.viewInfoList.Add(viewModel);
                }
            }

            //静默记录退出保存前四个播放的设备
            var preViewStr =DrareTra.Helpers.XXTeaHelper.Encrypt(JsonConvert.SerializeObject(preViewModel), NetConfig.appsecret);
            var iniDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "CyveNo" + "\\" + "PreViewInfo";
            if (!Directory.Exists(iniDir))
            {
                Directory.CreateDirectory(iniDir);
            }
            // One ini file per login mobileName, written to section "Info", key "curInfo"; each
            // exit overwrites the previous value.
            DrareTra.Helpers.IniHelper iniHelper = new DrareTra.Helpers.IniHelper(iniDir + "\\" + RunDataMgr.login.mobileName + ".ini");
            iniHelper.IniWriteValue("Info", "curInfo", preViewStr);

            // Only blocks with a device uid are closed. The static cache is then emptied, so the
            // next GetPlayBlockItem call creates fresh view models.
            foreach (var item in MultiLivePlayersCtr.VlcPlayerBlockItems.ToArray())
            {
                if (!string.IsNullOrWhiteSpace(item?.PlayInfo?.uid))
                {
                    item.CloseView();
                }
            }
            VlcPlayerBlockItems.Clear();

            foreach (var item in MultiLivePlayersCtr.VlcPlayerBlockItems.ToArray())
            {
                if (!string.IsNullOrWhiteSpace(item?.PlayInfo?.uid))
                {
                    item.m_ReconnectTimer.Dispose();
                }
            }
        }
        /// <summary>
        /// Set by ReLoadLastPlayBlocks so that the entry animation plays only on the first load.
        /// </summary>
        private bool _hadLoad = false;

        /// <summary>
        /// Leaving the page clears isLoaded first, so the big-screen handlers stop acting until the
        /// next Loaded event.
        /// </summary>
        private void _multiVlcPlayersHost_Unloaded(object sender, RoutedEventArgs e)
        {
            isLoaded = false;
            CloseTempView();
        }

        /// <summary>
        /// Marks every cached block as unloaded and closes playing blocks with CloseViewTemp(true).
        /// The view models and their PlayInfo stay in the cache, which lets ReLoadLastPlayBlocks
        /// replay the same devices at the same ids.
        /// </summary>
        private void CloseTempView()
        {
            var blocksLog = "";

            foreach (var item in this.GetAllPlayBlocks().ToArray())
            {
                //离开实时视频界面实时记录下当前播放的vlc播放控件，这样再进入当前页面的时候，自动加载播放这些vlc控件
                item.unload = true;
                blocksLog += "设备码：【" + item.PlayInfo?.uid + "】id【" + item.Id + "】  ";
                if (item.PlayInfo != null && !string.IsNullOrWhiteSpace(item.PlayInfo.uid))
                {
                    item.CloseViewTemp(true);
                }
            }

            LogHelper.WriteLog("离开实时视频页面，记录正在播放的设备及索引：" + blocksLog, LogType.DEBUG);

        }

        /// <summary>
        /// True between the panel's Loaded and Unloaded events; OnClientExited and
        /// OnClientActivateHandler act only while it is true.
        /// </summary>
        bool isLoaded = false;

        /// <summary>
        /// async void because it is an event handler, so an exception from the reload is not
        /// returned to any caller.
        /// </summary>
        private async void _multiVlcPlayersHost_Loaded(object sender, RoutedEventArgs e)
        {
            isLoaded = true;
            await ReLoadLastPlayBlocks();

        }

        /// <summary>
        /// 更新动态变化的分辨率
        /// </summary>
        /// <param name="fromMode"></param>
        /// <param name="toMode"></param>
        async private void UpdateResolution(int fromMode, int toMode)
        {
            // Layouts of 12, 16, 25 or 36 blocks set the default to BD and reopen every block with
            // PlayInfo that is not already BD. Other layouts set the default to HD and walk ids 0,
            // 1, 2 and so on. Each non-HD block is set to HD, but only blocks below toMode are
            // reopened.
            try
            {
                //暂时优化降级处理
                if (toMode == (int)BlockMode.TwelveBlocksMode || toMode == (int)BlockMode.SixteenBlocksMode || toMode == (int)BlockMode.ThirtySixBlocksMode || toMode == (int)BlockMode.TwentyFiveBlocksMode)
                {
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;

                    ResolutionTypeEnum resolutionType = ResolutionTypeEnum.BD;
                    // The loop works on a copy, because OpenDevice may run while the cached list
                    // changes.
                    foreach (var item in VlcPlayerBlockItems.ToArray())
                    {
                        if (item.PlayInfo != null && item.PlayInfo.resolution != (int)resolutionType)
                        {
                            item.PlayInfo.resolution = (int)resolutionType;
                            item.PlayInfo.index = item.Id;
                            item.FirstClick = true;
                            LivePlayHelper.GetInstance().OpenDevice(item.PlayInfo, false);

                        }

                    }
                }
                else
                {
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.HD;
                    // The walk stops at the first missing id. For example, with cached ids 0, 1
                    // and 3 it handles 0 and 1 and never reaches 3.
                    for (int i = 0; i < VlcPlayerBlockItems.Count; i++)
                    {
                        var vlcPlayerBlockItem = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == i);
                        if (vlcPlayerBlockItem == null)
                        {
                            break;
                        }


                        var curResolutionType = (int)ResolutionTypeEnum.HD;
                        if (vlcPlayerBlockItem.PlayInfo != null && vlcPlayerBlockItem.PlayInfo.resolution != curResolutionType)
                        {
                            if (vlcPlayerBlockItem.PlayInfo != null && vlcPlayerBlockItem.PlayInfo.resolution != curResolutionType && vlcPlayerBlockItem.PlayInfo.resolution != (int)ResolutionTypeEnum.HD)
                            {
                                //非FD的优化处理
                                vlcPlayerBlockItem.PlayInfo.resolution = curResolutionType;

                                // For example, going from 16 to 4 blocks marks a non-HD block 6 as
                                // HD without reopening it; block 2 is reopened at once.
                                if (i < toMode)
                                {
                                    vlcPlayerBlockItem.PlayInfo.index = vlcPlayerBlockItem.Id;
                                    vlcPlayerBlockItem.FirstClick = true;
                                    LivePlayHelper.GetInstance().OpenDevice(vlcPlayerBlockItem.PlayInfo, false);
                                }
                            }
                        }
                    }
                }

                // Same selection fallback as in SwitchMode, run here after the resolution work.
                if (MultiBlocksGridTool.SelectedId >= toMode)
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(this.Mode == (int)BlockMode.OneBlocksMode ? MultiBlocksGridTool.SelectedId : (int)SelectedBlocksEnum.FirstBlockSelected);
                }
                else
                {
                    MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);
                }



            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("处理更新动态变化分辨率逻辑" + ex.Message + ex.StackTrace, LogType.ERROR);
            }


        }

        /// <summary>
        /// Waits about 2.1 seconds, then hides the Esc tip on the UI thread. The loop runs once,
        /// because delayCount starts at 1.
        /// </summary>
        private void CheckToHideTips()
        {
            Thread.Sleep(100);
            int delayCount = 1;
            while (delayCount > 0)
            {
                delayCount--;
                Thread.Sleep(2000);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("实时视频全屏弹窗提示", () =>
            {
                MultiLivePlayersCtr.Current.SwitchEscTips(false);
            });

        }
        /// <summary>
        /// Closes every cached block that has a uid but keeps the view models in the cache.
        /// </summary>
        private void DeviceMgr_DeviceTreeCleared()
        {
            foreach (var item in VlcPlayerBlockItems.ToArray())
            {
                if (!string.IsNullOrWhiteSpace(item?.PlayInfo?.uid))
                {
                    item.CloseView();
                }
            }
        }

        // members carried over from MultiLivePlayersCtr.2.xaml.cs, a repeat of this class left out of the build

        /// <summary>
        /// 恢复控制
        /// </summary>
        public void ResumeCtl(int blockId = -1)
        {
            // Resumes control on the panel whose Id equals blockId, passing false. With the
            // default -1, the first panel in list order matches, gets true, and the loop stops.
            var panels = this._multiVlcPlayersHost.MultiBlocksTool.BlockItemList.ToArray();
            foreach (var panelItem in panels)
            {
                if (panelItem.Id == blockId || blockId == -1)
                {
                    panelItem.ResumeCtl(blockId == -1 ? true : false);
                    break;
                }
            }
        }
    }
}
