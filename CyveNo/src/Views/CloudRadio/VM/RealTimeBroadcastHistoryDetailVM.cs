/*
 * Shows the per-device result of one real-time broadcast. The constructor turns a BcInfoModel into
 * summary texts and a numbered row collection, and it stores the view so that DoneCommand can
 * close its window. Missing counts or a missing device list fall back to zeros and an empty
 * collection. The paging commands only move PageIndex within PageCount, and the listen commands
 * have empty bodies.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models.DataModel.CloudRadio.GroupManage;
using CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class RealTimeBroadcastHistoryDetailVM : ViewModelBase
    {

        #region 属性
        /// <summary>
        /// The view passed to the constructor; Done uses it to find and close the window that hosts
        /// it.
        /// </summary>
        private RealTimeBroadcastHistoryDetail realTimeBroadcastHistoryDetail;

        private ObservableCollection<RealTimeBroadcastHistoryDetailModel> _realTimeBroadcastHistoryDetailModelList = new ObservableCollection<RealTimeBroadcastHistoryDetailModel>();
        public ObservableCollection<RealTimeBroadcastHistoryDetailModel> RealTimeBroadcastHistoryDetailModelList
        {
            get { return _realTimeBroadcastHistoryDetailModelList; }
            set
            {
                _realTimeBroadcastHistoryDetailModelList = value;
                OnPropertyChanged(() => RealTimeBroadcastHistoryDetailModelList);
            }
        }
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// 加载动画隐藏显示
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }


        private int _pageIndex = 1;
        /// <summary>
        /// 当前页数
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }

        /// <summary>
        /// Starts at 1, and no method here assigns it.
        /// </summary>
        private int _pageCount = 1;
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; OnPropertyChanged(() => PageCount); }
        }

        private int _pageSize = 10;
        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }

        private string _pageSizeText = "每页10条";
        /// <summary>
        /// 每页大小
        /// </summary>
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }

        /// <summary>
        /// Display text, not a number: the constructor writes the success count followed by a fixed
        /// label.
        /// </summary>
        private string _successCount = "0台成功播报";
        public string SuccessCount
        {
            get { return _successCount; }
            set
            {
                _successCount = value;
                OnPropertyChanged(() => SuccessCount);
            }
        }
        private string _failCount = "0台失败播报";
        public string FailCount
        {
            get { return _failCount; }
            set
            {
                _failCount = value;
                OnPropertyChanged(() => FailCount);
            }
        }
        private string _count = "该次实时播报总发起0台设备，其中";
        public string Count
        {
            get { return _count; }
            set
            {
                _count = value;
                OnPropertyChanged(() => Count);
            }
        }

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }
        public CommandBase DoneCommand { get; set; }
        #endregion

        #region 
        /// <summary>
        /// Accepts a null bcInfo, in which case every count falls back to 0 and the row collection
        /// stays empty. Example: successNum 3, failNum 1 and deviceNum 4 give "3台成功播报", "1台失败播报"
        /// and a total line containing 4.
        /// </summary>
        public RealTimeBroadcastHistoryDetailVM(object windows, BcInfoModel bcInfo)
        {
            this.realTimeBroadcastHistoryDetail = windows as RealTimeBroadcastHistoryDetail;

            var successCount = bcInfo?.successNum ?? 0;
            var failCount = bcInfo?.failNum ?? 0;
            var deviceCount = bcInfo?.deviceNum ?? 0;
            SuccessCount = successCount + "台成功播报";
            FailCount = failCount + "台失败播报";
            Count = "该次实时播报总发起" + deviceCount + "台设备，其中";

            ObservableCollection<RealTimeBroadcastHistoryDetailModel> modelList = new ObservableCollection<RealTimeBroadcastHistoryDetailModel>();
            if (bcInfo?.deviceList != null && bcInfo?.deviceList.Count() > 0)
            {
                // The counter gives rows 1-based Ids, as text, in list order.
                int idx = 0;
                foreach (var item in bcInfo?.deviceList)
                {
                    idx++;
                    // A sendStatus of 2 maps to FAIL; any other value, including 0, counts as
                    // SUCCESS.
                    RealTimeBroadcastHistoryDetailModel model = new RealTimeBroadcastHistoryDetailModel()
                    {
                        Id = idx.ToString(),
                        DeviceCode = item.deviceCode,
                        DeviceName = item.deviceName,
                        RadioStatus = (item.sendStatus == 2) ? RadioStatus.FAIL : RadioStatus.SUCCESS
                    };
                    modelList.Add(model);
                }

            }
            // The collection is filled first and assigned once, so a single property change brings
            // every row to the binding.
            RealTimeBroadcastHistoryDetailModelList = modelList;

            // The Loaded and Closing commands point at AddListen and RemoveListen, which have
            // empty bodies.
            Window_LoadedCommand = new CommandBase(AddListen);
            Window_ClosingCommand = new CommandBase(RemoveListen);
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            DoneCommand = new CommandBase(Done);
        }

        #endregion

        #region 监听
        private void AddListen(object obj)
        {
        }

        private void RemoveListen(object obj)
        {
        }


        #endregion

        #region 遍历分页
        /// <summary>
        /// Only lowers PageIndex; no rows are sliced here, and the new index reaches the view
        /// through property notification.
        /// </summary>
        private void PreviousPage(object obj)
        {
            if (PageIndex == 1)
            {
                return;
            }
            PageIndex -= 1;
        }

        private void NextPage(object obj)
        {
            // Returns on the last page, and also when there is at most one page; with PageCount
            // left at 1 the index stays 1.
            if (PageIndex == PageCount || PageCount == 0 || PageCount == 1)
            {
                return;
            }
            PageIndex += 1;
        }
        #endregion

        #region 确认
        private void Done(object obj)
        {
            // The close runs through AsyncExecuteAppUIInvoke, and Window.GetWindow finds the
            // window that hosts the stored view.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("确认", () =>
            {
                Window.GetWindow(realTimeBroadcastHistoryDetail).Close();
            });
        }
        #endregion
    }
}
