/*
 * Drives the car capture search page: it checks the plate text and time range, posts an
 * S_GetPictureList request through HttpMgr and turns the reply into CarSearchDetailModel rows.
 * Requests carry the tag "search" for a new query or "scroll" for a further page. The reply comes
 * back through EventMgr to OnGetSearchMessageCallBack, which clears the list for "search" and
 * appends for "scroll". A search records its filter in SelectStartTime, SelectEndTime and two
 * static fields. Scroll requests reuse that filter together with the SortArr cursor from the last
 * reply. The hour, minute and second pickers and the DatePickers update string parts that are
 * joined into the times sent with each request.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Threading.Tasks;
using DrareTra.Helpers;
using System.Windows.Controls.Primitives;
using DrareTra.Net;
using CyveNo.ViewModels;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.VM;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.Views.LeftDevicesTreeViews.Vms;
using System.IO;

namespace CyveNo.Views.CarSearch.VM
{
    /// <summary>
    /// 视图模型CarSearchVM
    /// </summary>
    public class CarSearchVM : ViewModelBase
    {
        /// <summary>
        /// The view passed to the constructor. Its carNumber text box and its lstFileManager list
        /// are read directly, not through bindings.
        /// </summary>
        CarSearchCtrl carSearchCtrl;
        private ListBox lstFileManager;
        /// <summary>
        /// Within this class it is read and set only by CarSearchEventCtrl_Loaded, so the method
        /// body past the page check runs only once.
        /// </summary>
        private bool m_IsLoaded;

        #region 构造体、字段

        /// <summary>
        /// 视图模型CarSearchVM
        /// </summary>
        /// <param name="obj"></param>
        public CarSearchVM(object obj) {
            // obj must be a CarSearchCtrl. Any other value leaves carSearchCtrl null, and the next
            // line throws.
            carSearchCtrl = obj as CarSearchCtrl;
            lstFileManager = carSearchCtrl.lstFileManager;
            PageIndex = 1;
            CarSearchDetailModelList = new ObservableCollection<CarSearchDetailModel>();
            SearchCarMsgDataCommand = new CommandBase(SearchCarMsgDataExcute);
            DateTimePopupCommand = new CommandBase(DateTimePopupExcute);
            CarSearchEventCtrl_LoadedCommand = new CommandBase(CarSearchEventCtrl_Loaded);

            // Fills the picker lists before the view binds to them, giving 24 hour entries and 60
            // each for minutes and seconds.
            SetChooseDateTime();

            // Each of these four listeners has a matching RemoveListener in WindowCloing, so
            // adding or dropping one here must also be done there.
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(S_GetPictureList._ID, OnGetSearchMessageCallBack);
            EventMgr.AddListener(EventId.NotifyCarSearchScroll, SearchCarMsgDataScrollExcute);
            EventMgr.AddListener(EventId.NotifyCarSearchToShowDevice, CarSearchToShowDeviceExcute);
        }

        /// <summary>
        /// 控件加载完成时被调用
        /// </summary>
        /// <param name="obj"></param>
        private void CarSearchEventCtrl_Loaded(object obj)
        {
            // Returns early unless the shared CommonBase reports "CarSearchEventCtrl" as the
            // current page. After the first full pass, m_IsLoaded makes later loads return at
            // once.
            MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            if (MyBase?.CurrentCarAIPage != "CarSearchEventCtrl")
            {
                return;
            }
            if (m_IsLoaded)
            {
                return;
            }
            m_IsLoaded = true;
        }
        #endregion
        #region 事件触发

        /// <summary>
        /// 监听主窗口关闭事件  
        /// </summary>
        /// <param name="obj"></param>
        private void WindowCloing(object obj)
        {
            
            // Unregisters exactly the four handlers added in the constructor, including this one,
            // so the closing event fires it only once.
            EventMgr.RemoveListener(S_GetPictureList._ID, OnGetSearchMessageCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyCarSearchScroll, SearchCarMsgDataScrollExcute);
            EventMgr.RemoveListener(EventId.NotifyCarSearchToShowDevice, CarSearchToShowDeviceExcute);
        }

        /// <summary>
        /// 点击查找按钮
        /// </summary>
        /// <param name="obj"></param>
        private void SearchCarMsgDataExcute(object obj)
        {
            // The click is logged before any validation, so rejected searches are logged too.
            TalleViaLogHelper.AddTalleViaLog(null, "110000", "", "pc_CarSearchEvents_Click_SearchBtn");

            if (carSearchCtrl.carNumber.Text != null)
            {
                // The space position is taken from the untrimmed text, but the length check uses
                // the trimmed text. For example, "AB12345" passes and "AB1234" is rejected as
                // shorter than 7. "AB12345 " has its space at 7 and passes, while " AB12345" has
                // its space at 0 and is rejected. Empty text passes both checks and searches with
                // an empty carNum.
                int spaceIndex = carSearchCtrl.carNumber.Text.IndexOf(" ");

                CarNumber = carSearchCtrl.carNumber.Text.Trim();

                if (CarNumber.Length != 0 && CarNumber.Length < 7)
                {
                    MessageBox_Ext.Show("车牌号输入有误");
                    return;
                }

                if (CarNumber.Length != 0 && spaceIndex != 7 && spaceIndex != -1)
                {
                    MessageBox_Ext.Show("车牌号输入有误");
                    return;
                }
            }

            // Runs before the time check, so even a search rejected for its time range scrolls to
            // the top, clears the remembered device and resets the count. With no remembered
            // device, SearchCarMsgDataScrollExcute sends nothing until a later search succeeds.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (this.lstFileManager.Items.Count > 0)
                {
                    lstFileManager.ScrollIntoView(this.lstFileManager.Items[0]);                  
                }

                //左侧选中的设备
                m_SelectDeviceCode = null;

                //搜索数量文本
                TotalCount = "共0条搜索结果";
            }));

            // Shows its own message box on failure, so nothing else is reported here.
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }

            PageIndex = 1;

            // A request is posted only when the tree selection has a non-empty id and is a CAMERA
            // node. A selection of any other node type with an id only clears the remembered
            // device, and an empty selection does nothing.
            CameraItemVM carAIDevicesTreeVM = CarAIDevicesTreeVM.GetInstance()?.SelectItem;
            string deviceCodes = carAIDevicesTreeVM?.id;
            if (!string.IsNullOrEmpty(deviceCodes) && carAIDevicesTreeVM?.TreeNodeType == (int)EMTY_TreeNodeType.CAMERA)
            {
                // Turns on the loading overlay. The last line of OnGetSearchMessageCallBack turns
                // it off again.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

                // Each time is the "yyyy-MM-dd" date plus a space plus the "HH:mm:ss" picker
                // value. With the defaults this gives today's date with " 00:00:00" as the start
                // and " 23:59:59" as the end. "size" is PageSize, which is 40 by default.
                Dictionary<string, string> dictionary = new Dictionary<string, string>()
                {
                    {"startTime",StartTime+" "+StartLongTime},
                    {"endTime",EndTime+" "+EndLongTime},
                    {"type","2"},
                    {"size",PageSize.ToString()},
                    { "deviceCodes",deviceCodes},
                    {"carNum",CarNumber}
                };
                // Freezes the time range, device and plate of this search. Scroll requests read
                // these copies, so later edits to the form do not change the pages of a search
                // already running.
                SelectStartTime = StartTime + " " + StartLongTime;
                SelectEndTime = EndTime + " " + EndLongTime;


                m_SelectDeviceCode = deviceCodes;


                // The "search" tag is read back as replyArgs[1] in OnGetSearchMessageCallBack and
                // decides that the list is cleared before rows are added.
                m_SelectCarNumber = CarNumber;



                //常规消息
                HttpMgr.SendPost(S_GetPictureList._ID, S_GetPictureList._URL, dictionary, new object[] { "search" });
            }else if (!string.IsNullOrEmpty(deviceCodes))
            {
                //单组织树搜索
                m_SelectDeviceCode = null;
            }
        }

        /// <summary>
        /// Handles NotifyCarSearchScroll by asking for the next page of the last search. It reuses
        /// the frozen filter, but it checks the current StartTime/EndTime fields, so an invalid
        /// edit in the form blocks paging. No request goes out without a SortArr cursor from the
        /// previous reply or without a remembered device code.
        /// </summary>
        private void SearchCarMsgDataScrollExcute(object obj)
        {
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }
            PageIndex = 1;

            Dictionary<string, string> dictionary = new Dictionary<string, string>()
            {
                {"startTime",SelectStartTime},
                {"endTime",SelectEndTime},
                {"type","2"},
                {"size",PageSize.ToString()},
                {"carNum",m_SelectCarNumber},

            };
            string sortArry = "";
            if (SortArr != null)
            {
                // The cursor list from the reply is sent back as one comma-joined string, for
                // example ["a","b"] becomes "a,b".
                sortArry = string.Join(",", SortArr);

            }                
            else return;
            // The cursor is cleared once it has been read, so a second scroll notification before
            // the reply arrives finds no cursor and sends nothing instead of the same cursor twice.
            SortArr = null;
            dictionary.Add("sortArr",sortArry);
            // The cursor is already cleared at this point, so without a remembered device this
            // notification is used up and sends nothing. The loading overlay is shown only when a
            // request is really sent.
            if (!string.IsNullOrEmpty(m_SelectDeviceCode))
            {
                dictionary.Add("deviceCodes",m_SelectDeviceCode);
                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                //常规消息
                HttpMgr.SendPost(S_GetPictureList._ID, S_GetPictureList._URL, dictionary, new object[] { "scroll" });
            }            
        }

        /// <summary>
        /// 设置左侧列表选中
        /// </summary>
        /// <param name="obj"></param>
        private void CarSearchToShowDeviceExcute(object obj) {
            // The event payload is expected to be the device name. Any non-string gives null.
            SelectDeviceName = obj as string;
        }
        #endregion

        #region 网络回调
        /// <summary>
        /// 搜索结果绑定并展示
        /// </summary>
        /// <param name="pArg"></param>
        private void OnGetSearchMessageCallBack(object pArg)
        {
            // Expects an object[] holding the parsed S_GetPictureList first and the request tag
            // string second. Any tag other than "search" means the rows are appended.
            if (pArg == null) return;
            object[] replyArgs = pArg as object[];
            if (replyArgs == null) return;
            S_GetPictureList s_GetCarSearchMsg = replyArgs[0] as S_GetPictureList;

            string requestTag = replyArgs[1] as string;

            // For a new search the list is emptied and NoMoreData is shown before the reply code
            // is checked, so a failed or empty search also leaves the list empty.
            if (requestTag == "search")
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.NoMoreData = Visibility.Visible;
                    //恢复为第一页
                    CarSearchDetailModelList.Clear();
                }));
            }
            // Code 0 with a non-empty body adds rows. Code 0 with an empty body adds nothing, and
            // code 10501 hides NoMoreData. Every other code goes to ShowNetMsg. All these paths
            // reach the final line that hides the loading overlay.
            if (s_GetCarSearchMsg.code == 0 )
            {

                if (s_GetCarSearchMsg.body != null && s_GetCarSearchMsg.body.Count>0)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {                      
                            TotalCount = "共" + s_GetCarSearchMsg.total.ToString() + "条搜索结果";                      
                    }));


                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {                       
                        // Stores the paging cursor from this reply. The next scroll notification
                        // reads it and clears it.
                        SortArr = s_GetCarSearchMsg.sortArr;
                        foreach (PicInfo item in s_GetCarSearchMsg.body)
                        {
                            // One background download per capture picture, shared by all plate
                            // rows built from it. Any exception becomes a null result, and the
                            // placeholder stays.
                            var taskimageUrl = Task.Run(() =>
                                {
                                    try
                                    {
                                        return  HttpMgr.GetImageFromResponse(item.capturePictureUrl, null);
                                    }
                                    catch
                                    {
                                        return null;
                                    }
                                    
                                });
                            // Each sub item is one plate found in the picture and becomes its own
                            // row.
                            foreach (var msglabel in item.SubItems)
                            { 
                                // DeviceCode drops the last 18 characters of ObjectID when it is
                                // longer than 18. For example, a 20-character id keeps its first 2
                                // characters, and an id of 18 or fewer characters is kept whole.
                                // CarNumber gets a space inserted at index 2, so "AB12345" becomes
                                // "AB 12345". An ObjectValue shorter than 2 characters makes
                                // Insert throw.
                                CarSearchDetailModel carSearchDetailModel = new CarSearchDetailModel {
                                    DeviceCode = msglabel.ObjectID.Length>18? msglabel.ObjectID.Substring(0, msglabel.ObjectID.Length-18) :msglabel.ObjectID
                                    , CarNumber = msglabel.ObjectValue.Insert(2, " ")
                                    , SearchTime = item.captureTime.ToString("yyyy-MM-dd HH:mm:ss")
                                    ,
                                    CarImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png")),

                                    BgImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png")),
                                };

                                // The row is shown at once with placeholders. The continuations
                                // below replace its images later through the notifying setters.
                                CarSearchDetailModelList.Add(carSearchDetailModel);                             
                                // The continuation may run off the UI thread, so the BitmapFrame
                                // is created and assigned inside Dispatcher.Invoke.
                                taskimageUrl.GetAwaiter().OnCompleted(() =>
                                {                
                                    if (taskimageUrl.Result != null)
                                    {
                                        MemoryStream ms = new MemoryStream(taskimageUrl.Result);
                                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            carSearchDetailModel.BgImageUrl = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                        }));
                                    }
                                });
                                try
                                {
                                    // Second download, this time of the per-plate crop at
                                    // ObjectUrl. Its errors also become null inside the task.
                                    var task = Task.Run(() =>
                                   {
                                       try
                                       {
                                           return HttpMgr.GetImageFromResponse(msglabel.ObjectUrl, null);
                                       }
                                       catch
                                       {
                                           return null;
                                       }

                                   });

                                    task.GetAwaiter().OnCompleted(() =>
                                    {
                                        if (task.Result != null)
                                        {
                                            MemoryStream ms = new MemoryStream(task.Result);
                                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                            {
                                                carSearchDetailModel.CarImageUrl = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                            }));
                                        }
                                    });
                                }
                                catch (Exception)
                                {
                                    continue;
                                }

                            }
                            
                        }

                        // Only a new search is reordered, newest first. The ordering compares
                        // SearchTime strings, which works because "yyyy-MM-dd HH:mm:ss" sorts the
                        // same as time, so "… 10:05:00" comes before "… 09:59:59". Scroll replies
                        // are appended at the end in reply order.
                        if (requestTag == "search")
                        {
                            ObservableCollection<CarSearchDetailModel> collection = new ObservableCollection<CarSearchDetailModel>();
                            foreach (var detail in CarSearchDetailModelList.OrderByDescending(n => n.SearchTime))
                            {
                                collection.Add(detail);
                            }
                            // The old collection is emptied before it is replaced. The new
                            // collection holds the same row objects, so image downloads still in
                            // flight update the rows that are now shown.
                            CarSearchDetailModelList.Clear();
                            CarSearchDetailModelList = collection;
                        }
                    }));

                  
                    
                }

               
            }
            else if (s_GetCarSearchMsg.code == 10501)
            {
                // Hides the NoMoreData indicator that a new search made visible.
                this.NoMoreData = Visibility.Collapsed;
            }
            else
            {
                // Passes the whole reply array on so the error message is shown.
                NetDataCommon.ShowNetMsg(pArg);//统一返回
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }
        #endregion

        #region 属性
        /// <summary>
        /// 查询地点编码
        /// </summary>
        public string QuaryDeviceCode { get; set; }

        private string timeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Initialised to the date at construction, so a page left open past midnight still
        /// defaults to the earlier day.
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// 查询开始时间
        /// </summary>
        public string StartTime
        {
            get { return _quaryStartTime; }
            set
            {
                this._quaryStartTime = value;
                this.OnPropertyChanged(() => this.StartTime);
            }
        }

        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public string EndTime
        {
            get { return _quaryEndTime; }
            set
            {
                this._quaryEndTime = value;
                this.OnPropertyChanged(() => this.EndTime);
            }
        }

        /// <summary>
        /// Set on each accepted search to the full "date time" string. Until then it holds only a
        /// date. Its setter does not notify, since these values are only sent and never shown.
        /// </summary>
        private string _selectquaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// 查询开始时间
        /// </summary>
        public string SelectStartTime
        {
            get { return _selectquaryStartTime; }
            set
            {
                this._selectquaryStartTime = value;

            }
        }

        private string _selectquaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public string SelectEndTime
        {
            get { return _selectquaryEndTime; }
            set
            {
                this._selectquaryEndTime = value;
            }
        }



        //存储查询到的数据
        private ObservableCollection<CarSearchDetailModel> _carSearchDetailModelList= new ObservableCollection<CarSearchDetailModel>();

        /// <summary>
        /// Reassigned when a new search is sorted, so the setter notifies and the view rebinds to
        /// the new instance.
        /// </summary>
        public ObservableCollection<CarSearchDetailModel> CarSearchDetailModelList
        {
            get { return _carSearchDetailModelList; }
            set
            {
                this._carSearchDetailModelList = value;
                this.OnPropertyChanged(() => this.CarSearchDetailModelList);
            }
        }


        //是否查出到数据
        private Visibility _noMoreData = Visibility.Collapsed;
        public Visibility NoMoreData
        {
            get { return _noMoreData; }
            set
            {
                _noMoreData = value;
                this.OnPropertyChanged(() => this.NoMoreData);
            }
        }              



        /// <summary>
        /// Set to 1 on each search and scroll but not included in any request. Paging is done by
        /// SortArr.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// 当前第几页
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                this.OnPropertyChanged(() => this.PageIndex);
            }
        }

        /// <summary>
        /// Sent as "size", the number of records asked for per request.
        /// </summary>
        private int _pageSize = 40;
        /// <summary>
        /// 每页几条
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                this.OnPropertyChanged(() => this.PageSize);
            }
        }

        private string _totalCount= "共0条搜索结果";
        /// <summary>
        /// 共几条数据
        /// </summary>
       public string TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                this.OnPropertyChanged(() => this.TotalCount);
            }
        }

        /// <summary>
        /// Paging cursor. It is filled from each successful reply with rows and set back to null
        /// when a scroll request reads it.
        /// </summary>
        private List<string> _sortArr;
        /// <summary>
        /// 排序ID
        /// </summary>
        public List<string> SortArr
        {
            get { return _sortArr; }
            set
            {
                _sortArr = value;
                this.OnPropertyChanged(() => this.SortArr);
            }
        }

        /// <summary>
        /// Trimmed text from the plate box. It is sent as carNum and copied to m_SelectCarNumber
        /// for scroll requests.
        /// </summary>
        private string _carNumber = null;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber
        {
            get { return _carNumber; }
            set
            {
                _carNumber = value;
                this.OnPropertyChanged(() => this.CarNumber);
            }
        }

        private string _selectDeviceName = null;
        /// <summary>
        /// 选中的设备名
        /// </summary>
        public string SelectDeviceName
        {
            get { return _selectDeviceName; }
            set
            {
                _selectDeviceName = value;
                this.OnPropertyChanged(() => this.SelectDeviceName);
            }
        }

        /// <summary>
        /// Rebuilt from the three start parts by ListBox_SelectionChanged. Together with
        /// EndLongTime, the defaults cover a full day, 00:00:00 to 23:59:59.
        /// </summary>
        private string _StartLongTime = "00:00:00";
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartLongTime
        {
            get { return _StartLongTime; }
            set
            {
                this._StartLongTime = value;
                this.OnPropertyChanged(() => this.StartLongTime);
            }
        }

        private string _StartLongTimeForHour = "00";
        /// <summary>
        /// 开始时间(时)
        /// </summary>
        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set
            {
                this._StartLongTimeForHour = value;
                this.OnPropertyChanged(() => this.StartLongTimeForHour);
            }
        }

        private string _StartLongTimeForMinute = "00";
        /// <summary>
        /// 开始时间（分）
        /// </summary>
        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set
            {
                this._StartLongTimeForMinute = value;
                this.OnPropertyChanged(() => this.StartLongTimeForMinute);
            }
        }

        private string _StartLongTimeForSecond = "00";
        /// <summary>
        /// 开始时间（秒）
        /// </summary>
        public string StartLongTimeForSecond
        {
            get { return _StartLongTimeForSecond; }
            set
            {
                this._StartLongTimeForSecond = value;
                this.OnPropertyChanged(() => this.StartLongTimeForSecond);
            }
        }

        private string _EndLongTime = "23:59:59";
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndLongTime
        {
            get { return _EndLongTime; }
            set
            {
                this._EndLongTime = value;
                this.OnPropertyChanged(() => this.EndLongTime);
            }
        }

        private string _EndLongTimeForHour = "23";
        /// <summary>
        /// 结束时间(时)
        /// </summary>
        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set
            {
                this._EndLongTimeForHour = value;
                this.OnPropertyChanged(() => this.EndLongTimeForHour);
            }
        }

        private string _EndLongTimeForMinute = "59";
        /// <summary>
        /// 结束时间（分）
        /// </summary>
        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set
            {
                this._EndLongTimeForMinute = value;
                this.OnPropertyChanged(() => this.EndLongTimeForMinute);
            }
        }

        private string _EndLongTimeForSecond = "59";
        /// <summary>
        /// 结束时间（秒）
        /// </summary>
        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set
            {
                this._EndLongTimeForSecond = value;
                this.OnPropertyChanged(() => this.EndLongTimeForSecond);
            }
        }

        /// <summary>
        /// Filled once by SetChooseDateTime with "00" to "23". Minute and second lists use "00" to
        /// "59".
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        /// <summary>
        /// 24小时制下的小时时间列表
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get { return _hourlist; }
            set
            {
                this._hourlist = value;
                this.OnPropertyChanged(() => this.HourList);
            }
        }

        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        /// <summary>
        /// 分钟列表
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get { return _minutelist; }
            set
            {
                this._minutelist = value;
                this.OnPropertyChanged(() => this.MinuteList);
            }
        }

        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();
        /// <summary>
        /// 秒列表
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get { return _secondlist; }
            set
            {
                this._secondlist = value;
                this.OnPropertyChanged(() => this.SecondList);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 点击搜索命令
        /// </summary>
        public CommandBase SearchCarMsgDataCommand { get; set; }

        /// <summary>
        /// 点击选择时间命令
        /// </summary>
        public CommandBase DateTimePopupCommand { get; set; }

        /// <summary>
        /// 车辆抓拍控件加载时命令
        /// </summary>
        public CommandBase CarSearchEventCtrl_LoadedCommand { get; set; }

        /// <summary>
        /// 车辆抓拍控件卸载时命令
        /// </summary>
        public CommandBase CarSearchEventCtrl_UnloadedCommand { get; set; }
        #endregion
        /// <summary>
        /// Static, so all CarSearchVM instances share the device and plate of the last accepted
        /// search, which scroll requests then use.
        /// </summary>
        private static string m_SelectDeviceCode = string.Empty;

        private static string m_SelectCarNumber = string.Empty;

        #region 事件处理

        /// <summary>
        /// 点击选择时间弹出框
        /// </summary>
        /// <param name="obj"></param>
        private void DateTimePopupExcute(object obj)
        {
            // Only opens the popup. Anything that is not a Popup is ignored.
            var popup = obj as Popup;
            if (popup != null)
            {
                popup.IsOpen = true;
            }
        }  



        /// <summary>
        /// 绑定搜索列表
        /// </summary>
        /// <param name="result"></param>
        private void BindPageData(List<MsgItemVM> result)
        {            
        }

        /// <summary>
        /// 开始时间和结束时间DatePicker控件选中时间改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // The picker named "dpStartTime" sets StartTime, and any other DatePicker sets
            // EndTime. A cleared date is ignored and keeps the previous value.
            if (sender != null)
            {
                DatePicker dpStartTime = sender as DatePicker;
                if (!dpStartTime.SelectedDate.HasValue)
                {                    
                    return;
                }
                else
                {
                    if (dpStartTime.Name == "dpStartTime")
                        StartTime = Convert.ToDateTime(dpStartTime.SelectedDate).ToString("yyyy-MM-dd");
                    else
                        EndTime = Convert.ToDateTime(dpStartTime.SelectedDate).ToString("yyyy-MM-dd");


                }
            }
        }

        /// <summary>
        /// 24小时制下的小时时间列表的listbox的SelectionChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list name chooses which part to set. SelectedItem must be a ChooseDateTimeModel,
            // otherwise this throws. Both full times are then rebuilt, for example start parts
            // "08", "30", "00" give "08:30:00". An unknown list name only rebuilds them.
            var listBox = sender as ListBox;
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
        /// 设置24小时制的小时时间列表、分钟列表和秒列表
        /// </summary>
        private void SetChooseDateTime()
        {
            // Pads single digits with a zero, so 5 becomes "05" and 12 stays "12". All entries are
            // two characters, which keeps the joined "HH:mm:ss" strings fixed-width.
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                var ModelData = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                    ModelData.TimeName = "0" + i.ToString();
                else
                    ModelData.TimeName = i.ToString();
                HourList.Add(ModelData);
            }

            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                var ModelData = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                    ModelData.TimeName = "0" + i.ToString();
                else
                    ModelData.TimeName = i.ToString();
                MinuteList.Add(ModelData);
            }

            SecondList.Clear();
            for (int i = 0; i < 60; i++)
            {
                var ModelData = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                    ModelData.TimeName = "0" + i.ToString();
                else
                    ModelData.TimeName = i.ToString();
                SecondList.Add(ModelData);
            }
        }

        /// <summary>
        /// 判断时间范围是否有效（不超过3天）
        /// </summary>
        private bool JudgeDateTimeIn24Hour()
        {
            // A start equal to the end is allowed. A span of 259200 seconds (3 × 24 × 3600) or
            // more is rejected, so exactly 3 days fails. For example, day 1 00:00:00 to day 3
            // 23:59:59 is 259199 seconds and passes, but day 4 00:00:00 fails.
            var startTime = Convert.ToDateTime(StartTime + " " + StartLongTime);
            var endTime = Convert.ToDateTime(EndTime + " " + EndLongTime);
            if (startTime > endTime)
            {
                MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            //计算两个日期相隔的秒数
            TimeSpan diffDate = (endTime - startTime);
            //判断是否相差3天及以上
            if (diffDate.TotalSeconds >= 3*24 * 60 * 60)
            {
                MessageBox_Ext.Show("开始时间与结束时间之间不能大于3天");
                return false;
            }
            return true;
        }
        #endregion

        #region 主页面切换到此页面时调用此方法
        /// <summary>
        /// 修改导航栏文本并设置底色
        /// </summary>
        public void ShowSearchMessageCallBack(object obj)
        {
            //将导航栏底色去掉
            var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            // Moves the tab to the AI centre unless the "MoreAppCtrl" page is current, then sends
            // "车辆抓拍" as the navigation title.
            if (commonBase.CurrentPage != "MoreAppCtrl")
                commonBase.SelectedTab = (int)CyveNo.ViewModels.CommonBase.EWorkSpaceTab.AICenterWorkSpace;
            //修改导航栏文本
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "车辆抓拍");
        }
        #endregion
    }
}
