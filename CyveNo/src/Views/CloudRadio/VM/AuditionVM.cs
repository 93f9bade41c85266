/*
 * Plays a preview of one cloud-radio media file and shows a running "position | total" counter.
 * The first time the preview CheckBox is checked, a POST asks the server for the file's URL. The
 * reply comes back through an EventMgr listener, which loads the URL into the player, starts the
 * once-per-second timer and clears the first-click flag, so later checks resume playback instead.
 * Unchecking pauses playback. A NotifyCloudRadioStopPreview event stops the timer and restores the
 * initial label and counter. Listeners live from window load to window close.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class AuditionVM : ViewModelBase
    {
        /// <summary>
        /// Total duration held as a DateTime and used only through its mm:ss format for the right
        /// half of the counter.
        /// </summary>
        private DateTime m_InputPlayDuartion = DateTime.Now;
        private bool m_IsPlaying = false;
        private System.Threading.Timer m_LoaclRecordTimer;
        private CloudRadioPlayer m_cloudRadioPlayer;
        /// <summary>
        /// True until a URL has been loaded; CallBackStopPreview sets it back, so the next check
        /// fetches the URL again.
        /// </summary>
        private bool m_IsFirstTimeClickPreView = true;
        /// <summary>
        /// Timer period in milliseconds, so the counter refreshes once per second while the timer
        /// runs.
        /// </summary>
        private int m_TimerSpan = 1000;
        private string m_Url;
        private GetFileType m_GetFileType;
        private long m_MediaId;
        public string MediaDurationStr { get => _mediaDurationStr; set { _mediaDurationStr = value; OnPropertyChanged(() => MediaDurationStr); } }
        /// <summary>
        /// Setting this also replaces the button text: true gives "暂停" and false gives "继续".
        /// </summary>
        public bool IsCloudRadioPreview { get => _isCloudRadioPreview; set { _isCloudRadioPreview = value; CloudRadioPreviewStr = value ? "暂停" : "继续"; OnPropertyChanged(() => IsCloudRadioPreview); } }
        public string CloudRadioPreviewStr { get => _cloudRadioPreviewStr; set { _cloudRadioPreviewStr = value; OnPropertyChanged(() => CloudRadioPreviewStr); } }
        public string FileNameText { get => _fileNameText; set { _fileNameText = value; OnPropertyChanged(() => FileNameText); } }

        #region 页面加载事件
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        #endregion
        public CommandBase PreviewCmd { get; set; }
        private string _mediaDurationStr;
        private bool _isCloudRadioPreview;
        private string _cloudRadioPreviewStr;
        private string _fileNameText;

        /// <summary>
        /// duration is the play time in seconds; the counter shows the position against it.
        /// </summary>
        public AuditionVM(GetFileType getFileType, long mediaId, double duration, string fileName = "")
        {
            m_GetFileType = getFileType;
            m_MediaId = mediaId;
            FileNameText = fileName;
            m_InputPlayDuartion = CloudRadioTimeHelper.GetPlayDurationDateTime(duration);
            // The counter starts at 00:00 against the total; for example, a total whose minutes
            // and seconds are 3 and 5 reads "00:00 | 03:05".
            MediaDurationStr = $"{"00:00"} | {m_InputPlayDuartion.ToString("mm:ss")}";
            CloudRadioPreviewStr = "预览";
            m_cloudRadioPlayer = new CloudRadioPlayer();
            SetTimeControl();

            Window_LoadedCommand = new CommandBase(WindowsLoad);
            Window_ClosingCommand = new CommandBase(WindowsClosed);
            PreviewCmd = new CommandBase(PreviewExcute);
        }

        private void WindowsLoad(object obj)
        {
            // Listeners are added on load and removed in WindowsClosed, so the URL reply and the
            // stop event reach this view model only in between.
            EventMgr.AddListener(S_CloudRadioGetMediaUrl._ID, CallBackGetMediUrl);
            EventMgr.AddListener(EventId.NotifyCloudRadioStopPreview, CallBackStopPreview);
        }
        private void WindowsClosed(object obj)
        {
            // Stops playback only when it is still playing, so closing the window does not leave
            // audio running.
            if (m_cloudRadioPlayer.player.playState == WMPLib.WMPPlayState.wmppsPlaying)
            {
                m_cloudRadioPlayer.player.stop();
            }
            m_LoaclRecordTimer.Dispose();
            EventMgr.RemoveListener(S_CloudRadioGetMediaUrl._ID, CallBackGetMediUrl);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioStopPreview, CallBackStopPreview);
        }

        private void SetTimeControl()
        {
            // A due time of Timeout.Infinite keeps the timer idle after creation; Change(0,
            // m_TimerSpan) later fires it at once and then every second.
            m_LoaclRecordTimer = new System.Threading.Timer(SetLocalRecordTime, null, Timeout.Infinite, m_TimerSpan);
        }

        private void SetLocalRecordTime(object state)
        {
            // The System.Threading.Timer callback runs on a thread-pool thread, so the bound
            // property update is handed to AsyncExecuteAppUIInvoke.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("计时器", () =>
            {
                // Before media is loaded the position string can be empty, and the counter then
                // keeps its last text.
                if (!string.IsNullOrWhiteSpace(m_cloudRadioPlayer.player.controls.currentPositionString))
                {
                    MediaDurationStr = $"{m_cloudRadioPlayer.player.controls.currentPositionString} | {m_InputPlayDuartion.ToString("mm:ss")}";
                }
            });
        }
        private void OnPlayStatusChange(int status)
        {
            // Status 1 raises the same stop event that CallBackStopPreview handles, which resets
            // the counter and the labels.
            if (status == 1)
            {
                EventMgr.TriggerEvent(EventId.NotifyCloudRadioStopPreview);
            }
        }
        /// <summary>
        /// 播报预览
        /// </summary>
        /// <param name="obj"></param>
        private void PreviewExcute(object obj)
        {
            // The command parameter must be the CheckBox. IsChecked is nullable, and the
            // indeterminate state (null) does nothing.
            bool? isChecked = (obj as CheckBox).IsChecked;
            if (isChecked == true)
            {
                //第一次点击从服务器获取预览url 
                if (m_IsFirstTimeClickPreView)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("type", ((int)m_GetFileType).ToString());
                    dic.Add("mediaId", m_MediaId.ToString());
                    HttpMgr.SendPost(S_CloudRadioGetMediaUrl._ID, S_CloudRadioGetMediaUrl._URL, dic);
                    // Returns without playing: playback and the timer start only when
                    // CallBackGetMediUrl receives the URL.
                    return;
                }
                //从暂停位置开始播放 
                m_LoaclRecordTimer.Change(0, m_TimerSpan);
                m_cloudRadioPlayer.player.play();
            }
            else if (isChecked == false)
            {
                m_cloudRadioPlayer.player.pause();
            }
        }
        private void CallBackGetMediUrl(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_CloudRadioGetMediaUrl dataModel = pArg as S_CloudRadioGetMediaUrl;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取预览音频Url回调", () =>
            {
                // Code -1 shows the server's msg, any other non-zero code goes to
                // NetDataCommon.ShowNetMsg, and 0 is success.
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                }
                else
                {
                    // A success without data returns silently and keeps the first-click flag set,
                    // so the next check requests the URL again.
                    if (dataModel.data == null)
                        return;
                    if (string.IsNullOrWhiteSpace(dataModel.data.mediaUrl))
                    {
                        MessageBox_Ext.Show("音频文件Url 为空");
                        return;
                    }
                    m_LoaclRecordTimer.Change(0, m_TimerSpan);
                    m_Url = dataModel.data.mediaUrl;
                    m_cloudRadioPlayer.player.URL = m_Url;
                    m_cloudRadioPlayer.player.play();
                    // Cleared only after playback starts, so later checks take the resume path in
                    // PreviewExcute.
                    m_IsFirstTimeClickPreView = false;
                }
            });
        }

        private void CallBackStopPreview(object pArgs)
        {
            // -1 equals Timeout.Infinite, which stops the timer; the period has no effect while
            // the timer is stopped.
            m_LoaclRecordTimer.Change(-1, m_TimerSpan);
            m_IsFirstTimeClickPreView = true;
            if (IsCloudRadioPreview)
            {
                // Clearing IsCloudRadioPreview sets the button text to "继续", so the next line must
                // come after it to restore "预览".
                IsCloudRadioPreview = false;
            }
            CloudRadioPreviewStr = "预览";
            MediaDurationStr = $"{"00:00"} | {m_InputPlayDuartion.ToString("mm:ss")}";
        }
    }
}
