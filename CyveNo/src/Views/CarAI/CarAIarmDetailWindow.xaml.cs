/*
 * Shows one car alarm in a draggable window: plate, device, time, alarm type and two images, with
 * pan and zoom on the main image. The window opens in one of two ways: with a message id, Load
 * requests the detail and CallBackGetAlarmMsgDetail fills the view; with a detail DTO and a
 * message row, Init fills it at once. Replies come through EventMgr listeners that Load adds and
 * Closing removes. Requests on shared IDs send this window along, so each window handles only its
 * own reply. To page to a neighbouring row, the window sends a detail request and closes; the
 * reply then opens a new window for that row.
 */
using CefSharp.Wpf;
using Lierda.WPFHelper;
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Xaml;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using System.Threading.Tasks;
using IModelDataHandle.ResponseModel.AlertInfo;
using IModelDataHandle.NetData.AlroRen;   
using CyveNo.Event;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle;

namespace CyveNo.Views.CarAI
{
    /// <summary>
    /// CarAlarmDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CarAlarmDetailWindow : Window
    {
        /// <summary>
        /// Rows that Next and Pre page through by their Index text. The five-argument constructor
        /// replaces this with the caller's collection, so every window opened while paging walks
        /// the same list object.
        /// </summary>
        ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();
        #region priate Field

        /// <summary>
        /// Device node passed to the device-state helper and to live preview. Only the
        /// five-argument constructor fills in its id, name and type.
        /// </summary>
        private CameraItemVM cameraItem = new CameraItemVM();
       
        private int zoomfactor;
        string m_msgId;             //报警消息
        /// <summary>
        /// Set just before Close when Next or Pre sends a detail request. While it is true, Closing
        /// keeps the detail-reply listener, so the closed window can still receive the reply and
        /// open the next window.
        /// </summary>
        bool m_detailPending;
        public CarAlarmDetailWindow(string msgId)
        {
            InitializeComponent();
            // With only an id, nothing is shown yet; Load sends the detail request and
            // CallBackGetAlarmMsgDetail fills the fields when the reply arrives.
            m_msgId = msgId;
        }
        #endregion

        #region Property

        /// <summary>
        /// Message row this window shows; Close, Done, paging, playback and error feedback read it.
        /// The constructor that takes only an id leaves it null.
        /// </summary>
        MsgMoveModel detailModel;

        bool _IsMsgBar;
        /// <summary>
        /// True when the row came from the message bar. Close and Done then raise
        /// NotifyMsgDeleteChange for the row before closing.
        /// </summary>
        public bool IsMsgBar
        {
            get { return _IsMsgBar; }
            set { _IsMsgBar = value; }
        }

        public String SortArrStr;
        #endregion

        #region 构造函数
        //更多消息 侧滑打开
        public CarAlarmDetailWindow(AlertInfoDetailParaDto detailDto, string deviceCode, MsgMoveModel m_detailModel, ObservableCollection<MsgMoveModel> objList, string sortArrStr)
        {
            InitializeComponent();
            SortArrStr = sortArrStr;
            IsMsgBar = m_detailModel.IsMsgBar;
            detailModel = m_detailModel;
            msgMoveModelList = objList;

            this.cameraItem.id = deviceCode;
            this.cameraItem.DisplayName = m_detailModel.DeviceName;
            this.cameraItem.TreeNodeType = CameraItemVM.NodeType.Device;
            this.cameraItem.videoIsDisable = 1;
            // Asks for the device state. The device code and this window travel with the request
            // and come back in the reply, where CallBackDeviceInfo compares them to ignore replies
            // meant for other windows.
            Dictionary<string, string> dicpara = new Dictionary<string, string>();
            dicpara.Add("deviceCodeList", detailModel.DeviceCode);
            dicpara.Add("infoType", "1,2,3,5,11,16");
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._URL, dicpara, deviceCode, this);


            // Fills the fields from the DTO straight away, with placeholder icons; BuildImg swaps
            // in the downloaded images later.
            Init(detailDto, deviceCode, m_detailModel.DeviceName, m_detailModel.DateTime);

            // Keeps the title from the XAML when the row has no type name.
            MsgDetialsTitle.Content = m_detailModel.MsgTypeName ?? MsgDetialsTitle.Content;
        }
        #endregion

