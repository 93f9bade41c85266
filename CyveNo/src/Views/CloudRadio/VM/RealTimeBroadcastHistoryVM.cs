/*
 * Drives a paged list of past real-time broadcasts, plus detail and replay views for a selected
 * row. AddListen registers the list and detail response handlers and loads data when needed, and
 * RemoveListen unregisters the same pair. The paging commands move PageIndex and post a new list
 * request. CallBackGetDataList rebuilds the bound collection on the UI thread and updates
 * PageCount. Detail and audition both post the same info request, tagged with an action string
 * that CallBackGetRealBCDetail reads back to decide which modal window to open.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast;
using CyveNo.VM;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class RealTimeBroadcastHistoryVM : ViewModelBase
    {
        /// <summary>
        /// The list callback replaces this collection with a new instance, so the setter raises a
        /// change notification for bound views to pick up the new list.
        /// </summary>
        private ObservableCollection<RealTimeBroadcastHistoryModel> _realTimeBroadcastHistoryModelList = new ObservableCollection<RealTimeBroadcastHistoryModel>();
        public ObservableCollection<RealTimeBroadcastHistoryModel> RealTimeBroadcastHistoryModelList
        {
            get { return _realTimeBroadcastHistoryModelList; }
            set 
            { 
                _realTimeBroadcastHistoryModelList = value;
                OnPropertyChanged(() => RealTimeBroadcastHistoryModelList);
            }
        }

        private Visibility _loadingVisiable = Visibility.Collapsed;
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// One-based page number, sent as the pageNo field of each list request.
        /// </summary>
        private int _pageIndex = 1;
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// Stays 0 until the first successful list response sets it from totalPage, so NextPage
        /// does nothing before then.
        /// </summary>
        private int _pageCount = 0;
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// Sent as pageSize with each list request; changing it neither updates PageSizeText nor
        /// reloads the list.
        /// </summary>
        private int _pageSize = 10;
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }

        private string _pageSizeText = "每页10条";
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set
            {
                _pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
        }

        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }

        public CommandBase NewGroupCmd { get; set; }


        public RealTimeBroadcastHistoryVM()
        {
            PreviousPageCmd = new CommandBase(PreviousPage, null);
            NextPageCmd = new CommandBase(NextPage, null);
            NewGroupCmd = new CommandBase(NewGroup, null);
        }

        #region 监听
        /// <summary>
        /// Both handlers stay registered until RemoveListen runs, so the two calls are expected in
        /// pairs.
        /// </summary>
        public void AddListen(object obj)
        {
            EventMgr.AddListener(S_GetBcList._ID, CallBackGetDataList);
            EventMgr.AddListener(S_GetBcInfo._ID, CallBackGetRealBCDetail);

            CommonBase commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;

            //初始化加载数据
            if (RealTimeBroadcastHistoryModelList == null || RealTimeBroadcastHistoryModelList.Count < 1)
            {
                // A null or empty list forces a first load and returns early, which leaves the
                // data-change flag unchanged.
                RefreshDataList();
                return;
            }

            // With rows already shown, the list reloads only when the data manager reports a
            // change, and the flag is then cleared so the next activation does not reload again.
            if (CloudRadioRealBCDataMgr.GetDataChange())
            {
                RefreshDataList();
                CloudRadioRealBCDataMgr.SetDataChange(false);
            }

        }

        public void RemoveListen(object obj)
        {
            EventMgr.RemoveListener(S_GetBcList._ID, CallBackGetDataList);
            EventMgr.RemoveListener(S_GetBcInfo._ID, CallBackGetRealBCDetail);
        }
        #endregion

        #region public方法
        private void PreviousPage(object obj)
        {
            // Page 1 is the lower bound, so PreviousPage does nothing there.
            if (PageIndex == 1)
                return;
            PageIndex -= 1;
            RefreshPageSetting();
        }

        private void NextPage(object obj)
        {
            // Stops on the last page and while PageCount is 0 or 1; for example, with PageCount 3,
            // PageIndex 3 returns here, while PageIndex 2 moves to 3 and reloads.
            if (PageIndex == PageCount || PageCount == 0 || PageCount == 1)
                return;
            PageIndex += 1;
            RefreshPageSetting();
        }

        /// <summary>
        /// Resets to the first page and reloads, whatever page was showing.
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            PageIndex = 1;
            RefreshPageSetting();
        }

        private void RefreshPageSetting()
        {
            RefreshDataList();
        }

        private void NewGroup(object obj)
        {
            // Only raises the add event with no payload; whatever handles that event does the
            // rest.
            EventMgr.TriggerEvent(EventId.NotifyAddRealTimeBroadCast, null);
        }

        public void DetailExcute(DataGrid dataGrid)
        {
            // The usage log is written first, even when the grid is null or has no selection.
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_liveList_details");
            if (dataGrid != null)
            {
                // The loading indicator stays visible until CallBackGetRealBCDetail runs, or is
                // hidden at once when no row is selected.
                LoadingVisiable = Visibility.Visible;
                RealTimeBroadcastHistoryModel realTimeBroadcastHistoryModel = dataGrid.SelectedItem as RealTimeBroadcastHistoryModel;
                if (realTimeBroadcastHistoryModel == null)
                {
                    LoadingVisiable = Visibility.Collapsed;
                    return;
                }

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("taskId", realTimeBroadcastHistoryModel.TaskId);
                // The "Detail" tag comes back as element 1 of the callback argument and selects
                // the detail branch.
                HttpMgr.SendPost(S_GetBcInfo._ID, S_GetBcInfo._URL, dic, "Detail");
            }
        }

        public void AuditionExcute(DataGrid dataGrid)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_liveList_recordReplay");
            if (dataGrid != null)
            {
                LoadingVisiable = Visibility.Visible;
                RealTimeBroadcastHistoryModel realTimeBroadcastHistoryModel = dataGrid.SelectedItem as RealTimeBroadcastHistoryModel;
                if (realTimeBroadcastHistoryModel == null)
                {
                    LoadingVisiable = Visibility.Collapsed;
                    return;
                }

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("taskId", realTimeBroadcastHistoryModel.TaskId);
                // Same request and event ID as the detail call; only the "Audition" tag differs,
                // and it routes the response to the replay window.
                HttpMgr.SendPost(S_GetBcInfo._ID, S_GetBcInfo._URL, dic, "Audition");
            }
        }

        #endregion

        #region private 方法
        private void RefreshDataList()
        {
            // Shown until CallBackGetDataList runs, which hides it before any other check.
            LoadingVisiable = Visibility.Visible;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("pageNo", PageIndex.ToString());
            dic.Add("pageSize", PageSize.ToString());

            // The response arrives through CallBackGetDataList, which is registered only between
            // AddListen and RemoveListen.
            HttpMgr.SendPost(S_GetBcList._ID, S_GetBcList._URL, dic);
        }

        private void CallBackGetDataList(object pArg)
        {
            // Hidden first, so error responses and empty responses do not leave the indicator
            // showing.
            LoadingVisiable = Visibility.Collapsed;
            if (pArg == null)
            {
                return;
            }

            S_GetBcList dataModel = pArg as S_GetBcList;
            // A success code with no data or no bcList returns without touching the list, so the
            // previous rows and PageCount stay as they were.
            if (dataModel.code == 0 && (dataModel.data == null || dataModel.data.bcList == null))
                return;

            // The rest runs through the UI helper because it changes the bound collection and may
            // show message boxes.
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取列表回调", () =>
            {
                if (dataModel.code != 0)
                {
                    // Code -1 shows the server's own message; any other nonzero code passes the
                    // raw argument to NetDataCommon.ShowNetMsg.
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }
                    return;
                }

                // The old collection is emptied before the new one replaces it, so views still
                // bound to the old instance also show no stale rows.
                RealTimeBroadcastHistoryModelList.Clear();
                ObservableCollection<RealTimeBroadcastHistoryModel> realTimeBroadcastHistoryModels = new ObservableCollection<RealTimeBroadcastHistoryModel>();
                foreach (var data in dataModel.data.bcList)
                {
                    RealTimeBroadcastHistoryModel realTimeBroadcastHistoryModel = new RealTimeBroadcastHistoryModel();
                    // The raw startTime is converted by DateTimeHelper and shown as text such as
                    // 2023-01-05 14:30:00.
                    realTimeBroadcastHistoryModel.StartTime = DateTimeHelper.ToDateTime(data.startTime.ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    // A null playDuration is treated as 0 before CloudRadioTimeHelper formats it.
                    realTimeBroadcastHistoryModel.PlayDuration = CloudRadioTimeHelper.GetPlayDuration(data.playDuration.GetValueOrDefault());

                    realTimeBroadcastHistoryModel.Phone = data.phone;
                    realTimeBroadcastHistoryModel.TaskId = data.id.ToString();
                    // Null counts show as "0" instead of blank cells.
                    int deviceNum = data.deviceNum.GetValueOrDefault();
                    int successNum = data.successNum.GetValueOrDefault();
                    int fialNum = data.failNum.GetValueOrDefault();
                    realTimeBroadcastHistoryModel.SuccessNum = successNum.ToString();
                    realTimeBroadcastHistoryModel.FailNum = fialNum.ToString();
                    realTimeBroadcastHistoryModel.DeviceNum = deviceNum.ToString();
                    realTimeBroadcastHistoryModels.Add(realTimeBroadcastHistoryModel);
                }
                RealTimeBroadcastHistoryModelList = realTimeBroadcastHistoryModels;
                // PageCount is updated only after the rows, and only on success, so NextPage's
                // bounds follow the last good response.
                PageCount = dataModel.data.totalPage;
            });
        }

        private void CallBackGetRealBCDetail(object pArg)
        {
            LoadingVisiable = Visibility.Collapsed;
            if (pArg == null)
            {
                return;
            }
            // The argument is expected to be an object array holding the response at index 0 and
            // the action tag at index 1.
            object[] pObjects = pArg as object[];
            S_GetBcInfo dataModel = pObjects[0] as S_GetBcInfo;
            string Action = pObjects[1].ToString();

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取实时播报详情回调", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }

                    return;
                }

                // Any tag other than "Audition" takes the detail branch.
                if (Action == "Audition")
                {
                    //试听
                    if (dataModel.data.bcInfo == null)
                    {
                        // A response without bcInfo shows a message, and no window opens.
                        MessageBox_Ext.Show("任务Id 为空");
                        return;
                    }
                    // A null duration is passed to the replay window as 0.
                    double duration = dataModel.data.bcInfo.playDuration.GetValueOrDefault();

                    AuditionWindow auditionWindow = new AuditionWindow(GetFileType.实时播报, dataModel.data.bcInfo.id, duration, "");



                    // ShowDialog is modal and blocks this callback until the user closes the
                    // window.
                    auditionWindow.ShowDialog();
                }
                else
                {
                    //详情
                    RealTimeBroadcastHistoryDetail realTimeBroadcastHistoryDetail = new RealTimeBroadcastHistoryDetail(dataModel.data.bcInfo);
                    // Opens the detail window, built from the returned bcInfo, as a modal dialog.
                    realTimeBroadcastHistoryDetail.ShowDialog();
                }
            });
        }

        #endregion
    }
}
