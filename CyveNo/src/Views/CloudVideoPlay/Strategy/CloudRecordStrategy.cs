/*
 * Fetches cloud recording lists, folder dates and file URLs for a device over HTTP, and reports
 * the results through the base class callbacks. Each request registers a handler and posts on the
 * UI dispatcher, passing an argument array that starts with this instance. The handler drops any
 * response whose second slot isn't this instance, and otherwise removes itself. The record list
 * chains two requests: first the day before begin, then the requested day, which starts only once
 * the first has answered. Seeking only moves the player and sends no request.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{    
    public class CloudRecordStrategy : PlaybackStrategy
    {
        internal CloudRecordStrategy(TELNERIO.VLCPlayerForm.IVlcPlayerCtl player) : base(player)
        {
           
        }

        /// <summary>
        /// This asks for one file from the day before begin, then for the requested day with the
        /// given page size. It merges the two lists, sorts them and passes them to
        /// OnGetMediaListResult. If either request fails, the handler reports null directly and
        /// this chain stops.
        /// </summary>
        internal override void GetRecordList(string deviceCode, string treeType, DateTime begin, DateTime end, int size)
        {
            //获取前一天数据并进行拼接，用户筛选跨天数据！
            GetRecordList(deviceCode, treeType, begin.AddDays(-1), end, 1, (yestoday) =>
             {
                 if (yestoday.Count != 0)
                 {
                     var start = DateTimeHelper.GetDateTimeFrom_yyyyMMddHHmmss(yestoday[0].startTime);
                     // The earlier file's progress holds the milliseconds from its start to begin.
                     // For example, a file starting at 23:50:00 with begin at 00:00:00 the next
                     // day gives 600000.
                     long gaps = (long)((TimeSpan)(begin - start)).TotalMilliseconds;
                     yestoday[0].progress = gaps;
                 }
                 GetRecordList(deviceCode, treeType, begin, end, size, (today) =>
                 {
                     yestoday.AddRange(today);
                     // startTime is a fixed-width yyyyMMddHHmmss digit string, so ordering the
                     // strings also orders the files by time.
                     yestoday = yestoday.Select(p => { return p; }).OrderBy(p => p.startTime).ToList();
                     OnGetMediaListResult?.Invoke(yestoday);
                 });
             });
        }

        /// <summary>
        /// Only the date part of begin is sent as path, so the request covers that whole day. end
        /// is not sent; it only travels in the argument array.
        /// </summary>
        void GetRecordList(string deviceCode, string treeType, DateTime begin, DateTime end, int size, Action<List<NetDataVideoCloud>> callback)
        {
            Dictionary<string, string> _paramDict = new Dictionary<string, string>();
            _paramDict.Add("path", begin.ToString("yyyyMMdd"));
            _paramDict.Add("deviceCode", deviceCode);
            _paramDict.Add("orderBy", "2");
            _paramDict.Add("pageNo", "1");
            _paramDict.Add("pageSize", size.ToString());

            // Registering the listener and sending the request share one dispatcher action, so the
            // handler is in place before the request goes out.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventMgr.AddListener(S_GetCloudFileList._ID, OnGetCloudFileList);
                HttpMgr.SendPost(S_GetCloudFileList._ID, S_GetCloudFileList._URL, _paramDict,
                    new object[] { this, deviceCode, begin, end, callback });
            }));
        }

        /// <summary>
        /// Asks for the file whose id is item.pFileId. The handler later writes the URL and
        /// decryption values into this same item.
        /// </summary>
        internal override void GetMediaUrl(string deviceCode, string treeType, RegionItem item)
        {
            Dictionary<string, string> _paramDict = new Dictionary<string, string>();
            _paramDict.Add("deviceCode", deviceCode);
            _paramDict.Add("id", item.pFileId);
            _paramDict.Add("fileType", "0");

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventMgr.AddListener(S_GetFileUrlById._ID, OnGetMediaUrl);
                HttpMgr.SendPost(S_GetFileUrlById._ID, S_GetFileUrlById._URL, _paramDict,
                    new object[] { this, item });
            }));
        }

        internal override void GetLastestRecord(string deviceCode)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", deviceCode);

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventMgr.AddListener(S_GetFolderList._ID, OnGetFolderList);
                HttpMgr.SendPost(S_GetFolderList._ID, S_GetFolderList._URL, dict, new object[] { this });
            }));
        }

        internal override void Seek(string deviceCode, RegionItem region, double seekTo)
        {            
            // seekTo is cast to Int64, which drops any fraction before the value reaches the
            // player.
            _player.VlcPlayer.setVideoTime((Int64)seekTo);                      
        }

        private void OnGetCloudFileList(object param)
        {
            var paramObj = param as object[];
            // The handler expects the response in slot 0 followed by the five values passed to
            // SendPost; an array of any other length is ignored.
            if (6 != paramObj.Length)
            {
                return;
            }
            // Every instance listens on the same ID, so a response meant for another strategy is
            // skipped here and this listener stays registered.
            if (paramObj[1] != this)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Once removed, a later request must register again, which the private
                // GetRecordList does for the nested request for the requested day.
                EventMgr.RemoveListener(S_GetCloudFileList._ID, OnGetCloudFileList);
            }));

            List<NetDataVideoCloud> result = null;
            var respReg = paramObj[0] as S_GetCloudFileList;
            // On a network failure or a non-zero code, result stays null and is sent to
            // OnGetMediaListResult at the end. The callback is not called in that case.
            if (null == respReg)
            {
                MessageBox_Ext.Show("请求云存列表失败!(网络错误)");
            }
            else if (0 != respReg.code)
            {
                LogHelper.WriteLog("处理云存列表失败 ：" + respReg.msg);
            }
            else
            {
                //解析云存列表
                var preDeviceCode = (string)paramObj[2];
                var preBegin = Convert.ToDateTime(paramObj[3]);
                var preEnd = Convert.ToDateTime(paramObj[4]);
                var callback = paramObj[5] as Action<List<NetDataVideoCloud>>;

                var cloudList = new List<NetDataVideoCloud>();
                try
                {
                    if (respReg.data?.fileList != null && respReg.data?.fileList.Length > 0)
                    {
                        foreach (var item in respReg.data?.fileList)
                        {
                            item.deviceCode = preDeviceCode;
                            // Each name carries a 14-digit start at offset 0 and a 14-digit end at
                            // offset 15. A shorter name throws, the catch logs it, and the items
                            // added so far still reach the callback.
                            item.startTime = item.name.Substring(0, 14);
                            item.endTime = item.name.Substring(15, 14);
                            // The times may be overwritten here when the name has a start-end form
                            // before its first underscore.
                            ResetVideoTime(item);
                            // An item whose name is already in the list is skipped, so a name
                            // repeated by the server appears only once.
                            if (cloudList.Where(p => p.name == item.name).Count() == 0)
                            {
                                cloudList.Add(item);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("处理云存列表失败 ：" + ex.Message);
                }
                if (callback != null)
                {
                    callback(cloudList);
                }
                return;
            }
            OnGetMediaListResult?.Invoke(result);
        }

        /// <summary>
        /// 云端回放媒体文件名字可能变更，需要重新调整视频的录制时间
        /// </summary>
        /// <param name="pNetDataVideo"></param>
        private static void ResetVideoTime(NetDataVideoCloud pNetDataVideo)
        {
            // For example, a name A-B_rest.ext loses its extension to give A-B_rest, then A-B is
            // the part before the first underscore, so A becomes the start and B the end. Without
            // a hyphen, the caller's substring times stay as they were.
            if ((null == pNetDataVideo) || (string.IsNullOrEmpty(pNetDataVideo.name)))
            {
                return;
            }
            string sName = pNetDataVideo.name;
            int nPos = sName.LastIndexOf('.');
            if (nPos > 0)
            {
                sName = sName.Substring(0, nPos);
            }
            string[] split = sName.Split('_');
            if ((null == split) || (split.Length == 0))
            {
                return;
            }
            string[] arrTime = split[0].Split('-');
            if (arrTime == null || arrTime.Length < 2)
            {
                return;
            }
            pNetDataVideo.startTime = arrTime[0].Trim();
            pNetDataVideo.endTime = arrTime[1].Trim();
        }

        private void OnGetFolderList(object param)
        {
            var paramObj = param as object[];
            if (2 != paramObj.Length)
            {
                return;
            }
            if (paramObj[1] != this)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                EventMgr.RemoveListener(S_GetFolderList._ID, OnGetFolderList);
            }));

            // An empty collection, not null, is reported when the response is missing or its code
            // is non-zero.
            ObservableCollection<DateTime> result = new ObservableCollection<DateTime>();
            var respReg = paramObj[0] as S_GetFolderList;
            if (null != respReg && 0 == respReg.code)
            {
                var lastDayList = new ObservableCollection<DateTime>();
                foreach (var item in respReg.folderList)
                {
                    // Each folder name is read as an 8-digit yyyyMMdd date.
                    lastDayList.Add(DateTime.ParseExact(item.name, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture));
                }
                result = lastDayList;
            }

            OnGetLastestRecordsResult?.Invoke(result);
        }

        private void OnGetMediaUrl(object param)
        {
            var paramObj = param as object[];
            if (3 != paramObj.Length)
            {
                return;
            }
            if (paramObj[1] != this)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                EventMgr.RemoveListener(S_GetFileUrlById._ID, OnGetMediaUrl);
            }));

            var item = paramObj[2] as RegionItem;
            var respReg = paramObj[0] as S_GetFileUrlById;
            string errmsg = respReg?.msg;
            // A missing response is reported with code -1 and a null message.
            int code = respReg?.code ?? -1;
            if (null != respReg && 0 == respReg.code)
            {
                // A top-level url takes precedence over the one inside data.
                item.currentUrl = respReg.url ?? respReg.data?.url;
                // The cipher is decrypted with the app secret. Only a result with exactly three
                // colon-separated parts is used: the second becomes encodeKey, the third becomes
                // encodeV, and the first is ignored.
                string sDecryptVideoCipher = XXTeaHelper.Decrypt(respReg.data?.videoCipher, NetConfig.appsecret);
                if (!string.IsNullOrWhiteSpace(sDecryptVideoCipher))
                {
                    string[] arrPCode = sDecryptVideoCipher.Split(':');
                    if (arrPCode.Length == 3)
                    {
                        item.encodeKey = arrPCode[1];
                        item.encodeV = arrPCode[2];
                    }
                }
            }
            // The item is returned even on failure, still holding whatever URL and key it already
            // had.
            OnGetMediaAddressResult?.Invoke(item, code, errmsg);
        }
    }
}
