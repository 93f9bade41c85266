/*
 * Lists the AI car-recognition devices of one region page by page, and lets the user check each
 * device's online and recognition status and set its plate alarm mode. Loading the view attaches
 * the event listeners. A region id then arriving through CallBackGetGroupId is stored and triggers
 * the first page request, and the paging commands re-request pages for that same region. Page
 * replies rebuild CarSettingDataList and PageCount. Status and switch replies find their row by
 * device code and change its text on the UI thread. LoadingVisiable is shown when a page or mode
 * request is sent and hidden by the matching reply callback.
 */
using System.Collections.Generic;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Event;
using CyveNo.Device;
using System.Windows.Controls;
using CyveNo.Models.DataModel.CarAI;
using System.Linq.Expressions;
using System.Windows;
using System.Linq;
using CyveNo;
using IModelDataHandle.NetData.CloudEyes;

namespace CyveNo.Views.CarAI.VM
{
    public class CarSettingVM : ViewModelBase
    {
        /// <summary>
        /// Region id sent as regionId with every page request. It is empty until CallBackGetGroupId
        /// stores one, and WindowCloing clears it again.
        /// </summary>
        private string m_GroupId = string.Empty;
        /// <summary>
        /// Set Visible by GetAIdeviceByPage and ViewCarConfigExcute, and set Collapsed by the page
        /// reply and mode reply callbacks.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        public Visibility LoadingVisiable { get { return _loadingVisiable; } set { _loadingVisiable = value; this.OnPropertyChanged(() => LoadingVisiable); } }
        /// <summary>
        /// One-based page number sent as pageNo. PreviousPage and NextPage keep it between 1 and
        /// PageCount.
        /// </summary>
        private int _pageIndex = 1;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; this.OnPropertyChanged(() => this.PageIndex); }
        }

        /// <summary>
        /// Total pages from the last successful page reply. It stays 0 until such a reply arrives.
        /// </summary>
        private int _pageCount;
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; this.OnPropertyChanged(() => this.PageCount); }
        }
        /// <summary>
        /// Sent with every page request. Nothing in this class changes it from 10, and PageSizeText
        /// is not derived from it.
        /// </summary>
        private int _pageSize = 10;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; this.OnPropertyChanged(() => this.PageSize); }
        }
        private string _pageSizeText = "每页10条";
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; this.OnPropertyChanged(() => this.PageSizeText); }
        }

        /// <summary>
        /// Replaced as a whole list on each page reply. The status callbacks change properties of
        /// existing rows instead of replacing the list.
        /// </summary>
        private List<CarSettingModel> _carSettingDataList = new List<CarSettingModel>();
        public List<CarSettingModel> CarSettingDataList
        {
            get { return _carSettingDataList; }
            set { _carSettingDataList = value; this.OnPropertyChanged(() => this.CarSettingDataList); }
        }


        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// Only wires the commands. Listeners are not attached until Window_LoadedCommand runs
        /// AddListen.
        /// </summary>
        public CarSettingVM()
        {
            this.Window_LoadedCommand = new CommandBase(AddListen);
            this.Window_ClosingCommand = new CommandBase(RemoveListen);
            this.PreviousPageCmd = new CommandBase(PreviousPage);
            this.NextPageCmd = new CommandBase(NextPage);
        }
        /// <summary>
        /// Handler for the WindowCloing event. It forgets the region, so later refreshes send
        /// nothing, and it detaches itself.
        /// </summary>
        private void WindowCloing(object pArgs)
        {
            m_GroupId = string.Empty;
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// Does nothing unless the argument is a DataGrid with a selected CarSettingModel row.
        /// </summary>
        public void ViewOnLineStatusExcute(object obj)
        {
            var mGrid = obj as System.Windows.Controls.DataGrid;
            if (mGrid == null)
                return;
            var item = mGrid.SelectedItem as CarSettingModel;
            if (item == null)
                return;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", item.UID);
            param.Add("type", "1");

            // The listener id carries this class name, so this request's reply is routed
            // separately from other status requests; the device code rides along as the callback's
            // second argument.
            HttpMgr.SendPost(S_GetDeviceStatus._ID + nameof(CarSettingVM), S_GetDeviceStatus._URL, param, item.UID);
        }

        /// <summary>
        /// Same guards as ViewOnLineStatusExcute, but asks for the recognition switch state of the
        /// selected device.
        /// </summary>
        public void ViewCarRecognitionExcute(object obj)
        {
            var mGrid = obj as System.Windows.Controls.DataGrid;
            if (mGrid == null)
                return;
            var item = mGrid.SelectedItem as CarSettingModel;
            if (item == null)
                return;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", item.UID);
            // The device code is passed with the request so CallBackGetCarSwitch can find the
            // matching row.
            HttpMgr.SendPost(S_GetCarSwitch._ID, S_GetCarSwitch._URL, param, item.UID);
        }

        /// <summary>
        /// status 0 turns plate alarms off, 1 sets blacklist mode, 2 sets whitelist mode.
        /// </summary>
        public void ViewCarConfigExcute(object obj, int status)
        {
            // Only the log entry depends on this switch. Any other status value logs nothing but
            // is still sent below.
            switch (status)
            {
                case 0:
                    TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_controlSetting_closeMessage");//GET请求
                    break;
                case 1:
                    TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_controlSetting_blackMessage");//GET请求
                    break;
                case 2:
                    TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_controlSetting_whiteMessage");//GET请求
                    break;
            }
            var mGrid = obj as System.Windows.Controls.DataGrid;
            // The log above is written even when no row is selected; only the request needs a
            // selection.
            if (mGrid != null && mGrid.SelectedItem != null)
            {
                var item = mGrid.SelectedItem as CarSettingModel;
                // Hidden again by CallBackGetCarControl when the reply arrives.
                LoadingVisiable = Visibility.Visible;
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("deviceCode", item.UID);
                param.Add("status", status.ToString());

                // CallBackGetCarControl only hides loading and reports failure codes. It does not
                // change the row's CarConfig, so the grid keeps whatever choice the row already
                // holds.
                HttpMgr.SendPost(S_ModifyCarStatus._ID, S_ModifyCarStatus._URL, param, item.UID);
            }
        }


        /// <summary>
        /// If the main window's DataContext is not a MainWindowVM, the comparison is null against
        /// 1, which is unequal, so no listeners are attached.
        /// </summary>
        private void AddListen(object obj)
        {
            // Listeners are attached only when the second car tab is selected.
            if ((Application.Current.MainWindow.DataContext as MainWindowVM)?.CommonBase.SelectedCarAITab != 1)
            {
                return;
            }
            EventMgr.AddListener(EventId.NotifyAICardeviceByPageMsg, CallBackGetAIdeviceByPage);
            EventMgr.AddListener(EventId.DeviceLineState, CallBackOnDeviceLineState);
            EventMgr.AddListener(EventId.NotifyGetCarSwitchMsg, CallBackGetCarSwitch);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyCarControlGroupIdMsg, CallBackGetGroupId);
            EventMgr.AddListener(S_ModifyCarStatus._ID, CallBackGetCarControl);
        }
        /// <summary>
        /// The S_ModifyCarStatus listener is not removed here.
        /// </summary>
        private void RemoveListen(object obj)
        {

            EventMgr.RemoveListener(EventId.NotifyAICardeviceByPageMsg, CallBackGetAIdeviceByPage);
            EventMgr.RemoveListener(EventId.DeviceLineState, CallBackOnDeviceLineState);
            EventMgr.RemoveListener(EventId.NotifyGetCarSwitchMsg, CallBackGetCarSwitch);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyCarControlGroupIdMsg, CallBackGetGroupId);
        }
        /// <summary>
        /// Example: on page 3 of 5 this moves to page 2 and requests it. On page 1 it does nothing.
        /// </summary>
        private void PreviousPage(object obj)
        {
            if (PageIndex <= 1)
                return;
            PageIndex -= 1;
            RefreshPageSetting();
        }

        /// <summary>
        /// Example: on page 4 of 5 this moves to page 5. On page 5 a further click does nothing.
        /// </summary>
        private void NextPage(object obj)
        {
            // PageCount 0 means no device page has been received, so paging forward is blocked.
            if (PageIndex == PageCount || PageCount == 0)
                return;
            PageIndex += 1;
            RefreshPageSetting();
        }

        /// <summary>
        /// Public entry for an outside refresh. It re-requests the current page for the stored
        /// region and sends nothing if no region has arrived yet.
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            RefreshPageSetting();
        }

        /// <summary>
        /// Hides loading before any check, so null, wrong-type and failed replies also clear it.
        /// </summary>
        private void CallBackGetAIdeviceByPage(object obj)
        {
            if (LoadingVisiable != Visibility.Collapsed)
                LoadingVisiable = Visibility.Collapsed;
            if (obj == null)
            {
                return;
            }
            var mData = obj as S_GetAICardeviceByPage;
            if (mData==null)
            {
                return;
            }
            if (mData.code != 0)
            {
                NetDataCommon.ShowNetMsg(obj);
                return;
            }
            // On a missing device list the previous grid contents stay unchanged.
            if (mData.data.deviceList == null)
                return;

            // Each row starts with placeholder texts for status and recognition, which
            // CallBackOnDeviceLineState and CallBackGetCarSwitch later overwrite.
            List<CarSettingModel> list = new List<CarSettingModel>();
            foreach (var item in mData.data.deviceList)
            {
                CarSettingModel model = new CarSettingModel();
                model.DeviceName = item.deviceName;
                model.UID = item.deviceCode;
                model.OnLineStatusText = "查看";
                model.RecognitionText = "查看";
                // Any status other than 0 or 1 is shown as whitelist.
                model.CarConfig = item.status == 0 ? CarSettingModel.CarConfigChoice.Close : item.status == 1 ? CarSettingModel.CarConfigChoice.Black : CarSettingModel.CarConfigChoice.White;
                list.Add(model);
            }
            CarSettingDataList = list;
            // PageIndex is not read from the reply; it keeps the value that was requested.
            PageCount = mData.data.totalPage;
        }

        /// <summary>
        /// Updates the online text of one row from a status reply.
        /// </summary>
        private void CallBackOnDeviceLineState(object pArg)
        {
            if (pArg == null)
                return;

            // DeviceItem payloads come from other senders of the same event and are ignored here.
            if (pArg is DeviceItem)
                return;

            // Expected payload: the status reply at index 0 and the device code at index 1.
            object[] param = pArg as object[];
            S_GetDeviceStatus obj = param[0] as S_GetDeviceStatus;
            string deviceCode = param[1] as string;
            // The true value gives the online text and false gives the offline text.
            bool deviceState = obj.onlineStatus;
            // Rows are matched by device code; a reply for a device not on the current page is
            // dropped.
            CarSettingModel result = CarSettingDataList.Where(t => t.UID == deviceCode).FirstOrDefault();
            if (result == null)
                return;
            // Callbacks may arrive off the UI thread, so the row text is updated through the
            // dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {
                result.OnLineStatusText = deviceState == true ? "在线" : "离线";
            });
        }

        /// <summary>
        /// Updates the recognition text of one row. It expects an object array holding the switch
        /// reply at index 0 and the device code at index 1.
        /// </summary>
        private void CallBackGetCarSwitch(object pArg)
        {
            if (pArg == null)
                return;
            object[] param = pArg as object[];
            S_GetCarSwitch deviceState = param[0] as S_GetCarSwitch;
            string deviceCode = param[1] as string;
            int onlineStatus = deviceState.status;
            // Only the first row with this code is updated. If the page changed after the request,
            // the row may be gone and the reply is dropped.
            CarSettingModel result = CarSettingDataList.Where(t => t.UID == deviceCode).FirstOrDefault();
            if (result == null)
                return;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Recognition status 1 means on; every other value is shown as off.
                result.RecognitionText = onlineStatus == 1 ? "已打开" : "已关闭";
            });
        }

        /// <summary>
        /// Receives a new region id. The payload is turned into text with ToString.
        /// </summary>
        private void CallBackGetGroupId(object pArg)
        {
            if (pArg == null)
                return;
            string groupId = pArg.ToString();
            // Stored even when empty, which then stops GetAIdeviceByPage from sending until a new
            // region arrives.
            m_GroupId = groupId;
            if (string.IsNullOrEmpty(m_GroupId))
                return;
            // A new region always restarts at the first page.
            PageIndex = 1;
            GetAIdeviceByPage();
        }

        /// <summary>
        /// Reply to a mode change. It hides loading and shows the server message on a nonzero code;
        /// a success changes nothing else.
        /// </summary>
        private void CallBackGetCarControl(object obj)
        {
            if (LoadingVisiable != Visibility.Collapsed)
                LoadingVisiable = Visibility.Collapsed;
            var mData = obj as S_ModifyCarStatus;
            if (mData==null)
            {
                return;
            }
            if (mData.code != 0)
            {
                NetDataCommon.ShowNetMsg(obj);
                return;
            }
        }

        /// <summary>
        /// Builds the page request from the stored region, the current PageIndex and the PageSize.
        /// </summary>
        private void GetAIdeviceByPage()
        {
            // Nothing is requested until a region id has been received.
            if (string.IsNullOrEmpty(m_GroupId))
                return;
            if (LoadingVisiable != Visibility.Visible)
                LoadingVisiable = Visibility.Visible;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("regionId", m_GroupId);
            param.Add("pageNo", PageIndex.ToString());
            param.Add("pageSize", PageSize.ToString());
            // Loading stays visible until CallBackGetAIdeviceByPage handles a page reply.
            HttpMgr.SendPost(S_GetAICardeviceByPage._ID, S_GetAICardeviceByPage._URL, param);
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        private void RefreshPageSetting()
        {
            // PreviousPage, NextPage and RefreshOpenNode all request data through this method.
            GetAIdeviceByPage();
        }
    }
}
