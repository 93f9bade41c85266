/*
 * Builds a dialog that copies checked devices from two left-hand trees (a device tree and a
 * business tree, both seeded from CusDeviceMgr organization data) into the GroupData list on the
 * right, with "NoGroupId" as the parent id. Child nodes arrive later through EventMgr callbacks,
 * which LoadCommand registers and UnloadCommand removes; each tree's children are filled in
 * dispatcher-queued steps. Checkbox state is kept consistent between parents and children through
 * static dictionaries keyed by parent id, shared by every instance of the class. Add and delete
 * set IsLoadedData to false and set it back to true when their last queued step runs. A single
 * flag, m_watingDeviceData, limits both trees to one outstanding next-page request at a time.
 */
#region using

using IModelDataHandle.RequestModel;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using DrareTra;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.Views;
using static CyveNo.Device.CusDeviceMgr;
using static CyveNo.Device.DeviceMgr;
using static CyveNo.Device.MyGroupMgr;
#endregion

/**
* 1.完成添加设备到分组
*/
namespace CyveNo.ViewModels
{
    /// <summary>
    /// Every bindable property below writes its backing field and then raises OnPropertyChanged
    /// with a lambda naming the property, so the setters notify even when the new value equals the
    /// old one.
    /// </summary>
    public class AddGroupDeviceNoGroupIdVM : ViewModelBase
    {
        #region 界面变量

        /// <summary>
        /// Starts true; AddDeviceCommand and DelDeviceCommand set it to false while they queue work
        /// and back to true either when there is nothing to do or when the last queued step
        /// finishes.
        /// </summary>
        public bool IsLoadedData
        {
            get {  return _isLoadedData; } 
            set {  _isLoadedData = value; OnPropertyChanged(() => IsLoadedData); }
        }

        public string MsgTitle
        {
            get { return _msgTitle; }
            // The constructor only assigns this when the title argument is not blank, so a blank
            // title keeps the field's default text.
            set { _msgTitle = value; OnPropertyChanged(() => MsgTitle); }
        }

        public string AvailableCount
        {
            get { return _availableCount; }
            // Nothing in this class writes this after the field initializer, so it keeps its
            // initial text.
            set { _availableCount = value; OnPropertyChanged(() => AvailableCount); }
        }

        // 设备管理弹窗中左侧 设备树的数据列表
        public ObservableCollection<CameraItemVM> DeviceListCameraList
        {
            get { return m_DeviceListCameraList; }
            // CallBackReginWithGroupDataList reassigns this from BindReginWithGroupDataList once
            // per child node, and each assignment raises a change notification for the bound tree.
            set { m_DeviceListCameraList = value; OnPropertyChanged(() => DeviceListCameraList); }
        }


        // 业务管理弹窗中 左侧业务树的数据列表
        public ObservableCollection<CameraItemVM> CascadeListCameraList
        {
            get { return m_CascadeListCameraList; }
            // CallBackCusReginWithGroupDataList reassigns this once per child node through
            // BindReginWithGroupDataList, which raises a notification each time, as on the device
            // list.
            set { m_CascadeListCameraList = value; OnPropertyChanged(() => CascadeListCameraList); }
        }

        /// <summary>
        /// The right-hand list is the collection the caller passes in, not a copy, so adds,
        /// removals and ReChooseDevice's Clear are visible to the caller through its own reference.
        /// </summary>
        public ObservableCollection<CameraItemVM> GroupData
        {
            get { return _groupData; }
            set { _groupData = value; OnPropertyChanged(() => GroupData); }
        }

        /// <summary>
        /// CallBackLoadingDevices and both GetNextPage methods read this to decide which left tree
        /// responds. The constructor forces it to 1 for users whose role hides the business tab.
        /// </summary>
        public int SelectTabIndex
        {
            get { return m_selectTabIndex; }
            set { m_selectTabIndex = value; OnPropertyChanged(() => SelectTabIndex); }
        }

        #endregion

        #region 命令

        /// <summary>
        /// All handlers are wired in the constructor and ignore the command parameter they receive.
        /// </summary>
        public CommandBase AddDeviceCommand { get; set; }
   

        public CommandBase DelDeviceCommand { get; set; }

        public CommandBase ReChooseDeviceCommand { get; set; }


        public CommandBase DoneCommand { get; set; }

        public CommandBase LoadCommand { get; set; }

        public CommandBase UnloadCommand { get; set; }

        public CommandBase SelectedChangedCommand { get; set; }

        #endregion

        #region 属性
        /// <summary>
        /// Set by the constructor's cast; it is used to hide the business tab item and to close the
        /// dialog in DoneCommand.
        /// </summary>
        private CyveNo.Views.AddGroupDeviceNoGroupIdCtrl window { get; set; }

        /// <summary>
        /// Static, so one list is shared by every instance. AddDeviceCommand_Excute clears it and
        /// then refills it from both left trees before addDevice reads it.
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();

        // 左侧树节点,因想要支持整个层级的节点checkbox实时更新,则需要有记录当前checked的节点
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        // 右侧树节点,因想要支持整个层级的节点checkbox实时更新,则需要有记录当前checked的节点
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        #endregion

        #region 变量

        /// <summary>
        /// Holds the most recently queued dispatcher operation from any loop in this class; the
        /// device-list loops test it for Aborted to stop queuing further nodes.
        /// </summary>
        DispatcherOperation m_DispatcherOperation;

        private Boolean _isLoadedData = true;

        private string _msgTitle = "添加设备";

