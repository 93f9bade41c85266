/*
 * Drives the face-capture alarm list: it builds time-range queries for the selected device, posts
 * them through HttpMgr and fills an observable list from the replies. Commands set the selected
 * device code and name, and run a fresh search, a refresh or a load-more request; each request
 * records a search type that the reply handler uses to decide whether to clear the list or append
 * to it. The reply handler adds items with placeholder pictures, downloads the face and background
 * pictures on background tasks, and then re-sorts the list newest first. Date pickers and hour,
 * minute and second list boxes set the query bounds. The three listeners registered in the
 * constructor are removed when the window-closing event fires.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using CyveNo.Event;
using CyveNo.ViewModels;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Views.FaceCaptureViews.VM
{
    public class FaceCaptureAlarmEventVM : ViewModelBase
    {
        #region Properties
        #region Event Fields
        private bool m_IsLoaded = false;
        /// <summary>
        /// Set from the total field of each successful reply that carries rows.
        /// </summary>
        private int _totalCount = 0; // 数据总数

        /// <summary>
        /// Paging cursor. It is cleared before a fresh search or a refresh, set from each reply's
        /// sortArr, and sent back by SearchMoreExcute so the server can continue after the page
        /// already shown.
        /// </summary>
        private string _sortArr = string.Empty; // 排序标记
        private int _totalPage = 1;
        private string _quaryDeviceCode = string.Empty;
        /// <summary>
        /// Set in the reply handler by comparing the list count, taken before the new page is
        /// added, with the server total.
        /// </summary>
        public bool NoMoreData = false;

        /// <summary>
        /// Used only by the last-24-hours query that the search notification event triggers.
        /// </summary>
        private const string timeFormat = "yyyy-MM-dd HH:mm:ss"; // 时间格式

        /// <summary>
        /// Date parts of the query range as yyyy-MM-dd, both starting at today. When a request is
        /// built, each is joined with a space to the matching time-of-day string.
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// Sent as the size parameter of every request; the constructor sets it to 40 again.
        /// </summary>
        private int _pageSize = 40;
        private ObservableCollection<FaceCaptureAlarmDetailModel> _faceCaptureAlarmDetailModelList = new ObservableCollection<FaceCaptureAlarmDetailModel>();
       
        /// <summary>
        /// Full time-of-day bounds as HH:mm:ss, rebuilt from the hour, minute and second parts
        /// whenever a time list box selection changes. The defaults cover the whole day.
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
        /// Choice lists for the time pickers, filled once by SetChooseDateTime with two-digit
        /// values.
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();

        #endregion Event Fields

        #region Event Property

        public string StartTime
        {
            get
            {
                return _quaryStartTime;
            }
            set
            {
                _quaryStartTime = value;
                OnPropertyChanged(() => StartTime);
            }
        }
        public string EndTime
        {
            get
            {
                return _quaryEndTime;
            }
            set
            {
                _quaryEndTime = value;
                OnPropertyChanged(() => EndTime);
            }
        }
        public ObservableCollection<FaceCaptureAlarmDetailModel> FaceCaptureAlarmDetailModelList
        {
            get
            {
                return _faceCaptureAlarmDetailModelList;
            }
            set
            {
                _faceCaptureAlarmDetailModelList = value;
                OnPropertyChanged(() => FaceCaptureAlarmDetailModelList);
            }
        }
        public int TotalPage
        {
            get
            {
                return _totalPage;
            }
            set
            {
                _totalPage = value;
                OnPropertyChanged(() => TotalPage);
            }
        }
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }
        public int TotalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
                OnPropertyChanged(() => TotalCount);
            }
        }
        public string SortArr
        {
            get
            {
                return _sortArr;
            }
            set
            {
                _sortArr = value;
                OnPropertyChanged(() => SortArr);
            }
        }
        public string QuaryDeviceCode
        {
            get
            {
                return _quaryDeviceCode;
            }
            set
            {
                _quaryDeviceCode = value;
                OnPropertyChanged(() => QuaryDeviceCode);
            }
        }

        public string StartLongTime
        {
            get
            {
                return _StartLongTime;
            }
            set
            {
                _StartLongTime = value;
                OnPropertyChanged(() => StartLongTime);
            }
        }
        public string StartLongTimeForHour
        {
            get
            {
                return _StartLongTimeForHour;
            }
            set
            {
                _StartLongTimeForHour = value;
                OnPropertyChanged(() => StartLongTimeForHour);
            }
        }
        public string StartLongTimeForMinute
        {
            get
            {
                return _StartLongTimeForMinute;
            }
            set
            {
                _StartLongTimeForMinute = value;
                OnPropertyChanged(() => StartLongTimeForMinute);
            }
        }
        public string StartLongTimeForSecond
        {
            get
            {
                return _StartLongTimeForSecond;
            }
            set
            {
                _StartLongTimeForSecond = value;
                OnPropertyChanged(() => StartLongTimeForSecond);
            }
        }
        public string EndLongTime
        {
            get
            {
                return _EndLongTime;
            }
            set
            {
                _EndLongTime = value;
                OnPropertyChanged(() => EndLongTime);
            }
        }
        public string EndLongTimeForHour
        {
            get
            {
                return _EndLongTimeForHour;
            }
            set
            {
                _EndLongTimeForHour = value;
                OnPropertyChanged(() => EndLongTimeForHour);
            }
        }
        public string EndLongTimeForMinute
        {
            get
            {
                return _EndLongTimeForMinute;
            }
            set
            {
                _EndLongTimeForMinute = value;
                OnPropertyChanged(() => EndLongTimeForMinute);
            }
        }
        public string EndLongTimeForSecond
        {
            get
            {
                return _EndLongTimeForSecond;
            }
            set
            {
                _EndLongTimeForSecond = value;
                OnPropertyChanged(() => EndLongTimeForSecond);
            }
        }
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get
            {
                return _hourlist;
            }
            set
            {
                _hourlist = value;
                OnPropertyChanged(() => HourList);
            }
        }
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
        #endregion Event Property

        #region Command Property
        /// <summary>
        /// Each command is wired in the constructor to the matching Excute method.
        /// </summary>
        public CommandBase SearchAlarmMsgDataCommand { get; set; }
        public CommandBase RefreshAlarmListCmd { get; set; }
        public CommandBase SearchMoreCmd { get; set; }
        public CommandBase SelectedNodeChangedCmd { get; set; }
        public CommandBase SelectedNodeChangedSetDeviceNameCmd { get; set; }
        public CommandBase DateTimePopupCommand { get; set; }
        #endregion Command Property

        #endregion Properties

        #region Fields
        public bool IsVisible = true;
        private string curLastCreateTime = string.Empty; // 当前页最后一條數據創建時間
        private string curLastImageId = string.Empty; // 当前页最后一條數據圖片ID
        /// <summary>
        /// Records which request was sent last: 0 for the notification search, 1 for refresh, 2 for
        /// search and 3 for load more. It is passed to SendPost with each request.
        /// </summary>
        private int m_SearchType = -1;
        /// <summary>
        /// Set by the tree-node commands. Every request needs a non-empty code, and a reply whose
        /// device name is empty is dropped.
        /// </summary>
        private string m_SelectDeviceCode = string.Empty;
        private string m_SelectDeviceName = string.Empty;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Wires the commands, fills the time lists and registers three event listeners. The
        /// listeners stay attached until WindowCloing runs.
        /// </summary>
        public FaceCaptureAlarmEventVM()
        {
            PageSize = 40;
            FaceCaptureAlarmDetailModelList = new ObservableCollection<FaceCaptureAlarmDetailModel>();
            SearchAlarmMsgDataCommand = new CommandBase(SearchAlarmMsgDataExcute);
            SelectedNodeChangedCmd = new CommandBase(SelectedNodeChangedExcute);
            SelectedNodeChangedSetDeviceNameCmd = new CommandBase(SelectedNodeChangedSetDeviceNameExcute);
            RefreshAlarmListCmd = new CommandBase(RefreshAlarmListExcute);
            SearchMoreCmd = new CommandBase(SearchMoreExcute);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute);

            // Fills the 24 hour choices, the 60 minute choices and the 60 second choices.
            SetChooseDateTime();

            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            // Replies are handled here; this is the same ID that every request passes to SendPost.
            EventMgr.AddListener(S_GetFaceCapture._ID, OnGetAlarmMessageCallBack);  // 接收报警消息
            EventMgr.AddListener(EventId.NotifySearchFaceAIAlarmMsg, SearchFaceCaptureAlarmMsgCallBack);
        }
        /// <summary>
        /// Unregisters all three listeners, including this one, so replies and search notifications
        /// no longer reach this instance.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(S_GetFaceCapture._ID, OnGetAlarmMessageCallBack);  // 接收报警消息
            EventMgr.RemoveListener(EventId.NotifySearchFaceAIAlarmMsg, SearchFaceCaptureAlarmMsgCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }
        #endregion Constructors

        #region Methods

        #region Http Request Methods
        /// <summary>
        /// 检索人脸抓拍数据
        /// </summary>
        private void SearchAlarmMsgDataExcute(object obj = null)
        {
            // Stops when the range is reversed or spans three days or more; the check shows its
            // own message.
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }
            // Without a selected device nothing is sent and the list stays as it is.
            if (string.IsNullOrEmpty(m_SelectDeviceCode))
            {
                return;
            }
            Dictionary<string, string> reqPramData = new Dictionary<string, string>();
            // A new search starts from the first page, so the cursor is cleared and sent empty.
            SortArr = string.Empty;
            reqPramData.Add("deviceCode", m_SelectDeviceCode);
            reqPramData.Add("type", "1");
            reqPramData.Add("startTime",StartTime + " " + StartLongTime);
            reqPramData.Add("endTime", EndTime + " " + EndLongTime);
            reqPramData.Add("size", PageSize.ToString());
            reqPramData.Add("sortArr", SortArr);
            m_SearchType = 2;
            // Shows the loading indicator. OnGetAlarmMessageCallBack hides it again as its first
            // step, before any check.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            // The device name, view index 1 and the search type are passed with the request. The
            // reply handler checks for a name, a view index of 1 and a search type in its
            // arguments.
            HttpMgr.SendPost(S_GetFaceCapture._ID, S_GetFaceCapture._URL, reqPramData, m_SelectDeviceName, 1,m_SearchType);
        }
        /// <summary>
        /// Sends the same query as SearchAlarmMsgDataExcute but skips the range check and leaves
        /// out the sortArr key. Its reply clears the list and refills it.
        /// </summary>
        private void RefreshAlarmListExcute(object obj = null)
        {
            if (string.IsNullOrEmpty(m_SelectDeviceCode))
            {
                return;
            }
            Dictionary<string, string> reqPramData = new Dictionary<string, string>();
            SortArr = string.Empty;
            reqPramData.Add("deviceCode", m_SelectDeviceCode);
            reqPramData.Add("type", "1");
            reqPramData.Add("startTime", StartTime + " " + StartLongTime);
            reqPramData.Add("endTime", EndTime + " " + EndLongTime);
            reqPramData.Add("size", PageSize.ToString());
            m_SearchType = 1;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetFaceCapture._ID, S_GetFaceCapture._URL, reqPramData, m_SelectDeviceName, 1,m_SearchType);
        }

        /// <summary>
        /// Requests the next page. The cursor is kept and sent as sortArr, and search type 3 tells
        /// the reply handler to append rather than clear.
        /// </summary>
        private void SearchMoreExcute(object obj = null)
        {
            if (string.IsNullOrEmpty(m_SelectDeviceCode))
            {
                return;
            }
            Dictionary<string, string> reqPramData = new Dictionary<string, string>();
            reqPramData.Add("deviceCode", m_SelectDeviceCode);
            reqPramData.Add("startTime", StartTime + " " + StartLongTime);
            reqPramData.Add("endTime", EndTime + " " + EndLongTime);
            reqPramData.Add("size", PageSize.ToString());
            reqPramData.Add("type", "1");
            reqPramData.Add("sortArr", SortArr);
            m_SearchType = 3;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetFaceCapture._ID, S_GetFaceCapture._URL, reqPramData, m_SelectDeviceName, 1,m_SearchType);
        }

        /// <summary>
        /// The parameter is read as a string. Any other type leaves the code null, which blocks
        /// every request until a string arrives.
        /// </summary>
        private void SelectedNodeChangedExcute(object obj)
        {
            m_SelectDeviceCode = obj as string;
        }

        private void SelectedNodeChangedSetDeviceNameExcute(object obj)
        {
            m_SelectDeviceName = obj as string;
        }
        /// <summary>
        /// Handles the NotifySearchFaceAIAlarmMsg event. It stores the given device code and
        /// queries the last 24 hours up to now, ignoring the date and time pickers. Example: fired
        /// at 10:15:00, it asks for 10:15:00 on the previous day through 10:15:00 today.
        /// </summary>
        public void SearchFaceCaptureAlarmMsgCallBack(object obj)
        {
            m_SelectDeviceCode = obj as string;
            if (string.IsNullOrEmpty(m_SelectDeviceCode))
            {
                return;
            }
            Dictionary<string, string> reqPramData = new Dictionary<string, string>();
            SortArr = string.Empty;
            reqPramData.Add("deviceCode", m_SelectDeviceCode);
            reqPramData.Add("type", "1");
            reqPramData.Add("startTime", DateTime.Now.AddDays(-1).ToString(timeFormat));
            reqPramData.Add("endTime", DateTime.Now.ToString(timeFormat));
            reqPramData.Add("size", PageSize.ToString());
            reqPramData.Add("sortArr", SortArr);
            m_SearchType = 0;
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetFaceCapture._ID, S_GetFaceCapture._URL, reqPramData, m_SelectDeviceName, 1,m_SearchType);
        }

        /// <summary>
        /// Expects an object array whose first four elements are the parsed reply, the device name,
        /// a view index and the search type.
        /// </summary>
        private void OnGetAlarmMessageCallBack(object pArg)
        {
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            if (pArg == null)
            {
                return;
            }
            object[] objArgs = pArg as object[];
            // A non-array argument, or one with fewer than four elements, is ignored.
            if (objArgs != null && objArgs.Count() >= 4)
            {
                S_GetFaceCapture S_GetFaceCapture = objArgs[0] as S_GetFaceCapture;
                string objDeviceName = objArgs[1] as string;
                int viewIndex = Convert.ToInt32(objArgs[2]);
                int searchtype = Convert.ToInt32(objArgs[3]);
                // Replies for another view index, replies without a device name and replies that
                // are not an S_GetFaceCapture are dropped; every request here passes view index 1.
                if (S_GetFaceCapture == null||string.IsNullOrEmpty(objDeviceName)|| viewIndex != 1)
                {
                    return;
                }
                // Only a load-more reply (type 3) keeps the existing items. Every other type
                // clears the list, even if the reply then carries an error code or no rows.
                if (searchtype != 3)
                {
                    FaceCaptureAlarmDetailModelList.Clear();
                }
                // Code 0 means success. Any other code is shown to the user through ShowNetMsg.
                if (S_GetFaceCapture.code == 0)
                {
                    // A successful reply with num 0 leaves the list empty (or unchanged for load
                    // more) and does not change TotalCount.
                    if (S_GetFaceCapture.num > 0)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"加载人脸抓拍消息数据", () =>
                        {
                            TotalCount = S_GetFaceCapture.total;

                            // Computed from the count before this page's rows are added. Example:
                            // with a total of 100 and 40 rows already shown, NoMoreData is false;
                            // once the count has reached 100, the next reply sets it true.
                            NoMoreData = (FaceCaptureAlarmDetailModelList.Count < TotalCount) ? false : true;
                            for (int i = 0; i < S_GetFaceCapture.body.Count; i++)
                            {
                                PicInfo bgItem = S_GetFaceCapture.body[i];
                                // Only the first sub item is read; it supplies the object ID and
                                // the face picture URL.
                                MsgInfo imgItem = bgItem.SubItems[0];

                                // Created with the placeholder icon for both pictures so the row
                                // appears at once. The real pictures replace them when their
                                // downloads finish.
                                FaceCaptureAlarmDetailModel faceCaptureAlarmDetailModel = new FaceCaptureAlarmDetailModel()
                                {
                                    DeviceName = objDeviceName,
                                    DeviceCode = S_GetFaceCapture.deviceCode,
                                    CaptureTime = bgItem.captureTime.ToString("yyyyMMdd HH:mm:ss"),
                                    CatchPatImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-User-normal.png")),
                                    BgImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-User-normal.png")),
                                    ObjectID = imgItem.ObjectID,
                                };
                                FaceCaptureAlarmDetailModelList.Add(faceCaptureAlarmDetailModel);
                                try
                                {
                                    // The download runs on a worker task. Any exception is turned
                                    // into null, which leaves the placeholder in place.
                                    Task<byte[]> task = Task.Run(() =>
                                    {
                                        try
                                        {
                                            return HttpMgr.GetImageFromResponse(imgItem.ObjectUrl);
                                        }
                                        catch
                                        {
                                            return null;
                                        }
                                    });
                                    // When the download finishes, non-null bytes are wrapped in a
                                    // stream and decoded into the face image through the UI
                                    // helper. The new value replaces the placeholder through the
                                    // property setter.
                                    task.GetAwaiter().OnCompleted(() =>
                                    {
                                        if (task.Result != null)
                                        {
                                            MemoryStream ms = new MemoryStream(task.Result);
                                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"设置人脸抓拍人脸图片", () =>
                                            {
                                                faceCaptureAlarmDetailModel.CatchPatImageUrl = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                            });
                                        }
                                    });
                                    // Same pattern for the background picture, downloaded from the
                                    // capture picture URL of the record.
                                    Task<byte[]> taskimageUrl = Task.Run(() =>
                                    {
                                        try
                                        {
                                            return HttpMgr.GetImageFromResponse(bgItem.capturePictureUrl);
                                        }
                                        catch
                                        {
                                            return null;
                                        }
                                    });
                                    taskimageUrl.GetAwaiter().OnCompleted(() =>
                                    {
                                        if (taskimageUrl.Result != null)
                                        {
                                            MemoryStream ms = new MemoryStream(taskimageUrl.Result);
                                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"设置人脸抓拍背景图片", () =>
                                            {
                                                faceCaptureAlarmDetailModel.BgImageUrl = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                            });
                                        }
                                    });

                                    // Overwritten with the reply's sortArr on each row, so after
                                    // the loop it holds that reply's cursor for the next load-more
                                    // request.
                                    SortArr = S_GetFaceCapture.sortArr;
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WriteLog($"获取人脸抓拍数据发生异常：{ex.ToString()}", LogType.Error, "", "");
                                }
                            }
                            // Queued after all rows are added, so the newest captures end up
                            // first.
                            SortFaceCaptureAlarmDetailModelList();
                        });
                    }
                }
                else
                {
                    NetDataCommon.ShowNetMsg(objArgs[0]);
                }
            }          
        }
        /// <summary>
        /// Opens the Popup passed as the command parameter; any other parameter is ignored.
        /// </summary>
        private void DateTimePopupExcute(object obj)
        {
            Popup popup = obj as Popup;
            if (popup != null)
            {
                popup.IsOpen = true;
            }
        }
        #endregion Http Request Methods


        #region DataGrid Event Methods
        /// <summary>
        /// Writes the picked date as yyyy-MM-dd into StartTime when the sender is named
        /// dpStartTime, and into EndTime for any other picker. A cleared selection changes nothing.
        /// </summary>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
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
        /// <summary>
        /// Updates one time part, chosen by the list box name, and then rebuilds both full bounds.
        /// Example: startHour 08, startMinute 30 and startSecond 00 give a StartLongTime of
        /// 08:30:00.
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
        /// <summary>
        /// Values below 10 get a leading zero, so 5 becomes 05 and 12 stays 12. The joined parts
        /// then match the HH:mm:ss form.
        /// </summary>
        private void SetChooseDateTime()
        {
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel chooseDateTimeModel = new ChooseDateTimeModel();
                if (i.ToString().Length<2)
                {
                    chooseDateTimeModel.TimeName = "0" + i.ToString();
                }
                else
                {
                    chooseDateTimeModel.TimeName = i.ToString();
                }
                HourList.Add(chooseDateTimeModel);
            }
            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel chooseDateTimeModel = new ChooseDateTimeModel();
                if (i.ToString().Length<2)
                {
                    chooseDateTimeModel.TimeName = "0" + i.ToString();
                }
                else
                {
                    chooseDateTimeModel.TimeName = i.ToString();
                }
                MinuteList.Add(chooseDateTimeModel);
            }
            SecondList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel chooseDateTimeModel = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    chooseDateTimeModel.TimeName = "0" + i.ToString();
                }
                else
                {
                    chooseDateTimeModel.TimeName = i.ToString();
                }
                SecondList.Add(chooseDateTimeModel);
            }
        }
        #endregion DataGrid Event Methods
        /// <summary>
        /// Sorts by the CaptureTime string, newest first. A new collection replaces the old one, so
        /// the property setter raises a change and bindings pick up the new list. The same item
        /// objects move across, so pending picture downloads still update rows that are shown.
        /// </summary>
        private void SortFaceCaptureAlarmDetailModelList()
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"人脸抓拍消息数据排序中", () =>
            {
                ObservableCollection<FaceCaptureAlarmDetailModel> faceCaptureAlarmDetailModels = new ObservableCollection<FaceCaptureAlarmDetailModel>();
                var faceCaptureAlarmDetailModelss = FaceCaptureAlarmDetailModelList.OrderByDescending(n => n.CaptureTime).ToList();
                foreach (var item in faceCaptureAlarmDetailModelss)
                {
                    faceCaptureAlarmDetailModels.Add(item);
                }
                FaceCaptureAlarmDetailModelList.Clear();
                FaceCaptureAlarmDetailModelList = faceCaptureAlarmDetailModels;
            });
        }

        /// <summary>
        /// Shows a message and returns false when the start is after the end, or when the span
        /// reaches 259200 seconds (72 hours). Example: 00:00:00 on one day to 00:00:00 three days
        /// later is exactly 259200 seconds and is rejected; one second less passes.
        /// </summary>
        private bool JudgeDateTimeIn24Hour()
        {
            // Convert.ToDateTime throws a FormatException if the combined text cannot be parsed.
            DateTime startTime = Convert.ToDateTime(StartTime + " " + StartLongTime);
            DateTime endTime = Convert.ToDateTime(EndTime + " " + EndLongTime);
            if (startTime > endTime)
            {
                MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            if (endTime.Subtract(startTime).TotalSeconds >= 259200)
            {
                MessageBox_Ext.Show("开始时间与结束时间之间不能大于3天");
                return false;
            }
            return true;
        }
        #endregion Methods
    }
}
