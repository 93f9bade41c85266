/*
 * Shows the alarm messages of the last 24 hours in a list and re-requests them every 60 seconds
 * while the list is visible. The constructor creates and starts a DispatcherTimer and registers
 * three event listeners. The Loaded command, each timer tick and each window state change check
 * the main window's current page, the hosting tab and the window state to decide whether the timer
 * should run. Loaded and each tick request alarms for a window ending now, and
 * NotifyAlarmMessageMsgCallBack rebuilds MessageList from the S_GetAlarmMessage_Pro it receives.
 * The WindowCloing listener removes all three listeners.
 */
using IModelDataHandle.NetData.AlroRen;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

using CyveNo.VM;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Views.MessagesCenter;
using System.Linq.Expressions;
using CyveNo;

namespace CyveNo.ViewModels
{
    public class MsgNewsVM : ViewModelBase
    {
        /// <summary>
        /// Polling timer shared by every handler, each of which starts or stops it, so it must
        /// exist before any of them runs; the constructor creates it first.
        /// </summary>
        private DispatcherTimer RefreshAlarmMessage;
        /// <summary>
        /// Set to the number of items in the latest reply, not a page total: a reply of 20 alarms
        /// gives 20. Every reply resets it to 0 first.
        /// </summary>
        private int _pageCount;
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        private ObservableCollection<MsgItemVM> _messageList;
        public ObservableCollection<MsgItemVM> MessageList
        {
            get { return _messageList; }
            set
            {
                _messageList = value; OnPropertyChanged(() => MessageList);
            }
        }
        /// <summary>
        /// True shows the empty state. It starts true, becomes false when a reply has items, and
        /// becomes true again when a reply has none.
        /// </summary>
        public bool IsShowOpenAlarmMsg
        {
            get { return _isShowOpenAlarmMsg; }
            set { _isShowOpenAlarmMsg = value; OnPropertyChanged(() => IsShowOpenAlarmMsg); }
        }

        /// <summary>
        /// Used both to format the request bounds and to rewrite each alarm's time for display.
        /// </summary>
        private string timeFormat = @"yyyy-MM-dd HH:mm:ss";
        private bool _isShowOpenAlarmMsg = true;
        //窗体加载
        public CommandBase NewsCtrl_LoadedCommand { get; set; }
        //窗体卸掉
        public CommandBase NewsCtrl_UnloadedCommand { get; set; }

