/*
 * Backs the face-alarm list view: it builds paged alarm queries from a device code plus a start
 * and end date-time, posts them through HttpMgr, and fills FaceAlarmDetailModelList from the
 * reply. A query on page 1 can start from the search command, the refresh command, the
 * NotifySearchFaceAIAlarmMsg event or the NotifySwitchFaceAlarmMsg event. Each of these sets
 * m_SearchType (2 search, 1 refresh, 0 search event), which the previous and next page commands
 * later read to rebuild the time window. All requests use the S_GetAlarmMsg id, so every response
 * lands in OnGetAlarmMessageCallBack. That callback replaces the rows, copies the paging numbers
 * the server returns and loads two pictures per alarm in the background. The date pickers and the
 * hour, minute and second list boxes write the strings that every query joins.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.VM;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Views.FaceAI.VM
{
    /// <summary>
    /// 人脸告警列表
    /// </summary>
    public class FaceAlarmEventVM : CyveNo.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Sets page 1 and 10 rows per page, wires the commands, fills the time pick lists and
        /// subscribes to four EventMgr events; WindowCloing undoes exactly these four
        /// subscriptions, so any listener added here needs a matching RemoveListener there.
        /// </summary>
        public FaceAlarmEventVM()
        {
            PageIndex = 1;
            PageSize = 10;
            FaceAlarmDetailModelList = new ObservableCollection<FaceAlarmDetailModel>();

            // 绑定搜索层
            SearchAlarmMsgDataCommand = new ViewModels.CommandBase(SearchAlarmMsgDataExcute);
            RefreshAlarmListCmd = new ViewModels.CommandBase(RefreshAlarmListExcute);
            PrePageCommand = new CyveNo.ViewModels.CommandBase(PrePageExcute);
            NextPageCommand = new CyveNo.ViewModels.CommandBase(NextPageExcute);
            SelectedNodeChangedCmd = new ViewModels.CommandBase(SelectedNodeChangedExcute);
            DateTimePopupCommand = new ViewModels.CommandBase(DateTimePopupExcute);
            FaceAlarmEventCtrl_LoadedCommand = new ViewModels.CommandBase(FaceAlarmEventCtrl_Loaded);

            // Fills HourList, MinuteList and SecondList before the view binds; the time list boxes
            // select from these entries and ListBox_SelectionChanged reads their TimeName.
            SetChooseDateTime();

            EventMgr.AddListener(CyveNo.Event.EventId.WindowCloing, WindowCloing);
            // Every alarm query in this class is sent under S_GetAlarmMsg._ID, so responses from
            // search, refresh and paging all arrive in OnGetAlarmMessageCallBack.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetAlarmMsg._ID, OnGetAlarmMessageCallBack);
            EventMgr.AddListener(EventId.NotifySearchFaceAIAlarmMsg, CallBackSearchFaceAIAlarmMsg);

            //切换人脸告警消息
            EventMgr.AddListener(EventId.NotifySwitchFaceAlarmMsg, ShowAlarmMessageCallBack);
        }

        private void FaceAlarmEventCtrl_Loaded(object obj)
        {
            // Reads the shared CommonBase from the main window's view model; this assumes the main
            // window is a RalleRel whose DataContext is a MainWindowVM.
            MyBase = ((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM).CommonBase;
            if(MyBase?.CurrentFaceAIPage != "FaceAlarmEventCtrl")
            {
                return;
            }
        }

        /// <summary>
        /// 窗口关闭，释放资源
        /// </summary>
        /// <param name="obj"></param>
        private void WindowCloing(object obj)
        {
            // Removes the same four listeners the constructor added, including this handler
            // itself, so after the closing event the view model no longer reacts to alarm
            // responses or switch requests.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetAlarmMsg._ID, OnGetAlarmMessageCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifySearchFaceAIAlarmMsg, CallBackSearchFaceAIAlarmMsg);
            EventMgr.RemoveListener(EventId.NotifySwitchFaceAlarmMsg, ShowAlarmMessageCallBack);
        }

        private void SearchAlarmMsgDataExcute(object obj)
        {
            // The range check runs before the device check, so an invalid range is reported even
            // when no device is selected.
            if (!JudgeDateTimeIn24Hour())
            {
                return;
            }

            TalleViaLogHelper.AddTalleViaLog(null, "155000", "","pc_AIcenter_faceControl_warningMessage_query","",null);

            if (string.IsNullOrEmpty(m_SelectDeviceCode))
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("未选择设备！");
                return;
            }

            // Type 2 tells the paging commands to reuse the user-chosen dates and times; the page
            // resets to 1 so a new search never continues an old page number.
            m_SearchType = 2;
            PageIndex = 1;

            Dictionary<string, string> dicInput = new Dictionary<string, string>();
            // Each bound is a yyyy-MM-dd date and an HH:mm:ss time joined by one space, the same
            // shape as timeFormat.
            dicInput.Add("startTime", StartDate + " " + StartLongTime);
            dicInput.Add("endTime", EndDate + " " + EndLongTime);
            dicInput.Add("pageSize", PageSize.ToString());
            dicInput.Add("pageNo", PageIndex.ToString());
            dicInput.Add("deviceCode", m_SelectDeviceCode);

            // The loading overlay is switched on here and switched off in
            // OnGetAlarmMessageCallBack once a response passes its checks.
            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            // The trailing array carries the ability type and the device code; the callback
            // expects these two values at positions 1 and 2 of its argument, after the response at
            // position 0.
            HttpMgr.SendPost(S_GetAlarmMsg._ID, S_GetAlarmMsg._URL, dicInput, new object[] { m_aiAbilityType.ToString(), m_SelectDeviceCode });
        }

        /// <summary>
        /// Handles a search raised through NotifySearchFaceAIAlarmMsg with a device code as
        /// payload; it ignores the selected tree node and the user's pickers and queries the last
        /// 24 hours instead.
        /// </summary>
        private void CallBackSearchFaceAIAlarmMsg(object obj)
        {
            string strDeviceCode = obj.ToString();
            if (string.IsNullOrEmpty(strDeviceCode))
            {
                return;
            }

            // Type 0 makes later paging recompute a rolling 24-hour window ending at the moment of
            // the page click, not reuse this one.
            m_SearchType = 0;
            PageIndex = 1;
            // Overwrites every date and time property, including the six picker parts, so the
            // pickers show the same window that is queried.
            SetDateTime24Hour();

            Dictionary<string, string> dicInput = new Dictionary<string, string>();
            dicInput.Add("deviceCode", strDeviceCode);
            dicInput.Add("pageSize", PageSize.ToString());
            dicInput.Add("pageNo", PageIndex.ToString());
            dicInput.Add("startTime", StartDate + " " + StartLongTime);
            dicInput.Add("endTime", EndDate + " " + EndLongTime);

            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetAlarmMsg._ID, S_GetAlarmMsg._URL, dicInput, new object[] { m_aiAbilityType.ToString(), strDeviceCode });
        }

        private void OnGetAlarmMessageCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            object[] recvData = pArg as object[];
            S_GetAlarmMsg getAlarmMsg = null;

            int aiAbilityType = 0;
            string lastSearchDeviceCode = string.Empty;
            // A response is used only when the argument is an array of at least three items: the
            // S_GetAlarmMsg, the ability type and the device code of the query.
            if (recvData != null && recvData.Count() >= 3)
            {
                getAlarmMsg = recvData[0] as S_GetAlarmMsg;
                aiAbilityType = Convert.ToInt32(recvData[1]);
                lastSearchDeviceCode = recvData[2] as string;
            }
            // Responses with any ability type other than 2 (the value of m_aiAbilityType) or
            // without a device code are logged and dropped, and the list stays as it was.
            if (getAlarmMsg == null || 2 != aiAbilityType || string.IsNullOrEmpty(lastSearchDeviceCode))
            {
                LogHelper.WriteLog("获取告警信息回调转化数据类型失败", LogType.Error);
                return;
            }

            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, false);

            // The rows and page count are cleared on the UI thread before the result code is
            // checked, so an error response or an empty result leaves an empty list with TotalPage
            // 0.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空人脸告警消息数据", delegate
            {
                TotalPage = 0;
                FaceAlarmDetailModelList.Clear();
            });

            if (getAlarmMsg.code == 0)
            {
                if (getAlarmMsg.data != null && getAlarmMsg.data.Alarms != null && getAlarmMsg.data.Alarms.Count > 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载人脸告警消息数据", delegate
                    {
                        // Paging state comes from the server, not from the request: PageIndex
                        // becomes the returned pageNo, so the previous and next commands step from
                        // the page actually shown.
                        TotalPage = getAlarmMsg.data.totalPage;
                        PageIndex = getAlarmMsg.data.pageNo;
                        PageSize = getAlarmMsg.data.pageSize;
                        // LastQuaryDeviceCode is set only when at least one alarm came back;
                        // paging uses it, and refresh falls back to it when no tree node is
                        // selected.
                        LastQuaryDeviceCode = lastSearchDeviceCode;
                        foreach (NetDataFaceAIAlarmMessageDto aiAlarm in getAlarmMsg.data.Alarms)
                        {
                            // Each row starts with the same placeholder user icon for both
                            // pictures; similarity gets a percent sign (87 becomes "87%") and the
                            // time is reformatted to yyyy-MM-dd HH:mm:ss.
                            FaceAlarmDetailModel faceAlarmMsgModel = new FaceAlarmDetailModel()
                            {
                                DeviceName = aiAlarm.deviceName,
                                DeviceCode = aiAlarm.deviceCode,
                                Similarity = aiAlarm.similarity + "%",
                                AlarmTime = DateTimeHelper.ConvertStringToDateTime(aiAlarm.time).ToString("yyyy-MM-dd HH:mm:ss"),
                                CatchPatImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-User-normal.png")),
                                ImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-User-normal.png")),
                                id = aiAlarm.id,
                                msgId = aiAlarm.msgId
                            };
                            // The row is added before its pictures load, so the list shows at once
                            // and the pictures replace the placeholders as downloads finish.
                            FaceAlarmDetailModelList.Add(faceAlarmMsgModel);


                            // 异步获取图片
                            try
                            {
                                // The download runs on the thread pool; any exception inside it
                                // becomes a null result, which leaves the placeholder in place.
                                Task<byte[]> imageTask = Task.Run(() =>
                                {
                                    try
                                    {
                                        return HttpMgr.GetImageFromResponse(aiAlarm.catchPatImageUrl);
                                    }
                                    catch
                                    {
                                        return null;
                                    }
                                });

                                // The continuation hands the bytes to the UI thread via
                                // AsyncExecuteAppUIInvoke; it captures faceAlarmMsgModel, so each
                                // download updates its own row even after the loop has moved on.
                                imageTask.GetAwaiter().OnCompleted(() =>
                                {
                                    if (imageTask.Result != null)
                                    {
                                        MemoryStream ms = new MemoryStream(imageTask.Result);

                                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置人脸告警消息列表的抓拍图片", delegate
                                        {
                                            try
                                            {
                                                // Bytes that cannot be decoded raise
                                                // NotSupportedException, which is logged and keeps
                                                // the placeholder icon.
                                                faceAlarmMsgModel.CatchPatImageUrl = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                            }
                                            catch (NotSupportedException ex)
                                            {
                                                LogHelper.WriteLog("设置人脸告警消息列表的抓拍图片失败：" + ex.Message, LogType.Error);
                                            }
                                        });
                                    }
                                });

                                // The face-library picture is fetched the same way but goes into
                                // ImageUrl instead of CatchPatImageUrl.
                                Task<byte[]> taskimageUrl = Task.Run(() =>
                                {
                                    try
                                    {
                                        return HttpMgr.GetImageFromResponse(aiAlarm.imageUrl);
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

                                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置人脸告警消息列表的人脸库图片", delegate
                                        {
                                            try
                                            {
                                                faceAlarmMsgModel.ImageUrl = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                            }
                                            catch (NotSupportedException ex)
                                            {
                                                LogHelper.WriteLog("设置人脸告警消息列表的人脸库图片失败：" + ex.Message, LogType.Error);
                                            }
                                        });
                                    }
                                });
                            }
                            catch (Exception ex)
                            {
                                // This catch covers only starting the tasks and attaching
                                // continuations; download failures are already caught inside each
                                // task.
                                LogHelper.WriteLog("msgId：" + aiAlarm.msgId + "获取告警事件列表图标发生异常：" + ex.ToString(), LogType.Error);
                            }
                        }
                    });
                }
            }
            else
            {
                // A non-zero code passes the whole callback argument to NetDataCommon.ShowNetMsg;
                // the list was already cleared above.
                ViewModels.NetDataCommon.ShowNetMsg(pArg);
            }
        }

        private void RefreshAlarmListExcute(object obj)
        {
            // The selected tree node wins and LastQuaryDeviceCode is the fallback, so refresh
            // still works when no node is selected; unlike search, no range check runs here.
            string strDeviceCode = string.IsNullOrEmpty(m_SelectDeviceCode) ? LastQuaryDeviceCode : m_SelectDeviceCode;
            if (string.IsNullOrEmpty(strDeviceCode))
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("未选择设备！");
                return;
            }

            // Type 1 makes paging reuse the stored dates and times, the same as type 2.
            m_SearchType = 1;
            PageIndex = 1;

            Dictionary<string, string> dicInput = new Dictionary<string, string>();
            dicInput.Add("pageSize", PageSize.ToString());
            dicInput.Add("pageNo", PageIndex.ToString());
            dicInput.Add("startTime", StartDate + " " + StartLongTime);
            dicInput.Add("endTime", EndDate + " " + EndLongTime);
            dicInput.Add("deviceCode", strDeviceCode); 

            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetAlarmMsg._ID, S_GetAlarmMsg._URL, dicInput, new object[] { m_aiAbilityType.ToString(), strDeviceCode });
        }

        private void PrePageExcute(object obj)
        {
            // Sends nothing on page 1 or before any query has returned alarms, since the request
            // needs LastQuaryDeviceCode.
            if (PageIndex == 1 || string.IsNullOrEmpty(LastQuaryDeviceCode))
            {
                return;
            }

            Dictionary<string, string> dicInput = new Dictionary<string, string>();
            // Type 0 builds a fresh window from now minus one day to now, so that window moves
            // with the clock between page clicks; types 1 and 2 reuse the stored strings.
            switch (m_SearchType)
            {
                case 0:
                    dicInput.Add("startTime", DateTime.Now.AddDays(-1d).ToString(timeFormat));
                    dicInput.Add("endTime", DateTime.Now.ToString(timeFormat));     
                    break;
                case 1:
                case 2:
                    dicInput.Add("startTime", StartDate + " " + StartLongTime);
                    dicInput.Add("endTime", EndDate + " " + EndLongTime);
                    break;
            }
            dicInput.Add("deviceCode", LastQuaryDeviceCode);
            dicInput.Add("pageSize", PageSize.ToString());
            // PageIndex itself is not changed here; it is updated from the response's pageNo in
            // OnGetAlarmMessageCallBack.
            dicInput.Add("pageNo", (PageIndex - 1).ToString());

            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetAlarmMsg._ID, S_GetAlarmMsg._URL, dicInput, new object[] { m_aiAbilityType.ToString(), LastQuaryDeviceCode });
        }

        private void NextPageExcute(object obj)
        {
            // Skips the request when there is no later page: with TotalPage 5 and PageIndex 3 it
            // sends pageNo 4, while PageIndex 5, or TotalPage 0 or 1, sends nothing.
            if (PageIndex == TotalPage || TotalPage == 0 || TotalPage == 1 || string.IsNullOrEmpty(LastQuaryDeviceCode))
            {
                return;
            }
                 
            Dictionary<string, string> dicInput = new Dictionary<string, string>();
            // Same window rule as PrePageExcute: type 0 recomputes the last 24 hours, types 1 and
            // 2 reuse the pickers.
            switch (m_SearchType)
            {
                case 0:
                    dicInput.Add("startTime", DateTime.Now.AddDays(-1d).ToString(timeFormat));
                    dicInput.Add("endTime", DateTime.Now.ToString(timeFormat));
                    break;
                case 1:
                case 2:
                    dicInput.Add("startTime", StartDate + " " + StartLongTime);
                    dicInput.Add("endTime", EndDate + " " + EndLongTime);
                    break;
            }
            dicInput.Add("deviceCode", LastQuaryDeviceCode);
            dicInput.Add("pageSize", PageSize.ToString());
            dicInput.Add("pageNo", (PageIndex + 1).ToString());

            EventMgr.TriggerEvent(CyveNo.Event.EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetAlarmMsg._ID, S_GetAlarmMsg._URL, dicInput, new object[] { m_aiAbilityType.ToString(), LastQuaryDeviceCode });
        }


        /// <summary>
        /// Public entry for refreshing from outside; it does nothing while the list is empty, so it
        /// never starts a first query by itself.
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            if (FaceAlarmDetailModelList.Count <= 0)
            {
                return;
            }

            RefreshAlarmListExcute(null);
        }

        private void SelectedNodeChangedExcute(object obj)
        {
            // A non-string parameter becomes null, which search and refresh treat the same as no
            // selection.
            m_SelectDeviceCode = obj as string;
        }


        private void DateTimePopupExcute(object obj)
        {
            // The command parameter is expected to be the Popup to open; anything else is ignored.
            Popup currentPopup = obj as Popup;
            if (currentPopup != null)
            {
                currentPopup.IsOpen = true;
            }
        }

        private void BindPageData(List<CyveNo.ViewModels.MsgItemVM> result)
        {

        }
        /// <summary>
        /// Picks the target by the sender's Name: only "dpStartTime" sets StartDate and any other
        /// DatePicker sets EndDate; a cleared selection leaves both unchanged.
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
                //开始时间
                if (datePicker.Name == "dpStartTime")
                {
                    StartDate = Convert.ToDateTime(datePicker.SelectedDate).ToString("yyyy-MM-dd");
                }
                else //结束时间
                {
                    EndDate = Convert.ToDateTime(datePicker.SelectedDate).ToString("yyyy-MM-dd");
                }
            }
        }
        /// <summary>
        /// The list box Name decides which of the six parts changes; afterwards both StartLongTime
        /// and EndLongTime are rebuilt from all six, so start parts "08", "30" and "05" give
        /// "08:30:05".
        /// </summary>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBoxSender = sender as ListBox;           
            switch (listBoxSender.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (listBoxSender.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (listBoxSender.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startSecond":
                    StartLongTimeForSecond = (listBoxSender.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (listBoxSender.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (listBoxSender.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    EndLongTimeForSecond = (listBoxSender.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
            }
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute + ":" + StartLongTimeForSecond;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
        }
        /// <summary>
        /// Builds two-digit labels so joined times match HH:mm:ss: 5 becomes "05" and 12 stays
        /// "12"; the lists hold 24, 60 and 60 entries.
        /// </summary>
        private void SetChooseDateTime()
        {
            HourList.Clear();
            for (int i = 0; i < 24; i++)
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
                HourList.Add(chooseDateTimeModel);
            }

            MinuteList.Clear();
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
        /// <summary>
        /// Sets the pickers to the 24 hours ending now: start is now minus one day and end is now,
        /// each split into a date, a full time and hour, minute and second strings.
        /// </summary>
        private void SetDateTime24Hour()
        {
            DateTime parsedDate = DateTime.Now.AddDays(-1d);
            DateTime dt = DateTime.Now;
            StartDate = parsedDate.ToString("yyyy-MM-dd");
            StartLongTime = parsedDate.ToString("HH:mm:ss");
            EndDate = dt.ToString("yyyy-MM-dd");
            EndLongTime = dt.ToString("HH:mm:ss");
            StartLongTimeForHour = parsedDate.ToString("HH");
            StartLongTimeForMinute = parsedDate.ToString("mm");
            StartLongTimeForSecond = parsedDate.ToString("ss");
            EndLongTimeForHour = dt.ToString("HH");
            EndLongTimeForMinute = dt.ToString("mm");
            EndLongTimeForSecond = dt.ToString("ss");
        }
        /// <summary>
        /// Parses the joined strings and rejects a start after the end or a span of 259200 seconds
        /// (1440 × 3 × 60) or more; so exactly three days is refused, 71:59:59 passes and equal
        /// bounds are allowed.
        /// </summary>
        private bool JudgeDateTimeIn24Hour()
        {
            DateTime dateStartTime = Convert.ToDateTime(StartDate + " " + StartLongTime);
            DateTime dateEndTime = Convert.ToDateTime(EndDate + " " + EndLongTime);
            if (dateStartTime > dateEndTime)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("开始时间不允许大于结束时间");
                return false;
            }
            double differenceTime = (dateEndTime - dateStartTime).TotalSeconds;
            if (differenceTime >= 1440 * 3 * 60)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("开始时间与结束时间之间不能大于3天");
                return false;
            }
            return true;
        }

        #region 报警消息全屏切换
        /// <summary>
        /// Brings the face-alarm list into view and reloads it: selects the AI center tab unless
        /// AICenterCtrl is current, requests face AI tab 2 when another tab is selected, raises
        /// NotifyBackToMenu, then refreshes page 1.
        /// </summary>
        public void ShowAlarmMessageCallBack(object obj)
        {
            ViewModels.CommonBase commonBase = ((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM)?.CommonBase;
            if (commonBase.CurrentPage != "AICenterCtrl")
                commonBase.SelectedTab = (int)ViewModels.CommonBase.EWorkSpaceTab.AICenterWorkSpace;
            if (commonBase.SelectedFaceAITab != 2)
                EventMgr.TriggerEvent(EventId.NotifySwitchFaceDBMsg, 2);
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "人脸布控");

            // 请求一次告警数据
            RefreshAlarmListExcute(null);
        }
        #endregion

        /// <summary>
        /// Used only for the type 0 paging window; it matches the date, space and time strings the
        /// other queries send.
        /// </summary>
        private string timeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Device code of the last query that returned alarms; written only in
        /// OnGetAlarmMessageCallBack.
        /// </summary>
        public string LastQuaryDeviceCode { get; set; }

        #region 搜索条件
        /// <summary>
        /// 开始时间
        /// </summary>
        private string _quaryStartDate = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Kept as yyyy-MM-dd text, not a DateTime, because every query and JudgeDateTimeIn24Hour
        /// join it with StartLongTime as a string; it starts as today.
        /// </summary>
        public string StartDate
        {
            get
            {
                return _quaryStartDate;
            }
            set
            {
                _quaryStartDate = value;
                OnPropertyChanged(() => StartDate);
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        private string _quaryEndDate = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Same text form as StartDate; it starts as today, so the default range is today from
        /// 00:00:00 to 23:59:59.
        /// </summary>
        public string EndDate
        {
            get
            {
                return _quaryEndDate;
            }
            set
            {
                _quaryEndDate = value;
                OnPropertyChanged(() => EndDate);
            }
        }
        private ObservableCollection<FaceAlarmDetailModel> _faceAlarmDetailModelList = new ObservableCollection<FaceAlarmDetailModel>();
        /// <summary>
        /// The callback clears and refills the same instance rather than replacing it, so bindings
        /// follow item changes through the collection's own notifications.
        /// </summary>
        public ObservableCollection<FaceAlarmDetailModel> FaceAlarmDetailModelList
        {
            get
            {
                return _faceAlarmDetailModelList;
            }
            set
            {
                _faceAlarmDetailModelList = value;
                OnPropertyChanged(() => FaceAlarmDetailModelList);
            }
        }
        /// <summary>
        /// 页数
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// One-based page of the rows on screen; PrePageExcute treats 1 as the first page and the
        /// callback overwrites it with the server's pageNo.
        /// </summary>
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }
        /// <summary>
        /// 总页数
        /// </summary>
        private int _totalPage;
        /// <summary>
        /// Zero means no rows; NextPageExcute sends nothing when it is 0 or 1 or equals PageIndex.
        /// </summary>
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
        /// <summary>
        /// 模型
        /// </summary>
        private int m_aiAbilityType = 2;
        /// <summary>
        /// 每页数据量
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// Sent as pageSize in every request and replaced by the pageSize the server returns.
        /// </summary>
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

        private string _pageSizeText = "每页10条";
        /// <summary>
        /// Display text only; no method here reads it or changes it along with PageSize.
        /// </summary>
        public string PageSizeText
        {
            get
            {
                return _pageSizeText;
            }
            set
            {
                _pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
        }
        /// <summary>
        /// 是否还有下一页
        /// </summary>
        private bool m_IsHasNextPage;
        /// <summary>
        /// 是否已加载查询页
        /// </summary>
        private bool m_IsLoaded = false;
        /// <summary>
        /// 搜索设备树上被选择的设备编码
        /// </summary>
        private string m_SelectDeviceCode = string.Empty;
        /// <summary>
        /// 模糊查询的类别
        /// </summary>
        private int m_SearchType = 0;

        /// <summary>
        /// 开始时分秒
        /// </summary>
        private string _StartLongTime = "00:00:00";
        /// <summary>
        /// HH:mm:ss text rebuilt from the three start parts by ListBox_SelectionChanged, or set
        /// whole by SetDateTime24Hour.
        /// </summary>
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
        /// <summary>
        /// 开始时时分秒
        /// </summary>
        private string _StartLongTimeForHour = "00";
        /// <summary>
        /// The start parts are stored separately so each list box can change one piece; only
        /// ListBox_SelectionChanged and SetDateTime24Hour write them.
        /// </summary>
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
        /// <summary>
        /// 开始时分分秒
        /// </summary>
        private string _StartLongTimeForMinute = "00";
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
        /// <summary>
        /// 开始时分秒秒
        /// </summary>
        private string _StartLongTimeForSecond = "00";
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
        /// <summary>
        /// 结束时分秒
        /// </summary>
        private string _EndLongTime = "23:59:59";
        /// <summary>
        /// Built from the three end parts in the same way as StartLongTime.
        /// </summary>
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
        /// <summary>
        /// 结束时时分秒
        /// </summary>
        private string _EndLongTimeForHour = "23";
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
        /// <summary>
        /// 结束是分分秒
        /// </summary>
        private string _EndLongTimeForMinute = "59";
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
        /// <summary>
        /// 结束时分秒秒
        /// </summary>
        private string _EndLongTimeForSecond = "59";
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
        /// <summary>
        /// 所有可供选择的小时，从小到大排序
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        /// <summary>
        /// Holds "00" to "23" after SetChooseDateTime; minutes and seconds below hold "00" to "59".
        /// </summary>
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
        /// <summary>
        /// 所有可供选择的分钟，从小到大排序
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
        /// 所有可供选择的秒，从小到大排序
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

        #region Command

        /// <summary>
        /// 搜索报警信息
        /// </summary>
        public ViewModels.CommandBase SearchAlarmMsgDataCommand { get; set; }

        /// <summary>
        /// 刷新报警信息
        /// </summary>
        public ViewModels.CommandBase RefreshAlarmListCmd { get; set; }

        /// <summary>
        /// 上一页
        /// </summary>
        public ViewModels.CommandBase PrePageCommand { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public ViewModels.CommandBase NextPageCommand { get; set; }

        /// <summary>
        /// 用户的响应：搜索层树状态发生改变命令
        /// </summary>
        public ViewModels.CommandBase SelectedNodeChangedCmd { get; set; }

        /// <summary>
        /// 用户的响应：选择时间
        /// </summary>
        public ViewModels.CommandBase DateTimePopupCommand { get; set; }

        /// <summary>
        /// 人脸告警列表装载事件
        /// </summary>
        public ViewModels.CommandBase FaceAlarmEventCtrl_LoadedCommand { get; set; }

        /// <summary>
        /// 人脸告警列表释放事件
        /// </summary>
        public ViewModels.CommandBase FaceAlarmEventCtrl_UnloadedCommand { get; set; }
        #endregion

    }
}