        private string _availableCount = "套餐剩余可用路数";
        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();

        // 当前正在请求网络的树节点，当前页获取完毕后才可以请求下一页数据
        bool m_watingDeviceData = false;

        // 当前使用哪个TabItem:0 业务树  1 设备树
        int m_selectTabIndex;

        private ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();
        #endregion
        /// <summary>
        /// The window argument must be an AddGroupDeviceNoGroupIdCtrl, because the cast throws
        /// InvalidCastException for any other type. The constructor only wires state and commands;
        /// no data is loaded and no listener is registered until LoadCommand runs.
        /// </summary>
        public AddGroupDeviceNoGroupIdVM(object window, ObservableCollection<CameraItemVM> groupData, string titile = "") 
        {
            this.window = (CyveNo.Views.AddGroupDeviceNoGroupIdCtrl)window
;
            if (!string.IsNullOrWhiteSpace(titile))
            {
                MsgTitle = titile;
            }

            // For any registerRole other than 2 or 4, the device tab (index 1) is selected and the
            // business tab item is collapsed. LoadExcute still builds the business tree, but the
            // user cannot reach its tab.
            if ((LoginUserModel.registerRole != 2) && (LoginUserModel.registerRole != 4))
            {
                SelectTabIndex = 1;
                this.window.CascadeTabItem.Visibility = Visibility.Collapsed;
            } 

            GroupData = groupData;

            LoadCommand = new CommandBase(LoadExcute);
            UnloadCommand = new CommandBase(UnLoadExcute);

            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute);
            DoneCommand = new CommandBase(DoneCommand_Excute);


        }

