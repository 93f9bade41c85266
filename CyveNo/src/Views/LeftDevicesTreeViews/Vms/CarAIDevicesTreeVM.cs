/*
 * Builds and maintains the car recognition device tree in the left panel, as one shared view model
 * obtained through GetInstance. The constructor subscribes to EventMgr notifications. The first
 * top-node notification calls Init, which asks AIDeviceMgr for the tree. Later notifications
 * replace the root nodes, fill child regions under a matching node, add device leaves, or put a
 * loading placeholder under a node. Most callbacks make their collection changes through the WPF
 * application dispatcher, and the show-all notification rebuilds the roots and walks nested
 * regions recursively through the same second-level and device handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.ViewModels;
using ModelDataHandle = IModelDataHandle.ResponseModel;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    //CarAIDevicesTreeVM
    public class CarAIDevicesTreeVM : CarAITreeVMAbstract
    {
        /// <summary>
        /// Single shared instance, created lazily by GetInstance and cleared by DisposeInstance;
        /// padlock is used only for the creation step.
        /// </summary>
        private static CarAIDevicesTreeVM instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// 窗口加载命令
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 窗口关闭命令
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 是否已加载数据
        /// </summary>
        private bool m_IsLoadData = false;

        /// <summary>
        /// The null check and the construction both sit inside the lock, so two threads calling at
        /// once get the same object and the constructor, which registers the listeners, runs once
        /// per instance.
        /// </summary>
        public static CarAIDevicesTreeVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new CarAIDevicesTreeVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// Listeners are removed before Dispose so no EventMgr callback reaches the disposed
        /// object. Clearing the field makes the next GetInstance build a new view model, which
        /// subscribes again in its constructor. Calling this when nothing was created does nothing.
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            instance.RemoveListener();
            instance.Dispose();
            instance = null;
        }


        /// <summary>
        /// Listeners are registered in the constructor, so every new instance subscribes once; they
        /// are removed when the WindowCloing event arrives or the instance is disposed.
        /// </summary>
        public CarAIDevicesTreeVM() : base()
        {
            Window_LoadedCommand = new CommandBase(WindowLoad_Excute);
            Window_ClosingCommand = new CommandBase(WindowClosing_Excute);
            AddListener();
        }
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="obj">参数</param>
        private void WindowLoad_Excute(object obj)
        {
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="obj">参数</param>
        private void WindowClosing_Excute(object obj)
        {
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="pArgs"></param>
        private void WindowCloing(object pArgs)
        {
            // UnloadExcute ignores its argument and only unsubscribes, so after the window closes
            // this instance stays in place but gets no more tree notifications until
            // DisposeInstance and GetInstance replace it.
            UnloadExcute(true);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="obj">参数</param>
        private void UnloadExcute(object obj)
        {
            RemoveListener();
        }

        /// <summary>
        /// Only sends the request; nodes are built in the callbacks below. RefreshTreeView passes
        /// the same value 6, so the two must be changed together.
        /// </summary>
        public override void Init()
        {
            AIDeviceMgr.GetDeviceTree(6);
        }

        public void RefreshTreeView(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clearing and then requesting again is how this tree reloads once m_IsLoadData has
            // stopped CallBackTopNodeByCarAI from calling Init a second time.
            AIDeviceMgr.ClearDeviceTree(6);
            AIDeviceMgr.GetDeviceTree(6);
        }

        public void RefreshCurrentNode(object sender, System.Windows.RoutedEventArgs e)
        {
            // Nothing happens if nothing has been selected yet. Type 3 nodes are devices, which
            // have no children to expand.
            if (SelectItem != null && SelectItem.TreeNodeType != (int)DeviceTreeType.LeafNode)
            {
                LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectItem.DisplayName), LogType.Debug);
                // Sets IsExpand and passes true, whereas ExpandOrPlayNode in the base class passes
                // false and leaves IsExpand alone.
                SelectItem.IsExpand = true;
                SelectItem.TreeViemItemExpanded(true);
            }
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void AddListener()
        {
            // Seven subscriptions, each matched by a RemoveListener call with the same event id
            // and method. A handler added here without its removal below would keep receiving
            // events after the window closes.
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListByCarAI, CallBackTopReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListByCarAI, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListByCarAI, CallBackDeviceList);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyGetAllReginWithGroupListByCarAI, CallBackShowAllReginWithGroupData);
            EventMgr.AddListener(EventId.NotifyWaitLoadingReginWithGroupDataByCarAI, CallBackWaitLoadingData);
            EventMgr.AddListener(EventId.NotifyGetTopNodeByCarAI, CallBackTopNodeByCarAI);
        }
        /// <summary>
        /// 移除监听
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListByCarAI, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListByCarAI, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListByCarAI, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyGetAllReginWithGroupListByCarAI, CallBackShowAllReginWithGroupData);
            EventMgr.RemoveListener(EventId.NotifyWaitLoadingReginWithGroupDataByCarAI, CallBackWaitLoadingData);
            EventMgr.RemoveListener(EventId.NotifyGetTopNodeByCarAI, CallBackTopNodeByCarAI);
        }


        /// <summary>
        /// The payload is ignored. m_IsLoadData is set after Init and nothing in this class resets
        /// it, so only the first top-node notification requests the tree; later ones are dropped.
        /// </summary>
        private void CallBackTopNodeByCarAI(object pArgs)
        {
            if (!m_IsLoadData)
            {
                this.Init();
                m_IsLoadData = true;
            }
        }


        /// <summary>
        /// 一级
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            // Any payload that is not this dictionary type becomes null, and the handler then just
            // empties the tree.
            var deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                CameraItemCollection.Clear();
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    // The roots are collected in a separate collection and assigned in one step,
                    // so the bound view gets one PropertyChanged for the whole set rather than one
                    // change per added node.
                    var tempCameraItemCollection = new ObservableCollection<CameraItemVM>();
                    foreach (var item in deviceTreeDict)
                    {
                        OrganizationDeviceItem value = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(value, false, TreeViewArea.MainWindowLeft);
                        // Every root is tagged with the CarRecognize ability whatever the item's
                        // own value, unlike the capture tree, which copies value.aiAbilityType.
                        cItem.aiAbilityType = (int)DATA.NetModel.Types.AIAbilityType.CarRecognize;
                        tempCameraItemCollection.Add(cItem);
                    }
                    CameraItemCollection = tempCameraItemCollection;
                    // Runs after the assignment so the statistics request works on the new roots;
                    // it is skipped when the dictionary is empty.
                    TreeDataManager.Instance().getRegionWithStatisticList(CameraItemCollection, (int)DATA.NetModel.Types.AIAbilityType.CarRecognize);
                }

            });
        }

        /// <summary>
        /// 二级
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // The matching node is emptied first, so a repeated notification does not
                // duplicate its children, and HasChildren takes the item's hasChildren flag. When
                // no node matches, the child regions are still bound through
                // BindReginWithGroupDataList.
                CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (currentItem != null)
                {
                    currentItem.Children.Clear();
                    currentItem.HasChildren = organizationDeviceItem.hasChildren;
                }

                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem temporganizationDeviceItem = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(temporganizationDeviceItem, false, TreeViewArea.MainWindowLeft);
                        cItem.aiAbilityType = (int)DATA.NetModel.Types.AIAbilityType.CarRecognize;
                        // BindReginWithGroupDataList returns the collection to keep, and each
                        // assignment raises PropertyChanged; a region with 4 sub-regions raises it
                        // 4 times.
                        CameraItemCollection = DeviceTreeFunction.BindReginWithGroupDataList(CameraItemCollection, cItem);
                    }
                }
            });
        }

        /// <summary>
        /// 三级设备
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Declared outside the lambdas so the blocking Invoke below can set it and the queued
            // device calls can read it later; that Invoke has finished before any of them is
            // queued.
            CameraItemVM currentItem = null;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (currentItem != null)
                {
                    currentItem.Children.Clear();
                }
            });
            if (organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
            {

                // The threshold is strict. 101 devices mean 101 separate BeginInvoke calls, each
                // adding one node straight into currentItem.Children after this method has
                // returned. 100 devices are all built in one blocking Invoke.
                if (organizationDeviceItem.deviceModelList.Count() > 100)
                {
                    foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate
                        {
                            // The playing state is read when each queued call runs, not when it
                            // was queued, so a page change in between affects the nodes still
                            // waiting.
                            var isPlaying = SetIsPlaying(item);
                            CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                            // In this path, nothing is added when currentItem is null.
                            currentItem?.Children.Add(cItem);
                        }));
                    }
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                        {
                            var isPlaying = SetIsPlaying(item);
                            CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                            // In this path nodes are placed by BindDeviceDataList on the whole
                            // root collection rather than added to currentItem, and the returned
                            // collection is reassigned after every device.
                            CameraItemCollection = DeviceTreeFunction.BindDeviceDataList(CameraItemCollection, cItem);
                        }
                    });
                }

            }
        }

        /// <summary>
        /// The result depends on MyBase.CurrentPage. On "PreViewCtl" a device counts as playing if
        /// SaveDataPlayDevice contains its code, and on "PlayBackCtl" only if its code equals
        /// g_playBackDevice. On any other page, or when MyBase is null, the result is false.
        /// </summary>
        private bool SetIsPlaying(ModelDataHandle.NetDataDeviceList item)
        {
            bool isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveData.SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = item.deviceCode == SaveData.SaveDataPlayDevice.g_playBackDevice;
                    break;
            }
            return isPlaying;
        }



        /// <summary>
        /// Unlike the top-level handler, roots are added into the existing, just-cleared
        /// collection, and a root whose id is already present is skipped; if two entries both have
        /// id "A", only the first is kept. Each root with children is then expanded in full through
        /// SetReginWithGroupDataList while still on the dispatcher thread.
        /// </summary>
        private void CallBackShowAllReginWithGroupData(object pArgs)
        {
            var deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                CameraItemCollection.Clear();
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    foreach (var item in deviceTreeDict)
                    {
                        OrganizationDeviceItem value = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(value, false, TreeViewArea.MainWindowLeft);
                        cItem.aiAbilityType = (int)DATA.NetModel.Types.AIAbilityType.CarRecognize;
                        if (CameraItemCollection.Where(t => t.id == cItem.id).ToList().Count == 0)
                        {
                            CameraItemCollection.Add(cItem);
                        }
                        // This already runs inside Dispatcher.Invoke, so the nested handlers' own
                        // Invoke calls execute inline on the same thread.
                        if (value.hasChildren)
                        {
                            SetReginWithGroupDataList(value);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 等待加载
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackWaitLoadingData(object pArgs)
        {
            // Returns on a null payload or when no node matches. Otherwise the node's children are
            // replaced by a single loading node.
            if (pArgs == null)
            {
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = (pArgs as OrganizationDeviceItem);
            CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
            if (currentItem == null)
            {
                return;
            }
            currentItem.Children.Clear();
            CameraItemVM waitLoadingCItem = TreeDataManager.Instance().CreatIsLoadingNode(organizationDeviceItem);
            currentItem.Children.Add(waitLoadingCItem);
        }


        /// <summary>
        /// 设置一级、二级、设备数据
        /// </summary>
        /// <param name="organizationDeviceItem"></param>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // Locks the item being processed, and each recursive call locks its own child, so the
            // lock depth grows with the tree depth. A type 1 item has its child regions bound, and
            // a type 2 item with devices has them added. Only type 1 items with children are
            // descended into. Example: a type 1 root with hasChildren set holds child A, also type
            // 1 with hasChildren set, and A holds B, of type 2 with 3 devices; the walk binds A,
            // then binds B, then adds B's 3 devices.
            lock (organizationDeviceItem)
            {
                if (organizationDeviceItem.treeNodeType == 1)
                {
                    CallBackReginWithGroupDataList(organizationDeviceItem);
                }
                else if (organizationDeviceItem.treeNodeType == 2 && organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
                {
                    CallBackDeviceList(organizationDeviceItem);
                }
                if (organizationDeviceItem.hasChildren && organizationDeviceItem.treeNodeType == 1)
                {
                    if (organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                    {
                        var data = organizationDeviceItem.organizationDeviceModelListDict.Values;
                        foreach (OrganizationDeviceItem item in data)
                        {
                            SetReginWithGroupDataList(item);
                        }
                    }
                }
            }
        }


    }
}