        public CommandBase OpenMonitoringSettingCtrl { get; set; }
        public MsgNewsVM()
        {
            // The timer runs from construction on, before any view is loaded; the first tick
            // re-checks the page and window state and stops the timer if the list is not on
            // screen.
            ToRefreshAlarmMessage();
            NewsCtrl_LoadedCommand = new CommandBase(NewsCtrl_Loaded, null);
            NewsCtrl_UnloadedCommand = new CommandBase(NewsCtrl_Unloaded, null);
            OpenMonitoringSettingCtrl = new CommandBase(OpenMonitoringSettingCtrl_Excute, null);
            // These listeners stay registered until WindowCloing removes them; unloading the view
            // does not remove them.
            EventMgr.AddListener(EventId.NotifyAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            EventMgr.AddListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
        }

        NewsCtrl newsCtrl;
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="obj"></param>
        private void NewsCtrl_Loaded(object obj)
        {
            // MyBase is re-read from the main window's data context on every call, so the page
            // check always sees the current page. A null view model leaves MyBase null, and then
            // the comparison below is false.
            MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            // On this page the timer is stopped and no request is sent.
            if (MyBase?.CurrentPage == "PreViewCtl")
            {
                RefreshAlarmMessage?.Stop();
                return;
            }

            // The view passes itself as the command parameter. Walking NewsCtrl to TabItem to
            // TabControl tells whether this list sits on the tab at index 1. If any link in that
            // chain is missing, the checks are skipped and loading goes ahead.
            newsCtrl = obj as NewsCtrl;
            if (newsCtrl != null)
            {
                if (newsCtrl.Parent != null)
                {
                    TabItem item = newsCtrl.Parent as TabItem;
                    if (item != null)
                    {
                        if (item.Parent != null)
                        {
                            TabControl tabctrl = item.Parent as TabControl;
                            if (tabctrl != null)
                            {
                                if (tabctrl.SelectedIndex != 1)
                                {
                                    RefreshAlarmMessage?.Stop();
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Polling is started before the first request, so the timer keeps running even though
            // this call fetches at once.
            RefreshAlarmMessage?.Start();
            // A fresh empty collection clears the list until the reply arrives.
            MessageList = new ObservableCollection<MsgItemVM>();

            // The loading indicator switched on here is switched off in
            // NotifyAlarmMessageMsgCallBack.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            // The window covers one day minus one second. At 10:00:00 today it asks from 10:00:01
            // yesterday to 10:00:00 today, with both bounds in timeFormat.
            DateTime dayAgo = DateTime.Now;
            dayAgo = dayAgo.AddDays(-1);
            DateTime startTime = dayAgo.AddSeconds(1);
            DateTime endTime = System.DateTime.Now;

            AlarmMessageMgr.GetAlarmMessage(startTime.ToString(timeFormat), endTime.ToString(timeFormat), 1, 20, true, false, "");
        }

        private void NewsCtrl_Unloaded(object obj)
        {
            // Only the timer is stopped; the listeners stay registered, so a later Loaded works
            // without setup.
            RefreshAlarmMessage?.Stop();
        }
        /// <summary>
        /// Removes each listener the constructor added, including this one; the timer is left as it
        /// is.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyAlarmMessageMsg, NotifyAlarmMessageMsgCallBack);
            EventMgr.RemoveListener(EventId.MainWindowStateChanged, HandleWinStateChanged);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }
        ///<summary>
        /// 获取告警数据
        /// </summary>
        /// <param name="pArg"></param>
        public void NotifyAlarmMessageMsgCallBack(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载实时告警数据", () =>
            {
                // Each reply replaces MessageList with a new collection and resets PageCount, so
                // rows from an earlier reply never mix with new ones.
                MessageList = new ObservableCollection<MsgItemVM>();
                PageCount = 0;
                IModelDataHandle.NetData.AlroRen.S_GetAlarmMessage_Pro getAlarm = pArg as IModelDataHandle.NetData.AlroRen.S_GetAlarmMessage_Pro;
                // A nonzero code switches loading off and stops polling. Code 10001 is the only
                // nonzero code not passed to ShowNetMsg.
                if (getAlarm.code != 0)
                {
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    RefreshAlarmMessage?.Stop();
                    if (getAlarm.code != 10001)
                        NetDataCommon.ShowNetMsg(getAlarm);

                    // After an error, polling resumes only if the main window still shows the
                    // message center and this list is on tab 1, or its tab chain cannot be
                    // resolved. That path does not return, so an error reply still falls through
                    // to the data check below.
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    if (MyBase?.CurrentPage == "MessagesCenterCtrl")
                    {
                        if (newsCtrl != null)
                        {
                            if (newsCtrl.Parent != null)
                            {
                                TabItem item = newsCtrl.Parent as TabItem;
                                if (item != null)
                                {
                                    if (item.Parent != null)
                                    {
                                        TabControl tabctrl = item.Parent as TabControl;
                                        if (tabctrl != null)
                                        {
                                            if (tabctrl.SelectedIndex != 1)
                                            {
                                                RefreshAlarmMessage?.Stop();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        RefreshAlarmMessage?.Start();
                    }
                }

                // A reply with no data, including an error reply that reaches this point, sets
                // IsShowOpenAlarmMsg to true.
                if (getAlarm.data != null && getAlarm.data.Count > 0)
                {
                    this.IsShowOpenAlarmMsg = false;
                    PageCount = getAlarm.data.Count;
                    for (int i = 0; i < getAlarm.data.Count; i++)
                    {
                        // Index counts from 1, so the first alarm is row 1. The time string is
                        // parsed with Convert.ToDateTime and rewritten in timeFormat.
                        MsgItemVM msgItemVM = new MsgItemVM()
                        {
                            Index = i + 1,
                            DateTime = Convert.ToDateTime(getAlarm.data[i].time).ToString(timeFormat),
                            MsgTypeName = getAlarm.data[i].type,
                            DeviceName = getAlarm.data[i].name,
                            Path = getAlarm.data[i].path,
                            DeviceCode = getAlarm.data[i].deviceCode
                        };
                        MessageList.Add(msgItemVM);
                    }
                }
                else
                    this.IsShowOpenAlarmMsg = true;
            });

            // Fires for every reply once the UI work has been handed to the helper; on an error it
            // has also fired inside that block.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 定时器
        /// </summary>
        private void ToRefreshAlarmMessage()
        {
            RefreshAlarmMessage = new DispatcherTimer();
            RefreshAlarmMessage.Tick += new EventHandler(RefreshAlarmMessageFun);
            // Sixty seconds between ticks.
            RefreshAlarmMessage.Interval = new TimeSpan(0, 0, 0, 60, 0);
            RefreshAlarmMessage.Start();
        }

        private void RefreshAlarmMessageFun(object sender, EventArgs e)
        {
            MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;//适应连续点击回放定时器未停止导致的多账户登录报错问题
            // Instead of polling, a tick stops the timer when another page is current or the
            // window is minimized. Polling then resumes only through Loaded, an error reply while
            // the list is on the right tab, or a window restore.
            if (MyBase?.CurrentPage != "MessagesCenterCtrl")
            {
                RefreshAlarmMessage?.Stop();
                return;
            }

            if (((RalleRel)Application.Current.MainWindow).WindowState == WindowState.Minimized)
            {
                RefreshAlarmMessage?.Stop();
                return;
            }
            // Uses the same request and time window as NewsCtrl_Loaded, but the list is not
            // cleared first, so the old rows stay until the callback replaces them.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            DateTime dayAgo = System.DateTime.Now;
            dayAgo = dayAgo.AddDays(-1);
            DateTime startTime = dayAgo.AddSeconds(1);
            DateTime endTime = System.DateTime.Now;

            AlarmMessageMgr.GetAlarmMessage(startTime.ToString(timeFormat), endTime.ToString(timeFormat), 1, 20, true, false, "");
        }
        //实时监控设置
        private void OpenMonitoringSettingCtrl_Excute(object obj)
        {
            // Raises NotifyTurnMonitoringSetting with the argument 2; what happens next depends on
            // the listeners of that event.
            EventMgr.TriggerEvent(EventId.NotifyTurnMonitoringSetting, 2);
        }

        /// <summary>
        /// 最新实时数据刷新
        /// </summary>
        /// <param name="obj"></param>
        private void HandleWinStateChanged(object obj)
        {
            // Minimizing stops polling at once. Any other state re-runs the page and tab checks
            // through the UI helper and restarts the timer if they pass. A restore does not fetch
            // immediately; the next fetch comes on the next tick.
            if ((WindowState)obj != WindowState.Minimized)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("窗口状态改变时触发实时告警数据获取", () =>
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    if (MyBase?.CurrentPage != "MessagesCenterCtrl")
                    {
                        RefreshAlarmMessage?.Stop();
                        return;
                    }

                    if (newsCtrl != null)
                    {
                        if (newsCtrl.Parent != null)
                        {
                            TabItem item = newsCtrl.Parent as TabItem;
                            if (item != null)
                            {
                                if (item.Parent != null)
                                {
                                    TabControl tabctrl = item.Parent as TabControl;
                                    if (tabctrl != null)
                                    {
                                        if (tabctrl.SelectedIndex != 1)
                                        {
                                            RefreshAlarmMessage?.Stop();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    RefreshAlarmMessage?.Start();
                });
            }
            else
                RefreshAlarmMessage?.Stop();
        }
    }
}
