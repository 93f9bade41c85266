/*
 * Shows the details of one face-recognition alarm in a WPF window: the alarm fields, three images,
 * and buttons for feedback, preview and playback. The window can be opened in two ways. With a
 * message id, FaceAIarmDetailWindow_Load posts S_GetAlarmMsgDetail and CallBackGetAlarmMsgDetail
 * fills the view. With an already fetched DTO, the constructor fills the view through Init.
 * Listeners on the shared EventMgr are added in Load and removed in Closing. Every callback
 * filters out replies meant for other windows. Next and Pre look up the neighbouring row in
 * msgMoveModelList by its Index text, close this window and post an S_GetAlertInfoDetailV3 request
 * for that row.
 */
#pragma warning disable CS1591

namespace CyveNo.Views
{
    using IModelDataHandle.NetData;
    using IModelDataHandle.NetData.CloudEyes;
    using IModelDataHandle.NetData.CloudEyes.AlertInfo;
    using IModelDataHandle.NetData.AlroRen;
    using IModelDataHandle.ResponseModel.AlertInfo;
    using DrareTra.Event;
    using DrareTra.Helpers;
    using DrareTra.Net;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Threading.Tasks;
    using CyveNo.Function;
    using CyveNo.ViewModels;
    using CALVOTEC.Views.Controls;
    using CyveNo.Models.DataModel.MsgCenter.MsgMove;

    public partial class FaceAIarmDetailWindow : Window
    {
        #region -- 字段和属性 --

        /// <summary>
        /// 绘制区域缩放倍数
        /// </summary>
        private int zoomfactor = 0;

        /// <summary>
        /// 消息Id
        /// </summary>
        private string m_msgId;
        /// <summary>
        /// Second identifier, sent as "id" next to m_msgId in the S_GetAlarmMsgDetail request. The
        /// message-id constructor sets it; the DTO constructor leaves it null.
        /// </summary>
        private string m_id;

        /// <summary>
        /// Rows shared with the caller's message list. Next and Pre search it by Index, and the
        /// same collection is handed to any new detail window and to playback.
        /// </summary>
        private ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();

        /// <summary>
        /// 当前列表的详情
        /// </summary>
        private MsgMoveModel detailModel;

        /// <summary>
        /// Camera descriptor filled by the DTO constructor. Its id must match the source id in the
        /// device-state reply, and Previewn_Click passes it on to open the preview.
        /// </summary>
        CameraItemVM cameraItem = new CameraItemVM();

        /// <summary>
        /// 消息栏通知的详情
        /// </summary>
        private bool _IsMsgBar;

        /// <summary>
        /// 背景图片是否按下鼠标
        /// </summary>
        private bool mouseDown;

        /// <summary>
        /// 鼠标按下时的位置
        /// </summary>
        private Point mouseXY;

