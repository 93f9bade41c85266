using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.Views;
using static CyveNo.Device.CusDeviceMgr;

namespace CyveNo.ViewModels
{
    public class AddGroupDeviceVM : ViewModelBase
    {
        private bool _isLoadedData = true;
        private bool _isAddBtnEnable = true;
        private string _msgTitle = "添加设备";
        private string _availableCount = "套餐剩余可用路数";
        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();
        private ObservableCollection<CameraItemVM> _groupData = new ObservableCollection<CameraItemVM>();
        private DispatcherOperation m_DispatcherOperation;
        public bool IsLoadedData
        {
            get { return _isLoadedData; }
            set
            {
                _isLoadedData = value;
                IsAddBtnEnable = value;
                OnPropertyChanged(() => IsLoadedData);
            }
        }

        public bool IsAddBtnEnable
        {
            get { return _isAddBtnEnable; }
            set
            {
                _isAddBtnEnable = value;
                OnPropertyChanged(() => IsAddBtnEnable);
            }
        }

        public string MsgTitle
        {
            get { return _msgTitle; }
            set
            {
                _msgTitle = value;
                OnPropertyChanged(() => MsgTitle);
            }
        }

        public string AvailableCount
        {
            get { return _availableCount; }
            set
            {
                _availableCount = value;
                OnPropertyChanged(() => AvailableCount);
            }
        }

        public ObservableCollection<CameraItemVM> DeviceListCameraList
        {
            get { return m_DeviceListCameraList; }
            set
            {
                m_DeviceListCameraList = value;
                OnPropertyChanged(() => DeviceListCameraList);
            }
        }

        public ObservableCollection<CameraItemVM> CascadeListCameraList
        {
            get { return m_CascadeListCameraList; }
            set
            {
                m_CascadeListCameraList = value;
                OnPropertyChanged(() => CascadeListCameraList);
            }
        }

        public string m_groupId;
        public ObservableCollection<CameraItemVM> GroupData
        {
            get { return _groupData; }
            set
            {
                _groupData = value;
                OnPropertyChanged(() => GroupData);
            }
        }

        /// <summary>
        /// 是否正在加载中: 正在加载时不请求下一组数据/单次只请求一组数据
        /// </summary>
        private bool m_watingDeviceData = false;
        private int m_selectTabIndex = 0;
        public int SelectTabIndex
        {
            get { return m_selectTabIndex; }
            set
            {
                m_selectTabIndex = value;
                OnPropertyChanged(() => SelectTabIndex);
            }
        }
        public CommandBase AddDeviceCommand { get; set; }
        public CommandBase DelDeviceCommand { get; set; }
        public CommandBase ReChooseDeviceCommand { get; set; }
        public CommandBase DoneCommand { get; set; }
        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadCommand { get; set; }
        public CommandBase SelectedChangedCommand { get; set; }
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();
        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        private AddGroupDeviceCtrl window { get; set; }
        public AddGroupDeviceVM(object window, string titile = "")
        {
            this.window = (AddGroupDeviceCtrl)window;
            if (!string.IsNullOrWhiteSpace(titile))
            {
                MsgTitle = titile;
            }
            IsAddBtnEnable = false;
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
            SelectedChangedCommand = new CommandBase(SelectedChangedExcute);
        }

