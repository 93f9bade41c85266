/*
 * Drives a searchable, paged list of alert messages, shared through one lazily created instance. A
 * search checks that the start is not after the end, shows the loading indicator and asks
 * AlarmMessageMgr for a first batch. The reply comes back as an EventMgr event, whose callback
 * rebuilds a local cache of items and binds one page of it into MessageList. Paging backward and
 * forward slices that cache locally. Stepping past the last cached page, when the last reply was
 * full, sends a follow-up request anchored on the last shown item, and its reply is appended to
 * the cache. Every bound page is also broadcast through EventMgr.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using HandyControl.Controls;
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyveNo.Event;
using CyveNo.Views;
using CyveNo.Views.LeftDevicesTreeViews;
using DrareTra.Event;

namespace CyveNo.ViewModels
{
    public class MsgOfflineAlarmVM : ViewModelBase
    {
        /// <summary>
        /// Shared instance guarded by padlock in GetInstance. DisposeInstance clears it, so the
        /// next GetInstance builds a fresh object that registers its listeners again.
        /// </summary>
        private static MsgOfflineAlarmVM instance = null;
        private static readonly object padlock = new object();

        private string timeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Date-only strings. Queries join them with StartLongTime and EndLongTime to form full
        /// bounds such as the date plus "00:00:00".
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");
        private string _quaryDeviceCode;
        private ObservableCollection<MsgItemVM> _messageList;
        /// <summary>
        /// PageIndex is 1-based. PageCount holds the number of items cached so far, not a server
        /// total, and TotalPage is derived from it and PageSize.
        /// </summary>
        private int _pageIndex;
        private int _pageCount;
        private int _pageSize;
        private string _pageSizeText = "每页20条";
        private bool _isCheckAll;
        private bool _isShowOpenAlarmMsg = true;
        /// <summary>
        /// Every item fetched by the first request and all follow-up requests, in arrival order.
        /// Pages are slices of this list, and MessageList holds only the current slice.
        /// </summary>
        private List<MsgItemVM> mSum_MessageList = new List<MsgItemVM>();
        /// <summary>
        /// True when the latest reply held at least PageSize items, so the server may have more
        /// beyond the cache.
        /// </summary>
        bool m_isHasNextPage = false;
        /// <summary>
        /// Cleared when a follow-up request is sent and set again in its reply callback on every
        /// path, including exceptions, so only one follow-up is pending at a time.
        /// </summary>
        private bool m_isCompletedNextSearch = true;
        private int _totalPage;

        /// <summary>
        /// Built from the hour, minute and second parts only in ListBox_SelectionChanged. Setting a
        /// part alone does not change these combined strings.
        /// </summary>
        private string _StartLongTime = "00:00:00";
        private string _StartLongTimeForHour = "00";
        private string _StartLongTimeForMinute = "00";
        private string _StartLongTimeForSecond = "00";

        private string _EndLongTime = "23:59:59";
        private string _EndLongTimeForHour = "23";
        private string _EndLongTimeForMinute = "59";
        private string _EndLongTimeForSecond = "59";

        /// <summary>
        /// The setters write these fields, but the list getters return NetDataCommon's shared
        /// collections, so reading or filling HourList, MinuteList or SecondList works on those
        /// shared lists instead.
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();

        #region Property
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime
        {
            get { return _quaryStartTime; }
            set
            {
                _quaryStartTime = value; OnPropertyChanged(() => StartTime);
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime
        {
            get { return _quaryEndTime; }
            set
            {
                _quaryEndTime = value; OnPropertyChanged(() => EndTime);
            }
        }

        /// <summary>
        /// 设备号
        /// </summary>
        public string QuaryDeviceCode
        {
            get { return _quaryDeviceCode; }
            set
            {
                _quaryDeviceCode = value;
                try
                {
                    // Null or whitespace input is stored unchanged. Otherwise a value that fails
                    // the validator as a whole is rebuilt from only the characters that pass one
                    // by one, keeping their order. If the validator throws, the code becomes
                    // empty. The notification is raised after filtering, so a bound text box shows
                    // the filtered value.
                    if (!string.IsNullOrWhiteSpace(_quaryDeviceCode))
                    {
                        bool isValid = NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode);
                        if (!isValid)
                        {
                            string filteredCode = "";
                            for (int i = 0; i < _quaryDeviceCode.Length; i++)
                            {
                                bool val = NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode[i].ToString());
                                if (val)
                                {
                                    filteredCode += _quaryDeviceCode[i].ToString();
                                }
                            }
                            _quaryDeviceCode = filteredCode;
                        }
                    }
                }
                catch { _quaryDeviceCode = ""; }
                OnPropertyChanged(() => QuaryDeviceCode);
            }
        }
        /// <summary>
        /// 集合
        /// </summary>
        public ObservableCollection<MsgItemVM> MessageList
        {
            get { return _messageList; }
            set { _messageList = value; OnPropertyChanged(() => MessageList); }
        }
        /// <summary>
        /// 页号
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }
        /// <summary>
        /// 总记录
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; OnPropertyChanged(() => PageCount); }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPage
        {
            get { return _totalPage; }
            set { _totalPage = value; OnPropertyChanged(() => TotalPage); }
        }

        /// <summary>
        /// 每页数
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }
        /// <summary>
        /// 每页数量
        /// </summary>
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }

        public bool IsCheckAll
        {
            get { return _isCheckAll; }
            set { _isCheckAll = value; OnPropertyChanged(() => IsCheckAll); }
        }

        public bool IsShowOpenAlarmMsg
        {
            get { return _isShowOpenAlarmMsg; }
            set { _isShowOpenAlarmMsg = value; OnPropertyChanged(() => IsShowOpenAlarmMsg); }
        }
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

        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            // MinuteList and SecondList both return the same NetDataCommon collection.
            get { return NetDataCommon.Hourlist; }
            set
            {
                _hourlist = value;
                OnPropertyChanged(() => HourList);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get { return NetDataCommon.MinutesSecondslist; }
            set
            {
                _minutelist = value;
                OnPropertyChanged(() => MinuteList);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get { return NetDataCommon.MinutesSecondslist; }
            set
            {
                _secondlist = value;
                OnPropertyChanged(() => SecondList);
            }
        }
        public CommandBase SearchHisoryMsgDataCommand { get; set; }
        public CommandBase OpenMonitoringSettingCtrl { get; set; }
        public CommandBase PrePageCommand { get; set; }
        public CommandBase NextPageCommand { get; set; }
        public CommandBase DateTimePopupCommand { get; set; }
        #endregion

        public static MsgOfflineAlarmVM GetInstance()
        {
            // The lock makes concurrent first calls share one instance.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new MsgOfflineAlarmVM();
                }
                return instance;
            }
        }

        public static void DisposeInstance()
        {
            // Does not take padlock.
            if (instance == null)
            {
                return;
            }
            instance.Dispose();
            instance = null;
        }

        public MsgOfflineAlarmVM()
        {
            // PageSize must be non-zero before any reply arrives, because TotalPage is computed by
            // dividing by it.
            PageIndex = 1;
            PageSize = 20;
            mSum_MessageList = new List<MsgItemVM>();
            MessageList = new ObservableCollection<MsgItemVM>();
            SearchHisoryMsgDataCommand = new CommandBase(SearchHisoryMsgData_Excute);
            OpenMonitoringSettingCtrl = new CommandBase(OpenMonitoringSettingCtrl_Excute);
            // The can-execute check keeps the previous-page command disabled on page 1.
            PrePageCommand = new CommandBase(PrePageExcute, delegate { return PageIndex > 1; });
            NextPageCommand = new CommandBase(NextPageExcute);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            // Replies to first-page and follow-up requests arrive on separate event ids, so each
            // is handled by its own callback.
            EventMgr.AddListener(EventId.NotifyHisAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            EventMgr.AddListener(EventId.NotifyNextHisAlarmMessageMsg, NotifyNextAlarmMessageMsgCallBack);
            EventMgr.AddListener(EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }

        /// <summary>
        /// The loading indicator turned on here is turned off by the reply callback. If the start
        /// is after the end, nothing is sent.
        /// </summary>
        private void SearchHisoryMsgData_Excute(object obj)
        {
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            PageIndex = 1;
            // The empty third argument marks a first-batch request. Follow-ups pass the last shown
            // item's "alertType,createTime" there instead, plus one extra in the size. A count
            // request follows the list request.
            AlarmMessageMgr.GetAlertInfoList($"{StartTime} {StartLongTime}", $"{EndTime} {EndLongTime}", "",PageSize , 1, QuaryDeviceCode);
            AlarmMessageMgr.GetAlertInfoCount();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body on the UI thread, so the bound collections can be
        /// changed from event threads. The cache is cleared before the reply code is checked, so an
        /// error reply leaves an empty list. A payload that is not S_GetAlertInfoList becomes null
        /// and throws, which the catch reports in a message box.
        /// </summary>
        private void NotifyAlarmMessageMsgCallBack(object pArg)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    PageCount = 0;
                    MessageList?.Clear();
                    mSum_MessageList?.Clear();

                    S_GetAlertInfoList dataParams = pArg as S_GetAlertInfoList;
                    if (dataParams.code != 0)
                    {
                       EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                       NetDataCommon.ShowNetMsg(dataParams);
                       return;
                    } 
                    
                    if (dataParams.code == 0 && dataParams.data != null && dataParams.data.Count > 0)
                    {
                        IsShowOpenAlarmMsg = false;
                        PageCount = dataParams.data.Count;
                        for (int i = 0; i < dataParams.data.Count; i++)
                        {
                            // DateTime cuts createTime at its last colon, so "12:34:56" shows as
                            // "12:34". A createTime with no colon makes Substring throw, which the
                            // outer catch reports. alertType 1 picks the first label and any other
                            // value picks the second.
                            MsgItemVM cloudMsgItem = new MsgItemVM()
                            {
                                Index = i + 1,
                                DateTime = dataParams.data[i].createTime.Substring(0, dataParams.data[i].createTime.LastIndexOf(':')),
                                MsgTypeName = dataParams.data[i].alertType == 1 ? "下线" : "移动侦测",
                                DeviceName = dataParams.data[i].deviceName,
                                DeviceCode = dataParams.data[i].deviceCode,
                                id = dataParams.data[i].id,
                                status = dataParams.data[i].status,
                                content = dataParams.data[i].content,
                                alertType = dataParams.data[i].alertType,
                                createTime = dataParams.data[i].createTime,
                                updateTime = dataParams.data[i].updateTime
                            };
                            mSum_MessageList.Add(cloudMsgItem);

                        }
                    }
                    else 
                    {
                        IsShowOpenAlarmMsg = true;
                    }
                    // Ceiling division. For example, 45 cached items with PageSize 20 give 2 + 1 =
                    // 3 pages.
                    TotalPage = PageCount / PageSize + (PageCount % PageSize > 0 ? 1 : 0);
                    // For example, 20 items with PageSize 20 set the flag to true, and 7 items set
                    // it to false. A null data list makes the lifted comparison false, so the flag
                    // becomes true.
                    m_isHasNextPage = !(dataParams.data?.Count < PageSize);
                    BindPageData(mSum_MessageList.Take(PageSize).ToList());
                }));
                // Invoke is synchronous, so the page is already bound when the indicator is turned
                // off here.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
            catch (Exception ex)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                MessageBox_Ext.Show("离线告警数据异常！" + ex.Message);
            }
        }
        /// <summary>
        /// 消息中心更新消息
        /// </summary>
        /// <param name="obj"></param>
        void NotifyMsgCenterUpdateMsgCallBack(object obj)
        {
            // The unboxing cast throws on any argument that is not MSMessageType. Only OfflineMsg
            // leads to a reset and a new search.
            if ((CyveNo.Views.MessageSend.VM.MSMessageType)(obj) == CyveNo.Views.MessageSend.VM.MSMessageType.OfflineMsg)
            {
                RefreshDataList();
            }
        }

        void WindowCloing(object obj)
        {
            // Unsubscribes this instance's handlers so the event manager no longer calls into it
            // after the window closes.
            EventMgr.RemoveListener(EventId.NotifyHisAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }

        private void OpenMonitoringSettingCtrl_Excute(object obj) 
        {
            EventMgr.TriggerEvent(EventId.NotifyTurnMonitoringSetting, 2);
        }

        /// <summary>
        /// 页大小改变是触发查询功能 外部调用
        /// </summary>
        /// <param name="obj"></param>
        public void PageChangeExcute(object obj)
        {
            if (mSum_MessageList != null && mSum_MessageList.Count > 0) 
            {
                SearchHisoryMsgData_Excute(null);
            }
        }

        /// <summary>
        /// The target page PageIndex - 1 starts at (PageIndex - 2) * PageSize. For example, with
        /// PageIndex 3 and size 20, it skips 20 and shows items 21 to 40. The PageIndex 2 branch
        /// gives the same result as Skip(0). The index is decremented only after binding.
        /// </summary>
        private void PrePageExcute(object obj)
        {
            if (PageIndex == 1) return;

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            List<MsgItemVM> result = new List<MsgItemVM>();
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

        private void NextPageExcute(object obj)
        {
            // TotalPage 0 means nothing has been loaded, so there is nothing to page to.
            if (TotalPage == 0) { return; }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            // On the last cached page, a server fetch is tried only if the latest reply was full.
            // Otherwise the next slice comes from the cache. If that slice is empty, the page and
            // index stay as they are.
            if (PageIndex == TotalPage && m_isHasNextPage)
            {
                if (MessageList != null && MessageList.Count > 0 && m_isCompletedNextSearch)
                {
                    MsgItemVM lastMessage = MessageList[MessageList.Count - 1];
                    // The anchor is the last visible item, for example "1," followed by its
                    // createTime.
                    string lastId = string.Format("{0},{1}", lastMessage.alertType, lastMessage.createTime);
                    // The reply callback drops the first returned item, so one extra is requested
                    // to still fill a page.
                    AlarmMessageMgr.GetAlertInfoList($"{StartTime} {StartLongTime}", $"{EndTime} {EndLongTime}", lastId, PageSize + 1, 1, QuaryDeviceCode);
                    m_isCompletedNextSearch = false;
                }
            }
            else
            {
                List<MsgItemVM> result = mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
                if (result != null && result.Count > 0)
                {
                    BindPageData(result);
                    PageIndex++;
                }
            }

            // This runs even when a request was just sent. The reply callback turns the indicator
            // off again once the data arrives.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// Unlike the first-batch callback, this one keeps the cache and appends to it. It drops
        /// element 0, then numbers the rest on from the current count. For example, with 40 cached
        /// items, the new ones get Index 41, 42 and so on. It then recomputes TotalPage and
        /// advances to the page starting at PageIndex * PageSize.
        /// </summary>
        private void NotifyNextAlarmMessageMsgCallBack(object pArg)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    S_GetAlertInfoList dataParams = pArg as S_GetAlertInfoList;
                    if (dataParams.code != 0)
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                        NetDataCommon.ShowNetMsg(dataParams);
                        return;
                    }

                    if (dataParams.data != null && dataParams.data.Count > 0)
                    {
                        dataParams.data.RemoveAt(0);
                        for (int i = 0; i < dataParams.data.Count; i++)
                        {
                            MsgItemVM cloudMsgItem = new MsgItemVM()
                            {
                                Index = PageCount + i + 1,
                                DateTime = dataParams.data[i].createTime.Substring(0, dataParams.data[i].createTime.LastIndexOf(':')),
                                MsgTypeName = dataParams.data[i].alertType == 1 ? "下线" : "移动侦测",
                                DeviceName = dataParams.data[i].deviceName,
                                DeviceCode = dataParams.data[i].deviceCode,
                                id = dataParams.data[i].id,
                                status = dataParams.data[i].status,
                                content = dataParams.data[i].content,
                                alertType = dataParams.data[i].alertType,
                                createTime = dataParams.data[i].createTime,
                                updateTime = dataParams.data[i].updateTime
                            };
                            mSum_MessageList.Add(cloudMsgItem);
                        }
                        PageCount += dataParams.data.Count;
                    }

                    TotalPage = PageCount / PageSize + (PageCount % PageSize > 0 ? 1 : 0);
                    // Uses the count after the first item was removed. For example, 21 received
                    // and 1 dropped leaves 20, which with size 20 still allows another fetch.
                    m_isHasNextPage = !(dataParams.data.Count < PageSize);
                    List<MsgItemVM> result = mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
                    if (result != null && result.Count > 0)
                    {
                        BindPageData(result);
                        PageIndex++;
                    }
                }));
                // Runs after Invoke returns, even when the lambda returned early on an error code,
                // so further follow-ups can be sent.
                m_isCompletedNextSearch = true;
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
            catch (Exception ex)
            {
                m_isCompletedNextSearch = true;
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                MessageBox_Ext.Show("离线告警数据异常！" + ex.Message);
            }
        }

        /// <summary>
        /// Jumps only among cached pages and never fetches. Text outside 1..TotalPage is ignored,
        /// and non-numeric text makes Convert throw. Page n shows items from (n - 1) * PageSize,
        /// for example page 2 with size 20 starts at the 21st item.
        /// </summary>
        private void GoToPageAction(object obj)
        {
            if (obj == null) { return; }
            string pageText = obj.ToString();
            if (string.IsNullOrWhiteSpace(pageText)) { return; }
            if (Convert.ToInt64(pageText) < 1 || Convert.ToInt64(pageText) > this.TotalPage) { return; }
            PageIndex = Convert.ToInt32(pageText);
            int skip = (TotalPage - 1) * PageSize;
            int total = mSum_MessageList.Count;
            List<MsgItemVM> result = mSum_MessageList.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
            BindPageData(result);
        }

        private void DateTimePopupExcute(object obj)
        {
            // The popup comes in as the command parameter, and any other parameter does nothing.
            Popup pop = obj as Popup;
            if (null != pop)
            {
                pop.IsOpen = true;
            }
        }

        /// <summary>
        /// Refills the existing collection instead of replacing it, so views bound to MessageList
        /// stay attached. The page is then broadcast for listeners outside this class.
        /// </summary>
        private void BindPageData(List<MsgItemVM> result)
        {
            MessageList?.Clear();
            foreach (var item in result)
            {
                MessageList?.Add(item);
            }
            EventMgr.TriggerEvent(EventId.NotifyBindHisAlarmMessageMsg, MessageList);
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="obj"></param>
        public void PreViewExcute(object obj)
        {
            DataGrid dg = obj as DataGrid;
            if (null != dg)
            {
                MsgItemVM msgItem = dg.SelectedItem as MsgItemVM;
                ContextMenuBase.FindLiveOrCloud(msgItem, 0);
            }
        }

        /// <summary>
        /// 录像
        /// </summary>
        /// <param name="obj"></param>
        public void PlayBackExcute(object obj)
        {
            DataGrid dg = obj as DataGrid;
            if (null != dg)
            {
                MsgItemVM msgItem = dg.SelectedItem as MsgItemVM;
                ContextMenuBase.FindLiveOrCloud(msgItem, 1);
            }
        }

        /// <summary>
        /// 开始时间时间选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                DatePicker dp = sender as DatePicker;
                if (dp.SelectedDate.HasValue==false)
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
        /// <summary>
        /// 时分秒选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }

        /// <summary>
        /// Export needs a previous search that found items and a valid range. It sends the current
        /// query fields and the dialog's addresses, not the cached items, and reports success once
        /// the dialog is confirmed.
        /// </summary>
        public void spExportData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mSum_MessageList == null || mSum_MessageList.Count == 0)
            {
                MessageBox_Ext.Show("请先查询" + StartTime + "是否有历史消息可供导出");
                return;
            }

            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }

            ExportAlarmMsgDataWindow form = new ExportAlarmMsgDataWindow();
            if (form.ShowDialog().Value)
            {
                AlarmMessageMgr.ExportAlarmMessage($"{StartTime} {StartLongTime}", $"{EndTime} {EndLongTime}", form.emailList, QuaryDeviceCode, false);
                MessageBox_Ext.Show("任务已提交，完成后将自动发送到您指定的邮箱地址。请注意查收！", "历史消息导出成功");
            }
        }
        #region 启动消息中心时详细信息 方法
        /// <summary>
        /// Puts the query fields and cache back to their defaults, then runs the same command as
        /// the search button.
        /// </summary>
        public void RefreshDataList()
        {
            ResetQueryandMsgList();
            SearchHisoryMsgDataCommand.Execute(null);

        }

        private void SetChooseDateTime()
        {
            // MinuteList and SecondList are one shared collection, so the second-list loop clears
            // the 60 minute entries and refills it, leaving 60 entries rather than 120.
            // Single-digit values are zero-padded, for example 7 becomes "07".
            HourList.Clear();

            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel model = new ChooseDateTimeModel();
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
                ChooseDateTimeModel model = new ChooseDateTimeModel();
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

            SecondList.Clear();


            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel model = new ChooseDateTimeModel();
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
        /// Only checks that the start is not after the end. Equal bounds pass, for example the same
        /// day from "00:00:00" to "23:59:59". Text that Convert.ToDateTime cannot parse throws.
        /// </summary>
        private bool JudgeDateTimeIn24Hour()
        {
            DateTime dateTimeStart = Convert.ToDateTime(StartTime + ' ' + StartLongTime);
            DateTime dateTimeEnd = Convert.ToDateTime(EndTime + ' ' + EndLongTime);

            if (dateTimeStart> dateTimeEnd)
            {
                MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            return true;
        }
        
        #endregion

        private void ResetQueryandMsgList()
        {
            // Restores the same defaults as the field initializers and constructor, keeping
            // PageSize and PageSizeText matched at 20. Setting QuaryDeviceCode to null goes
            // through its setter and stays null.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("消息中心离线告警重设查询条件与列表数据", () =>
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

    }
}
