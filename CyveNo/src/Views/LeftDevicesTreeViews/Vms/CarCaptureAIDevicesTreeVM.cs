/*
 * Builds the car capture device tree in the left panel. It uses the same singleton, event and
 * dispatcher pattern as the car recognition tree, but with its own notification ids and the
 * request value 3. The first top-node notification runs Init. After that, top-level, second-level,
 * device and loading notifications rebuild the roots, bind child regions, add device leaves or
 * insert a loading placeholder. Region nodes take their ability from the data item instead of a
 * fixed value, no statistics are requested for the roots, and there is no show-all handler or
 * recursive walk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Config;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.ViewModels;
using ModelDataHandle = IModelDataHandle.ResponseModel;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    public class CarCaptureAIDevicesTreeVM : CarAITreeVMAbstract
    {
        /// <summary>
        /// Shared instance for the capture tree, separate from the car recognition tree's; padlock
        /// is used only in GetInstance.
        /// </summary>
        private static CarCaptureAIDevicesTreeVM instance = null;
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
        /// Checking and creating inside the lock makes concurrent first calls share one object, so
        /// the constructor subscribes only once.
        /// </summary>
        public static CarCaptureAIDevicesTreeVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new CarCaptureAIDevicesTreeVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// Unsubscribes before Dispose, then clears the field so the next GetInstance builds and
        /// subscribes a new view model. Returns at once when no instance exists.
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
        /// Listeners are added here and removed when the WindowCloing event arrives or the instance
        /// is disposed.
        /// </summary>
        public CarCaptureAIDevicesTreeVM() : base()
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

        private void WindowCloing(object pArgs)
        {
            // The argument is not read. Closing the window only removes the listeners, and the
            // instance stays until DisposeInstance.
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

        public override void Init()
        {
            // Refresh uses the same value 3, so change both together.
            int realAIAbilityType = 3;
            AIDeviceMgr.GetDeviceTree(realAIAbilityType);
        }

        public void RefreshTreeView(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clearing first and then requesting is how this tree loads again after m_IsLoadData
            // stops CallBackTopNodeByCarAI from calling Init.
            int realAIAbilityType = 3;
            AIDeviceMgr.ClearDeviceTree(realAIAbilityType);
            AIDeviceMgr.GetDeviceTree(realAIAbilityType);
        }

        public void RefreshCurrentNode(object sender, System.Windows.RoutedEventArgs e)
        {
            // Nothing happens if no node has been selected yet. Devices, type 3, cannot be expanded.
            if (SelectItem != null && SelectItem.TreeNodeType != (int)DeviceTreeType.LeafNode)
            {
                LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectItem.DisplayName), LogType.Debug);
                // IsExpand is set and true is passed, while ExpandOrPlayNode in the base class
                // passes false without setting IsExpand.
                SelectItem.IsExpand = true;
                SelectItem.TreeViemItemExpanded(true);
            }
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void AddListener()
        {
            // Six subscriptions, one fewer than the car recognition tree, which also handles a
            // show-all notification. Each is matched by a RemoveListener with the same id and
            // method, so both lists must change together.
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListByCarCaptureAI, CallBackTopReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListByCarCaptureAI, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListByCarCaptureAI, CallBackDeviceList);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyWaitLoadingReginWithGroupDataByCarCaptureAI, CallBackWaitLoadingData);
            EventMgr.AddListener(EventId.NotifyGetTopNodeByCarCaptureAI, CallBackTopNodeByCarAI);
        }
        /// <summary>
        /// 移除监听
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListByCarCaptureAI, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListByCarCaptureAI, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListByCarCaptureAI, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyWaitLoadingReginWithGroupDataByCarCaptureAI, CallBackWaitLoadingData);
            EventMgr.RemoveListener(EventId.NotifyGetTopNodeByCarCaptureAI, CallBackTopNodeByCarAI);
        }

        /// <summary>
        /// Despite its name, this handles the capture tree's top-node id. The payload is ignored,
        /// and only the first call reaches Init because m_IsLoadData is never reset in this class.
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
            var deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // The old roots are cleared first, so a null or empty dictionary leaves an empty
                // tree; otherwise a new collection replaces them in one assignment.
                CameraItemCollection.Clear();
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    var tempCameraItemCollection = new ObservableCollection<CameraItemVM>();
                    foreach (var item in deviceTreeDict)
                    {
                        OrganizationDeviceItem value = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(value, false, TreeViewArea.MainWindowLeft);
                        // The ability comes from each item, and unlike the car recognition tree no
                        // statistics request follows for the roots.
                        cItem.aiAbilityType = value.aiAbilityType;
                        tempCameraItemCollection.Add(cItem);
                    }
                    CameraItemCollection = tempCameraItemCollection;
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
                // The matching node's old children are removed so a repeated notification does not
                // duplicate them; unlike the car recognition tree, HasChildren is not updated
                // here. Each child region replaces CameraItemCollection with the bind helper's
                // result, raising PropertyChanged once per child.
                CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (currentItem != null)
                {
                    currentItem.Children.Clear();
                }

                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem temporganizationDeviceItem = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(temporganizationDeviceItem, false, TreeViewArea.MainWindowLeft);
                        cItem.aiAbilityType = temporganizationDeviceItem.aiAbilityType;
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
            // Set inside the blocking Invoke before any device call is queued, so the later queued
            // calls read the node found here.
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

                // More than 100 devices are added one by one at ContextIdle priority to keep the
                // UI responsive. Nothing is added when currentItem is null.
                if (organizationDeviceItem.deviceModelList.Count() > 100)
                {
                    foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate
                        {
                            // The playing state is computed when each queued call runs, so it
                            // reflects the current page at that moment.
                            var isPlaying = SetIsPlaying(item);
                            CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                            currentItem?.Children.Add(cItem);
                        }));
                    }
                }
                else
                {
                    // With 100 devices or fewer, all nodes are created in a single blocking Invoke
                    // and placed by BindDeviceDataList on the whole root collection, not added to
                    // currentItem. For example, 100 devices give one Invoke and 100 reassignments,
                    // while 101 devices take the queued path.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                        {
                            var isPlaying = SetIsPlaying(item);
                            CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                            CameraItemCollection = DeviceTreeFunction.BindDeviceDataList(CameraItemCollection, cItem);
                        }
                    });
                }

            }
        }

        /// <summary>
        /// Same rule as the car recognition tree. "PreViewCtl" checks whether SaveDataPlayDevice
        /// contains the code, and "PlayBackCtl" compares the code with g_playBackDevice. Any other
        /// page, or a null MyBase, gives false.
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
        /// 等待加载
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackWaitLoadingData(object pArgs)
        {
            // A null payload, or a payload with no matching node, leaves the tree unchanged.
            // Otherwise the node's children become a single loading node until a region or device
            // notification clears them.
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

    }
}
