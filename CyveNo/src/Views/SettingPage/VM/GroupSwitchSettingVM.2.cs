/*
 * Runs a settings window where the user turns per-device alarm push switches on or off. Devices
 * are browsed through two trees: tab 1 is built from CusDeviceMgr.GetAllOrganizationDevice and tab
 * 0 from GetAllOrganizationCusDevice. Window_Load subscribes every callback to EventMgr and fills
 * both trees from those cached dictionaries, and Window_Closing removes the same subscriptions.
 * Device-list events do two things: one set of callbacks grows the tree node, and the "Right"
 * callbacks rebuild SwitchSettingDataList, set the page number and request switch states, which
 * GetDeviceSwitchCallBack writes back into the rows. m_PageIndex, treeType and m_watingDeviceData
 * are shared by all these paths and must stay consistent between a request and its callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IModelDataHandle.NetData.CloudEyes;
using Lierda.WPFHelper;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Models.DataModel.Setting;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// The command handlers are wired in the constructor. The public methods MyOrgGetNextPage,
    /// MyDeviceGetNextPage, SwitchConfigExcute and TreeViemItem_MouseDoubleClick take UI objects or
    /// tree items as arguments instead of going through a command.
    /// </summary>
    public class GroupSwitchSettingVM : ViewModelBase
    {
        /// <summary>
        /// Stays null when the constructor gets null or any object that is not a
        /// GroupSwitchSettingWindow. OkExcute passes it to Window.GetWindow to close the dialog.
        /// </summary>
        private GroupSwitchSettingWindow window = null;
        /// <summary>
        /// 异步加载进度
        /// </summary>
        private DispatcherOperation m_DispatcherOperation;
        /// <summary>
        /// Blocks overlapping load-more requests. Both GetNextPage methods return early while it is
        /// true and set it before requesting. The device-list and net-error callbacks clear it,
        /// some of them from inside the continuation action passed to AsyncExecuteHelper, which is
        /// why the field is volatile.
        /// </summary>
        volatile bool m_watingDeviceData = false;
        /// <summary>
        /// Fallback parent id for switch rows when an incoming OrganizationDeviceItem has a null
        /// id. Only CallBackCusRightDeviceList writes it, leaving the parentId of the last row it
        /// built.
        /// </summary>
        public string organizationDeviceItemId;

        /// <summary>
        /// A null or non-window argument leaves window null. The no-data hint starts Visible until
        /// InitCascadeListData, run from Window_Load, sets it from the cascade cache.
        /// </summary>
        public GroupSwitchSettingVM(object obj)
        {
            if (obj != null)
            {
                window = obj as GroupSwitchSettingWindow;
            }

            this.Window_LoadedCommand = new CommandBase(Window_Load);
            this.Window_ClosingCommand = new CommandBase(Window_Closing);
            this.PreviousPageCmd = new CommandBase(PreviousPage);
            this.NextPageCmd = new CommandBase(NextPage);
            this.OkCommand = new CommandBase(OkExcute);
            NoDataViewVisiable = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 无数据提示的可见性
        /// </summary>
        private Visibility _noDataViewVisiable;
        public Visibility NoDataViewVisiable
        {
            get
            {
                return _noDataViewVisiable;
            }
            set
            {
                _noDataViewVisiable = value;
                OnPropertyChanged(() => NoDataViewVisiable);
            }
        }

        /// <summary>
        /// 无数据时的提示文字
        /// </summary>
        public string NoDataTips
        {
            get
            {
                return _noDataTips;
            }
            set
            {
                _noDataTips = value;
                OnPropertyChanged(() => NoDataTips);
            }
        }
        /// <summary>
        /// The default text is the one the SelectTabIndex setter uses for index 0, so it matches
        /// the initial tab m_selectTabIndex = 0 before any tab switch happens.
        /// </summary>
        private string _noDataTips = "您暂无级联管理";

        /// <summary>
        /// 获取菜单类型1-我的设备，2-级联管理,
        /// </summary>
        private string treeType = "2";

        /// <summary>
        /// 当前请求的页码
        /// </summary>
        private int m_PageIndex = 1;

        #region 属性
        /// <summary>
        /// 监控目录列表
        /// </summary>
        private ObservableCollection<CameraItemVM> m_CascadeListCameraList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// Tree shown on tab 0. The setter replaces the whole collection, and
        /// CallBackCusReginWithGroupDataList does exactly that with each result of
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
        /// 我的设备列表
        /// </summary>
        private ObservableCollection<CameraItemVM> m_DeviceListCameraList = new ObservableCollection<CameraItemVM>();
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
        /// 开关结果设置列表
        /// </summary>
        private List<MsgPushSwitchSettingModel> _switchSettingDataList = new List<MsgPushSwitchSettingModel>();
        /// <summary>
        /// Rows of the page currently shown. The list is always replaced as a whole rather than
        /// edited, so only the setter's change notification refreshes the grid. PreviousPage and
        /// NextPage read ElementAt(0).parentId to know which node to page through.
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
                this.OnPropertyChanged(() => SwitchSettingDataList);
            }
        }

        /// <summary>
        /// 正在加载信息的显隐
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                this.OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// 页码
        /// </summary>
        private int _PageIndex = 1;
        /// <summary>
        /// Page number shown to the user, kept apart from the private m_PageIndex counter that
        /// drives requests. The setter makes IsPrePageEnable true exactly when the value is above
        /// 1: setting 3 enables it, setting 1 or 0 disables it.
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set
            {
                _PageIndex = value;
                if (value > 1)
                {
                    if (IsPrePageEnable == false)
                    {
                        IsPrePageEnable = true;
                    }
                }
                else
                {
                    if (IsPrePageEnable == true)
                    {
                        IsPrePageEnable = false;
                    }
                }
                this.OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// 是否可点击“上一页”
        /// </summary>
        private bool _isPrePageEnable = false;
        public bool IsPrePageEnable
        {
            get
            {
                return _isPrePageEnable;
            }
            set
            {
                _isPrePageEnable = value;
                this.OnPropertyChanged(() => IsPrePageEnable);
            }
        }

        /// <summary>
        /// 是否可点击【下一页】
        /// </summary>
        private bool _isNextPageEnable = false;
        /// <summary>
        /// Turned on by the device-list callbacks when the node still has IsShowLoadMore, and by
        /// TreeViemItemCache while cached pages remain. Turned off when a device-list request
        /// reports by region code or when the last page is shown.
        /// </summary>
        public bool IsNextPageEnable
        {
            get
            {
                return _isNextPageEnable;
            }
            set
            {
                _isNextPageEnable = value;
                this.OnPropertyChanged(() => IsNextPageEnable);
            }
        }

        /// <summary>
        /// 记录选中的页签  0-级联管理，1-我的设备
        /// </summary>
        private int m_selectTabIndex = 0;
        /// <summary>
        /// Tab 0 maps to CascadeListCameraList and tab 1 to DeviceListCameraList, here, in
        /// CallBackLoadingDevices and in the GetNextPage guards. Each switch updates the hint text
        /// and rechecks whether the newly selected tree is empty.
        /// </summary>
        public int SelectTabIndex
        {
            set
            {
                m_selectTabIndex = value;
                //更新TabIndex，同时更新无数据提示
                this.NoDataTips = (value == 1) ? "暂无添加我的设备" : "您暂无级联管理";
                this.JudgeNoDataViewVisiable(value == 1 ? this.DeviceListCameraList : this.CascadeListCameraList, this.NoDataViewVisiable);
                this.OnPropertyChanged(() => this.SelectTabIndex);
            }
            get { return m_selectTabIndex; }
        }

        #endregion


        #region 命令
        public CommandBase Window_LoadedCommand { get; set; }

        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 点击上一页
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        /// <summary>
        /// 点击下一页
        /// </summary>
        public CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// 点击确认按钮的命令
        /// </summary>
        public CommandBase OkCommand { get; set; }

        #endregion

        #region 方法
        /// <summary>
        /// Listeners are registered before InitDeviceListData and InitCascadeListData, which issue
        /// requests through TreeDataManager. NotifyGetDeviceListForList and
        /// NotifyGetDeviceListForCus each get two handlers: one adds device nodes to the tree, the
        /// other rebuilds the switch grid from the same payload.
        /// </summary>
        private void Window_Load(object obj)
        {
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackRightDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);


            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, CallBackCusReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusDeviceList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackCusRightDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetErrorForCus);

            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            //推送相关事件接收
              EventMgr.AddListener(S_GetDeviceSwitch._ID, this.GetDeviceSwitchCallBack); //获取当前目录的报警开关列表
              EventMgr.AddListener(S_UpdateDeviceSwitch._ID, this.UpdateDeviceSwitchCallBack); //设置开关报警
            EventMgr.AddListener(S_GetDeviceList._ID, this.OnAllDeviceCallBack);
            //初始化树的数据
            InitDeviceListData();//我的设备列表
            InitCascadeListData();//级联管理列表
        }

        /// <summary>
        /// Removes exactly the handlers added in Window_Load, pair for pair. Any listener added
        /// there needs a matching removal here, or it stays registered with EventMgr after the
        /// window closes.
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
            //推送相关事件反注册
            EventMgr.RemoveListener(S_GetDeviceSwitch._ID, this.GetDeviceSwitchCallBack); //获取当前目录的报警开关列表
            EventMgr.RemoveListener(S_UpdateDeviceSwitch._ID, this.UpdateDeviceSwitchCallBack); //设置开关报警
            EventMgr.RemoveListener(S_GetDeviceList._ID, this.OnAllDeviceCallBack);
        }

        /// <summary>
        /// 点击上一页 
        /// </summary>
        private void PreviousPage(object obj)
        {
            // Returns on page 1 or below, so this path never moves m_PageIndex under 1. Otherwise
            // it steps the counter back and reloads through the parentId on the first row: on page
            // 3 it asks GetPageDataList for page 2 of that row's parent, which is usually served
            // from the cache.
            if (this.PageIndex <= 1)
            {
                return;
            }
            if (this.PageIndex != 1)
            {
                this.m_PageIndex -= 1;
            }

            MsgPushSwitchSettingModel model = SwitchSettingDataList.ElementAt(0);
            GetPageDataList(model.parentId, this.treeType, false);
        }

        /// <summary>
        /// 点击下一页
        /// </summary>
        private void NextPage(object obj)
        {
            // An empty grid has no row to read a parentId from, so nothing is paged.
            if (SwitchSettingDataList.Count == 0)
            {
                return;
            }
            MsgPushSwitchSettingModel model = SwitchSettingDataList.ElementAt(0);
            // When the command parameter is given, it replaces treeType for this request only.
            // m_PageIndex is increased before GetPageDataList decides between the cache and the
            // server.
            if (obj == null)
            {
                obj = this.treeType;
            }
            this.m_PageIndex += 1;
            GetPageDataList(model.parentId, obj.ToString(), false);
        }

        private void OkExcute(object obj)
        {
            // Only closes the owning window. Each switch change was already posted by
            // SwitchConfigExcute when it was toggled.
            Window.GetWindow(this.window).Close();
        }

        /// <summary>
        /// 获取下一页设备数据
        /// </summary>
        /// <param name="SelectItem"></param>
        public void MyOrgGetNextPage(CameraItemVM SelectItem)
        {
            // Acts only on tab 0 and only on a node flagged IsShowLoadMore. m_watingDeviceData
            // rejects further clicks until a device-list or net-error callback clears it.
            if (this.SelectTabIndex == 1)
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

            // The counter is raised only after the guards, so a rejected click does not move the
            // page. CallBackRightDeviceList and CallBackCusRightDeviceList lower it again when
            // their payload is a string.
            this.m_PageIndex += 1;

            // The node's treeType becomes the shared treeType that later GetDeviceSwitch and
            // SwitchConfigExcute requests send. isLoadMore:true makes GetPageDataList skip the
            // cache and post a request.
            this.treeType = SelectItem.treeType;
            GetPageDataList(SelectItem.parentId, SelectItem.treeType, isLoadMore:true);
        }
        /// <summary>
        /// 获取下一页设备数据
        /// </summary>
        /// <param name="SelectItem"></param>
        public void MyDeviceGetNextPage(CameraItemVM SelectItem)
        {
            //我的设备有下一页
            if (this.SelectTabIndex == 0)
            {
                // Same steps as MyOrgGetNextPage, applied to tab 1.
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

            this.m_PageIndex += 1;
            m_watingDeviceData = true;

            this.treeType = SelectItem.treeType;

            GetPageDataList(SelectItem.parentId, SelectItem.treeType, isLoadMore:true);
        }

        /// <summary>
        /// 设置开关设置
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="ischeck"></param>
        public void SwitchConfigExcute(object obj, bool ischeck)
        {
            // The toggled row is taken from the grid's CurrentItem, so that must be the clicked
            // row when this runs. A grid with no current row sends nothing.
            DataGrid gd = obj as DataGrid;
            MsgPushSwitchSettingModel model = gd.CurrentItem as MsgPushSwitchSettingModel;

            if (model == null)
            {
                return;
            }
            // deviceInfoArr has the form UID:1 or UID:0. For example, turning on a device whose
            // UID is D1 sends D1:1.
            string deviceInfoArr = model.UID + ":";
            if (ischeck)
            {
                deviceInfoArr += "1";
            }
            else
            {
                deviceInfoArr += "0";
            }

            Dictionary<string, string> request = new Dictionary<string, string>();
            // treeType is whatever the last page load, tree action or GetNextPage call set: 1
            // after a tab-1 page load, 2 after a tab-0 one. UpdateDeviceSwitchCallBack hides the
            // loading indicator shown below.
            request.Add("treeType", this.treeType);
            request.Add("deviceInfoArr", deviceInfoArr);
            if (this.LoadingVisiable != Visibility.Visible)
            {
                this.LoadingVisiable = Visibility.Visible;
            }
            HttpMgr.SendPost(S_UpdateDeviceSwitch._ID, S_UpdateDeviceSwitch._URL, request);
        }
        #endregion

        #region 各种事件回调处理
        /// <summary>
        /// Only hides the loading indicator that TreeViemItemLoadMore showed before posting
        /// S_GetDeviceList.
        /// </summary>
        private void OnAllDeviceCallBack(object pArg)
        {
            if (this.LoadingVisiable != Visibility.Collapsed)
            {
                this.LoadingVisiable = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 获取当前目录的报警开关列表 回调
        /// </summary>
        /// <param name="pArg"></param>
        private void GetDeviceSwitchCallBack(object pArg)
        {
            // The indicator is hidden before any check, so it also clears on null or error
            // replies. A non-zero code is reported through NetDataCommon.ShowNetMsg and the rows
            // stay as they were.
            if (this.LoadingVisiable != Visibility.Collapsed)
            {
                this.LoadingVisiable = Visibility.Collapsed;
            }
            if (pArg == null)
            {
                return;
            }
            S_GetDeviceSwitch model = pArg as S_GetDeviceSwitch;
            if (model.code != 0)
            {
                NetDataCommon.ShowNetMsg(model);
                return;
            }
            if (model.data != null && model.data.Count > 0)
            {
                foreach (var item in model.data)
                {
                    // Each entry is queued separately on the dispatcher at Background priority. It
                    // is matched to a row by UID == deviceCode, and the row's switch turns on only
                    // when switchStatus is 1. SingleOrDefault expects UIDs to be unique within the
                    // page.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        var item1 = SwitchSettingDataList.SingleOrDefault(t => t.UID == item.deviceCode);
                        if (item1 != null)
                        {
                            item1.ConfigBtnEnable = item.switchStatus == 1;
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// “设置开关报警” 回调
        /// </summary>
        /// <param name="pArg"></param>
        private void UpdateDeviceSwitchCallBack(object pArg)
        {
            // A null payload returns at once. Otherwise the indicator is hidden, a non-zero code
            // is reported through ShowNetMsg, and success shows a confirmation box.
            if (pArg == null)
            {
                return;
            }
            if (this.LoadingVisiable != Visibility.Collapsed)
            {
                this.LoadingVisiable = Visibility.Collapsed;
            }
            S_UpdateDeviceSwitch model = pArg as S_UpdateDeviceSwitch;
            if (model.code != 0)
            {
                NetDataCommon.ShowNetMsg(model);
                return;
            }

            MessageBox_Ext.Show("设置成功");
        }


        /// <summary>
        /// 级联管理受到新的目录数据的响应处理 ，并且刷新表格数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            // Refreshes the matching node of DeviceListCameraList with newly received child
            // directories. Each child in organizationDeviceModelListDict becomes a region node,
            // and statistics are then requested for those new nodes as one batch through
            // getRegionWithStatisticList.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("下级节点数据回调", () =>
            {
                //目录数据
                var group = DeviceTreeFunction.GetCurrentCameraItem(this.DeviceListCameraList, organizationDeviceItem);
                if (group != null)
                {
                    //更新组织的源端编码
                    //组织内目录原节点需要清空
                    var waitForRemove = new List<CameraItemVM>();
                    foreach (var item in group.Children)
                    {
                        // Children of TreeNodeType 1, 2 or 99 are dropped so the incoming
                        // directories replace them. Children of any other type are kept.
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            waitForRemove.Add(item);
                        }
                    }
                    // Removal happens in a second loop because changing an ObservableCollection
                    // while a foreach walks it throws.
                    foreach (var item in waitForRemove)
                    {
                        group.Children.Remove(item);
                    }
                }
                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> TreeNodes = new ObservableCollection<CameraItemVM>();
                    foreach (KeyValuePair<string, OrganizationDeviceItem> item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem deviceItem = item.Value;
                        var cameraItem = TreeDataManager.Instance().CreatRegionNode(deviceItem, false, TreeViewArea.MainWindowLeft);
                        TreeNodes.Add(cameraItem);
                        // The tree property is reassigned with BindReginWithGroupDataList's result
                        // on every child, so it raises a change notification for each one.
                        this.DeviceListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(this.DeviceListCameraList, cameraItem);
                    }
                    TreeDataManager.Instance().getRegionWithStatisticList(TreeNodes, 0);
                }
            });
        }

        /// <summary>
        /// 我的设备-我的组织树中的设备列表控件响应处理
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            // A string payload is a region code. The node's loading placeholder is removed and the
            // next-page button disabled inside the queued UI action, while the in-flight flag is
            // cleared straight away.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    IsNextPageEnable = false;
                    string regionCode = pArgs.ToString();
                    var group = DeviceTreeFunction.GetCurrentCameraItem(this.DeviceListCameraList, regionCode);
                    DeviceTreeFunction.RemoveLoadingItem(group.Children);

                });

                m_watingDeviceData = false;
                return;
            }

            // Otherwise the payload is a page of devices. m_currentItem is shared by both lambdas
            // below: the clearing step assigns it and act reads it.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM m_currentItem = null;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();


            // Runs after the clearing step below, on a worker task. It queues one UI insert per
            // device and then waits until every insert has run, failed or been aborted. Only after
            // that does it fix the trailing load-more item.
            Action act = () =>
            {
                //增加几个节点展示后Action才能结束
                if (m_currentItem == null)
                {
                    // No target node was found, so no devices are inserted and the in-flight flag
                    // is released.
                    m_watingDeviceData = false;
                    return;
                }

                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    // Each device is inserted in its own ContextIdle operation, so inserts
                    // interleave with other dispatcher work instead of running as one block.
                    // Because m_DispatcherOperation is a field, it only ever holds the latest
                    // operation.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载设备树设备列表数据", () =>
                    {
                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, false);
                        m_currentItem.Children.Add(cItem);
                    }, DispatcherPriority.ContextIdle);
                    // If the dispatcher has already aborted an operation, the remaining devices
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

                foreach (DispatcherOperation operation in operations)
                {
                    // Waiting on each operation holds act until every insert has run, so the
                    // load-more item below is repositioned only after the last device is in place.
                    operation.Wait();
                }

                
                // With IsShowLoadMore, the load-more item is moved to the end of the children and
                // the next-page button is enabled. Without it, the item is removed because the
                // node has no more pages.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                {
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        if (m_currentItem == null) { return; }
                        DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, false);
                        if (this.IsNextPageEnable == false)
                        {
                            this.IsNextPageEnable = true;
                        }
                    }
                    else
                    {
                        if (m_currentItem == null) { return; }
                        DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                    }

                }, DispatcherPriority.Background);

                // Cleared once the final UI step is queued, not once it has run.
                m_watingDeviceData = false;
            };

            // The clearing step runs first and act is passed as its continuation. With
            // NeedRefresh, the node is found from the item and its device children are removed one
            // by one. Without it, the node is found from the parentId of the first device, so
            // deviceModelList has to hold at least one entry.
            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空设备树数据", new Func<bool>(() =>
            {
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(this.DeviceListCameraList, organizationDeviceItem);
                    if (m_currentItem != null)
                    {
                        treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                    }
                }
                else
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(DeviceListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                return true;

            }), act);
        }

        /// <summary>
        /// //我的设备-监控目录树中设备列表控件响应处理
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackRightDeviceList(object pArgs)
        {
            // A string payload undoes the m_PageIndex increment made before the request. Otherwise
            // each device becomes a row with its switch off until GetDeviceSwitch's reply sets it,
            // and the rows replace the grid as a whole.
            if (pArgs is string)
            {
                m_PageIndex -= 1;
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的设备更新开关设置数据列表", () =>
            {
                List<MsgPushSwitchSettingModel> modelDataList = new List<MsgPushSwitchSettingModel>();
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    MsgPushSwitchSettingModel model = new MsgPushSwitchSettingModel();
                    model.DeviceName = item.deviceName;
                    model.UID = (item.deviceCode);
                    model.ConfigBtnEnable = false;
                    // Rows take the item's id as parent when present, else the stored
                    // organizationDeviceItemId. PreviousPage and NextPage later page through that
                    // parent.
                    model.parentId =organizationDeviceItem.id!=null? organizationDeviceItem.id: this.organizationDeviceItemId;
                    modelDataList.Add(model);
                    
                }
                SwitchSettingDataList = modelDataList;
                // Both counters become LastPageIndex minus one. For example, LastPageIndex 4 gives
                // page 3, and PageIndex's setter then enables the previous-page button.
                this.PageIndex = this.m_PageIndex = (int)organizationDeviceItem.LastPageIndex-1;
                // treeType must be set before GetDeviceSwitch, because that call reads it. It
                // stays 1 for later SwitchConfigExcute posts until another load changes it.
                this.treeType = "1";
                if (organizationDeviceItem.deviceModelList.Count > 0)
                {
                    //获取这些设备的开关设置
                    GetDeviceSwitch(string.Join(",", organizationDeviceItem.deviceModelList.Select(t => t.deviceCode)));
                }
            });

        }

        /// <summary>
        /// 级联管理-受到新的目录数据的响应处理 ，并且刷新表格数据
        /// 监控目录树上节点的响应处理
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusReginWithGroupDataList(object pArgs)
        {
            // Cascade counterpart of CallBackReginWithGroupDataList, run synchronously through
            // Dispatcher.Invoke on the application dispatcher. When the node is already in
            // CascadeListCameraList, its type 1, 2 and 99 children are cleared. When it is not, a
            // collapsed node is created under its parent, found by parentId.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            //目录数据
            Application.Current.Dispatcher.Invoke(() =>
            {
                var group = DeviceTreeFunction.GetCurrentCameraItem(this.CascadeListCameraList, organizationDeviceItem);
                if (group != null)
                {
                    //更新组织的源端编码
                    //组织内目录原节点需要清空，只保留用户设定的目录即可
                    var waitForRemove = new List<CameraItemVM>();
                    foreach (var item in group.Children)
                    {
                        if (item.TreeNodeType == 1 || item.TreeNodeType == 2 || item.TreeNodeType == 99)
                        {
                            waitForRemove.Add(item);
                        }
                    }
                    foreach (var item in waitForRemove)
                    {
                        group.Children.Remove(item);
                    }
                }
                else
                {
                    //寻找组织的父组织建立节点关系。当前级联管理树上节点 ， 此组织的父组织
                    string parentId = organizationDeviceItem.parentId;
                    var parent = DeviceTreeFunction.GetCurrentCameraItem(this.CascadeListCameraList, parentId);
                    if (parent == null)
                    {
                        // With no parent in the tree, the whole update is dropped, including the
                        // child-directory step below, since both are in the same lambda.
                        return;
                    }
                    //将组织结构插入
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.MainWindowLeft);
                    cItem.IsExpand = false;
                    parent.Children.Add(cItem);
                }


                //目录
                if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    ObservableCollection<CameraItemVM> TreeNodes = new ObservableCollection<CameraItemVM>();
                    foreach (KeyValuePair<string, OrganizationDeviceItem> item in organizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem deviceItem = item.Value;
                        var cameraItem = TreeDataManager.Instance().CreatRegionNode(deviceItem, false, TreeViewArea.MainWindowLeft);
                        // New child nodes start collapsed. Statistics and online counts are then
                        // requested with type 2 for the node's realRegionCode, covering all the
                        // new children at once.
                        cameraItem.IsExpand = false;
                        TreeNodes.Add(cameraItem);
                        this.CascadeListCameraList = DeviceTreeFunction.BindReginWithGroupDataList(this.CascadeListCameraList, cameraItem);
                    }
                    TreeDataManager.Instance().requestRegionWithStatisticListNew("2", organizationDeviceItem.realRegionCode, TreeNodes);  //获取二级以下统计
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", organizationDeviceItem.realRegionCode, TreeNodes);
                }
            });
        }

        /// <summary>
        /// 级联管理-组织树中的设备列表控件响应处理
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusDeviceList(object pArgs)
        {
            // Same flow as CallBackDeviceList, applied to CascadeListCameraList: a string payload
            // clears the loading placeholder of that region, and any other payload fills the node
            // in two steps.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    IsNextPageEnable = false;
                    string regionCode = pArgs.ToString();
                    var item = DeviceTreeFunction.GetCurrentCameraItem(this.CascadeListCameraList, regionCode);
                    DeviceTreeFunction.RemoveLoadingItem(item.Children);

                });

                m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            string parentId = organizationDeviceItem.id;

            CameraItemVM m_currentItem = null;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();


            Action act = () =>
            {
                //增加几个节点展示后Action才能结束
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载组织树设备列表数据", () =>
                    {
                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, false);
                        m_currentItem.Children.Add(cItem);
                    }, DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null && m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                    }
                }

                foreach (DispatcherOperation operation in operations)
                {
                    operation.Wait();
                }



                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                {
                    // act has already returned when m_currentItem was null, so this step always
                    // has a node whose load-more item it can move or remove.
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, false);
                        if (this.IsNextPageEnable == false)
                        {
                            this.IsNextPageEnable = true;
                        }
                    }
                    else
                    {
                        DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                    }
                }, DispatcherPriority.Background);

                m_watingDeviceData = false;
            };


            // Besides clearing or locating the node, this step also refreshes the node's
            // device-count label from the payload.
            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空组织树数据", new Func<bool>(() =>
            {
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(this.CascadeListCameraList, organizationDeviceItem);
                    if (m_currentItem != null)
                    {
                        treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                    }
                }
                else
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CascadeListCameraList, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                //这个是为了状态的更新，当添加删除设备时
                if (m_currentItem != null && organizationDeviceItem.onlineDeviceCount != null && organizationDeviceItem.deviceCount != null)
                {
                    // Writes the label as (online/total); for example, 7 online out of 20 gives
                    // (7/20). It is skipped when either count is null.
                    m_currentItem.DeviceCountFormat = string.Format("({0}/{1})", organizationDeviceItem.onlineDeviceCount, organizationDeviceItem.deviceCount);
                }

                return true;

            }), act);
        }

        /// <summary>
        /// 收到网络错误的响应
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetError(object pArgs)
        {
            // Only string payloads, read as a region code, are handled. The matching node's
            // children get LoadAgain so the user can retry, and the in-flight flag is released.
            // Any other payload is ignored.
            if (pArgs is string)
            {

                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    string regionCode = pArgs.ToString();
                    var group = DeviceTreeFunction.GetCurrentCameraItem(this.DeviceListCameraList, regionCode);
                    if (group != null)
                    {
                        DeviceTreeFunction.LoadAgain(group.Children);
                    }
                });
                m_watingDeviceData = false;

                return;
            }
        }

        /// <summary>
        /// 收到网络错误的响应
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetErrorForCus(object pArgs)
        {
            // Cascade counterpart of CallBackDeviceListNetError, searching CascadeListCameraList
            // instead.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    string regionCode = pArgs.ToString();
                    var item = DeviceTreeFunction.GetCurrentCameraItem(this.CascadeListCameraList, regionCode);
                    if (item != null)
                    {
                        DeviceTreeFunction.LoadAgain(item.Children);
                    }

                });

                m_watingDeviceData = false;
                return;
            }
        }

        /// <summary>
        /// 级联管理-监控目录树中设备列表控件响应处理
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCusRightDeviceList(object pArgs)
        {
            // Same as CallBackRightDeviceList, but with treeType 2 and with the fallback parent id
            // updated.
            if (pArgs is string)
            {
                m_PageIndex -= 1;
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("监控目录更新开关设置数据列表", () =>
            {
                List<MsgPushSwitchSettingModel> modelDataList = new List<MsgPushSwitchSettingModel>();
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    MsgPushSwitchSettingModel model = new MsgPushSwitchSettingModel();
                    model.DeviceName = item.deviceName;
                    model.UID = (item.deviceCode);
                    model.ConfigBtnEnable = false;
                    model.parentId = organizationDeviceItem.id != null ? organizationDeviceItem.id : this.organizationDeviceItemId;
                    modelDataList.Add(model);
                    // Overwritten with each row's parentId, so after the loop it holds the
                    // fallback for the next payload that arrives with a null id.
                    this.organizationDeviceItemId = model.parentId;
                }
                SwitchSettingDataList = modelDataList;
                //页码
                this.PageIndex = this.m_PageIndex = (int)organizationDeviceItem.LastPageIndex-1;
                this.treeType = "2";
                if (organizationDeviceItem.deviceModelList.Count > 0)
                {
                    //获取这些设备的开关设置
                    GetDeviceSwitch(string.Join(",", organizationDeviceItem.deviceModelList.Select(t => t.deviceCode)));
                }
            });
        }


        /// <summary>
        /// 点击时正在加载响应
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadingDevices(object pArgs)
        {
            // TreeViemItemLoadMore raises this right after posting a page request. Search-result
            // nodes are ignored.
            if (pArgs == null)
            {
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }
            CameraItemVM pItem = null;
            // The node is looked up only in the tree of the selected tab. A node from the other
            // tab is not found and nothing changes.
            if (this.SelectTabIndex == 0)
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(this.CascadeListCameraList, organizationDeviceItem);
            }
            else
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(this.DeviceListCameraList, organizationDeviceItem);
            }
            if (pItem == null)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载中", () =>
            {
                // Only the first child flagged IsShowLoadMore is relabelled and given the spinner.
                // A node without such a child stays as it is.
                CameraItemVM lastItem = pItem.Children?.Where(t => t.IsShowLoadMore).FirstOrDefault();
                if (lastItem != null)
                {
                    lastItem.DisplayName = "加载中";
                    lastItem.IsLoadingImgGif = true;
                }
            });
        }

        /// <summary>
        /// 检验是否显示无数据提示
        /// </summary>
        /// <param name="List"></param>
        private void JudgeNoDataViewVisiable<T>(ObservableCollection<T> List, Visibility visibility)
        {
            // A null or empty list shows the hint, and any other list hides it.
            if (List == null || List.Count <= 0)
            {
                this.NoDataViewVisiable = Visibility.Visible;
                return;
            }
            this.NoDataViewVisiable = Visibility.Collapsed;
        }
        #endregion

        #region 点击树响应相关
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            var element = sender as TreeView;
            CameraItemVM selectItem = element.SelectedValue as CameraItemVM;
            if (selectItem == null)
            {
                return;
            }

            // Double-clicks on types 99 and 100 do nothing.
            if (selectItem.TreeNodeType == 99 || selectItem.TreeNodeType == 100)
            {
                return;
            }

            // Any type other than 3 records its treeType for later switch requests and expands the
            // node. Type 3 falls through with no effect.
            if (selectItem.TreeNodeType != 3)
            {
                this.treeType = selectItem.treeType;
                selectItem.TreeViemItemExpanded(true);
                return;
            }
        }

        /// <summary>
        /// 获取当前树对下一页数据
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="treeType"></param>
        /// <param name="isLoadMore"></param>
        private void GetPageDataList(string Id, string treeType, bool isLoadMore = false)
        {
            //获取 "我的设备" 还是 “级联管理”页面
            OrganizationDeviceItem organizationDeviceItem = null;

            // treeType 2 or 6 looks the node up in the cascade cache; any other value uses the
            // device cache. Each branch stamps its own start time.
            if (treeType == "2" || treeType == "6")
            {
                //级联管理
                organizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(Id, -1, CusDeviceMgr.GetAllOrganizationCusDevice());
                CusDeviceMgr.dtCascadeListBegin = DateTime.Now;
            }
            else
            {
                //我的设备
                organizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(Id, -1, CusDeviceMgr.GetAllOrganizationDevice());
                CusDeviceMgr.dtDeviceListBegin = DateTime.Now;
            }

            // The page is fetched from the server when the cached LastPageIndex is not above
            // m_PageIndex, or when isLoadMore is set; otherwise it is cut from deviceModelList.
            // For example, with LastPageIndex 4, page 2 comes from the cache while page 4 triggers
            // a request.
            if (organizationDeviceItem.LastPageIndex <= this.m_PageIndex || isLoadMore)
            {
                //设备下一页数据<第几页加载对于这超前性的
                //加载未保存的下一页数据 
                TreeViemItemLoadMore(organizationDeviceItem);
            }
            else
            {
                //展示已经加载的下一页数据
                TreeViemItemCache(organizationDeviceItem);
            }
        }

        /// <summary>
        /// 使用控件树的节点类加载下一页数据
        /// 情况一： “我的设备”的下一页数据
        /// </summary>
        private void TreeViemItemLoadMore(OrganizationDeviceItem organizationDeviceItem)
        {
            // Always stamps dtCascadeListBegin, whichever tree the item came from. The shared
            // treeType and the item are passed to SendPost along with the request.
            Dictionary<string, string> request = new Dictionary<string, string>();
            //获取级联管理的下一页数据
            CusDeviceMgr.dtCascadeListBegin = DateTime.Now;

            request = new Dictionary<string, string>();
            request.Add("regionId", organizationDeviceItem.regionCode);
            request.Add("type", organizationDeviceItem.treeType);
            // The page size must equal the 50 that TreeViemItemCache slices by, or cached pages
            // and fetched pages would not line up.
            request.Add("pageSize", "50");
            // Asks for page LastPageIndex, which is the first page not yet held in the cache
            // according to the test in GetPageDataList.
            request.Add("pageNo", organizationDeviceItem.LastPageIndex.ToString());
            if (this.LoadingVisiable != Visibility.Visible)
            {
                this.LoadingVisiable = Visibility.Visible;
            }
            HttpMgr.SendPost(S_GetDeviceList._ID, S_GetDeviceList._URL, request, this.treeType, organizationDeviceItem,false);
            // Raises the local loading event, so CallBackLoadingDevices turns the node's load-more
            // item into a loading entry.
            EventMgr.TriggerEvent(EventId.NotifyLoadingDevices, organizationDeviceItem);
        }

        /// <summary>
        /// 直接刷新保存的下一页数据
        /// 情况一： “级联管理“加载缓存的下一页数据
        /// </summary>
        /// <param name="organizationDeviceItem"></param>
        private void TreeViemItemCache(OrganizationDeviceItem organizationDeviceItem)
        {
            // Page n covers cached indices (n−1)×50 to n×50−1. For example, m_PageIndex 3 takes
            // items 100 to 149. An empty slice leaves the grid and PageIndex unchanged.
            var cacheList = organizationDeviceItem.deviceModelList.Skip((this.m_PageIndex - 1) * 50).Take(50).ToList();

            if (cacheList == null || cacheList.Count < 1)
            {
                return;
            }
            // Counts online devices on this page only, for the comparison further down.
            var onlinecount = 0;
            List<MsgPushSwitchSettingModel> modelDataList = new List<MsgPushSwitchSettingModel>();
            // PageIndex is synced from m_PageIndex before the next-page checks below, which read
            // it.
            this.PageIndex = this.m_PageIndex;
            foreach (var item in cacheList)
            {
                MsgPushSwitchSettingModel model = new MsgPushSwitchSettingModel();
                model.DeviceName = item.deviceName;
                model.UID = (item.deviceCode);
                model.ConfigBtnEnable = false;
                model.parentId = organizationDeviceItem.id != null ? organizationDeviceItem.id : this.organizationDeviceItemId;
                modelDataList.Add(model);

                if (item.onlineStatus)
                {
                    onlinecount++;
                }
            }
            SwitchSettingDataList = modelDataList;
            //防止多发请求，多加一个判断
            //设备下一页数据<第几页加载对于这超前性的
            if (this.IsNextPageEnable == false && this.PageIndex < organizationDeviceItem.LastPageIndex - 1)
            {
                this.IsNextPageEnable = true;
            }

            //设备下一页数据>第几页加载对于这超影响的
            if (this.IsNextPageEnable == true && this.PageIndex >= organizationDeviceItem.LastPageIndex - 1 && !organizationDeviceItem.IsShowLoadMore)
            {
                this.IsNextPageEnable = false;
                int onlinecountxml;
                // On the cascade tree, the status cache is cleared if the cached online count
                // parses lower than the online devices on this page. A failed parse leaves
                // onlinecountxml at 0, so any online device on the page triggers the clear.
                bool validxml = int.TryParse(organizationDeviceItem.onlineDeviceCount?.ToString(), out onlinecountxml);
                if (onlinecountxml < onlinecount && organizationDeviceItem.treeType == "2")
                {
                    TreeDataManager.Instance().requestClearAllDeviceStatusCache();
                }
            }

            // Switch states are requested for exactly the devices on this page, with treeType as
            // it stands.
            if (cacheList.Count > 0)
            {
                //获取这些设备的开关设置
                GetDeviceSwitch(string.Join(",", cacheList.Select(t => t.deviceCode)));
            }
        }


        #endregion
        #region 缓存数据相关

        /// <summary>
        /// 初始化用户目录数据库，缓存中无数据
        /// </summary>
        private void InitDeviceListData()
        {
            // Rebuilds tab 1 from the cached organization dictionary. Each top-level node is
            // created collapsed and added to DeviceListCameraList through AsyncExecuteAppUIInvoke.
            Dictionary<string, OrganizationDeviceItem> organizationDeviceDict = CusDeviceMgr.GetAllOrganizationDevice(); //缓存中获取组织数据
            DeviceListCameraList.Clear();
            if (organizationDeviceDict != null && organizationDeviceDict.Count > 0)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> item in organizationDeviceDict)
                {
                    OrganizationDeviceItem deviceItem = item.Value;
                    var cItem = TreeDataManager.Instance().CreatRegionNode(deviceItem, false, TreeViewArea.MainWindowLeft);
                    cItem.IsExpand = false;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化设备列表数据回调", () =>
                    {
                        DeviceListCameraList.Add(cItem);
                    });
                }

                //异步请求获取设备列表的数据
                TreeDataManager.Instance().getRegionWithStatisticList(this.DeviceListCameraList, 0); //获取异步请求一级
            }
        }
        /// <summary>
        /// 初始化监控目录数据库，缓存中无数据
        /// </summary>
        private void InitCascadeListData()
        {
            // Rebuilds tab 0. The no-data hint follows whether the cache had any entries at all,
            // not how many nodes end up in the tree.
            Dictionary<string, OrganizationDeviceItem> organizationDeviceItemList = CusDeviceMgr.GetAllOrganizationCusDevice();

            this.CascadeListCameraList.Clear();
            if (organizationDeviceItemList != null && organizationDeviceItemList.Count > 0)
            {
                NoDataViewVisiable = System.Windows.Visibility.Collapsed;
                foreach (KeyValuePair<string, OrganizationDeviceItem> item in organizationDeviceItemList)
                {
                    OrganizationDeviceItem deviceItem = item.Value;
                    var cameraItem = TreeDataManager.Instance().CreatRegionNode(deviceItem, false, TreeViewArea.MainWindowLeft);
                    cameraItem.IsExpand = false;
                    // Top-level nodes are deduplicated by id, so two cache entries producing the
                    // same id add only one node.
                    if (this.CascadeListCameraList.Where(t => t.id == cameraItem.id).ToList().Count == 0)
                    {
                        this.CascadeListCameraList.Add(cameraItem);
                    }
                }
                TreeDataManager.Instance().requestRegionWithStatisticListNew("2", "", this.CascadeListCameraList);
                TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", "", this.CascadeListCameraList);
            }
            else
            {
                NoDataViewVisiable = System.Windows.Visibility.Visible;
            }
        }


        #endregion

        #region 开关设置相关
        /// <summary>
        /// 获取当前目录的报警开关列表，设备编号用逗号隔开，没有for就批量请求
        /// </summary>
        /// <param name="deviceCodeArr"></param>
        private void GetDeviceSwitch(string deviceCodeArr)
        {
            // Sends one batch request for all codes of the page, joined by commas. An empty string
            // sends nothing and leaves the loading indicator as it is. The reply is handled by
            // GetDeviceSwitchCallBack, which hides the indicator again.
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
        #endregion
    }
}
