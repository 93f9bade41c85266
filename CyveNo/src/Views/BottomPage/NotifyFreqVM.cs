/*
 * Lets the user pick a notification interval for each of four alert categories and keeps the
 * choice in step with the server. On window load it subscribes to the get and set responses, shows
 * the loading mask and posts an empty get request. CallBackGetMsgPushConfig turns the returned
 * intervals into combo indices, and ComboBox_SelectionChanged turns a new selection back into an
 * interval and posts it with MsgPushId. The initLoad flag keeps selection changes from posting
 * until the get response has been handled. LoadingVisiable is shown before each request and hidden
 * by the matching callback, and Window_Closing removes both listeners added in Window_Load.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Views.SettingPage;
using CyveNo.ViewModels;
using IModelDataHandle;

namespace CyveNo.Views.BottomPage
{
    public class NotifyFreqVM : ViewModelBase
    {
        /// <summary>
        /// 背景遮罩层
        /// </summary>
        private Visibility _loadingVisiable = System.Windows.Visibility.Collapsed;

        /// <summary>
        /// Combo indices 0 to 3 stand for the interval values 1, 5, 10 and 30 used in requests and
        /// responses. MoveTimeIndex starts at 2 (interval 10) and the other three at 0 (interval 1)
        /// until the server answers.
        /// </summary>
        private int _moveTimeIndex = 2;
        private int _lineStateTimeIndex;
        private int _aiMsgTimeIndex;
        private int _applyTimeIndex;
        /// <summary>
        /// Host element that OkExcute uses to find and close the enclosing Window. It stays null
        /// when the constructor receives null or an object of another type.
        /// </summary>
        private NotifyFreqWindow window;
        /// <summary>
        /// Sent as "id" with every set request built in ComboBox_SelectionChanged.
        /// </summary>
        private string _MsgPushId;

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase OkCommand { get; set; }

        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set { _loadingVisiable = value; OnPropertyChanged(() => LoadingVisiable); }
        }

        public int MoveTimeIndex
        {
            get { return _moveTimeIndex; }
            set { _moveTimeIndex = value; OnPropertyChanged(() => MoveTimeIndex); }
        }
        public int LineStateTimeIndex
        {
            get { return _lineStateTimeIndex; }
            set { _lineStateTimeIndex = value; OnPropertyChanged(() => LineStateTimeIndex); }
        }
        public int AiMsgTimeIndex
        {
            get { return _aiMsgTimeIndex; }
            set { _aiMsgTimeIndex = value; OnPropertyChanged(() => AiMsgTimeIndex); }
        }
        public int ApplyTimeIndex
        {
            get { return _applyTimeIndex; }
            set { _applyTimeIndex = value; OnPropertyChanged(() => ApplyTimeIndex); }
        }
        public string MsgPushId
        {
            get { return _MsgPushId; }
            set { _MsgPushId = value; OnPropertyChanged(() => MsgPushId); }
        }

        /// <summary>
        /// While this is true, ComboBox_SelectionChanged returns without posting. It is cleared
        /// only in CallBackGetMsgPushConfig: on a failure code, on an exception, or when that
        /// method hides a still-visible mask.
        /// </summary>
        private bool initLoad = true;
        /// <summary>
        /// The commands are wired here, but no request is sent until Window_LoadedCommand runs.
        /// </summary>
        public NotifyFreqVM(object obj,string msgPushId)
        {
            if (obj != null)
            {
                this.window = obj as NotifyFreqWindow;
            }
            this.Window_LoadedCommand = new CommandBase(Window_Load);
            this.Window_ClosingCommand = new CommandBase(Window_Closing);
            this.OkCommand = new CommandBase(OkExcute);
            MsgPushId = msgPushId;
        }

        /// <summary>
        /// Both listeners are added before the request is posted, so a handler is registered for
        /// each response ID when HttpMgr raises it. The get request carries no parameters.
        /// </summary>
        private void Window_Load(object obj)
        {
            //消息订阅
            EventMgr.AddListener(S_SetMsgPushConfig._ID, CallBackMsgPushConfig);
            EventMgr.AddListener(S_GetMsgPushConfig._ID, CallBackGetMsgPushConfig);
            //初始化数据
            if(LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = System.Windows.Visibility.Visible;
            }
            Dictionary<string, string> data = new Dictionary<string, string>();
            HttpMgr.SendPost(S_GetMsgPushConfig._ID, S_GetMsgPushConfig._URL, data);
        }

        /// <summary>
        /// Handles the get response. On success each entry maps noticeInterval to an index (1→0,
        /// 5→1, 10→2, 30→3, anything else →0), and bigAlertType 1 to 4 picks which index property
        /// receives it; other types are ignored. For example, bigAlertType 2 with noticeInterval 30
        /// sets LineStateTimeIndex to 3.
        /// </summary>
        private void CallBackGetMsgPushConfig(object pArg)
        {
            try
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取消息通知数据", (Action)delegate
                {
                    var info = pArg as S_GetMsgPushConfig;
                    // On a failure code the mask is hidden, the server message is shown and
                    // selection handling is unlocked before returning.
                    if (info.code != NetState.Succeed)
                    {
                        if (LoadingVisiable != Visibility.Collapsed)
                        {
                            LoadingVisiable = System.Windows.Visibility.Collapsed;
                        }
                        NetDataCommon.ShowNetMsg(info);
                        initLoad = false;
                        return;
                    }
                    // A missing data object or interval list only writes an error log and leaves
                    // the current indices as they are.
                    if (info.data != null && info.data.noticeIntervalList != null)
                    {
                        foreach (var noticeDTO in info.data.noticeIntervalList)
                        {
                            int index = 0;
                            switch (noticeDTO.noticeInterval)
                            {
                                case 1:
                                    index = 0;
                                    break;
                                case 5:
                                    index = 1;
                                    break;
                                case 10:
                                    index = 2;
                                    break;
                                case 30:
                                    index = 3;
                                    break;
                                default:
                                    index = 0;
                                    break;
                            }
                            switch (noticeDTO.bigAlertType)
                            {
                                case 1:
                                    MoveTimeIndex = index;
                                    break;
                                case 2:
                                    LineStateTimeIndex = index;
                                    break;
                                case 3:
                                    AiMsgTimeIndex = index;
                                    break;
                                case 4:
                                    ApplyTimeIndex = index;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        LogHelper.WriteLog("getAlertUserConfAttr接口返回的data对象为null", LogType.Error);
                    }
                });
                // This runs after the delegate has been handed to AsyncExecuteAppUIInvoke.
                // initLoad is cleared only inside this branch, so it stays true if the mask was
                // already collapsed at this point.
                if (LoadingVisiable != Visibility.Collapsed)
                {
                    LoadingVisiable = System.Windows.Visibility.Collapsed;
                    initLoad = false;
                }
            }
            catch (Exception ex)
            {
                //重置遮罩层显示状态
                if (LoadingVisiable != Visibility.Collapsed)
                {
                    LoadingVisiable = System.Windows.Visibility.Collapsed;
                }
                // The error text is shown and initLoad is cleared, so later combo changes are
                // still sent.
                MessageBox_Ext.Show("获取消息告警数据异常！" + ex.Message);
                initLoad = false;
            }
        }


        /// <summary>
        /// Removes the same two delegates registered in Window_Load, so responses raised after the
        /// window closes no longer reach this instance through EventMgr.
        /// </summary>
        private void Window_Closing(object obj)
        {
            EventMgr.RemoveListener(S_SetMsgPushConfig._ID, CallBackMsgPushConfig);
            EventMgr.RemoveListener(S_GetMsgPushConfig._ID, CallBackGetMsgPushConfig);
        }

        private void OkExcute(object obj)
        {
            // Closes whichever Window contains the host element passed to the constructor.
            Window.GetWindow(this.window).Close();
        }

        /// <summary>
        /// Handles the set response only by hiding the mask shown in ComboBox_SelectionChanged; the
        /// result code is not examined.
        /// </summary>
        private void CallBackMsgPushConfig(object pArg)
        {
            //重置遮罩层显示状态
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds a set request from the combo that changed. Its Name selects bigAlertType 1 to 4
        /// and updates the matching index property, and SelectedIndex is mapped back to the
        /// interval value, the inverse of the mapping in CallBackGetMsgPushConfig. For example,
        /// ApplyComboBox at index 1 posts bigAlertType "4" with noticeIntervalBigAlertType "5".
        /// </summary>
        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (initLoad)
                return;
            ComboBox comboBox = sender as ComboBox;
            Dictionary<string, string> data = new Dictionary<string, string>();
            switch (comboBox.Name)
            {
                case "MoveComboBox":
                    MoveTimeIndex = comboBox.SelectedIndex;
                    data.Add("bigAlertType", "1");
                    break;
                case "LineStateComboBox":
                    LineStateTimeIndex = comboBox.SelectedIndex;
                    data.Add("bigAlertType", "2");
                    break;
                case "AiMsgComboBox":
                    AiMsgTimeIndex = comboBox.SelectedIndex;
                    data.Add("bigAlertType", "3");
                    break;
                case "ApplyComboBox":
                    ApplyTimeIndex = comboBox.SelectedIndex;
                    data.Add("bigAlertType", "4");
                    break;
                // A combo with any other Name adds no bigAlertType, yet the request is still
                // posted with the interval and id.
                default:
                    break;
            }
            switch (comboBox.SelectedIndex)
            {
                case 0:
                    data.Add("noticeIntervalBigAlertType", "1");
                    break;
                case 1:
                    data.Add("noticeIntervalBigAlertType", "5");
                    break;
                case 2:
                    data.Add("noticeIntervalBigAlertType", "10");
                    break;
                case 3:
                    data.Add("noticeIntervalBigAlertType", "30");
                    break;
                // An index outside 0 to 3, such as -1 when nothing is selected, is sent as
                // interval "1".
                default:
                    data.Add("noticeIntervalBigAlertType", "1");
                    break;
            }
            data.Add("id", this.MsgPushId);
            //设置遮罩层
            if (LoadingVisiable != System.Windows.Visibility.Visible)
            {
                LoadingVisiable = System.Windows.Visibility.Visible;
            }
            HttpMgr.SendPost(S_SetMsgPushConfig._ID, S_SetMsgPushConfig._URL, data);
        }
    }
}
