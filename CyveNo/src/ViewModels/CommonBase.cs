/*
 * Holds the navigation state of a WPF-style window as pairs of bindable properties: an integer tab
 * index and a page-name string. Setting an index runs a switch that assigns the matching page
 * name, writes log lines and raises PropertyChanged. SelectedTab also triggers a tab-change event,
 * updates the static PageHelper.CurrentPage and sets the shared TalleViaLogHelper.actionType.
 * SelectMainTab wraps SelectedTab to add a TV wall page under live view. Every change notification
 * goes through one expression-based helper that reads the property name from a lambda, and the
 * constructor presets a begin and end time covering today.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using DrareTra.Helpers;
using DrareTra.Net;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 通用
    /// </summary>
    public class CommonBase : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Settings has no index property, so this page name is only ever assigned directly through
        /// ChooseSettingPage.
        /// </summary>
        private string _chooseSettingPage = "SettingsMenuNotDataCtl";
        /// <summary>
        /// Field initializers skip the setters, so PageHelper.CurrentPage is not set and no event,
        /// log or notification fires until CurrentPage or SelectedTab is first assigned.
        /// </summary>
        private string _currentPage = "WorkBenchCtl";

        /// <summary>
        /// Starts at 1 without running the SelectedTab setter, so OldSelectedTab stays 0 until the
        /// first assignment.
        /// </summary>
        private int _selectedTab = 1;

        public CommonBase()
        {
            // The round trip through "yyyyMMdd" strips the time of day. At 15:30, Begin becomes
            // 00:00:00 of today.
            _BeginDateTime = DateTime.ParseExact(DateTime.Now.ToString("yyyyMMdd"), "yyyyMMdd", CultureInfo.CurrentCulture);
            // End is tomorrow's midnight minus one second, which is 23:59:59 of today.
            _EndDateTime = DateTime.ParseExact(DateTime.Now.AddDays(1).ToString("yyyyMMdd"), "yyyyMMdd", CultureInfo.CurrentCulture).AddSeconds(-1);
        }

        public string ChooseSettingPage
        {
            get => _chooseSettingPage;
            // No setter in this class compares against the stored value, so assigning the same
            // value again still raises PropertyChanged.
            set
            {
                _chooseSettingPage = value;
                OnPropertyChanged(() => ChooseSettingPage);
            }
        }
        public string CurrentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
                // The static copy is written before the notification, so handlers of this
                // PropertyChanged can already read the new page from PageHelper.
                DrareTra.PageHelper.CurrentPage = value;
                OnPropertyChanged(() => CurrentPage);
            }
        }
        public int SelectedTab
        {
            get => _selectedTab;
            // Assigning the index that is already selected still runs every step: OldSelectedTab
            // becomes that same index, the event fires, CurrentPage is set again and both logs are
            // written. SelectMainTab checks for this before it assigns.
            set
            {
                // actionType defaults to 3 here. It is overwritten only for live view (1) and
                // cloud playback (2), before their log calls read it.
                TalleViaLogHelper.actionType = 3;
                // Captured before the new value is stored, so OldSelectedTab holds the tab being
                // left.
                OldSelectedTab = _selectedTab;

                _selectedTab = value;
                // The event fires before CurrentPage changes, so listeners see the new index while
                // CurrentPage still names the old page.
                DrareTra.Event.EventMgr.TriggerEvent(Event.EventId.NotifyTabPageChange, value);
                // Indices 0 to 7 map to a page name and to log codes 20000 to 20007. Any other
                // index leaves CurrentPage unchanged, but the event still fires and the log line
                // names the old page.
                switch (value)
                {
                    // The enum is cast because the switch is on int. For example, SelectedTab = 2
                    // sets CurrentPage to "PlayBackCtl", which updates PageHelper and notifies. It
                    // then sets actionType to 2 and logs code 20002.
                    case (int)EWorkSpaceTab.WorkBenchWorkSpace://工作台
                        CurrentPage = "WorkBenchCtl";
                        TalleViaLogHelper.AddTalleViaLog(null, "20000", "", "pc_navi_workBench", "");
                        break;
                    case (int)EWorkSpaceTab.PreViewWorkSpace://实时预览
                        CurrentPage = "PreViewCtl";
                        TalleViaLogHelper.actionType = 1;
                        TalleViaLogHelper.AddTalleViaLog(null, "20001", "", "pc_navi_live", "");
                        break;
                    case (int)EWorkSpaceTab.PlayBackWorkSpace://云回放
                        CurrentPage = "PlayBackCtl";
                        TalleViaLogHelper.actionType = 2;
                        TalleViaLogHelper.AddTalleViaLog(null, "20002", "", "pc_navi_cloud", "");
                        break;
                    case (int)EWorkSpaceTab.ElectronicMapWorkSpace://电子地图
                        CurrentPage = "ElectronicMapPage";
                        TalleViaLogHelper.AddTalleViaLog(null, "20003", "", "pc_navi_digitalMap", "");
                        break;
                    case (int)EWorkSpaceTab.MessagesCenterWorkSpace://消息中心
                        CurrentPage = "MessagesCenterCtrl";
                        TalleViaLogHelper.AddTalleViaLog(null, "20004", "", "pc_navi_messagesCenter", "");
                        break;
                    case (int)EWorkSpaceTab.PatrolManagementWorkSpace://更多应用
                        CurrentPage = "MoreAppCtrl";
                        TalleViaLogHelper.AddTalleViaLog(null, "20005", "", "pc_navi_moreApp", "");
                        break;
                    case (int)EWorkSpaceTab.AICenterWorkSpace://AI应用
                        CurrentPage = "AICenterCtrl";
                        TalleViaLogHelper.AddTalleViaLog(null, "20006", "", "pc_navi_aiCenter", "");
                        break;
                    case (int)EWorkSpaceTab.ManagementCenterWorkSpace://管理中心
                        CurrentPage = "ManagementCenterCtl";
                        TalleViaLogHelper.AddTalleViaLog(null, "20007", "", "pc_navi_managementCenter", "");
                        break;
                }
                LogHelper.WriteLog("导航页跳转到" + CurrentPage, LogType.Info);
                // Raised last, after CurrentPage has already notified its own change.
                OnPropertyChanged(() => SelectedTab);
            }
        }

        /// <summary>
        /// 主窗口选中导航页签：页签序号即 SelectedTab，电视墙页签是实时视频(1)下的电视墙页面 "TvWallCtrl"。
        /// 导航页未变时不再重复切换。
        /// </summary>
        public void SelectMainTab(int tabIndex, bool isTvWall)
        {
            // A TV wall request always goes to tab 1, and tabIndex is ignored. SelectMainTab(5,
            // true) selects PreViewWorkSpace.
            int tab = isTvWall ? (int)EWorkSpaceTab.PreViewWorkSpace : tabIndex;
            // The setter runs when the tab changes or when the TV wall state differs from the page
            // now shown. On tab 1 with "PreViewCtl", SelectMainTab(1, true) gives false != true,
            // so the setter runs. A second call gives true == true and skips the setter.
            // SelectMainTab(1, false) from "TvWallCtrl" runs the setter, which restores
            // "PreViewCtl".
            if (tab != _selectedTab || isTvWall != (CurrentPage == "TvWallCtrl"))
            {
                SelectedTab = tab;
            }
            if (isTvWall)
            {
                // Must follow the SelectedTab assignment, because that setter writes "PreViewCtl"
                // into CurrentPage. This line is reached even when the setter was skipped, so
                // CurrentPage is notified again.
                CurrentPage = "TvWallCtrl";
            }
        }

        /// <summary>
        /// Each index and page pair in this class starts with the page that index 0 maps to, so the
        /// pair is consistent before any setter runs.
        /// </summary>
        private int _selectedMsgCenterTab = 0;
        private string _currentMsgCenterPage = "MsgMoveAlarmCtrl";

        public int SelectedMsgCenterTab
        {
            get => _selectedMsgCenterTab;
            set
            {
                // The index is stored before the switch, so an unmapped value such as 7 is kept
                // while CurrentMsgCenterPage still names the earlier page.
                _selectedMsgCenterTab = value;

                // Indices outside 0 to 4 keep the previous message-centre page.
                switch (value)
                {
                    case 0:
                        CurrentMsgCenterPage = "MsgMoveAlarmCtrl";
                        break;
                    case 1:
                        CurrentMsgCenterPage = "MsgDeviceStateCtrl";
                        break;
                    case 2:
                        CurrentMsgCenterPage = "MsAiAlarmCtrl";
                        break;
                    case 3:
                        CurrentMsgCenterPage = "MsgSafeEyeAlarmCtrl";
                        break;
                    case 4:
                        CurrentMsgCenterPage = "MsgWaterMonitorCtrl";
                        break;
                }
                LogHelper.WriteLog("消息中心跳转到" + CurrentMsgCenterPage, LogType.Info);
                // Raised after CurrentMsgCenterPage has notified, so a listener on the index sees
                // the page already updated.
                OnPropertyChanged(() => SelectedMsgCenterTab);
            }
        }

        public string CurrentMsgCenterPage
        {
            get => _currentMsgCenterPage;
            set
            {
                _currentMsgCenterPage = value;
                OnPropertyChanged(() => CurrentMsgCenterPage);
            }
        }

        /// <summary>
        /// Starts as the page index 0 maps to, without logging or notification.
        /// </summary>
        private int _selectedMoreTab = 0;
        private string _currentMorePage = "FaceAIPage";

        public int SelectedMoreTab
        {
            get => _selectedMoreTab;
            set
            {
                // Stored even when unmapped, so SelectedMoreTab may read 2 while CurrentMorePage
                // still names the page for 0 or 1.
                _selectedMoreTab = value;

                // Only 0 and 1 are mapped. Any other index keeps the previous page.
                switch (value)
                {
                    case 0:
                        CurrentMorePage = "FaceAIPage";
                        break;
                    case 1:
                        CurrentMorePage = "CarAIPage";
                        break;
                }
                LogHelper.WriteLog("更多导航页跳转到" + CurrentMorePage, LogType.Info);
                OnPropertyChanged(() => SelectedMoreTab);
            }
        }

        public string CurrentMorePage
        {
            get => _currentMorePage;
            set
            {
                _currentMorePage = value;
                OnPropertyChanged(() => CurrentMorePage);
            }
        }

        /// <summary>
        /// Index 0 is the "radioGroup" page. Direct initialization writes no navigation log line.
        /// </summary>
        private int _selectedCloudRadioAITab = 0;
        private string _currentCloudRadioAIPage = "radioGroup";

        public int SelectedCloudRadioAITab
        {
            get => _selectedCloudRadioAITab;
            set
            {
                // The six cases only set the page name and send no TalleVia log. The info log
                // below always names the page in effect after the switch.
                _selectedCloudRadioAITab = value;

                // Indices outside 0 to 5 keep the previous broadcast page.
                switch (value)
                {
                    case 0:
                        CurrentCloudRadioAIPage = "radioGroup";
                        break;
                    case 1:
                        CurrentCloudRadioAIPage = "mediaFileList";
                        break;
                    case 2:
                        CurrentCloudRadioAIPage = "mediaFileReview";
                        break;

                    case 3:
                        CurrentCloudRadioAIPage = "beginRealTimeBroadcast";
                        break;
                    case 4:
                        CurrentCloudRadioAIPage = "realTimeBroadcastRecord";
                        break;
                    case 5:
                        CurrentCloudRadioAIPage = "timeBroadcast";
                        break;
                }
                LogHelper.WriteLog("更多-云广播AI导航页跳转到" + CurrentCloudRadioAIPage, LogType.Info);
                OnPropertyChanged(() => SelectedCloudRadioAITab);
            }
        }

        public string CurrentCloudRadioAIPage
        {
            get => _currentCloudRadioAIPage;
            set
            {
                _currentCloudRadioAIPage = value;
                OnPropertyChanged(() => CurrentCloudRadioAIPage);
            }
        }

        private int _selectedFaceAITab = 0;
        private string _currentFaceAIPage = "FaceDBManagementCtrl";

        public int SelectedFaceAITab
        {
            get => _selectedFaceAITab;
            set
            {
                // Assigning 1 logs "pc_AIcenter_faceControl_controlSetting" under 155000 and then
                // shows "FaceSettingCtrl".
                _selectedFaceAITab = value;

                // All three tabs log under code 155000, and the fourth argument tells them apart.
                // Each log call runs before the page changes.
                switch (value)
                {
                    case 0:
                        TalleViaLogHelper.AddTalleViaLog(null, "155000", "", "pc_AIcenter_faceControl_faceDBmanage", "");
                        CurrentFaceAIPage = "FaceDBManagementCtrl";
                        break;
                    case 1:
                        TalleViaLogHelper.AddTalleViaLog(null, "155000", "", "pc_AIcenter_faceControl_controlSetting", "");
                        CurrentFaceAIPage = "FaceSettingCtrl";
                        break;
                    case 2:
                        TalleViaLogHelper.AddTalleViaLog(null, "155000", "", "pc_AIcenter_faceControl_warningMessage", "");
                        CurrentFaceAIPage = "FaceAlarmEventCtrl";
                        break;
                }
                // For an unmapped index such as 3, no TalleVia entry is written and this line
                // names the page that was already showing.
                LogHelper.WriteLog("更多-人脸布控AI导航页跳转到" + CurrentFaceAIPage, LogType.Info);
                OnPropertyChanged(() => SelectedFaceAITab);
            }
        }

        public string CurrentFaceAIPage
        {
            get => _currentFaceAIPage;
            set
            {
                _currentFaceAIPage = value;
                OnPropertyChanged(() => CurrentFaceAIPage);
            }
        }

        private int _selectedCarAITab = 0;
        private string _currentCarAIPage = "CarDBManagementCtrl";

        public int SelectedCarAITab
        {
            get => _selectedCarAITab;
            set
            {
                // Assigning 2 logs "pc_AIcenter_carControl_warningMessage" under 156000 and then
                // shows "CarAlarmEventCtrl". Unmapped values keep the previous page.
                _selectedCarAITab = value;

                // Same pattern as the face tabs, under code 156000.
                switch (value)
                {
                    case 0:
                        TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_carNumberManage", "");
                        CurrentCarAIPage = "CarDBManagementCtrl";
                        break;
                    case 1:
                        TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_controlSetting", "");
                        CurrentCarAIPage = "CarSettingCtrl";
                        break;
                    case 2:
                        TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_warningMessage", "");
                        CurrentCarAIPage = "CarAlarmEventCtrl";
                        break;
                }
                LogHelper.WriteLog("更多-车牌布控AI导航页跳转到" + CurrentCarAIPage, LogType.Info);
                OnPropertyChanged(() => SelectedCarAITab);
            }
        }

        public string CurrentCarAIPage
        {
            get => _currentCarAIPage;
            set
            {
                _currentCarAIPage = value;
                OnPropertyChanged(() => CurrentCarAIPage);
            }
        }

        /// <summary>
        /// Single-page section, where index 0 and "CarSearchCtrl" are the only mapping.
        /// </summary>
        private int _selectedCarSearchTab = 0;
        private string _currentCarSearchPage = "CarSearchCtrl";

        public int SelectedCarSearchTab
        {
            get => _selectedCarSearchTab;
            set
            {
                _selectedCarSearchTab = value;
                // Only index 0 is mapped, so any other value leaves the search page as it is.
                switch (value)
                {
                    case 0:
                        CurrentCarSearchPage = "CarSearchCtrl";
                        break;
                }
                LogHelper.WriteLog("更多-车牌抓拍AI导航页跳转到" + CurrentCarSearchPage, LogType.Info);
                OnPropertyChanged(() => SelectedCarSearchTab);
            }
        }

        public string CurrentCarSearchPage
        {
            get => _currentCarSearchPage;
            set
            {
                _currentCarSearchPage = value;
                OnPropertyChanged(() => CurrentCarSearchPage);
            }
        }

        private int _selectedPatrolTab = 0;
        private string _currentPatrolPage = "PatrolDBManagementCtrl";

        public int SelectedPatrolTab
        {
            get => _selectedPatrolTab;
            set
            {
                _selectedPatrolTab = value;

                // The cases use literals that match EPatrolManagementWorkSpaceTab values 0 and 1.
                // Value 2 of that enum has no case, so assigning it keeps the previous patrol
                // page.
                switch (value)
                {
                    case 0:
                        CurrentPatrolPage = "PatrolDBManagementCtrl";
                        break;
                    case 1:
                        CurrentPatrolPage = "PatrolAlarmEventCtrl";
                        break;
                }
                LogHelper.WriteLog("更多-画面异常巡检导航页跳转到" + CurrentPatrolPage, LogType.Info);
                OnPropertyChanged(() => SelectedPatrolTab);
            }
        }

        public string CurrentPatrolPage
        {
            get => _currentPatrolPage;
            set
            {
                _currentPatrolPage = value;
                OnPropertyChanged(() => CurrentPatrolPage);
            }
        }

        /// <summary>
        /// 之前被选中的导航索引Index
        /// </summary>
        public int OldSelectedTab { get; private set; }

        /// <summary>
        /// 主导航页签(SelectedTab 的取值)
        /// </summary>
        public enum EWorkSpaceTab
        {
            /// <summary>
            /// These numbers are the SelectedTab indices matched by its switch. Renumbering one
            /// changes which page name and log code (20000 plus the index) that tab gets.
            /// </summary>
            WorkBenchWorkSpace = 0,
            PreViewWorkSpace = 1,
            PlayBackWorkSpace = 2,
            ElectronicMapWorkSpace = 3,
            MessagesCenterWorkSpace = 4,
            /// <summary>
            /// 更多应用(画面异常巡检、客流统计所在的页面)
            /// </summary>
            PatrolManagementWorkSpace = 5,
            AICenterWorkSpace = 6,
            ManagementCenterWorkSpace = 7,
        }

        /// <summary>
        /// 巡检管理页签(SelectedPatrolTab 的取值)
        /// </summary>
        public enum EPatrolManagementWorkSpaceTab
        {
            /// <summary>
            /// Values line up with the SelectedPatrolTab switch literals, so
            /// (int)PatrolAlarmEventWorkSpaceTab selects "PatrolAlarmEventCtrl".
            /// </summary>
            PatrolDBManagementWorkSpaceTab = 0,
            PatrolAlarmEventWorkSpaceTab = 1,
            PassengerStatisticsWorkSpaceTab = 2,
        }

        /// <summary>
        /// 是否由其他页面跳转到云回放(双击设备回看时清除)
        /// </summary>
        public bool JumpCloud { get; set; }

        /// <summary>
        /// Unlike the other indices, this one maps to no page. The setter only stores, logs and
        /// notifies.
        /// </summary>
        private int _selectedTreeTab = 0;

        public int SelectedTreeTab
        {
            get => _selectedTreeTab;
            set
            {
                _selectedTreeTab = value;
                // Every assignment is logged with the raw index, including repeats of the same
                // value.
                LogHelper.WriteLog(string.Format("当前value为{0}", value));
                OnPropertyChanged(() => SelectedTreeTab);
            }
        }

        private DateTime _BeginDateTime;
        /// <summary>
        /// The setter takes any value. Nothing here keeps BeginDateTime before EndDateTime, and
        /// changing one does not adjust the other.
        /// </summary>
        public DateTime BeginDateTime
        {
            get
            {
                return _BeginDateTime;
            }
            set
            {
                _BeginDateTime = value;
                OnPropertyChanged(() => BeginDateTime);
            }
        }

        /// <summary>
        /// Set by the constructor to 23:59:59 of the creation day, so the default range covers that
        /// whole day.
        /// </summary>
        private DateTime _EndDateTime;
        public DateTime EndDateTime
        {
            get
            {
                return _EndDateTime;
            }
            set
            {
                _EndDateTime = value;
                OnPropertyChanged(() => EndDateTime);
            }
        }
        /// <summary>
        /// Defaults to false until assigned.
        /// </summary>
        private bool _SelectionModeIsSingle;
        public bool SelectionModeIsSingle
        {
            get
            {
                return _SelectionModeIsSingle;
            }
            set
            {
                _SelectionModeIsSingle = value;
                OnPropertyChanged(() => SelectionModeIsSingle);
            }
        }



        /// <summary>
        /// 去掉字符串中的换行符
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static string GetStringFilePath(string inputString)
        {
            // Removes \n, \t, \r, \f and \v but keeps spaces. For example, "ab", CRLF, "c d"
            // becomes "abc d". RemoveEmptyEntries means runs of separators add nothing. A null
            // input throws from Split.
            StringBuilder sb = new StringBuilder();
            string[] arr = inputString.Split(new char[] { '\n', '\t', '\r', '\f', '\v' }, StringSplitOptions.RemoveEmptyEntries);
            // The array length is read once into count.
            for (int i = 0, count = arr.Length; i < count; i++)
            {
                // The "{0}" format appends each piece unchanged, so the pieces are joined with no
                // separator.
                sb.AppendFormat("{0}", arr[i]);
            }
            // An empty string, or one made only of these separators, returns "".
            return sb.ToString();
        }

        #region 实现INotifyPropertyChanged
        /// <summary>
        /// 属性变动事件
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> action)
        {
            // For example, () => SelectedTab gives the name "SelectedTab", so renaming the
            // property also renames the argument at compile time.
            var propertyName = GetPropertyName(action);
            OnPropertyChanged(propertyName);
        }
        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The lambda must be a plain member access such as () => CurrentPage. Anything else
            // fails this cast with InvalidCastException.
            var expression = (MemberExpression)action.Body;
            // Only the member's own name is returned, without the declaring type, which matches
            // what PropertyChanged listeners compare against.
            return expression.Member.Name;
        }
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot leave it null.
            var eventHandler = PropertyChanged;
            if (eventHandler != null)
            {
                // A new args object is created for each raise, carrying the resolved name.
                var e = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// Raised once per setter call. SelectedTab raises CurrentPage before SelectedTab, and the
        /// sub-tab setters raise their page before their index.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Forwards to OnDispose, which is empty here. Subclasses override it to release what
            // they hold.
            OnDispose();
        }

        /// <summary>
        /// The base body is empty, so an override loses nothing by not calling base.
        /// </summary>
        protected virtual void OnDispose()
        {

        }
    }
}
