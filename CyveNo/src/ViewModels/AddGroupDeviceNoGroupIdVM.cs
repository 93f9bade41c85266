/*
 * Runs a device picker dialog with two left-hand trees and one right-hand list. One tree is filled
 * from CusDeviceMgr.GetAllOrganizationDevice and the other from GetAllOrganizationCusDevice. The
 * right-hand list, GroupData, is the caller's own collection. LoadExcute subscribes to EventMgr
 * and builds the tree roots; region and device-page events then rebuild a node's children on the
 * UI thread, and checkbox events keep each parent's full or partial mark in step through
 * class-wide check records. AddDeviceCommand_Excute copies checked device nodes from both trees
 * and queues them into GroupData up to 100 entries, while DelDeviceCommand_Excute and
 * ReChooselDeviceCommand_Excute take entries out again. A single flag, m_watingDeviceData, allows
 * one device page request at a time across both tabs, and UnLoadExcute removes every listener that
 * LoadExcute added.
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
using CyveNo.Models;
using CyveNo.Views;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.SaveData;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// One instance serves one dialog window. The constructor receives that window and the caller's
    /// GroupData, and the view binds to the command and collection properties below. The paging
    /// flag and the last dispatcher operation belong to this instance, while the checked-item
    /// records are static and belong to the class.
    /// </summary>
    public class AddGroupDeviceNoGroupIdVM : ViewModelBase
    {
        /// <summary>
        /// Static and shared across instances. AddDeviceCommand_Excute clears it before each
        /// collection pass, so it only holds the current selection.
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();

        /// <summary>
        /// Keyed by parent region id, with one entry per checked child device. An entry is removed
        /// as soon as its list becomes empty. It is static, so it is shared by both left trees and
        /// by every instance of this dialog.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// Keyed by the id of a checked group node in GroupData. Only ReChooselDeviceCommand_Excute
        /// clears it.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        /// <summary>
        /// Busy flag for the add and delete commands. Each command sets it to false before working.
        /// It goes back to true when there is nothing to do, or when the last queued change has
        /// run. It starts as true, so the dialog opens idle.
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
                this.OnPropertyChanged(() => IsLoadedData);
            }
        }

        /// <summary>
        /// Dialog title. It starts with the field's default text and is replaced in the constructor
        /// only when a non-blank titile is passed.
        /// </summary>
        public string MsgTitle
        {
            get
            {
                return _msgTitle;
            }

            set
            {
                _msgTitle = value;
                this.OnPropertyChanged(() => MsgTitle);
            }
        }

        public string AvailableCount
        {
            get
            {
                return _availableCount;
            }

            set
            {
                _availableCount = value;
                this.OnPropertyChanged(() => AvailableCount);
            }
        }

        /// <summary>
        /// Root nodes of the device-list tree. Besides direct sets, CallBackReginWithGroupDataList
        /// reassigns it with the value that BindReginWithGroupDataList returns, so every bound
        /// child region raises a change notification for the whole collection.
        /// </summary>
        public ObservableCollection<CameraItemVM> DeviceListCameraList
        {
            get { return m_DeviceListCameraList; }
            set
            {
                m_DeviceListCameraList = value;
                this.OnPropertyChanged(() => DeviceListCameraList);
            }
        }

        /// <summary>
        /// Root nodes of the cascade tree. InitCascadeListData fills it, and both
        /// InitCascadeListData and CallBackCusReginWithGroupDataList reassign it with the result of
        /// BindReginWithGroupDataList.
        /// </summary>
        public ObservableCollection<CameraItemVM> CascadeListCameraList
        {
            get { return m_CascadeListCameraList; }
            set
            {
                m_CascadeListCameraList = value;
                this.OnPropertyChanged(() => CascadeListCameraList);
            }
        }


        /// <summary>
        /// Right-hand list. addDevice places added devices at its top level with parentId
        /// "NoGroupId" and stops at 100 entries. DelDeviceCommand_Excute removes checked top-level
        /// devices from it.
        /// </summary>
        public ObservableCollection<CameraItemVM> GroupData
        {
            get
            {
                return _groupData;
            }

            set
            {
                _groupData = value;
                this.OnPropertyChanged(() => GroupData);
            }
        }

        /// <summary>
        /// Selected tab. The paging methods and CallBackLoadingDevices read 0 as the cascade tree
        /// and any other value as the device list. It keeps its default of 0 unless registerRole is
        /// neither 2 nor 4; in that case it is set to 1 and the cascade tab is collapsed.
        /// </summary>
        public int SelectTabIndex
        {
            get { return m_selectTabIndex; }
            set
            {
                m_selectTabIndex = value;
                this.OnPropertyChanged(() => SelectTabIndex);
            }
        }

        /// <summary>
        /// Holds only the last operation queued by either device-page callback, by addDevice or by
        /// DelDeviceCommand_Excute. The page loops read it right after queueing to detect an
        /// aborted add. The full set of operations they wait on is kept in their own local list,
        /// because another callback can overwrite this field meanwhile.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;

        /// <summary>
        /// Paging gate shared by both trees. MyOrgGetNextPage and MyDeviceGetNextPage set it, and
        /// the device-list and net-error callbacks clear it when given a string payload or a
        /// finished page. While it is true, every further page request on either tab is dropped.
        /// </summary>
        private bool m_watingDeviceData = false;

        private int m_selectTabIndex;

        #region========公共命令========
        public CommandBase AddDeviceCommand { get; set; }
        public CommandBase DelDeviceCommand { get; set; }
        public CommandBase ReChooseDeviceCommand { get; set; }
        public CommandBase DoneCommand { get; set; }

        public CommandBase LoadCommand { get; set; }

        public CommandBase UnloadCommand { get; set; }

        public CommandBase SelectedChangedCommand { get; set; }

        /// <summary>
        /// The dialog control, cast from the constructor argument. It is used to hide the cascade
        /// tab and, in DoneCommand_Excute, to close the dialog.
        /// </summary>
        private AddGroupDeviceNoGroupIdCtrl window { get; set; }
        
        private bool _isLoadedData = true;
        private string _msgTitle = "添加设备";
        private string _availableCount = "套餐剩余可用路数";

        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// Holds an empty collection only until the constructor replaces it with the caller's
        /// collection.
        /// </summary>
        ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();

        #endregion
        #region========构造函数========
        /// <summary>
        /// Because blank text is ignored, the default titile of "" keeps the field's title.
        /// Example: a user with registerRole 1 gets SelectTabIndex 1 and no cascade tab. A user
        /// with registerRole 4 keeps SelectTabIndex 0 and both tabs.
        /// </summary>
        public AddGroupDeviceNoGroupIdVM(object window, ObservableCollection<CameraItemVM> groupData, string titile = "")
        {
            // The window argument must be an AddGroupDeviceNoGroupIdCtrl; any other type throws
            // InvalidCastException here.
            this.window = (AddGroupDeviceNoGroupIdCtrl)window;
            if (!string.IsNullOrWhiteSpace(titile))
            {
                MsgTitle = titile;
            }
            //非级联用户，不展示级联树
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                SelectTabIndex = 1;
                this.window.CascadeTabItem.Visibility = Visibility.Collapsed;
            }


            // This is the caller's collection itself, not a copy. Adds, removals and clears made
            // in this dialog are seen by the caller.
            GroupData = groupData;
            // Only the commands are created here. No listener is registered and no tree is built
            // until LoadCommand runs.
            LoadCommand = new CommandBase(LoadExcute, null);
            UnloadCommand = new CommandBase(UnLoadExcute, null);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute, null);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute, null);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute, null);
            DoneCommand = new CommandBase(DoneCommand_Excute, null);

        }
        #endregion

        #region======区域命令执行方法========
        /// <summary>
        /// Listeners are added before the trees are rebuilt. The checkbox enable calls come last,
        /// so they reach the nodes that the two init methods have just created.
        /// </summary>
        private void LoadExcute(object obj)
        {
            // Every listener added here has a matching RemoveListener in UnLoadExcute. Keep the
            // two lists paired, or callbacks keep reaching this view-model after the dialog
            // unloads.
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);

            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);


            EventMgr.AddListener(EventId.NotifyMyGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyAddDeviceToRightGroupListChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.AddListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate, CallBackDeviceListCheckBoxUpdate);
            EventMgr.AddListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate, CallBackCascadeListCheckBoxUpdate);
            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
           
            // Both init methods clear their collection first, so each load rebuilds the trees from
            // the cache.
            InitDeviceListData();
            InitCascadeListData();

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
        }

       
        /// <summary>
        /// 控件卸载事件
        /// </summary>
        /// <param name="obj"></param>
        private void UnLoadExcute(object obj)
        {

            // Removes the same listeners that LoadExcute adds. CallBackLoadingDevices is removed
            // first here, while LoadExcute adds it last.
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);

            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);

            EventMgr.RemoveListener(EventId.NotifyMyGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceToRightGroupListChekBoxUpdate, CallBackRightCheckBoxUpdate);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate, CallBackDeviceListCheckBoxUpdate);
            EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate, CallBackCascadeListCheckBoxUpdate);

            // The enable flags are stored on the CameraItemVM nodes themselves. Because GroupData
            // is the caller's collection, its entries keep the disabled state after the dialog
            // unloads.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false);
        }

        /// <summary>
        /// 设备列表数据初始化
        /// </summary>
        private void InitDeviceListData()
        {
            //从缓存中加载组织树及设备数据
            Dictionary<string, OrganizationDeviceItem> organizationDeviceModelListDict = CusDeviceMgr.GetAllOrganizationDevice();

            // Each root is added with its checkbox disabled and collapsed. Duplicate ids are
            // skipped: if two cache entries build nodes with the same id, only the first in the
            // dictionary's enumeration order is kept.
            DeviceListCameraList.Clear();
            if (organizationDeviceModelListDict != null && organizationDeviceModelListDict.Count > 0)
            {
                foreach (var item in organizationDeviceModelListDict)
                {
                    OrganizationDeviceItem resData = item.Value;

                    // The TreeViewArea value tags the node as part of the left device list. Every
                    // node built for this tree carries the same tag, including the child regions
                    // in CallBackReginWithGroupDataList and the device rows in CallBackDeviceList.
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(resData, false, TreeViewArea.AddDeviceToLeftDeviceList);
                    cItem.IsCheckBoxEnable = false;
                    cItem.IsExpand = false;

                    if (DeviceListCameraList.Where(t => t.id == cItem.id).ToList().Count == 0)
                    {
                        DeviceListCameraList.Add(cItem);
                    }
 
                }
            }
             
        }

        /// <summary>
        /// Child regions of a device-list node arrive here. Existing nodes of types 1, 2 and 99 are
        /// replaced; device nodes (type 3) already under the node stay.
        /// </summary>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceModelWithGroup = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("下级节点数据回调", () =>
            {
                // If the node is not found, no children are removed. The child regions below are
                // still bound through BindReginWithGroupDataList, and the null-conditional
                // fallbacks leave them with the checkbox values that CreatRegionNode gave them.
                CameraItemVM m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceModelWithGroup);

                if (m_currentItem != null)
                {
                    //不移除图片设备节点
                    List<CameraItemVM> picNodes = new List<CameraItemVM>();
                    // Matches are collected first and removed afterwards, because removing from an
                    // ObservableCollection while enumerating it throws InvalidOperationException.
                    foreach (var item in m_currentItem.Children)
                    {
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            picNodes.Add(item);
                        }
                    }
                    foreach(var item in picNodes){
                        m_currentItem.Children.Remove(item);
                    }
                }
                if (organizationDeviceModelWithGroup.organizationDeviceModelListDict != null && organizationDeviceModelWithGroup.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> _ChildrenRegionList = new ObservableCollection<CameraItemVM>();
                    foreach (var item in organizationDeviceModelWithGroup.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem resData = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(resData, false, TreeViewArea.AddDeviceToLeftDeviceList);
                        // New child regions take their checkbox state and enable state from the
                        // parent node.
                        cItem.IsCheckBoxEnable = m_currentItem?.IsCheckBoxEnable ?? cItem.IsCheckBoxEnable;
                        cItem.IsChecked = m_currentItem?.IsChecked ?? cItem.IsChecked;

                        // Each child is collected for the statistics request and also bound into
                        // the tree. Since the bind result is assigned back to the property, a
                        // batch of 4 child regions raises 4 change notifications on
                        // DeviceListCameraList.
                        _ChildrenRegionList.Add(cItem);
                        //非叶子区域数量创建
                        DeviceListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(DeviceListCameraList, cItem);
                    }
                    // Statistics are requested once for the whole batch, with 0 as the second
                    // argument, after every child has been bound.
                    TreeDataManager.Instance().getRegionWithStatisticList(_ChildrenRegionList, 0);
                }
            });
        } 

        /// <summary>
        /// A string payload means the page failed; it carries the node id. Otherwise the payload is
        /// one page of devices. Step one finds the node and clears old rows on the first page only.
        /// Step two queues each row at ContextIdle, then finishes the placeholder.
        /// </summary>
        private void CallBackDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                //展示空视图和刷新按钮          
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    var newResData = pArgs as string;
                    CameraItemVM items = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, newResData);

                    //获取设备失败后移除加载图片
                    if (items != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(items.Children);
                    }

                });

                // The gate is released at once on the calling thread, before the queued removal of
                // the loading item has run. A new page request can therefore be accepted while
                // that removal is still pending.
                m_watingDeviceData = false;
                return;
            }

           
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            // The first delegate writes this variable and the second reads it. Passing the result
            // from step one to step two relies on AsyncExecuteContinueWith running them in that
            // order.
            CameraItemVM m_currentItem = null;

          
            // A new helper is made for each callback. It is used only in step one, where
            // RemoveDataOneByOne removes the children picked out by its IsContrainDeviceType test.
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
    
                // 分2个步骤
                AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空设备树数据", () =>
                {
                    // On the first page (NeedRefresh), the node is found from the organisation
                    // item itself. Later pages find it through the parentId of the first device in
                    // the page.
                    if (organizationDeviceItem.NeedRefresh)
                    {
                        m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                    }
                    else
                    {
                        m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);

                    }

                    // 在非第一次请求一页数据时候，不需要重置
                    if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                    // 分批移除旧数据行，过程分批回应用主线程，避免出现主线程卡顿的视觉效果
                    {             
                         treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType);
                    }
                    return true;
                }, () =>
                {
                    // Holds one entry per queued add. The wait loop below polls this list rather
                    // than m_DispatcherOperation, because other callbacks can overwrite that field
                    // meanwhile.
                    List<DispatcherOperation> operations = new List<DispatcherOperation>();
                    bool aborted = false;
                    // Without a target node nothing is queued, so the gate is released here and
                    // the devices of this page are dropped.
                    if (m_currentItem == null)
                    {
                        m_watingDeviceData = false;
                        return;
                    }
                    // 分批增加新数据行，过程分批回应用主线程，避免出现主线程卡顿的视觉效果
                    foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                    {
                        // Each device is queued as its own ContextIdle operation. A row takes the
                        // parent's IsChecked at the moment the operation runs, so a checked parent
                        // yields checked rows. Every row is enabled, whatever the parent's enable
                        // state.
                        m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                        {
                            bool isPlaying = SetIsPlaying(item);
                            CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                            cItem.IsChecked = m_currentItem.IsChecked;
                            cItem.IsCheckBoxEnable = true;
                            cItem.treeViewArea = TreeViewArea.AddDeviceToLeftDeviceList;
                            m_currentItem.Children.Add(cItem);
                        }, DispatcherPriority.ContextIdle);
                        if (m_DispatcherOperation != null)
                        {
                            operations.Add(m_DispatcherOperation);
                        }
                        // Once the dispatcher reports an aborted add, no further devices of this
                        // page are queued. Example: with 20 devices and the 5th aborted, devices 6
                        // to 20 are never queued, and the wait loop goes straight to the
                        // placeholder step.
                        if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            aborted = true;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }

                   //加载完数据后再显示去加载图片        
                    while(true)
                    {
                        // Unless an add is aborted, the polling thread waits for every queued add
                        // to run, fail or be aborted before it fixes the
                        // placeholder, so the "load more" item ends up after the new rows. For a
                        // page of 20 devices, it checks every 10 ms until all 20 have ended.
                        if (aborted || operations.All(operation => operation.Status != DispatcherOperationStatus.Pending && operation.Status != DispatcherOperationStatus.Executing))
                        {
                            // The parent is enabled again. If the page reports that more exists,
                            // SetLoadingLast is applied to the children; otherwise the loading
                            // item is removed. Example: a page with IsShowLoadMore true leaves a
                            // load-more row that MyDeviceGetNextPage accepts for the next page.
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

                            // The gate is released here, on the background thread, which can be
                            // before the Background-priority delegate above has run.
                            m_watingDeviceData = false;
                            break;
                        }
                        else
                        {
                            // The wait sleeps on the thread running step two, which leaves the UI
                            // thread free to run the queued adds.
                            Thread.Sleep(10);
                            continue;
                        }
                    }                   
                });

        }

        /// <summary>
        /// Puts the node's children into the load-again state and releases the paging gate.
        /// Non-string payloads are ignored and leave the gate as it is.
        /// </summary>
        private void CallBackDeviceListNetError(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    var newResData = pArgs as string;
                    CameraItemVM items = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, newResData);

                    if (items != null)
                    {
                        DeviceTreeFunction.LoadAgain(items.Children, false);
                    }
                });

                m_watingDeviceData = false;
                return;
            }
            
        }

        /// <summary>
        /// Cascade-tree counterpart of CallBackDeviceListNetError. It takes the same string payload
        /// and makes the same load-again call. It also releases the same gate, so a failure on this
        /// tab reopens paging on the other tab as well.
        /// </summary>
        private void CallBackDeviceListNetErrorForCus(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    var newResData = pArgs as string;
                    CameraItemVM items = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, newResData);

                    if (items != null)
                    {
                        DeviceTreeFunction.LoadAgain(items.Children, false);
                    }
                });

                m_watingDeviceData = false;
                return;
            }         
        }

        /// <summary>
        /// 设备树选择框选中事件
        /// </summary>
        /// <param name="pArgs"> CheckBoxParas 选中已显示的设备数据</param>
        private void CallBackDeviceListCheckBoxUpdate(object pArgs)
        {

            // A non-null payload must be a CheckBoxParas, because the direct cast throws
            // InvalidCastException for any other type. A treeViewType of 1 or 2 takes the group
            // path; every other value is handled as a device recorded under its parendId.
            if (pArgs == null)
            {
                return;
            }

            CheckBoxParas data = (CheckBoxParas)pArgs;

            if (data.isCheck)
            {             
                // Only children that are already present get checked. Device rows from pages
                // loaded later take the parent's IsChecked when CallBackDeviceList creates them.
                if (data.treeViewType == 1 || data.treeViewType == 2)
                {
                    CameraItemVM item;
                    // An empty entry is created under the group's own id; device entries are
                    // stored under their parent's id.
                    if (!m_LeftCheckedDic.ContainsKey(data.id))
                    {
                        List<CheckBoxParas> l_childCurrentChecked = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(data.id, l_childCurrentChecked);
                    }
                    //如果是点击父节点，则设置该节点下所有子节点
                    item = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, data.id);
                     
                    if (item != null && item.Children != null && item.Children.Count > 0)
                    {
                        foreach (var i in item.Children)
                        {
                            if (!i.IsChecked)
                            {
                                i.IsChecked = true;
                            }
                        }
                    }            
                }
                else
                {
                    // Device path. The record is kept by parent id, and the uncheck path below
                    // uses it to decide whether the parent still has recorded devices.
                    string parentId = data.parendId;

                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> l_childCurrentChecked = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, l_childCurrentChecked);
                    }

                    // Checking compares the CheckBoxParas object itself, while unchecking below
                    // compares by id.
                    if (!m_LeftCheckedDic[parentId].Contains(data))
                    {
                        m_LeftCheckedDic[parentId].Add(data);


                        CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parentId);

                        // The parent is looked up in the device-list tree only, by the device's
                        // parendId.
                        if (!pItem.IsChecked)
                        {
                            pItem.IsChildMultCheck = true;
                        }

                        // No unchecked children are left, so the parent becomes fully checked and
                        // loses its partial mark. Example: with 3 children, checking the third
                        // leaves 0 unchecked.
                        if (pItem.Children.Where(t => !t.IsChecked).Count() < 1)
                        {
                            if (pItem.IsChildMultCheck == true)
                            {
                                pItem.IsChildMultCheck = false;
                            }

                            if (!pItem.IsChecked)
                            {
                                pItem.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Unchecking a group clears only its children that are already loaded.
                // m_LeftCheckedDic is not changed here.
                if (data.treeViewType == 1 || data.treeViewType == 2)
                {
                    CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, data.id);

                    if (item == null)
                    {
                        return;
                    }

                    if (item.Children != null && item.Children.Count > 0)
                    {
                        foreach (var i in item.Children)
                        {
                            if (i.IsChecked)
                            {
                                i.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    // Only a device recorded under its parent id changes anything. An uncheck for
                    // a device that was never recorded leaves the parent's marks as they are.
                    string parentId = data.parendId;

                    if (m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        if (m_LeftCheckedDic[parentId].Select(t => t.id).ToList().Contains(data.id))
                        {
                            m_LeftCheckedDic[parentId].RemoveAll(t => t.id == data.id);

                            // Once the parent's last recorded device is removed, its entry goes
                            // away, and the branch below unchecks the parent.
                            if (m_LeftCheckedDic[parentId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parentId);
                            }

                            CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, data.parendId);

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

                            // The partial mark is recomputed from the tree itself. Example: 5
                            // children with 2 checked gives 2 < 5, so a checked parent shows as
                            // partial. With 0 checked, the parent is unchecked.
                            int checkedCount = pItem.Children.Where(t => t.IsChecked).Count();

                            if (checkedCount < 1)
                            {
                                pItem.IsChecked = false;
                            }
                            else
                            {
                                if (checkedCount < pItem.Children.Count && pItem.IsChecked)
                                {
                                    pItem.IsChildMultCheck = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// "jiankongRoot" is added first so it is the top node, and the loop below skips it so it
        /// appears once.
        /// </summary>
        private void InitCascadeListData()
        {
            //从缓存中加载组织树及设备数据
            Dictionary<string, OrganizationDeviceItem> organizationDeviceModelListDict = CusDeviceMgr.GetAllOrganizationCusDevice();
            // Cleared first, so each load rebuilds the cascade roots from the cache instead of
            // adding to the roots already shown.
            CascadeListCameraList.Clear();
            if (organizationDeviceModelListDict != null && organizationDeviceModelListDict.Count > 0)
            {
                if (organizationDeviceModelListDict.ContainsKey("jiankongRoot"))
                {

                    OrganizationDeviceItem resData = organizationDeviceModelListDict["jiankongRoot"];

                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(resData, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    cItem.IsCheckBoxEnable = false;
                    cItem.IsExpand = false;

                    CascadeListCameraList.Add(cItem);
                }
                // Every other cache entry, in the dictionary's enumeration order, goes through the
                // same steps: build the node, adjust the special type "6" roots, add it if it is
                // new, and then nest a copy for levels other than 1.
                foreach (var item in organizationDeviceModelListDict)
                {
                    if (item.Key == "jiankongRoot")
                        continue;

                    OrganizationDeviceItem resData = item.Value;

                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(resData, false, TreeViewArea.AddDeviceToLeftCascadeList);

                    // A type "6" root with no parent whose name differs from rootName is keyed by
                    // its display name, and its counts are zeroed. TreeViemItem_MouseDoubleClick
                    // recognises these roots by id equal to DisplayName.
                    if (cItem.treeType == "6" && cItem.parentId == null && resData.name != resData.rootName)
                    {
                        cItem.id = cItem.DisplayName;
                        cItem.regionCode = cItem.DisplayName;
                        cItem.realRegionCode = cItem.DisplayName;
                        cItem.OnLineCount = 0;
                        cItem.DeviceCount = 0;
                    }

                    cItem.IsCheckBoxEnable = false;


                    // A node whose display name is already present is not added again, and neither
                    // is one whose id is already present.
                    var v = CascadeListCameraList.FirstOrDefault(obj => obj.DisplayName == cItem.DisplayName);
                    if (v != null)
                    {
                        int index = CascadeListCameraList.IndexOf(v);
                        //VM中已有数据 
                    }
                    else
                    {
                        if (CascadeListCameraList.Where(t => t.id == cItem.id).ToList().Count == 0)
                        {
                            CascadeListCameraList.Add(cItem);
                        }
                    }


                    // For levels other than 1, a second node is built from the same data, with
                    // parentId set to the first node's id, and is bound beneath it.
                    // CallBackCusReginWithGroupDataList descends through these copies.
                    if (resData.level != 1)
                    {
                        CameraItemVM cItem2 = TreeDataManager.Instance().CreatRegionNode(resData, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        cItem2.DisplayName = resData.name;
                        cItem2.parentId = cItem.id;

                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, cItem2);
                    }
                }
            }

        }

        /// <summary>
        /// Cascade counterpart of CallBackReginWithGroupDataList, with several differences. It runs
        /// through AsyncExecuteAppUIInvoke. It creates the node under its parent when the node is
        /// missing. New child regions start collapsed and do not copy the parent's checkbox state.
        /// It requests both region statistics and online device counts for the new children.
        /// </summary>
        private void CallBackCusReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceModelWithGroup = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-同步加载下级业务树节点", () =>
            {
                CameraItemVM m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceModelWithGroup);

                if (m_currentItem != null)
                {
                    // InitCascadeListData nests a copy of a node under a node with the same id, so
                    // the copy's id equals its own parentId. This loop descends through such
                    // single copies so that new children land on the innermost one.
                    while (m_currentItem.Children.Count == 1 && m_currentItem.Children[0].id == m_currentItem.Children[0].parentId)
                    {
                        m_currentItem = m_currentItem.Children[0];
                    }
                    //不移除图片设备节点
                    List<CameraItemVM> picNodes = new List<CameraItemVM>();
                    foreach (var item in m_currentItem.Children)
                    {
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            picNodes.Add(item);
                        }
                    }
                    foreach (var item in picNodes)
                    {
                        m_currentItem.Children.Remove(item);
                    }
                }
                else
                {

                    // The node is not in the tree yet. Create it under the node found by parentId.
                    // If that parent is missing too, nothing in this callback is applied.
                    string parentId = organizationDeviceModelWithGroup.parentId;
                    CameraItemVM cItemParent = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                    if (cItemParent == null)
                    {
                        return;
                    }
                    while (cItemParent.Children.Count == 1 && cItemParent.Children[0].id == cItemParent.parentId)
                    {
                        cItemParent = cItemParent.Children[0];
                    }
                    // Only the missing node itself is created here. Its children are handled by
                    // the block below, which binds them through BindReginWithGroupDataList instead
                    // of adding them to this node directly.
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceModelWithGroup, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    cItem.IsExpand = false;
                    cItemParent.Children.Add(cItem);
                }
              
                if (organizationDeviceModelWithGroup.organizationDeviceModelListDict != null && organizationDeviceModelWithGroup.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> _ChildrenRegionList = new ObservableCollection<CameraItemVM>();

                    foreach (var item in organizationDeviceModelWithGroup.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem resData = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(resData, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        cItem.IsExpand = false;

                        _ChildrenRegionList.Add(cItem);
                        //非叶子区域数量创建
                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, cItem);
                    }
                    // Statistics for the new child regions are requested with the parent's
                    // regionType and realRegionCode.
                    TreeDataManager.Instance().requestRegionWithStatisticListNew(organizationDeviceModelWithGroup.regionType.ToString(), organizationDeviceModelWithGroup.realRegionCode, _ChildrenRegionList);
                    // Both requests receive the same batch of child nodes, so the statistics and
                    // the online counts fill in on the same nodes.
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount(organizationDeviceModelWithGroup.regionType.ToString(), organizationDeviceModelWithGroup.realRegionCode, _ChildrenRegionList);
                }
            });
        }

       

        /// <summary>
        /// Same two-step page load as CallBackDeviceList, run against the cascade tree, with rows
        /// tagged AddDeviceToLeftCascadeList. It shares m_watingDeviceData and
        /// m_DispatcherOperation with the device-list callback.
        /// </summary>
        private void CallBackCusDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    var newResData = pArgs as string;
                    CameraItemVM items = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, newResData);

                    if (items != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(items.Children);
                    }

                });

                m_watingDeviceData = false;
                return;
            }


            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            string id = organizationDeviceItem.id;

            CameraItemVM m_currentItem = null;


            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            // 分2个步骤
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空业务树数据", () =>
            {
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                }
                else
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);

                }

                // 在非第一次请求一页数据时候，不需要重置
                if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                // 分批移除旧数据行，过程分批回应用主线程，避免出现主线程卡顿的视觉效果
                {                    
                    treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType);
                }

                return true;
            }, () =>
            {
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                bool aborted = false;
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }

                // 分批增加新数据行，过程分批回应用主线程，避免出现主线程卡顿的视觉效果
                foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    
                   m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        bool isPlaying = SetIsPlaying(item);
                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                        cItem.IsChecked = m_currentItem.IsChecked;
                        cItem.IsCheckBoxEnable = true;
                        cItem.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;
                        m_currentItem.Children.Add(cItem);

                    }, DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                    }
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        aborted = true;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                //加载完数据后再显示去加载图片        
                while (true)
                {
                    if (aborted || operations.All(operation => operation.Status != DispatcherOperationStatus.Pending && operation.Status != DispatcherOperationStatus.Executing))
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

         
                        // Releasing the shared gate here also reopens paging on the device-list
                        // tab.
                        m_watingDeviceData = false;
                        break;

                    }
                    else
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                }
            });
           
        }

        /// <summary>
        /// 加载设备树的加载标识
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadingDevices(object pArgs)
        {
            // Marks a node's load-more row as loading while its next page is fetched. Null
            // payloads and search nodes are ignored.
            if (pArgs == null)
            {
                return;
            }
            OrganizationDeviceItem orgDeviceItem = pArgs as OrganizationDeviceItem;

            if (orgDeviceItem != null && orgDeviceItem.isSearchNode)
            {
                return;
            }

            CameraItemVM pItem;
            // The tree to search is chosen by the selected tab, not by the payload. Tab 0 searches
            // the cascade tree, and any other index searches the device list.
            if (SelectTabIndex == 0)
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, orgDeviceItem);
            }
            else
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, orgDeviceItem);
            }
            if (pItem == null)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () =>
            {
                // Only the first load-more child is changed, and nothing happens if there is none.
                // The row keeps IsShowLoadMore, so later calls still find it.
                var item = pItem.Children?.Where(t => t.IsShowLoadMore == true).FirstOrDefault();
                if (item != null)
                {
                    item.DisplayName = "加载中";
                    item.IsLoadingImgGif = true;
                }

            });
        }

        /// <summary>
        /// On the preview page, true when the device is in the playing set. On the playback page,
        /// true only for the current playback device. On any other page, or with no MyBase, it is
        /// false.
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
            }
            return isPlaying;
        }

        /// <summary>
        /// Same rules as CallBackDeviceListCheckBoxUpdate, applied to the cascade tree and sharing
        /// the same m_LeftCheckedDic.
        /// </summary>
        private void CallBackCascadeListCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            CheckBoxParas data = (CheckBoxParas)pArgs;

            if (data.isCheck)
            {
                if (data.treeViewType == 1 || data.treeViewType == 2)
                {
                    CameraItemVM item;
                    if (!m_LeftCheckedDic.ContainsKey(data.id))
                    {
                        List<CheckBoxParas> l_childCurrentChecked = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(data.id, l_childCurrentChecked);
                    }
                    //如果是点击父节点，则设置该节点下所有子节点
                    item = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, data.id);

                    if (item.Children != null && item.Children.Count > 0)
                    {
                        foreach (var i in item.Children)
                        {
                            if (!i.IsChecked)
                            {
                                i.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    string parentId = data.parendId;

                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> l_childCurrentChecked = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, l_childCurrentChecked);
                    }

                    if (!m_LeftCheckedDic[parentId].Contains(data))
                    {
                        m_LeftCheckedDic[parentId].Add(data);

                        CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);

                        // If the parent node is not found in the cascade tree, only the parent
                        // marks are skipped. The device stays recorded in m_LeftCheckedDic.
                        if (pItem == null)
                        {
                            return;
                        }

                        if (!pItem.IsChecked)
                        {
                            pItem.IsChildMultCheck = true;
                        }

                        if (pItem.Children.Where(t => !t.IsChecked).Count() < 1)
                        {
                            if (pItem.IsChildMultCheck == true)
                            {
                                pItem.IsChildMultCheck = false;
                            }

                            if (!pItem.IsChecked)
                            {
                                pItem.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else
            {
                if (data.treeViewType == 1 || data.treeViewType == 2)
                {
                    CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, data.id);

                    if (item == null)
                    {
                        return;
                    }

                    if (item.Children != null && item.Children.Count > 0)
                    {
                        foreach (var i in item.Children)
                        {
                            if (i.IsChecked)
                            {
                                i.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    string parentId = data.parendId;

                    if (m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        if (m_LeftCheckedDic[parentId].Select(t => t.id).ToList().Contains(data.id))
                        {
                            m_LeftCheckedDic[parentId].RemoveAll(t => t.id == data.id);

                            if (m_LeftCheckedDic[parentId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parentId);
                            }

                            CameraItemVM pItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, data.parendId);

                            // As on the check path, the record has already been removed by the
                            // time this return is reached.
                            if (pItem == null)
                            {
                                return;
                            }

                            if (m_LeftCheckedDic.ContainsKey(parentId) && m_LeftCheckedDic[parentId].Count > 0)
                            {
                                pItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                if (pItem?.IsChecked == true)
                                {
                                    pItem.IsChecked = false;
                                }
                                if(pItem != null)
                                {
                                    pItem.IsChildMultCheck = false;
                                }
                            }

                            int checkedCount = pItem.Children.Where(t => t.IsChecked).Count();

                            if (checkedCount < 1)
                            {
                                pItem.IsChecked = false;
                            }
                            else
                            {
                                if (checkedCount < pItem.Children.Count && pItem.IsChecked)
                                {
                                    pItem.IsChildMultCheck = true;
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 已选中数据(云广播分组中的数据，区分本地保存数据)
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            MyGroupItem organizationDeviceItem = pArgs as MyGroupItem;
     
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云广播分组-添加设备弹窗，我的分组设备列表数据加载", () =>
            {
                // Top-level GroupData ids must be unique for this lookup, because SingleOrDefault
                // throws InvalidOperationException when two entries match. If nothing matches, the
                // callback ends without changes.
                var currentParent = GroupData.Where(t => t.id == organizationDeviceItem.groupId).SingleOrDefault();
                if (currentParent == null)
                {
                    return;
                }
                // The group's children are rebuilt from the payload alone. A null or empty device
                // list leaves the group with no children.
                currentParent.Children.Clear();

                if (organizationDeviceItem.myGroupDeviceModelList != null && organizationDeviceItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.myGroupDeviceModelList)
                    {
                        // Group devices take the checkbox enable state of their group node.
                        CameraItemVM cItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, organizationDeviceItem.groupId, false, currentParent.IsCheckBoxEnable);

                        currentParent.Children.Add(cItem);
                    }

                }

                var count = currentParent.DeviceCount;
                var count2 = currentParent.Children.Count();

            });


        }

        /// <summary>
        /// 云广播分组下右边菜单分组设备树选择框选中事件
        /// </summary>
        /// <param name="pArgs"> CheckBoxParas 选中已显示的设备数据，设备树中取消选中，不会触发该事件</param>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            // Only check events on group or region nodes (treeViewType 1 or 2) have any effect.
            // Unchecks and device checks return without changes.
            if (pArgs == null)
            {
                return;
            }

            CheckBoxParas data = (CheckBoxParas)pArgs;

            if (data.isCheck)
            {
                // 点击为分组或者省节点的时候
                if (data.treeViewType == 1 || data.treeViewType == 2)
                {
                    CameraItemVM item;
                    // 如果m_RightCheckedDic不存在选择的选中节点
                    if (!m_RightCheckedDic.ContainsKey(data.id))
                    {
                        List<CheckBoxParas> l_childCurrentChecked = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(data.id, l_childCurrentChecked);
                    }
                    //如果是点击父节点，则设置该节点下所有子节点
                    item = GroupData.Where(t => t.id == data.id).FirstOrDefault();
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        foreach (var i in item.Children)
                        {
                            if (!i.IsChecked)
                            {
                                i.IsChecked = true;
                            }
                        }
                    }
                }

            }
        }


        #endregion
        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="obj"></param>
        private void AddDeviceCommand_Excute(object obj)
        {
            // Reset first, because the list is static and would otherwise still hold clones from
            // the previous add or another dialog.
            m_leftCheckedItem.Clear();

            IsLoadedData = false;
            // Cascade clones are gathered before device-list clones. Since addDevice keeps the
            // first clone of each id, a device checked in both trees is added from the cascade
            // tree. Example: id "A" checked in both trees gives one entry, taken from
            // CascadeListCameraList.
            GetCascadeListCheckedItem(CascadeListCameraList);

    
            GetDeviceListCheckedItem(DeviceListCameraList);
            // When nothing is checked, the busy flag is restored and GroupData is left untouched.
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                IsLoadedData = true;
                return;
            }

            List<CameraItemVM> TempSelectList = new List<CameraItemVM>();

            // Added entries get "NoGroupId" as their parentId and become top-level entries of
            // GroupData.
            addDevice(GroupData, "NoGroupId");
        }

        /// <summary>
        /// Filters m_leftCheckedItem against the target list and against itself, then queues one
        /// ContextIdle add for each remaining item. The counter i and the 100-entry cap decide when
        /// IsLoadedData goes back to true.
        /// </summary>
        private void addDevice(ObservableCollection<CameraItemVM> cameraItems, string parentId)
        { 
            List<CameraItemVM> newDataList = new List<CameraItemVM>();

            // Items are the Clone() results gathered from the left trees; the target area and
            // parentId are set on them, not on the tree nodes.
            foreach (CameraItemVM mItem in m_leftCheckedItem)
            {
                mItem.treeViewArea = TreeViewArea.AddDeviceToRightGroupList;
                mItem.parentId = parentId;

                // Devices already in the target list, compared by id, are skipped.
                if (!cameraItems.Select(t => t.id).Contains(mItem.id) && !newDataList.Any(t => t.id == mItem.id))
                {
                    newDataList.Add(mItem);
                }

            } 

            // Every checked device is already in the target, so nothing is queued and the busy
            // flag is restored here.
            if (newDataList == null || newDataList.Count < 1)
            {
                IsLoadedData = true;
                return;
            }


            // Shared by all the queued adds and changed only inside them on the UI thread, so it
            // counts only the adds that have actually run.
            int i = 0;

            foreach (CameraItemVM newData in newDataList)
            {
                // The id is checked again when the add is queued. The queued delegate itself adds
                // the item without testing the id again.
                if (!cameraItems.Select(t => t.id).Contains(newData.id))
                {
                    // Each add runs at ContextIdle, a priority below input and rendering, so the
                    // UI thread handles those between adds.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        // The cap is checked when each queued add runs, not when it is queued.
                        // With 98 entries and 5 new devices, two are added and the rest return
                        // here, which also restores IsLoadedData.
                        if (cameraItems.Count == 100)
                        {
                            IsLoadedData = true;
                            return;
                        }

                        cameraItems.Add(newData);
                        i++;
                        //新添加进来的数据是不是已经被选中，如果是已经被选中，那么就要保持被选中的状态
                        if (newData.IsChecked)
                        {
                            // The parameters mirror the new entry, with parendId set to the target
                            // parentId, so the right-side handler can look the entry up by its own
                            // id.
                            CheckBoxParas input = new CheckBoxParas();

                            input.id = newData.id;
                            input.treeNodeLevel = newData.TreeNodeLevel;
                            input.isCheck = newData.IsChecked;
                            input.parendId = parentId;
                            input.treeViewType = newData.TreeNodeType;

                            // The right-side handler acts only for treeViewType 1 or 2. A checked
                            // device (type 3) is therefore added with no further change, while a
                            // checked group also checks its loaded children.
                            CallBackRightCheckBoxUpdate(input);                          
                        }

                        // IsLoadedData returns to true only when every new item has been added or
                        // the cap is reached. Otherwise the busy state stays on.
                        if (i == newDataList.Count)
                        {
                            IsLoadedData = true;
                        }

                    }, DispatcherPriority.ContextIdle);
                }
            }
        }


        /// <summary>
        /// Removes checked devices (type 3) among the top-level entries of GroupData. Removals are
        /// queued at ContextIdle and matched by reference, and IsLoadedData returns once all
        /// matchCount removals have run.
        /// </summary>
        private void DelDeviceCommand_Excute(object obj)
        {
            // The busy flag is set first. It is restored at once when no entry matches, or
            // otherwise by the last queued removal.
            IsLoadedData = false;

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            int i = 0;
            // The total is counted before anything is queued, so the queued removals compare
            // against a fixed number. Example: 10 entries with 3 checked devices give 3, and
            // IsLoadedData returns to true after the third removal runs.
            int matchCount = GroupData.Count(t => t.TreeNodeType == 3 && t.IsChecked);
            if (matchCount < 1)
            {
                IsLoadedData = true;
                return;
            }

            // Walks from the last index to the first. item is declared inside the loop, so each
            // queued removal captures its own entry.
            for (int k = GroupData.Count; k > 0; k--)
            {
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
                    }, DispatcherPriority.ContextIdle);
                }
            }
        }

        /// <summary>
        /// 重新选择
        /// </summary>
        /// <param name="obj"></param>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // Resets the target list and its check record together, so no stale group ids remain
            // keyed after the entries are gone.
            m_RightCheckedDic.Clear();
            // Clears the caller's collection itself, so the caller sees an empty list too.
            GroupData.Clear();

            // 设置移入组的设备树复选框可选
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
        }



        /// <summary>
        /// 保存分组
        /// </summary>
        /// <param name="obj"></param>
        private void DoneCommand_Excute(object obj)
        {
             // Disables the checkboxes on all three trees before the window closes, so the entries
             // in GroupData reach the caller in the disabled state.
             List<string> deviceCodes = new List<string>();
             List<string> deviceNames = new List<string>();
             

            // 设置移入组的设备树复选框不可选
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false);

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);

            // The close is run on the UI thread through the application dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() => { window.Close(); }));


        }
        /// <summary>
        /// 级联组织下级设备树逐页获取数据
        /// </summary>
        /// <param name="SelectItem"></param>
        public void MyOrgGetNextPage(CameraItemVM SelectItem)
        {
            // Pager for the cascade tab. It does nothing while the device-list tab (index 1) is
            // selected.
            if (SelectTabIndex == 1)
            {
                return;
            }
            // 显示加载控件(加载更多)才能调用获取下一页
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            //加载数据且未拿到数据前不继续
            if (m_watingDeviceData)
            {
                return;
            }
            // The flag is set before the request goes out. It stays set until a device-page or
            // net-error callback releases it, and any load-more on either tab is ignored until
            // then.
            m_watingDeviceData = true;

            // The request is made through the load-more node itself, using its parentId and
            // TreeNodeLevel.
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        /// <summary>
        /// 本组织下设备树逐页获取数据
        /// </summary>
        /// <param name="SelectItem"></param>
        public void MyDeviceGetNextPage(CameraItemVM SelectItem)
        {
            // Pager for the device-list tab, mirroring MyOrgGetNextPage. It acts only while tab 1
            // is selected and uses the same gate.
            if (SelectTabIndex == 0)
            {
                return;
            }

            // 显示加载控件(加载更多)才能调用获取下一页
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            //加载数据且未拿到数据前不继续
            if (m_watingDeviceData)
            {
                return;
            }
            m_watingDeviceData = true;

            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        /// <summary>
        /// Recursively gathers clones of checked device nodes (type 3). It only descends into
        /// non-device nodes, so children of devices are never visited.
        /// </summary>
        private void GetDeviceListCheckedItem(ObservableCollection<CameraItemVM> cameraDeviceList)
        {
            // A null or empty collection ends this branch of the walk.
            if (cameraDeviceList == null || cameraDeviceList.Count() < 1)
            {
                return;
            }
            foreach (var i in cameraDeviceList)
            {
                // Every visited node is cloned, whether checked or not. The clone is what goes
                // into m_leftCheckedItem, so addDevice changes the clone's area and parentId and
                // never the tree node.
                CameraItemVM item = i.Clone() as CameraItemVM;


                //设备为第3层||TreeNodeType=3
                if (item.IsChecked && item.TreeNodeType == 3)
                {
                    // Here each fresh clone is compared with the clones gathered so far. addDevice
                    // then drops repeated ids by comparing ids, so a device gathered twice is
                    // added once.
                    if (!m_leftCheckedItem.Contains(item))
                    {
                        m_leftCheckedItem.Add(item);
                    }
                }

                // Recursion follows the original node's Children rather than the clone's.
                if (i.TreeNodeType != 3 && i.Children.Count() > 0)
                {
                    //如果不是设备，则继续往下递归查询设备数据
                    GetDeviceListCheckedItem(i.Children);
                }
            }
        }

        /// <summary>
        /// Same walk as GetDeviceListCheckedItem, run over the cascade tree and adding to the same
        /// static list, so the order of the calls sets the order of m_leftCheckedItem.
        /// </summary>
        private void GetCascadeListCheckedItem(ObservableCollection<CameraItemVM> cameraCascadeList)
        {
            if (cameraCascadeList == null || cameraCascadeList.Count() < 1)
            {
                return;
            }
            foreach (var i in cameraCascadeList)
            {
                CameraItemVM item = i.Clone() as CameraItemVM;

                //设备为第3层||TreeNodeType=3
                if (item.IsChecked && item.TreeNodeType == 3)
                {
                    if (!m_leftCheckedItem.Contains(item))
                    {
                        m_leftCheckedItem.Add(item);
                    }
                }

                if (i.TreeNodeType != 3 && i.Children.Count() > 0)
                {
                    //如果不是设备，则继续往下递归查询设备数据
                    GetCascadeListCheckedItem(i.Children);
                }
            }
        }

        /// <summary>
        /// 目錄節點 雙擊事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // The sender must be a TreeView. For any other sender the as cast gives null, and
            // reading SelectedValue throws NullReferenceException. A selection that is not a
            // CameraItemVM ends the handler.
            CameraItemVM SelectedValue = (sender as TreeView).SelectedValue as CameraItemVM;
            if (SelectedValue == null)
            {
                return;
            }

            // Node types 99 and 100 are ignored on double click, and so are device nodes (type 3)
            // below.
            if (SelectedValue.TreeNodeType == 99
                || SelectedValue.TreeNodeType == 100)
            {
                return;
            }
            //设备节点
            if (SelectedValue.TreeNodeType != 3)
            {
                #region 业务树根节点屏蔽折叠/展开功能
                // For these roots the expand call receives the node's isSearchInfo. Every other
                // non-device node receives true.
                if (SelectedValue.parentId == null && SelectedValue.treeType == "6" && SelectedValue.id == SelectedValue.DisplayName)
                {
                    SelectedValue.TreeViemItemExpanded(SelectedValue.isSearchInfo);
                    return;
                }
                #endregion
                SelectedValue.TreeViemItemExpanded(true);
            }
        }


        /// <summary>
        /// 目錄節點 雙擊事件
        /// </summary>
        public void MyGroupItem_MouseDoubleClick()
        {

            // Needs at least one entry in GroupData, because indexing an empty collection throws
            // ArgumentOutOfRangeException.
            CameraItemVM SelectedValue = GroupData[0];
            // Always acts on the first GroupData entry, whichever entry was clicked, and ends if
            // that entry is null.
            if (SelectedValue == null)
            {
                return;
            }

            if (SelectedValue.TreeNodeType == 99
                || SelectedValue.TreeNodeType == 100)
            {
                return;
            }
            //设备节点
            if (SelectedValue.TreeNodeType != 3)
            {
                // Unlike TreeViemItem_MouseDoubleClick, this also sets IsExpand before calling
                // TreeViemItemExpanded(true).
                SelectedValue.IsExpand = true;
                SelectedValue.TreeViemItemExpanded(true);
            }
        }

        /// <summary>
        /// Lets the user move the dialog by dragging: WPF's DragMove moves the window while the
        /// left button stays down.
        /// </summary>
        public void DockPanel_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // Dragging starts only while the left button is down, and the sender must be a
                // Rectangle inside a window.
                Window.GetWindow(sender as System.Windows.Shapes.Rectangle).DragMove();
            }
        }
    }
}
