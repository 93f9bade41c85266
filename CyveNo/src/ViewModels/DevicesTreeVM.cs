/*
 * Keeps the left-hand device tree as one shared view model whose nodes are built from events.
 * GetInstance creates it on first use, and the constructor runs Init. Init subscribes the
 * handlers, calls DeviceMgr.GetDeviceTree and then raises the static IsLoadCompleted flag. Tree
 * data comes in through three callbacks. The top-level callback replaces CameraItemCollection with
 * region nodes, the region callback rebuilds one parent's children, and the device callback fills
 * a node with device nodes whose playing flag depends on MyBase.CurrentPage. The WindowCloing
 * event removes every listener and clears IsLoadCompleted.
 */
using IModelDataHandle.ResponseModel;
using Lierda.WPFHelper;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 左侧设备树的绑定类
    /// </summary>
    public class DevicesTreeVM : Views.LeftDevicesTreeViews.Vms.TreeVMAbstractOld
    {
        /// <summary> 单实例 </summary>
        private static DevicesTreeVM instance = null;
        
        /// <summary> 是否加载完成, 其他页面需要调用DeviceMgr.GetAllDeviceCheckInfo时需要判断此项 </summary>
        public static bool IsLoadCompleted = false;

        /// <summary>
        /// Serialises GetInstance so concurrent first calls cannot each construct an instance and
        /// subscribe listeners twice; DisposeInstance does not take this lock.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary> 显示无搜索数据层 </summary>
        private System.Windows.Visibility _noSearchDataViewVisiable = System.Windows.Visibility.Collapsed;

        /// <summary>
        /// 显示无搜索数据层
        /// </summary>
        public System.Windows.Visibility NoSearchDataViewVisiable
        {
            get
            {
                return _noSearchDataViewVisiable;
            }
            set
            {
                _noSearchDataViewVisiable = value;
                // Raises the change notification so the bound "no search data" layer shows or
                // hides.
                OnPropertyChanged(() => NoSearchDataViewVisiable);
            }
        }

        // 获取单例
        public static DevicesTreeVM GetInstance()
        {
            // Check and create happen inside one lock, so only one constructor run, and one set of
            // subscriptions, results from racing callers.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new DevicesTreeVM();
                }
                return instance;
            }
        }

        // 释放单例
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            // After Dispose the field is nulled, so the next GetInstance builds a new instance
            // that runs Init and subscribes again.
            instance.Dispose();
            instance = null;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public DevicesTreeVM()
        {
            Init();
        }

        /// <summary>
        /// 左侧设备Tree初始化功能
        /// </summary>
        public override void Init()
        {
            // Listeners are attached before the tree request is made, so any events raised while
            // GetDeviceTree runs already find their handlers.
            AddListener();
            m_doubleClickTime = DateTime.Now;
            Device.DeviceMgr.GetDeviceTree();
            // Set as soon as the request call returns, not when the tree callbacks have finished
            // building nodes.
            IsLoadCompleted = true;
        }

        /// <summary>
        /// 刷新组织树
        /// </summary>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // The cached tree is cleared before the new request, so the rebuild starts from empty.
            CyveNo.Device.DeviceMgr.ClearDeviceTree();
            CyveNo.Device.DeviceMgr.GetDeviceTree();
            // The map page gets an empty dictionary here; the full device dictionary is sent later
            // from CallBackDeviceList.
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, new Dictionary<string, Device.DeviceItem>());
        }

        /// <summary>
        /// 刷新当前选中的节点的node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            // Device leaves (TreeNodeType 3) have no children to reload.
            if (SelectItem.TreeNodeType == 3)   // 如果是设备节点，不刷新
            {
                return;
            }
            LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectItem.DisplayName), LogType.Info, "", "");
            // For TreeNodeType 2 the matching organisation item is looked up in the full
            // organisation list and passed to ClearPage before the node is expanded again.
            if (SelectItem.TreeNodeType == 2)
            {
                var serItem = CyveNo.Device.CusDeviceMgr.GetOrganizationDeviceItem(SelectItem.id, -1, CyveNo.Device.CusDeviceMgr.GetAllOrganizationDevice());
                CyveNo.Device.CusDeviceMgr.ClearPage(serItem);
            }
            SelectItem.IsExpand = true;
            // Sets IsExpand and then calls the expand routine directly.
            SelectItem.TreeViemItemExpanded(true);

            // On the playback page, the selected node is also forwarded to the cloud search
            // listener.
            if (MyBase?.CurrentPage == "PlayBackCtl")
            {
                EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudSearch, SelectItem);
            }
        }

        /// <summary> 添加监听 </summary>
        private void AddListener()
        {
            // Each subscription here must have a matching removal in RemoveListener, or handlers
            // outlive the unload.
            SquaredAction.NotifyLeftListToExpandTreeHandler += NotifyLeftListToExpandTree;
            SquaredAction.NotifyLeftListToExpandTreeBySearchNameHandler += NotifyLeftListToExpandTreeBySearchName;
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupList, CallBackTopReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupList, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceList, CallBackDeviceList);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyLivePage, OpenDevice);
            EventMgr.AddListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
        }

        /// <summary> 移除监听 </summary>
        private void RemoveListener()
        {
            SquaredAction.NotifyLeftListToExpandTreeHandler -= NotifyLeftListToExpandTree;
            SquaredAction.NotifyLeftListToExpandTreeBySearchNameHandler -= NotifyLeftListToExpandTreeBySearchName;
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupList, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupList, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceList, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyLivePage, OpenDevice);
            EventMgr.RemoveListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
        }

        /// <summary>
        /// 设备彩色点点击触发监听分控展开选中
        /// </summary>
        /// <param name="deviceCode"></param>
        private void NotifyLeftListToExpandTree(string deviceCode)
        {
            ExpandTree(deviceCode);
            // The node is looked up only after ExpandTree, and its result is used without a null
            // check.
            var cameraItem = SearchDeviceTree(CameraItemCollection, deviceCode);
            cameraItem.IsHighlight = true;
            cameraItem.IsSelected = true;
        }

        /// <summary>
        /// 设备彩色点点击触发监听分控展开选中
        /// </summary>
        /// <param name="searchName"></param>
        private void NotifyLeftListToExpandTreeBySearchName(string searchName)
        {
            // The bring-into-view request is held true only while the match is highlighted and
            // selected, then reset.
            IsRequestBringIntoView = true;
            var preItem = SearchDeviceTreeBySearchName(CameraItemCollection, searchName);
            if (preItem != null && !string.IsNullOrWhiteSpace(preItem.id))
            {
                preItem.IsHighlight = true;
                preItem.IsSelected = true;
            }
            IsRequestBringIntoView = false;

            // The scroll actions receive preItem even when no match was found.
            ScrollToItemActions?.ForEach(action => action.Invoke(preItem));

            ExpandTree(searchName);
        }

        /// <summary>
        /// 回调 第一次获取顶级父节点下面的一层信息
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            // Node building is marshalled to the UI thread because CameraItemCollection is bound
            // to the tree control.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取顶级组织树节点数据", () =>
            {
                // Clearing first means a null or empty dictionary leaves an empty tree.
                CameraItemCollection.Clear();
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    var cameraItemCollection = new ObservableCollection<CameraItemVM>();
                    foreach (var item in deviceTreeDict)
                    {
                        var organizationDeviceItem = item.Value;
                        var reginNode = Function.TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, CyveNo.Models.TreeViewArea.MainWindowLeft);
                        cameraItemCollection.Add(reginNode);
                    }
                    // The filled collection is assigned in one step instead of adding to the
                    // cleared one item by item.
                    CameraItemCollection = cameraItemCollection;
                }
            });
        }

        /// <summary>
        /// 回调 获取组织树的下下级节点
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取下级组织树节点数据", () =>
            {
                // Finds the existing tree node that matches the incoming organisation item; if
                // none is found, the children are still merged below.
                var parentCameraItem = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (parentCameraItem != null)
                {
                    parentCameraItem.Children.Clear();
                    // HasChildren is taken from the server item, so the expander reflects the data
                    // even when no children were returned.
                    parentCameraItem.HasChildren = organizationDeviceItem.hasChildren;
                }
                if (organizationDeviceItem.organizationDeviceModelListDict != null
                    && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        var cameraItem = Function.TreeDataManager.Instance().CreatRegionNode(item.Value, false, CyveNo.Models.TreeViewArea.MainWindowLeft);
                        // BindReginWithGroupDataList returns the collection, which is reassigned
                        // after each child is merged in.
                        CameraItemCollection = Function.DeviceTreeFunction.BindReginWithGroupDataList(CameraItemCollection, cameraItem);
                    }
                }
            });
        }

        /// <summary>
        /// 回调 获取某节点下的设备列表
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM currentItem = null;
            // This UI call captures the target node in currentItem; the batched adds below read
            // that variable.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据", () =>
            {
                currentItem = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (currentItem != null)
                {
                    currentItem.Children.Clear();
                }
            });
            if (organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
            {
                // Above 100 devices, each node is queued on its own at ContextIdle priority so the
                // UI stays responsive. For example, 250 devices give 250 queued adds. For 100 or
                // fewer, one UI call builds them all.
                if (organizationDeviceItem.deviceModelList.Count() > 100)
                {
                    foreach (var item in organizationDeviceItem.deviceModelList)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载设备列表节点数据", () =>
                        {
                            bool isPlaying = SetIsPlaying(item);
                            var cameraItem = Function.TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                            // Adds straight to the captured parent; if the parent was not found,
                            // the node is dropped.
                            currentItem?.Children.Add(cameraItem);
                        }, DispatcherPriority.ContextIdle);
                    }
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载设备列表节点数据", () =>
                    {
                        foreach (var item in organizationDeviceItem.deviceModelList)
                        {
                            bool isPlaying = SetIsPlaying(item);
                            var cameraItem = Function.TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                            // Each device is merged through BindDeviceDataList, and the collection
                            // is reassigned after every device.
                            CameraItemCollection = Function.DeviceTreeFunction.BindDeviceDataList(CameraItemCollection, cameraItem);
                        }
                    });
                }
            }
            // Map notifications run on a background task after the tree update has been queued.
            AsyncExecuteHelper.CreateTask("通知电子地图组织树发生改变", () =>
            {
                //电子地图标点
                var dictDevice = Device.DeviceMgr.GetAllDeviceItem();
                // The map is notified only when DeviceMgr holds at least one device.
                if (dictDevice != null && dictDevice.Count > 0)
                {
                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, dictDevice);
                }

                // Picks the first device whose latitude and longitude are both non-empty; null
                // coordinates count as empty.
                var firstItem = organizationDeviceItem.deviceModelList.FirstOrDefault(p => !string.IsNullOrEmpty(p.latitude ?? "") && !string.IsNullOrEmpty(p.longitude ?? ""));
                if (firstItem != null)
                {
                    // The map is centred on that device through a DeviceItem built from it.
                    EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode, Device.DeviceMgr.CreateDeviceItem(firstItem));
                }
            });
        }

        /// <summary>
        /// On PreViewCtl, a device counts as playing if it is in the played-device list; on
        /// PlayBackCtl, only if it equals the single playback device. On any other page, or when
        /// MyBase is null, it is false.
        /// </summary>
        private bool SetIsPlaying(IModelDataHandle.ResponseModel.NetDataDeviceList item)
        {
            bool isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveData.SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = (item.deviceCode == SaveData.SaveDataPlayDevice.g_playBackDevice);
                    break;
            }
            return isPlaying;
        }

        private void WindowCloing(object pArgs)
        {
            // The argument passed to UnloadExcute is not read.
            UnloadExcute(true);
        }

        /// <summary>
        /// 回调 设备是否正在播放
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDevicePlayingStatus(object obj)
        {
            // The payload is an array: [0] is "0" for playing (any other value means stopped), [1]
            // is the device code, and an optional [2] is a page name. For example,
            // {"0","X","PreViewCtl"} arriving while PlayBackCtl is shown returns without changes.
            string[] data = obj as string[];
            bool isAdd = (data[0] == "0" ? true : false);
            string deviceCode = data[1];
            var curPage = MyBase?.CurrentPage;
            if (data.Count() > 2)
            {
                curPage = data[2];
            }
            if (curPage != MyBase?.CurrentPage)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("通知设备列表节点是否正在播放", () =>
            {
                switch (MyBase?.CurrentPage)
                {
                    // On the map and playback pages only one device shows as playing, so the node
                    // returned by SearchDeviceTree(..., true) is cleared before the new state is
                    // set.
                    case "ElectronicMapPage":
                    case "PlayBackCtl":
                        {
                            var cameraItemVM = SearchDeviceTree(CameraItemCollection, true);
                            cameraItemVM.IsPlaying = false;
                        }
                        break;
                }
                var item = SearchDeviceTree(CameraItemCollection, deviceCode);
                // The playing flag is written only when the search returned a node with a display
                // name.
                if (!string.IsNullOrEmpty(item.DisplayName))
                {
                    item.IsPlaying = isAdd;
                }
            });
        }

        /// <summary>
        /// 卸载事件
        /// </summary>
        private void UnloadExcute(object obj)
        {
            // Once listeners are removed, IsLoadCompleted goes false so other pages stop relying
            // on the tree data.
            RemoveListener();
            IsLoadCompleted = false;
        }

        /// <summary>
        /// Walks an organisation item depth-first. A type 1 item is treated as a region, and a type
        /// 2 item with devices as a device list. Children are then recursed into only for type 1
        /// items whose hasChildren is set.
        /// </summary>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // Each level locks its own item and keeps the parent's lock while recursing, so locks
            // are taken top-down.
            lock (organizationDeviceItem)
            {
                if (organizationDeviceItem.treeNodeType == 1)
                {
                    CallBackReginWithGroupDataList(organizationDeviceItem);
                }
                else if (organizationDeviceItem.treeNodeType == 2)
                {
                    if (organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
                    {
                        CallBackDeviceList(organizationDeviceItem);
                    }
                }
                if (organizationDeviceItem.hasChildren)
                {
                    if (organizationDeviceItem.treeNodeType == 1)
                    {
                        if (organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                        {
                            foreach (var childOrgItem in organizationDeviceItem.organizationDeviceModelListDict.Values)
                            {
                                SetReginWithGroupDataList(childOrgItem);
                            }
                        }
                    }
                }
            }
        }
    }
}
