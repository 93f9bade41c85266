/*
 * Plays the cloud-stored recording for one regional-intrusion alert in its own window and lets the
 * user step to neighbouring alerts in the list it was opened from. The constructor keeps the
 * window, alert row and shared list, wires the commands and builds a 30-second one-shot load
 * timer. The load command puts a player control into the window, registers reply listeners and
 * posts a device-state request and an ability request. The device-state reply triggers a
 * permission query, a group-path request and QueryVideo; the alert-detail reply then supplies the
 * file URL and length, starts playback and starts the timer. Player state and position callbacks
 * drive the UI flags through SetPlayUI and move the slider and time text, and PlaySuccess stops
 * the timer before it can close the window. Listeners are shared across windows, so each reply
 * handler first checks the sender or device code carried back in its arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using CyveNo.ViewModels;
using System.Windows;
using CALVOTEC.Views.Controls;
using System.Windows.Input;
using CyveNo.Views;
using CyveNo.Function;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using IModelDataHandle;
using System.Windows.Interop;
using System.Timers;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Views.MoreAppPage.RegionalInvasion;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AlertInfo;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.Contracts;
using DrareTra.Enums;
using CyveNo.Event;
using CyveNo.Sdk;
using DrareTra;
using System.Configuration;
using System.Globalization;
using TELNERIO.VLC;
using TELNERIO.VLCPlayerForm.VlcPlayers;
using TELNERIO.VLCPlayerForm;

namespace CyveNo.VM
{
    /// <summary>
    /// 区域入侵视频播放ViewModel
    /// </summary>
    public class RegionVideoVM : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// Alert row this window shows; the constructor replaces this instance, and its msgId,
        /// Index, DeviceCode, MsgType and createTime feed the requests and navigation below.
        /// </summary>
        MsgMoveModel detailModel = new MsgMoveModel();

        //私有变量
        private CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer> m_fastPlayerCtrl;
        /// <summary>
        /// One-shot 30-second load timeout, armed only after PlayUrl in CallBackGetMsgDataDetail;
        /// PlaySuccess disables and disposes it, otherwise Timer_Elapsed warns and closes the
        /// window.
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        /// Last playback position in whole seconds as reported by the player's
        /// SecondPositionChanged callback; PlayUrl resets it to 0.
        /// </summary>
        private long m_currentSeconds; // 当前秒数
        /// <summary>
        /// Recording length in seconds, taken from the cloud file name by GetDuation, or from the
        /// player when still below 1 after Play. The slider runs 0..100, so each step is
        /// m_totalSeconds / 100 seconds.
        /// </summary>
        private long m_totalSeconds;  // 总秒数

        //公共变量
        public DateTime DtSeekTime;  // 解码器设置时间位置
        /// <summary>
        /// Set by DragStarted and cleared by Seek or by the zero-length branch of
        /// SetDragCompletedToPlay; while set, position callbacks are ignored so the player does not
        /// pull the thumb away from the user.
        /// </summary>
        public bool m_IsDraggingVideoSilder;  // 视频播放器时间进度是否改变

        /// <summary>
        /// Owning window; its named elements (grPlayer, lastPageTip, the background and tool bar
        /// parts) are read and resized here, and several paths close it.
        /// </summary>
        Views.RegionVideoWindow m_VideoWin;
        /// <summary>
        /// Device item handed to preview navigation; the constructor sets id and name,
        /// CallBackDeviceInfo fills the rest through UIHelper, and CallBaceQryDevicePer sets
        /// cloudStatus.
        /// </summary>
        CyveNo.ViewModels.CameraItemVM cameraItem = new CyveNo.ViewModels.CameraItemVM();

        //是否开启超清播放，该参数全局生效，所有页面使用此参数进行播放统一管控
        private bool _useFP;

        private string _deviceName;
        private string _deviceCode;

        /// <summary>
        /// Cloud file URL from the latest alert-detail reply; played by PlayUrl and written to logs
        /// only through RetEncrptMsg.
        /// </summary>
        string currentUrl = String.Empty;
        // 用于标识播放是否自然结束
        private bool _hadCompleted = true; // 是否播放完成

        /// <summary>
        /// Backing value for DevicePath, the group chain built in OnDeviceFullPath.
        /// </summary>
        private string _devicePath = "";

        /// <summary>
        /// Starts true, but the load command immediately applies the None state, which sets it to
        /// false.
        /// </summary>
        private bool _playing = true;
        private string _cloudStartTime;
        private string _cloudEndTime;
        private bool _isEnabledToolsBar;
        /// <summary>
        /// Slider position on a 0..100 scale, not seconds.
        /// </summary>
        private int _VideoValue;
        private bool _videoValueEnabled = true;
        private bool _canBePlayBtnControl = true; // 播放按钮是否可以控制视频播放或暂停
        private bool _canBePlayAgainBtnControl = true; // 重新播放按钮是否可以控制
        private bool _isPauseEnable; // 暂停按钮是否启用
        private bool _isShowWeakNet; // 是否显示弱网
        private bool _isShowBackground = true; // 是否显示默认加载背景图片
        private bool _isLoading; // 是否正在加载
        private bool _isPlayAgainVisible; // 是否显示重新播放按钮
        private string _titleStr; // 标题
        private string _MsgTypeName = "";
        private string _CreateDateTime = "";
        private bool _videoWait; // 是否显示请等待
        private string _errorMsg; // 视频加载错误显示的信息

        /// <summary>
        /// Copied from the alert row; when true, closing the window raises NotifyMsgDeleteChange
        /// for that row.
        /// </summary>
        private bool _IsMsgBar = false; // 是否在消息中心显示弹窗
        /// <summary>
        /// List shared with the caller; Pre and Next find neighbours by each row's Index string and
        /// pass the list on to whichever window opens next.
        /// </summary>
        ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();

        #endregion

        #region 属性

        /// <summary>
        /// Group path shown for the device; set to null when the path reply has no groups or yields
        /// an empty string.
        /// </summary>
        public string DevicePath
        {
            get { return _devicePath; }
            set
            {
                _devicePath = value;
                this.OnPropertyChanged(() => this.DevicePath);
            }
        }

        /// <summary>
        /// Set to true by Init before the player control is created.
        /// </summary>
        public bool UseFP
        {
            get { return _useFP; }
            set
            {
                _useFP = value;
                this.OnPropertyChanged(() => this.UseFP);
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                this.OnPropertyChanged(() => this.DeviceName);
            }
        }

        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                this.OnPropertyChanged(() => this.DeviceCode);
            }
        }

        /// <summary>
        /// Elapsed time text in mm:ss; PositionChangedCallBack only updates progress while this and
        /// CloudEndTime are non-blank.
        /// </summary>
        public string CloudStartTime
        {
            get { return _cloudStartTime; }
            set
            {
                _cloudStartTime = value;
                this.OnPropertyChanged(() => this.CloudStartTime);
            }
        }

        /// <summary>
        /// Total length text in mm:ss, set by SetVideoUIInfo from m_totalSeconds.
        /// </summary>
        public string CloudEndTime
        {
            get { return _cloudEndTime; }
            set
            {
                _cloudEndTime = value;
                this.OnPropertyChanged(() => this.CloudEndTime);
            }
        }

        public bool Playing
        {
            get { return _playing; }
            set
            {
                _playing = value;
                this.OnPropertyChanged(() => this.Playing);
            }
        }

        public bool IsEnabledToolsBar
        {
            get { return _isEnabledToolsBar; }
            set
            {
                _isEnabledToolsBar = value;
                this.OnPropertyChanged(() => this.IsEnabledToolsBar);
            }
        }

        /// <summary>
        /// Bound slider value; position callbacks compute it as a percentage of m_totalSeconds, and
        /// PlayEnd forces it to 100.
        /// </summary>
        public int VideoValue
        {
            get { return _VideoValue; }
            set
            {
                _VideoValue = value;
                this.OnPropertyChanged(() => this.VideoValue);
            }
        }

        public bool VideoValueEnabled
        {
            get { return _videoValueEnabled; }
            set
            {
                _videoValueEnabled = value;
                this.OnPropertyChanged(() => this.VideoValueEnabled);
            }
        }

        public bool CanBePlayBtnControl
        {
            get { return _canBePlayBtnControl; }
            set
            {
                _canBePlayBtnControl = value;
                this.OnPropertyChanged(() => this.CanBePlayBtnControl);
            }
        }

        public bool CanBePlayAgainBtnControl
        {
            get { return _canBePlayAgainBtnControl; }
            set
            {
                _canBePlayAgainBtnControl = value;
                this.OnPropertyChanged(() => this.CanBePlayAgainBtnControl);
            }
        }

        public bool IsPauseEnable
        {
            get { return _isPauseEnable; }
            set
            {
                _isPauseEnable = value;
                this.OnPropertyChanged(() => this.IsPauseEnable);
            }
        }

        public bool IsShowWeakNet
        {
            get { return _isShowWeakNet; }
            set
            {
                _isShowWeakNet = value;
                this.OnPropertyChanged(() => this.IsShowWeakNet);
            }
        }

        public bool IsShowBackground
        {
            get { return _isShowBackground; }
            set
            {
                _isShowBackground = value;
                this.OnPropertyChanged(() => this.IsShowBackground);
            }
        }

        /// <summary>
        /// Exposes the _isLoading field; the Loading state turns it on and every other state turns
        /// it off.
        /// </summary>
        public bool IsShowLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                this.OnPropertyChanged(() => this.IsShowLoading);
            }
        }

        public bool IsPlayAgainVisible
        {
            get { return _isPlayAgainVisible; }
            set
            {
                _isPlayAgainVisible = value;
                this.OnPropertyChanged(() => this.IsPlayAgainVisible);
            }
        }

        public string TitleStr
        {
            get { return _titleStr; }
            set
            {
                _titleStr = value;
                this.OnPropertyChanged(() => this.TitleStr);
            }
        }

        public bool VideoWait
        {
            get { return _videoWait; }
            set
            {
                _videoWait = value;
                this.OnPropertyChanged(() => this.VideoWait);
            }
        }

        /// <summary>
        /// Message from the alert-detail reply, shown with the VideoWait state when no file can be
        /// viewed yet.
        /// </summary>
        public string ErrorMsg
        {
            get { return _errorMsg; }
            set
            {
                _errorMsg = value;
                this.OnPropertyChanged(() => this.ErrorMsg);
            }
        }

        public string MsgTypeName
        {
            get { return _MsgTypeName; }
            set
            {
                _MsgTypeName = value;
                this.OnPropertyChanged(() => this.MsgTypeName);
            }
        }

        public string CreateDateTime
        {
            get { return _CreateDateTime; }
            set
            {
                _CreateDateTime = value;
                this.OnPropertyChanged(() => this.CreateDateTime);
            }
        }

        /// <summary>
        /// Copied from the alert row by both constructors; read on close.
        /// </summary>
        public bool IsMsgBar
        {
            get { return _IsMsgBar; }
            set { 
                _IsMsgBar = value;
                this.OnPropertyChanged(() => this.IsMsgBar);
            }
        }
        #endregion

        #region 命令

        /// <summary>
        /// All commands are assigned in the constructors; the four-argument constructor leaves
        /// PreCommand, NextCommand and FeedbackCommand unassigned.
        /// </summary>
        public CommandBase VideoWinLoadCmd { get; set; }
        public CommandBase VideoWinClosedCmd { get; set; }
        public CommandBase Window_DeactivatedCmd { get; set; }

        public CommandBase VideoPauseCommand { get; set; }

        public CommandBase VideoPlayAgainCommand { get; set; }

        public CommandBase VideoLookCommand { get; set; }

        public CommandBase FullScreen_MouseLeftButtonUpCommand { get; set; }

        public CommandBase VoiceIntercomCommand { get; set; }

        public CommandBase PlaybackCommand { get; set; }

        public CommandBase PreviewCommand { get; set; }

        public CommandBase RefreshCmd { get; set; }

        public CommandBase PreCommand { get; set; } // 上一条
        public CommandBase NextCommand { get; set; } // 下一条

        public CommandBase FeedbackCommand { get; set; } // 反馈

        /// <summary>
        /// Runs when the window loads: resets the UI, builds the player, then registers every reply
        /// listener before posting the requests, so no reply can arrive unheard. The video itself
        /// is not requested here; CallBackDeviceInfo calls QueryVideo once the device-state reply
        /// comes back.
        /// </summary>
        private void VideoWinLoadExcute(object obj)
        {
            SetPlayUI((int)PlayCtrlState.None);
            Init();
            //注册事件
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_QryDevicePer._ID, CallBaceQryDevicePer);

            //获取通道能力集
            Dictionary<string, string> Params = new Dictionary<string, string>();
            // Only this window's device code is sent in the list parameter.
            Params.Add("deviceCodeList", detailModel.DeviceCode);
            // The info-type list is sent as a fixed string.
            Params.Add("infoType", "1,2,3,5,11,16");
            // The trailing array comes back to CallBackDeviceInfo as param[1] and param[2], after
            // the response in param[0], and is used there to drop replies meant for other windows.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._URL, Params, new object[] { DeviceCode, this });

            Params = new Dictionary<string, string>();
            Params.Add("deviceCode", DeviceCode);
            // Same sender array, checked by OnDeviceAbility against this device code and this
            // instance.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._URL, Params, new object[] { DeviceCode, this });
        }

        /// <summary>
        /// Handles the permission reply posted from CallBackDeviceInfo with new object[] { this };
        /// the reply is expected as [response, sender]. It sets cameraItem.cloudStatus, which
        /// CallBackGetMsgDataDetail reads when the detail reply has no file URL.
        /// </summary>
        private void CallBaceQryDevicePer(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] param = pArg as object[];
            if (param.Count() != 2)
            {
                return;
            }

            IModelDataHandle.NetData.CloudEyes.S_QryDevicePer pResult = param[0] as IModelDataHandle.NetData.CloudEyes.S_QryDevicePer;
            RegionVideoVM p_curShow = param[1] as RegionVideoVM;
            // Other open windows receive the same reply; only the instance that sent the request
            // goes on.
            if (p_curShow != this)
            {
                return;
            }
            if (pResult.data == null)
            {
                return;
            }
            // A non-zero code is shown to the user through the shared message helper, with the
            // whole argument array.
            if (pResult.code != 0)
            {
                ViewModels.NetDataCommon.ShowNetMsg(pArg);
                return;
            }
            // cloudStatus is true only for the two exact strings "1" and "-1"; any other value,
            // including null, gives false.
            cameraItem.cloudStatus = ("1" == pResult.data.backSeePer) || ("-1" == pResult.data.backSeePer);
        }

        /// <summary>
        /// Reports the current alert by its msgId. The listener is added on every click and removed
        /// in the callback; no sender object is attached, so the callback acts on any reply for
        /// this request id.
        /// </summary>
        private void Feedback(object obj) {

            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("id", detailModel.msgId);
            EventMgr.AddListener(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID, SubmitErrorAlertCallback);
            HttpMgr.SendPost(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID, IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._URL, Params);
        }

        /// <summary>
        /// ClearListener drops every listener for this id, not only this one, and it runs before
        /// the thread check so the re-entered call clears again harmlessly.
        /// </summary>
        private void SubmitErrorAlertCallback(object pArg)
        {
            EventMgr.ClearListener(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID);
            // Replies may come on a worker thread; the method re-invokes itself synchronously on
            // the UI thread so the message boxes below run there.
            if (!App.Current.Dispatcher.CheckAccess())
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    SubmitErrorAlertCallback(pArg);
                });
                return;
            }

            // A null argument is treated as a failed request.
            if (pArg == null)
            {
                ViewModels.MessageBox_Ext.Show("网络请求错误");
                return;
            }

            IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert Result = pArg as IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert;
            // Any non-zero code goes to the shared network message display; only code 0 shows the
            // confirmation.
            if (Result.code != 0)
            {
                ViewModels.NetDataCommon.ShowNetMsg(Result);
                return;
            }

            ViewModels.MessageBox_Ext.Show("已反馈结果");

        }


        /// <summary>
        /// Flips the pause flag for the button state and then calls the player's Pause on every
        /// click, whichever way the flag went.
        /// </summary>
        private void VideoPauseExcute(object obj)
        {
            try
            {
                IsPauseEnable = !IsPauseEnable;
                LogHelper.WriteLog(string.Format("设置区域入侵视频是否暂停：{0}", IsPauseEnable));
                Pause();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置区域入侵视频暂停播放发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// Undoes the load command: raises the delete notice for message-bar rows, removes the five
        /// listeners added on load, releases the player, then stops and disposes the timer. Any
        /// exception is logged instead of propagating out of the close.
        /// </summary>
        private void VideoWinClosedExcute(object obj)
        {
            try
            {
                if(IsMsgBar)
                    EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel, false);
                //注销事件
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_QryDevicePer._ID, CallBaceQryDevicePer);
                // Releases the player control before the timer is torn down.
                Dispose();
                // The timer may already be disposed by PlaySuccess or Timer_Elapsed; detaching the
                // handler again is harmless because removing an absent delegate does nothing.
                if (timer != null)
                {
                    timer.Enabled = false;
                    timer.Elapsed -= Timer_Elapsed;
                    timer.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("关闭区域入侵窗口发生异常：" + ex.ToString(), LogType.Error);
            }
        }

        //窗口失去焦点后取消置顶
        private void RalleRel_Deactivated(object sender)
        {
            m_VideoWin.Topmost = false;
        }

        /// <summary>
        /// Replays by fetching a fresh alert detail rather than reusing the old URL. _hadCompleted
        /// starts true and is set again by PlayEnd or by a position callback that reaches the end;
        /// clearing it here makes a second click before then only log and return.
        /// </summary>
        private void VideoPlayAgainExcute(object obj)
        {
            if (!InternetHelper.Status)
            {
                ViewModels.MessageBox_Ext.Show("无法连接网络！");
                return;
            }
            if (_hadCompleted)
            {
                _hadCompleted = false;
                SetVideoUIToReadyPlay(currentUrl);
            }
            else
            {
                LogHelper.WriteLog(string.Format("区域入侵重新播放对象为空或连点按钮：{0}！", _hadCompleted), LogType.Debug);
            }
        }

        /// <summary>
        /// Reissues the detail query without the network check or the _hadCompleted gate used by
        /// Play again.
        /// </summary>
        private void RefreshExcute(object obj)
        {
            QueryVideo();
        }

        /// <summary>
        /// Opens the playback page for this alert with its type name and the shared list, then
        /// closes this window.
        /// </summary>
        private void Playback(object obj)
        {
            AlarmMessageMgr.GotoPlayBack(detailModel, detailModel.MsgTypeName, msgMoveModelList);
            m_VideoWin.Close();
        }

        // 对讲
        private void VoiceIntercom(object obj)
        {
        }

        /// <summary>
        /// Navigates using cameraItem, whose fields come from the constructor and the device-state
        /// reply, then closes this window.
        /// </summary>
        private void Preview(object obj) {
            AlarmMessageMgr.GotoPreView(cameraItem);
            m_VideoWin.Close();
        }

        private void VideoFullScreen(object obj)
        {
        }

        // 获取下一条消息
        private void Next(object obj) {

            // index becomes the current row's Index when the current msgId is found in the list,
            // otherwise stays 0; Next then looks for the row whose Index string is one higher.
            // Example: current Index "7" looks for "8"; if the current row is not in the list, it
            // looks for "1".
            int index = 0;
            foreach (MsgMoveModel m in msgMoveModelList) {
                if(m.msgId == detailModel.msgId) {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            ++index;
            var cur = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            MsgDataSortDto msgInfo = new MsgDataSortDto();
            string sortArrStr = "";
            // A found row is turned into the sort string and this window is closed before the
            // snapshot request, so the next window replaces this one.
            if(cur != null) {
                msgInfo.createTime = cur.createTime;
                msgInfo.id = cur.msgId;
                msgInfo.alertType = cur.MsgType.ToString();
                msgInfo.deviceCode = cur.DeviceCode;
                msgInfo.deviceName = cur.DeviceName;
                msgInfo.alertSource = cur.alertSource.ToString();
                msgInfo.featureId = cur.featureId.ToString();
                msgInfo.msg_req_no = cur.msgReqNo;
                sortArrStr = BuildSortArrStr(msgInfo);
                m_VideoWin.Close();
            }
            else {
                m_VideoWin.lastPageTip.Visibility = Visibility.Visible;
                m_VideoWin.lastPageTipLb.Content = "已是最后一页";
                // System.Timers.Timer raises Elapsed on a worker thread, so hiding the tip is
                // posted back to the UI thread.
                Timer hideTipTimer = new System.Timers.Timer() { Interval = 3000 };
                hideTipTimer.Elapsed += ((object ss, ElapsedEventArgs ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情当前已是首页", () =>
                    {
                        m_VideoWin.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                });
                hideTipTimer.Start();
                return;
            }
            // Closing this window removed its listener, so it is added again for the reply.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("id", cur.msgId);
            // The sender array becomes param[1..3] of CallBackGetRegionalInvasionSnapImg, which
            // opens the window for that row.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._URL, Params, new object[] { cur, sortArrStr, this });
        }



        /// <summary>
        /// Opens the follow-up window for a row chosen by Pre or Next. The listener is removed as
        /// soon as this instance is confirmed as the sender, even when the reply has no data, so a
        /// lost or empty reply ends listening. The window type depends on the result code and on
        /// whether a snapshot image URL came back.
        /// </summary>
        public void CallBackGetRegionalInvasionSnapImg(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] param = pArg as object[];
            // Expected layout: [0] response, [1] the row sent with the request, [2] its sort
            // string, [3] the view model that sent it. Replies reach every open window, so only
            // the sender handles its own and then stops listening.
            if (param.Count() < 4 || param[3] != this)
            {
                return;
            }
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);

            IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4 dataModel = param[0] as IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4;
            MsgMoveModel curRow = param[1] as MsgMoveModel;
            string sortArrStr = param[2] as string;

            // An empty data block returns without opening anything and without re-enabling the
            // row.
            if (dataModel.data == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区域入侵获取图片", () =>
            {
                // Failure codes open the picture window when a snapshot URL exists and otherwise
                // tell the user the device has no cloud storage plan; success codes open the
                // picture window when a snapshot URL exists and otherwise a new RegionVideoWindow
                // for the row; any other code goes to the shared network message display.
                switch (dataModel.code)
                {
                    case (int)SNAPSHOT_RESULT_CODE.REALTIME_SNAPSHOT_FAIL:
                    case (int)SNAPSHOT_RESULT_CODE.REPLAY_NOT_EXIST_SNAPSHOT_FAIL:
                        if (String.IsNullOrEmpty(dataModel.data.catchPatImageUrl))
                        {
                            CyveNo.ViewModels.MessageBox_Ext.Show("设备尚未开通绑定云存套餐，无法查看对应时间点的视频", "无法查看回放视频", MessageBox_ExtButton.JmmpToGuide);
                        }
                        else
                        {
                            // 因为返回了告警抓拍图，所以转抓拍图对应的图片播放器播放
                            VideoCapturePictureWindow m_Win = new VideoCapturePictureWindow(curRow, sortArrStr, dataModel.code, dataModel, msgMoveModelList);
                            m_Win.Show();
                        }
                        break;
                    case (int)SNAPSHOT_RESULT_CODE.REALTIME_SNAPSHOT_SUCCESS:
                    case (int)SNAPSHOT_RESULT_CODE.REPLAY_NOT_EXIST_SNAPSHOT_SUCCESS:
                    case (int)SNAPSHOT_RESULT_CODE.REPLAY_EXIST_SNAPSHOT_SUCCESS:
                        // 判断是否抓拍图存在，查看抓拍图
                        if (String.IsNullOrEmpty(dataModel.data.catchPatImageUrl))
                        {
                            RegionVideoWindow m_Win = new RegionVideoWindow(curRow, "区域入侵", msgMoveModelList);
                            m_Win.Show();
                        }
                        else
                        {
                            // 因为返回了告警抓拍图，所以转抓拍图对应的图片播放器播放
                            VideoCapturePictureWindow m_Win = new VideoCapturePictureWindow(curRow, sortArrStr, dataModel.code, dataModel, msgMoveModelList);
                            m_Win.Show();
                        }
                        break;
                    default:
                        ViewModels.NetDataCommon.ShowNetMsg(dataModel);
                        break;
                }

                // Runs after any of the branches, including the default one.
                curRow.IsDetailEnable = true;
            });
            return;

        }

        /// <summary>
        /// Builds a comma-joined string of eight fields read by name from the DTO, in the fixed
        /// order of lstMsgKey. Nulls become empty strings, so the result always has one slot per
        /// field read. Example: id "a1", alertType "3" and the rest empty give "a1,3,,,,,,". If
        /// reading a field throws, the error is logged and only the fields read so far are joined.
        /// </summary>
        private string BuildSortArrStr(IModelDataHandle.ResponseModel.AlertInfo.MsgDataSortDto alertInfoDto)
        {
            List<string> lstMsg = new List<string>();
            List<string> lstMsgKey = new List<string> { "id", "alertType", "deviceCode", "deviceName", "createTime", "alertSource", "featureId", "msg_req_no" };
            var propertyValue = new PropertyValue<IModelDataHandle.ResponseModel.AlertInfo.MsgDataSortDto>(alertInfoDto);

            try
            {
                foreach (string field in lstMsgKey)
                {
                    // Get is called twice for each field: once for the null test and once for the
                    // value.
                    string fieldValue = propertyValue.Get(field) == null ? "" : propertyValue.Get(field).ToString();
                    lstMsg.Add(fieldValue);
                }
            }
            catch (Exception err)
            {
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + err.Message, LogType.Error);
            }
            return string.Join(",", lstMsg);
        }

        // 获取上一条消息
        private void Pre(object obj) {
            // Same lookup as Next: the current row's Index, or 0 when the current msgId is not in
            // the list.
            int index = 0;
            foreach (MsgMoveModel m in msgMoveModelList) {
                if (m.msgId == detailModel.msgId ) {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            // Index values 1, 21, 41 and so on leave a remainder of 1, treated as the first item
            // of a 20-row page, so the tip is shown instead of moving back. Example: Index 21
            // stops here; Index 22 goes on to look for "21".
            if(index % 20 == 1) {
                m_VideoWin.lastPageTip.Visibility = Visibility.Visible;
                m_VideoWin.lastPageTipLb.Content = "当前已是首页";
                Timer hideTipTimer = new System.Timers.Timer() { Interval = 3000 };
                hideTipTimer.Elapsed += ((object ss, ElapsedEventArgs ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情最后一页", () =>
                    {
                        m_VideoWin.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                });
                hideTipTimer.Start();
                return;
            }           
                
            // An index of 0 from a missing row becomes -1 here, finds nothing and returns silently
            // below.
            --index;
            var cur = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            MsgDataSortDto msgInfo = new MsgDataSortDto();
            string sortArrStr = "";
            if (cur != null) {
                msgInfo.createTime = cur.createTime;
                msgInfo.id = cur.msgId;
                msgInfo.alertType = cur.MsgType.ToString();
                msgInfo.deviceCode = cur.DeviceCode;
                msgInfo.deviceName = cur.DeviceName;
                msgInfo.alertSource = cur.alertSource.ToString();
                msgInfo.featureId = cur.featureId.ToString();
                msgInfo.msg_req_no = cur.msgReqNo;
                sortArrStr = BuildSortArrStr(msgInfo);
                m_VideoWin.Close();
            }
            else {
                return;
            }
            
            // Closing this window removed its listener, so it is added again for the reply.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("id", cur.msgId);
            // Same request and sender layout as in Next, handled by
            // CallBackGetRegionalInvasionSnapImg.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._URL, Params, new object[] { cur, sortArrStr, this });
        }

        #endregion

        /// <summary>
        /// Constructor used with the shared message list. It only prepares state: times read
        /// "00:00", the window, row and list are kept, every command is wired, device fields are
        /// copied from the row and the timeout timer is built but left off. Playback starts later
        /// from the load command.
        /// </summary>
        public RegionVideoVM(RegionVideoWindow videoWindow, MsgMoveModel m_detailModel, string title, ObservableCollection<MsgMoveModel> objList)
        {
            CloudStartTime = CloudEndTime = "00:00";
            m_VideoWin = videoWindow;
            detailModel = m_detailModel;

            IsMsgBar = m_detailModel.IsMsgBar;

            msgMoveModelList = objList;
            VideoWinLoadCmd = new CommandBase(VideoWinLoadExcute, null);
            VideoWinClosedCmd = new CommandBase(VideoWinClosedExcute, null);
            VideoPauseCommand = new CommandBase(VideoPauseExcute, null);
            VideoPlayAgainCommand = new CommandBase(VideoPlayAgainExcute, null);
            RefreshCmd = new CommandBase(RefreshExcute, null);
            PlaybackCommand = new CommandBase(Playback, null);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom, null);
            PreviewCommand = new CommandBase(Preview, null);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
            FullScreen_MouseLeftButtonUpCommand = new CommandBase(VideoFullScreen, null);
            PreCommand = new CommandBase(Pre, null);
            NextCommand = new CommandBase(Next, null);
            FeedbackCommand = new CommandBase(Feedback, null);

            DeviceCode = detailModel.DeviceCode;
            DeviceName = detailModel.DeviceName;
            MsgTypeName = detailModel.MsgTypeName;
            CreateDateTime = detailModel.createTime;

            // cameraItem gets the device code as id, the device name and two fixed numeric
            // settings used by the preview page.
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = 3;
            cameraItem.videoIsDisable = 1;
            // A null or empty title keeps TitleStr unset.
            if (!String.IsNullOrEmpty(title))
            {
                TitleStr = title;
            }

            // 30 000 ms with AutoReset false, so Elapsed fires at most once after each enable.
            timer = new System.Timers.Timer(30*1000);
            timer.Elapsed += Timer_Elapsed;
            timer.AutoReset = false;
            timer.Enabled = false;

        }
        /// <summary>
        /// Runs on a worker thread when playback has not reached PlaySuccess within 30 seconds of
        /// being armed. It detaches and disposes the timer, then posts the window close to the UI
        /// thread; closing runs the close command, which tears the timer down again.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ViewModels.MessageBox_Ext.Show("当前视频源存在问题，无法渲染画面！");
            timer.Elapsed -= Timer_Elapsed;
            timer.Dispose();
            //关闭窗口
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭区域入侵窗口", () =>
            {
                this.m_VideoWin.Close();
            });
        }



        // 视频播放器时间进度值变化
        public void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Updates only the elapsed-time text while dragging; the player is moved on drag
            // completion. Example: total 90 s gives 0.9 s per step, so value 50 shows "00:45".
            // With a zero total the step is 0 and the text is left alone.
            if (m_IsDraggingVideoSilder)
            {
                double singleSilderVaule = this.m_totalSeconds / 100.0;
                long currentSECS = Convert.ToInt64(e.NewValue * singleSilderVaule);
                if (singleSilderVaule != 0)
                {
                    CloudStartTime = ConvertLongToTimeStr(currentSECS);
                }
            }
        }

        // 视频播放器时间进度值开始拖间
        public void videoSilder_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Suspends position updates until the drag ends in Seek or in the zero-length reset.
            m_IsDraggingVideoSilder = true;
        }

        // 视频播放器时间进度值完成拖动
        public void videoSilder_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Events from any sender other than a Slider are ignored.
            Slider curSlider = sender as Slider;
            if (curSlider != null)
            {
                SetDragCompletedToPlay(curSlider);
            }
        }

        //  时间进度条点击事件,点击视频进度条播放
        public void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Converts the click's x position to a slider value and then to seconds. Example:
            // ActualWidth 400, click at x 100, range 0..100 gives 25; with a 120 s recording that
            // is 25 × 1.2 = 30 s.
            Slider curSlider = sender as Slider;
            double sliderClickValue = e.GetPosition(curSlider).X / curSlider.ActualWidth * (curSlider.Maximum - curSlider.Minimum);
            double singleSilderVaule = this.m_totalSeconds / 100.0;
            long currentSECS = Convert.ToInt64(sliderClickValue * singleSilderVaule);
            Seek(currentSECS);
        }

        // 拖动时间进度后，播放视频定位
        private void SetDragCompletedToPlay(Slider slider)
        {
            // Maps the released slider value to seconds, e.g. value 40 on a 150 s recording is 40
            // × 1.5 = 60 s, "01:00".
            double singleSilderVaule = this.m_totalSeconds / 100.0;
            long currentSECS = Convert.ToInt64(slider.Value * singleSilderVaule);
            if (this.m_totalSeconds != 0)
            {
                CloudStartTime = ConvertLongToTimeStr(currentSECS);
                Seek(currentSECS);
            }
            else
            {
                CloudStartTime = "";
                slider.Value = 0;
                this.m_IsDraggingVideoSilder = false;
            }
        }

        // 时间进度时间格式转换
        private string ConvertLongToTimeStr(long seconds)
        {
            // Formats seconds as zero-padded minutes and seconds without splitting out hours, so
            // 3725 becomes "62:05" and 65 becomes "01:05".
            try
            {
                long minuteNum = seconds / 60; // 分数
                long secondNum = seconds % 60; // 秒数
                return (minuteNum < 10 ? "0" + minuteNum : minuteNum.ToString()) + ":" + (secondNum < 10 ? "0" + secondNum : secondNum.ToString());

            }
            catch
            {
                return "00:00";
            }
        }

        //取得两个数的最大公约数
        private int GetMaxGys(int widthNum, int heightNum)
        {
            // Euclid's algorithm on the remainder. Example: 1920 and 1080 go through remainders
            // 840, 240, 120 and 0, returning 120. A zero second argument throws
            // DivideByZeroException at the first modulo.
            int remainder = 1;
            while ((remainder = (widthNum % heightNum)) != 0)
            {
                widthNum = heightNum;
                heightNum = remainder;
            }
            return heightNum;
        }

        // 验证网络
        private void CheckNetWork()
        {
            // Only shows a message; the return ends this helper, not its caller, so the caller
            // keeps going.
            if (!InternetHelper.Status)
            {
                ViewModels.MessageBox_Ext.Show("无法连接网络！");
                return;
            }
        }

        // 展示并提示视频播放失败
        private void ShowPlayErrorTip()
        {
            ViewModels.MessageBox_Ext.Show("视频无法播放，请重试！");
        }

        // 更新页面为播放器播放需要的状态
        private void SetPlayUI(int uiType)
        {
            // Posts the flag changes to the UI thread, so callers on any thread can use it. The
            // int is matched against PlayCtrlState values and an unmatched value changes nothing.
            // Each state sets only some flags and the rest keep their previous values; for
            // example, None leaves CanBePlayBtnControl as it was. LoadVoideoFail is also used for
            // a normal end because it is the state that shows Play again.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置区域入侵播放页面的UI页面交互", () =>
            {
                switch (uiType)
                {
                    case (int)PlayCtrlState.None:
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = true;
                        IsEnabledToolsBar = false;
                        IsPlayAgainVisible = false;
                        VideoWait = false;
                        break;
                    case (int)PlayCtrlState.Loading:
                        VideoWait = false;
                        Playing = false;
                        IsShowLoading = true;
                        IsShowBackground = false;
                        IsEnabledToolsBar = true;
                        CanBePlayBtnControl = false;
                        VideoValueEnabled = false;
                        CanBePlayAgainBtnControl = true;
                        IsPlayAgainVisible = false;
                        break;
                    case (int)PlayCtrlState.Play:
                        VideoWait = false;
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = true;
                        IsEnabledToolsBar = true;
                        VideoValueEnabled = true;
                        // The Play state clears IsPauseEnable, while the PlayAgain state leaves it
                        // unchanged.
                        this.IsPauseEnable = false;
                        this.IsPlayAgainVisible = false;
                        break;
                    case (int)PlayCtrlState.Multiplaying:
                        VideoWait = false;
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        IsEnabledToolsBar = false;
                        IsPlayAgainVisible = false;
                        break;
                    case (int)PlayCtrlState.LoadVoideoFail:
                        VideoWait = false;
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = true;
                        IsEnabledToolsBar = true;
                        CanBePlayBtnControl = false;
                        VideoValueEnabled = false;
                        CanBePlayAgainBtnControl = true;
                        IsPlayAgainVisible = true;
                        break;
                    case (int)PlayCtrlState.PlayAgain:
                        VideoWait = false;
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = true;
                        IsEnabledToolsBar = true;
                        VideoValueEnabled = true;
                        IsPlayAgainVisible = false;
                        break;
                    case (int)PlayCtrlState.VideoWait:
                        VideoWait = true;
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = false;
                        IsEnabledToolsBar = false;
                        VideoValueEnabled = false;
                        IsPlayAgainVisible = false;
                        break;
                    default:
                        break;
                }
            });
        }

        // 初始化FastPlayer播放器
        private void Init()
        {
            // Builds the player control at the size of the window's grPlayer and subscribes to
            // player 0's state and business callbacks before it is added to the tree. UpdateLayout
            // makes the new control measured and arranged before the first Play call; the
            // child-count check afterwards only logs.
            UseFP = true;
            m_fastPlayerCtrl = new CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer>();
            m_fastPlayerCtrl.GetPlayerFormCtl(0).PlayerStateChanged += PlayerStateChangedHandle;
            m_fastPlayerCtrl.GetPlayerFormCtl(0).BusinessCallback += BusinessCallBack;
            m_fastPlayerCtrl.Name = "fastPlayerCtrl";
            m_fastPlayerCtrl.Width = m_VideoWin.grPlayer.Width;
            m_fastPlayerCtrl.Height = m_VideoWin.grPlayer.Height;
            m_fastPlayerCtrl.Visibility = Visibility.Visible;
            m_fastPlayerCtrl.SwitchMode(FastPlayerSwitchModeEnum.Preview);
            m_VideoWin.grPlayer.Children.Add(m_fastPlayerCtrl);
            // 强制刷新界面
            m_VideoWin.grPlayer.UpdateLayout();
            if (m_VideoWin.grPlayer.Children.Count == 0)
            {
                LogHelper.WriteLog("m_fastPlayerCtrl控件没有正确添加显示", LogType.Debug);
            }
        }

        // 播放URL
        private void PlayUrl(string playUrl)
        {
            // Prepares and starts playback of the cloud file. Without a player it only logs. Tags
            // are reset first so values from an earlier play do not carry over. For devices whose
            // source is the GBD type it also needs the media SDK to be initialised and a free slot
            // under the ukey play limit; either failure returns before Play and before the time
            // text is reset.
            if (m_fastPlayerCtrl == null)
            {
                LogHelper.WriteLog("m_fastPlayerCtrl对象为空");
                return;
            }
            if (IsShowWeakNet)
            {
                IsShowWeakNet = false;
            }

            try
            {
                m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Key", "");
                m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Iv", "");
                m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Start", 0);
                // 如果是国标则加上相关参数
                if (cameraItem.deviceSource == (int)DeviceTypeEnum.GBD)
                {
                    if (!MediaSdkHelper.GetInstance().MsgCheckMediaSdkInit())
                    {
                        return;
                    }
                    if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
                    {
                        ViewModels.MessageBox_Ext.Show($"当前Ukey最多支持{Media35114Mgr.m_UkeyMaxPlayCount}路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放", "Ukey提示");
                        return;
                    }

                    // The 35114 tags carry the security level from the ukey auth reply, the device
                    // code as both device and channel id, and the ukey token.
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/security_level", Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/device_id", this.DeviceCode });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/channel_id", this.DeviceCode });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/token", Media35114Mgr.m_UkeyToken });

                    // 根据告警时间和视频时长配置回放视频的开始时间和结束时间
                    DateTime vdoStartTime = DateTime.Parse(CreateDateTime);
                    DateTime vdoEndTime = vdoStartTime.AddSeconds(m_totalSeconds);
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/video_start_time", vdoStartTime.ToString("yyyy-MM-ddTHH:mm:ss") });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/video_end_time", vdoEndTime.ToString("yyyy-MM-ddTHH:mm:ss") });
                }

                // Starts player 0 in playback mode; an exception here is only logged.
                m_fastPlayerCtrl.GetPlayer(0).Play(playUrl, PlayType.Playback, true, 1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }

            // When the file name gave no length, the player's duration in milliseconds is used,
            // e.g. 45 500 becomes 45.
            if (m_totalSeconds < 1)
            {
                m_totalSeconds = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
            }
            m_currentSeconds = 0;
            SetVideoUIInfo();
        }

        // 视频回调过程中设置播放视频完成的UI
        private void SetVideoUIInfo() {
            // Resets the slider and the time texts for a new play. Example: current 0 and total 45
            // give "00:00" and "00:45".
            VideoValue = 0;
            this.IsPauseEnable = false;
            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
            CloudEndTime = ConvertLongToTimeStr(m_totalSeconds);
        }

        // 播放器暂停
        private void Pause()
        {
            if (this.m_fastPlayerCtrl != null)
            {
                // Pause is called on player 0 every time; this private helper is not an
                // IDisposable-style guard.
                this.m_fastPlayerCtrl.GetPlayer(0).Pause();
            }

        }

        // 停止播放器并释放资源
        private void Dispose()
        {
            if (this.m_fastPlayerCtrl != null)
            {
                // Releases the player control; the field keeps its reference afterwards.
                this.m_fastPlayerCtrl.Release();
            }

        }

        // 根据时间位置定位播放视频
        private void Seek(long totalseconds)
        {
            // The player takes milliseconds, so 45 s becomes 45 000. Clearing the drag flag lets
            // position callbacks resume.
            m_fastPlayerCtrl.GetPlayer(0).setVideoTime(totalseconds * 1000);
            this.m_IsDraggingVideoSilder = false;
        }

        private void QueryVideo()
        {
            // Shows the loading state, then asks for the alert detail by msgId and alert type. A
            // listener is added on each call and removed by CallBackGetMsgDataDetail only when a
            // reply for this instance arrives; [this] returns as param[1].
            SetPlayUI((int)PlayCtrlState.Loading);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("id", this.detailModel.msgId);
            Params.Add("alertType", this.detailModel.MsgType.ToString());
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, Params, new object[] { this });


        }
        // 处理播放逻辑
        private void SetVideoUIToReadyPlay(string playUrl)
        {
            // The given URL is only logged in masked form; playback restarts from a fresh detail
            // query, not from this URL.
            LogHelper.WriteLog("区域入侵播放地址:" + LogHelper.RetEncrptMsg(playUrl));
            QueryVideo();
        }

        // 视频开始播放
        private void M_MediaPlayer_Playing(object sender, EventArgs e)
        {
            // Only writes the event to the console and the debug log.
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Playing");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Playing", LogType.Debug);
        }

        // 视频开始操作
        private void M_MediaPlayer_Opening(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Opening");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Opening", LogType.Debug);
        }

        // 视频播放器停止回调(视频播放器停止播放时调用，并不一定代表整个视频播放结束)
        private void M_MediaPlayer_Stopped(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Stopped");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Stopped", LogType.Debug);
        }

        // 视频播放器停止回调(播放器停止播放时调用，并不一定代表整个视频播放结束)
        private void M_MediaPlayer_Corked(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Corked");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Corked", LogType.Debug);
        }

        // 视频播放回调
        private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Uncorked");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Uncorked", LogType.Debug);
        }

        // 发生错误回调
        private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            // Switches to the failed state, which shows Play again, and tells the user.
            SetPlayUI((int)PlayCtrlState.LoadVoideoFail);
            ViewModels.MessageBox_Ext.Show("视频播放失败，请稍后再试");
        }

        // 播放视频结束回调
        private void M_MediaPlayer_EndReached(object sender, EventArgs e)
        {
            // Uses the failed state so Play again becomes available after the end.
            SetPlayUI((int)PlayCtrlState.LoadVoideoFail);
            Console.WriteLine("区域入侵视频播放结束：EndReached playFinished");
        }

        #region 视频回调
        /// <summary>
        /// Maps player state changes to UI changes on the UI thread. PlayEnd and the position-based
        /// end both set _hadCompleted, which re-enables Play again. Parse and play errors close the
        /// window after the messages. PlaySuccess tears down the load timer so Timer_Elapsed cannot
        /// close a window that is playing. HostDisConnectPlayError shows the weak-network tip,
        /// which the next PlayUrl or a completed position update clears.
        /// </summary>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            //回调处理函数
            Console.WriteLine($"PlayerStateChangedHandle--{playerStateType}");
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新播放器状态", () =>
            {
                switch (playerStateType)
                {
                    case PlayerStateTypeEnum.PlayEnd:
                        {
                            // End of file: failed-state UI for Play again, elapsed text set to the
                            // total and the slider to 100.
                            SetPlayUI((int)PlayCtrlState.LoadVoideoFail);
                            CloudStartTime = CloudEndTime;
                            VideoValue = 100;
                            _hadCompleted = true;
                            LogHelper.WriteLog(this.TitleStr + "当前" + this.DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(this.currentUrl) + "结束：" + PlayerStateTypeEnum.PlayEnd.ToString(), LogType.Preview_RealTimePlay);
                        }
                        break;
                    // Reset UI for a fresh player; pause is enabled and the elapsed text returns
                    // to "00:00".
                    case PlayerStateTypeEnum.Init:
                        {
                            // 初始化播放ui
                            SetPlayUI((int)PlayCtrlState.None);
                            this.VideoValue = 0;
                            this.IsPauseEnable = true;
                            this.CloudStartTime = "00:00";
                        }
                        break;
                    case PlayerStateTypeEnum.RequestError:
                        {
                            LogHelper.WriteLog(this.TitleStr + "当前" + this.DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(this.currentUrl) + "出错：" + PlayerStateTypeEnum.RequestError.ToString(), LogType.Preview_RealTimePlay);
                            //播放状态的请求过程，发送请求出错或无响应
                        }
                        break;
                    case PlayerStateTypeEnum.MediaParsing:
                        {
                        }
                        break;
                    case PlayerStateTypeEnum.MediaParseError:
                    case PlayerStateTypeEnum.PlayError:
                        {
                            // CheckNetWork only adds a message when offline, so the user may see
                            // two messages before the window closes.
                            SetPlayUI((int)PlayCtrlState.LoadVoideoFail);
                            CheckNetWork();
                            ShowPlayErrorTip();
                            LogHelper.WriteLog(this.TitleStr + "当前" + this.DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(this.currentUrl) + "出错：" + PlayerStateTypeEnum.PlayError.ToString(), LogType.Preview_RealTimePlay);
                            this.m_VideoWin.Close();
                            //播放状态下的播放过程出错，错误窗需要该状态下隐藏
                        }
                        break;
                    case PlayerStateTypeEnum.StopError:
                        {
                            LogHelper.WriteLog(this.TitleStr + "当前" + this.DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(this.currentUrl) + "状态：" + playerStateType.ToString(), LogType.Preview_RealTimePlay);
                        }
                        break;
                    case PlayerStateTypeEnum.MediaParsed:
                        {
                            LogHelper.WriteLog(this.TitleStr + "当前" + this.DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(this.currentUrl) + "状态：" + playerStateType.ToString(), LogType.Preview_RealTimePlay);
                        }
                        break;
                    case PlayerStateTypeEnum.Play:
                        {
                            SetPlayUI((int)PlayCtrlState.Play);
                            LogHelper.WriteLog(this.TitleStr + "当前" + this.DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(this.currentUrl) + "状态：" + playerStateType.ToString(), LogType.Preview_RealTimePlay);
                        }
                        break;
                    case PlayerStateTypeEnum.PlaySuccess:
                        {
                            SetPlayUI((int)PlayCtrlState.Play);
                            // Duration is read in milliseconds and kept in whole seconds only for
                            // the log line.
                            long duration = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
                            timer.Enabled = false;
                            timer.Elapsed -= Timer_Elapsed;
                            timer.Dispose();
                            LogHelper.WriteLog(string.Format("{0}当前{1}播放视频{2}时长为：{3}", this.TitleStr, this.DeviceCode, LogHelper.RetEncrptMsg(this.currentUrl), duration), LogType.Preview_RealTimePlay);
                        }
                        break;
                    case PlayerStateTypeEnum.HostDisConnectPlayError:
                        // Only sets the flag; playback state is left as it is.
                        IsShowWeakNet = true;
                        break;
                    default:
                        break;
                }

            });
        }
        
        /// <summary>
        /// Only the "SecondPositionChanged" method is handled, and its argument must be text that
        /// long.Parse accepts, otherwise it throws. Every call returns null.
        /// </summary>
        private object BusinessCallBack(object method, object args)
        {
            if ("SecondPositionChanged" == method.ToString())
            {
                PositionChangedCallBack(long.Parse(args.ToString()));
            }
            return null;
        }

        /// <summary>
        /// Ignores positions while the user drags and skips progress updates while either time text
        /// is blank. Work that touches bound properties is posted to the UI thread.
        /// </summary>
        private void PositionChangedCallBack(long second) {
            if (!m_IsDraggingVideoSilder) {
                Console.WriteLine("区域入侵视频回调播放时间：" + second);
                this.m_currentSeconds = second;
                if (!string.IsNullOrWhiteSpace(CloudStartTime) && !string.IsNullOrWhiteSpace(CloudEndTime))
            {
                // secondPart is the number of seconds per slider step; a zero total leaves the
                // slider alone.
                double secondPart = m_totalSeconds / 100.0;
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度", () =>
                {
                    if (secondPart > 0)
                    {
                        double vlaue = second / secondPart;
                        // The rounded percentage plus one, capped at 100. Example: total 200 gives
                        // 2 s per step; second 100 gives 50 then 51; second 199 gives 99.5, which
                        // Convert.ToInt32 rounds to the even 100, and 101 is over the cap so 100
                        // is kept.
                        VideoValue = Convert.ToInt32(vlaue) + 1 <= 100 ? Convert.ToInt32(vlaue) + 1 : Convert.ToInt32(vlaue);
                    }
                    // Shows one second ahead of the reported position until the last second; e.g.
                    // position 44 of 45 falls through to the end handling below.
                    if (m_currentSeconds + 1 < m_totalSeconds)
                    {
                        CloudStartTime = ConvertLongToTimeStr(m_currentSeconds + 1);
                    }
                    else
                    {
                        // Only a slider already at 100 counts as finished: the text shows the
                        // total, Play again is enabled through the failed state and the
                        // weak-network tip is cleared.
                        if (VideoValue >= 100)
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_totalSeconds);
                            _hadCompleted = true;
                            SetPlayUI((int)PlayCtrlState.LoadVoideoFail);
                            if (IsShowWeakNet)
                            {
                                IsShowWeakNet = false;
                            }
                        }
                        else
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
                        }
                    }
                });
            }
        }
        }
        #endregion

        // 回调获取告警详情查看是否有视频回话标识
        private void CallBackGetMsgDataDetail(object pArg)
        {
            // Handles the alert-detail reply shaped [response, sender]; the listener is removed
            // only once this instance is confirmed as the sender. Work runs on the UI thread. A
            // success code with a file URL starts playback and arms the timeout; missing data or
            // params do nothing.
            if (pArg == null) { return; }
            object[] param = pArg as object[];
            if (param == null) { return; }
            if (param.Count() != 2) { return; }
            IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3 dataModel = param[0] as IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3;
            if (dataModel == null) { return; }
            if ((param[1] as RegionVideoVM) != this) { return; }
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载区域视频数据", async () =>
            {
                switch (dataModel.code)
                {
                    case (int)AlertDetailResultEnum.VIDEO_VIEW_SUCCESS:
                        if (dataModel.data != null && dataModel.data.@params != null)
                        {
                            string cloudFile = dataModel.data.@params.cloudFileName;
                            // A length from the file name wins; 0 from an unparseable name keeps
                            // whatever m_totalSeconds already held.
                            long duration = GetDuation(cloudFile);
                            if (duration > 0)
                            {
                                this.m_totalSeconds = duration;
                            }

                            currentUrl = dataModel.data.@params.cloudFileDownUrl;

                            // No URL and no cloud permission means no storage plan: the user is
                            // told and the window closes.
                            if (string.IsNullOrWhiteSpace(dataModel.data.@params.cloudFileDownUrl) && !cameraItem.cloudStatus)
                            {
                                ViewModels.MessageBox_Ext.Show("该设备还未绑定云存套餐，请先绑定云存套餐");
                                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("该设备还未绑定云存套餐，请先绑定云存套餐", () =>
                                {
                                    m_VideoWin.Close();
                                });
                                return;
                            }

                            // With permission but no URL yet, only a message is shown; the loading
                            // state set by QueryVideo stays on screen.
                            if(String.IsNullOrEmpty(currentUrl))
                            {
                                ViewModels.MessageBox_Ext.Show("该时间点的云存文件暂未生成，请稍后再来");
                                break;
                            }

                            //播放Url
                            PlayUrl(currentUrl);
                            // Enabling can fail once the timer has been disposed, for example
                            // after an earlier PlaySuccess or timeout, so a new 30-second one-shot
                            // timer is built and started instead.
                            try { timer.Enabled = true; } catch (Exception) {
                                timer = new System.Timers.Timer(30 * 1000);
                                timer.Elapsed += Timer_Elapsed;
                                timer.AutoReset = false;
                                timer.Enabled = true;
                            }
                        }
                        break;
                    case (int)AlertDetailResultEnum.VIDEO_VIEW_NOT_MEET_CONDITION:
                    case (int)AlertDetailResultEnum.VIDEO_VIEW_NOTFOUND_FILE:
                        // 发送10161错误
                        ErrorMsg = dataModel.msg;
                        SetPlayUI((int)PlayCtrlState.VideoWait);
                        break;
                    default:
                        // Any other code shows the shared network message and closes the window.
                        ViewModels.NetDataCommon.ShowNetMsg(dataModel);
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("该设备还未绑定云存套餐，请先绑定云存套餐", () =>
                        {
                            m_VideoWin.Close();
                        });
                        break;
                }
            });
        }


        // 获取设备全路径
        private void OnDeviceFullPath(object pArg)
        {
            // Reply shaped [response, device code, sender]; only the device code is compared, so
            // any window for the same device accepts it. The data is a flat list of groups linked
            // by id and pid, which is turned into a root-to-leaf path.
            if (pArg == null) { return; }
            object[] param = pArg as object[];
            if (param == null) { return; }

            if (param.Count() != 3) { return; }

            IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath pResult = param[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath;
            if ((param[1] as string) != DeviceCode) { return; }
            if (pResult == null) { return; }
            if (pResult.code != 0)
            {
                return;
            }
            else
            {
                if (pResult.data != null && pResult.data.Count > 0)
                {
                    List<NetDataGroupInfo> lstGroupInfo = new List<NetDataGroupInfo>();

                    string tempPid = "";
                    int count = pResult.data.Count;
                    // The root is a node whose pid matches no id in the list; when several do, the
                    // last one in list order wins, and tempPid becomes that parent id.
                    foreach (NetDataGroupInfo note in pResult.data)
                    {
                        if (pResult.data.Find(t => t.id == note.pid) == null)
                        {
                            tempPid = note.pid;
                        }
                    }
                    // Walks downwards, each time taking the first node whose pid is the current
                    // id. The loop runs exactly as many times as there are nodes, so a cycle
                    // cannot run forever. Example: A(pid r), B(pid A), C(pid B) give "A > B > C".
                    do
                    {
                        NetDataGroupInfo nextNode = pResult.data.Find(t => t.pid == tempPid);
                        if (nextNode != null)
                        {
                            tempPid = nextNode.id;
                            lstGroupInfo.Add(nextNode);
                        }
                        count--;
                    } while (count > 0);

                    string path = string.Join(" > ", lstGroupInfo.Select(t => t.name));
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", (() =>
                    {
                        // An empty joined path is stored as null.
                        if (path != null && path != "")
                        {
                            DevicePath = path;
                        }
                        else
                        {
                            DevicePath = null;
                        }
                    }));

                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                    {
                        DevicePath = null;
                    });
                }
            }
        }

        // 获取设备通道能力集
        private void OnDeviceAbility(object pArg)
        {
            // Reply shaped [response, device code, sender], checked against both this device and
            // this instance. Any device entry with channelAbility 1 widens the window and its
            // parts to fixed pixel widths, and the slider to 1704.
            if (pArg == null) { return; }
            object[] param = pArg as object[];
            if (param == null) { return; }

            if (param.Count() != 3) { return; }

            IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility pResult = param[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility;
            if ((param[1] as string) != DeviceCode) { return; }
            if (pResult == null) { return; }
            RegionVideoVM p_curShow = param[2] as RegionVideoVM;
            if (p_curShow != this)
            {
                return;
            }

            if (pResult.deviceList != null && pResult.deviceList.Count > 0)
            {
                foreach (NetDataDeviceAbility note in pResult.deviceList)
                {
                    if (note.channelAbility == 1)
                    {
                        m_VideoWin.Width = 1480;
                        m_VideoWin.grPlayer.Width = 1460;
                        m_VideoWin.grToolsBar.Width = 1490;
                        m_VideoWin.WeakNetTip.Width = 1460;
                        m_VideoWin.defaultBackGround.Width = 1460;
                        m_VideoWin.LoadBackGround.Width = 1460;
                        m_VideoWin.RefreshBackGround.Width = 1460;
                        m_VideoWin.videoSilder.Width = 1344 + 360;
                    }

                }
            }

            // The stream error code is checked only after any resizing has been done.
            if (pResult.code == (int)RESULT_CODE.STREAM_ERROR)
            {
                ViewModels.NetDataCommon.ShowNetMsg(pResult);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(pResult, false), LogType.Warn);
                return;
            }
        }

        // 获取设备信号强度和状态
        private void CallBackDeviceInfo(object pArg)
        {

            // Reply shaped [response, device code, sender], checked against both. It fills
            // cameraItem from the reply, then posts the permission query and, on code 0, the path
            // request, and finally requests the video detail; if this reply never reaches this
            // instance, no video is requested.
            if (pArg == null) { return; }
            object[] param = pArg as object[];
            if (param == null) { return; }

            if (param.Count() != 3) { return; }

            IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo pResult = param[0] as IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo;
            if ((param[1] as string) != DeviceCode) { return; }

            RegionVideoVM p_curShow = param[2] as RegionVideoVM;
            if (p_curShow != this)
            {
                return;
            }
            UIHelper.GetDeviceInfomation(this.cameraItem, pResult, this, param[2]);
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("deviceCode", DeviceCode);
            // The type parameter is sent only when the device info gave a non-blank tree type.
            if (!string.IsNullOrWhiteSpace(cameraItem.treeType))
            {
                Params.Add("type", cameraItem.treeType);
            }
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_QryDevicePer._ID, IModelDataHandle.NetData.CloudEyes.S_QryDevicePer._URL, Params, new object[] { this });
            // Carried over from RegionVideoVM.2.cs: the path is asked for once the device info has
            // given the tree type; DeviceCode and this come back as param[1] and param[2].
            if (pResult?.code == 0)
                HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._URL, new Dictionary<string, string> { { "deviceCode", DeviceCode }, { "type", cameraItem.treeType } }, DeviceCode, this);

            // Called after both requests are posted, whatever the device-state reply's code.
            QueryVideo();
        }

        // 根据云存文件名获取时长
        public long GetDuation(string fileName)
        {
            // Reads the length from a cloud file name shaped "start-end...", where start is the
            // part before the first '-' and end is the first 14 characters after it, both parsed
            // as yyyyMMddHHmmss. Example: start time 12:00:00 and end time 12:01:30 on the same
            // day give 90. An empty name, a start after the end, or any parse error gives 0.
            long duration = 0;
            if (String.IsNullOrEmpty(fileName))
            {
                return duration;
            }
            try
            {
                string[] strArr = fileName.Split('-');
                string start = strArr[0];
                string end = strArr[1].Substring(0, 14);
                DateTime startDate = DateTime.ParseExact(start, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentUICulture);
                DateTime endDate = DateTime.ParseExact(end, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentUICulture);
                if (startDate > endDate)
                {
                    return 0;
                }
                duration = Convert.ToInt64((endDate.Subtract(startDate).TotalSeconds));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("尝试获取时长失败 + " + ex.Message, LogType.Error);
                duration = 0;
            }
            return duration;//单位秒

        }

        // members carried over from RegionVideoVM.2.cs, a repeat of this class left out of the build
        public readonly string Core;
        /// <summary>
        /// Holds the sort string passed to the four-argument constructor; Pre and Next use local
        /// variables of the same name instead.
        /// </summary>
        private string sortArrStr = "";

        /// <summary>
        /// Constructor taking a sort string instead of the shared list; msgMoveModelList stays the
        /// empty collection from its initializer. It reads the "Core" app setting from the
        /// executable's config file first, so a missing key makes Settings["Core"] null and the
        /// constructor throws. Otherwise it prepares the same state as the other constructor,
        /// without videoIsDisable and the Pre, Next and Feedback commands.
        /// </summary>
        public RegionVideoVM(RegionVideoWindow videoWindow, MsgMoveModel m_detailModel, string m_sortArrStr,string title)
        {
            Configuration configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);//创建对配置文件App.config的引用;
            Core = configFile.AppSettings.Settings["Core"].Value;//获取指定键(key)的值(value);

            CloudStartTime = CloudEndTime = "00:00";
            m_VideoWin = videoWindow;
            detailModel = m_detailModel;
            sortArrStr = m_sortArrStr;
            IsMsgBar = m_detailModel.IsMsgBar;
            VideoWinLoadCmd = new CommandBase(VideoWinLoadExcute, null);
            VideoWinClosedCmd = new CommandBase(VideoWinClosedExcute, null);
            VideoPauseCommand = new CommandBase(VideoPauseExcute, null);
            VideoPlayAgainCommand = new CommandBase(VideoPlayAgainExcute, null);
            RefreshCmd = new CommandBase(RefreshExcute, null);

            PlaybackCommand = new CommandBase(Playback, null);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom, null);
            PreviewCommand = new CommandBase(Preview, null);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
            FullScreen_MouseLeftButtonUpCommand = new CommandBase(VideoFullScreen, null);
            
            DeviceCode = detailModel.DeviceCode;
            DeviceName = detailModel.DeviceName;
            MsgTypeName = detailModel.MsgTypeName;
            CreateDateTime = detailModel.createTime;
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = 3;
            if (!string.IsNullOrEmpty(title))
                this.TitleStr = title;

            // 初始化播放加载超时定时器
            timer = new System.Timers.Timer(30000);
            timer.Elapsed += Timer_Elapsed;
            timer.AutoReset = false;
            timer.Enabled = false;
        }



        //播放进度回调(主线程调用)
        private void PositionChangedCallBack(int frame, Int64 second)
        {
            // Overload taking a frame number that it ignores; the slider and time logic matches
            // the long-only overload, and work is still posted to the UI thread.
            if (!m_IsDraggingVideoSilder)
            {
                Console.WriteLine("区域入侵视频回调播放时间：" + second.ToString());
                m_currentSeconds = second;
                if (!string.IsNullOrWhiteSpace(CloudStartTime) && !string.IsNullOrWhiteSpace(CloudEndTime))
                {
                    double secondPart = m_totalSeconds / 100.0;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度", () =>
                    {
                        if (secondPart > 0)
                        {
                            double audioBarWidthPart = (Convert.ToDouble(second) / secondPart);
                            // Same capped percentage as in the other overload: for a 200 s file,
                            // second 100 gives 51.
                            VideoValue = (Convert.ToInt32(audioBarWidthPart) + 1) <= 100 ? (Convert.ToInt32(audioBarWidthPart) + 1) : Convert.ToInt32(audioBarWidthPart);
                        }
                        if (m_currentSeconds + 1 < m_totalSeconds)
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds + 1);
                        }
                        else if (VideoValue >= 100)
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_totalSeconds);
                            _hadCompleted = true;
                            // Passes the raw number 5, which SetPlayUI matches against the
                            // PlayCtrlState values like any other state.
                            SetPlayUI(5);
                            if (IsShowWeakNet)
                            {
                                IsShowWeakNet = false;
                            }
                        }
                        else
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
                        }
                    });
                }
            }
        }
    }
}
