/*
 * Lists one device's videos in a window and plays the chosen one, holding progress, time labels
 * and button states in bindable properties. On load it sends a GET for the device's list. The list
 * callback fills VideoPhotoList, selects the first entry, and then either plays the URL that came
 * with the list or asks for one through QueryTimePhotoVideo. Choosing another entry or pressing
 * replay posts a request for that record, and its callback stores the URL and duration on
 * CurrentVideoPhotoItem before SetVideoUIToReadyPlay passes the URL to PlayUrl. Each request adds
 * an EventMgr listener that its callback removes first, and SetPlayUI switches among numbered sets
 * of UI flags.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 时光缩影视频播放窗口
    /// </summary>
    public class EpitomeTimeVideoWindowVM : ViewModelBase
    {

        #region 参数化属性

        private string _deviceName;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }
        private string _deviceCode;
        /// <summary>
        /// 设备Code
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return _deviceCode;
            }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }
        private ObservableCollection<VideoPhotoItem> _videoPhotoList;
        /// <summary>
        /// 视频列表集合
        /// </summary>
        public ObservableCollection<VideoPhotoItem> VideoPhotoList
        {
            get
            {
                return _videoPhotoList;
            }
            set
            {
                _videoPhotoList = value;
                OnPropertyChanged(() => VideoPhotoList);
            }
        }
        private VideoPhotoItem _currentVideoPhoto;
        /// <summary>
        /// 当前视频信息
        /// </summary>
        public VideoPhotoItem CurrentVideoPhotoItem
        {
            get
            {
                return _currentVideoPhoto;
            }
            set
            {
                _currentVideoPhoto = value;
                OnPropertyChanged(() => CurrentVideoPhotoItem);
            }
        }
        /// <summary>
        /// 时光缩影视频播放窗口
        /// </summary>
        private Views.EpitomeTimeVideoWindow m_EpitomeTimeVideoWin;
        /// <summary>
        /// 当前播放时间
        /// </summary>
        private long m_currentSeconds = 0;
        /// <summary>
        /// 媒体时间总数
        /// </summary>
        private long m_totalSeconds = 0;
        /// <summary>
        /// 视频拖动时间
        /// </summary>
        public DateTime DtSeekTime;
        /// <summary>
        /// 云眼视频进度条的视频拖动条
        /// </summary>
        public bool m_IsDraggingVideoSilder = false;
        /// <summary>
        /// Read once from the executable's appSettings in the constructor and readonly afterwards.
        /// </summary>
        public readonly string Core;
        /// <summary>
        /// 时间-开始
        /// </summary>
        private string _cloudStartTime;
        public string CloudStartTime
        {
            get
            {
                return _cloudStartTime;
            }
            set
            {
                _cloudStartTime = value;
                this.OnPropertyChanged(() => CloudStartTime);
            }
        }
        /// <summary>
        /// 时间-结束
        /// </summary>
        private string _cloudEndTime;
        public string CloudEndTime
        {
            get
            {
                return _cloudEndTime;
            }
            set
            {
                _cloudEndTime = value;
                this.OnPropertyChanged(() => CloudEndTime);
            }
        }
        /// <summary>
        /// Starts true, but the load handler calls SetPlayUI(1), which sets it false before any
        /// video is requested.
        /// </summary>
        private bool _playing = true;
        /// <summary>
        /// 是否播放状态
        /// </summary>
        public bool Playing
        {
            get
            {
                return _playing;
            }
            set
            {
                _playing = value;
                this.OnPropertyChanged(() => Playing);
            }
        }
        /// <summary>
        /// 工具栏的可用状态
        /// </summary>
        private bool _isEnabledToolsBar;
        public bool IsEnabledToolsBar
        {
            get
            {
                return _isEnabledToolsBar;
            }
            set
            {
                _isEnabledToolsBar = value;
                this.OnPropertyChanged(() => IsEnabledToolsBar);
            }
        }
        /// <summary>
        /// 视频值
        /// </summary>
        private int _VideoValue;
        public int VideoValue
        {
            get
            {
                return _VideoValue;
            }
            set
            {
                _VideoValue = value;
                this.OnPropertyChanged(() => VideoValue);
            }
        }
        /// <summary>
        /// 视频值的可用状态
        /// </summary>
        private bool _videoValueEnabled = true;
        public bool VideoValueEnabled
        {
            get
            {
                return _videoValueEnabled;
            }
            set
            {
                _videoValueEnabled = value;
                this.OnPropertyChanged(() => VideoValueEnabled);
            }
        }
        /// <summary>
        /// 播放按钮的状态
        /// </summary>
        private bool _canBePlayBtnControl = true;
        public bool CanBePlayBtnControl
        {
            get
            {
                return _canBePlayBtnControl;
            }
            set
            {
                _canBePlayBtnControl = value;
                this.OnPropertyChanged(() => CanBePlayBtnControl);
            }
        }
        /// <summary>
        /// 重新播放按钮的状态
        /// </summary>
        private bool _canBePlayAgainBtnControl = true;
        public bool CanBePlayAgainBtnControl
        {
            get
            {
                return _canBePlayAgainBtnControl;
            }
            set
            {
                _canBePlayAgainBtnControl = value;
                this.OnPropertyChanged(() => CanBePlayAgainBtnControl);
            }
        }
        private bool _isPauseEnable;
        /// <summary>
        /// 是否暂停按钮的状态
        /// </summary>
        public bool IsPauseEnable
        {
            get
            {
                return _isPauseEnable;
            }
            set
            {
                _isPauseEnable = value;
                this.OnPropertyChanged(() => IsPauseEnable);
            }
        }
        private bool _isShowWeakNet;
        /// <summary>
        /// 是否显示弱网
        /// </summary>
        public bool IsShowWeakNet
        {
            get
            {
                return _isShowWeakNet;
            }
            set
            {
                _isShowWeakNet = value;
                this.OnPropertyChanged(() => IsShowWeakNet);
            }
        }
        private bool _isShowBackground = true;
        /// <summary>
        /// 是否显示背景
        /// </summary>
        public bool IsShowBackground
        {
            get
            {
                return _isShowBackground;
            }
            set
            {
                _isShowBackground = value;
                this.OnPropertyChanged(() => IsShowBackground);
            }
        }
        /// <summary>
        /// 是否显示加载
        /// </summary>
        private bool _isLoading;
        public bool IsShowLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                this.OnPropertyChanged(() => IsShowLoading);
            }
        }
        /// <summary>
        /// 是否显示再看一遍
        /// </summary>
        private bool _isPlayAgainVisible;
        public bool IsPlayAgainVisible
        {
            get
            {
                return _isPlayAgainVisible;
            }
            set
            {
                _isPlayAgainVisible = value;
                this.OnPropertyChanged(() => IsPlayAgainVisible);
            }
        }
        private bool _isListShow = true;
        /// <summary>
        /// 是否显示视频列表区域
        /// </summary>
        public bool IsListShow
        {
            get
            {
                return _isListShow;
            }
            set
            {
                _isListShow = value;
                OnPropertyChanged(() => IsListShow);
            }
        }
        #endregion

        #region 参数化命令

        /// <summary>
        /// 视频照片列表Load命令
        /// </summary>
        public CommandBase VideoPhotoListWinLoadCmd { get; set; }

        /// <summary>
        /// 视频照片列表UnLoad命令
        /// </summary>
        public CommandBase VideoPhotoListWinUnLoadCmd { get; set; }

        /// <summary>
        /// 视频照片列表关闭命令
        /// </summary>
        public CommandBase VideoPhotoListWinClosedCmd { get; set; }

        /// <summary>
        /// 播放页面暂停命令
        /// </summary>
        public CommandBase VideoPauseCommand { get; set; }
        /// <summary>
        /// 播放页面重新播放命令
        /// </summary>
        public CommandBase VideoPlayAgainCommand { get; set; }
        /// <summary>
        /// Guards the replay button: it is cleared when a replay request is sent and set again when
        /// CallBackQueryTimePhotoVideo runs, so clicks in between are only logged.
        /// </summary>
        private bool _hadCompleted = true;

        #endregion

        /// <summary>
        /// 时光缩影视频播放窗口VM构造函数
        /// </summary>
        public EpitomeTimeVideoWindowVM(Views.EpitomeTimeVideoWindow epitomeTimeVideoWindow, EpitomeTimeItem epitomeTimeItem)
        {
            // Opens the configuration of the running executable, not a per-user file, because
            // ConfigurationUserLevel.None is passed.
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            Core = config.AppSettings.Settings["Core"].Value;

            m_EpitomeTimeVideoWin = epitomeTimeVideoWindow;

            DeviceCode = epitomeTimeItem.DeviceCode;
            DeviceName = epitomeTimeItem.DeviceName;
            // The collection is created only here, so the list callback adds to this same instance
            // and bindings to it stay valid.
            VideoPhotoList = new ObservableCollection<VideoPhotoItem>();

            //视频照片列表Load命令
            VideoPhotoListWinLoadCmd = new CommandBase(VideoPhotoListWinLoadExcute);

            //视频照片列表UnLoad命令
            VideoPhotoListWinUnLoadCmd = new CommandBase(VideoPhotoListWinUnLoadExcute);

            //视频照片列表关闭命令
            VideoPhotoListWinClosedCmd = new CommandBase(VideoPhotoListWinClosedExcute);

            //播放页面暂停命令
            VideoPauseCommand = new CommandBase(VideoPauseExcute);

            //播放页面重新播放命令
            VideoPlayAgainCommand = new CommandBase(VideoPlayAgainExcute);

            // Both labels must be non-blank for PositionChangedCallBack to update progress, so
            // they start as "00:00" rather than null.
            CloudStartTime = CloudEndTime = "00:00";

        }
        #region 命令执行
        /// <summary>
        /// 视频照片列表关联页面Load事件执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void VideoPhotoListWinLoadExcute(object obj)
        {
            // The UI is put into the failure state (1) first, so the toolbar stays disabled until
            // a URL is ready and state 2 is applied.
            Init();
            SetPlayUI(1);
            // The listener is added before the request is sent, so the response event cannot
            // arrive with no handler registered; the callback removes it again.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoList._ID, CallBackQueryTimePhotoList);

            Dictionary<string, string> dicGetPhotoList = new Dictionary<string, string>();
            dicGetPhotoList.Add("deviceCode", this.DeviceCode);
            HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoList._ID, IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoList._URL, dicGetPhotoList);
        }

        /// <summary>
        /// 播放进度条显示回调
        /// </summary>
        /// <param name="second"></param>
        private void PositionChangedCallBack(long second)
        {
            // While the user drags the slider, player position reports are ignored so they don't
            // move the thumb or overwrite the time label the drag is showing.
            if (!m_IsDraggingVideoSilder)
            {
                System.Console.WriteLine("时光缩影视频回调播放时间：" + second.ToString());
                this.m_currentSeconds = second;
                // If SetDragCompletedToPlay cleared CloudStartTime to "" because the total was
                // zero, updates stop here until SetVideoUIInfo writes the labels again.
                if (!string.IsNullOrWhiteSpace(this.CloudStartTime) && !string.IsNullOrWhiteSpace(this.CloudEndTime))
                {
                    // secondPart is the number of seconds in one percent of the video; with
                    // m_totalSeconds = 200 it is 2.0, and with a zero total the progress value is
                    // left unchanged.
                    double secondPart = m_totalSeconds / 100.0;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度", () =>
                    {
                        if (secondPart > 0)
                        {
                            double tt = second / secondPart;
                            // Adds one to the rounded percent unless that would pass 100: second =
                            // 50 of 200 gives tt = 25 and VideoValue 26; second = 199 gives tt =
                            // 99.5, Convert.ToInt32 rounds to even 100, 101 is over 100, so
                            // VideoValue stays 100.
                            this.VideoValue = Convert.ToInt32(tt) + 1 <= 100 ? Convert.ToInt32(tt) + 1 : Convert.ToInt32(tt);
                        }
                        // The label shows one second ahead of the reported position until the last
                        // second; with total 200, position 150 shows "02:31".
                        if (this.m_currentSeconds + 1 < this.m_totalSeconds)
                        {
                            this.CloudStartTime = ConvertLongToTimeStr(this.m_currentSeconds + 1);
                        }
                        else
                        {
                            // At the last second the video counts as finished only if progress
                            // reached 100: the label is pinned to the total, the end state (5)
                            // shows the play-again control, and the weak-network hint is cleared.
                            if (this.VideoValue >= 100)
                            {
                                this.CloudStartTime = ConvertLongToTimeStr(this.m_totalSeconds);
                                SetPlayUI(5);
                                if (IsShowWeakNet)
                                {
                                    IsShowWeakNet = false;
                                }
                            }
                            else
                            {
                                this.CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
                            }
                        }
                    });
                }
            }
        }
        /// <summary>
        /// 视频照片列表关联页面UnLoad事件执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void VideoPhotoListWinUnLoadExcute(object obj)
        {
        }

        /// <summary>
        /// 视频照片列表关联页面关闭事件执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void VideoPhotoListWinClosedExcute(object obj)
        {
            try
            {
                Dispose();
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("关闭时光缩影窗口发生异常：" + e.ToString(), LogType.Error);
            }
        }
        /// <summary>
        /// 时光缩影图片列表回调事件
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackQueryTimePhotoList(object pArg)
        {
            // Removed first so this handler runs for one response only; a later list request would
            // have to add it again.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoList._ID, CallBackQueryTimePhotoList);
            if (pArg == null) return;
            var receiveData = pArg as IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoList;
            LogHelper.WriteLog("获取时光缩影视频接口返回数据:" + DrareTra.Helpers.JsonHelper.JsonSerializerByObj(receiveData, false));
            // code 0 marks success; any other code shows the server message and closes the window.
            if (receiveData.code == 0)
            {
                //异常处理
                try
                {
                    if (receiveData.data != null && receiveData.data.videoList != null && receiveData.data.videoList.Count > 0)
                    {
                        // The list area is shown again in case an earlier empty response hid it.
                        IsListShow = true;
                        foreach (var item in receiveData.data.videoList)
                        {
                            VideoPhotoItem videoPhotoItem = new VideoPhotoItem();
                            videoPhotoItem.recordId = item.recordId;
                            // Assumes the first eight characters of dateTime are year, month and
                            // day digits and turns them into yyyy-MM-dd; a shorter string throws
                            // ArgumentOutOfRangeException, which the catch below logs and shows.
                            videoPhotoItem.VideoDateTime = item.dateTime.Substring(0, 4) + "-" + item.dateTime.Substring(4, 2) + "-" + item.dateTime.Substring(6, 2);
                            videoPhotoItem.fileName = item.fileName;
                            videoPhotoItem.dateTimeSecond = item.dateTimeSecond;

                            // Each add goes through the UI helper because the ObservableCollection
                            // is bound to the list view.
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载视频列表数据", () =>
                            {
                                VideoPhotoList.Add(videoPhotoItem);
                            });
                        }
                        // The first entry becomes current and is the only item marked selected.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取首个视频数据对象", () =>
                        {
                            CurrentVideoPhotoItem = VideoPhotoList[0];
                            CurrentVideoPhotoItem.IsSelected = true;
                        });
                        CurrentVideoPhotoItem.videoUrl = receiveData.data.videoUrl;
                        // videoDuration arrives in milliseconds and is stored as whole seconds:
                        // "125400" becomes "125", truncated by integer division.
                        if (!string.IsNullOrWhiteSpace(receiveData.data.videoDuration))
                        {
                            //毫秒转换为秒
                            CurrentVideoPhotoItem.videoDuration = (Convert.ToInt64(receiveData.data.videoDuration) / 1000).ToString();
                        }
                        SetVideoUIInfo(CurrentVideoPhotoItem);
                        // If the list response carries no URL, the user is told and the current
                        // record is requested again by recordId, fileName and dateTimeSecond.
                        if (string.IsNullOrWhiteSpace(CurrentVideoPhotoItem.videoUrl))
                        {
                            LogHelper.WriteLog("获取默认最新视频播放地址为空，重新根据Id获取最新数据：" + CurrentVideoPhotoItem.recordId);

                            MessageBox_Ext.Show("获取默认视频播放地址为空！即将自动播放最新日期视频。");
                            QueryTimePhotoVideo(CurrentVideoPhotoItem);
                        }
                        else
                        {
                            SetVideoUIToReadyPlay(CurrentVideoPhotoItem.videoUrl);
                        }
                    }
                    else
                    {
                        // No videos hides the list area and tells the user; the window stays open.
                        this.IsListShow = false;
                        MessageBox_Ext.Show("暂无视频列表数据");
                    }
                }
                catch (Exception e)
                {
                    // Any exception while building the list is logged with its stack trace and
                    // shown to the user by its message only.
                    LogHelper.WriteLog("加载时光缩影视频发生异常:" + e.ToString(), LogType.Error);
                    MessageBox_Ext.Show("加载时光缩影视频列表发生错误!\r\n" + e.Message);
                }
            }
            else
            {
                // On a server error the message is shown and the window is closed through the UI
                // helper.
                NetDataCommon.ShowNetMsg(receiveData);
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭时光缩影查看视频弹窗", () =>
                {
                    this.m_EpitomeTimeVideoWin.Close();
                });
            }
        }

        /// <summary>
        /// 设置视频界面元素的信息
        /// </summary>
        /// <param name="item"></param>
        private void SetVideoUIInfo(VideoPhotoItem item)
        {
            // Resets progress for a new video on the UI: progress 0, pause toggle off, position 0,
            // and the total taken from the item's duration in seconds.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影视频界面元素", () =>
            {
                this.VideoValue = 0;
                this.IsPauseEnable = false;
                this.m_currentSeconds = 0;
                // A null item or blank duration gives a total of 0, so both labels read "00:00"
                // and the slider handlers skip seeking.
                this.m_totalSeconds = item != null && !string.IsNullOrWhiteSpace(item.videoDuration) ? Convert.ToInt64(item.videoDuration) : 0;
                this.CloudStartTime = ConvertLongToTimeStr(this.m_currentSeconds);
                this.CloudEndTime = ConvertLongToTimeStr(this.m_totalSeconds);
            });
        }
        /// <summary>
        /// 转化为时间
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        private string ConvertLongToTimeStr(long seconds)
        {
            try
            {
                // Formats as minutes:seconds with no hour field: 125 gives "02:05", 3725 gives
                // "62:05".
                long minute = seconds / 60;
                long second = seconds % 60;
                return (minute < 10 ? ("0" + minute).ToString() : minute.ToString()) + ":" + (second < 10 ? ("0" + second).ToString() : second.ToString());
            }
            catch
            {
                return "00:00";
            }
        }

        /// <summary>
        /// VLC播放暂停
        /// </summary>
        /// <param name="obj"></param>
        private void VideoPauseExcute(object obj)
        {
            try
            {
                // IsPauseEnable is flipped before Pause is called, so it records the state being
                // switched to; SetVideoUIInfo and state 3 set it back to false.
                this.IsPauseEnable = !this.IsPauseEnable;
                LogHelper.WriteLog(string.Format("设置时光缩影视频是否暂停：{0}", IsPauseEnable), LogType.Debug);
                Pause();
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("设置时光缩影视频暂停播放发生异常！" + e.ToString(), LogType.Error);
            }
        }
        /// <summary>
        /// 时光缓存重新播放
        /// </summary>
        /// <param name="obj"></param>
        private void VideoPlayAgainExcute(object obj)
        {
            // Replay needs a network connection; without one the user is told and nothing is sent.
            if (!InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
            // A replay is sent only when an item is current and no earlier replay is still
            // awaiting its callback.
            if(CurrentVideoPhotoItem!=null&& _hadCompleted==true)
            {
                _hadCompleted = false;
                QueryTimePhotoVideo(CurrentVideoPhotoItem);
            }
            else
            {
                LogHelper.WriteLog(string.Format("时光缩影重新播放对象为空或连点按钮：{0}！",_hadCompleted));
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 边框鼠标左键弹起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MyBorder_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Border bor = sender as Border;
            if (bor != null)
            {
                if (bor.DataContext != null)
                {
                    VideoPhotoItem item = bor.DataContext as VideoPhotoItem;
                    // Clicking the entry that is already current does nothing, so the same video
                    // is not requested again.
                    if(CurrentVideoPhotoItem?.recordId== item.recordId)
                    {
                        return;
                    }
                    QueryTimePhotoVideo(item);
                }
            }
        }

        /// <summary>
        /// 用于切换页面播放视频
        /// </summary>
        /// <param name="videoPhotoItem"></param>
        private  void QueryTimePhotoVideo(VideoPhotoItem videoPhotoItem)
        {
            // Adds the one-shot listener and posts the record's identifiers together with the
            // window's DeviceCode.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoVideo._ID, CallBackQueryTimePhotoVideo);
            Dictionary<string,string> dicGetPhotoList = new Dictionary<string, string>();
            dicGetPhotoList.Add("recordId", videoPhotoItem.recordId);
            dicGetPhotoList.Add("deviceCode", DeviceCode);
            dicGetPhotoList.Add("fileName", videoPhotoItem.fileName);
            dicGetPhotoList.Add("dateTimeSecond", videoPhotoItem.dateTimeSecond);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoVideo._ID, IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoVideo._URL, dicGetPhotoList);
            // After the request is sent, the UI moves to the preparing state (2) and the clicked
            // item becomes current, so the callback stores its URL on this item.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("视频播放页面状态改变", () =>
            {
                SetPlayUI(2);
                CurrentVideoPhotoItem = videoPhotoItem;

            });
        }
        /// <summary>
        /// 切换播放时光缩影视频回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackQueryTimePhotoVideo(object pArg)
        {
            // The replay guard is re-armed before the null check, so any callback, even one with
            // no data, allows the next replay.
            _hadCompleted = true;
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoVideo._ID, CallBackQueryTimePhotoVideo);
            if (pArg == null)
            {
                return;
            }

            IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoVideo receiveData = pArg as IModelDataHandle.NetData.CloudEyes.S_QueryTimePhotoVideo;
            // A failed response returns the UI to the failure state (1) and shows the server
            // message; the progress labels keep their values.
            if (receiveData.code != 0)
            {
                SetPlayUI(1);
                NetDataCommon.ShowNetMsg(receiveData);
                return;
            }
            //异常处理
            if (receiveData.data != null)
            {
                CurrentVideoPhotoItem.videoUrl = receiveData.data.videoUrl;
                if (!string.IsNullOrWhiteSpace(receiveData.data.videoDuration))
                {
                    //毫秒转换为秒
                    CurrentVideoPhotoItem.videoDuration = (Convert.ToInt64(receiveData.data.videoDuration) / 1000).ToString();
                }
                SetVideoUIInfo(CurrentVideoPhotoItem);

                // An empty URL undoes the duration just applied: SetVideoUIInfo(null) resets the
                // total and both labels to zero before the message is shown.
                if (string.IsNullOrWhiteSpace(CurrentVideoPhotoItem.videoUrl))
                {
                    SetPlayUI(1);
                    SetVideoUIInfo(null);
                    MessageBox_Ext.Show("获取视频播放地址为空！");
                    return;
                }

                SetVideoUIToReadyPlay(CurrentVideoPhotoItem.videoUrl);
            }

        }
        /// <summary>
        /// 设置播放页面的UI页面交互
        /// </summary>
        /// <param name="uiType"></param>
        private void SetPlayUI(int uiType)
        {
            // All flag changes for a state are applied together on the UI; this class itself
            // requests states 1, 2 and 5.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影播放页面的UI页面交互", () =>
            {
                switch (uiType)
                {
                    //播放失败
                    case 1:
                        {
                            // The failure state changes only these five flags; the play button,
                            // slider and replay-button flags keep whatever the previous state set.
                            this.Playing = false;
                            this.IsShowLoading = false;
                            this.IsShowBackground = true;
                            this.IsEnabledToolsBar = false;
                            this.IsPlayAgainVisible = false;
                        }
                        break;
                    //准备播放
                    case 2:
                        {
                            this.Playing = false;
                            this.IsShowLoading = true;
                            this.IsShowBackground = false;
                            this.IsEnabledToolsBar = true;
                            // While preparing, the loading indicator is shown and the play button
                            // and slider are disabled, so no seek can be issued before playback
                            // starts.
                            this.CanBePlayBtnControl = false;
                            this.VideoValueEnabled = false;
                            this.CanBePlayAgainBtnControl = true;
                            this.IsPlayAgainVisible = false;

                        }
                        break;
                    //开始播放
                    case 3:
                        {
                            this.Playing = true;
                            this.IsShowLoading = false;
                            this.IsShowBackground = false;
                            this.CanBePlayBtnControl = true;
                            this.IsEnabledToolsBar = true;
                            this.VideoValueEnabled = true;
                            // Starting playback re-enables the play button and slider and clears
                            // the pause toggle.
                            this.IsPauseEnable = false;
                            this.IsPlayAgainVisible = false;
                        }
                        break;
                    //视频播放-继续
                    case 4:
                        {
                            this.Playing = true;
                            this.IsShowLoading = false;
                            this.IsShowBackground = false;
                            // The continue state disables the toolbar, unlike start (3) and replay
                            // (6), which enable it.
                            this.IsEnabledToolsBar = false;
                            this.IsPlayAgainVisible = false;
                        }
                        break;
                    //播放结束
                    case 5:
                        {
                            this.Playing = false;
                            this.IsShowLoading = false;
                            this.IsShowBackground = true;
                            this.IsEnabledToolsBar = true;
                            this.CanBePlayBtnControl = false;
                            this.VideoValueEnabled = false;
                            this.CanBePlayAgainBtnControl = true;
                            // The end state shows the background and play-again control and
                            // disables the play button and slider.
                            this.IsPlayAgainVisible = true;
                        }
                        break;
                    //重新播放
                    case 6:
                        {
                            this.Playing = true;
                            this.IsShowLoading = false;
                            this.IsShowBackground = false;
                            this.CanBePlayBtnControl = true;
                            this.IsEnabledToolsBar = true;
                            this.VideoValueEnabled = true;
                            this.IsPlayAgainVisible = false;
                        }
                        break;
                    // Any other number changes no flag.
                    default:
                        {
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// 获取最大公约数
        /// </summary>
        /// <returns></returns>
        private int GetMaxGys(int widthNum, int heightNum)
        {
            int tmpNum = 1;
            while ((tmpNum = widthNum % heightNum) != 0)
            {
                widthNum = heightNum;
                heightNum = tmpNum;
            }
            return heightNum;
        }

        /// <summary>
        /// 验证网络识别
        /// </summary>
        private void CheckNetWork()
        {
            //检测是否有网络
            if (!InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
        }

        /// <summary>
        /// 设置视频UI为播放准备状态
        /// </summary>
        private void SetVideoUIToReadyPlay(string playUrl)
        {
            // The URL is passed through LogHelper.RetEncrptMsg before it is written to the debug
            // log.
            LogHelper.WriteLog("时光缩影播放地址:" + LogHelper.RetEncrptMsg(playUrl), LogType.Debug);
            // An empty URL leaves the UI in the failure state with zeroed labels and does not call
            // PlayUrl.
            if (string.IsNullOrWhiteSpace(playUrl))
            {
                SetPlayUI(1);
                SetVideoUIInfo(null);
                return;
            }

            // The preparing state is set before the URL is handed to PlayUrl.
            SetPlayUI(2);
            PlayUrl(playUrl);
        }

        /// <summary>
        /// 正在播放时会回调此方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_MediaPlayer_Playing(object sender, EventArgs e)
        {
            System.Console.WriteLine("时光缩影视频回调M_MediaPlayer_Playing");
            LogHelper.WriteLog("时光缩影视频回调M_MediaPlayer_Playing");
        }
        /// <summary>
        /// 媒体正在打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_MediaPlayer_Opening(object sender, EventArgs e)
        {
            System.Console.WriteLine("时光缩影视频回调M_MediaPlayer_Opening");
            LogHelper.WriteLog("时光缩影视频回调M_MediaPlayer_Opening");
        }
        /// <summary>
        /// 播放停止时会回调此方法
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private void M_MediaPlayer_Stopped(object sender, EventArgs e)
        {
            System.Console.WriteLine("时光缩影视频回调M_MediaPlayer_Stopped");
            LogHelper.WriteLog("时光缩影视频回调M_MediaPlayer_Stopped");
        }

        private void M_MediaPlayer_Corked(object sender, EventArgs e)
        {
            System.Console.WriteLine("时光缩影视频回调M_MediaPlayer_Corked");
            LogHelper.WriteLog("时光缩影视频回调M_MediaPlayer_Corked");
        }
        private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
        {
            System.Console.WriteLine("时光缩影视频回调M_MediaPlayer_Uncorked");
            LogHelper.WriteLog("时光缩影视频回调M_MediaPlayer_Uncorked");
        }
        private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            // A player error reuses the end state (5), so the play-again control appears alongside
            // the error message.
            SetPlayUI(5);
            MessageBox_Ext.Show("视频播放失败，请稍后再试");
        }
        /// <summary>
        /// 播放完成
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private void M_MediaPlayer_EndReached(object sender, EventArgs e)
        {
            // Finishing also sets state 5, the same state PositionChangedCallBack sets when
            // progress reaches 100.
            SetPlayUI(5);
            System.Console.WriteLine("时光缩影视频播放结束：EndReached playFinished");
        }

        /// <summary>
        /// 云眼视频进度条拖动条值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void videoSilder_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Only while dragging does the time label follow the slider, so the user sees the
            // target time before releasing it.
            if (m_IsDraggingVideoSilder)
            {
                //获取结果
                double secondPart = m_totalSeconds / 100.0;

                // The slider runs 0 to 100 as a percent; with a 200-second video, 37.5 gives 75
                // seconds and the label "01:15".
                long seconds = Convert.ToInt64(e.NewValue * secondPart);
                if (secondPart != 0)
                {
                    this.CloudStartTime = ConvertLongToTimeStr(seconds);
                }
            }
        }

        /// <summary>
        /// 云眼视频进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void videoSilder_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Set here and cleared in SetDragCompletedToPlay; while set, PositionChangedCallBack
            // makes no changes.
            m_IsDraggingVideoSilder = true;
        }

        /// <summary>
        /// 云眼视频进度条拖动完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void videoSilder_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Both drag completion and a left-button release on the slider lead to the same seek,
            // so a click on the track also seeks.
            Slider slider = sender as Slider;
            if (slider != null)
            {
                SetDragCompletedToPlay(slider);
            }
        }

        /// <summary>
        /// 云眼视频进度条鼠标左键弹起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void videoSilder_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                SetDragCompletedToPlay(slider);
            }
        }

        /// <summary>
        /// 设置拖动完成后跳转到到指定时间播放
        /// </summary>
        private void SetDragCompletedToPlay(Slider slider)
        {
            //获取结果
            double secondPart = m_totalSeconds / 100.0;
            // Same percent-to-seconds mapping as during the drag; slider 50 on a 200-second video
            // seeks to 100 seconds.
            long seconds = Convert.ToInt64(slider.Value * secondPart);

            if (this.m_totalSeconds != 0)
            {
                this.CloudStartTime = ConvertLongToTimeStr(seconds);
                Seek(seconds);
                m_IsDraggingVideoSilder = false;
            }
            else
            {
                // With no known total there is nothing to seek to: the thumb returns to 0 and the
                // label is cleared, which also stops PositionChangedCallBack from updating the
                // labels.
                this.CloudStartTime = "";
                slider.Value = 0;
                m_IsDraggingVideoSilder = false;
            }
        }
        #endregion
        #region 播放器
        /// <summary>
        /// 播放器初始化
        /// </summary>
        private void Init()
        {
        }
        /// <summary>
        /// 播放VLC
        /// </summary>
        /// <param name="playUrl"></param>
        private void PlayUrl(string playUrl)
        {
           
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        private void Pause()
        {
          
        }

        /// <summary>
        /// 定位到某个时间点
        /// </summary>
        /// <param name="totalseconds"></param>
        private void Seek(long totalseconds)
        {
            
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        private void Dispose()
        {
            
        }

        /// <summary>
        /// 处理播放器状态改变时的通知事件
        /// </summary>
        /// <param name="playerStateType"></param>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
           
        }
        #endregion
    }
}
