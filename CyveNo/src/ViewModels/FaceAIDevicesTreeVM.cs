/*
 * Keeps the face-recognition device tree as one shared view model, built from face-recognition
 * events. The constructor creates the load and closing commands and subscribes six event handlers.
 * In this code Init, which calls DeviceMgr.GetFaceAIDeviceTree, runs the first time
 * NotifyGetTopNodeByFaceAI arrives, guarded by m_IsLoadData. Tree data then flows through the
 * top-level, region and device callbacks, which build CameraItemVM nodes on the UI thread. A
 * separate event puts a loading placeholder under a node, and the WindowCloing event removes all
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Lierda.WPFHelper;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;


namespace CyveNo.ViewModels
{
    /// <summary>
    /// 左侧人脸识别设备树的绑定类
    /// </summary>
    public class FaceAIDevicesTreeVM : Views.LeftDevicesTreeViews.Vms.FaceAITreeVMAbstract
    {
        /// <summary> 单实例 </summary>
        private static FaceAIDevicesTreeVM instance = null;
        /// <summary>
        /// Serialises GetInstance so racing first calls cannot each construct an instance and
        /// subscribe listeners twice.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// Commands for the view's loaded and closing events, created in the constructor.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        public static FaceAIDevicesTreeVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new FaceAIDevicesTreeVM();
                }
                return instance;
            }
        }
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            instance.Dispose();
            instance = null;
        }

        /// <summary>
        /// Makes Init run at most once per instance, however many top-node events arrive.
        /// </summary>
        private bool m_IsLoadData = false;

        public FaceAIDevicesTreeVM()
        {
            Window_LoadedCommand= new CommandBase(WindowLoad_Excute);
            Window_ClosingCommand = new CommandBase(WindowClosing_Excute);
            AddListener();
        }

        #region 事件触发
        /// <summary>
        /// 加载中触发
        /// </summary>
        /// <param name="obj"></param>
        private void WindowLoad_Excute(object obj)
        {
            // A direct cast, so a main window of any other type throws InvalidCastException; vm
            // and cvm use as and ?. and can be null.
            var mainWindow = (RalleRel)System.Windows.Application.Current.MainWindow;
            var vm = mainWindow.DataContext as VM.MainWindowVM;
            var cvm = vm?.CommonBase;
        }
        /// <summary>
        /// 窗口关闭时，右侧窗口控件触发
        /// </summary>
        /// <param name="obj"></param>
        private void WindowClosing_Excute(object obj)
        {

        }

        private void WindowCloing(object pArgs)
        {
            // The argument passed to UnloadExcute is not read.
            UnloadExcute(true);
        }
        #endregion

        #region 左侧设备Tree初始化功能
        public override void Init()
        {
            // Only issues the tree request; nodes are built later by the callbacks.
            Device.DeviceMgr.GetFaceAIDeviceTree();
        }

        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // The cached face-recognition tree is cleared before it is requested again.
            Device.DeviceMgr.ClearFaceAIDeviceTree();
            Device.DeviceMgr.GetFaceAIDeviceTree();
        }

        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            // Returns early when nothing is selected or the selection is a device leaf
            // (TreeNodeType 3).
            if (SelectItem == null || SelectItem.TreeNodeType == 3)   // 如果是设备节点，不刷新
            {
                return;
            }
            LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectItem.DisplayName), LogType.Info, "", "");
            SelectItem.IsExpand = true;
            // Expands the node through the face-recognition routine, passing its id, level and
            // expand flag, true, and a list containing "1".
            SelectItem.TreeViemItemExpandedByFaceAI(SelectItem.id, SelectItem.TreeNodeLevel, SelectItem.IsExpand, true, new List<string>() { "1" });
        }

        /// <summary>
        /// 卸载事件
        /// </summary>
        private void UnloadExcute(object obj)
        {
            // Unlike the main device tree, no load-complete flag is reset here.
            RemoveListener();
        }

        /// <summary> 添加监听 </summary>
        private void AddListener()
        {
            // Each subscription must be mirrored in RemoveListener, or handlers stay attached
            // after unload.
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListByFaceAI, CallBackTopReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListByFaceAI, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListByFaceAI, CallBackDeviceList);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyWaitLoadingReginWithGroupDataByFaceAI, CallBackWaitLoadingData);
            EventMgr.AddListener(EventId.NotifyGetTopNodeByFaceAI, CallBackTopNodeByFaceAI);
        }

        /// <summary> 移除监听 </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListByFaceAI, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListByFaceAI, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListByFaceAI, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyWaitLoadingReginWithGroupDataByFaceAI, CallBackWaitLoadingData);
            EventMgr.RemoveListener(EventId.NotifyGetTopNodeByFaceAI, CallBackTopNodeByFaceAI);
        }

        private void CallBackTopNodeByFaceAI(object pArgs)
        {
            // The flag is set after Init returns, so a second event raised during Init would run
            // Init again.
            if (m_IsLoadData == false)
            {
                Init();
                m_IsLoadData = true;
            }
        }

        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸识别获取顶级组织树节点数据", () =>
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

        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸识别获取下级组织树节点数据", () =>
            {
                // Finds the existing node for this organisation item; its children are cleared and
                // HasChildren is taken from the server data.
                var parentCameraItem = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (parentCameraItem != null)
                {
                    parentCameraItem.Children.Clear();
                    parentCameraItem.HasChildren = organizationDeviceItem.hasChildren;
                }
                if (organizationDeviceItem.organizationDeviceModelListDict != null
                    && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        var cameraItem = Function.TreeDataManager.Instance().CreatRegionNode(item.Value, false, CyveNo.Models.TreeViewArea.MainWindowLeft);
                        // The collection is reassigned after each region child is merged in.
                        CameraItemCollection = Function.DeviceTreeFunction.BindReginWithGroupDataList(CameraItemCollection, cameraItem);
                    }
                }
            });
        }

        private void CallBackDeviceList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM currentItem = null;
            // This UI call captures the target node; the batched adds below depend on it. No map
            // notification follows in this tree.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸识别清空设备列表节点数据", () =>
            {
                currentItem = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (currentItem != null)
                {
                    currentItem.Children.Clear();
                }
            });
            if (organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
            {
                // Above 100 devices, each node is queued separately at ContextIdle priority so the
                // UI stays responsive; 100 or fewer are built in one UI call.
                if (organizationDeviceItem.deviceModelList.Count() > 100)
                {
                    foreach (var item in organizationDeviceItem.deviceModelList)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("人脸识别异步加载设备列表节点数据", () =>
                        {
                            bool isPlaying = SetIsPlaying(item);
                            var cameraItem = Function.TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                            // Adds directly to the node captured above, if it was found.
                            currentItem?.Children.Add(cameraItem);
                        }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    }
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸识别加载设备列表节点数据", () =>
                    {
                        foreach (var item in organizationDeviceItem.deviceModelList)
                        {
                            bool isPlaying = SetIsPlaying(item);
                            var cameraItem = Function.TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                            // Each device is merged through BindDeviceDataList, and the collection
                            // is reassigned every time.
                            CameraItemCollection = Function.DeviceTreeFunction.BindDeviceDataList(CameraItemCollection, cameraItem);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Same rule as the main tree: on PreViewCtl a device is playing if it is in the
        /// played-device list, on PlayBackCtl if it is the playback device, and otherwise it is
        /// false.
        /// </summary>
        private bool SetIsPlaying(IModelDataHandle.ResponseModel.NetDataDeviceList item)
        {
            bool isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = CyveNo.SaveData.SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = (item.deviceCode == CyveNo.SaveData.SaveDataPlayDevice.g_playBackDevice);
                    break;
            }
            return isPlaying;
        }

        private void CallBackWaitLoadingData(object pArgs)
        {
            // A null payload is ignored.
            if (pArgs == null)
            {
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Runs on the calling thread with no UI marshalling, and works on the node currently
            // in the tree.
            CameraItemVM currentItem = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
            if (currentItem == null)
            {
                return;
            }
            // All children are replaced by a single loading node until the real data callback
            // rebuilds them.
            currentItem.Children.Clear();
            var cameraItem = Function.TreeDataManager.Instance().CreatIsLoadingNode(organizationDeviceItem);
            currentItem.Children.Add(cameraItem);
        }

        /// <summary>
        /// Walks an organisation item depth-first. Type 1 items get the region callback, and type 2
        /// items with devices get the device callback. Recursion continues only into type 1 items
        /// whose hasChildren is set.
        /// </summary>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // Each level locks its own item and keeps the parent's lock while recursing into
            // children.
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
        #endregion
    }
}
