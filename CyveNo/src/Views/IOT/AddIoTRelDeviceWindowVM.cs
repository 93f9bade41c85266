/*
 * Drives a dialog in which the user picks cameras from two left-hand trees and saves them as the
 * cameras related to one IoT device, whose code is read from the public iotDeviceCode field.
 * Loading registers EventMgr listeners, asks the server for the camera limit and the current
 * relations, and builds the top levels of both trees from CusDeviceMgr. Later expansion and paging
 * replies arrive through those listeners and are merged into the trees on the UI dispatcher.
 * Check-box events keep group and device check states consistent, recording checked devices in
 * static dictionaries keyed by parent id that all instances share. Add copies checked device nodes
 * into GroupData within MaxCount, and Done compares GroupData with the OldGroupData snapshot,
 * posts at most one add and one delete request, and closes the window once the replies report
 * success.
 */
using System;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Device;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Views.IOT.VM;
using DrareTra.Event;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Models;
using DrareTra;
using DrareTra.Net;
using System.Threading;
using DrareTra.Helpers;
using Newtonsoft.Json;
using CyveNo.Event;
using IModelDataHandle.NetData.CloudEyes.IOT;
using CyveNo.SaveData;

namespace CyveNo.Views.IOT
{
    /// <summary>
    /// Each instance is bound to the AddIoTRelDeviceWindow passed to its constructor and closes
    /// that window itself; every settable property raises change notification through
    /// ViewModelBase, so the window's bindings follow each assignment.
    /// </summary>
    public class AddIoTRelDeviceWindowVM : ViewModelBase
    {
        /// <summary>
        /// 父窗口的iot设备码
        /// </summary>
        public string iotDeviceCode;
        /// <summary>
        /// Set once in the constructor; used to hide the cascade tab for some roles and to close
        /// the dialog after a save, a failed save or a save with nothing to send.
        /// </summary>
        private AddIoTRelDeviceWindow window { get; set; }
        /// <summary>
        /// hasAddFinish and hasDelFinish start true and are set false only for a request
        /// DoneCommand_Excute actually sends; OnUpdateMyGroupCallBack sets the matching one back to
        /// true. The dialog closes when both are true, so if only an add request is sent,
        /// hasDelFinish stays true and the single add reply is enough to close it.
        /// </summary>
        private bool hasAddFinish = true;
        private bool hasDelFinish = true;

        /// <summary>
        /// 左边移动的设备的新集合
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();
        /// <summary>
        /// 业务树左侧树的layer_deep和CheckBoxParas的键值对（旧的，独立）
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// 左侧树的layer_deep和CheckBoxParas的键值对
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// 线程更新
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;
        /// <summary>
        /// Paging lock shared by both left trees: MyOrgGetNextPage and MyDeviceGetNextPage set it
        /// and refuse to start while it is set, and the device-page and network-error callbacks
        /// clear it, so only one load-more request is outstanding at a time.
        /// </summary>
        private bool m_watingDeviceData = false;
        /// <summary>
        /// 摄像头设备数据列表
        /// </summary>
        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// 摄像头业务数据列表
        /// </summary>
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// 摄像头业务树数据列表
        /// </summary>
        public ObservableCollection<CameraItemVM> DeviceListCameraList
        {
            get { return m_DeviceListCameraList; }
            set
            {
                // Assignments also come from BindReginWithGroupDataList results, and each one
                // raises change notification even when the same collection instance is assigned
                // back, since the setter does not compare values.
                m_DeviceListCameraList = value;
                this.OnPropertyChanged(() => DeviceListCameraList);
            }
        }
        /// <summary>
        /// 摄像头业务树数据列表
        /// </summary>
        public ObservableCollection<CameraItemVM> CascadeListCameraList
        {
            get { return m_CascadeListCameraList; }
            set
            {
                // Same pattern as DeviceListCameraList: InitCascadeListData and
                // CallBackCusReginWithGroupDataList reassign this property with the result of
                // BindReginWithGroupDataList for every bound child.
                m_CascadeListCameraList = value;
                this.OnPropertyChanged(() => CascadeListCameraList);
            }
        }

        /// <summary>
        /// 初始化后
        /// </summary>
        private bool hasInit = false;

        /// <summary>
        /// 右边的设备集合
        /// </summary>
        private ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// 最开始的设备集合
        /// </summary>
        private ObservableCollection<CameraItemVM> OldGroupData = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// 右边的设备集合
        /// </summary>
        public ObservableCollection<CameraItemVM> GroupData
        {
            get
            {
                // GroupData is the flat list shown on the right; every node this class puts into
                // it is a device node (TreeNodeType 3), either rebuilt from the relation query or
                // collected from the checked device nodes of the left trees.
                return _groupData;
            }
            set
            {
                _groupData = value;
                this.OnPropertyChanged((() => GroupData));
            }
        }

        /// <summary>
        /// dialog的树类型：用于筛选摄像头
        /// </summary>
        public string TreeType
        {
            get
            {
                return treeType;
            }
            set
            {
                treeType = value;
                this.OnPropertyChanged(() => TreeType);
            }
        }
        /// <summary>
        /// Default used until the constructor assigns the caller's tree type; the value is sent as
        /// iotDeviceTreeType with every add or delete request in DoneCommand_Excute.
        /// </summary>
        private string treeType = "-1";

        /// <summary>
        /// Index 0 is the cascade (business) tree tab and 1 the device-list tab: the constructor
        /// selects 1 when it collapses CascadeTabItem, CallBackLoadingDevices searches
        /// CascadeListCameraList on 0, and each paging method acts only on its own tab.
        /// </summary>
        private int m_selectTabIndex = 0;

        /// <summary>
        /// 最大摄像头数
        /// </summary>
        public int MaxCount
        {
            get
            {
                return maxCount;
            }
            set
            {
                maxCount = value;
                this.OnPropertyChanged(() => MaxCount);
            }
        }
        /// <summary>
        /// Limit used until CallBackGetMaxCount replaces it; if the dictionary request fails or
        /// returns a blank value it stays at 4, so Add then rejects any batch that would bring
        /// GroupData above four cameras.
        /// </summary>
        private int maxCount = 4;
        public bool IsLoadedData
        {
            get
            {
                return _isLoadedData;
            }
            set
            {
                // IsLoadedData is set false at the start of Add and Delete and back to true when
                // their queued work ends or they return early.
                this._isLoadedData = value;
                // The setter copies the value into IsAddBtnEnable, so the Add button stays
                // disabled while an Add or Delete batch is still running on the dispatcher.
                this.IsAddBtnEnable = value;
                this.OnPropertyChanged<bool>((Expression<Func<bool>>)(() => this.IsLoadedData));
            }
        }
        private bool _isLoadedData = true;

