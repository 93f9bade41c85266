/*
 * Backs the message-centre car plate alarm list. It turns the query fields (dates,
 * hour/minute/second parts and device code) into a time range, asks AlarmMessageMgr for one page,
 * and fills a cache from the matching EventMgr callback. The cache mSum_MessageList keeps every
 * row fetched since the last search, and MessageList shows one PageSize slice of it, chosen by
 * PageIndex. Next page reads from the cache while PageIndex is below the cached page count;
 * otherwise it requests PageIndex + 1, whose callback appends to the cache and advances the page.
 * Previous page and page jumps only read the cache. Device paths are fetched per row over HttpMgr
 * and written into the shown rows with that device code.
 */
using HandyControl.Controls;
using HandyControl.Data;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Views;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.Views.MessageSend.VM;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 消息中心车牌告警ViewModel
    /// </summary>
    public class MsgCarAlarmVM : ViewModelBase
    {
        #region 私有字段

        /// <summary>
        /// 时间显示格式
        /// </summary>
        private string timeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 查询开始时间
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// 查询结束时间
        /// </summary>
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// 查询国标码或者设备简称文本
        /// </summary>
        private string _quaryDeviceCode;

        /// <summary>
        /// 每页{0}条
        /// </summary>
        private string _pageSizeText = "每页20条";

        /// <summary>
        /// 车牌告警消息列表
        /// </summary>
        private ObservableCollection<MsgCenterDataItemVM> _messageList;

        /// <summary>
        /// 数据库所有数据列表
        /// </summary>
        private List<MsgCenterDataItemVM> mSum_MessageList = new List<MsgCenterDataItemVM>();

        /// <summary>
        /// 当前页码
        /// </summary>
        private int _index;

        /// <summary>
        /// 数据库数据页总数，依页索引进行累积，一开始为0，当上一页或者下一页索引在数据库数据页总数范围内的，就不走http请求
        /// </summary>
        private int _numPageByStored;

        /// <summary>
        /// 当前行数
        /// </summary>
        private int _currentCellIndex;

        /// <summary>
        /// 查询页码
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// 总数
        /// </summary>
        private int _pageCount;

        /// <summary>
        /// 每页显示数量
        /// </summary>
        private int _pageSize;

        /// <summary>
        /// 是否全选
        /// </summary>
        private bool _isCheckAll;

        /// <summary>
        /// 为true表示，可以继续请求分页查询所有数据
        /// </summary>
        private bool m_isHasNextPage;

        /// <summary>
        /// 总页数
        /// </summary>
        private int _totalPage;

        #endregion

        #region 所有属性及字段

        /// <summary>
        /// 查询开始时间
        /// </summary>
        public string StartTime
        {
            get { return _quaryStartTime; }
            set
            {
                _quaryStartTime = value;
                OnPropertyChanged(() => StartTime);
            }
        }

        /// <summary>
        /// 查询结束时间
        /// </summary>
        public string EndTime
        {
            get { return _quaryEndTime; }
            set
            {
                _quaryEndTime = value;
                OnPropertyChanged(() => EndTime);
            }
        }

        /// <summary>
        /// Guards the next-page request. It is cleared when a request for page PageIndex + 1 is
        /// sent and set again by its callback, on error or on success, so repeated clicks while
        /// waiting send no second request.
        /// </summary>
        private bool m_isCompletedNextSearch = true;

        /// <summary>
        /// 查询国标码或者设备简称文本
        /// </summary>
        public string QuaryDeviceCode
        {
            get { return _quaryDeviceCode; }
            set
            {
                _quaryDeviceCode = value;
                try
                {
                    // Only text that is non-blank and fails
                    // NetDataCommon.ValidateTxtNumBerOrEnglish as a whole is filtered. Each
                    // character is then tested on its own and kept only if it passes, so the
                    // stored value holds only characters the check accepts.
                    if (!string.IsNullOrWhiteSpace(_quaryDeviceCode) && !NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode))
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
                    // Any exception from the check or the filtering leaves the code empty rather
                    // than keeping the unchecked text.
                    _quaryDeviceCode = "";
                }
                // Raised after filtering, so bindings receive the filtered value rather than the
                // text as it was set.
                OnPropertyChanged(() => QuaryDeviceCode);
            }
        }

        /// <summary>
        /// 车牌告警消息列表
        /// </summary>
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
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return this._pageIndex; }
            set
            {
                this._pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// 总数
        /// </summary>
        public int PageCount
        {
            get { return this._pageCount; }
            set
            {
                this._pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPage
        {
            get { return this._totalPage; }
            set
            {
                this._totalPage = value;
                OnPropertyChanged(() => TotalPage);
            }
        }

        /// <summary>
        /// 每页显示数量
        /// </summary>
        public int PageSize
        {
            get { return this._pageSize; }
            set
            {
                this._pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }

        /// <summary>
        /// 每页{0}条
        /// </summary>
        public string PageSizeText
        {
            get { return this._pageSizeText; }
            set
            {
                this._pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
        }

        /// <summary>
        /// 是否全选
        /// </summary>
        public bool IsCheckAll
        {
            get { return this._isCheckAll; }
            set
            {
                this._isCheckAll = value;
                OnPropertyChanged(() => IsCheckAll);
            }
        }

        /// <summary>
        /// Set to true when a first-page search returns no rows, and back to false whenever a
        /// first-page result starts loading.
        /// </summary>
        private bool _isShowOpenAlarmMsg = true;

        /// <summary>
        /// 历史消息页面是否展示开启设备相关告警消息按钮，true=展示，false=不展示
        /// </summary>
        public bool IsShowOpenAlarmMsg
        {
            get { return _isShowOpenAlarmMsg; }
            set
            {
                _isShowOpenAlarmMsg = value;
                OnPropertyChanged(() => IsShowOpenAlarmMsg);
            }
        }

        /// <summary>
        /// Time-of-day part of the start bound. ListBox_SelectionChanged rebuilds it as
        /// hour:minute:second from the three fields below, and it is joined to StartTime with a
        /// space when a query is sent.
        /// </summary>
        private string _StartLongTime = "00:00:00";

        public string StartLongTime
        {
            get { return _StartLongTime; }
            set
            {
                _StartLongTime = value;
                OnPropertyChanged(() => StartLongTime);
            }
        }

        private string _StartLongTimeForHour = "00";

        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set
            {
                _StartLongTimeForHour = value;
                OnPropertyChanged(() => StartLongTimeForHour);
            }
        }

        private string _StartLongTimeForMinute = "00";

        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set
            {
                _StartLongTimeForMinute = value;
                OnPropertyChanged(() => StartLongTimeForMinute);
            }
        }

        private string _StartLongTimeForSecond = "00";

        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set
            {
                _StartLongTimeForSecond = value;
                OnPropertyChanged(() => StartLongTimeForSecond);
            }
        }

        /// <summary>
        /// With the start default, this covers a whole day, from 00:00:00 to 23:59:59.
        /// </summary>
        private string _EndLongTime = "23:59:59";

        public string EndLongTime
        {
            get { return _EndLongTime; }
            set
            {
                _EndLongTime = value;
                OnPropertyChanged(() => EndLongTime);
            }
        }

        private string _EndLongTimeForHour = "23";

        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set
            {
                _EndLongTimeForHour = value;
                OnPropertyChanged(() => EndLongTimeForHour);
            }
        }

        private string _EndLongTimeForMinute = "59";

        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set
            {
                _EndLongTimeForMinute = value;
                OnPropertyChanged(() => EndLongTimeForMinute);
            }
        }

        private string _EndLongTimeForSecond = "59";

        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set
            {
                _EndLongTimeForSecond = value;
                OnPropertyChanged(() => EndLongTimeForSecond);
            }
        }

        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();

        public ObservableCollection<CyveNo.Views.LeftDevicesTreeViews.ChooseDateTimeModel> HourList
        {
            // Returns the list shared through NetDataCommon, not _hourlist. The setter stores into
            // _hourlist and raises the change, but reads still go to the shared list.
            get { return NetDataCommon.Hourlist; }
            set
            {
                _hourlist = value;
                OnPropertyChanged(() => HourList);
            }
        }

        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();

        public ObservableCollection<CyveNo.Views.LeftDevicesTreeViews.ChooseDateTimeModel> MinuteList
        {
            // MinuteList and SecondList both return NetDataCommon.MinutesSecondslist, so both
            // pickers bind to one collection and a change made through one is seen by the other.
            get { return NetDataCommon.MinutesSecondslist; }
            set
            {
                _minutelist = value;
                OnPropertyChanged(() => MinuteList);
            }
        }

        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();

        public ObservableCollection<CyveNo.Views.LeftDevicesTreeViews.ChooseDateTimeModel> SecondList
        {
            get { return NetDataCommon.MinutesSecondslist; }
            set
            {
                _secondlist = value;
                OnPropertyChanged(() => SecondList);
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// 搜索车牌告警消息列表
        /// </summary>
        public CommandBase SearchHisoryMsgDataCommand { get; set; }

        /// <summary>
        /// 打开监控设置,跳转告警设置Tab栏
        /// </summary>
        public CommandBase OpenMonitoringSettingCtrl { get; set; }

        /// <summary>
        /// 上一页
        /// </summary>
        public CommandBase PrePageCommand { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPageCommand { get; set; }

        /// <summary>
        /// 时间选择弹框命令
        /// </summary>
        public CommandBase DateTimePopupCommand { get; set; }

        /// <summary>
        /// 查看设备路径
        /// </summary>
        public CommandBase ViewDevicePathCommand { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// Holds the instance handed out by GetInstance. DisposeInstance clears it so that the next
        /// call builds a fresh one.
        /// </summary>
        private static MsgCarAlarmVM instance = null;

        private static readonly object padlock = new object();

        /// <summary>
        /// 线程安全
        /// </summary>
        /// <returns></returns>
        public static MsgCarAlarmVM GetInstance()
        {
            // The null check and the creation both run inside the lock, so two threads calling at
            // once still get one instance.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new MsgCarAlarmVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// 销毁实例
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }

            // Disposes the current instance, then clears the reference so GetInstance creates a
            // new one, with new listener registrations, on its next call.
            instance.Dispose();
            instance = null;
        }

        /// <summary>
        /// Starts on page 1 with 20 rows per page, matching the _pageSizeText default. It creates
        /// empty cache and display lists before any callback can add to them, then wires the
        /// commands and subscribes to events.
        /// </summary>
        public MsgCarAlarmVM()
        {
            PageIndex = 1;
            PageSize = 20;
            this.mSum_MessageList = new List<MsgCenterDataItemVM>();
            MessageList = new ObservableCollection<MsgCenterDataItemVM>();
            SearchHisoryMsgDataCommand = new CommandBase(SearchHisoryMsgData_Excute);
            OpenMonitoringSettingCtrl = new CommandBase(OpenMonitoringSettingCtrl_Excute);
            // Previous page is only enabled past page 1; PrePageExcute also returns early on page
            // 1.
            PrePageCommand = new CommandBase(PrePageExcute, (obj) =>
            {
                return PageIndex > 1;
            });
            NextPageCommand = new CommandBase(NextPageExcute);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute);
            ViewDevicePathCommand = new CommandBase(ViewDevicePathExcute);

            //事件注册区域
            //删除原来的监听并重新开始新UI页面的监听
            EventMgr.AddListener(CyveNo.Event.EventId.WindowCloing, WindowCloing);
            //接收车牌告警消息列表数据的回调
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyCarAlarmMessageMsg, NotifyCarAlarmMessageMsgCallBack);
            //接收请求的上一页或者下一页的消息列表数据的回调
            EventMgr.AddListener(EventId.NotifyNextCarAlarmMessageMsg, NotifyNextCarAlarmMessageMsgCallBack);

            //根据设备编码，获取设备路径回调
            EventMgr.AddListener(S_GetCarAlarmDevicePath._ID, CarAlarmDevicePathCallBack);

            //接收消息中心消息更新(已读)
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }

        #endregion

        #region 车牌告警查询

        /// <summary>
        /// 查询车牌告警消息列表
        /// </summary>
        /// <param name="obj"></param>
        private void SearchHisoryMsgData_Excute(object obj)
        {
            //开始时间不允许大于结束时间
            if (!JudgeDateTimeIn24Hour()) { return; }

            // The loading indicator stays shown until the response callback hides it.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            PageIndex = 1;

            // A new search restarts at page 1. Each bound is sent as the date, a space and the
            // time part, the same form JudgeDateTimeIn24Hour parses.
            AlarmMessageMgr.GetCarAlarmMsg(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, null, PageSize, PageIndex, QuaryDeviceCode, "");
        }

        /// <summary>
        /// 接收车牌告警消息列表数据的回调
        /// </summary>
        /// <param name="pArg"></param>
        private void NotifyCarAlarmMessageMsgCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            //清空
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空车牌告警消息列表", () =>
            {
                // The UI-bound counters and the shown list are reset through the UI helper, while
                // the cache and the counters below are cleared directly in this callback.
                PageCount = 0;
                TotalPage = 0;
                MessageList?.Clear();

                this.IsShowOpenAlarmMsg = false;
            });
            // A first-page result replaces everything: the cache, the cached page count and the
            // running row number all restart from zero.
            mSum_MessageList?.Clear();
            this._numPageByStored = 0;
            this._currentCellIndex = 0;

            S_GetCarAlarmMsg _msg = pArg as S_GetCarAlarmMsg;
            //返回的status不为0，则说明有异常，就不允许往下执行了。
            if (_msg.code != 0)
            {
                // On a non-zero code, the loading indicator is hidden and NetDataCommon shows the
                // server message; the cleared list stays empty.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(_msg);
                return;
            }

            if (_msg.code == 0)
            {
                if (_msg.data != null && _msg.data.Count > 0)
                {
                    PageCount = _msg.totalCount;

                    // Counts cached pages, rounding up. With PageSize 20, 45 rows give 45 / 20 = 2
                    // plus 1 for the 5 left over, so 3 pages; 40 rows give exactly 2.
                    this._numPageByStored = _msg.data.Count / this.PageSize
                        + (_msg.data.Count % this.PageSize > 0 ? 1 : 0);

                    //组装数据
                    foreach (var item in _msg.data)
                    {
                        // Index continues across all fetched pages, so a second request's rows
                        // follow on from the last cached number. Time is parsed by DateTimeHelper
                        // and reformatted; Path and WarmDetail hold the link text until a path is
                        // fetched.
                        MsgCenterDataItemVM _model = new MsgCenterDataItemVM
                        {
                            Index = ++_currentCellIndex,
                            msgId = item.msgId,
                            DateTime = DateTimeHelper.ConvertStringToDateTime(item.time).ToString("yyyy-MM-dd HH:mm:ss"),
                            DeviceName = item.deviceName,
                            DeviceCode = item.deviceCode,
                            Path = "查看",  //默认
                            WarmDetail = "查看"
                        };

                        mSum_MessageList.Add(_model);
                    }
                }
                else
                {
                    // No rows came back, so the IsShowOpenAlarmMsg button is shown.
                    this.IsShowOpenAlarmMsg = true;
                }

                //加载到MessageList界面集合
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载车牌告警消息列表", () =>
                {
                    // TotalPage and PageCount come from the server's totals, not from the cache,
                    // while only the first PageSize cached rows are shown.
                    TotalPage = _msg.totalPage;

                    PageCount = _msg.totalCount;

                    BindPageData(mSum_MessageList.Take(PageSize).ToList());
                });
            }

            // Reached only on success; the error path hides the loading indicator earlier.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 根据设备编码，获取设备路径回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CarAlarmDevicePathCallBack(object pArg)
        {
            if (pArg == null) { return; }

            // The payload must be an object array holding the response and then the device code;
            // anything else is ignored.
            object[] args = pArg as object[];
            if (args == null) { return; }

            S_GetDevicePath _msg = args[0] as S_GetDevicePath;
            string deviceCode = args[1].ToString();

            //返回的status不为0，则说明有异常，就不允许往下执行了。
            if (_msg.code != 0)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(_msg);
                return;
            }

            if (_msg.data != null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新车牌告警设备路径信息", () =>
                {
                    // Every shown row with this device code gets the region name, so one request
                    // updates all of that device's rows on the current page. Rows not on the
                    // current page keep their default text.
                    foreach (var item in MessageList.Where(p => p.DeviceCode == deviceCode).ToList())
                    {
                        item.Path = _msg.data.regionName;
                    }
                });
            }
        }

        /// <summary>
        /// 接收消息更新
        /// </summary>
        /// <param name="obj"></param>
        private void NotifyMsgCenterUpdateMsgCallBack(object obj)
        {
            // The event argument is cast directly to MSMessageType. Only CarMsg updates trigger a
            // reset and a fresh search; other message types are ignored.
            MSMessageType msgtype = (MSMessageType)obj;
            if (msgtype == MSMessageType.CarMsg)
            {
                RefreshDataList();
            }
        }

        /// <summary>
        /// 窗口关闭时
        /// </summary>
        /// <param name="obj"></param>
        private void WindowCloing(object obj)
        {
            // Unsubscribes the first-page, window-closing and message-update listeners.
            EventMgr.RemoveListener(CyveNo.Event.EventId.NotifyCarAlarmMessageMsg, NotifyCarAlarmMessageMsgCallBack);

            //注销监听
            EventMgr.RemoveListener(CyveNo.Event.EventId.WindowCloing, WindowCloing);

            //注销消息更新
            EventMgr.RemoveListener(CyveNo.Event.EventId.NotifyMsgCenterUpdateMsg, NotifyMsgCenterUpdateMsgCallBack);
        }

        /// <summary>
        /// 打开监控设置,跳转告警设置Tab栏
        /// </summary>
        /// <param name="obj"></param>
        private void OpenMonitoringSettingCtrl_Excute(object obj)
        {
            EventMgr.TriggerEvent(EventId.NotifyTurnMonitoringSetting, 2);
        }

        /// <summary>
        /// 页码或者数据修改后
        /// </summary>
        /// <param name="obj"></param>
        public void PageChangeExcute(object obj)
        {
            // A page-size or data change reruns the search from page 1, but only once a search has
            // filled the cache.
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
            //第1页已经是最上面那页了，不需要重新绑定内容
            if (PageIndex == 1) { return; }

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            List<MsgCenterDataItemVM> list = new List<MsgCenterDataItemVM>();
            // PageIndex is 1-based and the target page is PageIndex - 1, so its rows start at
            // (PageIndex - 2) * PageSize; on page 2 that offset is 0, which the Take branch
            // covers. For example, from page 4 with PageSize 20, Skip(40).Take(20) gives rows 41
            // to 60, which is page 3.
            if (PageIndex == 2)
            {
                //特殊处理，索引1开始的第一页
                list = mSum_MessageList.Take(PageSize).ToList();
            }
            else
            {
                list = mSum_MessageList.Skip((PageIndex - 2) * PageSize).Take(PageSize).ToList();
            }

            BindPageData(list);
            // Decremented after binding, because the offset above was computed from the old index.
            PageIndex--;

            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPageExcute(object obj)
        {
            // TotalPage 0 means no search result is loaded, so there is nothing to page to.
            if (TotalPage == 0) { return; }

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            // While the current page is below the cached page count, the next page is already
            // cached. For example, on page 1 with 3 cached pages of 20, Skip(20).Take(20) shows
            // rows 21 to 40 and PageIndex becomes 2.
            if (PageIndex < _numPageByStored)
            {
                //如果当数据库所有页的总页数大于当前第N页索引时，就说明数据在数据库所有列表页，从数据库列表页中取数进行分页显示

                List<MsgCenterDataItemVM> list = mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
                // An empty slice leaves the page unchanged.
                if (list != null && list.Count > 0)
                {
                    BindPageData(list);
                    PageIndex++;
                }
            }
            else
            {
                //调用http请求下一页的数据
                if (m_isCompletedNextSearch)
                {
                    // Asks the server for page PageIndex + 1 with the same filters. PageIndex is
                    // only advanced by the next-page callback once rows arrive, and the flag
                    // blocks further requests until then.
                    AlarmMessageMgr.GetCarAlarmMsg(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, null, PageSize, (PageIndex + 1), QuaryDeviceCode, "");
                    m_isCompletedNextSearch = false;
                }
            }

            // Hidden right after sending; the callback hides it again when the response arrives.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 接收请求的上一页或者下一页的消息列表数据的回调
        /// </summary>
        /// <param name="pArg"></param>
        private void NotifyNextCarAlarmMessageMsgCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_GetCarAlarmMsg _msg = pArg as S_GetCarAlarmMsg;
            //返回的status不为0，则说明有异常，就不允许往下执行了。
            if (_msg.code != 0)
            {
                // Re-enables next-page requests on error so the user can try again.
                m_isCompletedNextSearch = true;
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(_msg);
                return;
            }

            if (_msg.code == 0)
            {
                if (_msg.data != null && _msg.data.Count > 0)
                {
                    // Adds the new rows' page count, rounded up, to the cached page count. For
                    // example, 1 cached page plus 15 new rows with PageSize 20 gives 1 + (0 + 1) =
                    // 2.
                    this._numPageByStored = this._numPageByStored + (_msg.data.Count / this.PageSize + (_msg.data.Count % this.PageSize > 0 ? 1 : 0));

                    //组装数据
                    foreach (var item in _msg.data)
                    {
                        // Row numbering carries on from the last cached row, because
                        // _currentCellIndex is not reset here.
                        MsgCenterDataItemVM _model = new MsgCenterDataItemVM
                        {
                            Index = ++_currentCellIndex,
                            msgId = item.msgId,
                            DateTime = DateTimeHelper.ConvertStringToDateTime(item.time).ToString("yyyy-MM-dd HH:mm:ss"),
                            DeviceName = item.deviceName,
                            DeviceCode = item.deviceCode,
                            Path = "查看",  //默认
                            WarmDetail = "查看"
                        };

                        mSum_MessageList.Add(_model);
                    }
                }

                //加载到MessageList界面集合
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载下一页车牌告警消息列表", () =>
                {
                    TotalPage = _msg.totalPage;

                    PageCount = _msg.totalCount;
                    // The page advances only when rows came back; an empty response keeps the
                    // current page and only refreshes the totals. The slice starts right after the
                    // current page's rows.
                    if (_msg.data != null && _msg.data.Count > 0)
                    {
                        BindPageData(mSum_MessageList.Skip(PageIndex * PageSize).Take(PageSize).ToList());
                        PageIndex++;
                    }
                });
            }

            // Reached on success, which allows the next request to go out.
            m_isCompletedNextSearch = true;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 查看设备路径
        /// </summary>
        public void ViewDevicePathExcute(object obj)
        {
            // The command parameter is the DataGrid itself, and its selected row supplies the
            // device code.
            DataGrid grid = obj as DataGrid;
            if (grid != null)
            {
                MsgCenterDataItemVM _model = grid.SelectedItem as MsgCenterDataItemVM;
                if (_model != null)
                {
                    Dictionary<string, string> _temdata = new Dictionary<string, string>();

                    //设备编码
                    _temdata.Add("deviceCode", _model.DeviceCode);

                    // The device code is passed as the extra object array so
                    // CarAlarmDevicePathCallBack knows which shown rows to update.
                    HttpMgr.SendPost(S_GetCarAlarmDevicePath._ID, S_GetCarAlarmDevicePath._URL, _temdata, new object[] { _model.DeviceCode });
                }
            }
        }

        /// <summary>
        /// 跳转指定页数
        /// </summary>
        /// <param name="obj"></param>
        private void GoToPageAction(object obj)
        {
            if (obj == null) { return; }
            string pageText = obj.ToString();
            if (string.IsNullOrWhiteSpace(pageText)) { return; }
            // Pages outside 1 to TotalPage are ignored. The check uses Int64, so a number above
            // the Int32 range is rejected before Convert.ToInt32 runs.
            if (Convert.ToInt64(pageText) < 1 || Convert.ToInt64(pageText) > TotalPage) { return; }

            PageIndex = Convert.ToInt32(pageText);

            // Reads only from the cache. For example, page 3 with PageSize 20 shows
            // Skip(40).Take(20), which is rows 41 to 60.
            List<MsgCenterDataItemVM> list = mSum_MessageList.Skip((this.PageIndex - 1) * this.PageSize).Take(this.PageSize).ToList();

            BindPageData(list);
        }

        /// <summary>
        /// 时间选择弹框
        /// </summary>
        /// <param name="obj"></param>
        private void DateTimePopupExcute(object obj)
        {
            // The command parameter is the Popup to open; any other object is ignored.
            Popup p = obj as Popup;
            if (p != null)
            {
                p.IsOpen = true;
            }
        }

        /// <summary>
        /// 每页切换绑定内容
        /// </summary>
        /// <param name="result"></param>
        private void BindPageData(List<MsgCenterDataItemVM> result)
        {
            // Clears and refills the one bound collection instead of assigning a new one, so
            // bindings keep the same instance. The event then passes that same collection to
            // listeners.
            MessageList?.Clear();
            foreach (MsgCenterDataItemVM msg in result)
            {
                MessageList?.Add(msg);
            }

            EventMgr.TriggerEvent(EventId.NotifyBindCarAlarmMessageMsg, MessageList);
        }

        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                DatePicker dp = sender as DatePicker;
                // A cleared picker leaves the stored date unchanged.
                if (!dp.SelectedDate.HasValue)
                {
                    return;
                }
                // Only the picker named dpStartTime sets the start date; any other picker sets the
                // end date. Only the date part is kept, because the time of day comes from the
                // hour, minute and second lists.
                if (dp.Name == "dpStartTime")
                {
                    this.StartTime = Convert.ToDateTime(dp.SelectedDate).ToString("yyyy-MM-dd");
                }
                else
                {
                    this.EndTime = Convert.ToDateTime(dp.SelectedDate).ToString("yyyy-MM-dd");
                }
            }
        }

        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // The list box name decides which of the six time parts changes. An unknown name
            // changes none of them, but the two combined strings below are still rebuilt.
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

                default:
                    break;
            }

            // Rebuilt on every selection; for example, start parts 08, 30 and 00 give 08:30:00.
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }

        public void spExportData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Export needs a loaded result, the same valid range as search, and the dialog closed
            // with true. The request uses the current time range, device code and the dialog's
            // email list, not the cached rows.
            if (mSum_MessageList == null || mSum_MessageList.Count == 0)
            {
                MessageBox_Ext.Show("请先查询" + StartTime + "是否有历史消息可供导出");
                return;
            }

            //开始时间不允许大于结束时间
            if (!JudgeDateTimeIn24Hour()) { return; }

            ExportAlarmMsgDataWindow exportAlarmMsgData = new ExportAlarmMsgDataWindow();
            if (exportAlarmMsgData.ShowDialog().Value)
            {
                AlarmMessageMgr.ExportAlarmMessage(StartTime + " " + StartLongTime, EndTime + " " + EndLongTime, exportAlarmMsgData.emailList, QuaryDeviceCode,false);
                MessageBox_Ext.Show("任务已提交，完成后将自动发送到您指定的邮箱地址。请注意查收！", "历史消息导出成功");
            }
        }

        public void RefreshDataList()
        {
            // Runs when car messages are marked read: the query is reset to its defaults and the
            // search is run again through the command.
            ResetQueryandMsgList();
            this.SearchHisoryMsgDataCommand.Execute(null);
        }

        private void SetChooseDateTime()
        {
            // These properties return NetDataCommon's shared lists, so filling them here changes
            // those shared collections themselves.
            HourList.Clear();

            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel model = new ChooseDateTimeModel();

                // Pads single digits: 7 becomes "07" and 12 stays "12", matching the two-digit
                // parts that are combined into StartLongTime and EndLongTime.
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

            // SecondList returns the same collection as MinuteList, so this clears the 60 minute
            // entries just added and refills the same 60 values.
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

        private bool JudgeDateTimeIn24Hour()
        {
            // Joins each date to its time part and parses the result with Convert.ToDateTime.
            // Equal bounds pass; on the same day, a start of 12:00:00 with an end of 08:00:00
            // fails with a message.
            DateTime start = Convert.ToDateTime(StartTime + " " + StartLongTime);
            DateTime end = Convert.ToDateTime(EndTime + " " + EndLongTime);

            if (start > end)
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
            //清空
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("消息中心车牌告警重设查询条件与列表数据", () =>
            {
                // Restores the same defaults the fields start with, resetting PageSize 20 and its
                // text together. Setting QuaryDeviceCode to null skips the filter in its setter.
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
                // Both the shown list and the cache are emptied here inside the UI helper, unlike
                // the first-page callback, which clears the cache outside it.
                MessageList?.Clear();
                mSum_MessageList?.Clear();
            });
        }

        #endregion
    }
}