        #region 窗口加载事件
        private void CarAIarmDetailWindow_Load(object sender, RoutedEventArgs e)
        {
            // Only a window opened by message id fetches its own detail; a window built from a DTO
            // already holds the data.
            if (!string.IsNullOrEmpty(m_msgId))
            {
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetCarAlarmMsgDetail._ID, CallBackGetAlarmMsgDetail);

                Dictionary<string, string> dicpara = new Dictionary<string, string>();
                dicpara.Add("msgId", m_msgId);
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetCarAlarmMsgDetail._ID, IModelDataHandle.NetData.CloudEyes.S_GetCarAlarmMsgDetail._URL, dicpara);
            }

            // The detail-reply and device-state listeners are added for every window, whichever
            // constructor built it.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
        }

        #region 关闭窗口

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (IsMsgBar)
            {
                // Tells listeners the row was viewed, passing the row and false, before the window
                // goes away.
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel, false);
            }

            Close();
        }
        #endregion

        /// <summary>
        /// Every listener added in Load is removed here, except the detail-reply listener while a
        /// paging request is pending; that one is removed when its reply arrives.
        /// </summary>
        private void CarAIarmDetailWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removing this listener is harmless for windows that never added it, and it stops a
            // late reply from reaching a closed window.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetCarAlarmMsgDetail._ID, CallBackGetAlarmMsgDetail);
            if (!m_detailPending)
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);

            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
        }

        private void CallBackDeviceInfo(object pArg)
        {
            // The reply is expected as three items: the state object, the device code echoed from
            // the request, and the window that sent it.
            if (pArg == null) return;
            object[] args = pArg as object[];
            if (args == null) return;
            if (args.Count() != 3) return;
            IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo s_DeviceStatusInfo = args[0] as IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo;

            // Several detail windows can be open at once and all receive this event, so both
            // echoed values must match this window before the UI is touched.
            if ((args[1] as string) != cameraItem.id) return;

            if ((args[2] as CarAlarmDetailWindow) != this) return;

            UIHelper.GetDeviceInfomation(cameraItem, s_DeviceStatusInfo, this, args[2]);
        }

        #endregion

        #region 拖拽移动

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, so other buttons do nothing here.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion

        #region 最小化
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            // Only minimizes; listeners and pending requests stay active.
            WindowState = WindowState.Minimized;
        }
        #endregion

        #region 完成
        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsMsgBar)
            {
                // Same notification as the close button, so both ways of closing behave alike for
                // message-bar rows.
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel, false);
            }

            Close();
        }
        #endregion

        private void CallBackGetAlarmMsgDetail(object pArg)
        {
            if (pArg == null) return;
            IModelDataHandle.NetData.CloudEyes.S_GetCarAlarmMsgDetail s_GetAlarmMsgDetail = pArg as IModelDataHandle.NetData.CloudEyes.S_GetCarAlarmMsgDetail;

            // A code of 0 is the success case; any other code shows the server message and closes
            // the window, because nothing could be loaded.
            if (s_GetAlarmMsgDetail.code == 0)
            {
                // The reply can come in off the UI thread, so every control update is marshalled
                // through the Dispatcher.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    txtAlarmTime.Text = DrareTra.Helpers.DateTimeHelper.ConvertStringToDateTime(s_GetAlarmMsgDetail.time).ToString("yyyy-MM-dd HH:mm:ss");
                    txtDeviceCode.Text = s_GetAlarmMsgDetail.deviceCode;
                    txtDeviceName.Text = s_GetAlarmMsgDetail.deviceName;
                    txtDeviceNameToopTip.Content = s_GetAlarmMsgDetail.deviceName;
                    txtRemark.Text = s_GetAlarmMsgDetail.remark;
                    txtUserName.Text = s_GetAlarmMsgDetail.userName;
                    // Puts a space after the first two characters, e.g. "AB12345" becomes "AB
                    // 12345". A number of two characters or fewer leaves the plate text as it is
                    // in the XAML.
                    if (!string.IsNullOrEmpty(s_GetAlarmMsgDetail.carNum) && s_GetAlarmMsgDetail.carNum.Length > 2)
                    {
                        txtCarNumber.Text = s_GetAlarmMsgDetail.carNum.Insert(2, " ");
                    }
                    txtType.Text = s_GetAlarmMsgDetail.type == 1 ? "黑名单告警" : "陌生车辆告警";
                    // User name, remark and their labels are shown only for type 1; any other type
                    // collapses them and shows the other alarm label.
                    txtUserName.Visibility = s_GetAlarmMsgDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed;
                    txtRemark.Visibility = s_GetAlarmMsgDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed;
                    txtUserNametag.Visibility = s_GetAlarmMsgDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed;
                    txtRemarktag.Visibility = s_GetAlarmMsgDetail.type == 1 ? Visibility.Visible : Visibility.Collapsed;

                    // Placeholder icons are set first so the image areas are not empty while
                    // BuildImg downloads the real pictures.
                    Imgbg.Source =
                            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));
                    ImgcatchPatImage.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));


                }));
            // Runs outside the Dispatcher call because BuildImg downloads on background tasks and
            // marshals only the final assignment.
            BuildImg(s_GetAlarmMsgDetail.bgImageUrl, s_GetAlarmMsgDetail.carImageUrl);

            }
            else
            {
                NetDataCommon.ShowNetMsg(s_GetAlarmMsgDetail);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.Close();
                }));
            }
        }

        //告警详情
        private void CallBackGetMsgDataDetail(object pArg)
        {
            if (pArg == null) return;
            object[] args = pArg as object[];
            if (args == null) return;
            // The reply is expected as four items: the detail object, the row requested, its sort
            // string and the window that asked, as sent by Next or Pre.
            if (args.Count() != 4) return;
            IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3 dataModel = args[0] as IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3;


            if (dataModel == null) return;
            // Only the window that sent the request reacts. That window has usually been closed
            // already, so it removes its own listener here; Closing skipped that step while
            // m_detailPending was set.
            if ((args[3] as CarAlarmDetailWindow) != this) return;
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            MsgMoveModel curRow = args[1] as MsgMoveModel;
            string sortArrStr = args[2] as string;
            int alertType = curRow.MsgType;
            // The rest runs through the UI helper because it creates and shows a new Window.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", async () =>
            {
                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(dataModel);
                    // The row is re-enabled on failure too, so it can be opened again.
                    curRow.IsDetailEnable = true;
                    return;
                }
                if (dataModel.data?.@params != null)
                {
                    switch (alertType)
                    {
                        // Only alert types 6 and 19 open a new car window here; other types just
                        // re-enable the row. The new window gets the same row list, so paging can
                        // continue from it.
                        case 6:
                        case 19:
                            var faceAlarmDetailWindow = new CarAlarmDetailWindow(dataModel.data.@params, dataModel.data.deviceCode, curRow, msgMoveModelList, sortArrStr);
                            faceAlarmDetailWindow.Show();
                            break;
                        default:
                            break;
                    }
                }
                curRow.IsDetailEnable = true;
            });
        }

        private void BuildImg(string bgImageUrl, string carImageUrl)
        {
            try
            {          
                // Each image is handled on its own: a null URL skips it and leaves its placeholder
                // in place.
                if (bgImageUrl != null)
                {
                    var taskbgImageUrl = Task.Run(() =>
                    {
                        try
                        {
                            // The download runs on the thread pool so the UI thread is not
                            // blocked. Any failure is turned into null, which keeps the
                            // placeholder.
                            byte[] bgImageData = DrareTra.Net.HttpMgr.GetImageFromResponse(bgImageUrl);
                            return bgImageData;
                        }
                        catch
                        {
                            return null;
                        }
                    });
                    // The continuation runs when the download finishes. It builds the stream off
                    // the UI thread and decodes the frame inside the Dispatcher call, because the
                    // Image belongs to the UI thread.
                    taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                    {
                        if (taskbgImageUrl.Result != null)
                        {
                            var ms = new MemoryStream(taskbgImageUrl.Result);
                            this.Dispatcher.Invoke(() =>
                            {
                                Imgbg.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                            });
                        }
                    });
                }

                if (carImageUrl != null)
                {
                    // The car image is handled the same way as the background image,
                    // independently, so one failed download does not affect the other.
                    var taskcatchPatImageUrl = Task.Run(() =>
                    {
                        try
                        {
                            byte[] carImageData = DrareTra.Net.HttpMgr.GetImageFromResponse(carImageUrl);

                            return carImageData;
                        }
                        catch
                        {
                            return null;
                        }
                    });

                    taskcatchPatImageUrl.GetAwaiter().OnCompleted(() =>
                    {
                        if (taskcatchPatImageUrl.Result != null)
                        {
                            var ms = new MemoryStream(taskcatchPatImageUrl.Result);
                            this.Dispatcher.Invoke(() =>
                            {
                                ImgcatchPatImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                            });
                        }
                    });
                }
            }
            catch (Exception e)
            {
                // Only failures from setting up the tasks reach this log. Download errors are
                // already swallowed inside each task.
                DrareTra.Helpers.LogHelper.WriteLog("msgId：" + m_msgId + "获取告警事件详情图片发生异常:" + e.ToString(), DrareTra.Helpers.LogType.Error);
            }
        }

        /// <summary>
        /// Synchronous counterpart to CallBackGetAlarmMsgDetail for windows built from a DTO. It
        /// must run on the UI thread because it sets controls directly.
        /// </summary>
        private void Init(AlertInfoDetailParaDto detailkDto, string deviceCode, string deviceName,  string date)
        {
            txtAlarmTime.Text = date;
            txtDeviceCode.Text = deviceCode;
            txtDeviceName.Text = deviceName;
            txtDeviceNameToopTip.Content = deviceName;
            txtRemark.Text = detailkDto.remark;
            txtUserName.Text = detailkDto.userName;
            // Same plate formatting as the reply path: a space after the first two characters, and
            // only when the number is longer than two.
            if (!string.IsNullOrEmpty(detailkDto.carNum) && detailkDto.carNum.Length > 2)
            {
                txtCarNumber.Text = detailkDto.carNum.Insert(2, " ");
            }
            // The label choice uses carType here, while the reply path uses type. Value 1 selects
            // the blacklist label and shows the user and remark fields.
            txtType.Text = detailkDto.carType ==1 ? "黑名单告警" : "陌生车辆告警";
            Visibility blacklistInfoVisibility = detailkDto.carType == 1 ? Visibility.Visible : Visibility.Collapsed;
            txtUserName.Visibility = blacklistInfoVisibility;
            txtRemark.Visibility = blacklistInfoVisibility;
            txtUserNametag.Visibility = blacklistInfoVisibility;
            txtRemarktag.Visibility = blacklistInfoVisibility;

            Imgbg.Source =
                   new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));
            ImgcatchPatImage.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-Car-normal.png"));


            // The DTO names its car image catchPatImageUrl, which is passed as BuildImg's second
            // URL.
            BuildImg(detailkDto.bgImageUrl, detailkDto.catchPatImageUrl);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void Next(object obj)
        {
            // The index stays 0 when the current row is not in the list, so Next then looks for
            // the row whose Index is "1".
            int index = 0;
            foreach (MsgMoveModel item in msgMoveModelList)
            {
                if (item.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            // Index is stored as text, so the neighbour is found by comparing strings: current "5"
            // looks for a row whose Index is "6".
            index += 1;

            MsgMoveModel nextData = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            MsgDataSortDto currrent = new MsgDataSortDto();
            string sortArrStr = "";
            if (nextData != null)
            {
                currrent.createTime = nextData.createTime;
                currrent.id = nextData.msgId;
                currrent.alertType = nextData.MsgType.ToString();
                currrent.deviceCode = nextData.DeviceCode;
                currrent.deviceName = nextData.DeviceName;
                currrent.alertSource = nextData.alertSource.ToString();
                currrent.featureId = nextData.featureId.ToString();
                currrent.msg_req_no = nextData.msgReqNo;
                // The sort string goes out with the request and comes back in the reply, which
                // passes it to the new window's constructor.
                sortArrStr = BuildSortArrStr(currrent);
                // Must be set before Close, because Closing reads it to keep the detail-reply
                // listener for the request sent below.
                m_detailPending = true;
                Close();
            }
            else
            {
                lastPageTip.Visibility = Visibility.Visible;
                lastPageTipLb.Content = "已是最后一页";
                // With no next row, the tip is shown for 3000 ms. The timer's Elapsed event fires
                // on a pool thread, so hiding the tip goes through the UI helper.
                System.Timers.Timer delayDone = new System.Timers.Timer
                {
                    Interval = 3000
                };
                delayDone.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情当前已是首页", () =>
                    {
                        lastPageTip.Visibility = Visibility.Hidden;
                });


                };
                delayDone.Start();
                return;
            }
            

            // Runs only when nextData was found and this window has already closed. The reply
            // reaches CallBackGetMsgDataDetail on this instance, which opens the window for the
            // next row.
            Dictionary<string, string> detailParams = new Dictionary<string, string>();
            detailParams.Add("id", nextData.msgId);
            detailParams.Add("alertType", nextData.MsgType.ToString());
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID,
                IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, detailParams, nextData, sortArrStr, this);
        }

        /// <summary>
        /// Reads the eight fields in the fixed order of arrPro and joins them with commas. A null
        /// value becomes an empty entry, e.g. id "m1", alertType "6" and deviceCode "d1", with the
        /// rest null, give "m1,6,d1,,,,,". If reading a property throws, the values collected so
        /// far are still joined and returned.
        /// </summary>
        private string BuildSortArrStr( MsgDataSortDto alertInfoDto)
        {
            List<string> items = new List<string>();
            List<string> arrPro = new List<string>()
            {"id",  "alertType", "deviceCode", "deviceName", "createTime","alertSource","featureId","msg_req_no"};

            var propertyValue = new PropertyValue<MsgDataSortDto>(alertInfoDto);
            try
            {
                foreach (var prop in arrPro)
                {
                    string tempText = propertyValue.Get(prop) != null ? propertyValue.Get(prop).ToString() : string.Empty;
                    items.Add(tempText);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + ex.Message, LogType.Error);
            }
            return string.Join(",", items);
        }


        // 上一页
        private void Pre(object obj)
        {
            int index = 0;
            foreach (MsgMoveModel item in msgMoveModelList)
            {
                if (item.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            // An index that leaves remainder 1 when divided by 20, such as 1 or 21, shows the
            // first-page tip instead of moving back.
            if (index % 20 == 1)
            {
                lastPageTip.Visibility = Visibility.Visible;
                lastPageTipLb.Content = "当前已是首页";
                System.Timers.Timer delayDone = new System.Timers.Timer
                {
                    Interval = 3000
                };
                delayDone.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情最后一页", () =>
                    {
                        lastPageTip.Visibility = Visibility.Hidden;
                    });


                };
                delayDone.Start();
                return;
            }
            // Moves back one row by its text index, e.g. current "5" looks for "4". If no row
            // carries that index, the method returns without showing any tip.
            index -= 1;

            MsgMoveModel preData = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            MsgDataSortDto currrent = new MsgDataSortDto();
            string sortArrStr = "";
            if (preData != null)
            {
                currrent.createTime = preData.createTime;
                currrent.id = preData.msgId;
                currrent.alertType = preData.MsgType.ToString();
                currrent.deviceCode = preData.DeviceCode;
                currrent.deviceName = preData.DeviceName;
                currrent.alertSource = preData.alertSource.ToString();
                currrent.featureId = preData.featureId.ToString();
                currrent.msg_req_no = preData.msgReqNo;
                sortArrStr = BuildSortArrStr(currrent);
                // Same order as in Next: the flag is set before Close, so the detail-reply
                // listener survives the close for the request sent below.
                m_detailPending = true;
                Close();
            }
            else
            {
                return;
            }

            Dictionary<string, string> detailParams = new Dictionary<string, string>();
            detailParams.Add("id", preData.msgId);
            detailParams.Add("alertType", preData.MsgType.ToString());
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID,
                IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, detailParams, preData, sortArrStr, this);
        }

        private void IconButton_Click(object sender, RoutedEventArgs e)
        {
            Pre(sender);
        }
        private void IconButton_Click_1(object sender, RoutedEventArgs e)
        {
            Next(sender);
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> errorAlertParams = new Dictionary<string, string>();
            // Uses the row's id when there is one, otherwise the id the window was opened with.
            errorAlertParams.Add("id", detailModel != null ? detailModel.msgId : m_msgId);
            // The listener is added on each click and cleared in the callback, so every submission
            // gets exactly one reply handler.
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID, SubmitErrorAlertCallback);
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID, IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._URL, errorAlertParams);
        }
        private void SubmitErrorAlertCallback(object pArg)
        {         
            // ClearListener removes every handler for this request ID, not just this one.
            DrareTra.Event.EventMgr.ClearListener(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID);
            // When the reply arrives off the UI thread, the method re-invokes itself on the
            // application Dispatcher, so the message boxes below always open on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SubmitErrorAlertCallback(pArg);
                });
                return;
            }
            // A null reply is reported as a network error; a non-zero code shows the server's own
            // message.
            if (pArg == null)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("网络请求错误");
                return;
            }
            IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert item = pArg as S_SubmitErrorAlert;
            if (item.code != 0)
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(item);
                return;
            }
            else
            {
                MessageBox_Ext.Show("已反馈结果");
            }
        }
        private void Previewn_Click(object sender, RoutedEventArgs e)
        {
            // Opens live preview for cameraItem, which only the five-argument constructor sets up,
            // and then closes this window.
            AlarmMessageMgr.GotoPreView(this.cameraItem);
            Close();
        }

        private void VoiceIntercom_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Playback_Click(object sender, RoutedEventArgs e)
        {
            // detailModel is set only by the constructors that take a message row; a window
            // opened by msgId has none, so playback does nothing there.
            if (detailModel == null)
            {
                return;
            }
            AlarmMessageMgr.GotoPlayBack(detailModel, detailModel.MsgTypeName, msgMoveModelList);
            Close();
        }
        private void iBtnImagDownload_Click(object sender, RoutedEventArgs e)
        {
            // Saves whatever Imgbg shows now. If the download has not finished, that is the
            // placeholder icon.
            ImageFileManager.DownLoadMsgImage(Imgbg.Source);
        }

        private void Imgbg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img != null)
            {
                // Capturing the mouse keeps move and up events coming while the cursor is dragged
                // outside the image.
                img.CaptureMouse();
                mouseDown = true;

                //记录下按下的位置
                mouseXY = e.GetPosition(img);
            }
        }
        private void Imgbg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img != null)
            {
                img.ReleaseMouseCapture();
                mouseDown = false;
            }
        }

        Point mouseXY;
        private bool mouseDown;
        private void Imgbg_MouseMove(object sender, MouseEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img != null)
            {
                if (mouseDown)
                {
                    // Domousemove returns the new cursor position through mouseXY, so each step is
                    // measured from the last one, not from the press.
                    UIHelper.Domousemove(img, mouseXY, Imgbg, e, out mouseXY);
                }
            }
        }
        private void Imgbg_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img == null)
            {
                return;
            }
            //获取当前鼠标所在的位置
            Point p = e.GetPosition(img);

            //缩放比例
            TransformGroup transformGroup = Imgbg.FindResource("Imageview") as TransformGroup;

            // A wheel notch with Delta 120 gives a zoom of 0.12; a negative Delta zooms out by the
            // same amount.
            double zoom = e.Delta * 0.001;

            UIHelper.DowheelZoom(transformGroup, p, zoom);
        }

        private void ZoomIn_Click(object sender, MouseButtonEventArgs e)
        {
            // A fixed step of 0.125, centred on the cursor's position over cCtlImg.
            double zoom = 0.125;//缩放倍率
            Point p = e.GetPosition(cCtlImg);//获取当前鼠标所在的位置

            UIHelper.DowheelZoom(Imgbg.FindResource("Imageview") as TransformGroup, p, zoom);
        }
        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            double zoom = -0.125;//缩放倍率 
            // Zooms out by the same step, centred on mouseXY: the last press or pan position, or
            // the origin if the image was never pressed.
            UIHelper.DowheelZoom(Imgbg.FindResource("Imageview") as TransformGroup, mouseXY, zoom);
        }

        // members carried over from CarAlarmDetailWindow.xaml.cs, a repeat of this class left out of the build
		/// <summary>
		/// 根据告警详情和消息初始化
		/// </summary>
		/// <param name="detailDto"></param>
		/// <param name="deviceCode"></param>
		/// <param name="m_detailModel"></param>
		public CarAlarmDetailWindow(AlertInfoDetailParaDto detailDto, string deviceCode, MsgMoveModel m_detailModel )
		{
			// Unlike the five-argument constructor, this one neither fills cameraItem nor requests
			// device state. msgMoveModelList stays empty, so Next shows the last-page tip and Pre
			// returns without doing anything.
			InitializeComponent();
			this.IsMsgBar = m_detailModel.IsMsgBar;
            this.detailModel = m_detailModel;
			this.Init(detailDto, deviceCode, m_detailModel.DeviceName, m_detailModel.DateTime);
		}
    }
}