        public bool IsAddBtnEnable
        {
            get
            {
                return _isAddBtnEnable;
            }

            set
            {
                this._isAddBtnEnable = value;
                this.OnPropertyChanged<bool>((Expression<Func<bool>>)(() => this.IsAddBtnEnable));
            }
        }
        private bool _isAddBtnEnable = true;
        public string MsgTitle
        {
            get
            {
                return _msgTitle;
            }

            set
            {
                this._msgTitle = value;
                this.OnPropertyChanged<string>((Expression<Func<string>>)(() => this.MsgTitle));
            }
        }
        /// <summary>
        /// Default dialog title; the constructor replaces it only with a non-blank title argument.
        /// </summary>
        private string _msgTitle = "添加关联摄像头";
        public int SelectTabIndex
        {
            get { return m_selectTabIndex; }
            set
            {
                m_selectTabIndex = value;
                this.OnPropertyChanged((() => SelectTabIndex));
            }
        }
        #region 命令

        /// <summary>
        /// The commands are created in the constructor. LoadCommand registers the listeners and
        /// starts the requests that fill the trees and GroupData; until it runs, the other commands
        /// work on empty collections.
        /// </summary>
        public CommandBase AddDeviceCommand { get; set; }
        public CommandBase DelDeviceCommand { get; set; }
        public CommandBase ReChooseDeviceCommand { get; set; }
        public CommandBase DoneCommand { get; set; }
        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadCommand { get; set; }
        public CommandBase SelectedChangedCommand { get; set; }

        #endregion

        /// <summary>
        /// Ctor 初始化命令
        /// </summary>
        public AddIoTRelDeviceWindowVM(object window, string treeType, string titile = "")
        {
            // The direct cast throws InvalidCastException if anything other than an
            // AddIoTRelDeviceWindow is passed.
            this.window = (AddIoTRelDeviceWindow)window;
            this.TreeType = treeType;
            // A null, empty or whitespace title keeps the default MsgTitle.
            if (!string.IsNullOrWhiteSpace(titile))
            {
                this.MsgTitle = titile;
            }

            // Any registerRole other than 2 or 4 gets only the device-list tab: tab 1 is selected
            // and the cascade tab collapsed, which keeps MyOrgGetNextPage returning early while
            // tab 1 stays selected.
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                SelectTabIndex = 1;
                this.window.CascadeTabItem.Visibility = System.Windows.Visibility.Collapsed;
            }

