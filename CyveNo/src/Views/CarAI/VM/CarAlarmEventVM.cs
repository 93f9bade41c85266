/*
 * Queries car-plate alarm records from a server page by page and shows them in a bound list. The
 * search, refresh and previous/next-page commands, and the NotifySearchCarAIAlarmMsg event, each
 * build a dictionary of form parameters and post it through HttpMgr under the S_GetCarAlarmMsg id.
 * The reply comes back through the EventMgr listener OnGetAlarmMessageCallBack, which rebuilds the
 * list on the UI dispatcher and loads each plate image in the background. A search records the
 * chosen device or group, type filter and time range in fields, so later refreshes and page moves
 * resend the same query with only pageNo changed. Listeners are added in the constructor and
 * removed when the WindowCloing event fires.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;
using IModelDataHandle;
using CyveNo.Views.LeftDevicesTreeViews;
using System.Windows.Media.Imaging;
using CyveNo.ViewModels;
using CyveNo.Event;
using CyveNo.VM;
using DrareTra.Event;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using DrareTra.Net;
using DrareTra.Helpers;

namespace CyveNo.Views.CarAI.VM
{
    public class CarAlarmEventVM : ViewModelBase
    {
        /// <summary>
        /// Set to true the first time the loaded handler runs while the car AI page is
        /// CarAlarmEventCtrl; later loads return early on it.
        /// </summary>
        private bool m_IsLoaded = false;
        #region 字段...

        private string timeFormat = "yyyy-MM-dd HH:mm:ss";
        // 查询告警日志的时间
        public string SelectStartTime { get { return _selectquaryStartTime; } set { _selectquaryStartTime = value; } }
        /// <summary>
        /// SelectStartTime and SelectEndTime hold the full start and end strings of the last query
        /// sent: the date, a space, then the time of day. Refresh and paging resend them. Unlike
        /// StartTime and EndTime, they raise no change notification.
        /// </summary>
        public string SelectEndTime { get { return _selectquaryEndTime; } set { _selectquaryEndTime = value; } }

        // 最近报警  查询条件字段
        private string _selectquaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Both start as today's date alone. CallBackSearchCarAIAlarmMsg sets them to empty
        /// strings, and refresh or paging then sends those values unchanged.
        /// </summary>
        private string _selectquaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// Set from the event argument in CallBackSearchCarAIAlarmMsg and copied into
        /// m_SelectDeviceCode there.
        /// </summary>
        public string QuaryDeviceCode { get; set; }

        // 查询告警日志的时间
        public string StartTime { get { return _quaryStartTime; } set { _quaryStartTime = value; this.OnPropertyChanged(() => this.StartTime); } }
        /// <summary>
        /// StartTime and EndTime hold only the date part (yyyy-MM-dd) chosen in the date pickers. A
        /// search appends StartLongTime or EndLongTime to them.
        /// </summary>
        public string EndTime { get { return _quaryEndTime; } set { _quaryEndTime = value; this.OnPropertyChanged(() => this.EndTime); } }

        // 告警事件   查询条件字段
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// 1-based page number sent as pageNo; every new search, refresh or device query resets it
        /// to 1.
        /// </summary>
        private int _pageIndex = 1;

        /// <summary>
        /// Cleared and refilled on the UI dispatcher each time a response arrives, so it only ever
        /// shows one page.
        /// </summary>
        public ObservableCollection<CarAlarmDetailModel> CarAlarmDetailModelList
        {
            get { return _carAlarmDetailModelList; }
            set 
            {
                _carAlarmDetailModelList = value;
                this.OnPropertyChanged(() => this.CarAlarmDetailModelList);
            }
        }

        /// <summary>
        /// Page count reported by the server. Zero means there is no result to page through, and
        /// NextPageExcute stops on it.
        /// </summary>
        private int _totalPage = 0;

        /// <summary>
        /// Display text of the form "共 N 条结果"; it is set to null while a new response is being
        /// processed.
        /// </summary>
        private string _totalCount = "";
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; this.OnPropertyChanged(() => this.PageIndex); }
        }
        public int TotalPage
        {
            get { return _totalPage; }
            set { _totalPage = value; this.OnPropertyChanged(() => this.TotalPage); }
        }
        public string TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; this.OnPropertyChanged(() => this.TotalCount); }
        }
        /// <summary>
        /// Sent as pageSize on every request.
        /// </summary>
        private int _pageSize = 10;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; this.OnPropertyChanged(() => this.PageSize); }
        }

        /// <summary>
        /// Label text shown with the page size; nothing here derives it from PageSize.
        /// </summary>
        private string _pageSizeText = "每页10条";
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; this.OnPropertyChanged(() => this.PageSizeText); }
        }
        /// <summary>
        /// 报警信息集合
        /// </summary>
        private ObservableCollection<CarAlarmDetailModel> _carAlarmDetailModelList =
            new ObservableCollection<CarAlarmDetailModel>();
        /// <summary>
        /// 当前查询时筛选类型
        /// </summary>
        private static int m_SelectType = 0;
        /// <summary>
        ///当前查询时选中节点的设备编号 
        /// </summary>
        private string m_SelectDeviceCode = string.Empty;
        /// <summary>
        /// 当前查询时节点类型：2设备组 3设备
        /// </summary>
        private int m_SelectTreeNodeType = 99;
        /// <summary>
        /// The fields above hold the last submitted query. m_SelectType is the type filter (0 means
        /// none; 1 or 2 is sent as type). m_SelectDeviceCode is a device code or group id.
        /// m_SelectTreeNodeType decides whether that id goes out as deviceCode or groupId.
        /// m_SelectType is static, so every instance of this view model shares it.
        /// </summary>
        public CommandBase SearchAlarmMsgDataCommand { get; set; }
        public CommandBase RefreshAlarmListCmd { get; set; }
        public CommandBase PrePageCommand { get; set; }
        public CommandBase NextPageCommand { get; set; }
        public CommandBase DateTimePopupCommand { get; set; }
        public CommandBase CarAlarmEventCtrl_LoadedCommand { get; set; }
        public CommandBase CarAlarmEventCtrl_UnloadedCommand { get; set; }


        private List<string> _typeList = new List<string>();
        public List<string> TypeList
        {
            get { return _typeList; }
            set
            {
                _typeList = value;
                this.OnPropertyChanged(() => this.TypeList);
            }
        }

        /// <summary>
        /// 筛选类型
        /// </summary>
        private int _typeIndex = 0;
        /// <summary>
        /// Index of the type combo box. SearchAlarmMsgDataExcute sends indexes 1 and 2 as type "1"
        /// and "2"; 0, or any other value, adds no type filter.
        /// </summary>
        public int TypeIndex
        {
            get { return _typeIndex; }
            set
            {
                _typeIndex = value;
                this.OnPropertyChanged(() => this.TypeIndex);
            }
        }

        /// <summary>
        /// 刷选开始时间
        /// </summary>
        private string _StartLongTime = "00:00:00";
        /// <summary>
        /// Time of day in "HH:mm:ss" form. ListBox_SelectionChanged rebuilds it from the three
        /// start parts below whenever any picker list changes.
        /// </summary>
        public string StartLongTime
        {
            get { return _StartLongTime; }
            set
            {
                _StartLongTime = value;
                this.OnPropertyChanged(() => this.StartLongTime);
            }
        }

        private string _StartLongTimeForHour = "00";
        /// <summary>
        /// The hour, minute and second parts are two-digit strings taken from the TimeName of the
        /// item picked in HourList, MinuteList or SecondList.
        /// </summary>
        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set
            {
                _StartLongTimeForHour = value;
                this.OnPropertyChanged(() => this.StartLongTimeForHour);
            }
        }
        private string _StartLongTimeForMinute = "00";
        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set
            {
                _StartLongTimeForMinute = value;
                this.OnPropertyChanged(() => this.StartLongTimeForMinute);
            }
        }
        private string _StartLongTimeForSecond = "00";
        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set
            {
                _StartLongTimeForSecond = value;
                this.OnPropertyChanged(() => this.StartLongTimeForSecond);
            }
        }

        /// <summary>
        /// 刷选结束时间
        /// </summary>
        private string _EndLongTime = "23:59:59";
        /// <summary>
        /// Defaults to 23:59:59 so that, with a start of 00:00:00, a single date covers the whole
        /// day.
        /// </summary>
        public string EndLongTime
        {
            get { return _EndLongTime; }
            set
            {
                _EndLongTime = value;
                this.OnPropertyChanged(() => this.EndLongTime);
            }
        }
        private string _EndLongTimeForHour = "23";
        /// <summary>
        /// End-time parts, combined into EndLongTime the same way as the start parts.
        /// </summary>
        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set
            {
                _EndLongTimeForHour = value;
                this.OnPropertyChanged(() => this.EndLongTimeForHour);
            }
        }
        private string _EndLongTimeForMinute = "59";
        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set
            {
                _EndLongTimeForMinute = value;
                this.OnPropertyChanged(() => this.EndLongTimeForMinute);
            }
        }
        private string _EndLongTimeForSecond = "59";
        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set
            {
                _EndLongTimeForSecond = value;
                this.OnPropertyChanged(() => this.EndLongTimeForSecond);
            }
        }

        /// <summary>
        /// 时
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        /// <summary>
        /// Filled by SetChooseDateTime with "00" to "23"; MinuteList and SecondList get "00" to
        /// "59".
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get { return _hourlist; }
            set
            {
                _hourlist = value;
                this.OnPropertyChanged(() => this.HourList);
            }
        }
        /// <summary>
        /// 分
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get { return _minutelist; }
            set
            {
                _minutelist = value;
                this.OnPropertyChanged(() => this.MinuteList);
            }
        }
        /// <summary>
        /// 秒
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();
        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get { return _secondlist; }
            set
            {
                _secondlist = value;
                this.OnPropertyChanged(() => this.SecondList);
            }
        }
        #endregion

        #region 构造函数...

        /// <summary>
        /// Builds the picker lists, then registers four EventMgr listeners that stay active until
        /// the WindowCloing event removes them.
        /// </summary>
        public CarAlarmEventVM()
        {
            CarAlarmDetailModelList = new ObservableCollection<CarAlarmDetailModel>();
            SearchAlarmMsgDataCommand = new CommandBase(SearchAlarmMsgDataExcute);
            RefreshAlarmListCmd = new CommandBase(RefreshAlarmListExcute);
            PrePageCommand = new CommandBase(PrePageExcute);
            NextPageCommand = new CommandBase(NextPageExcute);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute);
            CarAlarmEventCtrl_LoadedCommand = new CommandBase(CarAlarmEventCtrl_Loaded);


            SetChooseDateTime();
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(S_GetCarAlarmMsg._ID, OnGetAlarmMessageCallBack);
            EventMgr.AddListener(EventId.NotifySearchCarAIAlarmMsg, CallBackSearchCarAIAlarmMsg);
            EventMgr.AddListener(EventId.NotifySwitchCarAlarmMsg, ShowAlarmMessageCallBack);
        }

        /// <summary>
        /// Reads the shared CommonBase from the main window's view model, which needs the main
        /// window to be a RalleRel. If another car AI page is current, it leaves m_IsLoaded
        /// untouched.
        /// </summary>
        private void CarAlarmEventCtrl_Loaded(object obj)
        {
            MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
            if (MyBase?.CurrentCarAIPage != "CarAlarmEventCtrl")
            {
                return;
            }
            if (m_IsLoaded)
            {
                return;
            }
            m_IsLoaded = true;
        }

        /// <summary>
        /// Unregisters exactly the four handlers added in the constructor, so no further server
        /// replies or notifications reach this instance.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(S_GetCarAlarmMsg._ID, OnGetAlarmMessageCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifySearchCarAIAlarmMsg, CallBackSearchCarAIAlarmMsg);
            EventMgr.RemoveListener(EventId.NotifySwitchCarAlarmMsg, ShowAlarmMessageCallBack);
        }


        #endregion

        #region 告警查询数据请求...

        /// <summary>
        /// 查询告警数据请求
        /// </summary>
        /// <param name="obj"></param>
        private void SearchAlarmMsgDataExcute(object obj)
        {
            // Records the query-button click before any validation.
            TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_warningMessage_query");

            // Validation runs before PageIndex is reset, so a rejected time range leaves the
            // current page and list as they are.
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }
            // A new search always starts at the first page.
            PageIndex = 1;
            Dictionary<string, string> parame = new Dictionary<string, string>();
            // The start value is the picker date, a space, then StartLongTime; for example, the
            // date followed by " 00:00:00".
            parame.Add("startTime", StartTime + " " + StartLongTime);
            parame.Add("endTime", EndTime + " " + EndLongTime);
            parame.Add("pageSize", PageSize.ToString());
            parame.Add("pageNo", PageIndex.ToString());

            // The selection comes from the car AI device tree singleton. With no selection, the
            // method returns without clearing the list or sending anything.
            var selectItem = Views.LeftDevicesTreeViews.Vms.CarAIDevicesTreeVM.GetInstance()?.SelectItem;
            if (selectItem == null)
            {
                return;
            }
            string urlParam = selectItem?.id;

            // A device node sends its id as deviceCode; a node of type 2 sends it as groupId.
            if (!string.IsNullOrEmpty(urlParam) && (selectItem?.TreeNodeType == CameraItemVM.NodeType.Device))
            {
                m_SelectDeviceCode = urlParam;
                //设备
                parame.Add("deviceCode", urlParam);

            }
            else if (!string.IsNullOrEmpty(urlParam) && (selectItem?.TreeNodeType == 2))
            {
                //群组
                m_SelectDeviceCode = selectItem?.id;
                parame.Add("groupId", urlParam);
            }
            else if (selectItem?.TreeNodeType != 2 && selectItem?.TreeNodeType != CameraItemVM.NodeType.Device)
            {
                // Any other node type, or an empty id on a non-group node, clears the list on the
                // UI thread and forgets the selection, so a later refresh returns early.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    TotalPage = 0;
                    CarAlarmDetailModelList.Clear();
                }));
                m_SelectDeviceCode = null;
                return;
            }

            // Only the combo-box indexes 1 and 2 add a type parameter.
            switch (TypeIndex)
            {
                case 1:
                    parame.Add("type", "1");
                    break;
                case 2:
                    parame.Add("type", "2");
                    break;
                case 0:
                    break;
            }
            // Stores the query so RefreshAlarmListExcute, PrePageExcute and NextPageExcute can
            // rebuild it without reading the pickers again.
            m_SelectTreeNodeType = selectItem.TreeNodeType;
            m_SelectType = TypeIndex;

            SelectStartTime = StartTime + " " + StartLongTime;
            SelectEndTime = EndTime + " " + EndLongTime;

            // Shows the loading overlay; OnGetAlarmMessageCallBack hides it again.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            // The reply is delivered asynchronously to the listener registered under the same
            // S_GetCarAlarmMsg id.
            HttpMgr.SendPost(S_GetCarAlarmMsg._ID, S_GetCarAlarmMsg._URL, parame);
        }

        /// <summary>
        /// Handles NotifySearchCarAIAlarmMsg, whose argument is a device code. It queries that
        /// device with no time or type filter, and clears the stored times and type so later
        /// refresh and paging repeat the same unfiltered query.
        /// </summary>
        private void CallBackSearchCarAIAlarmMsg(object obj)
        {
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            SelectStartTime = "";
            SelectEndTime = "";
            m_SelectType = 0;

            PageIndex = 1;
            // The argument must not be null; its string form becomes the device code.
            QuaryDeviceCode = obj.ToString();
            m_SelectDeviceCode = QuaryDeviceCode;
            // Marks the stored id as a device, so refresh and paging send it as deviceCode.
            m_SelectTreeNodeType = CameraItemVM.NodeType.Device;
            Dictionary<string, string> parame = new Dictionary<string, string>();
            parame.Add("deviceCode", QuaryDeviceCode);
            parame.Add("pageSize", PageSize.ToString());
            parame.Add("pageNo", PageIndex.ToString());

            HttpMgr.SendPost(S_GetCarAlarmMsg._ID, S_GetCarAlarmMsg._URL, parame);
        }

        /// <summary>
        /// 解析报警数据
        /// </summary>
        /// <param name="pArg"></param>
        private void OnGetAlarmMessageCallBack(object pArg)
        {
            // A null reply returns before the loading overlay is turned off.
            if (pArg == null)
            {
                return;
            }
            // The list is emptied before the result code is checked, so an error reply also leaves
            // an empty list.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                TotalPage = 0;
                CarAlarmDetailModelList.Clear();
                TotalCount = null;
            }));

            S_GetCarAlarmMsg ret = pArg as S_GetCarAlarmMsg;

            // Code 0 means success. Any other code is passed to ShowNetMsg to be reported, and the
            // list stays empty.
            if (ret.code == 0)
            {
                //本次返回信息里,每个摄像头的报警信息列表

                if (ret.data != null && ret.data.Count > 0)
                {
                    // The whole page is built inside one dispatcher call, because the collection
                    // is bound to the view.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        TotalPage = ret.totalPage;
                        TotalCount = "共 " + ret.totalCount + " 条结果";
                        foreach (var item in ret.data)
                        {
                            // Inserts a space after the first two characters of the plate, so
                            // "AB1234" becomes "AB 1234"; a null or one-character plate is kept as
                            // is. Type 1 is labelled blacklist and flagged IsBlackType; any other
                            // type is labelled as a stranger vehicle. The time is converted by
                            // DateTimeHelper and reformatted, and both images start as the skin's
                            // car icon.
                            var car = new CarAlarmDetailModel
                            {
                                msgId = item.msgId,
                                CarNumber = item.carNum != null && item.carNum.Length >= 2 ? item.carNum.Insert(2, " ") : item.carNum,
                                DeviceName = item.deviceName,
                                DeviceCode = item.deviceCode,
                                AlarmTime = DrareTra.Helpers.DateTimeHelper.ConvertStringToDateTime(item.time).ToString("yyyy-MM-dd HH:mm:ss"),
                                Type = item.type == 1 ? "黑名单" : "陌生车辆",
                                IsBlackType = item.type == 1,
                                CarImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png")),
                                BgImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"))
                            };
                            // The row is added before its image loads, so it shows the placeholder
                            // icon until the download finishes.
                            CarAlarmDetailModelList.Add(car);

                            try
                            {// 获取告警信息图标
                                // Downloads the image bytes on a thread-pool task; any exception
                                // from the download becomes a null result.
                                System.Threading.Tasks.Task<byte[]> imageTask = Task.Run(() =>
                                {
                                    try
                                    {
                                        return HttpMgr.GetImageFromResponse(item.carImageUrl);
                                    }
                                    catch
                                    {
                                        return null;
                                    }
                                });
                                // Runs once the download finishes. A null result keeps the
                                // placeholder. The bytes are wrapped in a MemoryStream and the
                                // frame is created inside Dispatcher.Invoke, so the image object
                                // belongs to the UI thread.
                                imageTask.GetAwaiter().OnCompleted(() =>
                                {
                                    if (imageTask.Result != null)
                                    {
                                        System.IO.MemoryStream ms = new System.IO.MemoryStream(imageTask.Result);
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            car.CarImageUrl = BitmapFrame.Create(ms);
                                        }));
                                    }
                                });
                            }
                            catch (Exception ce)
                            {
                                // This catch covers only errors raised while starting the task and
                                // attaching the continuation; errors inside the continuation don't
                                // reach it.
                                LogHelper.WriteLog("msgId：" + item.msgId + "获取告警事件列表图标发生异常：" + ce.ToString());
                            }
                        }
                    }));
                }
            }
            else
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(pArg);
            }
            // Hides the loading overlay after both success and error replies.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// Resends the stored query from page 1. It does nothing when no device or group has been
        /// stored, whether because no search has run or because the last selection was cleared.
        /// </summary>
        private void RefreshAlarmListExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "110000", "", "pc_CarAlarmList_RefreshBtn");
            if (string.IsNullOrEmpty(m_SelectDeviceCode))
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);


            PageIndex = 1;
            Dictionary<string, string> parame = new Dictionary<string, string>();

            // The stored node type decides the key: a device sends deviceCode, anything else sends
            // groupId.
            if (m_SelectTreeNodeType == CameraItemVM.NodeType.Device)
            {
                parame.Add("deviceCode", m_SelectDeviceCode);
            }
            else
            {
                parame.Add("groupId", m_SelectDeviceCode);
            }
            switch (m_SelectType)
            {
                case 1:
                    parame.Add("type", "1");
                    break;
                case 2:
                    parame.Add("type", "2");
                    break;
                case 0:
                    break;
            }
            // Uses the times from the last search, not the current picker values, so picker edits
            // only take effect after the next search.
            parame.Add("startTime", SelectStartTime);
            parame.Add("endTime", SelectEndTime);
            parame.Add("pageSize", PageSize.ToString());
            parame.Add("pageNo", PageIndex.ToString());
            HttpMgr.SendPost(S_GetCarAlarmMsg._ID, S_GetCarAlarmMsg._URL, parame);
        }

        /// <summary>
        /// Stops at page 1. Otherwise it decrements PageIndex before building the request, so
        /// pageNo carries the new page.
        /// </summary>
        private void PrePageExcute(object obj)
        {
            if (PageIndex <= 1)
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            PageIndex--;

            Dictionary<string, string> parame = new Dictionary<string, string>();

            if (m_SelectTreeNodeType == CameraItemVM.NodeType.Device)
            {
                parame.Add("deviceCode", m_SelectDeviceCode);
            }
            else
            {
                parame.Add("groupId", m_SelectDeviceCode);
            }
            switch (m_SelectType)
            {
                case 1:
                    parame.Add("type", "1");
                    break;
                case 2:
                    parame.Add("type", "2");
                    break;
                case 0:
                    break;
            }
            parame.Add("startTime", SelectStartTime);
            parame.Add("endTime", SelectEndTime);
            parame.Add("pageSize", PageSize.ToString());
            parame.Add("pageNo", PageIndex.ToString());
            HttpMgr.SendPost(S_GetCarAlarmMsg._ID, S_GetCarAlarmMsg._URL, parame);
        }

        /// <summary>
        /// Stops when the current page equals TotalPage or when there are no results. For example,
        /// with TotalPage 3 and PageIndex 2 it sends pageNo 3; on page 3 it returns.
        /// </summary>
        private void NextPageExcute(object obj)
        {
            if (PageIndex == TotalPage || TotalPage == 0)
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            PageIndex++;

            Dictionary<string, string> parame = new Dictionary<string, string>();

            if (m_SelectTreeNodeType == CameraItemVM.NodeType.Device)
            {
                parame.Add("deviceCode", m_SelectDeviceCode);
            }
            else
            {
                parame.Add("groupId", m_SelectDeviceCode);
            }
            switch (m_SelectType)
            {
                case 1:
                    parame.Add("type", "1");
                    break;
                case 2:
                    parame.Add("type", "2");
                    break;
                case 0:
                    break;
            }
            parame.Add("startTime", SelectStartTime);
            parame.Add("endTime", SelectEndTime);
            parame.Add("pageSize", PageSize.ToString());
            parame.Add("pageNo", PageIndex.ToString());
            HttpMgr.SendPost(S_GetCarAlarmMsg._ID, S_GetCarAlarmMsg._URL, parame);
        }

        /// <summary>
        /// 显示日历
        /// </summary>
        /// <param name="obj"></param>
        private void DateTimePopupExcute(object obj)
        {
            // Opens the calendar popup passed as the command parameter; any other parameter is
            // ignored.
            Popup popup = obj as Popup;
            if (popup != null)
                popup.IsOpen = true;
        }

        private void BindPageData(List<CyveNo.ViewModels.MsgItemVM> result)
        {

        }

        #region 更改搜索条件

        /// <summary>
        /// Tells the pickers apart by control name: "dpStartTime" sets StartTime, and any other
        /// picker sets EndTime. A cleared selection changes nothing.
        /// </summary>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                DatePicker datePicter = sender as DatePicker;

                if (datePicter.SelectedDate == null)
                {
                    return;
                }
                if (datePicter.Name == "dpStartTime")
                {
                    StartTime = Convert.ToDateTime(datePicter.SelectedDate).ToString("yyyy-MM-dd");
                }
                else
                {
                    EndTime = Convert.ToDateTime(datePicter.SelectedDate).ToString("yyyy-MM-dd");
                }
            }
        }

        /// <summary>
        /// Maps each picker list by name to one time part, then rebuilds both time strings. For
        /// example, choosing "08" in startHour while the minute and second are "00" gives
        /// "08:00:00". An unknown name still rebuilds the strings from the unchanged parts. The
        /// selected item must be a ChooseDateTimeModel.
        /// </summary>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listbox = sender as ListBox;
            switch (listbox.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startSecond":
                    StartLongTimeForSecond = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    EndLongTimeForSecond = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                default:
                    break;
            }
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }

        public void TypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            // SelectedIndex is -1 when nothing is selected; the query switches then add no type
            // filter.
            TypeIndex = comboBox.SelectedIndex;
        }

        #endregion

        /// <summary>
        /// 设置日期默认值
        /// </summary>
        private void SetChooseDateTime()
        {
            // Zero-pads single-digit values, so 7 becomes "07" and 12 stays "12". The same loop
            // shape fills the minute and second lists.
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
        /// 判断时间的合法性
        /// </summary>
        /// <returns></returns>
        private bool JudgeDateTimeIn24Hour()
        {
            // Convert.ToDateTime parses the combined date and time strings; a string it cannot
            // parse throws a FormatException.
            DateTime dtMin = Convert.ToDateTime(this.StartTime + " " + this.StartLongTime);
            DateTime dtMax = Convert.ToDateTime(this.EndTime + " " + this.EndLongTime);
            if (dtMin > dtMax)
            {
                MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            // 7 × 86400 = 604800 seconds, and a span of exactly that length is rejected. For
            // example, day D 00:00:00 to day D+6 23:59:59 is 604799 seconds and passes, while D
            // 00:00:00 to D+7 00:00:00 fails.
            if (dtMax.Subtract(dtMin).TotalSeconds >= 7 * 86400)
            {
                MessageBox_Ext.Show("开始时间与结束时间之间不能大于7天");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles NotifySwitchCarAlarmMsg. It moves the main window to the AI centre workspace
        /// unless the current page is MoreAppCtrl, asks for car tab 2 if it isn't already selected,
        /// and returns to the plate-control menu. It then resets the filters to all types for
        /// today's full day and calls the refresh.
        /// </summary>
        public void ShowAlarmMessageCallBack(object obj)
        {
            CyveNo.ViewModels.CommonBase commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
            if (commonBase.CurrentPage != "MoreAppCtrl")
            {
                commonBase.SelectedTab = (int)CyveNo.ViewModels.CommonBase.EWorkSpaceTab.AICenterWorkSpace;
            }
            if (commonBase.SelectedCarAITab != 2)
            {
                EventMgr.TriggerEvent(EventId.NotifySwitchCarDBMsg, 2);
            }
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "车牌布控");
            m_SelectDeviceCode = null;
            TypeIndex = 0;
            StartTime = Convert.ToDateTime(DateTime.Now).ToString("yyyy-MM-dd");
            EndTime = Convert.ToDateTime(DateTime.Now).ToString("yyyy-MM-dd");
            // Only the combined time strings are reset here; the hour, minute and second parts
            // keep their earlier values until a picker list changes.
            StartLongTime = "00:00:00";
            EndLongTime = "23:59:59";
            m_SelectType = TypeIndex;
            SelectStartTime = StartTime + " " + StartLongTime;
            SelectEndTime = EndTime + " " + EndLongTime;
            RefreshAlarmListExcute(null);
        }

        /// <summary>
        /// 刷新树节点事件
        /// </summary>
        /// <param name="obj"></param>
        public void RefreshOpenNode(object obj)
        {
            // Reruns the stored query from page 1, with the same early return when no device or
            // group is stored.
            RefreshAlarmListExcute(null);
        }
        #endregion
    }
}
