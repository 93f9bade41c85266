/*
 * Runs the message-center alert grid. It asks the server for the alert tab and type layout, builds
 * the left column of type buttons from the reply, requests one page of alerts at a time, and turns
 * each returned AlertInfoDto into a MsgMoveModel row. Replies come back through EventMgr listeners
 * keyed by response id, so this instance must have its listeners registered; the load command and
 * the constructor re-register them. The usual path is load → CallBackRefreshList → tab-type
 * request → CallBackGetTypeList → GetFirstPageDataList → GetMsgDataList → one of the two list
 * callbacks. Paging is driven by m_LastPageIndex, the page requested, and PageIndex, the page
 * shown. A detail click opens a dialog chosen by the row's msgType, after a further request where
 * one is needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.ResponseModel.AlertInfo;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.CarAI;
using CyveNo.Views.MoreAppPage;
using CyveNo.Views.MoreAppPage.RegionalInvasion;
using CyveNo.Views.SettingPage;
using CyveNo.Styles.Controls;
using CyveNo.VM;

namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// View model behind MsgDataGridBaseCtrlxaml, exposing bindable paging, filter and column
    /// state. getWin must hand it the control before a tab-type reply arrives, because
    /// CallBackGetTypeList writes its buttons straight into window.leftColumn.
    /// </summary>
    public class MsgDataGridBaseVM : ViewModelBase
    {
        /// <summary>
        /// 保证线程安全的ReaderWriterLockSlim对象.
        /// </summary>
        private static ReaderWriterLockSlim readwritelock = new ReaderWriterLockSlim();

        /// <summary>
        /// 用于控制加载顺序.
        /// </summary>
        private static volatile MsgDataGridBaseVM _instance = null;

        /// <summary>
        /// 设置一个新的锁对象.
        /// </summary>
        private static readonly object Obj = new object();

        /// <summary>
        /// Selected alert type filter, held as text. Null or empty means every type in msgTypeInit,
        /// a single number means one type, and a comma list such as "5,6" means several types that
        /// are queried together through the AI summary endpoint.
        /// </summary>
        public string msgType;
        public string msgTypeContent;

        /// <summary>
        /// 点击进入页面默认为null,指向第一个警告类型.
        /// </summary>
        public string msgTypeInit;

        /// <summary>
        /// for load default checkbox
        /// </summary>
        public bool m_HadSetDefaultCheckBox = false;

        /// <summary>
        /// 暂时缓存第一页的服务器返回的数据
        /// </summary>
        private MsgDataSortDto m_MsgDataSortDto = null;

        /// <summary>
        /// Control handed over by getWin; CallBackGetTypeList rebuilds its leftColumn grid on every
        /// tab-type reply.
        /// </summary>
        private MsgDataGridBaseCtrlxaml window;

        /// <summary>
        /// 是否是加载更多界面
        /// </summary>
        public bool m_IsPageLarger = false;

        /// <summary>
        /// 是否备份页
        /// </summary>
        private const bool m_IsBakupPageWhenNetError = true;

        /// <summary>
        /// 当前最新页码
        /// </summary>
        private int m_LastPageIndex = 1;

        /// <summary>
        /// 判断当前是否条件检索
        /// </summary>
        public bool m_IsUsingCondition = false;

        /// <summary>
        /// Start of the active time condition, in the "yyyy-MM-dd HH:mm:ss:fff" form that
        /// Window_MouseLeftButtonDown parses back; it is sent as startTime only while
        /// m_IsUsingCondition is set.
        /// </summary>
        public string m_beginDate = null;

        /// <summary>
        /// End of the active time condition, in the same format as m_beginDate and sent together
        /// with it as endTime.
        /// </summary>
        public string m_endDate = null;

        /// <summary>
        /// Device code filter. An empty value leaves deviceCode out of the request, and for a
        /// single non-AI type it also suppresses the request entirely.
        /// </summary>
        public string m_deviceCode = null;

        /// <summary>
        /// for 详情跳转
        /// </summary>
        public int m_TabItemIndex = -1;

        /// <summary>
        /// Maps each generated type button to the type string it selects; the "全部AI告警" button maps
        /// to "" so that clicking it falls back to msgTypeInit.
        /// </summary>
        private Dictionary<IconTextTab, string> buttons = new Dictionary<IconTextTab, string>();

        /// <summary>
        /// Type number as text → "bigName-smallName", filled by CallBackGetTypeList and used to
        /// label rows; a type missing from it falls back to the alert's own content text.
        /// </summary>
        private Dictionary<string, string> msgTypeDicionary = new Dictionary<string, string>();

        /// <summary>
        /// Type number → tab name from the last tab-type reply; the tab name "AI告警" decides which
        /// list endpoint a single type uses.
        /// </summary>
        public Dictionary<int?, string> msgTypeTabDicionary = new Dictionary<int?, string>();

        #region Command.

        /// <summary>
        /// 窗口加载完成绑定事件.
        /// </summary>
        public virtual CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 窗口关闭时绑定事件.
        /// </summary>
        public virtual CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 上一页
        /// </summary>
        public virtual CommandBase PrePageCommand { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public virtual CommandBase NextPageCommand { get; set; }

        /// <summary>
        /// 消息筛选
        /// </summary>
        public virtual CommandBase MsgFilterCmd { get; set; }

        /// <summary>
        /// 消息设置
        /// </summary>
        public virtual CommandBase MsgSettingCmd { get; set; }

        /// <summary>
        /// 刷新
        /// </summary>
        public virtual CommandBase UpdateCmd { get; set; }

        /// <summary>
        /// Bound to the apply action; it reopens the filter dialog the same way MsgFilterCmd does.
        /// </summary>
        public virtual CommandBase SelectCmd { get; set; }

        /// <summary>
        /// 行详情 (the row is the parameter)
        /// </summary>
        public virtual CommandBase DetailCmd { get; set; }

        /// <summary>
        /// 删除查询条件 (the parameter names the condition: "datetimeImg" or "deviceCodeImg")
        /// </summary>
        public virtual CommandBase DeleteItemCmd { get; set; }

        #endregion


        /// <summary>
        /// True when the current single-type query went to the AI summary endpoint; GetMsgDataList
        /// and ChangeTabGetMsgDataList set it before sending.
        /// </summary>
        private bool _IsAiTab = true;
        public bool IsAiTab
        {
            get
            {
                return _IsAiTab;
            }
            set
            {
                _IsAiTab = value;
                this.OnPropertyChanged(() => this.IsAiTab);
            }
        }

        /// <summary>
        /// Set to true when a single non-AI type is selected without a device code; in that case no
        /// list request is sent, and the view can show its hint.
        /// </summary>
        private bool _HasNoDeviceCode = true;

        public bool HasNoDeviceCode
        {
            get { return _HasNoDeviceCode; }
            set
            {
                _HasNoDeviceCode = value;
                this.OnPropertyChanged(() => this.HasNoDeviceCode);
            }
        }


        /// <summary>
        /// 消息列表源
        /// </summary>
        private ObservableCollection<MsgMoveModel> _messageList = new ObservableCollection<MsgMoveModel>();
        /// <summary>
        /// Rows currently shown in the grid. It is cleared and refilled on each successful page
        /// reply, or rebuilt from FirstMessageList when going back to page 1.
        /// </summary>
        public ObservableCollection<MsgMoveModel> MessageList
        {
            get { return _messageList; }
            set
            {
                _messageList = value;
                this.OnPropertyChanged(() => this.MessageList);
            }
        }

        /// <summary>
        /// 消息预览列表源
        /// </summary>
        private Dictionary<int, AlertInfoDto> _messageListPreview = new Dictionary<int, AlertInfoDto>();
        /// <summary>
        /// Paging cache keyed by page number. Page 1 holds null, and page N+1 holds the last
        /// AlertInfoDto of page N, added only if absent. PrePageExcute reads it to decide between a
        /// local rebuild and a new request.
        /// </summary>
        public Dictionary<int, AlertInfoDto> MessageListPreview
        {
            get { return _messageListPreview; }
            set
            {
                _messageListPreview = value;
                this.OnPropertyChanged(() => this.MessageListPreview);
            }
        }

        /// <summary>
        /// Raw DTOs of page 1, appended only while PageIndex is 1. PrePageExcute rebuilds the grid
        /// from this list without a server call; GetFirstPageDataList and CheckBox_Checked clear it
        /// before page 1 is fetched again.
        /// </summary>
        private ObservableCollection<AlertInfoDto> _firstMessageList = new ObservableCollection<AlertInfoDto>();
        /// <summary>
        /// 保存第一页的数据
        /// </summary>
        public ObservableCollection<AlertInfoDto> FirstMessageList
        {
            get { return _firstMessageList; }
            set
            {
                _firstMessageList = value;
                this.OnPropertyChanged(() => this.FirstMessageList);
            }
        }
        /// <summary>
        /// Type checkboxes used by CallBackGetDataList, which keeps at most one of them checked.
        /// </summary>
        private ObservableCollection<MsgCheckBoxModel> _checkBoxList = new ObservableCollection<MsgCheckBoxModel>();
        /// <summary>
        /// 消息源
        /// </summary>
        public ObservableCollection<MsgCheckBoxModel> CheckBoxList
        {
            get { return _checkBoxList; }
            set
            {
                _checkBoxList = value;
                this.OnPropertyChanged(() => this.CheckBoxList);
            }
        }


        /// <summary>
        /// Page number currently displayed. Its setter keeps the previous-page button in step:
        /// enabled for any value above 1 and disabled for 1 or below.
        /// </summary>
        private int _pageIndex = 1;
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                // Each branch only writes IsPrePageEnable when the state actually changes, which
                // avoids redundant change notifications.
                if (value > 1)
                {
                    if (!this.IsPrePageEnable)
                    {
                        this.IsPrePageEnable = true;
                    }
                }
                else
                {
                    if (this.IsPrePageEnable)
                    {
                        this.IsPrePageEnable = false;
                    }
                }
                this.OnPropertyChanged(() => this.PageIndex);
            }
        }
        /// <summary>
        /// Page size sent as pageSize. It also sets the row numbering offset and the full-page test
        /// that decides whether "next" stays enabled.
        /// </summary>
        private int _pageSize = 20;
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                this.OnPropertyChanged(() => this.PageSize);
            }
        }

        /// <summary>
        /// Display text only; changing PageSize does not update it, so the two must be set
        /// together.
        /// </summary>
        private string _pageSizeText = "每页20条";
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set
            {
                _pageSizeText = value;
                this.OnPropertyChanged(() => this.PageSizeText);
            }
        }

        private bool _isPrePageEnable = false;
        public bool IsPrePageEnable
        {
            get { return _isPrePageEnable; }
            set
            {
                _isPrePageEnable = value;
                this.OnPropertyChanged(() => this.IsPrePageEnable);
            }
        }
        /// <summary>
        /// Enabled by a list reply that fills a whole page and disabled by a short or empty reply.
        /// Going back to page 1 from the local cache also enables it.
        /// </summary>
        private bool _isNextPageEnable = false;
        public bool IsNextPageEnable
        {
            get { return _isNextPageEnable; }
            set
            {
                _isNextPageEnable = value;
                this.OnPropertyChanged(() => this.IsNextPageEnable);
            }
        }

        /// <summary>
        /// Visibility of the time-condition chip. CallBackSetCondition shows it; DeleteItemExcute
        /// and CallBackRefreshList collapse it.
        /// </summary>
        private Visibility _DatetimeBtnVis = Visibility.Collapsed;
        public Visibility DatetimeBtnVis
        {
            get { return _DatetimeBtnVis; }
            set
            {
                _DatetimeBtnVis = value;
                this.OnPropertyChanged(() => this.DatetimeBtnVis);
            }
        }

        /// <summary>
        /// Visibility of the device-code chip; it is only visible while a non-empty device code
        /// filter is active.
        /// </summary>
        private Visibility _DeviceCodeBtnVis = Visibility.Collapsed;
        public Visibility DeviceCodeBtnVis
        {
            get { return _DeviceCodeBtnVis; }
            set
            {
                _DeviceCodeBtnVis = value;
                this.OnPropertyChanged(() => this.DeviceCodeBtnVis);
            }
        }
        private string _deviceCode;
        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                this.OnPropertyChanged(() => this.DeviceCode);
            }
        }

        /// <summary>
        /// Human-readable time range built by CallBackSetCondition as begin + "至" + end, with
        /// seconds precision.
        /// </summary>
        private string _TimeSlot = "";
        public string TimeSlot
        {
            get { return _TimeSlot; }
            set
            {
                _TimeSlot = value;
                this.OnPropertyChanged(() => this.TimeSlot);
            }
        }



        private Visibility _detailVisiable;
        public Visibility DetailVisiable
        {
            get { return _detailVisiable; }
            set
            {
                _detailVisiable = value;
                this.OnPropertyChanged(() => this.DetailVisiable);
            }
        }

        // datagird成员属性
        private DataGridLength _indexWidth = new DataGridLength(62, DataGridLengthUnitType.Star);
        /// <summary>
        /// Star-sized column widths share the grid by ratio. The six defaults add up to 1027, so
        /// the index column gets 62/1027, about 6% of the width.
        /// </summary>
        public DataGridLength IndexWidth
        {
            get { return _indexWidth; }
            set
            {
                _indexWidth = value;
                this.OnPropertyChanged(() => this.IndexWidth);
            }
        }

        private DataGridLength _dateWidth = new DataGridLength(188, DataGridLengthUnitType.Star);
        public DataGridLength DateWidth
        {
            get { return _dateWidth; }
            set
            {
                _dateWidth = value;
                this.OnPropertyChanged(() => this.DateWidth);
            }
        }

        private DataGridLength _msgTypeWidth = new DataGridLength(200, DataGridLengthUnitType.Star);
        public DataGridLength MsgTypeWidth
        {
            get { return _msgTypeWidth; }
            set
            {
                _msgTypeWidth = value;
                this.OnPropertyChanged(() => this.MsgTypeWidth);
            }
        }

        private DataGridLength _deviceNameWidth = new DataGridLength(228, DataGridLengthUnitType.Star);
        public DataGridLength DeviceNameWidth
        {
            get { return _deviceNameWidth; }
            set
            {
                _deviceNameWidth = value;
                this.OnPropertyChanged(() => this.DeviceNameWidth);
            }
        }

        private DataGridLength _deviceCodeWidth = new DataGridLength(200, DataGridLengthUnitType.Star);
        public DataGridLength DeviceCodeWidth
        {
            get { return _deviceCodeWidth; }
            set
            {
                _deviceCodeWidth = value;
                this.OnPropertyChanged(() => this.DeviceCodeWidth);
            }
        }

        private DataGridLength _detailWidth = new DataGridLength(149, DataGridLengthUnitType.Star);

        public DataGridLength DetailWidth
        {
            get { return _detailWidth; }
            set
            {
                _detailWidth = value;
                this.OnPropertyChanged(() => this.DetailWidth);
            }
        }

        /// <summary>
        /// Left at its default unless the constructor collapses it for roleType 4.
        /// </summary>
        private Visibility _messageSetVisible;
        public Visibility MessageSetVisible
        {
            get { return _messageSetVisible; }
            set
            {
                _messageSetVisible = value;
                this.OnPropertyChanged(() => this.MessageSetVisible);
            }
        }

        /// <summary>  
        /// 构造函数  
        /// </summary>  
        public MsgDataGridBaseVM()
        {
            // Users with roleType 4 do not get the message settings entry.
            if (LoginUserModel.roleType == 4)
            {
                this.MessageSetVisible = Visibility.Collapsed;
            }
            // Each command wraps its handler. DetailCmd casts its parameter to MsgMoveModel, so
            // any other parameter reaches DetailExcute as null.
            this.Window_LoadedCommand = new CommandBase(this.WindowsLoad_Excute);
            this.Window_ClosingCommand = new CommandBase(this.WindowsClose_Excute);
            this.PrePageCommand = new CommandBase(PrePageExcute);
            this.NextPageCommand = new CommandBase(NextPageExcute);
            this.MsgFilterCmd = new CommandBase(MsgFilterExcute);
            this.MsgSettingCmd = new CommandBase(MsgSettingExcute);
            this.UpdateCmd = new CommandBase(UpdateExcute);
            this.SelectCmd = new CommandBase(SelectExcute);
            this.DetailCmd = new CommandBase(obj => this.DetailExcute(obj as MsgMoveModel));
            this.DeleteItemCmd = new CommandBase(DeleteItemExcute);
            // ClearCurrentListener runs before AddCurrentListener so that each event id ends up
            // with only this instance's handler attached.
            this.ClearCurrentListener();
            this.AddCurrentListener();
        }

        /// <summary>
        /// Stores the control whose leftColumn CallBackGetTypeList rebuilds. Anything that is not a
        /// MsgDataGridBaseCtrlxaml becomes null.
        /// </summary>
        public void getWin(object obj)
        {
            this.window = obj as MsgDataGridBaseCtrlxaml;
        }

        /// <summary>  
        /// 创建新的实例  
        /// </summary>  
        /// <returns>MsgDataGridBaseVM</returns>  
        public static MsgDataGridBaseVM Instance()
        {
            // Double-checked creation: the volatile read skips the lock once the instance exists,
            // and the second check inside the lock stops two threads from both creating one. The
            // constructor is public, so other instances can still exist alongside this shared one.
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                        _instance = new MsgDataGridBaseVM();
                }
            }
            return _instance;
        }
        #region Command-Execute.
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="obj">Window.</param>
        public virtual void WindowsLoad_Excute(object obj)
        {
            // The message tabs share the answer listeners: the list whose tab loads takes them.
            this.ClearCurrentListener();
            // Re-registering on every load makes this instance the receiver of list and detail
            // replies again, even if another view took the listeners in the meantime.
            this.AddCurrentListener();
            // A type preset in AlarmMessageMgr, for example by a jump from elsewhere, is applied
            // on every load. Without a preset, the default refresh runs only on the first load of
            // this instance.
            if (AlarmMessageMgr.IsSetType())
            {
                this.CallBackRefreshList(new object[] { AlarmMessageMgr.g_MsgType, AlarmMessageMgr.g_DeviceCode });
                AlarmMessageMgr.SetIsNeedSmallType(false);
            }
            else
            {
                // m_HadSetDefaultCheckBox limits this default refresh to one per instance; later
                // loads keep whatever the user had selected.
                if (!m_HadSetDefaultCheckBox)
                {
                    this.CallBackRefreshList(new object[] { AlarmMessageMgr.g_MsgType, AlarmMessageMgr.g_DeviceCode });
                    AlarmMessageMgr.g_MsgType = -1;//置空消息状态，防止流量变更时刷新渲染成红色
                    AlarmMessageMgr.g_DeviceCode = "";//置空消息状态，防止流量变更时刷新渲染成红色
                    m_HadSetDefaultCheckBox = true;
                }
            }
        }

        /// <summary>
        /// 消息中心页面切离清空后台请求
        /// </summary>
        /// <param name="obj"></param>
        public virtual void WindowsClose_Excute(object obj)
        {
            // Reads the main window's CommonBase to learn which page is now current; the cast
            // assumes the main window is a RalleRel.
            CommonBase commonBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;

            // Listeners are kept when the app has moved to another page and cleared only while the
            // message center is still current, or when CommonBase cannot be found.
            if (commonBase != null && commonBase.CurrentPage != "MessagesCenterCtrl") return;

            this.ClearCurrentListener();
        }

        /// <summary>
        /// 点击详情
        /// </summary>
        /// <param name="curRow"></param>
        public void DetailExcute(MsgMoveModel curRow)
        {
            // -1 is the type that CallBackRefreshList treats as "no type", so such a row has no
            // detail to open.
            if (curRow.msgType == -1)
            {
                MessageBox_Ext.Show("消息类型错误");
                return;
            }
            // Disables the row's detail button so a second click cannot start another request; the
            // reply callbacks turn it back on.
            curRow.IsDetailEnable = false;
            // The type picks the detail route: a local dialog for types without pictures, the
            // time-lapse window for 4, a detail request (S_GetAlertInfoDetailV3) for most types,
            // and a snapshot request (S_GetSnapImgV3) for 5, 20, 23 and 24.
            switch (curRow.msgType)
            {
                // These types open NoPictureMsgWindow straight from the row's data, with no server
                // call.
                case 1: //设备离线不展示详情信息
                case 3: //画面异常不展示详情信息
                case 10: //设备上线不展示详情信息
                case 12: //客流统计
                    {
                        NoPictureMsgWindow noPictureMsgWindow = new NoPictureMsgWindow(curRow);
                        noPictureMsgWindow.ShowDialog();
                        break;
                    }
                // After the time-lapse dialog closes, the button is re-enabled here, because no
                // reply callback runs for this route, and NotifyMsgDeleteChange is raised with the
                // row.
                case 4: //缩时录影不展示详情信息
                    {
                        EpitomeTimeVideoWindow epitomeTimeVideoWindow = new EpitomeTimeVideoWindow(new EpitomeTimeItem { DeviceName = curRow.DeviceName, DeviceCode = curRow.DeviceCode });
                        epitomeTimeVideoWindow.ShowDialog();
                        curRow.IsDetailEnable = true;
                        EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, curRow);
                        break;
                    }
                // The detail request carries the id and alertType; CallBackGetMsgDataDetail
                // receives the row and the sort string that are passed to SendPost.
                case 2:
                case 6:
                case 7:
                case 11:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                    {
                        // Request body for S_GetAlertInfoDetailV3: the message id and its type as
                        // text.
                        Dictionary<string, string> dataDic = new Dictionary<string, string>();
                        dataDic.Add("id", curRow.msgId);
                        dataDic.Add("alertType", curRow.msgType.ToString());
                        MsgDataSortDto msgData = new MsgDataSortDto();
                        string sortArrStr = "";
                        // The row is looked up again in MessageList by msgId. When found, its
                        // fields build the comma-joined sort string; otherwise the bare msgId
                        // stands in for it.
                        MsgMoveModel item = this.MessageList.FirstOrDefault(p => p.msgId == curRow.msgId);
                        if (item != null)
                        {
                            msgData.createTime = item.createTime;
                            msgData.id = item.msgId;
                            msgData.alertType = item.msgType.ToString();
                            msgData.deviceCode = item.DeviceCode;
                            msgData.deviceName = item.DeviceName;
                            msgData.alertSource = item.alertSource.ToString();
                            msgData.featureId = item.featureId.ToString();
                            msgData.msg_req_no = item.msgReqNo;
                            sortArrStr = this.BuildSortArrStr(msgData);
                        }
                        else
                        {
                            sortArrStr = curRow.msgId;
                        }
                        // The row and the sort string are passed to SendPost, and
                        // CallBackGetMsgDataDetail expects them back as items 1 and 2 of its
                        // argument array.
                        HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, dataDic, curRow, sortArrStr);
                        break;
                    }
                // Snapshot types send only the id, not alertType. The trailing 0 is an extra
                // argument to SendPost, and CallBackGetRegionalInvasionSnapImg reads a numeric
                // code as the fourth array item.
                case 5:
                case 20:
                case 23:
                case 24:
                    {
                        // Request body for S_GetSnapImgV3 on this route: the message id only.
                        Dictionary<string, string> dataDic = new Dictionary<string, string>();
                        dataDic.Add("id", curRow.msgId);
                        MsgDataSortDto msgData = new MsgDataSortDto();
                        string sortArrStr = "";
                        MsgMoveModel item = this.MessageList.FirstOrDefault(p => p.msgId == curRow.msgId);
                        if (item != null)
                        {
                            msgData.createTime = item.createTime;
                            msgData.id = item.msgId;
                            msgData.alertType = item.msgType.ToString();
                            msgData.deviceCode = item.DeviceCode;
                            msgData.deviceName = item.DeviceName;
                            msgData.alertSource = item.alertSource.ToString();
                            msgData.featureId = item.featureId.ToString();
                            msgData.msg_req_no = item.msgReqNo;
                            sortArrStr = this.BuildSortArrStr(msgData);
                        }
                        else
                        {
                            sortArrStr = curRow.msgId;
                        }
                        // The reply lands in CallBackGetRegionalInvasionSnapImg, which picks the
                        // window from the returned code and re-enables the button.
                        HttpMgr.SendPost(S_GetSnapImgV3._ID, S_GetSnapImgV3._URL, dataDic, curRow, sortArrStr, 0);
                        break;
                    }
                // Any type not listed above takes the same detail request as the first group, so
                // new server types still reach CallBackGetMsgDataDetail.
                default:
                    {
                        Dictionary<string, string> dataDic = new Dictionary<string, string>();
                        dataDic.Add("id", curRow.msgId);
                        dataDic.Add("alertType", curRow.msgType.ToString());
                        MsgDataSortDto msgData = new MsgDataSortDto();
                        string sortArrStr = "";
                        MsgMoveModel item = this.MessageList.FirstOrDefault(p => p.msgId == curRow.msgId);
                        if (item != null)
                        {
                            msgData.createTime = item.createTime;
                            msgData.id = item.msgId;
                            msgData.alertType = item.msgType.ToString();
                            msgData.deviceCode = item.DeviceCode;
                            msgData.deviceName = item.DeviceName;
                            msgData.alertSource = item.alertSource.ToString();
                            msgData.featureId = item.featureId.ToString();
                            msgData.msg_req_no = item.msgReqNo;
                            sortArrStr = this.BuildSortArrStr(msgData);
                        }
                        else
                        {
                            sortArrStr = curRow.msgId;
                        }
                        HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, dataDic, curRow, sortArrStr);
                        break;
                    }
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PrePageExcute(object obj)//上一页
        {
            // Page 1 has no previous page, so nothing is requested and the counter is left alone.
            if (this.PageIndex == 1) //当请求第一页时，无需再请求
            {
                return;
            }
            //列表结构第一页编码 - 1的方法
            --m_LastPageIndex;
            // The cache entry for the target page decides the route. Page 1 always maps to null.
            // For example, going from page 2 back to page 1 moves m_LastPageIndex to 1, finds null
            // and rebuilds from FirstMessageList. Going from page 3 back to page 2 finds the last
            // item of page 1 and sends a new request.
            this.MessageListPreview.TryGetValue(m_LastPageIndex, out AlertInfoDto nextPageItem);
            //nextPageItem如果为空，说明还没有加载过前一页，那么现在需要加载
            if (nextPageItem == null)
            {
                // Local rebuild: the grid is refilled from the page-1 DTOs without a server call.
                // Next is enabled because this path is only reached after paging forward.
                this.MessageList.Clear();
                this.PageIndex = this.m_LastPageIndex;
                this.IsNextPageEnable = true;

                // Cleared so that a later empty reply is not treated as an overrun of a next-page
                // request.
                m_IsPageLarger = false;
                // Rows are numbered from (PageIndex - 1) * PageSize + 1; on page 1 with size 20
                // that gives "1" to "20".
                int index = (this.PageIndex - 1) * this.PageSize;
                foreach (AlertInfoDto item in this.FirstMessageList)
                {
                    MsgMoveModel msgMoveModel = new MsgMoveModel
                    {
                        Index = (++index).ToString(),
                        DateTime = this.DateTimeConvert(item.createTime),
                    };
                    string strMsgName;
                    // A type that has no entry in msgTypeDicionary is labelled with the alert's
                    // own content text.
                    msgTypeDicionary.TryGetValue(item.alertType.ToString(), out strMsgName);
                    if (string.IsNullOrEmpty(strMsgName))
                    {
                        msgMoveModel.MsgTypeName = item.content;
                    }
                    else
                    {
                        msgMoveModel.MsgTypeName = strMsgName;
                    }
                    msgMoveModel.DeviceCode = item.deviceCode;
                    msgMoveModel.DeviceName = item.deviceName;
                    msgMoveModel.msgType = (int)item.alertType;
                    msgMoveModel.msgId = item.id;
                    msgMoveModel.featureId = item.featureId;
                    msgMoveModel.msgReqNo = item.msg_req_no;
                    msgMoveModel.alertSource = item.alertSource;
                    msgMoveModel.createTime = item.createTime;//消息的创建时间，主要是给告警消息用的 Mqtt风格的消息
                    // Types 10 and 1 are marked as having no detail; every other type, including a
                    // null alertType, has one.
                    msgMoveModel.HasDetial = item.alertType == 10 || item.alertType == 1 ? false : true;
                    // Only types 1, 3, 10 and 12 get a built-in background here; other rows keep
                    // whatever image they already have.
                    this.getPicture(msgMoveModel);
                    this.MessageList.Add(msgMoveModel);
                }
            }
            else
            {
                // A cached boundary item exists, so it is recorded through SetArrData and the page
                // number now in m_LastPageIndex is requested again.
                this.SetArrData(nextPageItem);
                this.GetMsgDataList();
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPageExcute(object obj)
        {
            // The counter moves ahead before the request. If the reply turns out empty, the list
            // callbacks see m_IsPageLarger, step the counter back and keep the current rows.
            ++m_LastPageIndex;
            m_IsPageLarger = true;
            this.GetMsgDataList();
        }

        /// <summary>
        /// 消息筛选
        /// </summary>
        /// <param name="obj"></param>
        private void MsgFilterExcute(object obj)
        {
            // Opens the filter dialog seeded with today from 00:00:00 to 23:59:59 and an empty
            // device code. The dialog's result is applied by CallBackSetCondition through
            // NotifyMsgSetCondition.
            DateTime datatimeStart, datatimeEnd;
            datatimeStart = DateTime.Now.Date;
            datatimeEnd = DateTime.Now.Date.AddDays(1).AddSeconds(-1);

            // The colon before the milliseconds matches the format that Window_MouseLeftButtonDown
            // uses with ParseExact, so the stored values can be parsed back.
            m_beginDate = datatimeStart.ToString("yyyy-MM-dd HH:mm:ss:fff");
            m_endDate = datatimeEnd.ToString("yyyy-MM-dd HH:mm:ss:fff");
            // Clearing the device code here means the dialog always opens without one, even if a
            // device filter was active.
            m_deviceCode = "";
            MessageFilteringWindow messageFilteringWindow = new MessageFilteringWindow(datatimeStart, datatimeEnd, m_deviceCode,
                this.msgType);
            messageFilteringWindow.ShowDialog();


        }

        /// <summary>
        /// 消息设置
        /// </summary>
        /// <param name="obj"></param>
        private void MsgSettingExcute(object obj)
        {
            // Opens the settings window on its first section (index 0) as a modal dialog.
            SettingWindow window = new SettingWindow(0);
            window.ShowDialog();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateExcute(object obj)
        {
            // A refresh restarts from page 1 and drops all paging caches.
            this.PageChangeExcute(null);
        }

        /// <summary>
        /// 点击apply
        /// </summary>
        /// <param name="obj"></param>
        private void SelectExcute(object obj)
        {
            this.MsgFilterExcute(obj);
        }
        #endregion

        #region METHOD.
        /// <summary>
        /// Queues the built-in background for types 1, 10, 12 and 3 on the UI dispatcher at
        /// Background priority. Because the work is queued, the image appears after the current UI
        /// work has finished.
        /// </summary>
        public void getPicture(MsgMoveModel newRow)
        {
            // Resource lookups run on the UI thread, where the row's image property is bound.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置消息中心列表卡片图片", () =>
            {
                try
                {
                    switch (newRow.msgType)
                    {
                        case 1:
                            newRow.MsgImage = Application.Current.Resources["OfflineSmallBackground"] as ImageSource;
                            break;
                        case 10:
                            newRow.MsgImage = Application.Current.Resources["OnlineSmallBackground"] as ImageSource;
                            break;
                        case 12:
                            newRow.MsgImage = Application.Current.Resources["PassengerSmallBackground"] as ImageSource;
                            break;
                        case 3:
                            newRow.MsgImage = Application.Current.Resources["PictureAbnormalSmallBackground"] as ImageSource;
                            break;
                    }
                }
                catch (NotSupportedException ex)
                {
                    // Only NotSupportedException is caught and logged; any other exception is not
                    // caught here.
                    LogHelper.WriteLog($"设置消息中心列表卡片图片失败：{ex.Message}", LogType.Error);
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// 删除查询条件
        /// </summary>
        /// <param name="obj"></param>
        public void DeleteItemExcute(object obj)
        {
            // The parameter names the chip that was removed. Any other value changes no condition
            // but still reloads page 1.
            string conditionName = obj as string;
            if (conditionName == "datetimeImg")//时间条件为一组，他们应该是同步存在与消失
            {
                m_beginDate = null;
                m_endDate = null;
                this.DatetimeBtnVis = Visibility.Collapsed;
            }
            else if (conditionName == "deviceCodeImg")
            {
                // For a single, non-AI type, removing the device code leaves nothing to query, so
                // the no-device hint is shown. A comma list or an AI type keeps querying without
                // the device code.
                if (!string.IsNullOrEmpty(msgType) && !msgType.Contains(",") && !(msgTypeTabDicionary[Convert.ToInt32(msgType)] == "AI告警"))
                {
                    HasNoDeviceCode = true;
                }
                // An empty code leaves deviceCode out of the next request.
                m_deviceCode = "";
                this.DeviceCodeBtnVis = Visibility.Collapsed;
            }
            // Every removal, including an unknown name, restarts from page 1 with the remaining
            // conditions.
            this.GetFirstPageDataList();
        }

        /// <summary>
        /// page change exe
        /// </summary>
        /// <param name="obj"></param>
        public void PageChangeExcute(object obj)
        {
            // Reached from the refresh command and from NotifyWarnListMsg; both reload from page
            // 1.
            this.GetFirstPageDataList();
        }

        /// <summary>
        /// 加载第一页列表数据
        /// </summary>
        public void GetFirstPageDataList()
        {
            // Resets all paging state before asking for page 1, so that the callbacks rebuild
            // FirstMessageList and the preview cache from scratch.
            m_MsgDataSortDto = null;
            m_LastPageIndex = 1;
            this.MessageListPreview.Clear(); //清除所有A类别的缓存，不一定需要清除
            this.FirstMessageList.Clear(); //清除B类别的缓存，该类别直接参与上一页的操作
            // Which endpoint is used, or whether any request is sent at all, depends on msgType
            // and m_deviceCode.
            this.GetMsgDataList();
        }
        /// <summary>
        /// 回调方法
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetAiMsgDataList(object pArg)
        {
            // Reply handler for the AI summary list (S_GetAiAlertInfoList), registered in
            // AddCurrentListener.
            if (pArg == null)
            {
                return;
            }

            // The grid and paging state are updated on the UI thread. The loading indicator is
            // turned off on every exit path of that block.
            S_GetAiAlertInfoList dataModel = pArg as S_GetAiAlertInfoList;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI消息中心列表数据", () =>
            {
                // On a server error the page counter returns to the displayed page, so a failed
                // "next" does not leave m_LastPageIndex ahead of what is shown.
                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(pArg);
                    m_LastPageIndex = this.PageIndex;
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                // An empty page has two meanings. After "next" it means there are no more pages:
                // the counter steps back and the current rows stay. Otherwise, for example a fresh
                // query with no matches, the grid is cleared and PageIndex follows the counter.
                if (dataModel?.data?.Count == 0)
                {
                    // Example: PageIndex 3, "next" requests page 4 and receives 0 items;
                    // m_LastPageIndex goes back to 3, rows from page 3 remain and next is
                    // disabled.
                    if (m_IsPageLarger)
                    {
                        --m_LastPageIndex;
                        m_IsPageLarger = false;
                    }
                    else
                    {
                        this.MessageList.Clear();
                        this.PageIndex = m_LastPageIndex;
                    }

                    this.IsNextPageEnable = false;
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                // A null data list gets past the empty check too; the grid is then left cleared
                // and only the loading indicator is turned off.
                this.MessageList.Clear();

                if (dataModel?.data?.Count > 0)
                {
                    // The last item of this page is recorded through SetArrData, and the displayed
                    // page catches up with the requested one.
                    this.SetArrData(dataModel.data.LastOrDefault());
                    this.PageIndex = m_LastPageIndex;
                    m_IsPageLarger = false;
                    // Row numbering continues across pages: page 3 with size 20 starts at index
                    // 40, so the first row reads "41".
                    int index = (this.PageIndex - 1) * this.PageSize;
                    // A short page disables next. A full page enables it even when no more data
                    // exists; the following empty reply then disables it. For example, 13 items at
                    // size 20 → disabled, exactly 20 → enabled.
                    if (dataModel.data.Count < this.PageSize)
                    {
                        if (this.IsNextPageEnable)
                        {
                            this.IsNextPageEnable = false;
                        }
                    }
                    else
                    {
                        if (!this.IsNextPageEnable)
                        {
                            this.IsNextPageEnable = true;
                        }
                    }

                    // Each DTO becomes a grid row. On page 1 the raw DTO is also kept in
                    // FirstMessageList, so going back later does not need a request.
                    foreach (var item in dataModel.data)
                    {
                        MsgMoveModel msgMoveModel = new MsgMoveModel
                        {
                            Index = (++index).ToString(),
                            DateTime = this.DateTimeConvert(item.createTime),
                        };
                        string strMsgName;
                        // Same labelling rule as in PrePageExcute: the configured "big-small" type
                        // name if known, otherwise the alert's content text.
                        msgTypeDicionary.TryGetValue(item.alertType.ToString(), out strMsgName);
                        if (string.IsNullOrEmpty(strMsgName))
                        {
                            msgMoveModel.MsgTypeName = item.content;
                        }
                        else
                        {
                            msgMoveModel.MsgTypeName = strMsgName;
                        }
                        msgMoveModel.DeviceCode = item.deviceCode;
                        msgMoveModel.DeviceName = item.deviceName;
                        msgMoveModel.msgType = (int)item.alertType;
                        msgMoveModel.msgId = item.id;
                        msgMoveModel.featureId = item.featureId;
                        msgMoveModel.msgReqNo = item.msg_req_no;
                        msgMoveModel.alertSource = item.alertSource;
                        msgMoveModel.createTime = item.createTime;
                        // Types 10 and 1 are marked as having no detail.
                        msgMoveModel.HasDetial = item.alertType == 10 || item.alertType == 1 ? false : true;
                        this.MessageList.Add(msgMoveModel);
                        if (this.PageIndex == 1)
                        {
                            this.FirstMessageList.Add(item);
                        }
                    }

                    // Page 1 seeds the cache with a null entry for itself, which marks it as
                    // rebuildable from FirstMessageList. Every page then stores its last item
                    // under the next page number. Existing keys are never overwritten until
                    // GetFirstPageDataList clears the cache.
                    if (this.PageIndex == 1)
                    {
                        if (!this.MessageListPreview.ContainsKey(1))
                        {
                            this.MessageListPreview.Add(1, null);
                        }
                        if (!this.MessageListPreview.ContainsKey(this.PageIndex + 1))
                        {
                            this.MessageListPreview.Add(this.PageIndex + 1, dataModel.data.LastOrDefault());
                        }
                    }
                    else
                    {
                        if (!this.MessageListPreview.ContainsKey(this.PageIndex + 1))
                        {
                            this.MessageListPreview.Add(this.PageIndex + 1, dataModel.data.LastOrDefault());
                        }
                    }
                }
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            });
            // Requests images for the rows in MessageList and refreshes the alert count, after the
            // UI work has been handed to the dispatcher.
            AlarmMessageMgr.GetMsgImageByIds(this.MessageList);
            AlarmMessageMgr.GetAlertInfoCount();
        }

        /// <summary>
        /// 回调方法
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMsgDataList(object pArg)
        {
            // Reply handler for the behaviour-message list (S_GetAlertInfoListV3). It follows the
            // same rules as CallBackGetAiMsgDataList.
            if (pArg == null)
            {
                return;
            }

            S_GetAlertInfoListV3 dataModel = pArg as S_GetAlertInfoListV3;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", () =>
            {
                // Error: reset the counter to the displayed page and hide the loading indicator.
                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(pArg);
                    m_LastPageIndex = this.PageIndex;
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                // Empty reply: step back after "next", otherwise clear the grid. In both cases
                // next is disabled.
                if (dataModel?.data?.Count == 0)
                {
                    if (m_IsPageLarger)
                    {
                        --m_LastPageIndex;
                        m_IsPageLarger = false;
                    }
                    else
                    {
                        this.MessageList.Clear();
                        this.PageIndex = m_LastPageIndex;
                    }

                    this.IsNextPageEnable = false;
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                // The grid is replaced, not appended to, on each successful reply.
                this.MessageList.Clear();

                if (dataModel?.data?.Count > 0)
                {
                    // Records the page's last item and syncs PageIndex to the requested page, as
                    // in the AI handler.
                    this.SetArrData(dataModel.data.LastOrDefault());
                    this.PageIndex = m_LastPageIndex;
                    m_IsPageLarger = false;
                    // Row numbers start at (PageIndex - 1) * PageSize + 1.
                    int index = (this.PageIndex - 1) * this.PageSize;
                    if (dataModel.data.Count < this.PageSize)
                    {
                        if (this.IsNextPageEnable)
                        {
                            this.IsNextPageEnable = false;
                        }
                    }
                    else
                    {
                        if (!this.IsNextPageEnable)
                        {
                            this.IsNextPageEnable = true;
                        }
                    }

                    foreach (var item in dataModel.data)
                    {
                        MsgMoveModel msgMoveModel = new MsgMoveModel
                        {
                            Index = (++index).ToString(),
                            DateTime = this.DateTimeConvert(item.createTime),
                        };
                        string strMsgName;
                        msgTypeDicionary.TryGetValue(item.alertType.ToString(), out strMsgName);
                        if (string.IsNullOrEmpty(strMsgName))
                        {
                            msgMoveModel.MsgTypeName = item.content;
                        }
                        else
                        {
                            msgMoveModel.MsgTypeName = strMsgName;
                        }
                        msgMoveModel.DeviceCode = item.deviceCode;
                        msgMoveModel.DeviceName = item.deviceName;
                        msgMoveModel.msgType = (int)item.alertType;
                        msgMoveModel.msgId = item.id;
                        msgMoveModel.featureId = item.featureId;
                        msgMoveModel.msgReqNo = item.msg_req_no;
                        msgMoveModel.alertSource = item.alertSource;
                        msgMoveModel.createTime = item.createTime;
                        msgMoveModel.HasDetial = item.alertType == 10 || item.alertType == 1 ? false : true;
                        this.MessageList.Add(msgMoveModel);
                        if (this.PageIndex == 1)
                        {
                            this.FirstMessageList.Add(item);
                        }
                    }

                    // Keeps the paging cache in the same shape as the AI handler: null for page 1,
                    // and the last item of each page under the next page number.
                    if (this.PageIndex == 1)
                    {
                        if (!this.MessageListPreview.ContainsKey(1))
                        {
                            this.MessageListPreview.Add(1, null);
                        }
                        if (!this.MessageListPreview.ContainsKey(this.PageIndex + 1))
                        {
                            this.MessageListPreview.Add(this.PageIndex + 1, dataModel.data.LastOrDefault());
                        }
                    }
                    else
                    {
                        if (!this.MessageListPreview.ContainsKey(this.PageIndex + 1))
                        {
                            this.MessageListPreview.Add(this.PageIndex + 1, dataModel.data.LastOrDefault());
                        }
                    }
                }
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            });
            // Unlike the AI handler, no row images are requested here; only the alert count is
            // refreshed.
            AlarmMessageMgr.GetAlertInfoCount();
        }

        /// <summary>
        /// 绑定告警消息图片
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackBindAlarmMsgPicture(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The argument is expected to be a msgId → image URL map; an empty map or an empty
            // grid does nothing.
            Dictionary<string, string> alarmMsgPictureDic = pArg as Dictionary<string, string>;
            if (alarmMsgPictureDic != null && alarmMsgPictureDic.Count > 0 && this.MessageList != null && this.MessageList.Count > 0)
            {
                foreach (var dataItem in alarmMsgPictureDic)
                {
                    // Each URL is matched to its row by msgId. SingleOrDefault throws if two rows
                    // share a msgId, and ids that are not on the current page are skipped.
                    var messageList = this.MessageList.SingleOrDefault(p => p.msgId == dataItem.Key);
                    if (messageList != null)
                    {
                        // Locking on the row serialises SetCardPicture calls made for the same
                        // row.
                        lock (messageList)
                        {
                            this.SetCardPicture(dataItem.Value, messageList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回调方法
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMsgDataDetail(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The argument array must hold at least the reply, the row and the sort string;
            // shorter or non-array arguments are ignored.
            object[] dataItem = pArg as object[];
            if (dataItem == null)
            {
                return;
            }
            if (dataItem.Count() < 3) return;
            S_GetAlertInfoDetailV3 dataModel = dataItem[0] as S_GetAlertInfoDetailV3;
            MsgMoveModel curRow = dataItem[1] as MsgMoveModel;
            string sortArrStr = dataItem[2] as string;
            // The type is read from the row before the UI work is queued, so the switch below uses
            // the value the row had when the reply arrived.
            int msgType = curRow.msgType;

            // The work is an async lambda, because two branches await an image download before
            // opening their window.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", async () =>
            {
                // On a server error the message is shown and the detail button re-enabled, so the
                // user can try again.
                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(dataModel);
                    curRow.IsDetailEnable = true;
                    return;
                }

                #region 视频类型
                // Without params no window opens; execution goes straight to re-enabling the
                // button.
                if (dataModel?.data?.@params != null)
                {
                    switch (msgType)
                    {
                        // Video alerts play the cloud file. Its length comes from the file name
                        // through GetDuation, and an empty download URL means the video is not
                        // ready yet.
                        case 2:
                        case 11:
                        case 20:
                            {
                                //视频通知类型。行为消息
                                string bigAlertTypeName;
                                msgTypeDicionary.TryGetValue(msgType.ToString(), out bigAlertTypeName);
                                string cloudFileName = dataModel.data.@params.cloudFileName;
                                // GetDuation returns 0 when the name is missing or cannot be
                                // parsed, and the window still opens with that duration.
                                long cloudFileDuration = GetDuation(cloudFileName);

                                if (string.IsNullOrWhiteSpace(dataModel.data.@params.cloudFileDownUrl))
                                {
                                    MessageBox_Ext.Show("云存视频暂未生成，请5分钟后再来查看");
                                    break;
                                }
                                else
                                {
                                    VideoWindow noPictureMsgWindow = new VideoWindow(dataModel, curRow, cloudFileDuration);
                                    noPictureMsgWindow.ShowDialog();
                                }
                                break;
                            }
                        // On this route type 5 needs a second request for the snapshot, which also
                        // includes createTime; its reply goes to
                        // CallBackGetRegionalInvasionSnapImg.
                        case 5:
                            {
                                Dictionary<string, string> dataDic = new Dictionary<string, string>();
                                dataDic.Add("id", curRow.msgId);
                                dataDic.Add("alertType", curRow.msgType.ToString());
                                dataDic.Add("createTime", curRow.createTime);
                                // The same row and sort string are passed on, so the snapshot
                                // handler can open its window and re-enable the button.
                                HttpMgr.SendPost(S_GetSnapImgV3._ID, S_GetSnapImgV3._URL, dataDic, curRow, sortArrStr, 0);
                                break;

                            }
                        // The face detail window also receives the whole MessageList along with
                        // the row.
                        case 7: //人脸告警
                        case 18: //人脸平安告警
                            {
                                FaceAIarmDetailWindow faceAIarmDetail = new FaceAIarmDetailWindow(dataModel.data.@params, dataModel.data.deviceCode, curRow, MessageList);
                                faceAIarmDetail.ShowDialog();
                                break;
                            }
                        // Vehicle detail windows get the params and the device code from the
                        // reply.
                        case 6:
                        case 19:
                            {
                                CarAlarmDetailWindow carAlarmDetailWindow = new CarAlarmDetailWindow(dataModel.data.@params, dataModel.data.deviceCode, curRow);
                                carAlarmDetailWindow.ShowDialog();

                                break;
                            }
                        // These types show a single captured picture. It is downloaded first and
                        // then shown in a topmost dialog; with no picture URL the user is told to
                        // try later.
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                            {
                                if (string.IsNullOrWhiteSpace(dataModel.data.@params.catchPatImageUrl))
                                {
                                    MessageBox_Ext.Show("暂无告警图片，请稍后再试");
                                    break;
                                }
                                // The image is fetched asynchronously so the UI thread is not
                                // blocked during the download.
                                var alarmImage = await UIHelper.GetImageSource(dataModel.data.@params.catchPatImageUrl);
                                // The picture dialog is opened through the UI helper once the
                                // image is ready.
                                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("消息弹窗", () =>
                                {
                                    MsgPictureWindow window = new MsgPictureWindow(alarmImage, curRow)
                                    {
                                        Topmost = true
                                    };
                                    window.ShowDialog();
                                });
                                break;
                            }
                        // Unknown types with params are handled like the picture types: a topmost
                        // picture dialog, or a message when no URL is given.
                        default:
                            {
                                if (string.IsNullOrWhiteSpace(dataModel.data.@params.catchPatImageUrl))
                                {
                                    MessageBox_Ext.Show("暂无告警图片，请稍后再试");
                                }
                                else
                                {
                                    var alarmImage = await UIHelper.GetImageSource(dataModel.data.@params.catchPatImageUrl);
                                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("消息弹窗", () =>
                                    {
                                        MsgPictureWindow window = new MsgPictureWindow(alarmImage, curRow)
                                        {
                                            Topmost = true
                                        };
                                        window.ShowDialog();
                                    });
                                }
                                break;
                            }
                    }
                }
                #endregion

                // Re-enabled after the branch has run, and after its awaited download where there
                // is one.
                curRow.IsDetailEnable = true;
            });
        }

        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackSetCondition(object pArg)
        {
            // Applies the filter dialog's result, delivered by NotifyMsgSetCondition.
            MsgSeletorModel msgSelector = pArg as MsgSeletorModel;
            // Stored in the "yyyy-MM-dd HH:mm:ss:fff" form that Window_MouseLeftButtonDown parses
            // back.
            m_beginDate = msgSelector.beginDate.ToString("yyyy-MM-dd HH:mm:ss:fff");
            m_endDate = msgSelector.endDate.ToString("yyyy-MM-dd HH:mm:ss:fff");
            m_deviceCode = msgSelector.deviceCode;
            // The chip text uses seconds precision, while the request values keep milliseconds.
            TimeSlot = msgSelector.beginDate.ToString("yyyy-MM-dd HH:mm:ss") + "至"
                + msgSelector.endDate.ToString("yyyy-MM-dd HH:mm:ss");
            // From here on, every list request carries startTime and endTime.
            m_IsUsingCondition = true;
            this.DatetimeBtnVis = Visibility.Visible;
            this.DeviceCodeBtnVis = Visibility.Visible;
            // The device chip is only shown when a code was chosen; the time chip is always shown
            // after a condition is applied.
            if (string.IsNullOrEmpty(m_deviceCode))
            {
                DeviceCodeBtnVis = Visibility.Collapsed;
            }
            DeviceCode = m_deviceCode;
            // A new condition always restarts from page 1.
            this.GetFirstPageDataList();
        }

        /// <summary>
        /// 回调方法-信息类型
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetDataList(object pArg)
        {
            // Reacts to a type checkbox. Checking one makes it the only checked box and reloads
            // page 1; unchecking clears the grid and sends no request.
            var curRow = pArg as MsgCheckBoxModel;
            if (curRow.IsChecked == true)
            {
                //单选
                foreach (var item in this.CheckBoxList.Where(t => t.IsChecked == true).ToList())
                {
                    // Single-select: every other checked box is unchecked.
                    if (item.msgType != curRow.msgType)
                    {
                        item.IsChecked = false;
                    }
                }
                this.msgType = curRow.msgType.ToString();
            }
            else
            {
                // The grid and paging reset only when something was shown; msgType is cleared in
                // either case.
                if (this.MessageList.Count > 0)
                {
                    this.MessageList.Clear();
                    this.PageIndex = 1;
                    this.IsNextPageEnable = false;
                }
                this.msgType = null;
                return;
            }
            this.GetFirstPageDataList();
        }

        /// <summary>
        /// 回调方法-刷新列表
        /// </summary>
        /// <param name="pArg"></param>
        public void CallBackRefreshList(object pArg)
        {
            // Expects an object array: item 0 is the type, where -1 means all types, and the
            // optional item 1 is a device code. Anything else is ignored.
            object[] parameters = pArg as object[];
            if (parameters == null)
            {
                return;
            }

            if (parameters.Length < 1)
            {
                return;
            }

            // Convert.ToInt32 accepts numbers or numeric strings for the type.
            int smallType = Convert.ToInt32(parameters[0]);
            // The device code is replaced only when one is supplied. A null item or a non-string
            // value clears it, because the as-cast yields null.
            if (parameters.Length > 1)
            {
                m_deviceCode = parameters[1] as string;
            }

            // Runs on the UI thread; it shows the loading indicator and then asks for the tab
            // layout, whose reply rebuilds the buttons and loads page 1.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI中心消息类型", () =>
            {

                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                this.msgType = smallType.ToString();
                // -1 is turned into an empty msgType, which the list methods read as "use
                // msgTypeInit". Both branches hide the time chip.
                if (this.msgType != "-1")
                {
                    this.DatetimeBtnVis = Visibility.Collapsed;
                }
                else
                {
                    this.DatetimeBtnVis = Visibility.Collapsed;
                    this.msgType = "";
                }
                // The device chip follows the supplied code; a non-empty code is also copied to
                // DeviceCode for display.
                if (string.IsNullOrEmpty(m_deviceCode))
                {
                    this.DeviceCodeBtnVis = Visibility.Collapsed;
                }
                else
                {
                    this.DeviceCodeBtnVis = Visibility.Visible;
                    DeviceCode = m_deviceCode;
                }
                // Requests the tab and type layout; CallBackGetTypeList handles the reply.
                HttpMgr.SendPost(S_GetTabAlertTypeList._ID, S_GetTabAlertTypeList._URL, "", true);
            });
        }

        /// <summary>
        /// Rebuilds the type buttons, the name maps and msgTypeInit from the tab layout, then loads
        /// page 1 with the current msgType.
        /// </summary>
        private void CallBackGetTypeList(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The argument is either the reply itself or an array of the reply and a flag; when
            // the flag is true, error messages are not shown.
            S_GetTabAlertTypeList dataModel = null;
            bool isFirstTime = false;
            if (pArg is S_GetTabAlertTypeList)
            {
                dataModel = pArg as S_GetTabAlertTypeList;
            }
            else
            {
                object[] showNetMsg = pArg as object[];
                dataModel = showNetMsg[0] as S_GetTabAlertTypeList;
                isFirstTime = Convert.ToBoolean(showNetMsg[1]);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI中心消息类型", () =>
            {
                // The loading indicator raised in CallBackRefreshList is turned off first, so an
                // error reply does not leave it showing.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                if (dataModel.code != 0)
                {
                    if (!isFirstTime)
                    {
                        NetDataCommon.ShowNetMsg(dataModel);
                    }

                    return;
                }
                // All maps and controls are rebuilt from scratch, so types dropped by the server
                // disappear and none are doubled.
                this.msgTypeDicionary.Clear();
                this.msgTypeTabDicionary.Clear();
                this.msgTypeInit = null;
                this.buttons.Clear();
                // Needs the control from getWin; its leftColumn grid is emptied of both children
                // and rows.
                window.leftColumn.Children.Clear();
                window.leftColumn.RowDefinitions.Clear();
                // The row counter starts at -1 and is incremented before each row is added, so the
                // first row is row 0.
                int row = -1;
                // Layout per type group: a 32-high title row, then, for the "AI告警" tab's
                // bigAlertType 3 group only, a 40-high "全部AI告警" button, then one 40-high button
                // per small type.
                foreach (AlertTabInfo alertTabInfo in dataModel.data)
                {
                    foreach (AlertTypeInfoDto data in alertTabInfo.data)
                    {
                        row++;

                        // One grid row is added per child, so row indices stay aligned with the
                        // RowDefinitions.
                        RowDefinition titleRow = new RowDefinition();
                        titleRow.Height = new GridLength(32);
                        window.leftColumn.RowDefinitions.Add(titleRow);

                        LabelExtended title = new LabelExtended();
                        title.Content = data.bigAlertTypeName;
                        title.VerticalAlignment = VerticalAlignment.Center;
                        Grid.SetRow(title, row);
                        Grid.SetColumn(title, 0);
                        window.leftColumn.Children.Add(title);

                        // The "全部AI告警" button maps to "" in buttons; clicking it makes
                        // CheckBox_Checked fall back to msgTypeInit.
                        if (alertTabInfo.tabName == "AI告警" && data.bigAlertType == 3)
                        {
                            row++;

                            RowDefinition allRow = new RowDefinition();
                            allRow.Height = new GridLength(40);
                            window.leftColumn.RowDefinitions.Add(allRow);

                            IconTextTab all = new IconTextTab();
                            all.Content = "全部AI告警  ";
                            all.Checked += CheckBox_Checked;
                            all.HorizontalAlignment = HorizontalAlignment.Left;
                            all.VerticalAlignment = VerticalAlignment.Center;
                            all.Height = 32;
                            all.IconMargin = new Thickness(3, 3, 10, 3);
                            all.Width = 140;
                            all.ImageFocus = Application.Current.Resources["AllAiIcon"] as ImageSource;
                            all.ImageOut = Application.Current.Resources["AllAiIcon"] as ImageSource;
                            all.ImageOver = Application.Current.Resources["AllAiIcon"] as ImageSource;
                            all.IconImage = Application.Current.Resources["AllAiIcon"] as ImageSource;
                            // This button is what GetMsgDataList toggles when msgType is empty.
                            this.buttons.Add(all, "");
                            Grid.SetRow(all, row);
                            Grid.SetColumn(all, 0);
                            window.leftColumn.Children.Add(all);
                        }
                        // Each small type becomes a button, a label entry in msgTypeDicionary and
                        // a tab entry in msgTypeTabDicionary. Both dictionaries use Add, so a
                        // small type repeated in the reply makes Add throw.
                        foreach (var item in data.smallAlertTypeList)
                        {
                            row++;

                            RowDefinition buttonRow = new RowDefinition();
                            buttonRow.Height = new GridLength(40);
                            window.leftColumn.RowDefinitions.Add(buttonRow);

                            IconTextTab button = new IconTextTab();
                            // Pads short names so the labels line up: each character fewer than 6
                            // adds three spaces. A 4-character name gets 2 × 3 = 6 spaces, and
                            // names of 6 or more characters get none.
                            int length = item.smallAlertTypeName.Length;
                            int count = 6 - length;
                            button.Content = button.Content?.ToString() + item.smallAlertTypeName;
                            for (int i = 0; i < count; i++)
                            {
                                button.Content = button.Content?.ToString() + "   ";
                            }

                            // Every type button shares CheckBox_Checked, which looks up its type
                            // in buttons.
                            button.Checked += this.CheckBox_Checked;
                            button.HorizontalAlignment = HorizontalAlignment.Left;
                            button.VerticalAlignment = VerticalAlignment.Center;
                            button.Height = 32;
                            // The icon is chosen by small type; a null type or a number not listed
                            // here leaves the button without an icon.
                            if (item.smallAlertType != null)
                            {
                                switch (item.smallAlertType)
                                {


                                    case 1://离线
                                        {
                                            button.ImageFocus = Application.Current.Resources["OfflineIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["OfflineIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["OfflineIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["OfflineIcon"] as ImageSource;
                                            break;
                                        }
                                    case 2://画面转态
                                        {
                                            button.ImageFocus = Application.Current.Resources["ScreenChangeIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["ScreenChangeIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["ScreenChangeIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["ScreenChangeIcon"] as ImageSource;
                                            break;
                                        }
                                    case 3://画面异常
                                        {
                                            button.ImageFocus = Application.Current.Resources["PictureAbnormalIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["PictureAbnormalIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["PictureAbnormalIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["PictureAbnormalIcon"] as ImageSource;
                                            break;
                                        }

                                    case 4://缩时录影
                                        {
                                            button.ImageFocus = Application.Current.Resources["EpitomeOfTimeIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["EpitomeOfTimeIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["EpitomeOfTimeIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["EpitomeOfTimeIcon"] as ImageSource;
                                            break;
                                        }
                                    case 5://区域入侵
                                        {
                                            button.ImageFocus = Application.Current.Resources["RegionalIntrusionMaskAiIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["RegionalIntrusionMaskAiIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["RegionalIntrusionMaskAiIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["RegionalIntrusionMaskAiIcon"] as ImageSource;
                                            break;
                                        }
                                    case 6://车辆
                                        {
                                            button.ImageFocus = Application.Current.Resources["CarAiIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["CarAiIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["CarAiIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["CarAiIcon"] as ImageSource;
                                            break;
                                        }
                                    case 7://人脸
                                        {
                                            button.ImageFocus = Application.Current.Resources["FaceIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["FaceIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["FaceIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["FaceIcon"] as ImageSource;
                                            break;
                                        }
                                    case 10://上线
                                        {
                                            button.ImageFocus = Application.Current.Resources["OnLineIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["OnLineIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["OnLineIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["OnLineIcon"] as ImageSource;
                                            break;
                                        }
                                    case 11://人形搜索
                                        {
                                            button.ImageFocus = Application.Current.Resources["SomeoneMovesIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["SomeoneMovesIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["SomeoneMovesIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["SomeoneMovesIcon"] as ImageSource;
                                            break;
                                        }
                                    case 12://客流统计
                                        {
                                            button.ImageFocus = Application.Current.Resources["PassengerFlowStatisticsIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["PassengerFlowStatisticsIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["PassengerFlowStatisticsIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["PassengerFlowStatisticsIcon"] as ImageSource;
                                            break;
                                        }
                                    case 13://动火作业
                                        {
                                            button.ImageFocus = Application.Current.Resources["KitchenIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["KitchenIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["KitchenIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["KitchenIcon"] as ImageSource;
                                            break;
                                        }
                                    case 14://厨房
                                        {
                                            button.ImageFocus = Application.Current.Resources["SmokeIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["SmokeIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["SmokeIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["SmokeIcon"] as ImageSource;
                                            break;
                                        }
                                    case 15://抽烟
                                        {
                                            button.ImageFocus = Application.Current.Resources["MaskIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["MaskIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["MaskIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["MaskIcon"] as ImageSource;
                                            break;
                                        }
                                    case 16://打电话
                                        {
                                            button.ImageFocus = Application.Current.Resources["PhoneIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["PhoneIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["PhoneIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["PhoneIcon"] as ImageSource;
                                            break;
                                        }
                                    case 17://抽烟
                                        {
                                            button.ImageFocus = Application.Current.Resources["FireIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["FireIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["FireIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["FireIcon"] as ImageSource;
                                            break;
                                        }
                                    case 18://人脸平安告警
                                        {
                                            button.ImageFocus = Application.Current.Resources["FacePinganIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["FacePinganIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["FacePinganIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["FacePinganIcon"] as ImageSource;
                                            break;
                                        }
                                    case 19://车辆平安告警
                                        {
                                            button.ImageFocus = Application.Current.Resources["CarPinganIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["CarPinganIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["CarPinganIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["CarPinganIcon"] as ImageSource;
                                            break;
                                        }
                                    case 20://区域入侵告警
                                        {
                                            button.ImageFocus = Application.Current.Resources["RegionalIntrusionMaskPinganIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["RegionalIntrusionMaskPinganIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["RegionalIntrusionMaskPinganIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["RegionalIntrusionMaskPinganIcon"] as ImageSource;
                                            break;
                                        }
                                    case 21://大象检测告警
                                        {
                                            button.ImageFocus = Application.Current.Resources["ElephantIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["ElephantIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["ElephantIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["ElephantIcon"] as ImageSource;
                                            break;
                                        }
                                    case 22://电动车告警
                                        {
                                            button.ImageFocus = Application.Current.Resources["ElectricVehicleIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["ElectricVehicleIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["ElectricVehicleIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["ElectricVehicleIcon"] as ImageSource;
                                            break;
                                        }
                                    case 23://区域入侵涉水告警
                                        {
                                            button.ImageFocus = Application.Current.Resources["RegionalIntrusionMaskWaterIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["RegionalIntrusionMaskWaterIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["RegionalIntrusionMaskWaterIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["RegionalIntrusionMaskWaterIcon"] as ImageSource;
                                            break;
                                        }
                                    case 24:
                                        {
                                            button.ImageFocus = Application.Current.Resources["DetentionAlarmIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["DetentionAlarmIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["DetentionAlarmIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["DetentionAlarmIcon"] as ImageSource;
                                            break;
                                        }
                                    case 25:
                                        {
                                            button.ImageFocus = Application.Current.Resources["CrowdGatheringIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["CrowdGatheringIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["CrowdGatheringIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["CrowdGatheringIcon"] as ImageSource;
                                            break;
                                        }
                                    case 26:
                                        {
                                            button.ImageFocus = Application.Current.Resources["ProtectiveClothingIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["ProtectiveClothingIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["ProtectiveClothingIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["ProtectiveClothingIcon"] as ImageSource;
                                            break;
                                        }
                                    case 27:
                                        {
                                            button.ImageFocus = Application.Current.Resources["ParabolaIcon"] as ImageSource;
                                            button.ImageOut = Application.Current.Resources["ParabolaIcon"] as ImageSource;
                                            button.ImageOver = Application.Current.Resources["ParabolaIcon"] as ImageSource;
                                            button.IconImage = Application.Current.Resources["ParabolaIcon"] as ImageSource;
                                            break;
                                        }
                                    case 28:
                                    {
                                        button.ImageFocus = Application.Current.Resources["SafeCapIcon"] as ImageSource;
                                        button.ImageOut = Application.Current.Resources["SafeCapIcon"] as ImageSource;
                                        button.ImageOver = Application.Current.Resources["SafeCapIcon"] as ImageSource;
                                        button.IconImage = Application.Current.Resources["SafeCapIcon"] as ImageSource;
                                        break;
                                    }
                                }
                            }
                            button.IconMargin = new Thickness(3, 3, 10, 3);
                            button.Width = 140;
                            // Stored as text; the query sends this string as alertTypeList.
                            this.buttons.Add(button, item.smallAlertType.ToString());
                            Grid.SetRow(button, row);
                            Grid.SetColumn(button, 0);
                            window.leftColumn.Children.Add(button);
                            // Labels rows as "bigName-smallName".
                            this.msgTypeDicionary.Add(item.smallAlertType.ToString(), data.bigAlertTypeName + "-" + item.smallAlertTypeName);
                            // Lets the list methods pick the AI or the behaviour endpoint for a
                            // single selected type.
                            this.msgTypeTabDicionary.Add(item.smallAlertType, alertTabInfo.tabName);
                            // Types in groups whose bigAlertType is 3, 4 or 5 make up msgTypeInit,
                            // the default list sent when nothing is selected.
                            if (data.bigAlertType == 3 || data.bigAlertType == 4 || data.bigAlertType == 5)
                            {
                                this.msgTypeInit = this.msgTypeInit + "," + item.smallAlertType;
                            }
                        }
                    }
                }
                // msgTypeInit is built as ","-prefixed parts, so its first character is dropped.
                // For example, null + ",5" + ",6" = ",5,6" becomes "5,6". If no type qualified it
                // stays null.
                this.msgTypeInit = this.msgTypeInit?.Remove(0, 1);
                this.msgTypeDicionary.TryGetValue(msgType, out string strTypeName);
                // Loads page 1 with the rebuilt maps, keeping whatever msgType was already set.
                this.GetFirstPageDataList();
            });
        }


        /// <summary>
        /// Handler for every type button. The button's type string becomes msgType, and page 1 is
        /// requested through ChangeTabGetMsgDataList.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            IconTextTab tab = sender as IconTextTab;
            // The indexer throws for a sender that is not in buttons, which only happens for
            // buttons created outside CallBackGetTypeList.
            msgType = buttons[tab];
            // Restarts paging at page 1; FirstMessageList is cleared so that the coming page-1
            // reply refills it.
            m_LastPageIndex = 1;
            this.FirstMessageList.Clear();
            this.ChangeTabGetMsgDataList();
        }

        /// <summary>
        /// Handles the snapshot reply. The argument array must hold the reply, the row, the sort
        /// string and a numeric code.
        /// </summary>
        public void CallBackGetRegionalInvasionSnapImg(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] dataItem = pArg as object[];
            // Fewer than four items means the code is missing, so nothing happens and the row's
            // button stays disabled.
            if (dataItem.Count() < 4) return;
            S_GetSnapImgV3 dataModel = dataItem[0] as S_GetSnapImgV3;
            MsgMoveModel curRow = dataItem[1] as MsgMoveModel;
            string sortArrStr = dataItem[2] as string;
            // The code chooses the window. The codes' meanings are noted on the case labels.
            int code = Convert.ToInt32(dataItem[3]);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区域入侵获取图片", () =>
            {
                switch (code)
                {
                    // With no picture data the user is told that a cloud plan is required; with
                    // data the capture window opens anyway.
                    case 10163://无录像回放视频权限
                    case 20001://未开通云存套餐
                        {
                            // The data field carries the snapshot; when it is empty the video-only
                            // window is shown instead.
                            if (string.IsNullOrEmpty(dataModel.data))
                            {
                                MessageBox_Ext.Show("设备尚未开通绑定云存套餐，无法查看对应时间点的视频", "无法查看回放视频", MessageBox_ExtButton.JmmpToGuide);
                            }
                            else
                            {
                                VideoCapturePictureWindow win = new VideoCapturePictureWindow(curRow, sortArrStr, code, dataModel);
                                win.ShowDialog();

                            }
                            break;
                        }
                    // Successful codes: the video window when there is no snapshot, otherwise the
                    // capture window.
                    case 0://抓拍图获取成功 0
                    case 10161://查询不到对应时间点视频源 10161
                    case 10162://成功获取视频资源 10162
                        {
                            if (string.IsNullOrEmpty(dataModel.data))
                            {
                                RegionVideoWindow RegionVideoWindow = new RegionVideoWindow(curRow, sortArrStr, "区域入侵");
                                RegionVideoWindow.ShowDialog();
                            }
                            else
                            {
                                VideoCapturePictureWindow win = new VideoCapturePictureWindow(curRow, sortArrStr, code, dataModel);
                                win.ShowDialog();
                            }
                            break;
                        }
                    // Any other code shows the server's message.
                    default:
                        {
                            NetDataCommon.ShowNetMsg(dataModel);
                            break;
                        }
                }
                // Re-enables detail on every code path once the dialog has closed.
                curRow.IsDetailEnable = true;
            });
        }

        /// <summary>
        /// Builds the same list query as GetMsgDataList but sends it directly. It is reached from a
        /// type button, or from GetMsgDataList when msgType is a comma list.
        /// </summary>
        public void ChangeTabGetMsgDataList()
        {
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            // Asks for the page held in m_LastPageIndex, which CheckBox_Checked has just reset to
            // 1.
            dataDic.Add("pageNo", m_LastPageIndex.ToString());
            dataDic.Add("pageSize", this.PageSize.ToString());
            // An empty selection is replaced by the default list, so the request and the stored
            // selection agree.
            if (string.IsNullOrEmpty(this.msgType))
            {
                this.msgType = msgTypeInit;
            }
            dataDic.Add("alertTypeList", this.msgType);
            // Time bounds are only sent while a condition is active.
            if (m_IsUsingCondition)
            {
                dataDic.Add("startTime", m_beginDate);
                dataDic.Add("endTime", m_endDate);
            }
            if (!string.IsNullOrEmpty(m_deviceCode))
            {
                dataDic.Add("deviceCode", m_deviceCode);
            }
            // Sent on every list request from this class.
            dataDic.Add("alertSearchSwitch", "1");
          
            // An empty or comma-separated type list always goes to the AI summary endpoint, for
            // example the "全部AI告警" button falling back to msgTypeInit such as "5,6".
            if (string.IsNullOrEmpty(this.msgType) || this.msgType.Contains(","))
            {
                HttpMgr.SendPost(S_GetAiAlertInfoList._ID, S_GetAiAlertInfoList._URL, dataDic);//AI查询用汇总接口
                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            }
            else
            {
                // A single type uses the AI endpoint only when its tab is "AI告警"; otherwise it
                // goes to the behaviour endpoint.
                if (msgTypeTabDicionary.ContainsKey(Convert.ToInt32(msgType)) && msgTypeTabDicionary[Convert.ToInt32(msgType)] == "AI告警")
                {
                    IsAiTab = true;
                    HttpMgr.SendPost(S_GetAiAlertInfoList._ID, S_GetAiAlertInfoList._URL, dataDic);//AI查询用汇总接口
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                }
                else
                {
                    IsAiTab = false;
                    // A behaviour type needs a device code. Without one, the grid is cleared and
                    // the hint is shown instead of sending a request.
                    if (!string.IsNullOrEmpty(m_deviceCode))
                    {
                        HttpMgr.SendPost(S_GetAlertInfoListV3._ID, S_GetAlertInfoListV3._URL, dataDic);//行为消息查询用接口
                        HasNoDeviceCode = false;
                    }
                    else//对于行为消息tab，没有选择摄像机编码时清空数据返回无消息记录时添加提示
                    {
                        MessageList.Clear();
                        HasNoDeviceCode = true;
                    }

                }
            }
        }

        /// <summary>
        /// Main list query. It chooses between toggling the all-AI button, the AI endpoint and the
        /// behaviour endpoint, based on msgType and the tab map.
        /// </summary>
        public void GetMsgDataList()
        {
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("pageNo", m_LastPageIndex.ToString());
            dataDic.Add("pageSize", this.PageSize.ToString());
            // An empty selection sends the default list; msgType itself is only filled in at the
            // end of this method.
            if (string.IsNullOrEmpty(this.msgType))
            {
                dataDic.Add("alertTypeList", this.msgTypeInit);
            }
            else
            {
                dataDic.Add("alertTypeList", this.msgType);
            }

            //产品目前确定都可以约束开始时间最大范围
            if (m_IsUsingCondition)
            {
                dataDic.Add("startTime", m_beginDate);
                dataDic.Add("endTime", m_endDate);
            }
            // The device code is optional for the AI endpoint but required for the behaviour
            // endpoint below.
            if (!string.IsNullOrEmpty(m_deviceCode))
            {
                dataDic.Add("deviceCode", m_deviceCode);
            }

            dataDic.Add("alertSearchSwitch", "1");
       
            //如果msgType为null直接撑开tab，展示告警类型Tab和AITab，并通知页面加载AI数据
            if (string.IsNullOrEmpty(this.msgType))
            {
                // With no selection, the "" button is unchecked and then checked again. Checked
                // fires only on a change to checked, so this always runs CheckBox_Checked even if
                // the button was already checked; that handler then sends the request.
                foreach (IconTextTab button in this.buttons.Keys)
                {
                    if (this.buttons[button] == "")
                    {
                        button.IsChecked = false;
                        button.IsChecked = true;
                    }
                }
            }
            else
            {
                // Several types go through ChangeTabGetMsgDataList, which sends them to the AI
                // summary endpoint.
                if (this.msgType.Contains(","))
                {
                    this.ChangeTabGetMsgDataList();
                }
                else
                {
                    // The tab map decides the endpoint for a single type; a type missing from the
                    // map counts as non-AI.
                    if (msgTypeTabDicionary.ContainsKey(Convert.ToInt32(msgType)) && msgTypeTabDicionary[Convert.ToInt32(msgType)] == "AI告警")
                    {
                        IsAiTab = true;
                        HttpMgr.SendPost(S_GetAiAlertInfoList._ID, S_GetAiAlertInfoList._URL, dataDic);//AI查询用汇总接口
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                    }
                    else
                    {
                        IsAiTab = false;
                        // Behaviour types without a device code send nothing. Unlike
                        // ChangeTabGetMsgDataList, the current rows are left in place here.
                        if (!string.IsNullOrEmpty(m_deviceCode))
                        {
                            HasNoDeviceCode = false;
                            HttpMgr.SendPost(S_GetAlertInfoListV3._ID, S_GetAlertInfoListV3._URL, dataDic);//行为消息查询用接口
                            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                        }
                        else//对于行为消息tab，没有选择摄像机编码时清空数据返回无消息记录时添加提示
                        {
                            HasNoDeviceCode = true;
                        }
                    }
                }
            }
            // Stores the default list as the selection, so later paging requests and the filter
            // dialog see the same types.
            if (string.IsNullOrEmpty(this.msgType))
            {
                this.msgType = msgTypeInit;
            }
        }

        /// <summary>
        /// Derives a video length in seconds from a cloud file name made of two 14-digit
        /// "yyyyMMddHHmmss" stamps joined by '-'. Only the first 14 characters after the dash are
        /// read. Stamps 90 seconds apart give 90.
        /// </summary>
        public long GetDuation(string fileName)
        {
            long cloudFileDuration = 0;
            if (string.IsNullOrEmpty(fileName))
            {
                return cloudFileDuration;
            }
            try
            {
                // Only the first two '-' parts are used. A name without '-' makes the index fail,
                // and that is caught below.
                string[] startPart = fileName.Split('-');
                string startTime = startPart[0];
                // Substring throws when the second part is shorter than 14 characters; the catch
                // then returns 0.
                string endTime = startPart[1].Substring(0, 14);
                DateTime start = DateTime.ParseExact(startTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentUICulture);
                DateTime end = DateTime.ParseExact(endTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentUICulture);
                // An end before the start counts as no length.
                if (start > end)
                {
                    return 0;
                }
                // Whole seconds; Convert.ToInt64 rounds any fractional part.
                cloudFileDuration = Convert.ToInt64(end.Subtract(start).TotalSeconds);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("尝试获取时长失败 + " + e.Message, LogType.Error);
                cloudFileDuration = 0;
            }
            return cloudFileDuration;
        }

        /// <summary>
        /// Normalises a server time to three colon parts. Input that already has three parts, or
        /// whose last part is two characters, is returned unchanged. Otherwise the last part is
        /// dropped: "x 12:30:45:123" becomes "x 12:30:45".
        /// </summary>
        private string DateTimeConvert(string input)
        {
            string result = "";

            try
            {
                // Input without ':' gives one part and ends with the empty result. Null input
                // throws inside the try and is returned unchanged.
                var timeParts = input.Split(':').ToList();
                if (timeParts.Count() > 1)
                {
                    if (timeParts.Count == 3)
                    {
                        return input;
                    }

                    // A two-character last part is treated as seconds, so the value is already
                    // complete.
                    var last = timeParts[timeParts.Count - 1];
                    if (last.Length == 2)
                    {
                        return input;
                    }
                    else
                    {
                        // The last part is taken to be the milliseconds part and is removed before
                        // the parts are joined again.
                        timeParts.Remove(last);
                        result = String.Join(":", timeParts);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("尝试转换平台时间失败: " + input + "," + ex.Message, LogType.Error);
                // On failure the raw text is shown rather than an empty cell.
                return input;
            }

            return result;
        }



        /// <summary>
        /// Records the given alert as the paging boundary in m_MsgDataSortDto; GetFirstPageDataList
        /// resets it to null.
        /// </summary>
        private void SetArrData(AlertInfoDto alertInfoDto)
        {
            this.m_MsgDataSortDto = this.GetSortDto(alertInfoDto);
        }



        /// <summary>
        /// 取数据组成排序字符串
        /// </summary>
        /// <param name="alertInfoDto"></param>
        /// <returns></returns>
        private string BuildSortArrStr(MsgDataSortDto alertInfoDto)
        {
            // Joins eight fields of the DTO in a fixed order with commas. Null values become empty
            // strings, so every field keeps its place: id "m1", type "7", device "D1" and the rest
            // empty give "m1,7,D1,,,,,".
            List<string> sortArr = new List<string>();
            // The field order is part of the string's format; DetailExcute passes it on to the
            // detail and snapshot windows.
            List<string> sortKeys = new List<string> { "id", "alertType", "deviceCode", "deviceName", "createTime", "alertSource", "featureId", "msg_req_no" };
            PropertyValue<MsgDataSortDto> propertyValue = new PropertyValue<MsgDataSortDto>(alertInfoDto);
            try
            {
                foreach (var item in sortKeys)
                {
                    // Fields are read by name through PropertyValue; a null value becomes an empty
                    // entry.
                    string para = propertyValue.Get(item) == null ? "" : propertyValue.Get(item).ToString();
                    sortArr.Add(para);
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + e.Message, LogType.Error);
            }
            // If a lookup throws, the values gathered up to that point are still joined and
            // returned.
            return String.Join(",", sortArr);
        }


        /// <summary>
        /// Copies an AlertInfoDto into a MsgDataSortDto, turning every null into an empty string
        /// and the numeric fields into text.
        /// </summary>
        private MsgDataSortDto GetSortDto(AlertInfoDto alertInfoDto)
        {
            MsgDataSortDto msg = new MsgDataSortDto();
            msg.id = alertInfoDto.id ?? "";
            msg.deviceCode = alertInfoDto.deviceCode ?? "";
            msg.content = alertInfoDto.content ?? "";
            // A null alertType becomes "", and any other value becomes its number as text.
            msg.alertType = (alertInfoDto.alertType == null ? "" : alertInfoDto.alertType.ToString()) ?? "";
            msg.createTime = alertInfoDto.createTime ?? "";
            msg.updateTime = alertInfoDto.updateTime ?? "";
            msg.deviceCode = alertInfoDto.deviceCode ?? "";
            msg.deviceName = alertInfoDto.deviceName ?? "";
            msg.msg_req_no = alertInfoDto.msg_req_no ?? "";
            // featureId and alertSource follow the same rule: empty for null, otherwise
            // ToString().
            msg.featureId = alertInfoDto.featureId != null ? alertInfoDto.featureId.ToString() : "";
            msg.alertSource = (alertInfoDto.alertSource == null ? "" : alertInfoDto.alertSource.ToString()) ?? "";
            return msg;
        }

        /// <summary>
        /// 点击搜索框唤醒查询页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only reopens the filter while a condition is applied; otherwise a click on the
            // search box does nothing.
            if (m_IsUsingCondition)
            {
                DateTime datatimeStart, datatimeEnd;
                // Both dates are null after the time chip has been removed; the dialog then starts
                // from today, 00:00:00 to 23:59:59.
                if (m_beginDate == null && m_endDate == null)
                {
                    datatimeStart = DateTime.Now.Date;
                    datatimeEnd = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
                }
                else
                {
                    // Parses the exact format written by CallBackSetCondition and MsgFilterExcute;
                    // a value in any other format would make ParseExact throw.
                    datatimeStart = DateTime.ParseExact(m_beginDate, "yyyy-MM-dd HH:mm:ss:fff", System.Globalization.CultureInfo.CurrentUICulture);
                    datatimeEnd = DateTime.ParseExact(m_endDate, "yyyy-MM-dd HH:mm:ss:fff", System.Globalization.CultureInfo.CurrentUICulture);
                }
                MessageFilteringWindow messageFilteringWindow = new MessageFilteringWindow(datatimeStart, datatimeEnd, m_deviceCode, this.msgType);
                messageFilteringWindow.ShowDialog();
            }

        }

        /// <summary>  
        /// 清空全部回调事件.  
        /// </summary>  
        private void ClearCurrentListener()
        {
            // Removes the handlers for every id that AddCurrentListener registers, the same ten
            // ids.
            EventMgr.ClearListener(S_GetAiAlertInfoList._ID);//AI查询用汇总接口
            EventMgr.ClearListener(S_GetAlertInfoListV3._ID);//行为消息查询用接口
            EventMgr.ClearListener(S_GetAlertInfoDetailV3._ID);//获取详情
            EventMgr.ClearListener(S_GetSnapImgV3._ID);
            EventMgr.ClearListener(EventId.NotifyMsgSetCondition);
            EventMgr.ClearListener(EventId.NotifyMsgCheckBoxChecked);
            EventMgr.ClearListener(EventId.NotifyGetMsgCenterData);
            EventMgr.ClearListener(S_GetTabAlertTypeList._ID);//获取行为消息配置
            EventMgr.ClearListener(EventId.NotifyBindAlarmMsgPicture);
            EventMgr.ClearListener(EventId.NotifyWarnListMsg);
        }

        /// <summary>  
        /// 添加回调事件.  
        /// </summary>  
        private void AddCurrentListener()
        {
            // Each server reply id and app event is routed to one handler of this instance; the
            // ids are cleared first so that each has a single handler.
            EventMgr.AddListener(S_GetAiAlertInfoList._ID, CallBackGetAiMsgDataList);//AI查询用汇总接口
            EventMgr.AddListener(S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);//行为消息查询详情
            EventMgr.AddListener(S_GetSnapImgV3._ID, CallBackGetRegionalInvasionSnapImg);//详情
            EventMgr.AddListener(S_GetAlertInfoListV3._ID, CallBackGetMsgDataList);//行为消息查询用接口
            EventMgr.AddListener(EventId.NotifyMsgSetCondition, CallBackSetCondition);//消息中心查询
            EventMgr.AddListener(EventId.NotifyMsgCheckBoxChecked, CallBackGetDataList);//列表数据
            EventMgr.AddListener(EventId.NotifyGetMsgCenterData, CallBackRefreshList);//查询类型
            EventMgr.AddListener(S_GetTabAlertTypeList._ID, CallBackGetTypeList);//获取行为消息配置

            // NotifyWarnListMsg reloads page 1 through PageChangeExcute.
            EventMgr.AddListener(EventId.NotifyWarnListMsg, PageChangeExcute);//notify page change
            EventMgr.AddListener(EventId.NotifyBindAlarmMsgPicture, CallBackBindAlarmMsgPicture);//listview绑定图片逻辑格式
        }

        /// <summary>
        /// Loads a row's card image. A URL is downloaded off the UI thread and decoded on it; an
        /// empty URL sets the default no-picture background, which the built-in background wins
        /// over for types 1, 3, 10 and 12.
        /// </summary>
        private void SetCardPicture(string url, MsgMoveModel msgMoveModel)
        {
            try
            {
                // Only a non-empty URL is downloaded.
                if (!string.IsNullOrEmpty(url))
                {
                    // The download runs on the thread pool; any failure becomes null, so the
                    // continuation below never sees an exception.
                    Task<byte[]> taskbgImageUrl = System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            return HttpMgr.GetImageFromResponse(url, null); ;
                        }
                        catch { return null; }
                    });

                    // Runs once the download task completes; a null result, from a failure, leaves
                    // the row's current image.
                    taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                    {
                        if (taskbgImageUrl.Result != null)
                        {
                            // The bytes are wrapped in a stream for BitmapFrame.Create, which
                            // decodes them on the UI thread.
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(taskbgImageUrl.Result);
                            // The image is assigned on the UI thread at Background priority,
                            // because MsgImage is bound to the grid.
                            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置消息中心列表卡片图片", () =>
                            {
                                try
                                {
                                    msgMoveModel.MsgImage = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                }
                                catch (NotSupportedException ex)
                                {
                                    LogHelper.WriteLog($"设置消息中心列表卡片图片失败：{ex.Message}", LogType.Error);
                                }
                            }, DispatcherPriority.Background);
                        }
                    });
                }
                else
                {
                    // An empty URL first sets the default background. getPicture, called inside,
                    // queues another UI update, so for types 1, 3, 10 and 12 their own background
                    // replaces the default afterwards.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置消息中心列表卡片图片", () =>
                    {
                        try
                        {
                            msgMoveModel.MsgImage = Application.Current.Resources["NoPictureDefaultSmallBackground"] as ImageSource;
                            getPicture(msgMoveModel);
                        }
                        catch (NotSupportedException ex)
                        {
                            LogHelper.WriteLog($"设置消息中心列表卡片图片失败：{ex.Message}", LogType.Error);
                        }
                    }, DispatcherPriority.Background);
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