        private void LoadExcute(object obj)
        {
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
            InitGroupData();
            InitDeviceListData();
            InitCascadeListData();

            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true, null);
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, true, "3");
         }

        private void UnLoadExcute(object obj)
        {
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
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false, null);
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false, null);
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false, null);
        }

        /// <summary>
        /// 初始化 我的设备tabItem列表数据
        /// </summary>
        private void InitDeviceListData()
        {
            //设备列表数据=设备数据（区域+分组+监控点）+级联数据（区域+上下级+运营商+监控点）
            Dictionary<string, OrganizationDeviceItem> organizationDeviceList = CusDeviceMgr.GetAllOrganizationDevice();
            DeviceListCameraList.Clear();
            if (organizationDeviceList != null && organizationDeviceList.Count > 0)
            {
                foreach (var item in organizationDeviceList)
                {
                    OrganizationDeviceItem organizationDeviceItem = item.Value;
                    //区域数据
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftDeviceList);
                    cItem.IsCheckBoxEnable = false;
                    cItem.IsExpand = false;
                    //去重
                    var sameIdItems = DeviceListCameraList.Where(t => t.id == cItem.id).ToList();
                    if (sameIdItems.Count == 0)
                    {
                        DeviceListCameraList.Add(cItem);
                    }
                }
            }
        }

        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("下级节点数据回调", () =>
            {
                //加载二级节点已经添加过的数据
                CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                if (matchItem != null)
                {
                    List<CameraItemVM> matchItemLevel2 = new List<CameraItemVM>();
                    foreach (CameraItemVM item2 in matchItem.Children)
                    {
                        if (item2.TreeNodeType == (int)TreeNodeModelType.REGION || item2.TreeNodeType == (int)TreeNodeModelType.MYGROUP
                            || item2.TreeNodeType == (int)TreeNodeModelType.PLACEHOLDER)
                        {
                            matchItemLevel2.Add(item2);
                        }
                    }
                    foreach (CameraItemVM item in matchItemLevel2)
                    {
                        matchItem.Children.Remove(item);
                    }
                }

                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> childList = new ObservableCollection<CameraItemVM>();
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem od = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(od, false, TreeViewArea.AddDeviceToLeftDeviceList);
                        cItem.IsCheckBoxEnable = matchItem != null && matchItem.IsCheckBoxEnable;
                        cItem.IsChecked = matchItem != null && matchItem.IsChecked;
                        childList.Add(cItem);
                        DeviceListCameraList = CyveNo.Function.DeviceTreeFunction.BindReginWithGroupDataList(DeviceListCameraList, cItem);
                    }
                    TreeDataManager.Instance().getRegionWithStatisticList(childList);
                }
            });
        }

        private void CallBackDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    string regionCode = pArgs.ToString();
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, regionCode);
                    if (matchItem != null)
                        DeviceTreeFunction.RemoveLoadingItem(matchItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM m_currentItem = null;

#if(DEBUG)
            LogHelper.WriteLog($"区域下设备个数：{organizationDeviceItem.deviceModelList.Count()}", LogType.Debug);
#endif
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空设备树数据", () => {
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                }
                else
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                    treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);

                return true;
            }, () =>
            {
                int i = 0;
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () => {
                        try
                        {
                            bool isPlaying = SetIsPlaying(item);
                            CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                            cItem.IsChecked = m_currentItem.IsChecked;
                            cItem.IsCheckBoxEnable = true;
                            cItem.treeViewArea = TreeViewArea.AddDeviceToLeftDeviceList;
                            m_currentItem.Children.Add(cItem);
                        }
                        finally
                        {
                            i++;
                        }
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        break;
                }
                while (System.Threading.Volatile.Read(ref i) != organizationDeviceItem.deviceModelList.Count && (m_DispatcherOperation == null || m_DispatcherOperation.Status != DispatcherOperationStatus.Aborted)) { };
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () => {
                    m_currentItem.IsCheckBoxEnable = true;
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        CyveNo.Function.DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, true);
                    }
                    else
                    {
                        CyveNo.Function.DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
                m_watingDeviceData = false;
            });
        }

        private void CallBackDeviceListNetError(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    string regionCode = pArgs.ToString();
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, regionCode);
                    if (matchItem != null)
                        CyveNo.Function.DeviceTreeFunction.LoadAgain(matchItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }
        }
        private void CallBackDeviceListNetErrorForCus(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    string regionCode = pArgs.ToString();
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, regionCode);
                    if (matchItem != null)
                        CyveNo.Function.DeviceTreeFunction.LoadAgain(matchItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }
        }
        private void CallBackDeviceListCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
                return;
            CheckBoxParas refreshModel = (CheckBoxParas)pArgs;
            if (refreshModel.isCheck)
            {
                if (refreshModel.treeViewType == (int)TreeNodeModelType.REGION || refreshModel.treeViewType == (int)TreeNodeModelType.MYGROUP)
                {
                    if (!m_LeftCheckedDic.ContainsKey(refreshModel.id))
                    {
                        List<CheckBoxParas> cList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(refreshModel.id, cList);
                    }
                    //下级节点被选中
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, refreshModel.id);
                    if (matchItem != null && matchItem.Children != null && matchItem.Children.Count > 0)
                    {
                        foreach (var item in matchItem.Children)
                        {
                            if (!item.IsChecked)
                                item.IsChecked = true;
                        }
                    }
                    return;
                }
                else
                {
                    var parendId = refreshModel.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        List<CheckBoxParas> cList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parendId, cList);
                    }
                    if (!m_LeftCheckedDic[parendId].Contains(refreshModel))
                    {
                        m_LeftCheckedDic[parendId].Add(refreshModel);
                        //获取节点
                        CameraItemVM matchItemSon = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parendId);
                        //父节点多选中
                        if (!matchItemSon.IsChecked) matchItemSon.IsChildMultCheck = true;
                        //判断子节点是否全部选中
                        //所有子节点被选中
                        if (matchItemSon.Children.Count(t => !t.IsChecked) < 1)
                        {
                            if (matchItemSon.IsChildMultCheck)
                                matchItemSon.IsChildMultCheck = false;
                            if (!matchItemSon.IsChecked)
                                matchItemSon.IsChecked = true;
                            return;
                        }
                    }
                }
            }
            else
            {
                if (refreshModel.treeViewType == (int)TreeNodeModelType.REGION || refreshModel.treeViewType == (int)TreeNodeModelType.MYGROUP)
                {
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, refreshModel.id);
                    if (matchItem == null)
                        return;
                    //下级节点被取消选中
                    if (matchItem.Children != null && matchItem.Children.Count > 0)
                    {
                        foreach (var item in matchItem.Children)
                        {
                            if (item.IsChecked)
                                item.IsChecked = false;
                        }
                    }
                    return;
                }
                else
                {
                    var parendId = refreshModel.parendId;

                    if (m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        if (m_LeftCheckedDic[parendId].Select(t => t.id).ToList().Contains(refreshModel.id))
                        {
                            m_LeftCheckedDic[parendId].RemoveAll(t => t.id == refreshModel.id);
                            if (m_LeftCheckedDic[parendId].Count == 0)
                                m_LeftCheckedDic.Remove(parendId);

                            //获取节点
                            CameraItemVM matchItemSon = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, refreshModel.parendId);

                            if (m_LeftCheckedDic.ContainsKey(parendId) && m_LeftCheckedDic[parendId].Count > 0)
                            {
                                //父节点多选中
                                matchItemSon.IsChildMultCheck = true;
                            }
                            else
                            {
                                //父节点取消选中
                                if (matchItemSon.IsChecked)
                                    matchItemSon.IsChecked = false;
                                matchItemSon.IsChildMultCheck = false;
                            }

                            //判断子节点全部选中
                            var matchItemSonChildCount = matchItemSon.Children.Where(t => t.IsChecked).Count();
                            //所有子节点被取消选中
                            if (matchItemSonChildCount < 1)
                            {
                                matchItemSon.IsChecked = false;
                                return;
                            }
                            //子节点个数!=选中子节点个数 && 父节点选中 = 子节点多选中
                            if (matchItemSonChildCount < matchItemSon.Children.Count && matchItemSon.IsChecked)
                                matchItemSon.IsChildMultCheck = true;

                        }
                    }
                    return;
                }
            }
        }

        private void InitCascadeListData()
        {
            Dictionary<string, OrganizationDeviceItem> organizationDeviceList = CusDeviceMgr.GetAllOrganizationCusDevice();

            CascadeListCameraList.Clear();
            if (organizationDeviceList != null && organizationDeviceList.Count > 0)
            {
                foreach (var item in organizationDeviceList)
                {
                    OrganizationDeviceItem organizationDeviceItem = item.Value;
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    //设置我的播发tabitem显示为false
                    cItem.IsCheckBoxEnable = false;
                    cItem.IsExpand = false;
                    //去重
                    var sameIdItems = CascadeListCameraList.Where(t => t.id == cItem.id).ToList();
                    if (sameIdItems.Count == 0)
                    {
                        CascadeListCameraList.Add(cItem);
                    }
                }
            }
        }

        private void CallBackCusReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-同步加载下级业务树节点", () => {
                CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                if (matchItem != null)
                {
                    List<CameraItemVM> removeList = new List<CameraItemVM>();
                    foreach (var item in matchItem.Children)
                    {
                        if (item.TreeNodeType == (int)TreeNodeModelType.REGION || item.TreeNodeType == (int)TreeNodeModelType.MYGROUP ||
                            item.TreeNodeType == (int)TreeNodeModelType.PLACEHOLDER)
                        {
                            removeList.Add(item);
                        }
                    }
                    foreach (var item in removeList)
                    {
                        matchItem.Children.Remove(item);
                    }
                }
                else
                {
                    var parentId = organizationDeviceItem.parentId;
                    CameraItemVM parentItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                    if (parentItem == null)
                        return;
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                    cItem.IsExpand = false;
                    parentItem.Children.Add(cItem);
                }
                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> childList = new ObservableCollection<CameraItemVM>();
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem od = item.Value;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(od, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        cItem.IsExpand = false;
                        childList.Add(cItem);
                        CascadeListCameraList = CyveNo.Function.DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, cItem);
                    }
                    TreeDataManager.Instance().requestRegionWithStatisticListNew("2", organizationDeviceItem.realRegionCode, childList);
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", organizationDeviceItem.realRegionCode, childList);
                }
            });
        }

        private void CallBackCusDeviceList(object pArgs)
        {
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    string regionCode = pArgs.ToString();
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, regionCode);
                    if (matchItem != null)
                        DeviceTreeFunction.RemoveLoadingItem(matchItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            string regionId = organizationDeviceItem.id;
            CameraItemVM m_currentItem = null;

#if(DEBUG)
            LogHelper.WriteLog($"区域下设备个数：{organizationDeviceItem.deviceModelList.Count()}", LogType.Debug);
#endif
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            AsyncExecuteHelper.AsyncExecuteContinueWith("分组管理-设备列表-逐步清空业务树数据", () => {
                if (organizationDeviceItem.NeedRefresh)
                {   //需要刷新，则清空地区下的旧数据
                    m_currentItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                }
                else
                {   //不需要刷新，则清空父节点下的旧数据
                    m_currentItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                if (organizationDeviceItem.NeedRefresh && m_currentItem != null)
                    treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);

                return true;
            }, () => {
                int i = 0;
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () => {
                        try
                        {
                            bool isPlaying = SetIsPlaying(item);
                            CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);
                            cItem.IsChecked = m_currentItem.IsChecked;
                            cItem.IsCheckBoxEnable = true;
                            cItem.treeViewArea = TreeViewArea.AddDeviceToLeftCascadeList;
                            m_currentItem.Children.Add(cItem);
                        }
                        finally
                        {
                            i++;
                        }
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        break;
                }
                while (System.Threading.Volatile.Read(ref i) != organizationDeviceItem.deviceModelList.Count && (m_DispatcherOperation == null || m_DispatcherOperation.Status != DispatcherOperationStatus.Aborted)) { };
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () => {
                    m_currentItem.IsCheckBoxEnable = true;
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        CyveNo.Function.DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, true);
                    }
                    else
                    {
                        CyveNo.Function.DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
                m_watingDeviceData = false;
            });
        }

        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
                return;
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
                return;
            CameraItemVM pItem;
            if (SelectTabIndex == (int)AddGroupTab.CascadeDevice)
            {
                pItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
            }
            else
            {
                pItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
            }
            if (pItem == null)
                return;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中", () => {
                var loadingItem = pItem.Children?.Where(t => t.IsShowLoadMore).FirstOrDefault();
                if (loadingItem != null)
                {
                    loadingItem.DisplayName = "加载中";
                    loadingItem.IsLoadingImgGif = true;
                }
            });
        }
        /// <summary>
        /// 是否设置实时播放装态
        /// </summary>
        /// <returns></returns>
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

        private void CallBackCascadeListCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
                return;
            CheckBoxParas refreshModel = (CheckBoxParas)pArgs;
            if (refreshModel.isCheck)
            {
                if (refreshModel.treeViewType == (int)TreeNodeModelType.REGION || refreshModel.treeViewType == (int)TreeNodeModelType.MYGROUP)
                {
                    if (!m_LeftCheckedDic.ContainsKey(refreshModel.id))
                    {
                        List<CheckBoxParas> cList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(refreshModel.id, cList);
                    }
                    //下级节点被选中
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, refreshModel.id);
                    if (matchItem.Children != null && matchItem.Children.Count > 0)
                    {
                        foreach (var item in matchItem.Children)
                        {
                            if (!item.IsChecked)
                                item.IsChecked = true;
                        }
                    }
                    return;
                }
                else
                {
                    var parendId = refreshModel.parendId;
                    if (!m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        List<CheckBoxParas> cList = new List<CheckBoxParas>();
                        m_LeftCheckedDic.Add(parendId, cList);
                    }
                    if (!m_LeftCheckedDic[parendId].Contains(refreshModel))
                    {
                        m_LeftCheckedDic[parendId].Add(refreshModel);
                        //获取节点
                        CameraItemVM matchItemSon = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parendId);
                        if (matchItemSon == null)
                            return;
                        //父节点多选中
                        if (!matchItemSon.IsChecked) matchItemSon.IsChildMultCheck = true;
                        //判断子节点是否全部选中
                        //所有子节点被选中
                        if (matchItemSon.Children.Count(t => !t.IsChecked) < 1)
                        {
                            if (matchItemSon.IsChildMultCheck)
                                matchItemSon.IsChildMultCheck = false;
                            if (!matchItemSon.IsChecked)
                                matchItemSon.IsChecked = true;
                            return;
                        }
                    }
                }
            }
            else
            {
                if (refreshModel.treeViewType == (int)TreeNodeModelType.REGION || refreshModel.treeViewType == (int)TreeNodeModelType.MYGROUP)
                {
                    CameraItemVM matchItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, refreshModel.id);
                    if (matchItem == null)
                        return;
                    //下级节点被取消选中
                    if (matchItem.Children != null && matchItem.Children.Count > 0)
                    {
                        foreach (var item in matchItem.Children)
                        {
                            if (item.IsChecked)
                                item.IsChecked = false;
                        }
                    }
                    return;
                }
                else
                {
                    var parendId = refreshModel.parendId;

                    if (m_LeftCheckedDic.ContainsKey(parendId))
                    {
                        if (m_LeftCheckedDic[parendId].Select(t => t.id).ToList().Contains(refreshModel.id))
                        {
                            m_LeftCheckedDic[parendId].RemoveAll(t => t.id == refreshModel.id);
                            if (m_LeftCheckedDic[parendId].Count == 0)
                                m_LeftCheckedDic.Remove(parendId);

                            //获取节点
                            CameraItemVM matchItemSon = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, refreshModel.parendId);

                            if (m_LeftCheckedDic.ContainsKey(parendId) && m_LeftCheckedDic[parendId].Count > 0)
                            {
                                //父节点多选中
                                matchItemSon.IsChildMultCheck = true;
                            }
                            else
                            {
                                //父节点取消选中
                                if (matchItemSon.IsChecked)
                                    matchItemSon.IsChecked = false;
                                matchItemSon.IsChildMultCheck = false;
                            }

                            //判断子节点全部选中
                            var matchItemSonChildCount = matchItemSon.Children.Where(t => t.IsChecked).Count();
                            //所有子节点被取消选中
                            if (matchItemSonChildCount < 1)
                            {
                                matchItemSon.IsChecked = false;
                                return;
                            }
                            //子节点个数!=选中子节点个数 && 父节点选中 = 子节点多选中
                            if (matchItemSonChildCount < matchItemSon.Children.Count && matchItemSon.IsChecked)
                                matchItemSon.IsChildMultCheck = true;

                        }
                    }
                    return;
                }
            }
        }

        private void InitGroupData()
        {
            MyGroupItem myGroupItem = GroupDataMgr.GetMyGroupDataByGroupId(m_groupId);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备-初始化我的分组数据", () =>
            {
                GroupData.Clear();
                CameraItemVM cItem = TreeDataManager.Instance().CreatGroupRegionNode(myGroupItem, TreeViewArea.AddDeviceToRightGroupList);
                GroupData.Add(cItem);
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    CallBackLoadMyGroupDeviceData(myGroupItem);
                    GroupData[0].IsExpand = true;
                    GroupData[0].IsCheckBoxEnable = true;
                }
            });
            if (GroupData[0].DeviceCount > 0 && GroupData[0].Children != null && GroupData[0].Children.Count < 1)
            {
                MyGroupItem_MouseDoubleClick();
                GroupData[0].IsExpand = true;
            }
            else
            {
                IsAddBtnEnable = true;
            }
        }

        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
                return;
            MyGroupItem myGroupItem = pArgs as MyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云广播分组-添加设备弹窗，我的分组设备列表数据加载", () =>
            {
                CameraItemVM matchItem = GroupData.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();
                if (matchItem == null)
                    return;
                matchItem.Children.Clear();
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (var item in myGroupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM cItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, false, matchItem.IsCheckBoxEnable);
                        matchItem.Children.Add(cItem);
                    }
                }
                if (matchItem.DeviceCount == matchItem.Children.Count())
                {
                    IsAddBtnEnable = true;
                }
            });

        }

        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
                return;
            CheckBoxParas refreshModel = (CheckBoxParas)pArgs;
            if (refreshModel.isCheck)
            {
                if (refreshModel.treeViewType == (int)TreeNodeModelType.REGION || refreshModel.treeViewType == (int)TreeNodeModelType.MYGROUP)
                {
                    if (!m_RightCheckedDic.ContainsKey(refreshModel.id))
                    {
                        List<CheckBoxParas> cList = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(refreshModel.id, cList);
                    }
                    //下级节点被选中
                    CameraItemVM matchItem = GroupData.Where(t => t.id == refreshModel.id).FirstOrDefault();
                    if (matchItem.Children != null && matchItem.Children.Count > 0)
                    {
                        foreach (var item in matchItem.Children)
                        {
                            if (!item.IsChecked)
                                item.IsChecked = true;
                        }
                    }
                    return;
                }
                else
                {
                    var parendId = refreshModel.parendId;
                    if (!m_RightCheckedDic.ContainsKey(parendId))
                    {
                        List<CheckBoxParas> cList = new List<CheckBoxParas>();
                        m_RightCheckedDic.Add(parendId, cList);
                    }
                    if (!m_RightCheckedDic[parendId].Contains(refreshModel))
                    {
                        m_RightCheckedDic[parendId].Add(refreshModel);
                        //获取节点
                        CameraItemVM matchItemSon = GroupData.Where(t => t.id == refreshModel.parendId).FirstOrDefault();
                        //父节点多选中
                        if (m_RightCheckedDic[parendId].Count > 0 && !matchItemSon.IsChecked)
                            matchItemSon.IsChildMultCheck = true;
                        //判断子节点是否全部选中
                        //所有子节点被选中
                        if (matchItemSon.Children.Count(t => !t.IsChecked) < 1)
                        {
                            if (matchItemSon.IsChildMultCheck)
                                matchItemSon.IsChildMultCheck = false;
                            if (!matchItemSon.IsChecked)
                                matchItemSon.IsChecked = true;
                            return;
                        }
                    }
                }
            }
            else
            {
                if (refreshModel.treeViewType == (int)TreeNodeModelType.REGION || refreshModel.treeViewType == (int)TreeNodeModelType.MYGROUP)
                {
                    CameraItemVM matchItem = GroupData.Where(t => t.id == refreshModel.id).FirstOrDefault();
                    //下级节点被取消选中
                    if (matchItem.Children != null && matchItem.Children.Count > 0)
                    {
                        foreach (var item in matchItem.Children)
                        {
                            if (item.IsChecked)
                                item.IsChecked = false;
                        }
                    }
                    return;
                }
                else
                {
                    var parendId = refreshModel.parendId;

                    if (m_RightCheckedDic.ContainsKey(parendId))
                    {
                        if (m_RightCheckedDic[parendId].Select(t => t.id).ToList().Contains(refreshModel.id))
                        {
                            m_RightCheckedDic[parendId].RemoveAll(t => t.id == refreshModel.id);
                            if (m_RightCheckedDic[parendId].Count == 0)
                                m_RightCheckedDic.Remove(parendId);

                            //获取节点
                            CameraItemVM matchItemSon = GroupData.Where(t => t.id == refreshModel.parendId).FirstOrDefault();

                            if (m_RightCheckedDic.ContainsKey(parendId) && m_RightCheckedDic[parendId].Count > 0)
                            {
                                //父节点多选中
                                matchItemSon.IsChildMultCheck = true;
                            }
                            else
                            {
                                //父节点取消选中
                                if (matchItemSon.IsChecked)
                                    matchItemSon.IsChecked = false;
                                matchItemSon.IsChildMultCheck = false;
                            }

                            //判断子节点全部选中
                            var matchItemSonChildCount2 = matchItemSon.Children.Where(t => t.IsChecked).Count();
                            //所有子节点被取消选中
                            if (matchItemSonChildCount2 < 1)
                            {
                                matchItemSon.IsChecked = false;
                                return;
                            }
                            //子节点个数!=选中子节点个数 && 父节点选中 = 子节点多选中
                            if (matchItemSonChildCount2 < matchItemSon.Children.Count && matchItemSon.IsChecked)
                                matchItemSon.IsChildMultCheck = true;

                        }
                    }
                    return;
                }
            }
        }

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
            var newDataList = new List<CameraItemVM>();
            foreach (var item in m_leftCheckedItem)
            {
                item.treeViewArea = TreeViewArea.AddDeviceToRightGroupList;
                item.parentId = GroupData.FirstOrDefault().id;
                if (!GroupData[0].Children.Select(t => t.id).Contains(item.id) && !newDataList.Any(t => t.id == item.id))
                {
                    newDataList.Add(item);
                }
            }
            if (newDataList == null || newDataList.Count < 1)
            {
                IsLoadedData = true;
                return;
            }
            int i = 0;
            foreach (var newData in newDataList)
            {
                if (!GroupData[0].Children.Select(t => t.id).Contains(newData.id))
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () => {
                        GroupData[0].Children.Add(newData);
                        i++;
                        if (newData.IsChecked)
                        {
                            CheckBoxParas refreshModel = new CheckBoxParas()
                            {
                                id = newData.id,
                                treeNodeLevel = newData.TreeNodeLevel,
                                isCheck = newData.IsChecked,
                                parendId = GroupData[0].id,
                                treeViewType = newData.TreeNodeType
                            };
                            CallBackRightCheckBoxUpdate(refreshModel);
                        }
                        if (i == newDataList.Count)
                        {
                            IsLoadedData = true;
                        }
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
            if (GroupData[0].Children.Count > 0 && !GroupData[0].IsExpand)
            {
                GroupData[0].IsExpand = true;
            }
            var matchItemSonChildCount = GroupData[0].Children.Where(t => t.IsChecked).Count();
            //所有子节点被取消选中
            if (matchItemSonChildCount == 0)
            {
                GroupData[0].IsChildMultCheck = false;
                GroupData[0].IsChecked = false;
                return;
            }
            //子节点个数!=选中子节点个数 && 父节点选中 = 子节点多选中
            if (matchItemSonChildCount < GroupData[0].Children.Count && matchItemSonChildCount > 0)
                GroupData[0].IsChildMultCheck = true;
            if (matchItemSonChildCount == GroupData[0].Children.Count && matchItemSonChildCount > 0)
            {
                if (GroupData[0].IsChildMultCheck)
                    GroupData[0].IsChildMultCheck = false;
                if (!GroupData[0].IsChecked)
                    GroupData[0].IsChecked = true;
            }
        }
        private void DelDeviceCommand_Excute(object obj)
        {
            if (GroupData == null || GroupData.Count < 1 || GroupData[0].Children == null || GroupData[0].Children.Count < 0)
                return;
            IsLoadedData = false;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();
            int i = 0;
            var matchCount = GroupData[0].Children.Where(t => t.TreeNodeType == (int)TreeNodeModelType.DEVICE && t.IsChecked).Count();
            if (matchCount < 1)
            {
                IsLoadedData = true;
                return;
            }
            for (int j = GroupData[0].Children.Count; j > 0; j--)
            {
                var item = GroupData[0].Children[j - 1];
                if (item.TreeNodeType == (int)TreeNodeModelType.DEVICE && item.IsChecked)
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () => {
                        GroupData[0].Children.Remove(item);
                        i++;
                        if (i == matchCount)
                        {
                            IsLoadedData = true;
                        }
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);

                    if (m_RightCheckedDic.ContainsKey(GroupData[0].id) && m_RightCheckedDic[GroupData[0].id].Where(t => t.id == item.id).Count() > 0)
                        m_RightCheckedDic[GroupData[0].id].RemoveAll(t => t.id == item.id);
                }
            }
            GroupData[0].IsChecked = false;
            GroupData[0].IsChildMultCheck = false;
        }
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            m_RightCheckedDic.Clear();
            InitGroupData();
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, true, null);
        }

        private void DoneCommand_Excute(object obj)
        {//  增加过滤掉已经在当前分组中的设备 问题好1262
            List<string> addDevice = new List<string>();
            List<string> delDevice = new List<string>();
            string groupID = GroupData[0].id;
            List<string> oldDeviceCodes = new List<string>();
            var oldDevice = GroupDataMgr.GetMyGroupDataByGroupId(m_groupId).myGroupDeviceModelList;
            if (oldDevice != null && oldDevice.Count > 0)
            {
                oldDeviceCodes = oldDevice.Select(t => t.deviceCode).ToList();
            }
            var newDeviceCodes = GroupData[0].Children.Select(t => t.id).ToList();
            foreach (string deviceCode in newDeviceCodes)
            {
                if (!oldDeviceCodes.Contains(deviceCode))
                {
                    addDevice.Add(deviceCode);
                }
            }
            foreach (string deviceCode in oldDeviceCodes)
            {
                if (!newDeviceCodes.Contains(deviceCode))
                {
                    delDevice.Add(deviceCode);
                }
            }
            //增加数量限制
            if (addDevice.Count > 100)
            {
                MessageBox_Ext.Show("最多支持100台设备添加");
                return;
            }
            if (addDevice.Count > 0 || delDevice.Count > 0)
            {
                Dictionary<string, string> postPara = new Dictionary<string, string>();
                postPara.Add("groupId", groupID);
                postPara.Add("addDeviceCode", String.Join(",", addDevice));
                postPara.Add("deleDeviceCode", String.Join(",", delDevice));
                HttpMgr.SendPost(S_EditGroupDevice._ID, S_EditGroupDevice._URL, postPara);
            }
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(DeviceListCameraList, false, null);
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CascadeListCameraList, false, null);
            CyveNo.Function.DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(GroupData, false, null);
            System.Windows.Application.Current.Dispatcher.Invoke(() => window.Close());
        }

        public void MyOrgGetNextPage(CameraItemVM SelectItem)
        {
            if (SelectTabIndex == (int)AddGroupTab.EquipmentList)//我的设备
                return;

            if (!SelectItem.IsShowLoadMore)
                return;

            if (m_watingDeviceData)//互斥锁
                return;

            //标记正在获取数据
            m_watingDeviceData = true;

            //加载下一页数据
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }
        public void MyDeviceGetNextPage(CameraItemVM SelectItem)
        {
            if (SelectTabIndex == (int)AddGroupTab.CascadeDevice)//设备级联
                return;

            if (!SelectItem.IsShowLoadMore)
                return;

            if (m_watingDeviceData)//互斥锁
                return;

            //标记正在获取数据
            m_watingDeviceData = true;

            //加载下一页数据
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        // Tab 切换 
        private void SelectedChangedExcute(object obj)
        {
            switch (SelectTabIndex)
            {
                // 级联设备
                case (int)AddGroupTab.CascadeDevice:
                    break;
                // 我的设备
                case (int)AddGroupTab.EquipmentList:
                    break;
            }
        }

        private void GetDeviceListCheckedItem(ObservableCollection<CameraItemVM> cameraDeviceList)
        {
            if (cameraDeviceList == null || cameraDeviceList.Count() < 1)
                return;
            foreach (var item in cameraDeviceList)
            {
                CameraItemVM tmpVedioItem = item.Clone() as CameraItemVM;
                if (tmpVedioItem.IsChecked && tmpVedioItem.TreeNodeType == (int)TreeNodeModelType.DEVICE //监控点并且没有在列表中
                    && !m_leftCheckedItem.Contains(tmpVedioItem))
                {
                    //无相关重复设备，直接添加
                    m_leftCheckedItem.Add(tmpVedioItem);
                }
                if (item.TreeNodeType != (int)TreeNodeModelType.DEVICE && item.Children.Count() > 0)
                {
                    GetDeviceListCheckedItem(item.Children);
                }
            }
        }

        private void GetCascadeListCheckedItem(ObservableCollection<CameraItemVM> cameraCascadeList)
        {
            if (cameraCascadeList == null || cameraCascadeList.Count() < 1)
                return;
            foreach (var item in cameraCascadeList)
            {
                CameraItemVM tmpVedioItem = item.Clone() as CameraItemVM;
                if (tmpVedioItem.IsChecked && tmpVedioItem.TreeNodeType == (int)TreeNodeModelType.DEVICE //监控点并且没有在列表中
                    && !m_leftCheckedItem.Contains(tmpVedioItem))
                {
                    //无相关重复设备，直接添加
                    m_leftCheckedItem.Add(tmpVedioItem);
                }
                if (item.TreeNodeType != (int)TreeNodeModelType.DEVICE && item.Children.Count() > 0)
                {
                    GetCascadeListCheckedItem(item.Children);
                }
            }
        }

        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            var SelectItem = (sender as System.Windows.Controls.TreeView).SelectedValue as CameraItemVM;
            if (SelectItem == null)
                return;

            //不展开
            if (SelectItem.TreeNodeType == (int)TreeNodeModelType.EMPTY || SelectItem.TreeNodeType == (int)TreeNodeModelType.PLACEHOLDER)
                return;

            //根据类型获取数据
            if (SelectItem.TreeNodeType != (int)TreeNodeModelType.DEVICE)
            {
                //一旦展开成功;就会调用设备树的加载更多方法
                SelectItem.TreeViemItemExpanded();
                return;
            }
        }
        public void MyGroupItem_MouseDoubleClick()//我的分组
        {
            var SelectItem = GroupData[0];
            if (SelectItem == null)
                return;

            //不展开
            if (SelectItem.TreeNodeType == (int)TreeNodeModelType.EMPTY || SelectItem.TreeNodeType == (int)TreeNodeModelType.PLACEHOLDER)
                return;

            //根据类型获取数据
            if (SelectItem.TreeNodeType != (int)TreeNodeModelType.DEVICE)
            {
                //获取新数据
                SelectItem.IsExpand = true;// 加载
                SelectItem.TreeViemItemExpanded();
                return;
            }
        }

        public void DockPanel_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                System.Windows.Window window = System.Windows.Window.GetWindow(sender as System.Windows.Shapes.Rectangle);

                window.DragMove();
            }
        }
    }
}
