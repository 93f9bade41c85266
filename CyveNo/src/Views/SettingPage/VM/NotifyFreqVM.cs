/*
 * Loads and saves how often each of four alert categories is pushed as a notification, keeping one
 * combo box index per category. Window_Load registers two event listeners and requests the current
 * settings; the reply callback turns each returned interval of 1, 5, 10 or 30 into an index from 0
 * to 3 and stores it under the category named by bigAlertType. Once that load is over, every combo
 * box change sends its own save request, so OK only closes the window. Window_Closing removes the
 * listeners that Window_Load added.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    public class NotifyFreqVM : ViewModelBase
    {
        /// <summary>
        /// Stays null when the constructor argument is not a NotifyFreqWindow.
        /// </summary>
        private NotifyFreqWindow window = null;
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase OkCommand { get; set; }

        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// 加载
        /// </summary>
        public Visibility LoadingVisiable
        {
            get
            {
                return _loadingVisiable;
            }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// Index 2 matches an interval of 10 in the mapping used by both callbacks, so this
        /// category starts at 10 and the others start at 1.
        /// </summary>
        private int _moveTimeIndex = 2;
        /// <summary>
        /// 长时间异动间隔
        /// </summary>
        public int MoveTimeIndex
        {
            get
            {
                return _moveTimeIndex;
            }
            set
            {
                _moveTimeIndex = value;
                OnPropertyChanged(() => MoveTimeIndex);
            }
        }
        private int _lineStateTimeIndex;
        /// <summary>
        /// 离线掉线间隔
        /// </summary>
        public int LineStateTimeIndex
        {
            get
            {
                return _lineStateTimeIndex;
            }
            set
            {
                _lineStateTimeIndex = value;
                OnPropertyChanged(() => LineStateTimeIndex);
            }
        }

        private int _aiMsgTimeIndex;
        /// <summary>
        /// ai消息间隔
        /// </summary>
        public int AiMsgTimeIndex
        {
            get
            {
                return _aiMsgTimeIndex;
            }
            set
            {
                _aiMsgTimeIndex = value;
                OnPropertyChanged(() => AiMsgTimeIndex);
            }
        }

        private int _applyTimeIndex;
        /// <summary>
        /// 应用服务间隔
        /// </summary>
        public int ApplyTimeIndex
        {
            get
            {
                return _applyTimeIndex;
            }
            set
            {
                _applyTimeIndex = value;
                OnPropertyChanged(() => ApplyTimeIndex);
            }
        }

        private string _MsgPushId;
        /// <summary>
        /// 消息推送配置的id
        /// </summary>
        public string MsgPushId
        {
            get
            {
                return _MsgPushId;
            }
            set
            {
                _MsgPushId = value;
                OnPropertyChanged(() => MsgPushId);
            }
        }

        /// <summary>
        /// While true, ComboBox_SelectionChanged sends nothing, so values set during the initial
        /// load are not written back to the server. It is cleared on the error, exception and
        /// completion paths of the get callback.
        /// </summary>
        private bool initLoad = true;
        public NotifyFreqVM(object obj, string msgPushId)
        {
            if (obj != null)
                window = obj as NotifyFreqWindow;

            this.Window_LoadedCommand = new CommandBase(Window_Load, null);
            this.Window_ClosingCommand = new CommandBase(Window_Closing, null);
            this.OkCommand = new CommandBase(OkExcute, null);
            this.MsgPushId = msgPushId;
        }

        #region 窗体操作事件
        private void Window_Load(object obj)
        {
            // The listeners are registered before the request is sent, so a quick reply is not
            // missed.
            EventMgr.AddListener(S_SetMsgPushConfig._ID, CallBackMsgPushConfig);
            EventMgr.AddListener(S_GetMsgPushConfig._ID, CallBackGetMsgPushConfig);
            // Each LoadingVisiable write is guarded by a check, so a property change is raised
            // only when the value really changes.
            if (LoadingVisiable != Visibility.Visible)
                LoadingVisiable = Visibility.Visible;

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // The get request carries an empty parameter set; the answer arrives through
            // CallBackGetMsgPushConfig.
            HttpMgr.SendPost(S_GetMsgPushConfig._ID, S_GetMsgPushConfig._URL, parameters);
        }

        /// <summary>
        /// 当查询用户的警告通知配置属性API的回调通知
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMsgPushConfig(object pArg)
        {
            try
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取消息通知数据", () =>
                {
                    S_GetMsgPushConfig data = pArg as S_GetMsgPushConfig;
                    // A nonzero code hides the loading indicator, shows the server message and
                    // ends the initial-load phase without applying any values.
                    if (data.code != 0)
                    {
                        if (LoadingVisiable != Visibility.Collapsed)
                            LoadingVisiable = Visibility.Collapsed;

                        CyveNo.ViewModels.NetDataCommon.ShowNetMsg(data);
                        initLoad = false;
                        return;
                    }

                    if (data.data != null && data.data.noticeIntervalList != null)
                    {
                        foreach (NoticeIntervaDto msgpush in data.data.noticeIntervalList)
                        {
                            // Example: noticeInterval 10 gives index 2, and with bigAlertType 2
                            // sets LineStateTimeIndex to 2. Any interval outside 1, 5, 10 and 30
                            // falls back to index 0.
                            int timeIndex = 0;
                            switch (msgpush.noticeInterval)
                            {
                                case 1: timeIndex = 0; break;
                                case 5: timeIndex = 1; break;
                                case 10: timeIndex = 2; break;
                                case 30: timeIndex = 3; break;
                                default: timeIndex = 0; break;
                            }

                            // Entries whose bigAlertType is not 1 to 4 are ignored.
                            switch (msgpush.bigAlertType)
                            {
                                case 1:
                                    MoveTimeIndex = timeIndex;
                                    break;
                                case 2:
                                    LineStateTimeIndex = timeIndex;
                                    break;
                                case 3:
                                    AiMsgTimeIndex = timeIndex;
                                    break;
                                case 4:
                                    ApplyTimeIndex = timeIndex;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        LogHelper.WriteLog("getAlertUserConfAttr接口返回的data对象为null", LogType.WARN);
                    }
                });
                // Runs after the UI-invoke call returns. initLoad is cleared here only when the
                // indicator is still visible.
                if (LoadingVisiable != Visibility.Collapsed)
                {
                    LoadingVisiable = Visibility.Collapsed;
                    initLoad = false;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown by the invoke call also ends the loading state and the
                // initial-load phase, and the user sees the exception message.
                if (LoadingVisiable != Visibility.Collapsed)
                    LoadingVisiable = Visibility.Collapsed;

                CyveNo.ViewModels.MessageBox_Ext.Show("获取消息告警数据异常！" + ex.Message);
                initLoad = false;
                return;
            }
        }

        private void Window_Closing(object obj)
        {
            // Removes the same two handlers that Window_Load added, so this view model is no
            // longer called after the window closes.
            EventMgr.RemoveListener(S_SetMsgPushConfig._ID, CallBackMsgPushConfig);
            EventMgr.RemoveListener(S_GetMsgPushConfig._ID, CallBackGetMsgPushConfig);
        }

        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="obj"></param>
        private void OkExcute(object obj)
        {
            // Nothing is saved here, because each selection change has already sent its own save
            // request.
            Window.GetWindow(window).Close();
        }
        #endregion

        #region 回调通知
        /// <summary>
        /// 当消息推送配置接口API的回调通知
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackMsgPushConfig(object pArg)
        {
            // Only hides the indicator; the result of the save is not inspected.
            if (LoadingVisiable != Visibility.Collapsed)
                LoadingVisiable = Visibility.Collapsed;
        }
        #endregion

        #region 控件选中状态改变
        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes made before the initial configuration arrives are ignored, not saved.
            if (initLoad)
                return;

            ComboBox comboBox = sender as ComboBox;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Each combo box name maps to one bigAlertType from 1 to 4. A combo box with any other
            // name adds no bigAlertType, but the request is still sent.
            switch (comboBox.Name)
            {
                case "MoveComboBox":
                    MoveTimeIndex = comboBox.SelectedIndex;
                    parameters.Add("bigAlertType", "1");
                    break;
                case "LineStateComboBox":
                    LineStateTimeIndex = comboBox.SelectedIndex;
                    parameters.Add("bigAlertType", "2");
                    break;
                case "AiMsgComboBox":
                    AiMsgTimeIndex = comboBox.SelectedIndex;
                    parameters.Add("bigAlertType", "3");
                    break;
                case "ApplyComboBox":
                    ApplyTimeIndex = comboBox.SelectedIndex;
                    parameters.Add("bigAlertType", "4");
                    break;
            }

            string noticeInterval;
            // Reverses the load mapping: index 3 becomes "30". A selection index of -1 or any
            // other index outside 0 to 3 is sent as "1".
            switch (comboBox.SelectedIndex)
            {
                case 0: noticeInterval = "1"; break;
                case 1: noticeInterval = "5"; break;
                case 2: noticeInterval = "10"; break;
                case 3: noticeInterval = "30"; break;
                default: noticeInterval = "1"; break;
            }
            parameters.Add("noticeIntervalBigAlertType", noticeInterval);
            // MsgPushId comes from the constructor and tells the server which push configuration
            // record to update.
            parameters.Add("id", MsgPushId);
            if (LoadingVisiable != Visibility.Visible)
                LoadingVisiable = Visibility.Visible;

            // The reply arrives through CallBackMsgPushConfig, which hides the loading indicator
            // again.
            HttpMgr.SendPost(S_SetMsgPushConfig._ID, S_SetMsgPushConfig._URL, parameters);
        }
        #endregion
    }
}