        /// <summary>
        /// When true, closing through Close_Click or DoneBtn_Click raises NotifyMsgDeleteChange
        /// with detailModel. The DTO constructor copies this value from the row.
        /// </summary>
        public bool IsMsgBar
        {
            get { return _IsMsgBar; }
            set { _IsMsgBar = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FaceAIarmDetailWindow" /> class.
        /// </summary>
        /// <param name="msgId">消息Id</param>
        public FaceAIarmDetailWindow(string msgId, string id)
        {
            // This constructor only stores the ids. The request for the alarm is sent later, in
            // FaceAIarmDetailWindow_Load.
            this.InitializeComponent();
            this.m_msgId = msgId;
            this.m_id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FaceAIarmDetailWindow" /> class.
        /// </summary>
        /// <param name="detailDto">告警详情</param>
        public FaceAIarmDetailWindow(AlertInfoDetailParaDto detailDto, string deviceCode, MsgMoveModel m_detailModel, ObservableCollection<MsgMoveModel> objList)
        {
            // Nothing here sets m_msgId or m_id, so Load registers only the device-state listener
            // on this path.
            InitializeComponent();
            msgMoveModelList = objList;
            IsMsgBar = m_detailModel.IsMsgBar;
            detailModel = m_detailModel;
            // CallBackDeviceInfo compares this id with the source id carried back in the reply
            // context, so it must equal the deviceCode that is put in that context below.
            cameraItem.id = deviceCode;
            cameraItem.DisplayName = m_detailModel.DeviceName;
            cameraItem.TreeNodeType = 3;
            cameraItem.videoIsDisable = 1;

            // Requests the device state. The context array {deviceCode, this} comes back in the
            // callback, which checks both entries; the listener itself is only added in Load,
            // after this post has been sent.
            var paramsDict = new Dictionary<string, string>();
            paramsDict.Add("deviceCodeList", detailModel.DeviceCode);
            paramsDict.Add("infoType", "1,2,3,5,11,16");
            HttpMgr.SendPost(S_GatherStateInfo._ID, S_GatherStateInfo._URL, paramsDict, new object[] { deviceCode, this });

            // Fills the fields straight from the DTO. The time comes from the row's DateTime text
            // as it is, and is not parsed.
            Init(detailDto, deviceCode, m_detailModel.DeviceName, m_detailModel.DateTime);
            // If the row has no type name, the title from the markup is kept.
            this.MsgTitle.Content = m_detailModel.MsgTypeName ?? this.MsgTitle.Content;
        }

        /// <summary>
        /// 消息详情窗口载入时
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">参数</param>
        private void FaceAIarmDetailWindow_Load(object sender, RoutedEventArgs e)
        {
            // Only the message-id constructor sets either id, so this request path runs just for
            // that kind of window.
            if ((!string.IsNullOrEmpty(this.m_msgId)) ||( !string.IsNullOrEmpty(this.m_id)))
            {
                EventMgr.AddListener(S_GetAlarmMsgDetail._ID, this.CallBackGetAlarmMsgDetail);
                EventMgr.AddListener(S_GetAlertInfoDetailV3._ID, this.CallBackGetMsgDataDetail);
                var paramsDict = new Dictionary<string, string>();
                paramsDict.Add("msgId", this.m_msgId);
                paramsDict.Add("id", this.m_id);
                HttpMgr.SendPost(S_GetAlarmMsgDetail._ID, S_GetAlarmMsgDetail._URL, paramsDict);
            }

            // Registered on both paths. The DTO path needs it to receive the reply to the post
            // sent in its constructor.
            EventMgr.AddListener(S_GatherStateInfo._ID, this.CallBackDeviceInfo);
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Tells the message bar to drop the shown message before the window closes.
            // DoneBtn_Click does the same.
            if (this.IsMsgBar)
            {
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMsgDeleteChange, this.detailModel);
            }
            this.Close();
        }

        /// <summary>
        /// 消息详情窗口关闭时
        /// </summary>
        private void FaceAIarmDetailWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Undoes the three registrations made in Load, so a closed window no longer receives
            // replies. Adding the same handler more than once is not guarded here.
            EventMgr.RemoveListener(S_GetAlarmMsgDetail._ID, this.CallBackGetAlarmMsgDetail);
            EventMgr.RemoveListener(S_GetAlertInfoDetailV3._ID, this.CallBackGetMsgDataDetail);
            EventMgr.RemoveListener(S_GatherStateInfo._ID, this.CallBackDeviceInfo);
        }

        #region -- 回调函数 --

        /// <summary>
        /// 设备信息的回调
        /// </summary>
        /// <param name="pArg">参数</param>
        private void CallBackDeviceInfo(object pArg)
        {
            // The reply is expected as a 3-element array: state DTO, source id, requesting window.
            // Any other shape is ignored.
            if (pArg == null)
            {
                return;
            }
            var pArr = pArg as object[];
            if (pArr == null)
            {
                return;
            }
            if (pArr.Count() != 3)
            {
                return;
            }

            var gatherInfoDto = pArr[0] as S_GatherStateInfo;

            var callBackSourceId = pArr[1] as string;
            // Every open detail window receives this event. Comparing the device id and the window
            // instance keeps each window to its own reply.
            if (callBackSourceId != this.cameraItem.id)
            {
                return;
            }

            var requester = pArr[2] as FaceAIarmDetailWindow;
            if (requester != this)
            {
                return;
            }
            // UIHelper applies the gathered state to cameraItem for this window.
            UIHelper.GetDeviceInfomation(this.cameraItem, gatherInfoDto, this, pArr[2]);
        }

        /// <summary>
        /// 获取消息详情
        /// </summary>
        /// <param name="pArg">返回的消息内容</param>
        private void CallBackGetMsgDataDetail(object pArg)
        {
            // Reads index 0 as the detail response, 1 as the row and 3 as the requesting window.
            // Index 2 is not used here. Arrays of any other length are ignored.
            if (pArg == null)
            {
                return;
            }
            var pArr = pArg as object[];
            if (pArr == null)
            {
                return;
            }
            if (pArr.Count() != 4)
            {
                return;
            }
            var newDataModel = pArr[0] as S_GetAlertInfoDetailV3;
            if (newDataModel == null)
            {
                return;
            }

            var requester = pArr[3] as FaceAIarmDetailWindow;
            if (requester != this)
            {
                return;
            }

            var curRow = pArr[1] as MsgMoveModel;
            // The type is read here, before the asynchronous UI work starts, so the lambda uses
            // the value from when the reply arrived.
            int msgType = curRow.MsgType;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", async () =>
            {
                // On a server error the message is shown and the row's detail action is enabled
                // again. No window opens.
                if (newDataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(newDataModel);
                    curRow.IsDetailEnable = true;
                    return;
                }

                AlertInfoDetailDto dataDto = newDataModel.data;
                if (dataDto != null && dataDto.@params != null)
                {
                    AlertInfoDetailParaDto detail = dataDto.@params;
                    // Only face and eyeFace alarms open a face window; other types just re-enable
                    // the row. The new window gets the same shared list, so it can keep paging.
                    if (msgType == (int)MsgType.face || msgType == (int)MsgType.eyeFace)
                    {
                        FaceAIarmDetailWindow faceWindow = new FaceAIarmDetailWindow(detail, dataDto.deviceCode, curRow, msgMoveModelList);
                        faceWindow.Show();
                    }
                }
                curRow.IsDetailEnable = true;
            });
        }

