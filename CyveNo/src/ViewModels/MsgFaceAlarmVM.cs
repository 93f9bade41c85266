/*
 * Backs a face-alarm message list: it holds the query filters (date, time of day and device code),
 * asks AlarmMessageMgr for pages of alarms and shows them one page at a time. Replies come back
 * through EventMgr callbacks. A fresh search clears a local cache and binds its first page. A
 * next-page click past the cached pages requests the following server page, which is appended to
 * the cache and bound. Moving between pages already fetched slices the cache with no network call.
 * A shared instance comes from GetInstance, and the constructor registers all listeners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Views;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.Views.MessageSend.VM;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using DrareTra;
using DrareTra.Helpers;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// Filters, the cache mSum_MessageList, the visible MessageList and the paging counters are
    /// shared by the commands and by the event callbacks, which update the view through
    /// AsyncExecuteUIHelper.
    /// </summary>
    public class MsgFaceAlarmVM : ViewModelBase
    {
        #region 时间处理格式
        /// <summary>
        /// Display format applied to each row's DateTime after updateFaceList parses the server's
        /// time string.
        /// </summary>
        string timeFormat = "yyyy-MM-dd HH:mm:ss";

        #endregion

        /// <summary>
        /// Date part of the query start, today by default. Searches append a space and
        /// StartLongTime to it, and JudgeDateTimeIn24Hour parses the same joined text.
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        public string StartTime
        {
            get { return _quaryStartTime; }
            set { _quaryStartTime = value; OnPropertyChanged(() => StartTime); }
        }
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");
        public string EndTime
        {
            get { return _quaryEndTime; }
            set { _quaryEndTime = value; OnPropertyChanged(() => EndTime); }
        }
        private string _quaryDeviceCode;
        /// <summary>
        /// Device-code filter that is cleaned on every assignment, so the value read back may
        /// differ from the value written.
        /// </summary>
        public string QuaryDeviceCode
        {
            get { return _quaryDeviceCode; }
            set
            {

                _quaryDeviceCode = value;
                try
                {
                    // Null or blank values are stored as given, so a null code reaches the
                    // searches unchanged.
                    if (!string.IsNullOrWhiteSpace(_quaryDeviceCode))
                    {
                        // When the whole text fails the check, it is rebuilt from only those
                        // characters that pass one by one. For example, with "AB-12", if '-' alone
                        // fails, the stored code becomes "AB12".
                        if (!NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode))
                        {
                            string filteredCode = "";
                            for (int i = 0; i < _quaryDeviceCode.Length; i++)
                            {
                                if (NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode[i].ToString()))
                                {
                                    filteredCode = filteredCode + _quaryDeviceCode[i];
                                }
                            }
                            _quaryDeviceCode = filteredCode;
                        }
                    }
                }
                catch
                {
                    // Any exception from the check leaves the filter empty rather than
                    // half-filtered.
                    _quaryDeviceCode = "";
                }
                // Raised after filtering so the bound text box shows the cleaned value.
                OnPropertyChanged(() => QuaryDeviceCode);
            }
        }
        private ObservableCollection<MsgCenterDataItemVM> _messageList = null;
        /// <summary>
        /// The rows on screen, one page at a time. BindPageData refills this collection in place
        /// instead of assigning a new one.
        /// </summary>
        public ObservableCollection<MsgCenterDataItemVM> MessageList
        {
            get { return _messageList; }
            set { _messageList = value; OnPropertyChanged(() => MessageList); }
        }
        private int _pageIndex;
        /// <summary>
        /// 1-based index of the page shown. Forward slices skip PageIndex * PageSize rows, so
        /// moving on from page 1 at size 20 takes rows 20-39.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }

        //当前缓存页前下标
        int _numPageByStored;
        /// <summary>
        /// Running row number given to each cached item. It is reset to 0 on every fresh search, so
        /// Index continues 1, 2, 3… across pages appended later.
        /// </summary>
        int _currentCellIndex = 0;
        private int _pageCount;
        /// <summary>
        /// Receives the server's totalCount, which is the number of records, while TotalPage
        /// receives the page count.
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; OnPropertyChanged(() => PageCount); }
        }

        private int _totalPage;
        /// <summary>
        /// Server-reported page total. While it is zero, NextPageExcute returns without doing
        /// anything.
        /// </summary>
        public int TotalPage
        {
            get { return _totalPage; }
            set { _totalPage = value; OnPropertyChanged(() => TotalPage); }
        }
        private int _pageSize;
        /// <summary>
        /// Rows per page. It starts at 20 and is overwritten by the pageSize in every successful
        /// server response.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }
        private string _pageSizeText = "每页20条";
        public string PageSizeText
        {
            get
            { return _pageSizeText; }
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }

        #region 私有变量
        private bool _isCheckAll = false;
        public bool IsCheckAll
        {
            get
            {
                return _isCheckAll;
            }
            set
            {
                _isCheckAll = value;
                OnPropertyChanged(() => IsCheckAll);
            }
        }

        /// <summary>
        /// Every row fetched so far for the current query, in arrival order. All paging slices this
        /// list, and a fresh search reply clears it.
        /// </summary>
        List<MsgCenterDataItemVM> mSum_MessageList = new List<MsgCenterDataItemVM>();
        bool m_isHasNextPage;
        /// <summary>
        /// Gate for server next-page requests. It is cleared when a request is sent and set again
        /// in the reply callback, so repeated clicks before the reply send only one request.
        /// </summary>
        bool m_isCompletedNextSearch = true;
        #endregion

        #region 获取分页查询列表输出项
        /// <summary>
        /// Cleared when a fresh search reply arrives, and set true again when that reply succeeds
        /// with no alarms.
        /// </summary>
        private bool _isShowOpenAlarmMsg = true;
        //是否显示开启告警提示信息
        public bool IsShowOpenAlarmMsg
        {
            get { return _isShowOpenAlarmMsg; }
            set
            {
                _isShowOpenAlarmMsg = value;
                OnPropertyChanged(() => IsShowOpenAlarmMsg);
            }

        }
        #endregion

        #region 界面开始时间，结束时间绑定
        /// <summary>
        /// Time-of-day part of the query start. ListBox_SelectionChanged rebuilds it from the three
        /// start parts.
        /// </summary>
        string _StartLongTime = "00:00:00";
        public string StartLongTime
        {
            get { return _StartLongTime; }
            set { _StartLongTime = value; OnPropertyChanged(() => StartLongTime); }
        }
        string _StartLongTimeForHour = "00";
        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set { _StartLongTimeForHour = value; OnPropertyChanged(() => StartLongTimeForHour); }
        }
        string _StartLongTimeForMinute = "00";
        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set { _StartLongTimeForMinute = value; OnPropertyChanged(() => StartLongTimeForMinute); }
        }
        string _StartLongTimeForSecond = "00";
        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set { _StartLongTimeForSecond = value; OnPropertyChanged(() => StartLongTimeForSecond); }
        }

        /// <summary>
        /// Time-of-day part of the query end, rebuilt the same way from the three end parts.
        /// </summary>
        string _EndLongTime = "23:59:59";
        public string EndLongTime
        {
            get { return _EndLongTime; }
            set { _EndLongTime = value; OnPropertyChanged(() => EndLongTime); }
        }
        string _EndLongTimeForHour = "23";
        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set { _EndLongTimeForHour = value; OnPropertyChanged(() => EndLongTimeForHour); }
        }
        string _EndLongTimeForMinute = "59";
        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set { _EndLongTimeForMinute = value; OnPropertyChanged(() => EndLongTimeForMinute); }
        }

        string _EndLongTimeForSecond = "59";
        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set { _EndLongTimeForSecond = value; OnPropertyChanged(() => EndLongTimeForSecond); }
        }

        ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get
            {
                // Returns the shared list from NetDataCommon, so the hour options come from there
                // rather than from the field.
                return NetDataCommon.Hourlist;
            }
            set
            {
                _hourlist = value;
                OnPropertyChanged(() => HourList);
            }
        }

        ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get
            {
                // The minute and second lists are both served from the same shared NetDataCommon
                // instance.
                return NetDataCommon.MinutesSecondslist;
            }
            set
            {
                _minutelist = value;
                OnPropertyChanged(() => MinuteList);
            }
        }

        ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get
            {
                return NetDataCommon.MinutesSecondslist;
            }
            set
            {
                _secondlist = value;
                OnPropertyChanged(() => SecondList);
            }
        }
        #endregion


        /// <summary>
        /// 使用单例模式创建 
        /// </summary>
        private static MsgFaceAlarmVM instance = null;

        private static readonly object padlock = new object();
        #region 事件
        public CommandBase SearchHisoryMsgDataCommand { set; get; }

        public CommandBase OpenMonitoringSettingCtrl { set; get; }

        public CommandBase PrePageCommand { set; get; }

        public CommandBase NextPageCommand { set; get; }

        public CommandBase DateTimePopupCommand { set; get; }

        public CommandBase ViewDevicePathCommand { set; get; }

        /// <summary>
        /// Creates the shared instance on the first call, under padlock, so concurrent first calls
        /// build only one.
        /// </summary>
        public static MsgFaceAlarmVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new MsgFaceAlarmVM();
                }
                return instance;
            }
        }
        /// <summary>
        /// Disposes the shared instance and clears the reference, so the next GetInstance builds a
        /// new one that registers its listeners again.
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            instance.Dispose();
            instance = null;
        }
        #endregion
        #region 构造函数

        /// <summary>
        /// Starts on page 1 with 20 rows and wires the commands; PrePageCommand is enabled only
        /// past page 1. The listeners route search replies, next-page replies, device-path replies
        /// and message-center updates to this instance.
        /// </summary>
        public MsgFaceAlarmVM()
        {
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

            EventMgr.AddListener(CyveNo.Event.EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyFaceAlarmMessageMsg, NotifyFaceAlarmMessageMsgCallBack);
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyNextFaceAlarmMessageMsg, NotifyNextFaceAlarmMessageMsgCallBack);
            EventMgr.AddListener(S_GetFaceAlarmDevicePath._ID, FaceAlarmDevicePathCallBack);
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }
        #endregion

        #region 历史消息-报警消息
        /// <summary>
        /// Starts a new query from page 1 once the time range passes the check. The reply arrives
        /// in NotifyFaceAlarmMessageMsgCallBack, which turns the loading indicator off again.
        /// </summary>
        private void SearchHisoryMsgData_Excute(object obj)
        {
            if (!JudgeDateTimeIn24Hour()) { return; }
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            PageIndex = 1;
            // Each bound is date text, a space and time text; with the default settings these are
            // today's date followed by 00:00:00 and by 23:59:59.
            AlarmMessageMgr.GetFaceAlarmMsg(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, PageSize, PageIndex, QuaryDeviceCode);
        }

        /// <summary>
        /// Handles a fresh search reply. It empties the view and the cache, refills the cache with
        /// the returned page, then binds its first PageSize rows.
        /// </summary>
        private void NotifyFaceAlarmMessageMsgCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The visible list and counters are cleared through the UI helper, while the cache and
            // the row counters below are reset directly on this thread.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空人脸告警数据", () =>
            {
                PageCount = 0;
                TotalPage = 0;
                MessageList?.Clear();
                IsShowOpenAlarmMsg = false;
                return;
            });
            mSum_MessageList?.Clear();
            _numPageByStored = 0;
            _currentCellIndex = 0;
            S_GetAlarmMsg pData = pArg as S_GetAlarmMsg;
            // On failure the cache stays empty because it was cleared above. Only the loading
            // indicator is dropped and the server message is shown.
            if (pData.code != 0)
            {
                EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(pData);
                return;
            }
            if (pData.code == 0)
            {
                if (pData.data != null)
                {
                    TotalPage = pData.data.totalPage;
                    PageCount = pData.data.totalCount;
                    // Page size follows the server, so later slicing uses the size the server
                    // actually applied.
                    PageSize = pData.data.pageSize;
                }
                if (pData.data != null && pData.data.Alarms != null && pData.data.Alarms.Count > 0)
                {
                    updateFaceList(pData);
                }
                else
                {
                    IsShowOpenAlarmMsg = true;
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载人脸告警数据", () =>
                {
                    // When no alarms came back, the cache is empty and this binds an empty page.
                    BindPageData(mSum_MessageList.Take(PageSize).ToList());
                });
            }
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// Appends one server page to the cache and recomputes the stored page count, which is the
        /// new cached row count divided by PageSize and rounded up. For example, 20 cached rows
        /// plus 15 new ones at size 20 give 35 / 20 = 1; the remainder of 15 adds 1, so there are 2
        /// pages.
        /// </summary>
        private void updateFaceList(S_GetAlarmMsg pData)
        {
            _numPageByStored = ((mSum_MessageList.Count + pData.data.Alarms.Count) / PageSize) + ((mSum_MessageList.Count + pData.data.Alarms.Count) % PageSize > 0 ? 1 : 0);
            foreach (NetDataFaceAIAlarmMessageDto item in pData.data.Alarms)
            {
                // Index takes the next running number. Both link columns start with the
                // placeholder text 查看, and FaceAlarmDevicePathCallBack can later replace Path.
                MsgCenterDataItemVM message = new MsgCenterDataItemVM()
                {
                    Index = ++_currentCellIndex,
                    msgId = item.msgId,
                    DateTime = DateTimeHelper.ConvertStringToDateTime(item.time).ToString(timeFormat),
                    DeviceName = item.deviceName,
                    DeviceCode = item.deviceCode,
                    Path = "查看",
                    WarmDetail = "查看",
                    id = item.id
                };
                mSum_MessageList.Add(message);
            }
        }

        /// <summary>
        /// Only FaceMsg updates reset the filters to their defaults and search again; other message
        /// types are ignored.
        /// </summary>
        private void NotifyMsgCenterUpdateMsgCallBack(object obj)
        {
            if ((MSMessageType)obj == MSMessageType.FaceMsg)
            {
                RefreshDataList();
            }
        }

        #endregion

        #region 窗口关闭处理，取消监听
        /// <summary>
        /// Runs on the window-closing event and unregisters the listed handlers. It removes itself
        /// too, so it runs only once.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(CyveNo.Event.EventId.NotifyRegionalMessageMsg, NotifyFaceAlarmMessageMsgCallBack);
            EventMgr.RemoveListener(CyveNo.Event.EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(CyveNo.Event.EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }
        #endregion


        #region 测试请知
        private void OpenMonitoringSettingCtrl_Excute(object obj)
        {
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyTurnMonitoringSetting, 2);//2):表示人脸告警,1):表示区域入侵
        }
        #endregion

        #region 分页--上页下页
        //页数改变触发查询消息
        public void PageChangeExcute(object obj)
        {
            // A page change re-searches only once results exist; with an empty cache it does
            // nothing.
            if (mSum_MessageList != null && mSum_MessageList.Count > 0)
            {
                SearchHisoryMsgData_Excute(null);
            }
        }

        /// <summary>
        /// Steps back one page using the cache, with no network call.
        /// </summary>
        private void PrePageExcute(object obj)
        {
            if (PageIndex == 1)
            {
                return;
            }
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            List<MsgCenterDataItemVM> result = new List<MsgCenterDataItemVM>();
            if (PageIndex == 2)
            {
                result = mSum_MessageList.Take(PageSize).ToList();
            }
            else
            {
                // Slice for page PageIndex - 1. At PageIndex 3 and size 20 it skips 20 rows and
                // takes rows 20-39. The PageIndex 2 branch gives the same result as this formula
                // would (skip 0).
                result = mSum_MessageList.Skip((PageIndex - 2) * PageSize).Take(PageSize).ToList();
            }
            BindPageData(result);
            // Decremented only after binding, because the slices above are computed from the old
            // index.
            PageIndex--;
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);
        }


        /// <summary>
        /// Moves forward, using the cache when the next page is already stored and otherwise asking
        /// the server for page PageIndex + 1.
        /// </summary>
        private void NextPageExcute(object obj)
        {
            if (TotalPage == 0)
            {
                return;
            }
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            // For example, 45 cached rows at size 20 make 3 stored pages. At PageIndex 2 the third
            // page is sliced locally (skip 40, take 5); at PageIndex 3 the server is asked for
            // page 4.
            if (PageIndex < _numPageByStored)
            {
                var result = mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
                if (result != null && result.Count > 0)
                {
                    BindPageData(result);

                    // Advanced only when the slice had rows, so an empty slice leaves the page
                    // number unchanged.
                    PageIndex++;
                }
            }
            else
            {
                if (m_isCompletedNextSearch)
                {
                    AlarmMessageMgr.GetFaceAlarmMsg(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, PageSize, PageIndex + 1, QuaryDeviceCode);
                    m_isCompletedNextSearch = false;
                }
            }
            // The indicator is dropped at once even while a server request is pending; the reply
            // callback drops it again.
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// Handles replies to the server request sent by NextPageExcute. It appends the new rows to
        /// the cache and shows the page after the current one.
        /// </summary>
        private void NotifyNextFaceAlarmMessageMsgCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_GetAlarmMsg pData = pArg as S_GetAlarmMsg;
            if (pData.code != 0)
            {
                // The gate reopens on failure too, so the user can click again to retry.
                m_isCompletedNextSearch = true;
                EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(pData);
                return;
            }
            if (pData.code == 0)
            {
                if (pData.data != null)
                {
                    TotalPage = pData.data.totalPage;
                    PageCount = pData.data.totalCount;
                    PageSize = pData.data.pageSize;
                }
                if (pData.data != null && pData.data.Alarms != null && pData.data.Alarms.Count > 0)
                {
                    updateFaceList(pData);
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载下一页人脸告警数据", () =>
                {
                    if (pData.data != null && pData.data.Alarms != null && pData.data.Alarms.Count > 0)
                    {
                        // Reads PageIndex when the UI action runs and then advances it, taking the
                        // same slice NextPageExcute would take locally.
                        BindPageData(mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList());
                        PageIndex++;
                    }
                });

            }
            // The gate reopens whatever the result, including an empty page.
            m_isCompletedNextSearch = true;
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// Handles a device-path reply. The argument is an array holding the response first and the
        /// device code second, the same array ViewDevicePathExcute hands to HttpMgr.SendPost.
        /// </summary>
        private void FaceAlarmDevicePathCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            if (objs == null)
            {
                return;
            }
            S_GetDevicePath data = objs[0] as S_GetDevicePath;
            string deviceCode = objs[1].ToString();
            if (data.code != 0)
            {
                EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(data);
                return;
            }
            if (data.data != null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新人脸告警设备路径信息", () =>
                {
                    // Every visible row with that device code gets the region name, not only the
                    // selected row. Rows held on other cached pages keep their placeholder.
                    foreach (var item in MessageList.Where(p => p.DeviceCode == deviceCode).ToList())
                    {
                        item.Path = data.data.regionName;
                    }
                });
            }
        }
        #endregion
        #region 分页输入框--跳页
        /// <summary>
        /// Jumps to a typed page number within 1..TotalPage by slicing the cache. For example, page
        /// 2 at size 20 shows rows 20-39, or fewer if the cache holds fewer.
        /// </summary>
        private void GoToPageAction(object obj)
        {
            if (obj == null)
            {
                return;
            }

            string pageText = obj.ToString();
            if (string.IsNullOrWhiteSpace(pageText))
            {
                return;
            }
            if (Convert.ToInt64(pageText) < 1 || Convert.ToInt64(pageText) > TotalPage)
            {
                return;
            }
            PageIndex = Convert.ToInt32(pageText);
            int prePageNum = (TotalPage - 1) * PageSize;
            int pageRestNum = mSum_MessageList.Count;
            var result = mSum_MessageList.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
            BindPageData(result);
        }
        #endregion

        #region 开始时间，结束时间debox
        /// <summary>
        /// Opens the date-time popup when the command parameter is a Popup; any other parameter is
        /// ignored.
        /// </summary>
        private void DateTimePopupExcute(object obj)
        {

            Popup popup = obj as Popup;
            if (popup != null)
            {
                popup.IsOpen = true;
            }
        }
        #endregion

        #region 查看设备路径
        /// <summary>
        /// Asks the server for the selected row's device path. The reply reaches
        /// FaceAlarmDevicePathCallBack through the S_GetFaceAlarmDevicePath._ID listener.
        /// </summary>
        public void ViewDevicePathExcute(object obj)
        {
            DataGrid dg = obj as DataGrid;
            if (dg != null)
            {
                MsgCenterDataItemVM cell = dg.SelectedItem as MsgCenterDataItemVM;
                if (cell != null)
                {
                    Dictionary<string, string> dirs = new Dictionary<string, string>();
                    dirs.Add("deviceCode", cell.DeviceCode);
                    // The device code travels as extra state so the callback knows which rows to
                    // update.
                    HttpMgr.SendPost(S_GetFaceAlarmDevicePath._ID, S_GetFaceAlarmDevicePath._URL, dirs, new object[] { cell.DeviceCode });
                }
            }
        }
        #endregion

        #region 绑定查询数据刚哪些页

        /// <summary>
        /// Refills the shared MessageList in place, then broadcasts it through
        /// NotifyBindFaceAlarmMessageMsg so listeners receive the page just bound.
        /// </summary>
        private void BindPageData(List<MsgCenterDataItemVM> result)
        {
            MessageList?.Clear();
            foreach (var item in result)
            {
                MessageList?.Add(item);
            }
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyBindFaceAlarmMessageMsg, MessageList);
        }
        #endregion

        #region 时间控件
        /// <summary>
        /// Stores a picked date as yyyy-MM-dd. Only the picker named dpStartTime sets the start;
        /// any other picker sets the end. A cleared date is ignored.
        /// </summary>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                DatePicker dp = sender as DatePicker;
                if (!dp.SelectedDate.HasValue)
                {
                    return;
                }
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

        #endregion

        #region 指定时间控件


        /// <summary>
        /// Updates the time part named by the list box, then rebuilds both time strings; for
        /// example, 08, 30 and 00 give 08:30:00. List boxes with other names still trigger the
        /// rebuild.
        /// </summary>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            switch (listBox.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startSecond":
                    StartLongTimeForSecond = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    EndLongTimeForSecond = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
            }
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }

        #endregion

        #region 数据导出
        /// <summary>
        /// Export needs a cached result and a valid range. The email list from the dialog is sent
        /// with the current filters, and the confirmation appears as soon as the request is handed
        /// to AlarmMessageMgr.
        /// </summary>
        public void spExportData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mSum_MessageList == null || mSum_MessageList.Count == 0)
            {
                MessageBox_Ext.Show("请先查询" + StartTime + "是否有历史消息可供导出");
                return;
            }
            if (!JudgeDateTimeIn24Hour()) { return; }
            ExportAlarmMsgDataWindow export = new ExportAlarmMsgDataWindow();
            var result = export.ShowDialog();
            // ShowDialog returns a nullable bool; only true submits the export.
            if (result.Value)
            {
                AlarmMessageMgr.ExportAlarmMessage(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, export.emailList, QuaryDeviceCode, false);
                MessageBox_Ext.Show("任务已提交，完成后将自动发送到您指定的邮箱地址。请注意查收！", "历史消息导出成功");
            }
        }


        #endregion

        #region  刷新列表数据
        /// <summary>
        /// Resets the filters and lists to their defaults, then runs the search command as if the
        /// user had clicked it.
        /// </summary>
        public void RefreshDataList()
        {
            ResetQueryandMsgList();
            SearchHisoryMsgDataCommand.Execute(null);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Fills the hour, minute and second lists with two-digit labels: 0 becomes 00, 9 becomes
        /// 09 and 10 stays 10.
        /// </summary>
        private void SetChooseDateTime()
        {
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel chooseDateTime = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    chooseDateTime.TimeName = "0" + i.ToString();
                }
                else
                {
                    chooseDateTime.TimeName = i.ToString();
                }
                HourList.Add(chooseDateTime);
            }
            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel chooseDateTime = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    chooseDateTime.TimeName = "0" + i.ToString();
                }
                else
                {
                    chooseDateTime.TimeName = i.ToString();
                }
                MinuteList.Add(chooseDateTime);
            }
            SecondList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel chooseDateTime = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    chooseDateTime.TimeName = "0" + i.ToString();
                }
                else
                {
                    chooseDateTime.TimeName = i.ToString();
                }
                SecondList.Add(chooseDateTime);
            }
        }

        /// <summary>
        /// Parses the joined date and time strings. Only a start later than the end is rejected; an
        /// equal start and end pass.
        /// </summary>
        private bool JudgeDateTimeIn24Hour()
        {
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
        /// Restores every filter, time part and paging value to the constructor defaults and
        /// empties both lists, all inside one UI helper call.
        /// </summary>
        private void ResetQueryandMsgList()
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("消息中心人脸告警重设查询条件与列表数据", () =>
            {
                StartTime = DateTime.Now.ToString("yyyy-MM-dd");
                EndTime = DateTime.Now.ToString("yyyy-MM-dd");
                StartLongTime = "00:00:00";
                EndLongTime = "23:59:59";
                StartLongTimeForHour = "00";
                StartLongTimeForMinute = "00";
                StartLongTimeForSecond = "00";
                EndLongTimeForHour = "23";
                EndLongTimeForMinute = "59";
                EndLongTimeForSecond = "59";
                QuaryDeviceCode = null;
                PageIndex = 1;
                PageCount = 0;
                TotalPage = 0;
                PageSize = 20;
                PageSizeText = "每页20条";
                MessageList?.Clear();
                mSum_MessageList?.Clear();
            });
        }
        #endregion
    }
}
