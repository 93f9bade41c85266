/*
 * Fetches and plays a device's recordings through HTTP calls: a record list for a time range, a
 * stream URL for a chosen region, or a stream URL that starts at a seek point. Each request adds
 * an event listener and then sends a POST whose context array carries this instance plus request
 * data. The handler ignores replies whose context belongs to another instance, then removes itself
 * and handles the reply. List results are tagged with the device code and sorted before
 * OnGetMediaListResult fires. URL results go to OnGetMediaAddressResult, while seek results start
 * the player directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IModelDataHandle.ResponseModel;
using DrareTra.Contracts;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    /// <summary>
    /// 【手机本地存储】录像计划
    /// </summary>
    public class LocalRecordStrategy : PlaybackStrategy
    {
        internal LocalRecordStrategy(IVlcPlayerCtl player):base(player)
        {
        }

        /// <summary>
        /// Only the device code and the begin and end times are sent, formatted as yyyy-MM-dd
        /// HH:mm:ss; treeType and size are not used. OnListRecord reads the context back with the
        /// response at args[0], this instance at args[1] and deviceCode at args[2].
        /// </summary>
        internal override void GetRecordList(string deviceCode, string treeType, DateTime begin, DateTime end, int size)
        {
            Dictionary<string, string> params_dict = new Dictionary<string, string>();
            params_dict.Add("deviceCode", deviceCode);
            params_dict.Add("beginTime", begin.ToString("yyyy-MM-dd HH:mm:ss"));
            params_dict.Add("endTime", end.ToString("yyyy-MM-dd HH:mm:ss"));

            // The listener is added before the POST so a reply that comes back quickly still finds
            // it; it is removed only when a reply for this instance is handled.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ListRecord._ID, this.OnListRecord);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_ListRecord._ID, IModelDataHandle.NetData.CloudEyes.S_ListRecord._URL, params_dict, new object[] { this, deviceCode});
        }

        internal override void GetMediaUrl(string deviceCode, string treeType, RegionItem item)
        {
            // Current playback is stopped before the URL for the new region is requested.
            _player?.Stop();
            Dictionary<string, string> params_dict = new Dictionary<string, string>();
            params_dict.Add("deviceCode", deviceCode);
            params_dict.Add("streamProtocol", "3");
            params_dict.Add("beginTime", item.beginDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            params_dict.Add("endTime", item.endDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            params_dict.Add("encrypt", "0");

            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrl._ID, this.OnGetTimeRecordUrl);
            // The RegionItem travels in the context so OnGetTimeRecordUrl can store the returned
            // URL on it.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrl._ID, IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrl._URL, params_dict, new object[] { this, item });
        }

        
        internal override void Seek(string deviceCode, RegionItem region, double seekTo)
        {
            // seekTo is a percentage of the region: for a region from 10:00:00 to 10:10:00 (600
            // s), seekTo 25 gives 150 s and a start of 10:02:30.
            double deltaSec = seekTo / 100 * (region.endDateTime - region.beginDateTime).TotalSeconds;
            DateTime seekBeginDT = region.beginDateTime.AddSeconds(deltaSec);
            LogHelper.WriteLog("Seek begin:" + seekBeginDT.ToString("yyyy-MM-dd HH:mm:ss"), DrareTra.Helpers.LogType.Info);

            _player?.Stop();
            Dictionary<string, string> params_dict = new Dictionary<string, string>();
            params_dict.Add("deviceCode", deviceCode);
            params_dict.Add("streamProtocol", "3");
            params_dict.Add("beginTime", seekBeginDT.ToString("yyyy-MM-dd HH:mm:ss"));
            // The end stays at the region end, so the new stream runs from the seek point to the
            // end of the region.
            params_dict.Add("endTime", region.endDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            params_dict.Add("encrypt", "0");

            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrlForSeek._ID, this.OnGetTimeRecordUrlForSeek);
            // seekTo is boxed as a double, and OnGetTimeRecordUrlForSeek unboxes args[3] as
            // double, so the type must stay double.
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrlForSeek._ID, IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrlForSeek._URL, params_dict, new object[] { this, region, seekTo});
        }

        private void OnListRecord(object param)
        {
            object[] args = param as object[];
            // Replies whose context is not the three-element array built by GetRecordList are
            // ignored.
            if (3 != args.Length)
            {
                return;
            }
            // A reply meant for another instance leaves this listener in place so it can still
            // receive its own reply.
            if (args[1] != this)
            {
                return;
            }

            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_ListRecord._ID, this.OnListRecord);
            // records stays null on failure or when the reply has no data, so subscribers get null
            // rather than an empty list.
            object records = null;

            IModelDataHandle.NetData.CloudEyes.S_ListRecord response = args[0] as IModelDataHandle.NetData.CloudEyes.S_ListRecord;
            if (null == response)
            {
                MessageBox_Ext.Show("请求录像列表失败!");
            }
            else if (response.code != 0)
            {
                NetDataCommon.ShowNetMsg(response);
            }
            else
            {
                string deviceCode = args[2] as string;
                if ((response.data != null) && (response.data.Length != 0))
                {
                    List<NetDataLocalRecord> recordsSource = new List<NetDataLocalRecord>();
                    foreach (NetDataLocalRecord record in response.data)
                    {
                        record.deviceCode = deviceCode;
                        recordsSource.Add(record);
                    }
                    // Descending order on beginTime puts the newest recording first when beginTime
                    // is a yyyy-MM-dd HH:mm:ss string, because that format sorts lexically in time
                    // order.
                    recordsSource = recordsSource.OrderByDescending(x => x.beginTime).ToList();
                    records = recordsSource;
                }
            }
            // Raised for every reply for this instance, with null on failure.
            this.OnGetMediaListResult?.Invoke(records);
        }

        private void OnGetTimeRecordUrl(object param)
        {
            object[] args = param as object[];
            if (3 != args.Length)
            {
                return;
            }
            if (args[1] != this)
            {
                return;
            }

            //注销事件
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrl._ID, this.OnGetTimeRecordUrl);
            var item = args[2] as RegionItem;
            int ret = -1;
            string msg = "";
            //声明响应数据类
            IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrl response = args[0] as IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrl;
            if (null != response)
            {
                ret = response.code;
                msg = response.msg;
            }
            // When data is missing, the url is null while code and msg are still passed on; a
            // reply that is not of this type passes -1.
            item.currentUrl = response?.data?.url;
            this.OnGetMediaAddressResult?.Invoke(item, ret, msg);
        }

        private void OnGetTimeRecordUrlForSeek(object obj)
        {
            object[] args = obj as object[];
            if (4 != args.Length)
            {
                return;
            }
            if (args[1] != this)
            {
                return;
            }

            //注销事件
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrlForSeek._ID, this.OnGetTimeRecordUrlForSeek);
            //声明响应数据类
            IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrlForSeek response = args[0] as IModelDataHandle.NetData.CloudEyes.S_GetTimeRecordUrlForSeek;

            //变换拖拽位置后，需要同步此变量的值，否则会直接转跳回原来的位置
            var item = args[2] as RegionItem;

            if ((null == response) || (null == response.data) || (null == response.data))
            {
                LogHelper.WriteLog("CasGBStrategy处理网络视频地址对象转型失败！", DrareTra.Helpers.LogType.Error);
                // Code 10002 is the only failure shown to the user; every other failure is only
                // logged.
                if (response != null && response.code == 10002)
                {
                    NetDataCommon.ShowNetMsg(response);
                    LogHelper.WriteLog("S_GetTimeRecordUrl接口请求异常！" + JsonHelper.JsonSerializerByObj(response, false), DrareTra.Helpers.LogType.Debug);
                }
                return;
            }

            // The seek percentage is truncated into startProgress, so 37.8 becomes 37.
            item.startProgress = (long)(double)args[3];
            // Unlike GetMediaUrl, which hands the URL to a subscriber, a seek plays the returned
            // URL right away.
            _player.VlcPlayer.Play(response.data.url, PlayType.LocalFile, true);
        }

    }
}
