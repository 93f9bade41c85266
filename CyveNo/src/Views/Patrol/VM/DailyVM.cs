/*
 * Shows the paginated daily inspection records of one device and the summary totals for them.
 * Loading registers a listener for the inspection reply and then requests page 1. Every later
 * request sends the device code, the page size and the page number, and for pages after the first
 * it also sends the dateTime of the last record of the page before. CallBackInspection fills the
 * grid, sets the pager buttons and stores that boundary record in MessageListPreview, keyed by the
 * next page number. m_LastPageIndex is the page being requested and PageIndex is the page on show;
 * the two are brought back in line when a reply arrives or a request fails.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using DrareTra.Event;
using DrareTra.Net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using static IModelDataHandle.NetData.CloudEyes.S_GetInspectionMsg;
using CyveNo.Models.DataModel.Patrol;
using Button = System.Windows.Controls.Button;

namespace CyveNo.Views.Patrol.VM
{
    /// <summary>
    /// Its bound properties feed the daily inspection view, and it drives that view's pagination
    /// control directly.
    /// </summary>
    public class DailyVM : ViewModelBase
    {
        /// <summary>
        /// The view that owns this model, cast from the constructor argument; the pager setters and
        /// the OK command dereference it, so it must be a DailyCtrl.
        /// </summary>
        private DailyCtrl dailyCtrl;

        #region properties

        /// <summary>
        /// 开始的ID字典列表
        /// </summary>
        private Dictionary<int, InspectionRecord> _messageListPreview = new Dictionary<int, InspectionRecord>();

        /// <summary>
        /// 开始的ID字典列表
        /// </summary>
        public Dictionary<int, InspectionRecord> MessageListPreview
        {
            // Maps a page number to the last record of the page before it, whose dateTime is sent
            // as endTime to fetch that page. Page 1 maps to null.
            get { return _messageListPreview; }
            set
            {
                _messageListPreview = value;
                OnPropertyChanged(() => MessageListPreview);
            }
        }

        /// <summary>
        /// 开始的ID字典列表
        /// </summary>
        private ObservableCollection<InspectionRecord> _firstMessageList =
            new ObservableCollection<InspectionRecord>();

        /// <summary>
        /// 开始的ID字典列表
        /// </summary>
        public ObservableCollection<InspectionRecord> FirstMessageList
        {
            // Cache of page 1's records. PreviousPage rebuilds page 1 from this list instead of
            // sending a request.
            get { return _firstMessageList; }
            set
            {
                _firstMessageList = value;
                OnPropertyChanged(() => FirstMessageList);
            }
        }

        /// <summary>
        /// 列表数据
        /// </summary>
        private ObservableCollection<DailyModel> _dailyModelDataList = new ObservableCollection<DailyModel>();

        /// <summary>
        /// 列表数据
        /// </summary>
        public ObservableCollection<DailyModel> DailyModelDataList
        {
            get { return _dailyModelDataList; }
            set
            {
                _dailyModelDataList = value;
                OnPropertyChanged(() => DailyModelDataList);
            }
        }

        /// <summary>
        /// Backing flag for the next-page button; the setter also writes the button's IsEnabled.
        /// </summary>
        private bool _isNextPageEnable;

        public bool IsNextPageEnable
        {
            get { return _isNextPageEnable; }
            set
            {
                _isNextPageEnable = value;
                // Sets the pagination control's button as well as raising the change, so the
                // button follows the flag even without a binding.
                this.dailyCtrl.pagination.nextBtn.IsEnabled = value;
                OnPropertyChanged(() => this.IsNextPageEnable);
            }
        }

        private bool _isPrePageEnable;

        public bool IsPrePageEnable
        {
            get { return _isPrePageEnable; }
            set
            {
                _isPrePageEnable = value;
                this.dailyCtrl.pagination.preBtn.IsEnabled = value;
                OnPropertyChanged(() => this.IsPrePageEnable);
            }
        }

        /// <summary>
        /// The page currently shown, starting at 1; the page being requested is tracked in
        /// m_LastPageIndex.
        /// </summary>
        private int _pageIndex = 1;

        /// <summary>
        /// 第几页
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;

                // The previous button is enabled only above page 1. For example, PageIndex = 2
                // enables it and PageIndex = 1 disables it; it is only written when its state
                // changes.
                if (value > 1)
                {
                    if (!IsPrePageEnable)
                        IsPrePageEnable = true;
                }
                else
                {
                    if (IsPrePageEnable)
                        IsPrePageEnable = false;
                }

                OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// Sent as pageSize on each request, and also the limit the callback uses to decide whether
        /// the next button is enabled.
        /// </summary>
        private int _pageSize = 20;

        /// <summary>
        /// 每页多少条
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

        /// <summary>
        /// 每页多少条文本
        /// </summary>
        private string _pageSizeText = "每页20条";

        /// <summary>
        /// 每页多少条文本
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

        #endregion


        #region Image

        /// <summary>
        /// Icons loaded once from the skin directory and shared by all instances;
        /// LoadCommand_Excute reassigns Idonac and shows it as IconSource.
        /// </summary>
        public static BitmapImage Ilona { get; private set; } =
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/icon_arrow_left.png",
                UriKind.RelativeOrAbsolute));

        public static BitmapImage Idonac { get; private set; } =
            new BitmapImage(
                new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_online_normal-nocloud.png",
                    UriKind.RelativeOrAbsolute));

        public static BitmapImage Idonan { get; private set; } =
            new BitmapImage(
                new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_online_normal-nocloud.png",
                    UriKind.RelativeOrAbsolute));

        public static BitmapImage Idoffac { get; private set; } =
            new BitmapImage(
                new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_offline_normal-nocloud.png",
                    UriKind.RelativeOrAbsolute));

        public static BitmapImage Idoffan { get; private set; } =
            new BitmapImage(
                new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_offline_normal-nocloud.png",
                    UriKind.RelativeOrAbsolute));

        #endregion

        #region Command

        /// <summary>
        /// 窗体Load事件Command
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 窗体关闭事件Command
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }


        public CommandBase UploadPictureCommand { get; set; }

        /// <summary>
        /// 确定按钮Command
        /// </summary>
        public CommandBase DetermineCommand { get; set; }

        /// <summary>
        /// 上一页命令
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        /// <summary>
        /// 下一页命令
        /// </summary>
        public CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// 选择页大小命令
        /// </summary>
        public CommandBase SelectPageSizeCmd { get; set; }

        #endregion

        #region property


        /// <summary>
        /// 加载页面是否显示
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;

        /// <summary>
        /// 加载页面是否显示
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
        /// 总巡检天数
        /// </summary>
        private string _totalDays = "0";

        /// <summary>
        /// 总巡检天数
        /// </summary>
        public string TotalDays
        {
            get { return _totalDays; }
            set
            {
                _totalDays = value;
                OnPropertyChanged(() => TotalDays);
            }
        }

        /// <summary>
        /// 累计异常
        /// </summary>
        private string _totalExceptionNum = "0";

        /// <summary>
        /// 累计异常
        /// </summary>
        public string TotalExceptionNum
        {
            get { return _totalExceptionNum; }
            set
            {
                _totalExceptionNum = value;
                OnPropertyChanged(() => TotalExceptionNum);
            }
        }

        /// <summary>
        /// 七日巡检异常
        /// </summary>
        private string _lastDaysExceptionNum = "0";

        /// <summary>
        /// 七日巡检异常
        /// </summary>
        public string LastDaysExceptionNum
        {
            get { return _lastDaysExceptionNum; }
            set
            {
                _lastDaysExceptionNum = value;
                OnPropertyChanged(() => LastDaysExceptionNum);
            }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        private string _deviceName = "";

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        private string _deviceCode = "";

        /// <summary>
        /// 设备编码
        /// </summary>
        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }

        /// <summary>
        /// 状态图片
        /// </summary>
        private ImageSource _iconSource = new BitmapImage(
            new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_offline_normal-nocloud.png",
                UriKind.RelativeOrAbsolute));

        /// <summary>
        /// 状态图片
        /// </summary>
        public ImageSource IconSource
        {
            get { return _iconSource; }
            set
            {
                _iconSource = value;
                OnPropertyChanged(() => IconSource);
            }
        }

        #endregion

        #region construct method

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="windows"></param>
        /// <param name="patrolModel"></param>
        public DailyVM(object windows, PatrolDBManagementModel patrolModel)
        {
            // Wires the commands, takes the view and the device identity, and starts with an empty
            // row list; no request is made until the Loaded command runs.
            DetermineCommand = new CommandBase(DetermineCommand_Excute);
            //加载事件
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);

            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SelectPageSizeCmd = new CommandBase(SelectPageSize);

            // A view of any other type makes this null, and later pager updates would then throw.
            this.dailyCtrl = windows as DailyCtrl;

            if (LoadingVisiable != Visibility.Collapsed)
                LoadingVisiable = Visibility.Visible;

            // patrolModel must not be null; its UID becomes the deviceCode sent with every
            // request.
            this.DeviceCode = patrolModel.UID;
            this.DeviceName = patrolModel.DeviceName;
            this.DailyModelDataList = new ObservableCollection<DailyModel>();
        }

        #endregion

        #region Winows Event Command

        /// <summary>
        /// 窗体Load事件,主要加载，窗体控制命令等数据
        /// </summary>
        /// <param name="obj"></param>
        private void LoadCommand_Excute(object obj)
        {
            // Subscribes before the first request is sent, so page 1's reply has a handler when it
            // arrives.
            EventMgr.AddListener(S_GetInspectionMsg._ID, CallBackInspection); //加载事件

            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // Sets the online icon on the application dispatcher, replacing the offline icon that
            // IconSource starts with.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Idonac = new BitmapImage(
                    new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_online_normal-nocloud.png",
                        UriKind.RelativeOrAbsolute));
                IconSource = Idonac;
            });

            // m_LastPageIndex is 0 at this point, so this requests page 1 and clears both page
            // caches.
            RefreshExcute(null);

            IsPrePageEnable = false;
            PageSizeText = "每页20条";
            PageSize = 20;
            dailyCtrl.pagination.PageSizeText = "每页20条";
            // Resets the pager to 20 rows per page, hides its 100-per-page option and disables its
            // total-pages display; the request above has already used the default PageSize of 20.
            dailyCtrl.pagination.btn100PageVisible = false;
            dailyCtrl.pagination.TotalPageEnble = false;
        }


        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="obj"></param>
        private void ClosingCommand_Excute(object obj)
        {
            // Removes the handler added in LoadCommand_Excute, so replies stop reaching this
            // instance once the window is closing.
            EventMgr.RemoveListener(S_GetInspectionMsg._ID, CallBackInspection);
        }

        #endregion

        #region Command Excute Methods

        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void DetermineCommand_Excute(object obj)
        {
            // The OK button only closes the view.
            this.dailyCtrl.Close();
        }

        #endregion

        /// <summary>
        /// 前一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(object obj)
        {
            // Nothing comes before page 1.
            if (PageIndex == 1) return;

            // Steps the requested page back one; the lookup below then gets the boundary record
            // for that page.
            m_LastPageIndex--;
            MessageListPreview.TryGetValue(m_LastPageIndex, out InspectionRecord value);

            // A null value means page 1, whose stored value is null, or a page with no stored
            // boundary. In that case the rows are rebuilt from the FirstMessageList cache with no
            // network call, and the page becomes m_LastPageIndex.
            if (value == null)
            {
                DailyModelDataList.Clear();
                PageIndex = m_LastPageIndex;
                IsNextPageEnable = true;
                m_IsPageLarger = false;

                _ = this.PageIndex;
                _ = this.PageSize;

                foreach (var item in FirstMessageList)
                {
                    DailyModel daily = new DailyModel();

                    daily.VideoQualityMsg = item.videoQualityMsg;
                    // The quality code string becomes an int and is cast to VideoQualityChoice; a
                    // non-numeric string throws FormatException.
                    daily.VideoQualityCode = Convert.ToInt32(item.videoQualityCode);
                    daily.VideoQuality = (DailyModel.VideoQualityChoice) daily.VideoQualityCode;
                    // The stored dateTime must match the pattern exactly, including the colon
                    // before the milliseconds. The shown value drops the milliseconds, so
                    // "2020-01-02 03:04:05:678" is shown as "2020-01-02 03:04:05".
                    DateTime recordTime = DateTime.ParseExact(item.dateTime, "yyyy-MM-dd HH:mm:ss:fff",
                        CultureInfo.CurrentCulture);
                    daily.DateTime = recordTime.ToString("yyyy-MM-dd HH:mm:ss");
                    daily.DeviceCode = DeviceCode;
                    daily.RecordId = item.recordId;

                    DateTime itemTime = DateTime.ParseExact(item.dateTime, "yyyy-MM-dd HH:mm:ss:fff",
                        CultureInfo.CurrentCulture);
                    string time = "";
                    if (string.IsNullOrEmpty(time))
                    {
                        time = item.dateTime;
                    }
                    else
                    {
                        var keptTime = DateTime.ParseExact(time, "yyyy-MM-dd HH:mm:ss:fff", CultureInfo.CurrentCulture);
                        var result = keptTime.Subtract(itemTime).TotalMilliseconds;

                        if (result > 0)
                        {
                            time = item.dateTime;
                        }
                    }

                    // Rows are added only when the cached page fits within PageSize; otherwise the
                    // loop stops at the first item and hides the loading overlay.
                    if (FirstMessageList.Count <= PageSize)
                    {
                        DailyModelDataList.Add(daily);

                        if (LoadingVisiable != Visibility.Collapsed)
                            LoadingVisiable = Visibility.Collapsed;
                    }
                    else
                    {
                        if (LoadingVisiable != Visibility.Collapsed)
                            LoadingVisiable = Visibility.Collapsed;
                        break;
                    }
                }
            }
            else
            {
                // A stored boundary exists, so the page is fetched again from the server using
                // that record's dateTime as endTime.
                RefreshExcute(null);
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        public void NextPage(object obj)
        {
            // Marks the request as a step forward, so an empty reply keeps the current rows and
            // steps m_LastPageIndex back.
            m_LastPageIndex++;
            m_IsPageLarger = true;
            RefreshExcute(null);
        }

        /// <summary>
        /// 选择页大小
        /// </summary>
        /// <param name="obj"></param>
        private void SelectPageSize(object obj)
        {
            // Resetting to 0 makes RefreshExcute start again at page 1 and clear both caches,
            // because boundaries stored for the old page size no longer match.
            m_LastPageIndex = 0;
            PageSize = dailyCtrl.pagination.PageSize;
            PageSizeText = dailyCtrl.pagination.PageSizeText;

            // Reads the new size and label from the pagination control first, so the request
            // carries the new pageSize.
            RefreshOpenNode(null);
        }

        public void RefreshOpenNode(object obj)
        {
            RefreshExcute(null);
        }

        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="obj"></param>
        public void RefreshExcute(object obj)
        {
            if (LoadingVisiable != Visibility.Collapsed)
                LoadingVisiable = Visibility.Visible;

            //获取当前设备请求参数
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("deviceCode", DeviceCode);
            parameter.Add("pageSize", PageSize.ToString());
            // Paging uses the last record's time rather than an offset: pages after the first send
            // endTime together with pageNo.
            if (m_LastPageIndex != 0)
            {
                InspectionRecord endItem = new InspectionRecord();
                // MessageListPreview must hold a non-null record for this page; key 1 holds null,
                // which is why PreviousPage serves page 1 from the cache.
                MessageListPreview.TryGetValue(m_LastPageIndex, out endItem);
                string dateTime = endItem.dateTime;
                parameter.Add("endTime", dateTime.ToString());
            }
            else
            {
                // A fresh start at page 1 drops all stored boundaries and the cached first page.
                m_LastPageIndex = 1;
                MessageListPreview.Clear();
                FirstMessageList.Clear();
            }

            // Page 1 is sent with no endTime; later pages send the endTime that was added above.
            parameter.Add("pageNo", m_LastPageIndex.ToString());

            HttpMgr.SendPost(S_GetInspectionMsg._ID, S_GetInspectionMsg._URL, parameter, DeviceCode);
        }

        /// <summary>
        /// True between NextPage and its reply; it tells the callback how to treat an empty page.
        /// </summary>
        public bool m_IsPageLarger = false;
        /// <summary>
        /// The page number being requested. 0 means start over, and RefreshExcute turns it into 1.
        /// </summary>
        int m_LastPageIndex = 0;

        /// <summary>
        /// 获取巡检记录回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackInspection(object pArg)
        {
            if (LoadingVisiable != Visibility.Collapsed)
                LoadingVisiable = Visibility.Collapsed;

            // The handler returns early for a null argument and for a DeviceItem argument; only an
            // object array carrying an inspection reply is processed.
            if (pArg == null)
                return;
            if (pArg is CyveNo.Device.DeviceItem)
                return;

            // args[0] holds the reply model and args[1] the device code that is stamped on every
            // row built here.
            object[] args = pArg as object[];
            S_GetInspectionMsg dataModel = args[0] as S_GetInspectionMsg;
            if (dataModel == null)
                return;
            string deviceCode = args[1] as string;

            if (dataModel == null)
                return;

            // A non-zero code is an error. m_LastPageIndex is set back to the page on show, so a
            // later Next or Previous counts from there; for example, on page 3 a failed Next moves
            // it from 4 back to 3. The message is then shown.
            if (dataModel.code != 0)//返回错误
            {
                m_LastPageIndex = PageIndex;

                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(args[0]);
                return;
            }

            // A reply without a record list changes nothing, not even the totals.
            if (dataModel.data == null || dataModel.data.data == null)
            {
                return;
            }

            try
            {
                // The totals, rows and pager state are all changed inside the UI helper's action,
                // because they are bound to the view or touch its controls.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("同步获取近10天巡检数据", () =>
                {
                    TotalDays = dataModel.data.totalDays.ToString();
                    TotalExceptionNum = dataModel.data.totalExceptionNum.ToString();
                    LastDaysExceptionNum = dataModel.data.lastSevenDayExceptionNum.ToString();

                // Rows are kept only when a forward step returns nothing, so the last full page
                // stays on screen.
                if (dataModel.data.data.Count > 0 || !m_IsPageLarger)
                    DailyModelDataList.Clear();

                    //如果是最后一页
                    if (dataModel?.data?.data?.Count == 0)
                    {
                        // An empty reply is the end of the list. After a Next, m_LastPageIndex
                        // goes back; for example, on page 3 it moves from 4 back to 3 and
                        // PageIndex stays 3.
                        if (m_IsPageLarger)
                        {
                            m_LastPageIndex--;
                            m_IsPageLarger = false;
                        }
                        else
                        {
                            // An empty reply to a refresh or a page-size change, for example a
                            // device with no records, still sets PageIndex, usually to 1.
                            PageIndex = m_LastPageIndex;
                        }


                        // There is nothing after an empty page, so the next button is disabled.
                        IsNextPageEnable = false;
                        if (LoadingVisiable != Visibility.Collapsed)
                            LoadingVisiable = Visibility.Collapsed;
                        return;
                    }

                    //获取巡检记录成功
                    if (dataModel.data.data.Count > 0)
                    {
                        if (LoadingVisiable != Visibility.Collapsed)
                            LoadingVisiable = Visibility.Visible;

                        // The requested page becomes the page on show, which also updates the
                        // previous button through the PageIndex setter.
                        PageIndex = m_LastPageIndex;
                        m_IsPageLarger = false;

                    _ = this.PageIndex;
                    _ = this.PageSize;

                    // A short page is the last one. With PageSize 20, a reply of 15 disables Next;
                    // a reply of exactly 20 enables it, and if the following page is empty, the
                    // branch above disables it.
                    if (dataModel.data.data.Count < PageSize)
                    {
                        if (IsNextPageEnable)
                            IsNextPageEnable = false;
                    }
                    else
                    {
                        if (!IsNextPageEnable)
                            IsNextPageEnable = true;
                    }

                    string time = "";
                    // Walks the returned records in order; the inner check allows rows only when
                    // the reply holds no more than PageSize records.
                    for (int i = 0; i < dataModel.data.data.Count && i <= PageSize; i++)
                    {
                        var item = dataModel.data.data[i];
                        DailyModel daily = new DailyModel();

                        daily.VideoQualityMsg = item.videoQualityMsg;
                        // Same code-to-enum mapping and dateTime format as the cache rebuild in
                        // PreviousPage.
                        daily.VideoQualityCode = Convert.ToInt32(item.videoQualityCode);
                        daily.VideoQuality = (DailyModel.VideoQualityChoice) daily.VideoQualityCode;
                        DateTime recordTime = DateTime.ParseExact(item.dateTime, "yyyy-MM-dd HH:mm:ss:fff",
                            CultureInfo.CurrentCulture);
                        daily.DateTime = recordTime.ToString("yyyy-MM-dd HH:mm:ss");
                        daily.DeviceCode = deviceCode;
                        daily.RecordId = item.recordId;

                        DateTime itemTime = DateTime.ParseExact(item.dateTime, "yyyy-MM-dd HH:mm:ss:fff",
                            CultureInfo.CurrentCulture);
                        if (string.IsNullOrEmpty(time))
                        {
                            time = item.dateTime;
                        }
                        else
                        {
                            var keptTime = DateTime.ParseExact(time, "yyyy-MM-dd HH:mm:ss:fff", CultureInfo.CurrentCulture);
                            var result = keptTime.Subtract(itemTime).TotalMilliseconds;

                            if (result > 0)
                            {
                                time = item.dateTime;
                            }
                        }

                        // A reply larger than PageSize leaves the loop at its first record, so no
                        // rows are added.
                        if (dataModel.data.data.Count <= PageSize)
                        {
                            DailyModelDataList.Add(daily);

                            if (PageIndex == 1)
                            {
                                // Page 1's records are cached here so PreviousPage can show them
                                // without sending a request.
                                FirstMessageList.Add(item);
                            }

                            if (LoadingVisiable != Visibility.Collapsed)
                                LoadingVisiable = Visibility.Collapsed;
                        }
                        else
                        {
                            if (LoadingVisiable != Visibility.Collapsed)
                                LoadingVisiable = Visibility.Collapsed;

                            break;

                        }
                    }

                    // Records the boundary for the next page as this reply's last record. The
                    // ContainsKey guards keep the first value stored, so fetching a page again
                    // does not replace its boundary. For example, page 1 ending at record R stores
                    // [2] = R, and NextPage then sends R.dateTime as endTime.
                    if (PageIndex == 1)
                    {
                        if (!MessageListPreview.ContainsKey(1))
                        {
                            // Page 1 has no boundary; the null value tells PreviousPage to use
                            // FirstMessageList.
                            MessageListPreview.Add(1, null);
                        }

                        //下一页的开始id
                        if (!MessageListPreview.ContainsKey(PageIndex + 1))
                            MessageListPreview.Add(PageIndex + 1, dataModel.data.data.LastOrDefault());
                    }
                    else
                    {
                        if (!MessageListPreview.ContainsKey(PageIndex + 1))
                            MessageListPreview.Add(PageIndex + 1, dataModel.data.data.LastOrDefault());
                    }
                }
                });
            }
            catch (Exception e)
            {
                // Logs exceptions thrown while the UI update is being handed to the helper.
                LogHelper.WriteLog("AppUpdate error:" + e.ToString(), LogType.Error);

            }
        }

        private void CallBackStatus(object pArg)
        {
        }

        /// <summary>
        /// 查看详情执行方法
        /// </summary>
        /// <param name="obj"></param>
        public void ViewDeviceDetailExcute(object obj)
        {
            // The grid is passed as the command argument; its selected row, which may be null, is
            // handed to a modal picture window.
            DataGrid dg = obj as DataGrid;
            if (dg != null)
            {
                DailyModel dailyModel = dg.SelectedItem as DailyModel;
                try
                {
                    // Opens the window with the selected record and this device's code and name;
                    // any exception from creating or showing it is caught and ignored.
                    AbnormalPictureWindow pictureWindow = new AbnormalPictureWindow(dailyModel, DeviceCode, DeviceName);
                    pictureWindow.ShowDialog();
                }
                catch
                {
                }
            }
        }
    }
}
