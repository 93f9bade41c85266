/*
 * View model for a chart window that shows passenger-flow figures for one device, picked by the
 * search model passed to the constructor. The load command registers two EventMgr listeners and
 * then posts two HTTP requests under the same IDs: an hourly query for one day and a query
 * covering the previous seven days. The matching callbacks set TotalNum and SevenTotalNum and
 * append hourly entries to BarValues on the UI dispatcher. The closing command removes both
 * listeners, so load and close are meant to run as a pair; the determine command closes the
 * window.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Models.DataModel.PassengerStatistics;
using CyveNo.ViewModels;
using IModelDataHandle;
namespace CyveNo.Views.PassengerStatistics.VM
{
    public class ChartVM : ViewModelBase
    {
        private ObservableCollection<ChartModel> _dailyModelDataList = new ObservableCollection<ChartModel>();
        public ObservableCollection<ChartModel> DailyModelDataList
        {
            get { return _dailyModelDataList; }
            set { _dailyModelDataList = value; OnPropertyChanged(() => DailyModelDataList); }
        }
        public static BitmapImage Ilona { get; private set; }
        public static BitmapImage Idonac { get; private set; }
        public static BitmapImage Idonan { get; private set; }
        public static BitmapImage Idoffac { get; private set; }
        public static BitmapImage Idoffan { get; private set; }
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase UploadPictureCommand { get; set; }
        public CommandBase DetermineCommand { get; set; }
        /// <summary>
        /// Starts collapsed, and each callback collapses it again on arrival, whatever the reply
        /// holds.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set { _loadingVisiable = value; OnPropertyChanged(() => LoadingVisiable); }
        }
        private int _totalNum;

        public int TotalNum
        {
            get { return _totalNum; }
            set { _totalNum = value; OnPropertyChanged(() => TotalNum); }
        }
        private int _sevenTotalNum;
        public int SevenTotalNum
        {
            get { return _sevenTotalNum; }
            set { _sevenTotalNum = value; OnPropertyChanged(() => SevenTotalNum); }
        }
        private string _deviceName = "";
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; OnPropertyChanged(() => DeviceName); }
        }
        private string _deviceCode = "";
        public string DeviceCode
        {
            get { return _deviceCode; }
            set { _deviceCode = value; OnPropertyChanged(() => DeviceCode); }
        }

        /// <summary>
        /// Empty or whitespace means today; any other value is parsed with Convert.ToDateTime on
        /// every load, so an unparsable string throws there.
        /// </summary>
        public string SearchDate;
        private ChartCtrl chartWindow;
        /// <summary>
        /// Starts as the offline icon; LoadCommand_Excute replaces it with the online one.
        /// </summary>
        private ImageSource _iconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public ImageSource IconSource
        {
            get { return _iconSource; }
            set { _iconSource = value; OnPropertyChanged(() => IconSource); }
        }
        /// <summary>
        /// Each pair is an "HH:mm-HH:mm" hour label and that hour's newPersonNum; entries are only
        /// ever appended, starting from the empty collection made in the constructor.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, int>> _barValues;
        public ObservableCollection<KeyValuePair<string, int>> BarValues
        {
            get { return _barValues; }
            set { _barValues = value; OnPropertyChanged(() => BarValues); }
        }
        /// <summary>
        /// windows must be a ChartCtrl for DetermineCommand to close it; any other object leaves
        /// chartWindow null.
        /// </summary>
        public ChartVM(object windows, PassengerStatisticsSearchModel searchModel)
        {
            DetermineCommand = new CommandBase(DetermineCommand_Excute, null);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute, null);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute, null);
            chartWindow = windows as ChartCtrl;
            DeviceCode = searchModel.UID;
            DeviceName = searchModel.DeviceName;

            SearchDate = searchModel.SearchDate;
            BarValues = new ObservableCollection<KeyValuePair<string, int>>();
        }

        private void LoadCommand_Excute(object obj)
        {
            // Both listeners are added before either request is sent, so a reply cannot arrive
            // while no handler is registered.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetPassengerFlowMsg._ID, CallBackPassengerFlowMsg);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDailyPassengerFlowMsg._ID, CallBackDailyPassengerFlowMsg);


            Dictionary<string, string> hourlyParams = new Dictionary<string, string>();
            hourlyParams.Add("deviceCode", DeviceCode);
            // Invoke runs synchronously on the UI thread, so the BitmapImage is created there and
            // the IconSource change is raised before the requests go out.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Idonac = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
                IconSource = Idonac;
            }));
            hourlyParams.Add("staCycle", "0");
            hourlyParams.Add("staType", "0");
            hourlyParams.Add("type", "1");
            // Without a search date the hourly range runs from today's midnight to the current
            // minute, so at 14:35 it is today's 0000 through 1435.
            if (string.IsNullOrWhiteSpace(SearchDate))
            {
                hourlyParams.Add("startTime", DateTime.Now.ToString("yyyyMMdd") + "0000");
                hourlyParams.Add("endTime", DateTime.Now.ToString("yyyyMMddHHmm"));
            }
            else
            {
                // With a search date the start is midnight of that day and the end is one hour
                // after the parsed value; a date-only string parses to 00:00, so the range ends at
                // 0100.
                hourlyParams.Add("startTime", Convert.ToDateTime(SearchDate).ToString("yyyyMMdd") + "0000");
                hourlyParams.Add("endTime", Convert.ToDateTime(SearchDate).AddHours(1).ToString("yyyyMMddHHmm"));
            }
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDailyPassengerFlowMsg._ID, IModelDataHandle.NetData.CloudEyes.S_GetDailyPassengerFlowMsg._URL, hourlyParams);

            Dictionary<string, string> weeklyParams = new Dictionary<string, string>();
            weeklyParams.Add("deviceCode", DeviceCode);
            weeklyParams.Add("staCycle", "1");
            weeklyParams.Add("staType", "2");
            weeklyParams.Add("type", "1");
            if (string.IsNullOrWhiteSpace(SearchDate))
            {
                // The weekly range uses whole days in yyyyMMdd form, with the start seven days
                // before the end date.
                weeklyParams.Add("startTime", DateTime.Now.AddDays(-7).ToString("yyyyMMdd"));
                weeklyParams.Add("endTime", DateTime.Now.ToString("yyyyMMdd"));
            }
            else
            {
                weeklyParams.Add("startTime", Convert.ToDateTime(SearchDate).AddDays(-7).ToString("yyyyMMdd"));
                weeklyParams.Add("endTime", Convert.ToDateTime(SearchDate).ToString("yyyyMMdd"));
            }
            // Replies to both posts are handled only through the callbacks registered above, under
            // these same IDs.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetPassengerFlowMsg._ID, IModelDataHandle.NetData.CloudEyes.S_GetPassengerFlowMsg._URL, weeklyParams);
        }
        private void ClosingCommand_Excute(object obj)
        {
            // Removes exactly the two handlers added in LoadCommand_Excute; without this step they
            // would stay registered after the window closes.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetPassengerFlowMsg._ID, CallBackPassengerFlowMsg);
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDailyPassengerFlowMsg._ID, CallBackDailyPassengerFlowMsg);
        }
        private void DetermineCommand_Excute(object obj)
        {
            chartWindow.Close();
        }
        /// <summary>
        /// Handles the seven-day reply. A null or DeviceItem payload, or anything that is not this
        /// reply type, is ignored; a nonzero code shows the server message. Only a successful reply
        /// with data sets SevenTotalNum.
        /// </summary>
        private void CallBackPassengerFlowMsg(object pArg)
        {
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }
            if (pArg == null)
                return;
            else if (pArg is DeviceItem)
                return;

            IModelDataHandle.NetData.CloudEyes.S_GetPassengerFlowMsg rsp = pArg as IModelDataHandle.NetData.CloudEyes.S_GetPassengerFlowMsg;

            if (rsp == null)
                return;
            if (rsp == null)
                return;
            if (rsp.code != 0)
            {
                NetDataCommon.ShowNetMsg(rsp);
                return;
            }
            if (rsp.data == null)
                return;
            SevenTotalNum = rsp.data.totalNum;
        }
        /// <summary>
        /// Handles the hourly reply with the same checks as the seven-day callback, then sets
        /// TotalNum and builds one bar for each statistic item.
        /// </summary>
        private void CallBackDailyPassengerFlowMsg(object pArg)
        {
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }
            if (pArg == null)
                return;
            else if (pArg is DeviceItem)
                return;

            IModelDataHandle.NetData.CloudEyes.S_GetDailyPassengerFlowMsg rsp = pArg as IModelDataHandle.NetData.CloudEyes.S_GetDailyPassengerFlowMsg;

            if (rsp == null)
                return;
            if (rsp.code != 0)
            {
                NetDataCommon.ShowNetMsg(rsp);
                return;
            }
            if (rsp.data == null)
                return;
            TotalNum = rsp.data.totalNum;

            // Each item is queued on its own at ContextIdle priority, because BarValues is an
            // ObservableCollection that must be changed on the UI thread. Items queued at the same
            // priority run in loop order, so the bars keep the server's order.
            foreach (var item in rsp.data.statisticList)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步获取客流日报数据", () => {
                    try
                    {
                        // 使用ParseExact精确匹配时间格式
                        DateTime startTime = DateTime.ParseExact(item.time, "yyyyMMddHH",
                            CultureInfo.CurrentCulture);
                        // The label spans exactly one hour, so an item whose hour part is 14
                        // becomes "14:00-15:00", and hour 23 becomes "23:00-00:00".
                        DateTime endTime = startTime.AddHours(1);
                        string formattedTimeOnly = startTime.ToString("HH:mm")+"-"+endTime.ToString("HH:mm");
                        BarValues.Add(new KeyValuePair<string, int>(formattedTimeOnly, item.newPersonNum));
                    }
                    catch (Exception ex)
                    {
                        // 记录日志
                        LogHelper.WriteLog("获取客流日报数据异常！" + ex.ToString(), LogType.ERROR, "", "");
                    }
                }, DispatcherPriority.ContextIdle);
            }
        }
        private void CallBackStatus(object pArg)
        {
        }
        /// <summary>
        /// Works only when given a DataGrid whose selected row is a ChartModel. If nothing is
        /// selected, the null model throws inside the try and is silently swallowed; a picture of
        /// zero width is not shown.
        /// </summary>
        public void ViewPictureExcute(object obj)
        {
            if (obj is DataGrid)
            {
                ChartModel model = (obj as DataGrid).SelectedItem as ChartModel;
                try
                {
                    if (model.PatrolPic.Width != 0)
                    {
                        MessageBox_Ext.ShowPatrolPic(model.PatrolPic, "");
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
