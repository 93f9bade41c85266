/*
 * Runs video list searches and play-URL lookups through one interchangeable VideoStrategy, using
 * events. SetVideoStrategy must come first: it stores the strategy and picks the list callback for
 * it. RefreshVideo registers that callback for AllVideoCloud and asks the strategy to fetch data,
 * which comes back through CallBackNetRawData. That method hands the data to the strategy, which
 * raises AllVideoCloud with the parsed list. The callback then stores the list in static fields
 * that all instances share and sets IsSearchCompleted. RefreshVideoURL follows the same pattern,
 * ending in a CloudUrlItem event.
 */
using IModelDataHandle.RequestModel;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Actions;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay.Factory;
using CyveNo.Views.CloudVideoPlay.Model;
using CyveNo.Views.CloudVideoPlay.VM;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    public class VideoStrategyContext
    {
        /// <summary>
        /// These static lists are shared by every instance. MatchVideoListType replaces them,
        /// ClearCurrntListData empties them in place, and the static getters read them.
        /// </summary>
        private static List<NetDataVideoCloud> netDataVideoClouds = new List<NetDataVideoCloud>();
        private static List<NetDataLocalRecord> netDataLocalRecords = new List<NetDataLocalRecord>();

        public string _cacheUrlKey
        {
            get
            {
                return "CLOUDURL";
            }
        }

        /// <summary>
        /// One object is reused for every URL result. It is changed in CallBackVideoUrl and sent as
        /// event data, so receivers all see the same instance.
        /// </summary>
        public CloudUrlItem m_CloudUrlItem = new CloudUrlItem();
        public RegionItem m_RegionItem = new RegionItem();
        private VideoStrategy videoStrategy;

        /// <summary>
        /// This callback is chosen in SetVideoStrategy. It is null when the strategy type has no
        /// match.
        /// </summary>
        private EventCallBack callAllVideoCloud;
        private EventCallBack callBackNetRawData;

        //视频查询完成
        public bool IsSearchCompleted = false;

        public bool IsShowTip = false;

        public VideoStrategyContext()
        {
            // The delegate is created once, so the strategy always receives the same callback
            // instance.
            callBackNetRawData = CallBackNetRawData;
            //播放云存
            EventMgr.AddListener(EventId.CloudPlayGetCloudVideoList, (obj) =>
            {
                // The event data must be an Action that takes the list. It receives the current
                // static list object itself, not a copy.
                Action<List<NetDataVideoCloud>> action = obj as Action<List<NetDataVideoCloud>>;
                action(netDataVideoClouds);
            });
        }

        public VideoStrategyContext SetVideoStrategy(VideoStrategy strategy)
        {
            videoStrategy = strategy;
            callAllVideoCloud = MatchVideoStrategyType(strategy);
            return this;
        }

        public string UserDeviceCode { get; private set; }


        /// <summary>
        /// 根据设备编号查询所有视频
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <returns></returns>
        public async Task RefreshVideo(string pDeviceCode, DateTime BeginDateTime, DateTime EndDateTime)
        {
            // The flag is reset before the empty-code check. An empty code returns at once,
            // without waiting.
            IsSearchCompleted = false;
            UserDeviceCode = pDeviceCode;
            if (string.IsNullOrWhiteSpace(pDeviceCode))
            {
                return;
            }
            // The listener removes itself the first time it fires, so each refresh adds it again.
            EventMgr.AddListener(EventId.AllVideoCloud, callAllVideoCloud);

            // The requested begin time is also passed as the fourth argument.
            videoStrategy.RefreshVideo(pDeviceCode, BeginDateTime, EndDateTime, BeginDateTime, callBackNetRawData);
            if (videoStrategy.GetType().Name == "KJStrategy")
            {
                //为获取前一天的视频（云存储）
                videoStrategy.RefreshVideo(pDeviceCode, BeginDateTime.AddDays(-1), EndDateTime.AddDays(-1), BeginDateTime, callBackNetRawData);

                //发送通知，取消当前云存储搜索及下载
                EventMgr.TriggerEvent(EventId.NotifyCloudDownLoadToCancel, videoStrategy);
            }

            // Waits until a list callback sets the flag or WaitForTrue gives up at its limit of 5.
            // The method returns either way.
            await CodingHelper.WaitForTrue(() => IsSearchCompleted, 5);
        }


        /// <summary>
        /// (关键方法)根据设备编号和文件ID获取视频的URL地址
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public void RefreshVideoURL(string pDeviceCode, object obj, object region, bool isagain)
        {
            UserDeviceCode = pDeviceCode;

            if (obj == null)
            {
                // With no selected item, listeners get a null URL item, along with the retry flag
                // and the device code.
                object[] urlEventArgs = new object[] { null, isagain, pDeviceCode };
                EventMgr.TriggerEvent(EventId.CloudUrlItem, urlEventArgs);
                return;
            }

            RegionItem regionItem = region as RegionItem;
            if (string.IsNullOrWhiteSpace(pDeviceCode) || string.IsNullOrWhiteSpace(regionItem?.pFileId))
            {
                // With no device code or file id, the last URL item is sent back unchanged.
                object[] urlEventArgs = new object[] { m_CloudUrlItem, isagain, pDeviceCode };
                EventMgr.TriggerEvent(EventId.CloudUrlItem, urlEventArgs);
                return;
            }
            // The region is saved so that CallBackVideoUrl can drop replies meant for a different
            // file.
            m_RegionItem = regionItem;
            videoStrategy.RefreshVideoURL(pDeviceCode, regionItem, new EventCallBack(CallBackVideoUrl), isagain);
        }

        private void CallBackNetRawData(object pArgs)
        {
            // Listeners are cleared before the data is checked, so even an empty reply ends the
            // strategy's wait.
            videoStrategy.ClearListener();
            if (pArgs == null) { return; }
            object[] objects = pArgs as object[];

            if (objects == null) { return; }

            // The data is laid out as raw data, device code, begin time, end time and an optional
            // current date. When the current date is missing, it falls back to DateTime.Now.
            Object rawObj = objects[0];
            string pDeviceCode = (string)objects[1];
            DateTime pBeginDatetime = Convert.ToDateTime(objects[2]);
            DateTime pEndDatetime = Convert.ToDateTime(objects[3]);

            DateTime pCurrentDate = DateTime.Now;
            if (objects.Length > 4)
            {
                pCurrentDate = Convert.ToDateTime(objects[4]);
            }

            // The strategy parses the raw data and is expected to raise AllVideoCloud with the
            // list.
            videoStrategy.HandleNetDataVideoList(pDeviceCode, pBeginDatetime, pEndDatetime,
                pCurrentDate, EventId.AllVideoCloud, rawObj);
        }

        private void CallBackAllVideoList<T>(object pArgs)
        {
            EventMgr.RemoveListener(EventId.AllVideoCloud, CallBackAllVideoList<T>);
            if (pArgs == null)
            {
                // A null list marks the search as finished and leaves the stored lists as they
                // were.
                IsSearchCompleted = true;
                return;
            }
            List<T> list = pArgs as List<T>;
            if (list != null && list.Count() > 0)
            {

                MatchVideoListType(list);
            }
            else
            {
                LogHelper.WriteLog($"获取的视频为空或为零");
            }

            // The flag is set even for an empty list. In that case the previously stored list is
            // kept.
            IsSearchCompleted = true;
        }

        private void CallBackVideoUrl(object pArgs)
        {
            LogHelper.WriteLog("获取的视频地址有回调", LogType.Info);
            videoStrategy.ClearListener();

            object[] objs = pArgs as object[];
            // The data must have exactly five entries: raw response, a tag, file id, retry flag
            // and device code. Replies with a tag other than "VLCPlay", a different file id or no
            // device code are ignored.
            if (objs == null || objs.Length != 5) { return; }

            if (objs[1].ToString() != "VLCPlay") { return; }

            if (m_RegionItem?.pFileId != objs[2].ToString()) { return; }

            if (string.IsNullOrWhiteSpace(UserDeviceCode)) { return; }

            if (IsShowTip)
            {
                NetDataCommon.ShowNetMsg(objs[0]);
            }
            bool isAgain = Convert.ToBoolean(objs[3]);


            string _deviceCode = objs[4] == null ? null : objs[4] as string;
            string playurl = videoStrategy.HandleNetDataVideoURL(objs[0]);
            LogHelper.WriteLog($"当前播放视频地址为{LogHelper.RetEncrptMsg(playurl)}", LogType.Info);
            m_CloudUrlItem.cloudUrl = playurl;
            m_CloudUrlItem.fileId = objs[2].ToString();

            // A successful lookup sends four items. The last one is the raw response, which the
            // early-exit paths in RefreshVideoURL do not include.
            object[] urlEventArgs = new object[4] { m_CloudUrlItem, isAgain, _deviceCode, objs[0] };
            EventMgr.TriggerEvent(EventId.CloudUrlItem, urlEventArgs);
        }

        private void MatchVideoListType<T>(List<T> list)
        {

            if (list is List<NetDataVideoCloud>)
            {
                // The stored list is replaced by the new list object, not added to.
                netDataVideoClouds = list as List<NetDataVideoCloud>;
            }


            else if (list is List<NetDataLocalRecord>)
            {
                netDataLocalRecords = list as List<NetDataLocalRecord>;
            }


            else
            {
                LogHelper.WriteLog("未找到匹配的数据结构");
            }
        }
        /// <summary>
        /// KJStrategy is paired with the cloud list type. CasGBStrategy and SDCardStrategy are
        /// paired with the local record type. Any other strategy gets null.
        /// </summary>
        private EventCallBack MatchVideoStrategyType(VideoStrategy videoStrategy)
        {
            if (videoStrategy is KJStrategy)
            {
                return CallBackAllVideoList<NetDataVideoCloud>;
            }
            else if (videoStrategy is CasGBStrategy || videoStrategy is SDCardStrategy)
            {
                return CallBackAllVideoList<NetDataLocalRecord>;
            }
            else
            {
                LogHelper.WriteLog("未找到匹配的回调函数");
                return null;
            }
        }

        /// <summary>
        /// The lists are emptied in place, which also empties any list reference already handed out
        /// through the CloudPlayGetCloudVideoList event. Arrays returned by the getters are copies,
        /// so they are not affected.
        /// </summary>
        public VideoStrategyContext ClearCurrntListData()
        {
            if (netDataVideoClouds != null)
                netDataVideoClouds.Clear();

            if (netDataLocalRecords != null)
                netDataLocalRecords.Clear();
            LogHelper.WriteLog("云存列表及录像列表已清除", LogType.Info);
            return this;
        }

        /// <summary>
        /// Returns a snapshot array, so later changes to the list do not show in it.
        /// </summary>
        public static NetDataVideoCloud[] GetAllVideoCloud()
        {
            if (netDataVideoClouds != null)
                return netDataVideoClouds.ToArray();

            return null;
        }

        public static NetDataLocalRecord[] GetAllLocalRecord()
        {
            if (netDataLocalRecords != null)
                return netDataLocalRecords.ToArray();

            return null;
        }

        public VideoStrategyContext ShowErrorTipOrNot(bool show)
        {
            IsShowTip = show;
            return this;
        }

        public RegionItem CheckListDataExist(string deviceCode)
        {

            RegionItem _regionItem = new RegionItem();
            // Only the play type depends on the strategy. The checks below look at the cloud list
            // first and then the local list, whichever strategy is set.
            if (videoStrategy is KJStrategy)
            {
                _regionItem.playType = PlayType.Cloud;
            }
            else if (videoStrategy is CasGBStrategy)
            {
                _regionItem.playType = PlayType.Local;
            }
            else
            {
                _regionItem.playType = PlayType.SDCard;
            }
            // The first cloud item is used to build the region. Its startTime and endTime are
            // expected in the yyyyMMddHHmmss form.
            if (netDataVideoClouds != null && netDataVideoClouds.Count() > 0)
            {
                if (netDataVideoClouds[0] != null)
                {
                    VMPlayBackAction.GetNetDataVideoCloud(netDataVideoClouds.ToArray());
                    _regionItem.Count = 0;
                    _regionItem.pFileId = netDataVideoClouds[0].id;
                    _regionItem.startProgress = netDataVideoClouds[0].progress;
                    _regionItem.pDeviceCode = deviceCode;
                    _regionItem.beginSecond = DateTimeHelper.GetTimeOfDayForSecond(netDataVideoClouds[0].startTime);
                    _regionItem.endSecond = DateTimeHelper.GetTimeOfDayForSecond(netDataVideoClouds[0].endTime);
                    _regionItem.beginDateTime = DateTimeStringToDateTime(netDataVideoClouds[0].startTime);
                    _regionItem.endDateTime = DateTimeStringToDateTime(netDataVideoClouds[0].endTime);
                    // Takes the first eight characters (yyyyMMdd) to give midnight of the start
                    // day.
                    _regionItem.datetime000 = DateTime.ParseExact(netDataVideoClouds[0].startTime.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
                    return _regionItem;
                }
            }
            if (netDataLocalRecords != null && netDataLocalRecords.Count() > 0)
            {
                if (netDataLocalRecords[0] != null)
                {
                    VMPlayBackAction.GetNetDataLocalRecord(netDataLocalRecords.ToArray());
                    _regionItem.Count = 0;
                    _regionItem.pFileId = netDataLocalRecords[0].recordName;
                    _regionItem.pDeviceCode = deviceCode;
                    // Local record times begin with yyyy-MM-dd, so the first ten characters give
                    // the day.
                    _regionItem.datetime000 = DateTime.ParseExact(netDataLocalRecords[0].beginTime.Substring(0, 10), "yyyy-MM-dd", System.Globalization.CultureInfo.CurrentCulture);
                    _regionItem.beginDateTime = Convert.ToDateTime(netDataLocalRecords[0].beginTime);
                    _regionItem.endDateTime = Convert.ToDateTime(netDataLocalRecords[0].endTime);
                    return _regionItem;
                }
            }
            // Returns null when both lists are empty or start with a null item.
            return null;
        }

        private DateTime DateTimeStringToDateTime(string DateTimeString)
        {
            // Any input that is not exactly 14 characters returns the default DateTime.
            DateTime dateTime = new DateTime();
            if (!string.IsNullOrWhiteSpace(DateTimeString) && DateTimeString.Length == 14)
            {
                // The text is split by position: characters 0-3 are the year, 4-5 the month, 6-7
                // the day, 8-9 the hour, 10-11 the minute and 12-13 the second. These are then
                // joined into "yyyy-MM-dd HH:mm:ss" form. Parts that are not numbers make
                // DateTime.Parse throw.
                string year, month, day, hour, minute, second;
                year = DateTimeString.Substring(0, 4);
                month = DateTimeString.Substring(4, 2);
                day = DateTimeString.Substring(6, 2);
                hour = DateTimeString.Substring(8, 2);
                minute = DateTimeString.Substring(10, 2);
                second = DateTimeString.Substring(12, 2);
                DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
                dateTimeFormat.ShortDatePattern = "yyyy-MM-dd HH:mm:ss";
                dateTime = DateTime.Parse(year + "-" + month + "-" + day + " " + hour + ":" + minute + ":" + second, dateTimeFormat);
            }
            return dateTime;
        }
    }
}
