/*
 * Shows the details of one alert in a WPF window: time, device, sex, age, a background image and a
 * capture image, with controls to step to neighbouring alerts, send feedback, open preview or
 * playback, and pan or zoom the background image. The second constructor fills the text fields,
 * starts both image downloads in the background and posts a gather-state request for the device.
 * Replies come back through EventMgr callbacks that are registered on Load and removed on Closing;
 * each callback drops replies whose window argument is not this instance. Previous and next find
 * the neighbouring row in the shared list by its Index string, close this window and post a detail
 * request, and the detail reply can open a new window for that row.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel.AlertInfo;
using NAudio.Dsp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Function;
using CyveNo.ViewModels;
using System.Timers;
using System.IO;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// MinorAIarmDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MinorAIarmDetailWindow : Window
    {
        private int zoomfactor;
        /// <summary>
        /// Set only by the first constructor; Load checks it to decide whether to listen for detail
        /// replies, and BuildImg puts it in error logs.
        /// </summary>
        private string m_msgId = string.Empty;
        private string m_id;
        /// <summary>
        /// Row this window describes; stays null when the window was built from msgId and id.
        /// </summary>
        private MsgMoveModel detailModel;
        /// <summary>
        /// When true, closing through the title button or the Done button raises
        /// NotifyMsgDeleteChange with detailModel.
        /// </summary>
        private bool _IsMsgBar = false;
        private bool mouseDown;
        /// <summary>
        /// Last pointer position inside the image host; mouse down sets it, Domousemove refreshes
        /// it through its out parameter, and ZoomOut_Click zooms around it.
        /// </summary>
        private Point mouseXY;
        public bool IsMsgBar
        {
            get
            {
                return _IsMsgBar;
            }
            set
            {
                _IsMsgBar = value;
            }
        }
        /// <summary>
        /// List that previous and next search by each row's Index string; the same instance is
        /// handed to any window opened from a detail reply and to playback.
        /// </summary>
        ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();
        /// <summary>
        /// Camera node built in the second constructor; it receives gather-state results and is
        /// passed to preview.
        /// </summary>
        CameraItemVM cameraItem = new CameraItemVM();
        /// <summary>
        /// 获取告警事件详情图片
        /// </summary>
        /// <param name="msgId">事件id</param>
        /// <param name="id">sceneImage返回的image</param>
        public MinorAIarmDetailWindow(string msgId, string id)
        {
            InitializeComponent();
            this.m_msgId = msgId;
            this.m_id = id;
        }
        /// <summary>
        /// Fills the view from a fetched detail DTO plus the list row, and asks for the device's
        /// gather state.
        /// </summary>
        public MinorAIarmDetailWindow(AlertInfoDetailParaDto detailDto, string deviceCode, MsgMoveModel m_detailModel, ObservableCollection<MsgMoveModel> objList)
        {
            InitializeComponent();
            msgMoveModelList = objList;
            this.IsMsgBar = m_detailModel.IsMsgBar;
            detailModel = m_detailModel;
            #region 获取设备详情
            cameraItem.id = deviceCode;
            cameraItem.DisplayName = m_detailModel.DeviceName;
            cameraItem.TreeNodeType = TreeNodeType.camera;
            cameraItem.videoIsDisable = 1;
            Dictionary<string, string> gatherStateParams = new Dictionary<string, string>();
            gatherStateParams.Add("deviceCodeList", detailModel.DeviceCode);
            gatherStateParams.Add("infoType", "1,2,3,5,11,16");
            // deviceCode and this travel with the request and come back as the reply's second and
            // third arguments, which CallBackDeviceInfo uses to filter.
            HttpMgr.SendPost(S_GatherStateInfo._ID, S_GatherStateInfo._URL, gatherStateParams, deviceCode, this);
            #endregion
            Init(detailDto, deviceCode, m_detailModel.DeviceName, m_detailModel.DateTime);
            // A null type name leaves the title from the XAML unchanged.
            MsgTitle.Content = m_detailModel.MsgTypeName ?? MsgTitle.Content;
        }

        private void MinorAIarmDetailWindow_Load(object sender, RoutedEventArgs e)
        {
            // The detail listener is needed only when msgId or id was given; the gather-state
            // listener is registered for every window.
            if (!string.IsNullOrEmpty(m_msgId) || !string.IsNullOrEmpty(m_id))
            {
                EventMgr.AddListener(S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);//添加告警信息事件详情回调
            }
            EventMgr.AddListener(S_GatherStateInfo._ID, CallBackDeviceInfo);//注册采集状态的回调
        }

        #region 添加按钮关闭点击事件
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsMsgBar)
            {
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);
            }
            this.Close();
        }
        #endregion

        #region override
        private void MinorAIarmDetailWindow_Closing(object sender, CancelEventArgs e)
        {
            // Both listeners are removed so a closed window no longer handles replies meant for
            // live windows.
            EventMgr.RemoveListener(S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            EventMgr.RemoveListener(S_GatherStateInfo._ID, CallBackDeviceInfo);//注销采集状态的回调
        }
        #region CallBackDeviceInfo(获取设备简介回调)
        /// <summary>
        /// 获取设备简介回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackDeviceInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] acceptParams = pArg as object[];
            if (acceptParams == null)
            {
                return;
            }
            // Expected layout is [0] response, [1] device code, [2] window that sent the request.
            if (acceptParams.Count() != 3)
            {
                return;
            }
            S_GatherStateInfo dataModel = acceptParams[0] as S_GatherStateInfo;
            string deviceCode = acceptParams[1] as string;
            // A reply for another device, or for another window showing the same device, is
            // ignored.
            if (deviceCode != this.cameraItem.id)
            {
                return;
            }
            MinorAIarmDetailWindow priview = acceptParams[2] as MinorAIarmDetailWindow;
            //如果不是当前窗口的回调 直接退出
            if (priview != this)
            {
                return;
            }
            UIHelper.GetDeviceInfomation(cameraItem, dataModel, this, priview);

        }
        #endregion

        #region CallBackGetMsgDataDetail(获取设备详情数据回调)
        private void CallBackGetMsgDataDetail(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] acceptParams = pArg as object[];
            if (acceptParams == null)
            {
                return;
            }
            // Expected layout is [0] response, [1] list row, [2] sort string built by
            // BuildSortArrStr (not read here), [3] window that sent the request.
            if (acceptParams.Count() != 4)
            {
                return;
            }
            S_GetAlertInfoDetailV3 dataModel = acceptParams[0] as S_GetAlertInfoDetailV3;
            if (dataModel == null)
            {
                return;
            }
            MinorAIarmDetailWindow priview = acceptParams[3] as MinorAIarmDetailWindow;
            //如果不是当前窗口的回调 直接退出
            if (priview != this)
            {
                return;
            }
            // msgType is read before the UI-thread delegate so that delegate uses the row's value
            // at the moment the reply arrived.
            MsgMoveModel curRow = acceptParams[1] as MsgMoveModel;
            int msgType = curRow.MsgType;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", async () =>
            {
                if (dataModel.code == 0)
                {
                    if (dataModel.data != null)
                    {
                        if (dataModel.data.@params != null)
                        {
                            // A new detail window opens only for this message type and only when
                            // the response carries params; no other type opens a window here.
                            if (msgType == (int)EnumMsgType.FACEDETECTFORADULTS)
                            {
                                MinorAIarmDetailWindow win = new MinorAIarmDetailWindow(dataModel.data.@params, dataModel.data.deviceCode, curRow, msgMoveModelList);
                                win.Show();
                            }
                            // Every branch sets IsDetailEnable back to true, so the row's detail
                            // action is enabled again whether the reply succeeded or not.
                            curRow.IsDetailEnable = true;
                        }
                        else
                        {
                            curRow.IsDetailEnable = true;
                        }
                    }
                    else
                    {
                        curRow.IsDetailEnable = true;
                    }
                }
                else
                {
                    // A nonzero code shows the server's message before re-enabling the row.
                    NetDataCommon.ShowNetMsg(dataModel);
                    curRow.IsDetailEnable = true;
                }
            });
        }
        #endregion
        #endregion

        #region 拖拽窗体移动
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove moves the window with the pointer while the left button stays down.
                this.DragMove();
            }
        }
        #endregion

        #region 最小化窗口
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        #endregion

        #region 设置查看按钮点击事件
        /// <summary>
        /// Behaves the same as the title close button.
        /// </summary>
        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsMsgBar)
            {
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);
            }
            this.Close();
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init(AlertInfoDetailParaDto detailkDto, string deviceCode, string deviceName, string date)
        {
            txtAlarmTime.Text = date;
            txtDeviceCode.Text = deviceCode;
            txtDeviceName.Text = deviceName;
            txtSex.Text = detailkDto.sex;
            // A null age leaves the age field empty instead of throwing.
            txtAge.Text = detailkDto.age?.ToString();
            tipDeviceName.Content = deviceName;
            // Only the background and capture URLs are used; each one that is null is skipped, and
            // its image stays as the XAML set it.
            BuildImg(detailkDto.bgImageUrl, detailkDto.catchPatImageUrl, detailkDto.imageUrl);
        }
        private void BuildImg(string bgImageUrl, string catchPatImageUrl, string imageUrl)
        {
            try
            {
                if (bgImageUrl != null)
                {
                    // The download runs on the thread pool; any exception turns into a null
                    // result, so a failed download leaves the image unset.
                    Task<byte[]> taskbgImageUrl = Task.Run(() =>
                    {
                        try
                        {
                            return HttpMgr.GetImageFromResponse(bgImageUrl);
                        }
                        catch
                        {
                            return null;
                        }
                    });
                    // The continuation runs when the download finishes; Result no longer blocks at
                    // that point.
                    taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                    {
                        if (taskbgImageUrl.Result != null)
                        {
                            // The bytes are wrapped in a stream here, and the bitmap is decoded on
                            // the UI thread because Imgbg belongs to that thread.
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(taskbgImageUrl.Result);
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置未成年人告警详情的背景图片", () =>
                            {
                                try
                                {
                                    Imgbg.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                }
                                catch (NotSupportedException ex)
                                {
                                    LogHelper.WriteLog("设置未成年人告警详情的背景图片失败：" + ex.Message, LogType.Error, "");
                                }
                            });
                        }
                    });
                }
                if (catchPatImageUrl != null)
                {
                    Task<byte[]> taskcatchPatImageUrl = Task.Run(() =>
                    {
                        try
                        {
                            return HttpMgr.GetImageFromResponse(catchPatImageUrl);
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
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(taskcatchPatImageUrl.Result);
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置未成年人告警详情的抓拍图片", () =>
                            {
                                try
                                {
                                    ImgcatchPatImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                }
                                catch (NotSupportedException ex)
                                {
                                    LogHelper.WriteLog("设置未成年人告警详情的抓拍图片失败: " + ex.Message, LogType.Error, "");
                                }
                            });
                        }
                    });
                }

            }
            catch (Exception e)
            {
                LogHelper.WriteLog("msgId：" + m_msgId + "获取告警事件详情图片发生异常:" + e.ToString(), LogType.Error, "");
            }
        }
        #endregion

        #region 下一个告警消息
        /// <summary>
        /// Moves to the alert whose Index is one higher. If one exists, it closes this window and
        /// requests that alert's details. Otherwise it shows a last-page tip for three seconds.
        /// </summary>
        private void Next(object obj)
        {
            int index = 0;
            // index takes detailModel.Index whenever the list contains a row with the same msgId;
            // otherwise it stays 0.
            foreach (MsgMoveModel msgMoveModel in msgMoveModelList)
            {
                if (msgMoveModel.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            // Example: Index "7" gives 7, then 8, and the lookup below compares against the string
            // "8".
            index++;
            var model = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            MsgDataSortDto alertInfoPara = new MsgDataSortDto();
            string alertInfoDtoStr = "";
            if (model != null)
            {
                alertInfoPara.createTime = model.createTime;
                alertInfoPara.id = model.msgId;
                alertInfoPara.alertType = model.MsgType.ToString();
                alertInfoPara.deviceCode = model.DeviceCode;
                alertInfoPara.deviceName = model.DeviceName;
                alertInfoPara.alertSource = model.alertSource.ToString();
                alertInfoPara.featureId = model.featureId.ToString();
                alertInfoPara.msg_req_no = model.msgReqNo;
                alertInfoDtoStr = BuildSortArrStr(alertInfoPara);
                // Closing removes this window's listeners before the request below is sent.
                this.Close();
            }
            else
            {
                lastPageTip.Visibility = Visibility.Visible;
                lastPageTipLb.Content = "已是最后一页";
                // The Elapsed handler runs on a pool thread, so hiding the tip is sent to the UI
                // thread.
                var lvTimer = new System.Timers.Timer { Interval = 3000 };
                lvTimer.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("未成年人告警详情当前已是首页", () =>
                    {
                        this.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                lvTimer.Start();
                return;
            }
            Dictionary<string, string> alertInfoDetailPara = new Dictionary<string, string>();
            alertInfoDetailPara.Add("id", model.msgId);
            alertInfoDetailPara.Add("alertType", model.MsgType.ToString());
            // The row, the sort string and this window become reply arguments [1], [2] and [3].
            HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, alertInfoDetailPara, model, alertInfoDtoStr, this);
        }
        /// <summary>
        /// Joins the DTO's values in the fixed key order with commas; a null value becomes an empty
        /// field. With all eight keys present the result has eight fields and seven commas.
        /// </summary>
        private string BuildSortArrStr(MsgDataSortDto alertInfoDto)
        {
            List<string> sortArr = new List<string>();
            List<string> sortKeys = new List<string>() { "id", "alertType", "deviceCode", "deviceName", "createTime", "alertSource", "featureId", "msg_req_no" };
            PropertyValue<MsgDataSortDto> reflection = new PropertyValue<MsgDataSortDto>(alertInfoDto);
            try
            {
                foreach (string item in sortKeys)
                {
                    // Properties are read by name through PropertyValue, so every key must match a
                    // property of MsgDataSortDto.
                    string itemValue = reflection.Get(item) == null ? "" : reflection.Get(item).ToString();
                    sortArr.Add(itemValue);
                }
            }
            catch (Exception e)
            {
                // After an exception the values read so far are still joined and returned.
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + e.Message, LogType.Error, "");
            }
            return string.Join(",", sortArr);
        }
        #endregion

        #region 上一个告警消息
        /// <summary>
        /// Moves to the alert whose Index is one lower, and refuses when the current row is the
        /// first of a page of 20.
        /// </summary>
        private void Pre(object obj)
        {
            int index = 0;
            foreach (MsgMoveModel msgMoveModel in msgMoveModelList)
            {
                if (msgMoveModel.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            // Example: Index 21 gives 21 % 20 == 1, so the first-page tip shows for three seconds
            // and no request is sent; Index 22 goes on to look for row 21.
            if (index % 20 == 1)
            {
                lastPageTip.Visibility = Visibility.Visible;
                lastPageTipLb.Content = "当前已是首页";
                var lvTimer = new System.Timers.Timer { Interval = 3000 };
                lvTimer.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("未成年人告警详情最后一页", () =>
                    {
                        this.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                lvTimer.Start();
                return;
            }
            // If the current row was not found, index is 0, becomes -1, no row matches, and the
            // method returns without doing anything.
            index--;
            var model = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            MsgDataSortDto alertInfoPara = new MsgDataSortDto();
            string alertInfoDtoStr = "";
            if (model != null)
            {
                alertInfoPara.createTime = model.createTime;
                alertInfoPara.id = model.msgId;
                alertInfoPara.alertType = model.MsgType.ToString();
                alertInfoPara.deviceCode = model.DeviceCode;
                alertInfoPara.deviceName = model.DeviceName;
                alertInfoPara.alertSource = model.alertSource.ToString();
                alertInfoPara.featureId = model.featureId.ToString();
                alertInfoPara.msg_req_no = model.msgReqNo;
                alertInfoDtoStr = BuildSortArrStr(alertInfoPara);
                this.Close();
            }
            else
            {
                return;
            }
            Dictionary<string, string> alertInfoDetailPara = new Dictionary<string, string>();
            alertInfoDetailPara.Add("id", model.msgId);
            alertInfoDetailPara.Add("alertType", model.MsgType.ToString());
            HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, alertInfoDetailPara, model, alertInfoDtoStr, this);
        }
        #endregion

        #region 上一个下一个方法

        /// <summary>
        /// The first icon button steps back and the second steps forward.
        /// </summary>
        private void IconButton_Click(object sender, RoutedEventArgs e)
        {
            Pre(sender);
        }
        private void IconButton_Click_1(object sender, RoutedEventArgs e)
        {
            Next(sender);
        }
        #endregion

        /// <summary>
        /// 反馈按钮点击监听事件
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Reports the current alert as a false alarm, using detailModel's msgId.
            Dictionary<string, string> dto = new Dictionary<string, string>();
            dto.Add("id", this.detailModel.msgId);
            // A listener is added on every click, and the callback clears all listeners for this
            // ID when the reply arrives.
            EventMgr.AddListener(S_SubmitErrorAlert._ID, SubmitErrorAlertCallback);
            HttpMgr.SendPost(S_SubmitErrorAlert._ID, S_SubmitErrorAlert._URL, dto);
        }

        private void SubmitErrorAlertCallback(object pArg)
        {
            EventMgr.ClearListener(S_SubmitErrorAlert._ID);
            // A reply on another thread re-enters this method on the UI thread through a
            // synchronous Invoke, then returns.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SubmitErrorAlertCallback(pArg);
                });
                return;
            }
            // A null argument is reported as a network request error.
            if (pArg == null)
            {
                MessageBox_Ext.Show("网络请求错误");
                return;
            }
            S_SubmitErrorAlert dataModel = pArg as S_SubmitErrorAlert;
            // A nonzero code shows the server message; zero confirms that the feedback was
            // recorded.
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }
            MessageBox_Ext.Show("已反馈结果");
        }

        /// <summary>
        ///预览
        /// </summary>
        private void Previewn_Click(object sender, RoutedEventArgs e)
        {
            // Hands the camera node built in the constructor to the preview view and closes this
            // window.
            AlarmMessageMgr.GotoPreView(cameraItem);
            Close();
        }

        /// <summary>
        /// 对讲
        /// </summary>
        private void VoiceIntercom_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 回看
        /// </summary>
        private void Playback_Click(object sender, RoutedEventArgs e)
        {
            // A window opened by msgId has no detailModel, so playback does nothing there.
            if (detailModel == null)
            {
                return;
            }
            AlarmMessageMgr.GotoPlayBack(detailModel, detailModel.MsgTypeName, msgMoveModelList);
            Close();
        }
        #region 告警详情背景图与抓拍图放大功能
        private void Imgbg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContentControl cCtl = sender as ContentControl;
            if (cCtl == null) return;
            // Capturing the mouse keeps move and release events coming even when the pointer
            // leaves the image host.
            cCtl.CaptureMouse();
            mouseDown = true;
            mouseXY = e.GetPosition(cCtl);
        }

        private void Imgbg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContentControl cCtl = sender as ContentControl;
            if (cCtl == null) return;
            cCtl.ReleaseMouseCapture();
            mouseDown = false;
        }

        private void Imgbg_MouseMove(object sender, MouseEventArgs e)
        {
            ContentControl cCtl = sender as ContentControl;
            if (cCtl == null) return;
            if (mouseDown)
            {
                // Dragging pans the image by the distance from mouseXY, and the out argument
                // stores the new position for the next move.
                UIHelper.Domousemove(cCtl, mouseXY, Imgbg, e, out mouseXY);
            }
        }

        private void Imgbg_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ContentControl cCtl = sender as ContentControl;
            if (cCtl == null) return;
            Point pt = e.GetPosition(cCtl);
            // The wheel, the zoom buttons and panning all act on the same Imageview TransformGroup
            // resource.
            TransformGroup transformGroup = Imgbg.FindResource("Imageview") as TransformGroup;
            // A standard wheel notch of 120 gives a factor of 0.12; scrolling down gives a
            // negative factor, which zooms out.
            double zoomfactor = e.Delta * 0.001;
            UIHelper.DowheelZoom(transformGroup, pt, zoomfactor);
        }
        private void ZoomIn_Click(object sender, MouseButtonEventArgs e)
        {
            // The button uses a fixed 0.125 step around the click point, measured in cCtlImg.
            double zoomfactor = 0.125;
            Point pt = e.GetPosition(cCtlImg);
            UIHelper.DowheelZoom(Imgbg.FindResource("Imageview") as TransformGroup, pt, zoomfactor);
        }
        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            double zoomfactor = -0.125;
            // Zoom out has no pointer event arguments, so it centres on mouseXY from the last
            // left-button press or drag.
            UIHelper.DowheelZoom(Imgbg.FindResource("Imageview") as TransformGroup, mouseXY, zoomfactor);
        }
        #endregion
    }

}
