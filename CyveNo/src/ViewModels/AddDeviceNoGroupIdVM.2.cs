/*
 * Runs a dialog with two device trees: the left tree is built from region and device-list events
 * after a device-tree request, and ticked device nodes are cloned from it into the right-side
 * collection the caller supplies. A top-level dictionary arrives first; each root becomes a node,
 * and SetReginWithGroupDataList walks nested regions and device lists in the same UI call. Later
 * pages come through CallBackDeviceList, and m_watingDeviceData keeps GetNextPage from starting a
 * second request before the first returns. Checkbox events write into static dictionaries keyed by
 * parent id, so their entries outlive one dialog, and each event recomputes the parent's checked
 * and partial state. LoadExcute must run before any callback can arrive, and UnLoadExcute removes
 * the same listeners.
 */
namespace CyveNo.ViewModels
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Linq;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Input;
    using global::System.Windows.Shapes;
    using global::System.Windows.Threading;
    using IModelDataHandle.NetData.CloudEyes;
    using IModelDataHandle.NetData.AlroRen;
    using IModelDataHandle.ResponseModel;
    using DrareTra.Event;
    using DrareTra.Helpers;
    using CyveNo.Device;
    using CyveNo.Event;
    using CyveNo.Function;
    using CyveNo.Models;
    using CyveNo.Views;

    /// <summary>
    /// 添加设备非分组
    /// </summary>
    public class AddDeviceNoGroupIdVM : ViewModelBase
    {
        // 当前选中树中已经选中的项
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();
        /// <summary>
        /// Selections are keyed by the region or parent id. A region-level tick adds an empty list
        /// under its own id. A device tick appends to the list under its parent id.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// The right-side counterpart of the left dictionary. ReChooselDeviceCommand_Excute is the
        /// only place that clears it.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        public string m_groupId;
        /// <summary>
        /// Holds the last device insert queued by CallBackDeviceList. Its status is read while
        /// queuing and while waiting, so an aborted dispatcher stops both loops.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;
        /// <summary>
        /// This flag ensures only one page request is in flight at a time. GetNextPage sets it.
        /// Every exit path of CallBackDeviceList and the string branch of
        /// CallBackDeviceListOccurNetError reset it. If a future exit path skips the reset, "load
        /// more" stays blocked for the rest of the session.
        /// </summary>
        private bool m_watingDeviceData = false;

        /// <summary>
        /// Left-Tree
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraList_1
        {
            get
            {
                return _cameraList;
            }

            set
            {
                _cameraList = value;
                // Assigning a whole new collection raises the change event so the bound tree
                // rebinds. Edits made through Clear or Add on the existing instance rely on the
                // collection's own notifications.
                this.OnPropertyChanged(() => CameraList_1);
            }
        }

        /// <summary>
        /// Right-Tree
        /// </summary>
        public ObservableCollection<CameraItemVM> GroupData
        {
            get
            {
                return _groupData;
            }

            set
            {
                _groupData = value;
                // The constructor passes the caller's collection through this setter, so the right
                // tree and the caller share one instance. Every Add, Remove and Clear made here is
                // therefore visible to the caller without any copy back.
                this.OnPropertyChanged(() => GroupData);
            }
        }

        /// <summary>
        /// 添加设备到右侧列表命令
        /// </summary>
        public CommandBase AddDeviceCommand
        {
            get; set;
        }

        /// <summary>
        /// 删除右侧列表的设备
        /// </summary>
        public CommandBase DelDeviceCommand
        {
            get; set;
        }

        /// <summary>
        /// 重新选择
        /// </summary>
        public CommandBase ReChooseDeviceCommand
        {
            get; set;
        }

        /// <summary>
        /// 完成按钮
        /// </summary>
        public CommandBase DoneCommand
        {
            get; set;
        }

        /// <summary>
        /// Load and unload are a pair: LoadExcute registers the listeners and UnLoadExcute removes
        /// them, so the view has to fire both for each time the dialog is shown.
        /// </summary>
        public CommandBase LoadCommand
        {
            get; set;
        }

        public CommandBase UnloadCommand
        {
            get; set;
        }

        /// <summary>
        /// The dialog that DoneCommand and a successful group update close.
        /// </summary>
        private AddDeviceNoGroupIdCtrl window
        {
            get; set;
        }

        /// <summary>
        /// Both backing collections start empty, so the trees can bind before any callback arrives.
        /// The right one is replaced by the constructor argument at once.
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();
        private ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// The window argument is cast directly to AddDeviceNoGroupIdCtrl, so any other type throws
        /// here. The groupData collection is used as given, and InitRightTree later clears it in
        /// place.
        /// </summary>
        public AddDeviceNoGroupIdVM(object window, ObservableCollection<CameraItemVM> groupData)
        {
            this.window = (AddDeviceNoGroupIdCtrl)window;
            LoadCommand = new CommandBase(LoadExcute);
            UnloadCommand = new CommandBase(UnLoadExcute);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute);
            DoneCommand = new CommandBase(DoneCommand_Excute);
            GroupData = groupData;
        }

        /// <summary>
        /// Listeners are registered on load and must be matched one-for-one in UnLoadExcute.
        /// Otherwise a closed dialog would still react to tree and group events.
        /// </summary>
        private void LoadExcute(object obj)
        {
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList); // 顶级节点数据
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList); // 区域数据
            EventMgr.AddListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList); // 设备列表数据
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError); // 获取设备列表网络错误
            EventMgr.AddListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate); // 右侧树选择事件刷新
            EventMgr.AddListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate); // 添加设备左侧树选择事件
            EventMgr.AddListener(S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack); // 编辑播放分组 得到返回值
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData); // 播出器分组
            // This event only turns an existing "load more" child into a loading item; the page
            // itself arrives through the device-list event.
            EventMgr.AddListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices); // 更多设置为加载和
            // The tree request starts before the checkboxes are enabled. The region callbacks
            // arrive later through the event manager, not from this call.
            InitLeftTree();
            // The right tree is enabled without a node-type filter, so every node in it gets an
            // active checkbox.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
            // The "3" argument matches the TreeNodeType value this class treats as a device node.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, true, "3");
        }

        /// <summary>
        /// 初始化左侧树
        /// </summary>
        private void InitLeftTree()
        {
            // Only sends the request. The tree is built later, when the top-level region event
            // reaches CallBackTopReginWithGroupDataList.
            DeviceMgr.GetCloudRadioDeviceTree();
        }

        /// <summary>
        /// 初始化右侧树
        /// </summary>
        private void InitRightTree()
        {
            // Clears in place rather than assigning a new collection, so the caller's shared
            // collection is emptied as well.
            GroupData.Clear();
        }

        /// <summary>
        /// Mirrors every AddListener in LoadExcute and then disables the checkboxes on both trees.
        /// </summary>
        private void UnLoadExcute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList); // 顶级节点数据
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList); // 区域数据
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList); // 获取设备列表数据回调
            EventMgr.RemoveListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate); // 右侧树选择事件刷新
            EventMgr.RemoveListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate); // 添加设备左侧树选择事件
            EventMgr.RemoveListener(S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack); // 编辑播放分组 得到返回值
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError); // 获取设备列表网络错误
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData); // 播出器分组
            EventMgr.RemoveListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices); // 更多设置为加载和
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);
            // The left tree is disabled without the "3" filter used on load, so the call covers
            // every node type.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, false);
        }

        /// <summary>
        /// 递归获取区域、设备数据
        /// </summary>
        /// <param name="organizationDeviceItem"></param>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // The item stays locked while its subtree is walked. Each recursive call locks a child
            // while the parent's lock is still held; C# locks are reentrant on the same thread, so
            // the walk does not block itself.
            lock (organizationDeviceItem)
            {
                // 区域节点
                if (organizationDeviceItem.treeNodeType == 1 || (organizationDeviceItem.treeNodeType == 2 && organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0))
                {
                    // This is called directly rather than through the event manager, so the whole
                    // subtree is bound in a single pass when the top level arrives.
                    CallBackCloudRadioReginWithGroupDataList(organizationDeviceItem);
                }

                // A type-2 node that has both sub-regions and devices passes both tests. Example:
                // a type-2 node with 3 sub-regions and 4 devices gets its 3 region nodes bound
                // above and then its 4 devices bound here.
                if (organizationDeviceItem.treeNodeType == 2 && organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
                {
                    // 获取项目节点下的设备数据
                    CallBackDeviceList(organizationDeviceItem);
                }

                // Only type-1 nodes recurse. A type-2 node has its direct sub-regions bound by the
                // call above, but this walk does not go below them.
                if (organizationDeviceItem.hasChildren && organizationDeviceItem.treeNodeType == 1)
                {
                    if (organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                    {
                        foreach (OrganizationDeviceItem item in organizationDeviceItem.organizationDeviceModelListDict.Values)
                        {
                            // Recursion depth equals the region nesting depth, and every level
                            // runs inside the same UI call that started the walk.
                            SetReginWithGroupDataList(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回调主线程绑定区域节点数据
        /// </summary>
        /// <returns></returns>
        private void CallBackCloudRadioReginWithGroupDataList(object pArgs)
        {
            // The payload can come from the event manager or straight from
            // SetReginWithGroupDataList; both pass an OrganizationDeviceItem.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载天翼云播-业务树下级数据", () =>
            {
                // The matching left-tree node is found first. The new child nodes are attached
                // under it, so a missing parent means nothing is bound.
                CameraItemVM currentCameraItem = DeviceTreeFunction.GetCloudRadioCurrentCameraItem(CameraList_1, organizationDeviceItem);

                if (currentCameraItem != null)
                {
                    List<CameraItemVM> tempList = new List<CameraItemVM>();
                    foreach (CameraItemVM item in currentCameraItem.Children) // 去除下级  防止重复添加
                    {
                        // Children of any other node type are kept, so they survive the rebuild.
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99) // 去除设备当前节点重新加载  先去除目录下的区域和设备节点
                        {
                            // Old region, project and type-99 children are collected for removal,
                            // so the rebuild below does not add second copies of them.
                            tempList.Add(item);
                        }
                    }

                    // Removal runs in a second loop because changing Children while the first
                    // foreach enumerates it would throw InvalidOperationException.
                    foreach (var item in tempList)
                    {
                        currentCameraItem.Children.Remove(item);
                    }
                }
                else
                {
                    // With no parent node in the tree there is nowhere to attach the sub-regions,
                    // so the whole update is dropped.
                    return;
                }

                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    lock (this)
                    {
                        // groupVM holds only the nodes built in this call, so the statistics
                        // request at the end covers these children and not the whole left tree.
                        ObservableCollection<CameraItemVM> groupVM = new ObservableCollection<CameraItemVM>();

                        foreach (KeyValuePair<string, OrganizationDeviceItem> keyValues in organizationDeviceItem.organizationDeviceModelListDict)
                        {
                            OrganizationDeviceItem item = keyValues.Value;
                            CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatRegionNode(item, false, TreeViewArea.AddDeviceLeft);
                            // Set to 5, the same value passed to getRegionWithStatisticList below
                            // and given to every node this class creates.
                            cameraItemVM.aiAbilityType = 5;
                            if ((item.deviceModelList != null && item.deviceModelList.Count > 0) || (item.organizationDeviceModelListDict != null && item.organizationDeviceModelListDict.Count > 0))
                            {
                                // The node keeps its previous expanded state only if it has
                                // something to show. An empty node is always collapsed.
                                cameraItemVM.IsExpand = item.hasExpand;
                            }
                            else
                            {
                                cameraItemVM.IsExpand = false;
                            }

                            groupVM.Add(cameraItemVM);

                            // The result is reassigned because BindReginWithGroupDataList returns
                            // the collection. Assigning it raises the property-changed event for
                            // the left tree.
                            CameraList_1 = DeviceTreeFunction.BindReginWithGroupDataList(CameraList_1, cameraItemVM);
                        }

                        // One statistics request per parent, made after all of that parent's
                        // children are bound.
                        TreeDataManager.Instance().getRegionWithStatisticList(groupVM, 5);
                    }
                }
            });
        }

        /// <summary>
        /// 回调获取设备列表
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            // This lookup is null-checked, like the one in the network-error handler.
            if (pArgs is string)
            {
                // A string payload is a region id. The UI step drops that region's loading item,
                // so the spinner does not stay after the request ends.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    // 异常，将请求中的加载改为重试
                    string reginId = pArgs.ToString();
                    CameraItemVM currentCameraItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, reginId);
                    if (currentCameraItem != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(currentCameraItem.Children);
                    }
                });

                // The flag is cleared right away, before the queued UI work has run, so
                // GetNextPage may start a new request straight after.
                m_watingDeviceData = false;

                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem == null)
            {
                // Any payload that is neither a string nor an item also clears the flag, so paging
                // is not left blocked.
                m_watingDeviceData = false;
                return;
            }

            // pItem is set in the first delegate and read in the second. The code relies on the
            // helper running the second delegate only after the first has returned.
            CameraItemVM pItem = null;

            // Used only in the refresh branch, to strip device children before the new page goes
            // in.
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空天翼云播-业务树设备列表数据", () =>
            {
                // 直接清空原来请求到的数据
                if (organizationDeviceItem.NeedRefresh)
                {
                    // For a refresh, the old device children are removed one by one, so the tree
                    // is emptied before the new page is appended.
                    pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem);
                    if (pItem != null)
                    {
                        treeThreadHelper.RemoveDataOneByOne(pItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                    }
                }
                else
                {
                    // 第一页数据
                    pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }
                // On a first page, the parent is looked up through the first device's parentId
                // rather than through the item itself, so every device in the page is expected to
                // share that parent.
                return true;
            }, () =>
            {
                if (pItem == null)
                {
                    // No parent node found: nothing is queued and the flag is cleared so another
                    // page can be asked for.
                    m_watingDeviceData = false;
                    return;
                }

                // i counts inserts that have run; queued counts inserts that were queued and not
                // aborted. The loop below spins until the two match. Example: a page of 30 devices
                // queues 30 inserts, and the wait ends once i reaches 30. Because the spin blocks
                // the thread running this delegate, that thread cannot be the UI thread the
                // inserts run on.
                int i = 0;
                int queued = 0;
                foreach (Device.DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    // Each device is queued as its own ContextIdle operation, so input and
                    // rendering can run between inserts on a long page.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载天翼云播-业务树设备列表数据", () =>
                    {
                        try
                        {
                            // Device nodes here get aiAbilityType 5 and an enabled checkbox, the
                            // same as the region nodes in this tree.
                            CameraItemVM cameraItemTemp = TreeDataManager.Instance().CreatDeviceNode(item, false);
                            cameraItemTemp.aiAbilityType = 5;
                            cameraItemTemp.IsCheckBoxEnable = true;
                            // Each new device takes the parent's checked state, so a ticked region
                            // stays fully ticked as pages are added.
                            cameraItemTemp.IsChecked = pItem.IsChecked;
                            cameraItemTemp.treeViewArea = TreeViewArea.AddDeviceLeft;
                            // The result is reassigned because the bind helper returns the
                            // collection, and each assignment raises the left tree's change event.
                            CameraList_1 = DeviceTreeFunction.BindDeviceDataList(CameraList_1, cameraItemTemp);
                        }
                        finally
                        {
                            // The counter is raised in finally, so an insert that throws still
                            // counts and the wait below can end.
                            i++;
                        }
                    }, DispatcherPriority.ContextIdle);

                    // Stops queuing once the dispatcher reports the last operation as aborted.
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }

                    // An aborted operation never runs and so never raises i. The loop breaks
                    // before counting it, which keeps queued equal to the number of inserts that
                    // will really run.
                    queued++;
                }

                // 异步加载数据
                while (System.Threading.Volatile.Read(ref i) != queued && m_DispatcherOperation != null && m_DispatcherOperation.Status != DispatcherOperationStatus.Aborted)
                {
                }

                // 获取数据回调
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取天翼云播-设备列表数据回调", () =>
                {
                    // Runs at Background priority, which is lower than ContextIdle, so it executes
                    // after the queued inserts. It then either keeps a trailing "load more" item
                    // or removes the loading item.
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        DeviceTreeFunction.SetLoadingLast(pItem.Children, true);
                    }
                    else
                    {
                        DeviceTreeFunction.RemoveLoadingItem(pItem.Children);
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);

                // The flag is cleared once the final step is queued, not once it has run.
                m_watingDeviceData = false;
            });
        }

        /// <summary>
        /// 获取设备列表--无结果回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListOccurNetError(object pArgs)
        {
            // Only string payloads, which are region ids, are handled; any other payload leaves
            // the tree and the flag as they are.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("网络错误", () =>
                {
                    // 异常，将请求中的加载改为重试
                    string reginId = pArgs.ToString();
                    CameraItemVM currentCameraItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, reginId);
                    if (currentCameraItem != null)
                    {
                        DeviceTreeFunction.LoadAgain(currentCameraItem.Children);
                    }
                });

                // Clearing the flag lets a later GetNextPage send the request again after the user
                // picks retry.
                m_watingDeviceData = false;

                return;
            }
        }

        /// <summary>
        /// 回调获取播放分组下的设备列表
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            // A null payload is ignored. A non-null payload of another type becomes null through
            // the as-cast.
            if (pArgs == null)
            {
                return;
            }

            MyGroupItem myGroupItem = pArgs as MyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载播报分组设备数据", () =>
            {
                // Only the top level of the right tree is searched, matched on group id.
                CameraItemVM cameraItemVM = GroupData.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();
                if (cameraItemVM == null)
                {
                    return;
                }

                // Children are cleared first, so loading the same group again replaces its devices
                // rather than appending them.
                cameraItemVM.Children.Clear();
                cameraItemVM.HasChildren = myGroupItem.hasChildren;

                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (NetDataDeviceList item in myGroupItem.myGroupDeviceModelList)
                    {
                        // New device nodes copy the group node's checkbox enable state and its
                        // checked state.
                        CameraItemVM cameraItemTemp = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, false, cameraItemVM.IsCheckBoxEnable);
                        cameraItemTemp.IsChecked = cameraItemVM.IsChecked;
                        cameraItemTemp.treeViewArea = TreeViewArea.AddDeviceRight;
                        cameraItemVM.Children.Add(cameraItemTemp);
                    }
                }
            });
        }

        /// <summary>
        /// 回调获取播放分组下的设备列表
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadCloudRadioGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Same flow as CallBackLoadMyGroupDeviceData, but it reads the CloudRadioMyGroupItem
            // payload type.
            CloudRadioMyGroupItem myGroupItem = pArgs as CloudRadioMyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取播放分组下的设备列表数据回调", () =>
            {
                // SingleOrDefault throws if two groups share the same id.
                CameraItemVM cameraItemVM = GroupData.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();

                if (cameraItemVM == null)
                {
                    // This early return is the only path in the method that raises
                    // MainWindowLoading, passing false.
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                cameraItemVM.Children.Clear();
                cameraItemVM.HasChildren = myGroupItem.hasChildren;

                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (DeviceModel item in myGroupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM cameraItemTemp = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, TreeViewArea.AddDeviceRight);
                        // Checkboxes here are always enabled, whatever the group node's own enable
                        // state.
                        cameraItemTemp.IsCheckBoxEnable = true;
                        cameraItemTemp.IsChecked = cameraItemVM.IsChecked;
                        cameraItemVM.Children.Add(cameraItemTemp);
                    }

                    // The detail event is raised only when at least one device was added, and it
                    // carries the group node.
                    EventMgr.TriggerEvent(EventId.CloudRadioTreeToDetail, cameraItemVM);
                }
            });
        }

        /// <summary>
        /// 将查看更多节点设置为加载中
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Search-result nodes are ignored, so search output never changes the loading item in
            // this tree.
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }

            // The parent is looked up on the calling thread; only the edit of the loading item is
            // marshalled through the UI helper.
            CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem);
            if (pItem == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () =>
            {
                // Only the first child flagged for "load more" is changed. A null Children list
                // gives null, and the method then does nothing.
                CameraItemVM loadMoreItem = pItem.Children?.Where(t => t.IsShowLoadMore).FirstOrDefault();
                if (loadMoreItem != null)
                {
                    loadMoreItem.DisplayName = "加载中";
                    loadMoreItem.IsLoadingImgGif = true;
                }
            });
        }

        /// <summary>
        /// 编辑播放分组返回结果
        /// </summary>
        /// <param name="pArg"></param>
        private void OnUpdateMyGroupCallBack(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null", LogType.Error, "", "");
                return;
            }

            // The as-cast yields null for any other non-null type, and the next line would then
            // throw.
            S_MoveGroupDeviceInfo info = pArg as S_MoveGroupDeviceInfo;
            info.at = 3;
            TalleViaLogHelper.AddTalleViaLog(info, "70000", S_MoveGroupDeviceInfo._URL, "", "", null);
            // A non-zero code shows the network message and returns, so the dialog stays open and
            // no update is sent.
            if (info.code != 0)
            {
                NetDataCommon.ShowNetMsg(info);
                return;
            }

            // On success, the whole right collection goes to other listeners before the dialog
            // closes.
            EventMgr.TriggerEvent(EventId.SendCloudRadioGroupUpdateToMyGroup, GroupData);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭天翼云播-添加设备窗口", () =>
            {
                // Close is run through the UI helper because this callback is not known to arrive
                // on the UI thread.
                window.Close();
            });
        }

        /// <summary>
        /// 添加设备左侧树-点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // The sender is expected to be the left TreeView, and the handler works on its
            // selected value.
            TreeView treeView = sender as TreeView;
            CameraItemVM item = treeView.SelectedValue as CameraItemVM;
            if (item == null)
            {
                return;
            }

            // A node that already has children is left to the tree's normal expand handling.
            if (item.Children != null && item.Children.Count > 0)
            {
                return;
            }

            // 目录展开
            if (item.TreeNodeType != 3)
            {
                // Only non-device nodes with no children yet trigger a load. A double-click on a
                // device node does nothing.
                item.TreeViemItemExpanded(true);
                return;
            }
        }

        /// <summary>
        /// 添加设备右侧树-点击事件
        /// </summary>
        public void MyGroupItem_MouseDoubleClick()
        {
            // Only the first right-tree node is examined; the method takes no argument that names
            // the clicked node.
            CameraItemVM item = GroupData[0];
            if (item == null)
            {
                return;
            }

            // 目录展开
            if (item.TreeNodeType != 3)
            {
                // IsExpand is set before the load request, unlike the left-side double-click,
                // which only calls TreeViemItemExpanded.
                item.IsExpand = true;
                item.TreeViemItemExpanded(true);
                return;
            }
        }

        /// <summary>
        /// 左侧树CheckBox状态更新事件  把选中结果添加到字典集合
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLeftCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // A direct cast, so the event payload must be a CheckBoxParas.
            CheckBoxParas inputArgs = (CheckBoxParas)pArgs;

            // 操作的项是选中时
            if (inputArgs.isCheck)
            {
                //---2020.08.05 天翼云播
                if (inputArgs.treeViewType == 1 || inputArgs.treeViewType == 2)
                {
                    // 选项是项目或者区域
                    if (!m_LeftCheckedDic.ContainsKey(inputArgs.id))
                    {
                        List<CheckBoxParas> idList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(inputArgs.id, idList);
                    }

                    //// 选择节点是否有子节点没有选择,把子节点设为选中
                    var pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, inputArgs.id);
                    // GetCurrentCameraItem is not null-checked here, unlike in the uncheck branch.
                    if (pItem.Children != null && pItem.Children.Count > 0)
                    {
                        // Ticking a region cascades to its direct children only. Deeper levels
                        // change only if the children's own updates reach this handler again.
                        foreach (var item in pItem.Children)
                        {
                            if (!item.IsChecked)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    // Device ticks are grouped under the parent id, so each list holds the ticked
                    // devices of one region.
                    string key = inputArgs.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(key))
                    {
                        List<CheckBoxParas> idList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(key, idList);
                    }

                    // Contains uses CheckBoxParas equality. The removal path below matches by id
                    // instead.
                    if (!m_LeftCheckedDic[key].Contains(inputArgs))
                    {
                        m_LeftCheckedDic[key].Add(inputArgs);

                        CameraItemVM currentCameraItemVM = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, key);
                        // A device tick under an unticked parent first marks that parent as partly
                        // selected. The check that follows can then upgrade it to fully ticked.
                        if (!currentCameraItemVM.IsChecked)
                        {
                            currentCameraItemVM.IsChildMultCheck = true;
                        }

                        // Example: a region with 4 children, all now ticked, has 0 unticked
                        // children. The partial mark is cleared and the region becomes fully
                        // checked.
                        if (currentCameraItemVM.Children.Where(t => t.IsChecked == false).Count() < 1)
                        {
                            if (currentCameraItemVM.IsChildMultCheck)
                            {
                                currentCameraItemVM.IsChildMultCheck = false;
                            }

                            if (!currentCameraItemVM.IsChecked)
                            {
                                currentCameraItemVM.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else // 目录项取消选中  将该节点移除选中字典
            {
                //---2020.08.05 天翼云播
                if (inputArgs.treeViewType == 1 || inputArgs.treeViewType == 2)
                {
                    // 选项是项目或者区域
                    var cItemVM = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, inputArgs.id);
                    if (cItemVM == null)
                    {
                        // A region that is not in the left tree is skipped.
                        return;
                    }

                    if (cItemVM.Children != null && cItemVM.Children.Count > 0)
                    {
                        // Unticking a region clears the ticks of its direct children but leaves
                        // the region's own dictionary entry in place.
                        foreach (var item in cItemVM.Children)
                        {
                            // 设备
                            if (item.IsChecked)
                            {
                                item.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    // 操作项是目录下的设备项
                    string key = inputArgs.parendId;
                    if (m_LeftCheckedDic.ContainsKey(key))
                    {
                        // Membership is tested by id, so an entry counts as present even when the
                        // stored CheckBoxParas is a different instance.
                        if (m_LeftCheckedDic[key].Select(t => t.id).ToList().Contains(inputArgs.id))
                        {
                            // 移除选中状态  则该字典集合不再存在
                            m_LeftCheckedDic[key].RemoveAll(t => t.id == inputArgs.id);

                            if (m_LeftCheckedDic[key].Count == 0)
                            {
                                // An emptied list is removed with its key. Example: the key holds
                                // only device a; unticking a empties the list, the key goes, and
                                // the test below then unticks the parent and clears its partial
                                // mark.
                                m_LeftCheckedDic.Remove(key);
                            }

                            // 当前项所在的区域
                            CameraItemVM currentCameraItemVM = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, inputArgs.parendId);

                            // 如果选择设备的区域集合中还存在其他的设备项 则该设备区域进入多选状态
                            if (m_LeftCheckedDic.ContainsKey(key) && m_LeftCheckedDic[key].Count > 0)
                            {
                                currentCameraItemVM.IsChildMultCheck = true;
                            }
                            else
                            {
                                // 如果没有选择的设备项  则直接把设备区域设置为未选中状态，多选图标也取消
                                if (currentCameraItemVM.IsChecked)
                                {
                                    currentCameraItemVM.IsChecked = false;
                                }

                                currentCameraItemVM.IsChildMultCheck = false;
                            }

                            // Example: 2 of 5 children still ticked gives a count of 2, which is
                            // below 5. A region still shown as checked is then marked partial. A
                            // count of 0 unticks the region.
                            int count = currentCameraItemVM.Children.Where(t => t.IsChecked == true).Count();
                            if (count < 1)
                            {
                                currentCameraItemVM.IsChecked = false;
                            }
                            else if (count < currentCameraItemVM.Children.Count)
                            {
                                if (currentCameraItemVM.IsChecked)
                                {
                                    currentCameraItemVM.IsChildMultCheck = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 右侧树CheckBox状态更新事件   把选中结果添加到字典集合
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            CheckBoxParas inputArgs = (CheckBoxParas)pArgs;

            // 操作的项是选中时
            if (inputArgs.isCheck)
            {
                // 选择区域项
                // 2020.08.05 天翼云播
                if (inputArgs.treeViewType == 1 || inputArgs.treeViewType == 2)
                {
                    // 选项是项目或者区域
                    if (!m_RightCheckedDic.ContainsKey(inputArgs.id))
                    {
                        List<CheckBoxParas> idList = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(inputArgs.id, idList);
                    }

                    //// 选择节点是否有子节点没有选择,把子节点设为选中
                    var pItem = GroupData.Where(t => t.id == inputArgs.id).FirstOrDefault();
                    if (pItem.Children != null && pItem.Children.Count > 0)
                    {
                        foreach (var item in pItem.Children)
                        {
                            if (!item.IsChecked)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }
                }
                else // 选择设备项
                {
                    // A device tick on this side only ensures an empty entry in the left
                    // dictionary and then returns. It is not recorded in m_RightCheckedDic.
                    string key = inputArgs.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(key))
                    {
                        List<CheckBoxParas> idList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(key, idList);
                    }

                    return;
                }
            }
            else // 目录项取消选中  将该节点移除选中字典
            {
                // 2020.08.05 天翼云播
                if (inputArgs.treeViewType == 1 || inputArgs.treeViewType == 2)
                {
                    var cItemVM = GroupData.Where(t => t.id == inputArgs.id).FirstOrDefault();
                    // Unticking a region here mirrors the left side: its direct children lose
                    // their ticks, and the dictionary is left unchanged.
                    if (cItemVM.Children != null && cItemVM.Children.Count > 0)
                    {
                        foreach (var item in cItemVM.Children)
                        {
                            if (item.IsChecked)
                            {
                                item.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    // 操作项是目录下的设备项
                    string key = inputArgs.parendId;
                    // This branch acts only when the parent id already has an entry in
                    // m_RightCheckedDic holding this device's id.
                    if (m_RightCheckedDic.ContainsKey(key))
                    {
                        if (m_RightCheckedDic[key].Select(t => t.id).ToList().Contains(inputArgs.id))
                        {
                            // 移除选中状态  则该字典集合不再存在
                            m_RightCheckedDic[key].RemoveAll(t => t.id == inputArgs.id);

                            if (m_RightCheckedDic[key].Count == 0)
                            {
                                m_RightCheckedDic.Remove(key);
                            }

                            // 当前项所在的区域
                            CameraItemVM currentCameraItemVM = GroupData.Where(t => t.id == inputArgs.parendId).FirstOrDefault();

                            // 如果选择设备的区域集合中还存在其他的设备项 则该设备区域进入多选状态
                            if (m_RightCheckedDic.ContainsKey(key) && m_RightCheckedDic[key].Count > 0)
                            {
                                currentCameraItemVM.IsChildMultCheck = true;
                            }
                            else
                            {
                                // 如果没有选择的设备项  则直接把设备区域设置为未选中状态，多选图标也取消
                                if (currentCameraItemVM.IsChecked)
                                {
                                    currentCameraItemVM.IsChecked = false;
                                }

                                currentCameraItemVM.IsChildMultCheck = false;
                            }

                            // Same recount as on the left side, but the parent comes from the top
                            // level of GroupData.
                            int count = currentCameraItemVM.Children.Where(t => t.IsChecked == true).Count();
                            if (count < 1)
                            {
                                currentCameraItemVM.IsChecked = false;
                            }
                            else if (count < currentCameraItemVM.Children.Count)
                            {
                                if (currentCameraItemVM.IsChecked)
                                {
                                    currentCameraItemVM.IsChildMultCheck = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加设备的点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void AddDeviceCommand_Excute(object obj)
        {
            // The static list is cleared at the start of each add, so it holds only the clones
            // gathered by this call.
            m_leftCheckedItem.Clear();
            // Walks the whole left tree on each click rather than reading the checked
            // dictionaries.
            GetLeftCheckedItem(CameraList_1);
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                return;
            }

            // 添加到右侧分组
            List<CameraItemVM> distinctList = new List<CameraItemVM>();
            foreach (CameraItemVM item in m_leftCheckedItem)
            {
                // 更改当前节点的来源位置
                item.treeViewArea = TreeViewArea.AddDeviceRight;
                item.parentId = "NoGroupId";

                // This filters against GroupData as it stood before any adds. The id check in the
                // second loop also catches duplicates within this batch.
                if (!GroupData.Select(t => t.id).Contains(item.id))
                {
                    distinctList.Add(item);
                }
            }

            foreach (CameraItemVM item in distinctList)
            {
                // 过滤掉右侧列表已经存在列表
                if (!GroupData.Select(t => t.id).Contains(item.id))
                {
                    // Appended at the end of the caller's shared collection.
                    GroupData.Add(item);

                    // 添加后将节点选中状态取消
                    if (item.IsChecked)
                    {
                        // The parameters copy the clone's own state, with the parent forced to
                        // "NoGroupId" to match the re-parenting above.
                        CheckBoxParas checkBoxParas = new CheckBoxParas();
                        checkBoxParas.id = item.id;
                        checkBoxParas.treeNodeLevel = item.TreeNodeLevel;
                        checkBoxParas.isCheck = item.IsChecked;
                        checkBoxParas.parendId = "NoGroupId";
                        checkBoxParas.treeViewType = item.TreeNodeType;
                        // Raises a right-side check update for each added, ticked clone. Because
                        // treeViewType is a device type, this only touches the left dictionary
                        // entry for "NoGroupId".
                        CallBackRightCheckBoxUpdate(checkBoxParas);
                    }
                }
            }
        }

        /// <summary>
        /// 删除右侧列表选择设备项
        /// </summary>
        /// <param name="obj"></param>
        private void DelDeviceCommand_Excute(object obj)
        {
            // Walks backwards so a removal does not shift the indexes still to be visited.
            // Example: three nodes with 0 and 2 ticked: i=3 removes index 2, i=2 keeps index 1,
            // i=1 removes index 0.
            for (int i = GroupData.Count; i > 0; i--)
            {
                CameraItemVM cameraItemVM = GroupData[i - 1];
                // Only ticked device nodes at the top level are removed; region nodes and anything
                // nested below them stay.
                if (cameraItemVM.TreeNodeType == 3)
                {
                    if (cameraItemVM.IsChecked)
                    {
                        GroupData.Remove(cameraItemVM);
                    }
                }
            }
        }

        /// <summary>
        /// 重新选择
        /// </summary>
        /// <param name="obj"></param>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // Only the right dictionary and the right tree are reset; left-side ticks and
            // m_LeftCheckedDic stay as they are.
            m_RightCheckedDic.Clear();
            InitRightTree();
            // Re-enables checkboxes on the emptied collection, so nodes added later take part in
            // tick events.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
        }

        /// <summary>
        /// 完成按钮
        /// </summary>
        /// <param name="obj"></param>
        private void DoneCommand_Excute(object obj)
        {
            // Done only closes the dialog. The result is already in the caller's shared
            // collection, because every add and delete changed it in place.
            window.Close();
        }

        /// <summary>
        /// 获取左侧树的选择项
        /// </summary>
        /// <param name="cameraList"></param>
        private void GetLeftCheckedItem(ObservableCollection<CameraItemVM> cameraList)
        {
            if (cameraList == null || cameraList.Count() < 1)
            {
                return;
            }

            foreach (CameraItemVM VM in cameraList)
            {
                // Every node visited is cloned, but only ticked device clones are kept. The
                // Contains test uses CameraItemVM's equality on those clones.
                CameraItemVM tem = VM.Clone() as CameraItemVM;

                if (tem.IsChecked && tem.TreeNodeType == 3)
                {
                    if (!m_leftCheckedItem.Contains(tem))
                    {
                        m_leftCheckedItem.Add(tem);
                    }
                }

                // 遍历选中的叶子节点
                if (VM.TreeNodeType != 3 && VM.Children.Count() > 0)
                {
                    GetLeftCheckedItem(VM.Children);
                    continue;
                }
            }
        }

        /// <summary>
        /// 窗口-拖动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The sender must be a Rectangle inside a window. DragMove is only valid while the
                // left button is down, which the check above ensures.
                Window windowTemp = Window.GetWindow(sender as Rectangle);
                // Moves the dialog that holds the sender rectangle.
                windowTemp.DragMove();
            }
        }

        /// <summary>
        /// 回调主线程绑定顶级树节点
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取天翼云播顶级节点数据回调", () =>
            {
                // The left tree is emptied before the rebuild, so a refresh does not duplicate the
                // roots.
                CameraList_1.Clear();

                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    foreach (var items in deviceTreeDict)
                    {
                        var item = items.Value;

                        // Roots are created for the add-device left area, which is the area given
                        // to every node this tree builds.
                        var itemNode = TreeDataManager.Instance().CreatRegionNode(item, false, TreeViewArea.AddDeviceLeft);
                        itemNode.aiAbilityType = 5; //// 项目类型
                        CameraList_1.Add(itemNode);
                        if (item.hasChildren)
                        {
                            // The subtree is bound at once, inside this UI call, through direct
                            // calls rather than separate events.
                            SetReginWithGroupDataList(item);
                        }
                    }

                    // Statistics are requested once for the whole top level, after all nodes have
                    // been added.
                    TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, 5);
                }
            });
        }

        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // The cached tree is cleared first, so the following request rebuilds it. The result
            // comes back through the top-level event, which clears the left tree and rebuilds it.
            DeviceMgr.ClearCloudRadioDeviceTree();
            DeviceMgr.GetCloudRadioDeviceTree();
        }

        /// <summary>
        /// 查看更多设备
        /// </summary>
        /// <param name="SelectItem"></param>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            // A node without the "load more" flag means the last page has been reached.
            if (!SelectItem.IsShowLoadMore)
            {
                // 分页到最后
                return;
            }

            // A request is already in flight; the click is dropped rather than queued.
            if (m_watingDeviceData)
            {
                return;
            }

            // The flag is set before the request, so a second click made while the page is loading
            // hits the check above.
            m_watingDeviceData = true;
            // Asks for the next page under the node's parent, at the node's level. The flag stays
            // set until a device-list or error callback clears it.
            SelectItem.TreeViemItemLoadMoreCloudRadio(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }
    }
}
