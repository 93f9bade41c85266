/*
 * Drives a dialog for picking one device from two lazily loaded trees, the organization device
 * tree (DeviceListCameraList) and the cascade tree (CascadeListCameraList). Window_Load subscribes
 * eight EventMgr handlers and fills each tree's root nodes from CusDeviceMgr. Window_Closing
 * unsubscribes the same eight. In between, the event callbacks replace a node's region children,
 * append pages of device nodes under a node and update the loading placeholders. GetNextPage and
 * the device-list and error callbacks share m_watingDeviceData, so a new page is not requested
 * while one is pending. Any node whose id equals DeviceCode gets its radio button checked, and
 * Window_Ok publishes DeviceCode and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyveNo.ViewModels;
using CyveNo.Device;
using System.Windows;
using CyveNo.Function;
using System.Windows.Controls.Primitives;
using CyveNo.Models;
using System.Windows.Threading;
using HandyControl.Controls;
using HandyControl.Data;
using CyveNo.Event;
using DrareTra.Event;
using System.Windows.Controls;

namespace CyveNo.Views.MessagesCenter.Vms
{
    public class SelectDeviceVM : ViewModelBase
    {

        /// <summary>
        /// The dialog that owns this view model, taken from the constructor argument; Window_Ok
        /// closes it after publishing the choice.
        /// </summary>
        private SelectDeviceWindow win;

        /// <summary>
        /// Holds the most recently queued device-node insertion; both device-list callbacks
        /// overwrite it for each device before adding it to their local operations list.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value does
        /// not change.
        /// </summary>
        public bool IsLoadedData { get => _isLoadedData; set { _isLoadedData = value; OnPropertyChanged(() => IsLoadedData); } }

        private bool _isLoadedData = true;

        /// <summary>
        /// 左则设备树
        /// </summary>
        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// 左则设备树
        /// </summary>
        public ObservableCollection<CameraItemVM> DeviceListCameraList { get => m_DeviceListCameraList; set { m_DeviceListCameraList = value; OnPropertyChanged(() => DeviceListCameraList); } }

        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();

        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        /// <summary>
        /// 左则目录树
        /// </summary>
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// 左则目录树
        /// </summary>
        public ObservableCollection<CameraItemVM> CascadeListCameraList { get => m_CascadeListCameraList; set { m_CascadeListCameraList = value; OnPropertyChanged(() => CascadeListCameraList); } }

        /// <summary>
        /// Pending-page guard: GetNextPage sets it before asking for more devices, and it is
        /// cleared on an empty result, on a string-payload network error, when no target node is
        /// found, or after a page of devices has been added.
        /// </summary>
        private bool m_watingDeviceData;

        private int m_selectTabIndex;
        /// <summary>
        /// Index of the visible tab; CallBackLoadingDevices treats 0 as the cascade tree and any
        /// other value as the device tree.
        /// </summary>
        public int SelectTabIndex
        {
            get
            {
                return m_selectTabIndex;
            }
            set
            {
                m_selectTabIndex = value;
                OnPropertyChanged(() => SelectTabIndex);
            }
        }

        private string m_DeviceCode = "";

        /// <summary>
        /// Code of the device currently chosen; every node built in either tree whose id matches it
        /// gets IsRadioBtnChecked set, and CallBackDeviceChossen replaces it when another device is
        /// picked.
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
                OnPropertyChanged(() => DeviceCode);
            }
        }

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase okCommand { get; set; }

        /// <summary>
        /// obj is expected to be the SelectDeviceWindow hosting this view model; m_deviceCode is
        /// the device that starts out selected and is sent back unchanged if the user confirms
        /// without choosing another.
        /// </summary>
        public SelectDeviceVM(object obj, string m_deviceCode)
        {
            DeviceCode = m_deviceCode;
            //初始化命令相关
            //说白了就是把command里面的execute和canexecute这两个委托变量初始化
            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);

            okCommand = new CommandBase(Window_Ok);

            this.win = obj as SelectDeviceWindow;

        }

        #region 窗口加载 页面关闭
        /// <summary>
        /// 加载窗口
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Load(object obj)
        {
            // These eight subscriptions pair one-to-one with the removals in Window_Closing, so
            // handlers of a closed dialog stop reacting to tree events.
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);

            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);

            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);

            EventMgr.AddListener(EventId.NotifyDeviceChoosen, CallBackDeviceChossen);

            // Both trees are cleared and rebuilt from CusDeviceMgr here, so reopening the window
            // starts again from root nodes only.
            InitDeviceListData();
            InitCascadeListData();

            // Checkbox enabling is switched on for both trees after they are filled and switched
            // off with a null argument in Window_Closing.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, true, "3");
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Closing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);

            EventMgr.RemoveListener(EventId.NotifyDeviceChoosen, CallBackDeviceChossen);

            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);

            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);

            // Restores the trees to checkboxes disabled, mirroring the enable calls made in
            // Window_Load.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false, null);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false, null);
        }


        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Ok(object obj)
        {
            // Publishes the selection before closing, so listeners receive DeviceCode while the
            // window still exists.
            EventMgr.TriggerEvent(EventId.NotifyDeviceChoosenDone, DeviceCode);
            win.Close();
        }

        #endregion 窗口加载 页面关闭

        #region 组织架构-设备 树操作

        /// <summary>
        /// 修改树默认展开行为
        /// </summary>
        /// <param name="sender"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // Reads the tree's selected node rather than the clicked element; if the sender is not
            // a TreeView or nothing is selected, the method returns without acting.
            var _threeDataModel = (sender as TreeView).SelectedValue as CameraItemVM;
            if (_threeDataModel == null)
                return;

            //拖动隔层不予操作
            if (_threeDataModel.TreeNodeType == 99 || _threeDataModel.TreeNodeType == 100)
                return;

            // Only node types other than 3 reach here, apart from the 99 and 100 nodes filtered
            // above; they are expanded on double click, while type 3 nodes fall through and
            // nothing happens.
            if (_threeDataModel.TreeNodeType != 3)
            {
                _threeDataModel.TreeViemItemExpanded(true);
                return;
            }

        }

        /// <summary>
        /// 获取下一页
        /// </summary>
        /// <param name="SelectItem"></param>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            // Only nodes showing a load-more entry can fetch a further page, and only when no
            // earlier page request is still pending.
            if (!SelectItem.IsShowLoadMore)
                return;

            if (m_watingDeviceData)
                return;
            // The flag is set before the request so that a second double click arriving before the
            // device-list callback is ignored.
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId,SelectItem.TreeNodeLevel);
        }
        private void InitDeviceListData()
        {
            // Each dictionary value becomes a collapsed root node; a null or empty dictionary
            // leaves the tree empty because it is cleared first.
            var dic = CusDeviceMgr.GetAllOrganizationDevice();
            DeviceListCameraList.Clear();
            if (dic != null && dic.Count > 0)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> O_key in dic)
                {
                    OrganizationDeviceItem organizationDeviceItem = O_key.Value;
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftDeviceList);
                    cItem.IsExpand = false;

                    // Skips any node whose id is already a root, so the first entry with a given
                    // id wins.
                    if (DeviceListCameraList.Where(t => t.id == cItem.id).ToList().Count == 0)
                    {
                        if (cItem.id == DeviceCode)
                        {
                            cItem.IsRadioBtnChecked = true;
                        }
                        DeviceListCameraList.Add(cItem);
                    }
                }
            }
        }
        /// <summary>
        /// Handles a child-region result for the device tree: on the UI thread it drops the found
        /// node's existing children of types 1, 2 and 99, then builds one node per sub-organization
        /// and binds it into the tree.
        /// </summary>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("下级节点数据回调", () =>
            {
                var currentCameraItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                if (currentCameraItem != null)
                {
                    // Matching children are collected first and removed in a second loop, because
                    // removing from Children while enumerating it would throw.
                    List<CameraItemVM> removeList = new List<CameraItemVM>(); ;
                    foreach (var item in currentCameraItem.Children)
                    {
                        // Children of other types, such as device nodes or placeholders, are kept
                        // in place.
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            if (item.id == DeviceCode)
                            {
                                item.IsRadioBtnChecked = true;
                            }
                            removeList.Add(item);
                        }
                    }
                    foreach (var item in removeList)
                    {
                        currentCameraItem.Children.Remove(item);
                    }

                }
                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {

                    ObservableCollection<CameraItemVM> m_subCameraList = new ObservableCollection<CameraItemVM>();

                    foreach (KeyValuePair<string, OrganizationDeviceItem> O_key in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem item = O_key.Value;
                        CameraItemVM camerItem = TreeDataManager.Instance().CreatRegionNode(item, false, TreeViewArea.AddDeviceToLeftDeviceList);

                        //下级节点属性继承
                        camerItem.IsRadioBoxEnable = currentCameraItem?.IsRadioBoxEnable ?? camerItem.IsRadioBoxEnable;
                        // When the parent node was found, the new child copies its radio-enable
                        // and checked state; when it was not, the values CreatRegionNode produced
                        // are kept.
                        camerItem.IsChecked = currentCameraItem?.IsChecked ?? camerItem.IsChecked;
                        if (camerItem.id == DeviceCode)
                        {
                            camerItem.IsRadioBtnChecked = true;
                        }

                        m_subCameraList.Add(camerItem);

                        // The returned collection is assigned back to the bound property, which
                        // raises a change notification for each sub-organization.
                        DeviceListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(DeviceListCameraList, camerItem);
                    }
                    //获取业务树-行政区划-子节点行政区划在线离线状态数
                    TreeDataManager.Instance().getRegionWithStatisticList(m_subCameraList, 0);

                }
            });


        }


        /// <summary>
        /// Handles a page of devices for the device tree; a string payload is the region code of a
        /// node whose request came back with no devices.
        /// </summary>
        private void CallBackDeviceList(object pArgs)
        {
            if (pArgs is String)//代表无数据
            {
                // Only the loading placeholder under that region is removed; the flag below is
                // cleared on the calling thread without waiting for this UI work.
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () => {
                    string regionCode = pArgs.ToString();
                    CameraItemVM regionItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, regionCode);
                    if (regionItem != null)
                        DeviceTreeFunction.RemoveLoadingItem(regionItem.Children);
                });
                //数据为空不对数据进行任何操作
                m_watingDeviceData = false;
                return;
            }

            // m_currentItem is captured by the lambdas below; func1 assigns it and actionWait
            // reads it, so actionWait must run after func1.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM m_currentItem = null;


            // A new helper is created for each callback and used only by func1 to clear the old
            // device children.
            var treeThreadHelper = new TreeThreadHelper();


            Action changeUIAction = null;
            // With more pages available the loading entry is moved to the end of the children;
            // otherwise it is removed.
            Action setLoadingDisplay = () =>
            {
                if (organizationDeviceItem.IsShowLoadMore)
                {
                    DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, true);
                }
                else
                {
                    DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                }
            };
            Action actionWait = () =>
            {
                // If func1 found no node for this result, nothing is added and the flag is
                // released, so later pages can still be requested.
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                //获取分组下设备,一个个显示在业务树上

                foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    // Each device is queued separately at ContextIdle priority so the tree fills
                    // one node at a time while the UI stays responsive.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        // The playing state is worked out per device on the UI thread, when the
                        // node is created.
                        bool IsPlaying = SetIsPlaying(item);

                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, IsPlaying, false);
                        // A new device node copies the parent's checked state and always has its
                        // radio button enabled.
                        cItem.IsChecked = m_currentItem.IsChecked;
                        cItem.IsRadioBoxEnable = true;
                        cItem.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;

                        if (cItem.id == DeviceCode)
                        {
                            cItem.IsRadioBtnChecked = true;
                        }

                        m_currentItem.Children.Add(cItem);
                    }, DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                        // Once an operation is aborted, the remaining devices of this page are not
                        // queued; those already queued are still waited on below.
                        if (m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                    }
                }
                // This loop holds the background thread until every queued addition has run on the
                // UI thread, failed or been aborted, so the loading marker is placed only after the
                // last device of this page is in the tree.
                foreach (DispatcherOperation operation in operations)
                {
                    // Wait blocks this non-UI thread until the operation completes or is aborted.
                    operation.Wait();
                }
                // changeUIAction is null on this single run, so the ?? assigns and queues the
                // lambda once; Background priority runs it after the ContextIdle insertions queued
                // above.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", changeUIAction ?? (changeUIAction = () =>
                {
                    setLoadingDisplay();
                }), DispatcherPriority.Background);
                // The flag is cleared right after queuing the placeholder update, not after that
                // update has run.
                m_watingDeviceData = false;
            };
            // With NeedRefresh the target is the organization's own node and its device children
            // are removed first; without it the target is found by the first device's parentId, so
            // the page is appended to the node that owns those devices.
            Func<bool> func1 = () =>
            {
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                }
                else
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                {
                    // Only children accepted by IsContrainDeviceType are removed, so region nodes
                    // under the same parent are left alone.
                    treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);

                }
                return true;
            };
            //开始执行这个方法
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空设备树数据", func1, actionWait);
        }
        //数据回调有异常
        private void CallBackDeviceListNetError(object pArgs)
        {
            if (pArgs is String)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () => {
                    string regionCode = pArgs.ToString();

                    CameraItemVM m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, regionCode);

                    if (m_currentItem != null)
                    {
                        //接口有脏数据重新加载
                        DeviceTreeFunction.LoadAgain(m_currentItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }

        //数据回调有异常
        private void CallBackDeviceListNetErrorForCus(object pArgs)
        {
            if (pArgs is String)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () => {
                    string regionCode = pArgs.ToString();

                    CameraItemVM m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, regionCode);

                    if (m_currentItem != null)
                    {
                        //接口有脏数据重新加载
                        DeviceTreeFunction.LoadAgain(m_currentItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }

        /// <summary>
        /// Builds the cascade tree's collapsed root nodes the same way InitDeviceListData builds
        /// the device tree, with duplicate ids skipped and the DeviceCode node radio-checked.
        /// </summary>
        private void InitCascadeListData()
        {
            var dic = CusDeviceMgr.GetAllOrganizationCusDevice();
            CascadeListCameraList.Clear();
            if (dic != null && dic.Count > 0)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> O_key in dic)
                {
                    OrganizationDeviceItem organizationDeviceItem = O_key.Value;
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    cItem.IsExpand = false;

                    if (CascadeListCameraList.Where(t => t.id == cItem.id).ToList().Count == 0)
                    {
                        if (cItem.id == DeviceCode)
                        {
                            cItem.IsRadioBtnChecked = true;
                        }
                        CascadeListCameraList.Add(cItem);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a child-region result for the cascade tree; unlike the device-tree version, a
        /// missing node is created under its parent, and sub-nodes do not copy the parent's check
        /// state.
        /// </summary>
        private void CallBackCusReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-同步加载下级业务树节点", () =>
            {
                var currentCameraItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                if (currentCameraItem != null)
                {
                    List<CameraItemVM> removeList = new List<CameraItemVM>(); ;
                    foreach (var item in currentCameraItem.Children)
                    {
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            if (item.id == DeviceCode)
                            {
                                item.IsRadioBtnChecked = true;
                            }
                            removeList.Add(item);
                        }
                    }
                    foreach (var item in removeList)
                    {
                        currentCameraItem.Children.Remove(item);
                    }
                }
                else
                {
                    // When the organization has no node yet, it is added as a collapsed child of
                    // the node found by parentId; if that parent is also missing, the handler
                    // returns and no sub-regions are added.
                    var parentId = organizationDeviceItem.parentId;
                    var parentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                    if (parentItem != null)
                    {
                        CameraItemVM camerItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        camerItem.IsExpand = false;
                        if (camerItem.id == DeviceCode)
                        {
                            camerItem.IsRadioBtnChecked = true;
                        }
                        parentItem.Children.Add(camerItem);
                    }
                    else
                    {
                        return;
                    }
                }
                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {

                    ObservableCollection<CameraItemVM> m_subCameraList = new ObservableCollection<CameraItemVM>();

                    foreach (KeyValuePair<string, OrganizationDeviceItem> O_key in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem item = O_key.Value;
                        CameraItemVM camerItem = TreeDataManager.Instance().CreatRegionNode(item, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        camerItem.IsExpand = false;
                        if (camerItem.id == DeviceCode)
                        {
                            camerItem.IsRadioBtnChecked = true;
                        }
                        m_subCameraList.Add(camerItem);

                        // Each sub-region is bound into CascadeListCameraList, and the
                        // reassignment raises a property change for each one.
                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, camerItem);
                    }
                    //获取业务树-行政区划-子节点行政区划在线离线状态数
                    TreeDataManager.Instance().requestRegionWithStatisticListNew("2", organizationDeviceItem.realRegionCode, m_subCameraList);
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", organizationDeviceItem.realRegionCode, m_subCameraList);

                }
            });
        }

        /// <summary>
        /// Cascade-tree counterpart of CallBackDeviceList with the same string-payload, func1 and
        /// actionWait flow; the difference is that each device node is placed with
        /// BindDeviceDataList instead of being added straight to m_currentItem.Children.
        /// </summary>
        private void CallBackCusDeviceList(object pArgs)
        {
            if (pArgs is String)//代表无数据
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () => {
                    string regionCode = pArgs.ToString();
                    CameraItemVM regionItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, regionCode);
                    if (regionItem != null)
                        DeviceTreeFunction.RemoveLoadingItem(regionItem.Children);
                });
                //数据为空不对数据进行任何操作
                m_watingDeviceData = false;
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            var org_regionCode = organizationDeviceItem.id;

            CameraItemVM m_currentItem = null;

            var treeThreadHelper = new TreeThreadHelper();

            #region 线程工具类-页面加载中-UI相关的线程执行都放这里

            Action changeUIAction = null;
            Action setLoadingDisplay = () =>
            {
                if (organizationDeviceItem.IsShowLoadMore)
                {
                    // Runs inside a Background-priority operation queued after all device
                    // insertions have completed, so the marker is handled after the last device of
                    // the page is in place.
                    DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, true);
                }
                else
                {
                    DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                }
            };
            Action actionWait = () =>
            {
                // m_currentItem is still checked even though nodes are placed by
                // BindDeviceDataList, because the new nodes copy its IsChecked value.
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                //获取分组下设备,一个个显示在业务树上

                foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    // Each device is queued separately at ContextIdle priority.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                     {
                         bool IsPlaying = SetIsPlaying(item);

                         CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, IsPlaying, false);
                         cItem.IsChecked = m_currentItem.IsChecked;
                         cItem.IsRadioBoxEnable = true;

                         cItem.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;//树类型-注意操作类型过滤不同-选择设备界面只允许选择主设备

                         // The tree collection returned by the bind call is reassigned for each
                         // device, raising a property change per node.
                         CascadeListCameraList = DeviceTreeFunction.BindDeviceDataList(CascadeListCameraList, cItem);
                     }, DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                        if (m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                    }
                }
                // Holds the background thread until every queued addition has run, failed or been
                // aborted, so the loading marker is handled only after the whole page of devices is
                // bound into the cascade tree.
                foreach (DispatcherOperation operation in operations)
                {
                    operation.Wait();
                }
                //对延迟标记进行处理
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", changeUIAction ?? (changeUIAction = () =>
                {
                    setLoadingDisplay();
                }), DispatcherPriority.Background);
                // Released after the placeholder update is queued, letting GetNextPage request the
                // next page.
                m_watingDeviceData = false;
            };


            Func<bool> func1 = () =>
            {
                // Same lookup as the device-tree version: a refresh targets the organization's
                // node and clears its devices, and a later page is found by the first device's
                // parentId.
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                }
                else
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                {
                    treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);

                }
                return true;
            };
            //开始执行这个方法
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空业务树数据", func1, actionWait);

            #endregion 线程工具类-页面加载中-UI相关的线程执行都放这里


        }

        /// <summary>
        /// Marks a node's load-more entry as loading; null payloads and search-node payloads are
        /// ignored.
        /// </summary>
        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
                return;
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
                return;
            CameraItemVM pItem = null;
            // The tree is chosen from the visible tab: 0 looks in the cascade tree, any other
            // index in the device tree.
            if (SelectTabIndex == 0)
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
            }
            else
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
            }

            if (pItem == null)
                return;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () =>
            {

                // Only the first child showing load more is changed; a node without such a child,
                // or with null Children, is left unchanged.
                var m_camerItem = pItem.Children?.Where(t => t.IsShowLoadMore).FirstOrDefault();
                if (m_camerItem != null)
                {
                    m_camerItem.DisplayName = "加载中";
                    m_camerItem.IsLoadingImgGif = true;
                }
            });
        }

        #endregion 组织架构-设备 事件操作

        #region 选择设备-确认按钮

        /// <summary>
        /// 选择设备-ok
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceChossen(object pArgs)
        {
            // Replaces the pending selection; a non-null payload that is not a string sets
            // DeviceCode to null.
            if (pArgs == null)
                return;
            DeviceCode = pArgs as string;
        }
        #endregion
          #region 是否设置选中

        /// <summary>
        /// 是否有显示对象设备
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool SetIsPlaying(DeviceItem item)
        {
            // Returns false unless the current page is one of the two named here; a null MyBase
            // also gives false, through the null-conditional access.
            bool bNowPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    // On the preview page a device counts as playing when
                    // SaveDataPlayDevice.Contains reports its code.
                    bNowPlaying = SaveData.SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    // On the playback page only the single device code stored in g_playBackDevice
                    // counts as playing.
                    bNowPlaying = item.deviceCode == SaveData.SaveDataPlayDevice.g_playBackDevice;
                    break;
                default:
                    break;
            }
            return bNowPlaying;
        }
        #endregion
    }
}
