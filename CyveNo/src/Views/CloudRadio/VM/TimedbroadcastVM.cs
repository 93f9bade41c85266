/*
 * Shows the scheduled broadcasts as a paged list and handles opening, creating and cancelling
 * them. Every server call is a HttpMgr.SendPost tagged with a response ID. Each response returns
 * through an EventMgr listener added in AddListen and removed in RemoveListen, and the list
 * callback rebuilds TimedbroadcastModelList and PageCount. Paging commands and filters change
 * PageIndex or the stored filter, then call RefreshDataList, which builds the request from that
 * state. Detail and cancel act on the DataGrid's selected row, and a confirmed cancel marks the
 * row and refreshes the list three seconds later.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Controls;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.TimedBroadCast;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class TimedbroadcastVM : ViewModelBase
    {
        public ObservableCollection<TimedbroadcastModel> TimedbroadcastModelList { get => _timedbroadcastModelList; set { _timedbroadcastModelList = value; OnPropertyChanged(() => TimedbroadcastModelList); } }
        public Visibility LoadingVisiable { get => _loadingVisiable; set { _loadingVisiable = value; OnPropertyChanged(() => LoadingVisiable); } }
        public int PageIndex { get => _pageIndex; set { _pageIndex = value; OnPropertyChanged(() => PageIndex); } }
        public int PageCount { get => _pageCount; set { _pageCount = value; OnPropertyChanged(() => PageCount); } }
        public int PageSize { get => _pageSize; set { _pageSize = value; OnPropertyChanged(() => PageSize); } }
        public string PageSizeText { get => _pageSizeText; set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); } }
        /// <summary>
        /// Bound filter choice. It takes effect only when SelectCmd copies it into m_radioStatus,
        /// so paging keeps using the last applied filter.
        /// </summary>
        public int RadioStatus { get { return _radioStatus; } set { _radioStatus = value; OnPropertyChanged(() => RadioStatus); } }
        public CommandBase SelectCmd { get; set; }
        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }
        public CommandBase NewGroupCmd { get; set; }
        /// <summary>
        /// Set to 1 once SelectCmd applies a filter; with 0 only paging parameters are sent.
        /// CallBackRefreshOpenNode sets it back to 0.
        /// </summary>
        private int m_selectType = 0;
        private int m_radioStatus = -1;
        private bool m_isLoadData = false;//列表是否已经加载过，切换的时候判断【节省流量，没必要频繁刷新】
        private int _pageCount = 0;
        private int _radioStatus = 0;           //播报状态，全部 0，未开始1，进行中2，已结束3
        private ObservableCollection<TimedbroadcastModel> _timedbroadcastModelList = new ObservableCollection<TimedbroadcastModel>();
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// Pages are 1-based, and PreviousPage stops at 1.
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// Sent as pageSize in every list request.
        /// </summary>
        private int _pageSize = 10;
        private string _pageSizeText = "每页10条";
        public TimedbroadcastVM()
        {
            SelectCmd = new CommandBase(SelectInfoExcute);
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            NewGroupCmd = new CommandBase(NewGroup);
        }
        public void AddListen(object obj)
        {
            // Listeners are added before RefreshDataList below, so the list reply already has a
            // handler when it arrives.
            EventMgr.AddListener(S_GetBcFixedList._ID, CallBackGetTimedbroadcastList);
            EventMgr.AddListener(EventId.NotifyRefreshCloudRadioBcInfoList, CallBackRefreshOpenNode);
            EventMgr.AddListener(S_GetBcFixedDetail._ID, CallBackGetTimedbroadcastDetail);
            EventMgr.AddListener(S_CancelFixedBc._ID, CallBackCancelBCInfo);

            // m_isLoadData turns true on the first list reply, even an error reply, so later
            // AddListen calls keep the current list instead of fetching again.
            if (!m_isLoadData)
            {
                RefreshDataList();
            }
        }
        public void RemoveListen(object obj)
        {
            EventMgr.RemoveListener(S_GetBcFixedList._ID, CallBackGetTimedbroadcastList);
            EventMgr.RemoveListener(EventId.NotifyRefreshCloudRadioBcInfoList, CallBackRefreshOpenNode);
            EventMgr.RemoveListener(S_GetBcFixedDetail._ID, CallBackGetTimedbroadcastDetail);
            EventMgr.RemoveListener(S_CancelFixedBc._ID, CallBackCancelBCInfo);
        }
        private void PreviousPage(object obj)
        {
            if (PageIndex == 1)
            {
                return;
            }
            PageIndex -= 1;
            RefreshPageSetting();
        }
        private void NextPage(object obj)
        {
            // No-op on the last page or when the server reported 0 or 1 pages. For example, with
            // PageCount 3, PageIndex 3 returns here and PageIndex 2 moves to 3.
            if (PageIndex == PageCount || PageCount == 0 || PageCount == 1)
            {
                return;
            }
            PageIndex += 1;
            RefreshPageSetting();
        }
        /// <summary>
        /// 打开节点刷新
        /// </summary>
        /// <param name="obj"></param>
        public void RefreshOpenNode(object obj)
        {
            // Goes back to page 1 but, unlike CallBackRefreshOpenNode, keeps the current filter
            // type.
            PageIndex = 1;
            RefreshPageSetting();
        }
        private void RefreshPageSetting()
        {
            RefreshDataList();
        }
        /// <summary>
        /// 刷新播报列表
        /// </summary>
        private void RefreshDataList()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("pageNo", PageIndex.ToString());
            dic.Add("pageSize", PageSize.ToString());
            // Filter parameters are added only after SelectCmd and only when the applied status is
            // not 0 (all); otherwise just pageNo and pageSize are sent.
            if (m_selectType == 1&&m_radioStatus!=0)
            {
                // Statuses 1 to 3 narrow by today's date in yyyy-MM-dd and all send status 2: 1
                // adds startDate, 2 adds both startDate and endDate, and 3 adds endDate.
                if (m_radioStatus == 1)           //未开始
                {
                    dic.Add("startDate", DateTime.Now.ToString("yyyy-MM-dd"));
                    dic.Add("status", "2");

                    //开始日期选当天
                    //状态选择未签发
                }
                else if (m_radioStatus == 2)     //进行中
                {
                    dic.Add("startDate", DateTime.Now.ToString("yyyy-MM-dd"));
                    dic.Add("endDate", DateTime.Now.ToString("yyyy-MM-dd"));
                    dic.Add("status", "2");
                    //开始日期选当天
                    //结束日期选当天
                    //状态选择未签发
                }
                else if (m_radioStatus == 3)    //已结束
                {
                    dic.Add("endDate", DateTime.Now.ToString("yyyy-MM-dd"));
                    dic.Add("status", "2");
                    //结束日期选当天
                    //状态选择未签发
                }
                else if(m_radioStatus == 4)     //已取消
                {
                    dic.Add("status", "4");     //状态选择取消 
                }
            }
            // The reply arrives through the S_GetBcFixedList listener,
            // CallBackGetTimedbroadcastList.
            HttpMgr.SendPost(S_GetBcFixedList._ID, S_GetBcFixedList._URL, dic);
        }
        private void NewGroup(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_scheduleList_newScheduleBC");
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("创建定时播报", () =>
            {
                TimedbroadcastDetail timedbroadcastDetail = new TimedbroadcastDetail();
                // Opened with no argument for a new schedule; the success toast shows only when
                // the dialog returns true.
                if (timedbroadcastDetail.ShowDialog() == true)
                {
                    Growl.Info("提交成功", "successed", "Timedbroadcast");
                }
            });
        }
        private void SelectInfoExcute(object obj)
        {
            // Applying a filter restarts at page 1 and stores RadioStatus in m_radioStatus for
            // later paging.
            PageIndex = 1;
            m_selectType = 1;
            m_radioStatus = RadioStatus;
            RefreshDataList();
        }
        /// <summary>
        /// 查看详情
        /// </summary>
        /// <param name="dataGrid"></param>
        public void DetailExcute(DataGrid dataGrid)
        {
            // The loading indicator is cleared in CallBackGetTimedbroadcastDetail, or right away
            // when no row is selected.
            LoadingVisiable = Visibility.Visible;
            TalleViaLogHelper.AddTalleViaLog(null, "130000", "", "pc_cloudBroadcast_fixedTimeBroadcast_detail");
            if (dataGrid != null)
            {
                var item = dataGrid.SelectedItem as TimedbroadcastModel;
                if (item == null)
                {
                    LoadingVisiable = Visibility.Collapsed;
                    return;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Only reached when a row is selected.
                dic.Add("taskId", item.TaskId);
                // The reply is handled by CallBackGetTimedbroadcastDetail, which also hides the
                // loading indicator.
                HttpMgr.SendPost(S_GetBcFixedDetail._ID, S_GetBcFixedDetail._URL, dic);
            }
        }
        /// <summary>
        /// 取消播报
        /// </summary>
        /// <param name="dataGrid"></param>
        public void OperaExcute(DataGrid dataGrid)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "130000", "", "pc_cloudBroadcast_fixedTimeBroadcast_cancelBroadcastBtn");
            if (dataGrid != null)
            {
                var item = dataGrid.SelectedItem as TimedbroadcastModel;
                // Skips the call when nothing is selected or the row is already cancelling, so a
                // row with a pending cancel is not sent again.
                if (item == null || item.OpearType == OpearType.取消中 )
                {
                    return;
                }
                // A false result from the confirm dialog stops here without sending.
                bool? result = MessageBox_Ext.ShowDelGroupOKCancel("是否取消播报？", "", "否", "是");
                if (result == false)
                {
                    return;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("taskId", item.TaskId);
                // The row is passed as an extra argument, and CallBackCancelBCInfo receives it
                // back as the second element of an object array.
                HttpMgr.SendPost(S_CancelFixedBc._ID, S_CancelFixedBc._URL, dic, item);
            }
        }
        #region 回调处理
        /// <summary>
        /// 获取定时播报列表
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetTimedbroadcastList(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_GetBcFixedList dataModel = pArg as S_GetBcFixedList;
            // Set before the result is checked, so an error reply also counts as loaded for
            // AddListen.
            m_isLoadData = true;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取定时播报列表回调", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                }
                else
                {
                    // Clearing comes before the null check, so a reply without bcList leaves the
                    // grid empty and PageCount unchanged.
                    TimedbroadcastModelList.Clear();
                    if (dataModel.data.bcList == null)
                    {
                        return;
                    }
                    foreach (var item in dataModel.data.bcList)
                    {
                        TimedbroadcastModel model = new TimedbroadcastModel();
                        model.TaskId = item.taskId.ToString();
                        model.Phone = item.phone;
                        // A missing playDuration is treated as 0.
                        model.PlayDuration = CloudRadioTimeHelper.GetPlayDuration(item.playDuration.GetValueOrDefault());
                        var currentTime = item.currentTime;
                        var currentDateTime = DateTimeHelper.ToDateTime(currentTime.ToString());
                        // Rebuilds today's date at midnight from DateTime.MinValue by adding the
                        // year, month and day, each minus one, which drops the time of day.
                        DateTime dateTime_Beginning = DateTime.MinValue;
                        dateTime_Beginning = dateTime_Beginning.AddYears(currentDateTime.Year - 1);
                        dateTime_Beginning = dateTime_Beginning.AddMonths(currentDateTime.Month - 1);
                        var currentDay = dateTime_Beginning.AddDays(currentDateTime.Day - 1);
                        // The rebuilt value has Kind Unspecified, which ToUniversalTime treats as
                        // local time; for example, midnight in UTC+8 becomes 16:00 UTC on the
                        // previous day.
                        var currentDayUtc = currentDay.ToUniversalTime();
                        // 621355968000000000 is the tick count of 1970-01-01 00:00 UTC, and a tick
                        // is 100 ns, so dividing by 10000 gives Unix milliseconds; one day after
                        // the epoch, 864000000000 ticks, yields 86400000.
                        long currentDayMillis = (currentDayUtc.Ticks - 621355968000000000) / 10000;

                        //判断当前任务时间
                        if (item.status == 4) //判断是否取消
                        {
                            // Cancelled status 4 wins over any date. Otherwise today's midnight is
                            // compared with startDate and endDate on the same millisecond scale,
                            // so a task whose startDate equals today's midnight counts as 执行中
                            // rather than 待执行.
                            model.OpearType = OpearType.已取消 ;
                        }
                        else if (currentDayMillis < item.startDate)  //判断是否未开始
                        {
                            model.OpearType = OpearType.待执行;
                        }
                        else if (currentDayMillis > item.endDate)    //判断是否已完成
                        {
                            model.OpearType = OpearType.已完成;
                        }
                        else if (currentDayMillis >= item.startDate && currentDayMillis <= item.endDate) //判断是否进行中
                        {
                            model.OpearType = OpearType.执行中;
                        }
                        model.CreateTime = DateTimeHelper.ToDateTime(item.createTime).ToString("yyyy-MM-dd HH:mm:ss");
                        var StartDate = DateTimeHelper.ToDateTime(item.startDate.ToString()).ToString("yyyy-MM-dd");
                        var EndDate = DateTimeHelper.ToDateTime(item.endDate.ToString()).ToString("yyyy-MM-dd");
                        // Both dates are formatted as yyyy-MM-dd and joined with " ~ ".
                        model.BcTime = string.Format("{0} ~ {1}", StartDate, EndDate);
                        model.BcName = item.bcName;
                        TimedbroadcastModelList.Add(model);
                    }
                    // This value bounds NextPage.
                    PageCount = dataModel.data.totalPage;
                }
            });
        }
        /// <summary>
        /// 刷新列表，打开第一个节点
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackRefreshOpenNode(object pArg)
        {
            // Runs on NotifyRefreshCloudRadioBcInfoList; it resets to page 1 and drops the applied
            // filter before fetching.
            PageIndex = 1;
            m_selectType = 0;
            RefreshDataList();
        }
        /// <summary>
        /// 获取定时播报详情
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetTimedbroadcastDetail(object pArg)
        {
            // Hidden before the null check, so a null response does not leave the indicator
            // showing.
            LoadingVisiable = Visibility.Collapsed;
            if (pArg == null)
            {
                return;
            }
            S_GetBcFixedDetail dataModel = pArg as S_GetBcFixedDetail;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取定时播报详情回调", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                }
                else
                {
                    // The detail dialog is built from the whole response and shown modally.
                    TimedbroadcastDetail timedbroadcastDetail = new TimedbroadcastDetail(dataModel);
                    timedbroadcastDetail.ShowDialog();
                }
            });
        }
        private void CallBackCancelBCInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The array comes from the extra argument passed in OperaExcute: index 0 is the
            // response and index 1 is the row it was sent for.
            object[] objs = pArg as object[];
            S_CancelFixedBc dataModel = objs[0] as S_CancelFixedBc;
            TimedbroadcastModel itemModel = objs[1] as TimedbroadcastModel;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("取消定时播报回调", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                }
                else
                {
                    // Marking the row 取消中 updates its display at once and makes OperaExcute ignore
                    // further clicks on it until the refresh replaces the row.
                    itemModel.OpearType = OpearType.取消中 ;
                    itemModel.CancelStr = OpearType.取消中.ToString();
                    // The refresh waits three seconds on a thread-pool task. RefreshDataList only
                    // builds and posts the request, and the reply rebuilds the list through the
                    // usual list callback.
                    Task.Run(async () => {

                        await Task.Delay(3000); //延时3秒进行刷新
                        RefreshDataList();
                    });
                }
            });
        }
        #endregion
    }
}
