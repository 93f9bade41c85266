/*
 * Keeps a list of AI stranger-recognition alerts from the past day for a message-center tab,
 * filled on load and then every 30 seconds by a DispatcherTimer that calls
 * AlarmMessageMgr.GetAlarmAIMessage. Replies come in through the NotifyAlarmAIMessageMsg listener,
 * which rebuilds MessageList on the UI thread and turns off the main window's loading indicator.
 * The timer stops when the main window's current page is not "MessagesCenterCtrl", when the window
 * is minimized, or when the hosting tab is not selected. controlRefreshAlarmMessage decides
 * whether it may run again. Listeners added in the constructor are removed when the WindowCloing
 * event fires.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.AlroRen;
using System;
using DrareTra.Event;
using CyveNo.Event;
using System.Collections.ObjectModel;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Web.Caching;
using System.Windows;
using CyveNo.VM;
using CyveNo.Views;
using CyveNo.Views.MessagesCenter;

namespace CyveNo.ViewModels
{
    public class MsgNewsAIVM : ViewModelBase
    {
        /// <summary>
        /// 实时告警信息定时器
        /// </summary>
        private DispatcherTimer RefreshAlarmMessage;
        /// <summary>
        /// Used both for the query time bounds and for the dates shown in each row.
        /// </summary>
        private string timeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Reset to 0 on every reply, then set to the number of items received.
        /// </summary>
        private int _pageCount;
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                this.OnPropertyChanged(() => this.PageCount);
            }
        }

        private ObservableCollection<MsgItemVM> _messageList;
        public ObservableCollection<MsgItemVM> MessageList
        {
            get { return _messageList; }
            set
            {
                _messageList = value;
                this.OnPropertyChanged(() => this.MessageList);
            }
        }
        /// <summary>
        /// Starts true so it shows before any data arrives; each reply sets it false if it has
        /// items and true if it has none.
        /// </summary>
        private bool _isShowOpenAlarmMsg = true;
        public bool IsShowOpenAlarmMsg
        {
            get { return _isShowOpenAlarmMsg; }
            set
            {
                _isShowOpenAlarmMsg = value;
                this.OnPropertyChanged(() => this.IsShowOpenAlarmMsg);
            }
        }
        public CommandBase NewsCtrl_LoadedCommand { get; set; }
        public CommandBase NewsCtrl_UnloadedCommand { get; set; }
        public CommandBase OpenMonitoringSettingCtrl { get; set; }
        public CommandBase ViewPictureCommand { get; set; }
        /// <summary>
        /// 告警信息控件
        /// </summary>
        MsgNewsAICtrl newsAICtrl;

        public MsgNewsAIVM()
        {
            // The timer starts here, before any control is loaded; the first tick after 30 seconds
            // checks the page and may stop it again.
            ToRefreshAlarmMessage();

            #region Command
            NewsCtrl_LoadedCommand = new CommandBase(NewsCtrl_Loaded);
            NewsCtrl_UnloadedCommand = new CommandBase(NewsCtrl_Unloaded);
            OpenMonitoringSettingCtrl = new CommandBase(OpenMonitoringSettingCtrl_Excute);
            ViewPictureCommand = new CommandBase(ViewPictureExcute);
            #endregion

            #region 事件
            EventMgr.AddListener(EventId.NotifyAlarmAIMessageMsg, NotifyAlarmAIMessageMsgCallBack);
            EventMgr.AddListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
            //关闭窗口回调
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            #endregion

        }


        #region Command

        /// <summary>
        /// 告警信息控件加载
        /// </summary>
        /// <param name="obj"></param>
        private void NewsCtrl_Loaded(object obj)
        {
            // Kept so controlRefreshAlarmMessage can walk from this control up to its TabItem and
            // TabControl.
            newsAICtrl = obj as MsgNewsAICtrl;
            /************************
            * 通过告警列表是否正在显示，
            * 来控制告警消息定时刷新
            * true：告警消息列表正在显示，
            * false：未显示
            ************************/
            if (!controlRefreshAlarmMessage())
            {
                return;
            }



            // Cleared before the request so old rows don't show while the reply is pending.
            MessageList = new ObservableCollection<MsgItemVM>();
            // The indicator switched on here is switched off by the reply callback.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            // Despite its name, endDate is the earlier bound: at 10:00:00 the window runs from
            // 10:00:01 the previous day to 10:00:00, and the earlier value is passed first.
            DateTime endDate = DateTime.Now.AddDays(-1).AddSeconds(1);

            DateTime startDate = DateTime.Now;
            AlarmMessageMgr.GetAlarmAIMessage(endDate.ToString(timeFormat), startDate.ToString(timeFormat), 1, 100, true, false);
        }

        private void NewsCtrl_Unloaded(object obj)
         {
            // Once stopped, the timer only restarts through controlRefreshAlarmMessage.
            RefreshAlarmMessage?.Stop();
        }

        private void WindowCloing(object obj)
        {
            //告警通知
            EventMgr.RemoveListener(EventId.NotifyAlarmAIMessageMsg, NotifyAlarmAIMessageMsgCallBack);
            EventMgr.RemoveListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
            //关闭窗口回调
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        #endregion

        #region 事件回调
        public void NotifyAlarmAIMessageMsgCallBack(object pArg)
        {
            // All list changes are posted to the UI thread, because MessageList is bound to the
            // view.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI实时告警数据", () =>
            {
                // The list and count are reset before the reply is checked, so a null or failed
                // reply leaves an empty list.
                MessageList = new ObservableCollection<MsgItemVM>();
                PageCount = 0;
                S_GetAlarmAIMessage_Pro data = pArg as S_GetAlarmAIMessage_Pro;
                if (data == null)
                {
                    return;
                }
                // For a non-zero code: hide loading, stop the timer, and show the reply's message
                // for every code except 10001.
                if (data.code != 0)
                {

                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);

                    RefreshAlarmMessage?.Stop();
                    if (data.code != 10001)
                    {
                        NetDataCommon.ShowNetMsg(data);
                    }
                    // If the control allows refreshing again, execution goes on, and any items in
                    // the failed reply are still loaded.
                    if (!controlRefreshAlarmMessage())
                    {
                        return;
                    }
                }


                if (data.data != null && data.data.Count > 0)
                {
                    IsShowOpenAlarmMsg = false;
                    PageCount = data.data.Count;
                    for (int i = 0; i < data.data.Count; i++)
                    {

                        // Index is 1-based and every row gets the same type name;
                        // Convert.ToDateTime throws if behaviorDate can't be parsed as a date.
                        MsgItemVM item = new MsgItemVM
                        {
                            Index = i + 1,

                            DateTime = Convert.ToDateTime(data.data[i].behaviorDate).ToString(timeFormat),
                            MsgTypeName = "陌生人识别",
                            DeviceName = data.data[i].deviceName,
                            Path = data.data[i].devicePath,
                            DeviceCode = data.data[i].deviceCode,
                            PictureInfo = data.data[i].imageOosContainerIdObjectIdEncrypt,
                        };

                        MessageList.Add(item);

                    }
                }
                else
                {
                    IsShowOpenAlarmMsg = true;
                }
            });
            // Runs for every reply, including a null one, so the indicator is cleared even when
            // nothing is loaded.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }
        #endregion

        /// <summary>
        /// 实时刷新实时告警信息
        /// </summary>
        private void ToRefreshAlarmMessage()
        {
            // A DispatcherTimer raises Tick on the UI dispatcher, so the tick handler can read
            // window and view state directly.
            RefreshAlarmMessage = new DispatcherTimer();
            RefreshAlarmMessage.Tick += RefreshAlarmMessageFun;
            RefreshAlarmMessage.Interval = new TimeSpan(0, 0, 0, 30, 0);
            RefreshAlarmMessage.Start();
        }

        /// <summary>
        /// 刷新告警信息的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshAlarmMessageFun(object sender, EventArgs e)
        {
            // MyBase is refreshed from the main window's view model on each tick, so page changes
            // since the last tick are seen.
            var vm = (System.Windows.Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM;
            MyBase = vm?.CommonBase;

            // Unlike controlRefreshAlarmMessage, the tick checks only the page and the window
            // state, not which tab is selected.
            if (MyBase?.CurrentPage != "MessagesCenterCtrl")
            {
                RefreshAlarmMessage?.Stop();
                return;
            }


            if ((System.Windows.Application.Current.MainWindow as RalleRel).WindowState == System.Windows.WindowState.Minimized)
            {
                RefreshAlarmMessage?.Stop();
                return;
            }

            // Same one-day query as on load, but the list isn't cleared first; the reply callback
            // replaces it.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            DateTime endDate = DateTime.Now.AddDays(-1).AddSeconds(1);

            DateTime startDate = DateTime.Now;
            AlarmMessageMgr.GetAlarmAIMessage(endDate.ToString(timeFormat), startDate.ToString(timeFormat), 1, 100, true, false);

        }


        #region 命令处理方法

        /// <summary>
        /// 打开识别侦测设置界面
        /// </summary>
        /// <param name="obj"></param>
        private void OpenMonitoringSettingCtrl_Excute(object obj)
        {
            // Asks the settings view to open on the AI item, passing the enum value as an int.
            EventMgr.TriggerEvent(EventId.NotifyTurnMonitoringSetting, (int)MonitoringSettingCtrl.ItemType.AI);
        }
        #endregion




        /// <summary>
        /// 最小化时，停止刷新
        /// </summary>
        /// <param name="obj"></param>
        private void HandleWinStateChanged(object obj)
        {

            // The event argument must be a boxed WindowState; any other type throws
            // InvalidCastException here.
            WindowState curState = (WindowState)obj;
            if (curState == WindowState.Minimized)
            {
                RefreshAlarmMessage?.Stop();
            }
            else
            {
                // When the window is restored, the timer only resumes if the page and tab checks
                // pass; the return value isn't needed here.
                controlRefreshAlarmMessage();
            }

        }

        /// <summary>
        ///  通过告警列表是否正在显示，
        ///来控制告警消息定时刷新
        ///IsOK为true：继续刷新
        ///IsOK为false：不用刷新
        /// </summary>
        private bool controlRefreshAlarmMessage()
        {
            // Captured by the UI delegate below, which may set it false.
            bool IsOK = true;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("自动刷新AI实时告警定时器控制", () =>
            {

                var vm = (System.Windows.Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM;
                MyBase = vm?.CommonBase;

                if (MyBase?.CurrentPage != "MessagesCenterCtrl")
                {
                    RefreshAlarmMessage?.Stop();
                    IsOK = false;
                    return;
                }

                //可能存在告警中心的tabItem ，没有被激活，但是会触发 告警控件加载函数
                //引起被覆盖，所以增加此处判断，非常重要
                if (newsAICtrl != null && newsAICtrl.Parent != null)
                {
                    TabItem tabItem = newsAICtrl.Parent as TabItem;
                    if (tabItem != null)
                    {
                        if (tabItem.Parent != null)
                        {
                            TabControl tabControl = tabItem.Parent as TabControl;
                            if (tabControl != null)
                            {
                                if (tabControl.SelectedIndex != 3)
                                {
                                    RefreshAlarmMessage?.Stop();
                                    IsOK = false;
                                }
                            }
                        }
                    }
                }


                // The timer is started only when both the page check and the tab check have
                // passed.
                if (IsOK)
                {
                    RefreshAlarmMessage?.Start();
                }
            });
            // NewsCtrl_Loaded and the reply callback use this result to decide whether to go on
            // loading or filling the list.
            return IsOK;
        }

        /// <summary>
        /// 查看照片
        /// </summary>
        /// <param name="obj"></param>
        private void ViewPictureExcute(object obj)
        {
            // The command parameter is expected to be the DataGrid; its selected row gives the
            // picture and device code for a modal viewer, and nothing happens if no row is
            // selected.
            DataGrid dg = obj as DataGrid;
            if (dg != null)
            {
                MsgItemVM msgItemVM = dg.SelectedItem as MsgItemVM;
                if (msgItemVM == null)
                {
                    return;
                }
                ViewPictureWindow viewPictureWindow = new ViewPictureWindow(msgItemVM.PictureInfo, msgItemVM.DeviceCode);
                viewPictureWindow.ShowDialog();
            }
        }
    }
}
