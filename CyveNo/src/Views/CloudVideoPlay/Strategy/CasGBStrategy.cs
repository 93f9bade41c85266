/*
 * Requests record lists and playback URLs through HttpMgr posts, and the responses come back as
 * EventMgr events keyed by the response type's _ID. RefreshVideo and RefreshVideoURL register the
 * caller's callback on that ID before posting. HandleNetDataVideoList and HandleNetDataVideoURL
 * turn the raw response into a sorted record list event or a URL string, and ClearListener removes
 * the registrations on both IDs.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.RunData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    /// <summary>
    /// 国标方案
    /// </summary>
    public class CasGBStrategy: VideoStrategy
    {
        /// <summary>
        /// Returns null; the record list reaches the caller only through handleNetRawData, which is
        /// registered before the post so the response has a listener. Times are sent as "yyyy-MM-dd
        /// HH:mm:ss".
        /// </summary>
        public override Task RefreshVideo(string pDeviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, EventCallBack handleNetRawData)
        {
            EventMgr.AddListener(S_ListRecord._ID, handleNetRawData);

            var dicpara = new Dictionary<string, string>();
            dicpara.Add("deviceCode", pDeviceCode);
            dicpara.Add("beginTime", BeginDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            dicpara.Add("endTime", EndDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            HttpMgr.SendPost(S_ListRecord._ID, S_ListRecord._URL, dicpara, pDeviceCode, BeginDateTime, EndDateTime);

            return null;
        }

        public override Task RefreshVideoURL(string pDeviceCode, object obj, EventCallBack handleVideoUrl, bool isgain = false)
        {
            // A null obj sends no request and registers no listener. Otherwise obj is used as a
            // RegionItem that supplies the time window and pFileId.
            if (obj != null)
            {
                EventMgr.AddListener(S_GetTimeRecordUrl._ID, handleVideoUrl);
                RegionItem outPutRe = obj as RegionItem;
                var dicpara = new Dictionary<string, string>();
                dicpara.Add("deviceCode", pDeviceCode);
                dicpara.Add("streamProtocol", "3");
                dicpara.Add("beginTime", outPutRe.beginDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicpara.Add("endTime", outPutRe.endDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicpara.Add("encrypt", "0");
                HttpMgr.SendPost(S_GetTimeRecordUrl._ID, S_GetTimeRecordUrl._URL, dicpara, "VLCPlay", outPutRe.pFileId, isgain, pDeviceCode);
            }
            return null;
        }

        /// <summary>
        /// 网络视频列表请求
        /// </summary>
        public override void HandleNetDataVideoList(string deviceCode,DateTime BeginDateTime, DateTime EndDateTime,DateTime RealDate, int EventId, object obj)
        {
            // On a null response, a failed cast or code 10002, the method logs and returns without
            // raising EventId, so its listeners receive nothing.
            if (obj == null)
            {
                LogHelper.WriteLog("CasGBStrategy处理网络视频列表对象为空！", LogType.错误日志);
                return;
            }

            S_ListRecord result = obj as S_ListRecord;
            if (result == null)
            {
                LogHelper.WriteLog("CasGBStrategy处理网络视频列表转型S_ListRecord为空！", LogType.错误日志);
                return;
            }

            if (result.code == 10002)
            {
                NetDataCommon.ShowNetMsg(result);
                LogHelper.WriteLog("S_ListRecord接口请求异常！" + JsonHelper.JsonSerializerByObj(result, false), LogType.网络日志);
                return;
            }

            var resultData = new List<NetDataLocalRecord>();
            if (result.data != null && result.data.Length > 0)
            {
                foreach (var item in result.data)
                {
                    // Every record is stamped with the requested device code so listeners can tell
                    // which device it belongs to.
                    item.deviceCode = deviceCode;
                    resultData.Add(item);
                }
            }

            // Newest first by beginTime. An empty or null data array still raises EventId with an
            // empty list.
            resultData = resultData.OrderByDescending(x => x.beginTime).ToList();

            EventMgr.TriggerEvent(EventId, resultData);
        }

        public override string HandleNetDataVideoURL(object obj)
        {
            if (obj == null)
            {
                LogHelper.WriteLog("CasGBStrategy处理网络视频地址对象为空！", LogType.错误日志);
                return string.Empty;
            }
            S_GetTimeRecordUrl result = obj as S_GetTimeRecordUrl;
            // A missing response, data or url yields an empty string; code 10002 also shows the
            // network message.
            if (result == null || result.data == null || result.data.url == null)
            {
                LogHelper.WriteLog("CasGBStrategy处理网络视频地址对象转型失败！", LogType.错误日志);

                if (result != null && result.code == 10002)
                {
                    NetDataCommon.ShowNetMsg(result);
                    LogHelper.WriteLog("S_GetTimeRecordUrl接口请求异常！" + JsonHelper.JsonSerializerByObj(result, false), LogType.网络日志);
                }

                return string.Empty;
            }

            TalleViaLogHelper.AddTalleViaLog(result, "40000", S_GetTimeRecordUrl._URL);
            
            // Only a complete response is recorded through TalleViaLogHelper before its URL is
            // returned.
            return result.data.url;
        }
            
        /// <summary>
        /// Removes the listeners on both response IDs that the Refresh methods add.
        /// </summary>
        public override void ClearListener()
        {
            EventMgr.ClearListener(S_ListRecord._ID);
            EventMgr.ClearListener(S_GetTimeRecordUrl._ID);
        }
    }
}
