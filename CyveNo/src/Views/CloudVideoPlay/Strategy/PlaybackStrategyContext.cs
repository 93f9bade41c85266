using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay.Model;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    /// <summary>
    /// Runs the playback strategy chosen for a tile (cloud, local recording or SD card): passes
    /// the tile's requests on to it, hands its answers back through the three result events, and
    /// keeps the last record list it returned, from which CheckListDataExist picks the clip to
    /// open first.
    /// </summary>
    public class PlaybackStrategyContext
    {
        /// <summary>
        /// Cloud clips are about five minutes long, so one day holds 24 * 60 / 5 of them.
        /// </summary>
        private const int RecordsOfOneDay = 288;

        private PlaybackStrategy _strategy;
        private List<NetDataVideoCloud> _videoClouds = new List<NetDataVideoCloud>();
        private List<NetDataLocalRecord> _localRecords = new List<NetDataLocalRecord>();

        public event Action<object> GetMediaListResult;
        public event Action<RegionItem, int, string> GetMediaAddressResult;
        public event Action<ObservableCollection<DateTime>> GetLastestRecordsResult;

        /// <summary>
        /// Set by RefreshVideo; whether the tile asked for error tips on this search.
        /// </summary>
        public bool IsShowTip { get; private set; }

        /// <summary>
        /// Replaces the strategy; the one before it no longer reports here. A null strategy (no
        /// source for the device) leaves every request unanswered.
        /// </summary>
        public PlaybackStrategyContext SetVideoStrategy(PlaybackStrategy strategy)
        {
            if (_strategy != null)
            {
                _strategy.Cancel();
                _strategy.OnGetMediaListResult = null;
                _strategy.OnGetMediaAddressResult = null;
                _strategy.OnGetLastestRecordsResult = null;
            }
            _strategy = strategy;
            if (_strategy != null)
            {
                _strategy.OnGetMediaListResult = OnGetMediaListResult;
                _strategy.OnGetMediaAddressResult = (item, code, msg) => GetMediaAddressResult?.Invoke(item, code, msg);
                _strategy.OnGetLastestRecordsResult = records => GetLastestRecordsResult?.Invoke(records);
            }
            else
            {
                LogHelper.WriteLog("未找到匹配的回看策略");
            }
            return this;
        }

        /// <summary>
        /// 查询录像列表
        /// </summary>
        public void RefreshVideo(string deviceCode, string treeType, DateTime begin, DateTime end, bool isShowTip)
        {
            IsShowTip = isShowTip;
            if (string.IsNullOrWhiteSpace(deviceCode) || _strategy == null)
            {
                return;
            }
            _strategy.GetRecordList(deviceCode, treeType, begin, end, RecordsOfOneDay);
        }

        /// <summary>
        /// 获取录像播放地址
        /// </summary>
        public void RefreshVideoURL(string deviceCode, string treeType, RegionItem item)
        {
            if (item == null || _strategy == null)
            {
                return;
            }
            _strategy.GetMediaUrl(deviceCode, treeType, item);
        }

        public void Seek(string deviceCode, RegionItem region, double seekTo)
        {
            _strategy?.Seek(deviceCode, region, seekTo);
        }

        /// <summary>
        /// 获取有录像的日期
        /// </summary>
        public void GetLastestRecords(string deviceCode)
        {
            _strategy?.GetLastestRecord(deviceCode);
        }

        public void Cancel()
        {
            _strategy?.Cancel();
        }

        public PlaybackStrategyContext ClearCurrntListData()
        {
            _videoClouds.Clear();
            _localRecords.Clear();
            LogHelper.WriteLog("云存列表及录像列表已清除", LogType.Info);
            return this;
        }

        /// <summary>
        /// The first clip of the last list, as the region to open; null when the list is empty.
        /// </summary>
        public RegionItem CheckListDataExist(string deviceCode)
        {
            RegionItem regionItem = new RegionItem();
            if (_strategy is CloudRecordStrategy)
            {
                regionItem.playType = PlayType.Cloud;
            }
            else if (_strategy is LocalRecordStrategy)
            {
                regionItem.playType = PlayType.Local;
            }
            else
            {
                regionItem.playType = PlayType.SDCard;
            }
            NetDataVideoCloud cloud = _videoClouds.FirstOrDefault();
            if (cloud != null)
            {
                regionItem.Count = 0;
                regionItem.pFileId = cloud.id;
                regionItem.startProgress = cloud.progress;
                regionItem.pDeviceCode = deviceCode;
                regionItem.beginSecond = DateTimeHelper.GetTimeOfDayForSecond(cloud.startTime);
                regionItem.endSecond = DateTimeHelper.GetTimeOfDayForSecond(cloud.endTime);
                regionItem.beginDateTime = DateTimeHelper.GetDateTimeFrom_yyyyMMddHHmmss(cloud.startTime);
                regionItem.endDateTime = DateTimeHelper.GetDateTimeFrom_yyyyMMddHHmmss(cloud.endTime);
                regionItem.datetime000 = regionItem.beginDateTime.Date;
                return regionItem;
            }
            NetDataLocalRecord record = _localRecords.FirstOrDefault();
            if (record != null)
            {
                regionItem.Count = 0;
                regionItem.pFileId = record.recordName;
                regionItem.pDeviceCode = deviceCode;
                regionItem.beginDateTime = Convert.ToDateTime(record.beginTime);
                regionItem.endDateTime = Convert.ToDateTime(record.endTime);
                regionItem.datetime000 = regionItem.beginDateTime.Date;
                return regionItem;
            }
            return null;
        }

        /// <summary>
        /// Keeps the list (cloud clips or recordings) before the tile reads it back through
        /// CheckListDataExist; a failed search (null) leaves the lists empty.
        /// </summary>
        private void OnGetMediaListResult(object obj)
        {
            _videoClouds = obj as List<NetDataVideoCloud> ?? new List<NetDataVideoCloud>();
            _localRecords = obj as List<NetDataLocalRecord> ?? new List<NetDataLocalRecord>();
            GetMediaListResult?.Invoke(obj);
        }
    }
}
