/*
 * Backs a history alarm message screen: it holds a query window (a date plus hour, minute and
 * second strings), asks AlarmMessageMgr for alarms in that window, and pages the returned records
 * on the client. A search resets to page 1 and sends the request. The handler registered for
 * NotifyHisAlarmMessageMsg turns the reply into MsgItemVM rows in mSum_MessageList, sets PageCount
 * to the record count and shows the first page. Paging commands then cut slices out of
 * mSum_MessageList by PageIndex and PageSize and copy each slice into MessageList through
 * BindPageData, which also broadcasts it. Searching and exporting both require the window to pass
 * JudgeDateTimeIn24Hour first, and one shared instance is handed out by GetInstance until
 * DisposeInstance clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IModelDataHandle.NetData.AlroRen;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Views;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// View model for the history alarm message list. It talks to the rest of the app through
    /// EventMgr: it raises MainWindowLoading around slow steps and NotifyBindHisAlarmMessageMsg
    /// after each page change, and it listens for search replies and for the window closing.
    /// </summary>
    public class HistoryMsgVM : ViewModelBase
    {
        #region 公共属性
        /// <summary>
        /// Display format for each row's time; the server time string is parsed with
        /// Convert.ToDateTime and rewritten in this form.
        /// </summary>
        private string timeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 查询起止时间
        /// </summary>
        public string StartTime
        {
            get => _quaryStartTime;
            set
            {
                _quaryStartTime = value;
                OnPropertyChanged(() => StartTime);
            }
        }

        /// <summary>
        /// Defaults to today's date. With StartLongTime "00:00:00" and EndLongTime "23:59:59", the
        /// default window spans 86399 seconds, so it passes the 24-hour check without edits.
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// 查询终止时间
        /// </summary>
        public string EndTime
        {
            get => _quaryEndTime;
            set
            {
                _quaryEndTime = value;
                OnPropertyChanged(() => EndTime);
            }
        }

        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// 查询设备编码
        /// </summary>
        public string QuaryDeviceCode { get => _quaryDeviceCode; set { _quaryDeviceCode = value; OnPropertyChanged(() => QuaryDeviceCode); } }

        /// <summary>
        /// 查询设备编码
        /// </summary>
        private string _quaryDeviceCode;

        /// <summary>
        /// The page currently on screen. BindPageData clears and refills this same collection, so
        /// bindings to it stay valid across page changes; replacing it through the setter also
        /// raises the change event.
        /// </summary>
        public ObservableCollection<MsgItemVM> MessageList
        {
            get => _messageList;
            set
            {
                _messageList = value;
                OnPropertyChanged(() => MessageList);
            }
        }

        private ObservableCollection<MsgItemVM> _messageList;

        /// <summary>
        /// 1-based number of the page shown; each search and each new result set resets it to 1.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }

        private int _pageIndex;

        /// <summary>
        /// Holds the number of records in the last reply, not a number of pages; TotalPage is
        /// derived from it and PageSize.
        /// </summary>
        public int PageCount
        {
            get => _pageCount;
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        private int _pageCount;

        /// <summary>
        /// Number of pages. The callbacks first set it to PageCount / PageSize, which is 0 for an
        /// empty reply; PageChangeExcute then rounds it up when records exist.
        /// </summary>
        public int TotalPage
        {
            get => _totalPage;
            set
            {
                _totalPage = value;
                OnPropertyChanged(() => TotalPage);
            }
        }

        private int _totalPage;

        /// <summary>
        ///  每页展示条数
        /// </summary>
        public int PageSize
        {
            // Set to 20 in the constructor. Every Skip/Take slice and every TotalPage division
            // uses it, so it must stay above zero or the integer divisions throw
            // DivideByZeroException.
            get => _pageSize;
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }

        /// <summary>
        ///  每页展示条数
        /// </summary>
        private int _pageSize;

        private bool _isHasNextPage;

        public string PageSizeText
        {
            get => _pageSizeText;
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }

        /// <summary>
        /// Label text kept apart from PageSize; nothing in this class changes it when PageSize
        /// changes.
        /// </summary>
        private string _pageSizeText = "每页20条";

        /// <summary>
        /// 消息类型下拉索引
        /// </summary>
        public int MsgTypeIndex
        {
            get => _msgTypeIndex;
            set
            {
                _msgTypeIndex = value;
                OnPropertyChanged(() => MsgTypeIndex);
            }
        }

        private int _msgTypeIndex;

        public bool IsCheckAll
        {
            get => _isCheckAll;
            set
            {
                _isCheckAll = value;
                OnPropertyChanged(() => IsCheckAll);
            }
        }

        private bool _isCheckAll;

        /// <summary>
        /// The ordinary-alarm callback sets this false when rows arrive and true when the reply is
        /// empty; MsgTypeSelectionChangedExcute sets it true for any type other than the
        /// stranger-alarm entry.
        /// </summary>
        public bool IsShowOpenAlarmMsg
        {
            get => _isShowOpenAlarmMsg;
            set
            {
                _isShowOpenAlarmMsg = value;
                OnPropertyChanged(() => IsShowOpenAlarmMsg);
            }
        }

        private bool _isShowOpenAlarmMsg = true;

        /// <summary>
        /// Paired flag, set in the same pattern by the AI callback and the type combo box.
        /// </summary>
        public bool IsShowOpenAIAlarmMsg
        {
            get => _isShowOpenAIAlarmMsg;
            set
            {
                _isShowOpenAIAlarmMsg = value;
                OnPropertyChanged(() => IsShowOpenAIAlarmMsg);
            }
        }

        private bool _isShowOpenAIAlarmMsg = true;

        /// <summary>
        /// 存储TotalMessage
        /// </summary>
        private List<MsgItemVM> mSum_MessageList = new List<MsgItemVM>();

        #endregion

        #region 进度

        /// <summary>
        /// Start time of day as "HH:mm:ss", joined to StartTime with a space to form the start of
        /// the search window; ListBox_SelectionChanged rebuilds it from the three part fields
        /// below.
        /// </summary>
        private string _StartLongTime = "00:00:00";

        public string StartLongTime
        {
            get { return _StartLongTime; }
            set
            {
                _StartLongTime = value;
                OnPropertyChanged(() => this.StartLongTime);
            }
        }

        /// <summary>
        /// The hour, minute and second parts are two-digit strings picked from HourList, MinuteList
        /// and SecondList.
        /// </summary>
        private string _StartLongTimeForHour = "00";

        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set
            {
                _StartLongTimeForHour = value;
                OnPropertyChanged(() => this.StartLongTimeForHour);
            }
        }

        private string _StartLongTimeForMinute = "00";

        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set
            {
                _StartLongTimeForMinute = value;
                OnPropertyChanged(() => this.StartLongTimeForMinute);
            }
        }


        private string _StartLongTimeForSecond = "00";

        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set
            {
                _StartLongTimeForSecond = value;
                OnPropertyChanged(() => this.StartLongTimeForSecond);
            }
        }

        /// <summary>
        /// End time of day; the default "23:59:59" makes the default window end one second before
        /// midnight.
        /// </summary>
        private string _EndLongTime = "23:59:59";

        public string EndLongTime
        {
            get { return _EndLongTime; }
            set
            {
                _EndLongTime = value;
                OnPropertyChanged(() => this.EndLongTime);
            }
        }

        private string _EndLongTimeForHour = "23";

        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set
            {
                _EndLongTimeForHour = value;
                OnPropertyChanged(() => this.EndLongTimeForHour);
            }
        }

        private string _EndLongTimeForMinute = "59";

        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set
            {
                _EndLongTimeForMinute = value;
                OnPropertyChanged(() => this.EndLongTimeForMinute);
            }
        }

        private string _EndLongTimeForSecond = "59";

        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set
            {
                _EndLongTimeForSecond = value;
                OnPropertyChanged(() => this.EndLongTimeForSecond);
            }
        }

        /// <summary>
        /// Choices for the hour list box, "00" to "23", filled by SetChooseDateTime.
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get
            {
                return _hourlist;
            }
            set
            {
                _hourlist = value;
                OnPropertyChanged(()=>HourList);
            }
        }


        /// <summary>
        /// Minute choices "00" to "59".
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get
            {
                return _minutelist;
            }
            set
            {
                _minutelist = value;
                OnPropertyChanged(() => MinuteList);
            }
        }


        /// <summary>
        /// Second choices "00" to "59", built the same way as the minutes.
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get
            {
                return _secondlist;
            }
            set
            {
                _secondlist = value;
                OnPropertyChanged(() => SecondList);
            }
        }

        #endregion

        #region Commond

        /// <summary>
        /// Commands bound by the view; each wraps one handler assigned in the constructor.
        /// </summary>
        public CommandBase SearchHisoryMsgDataCommand { get; set; }

        public CommandBase OpenMonitoringSettingCtrl { get; set; }

        public CommandBase PrePageCommand { get; set; }

        public CommandBase NextPageCommand { get; set; }

        public CommandBase DateTimePopupCommand { get; set; }

        /// <summary>
        /// 查看图片
        /// </summary>
        public CommandBase ViewPictureCommand { get; set; }

        public CommandBase MsgTypeSelectionChangedCmd { get; set; }
        #endregion


        #region 单例模式

        /// <summary>
        /// Shared instance handed out by GetInstance. The constructor stays public, so other
        /// instances can still be created directly.
        /// </summary>
        private static HistoryMsgVM instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Creates the instance on the first call while holding padlock, so two threads asking at
        /// once get the same object.
        /// </summary>
        public static HistoryMsgVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new HistoryMsgVM();
                }
                return instance;
            }
        }


        /// <summary>
        /// 销毁资源
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }

            // Disposes the current instance and clears the field, so the next GetInstance call
            // builds a fresh one with new listeners and default query values.
            instance.Dispose();
            instance = null;
        }

        #endregion

        /// <summary>
        /// Sets PageSize before any division can use it, starts with empty collections, wires the
        /// commands and subscribes to window closing and to history alarm replies; the time pickers
        /// are filled last.
        /// </summary>
        public HistoryMsgVM()
        {
            PageIndex = 1;
            PageSize = 20;
            IsShowOpenAlarmMsg = true;
            // Full result set of the last reply; every page is cut from this list.
            mSum_MessageList = new List<MsgItemVM>();
            MessageList = new ObservableCollection<MsgItemVM>();

            SearchHisoryMsgDataCommand = new CommandBase(SearchHisoryMsgData_Excute);
            OpenMonitoringSettingCtrl = new CommandBase(OpenMonitoringSettingCtrl_Excute);
            PrePageCommand = new CommandBase(PrePageExcute);
            NextPageCommand = new CommandBase(NextPageExcute);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute);
            ViewPictureCommand = new CommandBase(ViewPictureExcute);
            // The two listeners added here are the ones WindowCloing removes.
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyHisAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            SetChooseDateTime();
        }


        private void SearchHisoryMsgData_Excute(object obj)
        {
            // A failed time window check stops the search before the loading indicator is raised.
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            PageIndex = 1;
            // Start and end are sent as "date time" strings, for example today's date followed by
            // " 00:00:00". The loading indicator stays on here; the shown code switches it off in
            // NotifyAlarmMessageMsgCallBack.
            AlarmMessageMgr.GetAlarmMessage(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, PageIndex, PageSize, false, true, QuaryDeviceCode);
        }

        /// <summary>
        /// 设备告警消息返回
        /// </summary>
        /// <param name="pArg"></param>
        private void NotifyAlarmMessageMsgCallBack(object pArg)
        {
            try
            {
                // Local function that does all the list work; it is handed to AsyncExecuteUIHelper
                // below rather than run directly.
                void obj()
                {
                    // Clears the old result before reading the reply, so a failed or empty reply
                    // leaves no stale rows on screen.
                    PageCount = 0;
                    MessageList?.Clear();
                    mSum_MessageList?.Clear();
                    S_GetAlarmMessage_Pro result = pArg as S_GetAlarmMessage_Pro;
                    // A non-zero code shows the server message but does not return, so any data in
                    // the reply is still loaded.
                    if (result.code != 0)
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                        NetDataCommon.ShowNetMsg(result);
                    }
                    if (result.data != null && result.data.Count > 0)
                    {
                        IsShowOpenAlarmMsg = false;
                        PageCount = result.data.Count;

                        for (int i = 0; i < result.data.Count; i++)
                        {
                            // Index is the 1-based position in the whole result, so the first row
                            // of page 2 at 20 per page has Index 21.
                            MsgItemVM msg = new MsgItemVM()
                            {
                                Index = i + 1,
                                DateTime = Convert.ToDateTime(result.data[i].time).ToString(timeFormat),
                                MsgTypeName = result.data[i].type,
                                DeviceName = result.data[i].name,
                                Path = result.data[i].path,
                                DeviceCode = result.data[i].deviceCode
                            };
                            mSum_MessageList.Add(msg);
                        }
                    }
                    else
                    {
                        IsShowOpenAlarmMsg = true;
                    }

                    // Integer division, for example 45 records / 20 = 2. PageChangeExcute replaces
                    // this with the rounded-up value 3 when records exist, while an empty reply
                    // leaves 0.
                    TotalPage = PageCount / PageSize;
                    PageChangeExcute(null);
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载历史告警消息数据", obj);
                // Raised right after the hand-off call returns, on the path where nothing threw.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
            catch (Exception ex)
            {
                // Turns the indicator off and shows the exception text when anything in the try
                // block throws.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                MessageBox_Ext.Show("数据异常！" + ex.Message);
            }
        }

        /// <summary>
        /// 设备告警消息AI返回
        /// </summary>
        /// <param name="pArg"></param>
        private void NotifyAlarmAIMessageMsgCallBack(object pArg)
        {
            try
            {
                // Same flow as the ordinary callback, but for the AI reply type. A reply of any
                // other type returns with the lists already cleared, and a non-zero code skips
                // loading data.
                void obj()
                {
                    PageCount = 0;
                    MessageList?.Clear();
                    mSum_MessageList?.Clear();
                    S_GetAlarmAIMessage_Pro result = pArg as S_GetAlarmAIMessage_Pro;
                    if (result == null)
                    {
                        return;
                    }
                    if (result.code != 0)
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                        NetDataCommon.ShowNetMsg(result);
                    }
                    else if (result.data != null && result.data.Count > 0)
                    {
                        IsShowOpenAIAlarmMsg = false;
                        PageCount = result.data.Count;
                        for (int i = 0; i < result.data.Count; i++)
                        {
                            // Every AI row gets a fixed type name and carries PictureInfo, which
                            // ViewPictureExcute passes to the picture window together with the
                            // device code.
                            MsgItemVM msg = new MsgItemVM()
                            {
                                Index = i + 1,
                                DateTime = Convert.ToDateTime(result.data[i].behaviorDate).ToString(timeFormat),
                                MsgTypeName = "陌生人识别",
                                DeviceName = result.data[i].deviceName,
                                Path = result.data[i].devicePath,
                                DeviceCode = result.data[i].deviceCode,
                                PictureInfo = result.data[i].imageOosContainerIdObjectIdEncrypt,
                            };
                            mSum_MessageList.Add(msg);
                        }
                    }
                    else
                    {
                        IsShowOpenAIAlarmMsg = true;
                        // An empty AI reply also tells the user that nothing was found.
                        MessageBox_Ext.Show("未查询到数据！");
                    }

                    TotalPage = PageCount / PageSize;
                    PageChangeExcute(null);
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载历史AI告警消息数据", obj);
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
            catch (Exception ex)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                MessageBox_Ext.Show("数据异常！" + ex.Message);
            }
        }

        /// <summary>
        /// Unsubscribes both listeners added in the constructor, this handler included, so later
        /// events no longer reach this instance.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyHisAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// 打开筛选项
        /// </summary>
        /// <param name="obj"></param>
        private void OpenMonitoringSettingCtrl_Excute(object obj)
        {
            // The argument 2 is passed through to whatever handles NotifyTurnMonitoringSetting.
            EventMgr.TriggerEvent(EventId.NotifyTurnMonitoringSetting, 2);
        }

        /// <summary>
        /// 消息类型下拉事件
        /// </summary>
        /// <param name="obj"></param>
        private void MsgTypeSelectionChangedExcute(object obj)
        {
            // Reads the text of the selected ComboBoxItem; obj must be the ComboBox itself.
            ComboBoxItem item = (obj as ComboBox).SelectedValue as ComboBoxItem;
            string content = item.Content.ToString();
            // Only the exact text "陌生人告警" selects the AI flag pair; any other entry selects the
            // ordinary pair.
            if (content == "陌生人告警")
            {
                IsShowOpenAIAlarmMsg = true;
                IsShowOpenAlarmMsg = false;
            }
            else
            {
                IsShowOpenAIAlarmMsg = false;
                IsShowOpenAlarmMsg = true;
            }

            // Switching type drops the current result. Because PageCount is 0, the division sets
            // TotalPage to 0, which blocks NextPageExcute until the next reply.
            PageCount = 0;
            MessageList?.Clear();
            mSum_MessageList?.Clear();
            TotalPage = PageCount / PageSize;
        }

        /// <summary>
        /// 查看图片
        /// </summary>
        /// <param name="obj"></param>
        public void ViewPictureExcute(object obj)
        {
            // Needs the DataGrid as the parameter; does nothing if obj is something else or the
            // selected row is not a MsgItemVM.
            DataGrid dg = obj as DataGrid;
            if (dg != null)
            {
                if (dg.SelectedItem is  MsgItemVM  msg)
                {
                    ViewPictureWindow pictureWindow = new ViewPictureWindow(msg.PictureInfo, msg.DeviceCode);
                    // ShowDialog blocks until the picture window closes.
                    pictureWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 每页记录条数切换
        /// </summary>
        /// <param name="obj"></param>
        public void PageChangeExcute(object obj)
        {
            // Shows page 1 of mSum_MessageList and fixes TotalPage; with no records it changes
            // nothing.
            if (mSum_MessageList != null && mSum_MessageList.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                PageIndex = 1;
                // Rounds up: 45 records at 20 per page gives 45 % 20 = 5, so 2 + 1 = 3 pages,
                // while 40 records gives exactly 2.
                TotalPage = PageCount % PageSize == 0 ? PageCount / PageSize : PageCount / PageSize + 1;
                List<MsgItemVM> result = mSum_MessageList.Take(PageSize).ToList();
                BindPageData(result);
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PrePageExcute(object obj)
        {
            // Already on the first page, so there is nothing to do.
            if (PageIndex == 1)
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            List<MsgItemVM> result = new List<MsgItemVM>();
            // From page 2 the target is page 1, which is the first PageSize records.
            if (PageIndex == 2)
            {
                result = mSum_MessageList.Take(PageSize).ToList();
            }
            else
            {
                // The target page is PageIndex - 1, so this skips (PageIndex - 2) pages: from page
                // 3 at 20 per page it skips 20 and shows records 21 to 40.
                result = mSum_MessageList.Skip((PageIndex - 2) * PageSize).Take(PageSize).ToList();
            }

            BindPageData(result);
            // PageIndex is lowered only after the slice, because the slice math above uses the old
            // value.
            PageIndex--;

            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPageExcute(object obj)
        {
            // Stops on the last page and when there is no result.
            if (PageIndex == TotalPage || TotalPage == 0)
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            // Skipping PageIndex pages gives the next page: from page 1 this shows records 21 to
            // 40, and from page 2 of 45 records it shows 41 to 45.
            List<MsgItemVM> result = mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
            BindPageData(result);
            PageIndex++;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 页码跳转检索数据
        /// </summary>
        /// <param name="obj"></param>
        private void GoToPageAction(object obj)
        {
            // Takes the page number as any object whose text is a number; null or blank input is
            // ignored.
            if (obj == null)
            {
                return;
            }
            string pageText = obj.ToString();
            if (string.IsNullOrWhiteSpace(pageText))
            {
                return;
            }

            // Convert.ToInt64 throws on text that is not a number; values outside 1 to TotalPage
            // are ignored.
            if (Convert.ToInt64(pageText) < 1 || Convert.ToInt64(pageText) > TotalPage)
            {
                return;
            }

            PageIndex = Convert.ToInt32(pageText);

            List<MsgItemVM> showData;
            // Page n starts after (n - 1) * PageSize records, so page 3 at 20 per page starts at
            // record 41.
            showData = mSum_MessageList.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();

            BindPageData(showData);
        }

        /// <summary>
        /// 打开时间选择弹框
        /// </summary>
        /// <param name="obj"></param>
        private void DateTimePopupExcute(object obj)
        {
            // Opens the popup passed as the parameter; any other object is ignored.
            Popup popup = obj as Popup;
            if (popup != null)
            {
                popup.IsOpen = true;
            }
        }

        /// <summary>
        /// 绑定页面数据
        /// </summary>
        /// <param name="result"></param>
        private void BindPageData(List<MsgItemVM> result)
        {
            // Clears and refills in place so that views bound to MessageList see the change;
            // listeners to NotifyBindHisAlarmMessageMsg receive the same collection.
            MessageList?.Clear();
            foreach (var searchItemVM in result)
            {
                MessageList?.Add(searchItemVM);
            }

            EventMgr.TriggerEvent(EventId.NotifyBindHisAlarmMessageMsg, MessageList);
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="obj"></param>
        public void PreViewExcute(object obj)
        {
            // Passes the selected row to ContextMenuBase.FindLiveOrCloud with FindLive; a row that
            // is not a MsgItemVM is passed as null.
            if (obj is DataGrid)
            {
                DataGrid dg = obj as DataGrid;
                ContextMenuBase.FindLiveOrCloud(dg.SelectedItem as MsgItemVM, FindOption.FindLive);
            }
        }

        /// <summary>
        /// 回放
        /// </summary>
        /// <param name="obj"></param>
        public void PlayBackExcute(object obj)
        {
            // Same as PreViewExcute, but with FindPlayBack.
            if (obj is DataGrid)
            {
                DataGrid dg = obj as DataGrid;
                ContextMenuBase.FindLiveOrCloud(dg.SelectedItem as MsgItemVM, FindOption.FindPlayBack);
            }
        }

        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is ignored. The picker named "dpStartTime" sets StartTime, and
            // any other picker sets EndTime, both as "yyyy-MM-dd".
            if (sender != null)
            {
                DatePicker datePicker = sender as DatePicker;
                if (!datePicker.SelectedDate.HasValue)
                {
                    return;
                }
                if (datePicker.Name == "dpStartTime")
                {
                    StartTime = Convert.ToDateTime(datePicker.SelectedDate).ToString("yyyy-MM-dd");
                }
                else
                {
                    EndTime = Convert.ToDateTime(datePicker.SelectedDate).ToString("yyyy-MM-dd");
                }
            }

        }

        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox list = sender as ListBox;
            // The list box name decides which part changes; an unknown name changes no part.
            switch (list.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (list.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (list.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startSecond":
                    StartLongTimeForSecond = (list.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (list.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (list.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    EndLongTimeForSecond = (list.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
            }

            // Both full times are rebuilt after any change; for example, startHour "08" with
            // minute and second "00" gives "08:00:00".
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void spExportData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Export needs a loaded result first; the message names the current StartTime.
            if (mSum_MessageList == null || mSum_MessageList.Count == 0)
            {
                MessageBox_Ext.Show("请先查询" + StartTime + "是否有历史消息可供导出");
                return;
            }
            // The window check runs again because the time fields may have changed since the
            // search.
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }
            ExportAlarmMsgDataWindow window = new ExportAlarmMsgDataWindow();
            // ShowDialog returns a nullable bool, and only true submits the export. The export
            // reads the current time fields and device code, plus the window's emailList.
            if (window.ShowDialog().Value)
            {
                AlarmMessageMgr.ExportAlarmMessage(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, window.emailList, QuaryDeviceCode, false);
                MessageBox_Ext.Show("任务已提交，完成后将自动发送到您指定的邮箱地址。请注意查收！", "历史消息导出成功");
            }
        }

        /// <summary>
        /// Fills the three picker lists with two-digit strings.
        /// </summary>
        private void SetChooseDateTime()
        {
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel model = new ChooseDateTimeModel();
                // Pads one-digit numbers with a leading zero: 7 becomes "07", while 12 stays "12".
                if(i.ToString().Length < 2)
                {
                    model.TimeName = "0"+ i.ToString();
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
        /// 判断导出选中的时间是否在24小时内。
        /// </summary>
        /// <returns>true||false</returns>
        private bool JudgeDateTimeIn24Hour()
        {
            // Parses "date time" strings built from the current fields; Convert.ToDateTime throws
            // on text it cannot parse, and this method does not catch that exception.
            DateTime starTime = Convert.ToDateTime(StartTime + " " + StartLongTime);
            DateTime endTime = Convert.ToDateTime(EndTime + " " + EndLongTime);
            if (starTime > endTime)
            {
                MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            TimeSpan span = endTime.Subtract(starTime);
            // Rejects spans of 86400 seconds or more: 00:00:00 to 23:59:59 on one day (86399 s)
            // passes, while 10:00:00 to 10:00:00 the next day (86400 s) fails.
            if (span.TotalSeconds >= (60 * 60 * 24))
            {
                MessageBox_Ext.Show("开始时间与结束时间之间不能大于24小时");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// One row in the history list. Only IsChecked raises change notification; the other properties
    /// are set once when the row is built.
    /// </summary>
    public class MsgItemVM : ViewModelBase
    {
        /// <summary>
        /// 前端设备树list的索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string DateTime { get; set; }

        /// <summary>
        /// 消息类型名称（告警消息/配置消息）
        /// </summary>
        public string MsgTypeName { get; set; }

        public string Path { get; set; }

        public string DeviceName { get; set; }

        public string DeviceCode { get; set; }

        /// <summary>
        /// 图片详情信息
        /// </summary>
        public string PictureInfo { get; set; }

        /// <summary>
        /// Backing field for IsChecked.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// 业务分类：1：告警消息/下载失败告警(KJ)【arithType:0 ,alertType:21,31  】
        /// </summary>
        public int OperationType { get; set; }

        /// <summary>
        /// 数据ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 数据状态：0初始化，1已签收
        /// </summary>
        public int? status { get; set; }

        /// <summary>
        /// 内容  接口返回“内容”为json格式需要解析
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 报警类型
        /// </summary>
        public int alertType { get; set; }

        /// <summary>
        /// 数据创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 数据更新时间
        /// </summary>
        public string updateTime { get; set; }

        /// <summary>
        /// 记录是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged(() => IsChecked); }
        }

        public MsgItemVM()
        {
        }
    }

    /// <summary>
    /// Row model with the same Index, DateTime, Path, DeviceName and DeviceCode shape, plus
    /// WarmDetail. Only Path raises change notification, and id, msgId and _path are public fields.
    /// </summary>
    public class MsgCenterDataItemVM : ViewModelBase
    {
        public string id;
        public string msgId;
        public string _path;

        /// <summary>
        /// 前端设备树list的索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string DateTime { get; set; }

        /// <summary>
        /// 资源路径
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                OnPropertyChanged(() => Path);
            }
        }

        public string DeviceName { get; set; }

        public string DeviceCode { get; set; }

        public string WarmDetail { get; set; }

        public MsgCenterDataItemVM()
        {

        }
    }
}
