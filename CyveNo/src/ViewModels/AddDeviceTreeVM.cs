/*
 * Builds a dialog where devices picked in a left organization tree are collected under one group
 * node on the right, and the group's new membership is posted to the server. LoadCommand registers
 * event listeners and requests the left tree. Event callbacks then fill CameraList_1 with region,
 * group and device nodes, doing their tree changes inside UI helper actions. GroupData gets a
 * single root built from cached data for m_groupId. Checkbox events keep per-parent check records
 * in static dictionaries and derive each parent's full or partial state. Add, Delete, Re-choose
 * and Done change or submit that right-hand root.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json;
using Stylet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// View model for AddDeviceCtrl; it reaches into that control directly to enable AddDeviceBtn
    /// and to close the dialog. The check dictionaries and m_leftCheckedItem are static, so every
    /// instance shares them and they keep their contents after a dialog closes.
    /// </summary>
    public class AddDeviceTreeVM : ViewModelBase
    {
        /// <summary>
        /// 加载天翼云播右侧选中设备数据，需要依赖左侧分组节点数据
        /// </summary>
        public string m_groupId;
        /// <summary>
        /// 左侧选中数据
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();
        /// <summary>
        /// 左侧控件选中项
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// 右侧控件选中项，仅对设备节点有意义
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        /// <summary>
        /// Holds only the most recently queued device-add operation from CallBackDeviceList. Each
        /// loop iteration overwrites it, and it is tested right after queueing to see whether the
        /// dispatcher aborted that add.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;
        /// <summary>
        /// Paging guard. GetNextPage sets it before asking for the next page and returns early
        /// while it is true. CallBackDeviceList and CallBackDeviceListOccurNetError clear it once
        /// they finish handling a reply.
        /// </summary>
        private bool m_watingDeviceData;
        private  ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// Root collection of the left tree. Callbacks change it in place and also reassign it to
        /// whatever the DeviceTreeFunction binding helpers return. The setter raises a change
        /// notification so the view rebinds when a different instance comes back.
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraList_1
        {
            get { return _cameraList; }
            set
            {
                _cameraList = value;

                OnPropertyChanged(() => CameraList_1);
            }
        }
        private ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// Right tree. The code treats it as holding one root group node, GroupData[0]. That node's
        /// Children are the devices that DoneCommand_Excute compares with the saved group.
        /// </summary>
        public ObservableCollection<CameraItemVM> GroupData
        {
            get { return _groupData; }
            set
            {
                _groupData = value;

                OnPropertyChanged(() => GroupData);
            }
        }

        #region 命令绑定
        /// <summary>
        /// Each command is created once in the constructor and bound by the view. LoadCommand and
        /// UnloadCommand must be paired so every listener added on load is removed on unload.
        /// </summary>
        public CommandBase AddDeviceCommand
        {
            get;
            set;
        }

        public CommandBase DelDeviceCommand
        {
            get;
            set;
        }

        public CommandBase ReChooseDeviceCommand
        {
            get;
            set;
        }

        public CommandBase DoneCommand
        {
            get;
            set;
        }

        public CommandBase LoadCommand
        {
            get;
            set;
        }

        public CommandBase UnloadCommand
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Dialog control set in the constructor. It is used to enable AddDeviceBtn once the right
        /// tree's devices are present, and to close the dialog after Done or after a successful
        /// group update reply.
        /// </summary>
        AddDeviceCtrl window
        { get; set; }

        public AddDeviceTreeVM(object window)
        {
            // The argument is cast straight to AddDeviceCtrl, so passing any other type throws
            // InvalidCastException. The add button stays disabled until InitRightTree or a
            // group-device callback finds the right root fully loaded.
            this.window = (AddDeviceCtrl)window;
            //默认不可点击
            this.window.AddDeviceBtn.IsEnabled = false;

            // Only the commands are wired here. No listener is registered and no data is requested
            // until LoadCommand executes.
            LoadCommand = new CommandBase(LoadExcute, null);
            UnloadCommand = new CommandBase(UnLoadExcute, null);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute, null);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute, null);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute, null);
            DoneCommand = new CommandBase(DoneCommand_Excute, null);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="obj"></param>
        private void LoadExcute(object obj)
        {
            //绑定天翼云播事件
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList);
            // Top-level results come in two shapes, plain top nodes and top nodes plus
            // organization nodes, and each shape has its own handler.
            EventMgr.AddListener(EventId.NotifyGetTopGDReginWithGroupListByCloudRadio, CallBackTopGDReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError);
            EventMgr.AddListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.AddListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate);
            // Keyed by a protocol id rather than an EventId. OnUpdateMyGroupCallBack checks the
            // reply code and closes the dialog on success.
            EventMgr.AddListener(IModelDataHandle.NetData.AlroRen.S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData);
            // Raised when a further page of devices is being requested, so the "load more" child
            // can switch to its loading look.
            EventMgr.AddListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices);

            // The listeners are registered first because the tree data arrives only as events.
            // InitLeftTree returns nothing: the left tree is built later by the top-level
            // callbacks.
            InitLeftTree();
            InitRightTree();
            //右侧默认选中,并禁用
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true, null);
            // Both trees get their checkboxes enabled with true. The right call passes null and
            // the left call passes "3" as the third argument. UnLoadExcute passes false for both
            // trees.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, true, "3");
        }
        /// <summary>
        /// 异步加载左侧业务树
        /// </summary>
        private void InitLeftTree()
        {
            // Asks DeviceMgr for the tree. The answer reaches CallBackTopReginWithGroupDataList or
            // CallBackTopGDReginWithGroupDataList through the events registered in LoadExcute.
            DeviceMgr.GetCloudRadioDeviceTree();
        }
        /// <summary>
        /// 异步加载右侧菜单数据
        /// </summary>
        private void InitRightTree()
        {
            // m_groupId is read here and again in DoneCommand_Excute, so it has to be assigned
            // before LoadCommand or ReChooseDeviceCommand runs. The cached group is kept in two
            // forms: myGroup builds the root node, and the converted MyGroupItem supplies the
            // device count and device list.
            CloudRadioMyGroupItem myGroup = CloudRadioGroupDataMgr.GetMyGroupDataByGroupId(m_groupId);
            MyGroupItem MyGroupItem = DeviceTreeFunction.ConvertToMyGroupItem(myGroup);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载播报分组数据", new Action(() =>
                {
                    // GroupData is cleared before the root is added, so repeated calls from
                    // ReChooseDeviceCommand still leave exactly one root.
                    GroupData.Clear();
                    var groupName = string.Format("({0})", MyGroupItem.deviceCount);
                    CameraItemVM cItem = TreeDataManager.Instance().CreatGroupRegionNode(myGroup, TreeViewArea.AddDeviceRight);
                    GroupData.Add(cItem);
                    if (MyGroupItem.myGroupDeviceModelList != null && MyGroupItem.myGroupDeviceModelList.Count > 0)
                    {
                        // When the cached group already lists devices, they become children of the
                        // new root straight away and the root is expanded.
                        CallBackLoadMyGroupDeviceData(MyGroupItem);
                        GroupData[0].IsExpand = true;
                    }
                }));
            // If the root reports devices but has no children yet, expanding it starts a fetch and
            // the button stays disabled. A later group-device callback enables it once the child
            // count equals DeviceCount. Otherwise the button is enabled now. For example,
            // DeviceCount 4 with 0 children fetches, while DeviceCount 0, or 4 already loaded,
            // enables at once.
            if (GroupData[0].DeviceCount > 0 && GroupData[0].Children != null && GroupData[0].Children.Count < 1)
            {
                //选中时，加载设备数据
                MyGroupItem_MouseDoubleClick();
                GroupData[0].IsExpand = true;

            }
            else
            {
                window.AddDeviceBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="obj"></param>
        private void UnLoadExcute(object obj)
        {
            //解绑天翼云播事件
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList);
            // Each of the ten listeners added in LoadExcute is removed here, so later events no
            // longer touch this dialog's trees.
            EventMgr.RemoveListener(EventId.NotifyGetTopGDReginWithGroupListByCloudRadio, CallBackTopGDReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate);
            EventMgr.RemoveListener(IModelDataHandle.NetData.AlroRen.S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices);

            // Only checkbox enablement is reset on unload. The static check dictionaries and
            // m_leftCheckedItem keep their entries.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false, null);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, false, null);
        }

        /// <summary>
        /// 绑定业务分组数据
        /// </summary>
        /// <param name="organizationDeviceItem">业务分组节点</param>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // Walks one organization node recursively. Child groups go to the left tree through
            // CallBackCloudRadioReginWithGroupDataList, device lists through CallBackDeviceList,
            // and type 1 nodes with children recurse into each child dictionary entry. Locking on
            // the node object serialises concurrent walks of the same node.
            lock (organizationDeviceItem)
            {
                //添加分组子节点
                if (organizationDeviceItem.treeNodeType == 1 || (organizationDeviceItem.treeNodeType == 2 && organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0))
                {
                    // A type 1 node always has its group children rebuilt. A type 2 node is
                    // rebuilt only when its child dictionary actually holds entries.
                    CallBackCloudRadioReginWithGroupDataList(organizationDeviceItem);
                }
                //加载业务分组下的设备数据
                if (organizationDeviceItem.treeNodeType == 2 && organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
                {
                    // Only type 2 nodes have their device lists pushed into the tree by this walk.
                    CallBackDeviceList(organizationDeviceItem);
                }

                // Recursion continues only through type 1 nodes. The child groups of a type 2 node
                // are rebuilt by the call above, but they are not walked any deeper here.
                if (organizationDeviceItem.hasChildren && organizationDeviceItem.treeNodeType == 1 && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict.Values)
                    {
                        SetReginWithGroupDataList(item);
                    }
                }
            }
        }

        /// <summary>
        /// 加载天翼云播左侧业务树分组节点数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCloudRadioReginWithGroupDataList(object pArgs)
        {
            // Receives either an event payload or a direct call from SetReginWithGroupDataList.
            // The "as" cast gives null for any other payload type.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            // Finds the left node matching this organization item, strips its structural children,
            // then rebuilds the group children from the item's child dictionary.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载天翼云播-业务树下级数据", new Action(() =>
            {
                //取得当前回调的数据节点
                CameraItemVM pItem = DeviceTreeFunction.GetCloudRadioCurrentCameraItem(CameraList_1, organizationDeviceItem);

                if (pItem != null)
                {
                    // Children are gathered first and removed in a second loop, because removing
                    // items from an ObservableCollection while enumerating it with foreach throws
                    // InvalidOperationException.
                    List<CameraItemVM> removeItems = new List<CameraItemVM>();

                    foreach (var c in pItem.Children)
                    {
                        // Only region (1), group (2) and type 99 children are removed. Device
                        // nodes and any other types stay, so a refresh replaces only the
                        // structural part of the subtree.
                        if (c.TreeNodeType == 1 || c.TreeNodeType == 2 || c.TreeNodeType == 99)
                        {
                            removeItems.Add(c);
                        }
                    }

                    foreach (var c in removeItems)
                    {
                        pItem.Children.Remove(c);
                    }
                }
                else
                {
                    // No matching node means the left tree does not show this parent, so the
                    // update is dropped.
                    return;
                }
                //载入下一级业务分组节点数据
                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    // Serialises child rebuilds on this view model instance, so two callbacks
                    // cannot interleave their additions to CameraList_1.
                    lock (this)
                    {
                        // Local list holding only the newly built nodes. It is passed to
                        // getRegionWithStatisticList at the end, while the nodes themselves enter
                        // the tree through BindReginWithGroupDataList.
                        ObservableCollection<CameraItemVM> CameraList = new ObservableCollection<CameraItemVM>();
                        foreach (KeyValuePair<string, OrganizationDeviceItem> item in organizationDeviceItem.organizationDeviceModelListDict)
                        {
                            OrganizationDeviceItem reginDeviceModel = item.Value;

                            //数据转化
                            CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(reginDeviceModel, false,
                                TreeViewArea.AddDeviceLeft);
                            // New group nodes get ability type 5, the same value sent as
                            // aiAbilityType in the count request below, and start with a count of
                            // zero shown as "(0)".
                            cItem.aiAbilityType = 5;
                            cItem.DeviceCount = 0;
                            cItem.DeviceCountFormat = string.Format("({0})", 0);

                            //仅有分组节点加载展开控件
                            if ((reginDeviceModel.deviceModelList != null && reginDeviceModel.deviceModelList.Count > 0) ||
                                (reginDeviceModel.organizationDeviceModelListDict != null && reginDeviceModel.organizationDeviceModelListDict.Count > 0))
                            {
                                // Only nodes that own devices or child groups keep their saved
                                // hasExpand state. Leaf groups are forced collapsed.
                                cItem.IsExpand = reginDeviceModel.hasExpand;
                            }
                            else
                            {
                                cItem.IsExpand = false;
                            }

                            CameraList.Add(cItem);

                            // The helper's returned collection replaces CameraList_1, which raises
                            // the property change for the view.
                            CameraList_1 = DeviceTreeFunction.BindReginWithGroupDataList(CameraList_1, cItem);
                        }

                        var model = new Dictionary<string, string>();
                        model.Add("proRegionCode", pItem.regionCode);
                        model.Add("aiAbilityType", "5");
                        model.Add("userId", LoginUserModel.userId);
                        // One count request per rebuild, scoped to the parent's regionCode,
                        // ability type 5 and the logged-in user. CameraList_1 is passed with the
                        // request.
                        HttpMgr.SendGet(S_GetAiProRegionDeviceCount._ID, S_GetAiProRegionDeviceCount._URL, model, CameraList_1);

                        TreeDataManager.Instance().getRegionWithStatisticList(CameraList, 5);
                    }
                }
            }));
        }
        /// <summary>
        /// 加载天翼云播左侧树设备列表数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            //类型错误，返回列表加载错误
            if (pArgs is string)
            {
                // A string payload is the id of a parent whose device request failed. Only that
                // parent's loading placeholder is removed, and paging is unblocked.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", new Action(() =>
                    {
                        var pid = pArgs.ToString();
                        CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, pid);
                        if (pItem != null)
                        {
                            DeviceTreeFunction.RemoveLoadingItem(pItem.Children);
                        }
                    }));

                m_watingDeviceData = false;
                return;
            }
            //设置当前节点的完整数据
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Any payload that is neither a string nor an organization item just unblocks paging.
            if (organizationDeviceItem == null)
            {
                m_watingDeviceData = false;
                return;
            }

            // Devices are ordered by deviceName with the default string comparer and written back,
            // so both stages below and any later reader see the sorted order.
            List<DeviceItem> sortList = organizationDeviceItem.deviceModelList.OrderBy(n => n.deviceName).ToList();

            organizationDeviceItem.deviceModelList = sortList;

            //当前回调的分组节点ID
            var regionCode = organizationDeviceItem.id;

            CameraItemVM pItem1 = null;

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            // Runs in two stages. The first locates the parent node. The second queues one UI add
            // per device and then waits for all of them, which the existing note below requires to
            // happen off the UI thread.
            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空天翼云播-业务树设备列表数据", () =>
            {
                // A refresh finds the parent by the item itself and strips its device children one
                // at a time before the new ones are added. Appending a page instead finds the
                // parent through the first device's parentId.
                if (organizationDeviceItem.NeedRefresh)
                {
                    //取得当前回调的数据节点
                     pItem1 = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem);

                    if (pItem1 != null)
                    {

                        //删除末尾项
                        treeThreadHelper.RemoveDataOneByOne(pItem1.Children, treeThreadHelper.IsContrainDeviceType, false);
                    }
                }
                else
                {
                    string parentId = organizationDeviceItem.deviceModelList.FirstOrDefault().parentId;
                    //取得当前回调的数据节点
                    pItem1 = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, parentId);
                }
                return true;
            }, () =>
            {
                // Each device gets its own queued action at ContextIdle priority, so a large page
                // is added in small steps rather than in one long block.
                List<DispatcherOperation> operations = new List<DispatcherOperation>();

                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载天翼云播-业务树设备列表数据", new Action(() =>
                    {
                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, false, false);

                        cItem.aiAbilityType = 5;

                        // New devices copy the located parent's check state and video-disabled
                        // flag, so a page appended under a checked group arrives checked. Without
                        // a parent, the device starts unchecked.
                        cItem.IsCheckBoxEnable = true;

                        //非分组节点，菜单栏选中获取父节点状态
                        cItem.IsChecked = (pItem1 == null) ? false : pItem1.IsChecked;
                        cItem.treeViewArea = TreeViewArea.AddDeviceLeft;

                        //父节点未禁用视频时，子节点也启用
                        if (pItem1 != null)
                        {
                            cItem.videoIsDisable = pItem1.videoIsDisable;
                        }

                        // BindDeviceDataList places the node in the tree, and its returned
                        // collection becomes CameraList_1.
                        CameraList_1 = DeviceTreeFunction.BindDeviceDataList(CameraList_1, cItem, true);

                    }), DispatcherPriority.ContextIdle);
                    // Once an add comes back aborted, no further devices are queued. Adds that are
                    // already queued are still waited for below.
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                    }
                }

                // Busy-wait until every queued add has run, failed or been aborted. The
                // operations finish only on the dispatcher, so this loop must never run on the UI
                // thread, or it would wait forever. It polls every 10 ms.
                while (true)
                {
                    // Pending and Executing count as unfinished, while Completed and Aborted both
                    // end the wait. With no queued operations, All is true at once.
                    if (operations.All(operation => operation.Status != DispatcherOperationStatus.Pending && operation.Status != DispatcherOperationStatus.Executing))
                    {
                        // Queued only after every add has finished, so the "load more" marker is
                        // set or removed after the page's devices are in place. Without a located
                        // parent, nothing is changed.
                        DispatcherOperation d = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取天翼云播-设备列表数据回调", new Action(() =>
                            {
                                if (pItem1 == null)
                                {
                                    return;
                                }
                                // IsShowLoadMore decides whether the last child becomes a "load
                                // more" entry or the loading item is removed.
                                if (organizationDeviceItem.IsShowLoadMore)
                                {
                                    DeviceTreeFunction.SetLoadingLast(pItem1.Children, true);
                                }
                                else
                                {
                                    DeviceTreeFunction.RemoveLoadingItem(pItem1.Children);
                                }
                            }), DispatcherPriority.Background);

                        // Paging is unblocked right after the final step is queued, without
                        // waiting for that step to run.
                        m_watingDeviceData = false;
                        break;
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            });
        }
        /// <summary>
        /// 天翼云播-设备列表加载失败回调
        /// </summary>
        /// <param name="pArgs">分组ID</param>
        private void CallBackDeviceListOccurNetError(object pArgs)
        {
            // Only a string payload, the failed parent's id, is handled. The parent's children go
            // to DeviceTreeFunction.LoadAgain and paging is unblocked. Any other payload is
            // ignored, and m_watingDeviceData keeps its value.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("网络错误", new Action(() =>
                    {
                        string pid = pArgs.ToString();
                        CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, pid);
                        if (pItem != null)
                        {
                            DeviceTreeFunction.LoadAgain(pItem.Children);
                        }
                    }));

                m_watingDeviceData = false;
                return;
            }
        }
        /// <summary>
        /// 天翼云播播放分组-设备列表回调
        /// </summary>
        /// <param name="pArgs">分组ID</param>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            // Called directly from InitRightTree with a MyGroupItem whose device entries are
            // NetDataDeviceList. A null argument returns at once.
            if (pArgs == null)
            {
                return;
            }
            MyGroupItem MyGroupItem = pArgs as MyGroupItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载播报分组设备数据", new Action(() =>
                {
                    //查找是否已经存在树列表
                    CameraItemVM pItem = GroupData.SingleOrDefault(t => t.id == MyGroupItem.groupId);

                    if (pItem == null)
                    {
                        return;
                    }
                    // Children are cleared and rebuilt, so a repeated call never duplicates
                    // devices under the root.
                    pItem.Children.Clear();
                    pItem.HasChildren = MyGroupItem.hasChildren;
                    if (MyGroupItem.myGroupDeviceModelList != null && MyGroupItem.myGroupDeviceModelList.Count > 0)
                    {
                        foreach (NetDataDeviceList item in MyGroupItem.myGroupDeviceModelList)
                        {
                            // Each device node takes the root's checkbox enablement and check
                            // state.
                            CameraItemVM deviceItemVm = TreeDataManager.Instance().CreatGroupDeviceNode(item,
                                MyGroupItem.groupId, false, pItem.IsCheckBoxEnable);
                            //默认为右键父节点勾选状态
                            deviceItemVm.IsChecked = pItem.IsChecked;
                            deviceItemVm.treeViewArea = TreeViewArea.AddDeviceRight;

                            pItem.Children.Add(deviceItemVm);
                        }
                    }
                    //设备数据加载完成后才开启按钮，防止因未加载数据
                    if (pItem.DeviceCount == pItem.Children.Count())
                    {
                        window.AddDeviceBtn.IsEnabled = true;
                    }
                }));
        }

        /// <summary>
        /// 天翼云播自定义分组-设备列表回调
        /// </summary>
        /// <param name="pArgs">分组ID</param>
        private void CallBackLoadCloudRadioGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // Event-driven form of the same rebuild, carrying DeviceModel entries. Unlike the
            // direct version, it forces checkboxes on and sends CloudRadioTreeToDetail after
            // adding devices.
            CloudRadioMyGroupItem MyGroupItem = pArgs as CloudRadioMyGroupItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取播放分组下的设备列表数据回调", new Action(() =>
                {
                    //查找是否已经存在树列表
                    CameraItemVM pItem = GroupData.SingleOrDefault(t => t.id == MyGroupItem.groupId);

                    if (pItem == null)
                    {
                        //设备加载中界面关闭
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false, false);
                        // The main window's loading indicator is switched off before returning, so
                        // a group that is missing from the right tree does not leave it showing.
                        return;
                    }
                    pItem.Children.Clear();
                    pItem.HasChildren = MyGroupItem.hasChildren;
                    if (MyGroupItem.myGroupDeviceModelList != null && MyGroupItem.myGroupDeviceModelList.Count > 0)
                    {
                        foreach (DeviceModel item in MyGroupItem.myGroupDeviceModelList)
                        {
                            CameraItemVM deviceItemVm = TreeDataManager.Instance().CreatGroupDeviceNode(item,
                                MyGroupItem.groupId, TreeViewArea.AddDeviceRight);
                            deviceItemVm.IsCheckBoxEnable = true;
                            //默认为右键父节点勾选状态
                            deviceItemVm.IsChecked = pItem.IsChecked;

                            pItem.Children.Add(deviceItemVm);
                        }
                        // Sent only when devices were added, with the right root as the argument.
                        // An empty group sends no detail event.
                        EventMgr.TriggerEvent(EventId.CloudRadioTreeToDetail, pItem, false);
                    }
                    //设备数据加载完成后才开启按钮，防止因未加载数据
                    if (pItem.DeviceCount == pItem.Children.Count())
                    {
                        window.AddDeviceBtn.IsEnabled = true;
                    }
                }));
        }
        /// <summary>
        /// 天翼云播，调用完整设备分页查询接口后回调设置加载状态
        /// </summary>
        /// <param name="pArgs">OrganizationDeviceItem</param>
        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            //设置当前节点的完整数据
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Search-result nodes are skipped, and payloads that are not organization items go on
            // to the lookup below.
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }
            //取得当前回调的数据节点
            CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem);
            if (pItem == null)
            {
                return;
            }
            // Takes the first child flagged IsShowLoadMore and turns it into a loading entry with
            // an animated image. When no such child exists, nothing changes.
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", new Action(() =>
            {
                //删除末尾项
                var SearchNode = pItem.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                if (SearchNode != null)
                {
                    SearchNode.DisplayName = "加载中";
                    SearchNode.IsLoadingImgGif = true;
                }
            }));
        }
        #region 添加绑定设备数据
        /// <summary>
        /// 添加设备确认
        /// </summary>
        /// <param name="obj"></param>
        private void AddDeviceCommand_Excute(object obj)
        {
            //清空待选中列表
            m_leftCheckedItem.Clear();
            //获取左侧选中的设备
            GetLeftCheckedItem(CameraList_1);
            //判断是否选中有设备，如果没有则返回
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                // m_leftCheckedItem is cleared and then refilled by GetLeftCheckedItem with clones
                // of the checked left device nodes. An empty selection leaves the right tree
                // untouched.
                return;
            }
            //防止重复添加
            List<CameraItemVM> newItems = new List<CameraItemVM>();
            // The collected items are moved to the right area and parented to the root's id before
            // being compared with the existing children.
            foreach (CameraItemVM item in m_leftCheckedItem)
            {
                item.treeViewArea = TreeViewArea.AddDeviceRight;
                item.parentId = GroupData.FirstOrDefault().id;
                // Devices whose id is already under the root are skipped, so adding the same
                // selection twice adds nothing new.
                if (!GroupData[0].Children.Select(t => t.id).Contains(item.id))
                {
                    newItems.Add(item);
                }
            }
            //添加新数据
            foreach (CameraItemVM item in newItems)
            {
                // Checked again while adding, so two collected items with the same id, for example
                // one device reached through two groups, are added only once.
                if (!GroupData[0].Children.Select(t => t.id).Contains(item.id))
                {
                    GroupData[0].Children.Add(item);
                    //新数据设置选中值
                    if (item.IsChecked)
                    {
                        CheckBoxParas paras = default(CheckBoxParas);
                        paras.id = item.id;
                        paras.treeNodeLevel = item.TreeNodeLevel;
                        paras.isCheck = item.IsChecked;
                        paras.parendId = GroupData[0].id;
                        paras.treeViewType = item.TreeNodeType;
                        // Checked arrivals go through the same handler as a right-hand checkbox
                        // click, so m_RightCheckedDic and the root's partial state stay in step
                        // with the new children.
                        CallBackRightCheckBoxUpdate(paras);
                    }
                }
            }
            if (GroupData[0].Children.Count > 0 && !GroupData[0].IsExpand)
            {
                GroupData[0].IsExpand = true;
            }
            //更新父目录选中状态
            var count = GroupData[0].Children.Where(t => t.IsChecked).Count();
            //未选中
            if (count == 0)
            {
                // Root state comes from the checked children. Zero checked gives unchecked, some
                // checked gives partial (IsChildMultCheck), and all checked gives checked. For
                // example, 2 of 5 checked is partial and 5 of 5 is checked. In the partial case
                // IsChecked is left as it was.
                GroupData[0].IsChildMultCheck = false;
                GroupData[0].IsChecked = false;
            }
            //部分选中
            else if (count < GroupData[0].Children.Count && count > 0)
            {
                GroupData[0].IsChildMultCheck = true;
            }
            else if (count == GroupData[0].Children.Count && count > 0)
            {
                if (GroupData[0].IsChildMultCheck)
                {
                    GroupData[0].IsChildMultCheck = false;
                }
                if (!GroupData[0].IsChecked)
                {
                    GroupData[0].IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="obj"></param>
        private void DelDeviceCommand_Excute(object obj)
        {
            //获取当前选中的右侧选中项
            if (GroupData == null || GroupData.Count < 1 || GroupData[0].Children == null || GroupData[0].Children.Count < 0)
            {
                return;
            }
            // Walks backward from the last child, so a removal does not shift the positions still
            // to be visited. With 3 children it reads indices 2, 1 and 0.
            for (int i = GroupData[0].Children.Count; i > 0; i--)
            {
                CameraItemVM item = GroupData[0].Children[i - 1];
                // Only checked device nodes (type 3) are removed. Other node types and unchecked
                // devices stay.
                if (item.TreeNodeType == 3 && item.IsChecked)
                {
                    //移除绑定数据
                    GroupData[0].Children.Remove(item);

                    //删除选中状态
                    if (m_RightCheckedDic[GroupData[0].id].Where(t => t.id == item.id).Count() > 0)
                    {
                        // The removed device's record is also dropped from the right check list
                        // kept under the root's id.
                        m_RightCheckedDic[GroupData[0].id].RemoveAll(t => t.id == item.id);
                    }

                }

            }
            // Every device left was unchecked, so the root is reset to unchecked with no partial
            // mark.
            GroupData[0].IsChecked = false;
            GroupData[0].IsChildMultCheck = false;
        }
        /// <summary>
        /// 重新选择
        /// </summary>
        /// <param name="obj"></param>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // Drops all right-hand check records and rebuilds the root from the cached group,
            // which discards adds and deletes that were never submitted. It then re-enables the
            // root's checkboxes.
            m_RightCheckedDic.Clear();
            InitRightTree();
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true, null);
        }
        /// <summary>
        /// 完成添加
        /// </summary>
        /// <param name="obj"></param>
        private void DoneCommand_Excute(object obj)
        {
            List<string> addDeviceIds = new List<string>();
            List<string> delDeviceIds = new List<string>();
            //移除下联列表
            List<DeviceInfoWithoutOnlineStatus> addDeviceItemModel = new List<DeviceInfoWithoutOnlineStatus>();
            List<DeviceInfoWithoutOnlineStatus> removeDeviceItemModel = new List<DeviceInfoWithoutOnlineStatus>();
            // The root's id is sent as both the add target and the delete target.
            var groupId = GroupData[0].id;

            // The baseline is the cached group for m_groupId rather than the right tree, so the
            // difference is taken against what was loaded.
            MyGroupItem groupDataItem = DeviceTreeFunction.ConvertToMyGroupItem(CloudRadioGroupDataMgr.GetMyGroupDataByGroupId(m_groupId));

            //原来存在的数据ID
            List<string> olDeviceIds = new List<string>();


            if (groupDataItem.myGroupDeviceModelList != null && groupDataItem.myGroupDeviceModelList.Count > 0)
            {
                // Old membership is read from deviceCode, while new membership comes from the
                // right node ids. Both sides therefore have to use the same codes for the
                // comparison to hold.
                olDeviceIds = groupDataItem.myGroupDeviceModelList.Select(t => t.deviceCode).ToList();
            }

            //添加设备绑定数据
            List<string> newDeviceIds = GroupData[0].Children.Select(t => t.id).ToList();

            List<string> newDeviceNames = GroupData[0].Children.Select(t => t.DisplayName).ToList();
            // A set difference in both directions. Ids on the right that are not in the baseline
            // are added, and baseline ids missing on the right are deleted. For example, old {A,B}
            // and new {B,C} sends add C and delete A.
            foreach (var newId in newDeviceIds)
            {
                if (!olDeviceIds.Contains(newId))
                {
                    //添加设备
                    addDeviceIds.Add(newId);
                    addDeviceItemModel.Add(new DeviceInfoWithoutOnlineStatus
                    {
                        deviceCode = newId,
                        deviceName = GroupData[0].Children.Where(t => t.id == newId).Select(t => t.DisplayName).FirstOrDefault(),
                        haveSound = GroupData[0].Children.Where(t => t.id == newId).Select(t => t.HaveSound).FirstOrDefault()
                    });
                }
            }
            //删除设备绑定数据
            foreach (var backupId in olDeviceIds)
            {
                if (!newDeviceIds.Contains(backupId))
                {
                    delDeviceIds.Add(backupId);

                    removeDeviceItemModel.Add(new DeviceInfoWithoutOnlineStatus
                    {
                        deviceCode = backupId,
                        deviceName = GroupData[0].Children.Where(t => t.id == backupId).Select(t => t.DisplayName).FirstOrDefault()
                    });
                }
            }
            // Both lists travel as JSON strings in one POST. An empty list serialises to "[]", so
            // a submit with no changes still sends a request.
            var pArgs = new Dictionary<String, String>();
            pArgs.Add("addGroupId", groupId);
            pArgs.Add("delGroupId", groupId);
            var addDeviceCodesJson = JsonConvert.SerializeObject(addDeviceItemModel);
            var delDeviceCodesJson = JsonConvert.SerializeObject(removeDeviceItemModel);
            pArgs.Add("addDeviceCodesJson", addDeviceCodesJson);
            pArgs.Add("delDeviceCodesJson", delDeviceCodesJson);

            // The dialog is closed right after posting, without waiting for the server reply.
            HttpMgr.SendPost(S_MoveGroupDeviceInfo._ID, S_MoveGroupDeviceInfo._URL, pArgs);

            //完成按键事件处理
            window.Close();
        }
        #endregion

        #region 树节点选择逻辑
        /// <summary>
        /// 获取选中的左侧树节点ID
        /// </summary>
        /// <param name="cameraList"></param>
        private void GetLeftCheckedItem(ObservableCollection<CameraItemVM> cameraList)
        {
            if (cameraList == null || cameraList.Count() < 1)
            {
                return;
            }
            foreach (CameraItemVM item in cameraList)
            {
                // Each node is cloned before it is tested. Checked type 3 clones are collected,
                // and non-device nodes that have children are searched recursively, so devices at
                // any depth under a group are found.
                CameraItemVM itemCopy = item.Clone() as CameraItemVM;
                if (itemCopy.IsChecked && itemCopy.TreeNodeType == 3 && !m_leftCheckedItem.Contains(itemCopy))
                {
                    m_leftCheckedItem.Add(itemCopy);
                }
                if (item.TreeNodeType != 3 && item.Children.Count() > 0)
                {
                    GetLeftCheckedItem(item.Children);
                }
            }
        }
        /// <summary>
        /// 移动分组回调
        /// </summary>
        /// <param name="pArg"></param>
        private void OnUpdateMyGroupCallBack(Object pArg)
        {
            // A null reply is only logged, and the dialog state stays unchanged.
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null");
                return;
            }
            var ret = pArg as S_MoveGroupDeviceInfo;
            // A nonzero code shows the server message and returns. Code 0 passes the right tree to
            // SendCloudRadioGroupUpdateToMyGroup listeners and then closes the dialog.
            if (ret.code != 0)
            {
                NetDataCommon.ShowNetMsg(ret);
                return;
            }
            EventMgr.TriggerEvent(EventId.SendCloudRadioGroupUpdateToMyGroup, GroupData, false);

            //关闭当前窗口
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭天翼云播-添加设备窗口", new Action(() =>
                {
                    window.Close();
                }));
        }
        #endregion
        #region 树节点操作相关
        /// <summary>
        /// 左侧树节点双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // Takes the TreeView's selected value. Nodes that already have children, as well as
            // device nodes, trigger nothing.
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;
            if (selectItem == null)
            {
                return;
            }
            //存在子节点
            if (selectItem.Children != null && selectItem.Children.Count > 0)
            {
                return;
            }
            //设备不触发数据拉去事件
            if (selectItem.TreeNodeType != 3)
            {
                // A root platform node of treeType 6 whose id was replaced by its display name
                // (see the top-level callbacks) expands with its own isSearchInfo flag. Every
                // other non-device node expands with true.
                if (selectItem.parentId == null && selectItem.treeType == "6" && selectItem.id == selectItem.DisplayName)
                {
                    selectItem.TreeViemItemExpanded(selectItem.isSearchInfo);
                }
                else
                    selectItem.TreeViemItemExpanded(true);
            }
        }

        /// <summary>
        /// 右侧树节点双击事件
        /// </summary>
        public void MyGroupItem_MouseDoubleClick()
        {
            // Acts only on the right root, whatever was clicked. InitRightTree also calls it to
            // fetch the root's devices.
            CameraItemVM selectItem = GroupData[0];
            if (selectItem == null)
            {
                return;
            }
            //设备不触发数据拉去事件
            if (selectItem.TreeNodeType != 3)
            {
                // Expanding the root and calling TreeViemItemExpanded(true) is what starts the
                // device fetch.
                selectItem.IsExpand = true;
                selectItem.TreeViemItemExpanded(true);
            }

        }
        /*如果是设备节点，目前有3种区分方式。父节点是分组子设备、父节点是视频列表子设备、搜索获得设备
         * 视频列表子设备，treetype等于3，parentId不为null；
         * 搜索获得设备，treetype等于3，parentId为null，isSearchInfo为true；
         * 分组设备，treetype等于6，
         * 如果treetype是6，或者类型等于0
         */
        /// <summary>
        /// 左侧选中框事件触发
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLeftCheckBoxUpdate(object pArgs)
        {
            // A null payload is ignored. Otherwise it is unboxed as CheckBoxParas, which this
            // class also builds with default(CheckBoxParas).
            if (pArgs == null)
            {
                return;
            }
            CheckBoxParas input = (CheckBoxParas)pArgs;

            //选中逻辑
            if (input.isCheck)
            {
                //如果是区域节点，则仅作为有子节点的数据参考存储，实际子节点数据在添加回调后获取
                if (input.treeViewType == 1 || input.treeViewType == 2)
                {

                    //logic1：判断是否含有当前选中项,如果没有则添加,目前在选中分组后不保存父目录选中类型
                    if (!m_LeftCheckedDic.ContainsKey(input.id))
                    {
                        List<CheckBoxParas> checkBoxParas = new List<CheckBoxParas>();
                        // Checking a region or group records an empty list under the group's own
                        // id. Device records are added under it when its devices are checked.
                        m_LeftCheckedDic.Add(input.id, checkBoxParas);
                    }
                    //logic2：在子节点加载后同步父节点到添加设备中，使子类都变成选中状态
                    CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, input.id);
                    // Checking a group checks each loaded child that is not already checked.
                    // Children that have not been loaded yet are not affected.
                    if (pItem.Children != null && pItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in pItem.Children)
                        {
                            //仅未选中状态时进行选中
                            if (!item.IsChecked)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }

                }
                else
                {
                    // A device is recorded under its parent's id, and the parent's list is created
                    // on first use.
                    string parentId = input.parendId;
                    //logic1：判断是否含有当前选中项,如果没有则添加
                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> checkBoxParas = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, checkBoxParas);
                    }
                    if (!m_LeftCheckedDic[parentId].Contains(input))
                    {
                        m_LeftCheckedDic[parentId].Add(input);

                        #region 根据当前子节点数量确定当前父目录选中方式
                        // Parent state after recording a device: if the parent is not checked it
                        // becomes partial. If no child is left unchecked afterwards, partial is
                        // cleared and the parent is checked. For example, checking the third of 3
                        // devices makes the parent fully checked.
                        CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, parentId);
                        //部分选中
                        if (!pItem.IsChecked)
                        {
                            pItem.IsChildMultCheck = true;
                        }
                        //全部选中
                        if (pItem.Children.Where(t => !t.IsChecked).Count() < 1)
                        {
                            if (pItem.IsChildMultCheck)
                            {
                                pItem.IsChildMultCheck = false;
                            }
                            if (!pItem.IsChecked)
                            {
                                pItem.IsChecked = true;
                            }
                        }
                        #endregion
                    }
                }
            }
            //反选逻辑
            else
            {
                //如果是区域节点,移除其他选中项，避免影响展示关系
                if (input.treeViewType == 1 || input.treeViewType == 2)
                {
                    // Unchecking a group unchecks each loaded child that is checked. The left
                    // check dictionary is not changed in this branch.
                    CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, input.id);
                    if (pItem == null)
                    {
                        return;
                    }
                    if (pItem.Children != null && pItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in pItem.Children)
                        {
                            //仅选中状态时取消选中
                            if (item.IsChecked)
                            {
                                item.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    //先不触发父目录选中，只取消当前子节点状态
                    string parentId = input.parendId;

                    //logic1：是否含有当前选中项,如果有则移除
                    if (m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        //变为未选中状态
                        if (m_LeftCheckedDic[parentId].Select(t => t.id).ToList().Contains(input.id))
                        {
                            // Removes the device's record by id, and drops the parent's entry once
                            // its list is empty.
                            m_LeftCheckedDic[parentId].RemoveAll(t => t.id == input.id);
                            //如果父目录下子节点选中项为空，则取消父目录选中状态
                            if (m_LeftCheckedDic[parentId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parentId);
                            }

                            CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, input.parendId);
                            //还有多个选中目录时，仅修改多选状态
                            if (m_LeftCheckedDic.ContainsKey(parentId) && m_LeftCheckedDic[parentId].Count > 0)
                            {
                                pItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (pItem.IsChecked)
                                {
                                    pItem.IsChecked = false;

                                }
                                pItem.IsChildMultCheck = false;
                            }
                            //移除单个子项后，剩余项为0，则取消父目录选中状态
                            int currentChildCount = pItem.Children.Where(t => t.IsChecked).Count();
                            if (currentChildCount < 1)
                            {
                                pItem.IsChecked = false;
                            }
                            else if (currentChildCount < pItem.Children.Count && pItem.IsChecked)
                            {
                                pItem.IsChildMultCheck = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 右侧选中框事件触发
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // Follows the same rules as the left handler, but works on m_RightCheckedDic and looks
            // up parents only among the right root nodes. A device's parendId must therefore be
            // the root id, which AddDeviceCommand_Excute supplies.
            CheckBoxParas input = (CheckBoxParas)pArgs;

            //选中逻辑
            if (input.isCheck)
            {
                //如果是区域节点，则仅作为有子节点的数据参考存储，实际子节点数据在添加回调后获取
                if (input.treeViewType == 1 || input.treeViewType == 2)
                {
                    //logic1：判断是否含有当前选中项,如果没有则添加,目前在选中分组后不保存父目录选中类型
                    if (!m_RightCheckedDic.ContainsKey(input.id))
                    {
                        List<CheckBoxParas> checkBoxParas = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(input.id, checkBoxParas);
                    }
                    //logic2：在子节点加载后同步父节点到添加设备中，使子类都变成选中状态
                    CameraItemVM pItem = GroupData.Where(t => t.id == input.id).FirstOrDefault();
                    if (pItem.Children != null && pItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in pItem.Children)
                        {
                            //仅未选中状态时进行选中
                            if (!item.IsChecked)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    string parentId = input.parendId;
                    //logic1：判断是否含有当前选中项,如果没有则添加
                    if (!m_RightCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> checkBoxParas = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(parentId, checkBoxParas);
                    }
                    if (!m_RightCheckedDic[parentId].Contains(input))
                    {
                        m_RightCheckedDic[parentId].Add(input);

                        #region 根据当前子节点数量确定当前父目录选中方式
                        CameraItemVM pItem = GroupData.Where(t => t.id == input.parendId).FirstOrDefault();
                        //部分选中
                        if (m_RightCheckedDic[parentId].Count > 0 && !pItem.IsChecked)
                        {
                            // Partial here also requires a non-empty record list, which always
                            // holds right after the Add above.
                            pItem.IsChildMultCheck = true;
                        }
                        //全部选中
                        if (pItem.Children.Where(t => !t.IsChecked).Count() < 1)
                        {
                            if (pItem.IsChildMultCheck)
                            {
                                pItem.IsChildMultCheck = false;
                            }
                            if (!pItem.IsChecked)
                            {
                                pItem.IsChecked = true;
                            }
                        }
                        #endregion
                    }
                }
            }
            //反选逻辑
            else
            {
                //如果是区域节点,移除其他选中项，避免影响展示关系
                if (input.treeViewType == 1 || input.treeViewType == 2)
                {
                    // Unchecking the right root unchecks each checked child, and m_RightCheckedDic
                    // is left as it is.
                    CameraItemVM pItem = GroupData.Where(t => t.id == input.id).FirstOrDefault();
                    if (pItem.Children != null && pItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in pItem.Children)
                        {
                            //仅选中状态时取消选中
                            if (item.IsChecked)
                            {
                                item.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    //先不触发父目录选中，只取消当前子节点状态
                    string parentId = input.parendId;
                    //logic1：是否含有当前选中项,如果有则移除
                    if (m_RightCheckedDic.ContainsKey(parentId))
                    {
                        //变为未选中状态
                        if (m_RightCheckedDic[parentId].Select(t => t.id).ToList().Contains(input.id))
                        {
                            m_RightCheckedDic[parentId].RemoveAll(t => t.id == input.id);
                            //如果父目录下子节点选中项为空，则取消父目录选中状态
                            if (m_RightCheckedDic[parentId].Count == 0)
                            {
                                m_RightCheckedDic.Remove(parentId);
                            }

                            // The parent is looked up by parendId among the right root nodes, and
                            // the same recount rules as the left handler then set IsChecked and
                            // IsChildMultCheck.
                            CameraItemVM pItem = GroupData.Where(t => t.id == input.parendId).FirstOrDefault();
                            //还有多个选中目录时，仅修改多选状态
                            if (m_RightCheckedDic.ContainsKey(parentId) && m_RightCheckedDic[parentId].Count > 0)
                            {
                                pItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (pItem.IsChecked)
                                {
                                    pItem.IsChecked = false;

                                }
                                pItem.IsChildMultCheck = false;
                            }
                            //移除单个子项后，剩余项为0，则取消父目录选中状态
                            int currentChildCount = pItem.Children.Where(t => t.IsChecked).Count();
                            if (currentChildCount < 1)
                            {
                                pItem.IsChecked = false;
                            }
                            else if (currentChildCount < pItem.Children.Count && pItem.IsChecked)
                            {
                                pItem.IsChildMultCheck = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 可直接拖动弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Window.DragMove is only valid while the left button is down, hence the check. The
            // sender is cast to Rectangle, and its hosting Window is the one that moves.
            if (e.LeftButton == MouseButtonState.Pressed)
                Window.GetWindow(sender as System.Windows.Shapes.Rectangle).DragMove();
        }
        #endregion
        /// <summary>
        /// 绑定天翼云播的树顶级节点数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            // This result comes from the plain top-level event. The handler does two different
            // things depending on whether the left tree is still empty.
            Dictionary<String, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<String, OrganizationDeviceItem>;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取天翼云播顶级节点数据回调", new Action(() =>
            {
                //初始化当前为空
                if (CameraList_1.Count() == 0)
                {
                    // First result on an empty tree: each top node is added, its subtree is walked
                    // through SetReginWithGroupDataList, and statistics are then requested for the
                    // whole list.
                    CameraList_1.Clear();
                    foreach (var item in deviceTreeDict)
                    {
                        var reginDeviceModel = item.Value;
                        //数据转化
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(reginDeviceModel, false, TreeViewArea.AddDeviceLeft);
                        cItem.aiAbilityType = 5;
                        CameraList_1.Add(cItem);
                        if (reginDeviceModel.hasChildren)
                        {
                            SetReginWithGroupDataList(reginDeviceModel);
                        }
                    }

                    TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, 5);
                }
                else
                {
                    //已初始化
                    //判断是否需要加载自定义业务树
                    //仅有列表为空时没取到数据，需要清空重置
                    var jiankongRoot = (CameraList_1.Where(obj => obj.DisplayName == "自定义监控目录")).Any();
                    // Later results are wrapped under one extra root. If a node with that root's
                    // display name already exists, the result is ignored, so the extra root is
                    // built at most once.
                    if (jiankongRoot)
                    {
                        return;
                    }
                    //添加根目录
                    OrganizationDeviceItem reginDeviceModel1 = new OrganizationDeviceItem
                    {
                        id = "jiankongRoot",
                        name = "自定义监控目录",
                        treeType = "2",//按云播树类型
                        treeNodeType = 2,//业务分组
                        hasChildren = true,
                        haveDevice = 0,
                        regionCode = "",//云播树业务分组类型全部赋空
                        aiAbilityType = 5
                    };
                    // The extra root has id "jiankongRoot", treeType "2", node type 2, hasChildren
                    // true and an empty regionCode, and is built like any other region node.
                    CameraItemVM cItem1 = TreeDataManager.Instance().CreatRegionNode(reginDeviceModel1, false, TreeViewArea.AddDeviceLeft);

                    if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                    {
                        foreach (var item in deviceTreeDict)
                        {
                            var reginDeviceModel = item.Value;
                            //数据转化
                            CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(reginDeviceModel, false, TreeViewArea.AddDeviceLeft);

                            //平台节点，仅需获取子节点数据，不进行添加
                            if (cItem.treeType == "6" && cItem.parentId == null && reginDeviceModel.name != reginDeviceModel.rootName)
                            {
                                // Platform nodes (treeType 6, no parent, name different from
                                // rootName) get their id and both region codes replaced by the
                                // display name, and their counts zeroed.
                                // TreeViemItem_MouseDoubleClick recognises them by id equal to
                                // DisplayName.
                                cItem.id = cItem.DisplayName;
                                cItem.regionCode = cItem.DisplayName;
                                cItem.realRegionCode = cItem.DisplayName;
                                cItem.OnLineCount = 0;
                                cItem.DeviceCount = 0;
                            }
                            cItem.aiAbilityType = 5;
                            cItem1.Children.Add(cItem);
                            if (reginDeviceModel.hasChildren)
                            {
                                SetReginWithGroupDataList(reginDeviceModel);
                            }
                        }
                        // Inserted at index 0 so it appears first. When the result has no nodes,
                        // the extra root is built but never inserted.
                        CameraList_1.Insert(0, cItem1);

                        TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, 5);
                    }
                };
            }));
        }
        /// <summary>
        /// 绑定天翼云播的树顶级+国电组织数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackTopGDReginWithGroupDataList(object pArgs)
        {
            Dictionary<String, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<String, OrganizationDeviceItem>;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取天翼云播顶级节点数据回调", new Action(() =>
            {
                //存在数据
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    // A non-empty result always clears and rebuilds the left tree, while a null or
                    // empty result leaves it untouched.
                    CameraList_1.Clear();

                    foreach (var item in deviceTreeDict)
                    {
                        var reginDeviceModel = item.Value;

                        //数据转化
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(reginDeviceModel, false, TreeViewArea.AddDeviceLeft);

                        //平台节点，仅需获取子节点数据，不进行添加
                        if (cItem.treeType == "6" && cItem.parentId == null && reginDeviceModel.name != reginDeviceModel.rootName)
                        {
                            cItem.id = cItem.DisplayName;
                            cItem.regionCode = cItem.DisplayName;
                            cItem.realRegionCode = cItem.DisplayName;
                            cItem.treeViewArea = TreeViewArea.AddDeviceLeft;
                        }
                        cItem.aiAbilityType = 5;

                        //目录已存在时
                        var subjectRefreshPath = CameraList_1.Where(obj => obj.DisplayName == cItem.DisplayName).FirstOrDefault();
                        // A top node whose display name is already present is not added again.
                        // Otherwise it is added unless a node with the same id already exists.
                        // Since the list was just cleared, only repeats within this result are
                        // filtered.
                        if (subjectRefreshPath != null)
                        {
                            int index = CameraList_1.IndexOf(subjectRefreshPath);
                        }
                        else
                        {
                            //添加目录
                            if (CameraList_1.ToList().Where(t => t.id == cItem.id).ToList().Count == 0)
                            {
                                CameraList_1.Add(cItem);
                            }
                        }
                        //非顶级节点，菜单栏仅出现 行政区划->业务分组 结构
                        if (reginDeviceModel.level != 1 && reginDeviceModel.name != reginDeviceModel.rootName)
                        {
                            // Nodes below level 1 whose name differs from rootName also get a
                            // child built from the same model and parented to the top node. The
                            // left tree then shows a region above its group.
                            CameraItemVM cItem1 = TreeDataManager.Instance().CreatRegionNode(reginDeviceModel, false, TreeViewArea.MainWindowLeft);
                            cItem1.DisplayName = reginDeviceModel.name;
                            cItem1.parentId = cItem.id;
                            cItem1.aiAbilityType = 5;
                            // Built for MainWindowLeft, then moved to this dialog's left area
                            // before it is bound.
                            cItem1.treeViewArea = TreeViewArea.AddDeviceLeft;
                            CameraList_1 = DeviceTreeFunction.BindReginWithGroupDataList(CameraList_1, cItem1);
                        }
                        if (reginDeviceModel.hasChildren)
                        {
                            SetReginWithGroupDataList(reginDeviceModel);
                        }
                    }

                    var ModuleRegionModelJSonObject = new Dictionary<String, String>();
                    // An empty proRegionCode asks for counts across the whole tree rather than for
                    // one region.
                    ModuleRegionModelJSonObject.Add("proRegionCode", "");
                    ModuleRegionModelJSonObject.Add("aiAbilityType", "5");
                    ModuleRegionModelJSonObject.Add("userId", LoginUserModel.userId);
                    HttpMgr.SendGet(S_GetAiProRegionDeviceCount._ID, S_GetAiProRegionDeviceCount._URL, ModuleRegionModelJSonObject, CameraList_1);

                    TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, 5);
                }
            }));
        }
        /// <summary>
        /// 刷新分组树目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            //清理旧缓存数据
            DeviceMgr.ClearCloudRadioDeviceTree();
            //发送新的请求
            DeviceMgr.GetCloudRadioDeviceTree();
        }
        /// <summary>
        /// 动态滚轮加载数据
        /// </summary>
        /// <param name="SelectItem"></param>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            // Only a "load more" item triggers paging.
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            //如果正常加载时，先不加载下一级数据
            if (m_watingDeviceData)
            {
                return;
            }
            // The flag is set before the request and cleared by the device-list or network-error
            // callback. Scroll events that fire during a load therefore do not issue duplicate
            // page requests.
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMoreCloudRadio(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }
    }
}
