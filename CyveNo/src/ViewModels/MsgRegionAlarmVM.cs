/*
 * Keeps the state behind a paged list of regional alarm messages, filtered by a date and time
 * range and a device code. A search sends the range, the page size and a page number through
 * AlarmMessageMgr.GetRegionalMsg. Replies come back as EventMgr events and become row view models,
 * which are appended to mSum_MessageList. The list is shown one page at a time by copying a slice
 * into MessageList. Paging uses the stored rows and asks the server for the next page only when
 * moving past the last stored page, with m_isCompletedNextSearch allowing one such request at a
 * time. A row's region path is fetched on demand and written into every shown row with the same
 * device code, and callers share one instance obtained through GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DrareTra.Helpers;
using CyveNo.Event;
using DrareTra.Event;
using System.Windows.Input;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Views;
using CyveNo.Views.MessageSend.VM;
using DrareTra.Net;
using IModelDataHandle;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// The constructor subscribes each instance to its EventMgr events, so an instance keeps
    /// receiving search, paging, path and update notices while it lives; WindowCloing drops the
    /// list, close and update listeners.
    /// </summary>
    public class MsgRegionAlarmVM : ViewModelBase
    {
        private string timeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Holds only the date, as yyyy-MM-dd, and defaults to today. The time of day lives in
        /// StartLongTime, and the two are joined with a space wherever a query, a range check or an
        /// export needs a full timestamp.
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        public string StartTime
        {
            get { return _quaryStartTime; }
            set
            {
                this._quaryStartTime = value;
                this.OnPropertyChanged(() => StartTime);
            }
        }
        
        /// <summary>
        /// Also defaults to today, so with the default end time of 23:59:59 the first search covers
        /// the whole current day.
        /// </summary>
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");
        public string EndTime
        {
            get { return _quaryEndTime; }
            set
            {
                this._quaryEndTime = value;
                this.OnPropertyChanged(() => EndTime);
            }
        }

        private string _quaryDeviceCode;
        public string QuaryDeviceCode
        {
            get { return _quaryDeviceCode; }
            set
            {
                // Stores the input first. If it is not blank and fails the whole-string check, it
                // is rebuilt from the characters that pass the same check one at a time. Null or
                // whitespace-only input is kept unchanged, and an exception while filtering leaves
                // an empty string. The change notification runs in every case, so a bound box
                // shows the filtered text.
                _quaryDeviceCode = value;
                //这里添加了数字和字母的检测，只保留数字和字母
                try
                {
                    if (!string.IsNullOrWhiteSpace(_quaryDeviceCode)
                        && !NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode))
                    {
                        string filteredCode = "";
                        for (int i = 0; i < _quaryDeviceCode.Length; i++)
                        {
                            if (NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode[i].ToString()))
                            {
                                filteredCode += _quaryDeviceCode[i].ToString();
                            }
                        }
                        _quaryDeviceCode = filteredCode;
                    }
                }
                catch
                {
                    _quaryDeviceCode = "";
                }
                OnPropertyChanged(() => QuaryDeviceCode);
            }
        }

        /// <summary>
        /// Holds only the page on screen. BindPageData clears and refills this same collection
        /// instead of replacing it, so bindings and listeners keep one instance.
        /// </summary>
        private ObservableCollection<MsgCenterDataItemVM> _messageList;
        public ObservableCollection<MsgCenterDataItemVM> MessageList
        {
		    get { return _messageList; }
		    set
                {
                    _messageList = value;
                OnPropertyChanged(() => MessageList);
                }
        }

        /// <summary>
        /// Holds every row received since the last new search, in arrival order. Each displayed
        /// page is a PageSize slice of this list.
        /// </summary>
        private List<MsgCenterDataItemVM> mSum_MessageList = new List<MsgCenterDataItemVM>();

        private int _index;
       

        /// <summary>
        /// _numPageByStored counts the pages the stored rows fill, rounded up per received batch.
        /// NextPageExcute compares PageIndex with it to decide between a local slice and a server
        /// request.
        /// </summary>
        private int _numPageByStored;
        /// <summary>
        /// Is true while no next-page request is outstanding. NextPageExcute clears it when it
        /// sends one, and NotifyNextRegionalMessageMsgCallBack sets it again when the reply
        /// arrives.
        /// </summary>
        private bool m_isCompletedNextSearch = true;
        /// <summary>
        /// _currentCellIndex is the running row number given to each new row. It continues across
        /// batches and restarts at 0 when a new search reply arrives.
        /// </summary>
        private int _currentCellIndex;

        /// <summary>
        /// Holds the 1-based number of the page on screen, which the paging handlers use to compute
        /// slice offsets.
        /// </summary>
        private int _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }

        /// <summary>
        /// Receives the server's totalCount, a number of messages rather than a number of pages.
        /// </summary>
        private int _pageCount;
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; OnPropertyChanged(() => PageCount); }

        }
        /// <summary>
        /// Receives the server's totalPage. A value of 0 means no search has run or the result was
        /// empty, and NextPageExcute then does nothing.
        /// </summary>
        private int _totalPage;
        public int TotalPage
        {
            get { return _totalPage; }
            set { _totalPage = value; OnPropertyChanged(() => TotalPage); }

        }

        /// <summary>
        /// Serves both as the local slice size and as the page size sent to the server, so each
        /// server page is expected to fill one local page.
        /// </summary>
        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }

        /// <summary>
        /// Holds display text only. Apart from ResetQueryandMsgList, nothing here keeps it in step
        /// with PageSize.
        /// </summary>
        private string _pageSizeText = "每页20条";
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }
        private bool _isCheckAll;
        public bool IsCheckAll
        {
            get { return _isCheckAll; }
            set { _isCheckAll = value; OnPropertyChanged(() => IsCheckAll); }
        }

        /// <summary>
        /// Is set to false when a search reply arrives and back to true when that reply holds no
        /// messages.
        /// </summary>
        private bool _isShowOpenAlarmMsg = true;
        public bool IsShowOpenAlarmMsg
        {
            get { return _isShowOpenAlarmMsg; }
            set { _isShowOpenAlarmMsg = value; OnPropertyChanged(() => IsShowOpenAlarmMsg); }
        }

        public CommandBase SearchHisoryMsgDataCommand { get; set; }
        public CommandBase OpenMonitoringSettingCtrl { get; set; }
        
        private bool m_isHasNextPage;

        
        /// <summary>
        /// The time-of-day parts default to the whole day. ListBox_SelectionChanged rebuilds
        /// StartLongTime and EndLongTime from the hour, minute and second strings.
        /// </summary>
        private string _StartLongTime = "00:00:00";
        private string _StartLongTimeForHour = "00";
        private string _StartLongTimeForMinute = "00";
        private string _StartLongTimeForSecond = "00";
        private string _EndLongTime = "23:59:59";
        private string _EndLongTimeForHour = "23";
        private string _EndLongTimeForMinute = "59";
        private string _EndLongTimeForSecond = "59";
        public string StartLongTime
        {
            get { return _StartLongTime; }
            set { _StartLongTime = value; OnPropertyChanged(() => StartLongTime); }
        }

        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set { _StartLongTimeForHour = value; OnPropertyChanged(() => StartLongTimeForHour); }
        }

        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set { _StartLongTimeForMinute = value; OnPropertyChanged(() => StartLongTimeForMinute); }
        }

        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set { _StartLongTimeForSecond = value; OnPropertyChanged(() => StartLongTimeForSecond); }
        }

        public string EndLongTime
        {
            get { return _EndLongTime; }
            set { _EndLongTime = value; OnPropertyChanged(() => EndLongTime); }
        }

        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set { _EndLongTimeForHour = value; OnPropertyChanged(() => EndLongTimeForHour); }
        }
        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set { _EndLongTimeForMinute = value; OnPropertyChanged(() => EndLongTimeForMinute); }
        }
        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set { _EndLongTimeForSecond = value; OnPropertyChanged(() => EndLongTimeForSecond); }
        }
        /// <summary>
        /// The getters return shared lists from NetDataCommon rather than the backing fields, which
        /// only the setters write. MinuteList and SecondList return the same collection.
        /// </summary>
        private ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> _hourlist = new ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel>();
        public ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> HourList
        {
            get { return NetDataCommon.Hourlist; }
            set { _hourlist = value; OnPropertyChanged(() => HourList); }
        }

        private ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> _minutelist = new ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel>();
        public ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> MinuteList
        {
            get { return NetDataCommon.MinutesSecondslist; }
            set { _minutelist = value; OnPropertyChanged(() => MinuteList); }
        }
        private ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> _secondlist = new ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel>();
        public ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> SecondList
        {
            get { return NetDataCommon.MinutesSecondslist; }
            set { _secondlist = value; OnPropertyChanged(() => SecondList); }
        }


        public MsgRegionAlarmVM()
        {
            // PageSize has to be set here before any paging arithmetic runs. The previous-page
            // command is enabled only while PageIndex is above 1.
            PageIndex = 1;
            PageSize = 20;
            mSum_MessageList = new List<MsgCenterDataItemVM>();
            MessageList = new ObservableCollection<MsgCenterDataItemVM>();

            SearchHisoryMsgDataCommand = new CommandBase(SearchHisoryMsgData_Excute, null);
            OpenMonitoringSettingCtrl = new CommandBase(OpenMonitoringSettingCtrl_Excute, null);

            PrePageCommand = new CommandBase(PrePageExcute, obj => PageIndex > 1);
            NextPageCommand = new CommandBase(NextPageExcute, null);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute, null);
            ViewDevicePathCommand = new CommandBase(ViewDevicePathExcute, null);

            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);//添加监听关闭事件
            EventMgr.AddListener(EventId.NotifyRegionalMessageMsg, NotifyRegionalMessageMsgCallBack);
            EventMgr.AddListener(EventId.NotifyNextRegionalMessageMsg, NotifyNextRegionalMessageMsgCallBack);
            EventMgr.AddListener(S_GetRegionalDevicePath._ID, RegionalDevicePathCallBack);
            EventMgr.AddListener(EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }

        #region 单例
        private static MsgRegionAlarmVM instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// The lock makes concurrent first calls create a single instance.
        /// </summary>
        public static MsgRegionAlarmVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                    instance = new MsgRegionAlarmVM();
                return instance;
            }
        }

        /// <summary>
        /// Disposes the shared instance and clears the reference, so the next GetInstance builds a
        /// fresh one with its own listeners.
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance != null)
            {
                instance.Dispose();
                instance = null;
            }
        }
        #endregion

        #region 事件
        private void SearchHisoryMsgData_Excute(object obj)
        {
            // Starts a new search from page 1: it checks the range, shows the loading indicator
            // and requests the first server page. The timestamps take the form 'yyyy-MM-dd
            // 00:00:00'. NotifyRegionalMessageMsgCallBack hides the indicator and replaces all
            // stored rows.
            if (!JudgeDateTimeIn24Hour()) return;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            PageIndex = 1;
            AlarmMessageMgr.GetRegionalMsg(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, PageSize, PageIndex, QuaryDeviceCode);
        }

        private void RegionalDevicePathCallBack(object pArg)
        {
            // Handles the reply to ViewDevicePathExcute. The argument must be an object array with
            // the parsed reply at index 0 and a device code at index 1, and null or a non-array is
            // ignored. A non-zero code hides the loading indicator and shows the server message.
            if (pArg == null)
                return;
            object[] arg = pArg as object[];
            if (arg == null)
                return;
            S_GetDevicePath json = arg[0] as S_GetDevicePath;
            string deviceCode = arg[1].ToString();
            if (json.code != 0)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(json);
                return;
            }
            if (json.data != null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新区域告警设备路径信息", () =>
                {
                    // Only rows on the current page are searched. The same row objects sit in
                    // mSum_MessageList, so the path stays set when the user pages away and back.
                    foreach (var item in MessageList.Where(p => p.DeviceCode == deviceCode).ToList())
                    {
                        item.Path = json.data.regionName;
                    }
                });
            }
        }

        private void NotifyRegionalMessageMsgCallBack(object pArg)
        {
            // Handles the reply to a new search. It always discards the old rows and counters
            // first, so even a failed reply leaves an empty table.
            if (pArg == null)
                return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空区域告警消息列表", () =>
            {
                PageCount = 0;
                TotalPage = 0;
                MessageList?.Clear();
                IsShowOpenAlarmMsg = false;
            });
            // The stored rows and counters are cleared directly, while the shown list and totals
            // are cleared through the UI helper.
            mSum_MessageList?.Clear();
            _numPageByStored = 0;
            _currentCellIndex = 0;
            S_GetMsgCenterRegionalMsg json = pArg as S_GetMsgCenterRegionalMsg;
            if (json.code != 0)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(json);
                return;
            }
            if (json.code == 0)
            {
                if (json.data != null && json.data.msgList != null && json.data.msgList.Count > 0)
                {
                    // Rounds the batch up to whole pages. For example, 45 rows with PageSize 20
                    // give 45 / 20 = 2, plus 1 for the remainder of 5, which makes 3 pages.
                    _numPageByStored = (json.data.msgList.Count) / PageSize + ((json.data.msgList.Count) % PageSize > 0 ? 1 : 0);
                    foreach (var item in json.data.msgList)
                    {
						var msg = new MsgCenterDataItemVM();
						// Numbers the rows 1, 2, 3 and onward across the whole result rather than
						// per page.
						msg.Index = ++_currentCellIndex;
						// alarmTime is parsed by DateTimeHelper and reformatted as yyyy-MM-dd
						// HH:mm:ss. Path starts as placeholder text until the user requests the
						// real region.
						msg.DateTime = DateTimeHelper.ConvertStringToDateTime(item.alarmTime).ToString("yyyy-MM-dd HH:mm:ss");
						msg.Path = "查看";
						msg.DeviceName = item.deviceName;
						msg.DeviceCode = item.deviceCode;
						mSum_MessageList.Add(msg);
                    }
                }
                else
                {
                    IsShowOpenAlarmMsg = true;
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载区域告警消息列表", () =>
                {
                    if (json.data != null)
                    {
                        PageCount = json.data.totalCount;
                        TotalPage = json.data.totalPage;
                    }
                    // Binds the first PageSize stored rows. With no rows it binds an empty page,
                    // and it copies the totals whenever data is present.
                    BindPageData(mSum_MessageList.Take(PageSize).ToList());
                });
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        private void NotifyMsgCenterUpdateMsgCallBack(object obj)
        {
            // Casts the argument to MSMessageType, and only region messages cause a full reset and
            // a fresh search.
            if ((MSMessageType)obj == MSMessageType.RegionMsg)
            {
                RefreshDataList();
            }
        }

        private void WindowCloing(object obj)
        {
            // Unsubscribes the list, close and update listeners when the window closes.
            EventMgr.RemoveListener(EventId.NotifyRegionalMessageMsg, this.NotifyRegionalMessageMsgCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, this.WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyMsgCenterUpdateMsg, this.NotifyMsgCenterUpdateMsgCallBack);
        }

        private void OpenMonitoringSettingCtrl_Excute(object obj)
        {
            // Asks the shell to open the monitoring settings on the alarm list page.
            EventMgr.TriggerEvent(EventId.NotifyTurnMonitoringSetting, (int)MonitorSettingPageType.AlarmList);
        }
        public CommandBase PrePageCommand { get; set; }
        public CommandBase NextPageCommand { get; set; }
        public void PageChangeExcute(object obj)
        {
            // Restarts the search from page 1, but only when an earlier search stored rows; with
            // nothing stored it does nothing.
            if (mSum_MessageList != null && mSum_MessageList.Count > 0)
            {
                SearchHisoryMsgData_Excute(null);
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PrePageExcute(object obj)
        {
            // Works on stored rows only and never calls the server. The previous page starts at
            // (PageIndex - 2) * PageSize, so from PageIndex 4 with PageSize 20 it skips 40 rows,
            // shows rows 41 to 60 and sets PageIndex to 3. PageIndex 2 takes the first PageSize
            // rows, the same as a skip of 0.
            if (PageIndex == 1)
                return;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            List<MsgCenterDataItemVM> result = new List<MsgCenterDataItemVM>();
            if (PageIndex == 2)
            {
                result = mSum_MessageList.Take(PageSize).ToList();
            }
            else
            {
                result = mSum_MessageList.Skip((PageIndex - 2) * PageSize).Take(PageSize).ToList();
            }
            BindPageData(result);
            PageIndex--;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPageExcute(object obj)
        {
            // A TotalPage of 0 means no search has run or the result was empty, so there is
            // nothing to page to.
            if (TotalPage == 0)
                return;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            // Pages 1 to _numPageByStored are already stored. From PageIndex 1 with 45 stored rows
            // and PageSize 20, it shows rows 21 to 40 and moves to page 2. PageIndex advances only
            // when the slice is not empty.
            if (PageIndex < _numPageByStored)
            {
                List<MsgCenterDataItemVM> result = mSum_MessageList.Skip((PageIndex) * PageSize).Take(PageSize).ToList();
                if (result != null && result.Count > 0)
                {
                    BindPageData(result);
                    PageIndex++;
                }
            }
            else
            {
                // Beyond the stored pages it asks the server for page PageIndex + 1 and blocks
                // further requests until the reply arrives. The reply callback advances PageIndex,
                // not this method, and the loading indicator is hidden below even while the
                // request is outstanding.
                if (m_isCompletedNextSearch)
                {
                    AlarmMessageMgr.GetRegionalMsg(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, PageSize, PageIndex + 1, QuaryDeviceCode);
                    m_isCompletedNextSearch = false;
                }
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        private void NotifyNextRegionalMessageMsgCallBack(object pArg)
        {
            // Handles a next-page reply by appending rows to the stored list without clearing it,
            // with row numbers continuing from _currentCellIndex.
            if (pArg == null)
                return;
            S_GetMsgCenterRegionalMsg json = pArg as S_GetMsgCenterRegionalMsg;
            if (json.code != 0)
            {
                // A failed reply re-enables requests and keeps both the stored rows and the
                // current page.
                m_isCompletedNextSearch = true;
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(json);
                return;
            }
            if (json.code == 0)
            {
                if (json.data != null && json.data.msgList != null && json.data.msgList.Count > 0)
                {
                    // Adds this batch's pages to the stored count, rounded up the same way; a
                    // batch of 20 rows with PageSize 20 adds 1.
                    _numPageByStored += (json.data.msgList.Count) / PageSize + ((json.data.msgList.Count) % PageSize > 0 ? 1 : 0);
                    foreach (var item in json.data.msgList)
                    {
						var msg = new MsgCenterDataItemVM();
						msg.Index = ++_currentCellIndex;
						msg.DateTime = DateTimeHelper.ConvertStringToDateTime(item.alarmTime).ToString("yyyy-MM-dd HH:mm:ss");
						msg.Path = "查看";
						msg.DeviceName = item.deviceName;
						msg.DeviceCode = item.deviceCode;
						mSum_MessageList.Add(msg);
                    }
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载下一页区域告警消息列表", () =>
                {
                    if (json.data != null)
                    {
                        TotalPage = json.data.totalPage;
                        PageCount = json.data.totalCount;
                    }
                    if (json.data != null && json.data.msgList != null && json.data.msgList.Count > 0)
                    {
                        // Shows the slice that starts right after the current page, which is where
                        // the new batch begins when all earlier pages were full, and then advances
                        // PageIndex. An empty batch leaves the page unchanged.
                        BindPageData(mSum_MessageList.Skip((PageIndex) * PageSize).Take(PageSize).ToList());
                        PageIndex++;
                    }
                });
            }
            // Re-enables next-page requests once any reply has been handled, including an empty
            // one. The early return on a non-zero code re-enables them before returning.
            m_isCompletedNextSearch = true;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }
        /// <summary>
        /// 跳转到指定也
        /// </summary>
        /// <param name="obj"></param>
        private void GoToPageAction(object obj)
        {
            // Jumps to a page given as text. Null or blank text, or a number outside 1 to
            // TotalPage, is ignored, and text that is not a number makes Convert.ToInt64 throw.
            // The slice comes from stored rows only, so a page beyond those stored binds an empty
            // list.
            if (obj == null) return;
            var pageText = obj.ToString();
            if (string.IsNullOrWhiteSpace(pageText))
                return;
            if (Convert.ToInt64(pageText) < 1 || Convert.ToInt64(pageText) > this.TotalPage)
                return;
            PageIndex = Convert.ToInt32(pageText);
            int lastPageCout = (TotalPage - 1) * PageSize;
            var total_Count = mSum_MessageList.Count;
            var resutl = mSum_MessageList.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
            BindPageData(resutl);

        }

        private void DateTimePopupExcute(object obj)
        {
            // Opens the Popup passed as the command parameter and ignores any other parameter.
            Popup popup = obj as Popup;
            if (popup != null)
                popup.IsOpen = true;
        }

        public CommandBase DateTimePopupCommand { get; set; }

        public CommandBase ViewDevicePathCommand { get; set; }
        public void ViewDevicePathExcute(object obj)
        {
            // Takes the DataGrid as the command parameter and requests the region path for the
            // device of its selected row; with no selected row nothing is sent. The device code is
            // also passed to SendPost in an object array, and RegionalDevicePathCallBack reads a
            // device code from index 1 of its argument.
            DataGrid dg = obj as DataGrid;
            if (dg != null)
            {
                var model = dg.SelectedItem as MsgCenterDataItemVM;
                if (model != null)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("deviceCode", model.DeviceCode);
                    HttpMgr.SendPost(S_GetRegionalDevicePath._ID, S_GetRegionalDevicePath._URL, param, new object[] { model.DeviceCode });
                }
            }
        }
        private void BindPageData(List<MsgCenterDataItemVM> result)
        {
            // Replaces the shown rows in place, then broadcasts the same collection so listeners
            // of NotifyBindRegionalMessageMsg can refresh.
            MessageList?.Clear();
            foreach (var item in result)
            {
                MessageList?.Add(item);
            }

            EventMgr.TriggerEvent(EventId.NotifyBindRegionalMessageMsg, MessageList);
        }
        #endregion

        #region 页面方法
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A picker named dpStartTime sets StartTime, and any other picker sets EndTime.
            // Clearing the selection leaves both values unchanged.
            if (sender != null)
            {
                DatePicker dp = (sender as DatePicker);
                if (!dp.SelectedDate.HasValue)
                    return;
                if (dp.Name == "dpStartTime")
                {
                    StartTime = Convert.ToDateTime(dp.SelectedDate).ToString("yyyy-MM-dd");
                }
                else
                {
                    EndTime = Convert.ToDateTime(dp.SelectedDate).ToString("yyyy-MM-dd");
                }
            }
        }

        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (sender as ListBox);
            // The ListBox name decides which time part changes. Names not listed change nothing,
            // though both full times are still rebuilt below.
            switch (listBox.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (listBox.SelectedItem as Views.LeftDevicesTreeViews.ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (listBox.SelectedItem as Views.LeftDevicesTreeViews.ChooseDateTimeModel).TimeName;
                    break;
                case "startSecond":
                    StartLongTimeForSecond = (listBox.SelectedItem as Views.LeftDevicesTreeViews.ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (listBox.SelectedItem as Views.LeftDevicesTreeViews.ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (listBox.SelectedItem as Views.LeftDevicesTreeViews.ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    EndLongTimeForSecond = (listBox.SelectedItem as Views.LeftDevicesTreeViews.ChooseDateTimeModel).TimeName;
                    break;
                default:
                    break;
            }
            // Both full times are rebuilt from their three parts on every call; hour 08, minute 30
            // and second 00 give 08:30:00.
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }

        public void spExportData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Export requires an earlier search that stored rows, and then the same range check as
            // a search.
            if (mSum_MessageList == null || mSum_MessageList.Count == 0)
            {
                MessageBox_Ext.Show("请先查询" + StartTime + "是否有历史消息可供导出");
                return;
            }
            if (!JudgeDateTimeIn24Hour()) return;

            ExportAlarmMsgDataWindow window = new ExportAlarmMsgDataWindow();
            // Submits only when the dialog returns true. It passes the entered email list together
            // with the same range and device filter used for searching.
            if (window.ShowDialog().Value == true)
            {
                AlarmMessageMgr.ExportAlarmMessage(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, window.emailList, QuaryDeviceCode, false);
                MessageBox_Ext.Show("任务已提交，完成后将自动发送到您指定的邮箱地址。请注意查收！", "历史消息导出成功");
            }
        }
        #endregion

        public void RefreshDataList()
        {
            // Resets the filters and lists, then runs the search command, which starts again at
            // page 1 for the current day.
            ResetQueryandMsgList();
            SearchHisoryMsgDataCommand.Execute(null);
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        private void SetChooseDateTime()
        {
            // Fills the shared hour list with 00 to 23 and pads single digits with a leading zero,
            // so 7 becomes 07.
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                var model = new Views.LeftDevicesTreeViews.ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                HourList.Add(model);
            }
            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                var model = new Views.LeftDevicesTreeViews.ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                MinuteList.Add(model);
            }

            // SecondList is the same collection as MinuteList, so this clears the 60 minute
            // entries and refills it with the same 60 values.
            SecondList.Clear();
            for (int i = 0; i < 60; i++)
            {
                var model = new Views.LeftDevicesTreeViews.ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                SecondList.Add(model);
            }
        }

        /// <summary>
        /// 判断开始时间是否不大于结束时间,且是否可以进行下一步
        /// </summary>
        /// <returns></returns>
        private bool JudgeDateTimeIn24Hour()
        {
            // Only checks the order of the two times: start must not be later than end, and equal
            // times pass. Text that cannot be parsed makes Convert.ToDateTime throw. On failure it
            // shows a message and returns false, and every caller then stops.
            DateTime startTime = Convert.ToDateTime(StartTime + " " + StartLongTime);
            DateTime endTime = Convert.ToDateTime(EndTime + " " + EndLongTime);
            if (startTime > endTime)
            {
                MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 重置查询条件及消息列表
        /// </summary>
        private void ResetQueryandMsgList()
        {
            // Restores the field-initializer defaults through AsyncExecuteAppUIInvoke and empties
            // both the shown and the stored rows. Setting QuaryDeviceCode to null passes the
            // setter's blank check, so it stays null. _numPageByStored and _currentCellIndex are
            // reset by the next search reply instead.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("消息中心区域入侵重设查询条件与列表数据", () =>
            {
                //开始时间
                StartTime = DateTime.Now.ToString("yyyy-MM-dd");
                //结束时间
                EndTime = DateTime.Now.ToString("yyyy-MM-dd");
                //开始时间的小时数
                StartLongTime = "00:00:00";
                //结束时间的小时数
                EndLongTime = "23:59:59";
                //开始小时
                StartLongTimeForHour = "00";
                //开始分钟
                StartLongTimeForMinute = "00";
                //开始秒
                StartLongTimeForSecond = "00";
                //结束小时
                EndLongTimeForHour = "23";
                //结束分钟
                EndLongTimeForMinute = "59";
                //结束秒
                EndLongTimeForSecond = "59";
                //关键词搜索框
                QuaryDeviceCode = null;
                //跳转到第一页
                PageIndex = 1;
                //总消息数
                PageCount = 0;
                //总页数
                TotalPage = 0;
                //每页数量为20
                PageSize = 20;
                //页数显示文本
                PageSizeText = "每页20条";
                MessageList?.Clear();
                mSum_MessageList?.Clear();
            });
        }
    }
}