            LoadCommand = new CommandBase(LoadExcute);
            UnloadCommand = new CommandBase(UnLoadExcute);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute);
            DoneCommand = new CommandBase(DoneCommand_Excute);
        }

        /// <summary>
        /// 命令执行:载入窗口
        /// </summary>
        /// <param name="obj"></param>
        private void LoadExcute(object obj)
        {
            #region 监听

            //我的分组树
            //注册查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            //设备列表树
            //注册查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            //注册网络错误监听
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);

            //业务树
            //注册查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            //注册查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            //注册网络错误监听
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);

            //已绑定的摄像头设备
            //获取已绑定的设备数量
            EventMgr.AddListener(S_QueryByIOTDevice._ID, CallBackLoadMyGroupDeviceData);
            //更新设备信息
            EventMgr.AddListener(S_AddOrDelRelDevice._ID, OnUpdateMyGroupCallBack);

            //接收添加设备通知(右侧设备列表选中状态改变)更改所有的复选框
            EventMgr.AddListener(EventId.NotifyAddDeviceToRightGroupListChekBoxUpdate, CallBackRightCheckBoxUpdate);
            //接收添加设备通知(左侧设备列表选中状态改变)更改所有的复选框
            EventMgr.AddListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate, CallBackDeviceListCheckBoxUpdate);
            //接收添加设备通知(左侧业务列表)更改所有的复选框
            EventMgr.AddListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate, CallBackCascadeListCheckBoxUpdate);
            // The listeners above route tree, paging, relation-query, save-reply and check-box
            // events to this instance; each of the twelve has a matching RemoveListener in
            // UnLoadExcute, while CallBackGetMaxCount is registered separately inside GetMaxCount.
            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);

            #endregion


            // The listeners are registered before the requests below are sent, so a reply that
            // arrives quickly still reaches its callback. GetMaxCount and InitGroupData only send
            // HTTP requests, while the two tree builders run at once from CusDeviceMgr data.
            GetMaxCount();

            InitGroupData();

            InitDeviceListData();

            InitCascadeListData();

            // Both left trees are built with their root check boxes off; these calls then hand all
            // three collections to DeviceTreeFunction to enable check boxes, the left trees with
            // the extra "3" argument.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, true, "3");
        }

        /// <summary>
        /// 命令执行:卸载窗口
        /// </summary>
        /// <param name="obj"></param>
        private void UnLoadExcute(object obj)
        {
            #region 注销

            // Unregisters the same twelve handlers that LoadExcute registered, in a different
            // order.
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);

            //设备列表树
            //注销查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            //注销查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            //注销网络错误监听
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);

            //业务树
            //注销查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            //注销查看选中的分组(加载设备以及下级指定树状分组)节点事件
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            //注销网络错误监听
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);

            EventMgr.RemoveListener(S_QueryByIOTDevice._ID, CallBackLoadMyGroupDeviceData);
            EventMgr.RemoveListener(S_AddOrDelRelDevice._ID, OnUpdateMyGroupCallBack);

            EventMgr.RemoveListener(EventId.NotifyAddDeviceToRightGroupListChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate, CallBackDeviceListCheckBoxUpdate);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate, CallBackCascadeListCheckBoxUpdate);
            #endregion


            // Turns check boxes off again in all three collections; the left trees are not passed
            // the "3" argument used on load.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false);
        }

        #region InitData

        /// <summary>
        /// Builds the top level of the device-list tree from every organization entry in
        /// CusDeviceMgr; each becomes a collapsed region node with its check box off, and its
        /// children are filled later by CallBackReginWithGroupDataList and CallBackDeviceList.
        /// </summary>
        private void InitDeviceListData()
        {
            Dictionary<string, OrganizationDeviceItem> deviceModelList = CusDeviceMgr.GetAllOrganizationDevice();

            // Clearing first lets a second load start from an empty tree instead of appending the
            // same roots again.
            DeviceListCameraList.Clear();

            if (deviceModelList != null && deviceModelList.Count > 0)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> kvp in deviceModelList)
                {
                    OrganizationDeviceItem orgDeviceItem = kvp.Value as OrganizationDeviceItem;
                    CameraItemVM cItem = CyveNo.Function.TreeDataManager.Instance().CreatRegionNode(orgDeviceItem, false, TreeViewArea.AddDeviceToLeftDeviceList);
                    cItem.IsCheckBoxEnable = false;
                    cItem.IsExpand = false;

                    // An entry whose id is already in the list is dropped, so the first entry with
                    // a given id wins; the check scans the whole list for each entry.
                    if (DeviceListCameraList.ToList().Where(t => t.id == cItem.id).ToList().Count == 0)
                    {
                        DeviceListCameraList.Add(cItem);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a sub-region and group reply for the device-list tree: the matching node loses
        /// its old region, group and load-more children (node types 1, 2 and 99) while its device
        /// nodes stay, and one new node per entry in organizationDeviceModelListDict is created and
        /// bound into the tree.
        /// </summary>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem orgDeviceItem = pArgs as OrganizationDeviceItem;

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("下级节点数据回调", () =>
            {
                CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, orgDeviceItem);

                if (cItem != null)
                {
                    List<CameraItemVM> loadingList = new List<CameraItemVM>();
                    foreach (var item in cItem.Children)
                    {
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            loadingList.Add(item);
                        }
                    }
                    // Removal happens in a second loop because removing from Children while the
                    // first foreach enumerates it would make the enumerator throw.
                    foreach (var item in loadingList)
                    {
                        cItem.Children.Remove(item);
                    }
                }

                #region 根据数据分组数据

                if (orgDeviceItem.organizationDeviceModelListDict != null && orgDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> camers = new ObservableCollection<CameraItemVM>();

                    foreach (var item in orgDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem orgModel = item.Value as OrganizationDeviceItem;
                        CameraItemVM chiItem = CyveNo.Function.TreeDataManager.Instance().CreatRegionNode(orgModel, false, TreeViewArea.AddDeviceToLeftDeviceList);
                        // New children take the parent's check-box enable and check state, so
                        // expanding an already checked region shows its sub-groups checked.
                        chiItem.IsCheckBoxEnable = cItem.IsCheckBoxEnable;
                        chiItem.IsChecked = cItem.IsChecked;
                        camers.Add(chiItem);

                        DeviceListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(DeviceListCameraList, chiItem);
                    }

                    // After all children are bound, the new nodes are passed together to
                    // getRegionWithStatisticList to fill their statistics.
                    CyveNo.Function.TreeDataManager.Instance().getRegionWithStatisticList(camers, 0);
                }

                #endregion                
            });
        }

        /// <summary>
        /// Handles a device page for the device-list tree. A string payload is treated as a node
        /// id: that node's loading child is removed on the UI thread and the paging lock released,
        /// with no devices added.
        /// </summary>
        private void CallBackDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, pArgs.ToString());
                    DeviceTreeFunction.RemoveLoadingItem(cItem.Children);
                });

                m_watingDeviceData = false;
                return;
            }

            // A page is handled in two steps: the first delegate, run through
            // AsyncExecuteContinueWith, finds the target node and on refresh clears its device
            // children; the second queues the new device nodes on the UI dispatcher.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM m_currentItem = null;
            m_currentItem = null;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空设备树数据", () =>
            {
                #region 执行耗时操作

                // NeedRefresh means the page replaces the node's devices, so the node is looked up
                // by the item itself and emptied; otherwise the page is appended to the node whose
                // id equals the first device's parentId. Example: a second page whose first device
                // has parentId G is appended under node G, and the first page stays.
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
                    treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                }

                #endregion
                return true;
            }, () =>
            {
                // With no matching node the page has nowhere to go; it is dropped and the paging
                // lock released.
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    // Devices with deviceSource 13 are never added to this tree, and they are not
                    // waited for.
                    if (item.deviceSource == 13)
                    {
                        continue;
                    }
                    // Each device is queued separately at ContextIdle priority, so a large page is
                    // added in small UI steps. Each queued operation is kept in operations.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        bool isPlaying = SetIsPlaying(item);
                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                        // Each new device takes its parent's check state, so a page loaded under a
                        // checked group arrives checked.
                        cItem.IsChecked = m_currentItem.IsChecked;
                        cItem.IsCheckBoxEnable = true;
                        cItem.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;
                        m_currentItem.Children.Add(cItem);
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    // An aborted operation stops the loop, so the remaining devices of the page
                    // are not queued.
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                    }
                }
                // The loop polls every 10 ms until every queued add has run, failed or been
                // aborted. Only then is the load-more marker set last or removed, so it ends up
                // after all devices of the page.
                while (true)
                {
                    //加入模型数量和主线程回调的数量对等之后才运行，防止树类型不对的设备添加到树上
                    if (operations.All(operation => operation.Status != DispatcherOperationStatus.Pending && operation.Status != DispatcherOperationStatus.Executing))
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                        {
                            m_currentItem.IsCheckBoxEnable = true;
                            if (organizationDeviceItem.IsShowLoadMore)
                            {
                                DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, true);
                            }
                            else
                            {
                                DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                            }
                        }, DispatcherPriority.Background);
                        // The paging lock is released as soon as the marker step is queued, not
                        // when that step runs.
                        m_watingDeviceData = false;
                        break;
                    }
                    Thread.Sleep(10);
                }
            });
        }

        /// <summary>
        /// A network error during a device-list load arrives as the node id; the node's children
        /// are passed to DeviceTreeFunction.LoadAgain and the paging lock released. Any other
        /// payload type is ignored and leaves the lock as it is.
        /// </summary>
        private void CallBackDeviceListNetError(object pArgs)
        {
            if (pArgs is string)
            {
                string treeViewItem = pArgs.ToString();

                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    CameraItemVM rItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, treeViewItem);
                    if (rItem != null)
                    {
                        DeviceTreeFunction.LoadAgain(rItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }
        /// <summary>
        /// Same handling for a failed load in the cascade tree, with the node looked up in
        /// CascadeListCameraList.
        /// </summary>
        private void CallBackDeviceListNetErrorForCus(object pArgs)
        {
            if (pArgs is string)
            {
                string treeViewItem = pArgs.ToString();

                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    CameraItemVM rItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, treeViewItem);
                    if (rItem != null)
                    {
                        DeviceTreeFunction.LoadAgain(rItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }

        /// <summary>
        /// Keeps parent and child check states of the device-list tree in step. Region and group
        /// events (treeViewType 1 or 2) push the new state down to every direct child; device
        /// events record or drop the device in m_LeftCheckedDic under its parent id and then
        /// recompute the parent's checked and partial (IsChildMultCheck) state.
        /// </summary>
        private void CallBackDeviceListCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;

            if (checkBoxParas.isCheck)//选中
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)
                {
                    // A checked region or group gets an empty list in m_LeftCheckedDic; the
                    // cascade tree's handler writes to the same static dictionary, so ids from
                    // both trees share one key space.
                    if (!m_LeftCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(checkBoxParas.id, checkBoxParasList);
                    }
                    CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.id);
                    if (cItem != null && cItem.Children != null && cItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM itemVM in cItem.Children)
                        {
                            if (!itemVM.IsChecked)
                            {
                                itemVM.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    string pId = checkBoxParas.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(pId))
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(pId, checkBoxParasList);
                    }
                    // Contains on CheckBoxParas decides whether the same check is recorded twice;
                    // the uncheck path below matches by id instead.
                    if (!m_LeftCheckedDic[pId].Contains(checkBoxParas))
                    {
                        m_LeftCheckedDic[pId].Add(checkBoxParas);
                        CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, pId);
                        if (cItem == null)
                        {
                            return;
                        }
                        // Example: a group with three devices, two of them checked: the group
                        // itself is unchecked, so it is marked partial; when the third is checked,
                        // no unchecked child remains, so partial is cleared and the group checked.
                        if (!cItem.IsChecked)
                        {
                            cItem.IsChildMultCheck = true;
                        }

                        if (cItem.Children.Where(t => t.IsChecked == false).Count() < 1)
                        {
                            if (cItem.IsChildMultCheck)
                            {
                                cItem.IsChildMultCheck = false;
                            }
                            if (!cItem.IsChecked)
                            {
                                cItem.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)
                {
                    CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.id);
                    if (cItem == null)
                    {
                        return;
                    }
                    if (cItem.Children != null && cItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM itemVM in cItem.Children)
                        {
                            if (itemVM.IsChecked)
                            {
                                itemVM.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    string pId = checkBoxParas.parendId;
                    if (m_LeftCheckedDic.ContainsKey(pId))
                    {
                        if (m_LeftCheckedDic[pId].Select(t => t.id).ToList().Contains(checkBoxParas.id))
                        {
                            // Every entry with the device's id is removed and an emptied list
                            // drops its key, so ContainsKey below tells whether any recorded
                            // device remains under the parent.
                            m_LeftCheckedDic[pId].RemoveAll(t => t.id == checkBoxParas.id);
                            if (m_LeftCheckedDic[pId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(pId);
                            }

                            CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.parendId);
                            if (cItem == null)
                            {
                                return;
                            }

                            // Example: group G checked with recorded devices A, B and C;
                            // unchecking A leaves two entries, so G is marked partial, and with 2
                            // of 3 children checked while G is still checked it stays partial.
                            // Removing the last recorded device takes the else branch, which
                            // unchecks G and clears partial.
                            if (m_LeftCheckedDic.ContainsKey(pId) && m_LeftCheckedDic[pId].Count > 0)
                            {
                                cItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (cItem.IsChecked)
                                {
                                    cItem.IsChecked = false;
                                }
                                cItem.IsChildMultCheck = false;
                            }
                            // The recount uses the children's actual IsChecked values, which can
                            // differ from the recorded list; no checked child forces the parent
                            // unchecked.
                            int checkedChildCount = cItem.Children.Where(t => t.IsChecked).Count();

                            if (checkedChildCount < 1)
                            {
                                cItem.IsChecked = false;
                            }
                            else if (checkedChildCount < cItem.Children.Count && cItem.IsChecked)
                            {
                                cItem.IsChildMultCheck = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the top level of the cascade tree from CusDeviceMgr's business-tree data. The
        /// entry keyed "jiankongRoot", when present, is added first as a collapsed node with its
        /// check box off and skipped in the loop, so it heads the list.
        /// </summary>
        private void InitCascadeListData()
        {
            Dictionary<string, OrganizationDeviceItem> deviceModelList = CusDeviceMgr.GetAllOrganizationCusDevice();

            CascadeListCameraList.Clear();

            if (deviceModelList != null && deviceModelList.Count > 0)
            {
                if (deviceModelList.ContainsKey("jiankongRoot"))
                {
                    //添加监控区域根节点
                    OrganizationDeviceItem rootModel = deviceModelList["jiankongRoot"];
                    CameraItemVM chiItem = CyveNo.Function.TreeDataManager.Instance().CreatRegionNode(rootModel, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    chiItem.IsCheckBoxEnable = false;
                    chiItem.IsExpand = false;
                    CascadeListCameraList.Add(chiItem);
                }
                foreach (KeyValuePair<string, OrganizationDeviceItem> kvp in deviceModelList)
                {
                    if (kvp.Key == "jiankongRoot")
                    {
                        continue;
                    }
                    OrganizationDeviceItem orgDeviceItem = kvp.Value as OrganizationDeviceItem;
                    CameraItemVM cItem = CyveNo.Function.TreeDataManager.Instance().CreatRegionNode(orgDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);

                    // Top-level nodes of tree type "6" whose name differs from their rootName are
                    // turned into display-name nodes: id and both region codes become the display
                    // name and the counts are zeroed. TreeViemItem_MouseDoubleClick recognises
                    // these nodes by an id equal to DisplayName.
                    if (cItem.treeType == "6" && cItem.parentId == null && orgDeviceItem.name != orgDeviceItem.rootName)
                    {
                        cItem.id = cItem.DisplayName;
                        cItem.regionCode = cItem.DisplayName;
                        cItem.realRegionCode = cItem.DisplayName;
                        cItem.OnLineCount = 0;
                        cItem.DeviceCount = 0;
                    }

                    // An entry whose display name is already present is not added again; only its
                    // child node below is bound. Example: two type "6" entries both named X give
                    // one top node with id X, and each contributes a child bound under X.
                    var currentItem = CascadeListCameraList.FirstOrDefault(obj => obj.DisplayName == cItem.DisplayName);

                    cItem.IsCheckBoxEnable = false;
                    if (currentItem != null)
                    {
                        int currentItemIndex = CascadeListCameraList.IndexOf(currentItem);
                    }
                    else
                    {
                        if (CascadeListCameraList.ToList().Where(t => t.id == cItem.id).ToList().Count == 0)
                        {
                            CascadeListCameraList.Add(cItem);
                        }
                    }

                    // Entries not at level 1 also get a child node built with
                    // TreeViewArea.MainWindowLeft, named after the entry and parented to cItem.id,
                    // then bound into the tree.
                    if (orgDeviceItem.level != 1)
                    {
                        CameraItemVM chiItem = TreeDataManager.Instance().CreatRegionNode(orgDeviceItem, false, TreeViewArea.MainWindowLeft);//业务树使用“MainWindowLeft”类型换取图片
                        chiItem.DisplayName = orgDeviceItem.name;
                        chiItem.parentId = cItem.id;
                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, chiItem);
                    }
                }
            }
        }

        /// <summary>
        /// Handles sub-region replies for the cascade tree through AsyncExecuteAppUIInvoke. When
        /// the node exists, its region, group and load-more children are replaced; when it does
        /// not, a new collapsed node is appended under the node named by the item's parentId, and
        /// the reply is dropped if that parent is missing too.
        /// </summary>
        private void CallBackCusReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem orgDeviceItem = pArgs as OrganizationDeviceItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-同步加载下级业务树节点", () =>
            {
                CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, orgDeviceItem);

                if (cItem != null)
                {
                    // The walk passes down through chains of single children whose id equals their
                    // own parentId, so the replacement happens in the innermost node of such a
                    // chain. Example: node P whose only child has id and parentId both Q moves to
                    // that child before removing anything.
                    while (cItem.Children.Count == 1 && cItem.Children[0].id == cItem.Children[0].parentId)
                    {
                        cItem = cItem.Children[0];
                    }
                    List<CameraItemVM> loadingList = new List<CameraItemVM>();
                    foreach (var item in cItem.Children)
                    {
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            loadingList.Add(item);
                        }
                    }
                    foreach (var item in loadingList)
                    {
                        cItem.Children.Remove(item);
                    }
                }
                else
                {
                    string groupId = orgDeviceItem.parentId;
                    CameraItemVM fItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, groupId);
                    if (fItem == null)
                    {
                        return;
                    }
                    // This walk compares the single child's id with fItem.parentId instead, so it
                    // descends only where that child has the same id as fItem's parent.
                    while (fItem.Children.Count == 1 && fItem.Children[0].id == fItem.parentId)
                    {
                        fItem = fItem.Children[0];
                    }

                    CameraItemVM chiItem = CyveNo.Function.TreeDataManager.Instance().CreatRegionNode(orgDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    chiItem.IsExpand = false;

                    fItem.Children.Add(chiItem);
                }

                #region 根据数据分组数据

                if (orgDeviceItem.organizationDeviceModelListDict != null && orgDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> camers = new ObservableCollection<CameraItemVM>();

                    foreach (var item in orgDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem orgModel = item.Value as OrganizationDeviceItem;
                        CameraItemVM chiItem = CyveNo.Function.TreeDataManager.Instance().CreatRegionNode(orgModel, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        chiItem.IsExpand = false;
                        camers.Add(chiItem);

                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, chiItem);
                    }
                    //分组自己去请求分组统计接口
                    TreeDataManager.Instance().requestRegionWithStatisticListNew(orgDeviceItem.regionType.ToString(), orgDeviceItem.realRegionCode, camers);
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount(orgDeviceItem.regionType.ToString(), orgDeviceItem.realRegionCode, camers);
                }

                #endregion
            });
        }

        /// <summary>
        /// Same flow as CallBackDeviceList, applied to CascadeListCameraList: a string payload only
        /// removes the node's loading child, and a page is cleared or appended in a background step
        /// and then queued one device at a time on the dispatcher.
        /// </summary>
        private void CallBackCusDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    string treeViewItem = pArgs.ToString();
                    CameraItemVM cItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, treeViewItem);
                    DeviceTreeFunction.RemoveLoadingItem(cItem.Children);
                });

                m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            string groupId = organizationDeviceItem.id;
            CameraItemVM m_currentItem = null;
            m_currentItem = null;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空业务树数据", () =>
            {
                #region 执行耗时操作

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

                #endregion
                return true;
            }, () =>
            {
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    if (item.deviceSource == 13)
                    {
                        continue;
                    }
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        bool isPlaying = SetIsPlaying(item);
                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                        cItem.IsChecked = m_currentItem.IsChecked;
                        cItem.IsCheckBoxEnable = true;
                        cItem.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;
                        m_currentItem.Children.Add(cItem);
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                    }
                }
                // The loop waits until every queued add has run, failed or been aborted before the
                // load-more marker is placed or removed.
                while (true)
                {
                    //加入模型数量和主线程回调的数量对等之后才运行，防止树类型不对的设备添加到树上
                    if (operations.All(operation => operation.Status != DispatcherOperationStatus.Pending && operation.Status != DispatcherOperationStatus.Executing))
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                        {
                            m_currentItem.IsCheckBoxEnable = true;
                            if (organizationDeviceItem.IsShowLoadMore)
                            {
                                DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, true);
                            }
                            else
                            {
                                DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                            }
                        }, DispatcherPriority.Background);
                        m_watingDeviceData = false;
                        break;
                    }
                    Thread.Sleep(10);
                }
            });
        }

        /// <summary>
        /// Marks a load-more as in progress: the node named by the item is looked up in the tree of
        /// the selected tab, and its load-more child, if any, is renamed and switched to the
        /// animated image. Search-tree nodes are ignored here.
        /// </summary>
        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            OrganizationDeviceItem oDItem = pArgs as OrganizationDeviceItem;
            if (oDItem != null && oDItem.isSearchNode)
            {
                return;
            }
            CameraItemVM pItem;
            if (SelectTabIndex == 0)
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, oDItem);
            }
            else
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, oDItem);
            }
   

            if (pItem == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () =>
            {
                // Only the first child with IsShowLoadMore is changed; the null-conditional
                // operator makes a node with null Children a no-op.
                var tdItem = pItem.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                if (tdItem != null)
                {
                    tdItem.DisplayName = "加载中";
                    tdItem.IsLoadingImgGif = true;
                }
            });


        }

        #endregion

        /// <summary>
        /// Tells CreatDeviceNode whether a device is already playing, by page: on PreViewCtl a
        /// device counts if SaveDataPlayDevice contains its code, on PlayBackCtl only if its code
        /// equals the single playback device, and on any other page, or when MyBase is null, it
        /// counts as not playing.
        /// </summary>
        private bool SetIsPlaying(DeviceItem item)
        {
            bool isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = item.deviceCode == SaveDataPlayDevice.g_playBackDevice;
                    break;
                default:
                    break;
            }
            return isPlaying;
        }

        /// <summary>
        /// 监听业务树左侧（设备列表树） 的选中情况  
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCascadeListCheckBoxUpdate(object pArgs)
        {
            // Cascade-tree counterpart of CallBackDeviceListCheckBoxUpdate, with the same rules
            // and the same shared m_LeftCheckedDic, but nodes looked up in CascadeListCameraList.
            if (pArgs == null)
            {
                return;
            }
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;

            if (checkBoxParas.isCheck)//选中
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2) //如果是地区和分组
                {
                    if (!m_LeftCheckedDic.ContainsKey(checkBoxParas.id))//是否包含 某个地区/分组键的list
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(checkBoxParas.id, checkBoxParasList);
                    }

                    //遍历业务树中的地区，找到需要选中的分组，然后处理分组下的所有 Children
                    CameraItemVM cItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.id);
                    if (cItem.Children != null && cItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM itemVM in cItem.Children)
                        {
                            if (itemVM.IsChecked == false)
                            {
                                itemVM.IsChecked = true;
                            }
                        }
                    }
                }
                else//设备
                {
                    string pId = checkBoxParas.parendId;//获取当前设备分组的Id
                    if (!m_LeftCheckedDic.ContainsKey(pId))//如果不包含本分组
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(pId, checkBoxParasList);//给字典加一个键值对（分组名，空数组）
                    }
                    if (!m_LeftCheckedDic[pId].Contains(checkBoxParas))//如果本分组里的数组里不包含设备
                    {
                        m_LeftCheckedDic[pId].Add(checkBoxParas);//就在设备组中添加新值 
                        CameraItemVM cItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, pId);//获取这个设备的分组
                        if(cItem == null)
                        {
                            return;
                        }

                        if (!cItem.IsChecked)//这个分组没有选中则将该分组变为子节点多选中
                        {
                            cItem.IsChildMultCheck = true;
                        }

                        if (cItem.Children.Where(t => t.IsChecked == false).Count() < 1) //子节点全部选中
                        {
                            if (cItem.IsChildMultCheck)
                            {
                                cItem.IsChildMultCheck = false;
                            }
                            if (!cItem.IsChecked)//分组判断
                            {
                                cItem.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else//不选中
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)
                {
                    CameraItemVM cItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.id);
                    if(cItem == null)
                    {
                        return;
                    }
                    if (cItem.Children != null && cItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM itemVM in cItem.Children)
                        {
                            if (itemVM.IsChecked)
                            {
                                itemVM.IsChecked = false;
                            }
                        }
                    }
                }
                else//设备
                {
                    string pId = checkBoxParas.parendId;//获取所属分组ID
                    if (m_LeftCheckedDic.ContainsKey(pId))
                    {
                        if (m_LeftCheckedDic[pId].Select(t => t.id).ToList().Contains(checkBoxParas.id))//找到分组-对应设备中的找到的设备删除该设备 并给字典对应分组赋值删去后的数组
                        {
                            m_LeftCheckedDic[pId].RemoveAll(t => t.id == checkBoxParas.id);
                            if (m_LeftCheckedDic[pId].Count == 0)//如果分组里的设备数为0则删去此分组
                            {
                                m_LeftCheckedDic.Remove(pId);
                            }

                            CameraItemVM cItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.parendId);//找到所属的分组
                             if(cItem == null)
                            {
                                return;
                            }
                            if (m_LeftCheckedDic.ContainsKey(pId) && m_LeftCheckedDic[pId].Count > 0)//如果字典中有分组且分组中的设备数大于0
                            {
                                cItem.IsChildMultCheck = true;//设置所属分组为子节点多选中
                            }
                            else
                            {
                                if (cItem.IsChecked)
                                {
                                    cItem.IsChecked = false;
                                }
                                cItem.IsChildMultCheck = false;
                            }
                            int checkedChildCount = cItem.Children.Where(t => t.IsChecked).Count();//该分组子节点的选中数


                            if (checkedChildCount < 1)
                            {
                                cItem.IsChecked = false;
                            }
                            else if (checkedChildCount < cItem.Children.Count && cItem.IsChecked)//子节点选中数小于所属分组的设备总数  且分组为选中状态 则设置所属分组为子节点多选中
                            {
                                cItem.IsChildMultCheck = true;
                            }
                        }
                    }
                }
            }
        }

        #region Function - 获取分组、图片获取超时等问题

        /// <summary>
        /// 获取最大摄像头数
        /// </summary>
        private void GetMaxCount()
        {
            // The listener is added just before the request; the last SendGet argument is a tag
            // that comes back with the reply and lets CallBackGetMaxCount ignore S_GetDict replies
            // meant for other callers.
            EventMgr.AddListener(S_GetDict._ID, CallBackGetMaxCount);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("dictField", "iot_relate_camera_number");
            param.Add("dictKey", "iotRelateCameraNumber");
            HttpMgr.SendGet(S_GetDict._ID, S_GetDict._URL, param, "iotRelateCameraNumber");
        }
        /// <summary>
        /// Expects an object array holding the reply and the tag; anything shorter, or with another
        /// tag, is ignored and the listener kept. Only a matching reply removes the listener, so
        /// this handler acts on one reply per call to GetMaxCount.
        /// </summary>
        private void CallBackGetMaxCount(object pArg)
        {
            object[] _pArr = pArg as Object[];
            if (_pArr == null || _pArr.Count() < 2)
                return;
            if (_pArr[1].ToString() != "iotRelateCameraNumber")
                return;
            EventMgr.RemoveListener(S_GetDict._ID, CallBackGetMaxCount);
            S_GetDict dictReply = _pArr[0] as S_GetDict;
            // On a non-zero code MaxCount keeps its current value, 4 by default.
            if (dictReply.code != 0)
            {
                LogHelper.WriteLog("获取关联摄像头数量限制失败");
                return;
            }
            // The first dictionary entry supplies the limit; Convert.ToInt32 throws
            // FormatException on a non-numeric value. Example: a dictValue of "8" raises MaxCount
            // to 8, so Add accepts up to eight cameras in GroupData.
            if (!string.IsNullOrWhiteSpace(dictReply?.data?[0].dictValue))
                MaxCount = Convert.ToInt32(dictReply?.data?[0].dictValue);
        }

        /// <summary>
        /// 初始化已存在的关联的设备
        /// </summary>
        private void InitGroupData()
        {
            // Asks the server for the cameras already related to iotDeviceCode; the reply returns
            // through S_QueryByIOTDevice._ID to CallBackLoadMyGroupDeviceData. The field is read
            // only here and in DoneCommand_Excute, so it must be set before LoadCommand runs.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("iotDeviceCode", iotDeviceCode);
            HttpMgr.SendPost(S_QueryByIOTDevice._ID, S_QueryByIOTDevice._URL, param);
        }

        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            S_QueryByIOTDevice s_QueryByIOTDevice = pArgs as S_QueryByIOTDevice;
            if (s_QueryByIOTDevice != null)
            {
                // Both lists are cleared on the UI thread before the result code is checked, so a
                // failed query leaves the right side empty and shows the server message.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空旧数据", () =>
                {
                    GroupData.Clear();
                    OldGroupData.Clear();
                });

                if (s_QueryByIOTDevice.code != 0)
                {
                    NetDataCommon.ShowNetMsg(s_QueryByIOTDevice);
                    LogHelper.WriteLog("根据iot设备码查询关联摄像头失败");
                    return;
                }

                if (s_QueryByIOTDevice.data != null && s_QueryByIOTDevice.data.Count > 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备", () =>
                    {
                        foreach (var item in s_QueryByIOTDevice.data)
                        {
                            // Each related camera becomes an unchecked device node (TreeNodeType
                            // 3, level 2) whose tree type is kept as text for the later save
                            // request.
                            CameraItemVM vm = new CameraItemVM
                            {
                                id = item.deviceCode,
                                DisplayName = item.deviceName,
                                IsCheckBoxEnable = true,
                                TreeNodeLevel = 2,
                                HasChildren = false,
                                haveDevice = 0,
                                TreeNodeType = 3,
                                IsSelected = false,
                                onlineStatus = item.onlineStatus,
                                treeType = item.deviceTreeType.ToString(),
                                videoIsDisable = 1
                            };
                            vm.IsChecked = false;
                            GroupData.Add(vm);
                            // The same node objects go into OldGroupData, but only while hasInit
                            // is false, that is, up to the first reply that carries data;
                            // OldGroupData is the baseline DoneCommand_Excute compares against.
                            if (!hasInit)
                            {
                                OldGroupData.Add(vm);
                            }
                        }

                        hasInit = true;
                    });
                }
            }
        }

        /// <summary>
        /// 更新分组信息回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void OnUpdateMyGroupCallBack(object pArgs)
        {
            // Handles the reply to each add or delete request; the second element is the tag
            // DoneCommand_Excute passed to SendPost, 1 for add and 0 for delete.
            object[] replyArgs = pArgs as object[];
            if (replyArgs == null || replyArgs.Count() != 2)
            {
                return;
            }
            S_AddOrDelRelDevice reply = replyArgs[0] as S_AddOrDelRelDevice;
            int eventType = Convert.ToInt32(replyArgs[1]);
            // Any failed or unreadable reply shows the server message and closes the dialog at
            // once, whether or not the other request has answered.
            if (reply == null || reply.code != 0)
            {
                NetDataCommon.ShowNetMsg(reply);
                LogHelper.WriteLog("添加关联设备失败");
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭关联摄像头窗口", () =>
                {
                    window.Close();
                });
                return;
            }

            if (eventType == 1)
            {
                hasAddFinish = true;
            }
            else if (eventType == 0)
            {
                hasDelFinish = true;
            }
            // Example: both requests sent and the add reply first: hasAddFinish becomes true but
            // hasDelFinish is still false, so the window stays open until the delete reply
            // arrives.
            if (hasAddFinish && hasDelFinish)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭关联摄像头窗口", () =>
                {
                    window.Close();
                });
            }

        }

        /// <summary>
        /// 业务树中勾选设备后 右侧数据层面添加设备
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            // For a checked region or group, makes sure it has a key in m_RightCheckedDic and
            // checks every direct child of the matching GroupData node; device checks and all
            // unchecks change nothing here. The lookup searches only the top level of GroupData.
            if (pArgs == null)
            {
                return;
            }
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;

            if (checkBoxParas.isCheck)//选中
            {
                if (checkBoxParas.treeViewType == 1 || checkBoxParas.treeViewType == 2)
                {
                    if (!m_RightCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> checkBoxParasList = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(checkBoxParas.id, checkBoxParasList);
                    }
                    CameraItemVM cItem = GroupData.Where(t => t.id == checkBoxParas.id).FirstOrDefault();
                    if (cItem.Children != null && cItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM itemVM in cItem.Children)
                        {
                            if (itemVM.IsChecked == false)
                            {
                                itemVM.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 命令执行:添加设备基础业务列表到已绑定业务列表
        /// </summary>
        /// <param name="obj"></param>
        private void AddDeviceCommand_Excute(object obj)
        {
            // The static list is cleared first because it would otherwise keep the previous batch.
            // The cascade tree is walked before the device-list tree, so when both trees hold a
            // checked camera with the same id, addDevice keeps the item from the cascade tree.
            m_leftCheckedItem.Clear();
            IsLoadedData = false;
            GetCascadeListCheckedItem(CascadeListCameraList);
            GetDeviceListCheckedItem(DeviceListCameraList);
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                IsLoadedData = true;
                return;
            }
            addDevice(GroupData, "NoGroupId");
        }

        /// <summary>
        /// Moves the collected items into cameraItems under parentId: each is retagged as a
        /// right-list node, duplicates are dropped by id against both the list and the batch, the
        /// batch is refused as a whole if it would exceed MaxCount, and the rest is added one item
        /// per dispatcher operation.
        /// </summary>
        private void addDevice(ObservableCollection<CameraItemVM> cameraItems, string parentId)
        {
            List<CameraItemVM> newDataList = new List<CameraItemVM>();

            foreach (var item in m_leftCheckedItem)
            {
                item.treeViewArea = TreeViewArea.AddDeviceToRightGroupList;
                item.parentId = parentId;
                if (!cameraItems.Select(t => t.id).Contains(item.id) && !newDataList.Any(t => t.id == item.id))
                {
                    newDataList.Add(item);
                }
            }

            if (newDataList == null || newDataList.Count < 1)
            {
                IsLoadedData = true;
                return;
            }
            // Example: GroupData holds 3, MaxCount is 4 and 2 new cameras are selected; 3 + 2 > 4,
            // so a message is shown, nothing is added and the button is re-enabled.
            if (GroupData.Count + newDataList.Count > MaxCount)
            {
                MessageBox_Ext.Show($"最多支持{MaxCount}台摄像头建立关联关系");
                IsLoadedData = true;
                return;
            }

            // i is captured by every queued delegate, so they share one counter; the delegate that
            // brings it to the batch size re-enables the Add button.
            int i = 0;
            foreach (var newData in newDataList)
            {
                // Selected nodes with the same id were already dropped above, so each camera is
                // queued once.
                if (!cameraItems.Select(t => t.id).Contains(newData.id))
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        // The limit is checked again when each add runs, so GroupData does not
                        // grow past MaxCount even if its count changed between queuing and
                        // running.
                        if (cameraItems.Count >= MaxCount)
                        {
                            return;
                        }

                        cameraItems.Add(newData);
                        i++;
                        if (newData.IsChecked)
                        {
                            // A checked item is reported to CallBackRightCheckBoxUpdate with its
                            // id, level, node type and the new parentId, in the same form as a
                            // check-box event.
                            CheckBoxParas checkBoxParas = new CheckBoxParas();
                            checkBoxParas.id = newData.id;
                            checkBoxParas.treeNodeLevel = newData.TreeNodeLevel;
                            checkBoxParas.isCheck = newData.IsChecked;
                            checkBoxParas.parendId = parentId;
                            checkBoxParas.treeViewType = newData.TreeNodeType;
                            CallBackRightCheckBoxUpdate(checkBoxParas);
                        }
                        if (i == newDataList.Count)
                        {
                            IsLoadedData = true;
                        }
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
        }

        /// <summary>
        /// 命令执行:清空已绑定业务列表
        /// </summary>
        /// <param name="obj"></param>
        private void DelDeviceCommand_Excute(object obj)
        {
            // Removes every checked device node from GroupData, one dispatcher operation per node,
            // and re-enables the Add button once all have run. Example: GroupData [A checked, B, C
            // checked] gives matchCount 2; C and then A are queued, and the second removal to run
            // brings i to 2.
            IsLoadedData = false;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            int i = 0;
            int matchCount = GroupData.Count(t => t.TreeNodeType == 3 && t.IsChecked == true);
            if (matchCount < 1)
            {
                IsLoadedData = true;
                return;
            }

            for (int k = GroupData.Count; k > 0; k--)
            {
                // The loop only reads by index; each removal is queued with the item itself and
                // removes it by reference, so one removal cannot shift which item another removes.
                var item = GroupData[k - 1];
                if (item.TreeNodeType == 3 && item.IsChecked)
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        GroupData.Remove(item);
                        i++;
                        if (i == matchCount)
                        {
                            IsLoadedData = true;
                        }
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
        }

        /// <summary>
        /// 命令执行:重选设备
        /// </summary>
        /// <param name="obj"></param>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // Empties the right side and its check dictionary but keeps OldGroupData, so Done
            // afterwards sends a delete request for every originally related camera that was not
            // added again.
            m_RightCheckedDic.Clear();
            GroupData.Clear();
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
        }

        /// <summary>
        /// 命令执行:完成按钮
        /// </summary>
        /// <param name="obj"></param>
        private void DoneCommand_Excute(object obj)//完成的网络请求
        {
            // Saves the difference between GroupData and the OldGroupData snapshot. Example: old
            // {A, B} and new {B, C} give addList [C] and delList [A]; two requests go out, each
            // marking its flag unfinished, and the dialog closes once both succeed.
            List<string> addDevice = new List<string>();
            List<string> delDevice = new List<string>();
            List<DeviceObject> addList = new List<DeviceObject>();
            List<DeviceObject> delList = new List<DeviceObject>();
            List<string> newIds = GroupData.Select(p => p.id).ToList();
            List<string> newNames = GroupData.Select(t => t.DisplayName).ToList();

            List<string> backupIDs = OldGroupData.Select(t => t.id).ToList();

            foreach (string newId in newIds)
            {
                if (OldGroupData.Where(t => t.id == newId).Count() <= 0)
                {
                    addDevice.Add(newId);
                    // Each added camera is sent with the tree type of the first GroupData entry
                    // with that id.
                    addList.Add(new DeviceObject
                    {
                        deviceCode = newId,
                        deviceTreeType = GroupData.Where(t => t.id == newId).Select(t => t.treeType).FirstOrDefault()
                    });

                }
            }

            foreach (var backupId in backupIDs)
            {
                if (GroupData.Where(t => t.id == backupId).Count() <= 0)
                {
                    delDevice.Add(backupId);
                    CameraItemVM cItem = OldGroupData.Where(t => t.id == backupId).FirstOrDefault();
                    // A removed camera takes its tree type from the snapshot entry, since it is no
                    // longer in GroupData.
                    delList.Add(new DeviceObject
                    {
                        deviceCode = backupId,
                        deviceTreeType = cItem.treeType.ToString()
                    });
                }
            }
            bool requestSent = false;
            if (addList.Count > 0)
            {

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("iotDeviceCode", iotDeviceCode);
                // The device list goes as a JSON array of DeviceObject in the deviceObject form
                // field, beside the IoT code, eventType and the dialog's tree type; the final
                // SendPost argument is the tag OnUpdateMyGroupCallBack reads back.
                string data = JsonConvert.SerializeObject(addList);
                param.Add("deviceObject", data);
                param.Add("eventType", "1");
                param.Add("iotDeviceTreeType", this.TreeType);
                hasAddFinish = false;
                requestSent = true;
                HttpMgr.SendPost(S_AddOrDelRelDevice._ID, S_AddOrDelRelDevice._URL, param, 1);
            }

            if (delList.Count > 0)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("iotDeviceCode", iotDeviceCode);
                string data = JsonConvert.SerializeObject(delList);
                param.Add("deviceObject", data);
                param.Add("eventType", "0");
                param.Add("iotDeviceTreeType", this.TreeType);
                hasDelFinish = false;
                requestSent = true;
                HttpMgr.SendPost(S_AddOrDelRelDevice._ID, S_AddOrDelRelDevice._URL, param, 0);
            }
            // When nothing changed, no request is sent and the dialog closes at once.
            if (!requestSent)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭添加设备窗口", () =>
                {
                    window?.Close();
                });
            }
        }

        #endregion

        #region FunMyOrgGetNextPage - 获取我的分组下一页数据

        /// <summary>
        /// Requests the next page for a cascade-tree node. It acts only on tab 0, only on a node
        /// showing load-more, and only while no other page is pending; the lock set here is
        /// released by the page, string-payload or network-error callbacks.
        /// </summary>
        public void MyOrgGetNextPage(CameraItemVM SelectItem)
        {
            if (SelectTabIndex == 1)
            {
                return;
            }
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            if (m_watingDeviceData)
            {
                return;
            }
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        #endregion

        #region FunMyDeviceGetNextPage - 获取设备下一页数据

        /// <summary>
        /// Device-list counterpart of MyOrgGetNextPage, acting only on tab 1 and sharing the same
        /// lock, so a pending page in either tree blocks paging in both.
        /// </summary>
        public void MyDeviceGetNextPage(CameraItemVM SelectItem)
        {
            if (SelectTabIndex == 0)
            {
                return;
            }
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            if (m_watingDeviceData)
            {
                return;
            }
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        #endregion

        #region FunGetDeviceListCheckedItem/FunGetDeviceListCheckedItem - 获取选中的设备，进行移动操作


        /// <summary>
        /// Collects, depth first, the Clone results of checked device nodes (TreeNodeType 3) of the
        /// device-list tree into m_leftCheckedItem. Only non-device nodes are descended into, and a
        /// camera present in both trees is reduced to one later by id in addDevice.
        /// </summary>
        private void GetDeviceListCheckedItem(ObservableCollection<CameraItemVM> cameraDeviceList)
        {
            if (cameraDeviceList == null || cameraDeviceList.Count() < 1)
            {
                return;
            }
            foreach (var item in cameraDeviceList)
            {
                CameraItemVM cameraItemVM = item.Clone() as CameraItemVM;
                if (cameraItemVM.IsChecked && cameraItemVM.TreeNodeType == 3 && !m_leftCheckedItem.Contains(cameraItemVM))
                {
                    m_leftCheckedItem.Add(cameraItemVM);
                }
                if (item.TreeNodeType != 3 && item.Children.Count() > 0)
                {
                    GetDeviceListCheckedItem(item.Children);
                }
            }
        }

        /// <summary>
        /// Same walk over the cascade tree; AddDeviceCommand_Excute calls it first.
        /// </summary>
        private void GetCascadeListCheckedItem(ObservableCollection<CameraItemVM> cameraCascadeList)
        {
            if (cameraCascadeList == null || cameraCascadeList.Count() < 1)
            {
                return;
            }
            foreach (var item in cameraCascadeList)
            {
                CameraItemVM cameraItemVM = item.Clone() as CameraItemVM;
                if (cameraItemVM.IsChecked && cameraItemVM.TreeNodeType == 3 && !m_leftCheckedItem.Contains(cameraItemVM))
                {
                    m_leftCheckedItem.Add(cameraItemVM);
                }
                if (item.TreeNodeType != 3 && item.Children.Count() > 0)
                {
                    GetCascadeListCheckedItem(item.Children);
                }
            }
        }

        #endregion

        #region ForControl

        /// <summary>
        /// Double-click expands region and group nodes; load-more nodes (types 99 and 100) and
        /// devices are ignored. Top-level type "6" nodes whose id equals their display name, the
        /// ones rewritten in InitCascadeListData, expand with their own isSearchInfo value, and all
        /// others with true.
        /// </summary>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;
            if (selectItem == null)
            {
                return;
            }


            if (selectItem.TreeNodeType == 99 || selectItem.TreeNodeType == 100)//加载更多
            {
                return;
            }
            if (selectItem.TreeNodeType != 3)
            {
                if (selectItem.parentId == null && selectItem.treeType == "6" && selectItem.id == selectItem.DisplayName)
                {
                    selectItem.TreeViemItemExpanded(selectItem.isSearchInfo);
                }
                else
                {
                    selectItem.TreeViemItemExpanded(true);
                }
            }
            else
            {
                return;
            }
        }

        public void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // WPF's DragMove throws InvalidOperationException unless the left mouse button is
            // down, hence the check; the window is found from the Rectangle that raised the event.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Window.GetWindow(sender as System.Windows.Shapes.Rectangle).DragMove();
            }
        }

        #endregion
    }
}
