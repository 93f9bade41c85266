/*
 * View model for the recording playback page, covering cloud storage, local recordings and SD card
 * sources, kept as one lazily built instance. A search runs from the fileSource setter through
 * Playback and Search into VMPlayBackAction. The clip lists that come back through the handler
 * delegates are turned into an ordered list of RegionItem segments on a time bar, and
 * BeginPlayBack opens them one at a time in the selected player block. VLC callbacks refresh the
 * progress display, move on to the next segment when playback ends and reopen the current segment
 * on error. A separate request chain loads the alert types and two paged alert lists, then
 * publishes the merged alerts once both lists are done.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CALVOTEC.Views.Controls;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using TELNERIO.VLC;
using CyveNo.Actions;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.VM;
using System.Windows.Controls;
using DrareTra;
using System.Windows.Controls.Primitives;
using CyveNo.Views.CloudVideoPlay;
using CyveNo.Views;
using CyveNo.Views.CloudVideoPlay.Model;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Styles.Controls;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.NetData;
using IModelDataHandle.RunData;
using NetDataBase = IModelDataHandle.NetDataBase;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 视频回放视图模型
    /// </summary>
    public class PlayCloudVideoVM : ViewModelBase
    {
        #region Singleton
        /// <summary>
        /// Construction waits until Instance is first read. The private constructor then assigns
        /// the VMPlayBackAction handler delegates and subscribes to the VLC and EventMgr events, so
        /// that first read is what makes this object start receiving search results and player
        /// callbacks.
        /// </summary>
        private static readonly Lazy<PlayCloudVideoVM> LazyInstance = new Lazy<PlayCloudVideoVM>(() =>
        {
            return new PlayCloudVideoVM();
        });
        #endregion

        const int blockSize = 10;

        /// <summary>
        /// SetAlertMessage replaces this collection as a whole with a sorted copy, which makes
        /// bindings pick up a new list. HandleGetAlertTypeList instead clears the current
        /// collection in place before a new round of alert requests.
        /// </summary>
        public ObservableCollection<AlertMessageItem> AlertMessages
        {
            set
            {
                _alertMessages = value;
                OnPropertyChanged(() => AlertMessages);
            }

            get { return _alertMessages; }
        }

        ObservableCollection<AlertMessageItem> _alertMessages = new ObservableCollection<AlertMessageItem>();
        /// <summary>
        /// Next page number to request for the AI alert stream. It is reset to 1 when page 1 is
        /// requested, and each AI response moves it forward by one. _iOtherPage below does the same
        /// for the other alert stream.
        /// </summary>
        int _iAiPage = 1;
        int _iOtherPage = 1;
        /// <summary>
        /// Page size reported by the first response of each stream. Every later page is compared
        /// with it, and a page of a different length marks the end of that stream.
        /// </summary>
        int _iAi1stPageSize = 0;
        int _iOther1stPageSize = 0;
        /// <summary>
        /// Two-step latch shared by both alert streams. The stream that finishes first only sets
        /// it, and the stream that finishes second sees it set and publishes the combined results.
        /// </summary>
        bool _anotherMsgGot = false;
        /// <summary>
        /// Collects the matched alerts from both streams across all pages until SetAlertMessage
        /// sorts them and publishes them.
        /// </summary>
        ObservableCollection<AlertMessageItem> _gotMesssages = new ObservableCollection<AlertMessageItem>();
        Dictionary<int, HashSet<int>> _msgDict;
        /// <summary>
        /// Stops at the first clip whose time range contains the alert. GetRationalItem writes the
        /// item's playback window as a side effect, so that window always comes from the first
        /// matching clip in list order.
        /// </summary>
        private bool MatchVideoList(AlertMessageItem item, List<NetDataVideoCloud> videos)
        {
            foreach (var video in videos)
            {
                if (GetRationalItem(item, video.startTime, video.endTime))
                {
                    return true;
                }
            }

            return false;
        }
        protected bool GetRationalItem(AlertMessageItem item, string startTime, string endTime)
        {
            // Clip times arrive as "yyyyMMddHHmmss" and alert times as "yyyy-MM-dd HH:mm:ss:fff".
            // A string in a different shape makes ParseExact throw, and that exception goes up to
            // the caller's catch.
            DateTime dtVideoStart = DateTime.ParseExact(startTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
            DateTime dtVideoEnd = DateTime.ParseExact(endTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
            DateTime dtMsg = DateTime.ParseExact(item.actualTime, "yyyy-MM-dd HH:mm:ss:fff", CultureInfo.CurrentCulture);

            // The bounds are inclusive, so an alert exactly at the start or end of a clip still
            // matches. A non-matching alert leaves the item's startTime and endTime untouched.
            if (dtMsg < dtVideoStart || dtMsg > dtVideoEnd)
            {
                return false;
            }

            // The window reaches 10 seconds either side of the alert and is clamped to the clip.
            // For a clip from 10:00:00 to 10:05:00 and an alert at 10:00:04.500, the start of
            // 09:59:54.5 is raised to 10:00:00 and the end stays at 10:00:14.5.
            DateTime dtItemStart = dtMsg.AddSeconds(-10);
            dtItemStart = dtItemStart < dtVideoStart ? dtVideoStart : dtItemStart;
            DateTime dtItemEnd = dtMsg.AddSeconds(10);
            dtItemEnd = dtItemEnd > dtVideoEnd ? dtVideoEnd : dtItemEnd;

            // The 1970 epoch is converted to local time, so subtracting it from the parsed local
            // times gives epoch seconds. The cast to long drops the fraction, so 10:00:14.5 is
            // stored as a whole second.
            DateTime startdt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            item.startTime = (long)(dtItemStart - startdt).TotalSeconds;
            item.endTime = (long)(dtItemEnd - startdt).TotalSeconds;

            return true;
        }

        private string BuildSortArrStr(AlertInfoDto alertInfoDto)
        {
            // The eight fields always appear in this fixed order, and a null field becomes a
            // single space so the comma positions stay the same. If reading a field throws, the
            // error is logged and the values read so far are still joined and returned.
            List<string> sort_arr = new List<string>();
            var ary_sort = new List<string>() { "id", "alertType", "deviceCode", "deviceName",
                "createTime", "alertSource", "featureId", "msgReqNo" };
            var dataObj = new PropertyValue<AlertInfoDto>(alertInfoDto);

            try
            {
                foreach (var item in ary_sort)
                {
                    if (dataObj.Get(item) == null)
                    {
                        sort_arr.Add(" ");
                    }
                    else
                    {
                        var value = dataObj.Get(item).ToString();
                        sort_arr.Add(value);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + ex.Message,
                    LogType.ERROR);
            }

            return string.Join(",", sort_arr);
        }

        /// <summary>
        /// 先获取告警类型配置列表，并返回视频回放列表及时间范围
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        private async Task ReqAlertMessageTypeList(List<NetDataVideoCloud> videos,
            string starttime, string endtime)
        {
            // First step of the alert chain. The device code comes from the first clip, so callers
            // must pass a non-empty list. The listener is registered before SendPost so that the
            // response event is caught. The videos and the time range are passed as extra
            // arguments and come back as objs[1] to objs[3] in HandleGetAlertTypeList.
            Dictionary<string, string> dictParams = new Dictionary<string, string>();
            dictParams.Add("deviceCode", videos.FirstOrDefault().deviceCode);
            EventMgr.AddListener(S_GetAlertMessageConfig._ID,
                HandleGetAlertTypeList);
            HttpMgr.SendPost(
                S_GetAlertMessageConfig._ID,
                S_GetAlertMessageConfig._URL,
                dictParams,
                videos, starttime, endtime);
        }
        private async Task ReqAlertMessageListByPage(
            string id, string url,
            string deviceCode, string startTime,
            string endTime, int pageNo,
            List<NetDataVideoCloud> videos)
        {
            try
            {
                // The request carries the time range, the device, the page number and the selected
                // alert type IDs. The same method serves both the AI stream and the other alert
                // stream, which differ only in id and url.
                Dictionary<string, string> dictParams = new Dictionary<string, string>();
                dictParams.Add("startTime", startTime);
                dictParams.Add("endTime", endTime);
                dictParams.Add("deviceCode", deviceCode);
                dictParams.Add("pageNo", pageNo.ToString());
                dictParams.Add("alertSearchSwitch", "1");
                string typeList = "";
                // Only the types marked Selected by HandleGetAlertTypeList are sent. For example,
                // if IDs 3 and 7 are selected, typeList becomes "3,7,". The trim step below turns
                // it into "3,7". If no type is selected, the alertTypeList parameter is left out.
                foreach(var item in AlertMessageModel.Instance.allAlertTypeList)
                {
                    if(item.Selected)
                    {
                        typeList += item.ID.ToString() + ",";
                    }
                }
                // trim the last ","
                if(typeList.Length > 0)
                {
                    typeList = typeList.Substring(0, typeList.Length - 1);
                    dictParams.Add("alertTypeList", typeList);
                }

                // A listener is added for every request. The callback clears the listener for its
                // id on each response, so each outstanding request has at most one handler.
                EventMgr.AddListener(
                    id,
                    HandleGetPageAlertMessageListCallback);

                // Requesting page 1 starts that stream over, so its counter is reset here. The
                // callback then checks the counter against 1 to know it should record the first
                // page size.
                if(pageNo == 1)
                {
                    if (id == S_CloudPlayGetAiAlertInfoList._ID)
                    {
                        _iAiPage = 1;
                    }
                    else if (id == S_CloudPlayGetAlertInfoListV3._ID)
                    {
                        _iOtherPage = 1;
                    }
                    LogHelper.WriteLog("First time load alert list.", LogType.TEST);
                }

                // The videos list travels with the request and comes back as objs[1], where the
                // callback uses it to match alerts against clip ranges.
                HttpMgr.SendPost(
                    id,
                    url,
                    dictParams,
                    videos);
            }
            catch(Exception e)
            {
                LogHelper.WriteLog(e.Message, LogType.ERROR);
            }
        }

        private void HandleGetPageAlertMessageListCallback(object obj)
        {
            // Pages from both alert streams arrive here, and the runtime type of objs[0] shows
            // which stream a page belongs to. The values filled below tell the code how to request
            // the next page of that same stream.
            AlertInfoDto[] data = new AlertInfoDto[] { };
            int iPageNo = 0, iPageSize = 0, iTotal = 0;
            string id = "";
            string url = "";
            try
            {
                object[] objs = obj as object[];
                var res = objs[0] as NetDataBase;

                // If either stream reports a non-zero code, the listeners for both streams are
                // cleared. Neither stream continues, and SetAlertMessage is never reached in this
                // round.
                if (res.code != 0)
                {
                    EventMgr.ClearListener(S_CloudPlayGetAiAlertInfoList._ID);
                    EventMgr.ClearListener(S_CloudPlayGetAlertInfoListV3._ID);
                    return;
                }

                if (objs[0] is S_CloudPlayGetAiAlertInfoList)
                {
                    EventMgr.ClearListener(S_CloudPlayGetAiAlertInfoList._ID);
                    var resCmd = objs[0] as S_CloudPlayGetAiAlertInfoList;
                    data = resCmd.data;
                    iPageNo = resCmd.pageNo;
                    iPageSize = resCmd.pageSize;
                    iTotal = resCmd.total;
                    id = S_CloudPlayGetAiAlertInfoList._ID;
                    url = S_CloudPlayGetAiAlertInfoList._URL;
                }
                else if (objs[0] is S_CloudPlayGetAlertInfoListV3)
                {
                    EventMgr.ClearListener(S_CloudPlayGetAlertInfoListV3._ID);
                    var resCmd = objs[0] as S_CloudPlayGetAlertInfoListV3;
                    data = resCmd.data;
                    iPageNo = resCmd.pageNo;
                    iPageSize = resCmd.pageSize;
                    iTotal = resCmd.total;
                    id = S_CloudPlayGetAlertInfoListV3._ID;
                    url = S_CloudPlayGetAlertInfoListV3._URL;
                }
                else
                {
                    return;
                }

                List<NetDataVideoCloud> videos = objs[1] as List<NetDataVideoCloud>;

                // Matching, the page counters and the next request all run on the UI thread
                // because _gotMesssages and the alert type list are shared with bound UI. An
                // exception thrown inside, such as Int32.Parse failing on alertType, passes
                // through Invoke to the catch below, which logs it and stops this stream.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    foreach(var item in data)
                    {
                        // check if in user choosen list
                        bool Selected = false;
                        foreach(var type in AlertMessageModel.Instance.allAlertTypeList)
                        {
                            if(type.ID.ToString() == item.alertType && type.Selected == true)
                            {
                                Selected = true;
                                break;
                            }
                        }

                        // The second loop finds the type whose ID matches the alert, to copy its
                        // text and color. An alert is kept only if its type is selected and its
                        // time falls inside one of the clips.
                        if(Selected)
                        {
                            foreach (var type in AlertMessageModel.Instance.allAlertTypeList)
                            {
                                if (type.ID == Int32.Parse(item.alertType))
                                {
                                    var msgItem = new AlertMessageItem();
                                    msgItem.actualTime = item.createTime;
                                    if (MatchVideoList(msgItem, videos))
                                    {
                                        msgItem.tips = type.Text;
                                        msgItem.color = type.MessageColor;
                                        _gotMesssages.Add(msgItem);
                                    }
                                }
                            }
                        }
                    }

                    var lastItem = data.LastOrDefault();
                    int iCurPageNo = 0;
                    int iCurPageSize = 0;
                    // After page n is handled, the counter holds n+1, which is the next page to
                    // request. The first page's size is recorded only when the counter is still 1.
                    // For example, if page 1 reports a size of 20 and holds 20 items, the next
                    // request is for page 2.
                    if (id == S_CloudPlayGetAiAlertInfoList._ID)
                    {
                        if (1 == _iAiPage)
                        {
                            _iAi1stPageSize = iPageSize;
                        }

                        ++_iAiPage;

                        iCurPageNo = _iAiPage;
                        iCurPageSize = _iAi1stPageSize;
                    }
                    else if (id == S_CloudPlayGetAlertInfoListV3._ID)
                    {
                        if (1 == _iOtherPage)
                        {
                            _iOther1stPageSize = iPageSize;
                        }

                        ++_iOtherPage;

                        iCurPageNo = _iOtherPage;
                        iCurPageSize = _iOther1stPageSize;
                    }

                    // An empty clip list ends this stream without publishing and without
                    // requesting another page.
                    var firstItem = videos.FirstOrDefault();
                    if (firstItem == null)
                    {
                        return;
                    }

                    // The range for the next request runs from the first clip's start to the last
                    // clip's end, written in the alert request format.
                    string startTime = DateTime.ParseExact(videos.FirstOrDefault()?.startTime,
                        "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
                    string endTime = DateTime.ParseExact(videos.LastOrDefault()?.endTime,
                        "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
                    string deviceCode = videos.FirstOrDefault()?.deviceCode;
                    // A page whose length differs from the first page size is treated as the last
                    // page. For example, with a size of 20 and 40 alerts, pages 1 and 2 come back
                    // full, page 3 comes back empty, and the stream finishes there.
                    if (iCurPageSize != data.Length)
                    {
                        SetAlertMessage(id);
                        return;
                    }

                    // The next page is requested without awaiting it. Its response comes back
                    // through this same callback, so the paging continues as a chain of events
                    // rather than as a loop.
                    ReqAlertMessageListByPage(id, url, deviceCode, startTime, endTime,
                        iCurPageNo, videos);
                });
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.Message, LogType.ERROR);
            }
        }

        private void HandleCloudPlaybackListAllLoadedNotify(object obj)
        {
            try
            {
                // An empty list is ignored. A payload that is not a clip list leaves videos null,
                // and the resulting exception is logged at DEBUG level. The range is reformatted
                // into the "yyyy-MM-dd HH:mm:ss:fff" format that the alert requests use.
                List<NetDataVideoCloud> videos = obj as List<NetDataVideoCloud>;

                if (videos.Count == 0)
                {
                    return;
                }

                string startTime = DateTime.ParseExact(videos.FirstOrDefault().startTime,
                    "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
                string endTime = DateTime.ParseExact(videos.LastOrDefault().endTime,
                    "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
                ReqAlertMessageTypeList(videos, startTime, endTime);
            }
            catch(Exception e)
            {
                LogHelper.WriteLog(e.Message, LogType.DEBUG);
            }
        }

        private void HandleGetAlertTypeList(object obj)
        {
            try
            {
                // The listener is removed before the response is processed, so a repeated response
                // event for this id is not handled twice.
                EventMgr.RemoveListener(S_GetAlertMessageConfig._ID,
                    HandleGetAlertTypeList);

                object[] objs = obj as object[];
                var res = objs[0] as S_GetAlertMessageConfig;

                if (res.code != 0)
                {
                    return;
                }

                // The server returns the configured type IDs as one comma-separated string. Each
                // known type is marked selected only if its ID is in that list, so the server
                // replaces the previous selection. A null data string leaves the previous
                // selection as it was. A non-numeric entry makes Int32.Parse throw, and the catch
                // then skips the alert requests.
                if (res.data != null)
                {
                    string[] ids = res.data.Split(',');
                    foreach(var item in AlertMessageModel.Instance.allAlertTypeList)
                    {
                        bool selected = false;
                        foreach(var str in ids)
                        {
                            if(item.ID == Int32.Parse(str))
                            {
                                selected = true;
                                break;
                            }
                        }

                        item.Selected = selected;
                    }
                }

                List<NetDataVideoCloud> videos = objs[1] as List<NetDataVideoCloud>;
                string startTime = objs[2] as string;
                string endTime = objs[3] as string;

                // Invoke is synchronous, so the old alerts and the latch are cleared before either
                // page-1 request goes out. Without this, results from an earlier search could mix
                // into the new round.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    AlertMessages.Clear();
                    _gotMesssages.Clear();
                    _anotherMsgGot = false;
                });

                // Both streams start from page 1 at the same time, and SetAlertMessage publishes
                // only after the second stream finishes. The order of the two calls does not
                // decide which stream finishes first.
                if (videos.Count != 0)
                {
                    string deviceCode = videos.FirstOrDefault().deviceCode;
                    ReqAlertMessageListByPage(S_CloudPlayGetAlertInfoListV3._ID,
                        S_CloudPlayGetAlertInfoListV3._URL, deviceCode,
                        startTime, endTime, 1, videos);
                    // Request the AI message list 
                    ReqAlertMessageListByPage(S_CloudPlayGetAiAlertInfoList._ID,
                        S_CloudPlayGetAiAlertInfoList._URL, deviceCode,
                        startTime, endTime, 1, videos);
                }
            }
            catch(Exception e)
            {
                LogHelper.WriteLog(e.Message, LogType.DEBUG);
            }
        }

        private void SetAlertMessage(string id)
        {
            LogHelper.WriteLog("All alert list got.", LogType.TEST);
            // The first stream to finish only sets the latch. The second publishes both streams'
            // alerts sorted by window start time, and OrderBy keeps the arrival order for equal
            // times. If one stream never finishes, nothing is published.
            Application.Current.Dispatcher.Invoke(delegate
            {
                if(!_anotherMsgGot)
                {
                    // The first one to get
                    _anotherMsgGot = true;
                    return;
                }

                var list = _gotMesssages.OrderBy(item => item.startTime).ToList();
                AlertMessages = new ObservableCollection<AlertMessageItem>(list);
            });
        }
        #region prop

        internal static PlayCloudVideoVM Instance
        {
            get { return LazyInstance.Value; }
        }

        /// <summary>
        /// 总时长
        /// </summary>
        private string _totalTime = "";
        /// <summary>
        /// Segment length as "mm:ss", written by SecondPositionChanged.
        /// </summary>
        public string totalTime
        {
            get
            {
                return _totalTime;
            }
            set
            {
                _totalTime = value;
                OnPropertyChanged(() => totalTime);
            }
        }

        /// <summary>
        /// 当前时间
        /// </summary>
        private string _curTime = "";
        public string curTime
        {
            get
            {
                return _curTime;
            }
            set
            {
                _curTime = value;
                OnPropertyChanged(() => curTime);
            }
        }

        /// <summary>
        /// 进度条的进度，0到100的一个值
        /// </summary>
        private double _curPos = 0;
        /// <summary>
        /// Progress within the current segment on a 0 to 100 scale. SecondPositionChanged writes
        /// it, and Seek reads the same scale back.
        /// </summary>
        public double curPos
        {
            get
            {
                return _curPos;
            }
            set
            {
                _curPos = value;
                OnPropertyChanged(() => curPos);
            }
        }

        /// <summary>
        /// 当前是否拖动完成
        /// </summary>
        private bool m_IsDragCompleted = true;
        /// <summary>
        /// Set to true by MouseMove, and set back to false by the countdown timer about three
        /// seconds after the timer starts.
        /// </summary>
        private bool _mouseMove = false;
        public bool mouseMove
        {
            get
            {
                return _mouseMove;
            }
            set
            {
                _mouseMove = value;
                OnPropertyChanged(() => mouseMove);
            }
        }

        /// <summary>
        /// True only while DragTimeLineEvent runs. While it is set,
        /// CheckIsPlayCompletedAndToPlayNext replays the current region instead of moving on to the
        /// next one.
        /// </summary>
        private bool m_IsDateTimeClick = false;

        public CommandBase OneDivEight_SpeedCmd { get; set; }
        public CommandBase OneDivFour_SpeedCmd { get; set; }
        public CommandBase OneDivTwo_SpeedCmd { get; set; }
        public CommandBase One_SpeedCmd { get; set; }
        public CommandBase Double_SpeedCmd { get; set; }
        public CommandBase Four_SpeedCmd { get; set; }
        public CommandBase Eight_SpeedCmd { get; set; }

        /// <summary>
        /// Holds the time-bar segments in time order, each with Count equal to its index in
        /// RegionList. BinarySearch relies on this order. CheckIsPlayCompletedAndToPlayNext and
        /// OnEncounteredError use Count as an index to find the next segment and the current one.
        /// </summary>
        private PlayRegion _playRegion = new PlayRegion();
        /// <summary>
        /// The segment being played or last chosen. It is set by BeginPlayBack and by the list
        /// builders, and cleared when the page loads or the state is reset.
        /// </summary>
        private RegionItem CurrentRegion = null;
        private DateTime MouseDownTime = DateTime.Now;
        private DateTime MouseUpTime = DateTime.Now;

        /// <summary>
        /// Playback offset in seconds within CurrentRegion, as last reported by VLC.
        /// </summary>
        private long m_NewCurrentSecond = 0;

        /// <summary>
        /// 当前选择播放的内容
        /// </summary>
        private CloudPlayerBlockItemVM _SelectedBlockItem = null;
        /// <summary>
        /// The getter always asks MultiCloudPlayersCtr for block -1, and the setter ignores its
        /// value and only raises a change notification. Assigning to this property therefore never
        /// changes which block is returned. It only makes bindings read it again.
        /// </summary>
        public CloudPlayerBlockItemVM SelectedBlockItem
        {
            get
            {
                return MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);
            }
            set
            {
                OnPropertyChanged(() => SelectedBlockItem);
            }
        }

        /// <summary>
        /// Each getter attaches a new CommandBase to the shared button model every time it is read.
        /// The model therefore always invokes the same handler as the matching *_SpeedCmd property.
        /// The six getters below follow the same pattern.
        /// </summary>
        public IconTextButtonModel OneDivEight_Speed
        {
            get
            {
                _oneDivEight_Speed.Command = new CommandBase(OneDivEight_Speed_Excute);
                return _oneDivEight_Speed;
            }
        }
        IconTextButtonModel _oneDivEight_Speed = new IconTextButtonModel() { Text = "1/8" };

        public IconTextButtonModel OneDivFour_Speed
        {
            get
            {
                _oneDivFour_Speed.Command = new CommandBase(OneDivFour_Speed_Excute);
                return _oneDivFour_Speed;
            }
        }

        IconTextButtonModel _oneDivFour_Speed = new IconTextButtonModel() { Text = "1/4" };

        public IconTextButtonModel OneDivTwo_Speed
        {
            get
            {
                _oneDivTwo_Speed.Command = new CommandBase(OneDivTwo_Speed_Excute);
                return _oneDivTwo_Speed;
            }
        }

        IconTextButtonModel _oneDivTwo_Speed = new IconTextButtonModel() { Text = "1/2" };

        public IconTextButtonModel One_Speed
        {
            get
            {
                _one_Speed.Command = new CommandBase(One_Speed_Excute);
                return _one_Speed;
            }
        }

        IconTextButtonModel _one_Speed = new IconTextButtonModel() { Text = "1X" };

        public IconTextButtonModel Double_Speed
        {
            get
            {
                _double_Speed.Command = new CommandBase(Double_Speed_Excute);
                return _double_Speed;
            }
        }

        IconTextButtonModel _double_Speed = new IconTextButtonModel() { Text = "2X" };

        public IconTextButtonModel Four_Speed
        {
            get
            {
                _four_Speed.Command = new CommandBase(Four_Speed_Excute);
                return _four_Speed;
            }
        }

        IconTextButtonModel _four_Speed = new IconTextButtonModel() { Text = "4X" };

        public IconTextButtonModel Eight_Speed
        {
            get
            {
                _eight_Speed.Command = new CommandBase(Eight_Speed_Excute);
                return _eight_Speed;
            }
        }

        IconTextButtonModel _eight_Speed = new IconTextButtonModel() { Text = "8X" };

        /// <summary>
        /// 当前选择日期
        /// </summary>
        private string _selected_date = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// The selected day as "yyyy-MM-dd". Playback and HandleCloudPageClick parse it into a
        /// range from midnight to 23:59:59 of that day.
        /// </summary>
        public string Selected_Date
        {
            get { return _selected_date; }
            set
            {
                _selected_date = value;
                OnPropertyChanged(() => Selected_Date);
            }
        }

        /// <summary>
        /// 当前选中本地录像索引
        /// </summary>
        int _index = 0;
        /// <summary>
        /// Position in RecordVideoItemList of the recording that is playing. OnPlayEnded uses it to
        /// pick the next item when a local or SD card recording ends.
        /// </summary>
        public int CurrentRecordIndex
        {
            get => _index;
            set
            {
                _index = value;
                OnPropertyChanged(() => CurrentRecordIndex);
            }
        }

        int _toolbarIndex = 0;
        /// <summary>
        /// Holds 0 for cloud playback and 2 for the other sources, and becomes 1 once a local
        /// recording list has been loaded.
        /// </summary>
        public int ToolbarIndex
        {
            get => _toolbarIndex;
            set
            {
                _toolbarIndex = value;
                OnPropertyChanged(() => ToolbarIndex);
            }
        }

        Visibility preBtnShow = Visibility.Hidden;
        public Visibility PreBtnShow
        {
            get => preBtnShow;
            set
            {
                preBtnShow = value;
                OnPropertyChanged(() => PreBtnShow);
            }
        }

        Visibility nextBtnShow = Visibility.Hidden;
        public Visibility NextBtnShow
        {
            get => nextBtnShow;
            set
            {
                nextBtnShow = value;
                OnPropertyChanged(() => NextBtnShow);
            }
        }

        ObservableCollection<RecordVideoItem> recordVideoItemList = new ObservableCollection<RecordVideoItem>();
        public ObservableCollection<RecordVideoItem> RecordVideoItemList
        {
            get => recordVideoItemList;
            set
            {
                recordVideoItemList = value;
                OnPropertyChanged(() => RecordVideoItemList);
            }
        }

        /// <summary>
        /// Follows the control's ActualWidth through ReSizeExcute.
        /// </summary>
        double timeBarWidth = 840;
        public double TimeBarWidth
        {
            get => timeBarWidth;
            set
            {
                timeBarWidth = value;
                OnPropertyChanged(() => TimeBarWidth);
            }
        }


        private string _timeFormat;
        public string TimeFormat
        {
            get { return _timeFormat; }
            set
            {
                _timeFormat = value;
                OnPropertyChanged(() => TimeFormat);
            }
        }

        /// <summary>
        /// Starts at today's midnight, and is later moved along the time bar as playback progresses
        /// or a segment opens.
        /// </summary>
        private DateTime _selectedTime { get; set; } = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
        public DateTime SelectedTime
        {
            get
            {
                return _selectedTime;
            }
            set
            {
                _selectedTime = value;
                OnPropertyChanged(() => SelectedTime);
            }
        }

        private bool _isDragging { get; set; } = false;
        /// <summary>
        /// While the user is dragging the time bar or scrolling over it, SecondPositionChanged
        /// stops updating the progress and SelectedTime. This keeps playback reports from pulling
        /// the cursor away from the user.
        /// </summary>
        public bool IsDragging
        {
            get
            {
                return _isDragging;
            }
            set
            {
                _isDragging = value;
                OnPropertyChanged(() => IsDragging);
            }
        }

        private bool _isOnMouseWheel { get; set; } = false;
        public bool IsOnMouseWheel
        {
            get
            {
                return _isOnMouseWheel;
            }
            set
            {
                _isOnMouseWheel = value;
                OnPropertyChanged(() => IsOnMouseWheel);
            }
        }

        private DateTime _timeBarDate = DateTime.Now;
        public DateTime TimeBarDate
        {
            get
            {
                return _timeBarDate;
            }
            set
            {
                _timeBarDate = value;
                OnPropertyChanged(() => TimeBarDate);
            }
        }

        /// <summary>
        /// One VideoStateItem per cloud segment, giving its start and end as total seconds for
        /// drawing on the time bar.
        /// </summary>
        ObservableCollection<VideoStateItem> _videoSource = new ObservableCollection<VideoStateItem>();

        public ObservableCollection<VideoStateItem> HisVideoSources
        {
            get { return _videoSource; }
            set
            {
                _videoSource = value;
                OnPropertyChanged(() => HisVideoSources);
            }
        }

        /// <summary>
        /// 当前UserControl
        /// </summary>
        private PlayCloudVideoCtr uc_playCloudVideoCtr = null;

        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadedCommand { get; set; }
        public CommandBase ReSizeCommand { get; set; }
        public CommandBase SetRate_MouseLeftButtonUpCommand { get; set; }
        public CommandBase ChooseSpeedCmd { get; set; }
        public CommandBase LocalRecordPlayCommd { get; set; }
        public CommandBase LocalRecordPrePlayCommd { get; set; }
        public CommandBase LocalRecordNextPlayCommd { get; set; }

        /// <summary>
        /// 当前父页面审核是否加载完成
        /// </summary>
        public static bool m_IsLoadCompleted = false;
        /// <summary>
        /// Shared video mode set by HandleOpenDevice. It decides whether OnPlayEnded moves along
        /// the segment list or along the recording list, and which toolbar index ReSetAllStatus
        /// restores.
        /// </summary>
        public static VideoType CloudVideoContext = VideoType.CloudVideo;

        /// <summary>
        /// Time of the last accepted device click, used by HandleCloudPageClick to ignore clicks
        /// that arrive too soon after it.
        /// </summary>
        private static DateTime lastTime = DateTime.Now;
        /// <summary>
        /// 当前播放文件来源
        /// </summary>
        private PlayType _fileSource;
        public PlayType fileSource
        {
            get { return _fileSource; }
            // Every assignment, including assigning the current value, stops the playing video and
            // passes Playback(Selected_Date) as the callback. Setting this property is therefore
            // how a new search starts, which is why some callers assign fileSource to itself.
            set
            {
                _fileSource = value;
                OnPropertyChanged(() => fileSource);
                EventMgr.TriggerEvent(EventId.StopCurrentPlayingVideo, new Action(() =>
                {
                    Playback(Selected_Date);
                }));
            }
        }

        private bool _isGB;
        /// <summary>
        /// True when the device source is 6, 7 or 8. Card playback for such devices uses
        /// PlayType.Local instead of PlayType.SDCard.
        /// </summary>
        public bool isGB
        {
            get { return _isGB; }
            set { _isGB = value;OnPropertyChanged(() => isGB); }
        }

        private void Playback(string date)
        {
            try
            {
                // The toolbar index is chosen from the source. The day range then runs from
                // midnight to one second before the next midnight. A date string that cannot be
                // parsed is logged, and no search starts.
                if (fileSource == PlayType.Cloud)
                {
                    ToolbarIndex = 0;
                }
                else
                {
                    ToolbarIndex = 2;
                }

                Selected_Date = date;
                DateTime beginDateTime = DateTime.Parse(Selected_Date);
                DateTime endDateTime = beginDateTime.AddDays(1).AddSeconds(-1);
                Search(beginDateTime, endDateTime, cameraItem);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.DEBUG);
            }
        }

        /// <summary>
        /// The device to search. The menu and click handlers replace it before they change
        /// fileSource, so the search triggered by the setter uses the new device.
        /// </summary>
        CameraItemVM cameraItem = new CameraItemVM();
        private void Search(DateTime beginDateTime, DateTime endDateTime, CameraItemVM camera)
        {
            // Each source has its own check before anything is reset. The checks cover cloud
            // viewing privilege for tree type "3", local playback limited to device sources 6, 7
            // and 8, and SD card playback limited to firmware version 3. A failed check shows a
            // message or raises PlaybackTypeNotSupportNotify and returns with the current state
            // unchanged.
            if (beginDateTime > endDateTime)
            {
                MessageBox_Ext.Show("开始时间不能大于结束时间！");
                return;
            }
            switch (fileSource)
            {
                case PlayType.Cloud:
                    if (camera.treeType == "3" && (string.IsNullOrWhiteSpace(camera.ownedPrivilege) || !camera.ownedPrivilege.Contains("2")))
                    {
                        MessageBox_Ext.Show("您暂无云回看查看权限");
                        return;
                    }
                    break;
                case PlayType.Local:
                    if (camera.deviceSource != 6 &&
                        camera.deviceSource != 7 &&
                        camera.deviceSource != 8)
                    {
                        EventMgr.TriggerEvent(EventId.PlaybackTypeNotSupportNotify, new object[] { fileSource });
                        return;
                    }
                    break;
                case PlayType.SDCard:
                    // Any firmware version other than 3 is rejected. Device source 11 gets an
                    // extra message text in the notification.
                    if (camera.fwVersion != 3)
                    {
                        if (11 == camera.deviceSource)
                        {
                            EventMgr.TriggerEvent(EventId.PlaybackTypeNotSupportNotify,
                                new object[] { fileSource, "请将4285U以上固件包更新到最新版本" });
                        }
                        else
                            EventMgr.TriggerEvent(EventId.PlaybackTypeNotSupportNotify,
                                new object[] { fileSource });
                        return;
                    }
                    break;
            }

            // The previous and next recording buttons appear for every source except cloud. The
            // old regions and player settings are cleared before the new request goes out. The
            // results come back later through the handlers assigned in BindHandler.
            EventMgr.TriggerEvent(EventId.NotifyLocalRecordBtnChanged, fileSource != PlayType.Cloud);
            VMPlayBackAction.ReSetAllStatus();
            SaveDataPlayDevice.g_playBackDevice = camera.id;
            // Local and Cloud map directly to their own VideoType, and any other source is treated
            // as SDCard.
            VideoType recordType;
            if (fileSource == PlayType.Local)
            {
                recordType = VideoType.LocalRecord;
            }
            else if (fileSource == PlayType.Cloud)
            {
                recordType = VideoType.CloudVideo;
            }
            else
            {
                recordType = VideoType.SDCard;
            }
            RunDataMgr.CurrentCloudVideoDate = beginDateTime.ToString("yyyyMMdd");
            VMPlayBackAction.SearchVideoCloudData(camera, beginDateTime, endDateTime, recordType);
            RunDataMgr.CurrentDeviceCode = camera.id;
            RunDataMgr.CurrentDeviceName = camera.DisplayName;
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_query");
        }

        #endregion

        #region ctor

        ~PlayCloudVideoVM()
        {

        }

        /// <summary>
        /// 私有构造类
        /// </summary>
        private PlayCloudVideoVM()
        {
            // Commands are created first, then the handler delegates and event subscriptions are
            // set up. Both steps run once for the singleton.
            BindCommand();
            BindHandler();
        }

        private void BindCommand()
        {
            LoadCommand = new CommandBase(LoadExcute);
            UnloadedCommand = new CommandBase(UnloadedExcute);
            ReSizeCommand = new CommandBase(ReSizeExcute);
            SetRate_MouseLeftButtonUpCommand = new CommandBase(SetRateExcute);
            ChooseSpeedCmd = new CommandBase(ChooseSpeedExcute);
            OneDivEight_SpeedCmd = new CommandBase(OneDivEight_Speed_Excute);
            OneDivFour_SpeedCmd = new CommandBase(OneDivFour_Speed_Excute);
            OneDivTwo_SpeedCmd = new CommandBase(OneDivTwo_Speed_Excute);
            One_SpeedCmd = new CommandBase(One_Speed_Excute);
            Double_SpeedCmd = new CommandBase(Double_Speed_Excute);
            Four_SpeedCmd = new CommandBase(Four_Speed_Excute);
            Eight_SpeedCmd = new CommandBase(Eight_Speed_Excute);
            LocalRecordPlayCommd = new CommandBase(LocalRecordPlayExcute);
            LocalRecordPrePlayCommd = new CommandBase(LocalRecordPrePlayExcute);
            LocalRecordNextPlayCommd = new CommandBase(LocalRecordNextPlayExcute);
        }

        private void BindHandler()
        {
            // Each step of a search calls back into this view model. A search started by
            // VMPlayBackAction reaches HandleOpenDevice, cloud and local lists reach the Rev*
            // methods, and a reset reaches ReSetAllStatus.
            VMPlayBackAction.NotifySearchVideoCloudDataHandler = HandleOpenDevice;
            VMPlayBackAction.GetNetDataVideoCloudHandler = RevNetDataVideoCloud;
            VMPlayBackAction.GetNetDataLocalRecordHandler = RevNetDataLocalRecord;
            VMPlayBackAction.ReSetAllStatusHandler = ReSetAllStatus;
            AddListener();
        }
        #endregion

        private void LoadExcute(object obj)
        {
            LogHelper.WriteLog("回放LoadExcute", LogType.DEBUG);
            // obj must be the PlayCloudVideoCtr control. HandleOpenDevice waits until this field
            // is set before it opens a device. The current region is dropped, and the time bar
            // time moves to midnight of TimeBarDate.
            uc_playCloudVideoCtr = obj as PlayCloudVideoCtr;
            uc_playCloudVideoCtr.ResetUI();
            MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            CurrentRegion = null;
            SetAxisTime000(TimeBarDate);
            m_IsLoadCompleted = true;
            LogHelper.WriteLog("回放LoadExcute  完毕", LogType.DEBUG);
        }

        private void UnloadedExcute(object obj)
        {
            // Clears the load flag and resets the page state. The control reference stays set.
            m_IsLoadCompleted = false;
            RemoveListener();
            ReSetAllStatus();
        }

        private void ReSizeExcute(object obj)
        {
            PlayCloudVideoCtr ctr = obj as PlayCloudVideoCtr;
            TimeBarWidth = ctr.ActualWidth;
        }

        private void AddListener()
        {
            // These subscriptions run once, from the constructor. They route VLC progress, end of
            // playback, errors, player state changes and app events into this view model.
            VLCActions.SecondPositionChangedHandler += SecondPositionChanged;
            VLCActions.PlayEndedHandler += OnPlayEnded;
            VLCActions.EncounteredErrorHandler += OnEncounteredError;
            CloudPlayerBlockItemVM.ItemPlayerStateTypeChanged += CloudPlayerBlockItemVM_ItemPlayerStateTypeChanged;
            EventMgr.AddListener(EventId.NotifySetTimeBarData, PlaySuccessSetTimeBar);
            EventMgr.AddListener(EventId.NotifyLocalRecordBtnChanged, SetLocalRecordBtnShow);
            EventMgr.AddListener(EventId.NotifyDoubleClickItemToCloudPlay, HandleCloudPageClick);
            EventMgr.AddListener(EventId.CloudPlaybackListAllLoadedNotify, HandleCloudPlaybackListAllLoadedNotify);
            EventMgr.AddListener(EventId.MenuRBClickPlayback, HandleMenuRBClickPlayback);
        }

        private void RemoveListener()
        {
        }

        private void ReSetAllStatus()
        {
            // Runs on the UI thread. It returns the time bar to today's midnight, clears all
            // segments, sources and recording items, and restores 1x speed and the "1X" label on
            // the player block. SelectedTime is set to now and then cut back to midnight by
            // SetAxisTime000. The time bar block update runs only in cloud mode.
            Application.Current.Dispatcher.Invoke(delegate
            {
                TimeBarDate = DateTimeHelper.GetTimeof000(TimeBarDate);
                SelectedTime = DateTimeHelper.GetTimeof000(SelectedTime);
                if (CloudVideoContext == VideoType.CloudVideo && null != uc_playCloudVideoCtr)
                {
                    uc_playCloudVideoCtr.PAPT_TimeBar.UpdateInitSpeBlock();
                }
                CurrentRegion = null;
                if (_playRegion != null)
                {
                    _playRegion.RegionList.Clear();
                }
                if (HisVideoSources != null)
                {
                    HisVideoSources.Clear();
                }
                if (RecordVideoItemList != null)
                {
                    RecordVideoItemList.Clear();
                }
                ToolbarIndex = CloudVideoContext == VideoType.CloudVideo ? 0 : 2;
                SelectedTime = DateTime.Now;
                SetAxisTime000(SelectedTime);
                // IsVolumeEnable is changed with m_isSendTallevia turned off, and the flag is turned
                // back on right after.
                SelectedBlockItem.m_isSendTallevia = false;
                SelectedBlockItem.IsVolumeEnable = false;
                SelectedBlockItem.m_isSendTallevia = true;
                SelectedBlockItem.SpeedNumber = 1.0F;
                SelectedBlockItem.IsOneSpeed = true;
                SelectedBlockItem.SetPageControlEnabled(false);
                SelectedBlockItem.ClearVideoStrateryContextData();
                if (null != uc_playCloudVideoCtr)
                {
                    uc_playCloudVideoCtr.speedBtn.Content = "1X";
                }
                OnPropertyChanged(() => SelectedBlockItem);
            });
        }

        private async void HandleOpenDevice(CameraItemVM cameraItemVM,
            DateTime beginDateTime, DateTime endDateTime,
            VideoType recordType)
        {
            // The body runs once the predicate reports that the playback control exists. Until the
            // page has loaded, there is nowhere to open the device.
            AsyncExecuteHelper.AsyncExecuteWaitForTrueToDo("等待云回看初始化完成后进行视频播放",
                () => { return this.uc_playCloudVideoCtr != null; },
                async () =>
                {
                    // A new GUID serves as the session id in the log record. The same GUID without
                    // dashes is used as reqId.
                    var device = new UserInfor();
                    device.userName = Guid.NewGuid().ToString();
                    device.uid = cameraItemVM.id;
                    device.cloudStatus = cameraItemVM.cloudStatus;
                    device.currentDevice = cameraItemVM.DisplayName;
                    device.deviceSource = cameraItemVM.deviceSource.ToString();
                    device.fwVersion = cameraItemVM.fwVersion;

                    
                    PlayInfoByTalleVia playInfo = new PlayInfoByTalleVia
                    {
                        id = device.userName,
                        reqId = device.userName.Replace("-", ""),
                        deviceCode = device.uid,
                        deviceSource = device.deviceSource,
                        operatorTime = DateTimeHelper.GetCurrentTimestamp(true),
                        logVersion = "1.5"
                    };
                    // Cloud and non-cloud sessions are logged under different codes and event
                    // names.
                    if (recordType == VideoType.CloudVideo)
                        TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "cloud_chooseDevice", playInfo.deviceCode, JsonHelper.JsonSerializerByObj(playInfo, false));
                    else
                        TalleViaLogHelper.AddTalleViaLog(null, "50000", "", "record_chooseDevice", playInfo.deviceCode, JsonHelper.JsonSerializerByObj(playInfo, false));

                    Console.WriteLine("请求打开设备--HandleOpenDevice-" + device.uid);
                    // The mode is recorded before the device opens, so OnPlayEnded and
                    // ReSetAllStatus act on the correct mode from the first callback onward.
                    PlayCloudVideoVM.CloudVideoContext = recordType;
                    if (PlayCloudVideoVM.CloudVideoContext == VideoType.CloudVideo)
                    {
                        ToolbarIndex = 0;
                    }
                    else
                    {
                        ToolbarIndex = 2;
                    }
                    var blockItem = uc_playCloudVideoCtr.vlcMultiCloudPlayersCtr.GetPlayBlockItem(-1);
                    if (!string.IsNullOrWhiteSpace(device.uid))
                    {
                        EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying,
                            new string[] { "1", device.uid });
                        EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying,
                            new string[] { "1", device.uid });
                    }
                    // SwitchRecordVideo toggles the setting, so it is called only when recording
                    // is not already enabled.
                    if (!blockItem.IsRecordEnable)
                    {
                        blockItem.SwitchRecordVideo();
                    }
                    // Once the open completes, the speed label goes back to "1X", isGB is worked
                    // out again from the device source, and the first recording in the list is
                    // marked selected.
                    await blockItem.OpenDevice(device, beginDateTime, endDateTime, 0);
                    uc_playCloudVideoCtr.speedBtn.Content = "1X";
                    isGB = cameraItemVM.deviceSource == 8 
                    || cameraItemVM.deviceSource == 7
                    || cameraItemVM.deviceSource == 6;
                    EventMgr.TriggerEvent(EventId.NotifyPageLoading, uc_playCloudVideoCtr);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (RecordVideoItemList.Count > 0)
                        {
                            RecordVideoItemList.First().isSelected = true;
                        }
                    });
                }, 100);
        }
        private void HandleMenuRBClickPlayback(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // The payload must be an object[] of exactly two elements: a play type string and a
            // CameraItemVM. "card" maps to Local for isGB devices and to SDCard for all others.
            // Setting fileSource then starts the search, and any other play type string leaves
            // fileSource unchanged.
            object[] objects = obj as object[];
            if (2 != objects.Length)
            {
                return;
            }
            string playtype = objects[0] as string;
            CameraItemVM cameraItemVM = objects[1] as CameraItemVM;
            cameraItem = cameraItemVM;
            if (playtype == "card")
            {
                isGB = cameraItemVM.deviceSource == 8 || cameraItemVM.deviceSource == 7
         || cameraItemVM.deviceSource == 6;
                fileSource = isGB ? PlayType.Local : PlayType.SDCard;
            }
            else if (playtype == "cloud")
            {
                fileSource = PlayType.Cloud;
            }
        }
        private void HandleCloudPageClick(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // A click that arrives within 800 ms of the last accepted one is ignored. For example,
            // with events at 0 ms and 300 ms, only the first one runs.
            if ((DateTime.Now - lastTime).TotalMilliseconds < 800)        //设备列表双击一次，单击事件会触发两次，隔离处理
            {
                return;
            }
            lastTime = DateTime.Now;
            var dt = DateTime.Parse(Selected_Date);
            DateTime endDateTime = dt.AddDays(1).AddSeconds(-1);
            // The playing video is stopped first. The callback then stores the clicked device and
            // assigns fileSource, which starts a new search. A Local or SDCard choice is corrected
            // to suit the device: an SDCard choice on an isGB device becomes Local. Every branch
            // assigns fileSource, even to its current value, so that a search always runs.
            EventMgr.TriggerEvent(EventId.StopCurrentPlayingVideo, new Action(() =>
            {
                CameraItemVM CameraItemVM = obj as CameraItemVM;
                cameraItem = CameraItemVM;
                isGB = CameraItemVM.deviceSource == 8 || CameraItemVM.deviceSource == 7|| CameraItemVM.deviceSource == 6;
                if (fileSource == PlayType.Cloud)
                {
                    fileSource = fileSource;
                }
                else
                {
                    if (isGB && fileSource == PlayType.SDCard)
                        fileSource = PlayType.Local;
                    else if (!isGB && fileSource == PlayType.Local)
                        fileSource = PlayType.SDCard;
                    else
                        fileSource = fileSource;
                }
            }));
        }

        public void Speed_Popup_OnClosed(object sender, EventArgs e)
        {
            var speedButton = ((sender as Popup).Parent as Grid).Children[0] as IconRightButton;
            var isMouseOverSpeedButton = speedButton.IsMouseOver;
        }

        #region ui event

        private void SetRateExcute(object obj)
        {
            // Returns playback to 1x on both the view model and the VLC player, then logs the
            // action.
            SelectedBlockItem.SpeedNumber = 1.0F;
            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(1.0F);

            SelectedBlockItem.IsOneSpeed = true;

            OnPropertyChanged(() => SelectedBlockItem);

            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        private void ChooseSpeedExcute(object obj)
        {
            // Only opens the popup. Each speed handler closes it once a speed has been chosen.
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = true;

        }

        private void OneDivEight_Speed_Excute(object obj)
        {
            // The view model and the button label are updated before the VLC rate is set.
            // IsOneSpeed is true only for the 1x handler. The six handlers below follow the same
            // order with their own rate and label.
            SelectedBlockItem.SpeedNumber = 0.125F;
            uc_playCloudVideoCtr.speedBtn.Content = "1/8";
            SelectedBlockItem.IsOneSpeed = false;
            OnPropertyChanged(() => SelectedBlockItem);
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = false;

            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(0.125F);
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        private void OneDivFour_Speed_Excute(object obj)
        {
            SelectedBlockItem.SpeedNumber = 0.25F;
            uc_playCloudVideoCtr.speedBtn.Content = "1/4";
            SelectedBlockItem.IsOneSpeed = false;
            OnPropertyChanged(() => SelectedBlockItem);
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = false;

            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(0.25F);
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        private void OneDivTwo_Speed_Excute(object obj)
        {
            SelectedBlockItem.SpeedNumber = 0.5F;
            uc_playCloudVideoCtr.speedBtn.Content = "1/2";
            SelectedBlockItem.IsOneSpeed = false;
            OnPropertyChanged(() => SelectedBlockItem);
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = false;

            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(0.5F);
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        private void One_Speed_Excute(object obj)
        {
            SelectedBlockItem.SpeedNumber = 1.0F;
            uc_playCloudVideoCtr.speedBtn.Content = "1X";
            SelectedBlockItem.IsOneSpeed = true;
            OnPropertyChanged(() => SelectedBlockItem);
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = false;

            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(1.0F);
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        private void Double_Speed_Excute(object obj)
        {
            SelectedBlockItem.SpeedNumber = 2.0F;
            uc_playCloudVideoCtr.speedBtn.Content = "2X";
            SelectedBlockItem.IsOneSpeed = false;
            OnPropertyChanged(() => SelectedBlockItem);
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = false;

            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(2.0F);
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        private void Four_Speed_Excute(object obj)
        {
            SelectedBlockItem.SpeedNumber = 4F;
            uc_playCloudVideoCtr.speedBtn.Content = "4X";
            SelectedBlockItem.IsOneSpeed = false;
            OnPropertyChanged(() => SelectedBlockItem);
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = false;

            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(4.0F);
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        private void Eight_Speed_Excute(object obj)
        {
            SelectedBlockItem.SpeedNumber = 8.0F;
            uc_playCloudVideoCtr.speedBtn.Content = "8X";
            SelectedBlockItem.IsOneSpeed = false;
            OnPropertyChanged(() => SelectedBlockItem);
            uc_playCloudVideoCtr.Speed_Popup.IsOpen = false;

            SelectedBlockItem.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(8.0f);
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_Multiple play", SelectedBlockItem.PlayInfo?.uid);
        }

        public void LocalRecordPlayExcute(object obj)
        {
            // obj must be a boxed int index into RecordVideoItemList. The recording opens by the
            // block's uid, with its ItemIdx as the file id. ItemIdx is the item's index in the
            // array received from the server.
            if (obj == null)
            {
                return;
            }
            if (RecordVideoItemList == null || RecordVideoItemList.Count <= 0)
            {
                return;
            }
            if (SelectedBlockItem == null)
            {
                LogHelper.WriteLog("当前SelectedBlockItem为空", LogType.ERROR);
                return;
            }
            CurrentRecordIndex = (int)obj;
            RecordVideoItem currentRecordVideoItem = RecordVideoItemList[CurrentRecordIndex];
            RegionItem nowItem = new RegionItem();
            nowItem.beginDateTime = currentRecordVideoItem.startTime;
            nowItem.endDateTime = currentRecordVideoItem.endTime;
            nowItem.pDeviceCode = SelectedBlockItem.PlayInfo.uid;
            nowItem.pFileId = currentRecordVideoItem.ItemIdx.ToString() ?? "";
            nowItem.playType = fileSource;
            SelectedBlockItem.OpenVideo(SelectedBlockItem.PlayInfo.uid, "1", 0, nowItem);
        }

        public void LocalRecordPrePlayExcute(object obj)
        {
            if (RecordVideoItemList == null || RecordVideoItemList.Count <= 0)
            {
                return;
            }
            // The first recording has no previous one, so index 0 stops here. The index to play
            // still comes from obj. The recording opens by the block's currentDevice with no file
            // id.
            if (CurrentRecordIndex == 0)
            {
                return;
            }
            if (SelectedBlockItem == null)
            {
                LogHelper.WriteLog("当前SelectedBlockItem为空", LogType.ERROR);
                return;
            }
            CurrentRecordIndex = (int)obj;
            RecordVideoItem currentRecordVideoItem = RecordVideoItemList[CurrentRecordIndex];
            RegionItem nowItem = new RegionItem();
            nowItem.Count = CurrentRecordIndex;
            nowItem.pDeviceCode = SelectedBlockItem.PlayInfo.currentDevice;
            // Formatting the start time and parsing it back gives midnight of its day. For
            // example, a start at 13:45:10 gives 00:00:00 on the same day.
            nowItem.datetime000 = DateTime.ParseExact(currentRecordVideoItem.startTime.ToString("yyyy-MM-dd").Substring(0, 10), "yyyy-MM-dd", CultureInfo.CurrentCulture);
            nowItem.beginDateTime = currentRecordVideoItem.startTime;
            nowItem.endDateTime = currentRecordVideoItem.endTime;
            nowItem.playType = fileSource;
            SelectedBlockItem.OpenVideo(SelectedBlockItem.PlayInfo.currentDevice, null, 0, nowItem);
        }

        public void LocalRecordNextPlayExcute(object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (RecordVideoItemList == null || RecordVideoItemList.Count <= 0)
            {
                return;
            }
            // The index must be inside the list. Like the previous handler, it opens by
            // currentDevice, records the index in Count and the start day in datetime000.
            if ((int)obj >= RecordVideoItemList.Count)
            {
                return;
            }
            if (SelectedBlockItem == null)
            {
                LogHelper.WriteLog("当前SelectedBlockItem为空", LogType.ERROR);
                return;
            }
            CurrentRecordIndex = (int)obj;
            RecordVideoItem currentRecordVideoItem = RecordVideoItemList[CurrentRecordIndex];
            RegionItem nowItem = new RegionItem();
            nowItem.Count = CurrentRecordIndex;
            nowItem.pDeviceCode = SelectedBlockItem.PlayInfo.currentDevice;
            nowItem.datetime000 = DateTime.ParseExact(currentRecordVideoItem.startTime.ToString("yyyy-MM-dd").Substring(0, 10), "yyyy-MM-dd", CultureInfo.CurrentCulture);
            nowItem.beginDateTime = currentRecordVideoItem.startTime;
            nowItem.endDateTime = currentRecordVideoItem.endTime;
            nowItem.playType = fileSource;
            SelectedBlockItem.OpenVideo(SelectedBlockItem.PlayInfo.currentDevice, null, 0, nowItem);
        }

        private System.DateTime DateTimeStringToDateTime(string DateTimeString)
        {
            System.DateTime dt = new System.DateTime();

            try
            {
                // Only 14-character input in the "yyyyMMddHHmmss" layout is converted, by
                // rebuilding it as "yyyy-MM-dd HH:mm:ss". Input of any other length, and input
                // that fails to convert, returns default(DateTime). A conversion failure is also
                // logged.
                if (!string.IsNullOrWhiteSpace(DateTimeString) && DateTimeString.Length == 14)
                {
                    string year = DateTimeString.Substring(0, 4);
                    string month = DateTimeString.Substring(4, 2);
                    string day = DateTimeString.Substring(6, 2);
                    string hour = DateTimeString.Substring(8, 2);
                    string minute = DateTimeString.Substring(10, 2);
                    string second = DateTimeString.Substring(12, 2);
                    DateTimeFormatInfo info = new DateTimeFormatInfo { ShortDatePattern = "yyyy-MM-dd HH:mm:ss" };
                    dt = Convert.ToDateTime(year + "-" + month + "-" + day + " " + hour + ":" + minute + ":" + second, info);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("时间字符串格式转换成时间对象发生异常：" + ex.ToString(), LogType.ERROR);
            }

            return dt;
        }

        public void DragTimeLineEvent()
        {
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_timeline", SelectedBlockItem.PlayInfo?.uid);
            //防御性编程
            if (CurrentRegion == null)
            {
                return;
            }
            if (_playRegion.RegionList.Count() <= 0)
            {
                return;
            }
            if (!m_IsDragCompleted)
            {
                return;
            }
            m_IsDragCompleted = false;

            // The time chosen on the time bar is looked up among the segments. If it falls inside
            // one, playback starts at its offset from that segment's start. For a segment from
            // 10:00:00 to 10:05:00 and a chosen time of 10:02:30, startProgress is 150000 ms.
            DateTime dt = uc_playCloudVideoCtr.PAPT_TimeBar.SelectedTime;

            m_IsDateTimeClick = true;
            int count = _playRegion.RegionList.Count();
            var newRegions = _playRegion.RegionList.ToArray();
            CurrentRegion = BinarySearch(newRegions, 0, count - 1, dt);
            if (CurrentRegion != null)
            {
                // A time before the segment's datetime000 starts from datetime000 instead. This
                // covers a first segment that began before the midnight of the day shown. A
                // negative offset is then clamped to zero.
                if (dt < CurrentRegion.datetime000)
                {
                    CurrentRegion.startProgress = (int)(CurrentRegion.datetime000.Subtract(CurrentRegion.beginDateTime).TotalMilliseconds);
                }
                else
                {
                    CurrentRegion.startProgress = (int)(dt.Subtract(CurrentRegion.beginDateTime).TotalMilliseconds);
                }

                if (CurrentRegion.startProgress < 0)
                {
                    CurrentRegion.startProgress = 0;
                }
                BeginPlayBack(CurrentRegion);
            }
            else
            {
                // A time outside every segment snaps to one. A time after the last segment plays
                // the last one with its stored offset, and a time before the first plays the
                // first. A time in a gap plays, from its start, the first segment that begins
                // after it. For segments 10:00 to 10:05 and 10:10 to 10:15, a time of 10:07 opens
                // the second.
                Trace.WriteLine("拖动在区域范围之外");
                if (dt > _playRegion.RegionList[count - 1].endDateTime)
                {
                    LogHelper.WriteLog($"回放拖动 -范围外 nowSecond:{dt} beginDateTime:{_playRegion.RegionList[count - 1].beginDateTime}", LogType.DEBUG);
                    SelectedBlockItem.LayerItem?.PlayerStateChangedHandle(PlayerStateTypeEnum.PLAY_LOADING);
                    BeginPlayBack(_playRegion.RegionList[count - 1]);
                }
                else if (dt < _playRegion.RegionList[0].beginDateTime)
                {
                    LogHelper.WriteLog($"回放拖动 -范围外 nowSecond:{dt} beginDateTime:{_playRegion.RegionList[0].beginDateTime}", LogType.DEBUG);
                    SelectedBlockItem.LayerItem?.PlayerStateChangedHandle(PlayerStateTypeEnum.PLAY_LOADING);
                    BeginPlayBack(_playRegion.RegionList[0]);
                }
                else
                {
                    foreach (var obj in _playRegion.RegionList)
                    {
                        if (dt < obj.beginDateTime)
                        {
                            LogHelper.WriteLog($"回放拖动 -范围外 nowSecond:{dt} beginDateTime:{obj.beginDateTime}", LogType.DEBUG);
                            if (CurrentRegion == obj) break;
                            obj.startProgress = 0;
                            CurrentRegion = obj;
                            SelectedBlockItem.LayerItem?.PlayerStateChangedHandle(PlayerStateTypeEnum.PLAY_LOADING);
                            BeginPlayBack(CurrentRegion);
                            break;
                        }
                    }
                }
            }



            // The guard is released and the click flag cleared after the chosen segment has been
            // opened.
            m_IsDragCompleted = true;
            m_IsDateTimeClick = false;
        }

        public void PAPT_TimeBar_PreviewMouseDoubleClick()
        {
            DragTimeLineEvent();
        }

        #endregion

        #region private

        /// <summary>
        /// 设置时间轴当前时分秒为0
        /// </summary>
        /// <param name="dt">当前系统时间</param>
        /// <returns></returns>
        private void SetAxisTime000(DateTime dt)
        {
            // Formatting the date and parsing it back gives midnight of dt's day. The parse uses
            // the current culture. For example, 13:45:10 becomes 00:00:00 of the same day.
            string midnightText = dt.ToString("yyyy-MM-dd ") + "00:00:00";
            SelectedTime = Convert.ToDateTime(midnightText);
        }

        private RegionItem BinarySearch(RegionItem[] regions, int low, int high, DateTime key)
        {
            // Recursive search over regions[low..high], which must be sorted by time and must not
            // overlap. A region matches when begin <= key <= end. A region starting after key
            // sends the search left, and any other case sends it right. A key in a gap ends with
            // low > high and returns null. For three regions and a key inside the third: mid 1
            // goes right, then mid 2 matches.
            int mid = (low + high) / 2;
            if (low > high)
            {
                return null;
            }
            else if (regions[mid].beginDateTime <= key && regions[mid].endDateTime >= key)
            {
                return regions[mid];
            }
            else if (regions[mid].beginDateTime > key && regions[mid].endDateTime > key)
            {
                return BinarySearch(regions, low, mid - 1, key);
            }
            else
            {
                return BinarySearch(regions, mid + 1, high, key);
            }
        }

        /// <summary>
        /// vlc播放器每1000毫秒回调实现的播放进度方式
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="second">vlc获取的s值，跨越vlc源码重新获取到此值</param>
        private void SecondPositionChanged(int frame, long second)
        {
            try
            {
                // Only frame == -1 reports are handled. Progress is shown against the block's
                // current segment, and CurrentRegion follows it if the block has moved to a
                // different segment.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    if (frame == -1)
                    {
                        if (CurrentRegion != null)
                        {
                            if (fileSource == PlayType.Cloud && (second * 1000) < MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1).m_progress)
                            {
                                /// <remarks>
                                /// 解决在跳转播放的时候，时间轴按钮划到下一片播放视频开始处
                                /// </remarks>
                                return;
                            }

                            m_NewCurrentSecond = second;
                            if (_playRegion.RegionList.Count() > 0)
                            {
                                if (false == IsDragging && false == IsOnMouseWheel)
                                {
                                    if (SelectedBlockItem.m_CurrentRegionItem != null && SelectedBlockItem.m_CurrentRegionItem != CurrentRegion)
                                    {
                                        CurrentRegion = SelectedBlockItem.m_CurrentRegionItem;
                                    }
                                    // Percentage of the segment played. For a 300 s segment and
                                    // second 75, curPos is 25. totalTime is built from the span's
                                    // minute and second parts, here "05:00". curTime here is
                                    // "01:15".
                                    curPos = 100 * (second / (SelectedBlockItem.m_CurrentRegionItem.endDateTime - SelectedBlockItem.m_CurrentRegionItem.beginDateTime).TotalSeconds);
                                    EventMgr.TriggerEvent(EventId.UpdateProgessBar, curPos);

                                    TimeSpan _totalTime = SelectedBlockItem.m_CurrentRegionItem.endDateTime - SelectedBlockItem.m_CurrentRegionItem.beginDateTime;
                                    this.totalTime = _totalTime.Minutes.ToString().PadLeft(2, '0') + ":" + _totalTime.Seconds.ToString().PadLeft(2, '0');
                                    this.curTime = (second / 60).ToString().PadLeft(2, '0') + ":" + (second % 60).ToString().PadLeft(2, '0');
                                    // Moves the time bar cursor to the segment start plus the
                                    // reported offset.
                                    SelectedTime = CurrentRegion.beginDateTime.AddSeconds(m_NewCurrentSecond);
                                }
                            }
                        }
                    }
                });

                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }

        private void OnPlayEnded(int frame)
        {
            // In cloud mode, any recording in progress is switched off on the UI thread before the
            // next segment starts. In the other modes, the next recording in the list is selected
            // and AutoNextPlay is raised. Nothing happens after the last recording.
            if (CloudVideoContext == VideoType.CloudVideo)
            {
                if (CurrentRegion == null)
                {
                    return;
                }
                LogHelper.WriteLog($"vlc -- PlayEnded 当前块号:{CurrentRegion.Count}", LogType.DEBUG);
                if (this.SelectedBlockItem != null)
                {
                    if (this.SelectedBlockItem.LayerItem.IsRecording)
                    {
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            this.SelectedBlockItem.SwitchRecordVideo();
                        });
                    }
                }

                CheckIsPlayCompletedAndToPlayNext();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    if (CurrentRecordIndex < 0 || CurrentRecordIndex + 1 >= RecordVideoItemList.Count)
                    {
                        return;
                    }
                    RecordVideoItemList[CurrentRecordIndex + 1].isSelected = true;
                    EventMgr.TriggerEvent(EventId.AutoNextPlay, null);
                });
            }
        }

        private void CheckIsPlayCompletedAndToPlayNext()
        {
            // Count is the segment's index. For 4 segments, Count 3 is the last one: page controls
            // are disabled and the time bar buttons take over. Count 1 moves on to segment 2 from
            // its start. While a timeline drag is running, the current segment is replayed with
            // its drag offset instead.
            if (CurrentRegion == null || _playRegion == null)
            {
                return;
            }
            if (CurrentRegion.Count + 1 >= _playRegion.RegionList.Count())
            {
                LogHelper.WriteLog(_playRegion.RegionList[0].pDeviceCode + " 视频完整播放完毕", LogType.DEBUG);
                SelectedBlockItem.SetPageControlEnabled(false);
                SelectedBlockItem.CanBeTimeBarBtnControl = true;
                OnPropertyChanged(() => SelectedBlockItem);
            }
            else
            {
                RegionItem nowItem = _playRegion.RegionList[CurrentRegion.Count + 1];
                if (m_IsDateTimeClick)
                {
                    nowItem = CurrentRegion;
                }
                else
                {
                    nowItem.startProgress = 0;
                }
                SelectedBlockItem.LayerItem?.PlayerStateChangedHandle(PlayerStateTypeEnum.PLAY_LOADING);
                BeginPlayBack(nowItem);
                LogHelper.WriteLog($"{nowItem.pDeviceCode} 开始播放，块号:{nowItem.Count}", LogType.DEBUG);
            }
        }

        /// <summary>
        /// 视频失败自动断开，双击到源开始播放原始参数
        /// </summary>
        /// <param name="frame"></param>
        private void OnEncounteredError(int frame)
        {
            //注册设备无需要断开对具体设备对象进行操作,目前注册设备不能回放
            if (SelectedBlockItem.PlayInfo.deviceBind != 2 || !(SelectedBlockItem.PlayInfo.deviceSource == "6"
                || SelectedBlockItem.PlayInfo.deviceSource == "7" || SelectedBlockItem.PlayInfo.deviceSource == "8"))
            {
                // The error retry is skipped only when deviceBind is 2 and the device source is 6,
                // 7 or 8. In every other case, recording is switched off asynchronously, VLC is
                // stopped, and the segment at index CurrentRegion.Count is reopened with its
                // stored offset. That segment is the current one.
                try
                {
                    if (CurrentRegion == null || _playRegion == null)
                    {
                        return;
                    }
                    LogHelper.WriteLog($"vlc -- PlayEnded 当前块号:{CurrentRegion.Count}", LogType.DEBUG);

                    if (this.SelectedBlockItem != null)
                    {
                        if (this.SelectedBlockItem.LayerItem.IsRecording)
                        {
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭录像操作", delegate
                            {
                                this.SelectedBlockItem.SwitchRecordVideo();
                            });
                        }
                    }

                    RegionItem nowItem = _playRegion.RegionList[CurrentRegion.Count];
                    SelectedBlockItem.VlcPlayerCtl.VlcPlayer?.Stop();
                    SelectedBlockItem.LayerItem?.PlayerStateChangedHandle(PlayerStateTypeEnum.PLAY_LOADING);
                    BeginPlayBack(nowItem);
                    LogHelper.WriteLog($"{nowItem.pDeviceCode} 开始播放，块号:{nowItem.Count}", LogType.DEBUG);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("播放失败回调发生错误:" + ex.Message, LogType.ERROR);
                }
            }
        }

        /// <summary>
        /// 开始播放
        /// </summary>
        /// <param name="nowItem"></param>
        private void BeginPlayBack(RegionItem nowItem)
        {
            // Does nothing while no segments exist. The cursor moves to the segment start plus
            // startProgress milliseconds: an offset of 150000 at 10:00:00 shows 10:02:30. The
            // block's m_CurrentRegionItem is updated as well, because SecondPositionChanged reads
            // the segment length from it.
            if (_playRegion.RegionList.Count <= 0)
            {
                return;
            }
            CurrentRegion = nowItem;
            SelectedTime = CurrentRegion.beginDateTime.AddMilliseconds(CurrentRegion.startProgress);
            SelectedBlockItem.OpenVideo(CurrentRegion.pDeviceCode, CurrentRegion.pFileId, CurrentRegion.startProgress, CurrentRegion);
            SelectedBlockItem.m_CurrentRegionItem = CurrentRegion;
            Trace.WriteLine($"播放 设备编号:{CurrentRegion.pDeviceCode}, 文件编号:{CurrentRegion.pFileId} 块号:{CurrentRegion.Count}");
            LogHelper.WriteLog($"播放 设备编号:{CurrentRegion.pDeviceCode}, 文件编号:{CurrentRegion.pFileId} 块号:{CurrentRegion.Count} 块开始时间：{CurrentRegion.beginDateTime} 块结束时间：{CurrentRegion.endDateTime}", LogType.DEBUG);
        }

        private void RevNetDataVideoCloud(NetDataVideoCloud[] _netDataVideoCloud)
        {
            // A cloud clip list is accepted only while the selected block has PlayInfo and the
            // list passes CheckNetDataVideoCloud. After the time bar is rebuilt, the first segment
            // becomes current and the cursor moves to its start. Any exception is logged.
            Application.Current.Dispatcher.Invoke(delegate
            {
                try
                {
                    if (null == SelectedBlockItem || null == SelectedBlockItem.PlayInfo)
                    {
                        return;
                    }

                    if (false == CheckNetDataVideoCloud(_netDataVideoCloud))
                    {
                        return;
                    }

                    SetTimeBarSourceData(_netDataVideoCloud);

                    CurrentRegion = _playRegion.RegionList[0];
                    SetAxisTime000(SelectedTime);
                    SelectedTime = CurrentRegion.beginDateTime;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("查询云存视频列表接口回调触发委托事件异常：" + ex.ToString(), LogType.ERROR);
                }
            });
        }

        private void RevNetDataLocalRecord(NetDataLocalRecord[] _netDataLocalRecord)
        {
            // The local list goes through the same steps as the cloud list, run through the async
            // UI helper. Its segments also fill RecordVideoItemList.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置本地录像列表", delegate
            {
                try
                {
                    if (null == SelectedBlockItem || null == SelectedBlockItem.PlayInfo)
                    {
                        return;
                    }

                    if (false == CheckNetDataLocalRecord(_netDataLocalRecord))
                    {
                        return;
                    }

                    SetTimeBarSourceData(_netDataLocalRecord);

                    CurrentRegion = _playRegion.RegionList[0];
                    SetAxisTime000(SelectedTime);
                    SelectedTime = CurrentRegion.beginDateTime;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("查询本地录像视频列表接口回调触发委托事件异常：" + ex.ToString(), LogType.ERROR);
                }
            });

        }

        /// <summary>
        /// 云回看视频播放成功，设置时间轴数据对象
        /// </summary>
        /// <param name="obj">回调对象</param>
        public void PlaySuccessSetTimeBar(object obj)
        {
            Application.Current.Dispatcher.Invoke(delegate
            {
                // The time bar is built from this payload only when no segments exist yet. A later
                // success event therefore does not rebuild the bar or reset the cursor.
                try
                {
                    if (null != _playRegion && _playRegion.RegionList.Count > 0)
                    {
                        return;
                    }
                    if (null == SelectedBlockItem || null == SelectedBlockItem.PlayInfo)
                    {
                        return;
                    }

                    NetDataVideoCloud[] _netDataVideoCloud = obj as NetDataVideoCloud[];

                    if (false == CheckNetDataVideoCloud(_netDataVideoCloud))
                    {
                        return;
                    }

                    SetTimeBarSourceData(_netDataVideoCloud);

                    CurrentRegion = _playRegion.RegionList[0];

                    SetAxisTime000(SelectedTime);
                    SelectedTime = CurrentRegion.beginDateTime;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("云回看视频播放成功设置时间轴对象异常：" + ex.ToString(), LogType.ERROR);
                }
            });
        }

        /// <summary>
        /// 设置本地录像按钮是否显示
        /// </summary>
        /// <param name="Data"></param>
        public void SetLocalRecordBtnShow(object obj)
        {
            // obj must be a boxed bool. A non-cloud source shows the previous and next buttons and
            // disables the download button.
            bool isShow = (bool)obj;
            PreBtnShow = NextBtnShow = isShow ? Visibility.Visible : Visibility.Hidden;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置云存下载按钮可用性", delegate
            {
                if (null != uc_playCloudVideoCtr)
                {
                    uc_playCloudVideoCtr.btnDownLoad.IsEnabled = !isShow;
                }
            });
        }

        private bool CheckNetDataVideoCloud(NetDataVideoCloud[] _netDataVideoCloud)
        {
            // A null list shows the no-video page without being stored. An empty list is stored,
            // shows the same page and resets all state. Only a non-empty list returns true.
            if (null == _netDataVideoCloud)
            {
                VMPlayBackAction.NotifyShowNoVideoStatusPage();
                LogHelper.WriteLog("RevNetDataVideoCloud 句柄返回空，请检查", LogType.INFO);
                return false;
            }

            _playRegion.netDataVideoCloud = _netDataVideoCloud;

            if (_netDataVideoCloud.Length == 0)
            {
                VMPlayBackAction.NotifyShowNoVideoStatusPage();
                ReSetAllStatus();
                LogHelper.WriteLog("RevNetDataVideoCloud 数据返回空，请检查", LogType.INFO);
                return false;
            }

            return true;
        }

        private bool CheckNetDataLocalRecord(NetDataLocalRecord[] _netDataLocalRecord)
        {
            // Null and empty lists are handled alike. A list is stored only when it is accepted.
            if (null == _netDataLocalRecord || _netDataLocalRecord.Length == 0)
            {
                VMPlayBackAction.NotifyShowNoVideoStatusPage();
                LogHelper.WriteLog("_netDataLocalRecord返回空，请检查", LogType.INFO);
                return false;
            }

            _playRegion.netDataLocalRecords = _netDataLocalRecord;

            return true;
        }

        /// <summary>
        /// 根据云存视频列表设置时间轴数据
        /// </summary>
        private void SetTimeBarSourceData(NetDataVideoCloud[] _netDataVideoCloud)
        {
            // Runs on the UI thread through the helper. It clears the old segments and time bar
            // sources and returns both times to midnight before rebuilding. A clip that fails to
            // parse is logged and skipped without using a Count, so each kept segment's Count
            // still matches its index.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时间轴数据对象数据", delegate
            {
                if (null == _netDataVideoCloud || _netDataVideoCloud.Length == 0)
                {
                    return;
                }

                HisVideoSources.Clear();
                _playRegion.RegionList.Clear();
                SelectedTime = DateTimeHelper.GetTimeof000(SelectedTime);
                TimeBarDate = DateTimeHelper.GetTimeof000(TimeBarDate);
                SetAxisTime000(TimeBarDate);
                SetAxisTime000(SelectedTime);

                int regionCount = 0;
                for (int i = 0; i < _netDataVideoCloud.Length; i++)
                {
                    try
                    {
                        NetDataVideoCloud video = _netDataVideoCloud[i];
                        DateTime beginDt = DateTimeStringToDateTime(video.startTime);
                        DateTime endDt = DateTimeStringToDateTime(video.endTime);
                        if (endDt < beginDt)
                        {
                            LogHelper.WriteLog("返回云存列表数据时间异常！id=" + video.id + ",deviceCode=" + video.deviceCode + ",startTime=" + video.startTime + ",endTime=" + video.endTime, LogType.DEBUG);
                            continue;
                        }

                        // A clip longer than 6 minutes is cut at the next clip's start, or at 5
                        // minutes for the last clip. For example, a clip from 10:00 to 10:20
                        // followed by a clip at 10:05 ends at 10:05. beginSecond and endSecond
                        // still come from the raw strings.
                        if (endDt.Subtract(beginDt).TotalMinutes > 6)
                        {
                            string msg = string.Format("开始时间和结束时间相差异常：{0}分钟,id={1},deviceCode={2},开始时间：{3},结束时间：{4}",
                                endDt.Subtract(beginDt).TotalMinutes, video.id, video.deviceCode, beginDt, endDt);
                            Console.WriteLine(msg);
                            LogHelper.WriteLog(msg, LogType.TEST);
                            if (i + 1 < _netDataVideoCloud.Length)
                            {
                                endDt = DateTimeStringToDateTime(_netDataVideoCloud[i + 1].startTime);
                            }
                            else
                            {
                                endDt = beginDt.AddMinutes(5);
                            }
                        }

                        _playRegion.RegionList.Add(new RegionItem
                        {
                            Count = regionCount,
                            beginSecond = DateTimeHelper.GetTimeOfDayForSecond(video.startTime),
                            endSecond = DateTimeHelper.GetTimeOfDayForSecond(video.endTime),
                            pDeviceCode = video.deviceCode,
                            pFileId = video.id,
                            datetime000 = DateTime.ParseExact(video.startTime.Substring(0, 8), "yyyyMMdd", CultureInfo.CurrentCulture),
                            beginDateTime = beginDt,
                            endDateTime = endDt,
                            playType = fileSource
                        });
                        regionCount++;

                        // If the first clip starts on an earlier day than it ends, its datetime000
                        // and its time bar start move to midnight of the end day. The segment's
                        // beginDateTime keeps the original start.
                        if (i == 0)
                        {
                            DateTime endDay = DateTime.ParseExact(video.endTime.Substring(0, 8), "yyyyMMdd", CultureInfo.CurrentCulture);
                            if (beginDt < endDay)
                            {
                                beginDt = endDay;
                                _playRegion.RegionList[_playRegion.RegionList.Count - 1].datetime000 = endDay;
                            }
                        }

                        HisVideoSources.Add(new VideoStateItem
                        {
                            beginsecond = DateTimeHelper.GetTotalSecond(beginDt),
                            endsecond = DateTimeHelper.GetTotalSecond(endDt)
                        });
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("设置时间轴数据对象异常：index " + regionCount.ToString() + " :" + ex.Message, LogType.DEBUG);
                    }
                }

                // The first segment becomes current, the time bar shows its day, and the cursor
                // moves to its start.
                if (_playRegion.RegionList != null && _playRegion.RegionList.Count > 0)
                {
                    CurrentRegion = _playRegion.RegionList[0];
                    TimeBarDate = _playRegion.RegionList[0].datetime000;
                    SelectedTime = _playRegion.RegionList[0].beginDateTime;
                }
            });
        }

        /// <summary>
        /// 根据本地录像列表设置时间轴数据
        /// </summary>
        private void SetTimeBarSourceData(NetDataLocalRecord[] _netDataLocalRecord)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时间轴数据对象数据", delegate
            {
                // The recording list is cleared even when the new list is empty. Local clips are
                // not cut to a maximum length. A beginTime that does not start with "yyyy-MM-dd"
                // makes ParseExact throw before the Add, so that clip is skipped.
                RecordVideoItemList.Clear();
                if (null == _netDataLocalRecord || _netDataLocalRecord.Length == 0)
                {
                    return;
                }

                ToolbarIndex = 1;
                _playRegion.RegionList.Clear();
                SelectedTime = DateTimeHelper.GetTimeof000(SelectedTime);
                TimeBarDate = DateTimeHelper.GetTimeof000(TimeBarDate);
                SetAxisTime000(TimeBarDate);
                SetAxisTime000(SelectedTime);

                int regionCount = 0;
                for (int i = 0; i < _netDataLocalRecord.Length; i++)
                {
                    try
                    {
                        NetDataLocalRecord record = _netDataLocalRecord[i];
                        DateTime beginDt = Convert.ToDateTime(record.beginTime);
                        DateTime endDt = Convert.ToDateTime(record.endTime);
                        if (endDt < beginDt)
                        {
                            LogHelper.WriteLog("返回本地录像列表数据时间异常！record=" + record.recordName + ",startTime=" + record.beginTime + ",endTime=" + record.endTime, LogType.ERROR);
                            continue;
                        }

                        _playRegion.RegionList.Add(new RegionItem
                        {
                            Count = regionCount,
                            beginSecond = DateTimeHelper.GetTimeOfDayForSecond(beginDt),
                            endSecond = DateTimeHelper.GetTimeOfDayForSecond(endDt),
                            pDeviceCode = record.deviceCode,
                            pFileId = record.recordName,
                            datetime000 = DateTime.ParseExact(record.beginTime.Substring(0, 10), "yyyy-MM-dd", CultureInfo.CurrentCulture),
                            beginDateTime = beginDt,
                            endDateTime = endDt,
                            playType = fileSource
                        });
                        regionCount++;

                        // ItemIdx holds the index in the received array, and the text shows the
                        // start and end as 14-digit timestamps joined by a dash.
                        RecordVideoItemList.Add(new RecordVideoItem
                        {
                            ItemIdx = i,
                            text = beginDt.ToString("yyyyMMddHHmmss") + "-" + endDt.ToString("yyyyMMddHHmmss"),
                            startTime = beginDt,
                            endTime = endDt
                        });
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("设置时间轴数据对象异常:" + ex.Message, LogType.DEBUG);
                    }
                }

                if (_playRegion.RegionList != null && _playRegion.RegionList.Count > 0)
                {
                    CurrentRegion = _playRegion.RegionList[0];
                    SelectedTime = _playRegion.RegionList[0].beginDateTime;
                }
            });
        }

        #endregion Private

        private void CloudPlayerBlockItemVM_ItemPlayerStateTypeChanged(CloudPlayerBlockItemVM itemVM, PlayerStateTypeEnum stateTypeEnum)
        {
            // Only the selected block is handled. If the main window is gone, the handler
            // unsubscribes itself and stops. Since the SelectedBlockItem setter ignores its value,
            // the two assignments only raise two notifications that make bindings refresh.
            if (this.SelectedBlockItem == itemVM)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    if (null == Application.Current.MainWindow)
                    {
                        CloudPlayerBlockItemVM.ItemPlayerStateTypeChanged -= CloudPlayerBlockItemVM_ItemPlayerStateTypeChanged;
                        return;
                    }

                    this.SelectedBlockItem = null;
                    OnPropertyChanged(() => SelectedBlockItem);
                    this.SelectedBlockItem = itemVM;
                    OnPropertyChanged(() => SelectedBlockItem);

                    // When playback starts, DragTimeLineEvent opens the segment under the time bar
                    // selection. The error states each show a message and stop the video.
                    if (PlayerStateTypeEnum.PLAY_PLAYING == stateTypeEnum)
                    {
                        uc_playCloudVideoCtr.PAPT_TimeBar.SelectedTime.AddSeconds(1);
                        DragTimeLineEvent();
                        return;
                    }

                    //设置播放器异常状态
                    if (PlayerStateTypeEnum.PLAY_ERROR == stateTypeEnum)
                    {
                        MessageBox_Ext.Show("播放器异常！");
                        EventMgr.TriggerEvent(EventId.StopCurrentPlayingVideo, null);
                        return;
                    }

                    //设置请求视频返回参数解析错误
                    if (PlayerStateTypeEnum.PLAY_JSON_ERROR == stateTypeEnum)
                    {
                        MessageBox_Ext.Show("返回参数解析错误！");
                        EventMgr.TriggerEvent(EventId.StopCurrentPlayingVideo, null);
                        return;
                    }

                    //设置p2p断开错误状态
                    if (PlayerStateTypeEnum.PLAY_P2P_CONNNECT_FAIL == stateTypeEnum)
                    {
                        MessageBox_Ext.Show("P2P链接被中断！");
                        EventMgr.TriggerEvent(EventId.StopCurrentPlayingVideo, null);
                        return;
                    }
                });
            }
        }

        public void CloseView()
        {
            // Closes every player in the live view.
            MultiLivePlayersCtr.Current.CloseAll();
        }

        private void CountDown(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The Elapsed event runs on a thread-pool thread, so the work is sent to the UI
            // thread. Stopping the timer makes each Start run only once.
            Application.Current.Dispatcher.Invoke(delegate
            {
                _countDownTimer.Stop();
                mouseMove = false;
            });
        }

        public void SetDate(string date)
        {
            try
            {
                    Selected_Date = date;
                    // Assigning fileSource to itself runs its setter, which starts a search for
                    // the new date.
                    fileSource = fileSource;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.DEBUG);
            }
        }

        /// <summary>
        /// Delay in milliseconds before mouseMove goes back to false.
        /// </summary>
        private const int _countDownPeroid = 3000;
        private System.Timers.Timer _countDownTimer;
        public void MouseMove()
        {
            // The timer is created on the first call and reused after that. Every call sets
            // mouseMove to true and starts the timer, and CountDown clears the flag when it fires.
            Application.Current.Dispatcher.Invoke(delegate
            {
                if (_countDownTimer == null)
                {
                    // reset timer
                    _countDownTimer = new System.Timers.Timer(_countDownPeroid);
                    // Hook up the Elapsed event for the timer
                    _countDownTimer.Elapsed += CountDown;
                }
                _countDownTimer.Start();
                mouseMove = true;
            });
        }

        public void Seek(double pos)
        {
            // pos uses the 0 to 100 progress scale. Position 50 on a 300 s segment gives 150 s,
            // which is 2:30 after the segment start. Only the SD card source seeks here, through
            // the block's SetVideoTime.
            double second = pos / 100 * (CurrentRegion.endDateTime - CurrentRegion.beginDateTime).TotalSeconds;
            DateTime dt = CurrentRegion.beginDateTime.AddSeconds(second);
            if (fileSource == PlayType.SDCard)
            {
                LogHelper.WriteLog("触发seek动作:" + dt.ToString("yyyy-MM-dd HH:mm:ss"), LogType.TEST);
                SelectedBlockItem.SetVideoTime(dt.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }
    }
}