        #endregion

        /// <summary>
        /// Dragging with the left button held moves the whole window.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same as Close_Click: a window opened from the message bar reports the message as
            // handled before it closes.
            if (this.IsMsgBar)
            {
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMsgDeleteChange, this.detailModel);
            }
            this.Close();
        }

        /// <summary>
        /// 获取消息基本详情
        /// </summary>
        /// <param name="pArg">返回的消息内容</param>
        private void CallBackGetAlarmMsgDetail(object pArg)
        {
            // Reply to the request posted in Load. Unlike the other callbacks, it carries no
            // context, so it is not filtered per window.
            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as S_GetAlarmMsgDetail;
            if (dataModel.code == 0 && dataModel.msgId != null)
            {
                // The callback may run off the UI thread, so all control updates go through the
                // dispatcher.
                this.Dispatcher.Invoke(() =>
                {
                    this.txtSimilarity.Text = dataModel.similarity + "%";
                    // The server time is parsed by DateTimeHelper and shown as, for example,
                    // 2023-01-05 08:30:00. Init, by contrast, shows the row's text unchanged.
                    this.txtAlarmTime.Text = DateTimeHelper.ConvertStringToDateTime(dataModel.time).ToString("yyyy-MM-dd HH:mm:ss");
                    this.txtDeviceCode.Text = dataModel.deviceCode;
                    this.txtDeviceName.Text = dataModel.deviceName;
                    this.txtRemark.Text = dataModel.remark;
                    this.txtUserName.Text = dataModel.userName;
                    this.tipDeviceName.Content = dataModel.deviceName;
                    // faceType arrives as a string here ("1" or "2") but as a number in Init. Any
                    // other value leaves the type label as set in the markup.
                    if (dataModel.faceType == "1")
                    {
                        this.txtFaceType.Text = "黑名单人员告警";
                    }
                    else if (dataModel.faceType == "2")
                    {
                        // A stranger has no library match, so the library face, similarity, user
                        // name and remark are hidden, and grid rows 2 and 3 collapse to zero
                        // height.
                        this.txtFaceType.Text = "陌生人员告警";
                        this.bdFaceImg.Visibility = Visibility.Collapsed;
                        this.txtSimilarityTitle.Visibility = Visibility.Collapsed;
                        this.txtSimilarity.Visibility = Visibility.Collapsed;
                        this.txtUserNameTitle.Visibility = Visibility.Collapsed;
                        this.txtUserNameTitle.Visibility = Visibility.Collapsed;
                        this.txtRemarkTitle.Visibility = Visibility.Collapsed;
                        this.txtRemark.Visibility = Visibility.Collapsed;
                        this.gdRow2.Height = new GridLength(0);
                        this.gdRow3.Height = new GridLength(0);
                    }
                });
                // Called outside the dispatcher block. BuildImg starts the downloads on worker
                // threads and marshals only the final image assignment.
                this.BuildImg(dataModel.bgImageUrl, dataModel.catchPatImageUrl, dataModel.imageUrl);
            }
            else
            {
                // A failed or empty reply shows the server message, then closes the window on the
                // UI thread.
                NetDataCommon.ShowNetMsg(dataModel);
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                });
            }
        }

        /// <summary>
        /// Mirrors the success branch of CallBackGetAlarmMsgDetail, but takes its values from an
        /// already fetched DTO. It runs on the constructor's thread, with no dispatcher hop.
        /// </summary>
        private void Init(AlertInfoDetailParaDto detailkDto, string deviceCode, string deviceName, string date)
        {
            this.txtSimilarity.Text = detailkDto.similarity + "%";
            this.txtAlarmTime.Text = date;
            this.txtDeviceCode.Text = deviceCode;
            this.txtDeviceName.Text = deviceName;
            this.txtRemark.Text = detailkDto.remark;
            this.txtUserName.Text = detailkDto.userName;
            this.tipDeviceName.Content = deviceName;
            if (detailkDto.faceType == 1)
            {
                this.txtFaceType.Text = "黑名单人员告警";
            }
            else if (detailkDto.faceType == 2)
            {
                this.txtFaceType.Text = "陌生人员告警";
                this.bdFaceImg.Visibility = Visibility.Collapsed;
                this.txtSimilarityTitle.Visibility = Visibility.Collapsed;
                this.txtSimilarity.Visibility = Visibility.Collapsed;
                this.txtUserNameTitle.Visibility = Visibility.Collapsed;
                this.txtUserNameTitle.Visibility = Visibility.Collapsed;
                this.txtRemarkTitle.Visibility = Visibility.Collapsed;
                this.txtRemark.Visibility = Visibility.Collapsed;
                this.gdRow2.Height = new GridLength(0);
                this.gdRow3.Height = new GridLength(0);
            }
            this.BuildImg(detailkDto.bgImageUrl, detailkDto.catchPatImageUrl, detailkDto.imageUrl);
        }

        /// <summary>
        /// Loads the background, capture and library-face images independently. A null URL skips
        /// that image. Download errors inside a task return null, so that image stays empty and the
        /// others still load. Bytes that WPF cannot decode raise NotSupportedException, which is
        /// logged. The outer catch logs only exceptions raised while the tasks are being set up.
        /// </summary>
        private void BuildImg(string bgImageUrl, string catchPatImageUrl, string imageUrl)
        {
            try
            {
                if (bgImageUrl != null)
                {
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

                    // The continuation runs once the download has finished, so reading Result here
                    // does not block.
                    taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                    {
                        if (taskbgImageUrl.Result != null)
                        {
                            // The downloaded bytes are wrapped in a stream for BitmapFrame.Create,
                            // and the image source is set through AsyncExecuteAppUIInvoke.
                            MemoryStream ms = new MemoryStream(taskbgImageUrl.Result);

                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置人脸告警详情的背景图片", () =>
                            {
                                try
                                {
                                    this.Imgbg.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                }
                                catch (NotSupportedException ex)
                                {
                                    LogHelper.WriteLog("设置人脸告警详情的背景图片失败：" + ex.Message, DrareTra.Helpers.LogType.Error);
                                }
                            });
                        }
                    });
                }

                // Same pattern for the capture image shown in ImgcatchPatImage.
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
                            MemoryStream ms = new MemoryStream(taskcatchPatImageUrl.Result);

                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置人脸告警详情的抓拍图片", () =>
                            {
                                try
                                {
                                    this.ImgcatchPatImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                }
                                catch (NotSupportedException ex)
                                {
                                    LogHelper.WriteLog("设置人脸告警详情的抓拍图片失败: " + ex.Message, DrareTra.Helpers.LogType.Error);
                                }
                            });
                        }
                    });
                }

                // Same pattern for the library face image in ImgAIFace. For strangers this image
                // is already hidden in the layout.
                if (imageUrl != null)
                {
                    Task<byte[]> taskimageUrl = Task.Run(() =>
                    {
                        try
                        {
                            return HttpMgr.GetImageFromResponse(imageUrl);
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

                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置人脸告警详情的人脸库图片", () =>
                            {
                                try
                                {
                                    this.ImgAIFace.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                }
                                catch (NotSupportedException ex)
                                {
                                    LogHelper.WriteLog("设置人脸告警详情的人脸库图片失败：" + ex.Message, DrareTra.Helpers.LogType.Error);
                                }
                            });
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("msgId：" + m_msgId + "获取告警事件详情图片发生异常:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
        }

        //下一页
        private void Next(object obj)
        {
            // If the current msgId is found in the list, its Index text becomes the start value.
            // Otherwise index stays 0, and the next row looked up is "1". Example: Index "7" leads
            // to a lookup of "8".
            int index = 0;
            foreach (var model in msgMoveModelList)
            {
                if (model.msgId == this.detailModel.msgId)
                {
                    index = Convert.ToInt32(this.detailModel.Index);
                }
            }
            index++;
            // Index is compared as text, so rows must hold plain decimal numbers without padding.
            MsgMoveModel nextMoveModel = msgMoveModelList.Where(p => p.Index == index.ToString()).FirstOrDefault();
            MsgDataSortDto alertInfoDtonext = new MsgDataSortDto();
            string array = "";
            // The row's fields are copied into a MsgDataSortDto, so BuildSortArrStr can write them
            // out as one comma-joined key, which travels with the request.
            if (nextMoveModel != null)
            {
                alertInfoDtonext.createTime = nextMoveModel.createTime;
                alertInfoDtonext.id = nextMoveModel.msgId;
                alertInfoDtonext.alertType = nextMoveModel.MsgType.ToString();
                alertInfoDtonext.deviceCode = nextMoveModel.DeviceCode;
                alertInfoDtonext.deviceName = nextMoveModel.DeviceName;
                alertInfoDtonext.alertSource = nextMoveModel.alertSource.ToString();
                alertInfoDtonext.featureId = nextMoveModel.featureId.ToString();
                alertInfoDtonext.msg_req_no = nextMoveModel.msgReqNo;
                array = this.BuildSortArrStr(alertInfoDtonext);
                // The window is closed before the post. The message list's reply listener
                // (MsgDataGridBaseVM) opens a fresh FaceAIarmDetailWindow for the new row.
                Close();
            }
            else
            {
                // With no next row, a tip is shown and the window stays open.
                this.lastPageTip.Visibility = Visibility.Visible;
                this.lastPageTipLb.Content = "已是最后一页";
                // System.Timers.Timer fires on a worker thread, so hiding the tip goes through
                // AsyncExecuteAppUIInvoke. AutoReset is left on, so Elapsed repeats every 3 s and
                // collapses the tip again each time.
                Timer timer = new Timer { Interval = 3000 };
                timer.Elapsed += (ss, ee) =>
                 {
                     AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情当前已是首页", () =>
                     {
                         this.lastPageTip.Visibility = Visibility.Collapsed;
                     });
                 };
                timer.Start();
                return;
            }

            // Posted after Close. The context {row, sort string, this} is what the reply listener
            // receives to open the next window.
            var paramsDict = new Dictionary<string, string>();
            paramsDict.Add("id", nextMoveModel.msgId);
            paramsDict.Add("alertType", nextMoveModel.MsgType.ToString());
            HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, paramsDict, new object[] { nextMoveModel, array, this });
        }

        /// <summary>
        /// Writes eight properties in a fixed order, read through PropertyValue; a null becomes an
        /// empty field. Example: id "a", alertType "3" and the rest null give "a,3,,,,,,". If a
        /// read throws, the fields gathered so far are joined and returned.
        /// </summary>
        private string BuildSortArrStr(MsgDataSortDto alertInfoDto)
        {
            List<string> sortList = new List<string>();
            List<string> sortKeys = new List<string> { "id", "alertType", "deviceCode", "deviceName", "createTime", "alertSource", "featureId", "msg_req_no" };
            PropertyValue<MsgDataSortDto> propValue = new PropertyValue<MsgDataSortDto>(alertInfoDto);
            try
            {
                foreach (string key in sortKeys)
                {
                    string val = propValue.Get(key) == null ? "" : propValue.Get(key).ToString();
                    sortList.Add(val);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + ex.Message, LogType.Error);
            }

            return string.Join(",", sortList);
        }
        /// <summary>
        /// Mirror of Next, moving one step back. It blocks at the start of each 20-row page instead
        /// of at the end of the list.
        /// </summary>
        private void Pre(object obj)
        {
            int index = 0;
            foreach (var model in msgMoveModelList)
            {
                if (model.msgId == this.detailModel.msgId)
                {
                    index = Convert.ToInt32(this.detailModel.Index);
                }
            }
            // Indexes 1, 21, 41 and so on give a remainder of 1 and count as the top of a page.
            // Example: "21" shows the tip, "5" moves to "4". A row missing from the list gives
            // index 0, then -1; no row matches, and the method returns without a tip.
            if (index % 20 == 1)
            {
                this.lastPageTip.Visibility = Visibility.Visible;
                this.lastPageTipLb.Content = "当前已是首页";
                Timer timer = new Timer { Interval = 3000 };
                timer.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情最后一页", () =>
                    {
                        this.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                timer.Start();
                return;
            }

            index--;
            MsgMoveModel nextMoveModel = msgMoveModelList.Where(p => p.Index == index.ToString()).FirstOrDefault();

            MsgDataSortDto alertInfoDtonext = new MsgDataSortDto();
            string array = "";
            if (nextMoveModel != null)
            {
                alertInfoDtonext.createTime = nextMoveModel.createTime;
                alertInfoDtonext.id = nextMoveModel.msgId;
                alertInfoDtonext.alertType = nextMoveModel.MsgType.ToString();
                alertInfoDtonext.deviceCode = nextMoveModel.DeviceCode;
                alertInfoDtonext.deviceName = nextMoveModel.DeviceName;
                alertInfoDtonext.alertSource = nextMoveModel.alertSource.ToString();
                alertInfoDtonext.featureId = nextMoveModel.featureId.ToString();
                alertInfoDtonext.msg_req_no = nextMoveModel.msgReqNo;
                array = this.BuildSortArrStr(alertInfoDtonext);
                // As in Next, the window closes before the request for the previous row is posted.
                Close();
            }
            else
            {
                return;
            }
            var paramsDict = new Dictionary<string, string>();
            paramsDict.Add("id", nextMoveModel.msgId);
            paramsDict.Add("alertType", nextMoveModel.MsgType.ToString());
            HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, paramsDict, new object[] { nextMoveModel, array, this });
        }

        /// <summary>
        /// Previous-page button.
        /// </summary>
        private void IconButton_Click(object sender, RoutedEventArgs e)
        {
            this.Pre(sender);
        }

        /// <summary>
        /// Next-page button.
        /// </summary>
        private void IconButton_Click_1(object sender, RoutedEventArgs e)
        {
            this.Next(sender);
        }

        /// <summary>
        /// Sends feedback that this alarm is a false positive. It uses the row's msgId when there
        /// is a row and m_msgId otherwise. The listener is added on each click; the callback
        /// removes it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var paramsDict = new Dictionary<string, string>();
            paramsDict.Add("id", this.detailModel != null ? this.detailModel.msgId : this.m_msgId);
            EventMgr.AddListener(S_SubmitErrorAlert._ID, this.SubmitErrorAlertCallback);
            HttpMgr.SendPost(S_SubmitErrorAlert._ID, S_SubmitErrorAlert._URL, paramsDict);
        }

        /// <summary>
        ///获得误报反馈的反馈
        /// </summary>
        /// <param name="pArg"></param>
        private void SubmitErrorAlertCallback(object pArg)
        {
            // The listener for this reply is cleared first, so a new click registers a fresh one.
            // When the method re-enters on the UI thread, this clear runs a second time.
            EventMgr.ClearListener(S_SubmitErrorAlert._ID);

            // Off the UI thread, the method calls itself again through the dispatcher, so the
            // message boxes below open on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.SubmitErrorAlertCallback(pArg);
                });
                return;
            }

            // A null argument is reported as a network request error.
            if (pArg == null)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("网络请求错误");
                return;
            }

            S_SubmitErrorAlert dataModel = pArg as S_SubmitErrorAlert;

            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }

            CyveNo.ViewModels.MessageBox_Ext.Show("已反馈结果");
        }

        /// <summary>
        /// Opens live preview for cameraItem, then closes the detail window.
        /// </summary>
        private void Previewn_Click(object sender, RoutedEventArgs e)
        {
            AlarmMessageMgr.GotoPreView(cameraItem);
            this.Close();
        }

        private void VoiceIntercom_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Playback needs the row. Only the DTO constructor sets detailModel, so windows opened by
        /// message id do nothing here.
        /// </summary>
        private void Playback_Click(object sender, RoutedEventArgs e)
        {
            if (this.detailModel == null)
            {
                return;
            }
            AlarmMessageMgr.GotoPlayBack(this.detailModel, this.detailModel.MsgTypeName, msgMoveModelList);
            this.Close();
        }
        //下载图片
        private void iBtnImagDownload_Click(object sender, RoutedEventArgs e)
        {
            // Only the background image (Imgbg) is saved; the capture and library images are not.
            ImageFileManager.DownLoadMsgImage(this.Imgbg.Source);
        }
        /// <summary>
        /// Captures the mouse so that move and release events still reach the control while the
        /// pointer is outside it. The press point is stored as the start of the pan.
        /// </summary>
        private void Imgbg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContentControl ctlOut = sender as ContentControl;
            if (ctlOut == null)
                return;
            ctlOut.CaptureMouse();
            mouseDown = true;
            mouseXY = e.GetPosition(ctlOut);
        }

        private void Imgbg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContentControl ctlOut = sender as ContentControl;
            if (ctlOut == null)
                return;
            // Ends the pan started on button down and releases the capture.
            ctlOut.ReleaseMouseCapture();
            mouseDown = false;

        }

        private void Imgbg_MouseMove(object sender, MouseEventArgs e)
        {
            ContentControl ctlOut = sender as ContentControl;
            if (ctlOut == null)
                return;
            if (mouseDown)
            {
                // Domousemove pans the image and writes the new pointer position back to mouseXY,
                // so the next move is measured from it.
                UIHelper.Domousemove(ctlOut, mouseXY, Imgbg, e, out mouseXY);
            }
        }

        private void Imgbg_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ContentControl ctlOut = sender as ContentControl;
            if (ctlOut == null)
                return;
            Point mPosition = e.GetPosition(ctlOut);
            TransformGroup Tgroup = Imgbg.FindResource("Imageview") as TransformGroup;
            // Wheel steps are scaled by 0.001. A usual notch of 120 gives a zoom step of 0.12, and
            // the step is negative when scrolling down.
            double delta = e.Delta * 0.001;
            UIHelper.DowheelZoom(Tgroup, mPosition, delta);
        }

        /// <summary>
        /// Zooms in by a fixed 0.125 around the click point, measured relative to cCtlImg.
        /// </summary>
        private void ZoomIn_Click(object sender, MouseButtonEventArgs e)
        {
            double delta = 0.125;
            Point point = e.GetPosition(this.cCtlImg);
            TransformGroup Tgroup = Imgbg.FindResource("Imageview") as TransformGroup;
            UIHelper.DowheelZoom(Tgroup, point, delta);

        }

        /// <summary>
        /// Zooms out by 0.125 around mouseXY, the last press or pan position, since a routed click
        /// has no pointer position.
        /// </summary>
        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            double delta = -0.125;
            TransformGroup Tgroup = Imgbg.FindResource("Imageview") as TransformGroup;
            UIHelper.DowheelZoom(Tgroup, mouseXY, delta);

        }
    }

}
#pragma warning restore CS1591
