/*
 * Runs the camera-selection window: once the load command fires it subscribes callbacks on
 * EventMgr, builds a device-list tree and a cascade tree from CusDeviceMgr data, and then fills in
 * nodes as callbacks deliver sub-regions and device pages. Tree edits are handed to the UI
 * dispatcher through the AsyncExecute helpers, and each device in a page is queued as its own
 * dispatcher operation. Checkbox notifications keep parent and child check states consistent
 * through a static dictionary that both trees share. On OK, checked type-3 nodes from both trees
 * are cloned into a static list, broadcast with NotifyDeviceChoosenDone, and the window is closed.
 * Window_Closing unsubscribes callbacks and switches the tree checkboxes off again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.ViewModels;
using DrareTra.Event;
using System.Collections.Generic;
using CyveNo.Models;
using CyveNo.Event;

namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// Description:摄像机选择界面的VM
    /// </summary>
    public class SelectDeviceVM : ViewModelBase
    {
        /// <summary>
        /// Static, so every instance of this view model shares it. Window_Ok clears and refills it,
        /// and passes this same list object as the event argument. A receiver that keeps the
        /// reference will see it emptied by the next OK.
        /// </summary>
        static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();
        /// <summary>
        /// Maps a parent node id to the CheckBoxParas of its checked children. It is static, so it
        /// outlives a closed window and is used by both the device-list and cascade checkbox
        /// handlers. Checking a parent adds an empty entry for it. Unchecking a parent's last
        /// recorded child removes the entry.
        /// </summary>
        static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// The owning window, taken from the constructor argument with an "as" cast. It is null
        /// when that argument is not a SelectDeviceWindow. Window_Ok closes it.
        /// </summary>
        SelectDeviceWindow win;

        /// <summary>
        /// Holds the most recently queued per-device insertion. Both device-page callbacks write to
        /// it and check it for Aborted before queuing the next device.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation = null;
        #region 属性
        /// <summary>
        /// Starts as true. This class changes it only through the IsLoadedData setter.
        /// </summary>
        private bool _isLoadedData = true;

        /// <summary>
        /// Bound to the device-list tree. Callbacks may replace the whole instance through the
        /// property setter, using the collection that BindReginWithGroupDataList returns.
        /// </summary>
        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// Bound to the cascade tree. It is rebuilt by InitCascadeListData and reassigned through
        /// the setter in the same way as the device list.
        /// </summary>
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// The device code passed to the constructor. CallBackDeviceChossen overwrites it later.
        /// </summary>
        private string m_DeviceCode = "";

        /// <summary>
        /// 判断是否正在加载树节点中
        /// </summary>
        private bool m_watingDeviceData;

        //tab选项的index
        private int m_selectTabIndex;

        /// <summary>
        /// 判断首次树节点数据是否已加载
        /// </summary>
        public bool IsLoadedData
        {
            get
            {
                return _isLoadedData;
            }
            set
            {
                _isLoadedData = value;
                // Raises PropertyChanged so the binding re-reads the flag.
                OnPropertyChanged(() => IsLoadedData);
            }
        }

        /// <summary>
        /// 设备列表树形绑定数据源
        /// </summary>
        public ObservableCollection<CameraItemVM> DeviceListCameraList
        {
            get
            {
                return m_DeviceListCameraList;
            }
            set
            {
                m_DeviceListCameraList = value;
                // Replacing the collection instance raises a change, so the tree rebinds to the
                // new collection rather than relying on item-level notifications.
                OnPropertyChanged(() => DeviceListCameraList);
            }
        }

        /// <summary>
        /// 级联列表树形绑定数据源
        /// </summary>
        public ObservableCollection<CameraItemVM> CascadeListCameraList
        {
            get
            {
                return m_CascadeListCameraList;
            }
            set
            {
                m_CascadeListCameraList = value;
                // Same rebind as the device list. Needed because the cascade callbacks assign the
                // collection returned by BindReginWithGroupDataList.
                OnPropertyChanged(() => CascadeListCameraList);
            }
        }

        /// <summary>
        /// The selected tab. CallBackLoadingDevices searches the cascade tree when this is 0, and
        /// the device-list tree for any other value.
        /// </summary>
        public int SelectTabIndex
        {
            get { return m_selectTabIndex; }
            set
            {
                m_selectTabIndex = value;
                OnPropertyChanged(() => SelectTabIndex);
            }
        }

        /// <summary>
        /// 要选择的设备编码。这里是把字符串中的设备编码取出来
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return m_DeviceCode;
            }
            set
            {
                m_DeviceCode = value;
                // Raises the change for both the constructor assignment and later updates from
                // NotifyDeviceChoosen.
                OnPropertyChanged(() => DeviceCode);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// Bound by the view. Until it executes, no listeners are registered and both trees stay
        /// empty.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// Bound by the view. It undoes the subscriptions and the checkbox mode that the load
        /// command set up.
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// Runs Window_Ok, which reports the checked devices and closes the window.
        /// </summary>
        public CommandBase okCommand { get; set; }

        #endregion

        #region 构造函数
        /// <summary>
        /// Only stores state and wires the commands. The first argument is expected to be the
        /// SelectDeviceWindow, and the second becomes DeviceCode. No data is loaded here.
        /// </summary>
        public SelectDeviceVM(object obj, string m_deviceCode)
        {
            DeviceCode = m_deviceCode;
            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            okCommand = new CommandBase(Window_Ok);
            // If the argument is not a SelectDeviceWindow, win stays null.
            win = obj as SelectDeviceWindow;
        }
        #endregion

        #region 方法
        /// <summary>
        /// description:窗体加载回调
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Load(object obj)
        {
            #region 注册设备管理界面的事件回调

            // 加载服务器指定行政区域下的子行政区域的数据
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            // 加载服务器指定的行政区域的设备数据
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            // 异常处理
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);
            // 加载服务器指定行政区域下的子行政区域的数据(级联)
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            // 加载服务器指定的行政区域的设备数据(级联)
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            // 获取级联设备列表出错
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);
            // 正在加载设备列表数据
            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            // 当前选中的设备
            EventMgr.AddListener(EventId.NotifyDeviceChoosen, CallBackDeviceChossen);

            // 树节点的展开通知
            EventMgr.AddListener(EventId.TreeNodeExpandNotify, HandleTreeNodeExpandNotify);

            // 设备列表单选框选中状态同步通知
            EventMgr.AddListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate, CallBackDeviceListCheckBoxUpdate);
            // 业务树单选框选中状态同步通知
            EventMgr.AddListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate, CallBackCascadeListCheckBoxUpdate);


            #endregion

            // 初始化数据
            InitDeviceListData();
            // Runs after InitDeviceListData. Each Init method clears only its own collection
            // before refilling it.
            InitCascadeListData();

            // Runs after both Init methods, so it applies to the nodes they have just created,
            // including the roots whose IsCheckBoxEnable they set to false. The "3" argument is
            // passed unchanged; Window_Closing later passes false with null.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
            // Same call for the cascade tree, so both trees show checkboxes while the window is
            // open.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, true, "3");
        }

        /// <summary>
        /// description:窗体关闭事件
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Closing(object obj)
        {
            // 取消事件注册
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            // These removals use the same delegates that Window_Load registered, so each removal
            // matches its registration.
            EventMgr.RemoveListener(EventId.NotifyDeviceChoosen, CallBackDeviceChossen);
            // 加载服务器指定行政区域下的子行政区域的数据
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            // 加载服务器指定的行政区域的设备数据
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            // 异常处理
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);
            // 加载服务器指定行政区域下的子行政区域的数据(级联)
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            // 加载服务器指定的行政区域的设备数据(级联)
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            // 获取级联设备列表出错
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);
            // 设备列表单选框选中状态同步通知
            EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate, CallBackDeviceListCheckBoxUpdate);
            // 业务树单选框选中状态同步通知
            EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate, CallBackCascadeListCheckBoxUpdate);
            // 设置设备树显示单选框
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false, null);
            // Turns off checkbox mode on both trees, reversing the calls made in Window_Load.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false, null);
        }

        /// <summary>
        /// description:点击确定按钮执行的事件
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Ok(object obj)
        {
            // The list is static and may still hold results from an earlier OK, so it is cleared
            // before the trees are scanned.
            m_leftCheckedItem.Clear();
            // 获取选中的所有对象

            GetCascadeListCheckedItem(CascadeListCameraList);
            // The cascade tree is scanned first, so its checked devices come first in the result,
            // followed by those from the device-list tree.
            GetDeviceListCheckedItem(DeviceListCameraList);

            // Sends the filled static list itself, not a copy of it, to NotifyDeviceChoosenDone
            // listeners.
            EventMgr.TriggerEvent(EventId.NotifyDeviceChoosenDone, m_leftCheckedItem);

            // Closes the window only after the event has been triggered.
            win.Close();
        }

        /// <summary>
        /// description:获取设备列表选中的对象
        /// </summary>
        /// <param name="cameraDeviceList"></param>
        private void GetDeviceListCheckedItem(ObservableCollection<CameraItemVM> cameraDeviceList)
        {
            // Stops the recursion at a null or empty level.
            if (cameraDeviceList == null || cameraDeviceList.Count() < 1)
            {
                return;
            }

            foreach (CameraItemVM item in cameraDeviceList)
            {
                // The Clone() result is what gets added to the result list, not the node that is
                // bound to the tree.
                CameraItemVM tempItem = item.Clone() as CameraItemVM;

                // Only checked nodes of type 3 are collected. For example, a checked type-1 region
                // whose three type-3 children are all checked contributes those three children,
                // not the region itself.
                if (tempItem.IsChecked && tempItem.TreeNodeType == 3 && !m_leftCheckedItem.Contains(tempItem))
                {
                    m_leftCheckedItem.Add(tempItem);
                }

                // Recursion goes only into nodes that are not type 3 and have children. A type-3
                // node's children are never scanned.
                if (item.TreeNodeType != 3 && item.Children.Count() > 0)
                {
                    // Recurses on the live node's Children, not on the clone's.
                    GetDeviceListCheckedItem(item.Children);
                }
            }
        }

        /// <summary>
        /// description:获取级联列表选中的对象
        /// </summary>
        /// <param name="cameraCascadeList"></param>
        private void GetCascadeListCheckedItem(ObservableCollection<CameraItemVM> cameraCascadeList)
        {
            // Same walk as GetDeviceListCheckedItem, but run first over the cascade tree. Both
            // methods write into the one static result list.
            if (cameraCascadeList == null || cameraCascadeList.Count() < 1)
            {
                return;
            }

            foreach (CameraItemVM item in cameraCascadeList)
            {
                // The clone, not the bound tree node, is what ends up in the result.
                CameraItemVM tempItem = item.Clone() as CameraItemVM;

                // Same filter: only checked nodes of type 3 are collected.
                if (tempItem.IsChecked && tempItem.TreeNodeType == 3 && !m_leftCheckedItem.Contains(tempItem))
                {
                    m_leftCheckedItem.Add(tempItem);
                }

                // Descends through every non-type-3 node that has children.
                if (item.TreeNodeType != 3 && item.Children.Count() > 0)
                {
                    GetCascadeListCheckedItem(item.Children);
                }
            }
        }
        /// <summary>
        /// description:树节点的展开通知
        /// </summary>
        /// <param name="obj"></param>
        private void HandleTreeNodeExpandNotify(object obj)
        {
            // 取得当前的对象
            OrganizationDeviceItem item = obj as OrganizationDeviceItem;

            // 是否加载数据
            if (item != null && item.deviceModelList != null && item.deviceModelList.Count != 0)
            {
                // 填充设备树节点的数据
                List<CameraItemVM> deviceList = new List<CameraItemVM>();
                foreach (DeviceItem deviceItem in item.deviceModelList)
                {
                    // 创建设备节点信息
                    CameraItemVM deviceVm = TreeDataManager.Instance().CreatDeviceNode(deviceItem, false, true);

                    // 填充列表
                    deviceList.Add(deviceVm);
                }
            }
        }

        /// <summary>
        /// description:双击设备树节点时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // 获得选中的节点在节点树中的位置
            CameraItemVM item = (sender as TreeView).SelectedValue as CameraItemVM;

            // 排除异常情况
            if (item == null)
            {
                // A double-click that selects nothing does nothing.
                return;
            }

            // 双击的是加载中，加载更多的设备
            if (item.TreeNodeType == 99
                || item.TreeNodeType == 100)
            {
                // Nodes of type 99 or 100 are ignored, matching the loading and load-more marker
                // noted above.
                return;
            }

            //是区域就返回
            if (item.TreeNodeType != 3)
            {
                // A node with no parentId, treeType "6" and an id equal to its DisplayName expands
                // with its own isSearchInfo flag. Every other non-device node expands with true.
                // Type-3 nodes fall through and nothing happens.
                if(item.parentId == null && item.treeType == "6" && item.id == item.DisplayName)
                {
                    // 点击区域名称，加载区域详情数据
                    item.TreeViemItemExpanded(item.isSearchInfo);
                    return;
                }

                // 点击区域名称，加载区域详情数据
                item.TreeViemItemExpanded(true);
                // Every non-device node returns here. Only type-3 nodes reach the end of the
                // method, and they do nothing.
                return;
            }
        }

        /// <summary>
        /// description:加载下一页的数据
        /// </summary>
        /// <param name="SelectItem"></param>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            // 排除异常情况
            if (SelectItem.IsShowLoadMore == false)
            {
                // Only a node flagged as load-more can request the next page.
                return;
            }

            // 上次获取设备列表数据未完成不接受下一轮请求
            if (m_watingDeviceData)
            {
                // m_watingDeviceData stays true from a request until a device-list or error
                // callback resets it. Any further page requests are dropped until then.
                return;
            }

            // 获取设备列表数据
            m_watingDeviceData = true;
            // The flag is set before the request is sent, so a second call that arrives before the
            // reply is rejected.
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        /// <summary>
        /// description:设备列表数据填充
        /// </summary>
        private void InitDeviceListData()
        {
            // 获取设备列表数据
            Dictionary<string, OrganizationDeviceItem> dict = CusDeviceMgr.GetAllOrganizationDevice();

            // 清空列表数据
            DeviceListCameraList.Clear();

            // 是否加载数据
            if (dict != null && dict.Count > 0)
            {
                // One root node is created for each entry in the organization dictionary, in the
                // dictionary's enumeration order.
                foreach (KeyValuePair<string, OrganizationDeviceItem> home in dict)
                {
                    OrganizationDeviceItem organizationDeviceItem = home.Value;

                    // Region nodes here are tagged with the device-list area, the same tag that
                    // device nodes added later to this tree receive.
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftDeviceList);

                    // Root nodes start with the checkbox off and collapsed. Window_Load then calls
                    // SetDeviceTreeCheckBoxEnable on the whole tree.
                    cItem.IsCheckBoxEnable = false;

                    cItem.IsExpand = false;

                    // 填充树节点的子节点数据
                    if (DeviceListCameraList.Where(t => t.id == cItem.id).ToList().Count() == 0)
                    {
                        // Skips a root whose id is already present. If two entries carry the same
                        // id, only the first becomes a root.
                        DeviceListCameraList.Add(cItem);
                    }

                }
            }
        }

        /// <summary>
        /// description:设备列表异步获取数据的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            // The payload is expected to be an OrganizationDeviceItem. The tree work is handed to
            // the UI helper because the callback may arrive off the UI thread.
            var oItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("下级节点数据回调", () =>
            {
                // 项是否存在
                var citem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, oItem);

                // 清除已经生成的透明图层和加载中的图标
                if (citem != null)
                {
                    // Matching children are collected first and removed in a second loop, because
                    // removing from a collection while a foreach is enumerating it throws
                    // InvalidOperationException.
                    List<CameraItemVM> removeCameraItemVM = new List<CameraItemVM>();
                    foreach (CameraItemVM camera in citem.Children)
                    {
                        // Children of types 1, 2 and 99 are removed. Type-3 device nodes already
                        // under the node are kept.
                        if (camera.TreeNodeType == 1 || camera.TreeNodeType == 2 || camera.TreeNodeType == 99)
                        {
                            removeCameraItemVM.Add(camera);
                        }
                    }

                    foreach (CameraItemVM cb in removeCameraItemVM)
                    {
                        citem.Children.Remove(cb);
                    }
                }

                // 填充设备级联列表的数据
                if (oItem.organizationDeviceModelListDict != null && oItem.organizationDeviceModelListDict.Count > 0)
                {
                    //根据项级别节点 递归 填充设备级联列表的数据
                    ObservableCollection<CameraItemVM> SubRegionWithStatisticList = new ObservableCollection<CameraItemVM>();

                    foreach (KeyValuePair<string, OrganizationDeviceItem> home in oItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem organizationItem = home.Value;
                        // Each sub-region becomes a region node tagged with the device-list area.
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationItem, false, TreeViewArea.AddDeviceToLeftDeviceList);
                        if (citem != null)
                        {
                            // The new sub-region takes on the parent's checkbox-enabled and
                            // checked state, so a region checked before it was expanded passes its
                            // check down one level.
                            cItem.IsCheckBoxEnable = citem.IsCheckBoxEnable;
                            cItem.IsChecked = citem.IsChecked;
                        }
                        SubRegionWithStatisticList.Add(cItem);
                        // BindReginWithGroupDataList returns the collection to use, and assigning
                        // it through the setter lets the tree rebind.
                        DeviceListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(DeviceListCameraList, cItem);
                    }

                    // 获取行政区域统计列表数据
                    TreeDataManager.Instance().getRegionWithStatisticList(SubRegionWithStatisticList, 0);
                }
            });
        }

        /// <summary>
        /// description:设备列表异步获取数据的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            // 异常处理
            if (pArgs is string)
            {
                // 清除加载图标
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    // A string payload is the region code of a request that returned no device
                    // page. Only the loading item under that region is removed.
                    string regionCode = pArgs.ToString();
                    // The lookup runs inside the UI delegate, so it sees the tree as it is when
                    // the delegate executes.
                    var cvm = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, regionCode);
                    if (cvm != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(cvm.Children);
                    }
                });

                // 允许执行发送下一轮请求
                m_watingDeviceData = false;
                // The flag reset just above runs on the calling thread right away, not after the
                // queued UI work.
                return;
            }

            // Anything that is not a string is treated as an OrganizationDeviceItem carrying one
            // page of devices.
            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM currentItem = null;
            // 后台线程辅助类
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            // Work happens in two stages. The first delegate finds the target node and, when
            // NeedRefresh is set, clears its device children. The continuation then inserts the
            // new devices one by one. currentItem is captured so that the second stage sees what
            // the first one found.
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空设备树数据",
            () =>
            {
                // 先去掉透明图层
                if (organizationDeviceItem.NeedRefresh)
                {
                    // 需要清空
                    currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                }
                else
                {
                    // 需要追加，直接取对象
                    currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                // 如果为空，表示已经移除去
                if (organizationDeviceItem.NeedRefresh && (currentItem != null))
                {
                    // 清空目前以外的设备列表
                    treeThreadHelper.RemoveDataOneByOne(currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                }

                // The true result lets AsyncExecuteContinueWith move on to the continuation.
                return true;
            },
           () =>
           {
               // 开启独立的线程逐步修改树节点项
               if (currentItem == null)
               {
                   // The node has left the tree, so nothing is inserted. The flag is still reset
                   // so that later pages can be requested.
                   m_watingDeviceData = false;
                   return;
               }
               List<DispatcherOperation> operations = new List<DispatcherOperation>();
               foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
               {
                   // Each device is queued as its own ContextIdle operation, so the UI can render
                   // and handle input between insertions.
                   m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载设备树设备列表数据", () =>
                   {
                       // 1.重置树节点数据
                       bool isPlay = SetIsPlaying(item);

                       // 3.重置树节点数据
                       CameraItemVM deviceVm = TreeDataManager.Instance().CreatDeviceNode(item, isPlay, false);
                       // Each new device takes the parent's checked state, so a page loaded under
                       // a checked region arrives already checked.
                       deviceVm.IsChecked = currentItem.IsChecked;
                       deviceVm.IsCheckBoxEnable = true;
                       // Tags the node with the same device-list area as this tree's region nodes.
                       deviceVm.treeViewArea = TreeViewArea.AddDeviceToLeftDeviceList;

                       // Runs on the dispatcher. Devices are added in the order of
                       // deviceModelList, each in its own ContextIdle operation.
                       currentItem.Children.Add(deviceVm);

                       // 委托参数
                   }, DispatcherPriority.ContextIdle);

                   // Once an operation comes back Aborted, no more devices from this page are
                   // queued. Operations already queued are still waited on below.
                   if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                   {
                       break;
                   }
                   if (m_DispatcherOperation != null)
                   {
                       // Only operations that were actually returned are waited on.
                       operations.Add(m_DispatcherOperation);
                   }
               }

               // 等待异步执行结束
               foreach (DispatcherOperation operation in operations)
               {
                   // Blocks this continuation until every queued insertion has finished, so the
                   // final step below sees the full page.
                   operation.Wait();
               }

               // 异步移除加载元素
               AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
               {
                   // The final step re-enables the parent's checkbox. It then either places a
                   // load-more item at the end, when the server reports more devices, or removes
                   // the loading item.
                   currentItem.IsCheckBoxEnable = true;
                   // 判断是否还有未加载的树节点
                   if (organizationDeviceItem.IsShowLoadMore)
                   {
                       // 生成加载项
                       DeviceTreeFunction.SetLoadingLast(currentItem.Children, true);
                   }
                   else
                   {
                       // 移除加载项
                       DeviceTreeFunction.RemoveLoadingItem(currentItem.Children);
                   }
               }, DispatcherPriority.Background);
               // Reset after the final step is queued with BeginInvoke at Background priority, so
               // the next page may be requested before that step has run.
               m_watingDeviceData = false;
           });
        }

        /// <summary>
        /// description:设备列表异步获取数据的错误通知
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetError(object pArgs)
        {
            // 异常处理
            if (pArgs is string)
            {
                // 清除加载图标
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    // Only string payloads, which are region codes, are handled. Anything else is
                    // ignored and leaves the wait flag as it was.
                    string regionCode = pArgs.ToString();
                    var cvm = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, regionCode);
                    if (cvm != null)
                    {
                        // The region's children are handed to LoadAgain with false, so the user
                        // can retry.
                        DeviceTreeFunction.LoadAgain(cvm.Children, false);
                    }
                });

                // 允许执行发送下一轮请求
                m_watingDeviceData = false;
                // The device-list and cascade callbacks all share this one flag, so an error from
                // either tree unblocks paging in both.
                return;
            }
        }

        /// <summary>
        /// Same as CallBackDeviceListNetError, but looks the region up in the cascade tree.
        /// </summary>
        private void CallBackDeviceListNetErrorForCus(object pArgs)
        {
            // 异常处理
            if (pArgs is string)
            {
                // 清除加载图标
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    string regionCode = pArgs.ToString();
                    var cvm = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, regionCode);
                    if (cvm != null)
                    {
                        // Puts the cascade region's children into the retry state through
                        // LoadAgain.
                        DeviceTreeFunction.LoadAgain(cvm.Children, false);
                    }
                });

                // 允许执行发送下一轮请求
                m_watingDeviceData = false;
                // Resets the flag shared with the device-list callbacks.
                return;
            }
        }

        /// <summary>
        /// description:设备列表单选框选中状态同步通知
        /// </summary>
        /// <param name="pArgs"></param>
        /// 
        private void CallBackDeviceListCheckBoxUpdate(object pArgs)
        {
            // A null payload is ignored.
            if (pArgs == null)
                return;

            // A direct cast, so a payload of any other type throws InvalidCastException.
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;
            // Branches on check and uncheck. Within each, treeViewType 1 or 2 is handled as a
            // parent node and anything else as a child.
            if (checkBoxParas.isCheck == true)//选中状态
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)
                {
                    //判断父节点字典是否包含id,不包含，则添加
                    if (!m_LeftCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        // Checking a parent records an empty child list for its id. Its children
                        // are not added to that list here.
                        m_LeftCheckedDic.Add(checkBoxParas.id, checkBoxParasList);
                    }

                    //已选中的父节点,其子节点也应选中
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.id);
                    // The check is pushed down to direct children only, and only if the parent is
                    // currently found in the device-list tree.
                    if (currentItem != null && currentItem.Children != null && currentItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM citem in currentItem.Children)
                        {
                            if (!citem.IsChecked)
                                citem.IsChecked = true;
                        }
                    }
                }
                else
                {
                    // For a child, the entry is keyed by parendId.
                    string parendId = checkBoxParas.parendId;

                    //判断子节点列表是否包含该节点，不包含则添加
                    if (!m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parendId, checkBoxParasList);
                    }

                    // Duplicates are checked with List.Contains on the CheckBoxParas object, while
                    // the uncheck path below matches children by id.
                    if (!m_LeftCheckedDic[parendId].Contains(checkBoxParas))
                    {
                        //添加到子节点列表
                        m_LeftCheckedDic[parendId].Add(checkBoxParas);

                        //查找父节点
                        CameraItemVM parentNode = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parendId);
                        if (parentNode == null)
                        {
                            // If the parent is not in this tree, the child is still recorded in
                            // the dictionary.
                            return;
                        }

                        //若父节点未选中，说明该节点是子节点选中后才展开，子节点列表加载完毕后，应全部选中
                        if (parentNode.IsChecked != true)
                        {
                            // A checked child under an unchecked parent marks the parent as partly
                            // checked.
                            parentNode.IsChildMultCheck = true;
                        }

                        //如果子节点全部选中，则父节点应全部选中
                        if (parentNode.Children.Where(t => t.IsChecked == false).Count() < 1)
                        {
                            if (parentNode.IsChildMultCheck)
                            {
                                parentNode.IsChildMultCheck = false;
                            }
                            if (parentNode.IsChecked != true)
                            {
                                parentNode.IsChecked = true;
                                // Returns right after checking the parent, so nothing else runs
                                // for this notification.
                                return;
                            }
                        }
                    }
                }

            }
            else//未选中状态
            {
                // Unchecking a parent clears its direct children in the tree but leaves its
                // dictionary entry in place.
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)//父节点未选中
                {
                    //已选中的父节点,取消选中状态，其子节点也应取消选中
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.id);

                    if (currentItem == null)
                    {
                        // Nothing happens if the parent is not found in the device-list tree.
                        return;
                    }

                    if (currentItem.Children != null && currentItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM citem in currentItem.Children)
                        {
                            if (citem.IsChecked)
                                citem.IsChecked = false;
                        }
                    }
                }
                else//子节点未选中
                {
                    string parendId = checkBoxParas.parendId;
                    // Only children recorded in the dictionary update their parent here. A child
                    // that was checked only through its parent's cascade has no entry and is
                    // skipped.
                    if (m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        if (m_LeftCheckedDic[parendId].Select(t => t.id).ToList().Contains(checkBoxParas.id))
                        {
                            //移除选中的子节点
                            m_LeftCheckedDic[parendId].RemoveAll(t => t.id == checkBoxParas.id);
                            // The parent's key is removed as soon as its last recorded child goes.
                            // For example, if P holds [A, B], unchecking A leaves [B] and marks P
                            // partial. Unchecking B empties the list, removes P's key, and
                            // unchecks P.
                            if (m_LeftCheckedDic[parendId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parendId);
                            }

                            //查找父节点
                            CameraItemVM parentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.parendId);
                            if (parentItem == null)
                            {
                                // If the parent is no longer in the tree, the dictionary has
                                // already been updated and nothing else changes.
                                return;
                            }

                            //移除子节点后父节点应选中状态变更
                            //字典中存在父节点，则为复选框
                            if (m_LeftCheckedDic.ContainsKey(parendId) && m_LeftCheckedDic[parendId].Count() > 0)
                            {
                                // Checked children are still recorded, so the parent shows as
                                // partial.
                                parentItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                //1.若父节点已选中，则取消选中状态
                                if (parentItem.IsChecked == true)
                                {
                                    // With no recorded checked children left, the parent is
                                    // unchecked and its partial mark is cleared.
                                    parentItem.IsChecked = false;
                                }

                                //2.取消复选状态
                                parentItem.IsChildMultCheck = false;
                            }

                            //父节点应取消选中状态
                            int checkCount = parentItem.Children.Where(t => t.IsChecked == true).Count();
                            // Counts checked children in the live tree. Having none forces the
                            // parent unchecked, even if the dictionary decided otherwise above.
                            if (checkCount < 1)
                            {
                                parentItem.IsChecked = false;
                            }
                            else
                            {
                                // A parent that is still checked but has some unchecked children
                                // gets marked as partial.
                                if (checkCount < parentItem.Children.Count)//父节点中还有未选中的节点
                                {
                                    //父节点应复选框选中
                                    if (parentItem.IsChecked == true)
                                    {
                                        parentItem.IsChildMultCheck = true;
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// description:初始化业务树数据
        /// </summary>
        private void InitCascadeListData()
        {
            // 取得全部的业务树数据
            Dictionary<string, OrganizationDeviceItem> dict = CusDeviceMgr.GetAllOrganizationCusDevice();

            // 清空原业务树列表数据
            CascadeListCameraList.Clear();
            // 有业务树数据
            if (dict != null && dict.Count > 0)
            {
                // The "jiankongRoot" entry is added first, so it always sits at index 0 of the
                // cascade tree, and the loop below skips it.
                if (dict.ContainsKey("jiankongRoot"))
                {
                    // 获取监控根节点数据
                    OrganizationDeviceItem jiankongRoot = dict["jiankongRoot"];

                    // 监控节点独立添加到业务树列表
                    CameraItemVM jiankongItem = TreeDataManager.Instance().CreatRegionNode(jiankongRoot, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    // Like the other roots, it starts with the checkbox off and collapsed.
                    jiankongItem.IsCheckBoxEnable = false;
                    jiankongItem.IsExpand = false;
                    CascadeListCameraList.Add(jiankongItem);
                }

                // 填充业务树列表数据
                foreach (KeyValuePair<string, OrganizationDeviceItem> home in dict)
                {
                    if (home.Key == "jiankongRoot")
                    {
                        // Already added above, so it is not added a second time.
                        continue;
                    }
                    OrganizationDeviceItem organizationDeviceItem = home.Value;

                    // 创建树业务树根节点
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    // Root checkboxes start off. Window_Load then enables checkboxes across the
                    // whole tree.
                    cItem.IsCheckBoxEnable = false;

                    // 级联树:避免服务端数据更新移除本机的业务树节点，要做删除前判断
                    CameraItemVM currentCItem = CascadeListCameraList.FirstOrDefault(obj => { return obj.DisplayName == cItem.DisplayName; });
                    // A root whose DisplayName matches an existing one replaces it at the same
                    // index, keeping its position in the tree.
                    if (currentCItem != null)
                    {
                        int p_index = CascadeListCameraList.IndexOf(currentCItem);
                        // Assigning by index raises a Replace notification in
                        // ObservableCollection, and the tree redraws that row.
                        CascadeListCameraList[p_index] = cItem;
                    }
                    // 填充树节点到tree中
                    else if (CascadeListCameraList.Where(t => t.id == cItem.id).ToList().Count() == 0)
                    {
                        // Otherwise the root is added only if no root already has the same id.
                        CascadeListCameraList.Add(cItem);

                    }

                    // Any non-level-1 entry gets a second node whose parentId equals its own id.
                    // CallBackCusReginWithGroupDataList later walks down through such single
                    // id-equals-parentId children.
                    if (organizationDeviceItem.level != 1)
                    {
                        // 递归为业务节点填充行政区域节点数据
                        CameraItemVM childCItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.MainWindowLeft);

                        // 显示业务树 显示层级是以业务树 为父节点 后台数据无业务树 根节点数据 为了header dispaly 方便故设置普通节点 id = parentid 的规则数据
                        childCItem.DisplayName = organizationDeviceItem.name;
                        childCItem.parentId = organizationDeviceItem.id;

                        // Binds the child node into the tree and reassigns the collection through
                        // the setter so the view rebinds.
                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, childCItem);
                    }


                }
            }
        }

        /// <summary>
        /// description:业务树异步获取数据的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusReginWithGroupDataList(object pArgs)
        {
            var oItem = pArgs as OrganizationDeviceItem;
            // Uses the AsyncExecuteAppUIInvoke helper rather than the Task-based one used by the
            // device-list callback.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-同步加载下级业务树节点", () =>
            {
                // 项是否存在
                var citem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, oItem);

                // 清除已经生成的透明图层和加载中的图标
                if (citem != null)
                {
                    // 级联树下级节点数据未隐藏，只隐藏了第一个，这里要遍历下级树节点操作
                    while (citem.Children.Count == 1 && citem.Children[0].id == citem.Children[0].parentId)
                    {
                        citem = citem.Children[0];
                    }

                    // Children are collected first and removed afterwards, because removing during
                    // foreach would throw.
                    List<CameraItemVM> removeCameraItemVM = new List<CameraItemVM>();
                    foreach (CameraItemVM camera in citem.Children)
                    {
                        // Removes child nodes of types 1, 2 and 99 from the resolved node and
                        // keeps the device nodes.
                        if (camera.TreeNodeType == 1 || camera.TreeNodeType == 2 || camera.TreeNodeType == 99)
                        {
                            removeCameraItemVM.Add(camera);
                        }
                    }

                    foreach (CameraItemVM cb in removeCameraItemVM)
                    {
                        citem.Children.Remove(cb);
                    }
                }
                else
                {
                    // 找父节点
                    string parentid = oItem.parentId;
                    // A node not yet in the tree is attached under its parent. If the parent is
                    // missing too, the whole callback stops, sub-regions included.
                    var parent = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentid);
                    if (parent == null)
                    {
                        return;
                    }
                    CameraItemVM childCItem = TreeDataManager.Instance().CreatRegionNode(oItem, false, TreeViewArea.AddDeviceToLeftCascadeList);

                    // Starts collapsed, so it loads nothing until it is opened.
                    childCItem.IsExpand = false;   // 第一次点开不加载

                    // Adding to the parent's Children shows the new node in the tree.
                    parent.Children.Add(childCItem);
                }

                // 填充设备级联列表的数据
                if (oItem.organizationDeviceModelListDict != null && oItem.organizationDeviceModelListDict.Count > 0)
                {
                    //根据项级别节点 递归 填充设备级联列表的数据
                    ObservableCollection<CameraItemVM> SubRegionWithStatisticList = new ObservableCollection<CameraItemVM>();

                    foreach (KeyValuePair<string, OrganizationDeviceItem> home in oItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem organizationItem = home.Value;
                        // Cascade sub-regions get the cascade area. Unlike the device-list
                        // callback, they do not inherit the parent's checked state.
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        cItem.IsExpand = false;   // 第一次点开不加载
                        SubRegionWithStatisticList.Add(cItem);
                        // Each sub-region is bound separately, and the collection is reassigned
                        // through the setter each time.
                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, cItem);
                    }

                    // 获取行政区域统计列表数据
                    TreeDataManager.Instance().requestRegionWithStatisticListNew(oItem.regionType.ToString(), oItem.realRegionCode, SubRegionWithStatisticList);
                    // Requests online-device counts for the same sub-regions with the same keys.
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount(oItem.regionType.ToString(), oItem.realRegionCode, SubRegionWithStatisticList);
                }
            });
        }

        /// <summary>
        /// description:设备列表异步获取数据的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusDeviceList(object pArgs)
        {
            // 异常处理
            if (pArgs is string)
            {
                // 清除加载图标
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    // A string payload is a region code in the cascade tree with no device page.
                    // Its loading item is removed.
                    string regionCode = pArgs.ToString();
                    var cvm = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, regionCode);
                    if (cvm != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(cvm.Children);
                    }
                });

                // 允许执行发送下一轮请求
                m_watingDeviceData = false;
                // Unblocks paging right away, before the queued UI removal has run.
                return;
            }

            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            var regionCode2 = organizationDeviceItem.id;
            CameraItemVM currentItem = null;
            // 后台线程辅助类
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            // Same two stages as CallBackDeviceList, run against the cascade tree: find the target
            // and optionally clear it, then insert devices one per dispatcher operation.
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空业务树数据",
            () =>
            {
                // 先去掉透明图层
                if (organizationDeviceItem.NeedRefresh)
                {
                    // 需要清空
                    currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                }
                else
                {
                    // 需要追加，直接取对象
                    currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                // 如果为空，表示已经移除去
                if (organizationDeviceItem.NeedRefresh && (currentItem != null))
                {
                    // 清空目前以外的设备列表
                    treeThreadHelper.RemoveDataOneByOne(currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                }

                // Returning true lets the continuation run.
                return true;
            },
            () =>
            {
                // 开启独立的线程逐步修改树节点项
                if (currentItem == null)
                {
                    // The target is gone, so only the wait flag is reset.
                    m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    // Each device is queued separately at ContextIdle, in list order, as in the
                    // device-list callback.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        // 1.重置树节点数据
                        bool isPlay = SetIsPlaying(item);

                        // 3.重置树节点数据
                        CameraItemVM deviceVm = TreeDataManager.Instance().CreatDeviceNode(item, isPlay, false);
                        // New devices take the parent region's checked state.
                        deviceVm.IsChecked = currentItem.IsChecked;
                        deviceVm.IsCheckBoxEnable = true;
                        // Tagged with the cascade area so they belong to this tree's checkbox
                        // handling.
                        deviceVm.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;

                        currentItem.Children.Add(deviceVm);

                        // 委托参数
                    }, DispatcherPriority.ContextIdle);

                    // Queuing stops after the first aborted operation.
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                    }
                }

                // 等待异步执行结束
                foreach (DispatcherOperation operation in operations)
                {
                    // Waits until every queued insertion has run before the final step.
                    operation.Wait();
                }

                // 异步移除加载元素
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                {
                    // 绑定单选框
                    currentItem.IsCheckBoxEnable = true;

                    // 判断是否还有未加载的树节点
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        // 生成加载项
                        DeviceTreeFunction.SetLoadingLast(currentItem.Children, true);
                    }
                    else
                    {
                        // 移除加载项
                        DeviceTreeFunction.RemoveLoadingItem(currentItem.Children);
                    }
                }, DispatcherPriority.Background);
                // Reset right after the final step is queued, not after it has finished.
                m_watingDeviceData = false;
            });
        }


        /// <summary>
        /// description:业务树加载设备数据
        /// </summary>
        /// <param name="pArgs"></param>
        /// <returns></returns>
        private void CallBackLoadingDevices(object pArgs)
        {
            // A null payload is ignored.
            if (pArgs == null)
                return;

            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Search-result nodes never get a loading indicator.
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }
            CameraItemVM pItem;
            // Tab index 0 looks in the cascade tree. Any other index looks in the device-list
            // tree.
            if (SelectTabIndex == 0)
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
            }
            else
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
            }
            // Nothing changes if the node is not in the chosen tree.
            if (pItem == null)
                return;

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () =>
            {
                // Only the first child flagged IsShowLoadMore changes: it gets the loading text
                // and the animated image. If there is none, nothing happens.
                CameraItemVM loadingItem = pItem.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                if (loadingItem != null)
                {
                    loadingItem.DisplayName = "加载中";
                    loadingItem.IsLoadingImgGif = true;
                }
            });
        }
        /// <summary>
        /// description:选中设备返回信息
        /// </summary>
        /// <param name="pArgs"></param>
        /// <returns></returns>
        private void CallBackDeviceChossen(object pArgs)
        {
            // 如果参数是空则直接退出
            if (pArgs == null)
                return;
            // A non-null payload that is not a string sets DeviceCode to null, because of the "as"
            // cast.
            DeviceCode = pArgs as string;
        }
        /// <summary>
        /// description 设置播放状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool SetIsPlaying(DeviceItem item)
        {
            bool isPlay = false;
            // A null MyBase makes the switch value null. No case matches, so the result stays
            // false.
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    // On the preview page, a device counts as playing if SaveDataPlayDevice
                    // contains its code.
                    isPlay = CyveNo.SaveData.SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    // On the playback page, only a device equal to the single g_playBackDevice
                    // code counts as playing.
                    isPlay = item.deviceCode == CyveNo.SaveData.SaveDataPlayDevice.g_playBackDevice;
                    break;
            }
            // Any other page returns false.
            return isPlay;
        }
        /// <summary>
        /// description:业务树根节点树节点选中状态同步通知
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCascadeListCheckBoxUpdate(object pArgs)
        {
            // Mirrors CallBackDeviceListCheckBoxUpdate against the cascade tree. It uses the same
            // static dictionary, so a parent id present in both trees shares one entry.
            if (pArgs == null)
                return;

            // The direct cast throws InvalidCastException for any other payload type.
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;
            if (checkBoxParas.isCheck == true)//选中状态
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)
                {
                    //判断父节点字典是否包含id,不包含，则添加
                    if (!m_LeftCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        // Checking a parent creates an empty entry for it.
                        m_LeftCheckedDic.Add(checkBoxParas.id, checkBoxParasList);
                    }

                    //已选中的父节点,其子节点也应选中
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.id);
                    // Checks the direct children of the parent found in the cascade tree.
                    if (currentItem.Children != null && currentItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM citem in currentItem.Children)
                        {
                            if (!citem.IsChecked)
                                citem.IsChecked = true;
                        }
                    }
                }
                else
                {
                    string parendId = checkBoxParas.parendId;

                    //判断子节点列表是否包含该节点，不包含则添加
                    if (!m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parendId, checkBoxParasList);
                    }

                    // Duplicates are found by object equality here, but by id in the uncheck
                    // branch.
                    if (!m_LeftCheckedDic[parendId].Contains(checkBoxParas))
                    {
                        //添加到子节点列表
                        m_LeftCheckedDic[parendId].Add(checkBoxParas);

                        //查找父节点
                        CameraItemVM parentNode = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parendId);
                        if (parentNode == null)
                        {
                            // If the parent is not in the cascade tree, only the dictionary
                            // changes.
                            return;
                        }
                        //若父节点未选中，说明该节点是子节点选中后才展开，子节点列表加载完毕后，应全部选中
                        if (parentNode.IsChecked != true)
                        {
                            // A checked child under an unchecked parent marks the parent as
                            // partial.
                            parentNode.IsChildMultCheck = true;
                        }

                        //如果子节点全部选中，则父节点应全部选中
                        if (parentNode.Children.Where(t => t.IsChecked == false).Count() < 1)
                        {
                            // Once no child is unchecked, the partial mark is cleared and the
                            // parent is checked.
                            if (parentNode.IsChildMultCheck)
                            {
                                parentNode.IsChildMultCheck = false;
                            }
                            if (parentNode.IsChecked != true)
                            {
                                // Returns right after checking the parent.
                                parentNode.IsChecked = true;
                                return;
                            }
                        }
                    }
                }

            }
            else//未选中状态
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)//父节点未选中
                {
                    //已选中的父节点,取消选中状态，其子节点也应取消选中
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.id);
                    // Nothing happens if the parent is not found in the cascade tree.
                    if (currentItem == null)
                    {
                        return;
                    }
                    if (currentItem.Children != null && currentItem.Children.Count > 0)
                    {
                        // Clears only the direct children in the tree. The parent's dictionary
                        // entry stays.
                        foreach (CameraItemVM citem in currentItem.Children)
                        {
                            if (citem.IsChecked)
                                citem.IsChecked = false;
                        }
                    }
                }
                else//子节点未选中
                {
                    string parendId = checkBoxParas.parendId;
                    if (m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        // Only children recorded in the dictionary update their parent.
                        if (m_LeftCheckedDic[parendId].Select(t => t.id).ToList().Contains(checkBoxParas.id))
                        {
                            //移除选中的子节点
                            m_LeftCheckedDic[parendId].RemoveAll(t => t.id == checkBoxParas.id);
                            // Drops the parent's key once its last recorded child is removed.
                            if (m_LeftCheckedDic[parendId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parendId);
                            }

                            //查找父节点
                            CameraItemVM parentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.parendId);
                            if (parentItem == null)
                            {
                                return;
                            }

                            //移除子节点后父节点应选中状态变更
                            //字典中存在父节点，则为复选框
                            if (m_LeftCheckedDic.ContainsKey(parendId) && m_LeftCheckedDic[parendId].Count() > 0)
                            {
                                // Other recorded checked children remain, so the parent is marked
                                // partial.
                                parentItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                //1.若父节点已选中，则取消选中状态
                                if (parentItem?.IsChecked == true)
                                {
                                    // With no recorded children left, the parent is unchecked and
                                    // its partial mark is cleared.
                                    parentItem.IsChecked = false;
                                }

                                //2.取消复选状态
                                if (parentItem != null) parentItem.IsChildMultCheck = false;
                            }

                            //父节点应取消选中状态
                            int checkCount = parentItem.Children.Where(t => t.IsChecked == true).Count();
                            // No checked child left in the live tree forces the parent unchecked.
                            if (checkCount < 1)
                            {
                                parentItem.IsChecked = false;
                            }
                            else
                            {
                                // Some children checked but not all marks a still-checked parent
                                // as partial.
                                if (checkCount < parentItem.Children.Count)//父节点中还有未选中的节点
                                {
                                    //父节点应复选框选中
                                    if (parentItem.IsChecked)
                                    {
                                        // Only a parent that is still checked gets the partial
                                        // mark here.
                                        parentItem.IsChildMultCheck = true;
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        #endregion
    }
}
