/*
 * Drives the application's main window. The constructor builds the commands, subscribes to
 * EventMgr events and starts the clock. The Window_Loaded command receives the RalleRel window and
 * stores it in ralleRel, and from then on the handlers read and change that window's tabs, layout
 * grids, popup and size directly. Window sizing uses a custom maximize toggle (SwitchNormalMaxSize
 * with ToMaxSize and ToNormalSize), a Win32 hook that keeps the aspect ratio while the user drags
 * (DragHook) and a WM_GETMINMAXINFO hook for the native maximize used in full screen. Logout sends
 * an out-login request whose callback clears state, closes the window and relaunches the
 * executable, while a plain close tears down the SDKs and kills the process. Log collection zips
 * recent logs and configuration folders, uploads each archive file and decides completion in the
 * upload callback through static per-archive counters.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.Common;
using IModelDataHandle.RunData;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter;
using CyveNo.Views.MessagesCenter.Vms;
using DrareTra.Event;
using IModelDataHandle;
using DrareTra.Net;
using CyveNo.ViewForEyes.WebAICenter;
using CyveNo.Sdk;
using DrareTra;
using System.Runtime.InteropServices;
using DrareTra.Helpers;
using CyveNo.Views;
using CyveNo.Net;
using ICSharpCode.SharpZipLib.Zip;
using CyveNo.Live;
using CyveNo.Function;
using CyveNo.Device;
using TELNERIO.Jpush;

namespace CyveNo.VM
{
    /// <summary>
    /// Main窗体VM
    /// </summary>
    public class MainWindowVM : ViewModelBase
    {
        /// <summary>
        /// Size limit handed to FileCompressZipHelper.Compress together with ZipDataUnit.MB when
        /// the log archive is built.
        /// </summary>
        public static int compressUnit = 25;
        /// <summary>
        /// Keyed by archive name without extension: how many files carrying that name were found
        /// for upload. CallBackUploadFile compares its own counter against this to know when every
        /// file of one collection has been answered.
        /// </summary>
        public static Dictionary<string, int> logTotalRecord = new Dictionary<string, int>();
        /// <summary>
        /// Per archive name, how many upload callbacks have arrived so far. The entry is removed
        /// together with the total once the collection finishes or fails.
        /// </summary>
        public static Dictionary<string, int> logCountRecord = new Dictionary<string, int>();
        /// <summary>
        /// Static so DisposeAddInProcess can read it on its own thread. OutLoginCallBack sets it
        /// before closing the window, so the teardown started by Window_Closing also calls
        /// api_common_logout.
        /// </summary>
        public static bool m_IsLogout = false;
        /// <summary>
        /// Set when the patrol popup was open at the moment the window was minimized, so
        /// UpdatePatrolTip reopens it on restore. Only PatrolLook and PatrolTipClose clear it.
        /// </summary>
        private bool needShow = false;
        /// <summary>
        /// Last array received from NotifyPatrolEnd. Index 0 is the tip text; indexes 1 to 3 are
        /// what PatrolLook passes to the report window.
        /// </summary>
        private object[] patrolObjArr;
        /// <summary>
        /// Gate for log collection. UploadLogExcute sets it before zipping. It is cleared by
        /// CallBackUploadFile when every file has been answered or one has failed, or by the catch
        /// in UploadLogExcute.
        /// </summary>
        private bool isUploading = false;
        /// <summary>
        /// The main window, captured in Window_Loaded. Most handlers use it without a null check,
        /// so they rely on the load having happened first.
        /// </summary>
        private RalleRel ralleRel;
        /// <summary>
        /// MaxWidth in device pixels (MaxWidth times the scaling factor at load).
        /// SystemEvents_DisplaySettingsChanged uses it to turn the width back into WPF units for a
        /// new scaling factor.
        /// </summary>
        private float m_BaseWidth;
        /// <summary>
        /// Read once in the constructor. A later DPI change is handled with a freshly read factor,
        /// not with this value.
        /// </summary>
        private readonly float m_Scaling = 1;  // 缩放比

        #region 向导说明初始化
        /// <summary>
        /// Exposes the GuideReadAttribute singleton so the view can bind to the guide overlay.
        /// </summary>
        public GuideReadAttribute Guide
        {
            get { return _Guide; }
            set
            {
                _Guide = value;
                OnPropertyChanged(() => Guide);
            }
        }
        private GuideReadAttribute _Guide = GuideReadAttribute.Instance;
        /// <summary>
        /// Window the guide attaches to. ShowGuide replaces this placeholder window with the
        /// owner's window before showing the guide.
        /// </summary>
        public Window Attach
        {
            get { return _Attach; }
            set
            {
                _Attach = value;
                OnPropertyChanged(() => Attach);
            }
        }
        private Window _Attach = new Window();

        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        public void ShowGuide(FrameworkElement owner)
        {
            // Both steps run on the UI thread through Dispatcher.Invoke, so worker threads can
            // call this. Attach is set first so the guide already has its owning window when
            // ShowGuide runs.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.Attach = Window.GetWindow(owner);
                Guide.ShowGuide();
            }));
        }
        public void HideGuide()
        {
            // Marshalled to the UI thread like ShowGuide; Attach is left as it was.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Guide.HideGuide();
            }));
        }
        #endregion

        #region 属性

        /// <summary>
        /// Shared workspace state. SelectedTab and SelectedTreeTab choose the workspace tab and the
        /// device tree tab, and CurrentPage is compared against page names by
        /// TabControl_SelectionClick and ShowAlarmMessageCallBack.
        /// </summary>
        public CommonBase _commonBase = new CommonBase();
        public CommonBase CommonBase
        {
            get { return _commonBase; }
            set
            {
                _commonBase = value;
                OnPropertyChanged(() => CommonBase);
            }
        }

        /// <summary>
        /// True while a download is marked as running. DownLoadCenterExcute sets it before opening
        /// the download window, and FileDownLoadComplete clears it.
        /// </summary>
        public bool _FileDownLoad = true;
        public bool FileDownLoad
        {
            get { return _FileDownLoad; }
            set
            {
                _FileDownLoad = value;
                OnPropertyChanged(() => FileDownLoad);
            }
        }

        /// <summary>
        /// Filled in Window_Loaded from the login mobile name, with the middle four digits of an
        /// 11-digit number masked.
        /// </summary>
        public string _customerName = string.Empty;
        /// <summary>
        /// 账号名称
        /// </summary>
        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                OnPropertyChanged(() => CustomerName);
            }
        }

        public string _roleName = string.Empty;
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName
        {
            get { return _roleName; }
            set
            {
                _roleName = value;
                OnPropertyChanged(() => RoleName);
            }
        }

        public string _curTime = string.Empty;
        /// <summary>
        /// 当前时间
        /// </summary>
        public string CurTime
        {
            get { return _curTime; }
            set
            {
                _curTime = value;
                OnPropertyChanged(() => CurTime);
            }
        }

        /// <summary>
        /// Filled in Window_Loaded as "v" plus the windowAppVersion app setting. The setter raises
        /// no PropertyChanged.
        /// </summary>
        string _appversion;
        /// <summary>
        /// 系统版本
        /// </summary>
        public string AppVersion
        {
            get { return _appversion; }
            set
            {
                _appversion = value;
            }
        }

        /// <summary>
        /// Max1 and Max2 are the visibilities of the maximize and restore buttons.
        /// SwitchNormalMaxSize always sets them opposite to each other, and DragHook treats Max2
        /// being visible as the maximized state.
        /// </summary>
        Visibility _Max1 = Visibility.Visible;
        public Visibility Max1
        {
            get { return _Max1; }
            set
            {
                _Max1 = value;
                OnPropertyChanged(() => Max1);
            }
        }

        /// <summary>
        /// Unread badge on the message tab, set from NotifyMainTabAlarmMessageMsg.
        /// BackgroundWorker_DoWork polls it to decide whether to query unread counts.
        /// </summary>
        Visibility _isShowMsgTabItemSign = Visibility.Collapsed;
        public Visibility IsShowMsgTabItemSign
        {
            get { return _isShowMsgTabItemSign; }
            set
            {
                _isShowMsgTabItemSign = value;
                OnPropertyChanged(() => IsShowMsgTabItemSign);
            }
        }
        Visibility _Max2 = Visibility.Hidden;

        public Visibility Max2
        {
            get { return _Max2; }
            set
            {
                _Max2 = value;
                OnPropertyChanged(() => Max2);
            }
        }
        /// <summary>
        /// Made Visible only for roleType 2 in Window_Loaded; every other role type collapses it.
        /// </summary>
        private Visibility _isShowCasCode = Visibility.Collapsed;
        public Visibility IsShowCasCode
        {
            get
            {
                return _isShowCasCode;
            }
            set
            {
                _isShowCasCode = value;
                OnPropertyChanged(() => IsShowCasCode);
            }
        }

        /// <summary>
        /// Window_Loaded sets this to false for roleType 4 and to true for role types other than 2.
        /// For roleType 2 it keeps its initial true.
        /// </summary>
        private bool _isDeviceShared = true;
        /// <summary>
        /// 共享设备不可显示
        /// </summary>
        public bool IsDeviceShared
        {
            get { return _isDeviceShared; }
            set
            {
                _isDeviceShared = value;
                OnPropertyChanged(() => IsDeviceShared);
            }
        }

        /// <summary>
        /// Window_Loaded sets this to false for every role type except 2, which keeps the initial
        /// true.
        /// </summary>
        private bool _isCasCode = true;
        /// <summary>
        /// 级联码不可显示
        /// </summary>
        public bool IsCasCode
        {
            get { return _isCasCode; }
            set
            {
                _isCasCode = value;
                OnPropertyChanged(() => IsCasCode);
            }
        }

        /// <summary>
        /// Title font size: 14 normally, 12 when the left stack panel is wider than 290.
        /// SetTitleSize and LeftSp_SizeChanged compute it.
        /// </summary>
        int _titleSize = 14;
        /// <summary>
        /// 公司名称大小
        /// </summary>
        public int TitleSize
        {
            get { return _titleSize; }
            set
            {
                _titleSize = value;
                OnPropertyChanged(() => TitleSize);
            }
        }

        /// <summary>
        /// TV客户端Logo
        /// </summary>
        private LogoEnum _appLogo = SaveSettingData.logoEnum;
        /// <summary>
        /// The setter raises no PropertyChanged for AppLogo itself. Instead it flips IsLogoDefault
        /// and IsLogoChianNet through GetTitleSource, and those two carry the change to the view.
        /// </summary>
        public LogoEnum AppLogo
        {
            get { return _appLogo; }
            set
            {
                _appLogo = value;
                GetTitleSource(value);
            }
        }

        /// <summary>
        /// Initialised from the saved app name. Window_Loaded sets it again, and AppNameChanged
        /// updates it from the settings window.
        /// </summary>
        public string _titleText = SaveSettingData.AppName;
        /// <summary>
        /// 客户端标题文字
        /// </summary>
        public string TitleText
        {
            get { return _titleText; }
            set
            {
                _titleText = value;
                OnPropertyChanged(() => TitleText);
            }
        }

        private Visibility _isLogoDefault = Visibility.Visible;
        /// <summary>
        /// 是否显示logo
        /// </summary>
        public Visibility IsLogoDefault
        {
            get { return _isLogoDefault; }
            set
            {
                _isLogoDefault = value;
                OnPropertyChanged(() => IsLogoDefault);
            }
        }

        private Visibility _isLogoChianNet = Visibility.Collapsed;
        /// <summary>
        /// 是否显示logo
        /// </summary>
        public Visibility IsLogoChianNet
        {
            get { return _isLogoChianNet; }
            set
            {
                _isLogoChianNet = value;
                OnPropertyChanged(() => IsLogoChianNet);
            }
        }

        private string _casText = string.Empty;
        public string CasText
        {
            get { return _casText; }
            set
            {
                _casText = value;
                OnPropertyChanged(() => CasText);
            }
        }
        BitmapSource _qrCode;
        /// <summary>
        /// 二维码
        /// </summary>
        public BitmapSource QRcode
        {
            get { return _qrCode; }
            set
            {
                _qrCode = value;
                OnPropertyChanged(() => QRcode);
            }
        }

        /// <summary>
        /// Starts as true, so the loading overlay shows from construction until Window_Loaded hides
        /// it through SetAllLoadingVisibled(false).
        /// </summary>
        bool _isShownWaitingGif = true;
        /// <summary>
        /// 主窗体数据加载中Loadig
        /// </summary>
        public bool IsShownWaitingGif
        {
            get
            {
                return _isShownWaitingGif;
            }
            set
            {
                _isShownWaitingGif = value;
                OnPropertyChanged(() => IsShownWaitingGif);
                // Only hiding the overlay schedules work: AsyncExecuteWaitForSeconds receives a
                // 3000 wait and an action that sets LoadingHandleAtNewThread.isLoading to true.
                // Showing the overlay schedules nothing.
                if (!this._isShownWaitingGif)
                {
                    AsyncExecuteHelper.AsyncExecuteWaitForSeconds("设置数据加载中UI隐藏", () => { LoadingHandleAtNewThread.isLoading = true; }, 3000);
                }
            }
        }

        /// <summary>
        /// 我的级联码列表是否显示
        /// </summary>
        private Visibility _showMyCascadeCode = Visibility.Visible;
        /// <summary>
        /// Collapsed in Window_Loaded when registerRole is neither 2 nor 4.
        /// </summary>
        public Visibility ShowMyCascadeCode
        {
            get { return _showMyCascadeCode; }
            set
            {
                _showMyCascadeCode = value;
                OnPropertyChanged(() => ShowMyCascadeCode);
            }
        }

        /// <summary>
        /// 管理中心是否显示
        /// </summary>
        private Visibility _showmanagementTabItem = Visibility.Visible;

        /// <summary>
        /// Collapsed under the same registerRole rule as ShowMyCascadeCode.
        /// </summary>
        public Visibility ShowManagementTabItem
        {
            get { return _showmanagementTabItem; }
            set
            {
                _showmanagementTabItem = value;
                OnPropertyChanged(() => ShowManagementTabItem);
            }
        }

        /// <summary>
        /// Hidden while the shared-device tree is open (ShareDeviceExcute) and made Visible again
        /// by a main-tab click (TabControl_SelectionClick). It is always switched together with
        /// ShowShareDeviceTree, in the opposite direction.
        /// </summary>
        private Visibility _showSelectedStates = Visibility.Visible;
        /// <summary>
        /// 并发配置Tab选中
        /// </summary>        
        public Visibility ShowSelectedStates
        {
            get { return _showSelectedStates; }
            set
            {
                _showSelectedStates = value;
                OnPropertyChanged(() => ShowSelectedStates);
            }
        }

        /// <summary>
        /// Made Visible by ShareDeviceExcute and Collapsed by TabControl_SelectionClick.
        /// </summary>
        private Visibility _showShareDeviceTree = Visibility.Collapsed;
        /// <summary>
        /// 共享设备树
        /// </summary>
        public Visibility ShowShareDeviceTree
        {
            get { return _showShareDeviceTree; }
            set
            {
                _showShareDeviceTree = value;
                OnPropertyChanged(() => ShowShareDeviceTree);
            }
        }

        /// <summary>
        /// Set to CanMinimize while the window is custom-maximized or full screen, and back to
        /// CanResize for normal size, so the maximized window can't be resized by dragging its
        /// edges.
        /// </summary>
        private ResizeMode _resizeMode = ResizeMode.CanResize;
        /// <summary>
        /// 窗体播放模式
        /// </summary>
        public ResizeMode ResizeMode
        {
            get { return _resizeMode; }
            set
            {
                _resizeMode = value;
                OnPropertyChanged(() => ResizeMode);
            }
        }

        /// <summary>
        /// Window_Loaded recalculates this from the window's aspect ratio, and it is recalculated
        /// again whenever display settings change.
        /// </summary>
        private double _maxWidth = SystemParameters.MaximumWindowTrackWidth;

        public double MaxWidth
        {
            get { return _maxWidth; }
            set
            {
                _maxWidth = value;
                OnPropertyChanged(() => MaxWidth);
            }
        }

        /// <summary>
        /// 284 by default. Window_Loaded lowers it to 232 when the cascade-code entry is hidden for
        /// the user's role.
        /// </summary>
        private int _settingHeight = 284;
        /// <summary>
        /// 设置窗体高度
        /// </summary>
        public int SettingHeight
        {
            get { return _settingHeight; }
            set
            {
                _settingHeight = value;
                OnPropertyChanged(() => SettingHeight);
            }
        }

        /// <summary>
        /// messageTips shows it when a patrol ends; PatrolLook and PatrolTipClose hide it.
        /// </summary>
        private bool _isShownTips = false;
        /// <summary>
        /// 是否显示浮层消息
        /// </summary>
        public bool IsShownTips
        {
            get
            {
                return _isShownTips;
            }
            set
            {
                this._isShownTips = value;
                this.OnPropertyChanged(() => this.IsShownTips);
            }
        }
        private string _tipsText = string.Empty;
        /// <summary>
        /// 消息浮层内容
        /// </summary>
        public string TipsText
        {
            get
            {
                return _tipsText;
            }
            set
            {
                _tipsText = value;
                this.OnPropertyChanged(() => this.TipsText);
            }
        }
        #endregion
        #region Cmd
        /// <summary>
        /// The command properties raise no change notification, so InitCmd has to assign them in
        /// the constructor, before the view binds to them.
        /// </summary>
        public CommandBase Window_LoadedCmd { get; set; }
        public CommandBase Window_ClosingCmd { get; set; }
        public CommandBase Window_SizeChangedCmd { get; set; }
        public CommandBase LeftSp_SizeChangedCmd { get; set; }
        public CommandBase Window_ActivatedCmd { get; set; }
        public CommandBase Window_DeactivatedCmd { get; set; }
        public CommandBase Window_MouseMoveCmd { get; set; }
        public CommandBase Window_StateChangedCmd { get; set; }
        public CommandBase TabControl_SelectionChangedCmd { get; set; }
        public CommandBase LogOutCmd { get; set; }
        public CommandBase CheckUpdaterCmd { get; set; }
        public CommandBase AbortCmd { get; set; }
        /// <summary>
        /// 查看日志
        /// </summary>
        public CommandBase OpenLogCmd { get; set; }
        /// <summary>
        /// 日志采集
        /// </summary>
        public CommandBase UploadLogCmd { get; set; }
        /// <summary>
        /// 系统设置
        /// </summary>
        public CommandBase SystemSettingCmd { get; set; }
        /// <summary>
        /// 关闭
        /// </summary>
        public CommandBase CloseCmd { get; set; }
        /// <summary>
        /// 最小化
        /// </summary>
        public CommandBase MinCmd { get; set; }
        /// <summary>
        /// 最大化
        /// </summary>
        public CommandBase MaxCmd { get; set; }
        /// <summary>
        /// 文件下载中心
        /// </summary>
        public CommandBase DownLoadCenterCmd { get; set; }
        /// <summary>
        /// 我的级联码
        /// </summary>
        public CommandBase MyCascadeCodeCmd { get; set; }
        /// <summary>
        /// 共享设备
        /// </summary>
        public CommandBase ShareDeviceCmd { get; set; }

        /// <summary>
        /// 主菜单导航点击
        /// </summary>
        public CommandBase TabControl_SelectionClickCmd { get; set; }
        /// <summary>
        /// 级联码下载
        /// </summary>
        public CommandBase CasCodeDownCmd { get; set; }
        /// <summary>
        /// 级联码复制
        /// </summary>
        public CommandBase CasCodeCopyCmd { get; set; }
        /// <summary>
        /// 查看按钮
        /// </summary>
        public CommandBase PatrolLookCmd { get; set; }
        /// <summary>
        /// 巡检消息关闭
        /// </summary>
        public CommandBase PatrolTipCloseCmd { get; set; }
        #endregion

        /// <summary>
        /// Order matters here. The scaling factor is read before anything uses it, InitCmd finishes
        /// before the view can bind the commands, and AddListener registers the EventMgr callbacks
        /// before any event can arrive. SetTimeControl starts the one-second clock, and the last
        /// three calls initialise the live, SDK device log and audio parts once for this view
        /// model.
        /// </summary>
        public MainWindowVM()
        {
            // Lets MaxWidth follow a DPI change: the handler divides the base width captured at
            // load by the new factor.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            //获取缩放比  
            m_Scaling = UIHelper.GetScalingFactor();
            // Static and independent of the window; see SetAlignment.
            SetAlignment();
            InitCmd();
            AddListener();
            SetTimeControl();
            LiveMgr.Init();
            NetDataSDKLogic.SetSDKDeviceInit();//初始化sdk设备日志

            PCSDKInAudio.Init();//对讲
        }

        #region 事件响应

        void Window_Loaded(object sender)
        {
            // Start time for the load duration written to the console and to the log near the end
            // of this method.
            DateTime d_begin = DateTime.Now;

            // The sender has to be the window itself. Anything else shows an error and returns,
            // leaving ralleRel null for every later handler.
            ralleRel = sender as RalleRel;
            if (ralleRel == null)
            {
                MessageBox_Ext.Show("打开程序发生错误，请退出程序后重试！");
                return;
            }
            // Width cap that keeps the designed aspect ratio at the tallest window the system
            // allows. For example, a 1600x900 window and a 1080 maximum track height give 1080 ×
            // 1600 / 900 = 1920.
            MaxWidth = SystemParameters.MaximumWindowTrackHeight * ralleRel.Width / ralleRel.Height;
            // Stored in device pixels. At scaling 1.25 the 1920 becomes 2400; a later change to
            // scaling 1.5 gives MaxWidth 2400 / 1.5 = 1600.
            this.m_BaseWidth = (float)(MaxWidth * m_Scaling);
            // Escape leaves multi-view full screen; see RalleRel_KeyUp.
            ralleRel.KeyUp += RalleRel_KeyUp;
            // RepairWindowBehavior attaches WindowProc once the window's source is initialised.
            // WindowProc adjusts WM_GETMINMAXINFO for native maximize.
            RepairWindowBehavior(ralleRel);
            //软渲染可解决部分机子插入耳机后swap链未销毁的问题
            HwndSource source = (HwndSource)HwndSource.FromVisual(ralleRel);
            source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;

            // Resets the static logout flag, so a plain close after this load exits the process in
            // Window_Closing.
            _isLogout = false;
            TitleText = SaveSettingData.AppName;
            // Goes through the AppLogo setter, which chooses which logo element is visible.
            AppLogo = SaveSettingData.logoEnum;
            SetTitleSize();
            // Width-to-height ratio that DragHook keeps while the user resizes (1600x900 gives
            // about 1.778). The AddHook call that follows installs DragHook on the window's
            // message loop.
            this._ratio = ralleRel.Width / ralleRel.Height;
            (PresentationSource.FromVisual(ralleRel) as HwndSource).AddHook(new HwndSourceHook(DragHook));
            // Reads the VM through Application.Current.MainWindow, not through this instance. If
            // the main window is not yet a RalleRel with this DataContext, mainViewModel is
            // null and the next line throws.
            var mainViewModel = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            // Selecting the saved default tab and then calling TabControl_SelectionChanged
            // directly applies the layout and creates the first tab's content without waiting for
            // a selection event.
            mainViewModel.SelectedTab = SaveSettingData.DefaultIndex;
            TabControl_SelectionChanged(null);

            // Keeps the first 3 digits, replaces the next 4 with asterisks and keeps the last 4,
            // so 12345678901 becomes 123****8901. Text with no such run of digits is left
            // unchanged.
            CustomerName = System.Text.RegularExpressions.Regex.Replace(RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
            // If the windowAppVersion setting is missing, the indexer returns null and ToString
            // throws here.
            AppVersion = "v" + ConfigurationManager.AppSettings["windowAppVersion"].ToString();
            // Only registerRole 2 and 4 keep the cascade-code list, the taller settings window and
            // the management tab.
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                ShowMyCascadeCode = Visibility.Collapsed;
                SettingHeight = 232;
                ShowManagementTabItem = Visibility.Collapsed;
            }
            //加载灰色风格设置
            SetNavigationToGray();
            // _isNormalSize starts as true, so this first toggle puts the window into the custom
            // maximized size and saves its loaded bounds for a later restore.
            MaxExcute(null);

            string processBitness = Environment.Is64BitProcess ? "x64" : "x86";
            // Records process bitness and version once per load.
            LogHelper.WriteLog("主程序启动-程序进程：" + processBitness + " " + AppVersion, LogType.Information);

            LoadingHandleAtNewThread load = new LoadingHandleAtNewThread(ralleRel, 1);
            load.Start();

            //获取预警手机号
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("MainWindow初始化查询对象", () =>
            {
                // Request with action 1 and the app id. The response comes back through EventMgr
                // under the same _ID and is handled by CallBackGetAuthorizedInfo.
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("action", "1");
                data.Add("appId", NetConfig.appId);
                HttpMgr.SendPost(S_CloudRadioGetAuthorizedInfo._ID, S_CloudRadioGetAuthorizedInfo._URL, data);

                // Starts BackgroundWorker_DoWork, which loops for the rest of the process polling
                // unread counts. RunWorkerAsync is called only here.
                backgroundWorker.RunWorkerAsync();//启动未读消息获取线程
                // Runs right after the request is sent, not after its response, so
                // BussinessInitAfterGetPhone does not wait for CallBackGetAuthorizedInfo.
                BussinessInitAfterGetPhone();
            }, 1000);

            // Hides the overlay that IsShownWaitingGif has shown since construction. Through
            // LivePlayCtrLock this also unlocks the live-play controls.
            SetAllLoadingVisibled(false);//关闭全局Loading浮层
            // Event id given as a plain string rather than an EventId member. Listeners receive
            // true.
            EventMgr.TriggerEvent("PreviewLivePlayCtrIsEnabled", true);

            #region 打开点性能监控
            string param_timeconsumed = "\r\nMainWindowVM_loaded耗时：{0} s";
            System.Console.WriteLine(string.Format(param_timeconsumed, (DateTime.Now.Subtract(d_begin).TotalSeconds)));
            string param = "\r\nMainWindowVM_loaded耗时：{0} s";
            LogHelper.WriteLog(string.Format(param, (DateTime.Now.Subtract(d_begin).TotalSeconds)), LogType.Information);
            #endregion

            // Falls back to role only when roleName is the empty string; a null roleName is kept
            // as it is.
            RoleName = LoginUserModel.roleName == string.Empty ? LoginUserModel.role : LoginUserModel.roleName;
            // The role type chooses the device tree tab and which extras show. Type 2 gives tree
            // tab 0 with the cascade code visible. Type 4 gives tab 0 with sharing and the cascade
            // code hidden. Any other value gives tab 1 with sharing shown and the cascade code
            // hidden.
            if (LoginUserModel.roleType == 2)
            {
                //第三方应用不可显示
                //云眼轻享，自持设备才可显示
                mainViewModel.SelectedTreeTab = 0;
                IsShowCasCode = Visibility.Visible;
            }
            else if (LoginUserModel.roleType == 4)
            {
                mainViewModel.SelectedTreeTab = 0;
                IsDeviceShared = false;
                IsCasCode = false;
                IsShowCasCode = Visibility.Collapsed;
            }
            else
            {
                //共享设备
                //云眼轻享，自持设备 第三方应用
                mainViewModel.SelectedTreeTab = 1;
                IsDeviceShared = true;
                IsCasCode = false;
                IsShowCasCode = Visibility.Collapsed;
            }

        }

        void Window_Closing(object sender)
        {
            // Setting the push alias to an empty byte array unsubscribes notifications. The task
            // retries once per second until setAlias returns 0, logging each status.
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("消息通知内容解订阅", () =>
            {
                int success = JpushDll.setAlias(System.Text.Encoding.ASCII.GetBytes(""));
                LogHelper.WriteLog("消息通知内容解订阅的状态：" + success, LogType.Information);
                while (success != 0)
                {
                    Thread.Sleep(1000);
                    success = JpushDll.setAlias(System.Text.Encoding.ASCII.GetBytes(""));
                    LogHelper.WriteLog("消息通知内容解订阅的状态：" + success, LogType.Debug);

                }
                LogHelper.WriteLog("消息通知内容解订阅成功", LogType.Information);

            }, 1000);

            // SDK teardown runs on its own thread so the native calls don't block the UI thread.
            // As a background thread it does not keep the process alive by itself.
            // RunCurrentProcess later waits on this same thread during logout.
            threadDisposeAddInProcess = new Thread(DisposeAddInProcess);
            threadDisposeAddInProcess.IsBackground = true;
            threadDisposeAddInProcess.Start();
            // Short pause so the teardown thread gets going before the process is ended.
            Thread.Sleep(10);

            // During logout ShowNewLogin has set _isLogout, and OutLoginCallBack's relaunch thread
            // ends the process instead. Otherwise the process is shut down and killed here.
            if (!_isLogout)
            {
                Application.Current.Shutdown();
                Process.GetCurrentProcess().Kill();
                Environment.Exit(0);
            }
        }

        private void LeftSp_SizeChanged(object sender)
        {
            if (!_isAppNameOrLogoChanged)
            {
                //mainwindow调用，如换了logo和租户名称，会引起sizechanged事件，但不需要引起动态字体计算
                return;
            }
            // The sender must be the left StackPanel. The 290 threshold matches SetTitleSize, so a
            // 300-wide panel gives size 12 and a 280-wide one gives 14.
            if ((sender as StackPanel).ActualWidth > 290)
            {
                TitleSize = 12;
            }
            else
            {
                TitleSize = 14;
            }
            // Clearing the flag makes the recompute one-shot. Later resizes of the panel are
            // ignored until AppNameChanged sets the flag again.
            _isAppNameOrLogoChanged = false;
        }

        void RalleRel_SizeChanged(object sender)
        {
            // Popups stay where they were opened, so a resized window needs its patrol tip
            // reopened against the new bounds.
            UpdatePatrolTip();
        }

        void RalleRel_Activated(object sender)
        {
            #region 窗体激活后轮询所有窗体，激活认证窗体
            // Windows are matched by type name. Whenever the main window is activated, the first
            // GrantAppWindow found is activated too, so an open authorization window is not left
            // behind the main window.
            foreach (Window wd in Application.Current.Windows)
            {
                if (wd.GetType().Name == "GrantAppWindow")
                {
                    LogHelper.WriteLog("激活的窗口名称：" + wd.GetType().Name, LogType.Information);
                    wd.Activate();
                    break;
                }
            }
            #endregion

            Dispatcher.Yield(DispatcherPriority.Normal);
            // Tells the player controls that the main window is active again.
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowStateChangedNotifyVlcPlayerCtl, true);
        }

        void RalleRel_Deactivated(object sender)
        {
            // Closes the patrol tip when the window loses focus, because a WPF Popup otherwise
            // stays on top of whichever window gets focus.
            ralleRel.PatrolTipPopup.IsOpen = false;
            EventMgr.TriggerEvent(EventId.WindowDeactivated, null);
        }

        /// <summary>
        /// 窗口状态发生变化
        /// </summary>
        /// <param name="sender"></param>
        void RalleRel_StateChanged(object sender)
        {
            // The first state change after a minimize is treated as the restore, whatever the new
            // state is. It reports Normal, reopens the patrol tip if needed and consumes the flag.
            if (_isLastWindowStateMin)
            {
                EventMgr.TriggerEvent(CyveNo.Event.EventId.WindowActive, WindowState.Normal);
                UpdatePatrolTip();
                _isLastWindowStateMin = false;
                return;
            }
            // An open tip is remembered in needShow before the popup is closed, so UpdatePatrolTip
            // can bring it back on restore.
            if (ralleRel.WindowState == WindowState.Minimized)
            {
                _isLastWindowStateMin = true;
                if (ralleRel.PatrolTipPopup.IsOpen)
                {
                    needShow = true;
                }
                ralleRel.PatrolTipPopup.IsOpen = false;
                EventMgr.TriggerEvent(EventId.MainWindowStateChanged, WindowState.Minimized);
                EventMgr.TriggerEvent(EventId.WindowMaxOrNormal, WindowState.Minimized);

            }
            else
            {
                // Outside full screen, a native maximize (for example a title-bar double-click) is
                // undone at once and replaced by the custom toggle in SwitchNormalMaxSize. In full
                // screen, HandleToMulitLivingFullScreen sets Maximized on purpose, and that state
                // is left alone.
                if (!_isFullScreen)
                {
                    if (ralleRel.WindowState == WindowState.Maximized)
                    {
                        ralleRel.WindowState = WindowState.Normal;
                        SwitchNormalMaxSize();
                        EventMgr.TriggerEvent(EventId.MainWindowStateChanged, WindowState.Maximized);
                    }
                    else
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowStateChanged, WindowState.Normal);
                    }
                }
            }

        }

        /// <summary>
        /// 窗体MouseMove事件
        /// </summary>
        /// <param name="sender"></param>
        public void RalleRel_MouseMove(object sender)
        {
        }

        void RalleRel_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Sends false to ToMulitLivingFullScreen, which HandleToMulitLivingFullScreen
                // listens to, then hides the loading overlay. Any exception is swallowed.
                if (e.Key == Key.Escape)
                {
                    EventMgr.TriggerEvent(EventId.ToMulitLivingFullScreen, false);
                    SetAllLoadingVisibled(false);
                }
            }
            catch 
            {
            }
        }

        void TabControl_SelectionChanged(object sender)
        {
            // Every tab except preview, playback, map and the TV wall hides the 260-wide left column
            // and drops the content padding.
            var isWorkBenchAdd18Workspace = (ralleRel.MyTabControl.SelectedItem != ralleRel.previewTabItem)
                && (ralleRel.MyTabControl.SelectedItem != ralleRel.playbackTabItem)
                && (ralleRel.MyTabControl.SelectedItem != ralleRel.mapTabItem)
                && (ralleRel.MyTabControl.SelectedItem != ralleRel.tvWallTabItem);
            // The layout parts live in the tab control's template. If grContentLayout is not
            // found, the method returns before the navigation style and the lazy-content steps.
            var grContentLayout = ralleRel.MyTabControl.GetVisualChildByName("grContentLayout");
            if (grContentLayout == null)
            {
                return;
            }
            // Preview, playback, map and TV wall get a 260-wide left column and 2-unit padding.
            // Every other tab gets a zero-width column and no padding.
            var brRightContent = ralleRel.MyTabControl.GetVisualChildByName("brRightContent");
            (grContentLayout as System.Windows.Controls.Grid).ColumnDefinitions[0].Width = new GridLength(isWorkBenchAdd18Workspace ? 0 : 260);
            (brRightContent as System.Windows.Controls.Border).Padding = isWorkBenchAdd18Workspace ? new Thickness(0) : new Thickness(2, 0, 2, 2);

            SetNavigationToGray();
            // Content creation is posted at Normal priority, so it runs after this handler
            // returns. An exception from a control's constructor is logged rather than thrown into
            // the selection event.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("切换导航栏TAB", () =>
            {
                try
                {
                    System.Windows.Controls.TabItem selectTabItem = ralleRel.MyTabControl.SelectedItem as System.Windows.Controls.TabItem;
                    SetTabItemContent(selectTabItem);
                }
                catch (Exception exp)
                {
                    LogHelper.WriteLog("主窗口切换导航发生异常：" + exp.ToString(), LogType.Error);
                }
            }, DispatcherPriority.Normal);
        }

        private void SetTabItemContent(TabItem selectTabItem)
        {

            // Each tab's control is built on its first selection only and then kept, so the
            // control and its state survive later tab switches. Tab names not listed here keep
            // whatever Content they already have. A null selection throws at Name, and the
            // caller's catch logs it.
            switch (selectTabItem.Name)
            {
                case "workTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new Views.WorkBenchs.WorkBenchCtr();

                    }
                    break;
                case "previewTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new Views.MultiLivePlay.PreviewLivePlayCtr();

                    }
                    break;
                case "playbackTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new Views.PlayCloudVideoCtr();

                    }
                    break;
                case "mapTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new Views.ElectronicMapPage.WebElectronicMapPage();
                    }
                    break;
                case "msgTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new Views.MessagesCenter.MessagesCenterCtrl();
                    }
                    break;
                case "moreTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new CyveNo.ViewForEyes.WebAICenter.WebMenuCtrl();
                    }
                    break;
                case "aiTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new Views.MoreAppPage.MoreMenuCtrl();
                    }
                    break;
                case "managementTabItem":
                    if (selectTabItem.Content == null)
                    {
                        selectTabItem.Content = new Views.ManagementCenterWeb("");
                    }
                    break;

            }
        }

        void LogOutExcute(object sender)
        {
            // Only an explicit false cancels. True, or a null result from the dialog, both go on
            // to logout.
            bool? result = MessageBox_Ext.Show("确认退出登录？", "提示", MessageBox_ExtButton.OKCancel);
            if (result.HasValue && !result.Value)
            {
                return;
            }
            ShowNewLogin(null);
        }

        /// <summary>
        /// 退出系统登录
        /// </summary>
        public void LoginOut(object pArg)
        {
            // Handler for NotifyLogOut. It starts the same out-login request as the menu command,
            // but without asking for confirmation.
            ShowNewLogin(null);
        }

        void CloseExcute(object sender)
        {
            // Same rule as LogOutExcute: only false cancels.
            bool? result = MessageBox_Ext.Show("确认退出程序？", "提示", MessageBox_ExtButton.OKCancel);
            if (result.HasValue && !result.Value)
            {
                return;
            }
            // Close runs first, so the window's closing logic, including SDK teardown in
            // Window_Closing, starts before the process is shut down and killed here.
            ralleRel.Close();
            Application.Current.Shutdown();
            Process.GetCurrentProcess().Kill();
            Environment.Exit(0);
        }

        void MinExcute(object sender)
        {
            // Records the tip state and closes the popup here, as RalleRel_StateChanged does for
            // minimizes from other sources.
            ralleRel.WindowState = WindowState.Minimized;
            if (ralleRel.PatrolTipPopup.IsOpen)
            {
                needShow = true;
            }
            ralleRel.PatrolTipPopup.IsOpen = false;
            EventMgr.TriggerEvent(EventId.WindowMaxOrNormal, WindowState.Minimized);
        }

        void MaxExcute(object sender)
        {
            // Toggles between the custom maximized size and the saved normal bounds.
            SwitchNormalMaxSize();
        }

        void DownLoadCenterExcute(object sender)
        {
            // Set before the modal download window opens. FileDownLoadComplete, attached to
            // FileDownLoadMgrVM.downLoadCompleteDelegate, sets it back to false.
            FileDownLoad = true;
            frmFileDownLoad download = new frmFileDownLoad();
            download.ShowDialog();
        }

        void MyCascadeCodeExcute(object sender)
        {
            Views.CascadeCodeWindow cascadeCode = new Views.CascadeCodeWindow();
            cascadeCode.ShowDialog();
        }

        void ShareDeviceExcute(object sender)
        {
            //第一次点击请求共享设备列表防止点击过慢
            if (ShowShareDeviceTree != Visibility.Visible)
            {
                // The device list is requested only while the tree is not visible, that is on the
                // first click after TabControl_SelectionClick collapsed it. The workspace is also
                // switched to the preview tab.
                ShareDeviceMgr.GetDeviceList();
                ShowSelectedStates = Visibility.Hidden;
                ShowShareDeviceTree = Visibility.Visible;
                if (CommonBase != null)
                {
                    CommonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace;
                }
            }

            try
            {
                // When the sender is a Popup, this does the same as Popup_OnClosed: it unchecks
                // the first child of the popup's parent grid unless the mouse is over it. Other
                // senders, or missing parts, end in the empty catch.
                Popup pop = sender as Popup;
                if (pop != null)
                {
                    var grid = pop.Parent as Grid;

                    var buttonOne = grid.Children[0] as CALVOTEC.Views.Controls.PressedButtonEx;

                    if (buttonOne.IsMouseOver)
                    {
                        return;
                    }

                    buttonOne.IsChecked = false;
                }
            }
            catch { }
        }

        public void TabControl_SelectionClick(object sender)
        {
            // Runs on the UI thread through the helper. Leaving the shared-device tree restores
            // the selection highlight.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置主窗口导航栏选中状态", () =>
            {
                ShowSelectedStates = Visibility.Visible;
                ShowShareDeviceTree = Visibility.Collapsed;

                // Both pages get NotifyBackToMenu with the same main-menu text; any other page
                // triggers nothing.
                if (CommonBase?.CurrentPage == "AICenterCtrl")
                {
                    //从管理中心切换到其它页面需要重置回到四宫格
                    EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");

                }
                else if (CommonBase?.CurrentPage == "MoreAppCtrl")
                {
                    //从其他应用切换界面时默认重置到主菜单
                    EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
                }
            });
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="obj"></param>
        void CheckUpdaterExcute(object obj)
        {
            NetAutoUpdateEyes.CheckAppUpdate(2);//打开客户端即检查更新
        }

        /// <summary>
        /// 反馈入口
        /// </summary>
        /// <param name="obj"></param>
        void AbortExcute(object obj)
        {
            AbortWindow abortWindow = new AbortWindow();
            abortWindow.ShowDialog();
        }

        /// <summary>
        /// 查看程序日志
        /// </summary>
        /// <param name="obj"></param>
        void OpenLogExcute(object obj)
        {
            try
            {
                // The logs folder is created if missing, so Explorer opens an empty folder instead
                // of failing. The runas verb asks Windows for elevation; declining the prompt
                // throws, and the catch logs it.
                string path = AppDomain.CurrentDomain.BaseDirectory + "logs";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                Process.Start(new ProcessStartInfo("Explorer.exe") { Arguments = path, Verb = "runas" });
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("查看日志发生异常：" + e.ToString(), LogType.Error);
            }
        }


        public void UploadLogExcuteAsync(object obj)
        {
            // Runs on a pool thread so the message boxes and zipping don't block the UI. A second
            // request while isUploading is set only shows the busy message.
            Task.Run(() =>
            {
                if (!isUploading)
                {
                    MessageBox_Ext.Show("开始采集.....", 3);
                }
                else
                {
                    MessageBox_Ext.Show("日志采集中，请稍等");
                    return;
                }
                // The command parameter is passed on unchanged, so a non-null parameter runs the
                // collection silently.
                UploadLogExcute(obj);
            });
        }

        private void UploadLog(object obj)
        {
            // Silent collection fired by NotifyUploadLog. Passing true sets isDAOLAO in
            // UploadLogExcute, which suppresses its message boxes.
            Task.Run(() =>
            {
                UploadLogExcute(true);
            });
        }

        private void PatrolEnd(object obj)
        {
            // An empty array shows nothing. Otherwise the first element's text becomes the
            // floating tip, and the whole array is kept for PatrolLook.
            patrolObjArr = obj as object[];
            if (patrolObjArr.Count() < 1)
            {
                return;
            }
            messageTips(patrolObjArr[0].ToString());
        }

        /// <summary>
        /// 日志采集
        /// </summary>
        /// <param name="obj"></param>
        void UploadLogExcute(object obj)
        {
            // Writes machine details to the log first so they end up inside the archive, zips into
            // logs\Zip, then uploads each matching archive file one after another. Completion and
            // the release of isUploading are decided in CallBackUploadFile, not here.
            try
            {
                String systemInfo = JsonHelper.JsonSerializerByObj(new TalleViaLogHelper.ComputerMessage()
                {
                    PhysicalMemory = (float)ComputerSignHelper.GetTotalPhysicalMemory(),
                    OSName = ComputerSignHelper.GetOSName(),
                    CpuName = ComputerSignHelper.CPUName(),
                    GraphicsBoardsName = ComputerSignHelper.GraphicsBoardsName(),
                    AppVersion = TalleViaCommon.appVersion,
                    AvailablePhysicalMemory = (float)((ComputerSignHelper.GetPhysicalMemory()) / 1024d),
                }, false);
                LogHelper.WriteLog("系统信息:" + systemInfo, LogType.Information);

                // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
                if (IntPtr.Size == 8)
                {
                    LogHelper.WriteLog("软件位数:64位", LogType.Information);
                }
                else if (IntPtr.Size == 4)
                {
                    LogHelper.WriteLog("软件位数:32位", LogType.Information);
                }

                // Any non-null argument counts as silent mode, in which no message boxes are
                // shown.
                bool isDAOLAO = false;
                if (obj != null)
                {
                    isDAOLAO = true;
                }


                // Second gate after the one in UploadLogExcuteAsync; the silent UploadLog path
                // does not go through that first gate.
                if (isUploading == false)
                {
                    isUploading = true;
                }
                else
                {
                    return;
                }

                //日志文件夹压缩
                string dir = AppDomain.CurrentDomain.BaseDirectory + "logs";
                // The Zip folder is emptied first, so only this run's archive files match the name
                // pattern counted below.
                string destDir = AppDomain.CurrentDomain.BaseDirectory + "logs\\Zip";

                DirectoryInfo dirinfo = new DirectoryInfo(destDir);
                if (!Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }
                else
                {
                    foreach (FileInfo fi in dirinfo.GetFiles("*.*"))
                    {
                        fi.Delete();
                    }
                }
                // The name is built from the app version, the phone number from index 7 on (the
                // last 4 digits of an 11-digit number, so 12345678901 gives 8901) and a timestamp
                // to the second. A phone shorter than 7 characters throws into the catch.
                var FileName = "PC_" + NetConfig.appVersion + "_" + LoginUserModel.phone.Substring(7) + "_" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".zip";


                var destDirFile = destDir + @"\" + FileName;
                // Everything the archive should contain is gathered and compressed by
                // CreateZipFile; errors there are logged and leave no archive.
                CreateZipFile(dir, destDirFile);
                string zipFilename = Path.GetFileNameWithoutExtension(destDirFile);
                if (!dirinfo.Exists)
                {
                    throw new FileNotFoundException("目录:" + dirinfo.FullName + "没有找到!");
                }
                // Every file named like the archive, with any extension, is counted, and the
                // callback expects one answer per file. For example, 3 files mean the collection
                // completes on the third successful callback.
                int countLogFile = dirinfo.GetFiles(zipFilename + ".*").Count();
                // Add throws on a repeated key. The timestamp in the name keeps keys of different
                // runs apart, and an exception here would land in the catch that clears
                // isUploading.
                logTotalRecord.Add(zipFilename, countLogFile);

                if (isDAOLAO == false)
                {
                    MessageBox_Ext.Show("客户端日志文件采集申请已提交！");
                }
                //日志文件提交
                foreach (FileInfo file in dirinfo.GetFiles(zipFilename + ".*"))
                {
                    string fileName = file.FullName;
                    if (!File.Exists(file.FullName))
                    {
                        if (isDAOLAO == false)
                        {
                            MessageBox_Ext.Show("客户端日志文件{0}采集失败！日志文件不存在！", file.Name);
                        }
                        continue;
                    }

                    // A BASEURL setting containing "beta" sends to the test URL. The last argument
                    // carries the file path, archive name and silent flag through to
                    // CallBackUploadFile.
                    if (ConfigurationManager.AppSettings["BASEURL"].Contains("beta"))
                    {
                        HttpMgr.SendPostByLog(S_UploadFile._ID, S_UploadFile._testURL, fileName, new object[] { fileName, zipFilename, isDAOLAO });
                    }
                    else
                    {
                        HttpMgr.SendPostByLog(S_UploadFile._ID, S_UploadFile._URL, fileName, new object[] { fileName, zipFilename, isDAOLAO });
                    }
                    // One minute between uploads, so a collection of n files occupies this pool
                    // thread for at least n minutes.
                    Thread.Sleep(60000);

                }


            }
            catch (Exception e)
            {
                // Any failure here, including one while zipping, releases the gate so a new
                // collection can start.
                isUploading = false;
                LogHelper.WriteLog("日志采集发生异常：" + e.ToString(), LogType.Error);
            }
        }

        void CallBackUploadFile(object pArg)
        {
            // Expects an object[4]: [0] the S_UploadFile response, [1] the uploaded file path, [2]
            // the archive name without extension, [3] the silent flag. Null or shorter arrays are
            // ignored.
            if (pArg == null)
            {
                return;
            }
            var config = pArg as object[];
            if (config == null || config.Length < 4)
            {
                return;
            }
            var result = config[0] as S_UploadFile;
            var fileName = config[1] as string;
            var withoutExtensioFilename = config[2] as string;
            var isDAOLAO = Convert.ToBoolean(config[3]);

            // The count rises for every answer, success or failure, before the result is checked.
            if (logCountRecord.ContainsKey(withoutExtensioFilename) == true)
            {
                logCountRecord[withoutExtensioFilename] = logCountRecord[withoutExtensioFilename] + 1;
            }
            else
            {
                logCountRecord.Add(withoutExtensioFilename, 1);
            }
            // A success ends the collection only when the count reaches the total recorded in
            // UploadLogExcute. Earlier successes just close any open frmTipPro window.
            if (result.code == 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var _window in Application.Current.Windows)
                    {
                        if (_window.GetType().Name == "frmTipPro")
                        {
                            (_window as Window).Close();
                            break;
                        }
                    }

                    if (logTotalRecord.ContainsKey(withoutExtensioFilename) == true
                        && logCountRecord[withoutExtensioFilename] == logTotalRecord[withoutExtensioFilename])
                    {
                        logCountRecord.Remove(withoutExtensioFilename);
                        logTotalRecord.Remove(withoutExtensioFilename);
                        isUploading = false;
                        if (isDAOLAO == false)
                        {
                            MessageBox_Ext.Show("客户端日志文件采集成功！");
                        }
                    }
                });
            }
            else
            {
                // A single failed file ends the whole collection at once: both records are
                // dropped, the gate is released and the server message is shown.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var _window in Application.Current.Windows)
                    {
                        if (_window.GetType().Name == "frmTipPro")
                        {
                            (_window as Window).Close();
                            break;
                        }
                    }

                    if (logCountRecord.ContainsKey(withoutExtensioFilename) == true)
                    {
                        logCountRecord.Remove(withoutExtensioFilename);
                    }
                    logTotalRecord.Remove(withoutExtensioFilename);
                    if (isDAOLAO == false)
                    {
                        MessageBox_Ext.Show(fileName + "客户端日志文件采集失败！");
                    }
                    NetDataCommon.ShowNetMsg(result);
                });
                isUploading = false;
                LogHelper.WriteLog("客户端日志文件采集失败：" + result.msg + " fileName:" + fileName, LogType.Error);
            }
            // The uploaded archive file is deleted whatever the result; if the delete fails, that
            // is only logged.
            try
            {
                File.Delete(fileName);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("客户端日志文件删除失败：" + e.Message, LogType.Error);
            }
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="filesPath">文件集合</param>
        /// <param name="zipFilePath">压缩包文件</param>
        private void CreateZipFile(string filesPath, string zipFilePath)
        {
            //判断文件目录是否存在
            if (!Directory.Exists(filesPath))
            {
                Console.WriteLine("Cannot find directory '{0}'", filesPath);
                return;
            }
            try
            {
                // Builds the input list for Compress: the dated .txt logs chosen by
                // getLogFileList, every file under KJ_Log at any depth, and the ValdeLioConfig and
                // jpush folders passed as directories. A missing logs folder means no archive is
                // written at all.
                string[] filenames = Directory.GetFiles(filesPath);
                List<string> dirs = new List<string>();
                var logMap = getLogFileList(filenames);
                if (logMap != null && logMap.Count > 0)
                {
                    foreach (KeyValuePair<string, List<string>> pair in logMap)
                    {
                        Console.WriteLine("采集文件日期：" + pair.Key);
                        foreach (var filePath in pair.Value)
                        {
                            dirs.Add(filePath);
                        }
                    }
                }


                // Only the keys of GetAllFies (full paths) are used; the write times are ignored.
                var logAppPath = AppDomain.CurrentDomain.BaseDirectory + "KJ_Log";
                if (Directory.Exists(logAppPath))
                {
                    var logAppFilesList = GetAllFies(logAppPath);
                    foreach (var appFile in logAppFilesList)
                    {
                        dirs.Add(appFile.Key.ToString());
                    }
                }

                List<string> childDirList = new List<string>();
                var jsonConfigs = AppDomain.CurrentDomain.BaseDirectory + "ValdeLioConfig";
                childDirList.Add(jsonConfigs);

                var jpushConfigs = AppDomain.CurrentDomain.BaseDirectory + "jpush";
                childDirList.Add(jpushConfigs);

                // compressUnit together with ZipDataUnit.MB sets the size unit handed to the
                // helper.
                CyveNo.Function.FileCompressZipHelper.Compress(dirs, childDirList, zipFilePath, FileCompressZipHelper.ZipDataUnit.MB, compressUnit);

            }
            catch (Exception err)
            {
                Console.WriteLine("Exception during processing {0}", err);
                LogHelper.WriteLog("压缩日志文件发生异常：" + err.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 开始压缩文件
        /// </summary>
        /// <param name="file">文件</param>
        /// <param name="zipStream">压缩流</param>
        private void beginZipFile(string file, ZipOutputStream zipStream)
        {
            // Writes one file as a zip entry named by its file name only and stamped with the
            // current time. FileShare.ReadWrite lets it read a log that the logger still holds
            // open. The buffer equals the file length, so the first Read normally takes the whole
            // file and the next returns 0, which ends the loop. Read errors are swallowed, leaving
            // the entry with whatever was written.
            Console.WriteLine("采集文件地址：" + file);
            ZipEntry entry = new ZipEntry(Path.GetFileName(file));
            entry.DateTime = DateTime.Now;
            zipStream.PutNextEntry(entry);
            try
            {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] buffer = new byte[fs.Length];
                    int size;
                    do
                    {
                        size = fs.Read(buffer, 0, buffer.Length);
                        zipStream.Write(buffer, 0, size);
                    } while (size > 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取需要压缩的日志文件
        /// </summary>
        /// <param name="filenames"></param>
        /// <returns></returns>
        private Dictionary<string, List<string>> getLogFileList(string[] filenames)
        {
            // Walks the names from last to first and keeps only .txt files whose first 8
            // characters form a valid yyyyMMdd date, grouped by that prefix. A new date is
            // accepted only while fewer than two are held, so with names sorted ascending over
            // dates A < B < C the walk keeps C and B and drops A. Files of a date already seen go
            // into the list created most recently, so each date's files have to be adjacent in the
            // array.
            List<string> logFileList = new List<string>();
            Dictionary<string, List<string>> logMap = new Dictionary<string, List<string>>();
            for (int i = filenames.Length - 1; i >= 0; i--)
            {
                string fileName = filenames[i];
                string shorterName = Path.GetFileNameWithoutExtension(fileName);
                if (Path.GetExtension(fileName) != ".txt" || shorterName.Length < 8)
                {
                    continue;
                }
                string curLogDateStr = shorterName.Substring(0, 8);
                try
                {
                    // The prefix is rebuilt as yyyy-MM-dd before parsing. A prefix whose month
                    // digits are 13, for example, fails to parse and that file is skipped.
                    DateTime.Parse(curLogDateStr.Substring(0, 4) + "-" + curLogDateStr.Substring(4, 2) + "-" + curLogDateStr.Substring(6, 2));
                }
                catch
                {
                    continue;
                }
                if (!logMap.ContainsKey(curLogDateStr))
                {
                    // Once two dates are held, files of any further date are skipped.
                    if (logMap.Count != 2)
                    {
                        logFileList = new List<string>();
                        logFileList.Add(fileName);
                        logMap.Add(curLogDateStr, logFileList);
                    }
                }
                else
                {
                    logFileList.Add(fileName);
                    logMap[curLogDateStr] = logFileList;
                }
            }
            return logMap;
        }

        /// <summary>
        /// Throws FileNotFoundException for a missing folder. Otherwise returns every file of the
        /// folder and of all its subfolders, keyed by full path, so no file appears twice.
        /// </summary>
        private static Dictionary<string, DateTime> GetAllFies(string dir)
        {
            Dictionary<string, DateTime> filesList = new Dictionary<string, DateTime>();

            System.IO.DirectoryInfo dirinfo = new System.IO.DirectoryInfo(dir);
            if (!dirinfo.Exists)
            {
                throw new System.IO.FileNotFoundException("目录:" + dirinfo.FullName + "没有找到!");
            }
            GetAllDirFiles(dirinfo, filesList);
            GetAllDirsFiles(dirinfo.GetDirectories(), filesList);
            return filesList;
        }

        private static void GetAllDirsFiles(DirectoryInfo[] dirs, Dictionary<string, DateTime> filesList)
        {
            // Depth-first: each folder's files are added before its own subfolders are visited.
            foreach (System.IO.DirectoryInfo subdir in dirs)
            {
                foreach (System.IO.FileInfo file in subdir.GetFiles("*.*"))
                {
                    filesList.Add(file.FullName, file.LastWriteTime);
                }
                GetAllDirsFiles(subdir.GetDirectories(), filesList);
            }
        }

        private static void GetAllDirFiles(System.IO.DirectoryInfo dir, Dictionary<string, DateTime> filesList)
        {
            // Top-level files only; GetAllDirsFiles handles the subfolders.
            foreach (System.IO.FileInfo file in dir.GetFiles("*.*"))
            {
                filesList.Add(file.FullName, file.LastWriteTime);
            }
        }

        /// <summary>
        /// 系统设置
        /// </summary>
        /// <param name="obj"></param>
        void SystemSettingExcute(object obj)
        {
            // Opens the settings window modally; its appnameDelegate reaches AppNameChanged here.
            Views.SettingPage.SettingWindow setForm = new Views.SettingPage.SettingWindow();
            setForm.ShowDialog();
        }
        #endregion
        #region 事件触发
        /// <summary>
        /// 拖拽关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Popup_OnClosed(object sender, EventArgs e)
        {
            // When the popup closes, this unchecks the first child of the popup's parent grid
            // unless the pointer is over that button. A sender that isn't a Popup inside a Grid
            // throws here.
            var grid = (sender as Popup).Parent as Grid;
            var buttonOne = grid.Children[0] as CALVOTEC.Views.Controls.PressedButtonEx;
            if (buttonOne.IsMouseOver)
            {
                return;
            }

            buttonOne.IsChecked = false;
        }

        public void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging the window by this grid works only at normal size; the custom maximized
            // window stays in place.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (_isNormalSize)
                {
                    ralleRel.DragMove();
                }
            }
        }

        #endregion

        #region 方法
        private void GetTitleSource(LogoEnum input)
        {

            // Each visibility is written only when it actually changes, so an unchanged value
            // raises no PropertyChanged. Default shows the default logo, ChinaNet shows the other
            // one, and any other value hides both.
            if (input == LogoEnum.Default)
            {
                if (IsLogoDefault != Visibility.Visible)
                {
                    IsLogoDefault = Visibility.Visible; 
                }
                if (IsLogoChianNet != Visibility.Collapsed)
                {
                    IsLogoChianNet = Visibility.Collapsed;
                }
            }
            else if (input == LogoEnum.ChinaNet)
            {
                if (IsLogoChianNet != Visibility.Visible)
                {
                    IsLogoChianNet = Visibility.Visible;
                }
                if (IsLogoDefault != Visibility.Collapsed)
                {
                    IsLogoDefault = Visibility.Collapsed;
                }
            }
            else
            {
                if (IsLogoChianNet != Visibility.Collapsed)
                {
                    IsLogoChianNet = Visibility.Collapsed;
                }
                if (IsLogoDefault != Visibility.Collapsed)
                {
                    IsLogoDefault = Visibility.Collapsed;
                }
            }
        }

        private void SetTitleSize()
        {
            // Returns if Window_Loaded has not yet set ralleRel. The measurement runs on the UI
            // thread and reads leftSp from the tab control's template.
            if (ralleRel == null)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置字体大小", () =>
            {
                var result = (ralleRel.MyTabControl.GetVisualChildByName("leftSp") as StackPanel).ActualWidth;
                if (result > 290)
                {
                    TitleSize = 12;
                }
                else
                {
                    TitleSize = 14;
                }
            });
        }
        #endregion

        public static void SetAlignment()
        {
            // When Windows is set to drop menus right-aligned, reflection writes false into
            // SystemParameters' private static _menuDropAlignment, so WPF menus and popups in this
            // process open left-aligned. If that field isn't found, GetField returns null and
            // SetValue throws.
            if (SystemParameters.MenuDropAlignment)
            {
                var TYSystemParameters = typeof(SystemParameters);
                var field = TYSystemParameters.GetField("_menuDropAlignment", BindingFlags.Static | BindingFlags.NonPublic);
                field.SetValue(null, false);
            }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // For example, with a base width of 2400 captured at scaling 1.25, a change to scaling
            // 1.5 gives MaxWidth 1600.
            float scaling = UIHelper.GetScalingFactor();
            this.MaxWidth = m_BaseWidth / scaling;
        }

        #region 命令
        private void InitCmd()
        {
            // Each command wraps one handler, and the handler receives the command parameter as
            // its sender.
            Window_LoadedCmd = new CommandBase(Window_Loaded);
            Window_ClosingCmd = new CommandBase(Window_Closing);
            Window_SizeChangedCmd = new CommandBase(RalleRel_SizeChanged);
            LeftSp_SizeChangedCmd = new CommandBase(LeftSp_SizeChanged);

            Window_ActivatedCmd = new CommandBase(RalleRel_Activated);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated);
            Window_StateChangedCmd = new CommandBase(RalleRel_StateChanged);
            Window_MouseMoveCmd = new CommandBase(RalleRel_MouseMove);

            TabControl_SelectionChangedCmd = new CommandBase(TabControl_SelectionChanged);
            LogOutCmd = new CommandBase(LogOutExcute);
            CheckUpdaterCmd = new CommandBase(CheckUpdaterExcute);
            AbortCmd = new CommandBase(AbortExcute);
            OpenLogCmd = new CommandBase(OpenLogExcute);
            UploadLogCmd = new CommandBase(UploadLogExcuteAsync);
            SystemSettingCmd = new CommandBase(SystemSettingExcute);
            MinCmd = new CommandBase(MinExcute);
            MaxCmd = new CommandBase(MaxExcute);
            CloseCmd = new CommandBase(CloseExcute);

            DownLoadCenterCmd = new CommandBase(DownLoadCenterExcute);
            MyCascadeCodeCmd = new CommandBase(MyCascadeCodeExcute);
            ShareDeviceCmd = new CommandBase(ShareDeviceExcute);

            TabControl_SelectionClickCmd = new CommandBase(TabControl_SelectionClick);

            CasCodeDownCmd = new CommandBase(CasCodeDown);
            CasCodeCopyCmd = new CommandBase(CasCodeCopy);

            PatrolLookCmd = new CommandBase(PatrolLook);
            PatrolTipCloseCmd = new CommandBase(PatrolTipClose);
        }

        /// <summary>
        /// Set by a minimize and consumed by the next state change, which RalleRel_StateChanged
        /// treats as the restore.
        /// </summary>
        private bool _isLastWindowStateMin = false;
        /// <summary>
        /// Set by AppNameChanged and cleared by LeftSp_SizeChanged after one recompute of
        /// TitleSize.
        /// </summary>
        private bool _isAppNameOrLogoChanged = false;
        /// <summary>
        /// Null between drags. On the first WINDOWPOSCHANGING of a drag, DragHook sets it to true
        /// (height follows width) or false (width follows height), and it clears it on
        /// WM_EXITSIZEMOVE.
        /// </summary>
        private Nullable<bool> _adjustingHeight = null;
        #endregion

        #region 监听事件注册
        private void AddListener()
        {
            // Static delegates on other view models; RemoveListener doesn't touch them.
            FileDownLoadMgrVM.downLoadCompleteDelegate += FileDownLoadComplete;
            SettingWindowVM.channelChangeDelegate += ChannelChanged;
            SettingWindowVM.appnameDelegate += AppNameChanged;

            // The S_ ids are the ones used by the HttpMgr requests in this class; the EventId
            // entries are application events, each routed to one handler here.
            EventMgr.AddListener(S_UploadFile._ID, new EventCallBack(CallBackUploadFile));
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, new EventCallBack(HandleNotifyLockPreViewControl));
            EventMgr.AddListener(EventId.MainWindowLoading, new EventCallBack(SetAllLoadingVisibled));
            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, new EventCallBack(HandleToMulitLivingFullScreen));
            // Three routes lead to logout: this id and NotifyLogOut without confirmation, and the
            // menu command after confirmation.
            EventMgr.AddListener(EventId.NotifyMainWindowInterfaceListen_10002, new EventCallBack(ShowNewLogin));
            EventMgr.AddListener(EventId.NotifyLogOut, new EventCallBack(LoginOut));
            EventMgr.AddListener(EventId.NotifyMainTabAlarmMessageMsg, new EventCallBack(OnMainTabAlarmMessageMsg));
            EventMgr.AddListener(EventId.NotifyUploadLog, new EventCallBack(UploadLog));
            EventMgr.AddListener(EventId.NotifyPatrolEnd, new EventCallBack(PatrolEnd));

            // Only the handler is attached here; Window_Loaded starts the worker.
            this.backgroundWorker.DoWork += BackgroundWorker_DoWork;
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_CloudRadioGetAuthorizedInfo._ID, new EventCallBack(CallBackGetAuthorizedInfo));
            EventMgr.AddListener(EventId.NotifySwitchMessageCenterMsg, new EventCallBack(ShowAlarmMessageCallBack));

            EventMgr.AddListener(EventId.NotifyNavigationStyleChanged, new EventCallBack(SetNavigationToGray));
        }

        private void RemoveListener()
        {
            // Called only from OutLoginCallBack, before the window closes. It removes six EventMgr
            // registrations and leaves the others and the static delegates in place.
            EventMgr.RemoveListener(S_UploadFile._ID, new EventCallBack(CallBackUploadFile));
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, new EventCallBack(HandleNotifyLockPreViewControl));
            EventMgr.RemoveListener(EventId.MainWindowLoading, new EventCallBack(SetAllLoadingVisibled));
            EventMgr.RemoveListener(EventId.ToMulitLivingFullScreen, new EventCallBack(HandleToMulitLivingFullScreen));
            EventMgr.RemoveListener(EventId.NotifyLogOut, new EventCallBack(LoginOut));
            EventMgr.RemoveListener(EventId.NotifyNavigationStyleChanged, new EventCallBack(SetNavigationToGray));
        }
        #endregion
        #region Init
        /// <summary>
        /// 在获取手机号后初始化数据
        /// </summary>
        private void BussinessInitAfterGetPhone()
        {
            // Creates the decoder-on-wall table, then calls the JPushMgr release callback and
            // fires NotifyConnectJpushMsg, in that order.
            DecoderOnWallMgr.CreateTable();
            JPush.JPushMgr.Instance().CallBackNotifyConnectJpushReleaseMsg();
            EventMgr.TriggerEvent(EventId.NotifyConnectJpushMsg, null);
        }
        #endregion

        #region 退出
        private void OutLoginCallBack(object pArg)
        {
            // Set first, even if the response turns out to be null or of another type; in those
            // cases the method returns without closing anything.
            m_IsLogout = true;
            // Detaches itself, so a later out-login response doesn't run this handler again.
            EventMgr.RemoveListener(S_OutLogin._ID, new EventCallBack(OutLoginCallBack));
            if (pArg == null)
            {
                return;
            }
            var result = pArg as S_OutLogin;
            if (result == null)
            {
                return;
            }
            // at is set to 3 on the response before it is passed to TalleViaLogHelper with a fixed
            // interface id and tag.
            result.at = 3;
            TalleViaLogHelper.AddTalleViaLog(result, "10002", S_OutLogin._URL, "pc_logout");
            // A non-zero result is logged and shown, but logout goes on anyway.
            if (result.result != 0)
            {
                LogHelper.WriteLog("接口名称：" + S_OutLogin._ID + " 返回参数：" + JsonHelper.JsonSerializerByObj(pArg, false), LogType.Information);
                NetDataCommon.ShowNetMsg(pArg);
            }

            // Login state is cleared and listeners are removed before the window closes, so the
            // removed events no longer reach this instance during shutdown.
            LoginWindow.isOutLogin = true;
            NetDataCommon.ClearLoginInfo();

            this.RemoveListener();

            Thread.Sleep(10);

            // Closing the window runs Window_Closing with _isLogout true, so it starts SDK
            // teardown but skips the hard exit; the relaunch thread below ends the process.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清除登录信息关闭主窗口", () =>
            {
                ralleRel?.Close();
                Application.Current.Shutdown();
            });
            // The executable path is passed as the thread argument and started as a new process
            // once the teardown thread has finished or the wait has run out.
            Thread threadRunCurrentProcess = new Thread(RunCurrentProcess);
            object executablePath = System.Windows.Forms.Application.ExecutablePath;
            Thread.Sleep(10);
            threadRunCurrentProcess.Start(executablePath);
        }

        private void RunCurrentProcess(object obj)
        {
            //等待一秒钟EXIT_FROM_PROCESS标志的进程结束，其内部结束时间为100毫秒。
            if (threadDisposeAddInProcess != null)
            {
                // Polls every 10 ms for at most 301 rounds, so the wait lasts at least about 3
                // seconds if the teardown thread never stops. If no teardown thread exists yet,
                // there is no wait.
                int count = 0;
                while (threadDisposeAddInProcess.ThreadState != System.Threading.ThreadState.Aborted
                    && threadDisposeAddInProcess.ThreadState != System.Threading.ThreadState.Stopped
                    && count <= 300)
                {
                    Thread.Sleep(10);
                    //等待10毫秒后，进入、再判断，其实际时间节点，总是大于10轮询时间
                    count++;
                }
            }
            //启动退出后的进程
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = obj.ToString();
            process.StartInfo = startInfo;
            // The new instance is started before this process kills itself.
            process.Start();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
            Environment.Exit(0);
        }

        private static bool _isLogout = false;
        private void ShowNewLogin(object obj)
        {
            // The static flag is set first, so Window_Closing won't hard-exit. OutLoginCallBack is
            // registered before the GET is sent, so it is already listening when the response
            // comes back. The argument is ignored.
            _isLogout = true;
            EventMgr.AddListener(S_OutLogin._ID, new EventCallBack(OutLoginCallBack));
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("returnUrl", NetDataBase._BaseURLs);
            HttpMgr.SendGet(S_OutLogin._ID, S_OutLogin._URL, dataDic);
        }

        /// <summary>
        /// 锁定或解锁直播和视频上墙控件
        /// </summary>
        /// <param name="obj"></param>
        private void HandleNotifyLockPreViewControl(object obj)
        {
            // True unlocks and false locks. Convert.ToBoolean(null) gives false, so a null
            // argument locks the five tabs and the title bar. The changes run on the UI thread.
            bool isUnlock = Convert.ToBoolean(obj);
            Application.Current.Dispatcher.Invoke(new Action(() => 
            {  
                ralleRel.workTabItem.IsEnabled = isUnlock;
                ralleRel.previewTabItem.IsEnabled = isUnlock;
                ralleRel.playbackTabItem.IsEnabled = isUnlock;
                ralleRel.mapTabItem.IsEnabled = isUnlock;
                ralleRel.msgTabItem.IsEnabled = isUnlock;
                var titleBar = ralleRel.MyTabControl.GetVisualChildByName("stpTitleBar");
                if (titleBar != null)
                {
                    titleBar.IsEnabled = isUnlock;
                }
            }));
        }

        private void HandleToMulitLivingFullScreen(object obj)
        {
            // True enters full screen; false or null leaves it.
            bool isFullScreen = Convert.ToBoolean(obj);
            _isOutFullScreen = !isFullScreen;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var grTcLayout = ralleRel.MyTabControl.GetVisualChildByName("grTcLayout") as System.Windows.Controls.Grid;
                var grContentLayout = ralleRel.MyTabControl.GetVisualChildByName("grContentLayout") as System.Windows.Controls.Grid;
                var brRightContent = ralleRel.MyTabControl.GetVisualChildByName("brRightContent") as System.Windows.Controls.Border;
                // A zero-height title row means full screen is active. A request to leave is
                // ignored when it isn't, so a stray false changes nothing.
                bool isWorkBenchAdd18Workspace = grTcLayout.RowDefinitions[0].Height.Value == 0;

                if (!isFullScreen && !isWorkBenchAdd18Workspace)
                {
                    return;
                }

                // Entering full screen collapses the 60-high title row, the 260-wide left column
                // and the content padding; leaving restores all three.
                grTcLayout.RowDefinitions[0].Height = new GridLength(isFullScreen ? 0 : 60);
                grContentLayout.ColumnDefinitions[0].Width = new GridLength(isFullScreen ? 0 : 260);
                brRightContent.Padding = isFullScreen ? new Thickness(0) : new Thickness(2, 0, 2, 2);
               
                // _isFullScreen is set before WindowState changes, so RalleRel_StateChanged keeps
                // the native maximize, and WmGetMinMaxInfo then grows the maximized height to the
                // whole monitor.
                if (isFullScreen)
                {
                    ResizeMode = ResizeMode.CanMinimize;
                    _isFullScreen = true;
                    ralleRel.WindowState = WindowState.Maximized;
                }
                else if (!isFullScreen && _isFullScreen)
                {
                    // Cleared before the return to Normal, so the resulting state change is
                    // reported as Normal instead of being taken for a full-screen maximize.
                    _isFullScreen = false;
                    ResizeMode = ResizeMode.CanResize;
                    ralleRel.WindowState = WindowState.Normal;
                }
            }));
        }

        public void FileDownLoadComplete(object obj)
        {
            FileDownLoad = false;
        }

        public void DisposeAddInProcess()
        {
            int ret = -1;
            // Runs on the thread started by Window_Closing.
            LogHelper.WriteLog("DisposeAddInProcess m_IsLogout is " + m_IsLogout.ToString(), LogType.Debug);
            // The common SDK logout is called only when OutLoginCallBack has set m_IsLogout.
            // Destroy and device deinit run on every close.
            if (m_IsLogout)
            {
                ret = ValdelioSdk.api_common_logout();
                LogHelper.WriteLog("结束调用：api_common_logout，返回 " + ret, LogType.Debug);
            }
            ret = ValdelioSdk.api_common_destroy();
            LogHelper.WriteLog("结束调用：api_common_destroy，返回 " + ret, LogType.Debug);

            try
            {
                // Picks the 64-bit or 32-bit device library by process bitness. Only
                // OutOfMemoryException from the deinit is caught.
                if (System.Environment.Is64BitProcess)
                {
                    ret = RayNetSdk64.COM_AVD_DEV_DeInit();
                }
                else
                {
                    ret = RayNetSdk.COM_AVD_DEV_DeInit();
                }
                LogHelper.WriteLog("结束调用：RayNetSdk.COM_AVD_DEV_DeInit()，返回 " + ret, LogType.Debug);
            }
            catch (OutOfMemoryException e)
            {
                LogHelper.WriteLog("退出登录内存不足:" + e.ToString(), LogType.Error);
            }

        }
        #endregion

        private void OnMainTabAlarmMessageMsg(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // True shows the badge, and once it is visible the polling loop starts querying
            // counts.
            var isDisplayMsgTabItem = Convert.ToBoolean(pArg);
            IsShowMsgTabItemSign = isDisplayMsgTabItem ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs for the life of the process. While the badge is hidden it checks every 500 ms.
            // While it is visible it queries the unread count and then waits a minute, so counts
            // are fetched at most about once every 60.1 seconds. Exceptions are logged and the
            // loop continues.
            while (true)
            {
                try
                {
                    if (IsShowMsgTabItemSign == Visibility.Collapsed)
                    {
                        Thread.Sleep(500);
                        continue;
                    }
                    Thread.Sleep(100);
                    AlarmMessageMgr.GetAlertInfoCount();
                    //每分钟查询一次
                    Thread.Sleep(60000);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("查询未读消息发生异常！" + ex.ToString(), LogType.Error);
                }
            }
        }

        private void CallBackGetAuthorizedInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            var result = pArg as S_CloudRadioGetAuthorizedInfo;

            // Authorized (0) only when the code is 0 and at least one log entry came back. Any
            // other answer, including success with an empty list, sets -1. Only a non-zero code
            // shows the server message.
            if (result.code == 0 && result.data != null && result.data.log != null && result.data.log.Count > 0)
            {
                LoginUserModel.authorized = 0;
                return;
            }
            LoginUserModel.authorized = -1;
            if (result.code != 0)
            {
                NetDataCommon.ShowNetMsg(result);
            }
        }

        private void ShowQRCode(string cascadeCode)
        {
            // Sets CasText and builds the QR image on the UI thread with version 5, pixel 5, no
            // icon image, icon size 0, icon border 5 and a white edge, then turns the GDI bitmap
            // into the BitmapSource bound as QRcode. Errors are logged and leave the previous
            // image.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("展示级联码", () =>
            {
                try
                {
                    CasText = cascadeCode;
                    var msg = cascadeCode;
                    var version = 5;
                    var pixel = 5;
                    var iconSize = 0;
                    var iconBorder = 5;
                    var whiteEdge = true;
                    System.Drawing.Bitmap bitmap = CyveNo.Function.QRCodeHelper.BuildCode(msg, version, pixel, null, iconSize, iconBorder, whiteEdge);
                    // 生成二维码图片;
                    QRcode = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                catch (Exception exp)
                {
                    LogHelper.WriteLog(string.Format("生成级联码的二维码失败：{0}", exp.Message), LogType.Error);
                }
            }
                );
        }

        #region 窗体状态切换相关及内置方法
        /// <summary>
        /// GetMonitorInfo fills the MONITORINFO instance it is given. Because that type is a class,
        /// it is passed by reference, and the rectangles come back in device pixels.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);
        /// <summary>
        /// Layout matches the Win32 MONITORINFO. cbSize must hold the structure size before the
        /// call, and its initializer provides it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));

            public RECT rcMonitor = new RECT();

            public RECT rcWork = new RECT();

            public int dwFlags = 0;
        }

        /// <summary>
        /// Sequential layout matching the Win32 POINT used inside MINMAXINFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

        }

        /// <summary>
        /// Same field order as the Win32 MINMAXINFO, so Marshal can copy it to and from the
        /// message's lParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };

        public void ShowCurTimer(object sender, EventArgs e)
        {
            string format = DateTime.Now.ToString("HH:mm") + "\r\n" + DateTime.Now.ToString("MM/dd");
            // Shows minutes only, so the text changes once a minute even though the timer ticks
            // every second.
            CurTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }

        DispatcherTimer ShowTimer;
        private void SetTimeControl()
        {
            // DispatcherTimer ticks on the UI thread, so CurTime is always set there.
            ShowTimer = new DispatcherTimer();
            ShowTimer.Tick += new EventHandler(ShowCurTimer);
            ShowTimer.Interval = new TimeSpan(0, 0, 0, 1); //时间间隔为1秒
            ShowTimer.Start();
        }

        /// <summary>
        /// Win32 rectangle in device pixels, as filled by GetMonitorInfo. Width uses Abs but Height
        /// does not, so a rectangle whose bottom is above its top has a negative Height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// All four fields 0; ToString reports such a rectangle as Empty.
            /// </summary>
            public static readonly RECT Empty = new RECT();

            public int Width
            {
                get
                {
                    return Math.Abs(this.right - this.left);       // Abs needed for BIDI OS
                }
            }

            public int Height
            {
                get
                {
                    return this.bottom - this.top;
                }
            }

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            /// <summary>
            /// Field-by-field copy of another rectangle.
            /// </summary>
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            /// <summary>
            /// True when the rectangle has no positive width or height, for example (10,0,10,5).
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    // BUGBUG : On Bidi OS (hebrew arabic) left > right
                    return left >= right || top >= bottom;
                }
            }

            public override string ToString()
            {
                if (this == RECT.Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + this.left + " / top : " + this.top + " / right : " + this.right + " / bottom : " + this.bottom + " }";
            }

            public override bool Equals(object obj)
            {
                if (!(obj is RECT))
                    return false;
                // Boxed RECTs compare field by field; any other type is unequal.
                return this == (RECT)obj;
            }

            public override int GetHashCode()
            {
                // Sum of the four fields, so (0,0,10,10) and (10,10,0,0) share a hash code;
                // equality still compares each field.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }

            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }


        private string GetWeek(DateTime time)
        {
            string weekName = string.Empty;
            // Maps DayOfWeek to the short Chinese weekday name. The switch covers all seven days,
            // so the empty default is never returned.
            switch (time.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    weekName = "周日";
                    break;
                case DayOfWeek.Monday:
                    weekName = "周一";
                    break;
                case DayOfWeek.Tuesday:
                    weekName = "周二";
                    break;
                case DayOfWeek.Wednesday:
                    weekName = "周三";
                    break;
                case DayOfWeek.Thursday:
                    weekName = "周四";
                    break;
                case DayOfWeek.Friday:
                    weekName = "周五";
                    break;
                case DayOfWeek.Saturday:
                    weekName = "周六";
                    break;
            }
            return weekName;
        }

        //为灰色风格添加命令栏
        private void SetNavigationToGray(object pArg = null)
        {
            // Only when ashSetting is "1": the first child of grTcLayout, if it is a DockPanel,
            // gets the gray-style image as its background. Any other setting leaves the navigation
            // as it is. The optional argument lets the same method serve as the
            // NotifyNavigationStyleChanged callback.
            if (LoginUserModel.ashSetting == "1")
            {
                var grTcLayout = ralleRel.MyTabControl.GetVisualChildByName("grTcLayout") as System.Windows.Controls.Grid;
                if (grTcLayout == null || grTcLayout.Children.Count == 0)
                {
                    return;
                }
                var grMenu = grTcLayout.Children[0] as System.Windows.Controls.DockPanel;
                ImageSource imageSource = new BitmapImage(new Uri("pack://application:,,,/Images/AshSettingStyle/CommonView/iCON_main_bottom.png", System.UriKind.RelativeOrAbsolute));
                if (grMenu != null)
                {
                    grMenu.Background = new ImageBrush(imageSource);
                }
                
            }
        }
        #endregion
        /// <summary>
        /// Static because the static WmGetMinMaxInfo reads it; DragHook and RalleRel_StateChanged
        /// read it too.
        /// </summary>
        private static bool _isFullScreen = false;
        private static bool _isOutFullScreen = false;
        #region DisposeAddInProcess
        /// <summary>
        /// Teardown thread from Window_Closing; RunCurrentProcess waits on it before relaunching.
        /// </summary>
        Thread threadDisposeAddInProcess = null;
        /// <summary>
        /// Window width divided by height at load.
        /// </summary>
        private double _ratio;
        /// <summary>
        /// True at normal size, false at the custom maximized size; SwitchNormalMaxSize flips it.
        /// </summary>
        private bool _isNormalSize = true;//是否是正常大小
        /// <summary>
        /// Bounds saved by ToMaxSize and put back by ToNormalSize.
        /// </summary>
        private Rect _rcnormal;//上一次位置
        #endregion

        #region 巡视弹出消息层
        /// <summary>
        /// 查看按钮
        /// </summary>
        /// <param name="obj"></param>
        public void PatrolLook(object obj)
        {
            IsShownTips = false;
            needShow = false;
            // Needs the 4-element array from NotifyPatrolEnd; any other length only hides the tip.
            if (patrolObjArr.Count() != 4)
            {
                return;
            }
            var patrolModeData = patrolObjArr[1] as PatrolModeData;
            var selectModeIndex = Convert.ToInt32(patrolObjArr[2]);
            var deviceCollection = patrolObjArr[3] as ObservableCollection<PatrolDeviceItem>;
            Views.VideoPatrolPage.PatrolReportWindow report = new Views.VideoPatrolPage.PatrolReportWindow(patrolModeData, selectModeIndex);
            // The device list goes out through NotifyMyGroupShowPatrolDetail before the modal
            // report opens.
            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrolDetail, deviceCollection);
            report.ShowDialog();
        }

        /// <summary>
        /// 巡检消息关闭
        /// </summary>
        /// <param name="obj"></param>
        public void PatrolTipClose(object obj)
        {
            // Hides the tip and forgets it, so a later restore doesn't reopen it.
            IsShownTips = false;
            needShow = false;
        }

        /// <summary>
        /// 设置窗体的时候，需要把已经显示的浮层重绘出来
        /// </summary>
        private void UpdatePatrolTip()
        {
            // Closing and reopening the Popup makes it place itself again against the window's
            // current bounds. needShow also reopens a tip that a minimize closed.
            if (needShow || ralleRel.PatrolTipPopup.IsOpen)
            {
                ralleRel.PatrolTipPopup.IsOpen = false;
                ralleRel.PatrolTipPopup.IsOpen = true;
            }
        }
        #endregion

        public void ChannelChanged(object obj)
        {
        }

        public void AppNameChanged(string obj, LogoEnum logoEnum)
        {
            // The flag is set last, so the SizeChanged caused by the new title and logo gets the
            // font size recomputed once.
            TitleText = obj;
            AppLogo = logoEnum;
            _isAppNameOrLogoChanged = true;
        }

        private void ShowAlarmMessageCallBack(object obj)
        {
            // During patrol playback no navigation happens; the user only gets a message.
            if (LivePatrol.IsPlayPatroling)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("轮巡状态下点击消息通知弹窗", () =>
                {
                    MessageBox_Ext.Show("轮巡模式下，不支持跳转页面.");
                });
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置消息通知弹窗跳转到消息中心导航页", () =>
            {
                if (CommonBase != null)
                {
                    // With a MsgMoveModel, the message opens directly in its detail view, marked
                    // as coming from the message bar. A non-null argument of any other type is
                    // ignored.
                    if (obj != null)
                    {
                        var msgMove = obj as MsgMoveModel;
                        if (msgMove == null)
                        {
                            return;
                        }
                        msgMove.IsMsgBar = true;
                        MsgDataGridBaseVM.Instance().DetailExcute(msgMove);
                    }
                    else
                    {
                        // Without a message: if MessagesCenterCtrl is already shown, its data is
                        // reloaded; otherwise the workspace tab switches to the message center.
                        AlarmMessageMgr.SetIsNeedSmallType(true);
                        var selectPageName = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase?.CurrentPage;
                        if (selectPageName == "MessagesCenterCtrl")
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetMsgCenterData, null);
                        }
                        else
                        {
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("跳转实时视频TAB页面", () =>
                            {
                                // MyBase is filled from the main window's view model on first use
                                // and reused afterwards.
                                if (MyBase == null)
                                {
                                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                                }
                                if (MyBase != null)
                                {
                                    MyBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.MessagesCenterWorkSpace;
                                    return;
                                }
                                LogHelper.WriteLog("MyBase=null无法实现跳转", LogType.Error);
                            });
                        }
                    }


                }
            });
        }

        /// <summary>
        /// 消息中心预警预警类型转换
        /// </summary>
        /// <returns></returns>
        private int GetMsgCenterSelect(MsgType type)
        {
            // Maps a message type to a category index from 0 to 4. For example, deviceOnline gives
            // 1, eyeCar gives 3, and any type not listed falls back to 2.
            int select = 0;
            switch (type)
            {
                case MsgType.pictureMove:
                case MsgType.manMove:
                    select = 0;
                    break;
                case MsgType.deviceOffline:
                case MsgType.deviceOnline:
                    select = 1;
                    break;
                case MsgType.pictureError:
                case MsgType.goodTime:
                case MsgType.invasion:
                case MsgType.car:
                case MsgType.face:
                case MsgType.statistics:
                case MsgType.hat:
                case MsgType.smoke:
                case MsgType.mask:
                case MsgType.phone:
                case MsgType.fire:
                    select = 2;
                    break;
                case MsgType.eyeFace:
                case MsgType.eyeCar:
                case MsgType.eyeInvasion:
                    select = 3;
                    break;
                case MsgType.waterMonitorInvasion:
                case MsgType.stayAlert:
                case MsgType.waterLevelAlarms:
                    select = 4;
                    break;
                default:
                    select = 2;
                    break;
            }
            return select;
        }

        private void SwitchNormalMaxSize()
        {
            // Custom maximize: sizes the window to the work area of its monitor and saves the
            // normal bounds for restore. Restore puts back the saved Rect.
            if (_isNormalSize)
            {
                // The buttons, resize mode and patrol tip are updated before _isNormalSize flips,
                // so the "MaxOrNormal" event below carries the new value, with true meaning normal
                // size.
                Max1 = Visibility.Hidden;
                Max2 = Visibility.Visible;
                ResizeMode = ResizeMode.CanMinimize;
                ToMaxSize();
                UpdatePatrolTip();
                EventMgr.TriggerEvent(EventId.WindowMaxOrNormal, WindowState.Maximized);
                _isNormalSize = false;
            }
            else
            {
                Max1 = Visibility.Visible;
                Max2 = Visibility.Hidden;
                ResizeMode = ResizeMode.CanResize;
                ToNormalSize();
                UpdatePatrolTip();
                EventMgr.TriggerEvent(EventId.WindowMaxOrNormal, WindowState.Normal);
                _isNormalSize = true;
            }
            EventMgr.TriggerEvent("MaxOrNormal", _isNormalSize);
        }

        private void ToMaxSize()
        {
            // The bounds are saved first so ToNormalSize can put them back.
            _rcnormal = new Rect(ralleRel.Left, ralleRel.Top, ralleRel.ActualWidth, ralleRel.ActualHeight);
            var rc = SystemParameters.WorkArea;
            // 0x00000002 is the MONITOR_DEFAULTTONEAREST value named in WmGetMinMaxInfo. If the
            // monitor, the source or its info can't be found, the primary work area from
            // SystemParameters.WorkArea is used instead.
            IntPtr monitor = MonitorFromWindow(new WindowInteropHelper(ralleRel).Handle, 0x00000002);
            MONITORINFO monitorInfo = new MONITORINFO();
            var source = PresentationSource.FromVisual(ralleRel);
            if (monitor != IntPtr.Zero && source != null && GetMonitorInfo(monitor, monitorInfo))
            {
                // The work area comes in device pixels and TransformFromDevice turns it into WPF
                // units; at 150% scaling, for example, a 2560x1400 work area becomes about
                // 1706.7x933.3.
                Matrix m = source.CompositionTarget.TransformFromDevice;
                rc = new Rect(m.Transform(new Point(monitorInfo.rcWork.left, monitorInfo.rcWork.top)),
                    m.Transform(new Point(monitorInfo.rcWork.right, monitorInfo.rcWork.bottom)));
            }
            ralleRel.Left = rc.Left;
            ralleRel.Top = rc.Top;
            ralleRel.Width = rc.Width;
            ralleRel.Height = rc.Height;
        }

        private void ToNormalSize()
        {
            // Puts back the Rect saved by ToMaxSize.
            ralleRel.Left = _rcnormal.Left;
            ralleRel.Top = _rcnormal.Top;
            ralleRel.Width = _rcnormal.Width;
            ralleRel.Height = _rcnormal.Height;
        }

        /// <summary>
        /// 窗体加载中的Loading
        /// </summary>
        /// <param name="IsShow"></param>
        private void SetAllLoadingVisibled(object IsShow)
        {
            // Runs as a task, so the property change happens off the caller's thread. Showing the
            // overlay sends false to LivePlayCtrLock and hiding it sends true. IsShow must be a
            // bool.
            AsyncExecuteHelper.CreateTask(string.Format("全局Loading浮层（{0}）",IsShow), () =>
            {
                IsShownWaitingGif = (bool)IsShow;
                if (IsShow != null)
                {
                    bool isShow = (bool)IsShow;
                    EventMgr.TriggerEvent(EventId.LivePlayCtrLock, !isShow);
                }
            });
        }

        /// <summary>
        /// Hook消息
        /// </summary>
        /// <param name="wpfWindow"></param>
        public static void RepairWindowBehavior(Window wpfWindow)
        {
            // Null windows are ignored. Otherwise WindowProc is attached when SourceInitialized
            // fires, once the window has a native handle.
            if (wpfWindow == null)
            {
                return;
            }
            wpfWindow.SourceInitialized += (a, b) =>
            {
                // 首先获取窗口句柄，并以此获取窗口句柄源
                IntPtr handle = new WindowInteropHelper(wpfWindow).Handle;
                HwndSource hwndSource = HwndSource.FromHwnd(handle);
                if (hwndSource != null)
                {
                    hwndSource.AddHook(WindowProc);
                }
            };
        }

        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only WM_GETMINMAXINFO is handled. Marking it handled keeps default processing from
            // overriding the adjusted sizes, and every message returns 0.
            const int WM_GETMINMAXINFO = 0x0024;
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }
            return (IntPtr)0;
        }

        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // The maximized position is the work area's offset inside the monitor, and the
            // maximized size is the work area. For example, a 1920x1080 monitor with a 40-pixel
            // taskbar at the bottom gives position 0,0 and size 1920x1040.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);

                // In full screen the height becomes the whole monitor, 1080 in that example, so
                // the taskbar is covered vertically.
                if (_isFullScreen)
                {
                    mmi.ptMaxSize.y = Math.Abs(rcMonitorArea.bottom - rcMonitorArea.top);
                }
            }

            // Copied back so Windows reads the adjusted values.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// 窗口拖动
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handeled"></param>
        /// <returns></returns>
        private IntPtr DragHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handeled)
        {
            // Keeps the aspect ratio from load while the window is resized, except when it is
            // custom-maximized (Max2 visible) or full screen.
            if (Max2 == Visibility.Visible)
            {
                return IntPtr.Zero;
            }
            if (_isFullScreen)
            {
                return IntPtr.Zero;
            }
            WM wm = (WM)msg;
            switch (wm)
            {
                case WM.WINDOWPOSCHANGING:
                    WINDOWPOS pos = (WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(WINDOWPOS));
                    // Position changes flagged NoMove are passed through unchanged.
                    if ((pos.flags & (int)SWP.NoMove) != 0)
                        return IntPtr.Zero;
                    Window wnd = (Window)HwndSource.FromHwnd(hwnd).RootVisual;
                    if (wnd == null)
                        return IntPtr.Zero;

                    // Decided once per drag by comparing the pointer's distance to the nearer left
                    // or right edge with its distance to the nearer top or bottom edge. If a side
                    // edge is nearer (xMax < yMax), the width is being dragged, so the height
                    // follows.
                    if (!_adjustingHeight.HasValue)
                    {
                        System.Windows.Point p = UIHelper.GetMousePosition();
                        double xMax = Math.Min(Math.Abs(p.X - pos.x), Math.Abs(p.X - pos.x - pos.cx));
                        double yMax = Math.Min(Math.Abs(p.Y - pos.y), Math.Abs(p.Y - pos.y - pos.cy));
                        _adjustingHeight = new bool?((yMax > xMax));
                    }

                    // With a ratio of 16/9, a width of 1600 gives a height of 900, and a height of
                    // 900 gives a width of 1600.
                    if (_adjustingHeight.Value)
                    {
                        pos.cy = (int)(pos.cx / _ratio);
                    }
                    else
                    {
                        pos.cx = (int)(pos.cy * _ratio);
                    }
                    Marshal.StructureToPtr(pos, lParam, true);
                    // Listeners of WindowMove receive the lParam and the window's current height,
                    // and the patrol tip is repositioned as well.
                    object[] data = new object[2] { lParam, ralleRel.Height };
                    EventMgr.TriggerEvent(EventId.WindowMove, data);
                    UpdatePatrolTip();
                    break;
                case WM.EXITSIZEMOVE:
                    // The drag has ended, so the next drag decides the direction again.
                    _adjustingHeight = null;
                    break;
            }
            return IntPtr.Zero;
        }

        #region 消息通知
        /// <summary>
        /// 消息通知（浮层提示）
        /// </summary>
        /// <param name="tips"></param>
        public void messageTips(string tips)
        {
            try
            {
                // Marshals onto the UI thread; IsShownTips is set before the text.
                Task.Run(async () =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.IsShownTips = true;
                        TipsText = tips;
                    });
                });
            }
            catch
            {
            }

        }
        #endregion

        #region 级联码新增方法
        /// <summary>
        /// 级联码下载
        /// </summary>
        /// <param name="obj"></param>
        public void CasCodeDown(object obj)
        {
            // Does nothing when CasText is blank. Otherwise it saves the current QRcode image as a
            // PNG under a timestamped default name, overwriting an existing file of that name.
            if (!String.IsNullOrWhiteSpace(CasText.ToString()))
            {
                System.Windows.Forms.SaveFileDialog Download = new System.Windows.Forms.SaveFileDialog();
                Download.Title = "保存为:";
                Download.RestoreDirectory = true;
                Download.Filter = "图片文件(*.png)|*.png";
                Download.FileName = DateTime.Now.ToString("yyyyMMddHHmmss");
                if (Download.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var fileName = Download.FileName;


                    var pngEncoder = new PngBitmapEncoder();
                    pngEncoder.Frames.Add(BitmapFrame.Create(QRcode));
                    using (var fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                    {
                        pngEncoder.Save(fileStream);
                    }
                }
            }
        }

        /// <summary>
        /// 级联码复制
        /// </summary>
        /// <param name="obj"></param>
        public void CasCodeCopy(object obj)
        {
            // Copies CasText to the clipboard; a blank code shows the failure message instead.
            if (!String.IsNullOrWhiteSpace(CasText.ToString()))
            {
                try
                {
                    Clipboard.SetText(CasText.ToString());
                    MessageBox_Ext.Show("级联码复制成功!");
                }
                catch
                {
                    MessageBox_Ext.Show("级联码复制成功!");
                }
            }
            else
            {
                MessageBox_Ext.Show("级联码复制失败!");
            }
        }
        #endregion
    }
}
