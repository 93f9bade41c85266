/*
 * Runs a dialog that moves devices from a left tree of regions and their paged device lists into
 * one group shown in a right tree, then submits the changes. LoadExcute subscribes handlers to
 * EventMgr and requests data, and UnLoadExcute removes those handlers; the handlers switch to the
 * UI thread through AsyncExecuteUIHelper to rebuild CameraList_1 and GroupData. Checkbox events
 * record checked children per parent id in two static dictionaries, and those records drive each
 * parent's checked and partial (IsChildMultCheck) state. The Add command copies checked left
 * devices under GroupData[0]. Done compares that node's children with the stored group by id and
 * posts the added and removed devices as JSON. m_watingDeviceData allows only one paged device
 * request at a time.
 */
using Lierda.WPFHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Views;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using DrareTra;
using System.Windows.Controls.Primitives;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// View model for the add-device dialog. It depends on being given the AddDeviceCtrl instance,
    /// because it enables and disables that control's AddDeviceBtn and closes the dialog itself.
    /// </summary>
    public class AddDeviceTreeVM : ViewModelBase
    {
        #region
        /// <summary>
        /// Id of the group being edited. It is read in this file but never assigned, so it must
        /// already hold the id before the Load command runs; both InitRightTree and
        /// DoneCommand_Excute use it to look up the stored group data.
        /// </summary>
        public string m_groupId;
        #endregion
        #region 视图属性绑定
        /// <summary>
        /// Backing list of root nodes for the left tree. Callbacks add region and device nodes
        /// below these roots.
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// The setter raises change notification. The callbacks reassign this property with
        /// whatever BindReginWithGroupDataList or BindDeviceDataList returns, so the binding
        /// refreshes after each insert.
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
        /// <summary>
        /// Backing list for the right tree. After InitRightTree it holds exactly one node, the
        /// group, and most of the code reads it as GroupData[0].
        /// </summary>
        private ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();
        public ObservableCollection<CameraItemVM> GroupData
        {
            get { return _groupData; }
            set
            {
                _groupData = value;
                OnPropertyChanged(() => GroupData);
            }
        }
        #endregion
        #region 功能ICommand绑定
        /// <summary>
        /// Commands for the dialog's buttons and its load/unload events. Each is created in the
        /// constructor with a null second argument.
        /// </summary>
        public CommandBase AddDeviceCommand { get; set; }
        public CommandBase DelDeviceCommand { get; set; }
        public CommandBase ReChooseDeviceCommand { get; set; }
        public CommandBase DoneCommand { get; set; }
        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadCommand { get; set; }
        #endregion
        #region 多标识id对应item 格式：Dictionary<TreeId,List<CheckedItem>>
        /// <summary>
        /// Working list of clones of the checked left devices. It is static, so every instance
        /// shares it; AddDeviceCommand_Excute clears it before refilling it.
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();
        /// <summary>
        /// Holds the most recently queued UI operation while CallBackDeviceList queues device
        /// nodes.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;
        /// <summary>
        /// Maps a parent or region id to the CheckBoxParas of its checked children in the left
        /// tree. Being static, it outlives a single dialog; nothing in this file ever clears it.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// The same kind of map for the right tree. ReChooselDeviceCommand_Excute clears it
        /// completely.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        #endregion
        #region 私有属性
        /// <summary>
        /// Set when a next-page device request starts; cleared on every exit path of
        /// CallBackDeviceList and on the string-argument path of the network-error callback.
        /// </summary>
        private bool m_watingDeviceData = false;
        #endregion
        /// <summary>
        /// The dialog control. It is cast from the constructor argument, so any other object type
        /// throws InvalidCastException right away.
        /// </summary>
        private AddDeviceCtrl window { get; set; }
        public AddDeviceTreeVM(object window)
        {
            this.window = (AddDeviceCtrl)window;
            // The Add button stays disabled until the right tree's group has loaded as many
            // children as its DeviceCount says; InitRightTree and the group-load callbacks
            // re-enable it.
            this.window.AddDeviceBtn.IsEnabled = false;
            LoadCommand = new CommandBase(LoadExcute, null);
            UnloadCommand = new CommandBase(UnLoadExcute, null);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute, null);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute, null);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute, null);
            DoneCommand = new CommandBase(DoneCommand_Excute, null);
        }
        /// <summary>
        /// Handlers are registered before InitLeftTree and InitRightTree send their requests, so
        /// any event raised in response already has a listener. UnLoadExcute must remove the same
        /// pairs.
        /// </summary>
        private void LoadExcute(object obj)
        {
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError);
            EventMgr.AddListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.AddListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate);
            EventMgr.AddListener(AlroRen.S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices);
            InitLeftTree();
            InitRightTree();
            // Turns on checkboxes in both trees. The extra "3" argument for the left tree is
            // passed through to DeviceTreeFunction unchanged.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, true, "3");
        }
        /// <summary>
        /// Only sends the request. The top-level nodes come back through
        /// CallBackTopReginWithGroupDataList.
        /// </summary>
        private void InitLeftTree()
        {
            DeviceMgr.GetCloudRadioDeviceTree();
        }
        private void InitRightTree()
        {
            // Reads the stored group for m_groupId and converts it to a MyGroupItem, which
            // supplies the device count and device list.
            CloudRadioMyGroupItem deviceTreeDict = CloudRadioGroupDataMgr.GetMyGroupDataByGroupId(m_groupId);
            MyGroupItem groupData = DeviceTreeFunction.ConvertToMyGroupItem(deviceTreeDict);
            // Runs synchronously on the UI thread. It replaces GroupData with a single group node
            // and then fills that node's children from the stored device list.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载播报分组数据", () =>
            {
                GroupData.Clear();
                string myGroupLabelDeviceCount = string.Format("({0})", groupData.deviceCount);
                CameraItemVM myGroupVM = TreeDataManager.Instance().CreatGroupRegionNode(deviceTreeDict, TreeViewArea.AddDeviceRight);
                GroupData.Add(myGroupVM);
                if (groupData.myGroupDeviceModelList != null && groupData.myGroupDeviceModelList.Count > 0)
                {
                    // Passes the converted group to the same loader used for group data, which
                    // clears and rebuilds the node's children.
                    CallBackLoadMyGroupDeviceData(groupData);
                    GroupData[0].IsExpand = true;
                }
            });
            // If the group reports devices but has no child nodes yet, an expansion request is
            // started. For example, DeviceCount 5 with 0 children triggers the request; otherwise
            // the Add button is enabled at once.
            if (GroupData[0].DeviceCount > 0 && GroupData[0].Children != null && GroupData[0].Children.Count < 1)
            {
                MyGroupItem_MouseDoubleClick();
                GroupData[0].IsExpand = true;
            }
            else
            {
                window.AddDeviceBtn.IsEnabled = true;
            }
        }
        /// <summary>
        /// Reverses LoadExcute: removes every registered handler and disables checkboxes in both
        /// trees.
        /// </summary>
        private void UnLoadExcute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate);
            EventMgr.RemoveListener(AlroRen.S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, false);
        }
        #region 通用方法
        /// <summary>
        /// Walks an organization item recursively to rebuild nodes that were already loaded. Region
        /// nodes, and address nodes that have sub-items, get their child region nodes. Address
        /// nodes that have devices get device nodes. The walk then descends into the children of
        /// region nodes. Example: region A holding address B with 3 devices builds node B, then
        /// recurses into B and adds its 3 devices.
        /// </summary>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // Locks on the item itself, so two walks over the same item cannot run at the same
            // time.
            lock (organizationDeviceItem)
            {
                if (organizationDeviceItem.treeNodeType == (int)RegionType.ReginNode || (organizationDeviceItem.treeNodeType == (int)RegionType.ReginNodeIsAddress && organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0))
                {
                    CallBackCloudRadioReginWithGroupDataList(organizationDeviceItem);
                }
                if (organizationDeviceItem.treeNodeType == (int)RegionType.ReginNodeIsAddress && organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
                {
                    CallBackDeviceList(organizationDeviceItem);
                }
                if (organizationDeviceItem.hasChildren && organizationDeviceItem.treeNodeType == (int)RegionType.ReginNode && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (OrganizationDeviceItem organization in organizationDeviceItem.organizationDeviceModelListDict.Values)
                    {
                        SetReginWithGroupDataList(organization);
                    }
                }
            }
        }

        /// <summary>
        /// Adds child region nodes under the left-tree node that matches the item. If no matching
        /// node exists, nothing changes.
        /// </summary>
        private void CallBackCloudRadioReginWithGroupDataList(object pArgs)
        {

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载天翼云播-业务树下级数据", () =>
            {

                // Finds the existing left-tree node for this organization item. Every later step
                // attaches to it.
                CameraItemVM pItem = DeviceTreeFunction.GetCloudRadioCurrentCameraItem(CameraList_1, organizationDeviceItem);

                if (pItem != null)
                {
                    //加载子节点时先清掉加载和区域子节点
                    List<CameraItemVM> needRemoveItemList = new List<CameraItemVM>();
                    // Matches are collected first and removed afterwards, because removing from a
                    // collection while a foreach enumerates it throws InvalidOperationException.
                    foreach (var item in pItem.Children)
                    {
                        // Removes child nodes with TreeNodeType 1, 2 or 99 before the fresh child
                        // nodes are added, so those entries are not duplicated.
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            needRemoveItemList.Add(item);
                        }
                    }

                    foreach (var item in needRemoveItemList)
                    {
                        pItem.Children.Remove(item);
                    }
                }
                else
                {
                    return;
                }
                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    // Locks on this view model while the child nodes are built and bound.
                    lock (this)
                    {
                        ObservableCollection<CameraItemVM> CameraList = new ObservableCollection<CameraItemVM>();
                        foreach (KeyValuePair<string, OrganizationDeviceItem> kv in organizationDeviceItem.organizationDeviceModelListDict)
                        {
                            OrganizationDeviceItem organizationDevice = kv.Value;
                            CameraItemVM reginWithGroupVM = TreeDataManager.Instance().CreatRegionNode(organizationDevice, false, TreeViewArea.AddDeviceLeft); ;
                            reginWithGroupVM.aiAbilityType = RadioTreeType.IsRadioAi;
                            // A child restores its saved hasExpand state only when it has devices
                            // or sub-regions; an empty child is always collapsed.
                            if ((organizationDevice.deviceModelList != null && organizationDevice.deviceModelList.Count > 0) || (organizationDevice.organizationDeviceModelListDict != null && organizationDevice.organizationDeviceModelListDict.Count > 0))
                            {
                                reginWithGroupVM.IsExpand = organizationDevice.hasExpand;
                            }
                            else
                            {
                                reginWithGroupVM.IsExpand = false;
                            }
                            CameraList.Add(reginWithGroupVM);
                            // Each new node is bound into the tree, and the property is reassigned
                            // with the returned collection.
                            CameraList_1 = DeviceTreeFunction.BindReginWithGroupDataList(CameraList_1, reginWithGroupVM);
                        }
                        // Statistics are computed only for the nodes created in this batch, which
                        // were gathered in the local CameraList.
                        TreeDataManager.Instance().getRegionWithStatisticList(CameraList, RadioTreeType.IsRadioAi);
                    }
                }
            });
        }

        /// <summary>
        /// Handles a page of devices. A string argument is the id of a node whose load ended, so
        /// only its loading placeholder is removed. An OrganizationDeviceItem is processed in two
        /// stages: a background step that finds the parent node (and clears old devices on
        /// refresh), then a continuation that queues device nodes on the UI thread. Every path ends
        /// by clearing m_watingDeviceData.
        /// </summary>
        private void CallBackDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    string id = pArgs.ToString();
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, id);
                    if (currentItem != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(currentItem.Children);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem == null)
            {
                m_watingDeviceData = false;
                return;
            }
            string parentDeviceId = organizationDeviceItem.id;
            CameraItemVM pItem = null;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空天翼云播-业务树设备列表数据", () =>
            {
                // On refresh, the parent's existing device children are removed one by one before
                // the new page goes in. Otherwise the parent is found through the first device's
                // parentId.
                if (organizationDeviceItem.NeedRefresh)
                {
                    pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem);
                    if (pItem != null)
                    {
                        treeThreadHelper.RemoveDataOneByOne(pItem.Children, treeThreadHelper.IsContrainDeviceType);
                    }
                }
                else
                {
                    pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }
                return true;
            }, () =>
            {
                // If there is no parent node, the devices are dropped and the next page request is
                // allowed again.
                if (pItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    // Each device gets its own UI operation at ContextIdle priority, so the UI
                    // thread can still handle input between inserts.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载天翼云播-业务树设备列表数据", () =>
                    {
                        CameraItemVM deviceVM = TreeDataManager.Instance().CreatDeviceNode(item, false);
                        deviceVM.aiAbilityType = RadioTreeType.IsRadioAi;
                        deviceVM.IsCheckBoxEnable = true;
                        // A new device copies its parent's check state, so devices loaded under a
                        // checked region arrive checked.
                        deviceVM.IsChecked = pItem.IsChecked;
                        deviceVM.treeViewArea = TreeViewArea.AddDeviceLeft;
                        CameraList_1 = DeviceTreeFunction.BindDeviceDataList(CameraList_1, deviceVM);
                    }, DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                        // Once an operation reports Aborted, no further devices are queued.
                        if (m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                    }
                }
                // Waiting for every queued insert means the load-more update below is queued only
                // after all device nodes exist.
                foreach (DispatcherOperation operation in operations)
                {
                    operation.Wait();
                }

                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取天翼云播-设备列表数据回调", () =>
                {
                    // If more pages remain, the load-more entry is moved to the end of the
                    // children; otherwise it is removed.
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        DeviceTreeFunction.SetLoadingLast(pItem.Children);
                    }
                    else
                    {
                        DeviceTreeFunction.RemoveLoadingItem(pItem.Children);
                    }
                }, DispatcherPriority.Background);
                m_watingDeviceData = false;
            });
        }
        /// <summary>
        /// On a network error for a node id, its loading placeholder is reset through LoadAgain so
        /// the user can ask for the page again. The wait flag is also cleared.
        /// </summary>
        private void CallBackDeviceListOccurNetError(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("网络错误", () =>
                {
                    string id = pArgs.ToString();
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, id);
                    //清掉正在加载中...，并显示加载更多
                    if (currentItem != null)
                    {
                        DeviceTreeFunction.LoadAgain(currentItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }
        /// <summary>
        /// Rebuilds the group node's device children from a MyGroupItem. SingleOrDefault throws if
        /// more than one group node has that id. Each device copies the group's check and
        /// checkbox-enabled state. The Add button is enabled only when the child count equals
        /// DeviceCount; for example, 4 of 4 enables it, while 3 of 4 leaves it as it is.
        /// </summary>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            MyGroupItem myGroupItem = pArgs as MyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载播报分组设备数据", () =>
            {
                CameraItemVM myGroupVM = GroupData.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();
                if (myGroupVM == null)
                {
                    return;
                }
                myGroupVM.Children.Clear();
                myGroupVM.HasChildren = myGroupItem.hasChildren;
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (NetDataDeviceList deviceModel in myGroupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM deviceVM = TreeDataManager.Instance().CreatGroupDeviceNode(deviceModel, myGroupItem.groupId, false, myGroupVM.IsCheckBoxEnable);
                        deviceVM.IsChecked = myGroupVM.IsChecked;
                        deviceVM.treeViewArea = TreeViewArea.AddDeviceRight;
                        myGroupVM.Children.Add(deviceVM);
                    }
                }
                int myGroupDeviceCount = myGroupVM.Children.Count();
                if (myGroupVM.DeviceCount == myGroupDeviceCount)
                {
                    window.AddDeviceBtn.IsEnabled = true;
                }
            });
        }
        #region 天翼云播本地分组树

        /// <summary>
        /// Same rebuild as above, but for the event-delivered group data. Checkboxes are always
        /// enabled on the created devices.
        /// </summary>
        private void CallBackLoadCloudRadioGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            CloudRadioMyGroupItem myGroupItem = pArgs as CloudRadioMyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取播放分组下的设备列表数据回调", () =>
            {
                CameraItemVM myGroupVM = GroupData.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();
                if (myGroupVM == null)
                {
                    // When no group node matches, the loading indicator is switched off so it does
                    // not stay visible.
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }
                myGroupVM.Children.Clear();
                myGroupVM.HasChildren = myGroupItem.hasChildren;
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (DeviceModel deviceModel in myGroupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM deviceVM = TreeDataManager.Instance().CreatGroupDeviceNode(deviceModel, myGroupItem.groupId, TreeViewArea.AddDeviceRight);
                        deviceVM.IsCheckBoxEnable = true;
                        deviceVM.IsChecked = myGroupVM.IsChecked;
                        myGroupVM.Children.Add(deviceVM);
                    }
                    // Raised only when at least one device was added, passing the rebuilt group
                    // node.
                    EventMgr.TriggerEvent(EventId.CloudRadioTreeToDetail, myGroupVM);
                }
                int myGroupDeviceCount = myGroupVM.Children.Count();
                if (myGroupVM.DeviceCount == myGroupDeviceCount)
                {
                    window.AddDeviceBtn.IsEnabled = true;
                }
            });
        }
        #endregion
        #endregion 通用方法
        #region 事件处理
        /// <summary>
        /// 点击左侧树的添加按钮
        /// </summary>
        /// <param name="obj"></param>
        private void AddDeviceCommand_Excute(object obj)
        {
            //获取已勾选设备
            m_leftCheckedItem.Clear();
            // Fills m_leftCheckedItem with clones of checked device nodes from the whole left
            // tree.
            GetLeftCheckedItem(CameraList_1);
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                return;
            }
            List<CameraItemVM> cameraItemList = new List<CameraItemVM>();
            //筛选掉已经有的设备
            foreach (CameraItemVM item in m_leftCheckedItem)
            {
                // The clones are moved to the right area and re-parented to the group. Because
                // they are clones, the left tree's nodes stay unchanged.
                item.treeViewArea = TreeViewArea.AddDeviceRight;
                item.parentId = GroupData.FirstOrDefault().id;
                // Skips devices whose id is already under the group.
                if (!GroupData[0].Children.Select(t => t.id).Contains(item.id))
                {
                    cameraItemList.Add(item);
                }
            }
            //给右侧树绑定设备
            foreach (CameraItemVM cameraItem in cameraItemList)
            {
                // The id check runs again as items are added, so two entries with the same id in
                // cameraItemList give only one child.
                if (!GroupData[0].Children.Select(t => t.id).Contains(cameraItem.id))
                {
                    GroupData[0].Children.Add(cameraItem);
                    // Checked devices are recorded in m_RightCheckedDic under the group id, so a
                    // later removal or uncheck finds them.
                    if (cameraItem.IsChecked)
                    {
                        CheckBoxParas pram = new CheckBoxParas();
                        pram.id = cameraItem.id;
                        pram.treeNodeLevel = cameraItem.TreeNodeLevel;
                        pram.isCheck = cameraItem.IsChecked;
                        pram.parendId = GroupData[0].id;
                        pram.treeViewType = cameraItem.TreeNodeType;
                        CallBackRightCheckBoxUpdate(pram);
                    }
                }
            }
            if (GroupData[0].Children.Count > 0 && !GroupData[0].IsExpand)
            {
                GroupData[0].IsExpand = true;
            }
            //更新右侧树设备全选框
            int ctn = GroupData[0].Children.Where(t => t.IsChecked).Count();
            if (ctn == 0)
            {
                GroupData[0].IsChildMultCheck = false;
                GroupData[0].IsChecked = false;
                return;
            }
            if (ctn < GroupData[0].Children.Count && ctn > 0)
            {
                GroupData[0].IsChildMultCheck = true;
                return;
            }
            if (ctn == GroupData[0].Children.Count && ctn > 0)
            {
                if (GroupData[0].IsChildMultCheck) { GroupData[0].IsChildMultCheck = false; }
                if (!GroupData[0].IsChecked) { GroupData[0].IsChecked = true; }
            }
        }

        /// <summary>
        ///点击右侧树的移除按钮
        /// </summary>
        /// <param name="obj"></param>
        private void DelDeviceCommand_Excute(object obj)
        {
            // Returns when there is no group node or it has no child list.
            if (GroupData == null || GroupData.Count < 1 || GroupData[0].Children == null || GroupData[0].Children.Count < 0)
            {
                return;
            }
            // Iterates from the end, so removing the item at i-1 does not shift the items not yet
            // visited.
            for (int i = GroupData[0].Children.Count; i > 0; i--)
            {
                var item = GroupData[0].Children[i - 1];
                if (item.TreeNodeType == (int)TreeViewType.Device && item.IsChecked)
                {
                    GroupData[0].Children.Remove(item);
                    // The removed device is also dropped from the group's entry in
                    // m_RightCheckedDic.
                    if (m_RightCheckedDic[GroupData[0].id].Where(t => t.id == item.id).Count() > 0)
                    {
                        m_RightCheckedDic[GroupData[0].id].RemoveAll(t => t.id == item.id);
                    }
                }
            }
            // After a removal, the group box is reset to unchecked and not partial.
            GroupData[0].IsChecked = false;
            GroupData[0].IsChildMultCheck = false;
        }
        /// <summary>
        ///重新选择右侧树的设备 按钮 
        /// </summary>
        /// <param name="obj"></param>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // Any unsaved adds and removals are discarded. The right tree is rebuilt from the
            // stored group data and its checkboxes are re-enabled.
            m_RightCheckedDic.Clear();//右侧树之前设备选中状态全部清空
            //每次进来都会展开右侧树的原分组设备 
            InitRightTree();
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
        }
        /// <summary>
        /// 点击完成按钮
        /// </summary>
        /// <param name="obj"></param>
        private void DoneCommand_Excute(object obj)
        {
            List<string> needAddList = new List<string>();//添加
            List<string> needDelList = new List<string>();//删除
            List<DeviceInfoWithoutOnlineStatus> addParamList = new List<DeviceInfoWithoutOnlineStatus>();
            List<DeviceInfoWithoutOnlineStatus> delParamList = new List<DeviceInfoWithoutOnlineStatus>();

            // The group id comes from the right tree's only root node.
            string groupId = GroupData[0].id;
            //备份
            MyGroupItem orginalGroupData = DeviceTreeFunction.ConvertToMyGroupItem(CloudRadioGroupDataMgr.GetMyGroupDataByGroupId(m_groupId));
            //原数据中的设备ID
            List<string> originalDevicesIdList = new List<string>();
            List<NetDataDeviceList> originalDevicesInfo = orginalGroupData.myGroupDeviceModelList;
            if (originalDevicesInfo != null && originalDevicesInfo.Count > 0)
            {
                // Original devices are matched by deviceCode; current children are matched by id.
                originalDevicesIdList = originalDevicesInfo.Select(t => t.deviceCode).ToList();
            }
            //新数据中的设备ID
            List<string> newDevicesIdList = GroupData[0].Children.Select(t => t.id).ToList();
            List<string> newDevicesNameList = GroupData[0].Children.Select(t => t.DisplayName).ToList();

            // Computes the difference between the two id lists. Example: original {A,B} and
            // current {B,C} give add {C} and delete {A}. Unchanged ids are in neither list.
            foreach (string newId in newDevicesIdList)
            {
                if (!originalDevicesIdList.Contains(newId))
                {
                    needAddList.Add(newId);
                    addParamList.Add(new DeviceInfoWithoutOnlineStatus()
                    {
                        deviceCode = newId,
                        deviceName = GroupData[0].Children.Where(t => t.id == newId).Select(t => t.DisplayName).FirstOrDefault(),
                        haveSound = GroupData[0].Children.Where(t => t.id == newId).Select(t => t.HaveSound).FirstOrDefault()
                    });
                }
            }
            // Each deleted id becomes a DeviceInfoWithoutOnlineStatus entry for
            // delDeviceCodesJson.
            foreach (string backupId in originalDevicesIdList)
            {
                if (!newDevicesIdList.Contains(backupId))
                {
                    needDelList.Add(backupId);
                    delParamList.Add(new DeviceInfoWithoutOnlineStatus()
                    {
                        deviceCode = backupId,
                        deviceName = GroupData[0].Children.Where(t => t.id == backupId).Select(t => t.DisplayName).FirstOrDefault()
                    });
                }
            }
            // Additions and deletions go out in one request, both tied to the same group id. An
            // empty list serializes as an empty JSON array.
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("addGroupId", groupId);
            postData.Add("delGroupId", groupId);
            string needAddJson = JsonConvert.SerializeObject(addParamList);
            string needDelJson = JsonConvert.SerializeObject(delParamList);
            postData.Add("addDeviceCodesJson", needAddJson);
            postData.Add("delDeviceCodesJson", needDelJson);

            HttpMgr.SendPost(S_MoveGroupDeviceInfo._ID, S_MoveGroupDeviceInfo._URL, postData);
            // The dialog closes right after the post is sent, without waiting for a response.
            window.Close();
        }
        /// <summary>
        /// 递归获取所有已经选中的设备
        /// </summary>
        /// <param name="cameraList"></param>
        private void GetLeftCheckedItem(ObservableCollection<CameraItemVM> cameraList)
        {
            // A null or empty collection ends that branch of the recursion.
            if (cameraList == null || cameraList.Count() < 1)
            {
                return;
            }
            foreach (CameraItemVM child in cameraList)
            {
                // Each node is cloned, so later changes to the collected items do not affect the
                // left tree.
                CameraItemVM item = child.Clone() as CameraItemVM;
                //获取当前节点类型，如果当前节点类型为设备并且已经勾选则添加到m_checkedLeftItem中
                if (item.IsChecked && item.TreeNodeType == (int)TreeViewType.Device && !m_leftCheckedItem.Contains(item))
                {
                    m_leftCheckedItem.Add(item);
                }
                //如果是非设备节点并且有下级节点则递归查找
                if (child.TreeNodeType != (int)TreeViewType.Device && child.Children.Count() > 0)
                {
                    GetLeftCheckedItem(child.Children);
                }
            }
        }
        #endregion
        #region 回调方法
        #region 修改播放分组回调
        /// <summary>
        /// Handles the group-update response. It logs the result and shows the server message on a
        /// non-zero code. On success it sends the updated GroupData to listeners and closes the
        /// dialog on the UI thread.
        /// </summary>
        private void OnUpdateMyGroupCallBack(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null");
                return;
            }
            S_MoveGroupDeviceInfo model = pArg as S_MoveGroupDeviceInfo;
            // Tags the response with its log type before it is added to the log.
            model.at = NetLogType.UpdateMyGroup;
            TalleViaLogHelper.AddTalleViaLog(model, "70000", S_MoveGroupDeviceInfo._URL);
            if (model.code != 0)
            {
                NetDataCommon.ShowNetMsg(model);
                return;
            }
            EventMgr.TriggerEvent(EventId.SendCloudRadioGroupUpdateToMyGroup, GroupData);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭天翼云播-添加设备窗口", () =>
            {
                window.Close();
            });
        }
        #endregion
        #region 左树事件
        /// <summary>
        /// 点击下级地址或者区域节点，获取右侧下次的地址或者设备  Type=3行是设备直接获取实时流，否则获取下次设备或者地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // Handles a double-click on the left tree. A node that already has children is left
            // alone. A non-device node starts its own expansion load. A device node does nothing.
            CameraItemVM SelectItem = (sender as System.Windows.Controls.TreeView).SelectedValue as CameraItemVM;
            if (SelectItem == null)
            {
                return;
            }
            if (SelectItem.Children != null && SelectItem.Children.Count > 0)//已经有数据
            {
                return;
            }
            if (SelectItem.TreeNodeType != (int)TreeViewType.Device)//非设备节点
            {
                SelectItem.TreeViemItemExpanded(true);
                return;
            }
        }

        /// <summary>
        /// 双击展开播报分组设备并展开树（区分是否加载库中数据）
        /// </summary>
        public void MyGroupItem_MouseDoubleClick()
        {
            // Always acts on the group node at GroupData[0], marking it expanded and starting its
            // expansion load.
            CameraItemVM SelectItem = GroupData[0];//默认为播报分组分组展开
            if (SelectItem == null)
            {
                return;
            }
            if (SelectItem.TreeNodeType != (int)TreeViewType.Device)//非设备节点
            {
                SelectItem.IsExpand = true;
                SelectItem.TreeViemItemExpanded(true);
                return;
            }
        }
        #endregion
        #region checkbox
        /// <summary>
        /// Keeps left-tree parent state in step with checkbox changes. Checking a region (type 1 or
        /// 2) checks all of its children. Checking a device records it under its parent, marks the
        /// parent partial, and marks the parent fully checked once no child is unchecked.
        /// Unchecking reverses this. Example: a parent has 3 children and the third one is checked,
        /// so no unchecked child remains and the parent becomes checked.
        /// </summary>
        private void CallBackLeftCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            CheckBoxParas input = (CheckBoxParas)pArgs;
            if (input.isCheck)//勾选checkbox添加播放源
            {
                if (input.treeViewType == 1 || input.treeViewType == 2)//区域节点
                {
                    if (!m_LeftCheckedDic.ContainsKey(input.id))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(input.id, list);
                    }
                    CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, input.id);
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        foreach (var c in item.Children)
                        {
                            if (!c.IsChecked)
                            {
                                c.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    string parentId = input.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, list);
                    }
                    // Contains uses CheckBoxParas equality, so resending the same parameters
                    // object does not add a second record.
                    if (!m_LeftCheckedDic[parentId].Contains(input))
                    {
                        m_LeftCheckedDic[parentId].Add(input);
                        CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, parentId);
                        //如果有一个勾选 ，那么列表中也也会显示图标实心
                        if (!item.IsChecked)
                        {
                            item.IsChildMultCheck = true;
                        }
                        //如果全部勾选 ，那么列表中显示图标空心 
                        int leftChildIsNotChecked = item.Children.Where(t => !t.IsChecked).Count();
                        if (leftChildIsNotChecked < 1)
                        {
                            if (item.IsChildMultCheck) { item.IsChildMultCheck = false; }
                            if (!item.IsChecked) { item.IsChecked = true; return; }
                        }
                    }
                }
            }
            else//取消勾选checkbox 
            {
                if (input.treeViewType == 1 || input.treeViewType == 2)//区域节点
                {
                    CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, input.id);
                    if (item == null) { return; }
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        foreach (var c in item.Children)
                        {
                            if (c.IsChecked)
                            {
                                c.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    string parentId = input.parendId;
                    // Unchecking a device removes its record by id and drops the parent's list
                    // once it is empty.
                    if (m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        var ids = m_LeftCheckedDic[parentId].Select(t => t.id).ToList();
                        if (ids.Contains(input.id))
                        {
                            m_LeftCheckedDic[parentId].RemoveAll(t => t.id == input.id);//从这里删掉， 播放树选中设备中删除
                            if (m_LeftCheckedDic[parentId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parentId);
                            }
                            CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, input.parendId);
                            //如果该父节点在播放树选中状态中已经删除（children中没有选中），那么列表中设备的父级图标实心更新为空心
                            if (m_LeftCheckedDic.ContainsKey(parentId) && m_LeftCheckedDic[parentId].Count > 0)
                            {
                                item.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (item.IsChecked) { item.IsChecked = false; }
                                item.IsChildMultCheck = false;
                            }
                            //如果子节点都没有播放设备了，那么取消父节点的选中状态
                            int leftChildIsChecked = item.Children.Where(t => t.IsChecked).Count();
                            if (leftChildIsChecked < 1) { item.IsChecked = false; return; }
                            if (leftChildIsChecked < item.Children.Count && item.IsChecked) { item.IsChildMultCheck = true; }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors CallBackLeftCheckBoxUpdate for the right tree. It records in m_RightCheckedDic
        /// and finds the parent only among GroupData's top-level nodes, which here means the group
        /// node.
        /// </summary>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            CheckBoxParas input = (CheckBoxParas)pArgs;
            if (input.isCheck)//勾选checkbox添加播放源
            {
                if (input.treeViewType == 1 || input.treeViewType == 2)//区域节点
                {
                    if (!m_RightCheckedDic.ContainsKey(input.id))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(input.id, list);
                    }
                    //勾选分组，播报树分组中框选点亮 ，如果有分组在两棵树都存在且都已经勾选，那么只有第一次添加时播报树分组中框选点亮，之后无论播报树中是否勾选不会再更新 待SDK加放关联关系
                    CameraItemVM item = GroupData.Where(t => t.id == input.id).FirstOrDefault();
                    if (item.Children != null && item.Children.Count > 0) //实心
                    {
                        foreach (var c in item.Children)
                        {
                            if (!c.IsChecked)
                            {
                                c.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    string parentId = input.parendId;
                    if (!m_RightCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(parentId, list);
                    }
                    if (!m_RightCheckedDic[parentId].Contains(input))
                    {
                        m_RightCheckedDic[parentId].Add(input);
                        CameraItemVM item = GroupData.Where(t => t.id == input.parendId).FirstOrDefault();
                        // The group is shown as partial once any child is recorded and the group
                        // itself is not checked.
                        if (m_RightCheckedDic[parentId].Count > 0 && !item.IsChecked)
                        {
                            item.IsChildMultCheck = true;
                        }
                        //点击播放节点本身没有实心效果 ，在子节点都选中的情况下播放节点本身选中
                        int leftChildIsNotChecked = item.Children.Where(t => !t.IsChecked).Count();
                        if (leftChildIsNotChecked < 1)
                        {
                            if (item.IsChildMultCheck) { item.IsChildMultCheck = false; }
                            if (!item.IsChecked) { item.IsChecked = true; return; }
                        }
                    }
                }
            }
            else//取消勾选checkbox 
            {
                if (input.treeViewType == 1 || input.treeViewType == 2)//区域节点
                {
                    CameraItemVM item = GroupData.Where(t => t.id == input.id).FirstOrDefault();
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        //取消 区域下的全选
                        foreach (var c in item.Children)
                        {
                            if (c.IsChecked)
                            {
                                c.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    string parentId = input.parendId;
                    // Unchecking removes the record by id, drops an empty list, and then
                    // recalculates the group's state using the same rules as the left tree.
                    if (m_RightCheckedDic.ContainsKey(parentId))
                    {
                        var ids = m_RightCheckedDic[parentId].Select(t => t.id).ToList();
                        if (ids.Contains(input.id))
                        {
                            m_RightCheckedDic[parentId].RemoveAll(t => t.id == input.id);//从这里删掉， 播放树选中设备中删除
                            if (m_RightCheckedDic[parentId].Count == 0)
                            {
                                m_RightCheckedDic.Remove(parentId);
                            }
                            //根据播放分组id找到树中的节点
                            CameraItemVM item = GroupData.Where(t => t.id == input.parendId).FirstOrDefault();
                            //如果该父节点在播放树选中状态中已经删除（children中没有选中），那么树中的父级图标实心更新为空心
                            if (m_RightCheckedDic.ContainsKey(parentId) && m_RightCheckedDic[parentId].Count > 0)
                            {
                                item.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (item.IsChecked) { item.IsChecked = false; }
                                item.IsChildMultCheck = false;
                            }
                            //如果子节点都没有播放设备了，那么播报树取消父节点的选中状态
                            int leftChildIsChecked = item.Children.Where(t => t.IsChecked).Count();
                            if (leftChildIsChecked < 1) { item.IsChecked = false; return; }
                            if (leftChildIsChecked < item.Children.Count && item.IsChecked) { item.IsChildMultCheck = true; }
                        }
                    }
                }
            }
        }
        #endregion
        #region 窗口拖动
        /// <summary>
        /// While the left button is held over the drag area, the window is moved. The sender is
        /// expected to be a Rectangle, because the window is found from it.
        /// </summary>
        public void DockPanel_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                System.Windows.DependencyObject obj = ((sender as System.Windows.Shapes.Rectangle) as System.Windows.DependencyObject);
                System.Windows.Window win = System.Windows.Window.GetWindow(obj);
                win.DragMove();
            }
        }
        #endregion
        #region         
        /// <summary>
        /// Rebuilds the left tree from the top-level dictionary. Roots that already have children
        /// are walked with SetReginWithGroupDataList so deeper loaded data is rebuilt. Region
        /// statistics are computed afterwards. A null or empty dictionary leaves the tree empty.
        /// </summary>
        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取天翼云播顶级节点数据回调", () =>
            {
                // Clears the tree first, so a refresh replaces the roots instead of adding to
                // them.
                CameraList_1.Clear();
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    foreach (KeyValuePair<string, OrganizationDeviceItem> kv in deviceTreeDict)
                    {
                        OrganizationDeviceItem organizationDeviceItem = kv.Value;
                        CameraItemVM reginWithGroupVM = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceLeft); ;
                        reginWithGroupVM.aiAbilityType = RadioTreeType.IsRadioAi;
                        CameraList_1.Add(reginWithGroupVM);
                        if (organizationDeviceItem.hasChildren)
                        {
                            SetReginWithGroupDataList(organizationDeviceItem);
                        }
                    }
                    TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, RadioTreeType.IsRadioAi);
                }
            });
        }
        #endregion
        #region 刷新左侧播放树
        /// <summary>
        /// 刷新返回到顶层目录并展开1级子目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // The cached tree is cleared before it is requested again, so the top-level callback
            // rebuilds the roots from new data.
            DeviceMgr.ClearCloudRadioDeviceTree();
            DeviceMgr.GetCloudRadioDeviceTree();
        }
        #endregion
        #region 播放树分段加载

        /// <summary>
        /// Requests the next page of devices for a load-more node. The flag is set before the
        /// request and cleared by the device-list or network-error callbacks. A second request made
        /// while one is pending is ignored.
        /// </summary>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            //判断加载标识
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            //如果在等待数据，则不执行
            if (m_watingDeviceData)
            {
                return;
            }
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMoreCloudRadio(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }
        #endregion
        /// <summary>
        /// When more devices start loading for a node, its load-more entry changes its text and
        /// turns on its loading image.
        /// </summary>
        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode) { return; }//搜索是设置中心节点与普通tree无关；
            // Finds the left-tree node for the item; the method returns if there is no such node.
            CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, organizationDeviceItem);
            if (pItem == null)
            {
                return;
            }
            //直接切换到UI线程，setLoading逻辑一定放在任务启动之前
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () =>
            {
                // Only the first child marked IsShowLoadMore is updated; if the node has no
                // children, nothing happens.
                CameraItemVM LoadMoreItem = pItem.Children?.Where(t => t.IsShowLoadMore).FirstOrDefault();
                if (LoadMoreItem != null)
                {
                    LoadMoreItem.DisplayName = "加载中";
                    LoadMoreItem.IsLoadingImgGif = true;
                }
            });
        }
        #endregion
    }
}