        /// <summary>
        /// Registers eleven EventMgr listeners, and each one has a matching RemoveListener in
        /// UnLoadExcute; a listener added here without a matching removal there stays registered
        /// after unload. Callbacks raised before this runs are not received, so the root lists are
        /// built only after the listeners are in place.
        /// </summary>
        private void LoadExcute(object obj)
        {
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList,
                CallBackReginWithGroupDataList);
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyGetDeviceListForList,
                  CallBackDeviceList);

            DrareTra.Event.EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList,
               CallBackDeviceListNetError);


            DrareTra.Event.EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus,
              CallBackCusReginWithGroupDataList);
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyGetDeviceListForCus,
                  CallBackCusDeviceList);
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus,
               CallBackDeviceListNetErrorForCus);


            DrareTra.Event.EventMgr.AddListener(EventId.NotifyMyGroupDeviceDataToCtl,
           CallBackLoadMyGroupDeviceData);



            DrareTra.Event.EventMgr.AddListener(EventId.NotifyAddDeviceToRightGroupListChekBoxUpdate,
              CallBackRightCheckBoxUpdate);

            DrareTra.Event.EventMgr.AddListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate,
               CallBackDeviceListCheckBoxUpdate);

            DrareTra.Event.EventMgr.AddListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate,
              CallBackCascadeListCheckBoxUpdate);

            DrareTra.Event.EventMgr.AddListener(EventId.NotifyLoadingDevices,
              CallBackLoadingDevices);

            // Both builders create root nodes with IsCheckBoxEnable false, and the calls below
            // then pass each list to SetDeviceTreeCheckBoxEnable with true; the left trees also
            // get the extra "3" argument, the right list does not.
            InitDeviceListData();
            InitCascadeListData();

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, true, "3");
        }
        /// <summary>
        /// Removes the same eleven listeners that LoadExcute added, then calls
        /// SetDeviceTreeCheckBoxEnable with false on all three lists, this time with no extra
        /// argument for the left trees.
        /// </summary>
        private void UnLoadExcute(object obj)
        {
            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyLoadingDevices,
             CallBackLoadingDevices);

            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList,
                CallBackReginWithGroupDataList);
            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList,
                 CallBackDeviceList);

            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceList,
               CallBackDeviceListNetError);


            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus,
              CallBackCusReginWithGroupDataList);
            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus,
                  CallBackCusDeviceList);
            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus,
               CallBackDeviceListNetErrorForCus);

            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyMyGroupDeviceDataToCtl,
           CallBackLoadMyGroupDeviceData);

            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyAddDeviceToRightGroupListChekBoxUpdate,
            CallBackRightCheckBoxUpdate);

            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftDeviceListChekBoxUpdate,
               CallBackDeviceListCheckBoxUpdate);  

            DrareTra.Event.EventMgr.RemoveListener(EventId.NotifyAddDeviceToLeftCascadeListChekBoxUpdate,
              CallBackCascadeListCheckBoxUpdate);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false);
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false);
        }

        #region 设备管理箧窗-左侧列表数据 初始化 回调处理 点击事件
        /// <summary>
        /// 初始化设备列表左侧列表数据
        /// </summary>
        private void InitDeviceListData()
        {

            Dictionary<string, OrganizationDeviceItem> dict = CusDeviceMgr.GetAllOrganizationDevice();
            // Clearing first means that running LoadCommand again replaces the roots instead of
            // appending a second set, but any children loaded under the old roots are dropped with
            // them.
            DeviceListCameraList.Clear();
            if (dict != null && dict.Count > 0)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> temp in dict)
                {
                    OrganizationDeviceItem organizationItem = temp.Value;
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationItem, false, TreeViewArea.AddDeviceToLeftDeviceList);
                    cItem.IsCheckBoxEnable = false;
                    cItem.IsExpand = false;

                    // The list was just cleared, so a match here can only come from two dictionary
                    // entries that produce the same node id; for example, two organizations both
                    // yielding id "A" add only the first node.
                    bool isNeedReAdd = (DeviceListCameraList.Where(t => t.id == cItem.id).ToList()).Count == 0;// 无需重新添加或者添加后变更引起更新
                    if (isNeedReAdd)
                    {
                        DeviceListCameraList.Add(cItem);
                    }
                }
            }
        }

        /// <summary>
        ///  获取完反馈数据后，将内容显示到树节点
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("下级节点数据回调",
                () =>
                {
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                    if (currentItem != null)
                    {
                        // Removals are collected first and applied in a second loop, because
                        // removing from Children while a foreach enumerates it would throw
                        // InvalidOperationException.
                        List<CameraItemVM> removeList = new List<CameraItemVM>();
                        foreach (CameraItemVM t in currentItem.Children)
                        {
                            if ((t.TreeNodeType == TreeNodeType.Organization) ||
                                (t.TreeNodeType == TreeNodeType.Region) ||
                                (t.TreeNodeType == TreeNodeType.LoadMore))
                            {
                                removeList.Add(t);
                            }
                        }

                        foreach (CameraItemVM t in removeList)
                        {
                            currentItem.Children.Remove(t);
                        }
                    }


                    if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                    {
                        ObservableCollection<CameraItemVM> regionChildList = new ObservableCollection<CameraItemVM>();

                        foreach (KeyValuePair<string, OrganizationDeviceItem> temp in organizationDeviceItem.organizationDeviceModelListDict)
                        {
                            OrganizationDeviceItem organDevItem = temp.Value;
                            CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organDevItem, false, TreeViewArea.AddDeviceToLeftDeviceList);
                            // Inheriting the parent's state keeps a checked region's newly loaded
                            // sub-regions checked as well, so the parent and its children agree.
                            cItem.IsCheckBoxEnable = currentItem != null && currentItem.IsCheckBoxEnable;
                            cItem.IsChecked = currentItem != null && currentItem.IsChecked;
                            regionChildList.Add(cItem);

                            // Each child is bound on its own, and the returned collection is
                            // written back through the property, which raises one notification per
                            // child.
                            DeviceListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(DeviceListCameraList, cItem);
                        }

                        //  开始统计该组织下，组织和设备台数
                        TreeDataManager.Instance().getRegionWithStatisticList(regionChildList);

                    }
                });
        }


        /// <summary>
        /// /// 获取完设备列表反馈数据后，将内容显示到树节点
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调",
                     () =>
                     {
                         string parentId = pArgs.ToString();
                         CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parentId);
                         if (currentItem != null)
                         {
                             DeviceTreeFunction.RemoveLoadingItem(currentItem.Children);
                         }
                     });

                // The flag is cleared at once, not inside the queued UI work, so another page can
                // be requested even before the placeholder is actually removed.
                m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            CameraItemVM m_currentItem = null;

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            // m_currentItem is shared by both delegates: the first one assigns it and the second
            // one reads it, so the second must not run before the first.
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空设备树数据",
                   () =>
                   {
                       if (organizationDeviceItem.NeedRefresh)
                       {
                            // 如果是刷新，那么直接加载到对应的父节点下，父是此节点的父节点
                            m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                       }
                       else
                       {
                            // 不是刷新，就直接加载到父节点下，等待上个步骤移除完成后，父节点的子设备列表晕空
                            m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                       }

                       if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                       {
                           // Only a refresh empties the node. A plain next page keeps the existing
                           // children and appends the new devices after them.
                           treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false); // 逐步清空子节点
                       }
                       return true;
                   },
                   () =>
                   {
                       // If no node matches, the flag is cleared and the page is dropped without
                       // adding anything.
                       if (m_currentItem == null)
                       {
                           m_watingDeviceData = false;
                           return;
                       }
                       int i = 0;
                       DispatcherOperation lastOperation = null;
                       foreach (CyveNo.Device.DeviceItem item in organizationDeviceItem.deviceModelList)
                       {
                           // Each device becomes its own ContextIdle operation, so the UI can
                           // process input between nodes; a page of 20 devices queues 20
                           // operations. Each new node copies the parent's IsChecked at the moment
                           // its operation runs, so devices loaded under a checked parent appear
                           // checked.
                           m_DispatcherOperation = lastOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据",
                           () =>
                           {
                               bool isPlaying = SetIsPlaying(item);
                               CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                               cItem.IsChecked = m_currentItem.IsChecked;
                               cItem.IsCheckBoxEnable = true;
                               cItem.treeViewArea = TreeViewArea.AddDeviceToLeftDeviceList;

                               m_currentItem.Children.Add(cItem);
                               i++;
                           }, DispatcherPriority.ContextIdle);

                           // The status is tested right after queuing; once an operation reports
                           // Aborted, the loop stops and the remaining devices in the page are
                           // never queued.
                           if (m_DispatcherOperation != null &&
                               m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                           {
                               break;
                           }
                       }

                       // 循环做完了数据，主线程失去了继续异步,才会到这一步。进入循环判断IsCheckBoxEnable
                       if (lastOperation != null)
                       {
                           // In WPF, Background priority runs ahead of ContextIdle. Without this
                           // wait, the finishing step queued below could run before the device
                           // nodes were added, and the load-more item would not end up last. The
                           // wait blocks this background continuation, not the UI thread.
                           lastOperation.Wait();
                       }

                       // Re-enables the parent checkbox and uses the page's IsShowLoadMore to
                       // either move a load-more item to the end or remove the loading
                       // placeholder.
                       AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke(
                           "获取设备列表数据回调",
                           () =>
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
                           },
                               DispatcherPriority.Background);
                       // This runs after the finishing step has been queued, not after it
                       // completes, so a next-page request can start while that step is still
                       // pending.
                       m_watingDeviceData = false;
                   });
        }

        /// <summary>
        /// 获取网络错误的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetError(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调",
                     () =>
                     {
                         string parentId = pArgs.ToString();
                         CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parentId);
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
        /// The same handling as CallBackDeviceListNetError, applied to the business tree.
        /// </summary>
        private void CallBackDeviceListNetErrorForCus(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调",
                     () =>
                     {
                         string parentId = pArgs.ToString();
                         CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                         if (currentItem != null)
                         {
                             DeviceTreeFunction.LoadAgain(currentItem.Children, false);
                         }
                     });

                m_watingDeviceData = false;
                return;
            }
        }

        // 添加设备到分组 左侧的checkbox更新
        private void CallBackDeviceListCheckBoxUpdate(object pArgs)
        {
            // Keeps parent and child checkboxes of the device tree consistent. Checking an
            // organization or region checks all of its children. Checking a device records it
            // under its parent id and marks the parent as partly checked until no child is left
            // unchecked, at which point the parent itself becomes checked. For example, with three
            // device children, checking two leaves the parent partial (two, then one unchecked)
            // and checking the third checks it. Unchecking reverses these steps.
            if (pArgs == null)
            {
                return;
            }

            // This is a direct cast, so the payload must be a CheckBoxParas; any other type throws
            // InvalidCastException instead of being skipped.
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;
            if (checkBoxParas.isCheck)
            {
                if ((checkBoxParas.treeViewType == TreeNodeType.Organization) || (checkBoxParas.treeViewType == TreeNodeType.Region))
                {
                    // An entry keyed by the region's own id is created here, while device entries
                    // are keyed by their parent id, so one dictionary holds both kinds of key.
                    if (!m_LeftCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> tempLiset = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(checkBoxParas.id, tempLiset);
                    }


                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.id);
                    if (currentItem != null)
                    {
                        // 处理所有的子级的checkbox
                        if ((currentItem.Children != null) && (currentItem.Children.Count > 0))
                        {
                            foreach (CameraItemVM item in currentItem.Children)
                            {
                                // Only unchecked children are set, so children that are already
                                // checked are left alone.
                                if (!item.IsChecked)
                                {
                                    item.IsChecked = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 获取父节点ID并判断当前父节点的m_leftCheckedDic是否有父节点的字典
                    string parentId = checkBoxParas.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> tempLiset = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, tempLiset);
                    }

                    // This test uses CheckBoxParas equality, while the uncheck branch below
                    // matches entries by id only.
                    if (!m_LeftCheckedDic[parentId].Contains(checkBoxParas))
                    {
                        m_LeftCheckedDic[parentId].Add(checkBoxParas);


                        // 判断子集是否都勾选了（当子集都勾选了则子集的父级需要打钩，否则只能做中间对号）
                        CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parentId);

                        // 子节点只能做不全选，至于全选，是用户勾选的
                        if (!currentItem.IsChecked)
                        {
                            currentItem.IsChildMultCheck = true;
                        }


                        // Counts every child, whatever its node type; any unchecked child,
                        // including a non-device one, keeps the parent from being checked.
                        int unCheckedCount = currentItem.Children.Where(t => t.IsChecked == false).Count();
                        if (unCheckedCount < 1)
                        {
                            // 子集全选了
                            if (currentItem.IsChildMultCheck)
                            {
                                currentItem.IsChildMultCheck = false;
                            }

                            if (!currentItem.IsChecked)
                            {
                                currentItem.IsChecked = true;
                            }
                        }
                    }
                }

            }
            else
            {
                if ((checkBoxParas.treeViewType == TreeNodeType.Organization) || (checkBoxParas.treeViewType == TreeNodeType.Region))
                {
                    // Unchecking an organization or region only clears its checked children; the
                    // dictionary entry keyed by its own id is left in place.
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.id);

                    if (currentItem == null)
                    {
                        return;
                    }
                    if ((currentItem.Children != null) && (currentItem.Children.Count > 0))
                    {
                        foreach (CameraItemVM item in currentItem.Children)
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
                    // Removes every entry with this device's id from the parent's list and drops
                    // the list when it becomes empty, so ContainsKey means at least one child is
                    // still recorded as checked. The parent is then set to partial or fully
                    // unchecked. For example, a checked parent with three checked children that
                    // loses one keeps two entries, stays partial, and the recount gives 2 of 3, so
                    // it remains partial.
                    string parentId = checkBoxParas.parendId;
                    if (m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        if ((m_LeftCheckedDic[parentId].Select(t => t.id)).ToList().Contains(checkBoxParas.id))
                        {
                            m_LeftCheckedDic[parentId].RemoveAll(t => t.id == checkBoxParas.id);

                            if (m_LeftCheckedDic[parentId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parentId);
                            }

                            CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, checkBoxParas.parendId);
                            if ((m_LeftCheckedDic.ContainsKey(parentId)) && (m_LeftCheckedDic[parentId].Count > 0))
                            {
                                // 只要有一个子级存在checked，则父节点的多选符号是true，否则就是false:不管父节点打钩没有
                                currentItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                // 当子级不存在选择的节点时，且父级先前勾选了，遂将父级的勾选去掉。当子集都不选择时，不需要多选符号
                                if (currentItem.IsChecked)
                                {
                                    currentItem.IsChecked = false;
                                }

                                currentItem.IsChildMultCheck = false;
                            }

                            // This recount reads the children's actual IsChecked values rather
                            // than the dictionary, so the final parent state follows what the tree
                            // shows.
                            int CheckCount = currentItem.Children.Where(t => t.IsChecked == true).Count();
                            if (CheckCount < 1)
                            {
                                currentItem.IsChecked = false;
                            }
                            else
                            {
                                if ((CheckCount < currentItem.Children.Count) && currentItem.IsChecked)
                                {
                                    currentItem.IsChildMultCheck = true;
                                }
                            }

                        }
                    }



                }
            }
        }
        #endregion

        #region 业务管理箧窗-左侧列表数据 初始化 回调处理 点击事件

        /// <summary>
        /// 初始化设备列表左业务列表据
        /// </summary>
        private void InitCascadeListData()
        {

            Dictionary<string, OrganizationDeviceItem> dict = CusDeviceMgr.GetAllOrganizationCusDevice();
            CascadeListCameraList.Clear();
            if (dict != null && dict.Count > 0)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> temp in dict)
                {
                    OrganizationDeviceItem organizationItem = temp.Value;
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    cItem.IsCheckBoxEnable = false;
                    cItem.IsExpand = false;

                    bool isNeedReAdd = (CascadeListCameraList.Where(t => t.id == cItem.id).ToList()).Count == 0;// 无需重新添加或者添加后变更引起更新
                    if (isNeedReAdd)
                    {
                        CascadeListCameraList.Add(cItem);
                    }
                }
            }
        }

        /// <summary>
        /// Differs from the device-tree version in three ways. It runs through
        /// AsyncExecuteAppUIInvoke instead of the task helper. When the node is not yet in the
        /// tree, it creates the node under its parent. New children only get IsExpand set to false
        /// and do not inherit the parent's check state.
        /// </summary>
        private void CallBackCusReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-同步加载下级业务树节点",
                () =>
                {
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);

                    if (currentItem != null)
                    {
                        List<CameraItemVM> removeList = new List<CameraItemVM>();
                        foreach (CameraItemVM t in currentItem.Children)
                        {
                            if ((t.TreeNodeType == TreeNodeType.Organization) ||
                                (t.TreeNodeType == TreeNodeType.Region) ||
                                (t.TreeNodeType == TreeNodeType.LoadMore))
                            {
                                removeList.Add(t);
                            }
                        }

                        foreach (CameraItemVM t in removeList)
                        {
                            currentItem.Children.Remove(t);
                        }

                    }
                    else
                    {
                        // 二级分组时，currentItem为null,需要新增组织节点
                        string parentId = organizationDeviceItem.parentId;
                        // If the parent is also missing, the lambda returns here, and the
                        // sub-organizations and statistics below are skipped as well.
                        CameraItemVM parentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                        if (parentItem == null)
                        {
                            return;
                        }
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        cItem.IsExpand = false;
                        parentItem.Children.Add(cItem);
                    }

                    if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                    {
                        ObservableCollection<CameraItemVM> regionChildList = new ObservableCollection<CameraItemVM>();

                        foreach (KeyValuePair<string, OrganizationDeviceItem> temp in organizationDeviceItem.organizationDeviceModelListDict)
                        {
                            OrganizationDeviceItem organDevItem = temp.Value;
                            CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organDevItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                            cItem.IsExpand = false;
                            regionChildList.Add(cItem);

                            CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, cItem);
                        }

                        // 业务列表需要统计
                        // 开始统计该组织下，组织和设备台数
                        TreeDataManager.Instance().requestRegionWithStatisticListNew("2", organizationDeviceItem.realRegionCode, regionChildList);

                        // 开始统计该组织下，在线设备数
                        TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", organizationDeviceItem.realRegionCode, regionChildList);

                    }
                });
        }


        /// <summary>
        ///  获取完设备列表反馈数据后，将内容显示到树节点
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调",
                     () =>
                     {
                         string parentId = pArgs.ToString();
                         CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                         if (currentItem != null)
                         {
                             DeviceTreeFunction.RemoveLoadingItem(currentItem.Children);
                         }
                     });

                m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            string parentId1 = organizationDeviceItem.id;
            CameraItemVM m_currentItem = null;

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空业务树数据",
                   () =>
                   {
                       if (organizationDeviceItem.NeedRefresh)
                       {
                        // 如果是刷新，那么直接加载到对应的父节点下，父是此节点的父节点
                           m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                       }
                       else
                       {
                           // 不是刷新，就直接加载到父节点下，等待上个步骤移除完成后，父节点的子设备列表晕空
                           m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);                         
                       }

                       if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                       {
                           treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false); // 逐步清空子节点
                       }
                       return true;
                   },
                   () =>
                   {
                       int i = 0;
                       DispatcherOperation lastOperation = null;
                       // Each device is queued at ContextIdle, and the Wait below holds back the
                       // Background-priority finishing step until the last add has run, as in the
                       // device-tree version.
                       foreach (CyveNo.Device.DeviceItem item in organizationDeviceItem.deviceModelList)
                       {
                           m_DispatcherOperation = lastOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据",
                           () =>
                           {
                               bool isPlaying = SetIsPlaying(item);
                               CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                               cItem.IsChecked = m_currentItem.IsChecked;
                               cItem.IsCheckBoxEnable = true;
                               cItem.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;

                               m_currentItem.Children.Add(cItem);
                               i++;

                           }, DispatcherPriority.ContextIdle);

                           if (m_DispatcherOperation != null &&
                               m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                           {
                               break;
                           }
                       }

                       // 循环做完了数据，主线程失去了继续异步,才会到这一步。进入循环判断IsCheckBoxEnable
                       if (lastOperation != null)
                       {
                           lastOperation.Wait();
                       }

                       AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke(
                           "获取设备列表数据回调",
                           () =>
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
                           },
                               DispatcherPriority.Background);
                       m_watingDeviceData = false;
                   });
        }

        /// <summary>
        /// 将当前页签中对应节点的加载更多项设置为加载中
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }

            CameraItemVM parentItem;
            if (SelectTabIndex == 0)
            {
                parentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
            }
            else
            {
                parentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
            }

            if (parentItem == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中",
                () =>
                {
                    // Only the first child with IsShowLoadMore changes, getting loading text and
                    // the animated image. If there is no such child, nothing changes.
                    CameraItemVM loadMoreItem = parentItem.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                    if (loadMoreItem != null)
                    {
                        loadMoreItem.DisplayName = "加载中";
                        loadMoreItem.IsLoadingImgGif = true;
                    }
                });
        }

        /// <summary>
        /// 处理是否已经播放中的标志
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool SetIsPlaying(CyveNo.Device.DeviceItem item)
        {
            bool isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = (item.deviceCode == SaveDataPlayDevice.g_playBackDevice);
                    break;
            }

            return isPlaying;
        } 

        /// <summary>
        /// 业务列表
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCascadeListCheckBoxUpdate(object pArgs)
        {

            if (pArgs == null)
            {
                return;
            }

            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;
            if (checkBoxParas.isCheck)
            {
                if ((checkBoxParas.treeViewType == TreeNodeType.Organization) || (checkBoxParas.treeViewType == TreeNodeType.Region))
                {
                    if (!m_LeftCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> tempLiset = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(checkBoxParas.id, tempLiset);
                    }


                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.id);
                    // 处理所有的子级的checkbox
                    if (currentItem.Children != null && currentItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in currentItem.Children)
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
                    // 获取父节点ID并判断当前父节点的m_leftCheckedDic是否有父节点的字典
                    string parentId = checkBoxParas.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        List<CheckBoxParas> tempLiset = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parentId, tempLiset);
                    }

                    if (!m_LeftCheckedDic[parentId].Contains(checkBoxParas))
                    {
                        m_LeftCheckedDic[parentId].Add(checkBoxParas);


                        // 判断子集是否都勾选了（当子集都勾选了则子集的父级需要打钩，否则只能做中间对号）
                        CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                        if (currentItem == null)
                        {
                            return;
                        }

                        // 子节点只能做不全选，至于全选，是用户勾选的
                        if (!currentItem.IsChecked)
                        {
                            currentItem.IsChildMultCheck = true;
                        }


                        int unCheckedCount = currentItem.Children.Where(t => t.IsChecked == false).Count();
                        if (unCheckedCount < 1)
                        {
                            // 子集全选了
                            if (currentItem.IsChildMultCheck)
                            {
                                currentItem.IsChildMultCheck = false;
                            }

                            if (!currentItem.IsChecked)
                            {
                                currentItem.IsChecked = true;
                            }
                        }
                    }
                }

            }
            else
            {
                if ((checkBoxParas.treeViewType == TreeNodeType.Organization) || (checkBoxParas.treeViewType == TreeNodeType.Region))
                {
                    CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.id);

                    if (currentItem == null)
                    {
                        return;
                    }
                    if ((currentItem.Children != null) && (currentItem.Children.Count > 0))
                    {
                        foreach (CameraItemVM item in currentItem.Children)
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
                    string parentId = checkBoxParas.parendId;
                    if (m_LeftCheckedDic.ContainsKey(parentId))
                    {
                        if ((m_LeftCheckedDic[parentId].Select(t => t.id)).ToList().Contains(checkBoxParas.id))
                        {
                            m_LeftCheckedDic[parentId].RemoveAll(t => t.id == checkBoxParas.id);

                            if (m_LeftCheckedDic[parentId].Count == 0)
                            {
                                m_LeftCheckedDic.Remove(parentId);
                            }

                            CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, checkBoxParas.parendId);
                            if ((m_LeftCheckedDic.ContainsKey(parentId)) && (m_LeftCheckedDic[parentId].Count > 0))
                            {
                                // 只要有一个子级存在checked，则父节点的多选符号是true，否则就是false:不管父节点打钩没有
                                currentItem.IsChildMultCheck = true;
                            }
                            else
                            {
                                // 当子级不存在选择的节点时，且父级先前勾选了，遂将父级的勾选去掉。当子集都不选择时，不需要多选符号
                                if (currentItem.IsChecked)
                                {
                                    currentItem.IsChecked = false;
                                }

                                currentItem.IsChildMultCheck = false;
                            }

                            int CheckCount = currentItem.Children.Where(t => t.IsChecked == true).Count();
                            if (CheckCount < 1)
                            {
                                currentItem.IsChecked = false;
                            }
                            else
                            {
                                if ((CheckCount < currentItem.Children.Count) && currentItem.IsChecked)
                                {
                                    currentItem.IsChildMultCheck = true;
                                }
                            }

                        }
                    }



                }
            }
        }
        #endregion

        #region 右侧列表数据 初始化 回调处理

        /// <summary>
        /// Finds the group among the top-level GroupData items only and rebuilds its children from
        /// the payload's device list. Each new child gets the group's current IsCheckBoxEnable, so
        /// the rebuilt children match it. SingleOrDefault throws if two top-level items share the
        /// group id.
        /// </summary>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            MyGroupItem groupItem = pArgs as MyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云广播分组-添加设备弹窗，我的分组设备列表数据加载",
            () =>
            {
                CameraItemVM currentItem = GroupData.Where(t => t.id == groupItem.groupId).SingleOrDefault();
                if (currentItem == null)
                {
                    return;
                }
                // The children are cleared before rebuilding, so a payload with an empty or null
                // device list leaves the group with no children.
                currentItem.Children.Clear();
                if (groupItem.myGroupDeviceModelList != null && groupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (NetDataDeviceList item in groupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM cItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, groupItem.groupId, false, currentItem.IsCheckBoxEnable);
                        currentItem.Children.Add(cItem);
                    }
                }
                int size = currentItem.DeviceCount;
                int cameraNumer = currentItem.Children.Count();
            });
        }
        #endregion

        /// <summary>
        /// 添加设备到分组右侧 checkbox勾选的回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)     
            {
                return;
            }
            CheckBoxParas checkBoxParas = (CheckBoxParas)pArgs;
            if (checkBoxParas.isCheck)
            {
                if ((checkBoxParas.treeViewType == TreeNodeType.Organization) || (checkBoxParas.treeViewType == TreeNodeType.Region))
                {
                    if (!m_RightCheckedDic.ContainsKey(checkBoxParas.id))
                    {
                        List<CheckBoxParas> tempLiset = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(checkBoxParas.id, tempLiset);
                    }

                    CameraItemVM currentItem = GroupData.Where(t => t.id == checkBoxParas.id).FirstOrDefault();
                    // 处理所有的子级的checkbox
                    if (currentItem.Children != null && currentItem.Children.Count > 0)
                    {
                        foreach (CameraItemVM item in currentItem.Children)
                        {
                            if (!item.IsChecked)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The business tree is scanned before the device tree, so when both have checked devices,
        /// the business-tree devices are appended to GroupData first. Duplicate ids, whether within
        /// one tree or across both, are dropped by id in addDevice.
        /// </summary>
        private void AddDeviceCommand_Excute(object obj)
        {
            m_leftCheckedItem.Clear();
            IsLoadedData = false;

            GetCascadeListCheckedItem(CascadeListCameraList);
            GetDeviceListCheckedItem(DeviceListCameraList);

            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                IsLoadedData = true;
                return;
            }

            List<CameraItemVM> newDataList = new List<CameraItemVM>();
         

            // Every added device is given "NoGroupId" as its parent id, because this list has no
            // real group to attach to.
            addDevice(GroupData, "NoGroupId");
           
        }


        /// <summary>
        /// Stamps every checked item with the right-list area and the given parent id, even those
        /// that end up skipped. It keeps only ids not already in cameraItems and not already kept,
        /// then queues one ContextIdle add per kept item; the add that brings the counter up to the
        /// kept count sets IsLoadedData back to true. For example, with five checked items, two
        /// already present and one duplicated id, two adds are queued and the second one finishes
        /// the job.
        /// </summary>
        private void addDevice(ObservableCollection<CameraItemVM> cameraItems, string parentId)
        {
            List<CameraItemVM> newDataList = new List<CameraItemVM>();
            foreach (CameraItemVM item in m_leftCheckedItem)
            {
                item.treeViewArea = TreeViewArea.AddDeviceToRightGroupList;
                item.parentId = parentId;
                if (!(cameraItems.Select(t => t.id)).Contains(item.id) && !newDataList.Any(t => t.id == item.id))
                {
                    newDataList.Add(item);
                }
            }
            // When every checked item is already present, nothing is queued, so the busy flag has
            // to be cleared here.
            if (newDataList == null || newDataList.Count < 1)
            {
                IsLoadedData = true;
                return;
            }
            int i = 0;
            foreach (CameraItemVM newData in newDataList)
            {


                if (!(cameraItems.Select(t => t.id)).Contains(newData.id))
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据",
                    () =>
                    {
                        cameraItems.Add(newData);
                        i++;
                       
                        // For a checked item, the check is replayed through
                        // CallBackRightCheckBoxUpdate with a CheckBoxParas built from the node and
                        // the given parent id, as if the right list had raised it.
                        if (newData.IsChecked)
                        {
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
                    }, DispatcherPriority.ContextIdle);
                }
            }
        }
        /// <summary>
        /// Removes the checked device nodes at the top level of GroupData; nested children are not
        /// examined. The matches are counted first so that the queued removal which brings the
        /// counter up to that count can clear the busy flag. For example, with [A checked, B
        /// unchecked, C checked], C and then A are queued, and the second removal sets IsLoadedData
        /// to true. Each removal captures its own item and removes it by reference, so index shifts
        /// do not matter.
        /// </summary>
        private void DelDeviceCommand_Excute(object obj)
        {
            IsLoadedData = false;

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            int i = 0;

            int matchCount = GroupData.Count(t => t.TreeNodeType == TreeNodeType.Device && t.IsChecked);
            if (matchCount < 1)
            {
                IsLoadedData = true;
                return;
            }
            for (int currentIndex = GroupData.Count; currentIndex > 0; currentIndex--)
            {
                CameraItemVM item = GroupData[currentIndex - 1];
                if (item.TreeNodeType == TreeNodeType.Device && item.IsChecked)
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据",
                     () =>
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
        /// Clears the right-side checkbox dictionary and GroupData, which is also the caller's
        /// collection, then enables checkboxes on the list that is now empty.
        /// </summary>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            m_RightCheckedDic.Clear();
            GroupData.Clear();

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true);
        }
        /// <summary>
        /// Disables checkboxes on all three lists and closes the dialog. Dispatcher.Invoke runs the
        /// close on the UI thread and waits for it, so this works from any thread. Removing the
        /// listeners is left to UnloadCommand.
        /// </summary>
        private void DoneCommand_Excute(object obj)
        {
            List<string> rightSelectedDevice = new List<string>();
            List<string> rightGroupSelectedId = new List<string>();

             
            // 设备列表中跳回来的checkbox禁能
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false);

            // 业务列表中跳回来的checkbox禁能
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false);

            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false);

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                window.Close();
            }));
        }

        /// <summary>
        /// Serves the business tab only (index 0). It runs only for an item that shows load-more,
        /// and only when no page request is outstanding. The flag is set before the request and
        /// cleared only by the device-list and network-error callbacks, so no further page can be
        /// requested until one of them arrives.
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

            // 当前正在网络请求中，无需再次请求
            if (m_watingDeviceData)
            {
                return;
            }
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }
        /// <summary>
        /// The device-tab (index 1) counterpart of MyOrgGetNextPage. It shares the same flag, so an
        /// outstanding request on either tree blocks paging on the other.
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

            // 当前正在网络请求中，无需再次请求
            if (m_watingDeviceData)
            {
                return;
            }
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        #region 设备管理添加-获取左侧列表选中的项

        /// <summary>
        ///获取设备管理-设备列表选中的组织、区域、国标设备的列表
        /// </summary>
        private void GetDeviceListCheckedItem(ObservableCollection<CameraItemVM> cameraDeviceList)
        {
            if (cameraDeviceList == null || cameraDeviceList.Count() < 1)
            {
                return;
            }

            foreach (var item in cameraDeviceList)
            {
                CameraItemVM newData = item.Clone() as CameraItemVM;
                // The Contains test compares the new clone with earlier entries using CameraItemVM
                // equality; addDevice then removes duplicates by id.
                if (newData.IsChecked && (newData.TreeNodeType == TreeNodeType.Device)
                    && (!m_leftCheckedItem.Contains(newData)))
                {
                    m_leftCheckedItem.Add(newData);
                }

                if (item.TreeNodeType != TreeNodeType.Device && item.Children.Count() > 0)
                {
                    GetDeviceListCheckedItem(item.Children);
                }
            }
        }



        /// <summary>
        ///获取设备管理-设备列表选中的组织、区域、国标设备的列表
        /// </summary>
        private void GetCascadeListCheckedItem(ObservableCollection<CameraItemVM> cameraCascadeList)
        {
            if (cameraCascadeList == null || cameraCascadeList.Count() < 1)
            {
                return;
            }

            foreach (var item in cameraCascadeList)
            {
                CameraItemVM newData = item.Clone() as CameraItemVM;
                if (newData.IsChecked && (newData.TreeNodeType == TreeNodeType.Device)
                    && (!m_leftCheckedItem.Contains(newData)))
                {
                    m_leftCheckedItem.Add(newData);
                }

                if (item.TreeNodeType != TreeNodeType.Device && item.Children.Count() > 0)
                {
                    GetCascadeListCheckedItem(item.Children);
                }
            }
        }

       
        #endregion

        #region 鼠标点击
        /// <summary>
        /// The sender must be a TreeView, whose SelectedValue is used as the clicked node.
        /// Placeholder nodes are ignored, and any non-device node is expanded through
        /// TreeViemItemExpanded.
        /// </summary>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {

            CameraItemVM SelectItem = (sender as TreeView).SelectedValue as CameraItemVM;

            if (SelectItem == null)
            {
                return;
            }
            if (SelectItem.TreeNodeType == TreeNodeType.LoadingData || SelectItem.TreeNodeType == TreeNodeType.LoadMore)
            {
                return;
            }

            // 设备直接退出，防止双击事件引起CheckBox.Checked或者CheckBox.Unchecked触发不可预料的任务
            if (SelectItem.TreeNodeType != TreeNodeType.Device)
            {
                SelectItem.TreeViemItemExpanded(true);
                return;
            }
        }

        /// <summary>
        /// Always acts on the first item in GroupData, not on a selection, so GroupData must hold
        /// at least one item or the indexer throws ArgumentOutOfRangeException. Unlike the
        /// left-tree handler, it also sets IsExpand before calling TreeViemItemExpanded.
        /// </summary>
        public void MyGroupItem_MouseDoubleClick()
        {

            CameraItemVM SelectItem = (GroupData)[0];
            if (SelectItem == null)
            {
                return;
            }
            if (SelectItem.TreeNodeType == TreeNodeType.LoadingData || SelectItem.TreeNodeType == TreeNodeType.LoadMore)
            {
                return;
            }

            // 设备直接退出，防止双击事件引起CheckBox.Checked或者CheckBox.Unchecked触发不可预料的任务
            if (SelectItem.TreeNodeType != TreeNodeType.Device)
            {
                SelectItem.IsExpand = true;
                SelectItem.TreeViemItemExpanded(true);
                return;
            }
        }
        /// <summary>
        /// WPF's DragMove throws InvalidOperationException unless the left mouse button is down, so
        /// the drag starts only while it is pressed. The sender must be a Rectangle inside the
        /// window.
        /// </summary>
        public void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Window.GetWindow(sender as Rectangle).DragMove();
            }
        }
        #endregion

    }
}
