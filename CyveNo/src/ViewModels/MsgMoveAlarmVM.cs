/*
 * Manages the message-center list of motion and offline alert messages: it queries the server,
 * caches the rows and shows one page at a time. A search calls AlarmMessageMgr.GetAlertInfoList,
 * and the rows arrive later through the NotifyAlarmMessageMsg event. NotifyAlarmMessageMsgCallBack
 * rebuilds the cache mSum_MessageList from them, and BindPageData copies one page into
 * MessageList. Paging first reads from the cache. When the last cached page is showing and the
 * server may hold more, NextPageExcute asks for further rows, using the last shown row as a
 * cursor, and NotifyNextAlarmMessageMsgCallBack appends them. The query range is a date string
 * plus a time-of-day string, and one shared instance is handed out by GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using CyveNo.Event;
using CyveNo.Views.MessageSend.VM;
using AddinViews;
using System.Windows;
using IModelDataHandle;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Views;
using DrareTra.Event;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows.Controls;
using System.Windows.Input;
using TELNERIO.VLCPlayerForm;
using TELNERIO.Jpush;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 移动侦测消息的ViewModel
    /// </summary>
    public class MsgMoveAlarmVM : ViewModelBase
    {
        #region 属性

        string timeFormat = "yyyy-MM-dd HH:mm:ss";

        //开始时间
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Holds only the date part as "yyyy-MM-dd". Every query and export appends a space and
        /// StartLongTime to it, so the server gets a full "yyyy-MM-dd HH:mm:ss" value.
        /// </summary>
        public string StartTime
        {
            get { return _quaryStartTime; }
            set { _quaryStartTime = value; OnPropertyChanged(() => StartTime); }
        }

        //结束时间
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");
        public string EndTime
        {
            get { return _quaryEndTime; }
            set { _quaryEndTime = value; OnPropertyChanged(() => EndTime); }
        }
        //设备编码
        private string _quaryDeviceCode = null;
        public string QuaryDeviceCode
        {
            get { return _quaryDeviceCode; }
            // Filters the code on every assignment. A null or whitespace value, or one that passes
            // NetDataCommon.ValidateTxtNumBerOrEnglish as a whole, is kept unchanged. Otherwise
            // only the characters that pass the same check one at a time are kept: if the check
            // rejects '-', "AB-12" becomes "AB12". Any exception during filtering leaves an empty
            // string. The change notice is raised after filtering, so the bound text box shows the
            // filtered value.
            set
            {
                _quaryDeviceCode = value;
                try
                {
                    if (!string.IsNullOrWhiteSpace(_quaryDeviceCode) && !NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode))
                    {
                        string filteredCode = "";
                        for (int i = 0; i < _quaryDeviceCode.Length; i++)
                        {
                            if (NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode[i].ToString()))
                                filteredCode += _quaryDeviceCode[i].ToString();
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
        //告警消息列表
        private ObservableCollection<MsgItemVM> _messageList;
        /// <summary>
        /// Holds only the rows of the page on screen; the whole set loaded so far is kept in
        /// mSum_MessageList. BindPageData clears and refills this same collection instead of
        /// replacing it.
        /// </summary>
        public ObservableCollection<MsgItemVM> MessageList
        {
            get { return _messageList; }
            set { _messageList = value; OnPropertyChanged(() => MessageList); }
        }
        //总消息数据
        List<MsgItemVM> mSum_MessageList = new List<MsgItemVM>();


        //当前页码
        private int _pageIndex = 0;
        /// <summary>
        /// One-based number of the page on screen; the constructor and every new search set it to
        /// 1. The paging methods compute skip offsets from it, so it must match the rows in
        /// MessageList.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }

        //已加载数据量
        private int _pageCount = 0;
        /// <summary>
        /// Number of rows loaded into the cache so far, not a page count. The first-page callback
        /// resets it, and the next-page callback adds the count of appended rows to it.
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; OnPropertyChanged(() => PageCount); }
        }

        //总页数
        private int _totalPage = 0;
        /// <summary>
        /// Derived from PageCount and PageSize by ceiling division in both callbacks. A value of 0
        /// means nothing is loaded, and NextPageExcute then does nothing.
        /// </summary>
        public int TotalPage
        {
            get { return _totalPage; }
            set { _totalPage = value; OnPropertyChanged(() => TotalPage); }
        }

        //分页大小
        private int _pageSize = 0;
        /// <summary>
        /// Rows per page, set to 20 by the constructor and by the reset. It is also the row count
        /// requested from the server for the first page.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }

        //分页大小_分页显示
        private string _pageSizeText = "每页20条";
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }
        //广播是否选中
        private bool _isCheckAll = false;
        public bool IsCheckAll
        {
            get { return _isCheckAll; }
            set { _isCheckAll = value; OnPropertyChanged(() => IsCheckAll); }
        }
        //查询失败是否显示开启告警推送提示栏
        private bool _isShowOpenAlarmMsg = true;
        /// <summary>
        /// The callbacks set it to true when a query returns no rows and to false when rows arrive.
        /// </summary>
        public bool IsShowOpenAlarmMsg
        {
            get { return _isShowOpenAlarmMsg; }
            set { _isShowOpenAlarmMsg = value; OnPropertyChanged(() => IsShowOpenAlarmMsg); }
        }

        //是否可往下加载翻页数据
        bool m_isHasNextPage = false;
        //监听下一页数据是否查询完成
        bool m_isCompletedNextSearch = true;



        /// <summary>
        /// Time-of-day part of the range start, as "HH:mm:ss". ListBox_SelectionChanged rebuilds it
        /// from the three separate hour, minute and second fields below.
        /// </summary>
        private string _StartLongTime = "00:00:00";
        public string StartLongTime
        {
            get { return _StartLongTime; }
            set { _StartLongTime = value; OnPropertyChanged(() => StartLongTime); }
        }
        private string _StartLongTimeForHour = "00";
        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set { _StartLongTimeForHour = value; OnPropertyChanged(() => StartLongTimeForHour); }
        }
        private string _StartLongTimeForMinute = "00";
        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set { _StartLongTimeForMinute = value; OnPropertyChanged(() => StartLongTimeForMinute); }
        }
        private string _StartLongTimeForSecond = "00";
        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set { _StartLongTimeForSecond = value; OnPropertyChanged(() => StartLongTimeForSecond); }
        }
        /// <summary>
        /// Time-of-day part of the range end. It defaults to the last second of the day, so the
        /// default range covers the whole of today.
        /// </summary>
        private string _EndLongTime = "23:59:59";
        public string EndLongTime
        {
            get { return _EndLongTime; }
            set { _EndLongTime = value; OnPropertyChanged(() => EndLongTime); }
        }
        private string _EndLongTimeForHour = "23";
        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set { _EndLongTimeForHour = value; OnPropertyChanged(() => EndLongTimeForHour); }
        }
        private string _EndLongTimeForMinute = "59";
        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set { _EndLongTimeForMinute = value; OnPropertyChanged(() => EndLongTimeForMinute); }
        }
        private string _EndLongTimeForSecond = "59";
        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set { _EndLongTimeForSecond = value; OnPropertyChanged(() => EndLongTimeForSecond); }
        }
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        /// <summary>
        /// Reads come from the shared NetDataCommon.Hourlist, not from _hourlist, so every view
        /// bound here sees that one shared list.
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get { return NetDataCommon.Hourlist; }
            set { _hourlist = value; OnPropertyChanged(() => HourList); }
        }
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        /// <summary>
        /// Reads return NetDataCommon.MinutesSecondslist, the same list that SecondList returns.
        /// The minute and second pickers therefore share one collection.
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get { return NetDataCommon.MinutesSecondslist; }
            set { _minutelist = value; OnPropertyChanged(() => MinuteList); }
        }
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get { return NetDataCommon.MinutesSecondslist; }
            set { _secondlist = value; OnPropertyChanged(() => SecondList); }
        }
        #endregion

        #region 命令

        public CommandBase SearchHisoryMsgDataCommand { get; set; }

        public CommandBase OpenMonitoringSettingCtrl { get; set; }

        public CommandBase PrePageCommand { get; set; }

        public CommandBase NextPageCommand { get; set; }

        /// <summary> 
        /// 时间下拉
        /// </summary>      
        public CommandBase DateTimePopupCommand { get; set; }

        #endregion

        #region 单例仓储

        private static MsgMoveAlarmVM instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Creates the single instance on first use inside the lock, so concurrent first calls get
        /// the same object. The constructor registers the event listeners, so they are registered
        /// once per instance.
        /// </summary>
        public static MsgMoveAlarmVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new MsgMoveAlarmVM();
                }
                return instance;
            }
        }
        /// <summary>
        /// Disposes the current instance and forgets it, so the next GetInstance builds a new one
        /// that registers its listeners again.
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


        /// <summary>
        /// Sets the paging defaults before any query runs, then wires the commands. PrePageCommand
        /// gets a predicate that allows it only while PageIndex &gt; 1.
        /// </summary>
        public MsgMoveAlarmVM()
        {
            PageIndex = 1;
            PageSize = 20;
            mSum_MessageList = new List<MsgItemVM>();
            MessageList = new ObservableCollection<MsgItemVM>();

            SearchHisoryMsgDataCommand = new CommandBase(SearchHisoryMsgData_Excute);
            OpenMonitoringSettingCtrl = new CommandBase(OpenMonitoringSettingCtrl_Excute);
            PrePageCommand = new CommandBase(PrePageExcute, (obj) => PageIndex > 1);
            NextPageCommand = new CommandBase(NextPageExcute);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute);


            // Query results come back through these events rather than as return values, so the
            // callbacks below must be registered before any search is sent.
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            EventMgr.AddListener(EventId.NotifyNextAlarmMessageMsg, NotifyNextAlarmMessageMsgCallBack);
            EventMgr.AddListener(EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }

        /// <summary>
        /// Starts a new query from page 1. It stops early if the start is after the end. It shows
        /// the loading indicator, which the result callback hides later. It requests the first
        /// PageSize rows with an empty cursor, which lets NotifyAlarmMessageMsgCallBack rebuild the
        /// list.
        /// </summary>
        private void SearchHisoryMsgData_Excute(object obj)
        {
            if (!JudgeDateTimeIn24Hour()) return;

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            PageIndex = 1;

            //重新拉去服务器消息
            AlarmMessageMgr.GetAlertInfoList(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, "", PageSize, 2, QuaryDeviceCode);

            AlarmMessageMgr.GetAlertInfoCount();
        }


        #region 数据表格事件

        /// <summary>
        /// 查询：移动侦测告警
        /// </summary>
        /// <param name="pArg"></param>
        private void NotifyAlarmMessageMsgCallBack(object pArg)
        {
            try
            {
                // Runs on the UI dispatcher because it changes ObservableCollections and
                // properties bound to the view.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    // Clears the count and both lists before checking the response code. A failed
                    // query therefore leaves an empty list, not the rows of the previous query.
                    PageCount = 0;

                    MessageList?.Clear();
                    mSum_MessageList?.Clear();

                    S_GetAlertInfoList MsgResponseModel = pArg as S_GetAlertInfoList;
                    if (MsgResponseModel.code != 0)
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                        //告警查询报错异常
                        NetDataCommon.ShowNetMsg(MsgResponseModel);
                        return;
                    }


                    //先重新设置列表信息
                    if (MsgResponseModel.data != null && MsgResponseModel.data.Count > 0)
                    {
                        IsShowOpenAlarmMsg = false;
                        //获取当前服务器的总消息数据
                        PageCount = MsgResponseModel.data.Count;
                        for (int i = 0; i < MsgResponseModel.data.Count; i++)
                        {
                            // Index numbers the rows from 1 across the whole result. DateTime
                            // drops the seconds by cutting at the last ':', so a time ending
                            // "12:34:56" is shown ending "12:34". An alertType of 1 is labelled as
                            // offline; every other value is labelled as motion detection.
                            MsgItemVM msgItemVm = new MsgItemVM()
                            {
                                Index = i + 1,
                                DateTime = MsgResponseModel.data[i].createTime.Substring(0, MsgResponseModel.data[i].createTime.LastIndexOf(':')),
                                MsgTypeName = MsgResponseModel.data[i].alertType == 1 ? "下线" : "移动侦测",
                                DeviceName = MsgResponseModel.data[i].deviceName,
                                DeviceCode = MsgResponseModel.data[i].deviceCode,
                                id = MsgResponseModel.data[i].id,
                                status = MsgResponseModel.data[i].status,
                                content = MsgResponseModel.data[i].content,
                                alertType = MsgResponseModel.data[i].alertType,
                                createTime = MsgResponseModel.data[i].createTime,
                                updateTime = MsgResponseModel.data[i].updateTime
                            };
                            mSum_MessageList.Add(msgItemVm);
                        }
                    }
                    else
                    {
                        IsShowOpenAlarmMsg = true;
                    }

                    // This is ceiling division. For example, 45 rows at 20 per page gives 2 + 1 =
                    // 3 pages, and 40 rows gives exactly 2.
                    TotalPage = PageCount / PageSize + ((PageCount % PageSize > 0) ? 1 : 0);
                    // A full page of PageSize rows suggests the server may hold more, so
                    // NextPageExcute will fetch again. If data is null, the lifted comparison null
                    // < PageSize is false, so the flag becomes true.
                    m_isHasNextPage = MsgResponseModel.data?.Count < PageSize ? false : true;

                    //显示当前页的几条数据
                    List<MsgItemVM> result = mSum_MessageList.Take(PageSize).ToList();
                    if (result != null && result.Count > 0)
                    {
                        BindPageData(result);
                    }
                }));
                // Hides the loading indicator after the dispatcher work returns. It also runs
                // after the failure branch, which has already hidden it.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
            catch (Exception ex)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                MessageBox_Ext.Show("移动侦测告警数据异常！" + ex.Message);
            }
        }
        /// <summary>
        /// 消息中心分类右上角刷新数据
        /// </summary>
        /// <param name="obj"></param>
        private void NotifyMsgCenterUpdateMsgCallBack(object obj)
        {
            // Unboxes the event argument, so a value that is not an MSMessageType throws here.
            // Only the MoveMsg category refreshes this list.
            MSMessageType msState = (MSMessageType)obj;
            if (msState == MSMessageType.MoveMsg)
            {
                RefreshDataList();
            }
        }

        /// <summary>
        /// 消息中心关闭事件
        /// </summary>
        /// <param name="obj"></param>
        private void WindowCloing(object obj)
        {
            // Unsubscribes when the message center closes, so the instance stops reacting to
            // first-page results, refresh requests and close events. The instance itself is
            // released only by DisposeInstance.
            EventMgr.RemoveListener(EventId.NotifyAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }

        #endregion

        /// <summary>
        /// 跳转至监控设置界面
        /// </summary>
        /// <param name="obj"></param>
        private void OpenMonitoringSettingCtrl_Excute(object obj)
        {
            EventMgr.TriggerEvent(EventId.NotifyTurnMonitoringSetting, 2);
        }


        /// <summary>
        /// 分页修改
        /// </summary>
        /// <param name="obj"></param>
        public void PageChangeExcute(object obj)
        {
            // Reruns the search, starting again at page 1, after a page-size change. It does this
            // only when the cache already has rows; with an empty cache it does nothing.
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
            // The target page is PageIndex - 1, whose rows start at offset (PageIndex - 2) *
            // PageSize. For example, with PageIndex 3 and 20 rows per page, rows 21 to 40 are
            // bound and PageIndex becomes 2. The PageIndex == 2 branch is the same as skipping 0.
            // The rows are bound before the index is decremented.
            if (PageIndex == 1) return;

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            //数据显示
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
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPageExcute(object obj)
        {
            // With TotalPage at 0 nothing is loaded, so there is nothing to page to.
            if (TotalPage == 0) return;

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            //当前最后一页，但是判定数据还没有全部从服务器查询完毕
            if ((PageIndex == TotalPage) && m_isHasNextPage)
            {
                // m_isCompletedNextSearch stays false until the next-page callback resets it, so
                // repeated clicks during a pending fetch send no duplicate requests.
                if (MessageList != null && MessageList.Count > 0 && m_isCompletedNextSearch)
                {
                    //需要分页加载数据
                    MsgItemVM itemvm = MessageList[MessageList.Count - 1];
                    // The cursor is "alertType,createTime" taken from the last row on screen,
                    // which on the last cached page is the last cached row. PageSize + 1 rows are
                    // requested, and the callback drops the first one, leaving at most PageSize
                    // new rows.
                    string afterMsg = string.Format("{0},{1}", itemvm.alertType, itemvm.createTime);
                    AlarmMessageMgr.GetAlertInfoList(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, afterMsg, PageSize + 1, 2, QuaryDeviceCode);

                    m_isCompletedNextSearch = false;
                }
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                return;
            }

            //查询本地数据
            List<MsgItemVM> result = mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
            if (result != null && result.Count > 0)
            {
                BindPageData(result);
                PageIndex++;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }


        /// <summary>
        /// 查询下一页：移动侦测告警
        /// </summary>
        /// <param name="pArg"></param>
        private void NotifyNextAlarmMessageMsgCallBack(object pArg)
        {
            try
            {
                // Appends rows to the cache instead of replacing it. Like the first-page callback,
                // it runs on the UI dispatcher because it changes bound state.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    S_GetAlertInfoList MsgResponseModel = pArg as S_GetAlertInfoList;
                    if (MsgResponseModel.code != 0)
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                        //告警查询报错异常
                        NetDataCommon.ShowNetMsg(MsgResponseModel);
                        return;
                    }

                    //先重新设置列表信息
                    if (MsgResponseModel.data != null && MsgResponseModel.data.Count > 0)
                    {
                        //剔除最前面的一条消息记录
                        MsgResponseModel.data.RemoveAt(0);


                        //获取当前服务器的总消息数据
                        for (int i = 0; i < MsgResponseModel.data.Count; i++)
                        {
                            // Index continues the numbering from the rows already cached. With 20
                            // cached rows, the first appended row gets Index 21. PageCount is
                            // raised only after the loop, so every index is based on the old
                            // count.
                            MsgItemVM msgItemVm = new MsgItemVM()
                            {
                                Index = PageCount + i + 1,
                                DateTime = MsgResponseModel.data[i].createTime.Substring(0, MsgResponseModel.data[i].createTime.LastIndexOf(':')),
                                MsgTypeName = MsgResponseModel.data[i].alertType == 1 ? "下线" : "移动侦测",
                                DeviceName = MsgResponseModel.data[i].deviceName,
                                DeviceCode = MsgResponseModel.data[i].deviceCode,
                                id = MsgResponseModel.data[i].id,
                                status = MsgResponseModel.data[i].status,
                                content = MsgResponseModel.data[i].content,
                                alertType = MsgResponseModel.data[i].alertType,
                                createTime = MsgResponseModel.data[i].createTime,
                                updateTime = MsgResponseModel.data[i].updateTime
                            };
                            mSum_MessageList.Add(msgItemVm);
                        }
                        PageCount = PageCount + MsgResponseModel.data.Count;
                    }

                    TotalPage = PageCount / PageSize + ((PageCount % PageSize > 0) ? 1 : 0);
                    // The count is taken after the first row was removed. With 20 per page and 21
                    // rows requested, a full reply leaves 20 rows, so the flag stays true; a
                    // shorter reply ends server paging.
                    m_isHasNextPage = MsgResponseModel.data.Count < PageSize ? false : true;

                    //显示当前页的几条数据
                    List<MsgItemVM> result = mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
                    if (result != null && result.Count > 0)
                    {
                        BindPageData(result);
                        PageIndex++;
                    }
                }));

                // Resets the in-flight flag after every response that does not throw, including a
                // failure code, and also in the catch below, so NextPageExcute can fetch again.
                m_isCompletedNextSearch = true;
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
            catch (Exception ex)
            {
                m_isCompletedNextSearch = true;
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                MessageBox_Ext.Show("移动侦测告警数据异常！" + ex.Message);
            }

        }
        /// <summary>
        /// 该页码是否存在
        /// </summary>
        /// <param name="obj"></param>
        private void GoToPageAction(object obj)
        {
            if (obj == null) return;
            string pageText = obj.ToString();

            if (string.IsNullOrWhiteSpace(pageText)) return;
            // Accepts only page numbers from 1 to TotalPage; anything outside that range is
            // ignored. Convert.ToInt64 throws on text that is not a number.
            if (Convert.ToInt64(pageText) < 1 || Convert.ToInt64(pageText) > TotalPage) return;

            PageIndex = Convert.ToInt32(pageText);
            int index = (TotalPage - 1) * PageSize;
            int count = mSum_MessageList.Count;
            if (mSum_MessageList != null)
            {
                // Page n starts at offset (n - 1) * PageSize. Page 3 at 20 per page therefore
                // binds cached rows 41 to 60, or fewer if the cache ends sooner.
                List<MsgItemVM> result = mSum_MessageList.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
                BindPageData(result);
            }
        }

        #region 下拉式时间控件
        /// <summary>
        /// 时间下拉回调
        /// </summary>
        /// <param name="obj"></param>
        private void DateTimePopupExcute(object obj)
        {
            // The command parameter must be the Popup itself; any other object is ignored.
            Popup p = obj as Popup;
            if (p != null)
            {
                p.IsOpen = true;
            }
        }
        #endregion

        /// <summary>
        /// 绑定当前页数据
        /// </summary>
        /// <param name="result"></param>
        private void BindPageData(List<MsgItemVM> result)
        {
            // Refills the existing collection so bindings to it stay attached. The same
            // MessageList instance is then broadcast, so listeners get the live collection rather
            // than a snapshot.
            MessageList?.Clear();
            foreach (var item in result)
            {
                MessageList?.Add(item);
            }
            //同步绑定第一页数据到消息中心
            EventMgr.TriggerEvent(EventId.NotifyBindMoveAlarmMessageMsg, MessageList);
        }
        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="obj"></param>
        public void PreViewExcute(object obj)
        {
            DataGrid menu = obj as DataGrid;
            if (menu != null)
            {
                // Acts on the DataGrid's selected row. The argument 0 here, versus 1 in
                // PlayBackExcute, is the only difference between the two actions.
                ContextMenuBase.FindLiveOrCloud(menu.SelectedItem as MsgItemVM, 0);
            }
        }

        /// <summary>
        /// 回放
        /// </summary>
        /// <param name="obj"></param>
        public void PlayBackExcute(object obj)
        {
            DataGrid menu = obj as DataGrid;
            if (menu != null)
            {
                ContextMenuBase.FindLiveOrCloud(menu.SelectedItem as MsgItemVM, 1);
            }
        }


        /// <summary>
        /// 时间_日期选择回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                DatePicker dp = sender as DatePicker;
                if (!dp.SelectedDate.HasValue) return;

                // The picker is identified by its control name. Any picker not named "dpStartTime"
                // updates EndTime. Only the date is kept; the time of day comes from the separate
                // time fields.
                if (dp.Name == "dpStartTime")
                    StartTime = Convert.ToDateTime(dp.SelectedDate).ToString("yyyy-MM-dd");
                else
                    EndTime = Convert.ToDateTime(dp.SelectedDate).ToString("yyyy-MM-dd");
            }
        }
        /// <summary>
        /// 时间_时分秒下拉回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox ltb = sender as ListBox;

            // Maps each list box name to one part of the start or end time. After any selection
            // both combined strings are rebuilt, so start parts "08", "30" and "00" give a
            // StartLongTime of "08:30:00".
            switch (ltb.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (ltb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (ltb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startSecond":
                    StartLongTimeForSecond = (ltb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (ltb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (ltb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    EndLongTimeForSecond = (ltb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
            }
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }
        /// <summary>
        /// 导出操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void spExportData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Export needs at least one cached row, although the export request itself sends the
            // query range, not the cached rows.
            if (mSum_MessageList == null || mSum_MessageList.Count == 0)
            {
                MessageBox_Ext.Show("请先查询" + StartTime + "是否有历史消息可供导出");
                return;
            }

            if (!JudgeDateTimeIn24Hour()) return;

            //有数据可以导出，首先获取导出的历史消息需要获取的方式
            ExportAlarmMsgDataWindow ExportWindow = new ExportAlarmMsgDataWindow();
            // ShowDialog returns a nullable bool, and only a true result submits the job. The job
            // goes to the server with the email addresses entered in the dialog, which is why the
            // message only says it was submitted.
            if (ExportWindow.ShowDialog().Value)
            {
                AlarmMessageMgr.ExportAlarmMessage(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, ExportWindow.emailList, QuaryDeviceCode, false);
                MessageBox_Ext.Show("任务已提交，完成后将自动发送到您指定的邮箱地址。请注意查收！", "历史消息导出成功");
            }
        }

        /// <summary>
        /// 刷新查询数据
        /// </summary>
        public void RefreshDataList()
        {
            //重设查询条件
            ResetQueryandMsgList();
            // Resets the filters and both lists, then reruns the first-page query through the same
            // command the search button uses.
            SearchHisoryMsgDataCommand.Execute(null);
        }

        /// <summary>
        /// Fills the pickers with zero-padded values, so 7 becomes "07": "00" to "23" for hours and
        /// "00" to "59" for minutes and seconds. MinuteList and SecondList return the same shared
        /// list, so the seconds block clears and refills the list the minutes block just filled,
        /// and it ends with 60 items.
        /// </summary>
        private void SetChooseDateTime()
        {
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
        /// 判断查询时间段是否在24小时内
        /// </summary>
        /// <returns></returns>
        private bool JudgeDateTimeIn24Hour()
        {
            // Parses the combined date and time strings, then checks only that the start is not
            // after the end; equal times pass. No length limit on the range is enforced.
            DateTime startTime = Convert.ToDateTime(StartTime + " " + StartLongTime);
            DateTime endTime = Convert.ToDateTime(EndTime + " " + EndLongTime);
            //开始时间不允许大于结束时间
            if (startTime > endTime)
            {
                MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 重设查询条件与列表数据
        /// </summary>
        private void ResetQueryandMsgList()
        {
            // Puts every query field and paging value back to the defaults the fields start with,
            // then empties both lists. QuaryDeviceCode is set to null, which passes through its
            // setter unfiltered. The work is handed to AsyncExecuteUIHelper together with a
            // descriptive label.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("消息中心移动监测重设查询条件与列表数据", () =>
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
