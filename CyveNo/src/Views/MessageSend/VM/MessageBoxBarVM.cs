/*
 * Keeps the alert bar's list of incoming push messages and decides which follow-up window, if any,
 * each alert opens. A native push SDK calls MsgProcCallBackFunc with raw JSON, which is turned
 * into a MsgMoveModel and re-published as NotifySetMsgWindowsShowMsg.
 * CallBackGetMsgPushWindowsVisiable handles that event on the UI thread. It puts the model at the
 * front of MessageModelList, may arm a 5-second clear timer, and then opens either the IoT detail
 * window or a live-video popup. The close mode and video switch come from a config request sent by
 * the constructor. JpushSubscribeMsg initializes the SDK once, starts the SDK loop thread and then
 * re-registers the user's alias.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using NAudio.Wave;
using Newtonsoft.Json;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Models;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Function;
using System.Security.Cryptography;
using CyveNo.JPush;
using CyveNo.ViewModels;
using CyveNo.Views.SettingPage;
using CyveNo.SaveData;
using IModelDataHandle.NetData.CloudEyes;
using CefSharp;
using IModelDataHandle.ResponseModel.AlertInfo;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using CyveNo.Views.IOT;
using CyveNo.Event;
using DrareTra;
using System.Configuration;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using TELNERIO.Jpush;

namespace CyveNo.Views.MessageSend.VM
{
    public class MessageBoxBarVM : ViewModelBase
    {
        /// <summary>
        /// The player most recently returned by audioFilePlayer.openAudioFile in PlayingVoice; its
        /// PlaybackState decides whether a new request opens the file again.
        /// </summary>
        IWavePlayer wavePlayer;
        /// <summary>
        /// Set by each constructor call from its argument, which becomes null when the argument is
        /// not a MessageBoxBar. GetInstance passes this same static value, so the instance it
        /// builds reuses whatever popup an earlier constructor stored.
        /// </summary>
        public static MessageBoxBar popup;
        /// <summary>
        /// Lazily created by GetInstance under padlock, so concurrent first calls still produce a
        /// single shared instance.
        /// </summary>
        private static MessageBoxBarVM instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// Used only for alerts other than type 136, to play the alerting device's live video when
        /// the video popup checks pass.
        /// </summary>
        private MessageLiveVM _LiveVm = new MessageLiveVM();

        #region 极光推送的json解析用

        /// <summary>
        /// Serialized to JSON and sent through TalleViaLogHelper during SDK initialization:
        /// connectStatus is 2 for each failed init attempt and 1 once init succeeds.
        /// </summary>
        public class JpushInitTalleVia
        {
            public string behaviorId;
            public string behaviorName;
            public string registrationId;
            public int connectStatus;
        }

        /// <summary>
        /// Serialized after each setAlias call; aliasCode holds that call's return value, so every
        /// retry produces its own log entry.
        /// </summary>
        public class JpushAliasTalleVia
        {
            public string behaviorId;
            public string behaviorName;
            public string alias;
            public int aliasCode;
        }

        /// <summary>
        /// Field names match the n_extras JSON object. MsgProcCallBackFunc copies alertType,
        /// alertTime, detailMsg, deviceCode, deviceName, alertId and featureId from it into the
        /// model.
        /// </summary>
        public struct extras
        {
            //消息类型
            public int alertType;

            //设备名称
            public string deviceName;

            //消息时间
            public string alertTime;

            //设备编号
            public string deviceCode;

            //详情消息
            public string detailMsg;

            //告警ID
            public string alertId;

            //识别结果ID
            public string featureId;

            public int sysBigType;
            public int sysSmallType;
            public string searchImageId;

            public bool videoWindow;

            public string iotIcon;
            public string iotDeviceName;
            public string iotDeviceCode;
            public string content;
            public string playUrl;
        }
        #endregion

        #region -- Move MSG --
        #region -- Json结构体 --
        /// <summary>
        /// Root of the push payload that MsgProcCallBackFunc deserializes. The top-level extras
        /// only decide whether the message is a log-upload request; the alert itself is read from
        /// m_content.n_extras.
        /// </summary>
        [Serializable]
        public struct jpushMsg
        {
            //展示类型
            public int show_type;
            //消息类型
            public string ad_id;
            //不保留消息
            public int n_only;
            //消息展示内容
            public mContent m_content;
            //消息内容
            public string message;
            //消息扩展数据
            public messageExtras extras;
        }

        /// <summary>
        /// The notification part of the payload; n_extras carries the per-alert fields.
        /// </summary>
        public struct mContent
        {
            //跳转类型
            public int ad_t;
            //通知标识
            public int n_flag;
            //通知message标题
            public string n_content;
            //消息额外数据
            public extras n_extras;
        }

        //extras
        public struct messageExtras
        {
            //专业版消息跳转所需告警ID
            public string alertId;

            //专业版消息跳转所需提示音
            public int alertType;

            //专业版消息跳转所需时间
            public string alertTime;

            //专业版消息跳转所需设备ID
            public string deviceCode;

            //专业版消息跳转所需告警详情
            public string detailMsg;

            //IoT需求新增专属参数 Start
            public string iotIcon;
            public string iotDeviceName;
            public string iotDeviceCode;
            public string content;
            public string playUrl;
            //IoT需求新增专属参数 End

            public int treeType;

            //定制信息
            public bool videoWindow;

            public string deviceTreeLocation;
        }

        #endregion
        #endregion
        //防止多次弹出告警闪烁弹窗
        private static bool _IsShowBullyPopup = false;

        #region ObservableProperty
        /// <summary>
        /// Set true when a message arrives while the list already holds 999 items, and recomputed
        /// after a delete; reset to false by "all read".
        /// </summary>
        public bool BigerThan999
        {
            get { return _BigerThan999; }
            set
            {
                _BigerThan999 = value;
                this.OnPropertyChanged(() => this.BigerThan999);
            }
        }
        /// <summary>
        /// Set to true only by CallBackGetMsgPushWindowsBarVisiable.
        /// </summary>
        public bool MsgBoxVisiable
        {
            get { return _msgBoxVisiable; }
            set
            {
                _msgBoxVisiable = value;
                this.OnPropertyChanged(() => this.MsgBoxVisiable);
            }
        }

        /// <summary>
        /// Newest message first, at most 999 entries. It is emptied by AllRead_Excute and, in close
        /// mode 0, by the close timer.
        /// </summary>
        public ObservableCollection<MsgMoveModel> MessageModelList
        {
            get { return _messageModelList; }

            set
            {
                _messageModelList = value;
                this.OnPropertyChanged(() => this.MessageModelList);
            }
        }

        public CommandBase HideBarCmd { get; set; }
        public CommandBase AllReadCmd { get; set; }
        public CommandBase SettingCmd { get; set; }

        private bool _msgBoxVisiable;
        private bool _BigerThan999;
        private ObservableCollection<MsgMoveModel> _messageModelList = new ObservableCollection<MsgMoveModel>();
        #endregion

        #region 构造函数
        /// <summary>
        /// Listeners are registered before GetMessageMethod sends its request, so the
        /// S_GetMsgPushConfig response always finds GetMessageMethodCallback already attached.
        /// </summary>
        public MessageBoxBarVM(object obj)
        {
            popup = obj as MessageBoxBar;
            // The push SDK's callbacks are kept in fields so they stay reachable while native code
            // holds them.
            JpushMsgCallBack = MsgProcCallBackFunc;
            JpushTagaliasCallBack = TagAliasCallBackFunc;

            EventMgr.AddListener(EventId.NotifySetMsgWindowsShowMsgBar, CallBackGetMsgPushWindowsBarVisiable);
            EventMgr.AddListener(EventId.NotifySetMsgWindowsShowMsg, CallBackGetMsgPushWindowsVisiable);
            EventMgr.AddListener(EventId.NotifyConnectJpushMsg, CallBackGetConnectJpushMsg);
            EventMgr.AddListener(EventId.NotifyMsgDeleteChange, DeleteExcute);
            //监测窗口状态
            EventMgr.AddListener(EventId.WindowMove, HandleWindowMove);
            // Window activation and max/normal changes share one handler, which only re-places the
            // popup against its target.
            EventMgr.AddListener(EventId.WindowActive, HandleWindowMaxOrNormal);
            EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
            //App 激活
            EventMgr.AddListener(EventId.AppActive, HandleWindowActivated);
            //多路播放
            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            //获取消息推送配置
            EventMgr.AddListener(S_GetMsgPushConfig._ID, GetMessageMethodCallback);

            // Commands bound by the bar view: clear all, open notification settings, and close the
            // popup.
            AllReadCmd = new CommandBase(AllRead_Excute);
            SettingCmd = new CommandBase(Setting_Excute);
            HideBarCmd = new CommandBase(HideBar_Excute);

            //请求消息关闭方式
            GetMessageMethod();
        }

        /// <summary>
        /// Only the first call constructs an instance, and it passes the current static popup;
        /// later calls return that same object.
        /// </summary>
        public static MessageBoxBarVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new MessageBoxBarVM(popup);
                }
                return instance;
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 全部已读
        /// </summary>
        /// <param name="obj"></param>
        public void AllRead_Excute(object obj)
        {
            // Clearing the list and resetting the overflow flag come together, and the count event
            // announces 0 so listeners drop their badges.
            MessageModelList.Clear();
            BigerThan999 = false;
            EventMgr.TriggerEvent(EventId.NotifyMsgCountChange, 0);
        }

        /// <summary>
        /// 会话列表消息推送设置
        /// </summary>
        /// <param name="obj"></param>
        public void Setting_Excute(object obj)
        {
            // ShowDialog blocks this command until the settings window closes.
            NotifyMsgTypeWindow window = new NotifyMsgTypeWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// 关闭消息
        /// </summary>
        /// <param name="obj"></param>
        public void HideBar_Excute(object obj)
        {
            // This closes only the popup; the message list is kept and can be shown again on
            // activation.
            popup.IsOpen = false;
        }
        #endregion

        #region ---- 回调 ----
        private void CallBackGetConnectJpushMsg(object obj)
        {
            // Subscription is handed to JPushMgr's singleton.
            JPushMgr.Instance().JpushSubscribeMsg();
        }

        private void HandleWindowActivated(object obj)
        {
            // obj's text must parse as a boolean ("True"/"False"); other text makes bool.Parse
            // throw FormatException, and a null obj throws before parsing.
            if (bool.Parse(obj.ToString()))
            {
                // InvokeAsync lets this handler run from any thread; the change happens later on
                // the popup's dispatcher.
                popup.Dispatcher.InvokeAsync(() => { popup.IsOpen = true; });
            }
            else
            {
                popup.Dispatcher.InvokeAsync(() => { popup.IsOpen = false; });
            }
        }

        private void HandleWindowMaxOrNormal(object obj)
        {
            popup.Dispatcher.InvokeAsync(() =>
            {
                updatePopup();
            });
        }

        private void HandleToMulitLivingFullScreen(object obj)
        {
            var isToMulitLivingFullScreen = Convert.ToBoolean(obj);
            // The inverted value is boxed and parsed again by HandleWindowActivated. Entering
            // multi-live full screen (true) closes the popup, and leaving it (false) reopens it.
            HandleWindowActivated(!isToMulitLivingFullScreen);
        }

        private void updatePopup()
        {
            try
            {
                // Calls Popup's non-public UpdatePosition through reflection so the open popup is
                // placed again against its target. If the method is not found, ?. skips the call,
                // and any exception from the call is discarded.
                typeof(Popup).GetMethod("UpdatePosition", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                ?.Invoke(popup, null);
            }
            catch (Exception)
            {

            }
        }

        private void HandleWindowMove(object obj)
        {
            // Runs on the caller's thread, without the dispatcher hop that HandleWindowMaxOrNormal
            // makes.
            updatePopup();
        }

        private void HandleWindowSizeChange(object obj)
        {
            var val = (double)obj;
        }

        /// <summary>
        /// 弹出推送消息框方法
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackGetMsgPushWindowsBarVisiable(object obj)
        {
            // Background priority lets pending input and rendering run before the bar is made
            // visible.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", () =>
            {
                MsgBoxVisiable = true;
            }
             , System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// At most one timer exists at a time; each new message closes the old one before a new one
        /// may be created.
        /// </summary>
        System.Timers.Timer _closeTimer;

        int  _MsgCloseMethod;

        /// <summary>
        /// Copied from the server's msgPopUp value. Only 0 enables the automatic clearing of the
        /// list; any other value keeps messages until the user clears them.
        /// </summary>
        public int MsgCloseMethod
        {
            get => _MsgCloseMethod;
            set
            {
                _MsgCloseMethod = value;
                this.OnPropertyChanged(() => this.MsgCloseMethod);
            }
        }

        bool _HasShownUrgent = false;

        // 声音播放
        private void CallBackGetMsgPushWindowsVisiable(object obj)
        {
            // The whole handling runs on the UI dispatcher at Background priority because it
            // changes the bound collection and opens windows.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", () =>
            {
                AudioControlVM.Instance.PlayAudio("");
                MsgMoveModel model = obj as MsgMoveModel;
                // The cap works like this: with 999 items, the oldest (last) entry is removed and
                // the new one is inserted at 0, so the count stays 999 and the flag turns true.
                // With 998 items, the flag is false and the count becomes 999.
                if (MessageModelList.Count >= 999)
                {
                    BigerThan999 = true;
                    MessageModelList.Remove(MessageModelList.Last());
                }
                else
                {

                    BigerThan999 = false;

                }
                MessageModelList.Insert(0, model);

                // Closing the previous timer restarts the countdown, so the list clears 5 seconds
                // after the latest message, not the first.
                _closeTimer?.Close();
                _closeTimer = null;

                if (0 == MsgCloseMethod)
                {
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so the clear is
                    // sent back to the UI thread. AutoReset is left at its default (true), so the
                    // clear repeats every 5 seconds until the next message replaces the timer.
                    _closeTimer = new System.Timers.Timer();
                    _closeTimer.Elapsed += new System.Timers.ElapsedEventHandler((object sender, System.Timers.ElapsedEventArgs e) => {

                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("定时关闭消息告警窗口", () =>
                        {
                            MessageModelList.Clear();
                        });
                    });
                    _closeTimer.Interval = 5000;
                    _closeTimer.Enabled = true;
                }

                //普通版[独立模块-告警弹窗]，专业版[IoT-告警弹窗]
                if (136 == model.MsgType)
                {
                    // Only one alert type takes this path, and it never reaches the video popup
                    // check below.
                    ShowBullyPopup(model);
                }
                else
                {
                    //视频弹窗告警支持策略 调用接口获取所有类型，判断下再请求视频
                    ServerMessageConfig.Instance.GetConfig((S_GetTabAlertTypeListForAllType message) => {
                        // The config callback may arrive on another thread, so the check and the
                        // playback run through the application dispatcher.
                        System.Windows.Application.Current.Dispatcher.Invoke(() => {
                            // Both conditions must hold: the type must be found by
                            // CheckIfSupportPopup, and the server switch must be 1. The last
                            // PlayDevice argument is true only when the saved switch is 1 and
                            // IsRealTimeVideoPopupWindowLoad is 0.
                            if (CheckIfSupportPopup(message, model.MsgType) && 1 == VideoPopUpSwitch)
                            {
                                _LiveVm.PlayDevice(model.DeviceCode, model.DeviceName, "2", model.MsgTypeName, model.DateTime,
                                    SaveSettingData.VideoPopUpSwitch == 1 && SaveSettingData.IsRealTimeVideoPopupWindowLoad == 0);
                            }
                        });
                    });
                }
            }
             , System.Windows.Threading.DispatcherPriority.Background);

        }

        /// <summary>
        /// 检测告警类型是否支持视频弹窗
        /// </summary>
        /// <param name="all">所有告警类型列表</param>
        /// <param name="msgType">告警类型Id</param>
        /// <returns></returns>
        private bool CheckIfSupportPopup(S_GetTabAlertTypeListForAllType all, int msgType)
        {
            // Walks every tab and every alert entry, skipping entries whose bigAlertType is 1, 2,
            // 6, 12, 13 or 14, and returns true at the first small type equal to msgType. Example:
            // if msgType 5 appears only under an entry with bigAlertType 12, it is skipped and the
            // result is false.
            foreach (var alertTab in all.data)
            {
                foreach (var alter in alertTab.data)
                {
                    if (13 == alter.bigAlertType || 14 == alter.bigAlertType ||//IPC分析 宠物
                        12 == alter.bigAlertType ||                            //抓拍  
                        1 == alter.bigAlertType || 2 == alter.bigAlertType ||  //遮盖和虚焦
                        6 == alter.bigAlertType)                               //黑名单布控
                    {
                    }
                    else
                    {
                        foreach(var item in alter.smallAlertTypeList)
                        {
                            if (msgType== item.smallAlertType)
                            {
                                return true;
                            }
                        }    
                        
                    }                  
                }
            }
            // Also reached when all.data or every entry in it is empty.
            return false;
        }

        /// <summary>
        /// 请求告警详情
        /// </summary>
        /// <param name="s_jpushMsg"></param>
        private void ShowBullyPopup(MsgMoveModel s_jpushMsg)
        {
            // Moves the call onto the UI thread so _IsShowBullyPopup is read and written only
            // there, which makes the check-and-set below atomic with respect to other calls.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowBullyPopup(s_jpushMsg);
                });
                return;
            }

            //已有告警窗口显示
            if (_IsShowBullyPopup)
            {
                // Only one IoT detail window is shown at a time. Type-136 alerts that arrive while
                // it is open are still in the list but open no window.
                return;
            }
            _IsShowBullyPopup = true;
            //请求告警详情
            EventMgr.AddListener(S_GetIotAlertInfoForPopup._ID, (obj) => {
                EventMgr.ClearListener(S_GetIotAlertInfoForPopup._ID);
                var s_GetIotAlertInfo = obj as S_GetIotAlertInfoForPopup;
                // A missing response, a nonzero code or missing data resets the flag on the UI
                // thread, so the next type-136 alert can try again.
                if  (s_GetIotAlertInfo == null || s_GetIotAlertInfo.code != 0 || s_GetIotAlertInfo.data == null)
                {
                    LogHelper.WriteLog($"获取IOT信息失败!", LogType.Error);
                    
                    System.Windows.Application.Current.Dispatcher.Invoke(() => {
                        _IsShowBullyPopup = false;
                    });
                    return;
                }
                System.Windows.Application.Current.Dispatcher.Invoke(()=> {

                    var wnd = new IOTAlarmDetailWindow(s_GetIotAlertInfo.data, s_jpushMsg);
                    // The flag is reset only when the window closes, which keeps later alerts from
                    // stacking windows while it is open.
                    wnd.Closed += (s, e) => 
                    {
                        _IsShowBullyPopup = false;
                    };
                    wnd.Show();
                });

            });

            // The detail request is keyed by the alert's msgId.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id",s_jpushMsg.msgId);
                HttpMgr.SendPost(S_GetIotAlertInfoForPopup._ID,
                    S_GetIotAlertInfoForPopup._URL, dic);
        }


        /// <summary>
        /// 处理单条消息
        /// </summary>
        /// <param name="obj"></param>
        public void ShowMsgExcute(object obj)
        {
            MsgMoveModel msgMoveModel = obj as MsgMoveModel;

            // Type 29 opens a web page through PushSystemMessageHelper and skips the
            // message-center switch. sysSmallType.Value throws if that nullable is empty.
            if (29 == msgMoveModel.MsgType)
            {
                PushSystemMessageHelper.JumpToWebByType(msgMoveModel.sysSmallType.Value, msgMoveModel.searchImageId);
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("显示消息", () =>
            {
                // The message center is switched first, then the current list count is published,
                // without removing the opened message from the list.
                EventMgr.TriggerEvent(EventId.NotifySwitchMessageCenterMsg, msgMoveModel);
                EventMgr.TriggerEvent(EventId.NotifyMsgCountChange, MessageModelList.Count);
            }
         , System.Windows.Threading.DispatcherPriority.Background);

        }

        /// <summary>
        /// 删除单条告警
        /// </summary>
        /// <param name="obj"></param>
        public void DeleteExcute(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("删除消息", () =>
            {
                MsgMoveModel msgMoveModel = obj as MsgMoveModel;
                // SingleOrDefault throws InvalidOperationException if two entries share the msgId.
                // If none matches, it returns null, and Remove(null) simply returns false.
                MsgMoveModel singelMsg = MessageModelList.SingleOrDefault(t => t.msgId == msgMoveModel.msgId);
                MessageModelList.Remove(singelMsg);
                // Recomputed after the removal: a full list of 999 drops to 998, so the flag
                // becomes false.
                if (MessageModelList.Count >= 999)
                {
                    BigerThan999 = true;
                }
                else
                {
                    BigerThan999 = false;
                }
            }
             , System.Windows.Threading.DispatcherPriority.Background);
        }

        #endregion

        #region 方法
        /// <summary>
        /// 获取消息关闭推送方式
        /// </summary>
        private void GetMessageMethod()
        {
            // Sent with an empty body; the reply arrives as the S_GetMsgPushConfig._ID event
            // handled by GetMessageMethodCallback.
            HttpMgr.SendPost(S_GetMsgPushConfig._ID, S_GetMsgPushConfig._URL, "");
        }

        private void GetMessageMethodCallback(object obj)
        {
            // The handler re-enters itself on the UI thread because it sets bound properties.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    GetMessageMethodCallback(obj);
                });
                return;
            }
            if (null == obj)
            {
                LogHelper.WriteLog($"请求关闭方式失败！", LogType.Error);
                return;
            }

            S_GetMsgPushConfig getMsgPushConfig = obj as S_GetMsgPushConfig;
            if (getMsgPushConfig.code != 0)
            {
                LogHelper.WriteLog($"请求关闭方式失败！", LogType.Error);
                return;
            }
            // msgPopUp is stored unchanged, while videoPopUp is reduced to 0 or 1: for example, 2
            // becomes 1 and 0 stays 0.
            MsgCloseMethod = getMsgPushConfig.data.msgPopUp;
            if (getMsgPushConfig.data.videoPopUp != 0)
            {
                VideoPopUpSwitch = 1;
            }
            else
            {
                VideoPopUpSwitch = 0;
            }
        }

        /// <summary>
        /// Starts from the saved setting and is replaced once the server config arrives. The video
        /// popup check compares it with 1.
        /// </summary>
        public int VideoPopUpSwitch
        {
            get => _VideoPopUpSwitch;
            set
            {
                _VideoPopUpSwitch = value;
                OnPropertyChanged(() => VideoPopUpSwitch);
            }
        }
        private int _VideoPopUpSwitch = SaveSettingData.VideoPopUpSwitch;

        #endregion


        // members carried over from MessageBoxBarVM.2.cs, a repeat of this class left out of the build

		private JpushDll.MsgProcCallBackFunc JpushMsgCallBack;

		/// <summary>
		/// Both SDK callbacks are held in fields from construction; runLoop hands these same
		/// delegates to the SDK.
		/// </summary>
		private JpushDll.TagAliasCallBackFunc JpushTagaliasCallBack;

		/// <summary>
		/// Guards the one-time SDK setup in JpushSubscribeMsg; later calls go straight to the alias
		/// steps.
		/// </summary>
		private bool isInit;

		/// <summary>
		/// Records whether the SDK work directory could be created. It selects the setAlias result
		/// that ends the retry loop: 0 when true, -899 when false.
		/// </summary>
		private bool createData;

		private bool isPlayingMp3 = false;

		/// <summary>
		/// Created on first use by PlayingVoice and also used as the lock object that serializes
		/// playback requests.
		/// </summary>
		private AudioFilePlayer audioFilePlayer;

		private bool needShow;

		/// <summary>
		/// The marshaler builds data from the native pointer using the length passed in size
		/// (SizeParamIndex = 1). The callback reads nothing and reports 0.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I4)]
		public int TagAliasCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] data, [MarshalAs(UnmanagedType.I4)] int size)
		{
			return 0;
		}

		/// <summary>
		/// Called by the SDK from the runLoop thread. Each exception is caught and logged, and 0 is
		/// returned, so no managed exception reaches native code.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I4)]
		public int MsgProcCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] msg, [MarshalAs(UnmanagedType.I4)] int size)
		{
			try
			{
				// The entire array, sized by size, is decoded as UTF-8 before deserialization.
				string messageJson = Encoding.UTF8.GetString(msg);
				Console.WriteLine("消息通知内容：" + messageJson);
				LogHelper.WriteLog("消息通知内容：" + messageJson, LogType.INFO, "", "");
				jpushMsg jpushMsg = JsonHelper.JsonDeserializeByObj<jpushMsg>(messageJson);
				// The top-level extras value -1 only triggers a log upload; no message model is
				// built.
				if (jpushMsg.extras.alertType == -1)
				{
					EventMgr.TriggerEvent(EventId.NotifyUploadLog);
				}
				else
				{
					MsgMoveModel msgMoveModel = new MsgMoveModel();
					// alertTime fills both DateTime and createTime, and alertId becomes msgId,
					// which the delete and detail requests later match on.
					msgMoveModel.msgType = jpushMsg.m_content.n_extras.alertType;
					msgMoveModel.DateTime = jpushMsg.m_content.n_extras.alertTime;
					msgMoveModel.createTime = jpushMsg.m_content.n_extras.alertTime;
					msgMoveModel.MsgTypeName = jpushMsg.m_content.n_extras.detailMsg;
					msgMoveModel.DeviceCode = jpushMsg.m_content.n_extras.deviceCode;
					msgMoveModel.DeviceName = jpushMsg.m_content.n_extras.deviceName;
					msgMoveModel.msgId = jpushMsg.m_content.n_extras.alertId;
					msgMoveModel.featureId = jpushMsg.m_content.n_extras.featureId;
					// Defaults to false. Types 3, 5, 14, 17, 20, 21 and 23 set it true, and each
					// of 1–7 and 10–28 picks an icon resource. Other types, such as 8 or 136, keep
					// no icon and stay unemphasized.
					msgMoveModel.IsEmphasize = false;
					switch (msgMoveModel.msgType)
					{
					case 1:
						msgMoveModel.BgImageUrl = Application.Current.Resources["OfflineIcon"] as ImageSource;
						break;
					case 2:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ScreenChangeIcon"] as ImageSource;
						break;
					case 3:
						msgMoveModel.BgImageUrl = Application.Current.Resources["PictureAbnormalIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 4:
						msgMoveModel.BgImageUrl = Application.Current.Resources["EpitomeOfTimeIcon"] as ImageSource;
						break;
					case 5:
						msgMoveModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskAiIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 6:
						msgMoveModel.BgImageUrl = Application.Current.Resources["CarAiIcon"] as ImageSource;
						break;
					case 7:
						msgMoveModel.BgImageUrl = Application.Current.Resources["FaceIcon"] as ImageSource;
						break;
					case 10:
						msgMoveModel.BgImageUrl = Application.Current.Resources["OnLineIcon"] as ImageSource;
						break;
					case 11:
						msgMoveModel.BgImageUrl = Application.Current.Resources["SomeoneMovesIcon"] as ImageSource;
						break;
					case 12:
						msgMoveModel.BgImageUrl = Application.Current.Resources["PassengerFlowStatisticsIcon"] as ImageSource;
						break;
					case 13:
						msgMoveModel.BgImageUrl = Application.Current.Resources["KitchenIcon"] as ImageSource;
						break;
					case 14:
						msgMoveModel.BgImageUrl = Application.Current.Resources["SmokeIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 15:
						msgMoveModel.BgImageUrl = Application.Current.Resources["MaskIcon"] as ImageSource;
						break;
					case 16:
						msgMoveModel.BgImageUrl = Application.Current.Resources["PhoneIcon"] as ImageSource;
						break;
					case 17:
						msgMoveModel.BgImageUrl = Application.Current.Resources["FireIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 18:
						msgMoveModel.BgImageUrl = Application.Current.Resources["FacePinganIcon"] as ImageSource;
						break;
					case 19:
						msgMoveModel.BgImageUrl = Application.Current.Resources["CarPinganIcon"] as ImageSource;
						break;
					case 20:
						msgMoveModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskPinganIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 21:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ElephantIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 22:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ElectricVehicleIcon"] as ImageSource;
						break;
					case 23:
						msgMoveModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskWaterIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 24:
						msgMoveModel.BgImageUrl = Application.Current.Resources["DetentionAlarmIcon"] as ImageSource;
						break;
					case 25:
						msgMoveModel.BgImageUrl = Application.Current.Resources["CrowdGatheringIcon"] as ImageSource;
						break;
					case 26:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ProtectiveClothingIcon"] as ImageSource;
						break;
					case 27:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ParabolaIcon"] as ImageSource;
						break;
					case 28:
						msgMoveModel.BgImageUrl = Application.Current.Resources["SafeCapIcon"] as ImageSource;
						break;
					}
					// The model leaves the SDK thread through this event;
					// CallBackGetMsgPushWindowsVisiable moves the remaining work onto the UI
					// dispatcher.
					EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsg, msgMoveModel);
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("消息通知错误：" + ex.Message, LogType.ERROR, "", "");
			}
			return 0;
		}

		private void HandleWindowDeactivated(object obj)
		{
			// Closes the popup through the synchronous UI helper, so the call returns after the
			// change.
			AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变消息菜单栏页面", delegate
			{
				popup.IsOpen = false;
			});
		}

		private void JpushSubscribeMsg()
		{
			LogHelper.WriteLog("订阅 消息推送isInit:" + isInit, LogType.RUNNING, "", "");
			if (!isInit)
			{
				LogHelper.WriteLog("初始化jpush", LogType.RUNNING, "", "");
				try
				{
					// CreateDirectory does nothing if the folder already exists; only IOException
					// is caught, so other exceptions propagate out of this method.
					System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/jpush");
					createData = true;
				}
				catch (System.IO.IOException ex)
				{
					createData = false;
					LogHelper.WriteLog("消息通知创建文件夹错误：" + ex, LogType.INFO, "", "");
				}
				isInit = true;
				// Picks one of two connect addresses by whether the BASEURL setting contains
				// "beta"; both use port 3000.
				if (ConfigurationManager.AppSettings["BASEURL"].Contains("beta"))
				{
					JpushDll.addConnectAddress(Encoding.ASCII.GetBytes("203.0.113.10"), 3000);
				}
				else
				{
					JpushDll.addConnectAddress(Encoding.ASCII.GetBytes("connect-push.example"), 3000);
				}
				string jpushDecryptAppsecret = NetConfig.jpushDecryptAppsecret;
				byte[] appKey = Encoding.ASCII.GetBytes(jpushDecryptAppsecret);
				byte[] appName = Encoding.ASCII.GetBytes("YOUR_APP_PACKAGE_ID");
				// The work directory is passed with a trailing backslash as ASCII bytes.
				string workDirPath = System.Windows.Forms.Application.StartupPath + "\\jpush\\";
				Console.WriteLine(workDirPath);
				byte[] workDir = Encoding.ASCII.GetBytes(workDirPath);
				JpushInitTalleVia jpush = new JpushInitTalleVia();
				jpush.behaviorId = "10001";
				jpush.behaviorName = "极光初始化";
				// init is retried immediately until it returns 0, and each failure sends a
				// status-2 log with an empty registration ID.
				int result = JpushDll.init(appKey, appName, workDir);
				while (result != 0)
				{
					jpush.connectStatus = 2;
					jpush.registrationId = "";
					isInit = false;
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush));
					result = JpushDll.init(appKey, appName, workDir);
				}
				jpush.connectStatus = 1;
				// The 32-byte buffer is decoded whole, so any unused trailing zero bytes remain as
				// '\0' characters in registrationId.
				byte[] registrationIdBuffer = new byte[32];
				// The registration ID is read only after init succeeds, and it is re-read until
				// the call returns 0, with one log sent per failure.
				result = JpushDll.getRegistrationID(registrationIdBuffer);
				string registrationId = Encoding.ASCII.GetString(registrationIdBuffer);
				while (result != 0)
				{
					jpush.registrationId = "";
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush));
					result = JpushDll.getRegistrationID(registrationIdBuffer);
					registrationId = Encoding.ASCII.GetString(registrationIdBuffer);
				}
				jpush.registrationId = registrationId;
				TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush));
				LogHelper.WriteLog("regid:" + registrationId, LogType.RUNNING, "", "");
				// The SDK loop thread is started only during first initialization, after the
				// registration ID is known.
				new Thread(runLoop).Start();
			}
			// The alias steps run on every call, through AsyncExecuteWaitForSeconds with an
			// argument of 1000, whether or not initialization happened in this call.
			AsyncExecuteHelper.AsyncExecuteWaitForSeconds("消息通知内容订阅", delegate
			{
				JpushAliasTalleVia clearAliasLog = new JpushAliasTalleVia();
				clearAliasLog.behaviorId = "10003";
				clearAliasLog.behaviorName = "删除极光别名";
				clearAliasLog.alias = "";
				// Setting an empty alias comes first, and is retried once a second until it
				// returns 0, before the user alias is set.
				int clearAliasResult = JpushDll.setAlias(Encoding.ASCII.GetBytes(""));
				clearAliasLog.aliasCode = clearAliasResult;
				LogHelper.WriteLog("消息通知内容解订阅的状态：" + clearAliasResult, LogType.RUNNING, "", "");
				TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(clearAliasLog));
				while (clearAliasResult != 0)
				{
					Thread.Sleep(1000);
					clearAliasResult = JpushDll.setAlias(Encoding.ASCII.GetBytes(""));
					clearAliasLog.aliasCode = clearAliasResult;
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(clearAliasLog));
				}
				LogHelper.WriteLog("消息通知内容解订阅成功", LogType.RUNNING, "", "");
				JpushAliasTalleVia setAliasLog = new JpushAliasTalleVia();
				setAliasLog.behaviorId = "10002";
				setAliasLog.behaviorName = "设置极光别名";
				// The alias joins a fixed prefix and the user ID; a userId of 42 gives
				// "vcp_alert_42".
				int setAliasResult = JpushDll.setAlias(Encoding.ASCII.GetBytes("vcp_alert_" + LoginUserModel.userId));
				LogHelper.WriteLog("消息通知内容订阅的状态：" + setAliasResult, LogType.RUNNING, "", "");
				setAliasLog.alias = "vcp_alert_" + LoginUserModel.userId;
				setAliasLog.aliasCode = setAliasResult;
				TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(setAliasLog));
				// Retries once a second until the expected result is reached: 0 if the work
				// directory was created, -899 if it was not.
				while (createData ? (setAliasResult != 0) : (setAliasResult != -899))
				{
					Thread.Sleep(1000);
					setAliasResult = JpushDll.setAlias(Encoding.ASCII.GetBytes("vcp_alert_" + LoginUserModel.userId));
					setAliasLog.alias = "vcp_alert_" + LoginUserModel.userId;
					setAliasLog.aliasCode = setAliasResult;
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(setAliasLog));
				}
				LogHelper.WriteLog("消息通知内容订阅的状态：" + setAliasResult, LogType.RUNNING, "", "");
				// Success is logged only for 0, so the -899 exit path ends without this message.
				if (setAliasResult == 0)
				{
					LogHelper.WriteLog("消息通知内容订阅成功", LogType.RUNNING, "", "");
				}
			}, 1000);
			// Logged right away, before the deferred alias steps have run.
			LogHelper.WriteLog("消息通知内容订阅的id：vcp_alert_" + LoginUserModel.userId, LogType.INFO, "", "");
		}

		/// <summary>
		/// Runs on the thread started by JpushSubscribeMsg. Both callbacks are registered before
		/// the SDK loop starts, so incoming messages already have handlers.
		/// </summary>
		public void runLoop()
		{
			JpushDll.setTagAliasCallback(JpushTagaliasCallBack);
			JpushDll.setMsgCallback(JpushMsgCallBack);
			JpushDll.runLoop();
		}

		public void PlayingVoice()
		{
			try
			{
				// The work runs as a task, so the caller returns at once; the try/catch around it
				// covers only the task's creation.
				Task.Factory.StartNew(delegate
				{
					isPlayingMp3 = false;
					if (audioFilePlayer == null)
					{
						audioFilePlayer = new AudioFilePlayer();
					}
					// The lock serializes overlapping requests, so one request's state check and
					// reopen cannot interleave with another's.
					lock (audioFilePlayer)
					{
						if (wavePlayer == null)
						{
							Console.WriteLine("wavePlayer == null进行第一次播放！");
							wavePlayer = audioFilePlayer.openAudioFile(System.Windows.Forms.Application.StartupPath + "\\Music\\warning.mp3");
						}
						Console.WriteLine($"此时的告警音频播放状态为：{wavePlayer.PlaybackState}");
						// While the current sound is playing, the request polls every 100 ms and
						// marks isPlayingMp3. When playback ends, that flag keeps this request
						// from opening the file again.
						while (wavePlayer.PlaybackState == PlaybackState.Playing)
						{
							isPlayingMp3 = true;
							Thread.Sleep(100);
							Console.WriteLine("告警声音正在播放中，不反复播放！");
						}
						// Reached without waiting only when the player was not playing at the
						// check; then the file is opened again for a fresh play.
						if (!isPlayingMp3)
						{
							Console.WriteLine("再次触发告警声音！");
							wavePlayer = audioFilePlayer.openAudioFile(System.Windows.Forms.Application.StartupPath + "\\Music\\warning.mp3");
							Thread.Sleep(20);
						}
					}
				});
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("播放告警声音发生异常！" + ex.ToString(), LogType.ERROR, "", "");
			}
		}
    }
}
