/*
 * Loads cloud recordings for a device one day per request and merges the answers into one list.
 * RefreshVideo registers the caller's callback and posts a request for the day of BeginDateTime.
 * Each response comes to HandleNetDataVideoList, which works under a lock: it keeps the matching
 * clips in m_Videolist and records the handled day in m_SearchDateTime. Once RealDate and the day
 * before it are both recorded, the clips are sorted by start time and the list listener is
 * removed. The list is then raised on the caller's event and on a load-complete notification.
 * RefreshVideoURL and HandleNetDataVideoURL do the same request-then-handle step for one clip's
 * play address.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    public class KJStrategy : VideoStrategy
    {
        /// <summary>
        /// Begin dates of the days handled since the last merge. The merge looks here for RealDate
        /// and RealDate minus one day by exact DateTime equality, so the requests must use exactly
        /// those values as BeginDateTime.
        /// </summary>
        private List<DateTime> m_SearchDateTime = new List<DateTime>();
        /// <summary>
        /// Clips gathered across day responses until the merge hands them out and empties the list;
        /// names are kept unique.
        /// </summary>
        private List<NetDataVideoCloud> m_Videolist = new List<NetDataVideoCloud>();
        /// <summary>
        /// Guards the two lists above while day responses are handled.
        /// </summary>
        private readonly object m_Lock = new object();

        public KJStrategy() { }

        /// <summary>
        /// Returns null instead of a task; the list arrives later through the handleNetRawData
        /// listener.
        /// </summary>
        public override Task RefreshVideo(string pDeviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, EventCallBack handleNetRawData)
        {
            // The listener stays registered until the merge step clears this ID.
            EventMgr.AddListener(S_GetCloudFileList._ID, handleNetRawData);

            Dictionary<string, string> xParamList = new Dictionary<string, string>();
            // Only the date part of BeginDateTime is sent; the time of day in BeginDateTime and
            // EndDateTime is used later, only to filter clips.
            xParamList.Add("path", BeginDateTime.ToString("yyyyMMdd"));
            xParamList.Add("deviceCode", pDeviceCode);
            xParamList.Add("orderBy", "2");
            // A single page of up to 9999 entries is requested, and no later page is fetched.
            xParamList.Add("pageNo", "1");
            xParamList.Add("pageSize", "9999");
            HttpMgr.SendPost(
                S_GetCloudFileList._ID,
                S_GetCloudFileList._URL,
                xParamList,
                pDeviceCode, BeginDateTime, EndDateTime, RealDate);

            return null;
        }

        /// <summary>
        /// Posts a play-address request for the clip in obj, read as a RegionItem by its pFileId,
        /// and returns null; the address comes back through handleVideoUrl. Nothing is sent when
        /// obj is null.
        /// </summary>
        public override Task RefreshVideoURL(string pDeviceCode, object obj, EventCallBack handleVideoUrl, bool isgain = false)
        {
            if (obj != null)
            {
                EventMgr.AddListener(S_GetFileUrlById._ID, handleVideoUrl);

                RegionItem xItem = obj as RegionItem;

                Dictionary<string, string> xParamList = new Dictionary<string, string>();
                xParamList.Add("deviceCode", pDeviceCode);
                xParamList.Add("id", xItem.pFileId);
                xParamList.Add("fileType", "0");
                HttpMgr.SendPost(
                    S_GetFileUrlById._ID,
                    S_GetFileUrlById._URL,
                    xParamList,
                    "VLCPlay", xItem.pFileId, isgain, pDeviceCode);
            }

            return null;
        }

        public override void HandleNetDataVideoList(string deviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, int EventId, object obj)
        {
            // Day responses may arrive on different threads; they are handled one at a time.
            lock (m_Lock)
            {
                HandleNetDataVideoListCore(deviceCode, BeginDateTime, EndDateTime, RealDate, EventId, obj);
            }
        }

        private void HandleNetDataVideoListCore(string deviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, int EventId, object obj)
        {
            // Both bounds become 14-digit numbers in yyyyMMddHHmmss form, so comparing them as
            // Int64 gives the same order as comparing the times.
            string beginStamp = BeginDateTime.ToString("yyyyMMddHHmmss");
            string endStamp = EndDateTime.ToString("yyyyMMddHHmmss");

            if (obj == null)
            {
                // A failed day still counts as handled and goes on to the merge check, otherwise
                // the list would never be delivered.
                m_SearchDateTime.Add(BeginDateTime);
                LogHelper.WriteLog("KJStrategy处理网络视频列表对象为空！");
                goto MergeDays;
            }

            S_GetCloudFileList xCloudFileList = obj as S_GetCloudFileList;
            if (xCloudFileList == null)
            {
                m_SearchDateTime.Add(BeginDateTime);
                LogHelper.WriteLog("KJStrategy处理网络视频列表转型S_GetCloudFileList为空！");
                goto MergeDays;
            }

            // Code 10002 marks the day handled without adding clips and goes on to the merge check.
            if (xCloudFileList.code == 10002)
            {
                NetDataCommon.ShowNetMsg(xCloudFileList);
                LogHelper.WriteLog("S_GetCloudFileList接口请求异常！" + JsonHelper.JsonSerializerByObj(xCloudFileList, false), LogType.Warn);
                m_SearchDateTime.Add(BeginDateTime);
                goto MergeDays;
            }

            TalleViaLogHelper.AddTalleViaLog(xCloudFileList, "40000", S_GetCloudFileList._URL, "", deviceCode, null);

            //今日请求云台列表
            if (BeginDateTime == RealDate)
            {
                // For the RealDate day, every clip whose start lies between BeginDateTime and
                // EndDateTime, both ends included, is kept.
                if (xCloudFileList.fileList != null && xCloudFileList.fileList.Length > 0)
                {
                    foreach (var xItem in xCloudFileList.fileList)
                    {
                        xItem.deviceCode = deviceCode;
                        // The name is read as a 14-digit start stamp, one separator character,
                        // then a 14-digit end stamp; a name shorter than 29 characters throws
                        // ArgumentOutOfRangeException here.
                        xItem.startTime = xItem.name.Substring(0, 14);
                        xItem.endTime = xItem.name.Substring(15, 14);
                        // ResetVideoTime may then replace both values with the dash-separated pair
                        // taken from the name.
                        ResetVideoTime(xItem);

                        if (Convert.ToInt64(xItem.startTime) >= Convert.ToInt64(beginStamp)
                         && Convert.ToInt64(xItem.startTime) <= Convert.ToInt64(endStamp)
                         && m_Videolist.Where(p => p.name == xItem.name).Count() == 0)
                        {
                            m_Videolist.Add(xItem);
                        }
                    }
                }

                m_SearchDateTime.Add(BeginDateTime);
            }
            //今日以外请求云台列表[直接当天最后一段]
            else
            {
                // For any other day only one clip is kept: the first, in the order the server
                // returned, that ends after RealDate.
                if (xCloudFileList.fileList != null && xCloudFileList.fileList.Length > 0)
                {
                    foreach (var xItem in xCloudFileList.fileList)
                    {
                        xItem.deviceCode = deviceCode;
                        xItem.startTime = xItem.name.Substring(0, 14);
                        xItem.endTime = xItem.name.Substring(15, 14);
                        ResetVideoTime(xItem);

                        long xendTime = Convert.ToInt64(xItem.endTime);
                        long RealDateTime = Convert.ToInt64(RealDate.ToString("yyyyMMddHHmmss"));

                        if (xendTime > RealDateTime)
                        {
                            DateTime xstart =
                                DateTimeHelper.GetDateTimeFrom_yyyyMMddHHmmss(xItem.startTime);
                            // progress is the offset of RealDate into that clip in milliseconds. A
                            // clip starting ten minutes before RealDate gets 600000, and one
                            // starting after RealDate gets a negative value.
                            xItem.progress = (int)(RealDate - xstart).TotalMilliseconds;

                            if (m_Videolist.Where(p => p.name == xItem.name).Count() == 0)
                            {
                                m_Videolist.Add(xItem);
                            }
                            // The loop stops at the first match, even when that clip was already
                            // in the list.
                            break;
                        }
                    }
                }

                m_SearchDateTime.Add(BeginDateTime);
            }

        MergeDays:
            if (m_SearchDateTime.Count == 1)
            {
                // With a single recorded day nothing is merged yet; the response for the second
                // day does the merge.
                return;
            }

            // Returns until the RealDate day and the day before are both recorded; a later
            // handler then does the merge.
            if (!m_SearchDateTime.Contains(RealDate) || !m_SearchDateTime.Contains(RealDate.AddDays(-1)))
            {
                return;
            }
            if (m_SearchDateTime.Count == 0)
            {
                LogHelper.WriteLog("m_SearchDateTime避免处理多次！", LogType.Debug);
                return;
            }
            // Emptying the day list first means a later response starts a new round instead of
            // merging again.
            m_SearchDateTime.Clear();

            // Removes the list callback now that the merged list is out; the next RefreshVideo
            // adds it again.
            EventMgr.ClearListener(S_GetCloudFileList._ID);
            // startTime strings are fixed-length digit stamps, so string ordering puts the oldest
            // clip first.
            List<NetDataVideoCloud> iSortRecordList = m_Videolist.OrderBy(x => x.startTime).ToList();
            // The sorted copy is what gets sent, so clearing the shared list afterwards does not
            // empty it.
            m_Videolist.Clear();

            EventMgr.TriggerEvent(EventId, iSortRecordList);

            // Both events get the same list object, so a handler that changes it changes what the
            // other handler sees.
            EventMgr.TriggerEvent(CyveNo.Event.EventId.CloudPlaybackListAllLoadedNotify, iSortRecordList);
        }

        //处理虚拟视频地址
        public override string HandleNetDataVideoURL(object obj)
        {
            // Returns the clip's play address, or an empty string when obj is null, is not an
            // S_GetFileUrlById, or carries code 10002. Any other code falls through to url.
            if (obj == null)
            {
                LogHelper.WriteLog("KJStrategy处理网络视频地址对象为空！");
                return string.Empty;
            }

            S_GetFileUrlById xVideoURL = obj as S_GetFileUrlById;
            if (xVideoURL == null)
            {
                LogHelper.WriteLog("KJStrategy处理网络视频地址对象转型失败！");
                return string.Empty;
            }

            if (xVideoURL.code == 10002)
            {
                NetDataCommon.ShowNetMsg(xVideoURL);
                LogHelper.WriteLog("S_GetFileUrlById接口请求异常！" + JsonHelper.JsonSerializerByObj(xVideoURL, false), LogType.Warn);
                return string.Empty;
            }

            TalleViaLogHelper.AddTalleViaLog(xVideoURL, "40000", S_GetFileUrlById._URL, "", null, null);

            return xVideoURL.url;
        }

        public override void ClearListener()
        {
            // Only the play-address listener is cleared here; the list listener is removed by the
            // merge step.
            EventMgr.ClearListener(S_GetFileUrlById._ID);
        }

        #region 重置视频时间
        /// <summary>
        /// Overwrites startTime and endTime with the name's leading dash-separated pair. They stay
        /// as they were when the name is empty or has no dash before its first underscore.
        /// </summary>
        private static void ResetVideoTime(NetDataVideoCloud pNetDataVideo)
        {
            if (pNetDataVideo == null
             || string.IsNullOrEmpty(pNetDataVideo.name))
            {
                return;
            }

            string FileName = pNetDataVideo.name;
            int dotIndex = FileName.LastIndexOf('.');
            // The extension is dropped only when a dot exists after the first character, so a name
            // starting with its only dot keeps it.
            if (dotIndex != -1 && dotIndex > 0)
            {
                FileName = FileName.Substring(0, dotIndex);
            }
            string[] arr = FileName.Split(new char[] { '_' });
            if (arr == null || arr.Length == 0) { return; }
            // Example: a name whose part before the first underscore is A-B yields startTime A and
            // endTime B, with or without an extension; pieces after a second dash are ignored.
            string[] indexArr = arr[0].Split(new char[] { '-' });
            if (indexArr == null || indexArr.Length < 2) { return; }
            pNetDataVideo.startTime = indexArr[0].Trim();
            pNetDataVideo.endTime = indexArr[1].Trim();
        }
        #endregion 重置视频时间
    }
}
