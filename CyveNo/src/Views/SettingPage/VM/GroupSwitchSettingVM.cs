/*
 * Drives a paged grid of per-device alarm push switches, fed by two device trees: a cascade tree
 * and a my-device tree, chosen by SelectTabIndex. Window_Load subscribes to tree, device-list and
 * switch-response events through EventMgr and builds both trees from the CusDeviceMgr caches;
 * Window_Closing removes the same listeners, so the two must stay paired. Paging and load-more go
 * through GetPageDataList, which slices a 50-device page from the cache or posts a device-list
 * request, and each new page calls GetDeviceSwitch to fill every row's ConfigBtnEnable. Single and
 * bulk switch changes are posted through HttpMgr, with LoadingVisiable shown by senders and
 * collapsed by response handlers.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using CefSharp;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using Stylet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Net;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Models.DataModel.Setting;
using CyveNo.ViewModels;
using CyveNo.Event;
using Lierda.WPFHelper;
using System.Data;

namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// 群设置 设置-消息推送-报警消息-管理配置-推送开关
    /// </summary>
    public class GroupSwitchSettingVM : ViewModelBase
    {
        /// <summary>
        /// Owning window, taken from the constructor argument. It stays null when that argument is
        /// null or is not a GroupSwitchSettingWindow. OkExcute closes the window through it.
        /// </summary>
        private GroupSwitchSettingWindow window;

        /// <summary>
        /// Last dispatcher operation queued while device nodes are added. Both device-list
        /// callbacks overwrite it for every device. After each overwrite they check it for Aborted
        /// and stop queuing more nodes.
        /// </summary>
        DispatcherOperation m_DispatcherOperation;

        /// <summary>
        /// 当前请求语音播报配置等待设备数据下一页返回
        /// </summary>
        bool m_watingDeviceData = false;

        /// <summary>
        /// 记录我的设备进入时左侧组织Id，其他Tab切换编辑时会有修改
        /// </summary>
        public string organizationDeviceItemId;

        #region 数据属性

        /// <summary>
        /// Tree type used by NextPage when the command has no parameter, by TreeViemItemLoadMore
        /// and by the one-argument GetDeviceSwitch. It starts as "2" and is replaced by the type of
        /// the double-clicked or load-more node. CallBackRightDeviceList sets it to "1".
        /// </summary>
        private string treeType = "2";
        /// <summary>
        /// Commands bound in the view. The constructor creates each one and forwards it to a
        /// private handler of the same purpose.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase PreviousPageCmd { get; set; }

        public CommandBase NextPageCmd { get; set; }

        public CommandBase OkCommand { get; set; }
        public CommandBase CloseAllCommand { get; set; }
        public CommandBase OpenAllCommand { get; set; }

        /// <summary>
        /// Working 1-based page number that requests and cache slicing use. Paging moves it ahead
        /// before the data arrives, and the data handlers then copy it into the bound PageIndex. It
        /// is decremented again when the right-side handlers receive a string instead of a device
        /// page.
        /// </summary>
        private int m_PageIndex = 1;

        private bool _isPrePageEnable = false;
        private bool _isNextPageEnable = false;

        private Visibility _noDataViewVisiable = Visibility.Collapsed;
        /// <summary>
        /// 当前列表为空状态的视图
        /// </summary>
        public Visibility NoDataViewVisiable
        {
            get { return _noDataViewVisiable; }
            set
            {
                _noDataViewVisiable = value;
                OnPropertyChanged(() => NoDataViewVisiable);
            }
        }

        /// <summary>
        /// The initial text matches the text SelectTabIndex sets for every tab other than 1, so the
        /// first empty view reads correctly before a tab is chosen.
        /// </summary>
        private string _noDataTips = "您暂无级联管理";
        public string NoDataTips
        {
            get { return _noDataTips; }
            set
            {
                _noDataTips = value;
                OnPropertyChanged(() => NoDataTips);
            }
        }

        /// <summary>
        /// Root nodes of the cascade tree, shown for every SelectTabIndex other than 1.
        /// InitCascadeListData builds the roots, and the Cus callbacks add groups and devices under
        /// them.
        /// </summary>
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();
        public ObservableCollection<CameraItemVM> CascadeListCameraList
        {
            set
            {
                m_CascadeListCameraList = value;
                OnPropertyChanged(() => CascadeListCameraList);
            }
            get { return m_CascadeListCameraList; }
        }

        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// 右侧设备列表显示的数据集合，就是右侧显示视图需要展示的
        /// </summary>
        public ObservableCollection<CameraItemVM> DeviceListCameraList
        {
            set
            {
                // The tree callbacks reassign this property with the collection returned by
                // DeviceTreeFunction.BindReginWithGroupDataList. The setter therefore raises a
                // notification after every bind, even though nodes are also added to the
                // collection directly.
                m_DeviceListCameraList = value;
                OnPropertyChanged(() => DeviceListCameraList);
            }
            get { return m_DeviceListCameraList; }
        }

        /// <summary>
        /// Rows of the current page. This is a List, not an observable collection, so the grid sees
        /// new rows only when a whole list is assigned; every paging path builds a new list and
        /// assigns it. Row 0 supplies parentId, region codes and treeType to PreviousPage, NextPage
        /// and SwitchAll.
        /// </summary>
        private List<MsgPushSwitchSettingModel> _switchSettingDataList = new List<MsgPushSwitchSettingModel>();
        /// <summary>
        /// 推送开关的列表数据
        /// </summary>
        public List<MsgPushSwitchSettingModel> SwitchSettingDataList
        {
            get
            {
                return _switchSettingDataList;
            }

            set
            {
                _switchSettingDataList = value;
                OnPropertyChanged(() => SwitchSettingDataList);
            }
        }

        /// <summary>
        /// Spinner state. Every request sender shows it and every response handler hides it.
        /// Callers compare before assigning so that PropertyChanged is not raised when the value is
        /// already right.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// 加载成功的视图
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// Bound page number. Its setter also keeps IsPrePageEnable in step: a value of 2 or more
        /// enables the previous button, and 1 or less disables it. The flag is written only when it
        /// actually changes.
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set
            {
                _PageIndex = value;
                if (value > 1)
                {
                    if (!IsPrePageEnable)
                    {
                        IsPrePageEnable = true;
                    }
                }
                else
                {
                    if (IsPrePageEnable)
                    {
                        IsPrePageEnable = false;
                    }
                }

                OnPropertyChanged(() => PageIndex);
            }
        }

        private int _PageIndex = 1;

        public bool IsPrePageEnable
        {
            get { return _isPrePageEnable; }
            set
            {
                _isPrePageEnable = value;
                OnPropertyChanged(() => IsPrePageEnable);
            }
        }

        /// <summary>
        /// Enabled by TreeViemItemCache while more cached pages remain, and by the device-list
        /// callbacks when a response reports more pages. It is disabled when a string-only
        /// device-list event arrives, or when the last page is shown and the server has nothing
        /// more.
        /// </summary>
        public bool IsNextPageEnable
        {
            get { return _isNextPageEnable; }
            set
            {
                _isNextPageEnable = value;
                OnPropertyChanged(() => IsNextPageEnable);
            }
        }

        private int m_selectTabIndex;
        /// <summary>
        /// A value of 1 selects the my-device tree; any other value selects the cascade tree.
        /// Setting it swaps the empty-list text and recomputes NoDataViewVisiable from the root
        /// count of the chosen tree, e.g. selecting 1 while DeviceListCameraList is empty shows the
        /// empty view.
        /// </summary>
        public int SelectTabIndex
        {
            set
            {
                m_selectTabIndex = value;
                NoDataTips = value == 1 ? "暂无添加我的设备" : "您暂无级联管理";
                JudgeNoDataViewVisiable(value == 1 ? DeviceListCameraList : CascadeListCameraList, NoDataViewVisiable);
                OnPropertyChanged(() => SelectTabIndex);
            }
            get { return m_selectTabIndex; }
        }
        #endregion
        /// <summary>
        /// Only the commands are created here. Event subscriptions and tree loading wait for
        /// Window_LoadedCommand, so nothing reacts to EventMgr before the window has loaded.
        /// </summary>
        public GroupSwitchSettingVM(object obj)
        {
            if (obj != null) window = obj as GroupSwitchSettingWindow;

            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            OkCommand = new CommandBase(OkExcute);
            CloseAllCommand = new CommandBase(CloseAllExcute);
            OpenAllCommand = new CommandBase(OpenAllExcute);
        }

        private void Window_Load(object obj)
        {
            // NotifyGetDeviceListForList and NotifyGetDeviceListForCus each get two handlers. One
            // adds device nodes to a tree; the other rebuilds the paged switch rows from the same
            // payload.
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackRightDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusRightDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);
            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            // Server responses are keyed by each response type's _ID. These four cover switch
            // queries, single switch updates, device pages and bulk region switches.
            EventMgr.AddListener(S_GetDeviceSwitch._ID, GetDeviceSwitchCallBack);
            EventMgr.AddListener(S_UpdateDeviceSwitch._ID, UpdateDeviceSwitchCallBack);
            EventMgr.AddListener(S_GetDeviceList._ID, OnAllDeviceCallBack);
            EventMgr.AddListener(S_UpdateRegionAllDeviceSwitch._ID, OnUpdateRegionAllDeviceSwitchCallBack);

            InitDeviceListData();

            InitCascadeListData();

            // Role types 2 and 4 open on tab 0, the cascade tree. Every other role opens on tab 1,
            // the my-device tree. The setter fixes the empty-view state for the trees just built.
            if ((DrareTra.LoginUserModel.roleType == 2) |/*系统管理员 放开添加我的设备权限 （2019年01月09日）*/
                    (DrareTra.LoginUserModel.roleType == 4))/*被分享的账号 有我的设备功能权限*/
            {
                SelectTabIndex = 0;
            }
            else
            {
                /*只有级联管理*/
                SelectTabIndex = 1;
            }
        }

        /// <summary>
        /// Mirrors Window_Load one for one, including both handlers of each shared device-list
        /// event. A listener added there must also be removed here.
        /// </summary>
        private void Window_Closing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackRightDeviceList);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);

            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, CallBackCusRightDeviceList);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);

            EventMgr.RemoveListener(S_GetDeviceSwitch._ID, GetDeviceSwitchCallBack);
            EventMgr.RemoveListener(S_UpdateDeviceSwitch._ID, UpdateDeviceSwitchCallBack);
            EventMgr.RemoveListener(S_GetDeviceList._ID, OnAllDeviceCallBack);
            EventMgr.RemoveListener(S_UpdateRegionAllDeviceSwitch._ID, OnUpdateRegionAllDeviceSwitchCallBack);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(Object obj)
        {
            // The guard reads the bound PageIndex, but the step changes m_PageIndex. For example,
            // on page 3 m_PageIndex drops to 2, and GetPageDataList serves page 2 from the cache
            // if LastPageIndex is above 2.
            if (PageIndex <= 1)
            {
                return;
            }

            if (PageIndex != 1)
            {
                m_PageIndex--;
            }
            // Row 0's parentId identifies the node whose devices are listed, so this needs at
            // least one row on the page.
            MsgPushSwitchSettingModel model = SwitchSettingDataList.ElementAt(0);
            GetPageDataList(model.parentId, treeType);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPage(Object obj)
        {
            // With no rows there is no parentId to page from, so nothing happens.
            if (SwitchSettingDataList.Count == 0)
            {
                return;
            }

            MsgPushSwitchSettingModel model = SwitchSettingDataList.ElementAt(0);

            // A command parameter, when given, overrides treeType. Otherwise the type of the last
            // expanded or load-more node is used.
            if (obj == null)
            {
                obj = treeType;
            }
            // The page advances before the lookup because GetPageDataList compares m_PageIndex
            // with LastPageIndex. For example, with LastPageIndex 4, going from page 2 to 3 reads
            // the cache, while going to page 4 posts a request for page 4.
            m_PageIndex++;

            GetPageDataList(model.parentId, obj.ToString());
        }

        private void OkExcute(object obj)
        {
            // Window.GetWindow resolves the Window that hosts the stored window object and closes
            // that.
            Window.GetWindow(window).Close();
        }

        #region 开启关闭全部
        /// <summary>
        /// 开启、关闭全部
        /// </summary>
        /// <param name="open"></param>
        private void SwitchAll(bool open)
        {
            // Applies one status to every device under the region of row 0. The request is
            // region-wide and is not limited to the rows of the current page.
            if (SwitchSettingDataList.Count == 0)
            {
                return;
            }

            MsgPushSwitchSettingModel curItem = SwitchSettingDataList.ElementAt(0);
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Rows of tree type "6" send realRegionCode as regionCode, and other rows send
            // regionCode. This matches SwitchConfigExcute, which adds realRegionCode only for type
            // "6".
            param.Add("regionCode", curItem.treeType == "6" ? curItem.realRegionCode : curItem.regionCode);
            param.Add("switchStatus", open ? "1" : "0");
            param.Add("treeType", curItem.treeType);
            // OnUpdateRegionAllDeviceSwitchCallBack reads this open flag back as args[1] and
            // applies it to the rows shown.
            HttpMgr.SendPost(S_UpdateRegionAllDeviceSwitch._ID, S_UpdateRegionAllDeviceSwitch._URL, param, open);
        }

        private void CloseAllExcute(object obj)
        {
            SwitchAll(false);
        }

        private void OpenAllExcute(object obj)
        {
            SwitchAll(true);
        }
        #endregion

        #region 双击设备树
        /// <summary>
        /// Reacts only to group-like nodes: load-more and loading placeholders and device nodes are
        /// ignored. The node's treeType becomes the current treeType before expansion, so the
        /// paging requests that follow use it.
        /// </summary>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            TreeView treeView = sender as TreeView;
            Debug.Assert(treeView != null, "树型控件为空");
            CameraItemVM SelectItem = treeView.SelectedValue as CameraItemVM;
            if (SelectItem == null)
                return;
            if (SelectItem.TreeNodeType == (int)TreeNodeType.LOADMORE ||
                SelectItem.TreeNodeType == (int)TreeNodeType.LOADING)//如果是加载更多，或者加载中，则不处理
            {
                return;
            }
            else if (SelectItem.TreeNodeType != (int)TreeNodeType.DEVICE)
            {
                treeType = SelectItem.treeType;
                //客户第一层节点不加载设备
                if (SelectItem.parentId == null && SelectItem.treeType == "6" && SelectItem.id == SelectItem.DisplayName)
                {
                    // A parentless node of type "6" whose id equals its display name is the kind
                    // of node InitCascadeListData rewrites that way. It is expanded with its own
                    // isSearchInfo flag instead of true and then returns.
                    SelectItem.TreeViemItemExpanded(SelectItem.isSearchInfo);
                    return;
                }
                SelectItem.TreeViemItemExpanded(true);
            }
        }
        #endregion

        #region 右侧树数据操作
        /// <summary>
        /// 获取下一页，用户选中加载更多时触发该回调
        /// </summary>
        /// <param name="SelectItem"></param>
        public void MyOrgGetNextPage(CameraItemVM SelectItem)
        {
            // Acts only while tab 0 is selected, the node offers more data and no device page is
            // pending. m_watingDeviceData is cleared only by the device-list and net-error
            // callbacks, so load-more clicks are ignored until one of them runs.
            if (SelectTabIndex == 1) { return; }
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }

            if (m_watingDeviceData)//延时等待右侧设备数据返回
            {
                return;
            }
            m_watingDeviceData = true;

            m_PageIndex++;//一定要是等于上一次请求的页数
            treeType = SelectItem.treeType;
            // isLoadMore true makes GetPageDataList post a server request even when m_PageIndex is
            // still within the cached pages.
            GetPageDataList(SelectItem.parentId, SelectItem.treeType, true);
        }
        /// <summary>
        /// 获取下一页，用户选中加载更多时触发该回调
        /// </summary>
        /// <param name="SelectItem"></param>
        public void MyDeviceGetNextPage(CameraItemVM SelectItem)
        {
            // Same flow as MyOrgGetNextPage, but active for every tab other than 0; only the order
            // of the page step and the flag differs.
            if (SelectTabIndex == 0) { return; }
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            if (m_watingDeviceData)//延时等待右侧设备数据返回
            {
                return;
            }
            m_PageIndex++;//一定要是等于上一次请求的页数
            m_watingDeviceData = true;
            treeType = SelectItem.treeType;
            GetPageDataList(SelectItem.parentId, SelectItem.treeType, true);
        }
        #endregion

        /// <summary>
        /// 开关配置
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchConfigExcute(object obj, bool ischeck)
        {
            // The grid's CurrentItem picks the row. When it is not a MsgPushSwitchSettingModel the
            // call ends without a request.
            DataGrid dataGrid = obj as DataGrid;
            MsgPushSwitchSettingModel curItem = dataGrid.CurrentItem as MsgPushSwitchSettingModel;

            if (curItem == null)
            {
                return;
            }

            // deviceInfoArr has the form UID:status, e.g. a row with UID "A1" switched on sends
            // "A1:1", and switched off sends "A1:0".
            string deviceInfoArr = curItem.UID + ":";
            if (ischeck)
            {
                deviceInfoArr += "1";
            }
            else
            {
                deviceInfoArr += "0";
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("treeType", curItem.treeType);
            param.Add("deviceInfoArr", deviceInfoArr);
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }

            // Only type "6" rows send a region code. For other types the server gets just treeType
            // and the device pair.
            if (curItem.treeType == "6")
            {
                param.Add("regionCode", curItem.realRegionCode);
            }
            // The response goes to UpdateDeviceSwitchCallBack, which hides the spinner and either
            // confirms or shows the server message.
            HttpMgr.SendPost(S_UpdateDeviceSwitch._ID, S_UpdateDeviceSwitch._URL, param);
        }

        #region 接口回调
        private void OnUpdateRegionAllDeviceSwitchCallBack(Object pArg)
        {
            // The spinner is hidden first, whatever the result. pArg is an object array: element 0
            // is the response and element 1 is the open flag passed by SwitchAll.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (LoadingVisiable != Visibility.Collapsed)
                {
                    LoadingVisiable = Visibility.Collapsed;
                }
            });

            object[] args = pArg as Object[];

            S_UpdateRegionAllDeviceSwitch responseEntity = args[0] as S_UpdateRegionAllDeviceSwitch;
            // A non-zero code leaves the rows unchanged and shows the server message instead.
            if (responseEntity.code != 0)
            {
                NetDataCommon.ShowNetMsg(responseEntity);
                return;
            }

            // Only the rows on the current page are updated locally. bool.Parse reads the flag's
            // text, "True" or "False", back into a bool.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                foreach (MsgPushSwitchSettingModel item in SwitchSettingDataList)
                {
                    item.ConfigBtnEnable = bool.Parse(args[1].ToString());
                }
            });
        }

        private void OnAllDeviceCallBack(Object pArg)
        {
            // Hides the spinner that TreeViemItemLoadMore shows before its device-list request.
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }
        }
        private void GetDeviceSwitchCallBack(Object pArg)
        {
            // The spinner is hidden before the null check, so a null response still ends the
            // loading state.
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }

            if (pArg == null)
            {
                return;
            }

            S_GetDeviceSwitch responseEntity = pArg as S_GetDeviceSwitch;

            if (responseEntity.code != 0)
            {
                NetDataCommon.ShowNetMsg(responseEntity);
                return;
            }

            // Each returned device is matched to a row by UID == deviceCode. switchStatus 1 turns
            // the switch on and any other value turns it off. Returned devices with no row on the
            // current page are skipped.
            if (responseEntity.data != null && responseEntity.data.Count > 0)
            {
                List<AlertDeviceSwitchSearchDto> result = responseEntity.data;

                foreach (AlertDeviceSwitchSearchDto item in result)
                {
                    // Each update is queued separately at Background priority. The row lookup runs
                    // when the queued item runs, so if a newer page has replaced
                    // SwitchSettingDataList by then, the lookup runs against the new rows.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        MsgPushSwitchSettingModel model = SwitchSettingDataList.SingleOrDefault(t => { return t.UID == item.deviceCode; });
                        if (model != null) { 
                            model.ConfigBtnEnable = item.switchStatus == 1;
                        }
                    }
                    ));
                }
            }
        }

        private void UpdateDeviceSwitchCallBack(Object pArg)
        {
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }

            if (pArg == null)
            {
                return;
            }
            S_UpdateDeviceSwitch responseEntity = pArg as S_UpdateDeviceSwitch;
            if (responseEntity.code != 0)
            {
                NetDataCommon.ShowNetMsg(responseEntity);
                return;
            }
            // Success only shows a confirmation; no rows are fetched again.
            MessageBox_Ext.Show("设置成功");
        }
        #endregion

        #region 设备树二次加工数据

        #region 我的设备
        /// <summary>
        /// Rebuilds the group children of a my-device node. Group, subgroup and LOADINGLAST
        /// children are removed while device children stay, then each entry of
        /// organizationDeviceModelListDict becomes a region node bound into the tree. Statistics
        /// are requested for the new nodes only.
        /// </summary>
        private void CallBackReginWithGroupDataList(Object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("下级节点数据回调", () =>
            {
                CameraItemVM SelectedItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                if (SelectedItem != null)
                {
                    List<CameraItemVM> list = new List<CameraItemVM>();
                    foreach (CameraItemVM childrenItem in SelectedItem.Children)
                    {
                        if (childrenItem.TreeNodeType == (int)TreeNodeType.GROUP || childrenItem.TreeNodeType == (int)TreeNodeType.SUBGROUP || childrenItem.TreeNodeType == (int)TreeNodeType.LOADINGLAST)
                        {
                            list.Add(childrenItem);
                        }
                    }
                    // Removal happens in a second loop because removing from Children while it is
                    // being enumerated would throw.
                    foreach (CameraItemVM childrenItem in list)
                    {
                        SelectedItem.Children.Remove(childrenItem);
                    }
                }

                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> reginWithGroupList = new ObservableCollection<CameraItemVM>();
                    foreach (KeyValuePair<string, OrganizationDeviceItem> item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem organizationDeviceNode = item.Value;

                        CameraItemVM cameraNode = TreeDataManager.Instance().CreatRegionNode(organizationDeviceNode);
                        reginWithGroupList.Add(cameraNode);

                        // The collection returned by BindReginWithGroupDataList is reassigned on
                        // every group, so the property raises a notification after each bind.
                        DeviceListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(DeviceListCameraList, cameraNode);
                    }

                    TreeDataManager.Instance().getRegionWithStatisticList(reginWithGroupList);
                }
            });
        }

        /// <summary>
        /// 给设备树绑定数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(Object pArgs)
        {
            // A string argument carries only a parent id. The node's loading placeholder is
            // removed, next paging is disabled and the pending flag is cleared. Any other argument
            // is treated as an OrganizationDeviceItem holding one page of devices.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    IsNextPageEnable = false;
                    string parentId = pArgs.ToString();
                    CameraItemVM reginWithGroupItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parentId);
                    if (reginWithGroupItem == null)
                    {
                        return;
                    }
                    DeviceTreeFunction.RemoveLoadingItem(reginWithGroupItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM currentItem = null;

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            AsyncExecuteHelper.AsyncExecuteContinueWith(
                "逐步清空设备树数据",
                () =>
                {
                    // With NeedRefresh set, the node is found from the item and its device
                    // children are removed one by one. Otherwise the node is found through the
                    // first device's parentId, so this path needs a non-empty deviceModelList.
                    if (organizationDeviceItem.NeedRefresh)
                    {
                        currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem);
                        if (currentItem != null)
                        {
                            /// 清空数据，只包含设备节点
                            treeThreadHelper.RemoveDataOneByOne(currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                        }
                    }
                    else
                    {
                        //需要新增数据
                        DeviceItem deviceItem = organizationDeviceItem.deviceModelList.FirstOrDefault();
                        currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, deviceItem.parentId);
                    }
                    return true;
                },
                () =>
                {
                    // Without a target node there is nothing to add to, so only the pending flag
                    // is released.
                    if (currentItem == null)
                    {
                        m_watingDeviceData = false;
                        return;
                    }
                    List<DispatcherOperation> operations = new List<DispatcherOperation>();
                    foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                    {
                        // Each device node is added by its own dispatcher operation, and queuing
                        // stops once an operation reports Aborted.
                        this.m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载设备树设备列表数据", () =>
                        {
                            {
                                CameraItemVM cameraNode = TreeDataManager.Instance().CreatDeviceNode(item);

                                currentItem.Children.Add(cameraNode);

                            }
                        });

                        if (this.m_DispatcherOperation != null && this.m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                        if (this.m_DispatcherOperation != null)
                        {
                            operations.Add(this.m_DispatcherOperation);
                        }
                    }

                    //防止异步数据填充没有完成
                    foreach (DispatcherOperation operation in operations)
                    {
                        // Waiting on every queued operation blocks this thread until all device
                        // nodes are in the tree, so the marker step queued next sees every added
                        // node.
                        operation.Wait();
                    }

                    // When the node has more pages, the load-more child is handled by
                    // SetLoadingLast and the next button is enabled. When it has none, the
                    // placeholder is removed. This runs at Background priority.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", new Action(() =>
                    {
                        if (organizationDeviceItem.IsShowLoadMore)
                        {
                            //若有下一页，根据条件确认是否要去掉加载更多节点
                            if (currentItem == null)
                            {
                                return;
                            }
                            DeviceTreeFunction.SetLoadingLast(currentItem.Children);

                            if (!IsNextPageEnable)
                            {
                                IsNextPageEnable = true;
                            }
                        }
                        else
                        {
                            //此节点没有下一页
                            if (currentItem == null)
                            {
                                return;
                            }
                            DeviceTreeFunction.RemoveLoadingItem(currentItem.Children);
                        }

                    }), DispatcherPriority.Background);

                    // The pending flag is released as soon as the marker step is queued, without
                    // waiting for it to run.
                    m_watingDeviceData = false;
                });
        }

        /// <summary>
        /// Second handler of the my-device device-list event; it rebuilds the switch rows from the
        /// same page the tree receives. A string argument rolls m_PageIndex back by one, undoing
        /// the step taken before the request.
        /// </summary>
        private void CallBackRightDeviceList(Object pArgs)
        {
            if (pArgs is string)
            {
                m_PageIndex--;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的设备更新开关设置数据列表", () =>
            {
                List<MsgPushSwitchSettingModel> list = new List<MsgPushSwitchSettingModel>();

                foreach (DeviceItem deviceItem in organizationDeviceItem.deviceModelList)
                {
                    MsgPushSwitchSettingModel model = new MsgPushSwitchSettingModel();
                    model.DeviceName = deviceItem.deviceName;
                    model.UID = deviceItem.deviceCode;
                    model.ConfigBtnEnable = false;
                    // A row takes the node id as its parentId and falls back to
                    // organizationDeviceItemId when that id is null.
                    model.parentId = organizationDeviceItem.id != null ? organizationDeviceItem.id : organizationDeviceItemId;
                    model.realRegionCode = organizationDeviceItem.realRegionCode;
                    model.regionCode = organizationDeviceItem.regionCode;
                    model.treeType = organizationDeviceItem.treeType;
                    list.Add(model);
                }

                SwitchSettingDataList = list;
                // LastPageIndex minus one is taken as the page just received, e.g. LastPageIndex 4
                // gives page 3 for both PageIndex and m_PageIndex. treeType is then set to "1".
                PageIndex = m_PageIndex = organizationDeviceItem.LastPageIndex - 1;
                treeType = "1";
                // Switch states are queried only when the page has devices, using the node's own
                // tree type and realRegionCode.
                if (organizationDeviceItem.deviceModelList.Count > 0)
                GetDeviceSwitch(string.Join(",", organizationDeviceItem.deviceModelList.Select(t => t.deviceCode)), organizationDeviceItem.treeType, organizationDeviceItem.realRegionCode);
            });
        }
        #endregion

        #region 监控目录
        /// <summary>
        /// 给设备树绑定数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusReginWithGroupDataList(Object pArgs)
        {
            // Cascade counterpart of CallBackReginWithGroupDataList, run synchronously on the
            // dispatcher. When the node is not yet in the tree, a collapsed region node is created
            // under its parent; if the parent is missing too, nothing changes.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            Application.Current.Dispatcher.Invoke(() =>
            {
                CameraItemVM SelectedItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                if (SelectedItem != null)
                {
                    //移除根节点没有设备的子节点
                    while (SelectedItem.Children.Count == 1 && SelectedItem.Children[0].id == SelectedItem.Children[0].parentId)
                    {
                        // Descends through single-child chains in which the only child's id equals
                        // its own parentId, then prunes group children from the deepest such node.
                        // For example, root with sole child X where X.id equals X.parentId prunes
                        // X's children.
                        SelectedItem = SelectedItem.Children[0];
                    }

                    List<CameraItemVM> list = new List<CameraItemVM>();
                    foreach (CameraItemVM childrenItem in SelectedItem.Children)
                    {
                        if (childrenItem.TreeNodeType == (int)TreeNodeType.GROUP || childrenItem.TreeNodeType == (int)TreeNodeType.SUBGROUP || childrenItem.TreeNodeType == (int)TreeNodeType.LOADINGLAST)
                        {
                            list.Add(childrenItem);
                        }
                    }
                    foreach (CameraItemVM childrenItem in list)
                    {
                        SelectedItem.Children.Remove(childrenItem);
                    }
                }
                else
                {
                    string parentId = organizationDeviceItem.parentId;
                    CameraItemVM parentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                    if (parentItem == null)
                    {
                        return;
                    }

                    CameraItemVM vm = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem);
                    vm.IsExpand = false;
                    parentItem.Children.Add(vm);
                }

                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> reginWithGroupList = new ObservableCollection<CameraItemVM>();
                    foreach (KeyValuePair<string, OrganizationDeviceItem> item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem organizationDeviceNode = item.Value;

                        CameraItemVM cameraNode = TreeDataManager.Instance().CreatRegionNode(organizationDeviceNode);
                        cameraNode.IsExpand = false;
                        reginWithGroupList.Add(cameraNode);
                        
                        CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, cameraNode);
                    }
                    // Statistics and online counts are requested for the new group nodes, using
                    // this node's regionType and realRegionCode.
                    TreeDataManager.Instance().requestRegionWithStatisticListNew(organizationDeviceItem.regionType.ToString(), organizationDeviceItem.realRegionCode, reginWithGroupList);
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount(organizationDeviceItem.regionType.ToString(), organizationDeviceItem.realRegionCode, reginWithGroupList);
                }
            });
        }

        /// <summary>
        /// 给设备树绑定数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusDeviceList(Object pArgs)
        {
            // Same flow as CallBackDeviceList, applied to the cascade tree, with one addition in
            // the lookup step: the node's device count text is refreshed from the response.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    IsNextPageEnable = false;
                    string parentId = pArgs.ToString();
                    CameraItemVM reginWithGroupItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                    if (reginWithGroupItem == null)
                    {
                        return;
                    }
                    DeviceTreeFunction.RemoveLoadingItem(reginWithGroupItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            var parentCode = organizationDeviceItem.id;

            CameraItemVM currentItem = null;

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            AsyncExecuteHelper.AsyncExecuteContinueWith(
                "逐步清空组织树数据",
                () =>
                {
                    if (organizationDeviceItem.NeedRefresh)
                    {
                        currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem);
                        if (currentItem != null)
                        {
                            /// 清空数据，只包含设备节点
                            treeThreadHelper.RemoveDataOneByOne(currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                        }
                    }
                    else
                    {
                        //需要新增数据
                        DeviceItem deviceItem = organizationDeviceItem.deviceModelList.FirstOrDefault();
                        currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, deviceItem.parentId);
                    }
                    if (currentItem != null && organizationDeviceItem.onlineDeviceCount != null && organizationDeviceItem.deviceCount != null)
                    {
                        // Both counts must be present. For example, 3 online out of 10 devices
                        // gives "(3/10)".
                        currentItem.DeviceCountFormat = string.Format("({0}/{1})", organizationDeviceItem.onlineDeviceCount, organizationDeviceItem.deviceCount);
                    }
                    return true;
                },
                () =>
                {
                    if (currentItem == null)
                    {
                        m_watingDeviceData = false;
                        return;
                    }
                    List<DispatcherOperation> operations = new List<DispatcherOperation>();
                    foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                    {
                        this.m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载组织树设备列表数据", () =>
                        {
                            {
                                CameraItemVM cameraNode = TreeDataManager.Instance().CreatDeviceNode(item);

                                currentItem.Children.Add(cameraNode);

                            }
                        });

                        if (this.m_DispatcherOperation != null && this.m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                        if (this.m_DispatcherOperation != null)
                        {
                            operations.Add(this.m_DispatcherOperation);
                        }
                    }

                    //防止异步数据填充没有完成
                    foreach (DispatcherOperation operation in operations)
                    {
                        operation.Wait();
                    }

                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", new Action(() =>
                    {
                        // currentItem is not checked again here, because the null return above
                        // ends the step before anything is queued.
                        if (organizationDeviceItem.IsShowLoadMore)
                        {
                            //若有下一页，根据条件确认是否要去掉加载更多节点
                            DeviceTreeFunction.SetLoadingLast(currentItem.Children);

                            if (!IsNextPageEnable)
                            {
                                IsNextPageEnable = true;
                            }
                        }
                        else
                        {
                            //此节点没有下一页
                            DeviceTreeFunction.RemoveLoadingItem(currentItem.Children);
                        }

                    }), DispatcherPriority.Background);

                    m_watingDeviceData = false;
                });
        }

        /// <summary>
        /// 超时或者网络错误 清空节点
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetError(Object pArgs)
        {
            // Only string arguments, which carry a parent id, are handled. LoadAgain is applied to
            // that node's children in the my-device tree, and the pending flag is cleared so a
            // later load-more is accepted.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    string parentId = pArgs.ToString();
                    CameraItemVM reginWithGroupItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parentId);
                    if (reginWithGroupItem != null)
                    {
                        DeviceTreeFunction.LoadAgain(reginWithGroupItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }

        private void CallBackDeviceListNetErrorForCus(Object pArgs)
        {
            // Same as CallBackDeviceListNetError, looking the node up in the cascade tree instead.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    string parentId = pArgs.ToString();
                    CameraItemVM reginWithGroupItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentId);
                    if (reginWithGroupItem != null)
                    {
                        DeviceTreeFunction.LoadAgain(reginWithGroupItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }

        /// <summary>
        /// Cascade counterpart of CallBackRightDeviceList. It also stores each row's parentId in
        /// organizationDeviceItemId, so a later page whose node id is null falls back to it. It
        /// leaves treeType unchanged.
        /// </summary>
        private void CallBackCusRightDeviceList(Object pArgs)
        {
            if (pArgs is string)
            {
                m_PageIndex--;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("监控目录更新开关设置数据列表", () =>
            {
                List<MsgPushSwitchSettingModel> list = new List<MsgPushSwitchSettingModel>();

                foreach (DeviceItem deviceItem in organizationDeviceItem.deviceModelList)
                {
                    MsgPushSwitchSettingModel model = new MsgPushSwitchSettingModel();
                    model.DeviceName = deviceItem.deviceName;
                    model.UID = deviceItem.deviceCode;
                    model.ConfigBtnEnable = false;
                    model.parentId = organizationDeviceItem.id != null ? organizationDeviceItem.id : organizationDeviceItemId;
                    model.realRegionCode = organizationDeviceItem.realRegionCode;
                    model.regionCode = organizationDeviceItem.regionCode;
                    model.treeType = organizationDeviceItem.treeType;
                    list.Add(model);
                    organizationDeviceItemId = model.parentId;
                }

                SwitchSettingDataList = list;
                // The same LastPageIndex minus one rule sets the current page, e.g. LastPageIndex
                // 2 gives page 1.
                PageIndex = m_PageIndex = organizationDeviceItem.LastPageIndex - 1;
                if (organizationDeviceItem.deviceModelList.Count > 0)
                GetDeviceSwitch(string.Join(",", organizationDeviceItem.deviceModelList.Select(t => t.deviceCode)), organizationDeviceItem.treeType, organizationDeviceItem.realRegionCode);
            });
        }
        #endregion

        /// <summary>
        /// 加载中回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackLoadingDevices(object pArg)
        {
            // Marks a node's load-more child as loading; TreeViemItemLoadMore raises this event
            // right after posting its request. Search nodes, and nodes not found in the chosen
            // tree, are skipped. Tab 0 looks in the cascade tree and every other tab in the
            // my-device tree.
            if (pArg == null)
            {
                return;
            }

            CameraItemVM treeItem = null;
            OrganizationDeviceItem parentPItem = pArg as OrganizationDeviceItem;

            if (parentPItem != null && parentPItem.isSearchNode)
            {
                return;
            }

            //与其他页签无关，查询操作另外写
            if (SelectTabIndex == 0)

            {
                treeItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, parentPItem);
            }
            else
            {
                treeItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, parentPItem);
            }


            if (treeItem == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载中", () =>
            {
                // Only the first child with IsShowLoadMore changes. A null Children collection
                // leaves everything as it is.
                CameraItemVM vm = treeItem.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                if (vm != null)
                {
                    vm.DisplayName = "加载中";
                    vm.IsLoadingImgGif = true;
                }
            });
        }
        #endregion

        #region 初始化数据
        private void JudgeNoDataViewVisiable<T>(ObservableCollection<T> List, Visibility visibility)
        {
            // A null or empty collection shows the empty view; any item hides it.
            if (List != null && List.Count > 0)
            {
                NoDataViewVisiable = Visibility.Collapsed;
            }
            else
            {
                NoDataViewVisiable = Visibility.Visible;
            }
        }
        /// <summary>
        /// 初始化分页获取数据（以设备为单位）
        /// </summary>
        /// <param name="Id">ID</param>
        /// <param name="treeType">树节点类型</param>
        private void GetPageDataList(string Id, string treeType, bool isLoadMore = false)
        {
            OrganizationDeviceItem organizationItem = null;

            // Tree types "2" and "6" read the cascade cache and stamp the cascade start time. Every
            // other type reads the my-device cache.
            if (treeType == "2" || treeType == "6")
            {
                organizationItem =  CusDeviceMgr.GetOrganizationDeviceItem(Id, -1, CusDeviceMgr.GetAllOrganizationCusDevice());
                CusDeviceMgr.dtCascadeListBegin = DateTime.Now;
            }
            else
            {
                organizationItem = CusDeviceMgr.GetOrganizationDeviceItem(Id, -1, CusDeviceMgr.GetAllOrganizationDevice());
                CusDeviceMgr.dtDeviceListBegin = DateTime.Now;
            }

            // The cache serves pages below LastPageIndex. Once m_PageIndex reaches it, or when
            // isLoadMore is set, the server is asked. For example, with LastPageIndex 3,
            // m_PageIndex 2 reads the cache and m_PageIndex 3 requests page 3. The single |
            // evaluates both sides and gives the same result as ||.
            if (organizationItem.LastPageIndex <= m_PageIndex | isLoadMore)
            {//当前页大于最后页
                TreeViemItemLoadMore(organizationItem);
            }
            else
            {
                TreeViemItemCache(organizationItem);
            }
        }

        /// <summary>
        /// 节点展开 加载
        /// </summary>
        /// <param name="selectedItem"></param>
        private void TreeViemItemLoadMore(OrganizationDeviceItem organizationDeviceItem)
        {
            // Asks the server for the node's next page: pageNo is its LastPageIndex and pageSize
            // is 50, the same page size TreeViemItemCache slices by. The node goes along with the
            // request, and NotifyLoadingDevices is raised so the tree can mark its load-more
            // child.
            Dictionary<string, string> param = new Dictionary<string, string>();

            CusDeviceMgr.dtCascadeListBegin = DateTime.Now;

            param = new Dictionary<string, string>();
            param.Add("regionId", organizationDeviceItem.regionCode);
            param.Add("type", organizationDeviceItem.treeType);
            param.Add("pageSize", 50.ToString());
            param.Add("pageNo", organizationDeviceItem.LastPageIndex.ToString());
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            param.Add("isIotDevice", "0");
            // The field treeType is passed here, not the node's own treeType.
            HttpMgr.SendPost(S_GetDeviceList._ID, S_GetDeviceList._URL, param, treeType, organizationDeviceItem, false);

            EventMgr.TriggerEvent(EventId.NotifyLoadingDevices, organizationDeviceItem);
        }

        /// <summary>
        /// 获取的数据通过缓存获取，实现分页
        /// </summary>
        /// <param name="organizationDeviceItem"></param>
        private void TreeViemItemCache(OrganizationDeviceItem organizationDeviceItem)
        {
            int onlineCount = 0;
            // Pages are 50 devices, matching the pageSize sent in TreeViemItemLoadMore. Page 3
            // takes items 100 to 149. If the slice is empty, the method returns before PageIndex,
            // the rows or the buttons change.
            List<DeviceItem> items = organizationDeviceItem.deviceModelList.Skip((m_PageIndex - 1) * 50)
                  .Take(50).ToList();

            if (items == null || items.Count < 1)
            {
                return;
            }

            List<MsgPushSwitchSettingModel> list = new List<MsgPushSwitchSettingModel>();
            // PageIndex is committed only after a non-empty slice, so the previous button follows
            // the rows actually shown.
            PageIndex = m_PageIndex;

            ///缓存数据
            foreach (DeviceItem deviceItem in items)
            {
                MsgPushSwitchSettingModel model = new MsgPushSwitchSettingModel();
                model.DeviceName = deviceItem.deviceName;
                model.UID = deviceItem.deviceCode;
                model.ConfigBtnEnable = false;
                model.parentId = organizationDeviceItem.id != null ? organizationDeviceItem.id : organizationDeviceItemId;
                model.realRegionCode = organizationDeviceItem.realRegionCode;
                model.regionCode = organizationDeviceItem.regionCode;
                model.treeType = organizationDeviceItem.treeType;
                list.Add(model);
                // onlineCount covers the devices on this page only.
                if (deviceItem.onlineStatus) { onlineCount++; }
            }

            SwitchSettingDataList = list;

            //初始时，下一页按钮状态
            if (!IsNextPageEnable)
            {
                // Next is enabled while PageIndex is below LastPageIndex - 1. For example,
                // LastPageIndex 4 enables it on pages 1 and 2, while page 3 is the last page
                // already loaded.
                if (PageIndex < organizationDeviceItem.LastPageIndex - 1)
                {
                    IsNextPageEnable = true;
                }
            }
            if (IsNextPageEnable)
            {
                // On or past the last loaded page, next is disabled only when the server reports
                // no more pages. Otherwise it stays enabled so that NextPage moves on to a server
                // request.
                if (PageIndex >= organizationDeviceItem.LastPageIndex - 1)
                {
                    if (!organizationDeviceItem.IsShowLoadMore)
                    {
                        IsNextPageEnable = false;

                        int onlineDeviceCount = 0;
                        int.TryParse(organizationDeviceItem.onlineDeviceCount?.ToString(), out onlineDeviceCount);
                        // A null or unparsable onlineDeviceCount reads as 0, so any online device
                        // on such a page clears the status cache for tree type "2".
                        if (onlineDeviceCount < onlineCount && organizationDeviceItem.treeType == "2")
                        {  
                            // 清理一次节点缓存
                            TreeDataManager.Instance().requestClearAllDeviceStatusCache();
                        }
                    }
                }
            }
            // The switch query covers only this page's device codes, joined with commas.
            if (items.Count > 0) 
            GetDeviceSwitch(string.Join(",", items.Select(t => t.deviceCode)), organizationDeviceItem.treeType, organizationDeviceItem.realRegionCode);
        }

        /// <summary>
        /// 初始化设备树数据
        /// </summary>
        private void InitDeviceListData()
        {
            // Rebuilds the my-device roots from the CusDeviceMgr cache. A null or empty cache
            // leaves the tree cleared.
            Dictionary<string, OrganizationDeviceItem> dict = CusDeviceMgr.GetAllOrganizationDevice();
            this.DeviceListCameraList.Clear();

            if (dict != null)
            {
                if (dict.Count > 0)
                {
                    foreach (var parentItem in dict)
                    {
                        var organizationDeviceNode = parentItem.Value;

                        CameraItemVM cameraNode = TreeDataManager.Instance().CreatRegionNode(organizationDeviceNode);
                        cameraNode.IsExpand = false;
                        // Each collapsed root is added through the UI helper, and statistics are
                        // then requested for the whole collection.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化设备列表数据回调", () =>
                        {
                            DeviceListCameraList.Add(cameraNode);
                        });
                    }
                    TreeDataManager.Instance().getRegionWithStatisticList(DeviceListCameraList);
                }
            }
        }

        /// <summary>
        /// 初始化设备树数据
        /// </summary>
        private void InitCascadeListData()
        {
            //监控目录重新加工
            Dictionary<string, OrganizationDeviceItem> cushash = CusDeviceMgr.GetAllOrganizationCusDevice();
            // Rebuilds the cascade roots from the cascade cache. A null or empty cache leaves the
            // tree cleared.
            this.CascadeListCameraList.Clear();
            if (cushash != null)
            {
                if (cushash.Count > 0)
                {
                    // The jiankongRoot entry, when present, becomes the first root, collapsed and
                    // with its checkbox disabled. The loop below skips that entry.
                    if (cushash.ContainsKey("jiankongRoot"))
                    {
                        //监控根节点
                        var jiankongRootKeyItem = cushash["jiankongRoot"];
                        CameraItemVM jiankongRootItem = TreeDataManager.Instance().CreatRegionNode(jiankongRootKeyItem, false, TreeViewArea.AddDeviceToLeftCascadeList);
                        jiankongRootItem.IsCheckBoxEnable = false;
                        jiankongRootItem.IsExpand = false;
                        CascadeListCameraList.Add(jiankongRootItem);
                    }

                    foreach (var parentItem in cushash)
                    {
                        if (parentItem.Key == "jiankongRoot")
                        {
                            continue;
                        }
                        var organizationDeviceNode = parentItem.Value;

                        CameraItemVM regionNode = TreeDataManager.Instance().CreatRegionNode(organizationDeviceNode);

                        //客户父节点特殊处理
                        if (regionNode.treeType == "6" && regionNode.parentId == null && organizationDeviceNode.name != organizationDeviceNode.rootName)
                        {
                            // For a parentless type "6" node whose name differs from rootName, the
                            // display name becomes its id and both region codes, and both counts
                            // are reset to 0. TreeViemItem_MouseDoubleClick recognises these nodes
                            // by id equal to DisplayName.
                            regionNode.id = regionNode.DisplayName;
                            regionNode.regionCode = regionNode.DisplayName;
                            regionNode.realRegionCode = regionNode.DisplayName;
                            regionNode.OnLineCount = 0;
                            regionNode.DeviceCount = 0;
                        }
                        //数据去重
                        var existItem = CascadeListCameraList.FirstOrDefault(obj => obj.DisplayName == regionNode.DisplayName);
                        if (existItem != null)
                        {
                            var existItemIndex = CascadeListCameraList.IndexOf(existItem);
                        }
                        else
                        {
                            CascadeListCameraList.Add(regionNode);
                        }

                        // The second check adds the node when no root has its id. A node whose
                        // display name already exists but whose id is new therefore still becomes
                        // a root.
                        if (CascadeListCameraList.Where(t => t.id == regionNode.id).ToList().Count == 0)
                        {
                            CascadeListCameraList.Add(regionNode);
                        }

                        // For nodes below level 1, a second node with the organization name is
                        // bound under the root entry whose id is regionNode.id.
                        if (organizationDeviceNode.level != 1)
                        {
                            CameraItemVM cameraNode = TreeDataManager.Instance().CreatRegionNode(organizationDeviceNode);
                            cameraNode.DisplayName = organizationDeviceNode.name;
                            cameraNode.parentId = regionNode.id;
                            CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(CascadeListCameraList, cameraNode);
                        }
                    }
                    // Statistics and online counts are requested for tree types "2" and "6" over
                    // the whole root collection, with an empty region code.
                    TreeDataManager.Instance().requestRegionWithStatisticListNew("2", "", CascadeListCameraList);
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", "", CascadeListCameraList);

                    TreeDataManager.Instance().requestRegionWithStatisticListNew("6", "", CascadeListCameraList);
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("6", "", CascadeListCameraList);
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取设备开关
        /// </summary>
        /// <param name="deviceCodeArr"></param>
        /// <param name="treeType"></param>
        private void GetDeviceSwitch(string deviceCodeArr, string treeType, string regionCode)
        {
            // Queries switch states for a comma-separated code list, e.g. "A1,B2". An empty list
            // sends nothing and leaves the spinner as it was. The response reaches
            // GetDeviceSwitchCallBack.
            Dictionary<string, string> param = new Dictionary<string, string>();
            if (deviceCodeArr != "")
            {
                param.Add("treeType", treeType);
                param.Add("deviceCodeArr", deviceCodeArr);
                param.Add("regionCode", regionCode);
                if (LoadingVisiable != Visibility.Visible)
                {
                    LoadingVisiable = Visibility.Visible;
                }
                HttpMgr.SendPost(S_GetDeviceSwitch._ID, S_GetDeviceSwitch._URL, param);
            }
        }

        // members carried over from GroupSwitchSettingVM.2.cs, a repeat of this class left out of the build



        /// <summary>
        /// 获取当前目录的报警开关列表，设备编号用逗号隔开，没有for就批量请求
        /// </summary>
        /// <param name="deviceCodeArr"></param>
        private void GetDeviceSwitch(string deviceCodeArr)
        {
            // One-argument variant: it takes treeType from the field and sends no regionCode.
            Dictionary<string, string> request = new Dictionary<string, string>();
            if (deviceCodeArr != "")
            {
                request.Add("treeType", this.treeType.ToString());
                request.Add("deviceCodeArr", deviceCodeArr);
                if (this.LoadingVisiable != Visibility.Visible)
                {
                    this.LoadingVisiable = Visibility.Visible;
                }
                HttpMgr.SendPost(S_GetDeviceSwitch._ID, S_GetDeviceSwitch._URL, request);
            }
        }
    }
}
