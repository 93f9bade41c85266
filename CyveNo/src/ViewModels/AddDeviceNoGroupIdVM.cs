/*
 * Drives a two-pane dialog for adding devices to a broadcast group: the left tree (CameraList_1)
 * is built from cloud radio tree data that arrives through EventMgr events, and the right list
 * (GroupData) is the caller's own collection, edited in place. LoadExcute registers the listeners
 * and then requests the tree, while UnLoadExcute removes the same ten listeners. The callbacks
 * build CameraItemVM nodes through TreeDataManager and attach them with DeviceTreeFunction, and
 * device pages are queued one item at a time on the dispatcher. Check-box events keep parent
 * checked and partial states in step through static dictionaries keyed by parent id, and
 * m_watingDeviceData lets only one "load more" request run at a time.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Net;
using CyveNo.Views;
using DeviceItem = CyveNo.Device.DeviceItem;


namespace CyveNo.ViewModels
{
    public class AddDeviceNoGroupIdVM : ViewModelBase
    {

        public string m_groupId;
        /// <summary>
        /// Holds the operation returned for the most recently queued device node in
        /// CallBackDeviceList; the queuing loop reads its Status right after each enqueue to stop
        /// early once it reports Aborted.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;


        /// <summary>
        /// Static, so every instance of the dialog shares it; AddDeviceCommand_Excute clears it and
        /// GetLeftCheckedItem refills it on each add, so it holds only the latest collection pass.
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();

        /// <summary>
        /// Static map from a parent node id to the CheckBoxParas of its checked child devices;
        /// checking a company or grid node also creates an empty entry under that node's own id. It
        /// is never cleared in this class, so entries outlive a closed dialog.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// Right-pane counterpart of m_LeftCheckedDic, also static and shared;
        /// ReChooselDeviceCommand_Excute is the only place that clears it.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        /// <summary>
        /// Paging guard: GetNextPage sets it before asking for the next page and refuses new
        /// requests while it is true. CallBackDeviceList clears it on every path, and
        /// CallBackDeviceListOccurNetError clears it only when its payload is a string id.
        /// </summary>
        bool m_watingDeviceData = false;



        /// <summary>
        /// 设备数据列表
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraList_1 { get => _cameraList; set { _cameraList = value; OnPropertyChanged(() => CameraList_1); } }

        /// <summary>
        /// 播放分组数据
        /// </summary>
        public ObservableCollection<CameraItemVM> GroupData { get => _groupData; set { _groupData = value; OnPropertyChanged(() => GroupData); } }


        /// <summary>
        /// 添加设备
        /// </summary>
        public CommandBase AddDeviceCommand { get; set; }
        /// <summary> 
        /// 删除设备
        /// </summary>
        public CommandBase DelDeviceCommand { get; set; }

        /// <summary>
        /// 重新选择
        /// </summary>
        public CommandBase ReChooseDeviceCommand { get; set; }

        /// <summary>
        /// 完成确认
        /// </summary>
        public CommandBase DoneCommand { get; set; }

        /// <summary>
        /// 载入命令
        /// </summary>
        public CommandBase LoadCommand { get; set; }

        /// <summary>
        /// 卸载命令
        /// </summary>
        public CommandBase UnloadCommand { get; set; }

        /// <summary>
        /// Set once by the constructor's cast; DoneCommand_Excute and a successful
        /// OnUpdateMyGroupCallBack close the dialog through it.
        /// </summary>
        private AddDeviceNoGroupIdCtrl window { get; set; }

        /// <summary>
        /// Backing field for CameraList_1; callbacks reassign the property with the result of the
        /// DeviceTreeFunction bind helpers so that the setter raises the change notification.
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();


        /// <summary>
        /// Backing field for GroupData; the constructor replaces this empty instance with the
        /// caller's collection.
        /// </summary>
        private ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();


        /// <summary>
        /// The window argument must be an AddDeviceNoGroupIdCtrl, or the cast throws
        /// InvalidCastException. GroupData takes the caller's collection reference itself, so
        /// devices added, removed or cleared here show up directly in the caller's collection
        /// without any copy back.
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
        /// The listeners are registered before InitLeftTree sends its request, so a response raised
        /// during or right after that request already finds its handler. Check boxes are then
        /// enabled on both panes; CameraList_1 is still empty at this point unless earlier data is
        /// already in it.
        /// </summary>
        private void LoadExcute(object obj)
        {
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetTopGDReginWithGroupListByCloudRadio, CallBackTopGDReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError);
            EventMgr.AddListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.AddListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate);
            EventMgr.AddListener(S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices);

            // Only starts the request; the left tree is filled later by the top-level, region and
            // device-list callbacks.
            InitLeftTree();
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, true, "3");
        }

        private void InitLeftTree()
        {
            DeviceMgr.GetCloudRadioDeviceTree();
        }

        /// <summary>
        /// Because GroupData is the caller's collection, clearing it here empties the caller's list
        /// as well.
        /// </summary>
        private void InitRightTree()
        {
            GroupData.Clear();
        }

        /// <summary>
        /// Removes exactly the handlers that LoadExcute added, so a reloaded dialog does not
        /// receive each event twice. The static check dictionaries are left as they are.
        /// </summary>
        void UnLoadExcute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListByCloudRadio, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetTopGDReginWithGroupListByCloudRadio, CallBackTopGDReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListByCloudRadio, CallBackCloudRadioReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListByCloudRadio, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceRightChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceLeftChekBoxUpdate, CallBackLeftCheckBoxUpdate);
            EventMgr.RemoveListener(S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, CallBackDeviceListOccurNetError);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadCloudRadioGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioTreeMoreLoading, CallBackLoadingDevices);

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraList_1, false);
        }

        /// <summary>
        /// 设置行政区域下得分组信息
        /// </summary>
        /// <param name="organizationDeviceItem"></param>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // Walks an organisation node and builds its left-tree content. Sub-regions are
            // attached when it is a company node or a grid node with child regions, devices when
            // it is a grid node with devices, and company nodes with children recurse into each
            // child. Example: company A with child grid B holding 3 devices attaches B under A,
            // then recursion into B hands its 3 devices to CallBackDeviceList. Locking the item
            // keeps two walks over the same node from interleaving.
            lock (organizationDeviceItem)
            {
                if (organizationDeviceItem.treeNodeType == TreeNodeType.JiTuanGongSi || (organizationDeviceItem.treeNodeType == TreeNodeType.WangGe && organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0))
                {
                    CallBackCloudRadioReginWithGroupDataList(organizationDeviceItem);
                }

                if (organizationDeviceItem.treeNodeType == TreeNodeType.WangGe && organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
                {
                    CallBackDeviceList(organizationDeviceItem);
                }

                if (organizationDeviceItem.hasChildren && organizationDeviceItem.treeNodeType == TreeNodeType.JiTuanGongSi && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict.Values)
                    {
                        SetReginWithGroupDataList(item);
                    }
                }
            }
            
        }

        /// <summary>
        /// Rebuilds the sub-region children of one left-tree node. If the node is not yet in
        /// CameraList_1, nothing is built.
        /// </summary>
        private void CallBackCloudRadioReginWithGroupDataList( object pArgs )
        {
            // The work goes through AsyncExecuteUIHelper because it edits collections bound to the
            // tree.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载天翼云播-业务树下级数据" , () =>
            {
                OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

                //移除当前对象的子对象
                CameraItemVM currentCameraItem = DeviceTreeFunction.GetCloudRadioCurrentCameraItem(CameraList_1, organizationDeviceItem);
                if (currentCameraItem != null)
                {
                    // Removed in two passes, because removing from Children inside its own foreach
                    // would throw InvalidOperationException. Only company, grid and group children
                    // are dropped; device nodes and any other entries under the node stay, so a
                    // repeated callback replaces regions without duplicating them.
                    List<CameraItemVM> lstResult = new List<CameraItemVM>();
                    foreach (var item in currentCameraItem.Children)
                    {
                        if (item.TreeNodeType == TreeNodeType.JiTuanGongSi || item.TreeNodeType == TreeNodeType.WangGe || item.TreeNodeType == TreeNodeType.Group)
                        {
                            lstResult.Add(item);
                        }
                    }
                    foreach (CameraItemVM model in lstResult)
                    {
                        currentCameraItem.Children.Remove(model);
                    }
                }
                else 
                {
                    return;
                }

                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    // Serialises building and binding against other callbacks on this view model
                    // that lock the same instance.
                    lock (this)
                    {
                        ObservableCollection<CameraItemVM> cameraItems = new ObservableCollection<CameraItemVM>();
                        foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                        {
                            OrganizationDeviceItem org = item.Value;
                            CameraItemVM regionModel = TreeDataManager.Instance().CreatRegionNode(org, false, TreeViewArea.AddDeviceLeft);
                            regionModel.aiAbilityType = (int)AbilityTypeEnum.IchboxAbility;
                            // A child region keeps its stored hasExpand state only when it has
                            // devices or sub-regions to show, so an empty region is never shown
                            // expanded.
                            if ((org.deviceModelList != null && org.deviceModelList.Count > 0) || (org.organizationDeviceModelListDict != null && org.organizationDeviceModelListDict.Count > 0))
                            {
                                regionModel.IsExpand = org.hasExpand;
                            }
                            else 
                            {
                                regionModel.IsExpand = false;
                            }
                            cameraItems.Add(regionModel);
                            // Each region node is bound as soon as it is built; cameraItems
                            // collects the same nodes so that their statistics can be requested in
                            // one call afterwards.
                            CameraList_1 = DeviceTreeFunction.BindReginWithGroupDataList(CameraList_1, regionModel);
                        }

                        TreeDataManager.Instance().getRegionWithStatisticList(cameraItems, (int)AbilityTypeEnum.IchboxAbility);
                    }
                    
                }
            } );

        }

        /// <summary>
        /// Handles a device page for a left-tree node. A string payload is a node id with nothing
        /// to add, so only its loading entry is removed. A payload that is not an
        /// OrganizationDeviceItem only releases the paging flag. An OrganizationDeviceItem is
        /// processed in two delegates: the first finds the parent node and, on refresh, clears its
        /// old devices, and the second queues one UI callback per device and waits for them all.
        /// </summary>
        private void CallBackDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    string currentId = pArgs.ToString();
                    var Item = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, currentId);
                    if (Item != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(Item.Children);
                    }
                });
                // Released on the calling thread straight away, without waiting for the queued
                // removal of the loading entry.
                m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem == null)
            {
                m_watingDeviceData = false;
                return;
            }
            string currentNodeId = organizationDeviceItem.id;
            CameraItemVM pItem = null;

            // Its RemoveDataOneByOne, given IsContrainDeviceType, removes only the entries that
            // this predicate matches.
            var treeThreadHelper = new TreeThreadHelper();

            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空天翼云播-业务树设备列表数据", () =>
            {
                // On a refresh the parent is found from the organisation item and its device
                // children are cleared first. Otherwise the parent is found from the first
                // device's parentId, because a further page is appended under a node that already
                // exists.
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
                // i is incremented inside each queued callback and queued by this loop; the wait
                // below compares the two.
                var i = 0;
                var queued = 0;
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    // Each device is queued separately at ContextIdle priority so the tree stays
                    // responsive while a long page loads. i counts the queued callbacks that have
                    // finished, and queuing stops once the last operation reports Aborted.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载天翼云播-业务树设备列表数据", () =>
                    {
                        try
                        {
                            var cameraItem = TreeDataManager.Instance().CreatDeviceNode(item, false, false);
                            cameraItem.aiAbilityType = (int)AbilityTypeEnum.IchboxAbility;
                            cameraItem.IsCheckBoxEnable = true;
                            // A new device copies the parent's current checked state, so a region
                            // that is already checked shows newly loaded devices as checked too.
                            cameraItem.IsChecked = pItem.IsChecked;
                            cameraItem.treeViewArea = TreeViewArea.AddDeviceLeft;
                            CameraList_1 = DeviceTreeFunction.BindDeviceDataList(CameraList_1, cameraItem,true);
                        }
                        finally
                        {
                            // Counted in finally, so a device whose node creation throws still
                            // counts as done and the wait loop below can still end.
                            i++;
                        }
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    // An operation that is already Aborted is not counted in queued, so the wait
                    // does not expect its callback; no further devices are queued after it.
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status is DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    queued++;
                }
                // This wait polls every 10 ms and ends only when i equals the number of queued
                // callbacks, that is, when every queued device callback has finished. Only then is
                // the loading entry updated and the paging flag released. For a page of 50 devices
                // it keeps polling until the 50th UI callback has run.
                while (true)
                {
                    if (i == queued)
                    {
                        // If the page says more devices exist, the last child becomes the "load
                        // more" entry; otherwise the loading entry is removed.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取天翼云播-设备列表数据回调", () =>
                        {
                            if (organizationDeviceItem.IsShowLoadMore)
                            {
                                DeviceTreeFunction.SetLoadingLast(pItem.Children, true);
                            }
                            else
                            {
                                DeviceTreeFunction.RemoveLoadingItem(pItem.Children);
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                        // Cleared as soon as the final update is queued, so GetNextPage can accept
                        // the next request even before that update has run.
                        m_watingDeviceData = false;
                        break;
                    }
                    Thread.Sleep(10);
                }
            });
        }

        /// <summary>
        /// 设备树请求错误
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListOccurNetError(object pArgs)
        {
            // Only a string payload, a node id, is handled: that node's loading entry is switched
            // back to a retry state and the paging flag is released. Any other payload is ignored
            // and leaves m_watingDeviceData unchanged.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("网络错误", () =>
                {
                    string currentId = pArgs.ToString();
                    var Item = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, currentId);
                    if (Item != null)
                    {
                        DeviceTreeFunction.LoadAgain(Item.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }


        /// <summary>
        /// 获取播报组内设备的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            // Replaces the children of one broadcast group in GroupData with the devices in the
            // payload.
            if (pArgs == null)
            {
                return;
            }

            MyGroupItem myGroupItem = pArgs as MyGroupItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载播报分组设备数据", () =>
            {
                // SingleOrDefault throws InvalidOperationException if GroupData holds two entries
                // with this group id; no match simply ends the update.
                CameraItemVM CurrentMyGroup = GroupData.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();
                if (CurrentMyGroup == null)
                {
                    return;
                }

                CurrentMyGroup.Children.Clear();
                CurrentMyGroup.HasChildren = myGroupItem.hasChildren;

                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (var item in myGroupItem.myGroupDeviceModelList)
                    {
                        // Each device takes the group's check-box enable state and its checked
                        // state, so a checked group shows its reloaded devices as checked.
                        var cameraItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, false, CurrentMyGroup.IsCheckBoxEnable);
                        cameraItem.IsChecked = CurrentMyGroup.IsChecked;
                        cameraItem.treeViewArea = TreeViewArea.AddDeviceRight;
                        CurrentMyGroup.Children.Add(cameraItem);
                    }
                }              
            });
        }

        /// <summary>
        /// 获取天翼云-播报组内设备的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadCloudRadioGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            CloudRadioMyGroupItem myGroupItem = pArgs as CloudRadioMyGroupItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取播放分组下的设备列表数据回调", () =>
            {
                // If the group is not in GroupData, the main window's loading indicator is turned
                // off before returning, so it does not stay shown when nothing is updated.
                CameraItemVM CurrentMyGroup = GroupData.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();
                if (CurrentMyGroup == null)
                {
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                CurrentMyGroup.Children.Clear();
                CurrentMyGroup.HasChildren = myGroupItem.hasChildren;


                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (var item in myGroupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM cameraItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, TreeViewArea.AddDeviceRight);
                        cameraItem.IsCheckBoxEnable = true;
                        cameraItem.IsChecked = CurrentMyGroup.IsChecked;
                        CurrentMyGroup.Children.Add(cameraItem);
                    }

                    // Raised only when at least one device was added; an empty group is cleared
                    // but triggers no detail event.
                    EventMgr.TriggerEvent(EventId.CloudRadioTreeToDetail, CurrentMyGroup);
                }
            });
        }


        /// <summary>
        /// 加载更多APP常规设备 回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadingDevices(Object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            OrganizationDeviceItem pItem_ = pArgs as OrganizationDeviceItem;
            if (pItem_ != null && pItem_.isSearchNode)
            {
                return;
            }

            CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, pItem_);
            if (pItem == null)
            {
                return;
            }


            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () =>
            {
                // Only the first child flagged IsShowLoadMore is changed; the null-conditional
                // covers a node whose Children is null.
                CameraItemVM lastItemMore = pItem.Children?.Where(t => t.IsShowLoadMore).FirstOrDefault();
                if (lastItemMore != null)
                {
                    lastItemMore.DisplayName = "加载中";
                    lastItemMore.IsLoadingImgGif = true;
                }
            });

        }


        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="obj"></param>
        private void AddDeviceCommand_Excute(object obj)
        {
            m_leftCheckedItem.Clear();
            GetLeftCheckedItem(CameraList_1);
            // Nothing happens when no device is checked.
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                return;
            }
            List<CameraItemVM> lstAddDevice = new List<CameraItemVM>();
            foreach (var item in m_leftCheckedItem)
            {
                item.treeViewArea = TreeViewArea.AddDeviceRight;
                item.parentId = "NoGroupId";

                if (!GroupData.Select(t => t.id).Contains(item.id))
                {
                    lstAddDevice.Add(item);
                }
            }

            foreach (CameraItemVM model in lstAddDevice)
            {
                // Checked a second time because the batch itself can repeat an id: if the same
                // device is checked under two regions, the first copy is added and the second is
                // skipped, since GroupData already contains it.
                if (!GroupData.Select(t => t.id).Contains(model.id))
                {
                    GroupData.Add(model);
                    if (model.IsChecked)
                    {
                        CheckBoxParas checkBoxParas = new CheckBoxParas();
                        checkBoxParas.id = model.id;
                        checkBoxParas.treeNodeLevel = model.TreeNodeLevel;
                        checkBoxParas.isCheck = model.IsChecked;
                        checkBoxParas.parendId = "NoGroupId";// 播报组下的设备都在id为“NoGroupId”的节点下
                        checkBoxParas.treeViewType = model.TreeNodeType;
                        CallBackRightCheckBoxUpdate(checkBoxParas);
                    }
                }
            }
        }



        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="obj"></param>
        private void DelDeviceCommand_Excute(object obj)
        {
            // Runs backwards so that a removal does not shift the entries still to be visited.
            // Example: [A checked, B, C checked] removes C at i = 3, keeps B at i = 2 and removes
            // A at i = 1. Only checked top-level device entries are removed; group nodes stay even
            // when checked.
            for (int i = GroupData.Count; i > 0; i--)
            {
                CameraItemVM itemRight = GroupData[i - 1];
                if (itemRight.TreeNodeType == TreeNodeType.ComDevice)
                {
                    if (itemRight.IsChecked)
                    {
                        GroupData.Remove(itemRight);
                    }
                }
            }
        }


        /// <summary>
        /// 重新选择设备
        /// </summary>
        /// <param name="obj"></param>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // Clears the right check dictionary and GroupData, then re-applies check-box enabling
            // to the now empty collection.
            m_RightCheckedDic.Clear();
            InitRightTree();

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
        }

        /// <summary>
        /// 完成确认
        /// </summary>
        /// <param name="obj"></param>
        private void DoneCommand_Excute(object obj)
        {
            // Only closes the dialog; any edits are already in the caller's GroupData collection.
            window.Close();
        }

        /// <summary>
        /// 获取左侧节点内左右选中的节点集合
        /// </summary>
        /// <param name="cameraList"></param>
        private void GetLeftCheckedItem(ObservableCollection<CameraItemVM> cameraList)
        {
            if (cameraList == null || cameraList.Count() < 1)
            {
                return;
            }

            foreach (CameraItemVM sourceModel in cameraList)
            {
                // The node is cloned and the clone is what gets collected, while the recursion
                // continues on sourceModel's children.
                CameraItemVM model = sourceModel.Clone() as CameraItemVM;
                if (model.IsChecked && model.TreeNodeType == TreeNodeType.ComDevice && !m_leftCheckedItem.Contains(model))
                {
                    m_leftCheckedItem.Add(model);
                }
                if (sourceModel.TreeNodeType != TreeNodeType.ComDevice && sourceModel.Children.Count() > 0)
                {
                    GetLeftCheckedItem(sourceModel.Children);
                }
            }
        }

        

        #region 播报分组接口回调

        /// <summary>
        /// Response to the group device update. A non-zero code shows the server message and keeps
        /// the dialog open; code 0 sends GroupData to the broadcast group view and closes the
        /// dialog.
        /// </summary>
        private void OnUpdateMyGroupCallBack(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null", LogType.Error);
                return;
            }
            S_MoveGroupDeviceInfo baseData = pArg as S_MoveGroupDeviceInfo;
            if (baseData.code != 0)
            {
                NetDataCommon.ShowNetMsg(baseData);
                return;
            }

            EventMgr.TriggerEvent(EventId.SendCloudRadioGroupUpdateToMyGroup, GroupData);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭天翼云播-添加设备窗口",
                 () =>
                 {
                     window.Close();
                 }
             );
        }
        #endregion






        /// <summary>
        /// 双击向上弹出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // Expands a left-tree node on double-click when it has no loaded children yet; nodes
            // that already have children and device nodes are left alone.
            CameraItemVM device = (sender as System.Windows.Controls.TreeView).SelectedValue as CameraItemVM;
            if (device == null)
            {
                return;
            }

            if (device.Children != null && device.Children.Count > 0)
            {
                return;
            }

            if (device.TreeNodeType != TreeNodeType.ComDevice)
            {
                // Matches the top-level treeType "6" nodes whose id was set to their display name
                // in CallBackTopReginWithGroupDataList; those pass their isSearchInfo value on
                // expand, while every other case passes true.
                if (device.parentId == null && device.treeType == "6" && device.id == device.DisplayName )
                {
                    device.TreeViemItemExpanded(device.isSearchInfo);
                }
                else
                {
                    device.TreeViemItemExpanded(true);
                }
            }
        }

        /// <summary>
        /// 双击囤播报下面的向下展开，依然在顶层出拉伸
        /// </summary>
        public void MyGroupItem_MouseDoubleClick()
        {
            // Only the first entry of GroupData is considered; an empty list or a device entry
            // does nothing.
            CameraItemVM OrGroupModel = GroupData.Count > 0 ? GroupData[0] : null;
            if (OrGroupModel == null)
            {
                return;
            }

            if ( OrGroupModel.TreeNodeType != TreeNodeType.ComDevice)
            {
                OrGroupModel.IsExpand = true;
                OrGroupModel.TreeViemItemExpanded(true);
            }
        }





        #region 选中节点信息回调
        /// <summary>
        /// 左边树节点选择更新Dict
        /// </summary>
        /// <param name="pArgs">pArgs(传递的参数)</param> TreeViemID:当前选择的节点ID;TreeViemLevel:当前选择节点的层级;TreeViemParentID:当前选择的节点的父节点ID
        private void CallBackLeftCheckBoxUpdate(Object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // A direct cast, so a payload of another type throws InvalidCastException instead of
            // being ignored.
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;

            if (checkBoxParas.isCheck)
            {
                if (checkBoxParas.treeViewType == TreeNodeType.JiTuanGongSi || checkBoxParas.treeViewType == TreeNodeType.WangGe)
                {
                    if (!m_LeftCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(checkBoxParas.id, list);
                    }
                    CameraItemVM selectItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, checkBoxParas.id);
                    if (selectItem.Children != null && selectItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in selectItem.Children)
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
                    string parentId = checkBoxParas.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, list);
                    }
                    // Duplicate detection relies on CheckBoxParas equality, while the unchecking
                    // branch below matches entries by id.
                    if (!m_LeftCheckedDic[parentId].Contains(checkBoxParas))
                    {
                        m_LeftCheckedDic[parentId].Add(checkBoxParas);

                        // The parent is looked up anywhere in CameraList_1 by its id.
                        CameraItemVM selectItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, parentId);
                        if (!selectItem.IsChecked)
                        {
                            selectItem.IsChildMultCheck = true;
                        }

                        int count = selectItem.Children.Where(t => !t.IsChecked).Count();
                        if (count < 1)
                        {
                            if (selectItem.IsChildMultCheck)
                            {
                                selectItem.IsChildMultCheck = false;
                            }
                            if (!selectItem.IsChecked)
                            {
                                selectItem.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else
            {
                if (checkBoxParas.treeViewType == TreeNodeType.JiTuanGongSi || checkBoxParas.treeViewType == TreeNodeType.WangGe)
                {
                    CameraItemVM selectItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, checkBoxParas.id);
                    if (selectItem == null)
                    {
                        return;
                    }
                    if (selectItem.Children != null && selectItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in selectItem.Children)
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
                    // Unchecking a device removes every entry with its id and drops the parent's
                    // key once the list is empty. The parent then stays partial if recorded
                    // children remain; otherwise it is unchecked and its partial flag cleared.
                    string parentId = checkBoxParas.parendId;
                    if (m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        if (m_LeftCheckedDic[parentId].Select(t => t.id).ToList().Contains(checkBoxParas.id))
                        {
                            m_LeftCheckedDic[parentId].RemoveAll(t => t.id == checkBoxParas.id);
                            if (m_LeftCheckedDic[parentId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parentId);
                            }

                            CameraItemVM selectItem = DeviceTreeFunction.GetCurrentCameraItem(CameraList_1, checkBoxParas.parendId);
                            if (m_LeftCheckedDic.ContainsKey(parentId) && m_LeftCheckedDic[parentId].Count > 0)
                            {
                                selectItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (selectItem.IsChecked)
                                {
                                    selectItem.IsChecked = false;
                                }
                                selectItem.IsChildMultCheck = false;
                            }

                            // A second pass counts the checked children actually present: none
                            // unchecks the parent, and some but not all, with the parent still
                            // checked, sets the partial flag. Example: 3 children with 1 still
                            // checked gives count 1 < 3, so a checked parent becomes partial.
                            int count = selectItem.Children.Where(t => t.IsChecked).Count();
                            if (count < 1)
                            {
                                selectItem.IsChecked = false;
                            }
                            else if (count < selectItem.Children.Count && selectItem.IsChecked)
                            {
                                selectItem.IsChildMultCheck = true;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 右边树节点选择更新Dict
        /// </summary>
        /// <param name="pArgs">pArgs(传递的参数)</param> TreeViemID:当前选择的节点ID;TreeViemLevel:当前选择节点的层级;TreeViemParentID:当前选择的节点的父节点ID
        private void CallBackRightCheckBoxUpdate(Object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;

            // For a device, this branch only creates an empty entry for the parent id in
            // m_LeftCheckedDic; nothing is recorded in m_RightCheckedDic.
            if (checkBoxParas.isCheck)
            {
                if (checkBoxParas.treeViewType == TreeNodeType.JiTuanGongSi || checkBoxParas.treeViewType == TreeNodeType.WangGe)
                {
                    if (!m_RightCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(checkBoxParas.id, list);
                    }
                    var selectItem = GroupData.Where(t => t.id == checkBoxParas.id).FirstOrDefault();
                    if (selectItem.Children != null && selectItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in selectItem.Children)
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
                    string parentId = checkBoxParas.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> list = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, list);
                    }
                }
            }
            else
            {
                if (checkBoxParas.treeViewType == TreeNodeType.JiTuanGongSi || checkBoxParas.treeViewType == TreeNodeType.WangGe)
                {
                    var selectItem = GroupData.Where(t => t.id == checkBoxParas.id).FirstOrDefault();
                    if (selectItem.Children != null && selectItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in selectItem.Children)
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
                    // The unchecking logic matches the left pane's, keyed by parendId; devices
                    // added by AddDeviceCommand_Excute carry "NoGroupId" as that id.
                    string parentId = checkBoxParas.parendId;
                    if (m_RightCheckedDic.ContainsKey(parentId))
                    {
                        if (m_RightCheckedDic[parentId].Select(t => t.id).ToList().Contains(checkBoxParas.id))
                        {
                            m_RightCheckedDic[parentId].RemoveAll(t => t.id == checkBoxParas.id);
                            if (m_RightCheckedDic[parentId].Count == 0)
                            {
                                m_RightCheckedDic.Remove(parentId);
                            }

                            var selectItem = GroupData.Where(t => t.id == checkBoxParas.parendId).FirstOrDefault();
                            if (m_RightCheckedDic.ContainsKey(parentId) && m_RightCheckedDic[parentId].Count > 0)
                            {
                                selectItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (selectItem.IsChecked)
                                {
                                    selectItem.IsChecked = false;
                                }
                                selectItem.IsChildMultCheck = false;
                            }

                            int count = selectItem.Children.Where(t => t.IsChecked).Count();
                            if (count < 1)
                            {
                                selectItem.IsChecked = false;
                            }
                            else if (count < selectItem.Children.Count && selectItem.IsChecked)
                            {
                                selectItem.IsChildMultCheck = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 拖动框
        /// <summary>
        /// DragMove is called only while the left button is down, because WPF's DragMove throws
        /// InvalidOperationException otherwise. The sender is expected to be a Rectangle inside the
        /// dialog window.
        /// </summary>
        public void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                Window.GetWindow(sender as Rectangle).DragMove();
        }
        #endregion

        #region 加载树状视图逻辑
        /// <summary>
        /// 加载筛选的行政区域
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackTopGDReginWithGroupDataList(object pArgs)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取天翼云播顶级节点数据回调", () =>
             {
                 Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
                 if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                 {
                     CameraList_1.Clear();
                     foreach (var item in deviceTreeDict)
                     {
                         OrganizationDeviceItem organizationDeviceItem = item.Value;
                         var CameraItemVM = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceLeft);
                         CameraItemVM.aiAbilityType = (int)AbilityTypeEnum.IchboxAbility;
                         CameraList_1.Add(CameraItemVM);
                         if (organizationDeviceItem.hasChildren)
                         {
                             SetReginWithGroupDataList(organizationDeviceItem);
                         }
                     }
                     //加载直播在线数目
                     Dictionary<string, string> dcPostPar = new Dictionary<string, string>();
                     dcPostPar.Add("proRegionCode", "");
                     dcPostPar.Add("aiAbilityType", "5");
                     dcPostPar.Add("userId", LoginUserModel.userId);
                     HttpMgr.SendGet(S_GetAiProRegionDeviceCount._ID, S_GetAiProRegionDeviceCount._URL, dcPostPar, CameraList_1);//根据区域code来获取区域下面各个状态设备的统计数目
                     //获取区域下面的状态数目
                     TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, ( int )AbilityTypeEnum.IchboxAbility);
                 }
             });
        }

        /// <summary>
        /// Builds the top-level nodes when the left tree is still empty. If the tree already has
        /// content, these nodes are grouped under a single custom root, "自定义监控目录", which is
        /// inserted at the top. A root with that display name is built only once; later events
        /// return early, so repeated calls do not add duplicates.
        /// </summary>
        private void CallBackTopReginWithGroupDataList( object pArgs )
        {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取天翼云播顶级节点数据回调",()=>
                {
                    Dictionary<string , OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string , OrganizationDeviceItem>;
                    if ( CameraList_1.Count() == 0 )
                    {
                        CameraList_1.Clear();
                        foreach ( var item in deviceTreeDict )
                        {
                            OrganizationDeviceItem organizationDeviceItem = item.Value;
                            var CameraItemVM = TreeDataManager.Instance().CreatRegionNode( organizationDeviceItem, false, TreeViewArea.AddDeviceLeft );
                            CameraItemVM.aiAbilityType = ( int )AbilityTypeEnum.IchboxAbility;
                            CameraList_1.Add( CameraItemVM );
                            if (organizationDeviceItem.hasChildren)
                            {
                                SetReginWithGroupDataList(organizationDeviceItem);
                            }
                        }
                        //获取区域下面的状态数目
                        TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, ( int )AbilityTypeEnum.IchboxAbility);
                    }
                    else
                    {
                        if (CameraList_1.Where(obj => obj.DisplayName == "自定义监控目录").Any())
                        {
                            return;
                        }

                        // The custom root is a grid node with hasChildren set and an empty region
                        // code; its children are added directly below.
                        OrganizationDeviceItem enterpriseOrganStructure = new OrganizationDeviceItem
                        {
                            id = "jiankongRoot",
                            name = "自定义监控目录",
                            treeType = "2",
                            treeNodeType = TreeNodeType.WangGe,
                            hasChildren = true,
                            haveDevice = 0,
                            regionCode = "",
                            aiAbilityType = ( int )AbilityTypeEnum.IchboxAbility,
                        };
                        CameraItemVM enterpriseItem = TreeDataManager.Instance().CreatRegionNode(enterpriseOrganStructure, false, TreeViewArea.AddDeviceLeft);
                        if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                        {
                            foreach (var node in deviceTreeDict)
                            {
                                OrganizationDeviceItem organizationDeviceItem = node.Value;
                                var CameraItemVM = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceLeft);
                                // For top-level treeType "6" nodes whose name differs from
                                // rootName, the id and both region codes are set to the display
                                // name and the counts reset to 0. TreeViemItem_MouseDoubleClick
                                // checks for the same pattern.
                                if(CameraItemVM.treeType== "6" && CameraItemVM.parentId==null && organizationDeviceItem.name!= organizationDeviceItem.rootName)
                                {
                                    CameraItemVM.id = CameraItemVM.DisplayName;
                                    CameraItemVM.regionCode = CameraItemVM.DisplayName;
                                    CameraItemVM.realRegionCode = CameraItemVM.DisplayName;
                                    CameraItemVM.OnLineCount = 0;
                                    CameraItemVM.DeviceCount = 0;
                                }
                                CameraItemVM.aiAbilityType = ( int )AbilityTypeEnum.IchboxAbility;
                                enterpriseItem.Children.Add(CameraItemVM);
                                if (organizationDeviceItem.hasChildren)
                                {
                                    SetReginWithGroupDataList(organizationDeviceItem);
                                }
                            }
                            // The root is inserted, and statistics requested, only when the
                            // payload had at least one node.
                            CameraList_1.Insert(0, enterpriseItem);
                            TreeDataManager.Instance().getRegionWithStatisticList(CameraList_1, ( int )AbilityTypeEnum.IchboxAbility);
                        }
                    }
                });
        }
        #endregion
        /// <summary>
        /// Clears DeviceMgr's cached cloud radio tree before requesting it again; the new data
        /// arrives through the listeners that LoadExcute registered.
        /// </summary>
        public void RefreshTreeView( object sender , RoutedEventArgs e )
        {
            DeviceMgr.ClearCloudRadioDeviceTree();
            DeviceMgr.GetCloudRadioDeviceTree();
        }

        /// <summary>
        /// Requests the next device page for a "load more" entry. Entries without IsShowLoadMore
        /// are ignored, and so is any click while a page is still pending. Example: two quick
        /// clicks send one request, because the second sees m_watingDeviceData already true.
        /// </summary>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            if (SelectItem.IsShowLoadMore == false)
            {
                return;
            }
            if (m_watingDeviceData)
            {
                return;
            }
            // Set before the request goes out, so a reply that arrives quickly clears it only
            // after it has been set.
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMoreCloudRadio(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }
    }
}
