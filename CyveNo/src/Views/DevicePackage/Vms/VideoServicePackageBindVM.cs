/*
 * Drives the window that binds a video service package to one camera: it pages through the
 * server's package list, keeps at most one row selected, and posts the bind request for the
 * selected row. Every request registers an EventMgr listener before HttpMgr.SendPost, and the
 * matching callback removes that listener when a non-null response arrives. Paging keeps two
 * counters: m_LastPageIndex is the page number sent to the server, and PageIndex is the page
 * shown, which the callback sets from m_LastPageIndex after a successful response. After a
 * successful bind, the callback closes the window and expands the camera's parent node in
 * whichever device tree the camera came from.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.Views.DevicePackage.Vms
{
    /// <summary>
    /// 绑定视频服务套餐打开窗口
    /// </summary>
    public class VideoServicePackageBindVM : ViewModelBase
    {

        #region 实例
        /// <summary>
        /// One shared instance is created lazily with double-checked locking; volatile keeps other
        /// threads from seeing a half-built object. Because the instance outlives each window,
        /// PackageDetailLoadExcute resets the paging state and filter every time a window loads.
        /// </summary>
        private static volatile VideoServicePackageBindVM _instance = null;
        private static readonly object Obj = new object();

        public static VideoServicePackageBindVM Instance()
        {
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                    {
                        _instance = new VideoServicePackageBindVM();
                    }
                }
            }

            return _instance;
        }
        #endregion

        #region 操作相关

        #region 绑定视频服务套餐

        /// <summary>
        /// Set only by PackageDetailLoadExcute from the command parameter; SelectPageSize reads its
        /// pagination control and the bind callback closes it, so the load command must run first.
        /// </summary>
        private VideoServicePackageBindWindow videoServicePackageBindWindow;
        #endregion
        #region 上一页，下一页
        /// <summary>
        /// 上一页
        /// </summary>
        public virtual CommandBase PreviousPageCmd { get; set; }
        /// <summary>
        /// 下一页
        /// </summary>
        public virtual CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// 套餐列表加载
        /// </summary>
        public CommandBase PackageDetailLoadCommand { get; set; }

        /// <summary>
        /// 套餐勾选
        /// </summary>
        public CommandBase PackageDetailCheckCommand { get; set; }

        /// <summary>
        /// 套餐接入号查询
        /// </summary>
        public CommandBase PackageDetailSearchCommand { get; set; }

        /// <summary>
        /// 余量不足，立即续订
        /// </summary>
        public CommandBase OpenBuyPackageCommand { get; set; }

        /// <summary>
        /// 取消
        /// </summary>
        public CommandBase CancelCommand { get; set; }

        /// <summary>
        /// 确定应用套餐
        /// </summary>
        public CommandBase ConfirmUseCommand { get; set; }

        /// <summary>
        /// 分页
        /// </summary>
        public CommandBase SelectPageSizeCmd { get; set; }
        #endregion
        #endregion

        #region 属性相关
        #region 绑定视频服务套餐
        /// <summary>
        /// Assigned from outside; ConfirmUseExcute and the bind callback read its id, deviceSource,
        /// treeType and parentId, so it must be set before a package is confirmed.
        /// </summary>
        public CameraItemVM m_CameraItemVM { get; set; }

        private string _deviceName = default(string);
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value; OnPropertyChanged(() => DeviceName);
            }
        }
        #endregion
        private int _pageIndex = 1;
        /// <summary>
        /// 分页码
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            // Besides storing the page, the setter keeps the previous-page button in step: for
            // example, page 2 enables it and page 1 disables it, and it is written only when the
            // state changes.
            set
            {
                _pageIndex = value;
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
        /// <summary>
        /// Read only by the list callback: when it is true and the server returns an empty page,
        /// m_LastPageIndex is stepped back by one instead of being shown; the paging commands reset
        /// it to false.
        /// </summary>
        public bool m_IsPageLarger = false;
        /// <summary>
        /// The page number sent as pageNo. Zero means no page has been requested yet, and
        /// GetVideoGatherList turns it into 1; SelectPageSize and the load command reset it to 0 to
        /// restart from the first page.
        /// </summary>
        private int m_LastPageIndex = 0;
        /// <summary>
        /// 当前查询的接入号
        /// </summary>
        private string m_AccNum = "";

        /// <summary>
        /// Sent as pageSize and also compared with the returned row count: a full page enables the
        /// next-page button, a shorter one disables it.
        /// </summary>
        private int _pageSize = 20;
        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }
        private string _pageSizeText = "每页20条";
        /// <summary>
        /// 每页显示文字
        /// </summary>
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set
            {
                _pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
        }

        private bool _isPrePageEnable = false;
        /// <summary>
        /// 上一页是否能点击
        /// </summary>
        public bool IsPrePageEnable
        {
            get { return _isPrePageEnable; }
            set
            {
                _isPrePageEnable = value;
                OnPropertyChanged(() => IsPrePageEnable);
            }
        }

        private bool _isNextPageEnable = false;
        /// <summary>
        /// 下一页是否能点击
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

        /// <summary>
        /// Cleared and refilled on the UI thread by the list callback, one dispatcher call per row.
        /// </summary>
        private ObservableCollection<PackageListData> _packageList = new ObservableCollection<PackageListData>();
        /// <summary>
        /// 套餐
        /// </summary>
        public ObservableCollection<PackageListData> PackageList
        {
            get { return _packageList; }
            set
            {
                _packageList = value; OnPropertyChanged(() => PackageList);
            }
        }

        /// <summary>
        /// If this holds an operation that is still pending or executing, the bind callback aborts
        /// it before expanding the custom-tree node.
        /// </summary>
        DispatcherOperation mDispatcherOperation;
        #endregion
        #region 构造函数
        private VideoServicePackageBindVM()
        {
            PackageDetailCheckCommand = new CommandBase(PackageDetailCheckExcute);
            OpenBuyPackageCommand = new CommandBase(OpenBuyPackageExcute);
            CancelCommand = new CommandBase(CancelExcute);
            ConfirmUseCommand = new CommandBase(ConfirmUseExcute);
            PackageDetailSearchCommand = new CommandBase(PackageDetailSearchExcute);
            PackageDetailLoadCommand = new CommandBase(PackageDetailLoadExcute);
            PreviousPageCmd = new CommandBase(PrePageExcute);
            NextPageCmd = new CommandBase(NextPageExcute);
            SelectPageSizeCmd = new CommandBase(SelectPageSize);
        }

        /// <summary>
        /// Applies the page size chosen in the window's pagination control and restarts at page 1
        /// (m_LastPageIndex 0 becomes 1), keeping the current access-number filter.
        /// </summary>
        private void SelectPageSize(object obj)
        {
            this.m_LastPageIndex = 0;
            PageSize = videoServicePackageBindWindow.pagination.PageSize;
            PageSizeText = videoServicePackageBindWindow.pagination.PageSizeText;
            GetVideoGatherList(m_AccNum);
        }
        #endregion

        #region 绑定视频服务套餐
        private void PackageDetailLoadExcute(object obj)
        {
            // The command parameter must be the window itself; a null or different object leaves
            // the field null, and the pagination calls below then fail.
            videoServicePackageBindWindow = obj as VideoServicePackageBindWindow;
            if (m_CameraItemVM != null)
            {
                DeviceName = m_CameraItemVM.DisplayName;
            }

            // Restores the defaults for each opening: 20 rows per page, no filter, first page, and
            // the 100-per-page option and total-page control switched off in the pagination
            // control.
            PageSizeText = "每页20条";
            PageSize = 20;
            this.m_LastPageIndex = 0;
            m_AccNum = "";
            videoServicePackageBindWindow.pagination.PageSizeText = "每页20条";
            videoServicePackageBindWindow.pagination.btn100PageVisible = false;
            videoServicePackageBindWindow.pagination.TotalPageEnble = false;
            GetVideoGatherList();
        }

        /// <summary>
        /// Handles the paged package-list response. On code 0 it sets the next-page button, shows
        /// the requested page, and queues one UI call per row to build a PackageListData; on any
        /// other code it moves the requested page back to the shown page and reports the error.
        /// </summary>
        private void CallBackGetVideoGatherList(object pArg)
        {
            if (pArg != null)
            {

                // The listener is removed only when a response object arrives, so a null argument
                // leaves it registered for the next response.
                EventMgr.RemoveListener(S_GetVideoGatherList._ID, CallBackGetVideoGatherList);
                //获取Httpclient的数据
                S_GetVideoGatherList retLogin = pArg as S_GetVideoGatherList;

                if (retLogin.code == 0)
                {
                    // count is a nullable int: when data is null, the comparison is false, so the
                    // next-page button is enabled and the method returns at the null check below
                    // without touching the list.
                    var count = retLogin.data?.Count;
                    if (count < this.PageSize)
                    {
                        IsNextPageEnable = false;
                    }
                    else
                    {
                        IsNextPageEnable = true;
                    }
                    if (retLogin.data == null)
                        return;
                    // An empty page leaves the current rows on screen. Without m_IsPageLarger the
                    // shown page still moves to the requested number, and the next-page button is
                    // turned off.
                    if (retLogin.data.Count() == 0)
                    {
                        if (m_IsPageLarger)
                        {
                            this.m_LastPageIndex--;
                            m_IsPageLarger = false;
                        }
                        else
                        {
                            this.PageIndex = m_LastPageIndex;
                        }
                        IsNextPageEnable = false;
                    }
                    else
                    {
                        // The old rows are cleared before the new page number is shown and the new
                        // rows are queued, so the rows of two pages are not mixed.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("同步获取近10天巡检数据", () =>
                        {
                            this.PackageList.Clear();
                        });
                        this.PageIndex = m_LastPageIndex;
                        m_IsPageLarger = false;
                        // For example, with a page size of 20, 20 returned rows keep the next-page
                        // button enabled and 7 disable it.
                        if (retLogin.data.Count() < PageSize)
                        {
                            if (IsNextPageEnable)
                            {
                                IsNextPageEnable = false;
                            }
                        }
                        else
                        {
                            if (!IsNextPageEnable)
                            {
                                IsNextPageEnable = true;
                            }

                        }
                    }
                    // Each row is posted to the UI dispatcher at Background priority, so the rows
                    // appear one by one after the clear queued above, in server order.
                    foreach (var item in retLogin.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("加载待绑定套餐信息列表", () =>
                        {
                            PackageListData package = new PackageListData();
                            package.IsSelected = false;
                            package.PackageType = item.VideoGatherType.ToString() ?? "";
                            // Type 2 gets the intelligent-edition name and upgrade icon; any other
                            // type, including 1, gets the basic-edition name and icon.
                            if (item.VideoGatherType == 2)
                            {
                                package.PackageName = "视频汇聚智能版服务月包";
                                package.IconImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Package/iCON_Service-Update.png", UriKind.RelativeOrAbsolute));
                            }
                            else
                            {
                                package.PackageName = "视频汇聚基础版服务月包";
                                package.IconImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Package/iCON_Service-Basic.png", UriKind.RelativeOrAbsolute));
                            }
                            package.AccessNumber = item.accNum;
                            package.ProductAccessNumber = item.subAccNum;
                            package.OpeningDate = item.createTime;
                            package.OpeningNumber = item.openCount.ToString() ?? "";
                            package.AvailableNumber = item.noCount.ToString() ?? "";
                            package.crmPackageId = item.crmPackageId;
                            package.id = item.packageId;
                            package.orderId = item.orderId;
                            package.source = item.source;
                            PackageList.Add(package);
                            OnPropertyChanged(() => PackageList);
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }

                }
                else
                {
                    // Resetting the requested page to the shown one means a failed Next from page
                    // 3 leaves m_LastPageIndex at 3 rather than 4, so the next action starts from
                    // what is on screen.
                    m_LastPageIndex = this.PageIndex;
                    NetDataCommon.ShowNetMsg(retLogin);
                }

            }
        }
        /// <summary>
        ///单选操作
        /// </summary>
        /// <param name="obj"></param>
        private void PackageDetailCheckExcute(object obj)
        {
            // Expects the CheckBox of one row, whose DataContext is that row's PackageListData.
            // The checked row's own IsSelected is not set here; the handler only unchecks every
            // other row, which keeps the selection to one row.
            if (obj != null)
            {
                CheckBox checkBox = (CheckBox)obj;
                if (checkBox != default(CheckBox))
                {
                    PackageListData package = checkBox.DataContext as PackageListData;
                    if (package != null && PackageList != null && PackageList.Count > 0)
                    {
                        foreach (PackageListData packageItem in PackageList)
                        {
                            // Equals is reference equality unless PackageListData overrides it, so
                            // only the clicked row itself is skipped.
                            if (!packageItem.Equals(package))
                            {
                                //未勾选
                                packageItem.IsSelected = false;
                            }
                        }

                    }
                }

            }
        }

        /// <summary>
        /// 打开购买套餐界面
        /// </summary>
        /// <param name="obj"></param>
        private void OpenBuyPackageExcute(object obj)
        {
            // Opens the package purchase window modally for the same camera; the bind list is not
            // reloaded when it closes.
            VideoServicePackageWindow payWindow = new VideoServicePackageWindow(m_CameraItemVM);
            payWindow.ShowDialog();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="obj"></param>
        private void CancelExcute(object obj)
        {
            // Clears the rows before closing, so the shared instance holds no stale list when the
            // window opens again.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空待绑定套餐信息列表", () =>
            {
                PackageList.Clear();
            });
            if (null != obj)
            {
                // The command parameter must be a Button inside the window; the window that
                // contains it is closed.
                Window.GetWindow((Button)obj).Close();
            }
        }
        /// <summary>
        /// 确认使用
        /// </summary>
        /// <param name="obj"></param>
        private void ConfirmUseExcute(object obj)
        {
            // Sends nothing when no row is selected. SingleOrDefault throws if more than one row
            // is selected, which the check handler prevents.
            if (PackageList != null && PackageList.Count > 0)
            {
                PackageListData package = PackageList.SingleOrDefault(p => p.IsSelected == true);
                if (package != null)
                {
                    // The listener is added before the post so the response cannot arrive with no
                    // handler registered.
                    EventMgr.AddListener(S_BatchBindVideoGather._ID, CallBackBatchBindVideoGather);
                    Dictionary<string, string> m_dictParm = new Dictionary<string, string>();
                    var deviceInfoData = new deviceInfoData();
                    deviceInfoData.deviceCode = m_CameraItemVM.id;
                    deviceInfoData.deviceSource = m_CameraItemVM.deviceSource.ToString() ?? "";
                    var orderInfoData = new orderInfoData();
                    orderInfoData.id = package.id;
                    orderInfoData.crmPackageId = package.crmPackageId;
                    orderInfoData.orderId = package.orderId;
                    orderInfoData.source = package.source;
                    // The server expects arrays, so each single object is serialized and wrapped
                    // in brackets, giving a one-element JSON array per parameter.
                    m_dictParm.Add("deviceInfo", "[" + DrareTra.Helpers.JsonHelper.ToJson(deviceInfoData) + "]");
                    m_dictParm.Add("orderInfo", "[" + DrareTra.Helpers.JsonHelper.ToJson(orderInfoData) + "]");
                    HttpMgr.SendPost(S_BatchBindVideoGather._ID, S_BatchBindVideoGather._URL, m_dictParm);
                }
            }

        }

        /// <summary>
        /// Handles the bind response. On code 0 it shows a success message, then on the UI thread
        /// closes the window and refreshes the camera's parent node in the device tree; any other
        /// code is reported through NetDataCommon.
        /// </summary>
        private void CallBackBatchBindVideoGather(object pArg)
        {
            if (null != pArg)
            {
                EventMgr.RemoveListener(S_BatchBindVideoGather._ID, CallBackBatchBindVideoGather);
                S_BatchBindVideoGather packageList = pArg as S_BatchBindVideoGather;
                if (packageList.code == 0)
                {
                    MessageBox_Ext.Show("套餐绑定成功！");
                    // Everything after closing the window depends on m_CameraItemVM.treeType: "2"
                    // searches the custom device tree, "1" searches the device list tree, and any
                    // other value only closes the window.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("套餐绑定成功，关闭当前窗口", new Action(() =>
                    {
                        //重新选中并加载到右边摄像头列表
                        if (null != videoServicePackageBindWindow)
                        {
                            videoServicePackageBindWindow.Close();
                        }
                        CameraItemVM deviceContainer = new CameraItemVM();
                        if (m_CameraItemVM.treeType == "2")
                        {
                            deviceContainer = ListVMAbstract.SearchDeviceTree(CyveNo.ViewModels.CascadeListVM.GetInstance().CameraItemCusDeviceTree, m_CameraItemVM.parentId);
                            // Type 99 is returned for a parent node that the search treats as not
                            // found, and nothing is refreshed.
                            if (deviceContainer.TreeNodeType == 99)
                            {
                                return;
                            }
                            var dictLocationDeviceData = CusDeviceMgr.m_LocalDeviceTreeDict;
                            // If the local device tree dictionary holds any entries, the refresh
                            // stops here.
                            if (dictLocationDeviceData.Count > 0)
                            {
                                return;
                            }
                            // A type-3 parent is left as it is. For type 2, the organization's
                            // cached device page is cleared first so that expanding the node loads
                            // it again.
                            if (deviceContainer.TreeNodeType == 3)
                            {
                            }
                            else
                            {
                                if (deviceContainer.TreeNodeType == 2)
                                {
                                    CusDeviceMgr.ClearPage(CusDeviceMgr.GetOrganizationDeviceItem(deviceContainer.id, -1, CusDeviceMgr.GetAllOrganizationCusDevice()));
                                }
                                // A stored dispatcher operation that is still pending or executing
                                // is aborted before the node is expanded again.
                                if (null != mDispatcherOperation)
                                {
                                    if (mDispatcherOperation.Status == DispatcherOperationStatus.Executing || mDispatcherOperation.Status == DispatcherOperationStatus.Pending)
                                        mDispatcherOperation.Abort();
                                }
                                deviceContainer.IsExpand = true;
                                deviceContainer.TreeViemItemExpanded(true);
                            }
                        }
                        else if (m_CameraItemVM.treeType == "1")
                        {
                            // Same refresh as the custom-tree branch, but searching the
                            // DeviceListVM tree and using all organization devices instead of
                            // custom ones, without the dispatcher abort.
                            deviceContainer = ListVMAbstract.SearchDeviceTree(CyveNo.ViewModels.DeviceListVM.GetInstance().CameraItemCollection, m_CameraItemVM.parentId);
                            if (deviceContainer.TreeNodeType == 99)
                            {
                                return;
                            }
                            var dictLocationDeviceData = CusDeviceMgr.m_LocalDeviceTreeDict;
                            if (dictLocationDeviceData.Count > 0)
                            {
                                return;
                            }
                            if (deviceContainer.TreeNodeType == 3)
                            {
                            }
                            else
                            {
                                if (deviceContainer.TreeNodeType == 2)
                                {
                                    CusDeviceMgr.ClearPage(CusDeviceMgr.GetOrganizationDeviceItem(deviceContainer.id, -1, CusDeviceMgr.GetAllOrganizationDevice()));
                                }
                                deviceContainer.IsExpand = true;
                                deviceContainer.TreeViemItemExpanded(true);
                            }
                        }

                    }));
                }
                else
                {
                    NetDataCommon.ShowNetMsg(packageList);
                }
            }

        }

        #endregion
        /// <summary>
        /// 套餐查询
        /// </summary>
        /// <param name="obj"></param>
        private void PackageDetailSearchExcute(object obj)
        {
            // Starts a new search at page 1, both shown and requested. The parameter's text
            // becomes the filter kept for later paging, and an empty or whitespace text lists all
            // packages.
            if (null != obj)
            {
                PageIndex = 1;
                this.m_LastPageIndex = 1;
                this.PackageList.Clear();
                m_AccNum = obj.ToString();
                GetVideoGatherList(m_AccNum);
            }
        }
        #region 下一页 上一页
        /// <summary>
        /// 页码发生变化
        /// </summary>
        /// <param name="obj"></param>
        public void PageChangeExcute(object obj)
        {
            GetFirstPageDataList();
        }
        /// <summary>
        /// Shows page 1 and re-requests with the current filter; the page number sent is still
        /// m_LastPageIndex.
        /// </summary>
        public void GetFirstPageDataList()
        {
            this.PageIndex = 1;
            GetVideoGatherList(m_AccNum);
        }
        /// <summary>
        /// Only the requested page moves forward here; PageIndex changes when the callback gets
        /// rows back. For example, from page 3 it requests page 4.
        /// </summary>
        public void NextPageExcute(object obj)
        {
            this.m_LastPageIndex++;
            m_IsPageLarger = false;
            GetVideoGatherList(m_AccNum);
        }

        /// <summary>
        /// Does nothing on page 1. Otherwise both counters step back at once, before the response
        /// arrives, so the shown page changes even if the request fails.
        /// </summary>
        private void PrePageExcute(object obj)
        {
            if (PageIndex == 1)
            {
                return;
            }
            this.m_LastPageIndex--;
            this.PageIndex = m_LastPageIndex;
            m_IsPageLarger = false;
            GetVideoGatherList(m_AccNum);
        }
        #endregion
        /// <summary>
        /// Posts the list query for page m_LastPageIndex with PageSize rows and status "0"; accNum
        /// is added only when it has visible characters. The response comes back through
        /// CallBackGetVideoGatherList.
        /// </summary>
        private void GetVideoGatherList(string accNum="")
        {
            if (m_LastPageIndex == 0)
                m_LastPageIndex = 1;

            EventMgr.AddListener(S_GetVideoGatherList._ID, CallBackGetVideoGatherList);
            Dictionary<string, string> m_dictParm = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(accNum))
            {
                m_dictParm.Add("accNum", accNum);
            }
            m_dictParm.Add("status", "0");
            m_dictParm.Add("pageNo", m_LastPageIndex.ToString());
            m_dictParm.Add("pageSize", PageSize.ToString());
            HttpMgr.SendPost(S_GetVideoGatherList._ID, S_GetVideoGatherList._URL, m_dictParm);
        }
    }
}
