/*
 * Backs the cascade device tree views. It holds two observable trees of CameraItemVM nodes, chosen
 * by treeType "1" (CameraItemCollection) or "2" (CameraItemCusDeviceTree), plus the current
 * selection. Clicks and context-menu actions on nodes become live play, playback, map location or
 * group requests, mostly by raising EventMgr events or calling shared managers such as RunDataMgr,
 * MultiLivePlayersCtr and SquaredAction. Device nodes (TreeNodeType 3) are played or located,
 * other nodes are expanded, and ExpandTree and SearchDeviceTree walk the trees recursively. The
 * static fields are shared by every subclass instance.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using CyveNo.Actions;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Views.MultiLivePlay;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.SettingPage;
using CyveNo.Views.TipWindow;

namespace CyveNo.Views.CascadeTreeView.Vms
{
    public abstract class ListVMAbstract : ViewModelBase
    {
        /// <summary>
        /// Static, so one value is shared by all tree view models; ExpandOrPlayNode stamps
        /// m_doubleClickTime on each accepted double-click, and the other three are not written in
        /// this class.
        /// </summary>
        public static DateTime m_doubleClickTime = new DateTime();
        public static DateTime m_requestDataTime = new DateTime();
        public static DateTime m_responDataTime = new DateTime();
        public static DateTime m_endTime = new DateTime();
        /// <summary>
        /// Root nodes of the treeType "1" tree, which ExpandTree and SearchDeviceTree walk for that
        /// tree type.
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// Root nodes of the treeType "2" tree, used the same way for treeType "2".
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraItemCusDeviceTree = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// Public backing field of SelectItem; writing it directly skips the change notification.
        /// </summary>
        public CameraItemVM _selectItem;

        /// <summary>
        /// 请求定位到当前树节点
        /// </summary>
        public static bool IsRequestBringIntoView { get; set; }

        public CommonBase MyBase
        {
            // Lazily fills base.MyBase from the CommonBase of the main window's MainWindowVM on
            // first read; if the data context is not a MainWindowVM it stays null and the next
            // read tries again.
            get { 
				if(base.MyBase == null)
				{
					base.MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
				}
				return base.MyBase;
			}
        }

        /// <summary>
        /// Subclasses fill the trees here; the rest of the behaviour is shared.
        /// </summary>
        public abstract void Init();
        /// <summary>
        /// Set by SelectNode and by playback double-clicks; most context-menu handlers below act on
        /// it only when it is not null.
        /// </summary>
        public CameraItemVM SelectItem
        {
            get { return _selectItem; }
            set
            {
                _selectItem = value;
                OnPropertyChanged(() => SelectItem);
            }
        }
        /// <summary>
        /// Replacing the whole collection raises a change notification; adding or removing nodes is
        /// reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraItemCollection
        {
            get { return _cameraItemCollection; }
            set
            {
                _cameraItemCollection = value;
                OnPropertyChanged(() => CameraItemCollection);
            }
        }

        public ObservableCollection<CameraItemVM> CameraItemCusDeviceTree
        {
            get { return _cameraItemCusDeviceTree; }
            set
            {
                _cameraItemCusDeviceTree = value;
                OnPropertyChanged(() => CameraItemCusDeviceTree);
            }
        }

        /// <summary>
        /// Callbacks that scroll a view to a node; SelectNode calls each one, in list order, with
        /// the newly selected node.
        /// </summary>
        public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();

        public void Destroy()
        {

        }

        /// <summary>
        /// 展开节点。或者播放云台视频
        /// </summary>
        /// <param name="SelectedValue">选中的节点</param>
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            // Null input and node types 99 and 100 are rejected before the timestamp or log entry
            // is written.
            if (SelectedValue == null) return;
            if (SelectedValue.TreeNodeType == 99 || SelectedValue.TreeNodeType == 100) return;
            m_doubleClickTime = DateTime.Now;
            LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectedValue.DisplayName), LogType.Info);
            // Device nodes are played rather than expanded, and only when no patrol is running and
            // the device is not disabled.
            if (SelectedValue.TreeNodeType == 3)
            {
                if (LivePatrol.IsPlayPatroling)
                {
                    MessageBox_Ext.Show("正在轮巡中，请先停止轮巡！");
                    return;
                }
                EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);//连接地图
                DateTime dt = DateTime.Now;
                // Resets the cloud video date to today in yyyyMMdd form, so later cloud video
                // lookups start from the current day.
                RunDataMgr.CurrentCloudVideoDate = dt.ToString("yyyyMMdd");
                // A device with isDisable 1 is not played; the tip built from
                // RunDataMgr.convergeNum is shown asynchronously on the UI thread instead.
                if (SelectedValue.isDisable == 1)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查视频汇聚路数提示", () =>
                    {
                        var tip = new CheckDeviceCountTip(RunDataMgr.convergeNum);
                        tip.ShowDialog();
                    });
                    return;
                }
                // The page on show picks the action: preview opens live video and records the
                // device code and name, playback selects the node and raises cloud search and
                // cloud play; any other page, or a null MyBase, does nothing more.
                switch (MyBase?.CurrentPage)
                {
                    case "PreViewCtl":
                        TalleViaLogHelper.actionType = 1;
                        OpenDevice(SelectedValue);
                        RunDataMgr.CurrentDeviceCode = SelectedValue.id;
                        RunDataMgr.CurrentDeviceName = SelectedValue.DisplayName;
                        break;
                    case "PlayBackCtl":
                        TalleViaLogHelper.actionType = 2;
                        SelectItem = SelectedValue;
                        PlaybackDevice(SelectedValue);
                        EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudPlay, SelectItem);
                        break;
                }
            }
            else
            {
                // A node with no children is always forced open; otherwise its current IsExpand
                // value is written back unchanged before TreeViemItemExpanded runs with the node's
                // search flag.
                var newBoolvalue = SelectedValue.IsExpand;
                if (SelectedValue.Children.Count < 1)
                {
                    newBoolvalue = true;
                }
                SelectedValue.IsExpand = newBoolvalue;
                SelectedValue.TreeViemItemExpanded(SelectedValue.isSearchInfo);
                EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);//连接地图
            }
        }
        
        /// <summary>
        /// Single-click selection: only type 99 is skipped here, and selection, map notification
        /// and scroll callbacks run for every other node before the device-only handling.
        /// </summary>
        public void SelectNode(CameraItemVM SelectedValue, string treeType)
        {
            if (SelectedValue == null)
                return;
            if (SelectedValue.TreeNodeType == 99)
                return;
            SelectItem = SelectedValue;
            EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);//连接地图
            foreach (var action in ScrollToItemActions)
            {
                action(SelectedValue);
            }
            if (SelectedValue.TreeNodeType == 3)
            {
                DateTime dt = DateTime.Now;
                RunDataMgr.CurrentCloudVideoDate = dt.ToString("yyyyMMdd");
                switch (MyBase?.CurrentPage)
                {
                    case "PlayBackCtl":
                        PlaybackDevice(SelectedValue);
                        break;
                    case "ElectronicMapPage":
                        // On the map page treeType picks the lookup, "1" through
                        // CusDeviceMgr.GetDevice and "2" through GetCusDevice; any other value
                        // raises no locate event.
                        switch (treeType)
                        {
                            case "1":
                                EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode,CusDeviceMgr.GetDevice(SelectedValue.id));
                                break;
                            case "2":
                                EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode,CusDeviceMgr.GetCusDevice(SelectedValue.id));
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Looks up the current device item for the selection, then raises the cloud page event
        /// carrying the selected node itself.
        /// </summary>
        public void FindRecord(object sender, RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id,SelectItem.treeType);
                EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, SelectItem);
            }
        }

        /// <summary>
        /// Same steps as FindRecord, but raises the local-record variant of the cloud page event.
        /// </summary>
        public void FindLocalRecord(object sender, RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id, SelectItem.treeType);
                EventMgr.TriggerEvent(EventId.NotifyLocalRecordToCloudPageClick, SelectItem);
            }
        }

        /// <summary>
        /// The clicked menu item's header text is matched against group names, so the header must
        /// equal a groupName; any exception, including one from a missing match, is caught and
        /// logged.
        /// </summary>
        public void AddToGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                string groupName = (sender as System.Windows.Controls.MenuItem).Header.ToString();
                var Item = GroupDataMgr.GetAllMyGroupDataList().Where(t => t.Value.groupName == groupName).Select(t => t.Value).FirstOrDefault();
                var contentList = Item.myGroupDeviceModelList;
                // The device is already in the group, so no request is sent.
                if (contentList!=null && contentList.Count>0 && contentList.Where(t => t.deviceCode == SelectItem.id).Count() > 0)
                    return;
                Dictionary<string, string> header = new Dictionary<string, string>();
                // The edit request adds one device and removes none, shown by the empty
                // deleDeviceCode.
                header.Add("groupId", Item.groupId);
                header.Add("addDeviceCode", SelectItem.id);
                header.Add("deleDeviceCode", "");
                HttpMgr.SendPost(S_EditGroupDevice._ID, S_EditGroupDevice._URL, header, Array.Empty<object>());
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        public void DeviceCascadingPermission(object sender, RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                // Both dialogs are modal, so the tree is blocked until they close.
                DeviceCascadingPermissionWindow window = new DeviceCascadingPermissionWindow(SelectItem.id);
                window.ShowDialog();
            }
        }
        
        public void DeviceDetail(object sender, RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                DeviceDetailWindow window = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName, SelectItem.treeType);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// 双击节点，打开设备
        /// </summary>
        /// <param name="obj">选中的节点</param>
        public void OpenDevice(object obj)
        {
            // The argument must be a CameraItemVM; it is highlighted before being opened.
            CameraItemVM SelectedValue = obj as CameraItemVM;
            SelectedValue.IsHighlight = true;
            OpenCameras(SelectedValue);
        }

        /// <summary>
        /// 回放设备
        /// </summary>
        public void PlaybackDevice(CameraItemVM item)
        {
            // Playback only raises the cloud search event; whoever listens for it does the work.
            EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudSearch, item);
        }

        /// <summary>
        /// 一键播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FastPlay(object sender, RoutedEventArgs e)
        {
            // Plays the online, enabled children of the selected group in the multi-view grid.
            // Empty or unexpanded groups and groups with no online devices get a message; groups
            // whose online devices are all disabled get the convergence tip instead.
            if (SelectItem.Children == null || SelectItem.Children.Count < 1)
            {
                MessageBox_Ext.Show("分组未展开或没有设备");
                return;
            }

            List<CameraItemVM> DeviceList = SelectItem.Children.Where(t => t.onlineStatus == true).ToList();

            if (DeviceList.Count < 1)
            {
                MessageBox_Ext.Show("分组下没有在线设备");
                return;
            }

            DeviceList = SelectItem.Children.Where(t => t.onlineStatus == true && t.isDisable == 0).ToList();

            if(DeviceList.Count < 1)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查视频汇聚路数提示", () =>
                {
                    var tip = new CheckDeviceCountTip(RunDataMgr.convergeNum);
                    tip.ShowDialog();
                });
                return;
            }

            // Every play block is closed first, so the new devices fill the grid from block 0.
            foreach (var block in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
            {
                block.CloseView();
            }

            int playCount = DeviceList.Count;
            int capcity = MultiLivePlayersCtr.Current.Mode;
            // Cancels any fast play still running and stores a fresh token; the loop below keeps
            // its own copy, so a later FastPlay call stops this one.
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay?.Cancel();
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay = new CancellationTokenSource();
            var cancellationTokenSourceByFastPlay = MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay;

            // No more devices are started than the grid's Mode allows; e.g. 12 online devices with
            // Mode 9 plays the first 9.
            if (DeviceList.Count > capcity)
            {
                playCount = capcity;
            }


            var vm = PreviewLivePlayVM.GetInstance();
            List<LivePlayData> LivePlayDataList = new List<LivePlayData>();
            // Device i gets squaredIndex i, so it plays in block i; every entry uses playCode 1.
            for (int i = 0; i < playCount; i++)
            {
                var livePlayData = new LivePlayData();
                livePlayData.deviceItem = DeviceList[i];
                livePlayData.playCode = 1;
                livePlayData.squaredIndex = i;
                LivePlayDataList.Add(livePlayData);
            }
            // Starts the devices one by one in the background, checking cancellation before each.
            // Every fifth index after 0 (5, 10, 15…) first pauses 3000 ms when more than 9 devices
            // are queued, else 100 ms, and is not waited on. Every other index sleeps 100 ms,
            // starts, then waits for its block to reach Playing. E.g. with 16 devices, blocks 5,
            // 10 and 15 each follow a three-second pause.
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("快速播放设备操作", async () =>
            {
                for (int i = 0; i < LivePlayDataList.Count; i++)
                {
                    if (cancellationTokenSourceByFastPlay.IsCancellationRequested)
                    {
                        break;
                    }
                    if (i !=0 && i % 5 == 0)
                    {
                        if (playCount > 9)
                        {
                            Thread.Sleep(3000);
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }

                        if (cancellationTokenSourceByFastPlay.IsCancellationRequested)
                        {
                            break;
                        }

                        var st1 = DateTime.Now;
                        await vm.HandleNotifyFastPlay(LivePlayDataList[i]);
                        Console.WriteLine($"HandleNotifyFastPlay执行耗时:{DateTime.Now.Subtract(st1).TotalMilliseconds} ms");
                    }
                    else
                    {
                        Thread.Sleep(100);
                        var st1 = DateTime.Now;
                        await vm.HandleNotifyFastPlay(LivePlayDataList[i]);
                        Console.WriteLine($"HandleNotifyFastPlay执行耗时:{DateTime.Now.Subtract(st1).TotalMilliseconds} ms");
                        var currentPlayer = vm.PreviewCtl.multiLivePlayersCtr.GetPlayBlockItem(i);

                        if (currentPlayer != null)
                        {
                            // Waiting only makes sense when the block actually received a device
                            // uid.
                            if (!string.IsNullOrWhiteSpace(currentPlayer.PlayInfo?.uid))     //如果有播放的设备，则等待其开始播放;防止视频过快导致部分信息无法实时刷新
                            {
                                // index starts at 1 and the loop breaks once it passes 100, so the
                                // wait is about 100 sleeps of 10 ms, roughly one second, unless
                                // playback starts or cancellation arrives sooner.
                                var index = 1;
                                while (currentPlayer.m_lastPlayerState < VlcPlayerBlockItemVM.PlayerState.Playing)
                                {
                                    Thread.Sleep(10);
                                    index++;
                                    if (index > 100)
                                    {
                                        break;
                                    }
                                    if (cancellationTokenSourceByFastPlay.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        Console.WriteLine($"HandleNotifyFastPlay累计执行耗时:{DateTime.Now.Subtract(st1).TotalMilliseconds} ms");
                    }
                }
            }, 0);
        }

        /// <summary>
        /// Both handlers resolve the selection through GetCurrentDeviceItem and send that result,
        /// not the tree node, with the event.
        /// </summary>
        public void FindLive(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null) return;
            var item = DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id,SelectItem.treeType);
            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, item);
        }
        public void MotifyPoint(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null) return;
            var item = DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id,SelectItem.treeType);
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageModifyPoint, item);
        }
        #region 打开摄像头
        /// <summary>
        /// 打开设备
        /// </summary>
        /// <param name="item"></param>
        protected void OpenCameras(CameraItemVM item)
        {
            // Without MyBase nothing is opened.
            if (MyBase == null)
            {
                return;
            }
            // Each open gets a new GUID as userName, reused below as the log id and, without
            // dashes, as reqId; uid carries the device code.
            UserInfor user = new UserInfor();
            user.userName = Guid.NewGuid().ToString();
            user.uid = item.id;
            user.currentDevice = item.DisplayName;
            user.treeType = item.treeType;
            user.onlineStatus = item.onlineStatus;
            user.cloudStatus = item.cloudStatus;
            // PTZ, focus and zoom rights come from DeviceTreeFunction per device and tree type.
            user.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType);
            user.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(item.id, item.treeType);
            user.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(item.id, item.treeType);
            user.deviceSource = item.deviceSource.ToString() ?? "";
            user.deviceBind = item.SourceTypeFlag != null ? Convert.ToInt32(item.SourceTypeFlag) : 0;
            user.fwVersion = item.fwVersion;
            // Outside a patrol, a device already playing in any block is not opened twice; the
            // message numbers windows from 1, so block Id 0 is shown as window 1.
            if (!LivePatrol.IsPlayPatroling)
            {
                if (MultiLivePlayersCtr.VlcPlayerBlockItems.ToList().FirstOrDefault(t => t.PlayInfo?.uid == user.uid) != null)
                {
                    var vm = MultiLivePlayersCtr.VlcPlayerBlockItems.ToList().FirstOrDefault(t => t.PlayInfo?.uid == user.uid);
                    Console.WriteLine($"设备【{user.currentDevice}】已在第{vm.Id + 1}-{user.uid}中打开");
                    if (vm.PlayInfo == null)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    MessageBox_Ext.Show($"设备【{user.currentDevice}】已在第{vm.Id + 1}视窗中打开");
                    return;
                }
            }

            // Builds the device-choice log record with a millisecond-style timestamp flag and log
            // format "1.5", serialized to JSON for TalleViaLogHelper.
            PlayInfoByTalleVia _chooseDevice = new PlayInfoByTalleVia()
            {
                id = user.userName,
                reqId = user.userName.Replace("-", ""),
                deviceCode = user.uid,
                deviceSource = user.deviceSource ?? "",
                operatorTime = DateTimeHelper.GetCurrentTimestamp(true),
                logVersion = "1.5"
            };

            TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "live_chooseDevice", _chooseDevice.deviceCode,
                        JsonHelper.JsonSerializerByObj(_chooseDevice));

            user.currentDevice = item.DisplayName;
            // Hands the filled UserInfor to the multi-play grid, which chooses the block.
            SquaredAction.UserToMultiPlay(user);
        }
        #endregion

        /// <summary>
        /// Expands every ancestor of a device so it becomes visible, recursing upward until a node
        /// with id "0" is reached. If CusDeviceMgr knows an organization entry for the code, the
        /// matching tree node is expanded and its id used for the next step; otherwise the node is
        /// found by search and its parentId is followed.
        /// </summary>
        protected void ExpandTree(string deviceCode, string treeType)
        {
            OrganizationDeviceItem organizationModel = CusDeviceMgr.GetOrganizationDeviceItemByDevice(deviceCode, treeType);
            if (organizationModel != null)
            {
                
                // treeType "1" works on CameraItemCollection and "2" on CameraItemCusDeviceTree;
                // other values expand nothing.
                switch (treeType)
                {
                    case "1":
                        var cvm = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationModel);
                        if (cvm != null)
                        {
                            cvm.IsExpand = true;
                            if (cvm.id != "0")
                            {
                                ExpandTree(cvm.id, treeType);
                            }
                            return;
                        }
                        break;
                    case "2":
                        CameraItemVM Cvm = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, organizationModel);
                        if (Cvm != null)
                        {
                            Cvm.IsExpand = true;
                            if (Cvm.id != "0")
                            {
                                ExpandTree(Cvm.id, treeType);
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (treeType)
                {
                    case "1":
                        var item = SearchDeviceTree(CameraItemCollection, deviceCode);

                        // A device node is expanded only when it has children.
                        if (item?.Children?.Count > 0)
                        {
                            item.IsExpand = true;
                        }

                        // A throwaway item carrying only the parent id is used as the lookup key
                        // for GetCurrentCameraItem.
                        OrganizationDeviceItem _model = new OrganizationDeviceItem();
                        if (item.parentId != null)
                        {
                            _model.id = item.parentId;
                            var cItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, _model);
                            if (cItem != null)
                            {
                                cItem.IsExpand = true;
                                Console.WriteLine(cItem.DisplayName);
                                if (cItem.id != "0")
                                {
                                    ExpandTree(cItem.id, treeType);
                                }
                            }
                        }

                        break;
                    case "2":
                        var Item = SearchDeviceTree(CameraItemCusDeviceTree, deviceCode);

                        if (Item?.Children?.Count > 0)
                        {
                            Item.IsExpand = true;
                        }

                        OrganizationDeviceItem _Model = new OrganizationDeviceItem();
                        if (Item.parentId != null)
                        {
                            _Model.id = Item.parentId;
                            var cItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, _Model);
                            if (cItem != null)
                            {
                                cItem.IsExpand = true;
                                Console.WriteLine(cItem.DisplayName);
                                if (cItem.id != "0")
                                {
                                    ExpandTree(cItem.id, treeType);
                                }
                            }
                        }

                        break;
                }
            }

        }

        #region 查找设备
        /// <summary>
        /// 查找设备
        /// </summary>
        /// <param name="treeViewModel"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, string id)
        {
            // Depth-first search by id through nodes and their children, skipping the children of
            // type 3 nodes. When nothing matches it returns a new empty CameraItemVM rather than
            // null, and the recursion treats a non-null id as a hit.
            CameraItemVM dabFind = new CameraItemVM();
            foreach (CameraItemVM vm in treeViewModel)
            {
                if (vm.id == id)
                {
                    dabFind = vm;
                    break;
                }
                else if (vm.TreeNodeType != 3 && vm.Children.Count() > 0)
                {
                    dabFind = SearchDeviceTree(vm.Children, id);
                    if (dabFind.id != null)
                    {
                        break;
                    }
                }
                
            }
            return dabFind;
        }

        /// <summary>
        /// Same walk, returning the first node whose IsPlaying equals the flag; because a
        /// sub-search result counts only when its id is not null, a match with a null id deeper
        /// down does not stop the search.
        /// </summary>
        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, bool isPlaying)
        {
            CameraItemVM dabFind = new CameraItemVM();
            foreach (CameraItemVM vm in treeViewModel)
            {
                if (vm.IsPlaying == isPlaying)
                {
                    dabFind = vm;
                    break;
                }
                else if (vm.TreeNodeType != 3 && vm.Children.Count() > 0)
                {
                    dabFind = SearchDeviceTree(vm.Children, isPlaying);
                    if (dabFind.id != null)
                    {
                        break;
                    }
                }

            }
            return dabFind;
        }

        #endregion

    }
}
