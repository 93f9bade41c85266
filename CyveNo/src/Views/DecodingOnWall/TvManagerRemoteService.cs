/*
 * Singleton client for a server that tracks decoding "abilities" (paid decode slots) and stores
 * TV-wall layouts. It can read the order's available and used counts, grant or release slots per
 * device or for a whole wall, and create, save, list or delete layouts. Every server call follows
 * one pattern: register an EventMgr callback for the reply ID, send the POST through HttpMgr, poll
 * CodingHelper's cache under that ID until the callback stores the reply or about five seconds
 * pass, then pop the entry. Most public async methods run one at a time through the shared
 * semaphore, and GetOrderNum serializes on a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IModelDataHandle.NetData.CloudEyes.Decoder;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;

namespace CyveNo.Views.DecodingOnWall
{
    /// <summary>
    /// Reachable only through Instance; every caller shares the same cache keys, semaphore and last
    /// order count.
    /// </summary>
    public class TvManagerRemoteService
    {
        /// <summary>
        /// Created once in the static constructor, so all callers share one set of listeners and
        /// cache keys.
        /// </summary>
        public static TvManagerRemoteService Instance { get; }
        /// <summary>
        /// Cache key for the order-count reply, in GUID "N" format (32 hex digits), so it cannot
        /// clash with the response-ID keys used by the other requests.
        /// </summary>
        private readonly string _cacheUrlKey = System.Guid.NewGuid().ToString("N");
        /// <summary>
        /// Last order count fetched by GetOrderNum; it is replaced by a zeroed object when no reply
        /// arrives.
        /// </summary>
        private OrderNum _orderNum;
        /// <summary>
        /// Initial count 1, so wall and layout operations run one at a time; each acquiring method
        /// releases it on its own path.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _semaphoreSlim = new System.Threading.SemaphoreSlim(1);

        /// <summary>
        /// Stays -1 until the first listing request sets a random page size.
        /// </summary>
        private int _PageSize = -1;

        static TvManagerRemoteService()
        {
            Instance = new TvManagerRemoteService();
        }

        private TvManagerRemoteService()
        {
        }

        /// <summary>
        /// Blocks the calling thread until HasAvailableCount finishes, which takes at most about
        /// five seconds because of its timeout race.
        /// </summary>
        public bool CanPlay()
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();
            var task = taskCompletionSource.Task;
            // The check runs inside Task.Run and reports through the completion source, so the
            // wait on task.Result below does not wait on a continuation scheduled back onto the
            // blocked thread.
            Func<Task<bool>> function = HasAvailableCount;
            Task.Run(async () =>
            {
                var result = await function();
                taskCompletionSource.SetResult(result);
            });
            return task.Result;
        }

        /// <summary>
        /// Returns true only when the order reports more than zero available slots within five
        /// seconds; a timeout, a null order or a zero count all give false.
        /// </summary>
        public async Task<bool> HasAvailableCount()
        {
            var getResTask = Task.Run(async () =>
            {
                var orderNum = await GetOrderNum();
                return orderNum?.availableCount > 0;
            });
            var delayTask = Task.Run(async () => { await Task.Delay(5000).ConfigureAwait(false); });

            // Whichever task finishes first decides the result; a late order count is discarded,
            // and false is returned.
            await Task.WhenAny(getResTask, delayTask);
            if (getResTask.IsCompleted)
            {
                return getResTask.Result;
            }

            return false;
        }

        /// <summary>
        /// Handles the order-count reply: it adds useCount and availableCount into effectCount
        /// (used 2 + available 3 gives 5), then stores the data under _cacheUrlKey for
        /// GetOrderNum's polling loop.
        /// </summary>
        public void CallBackDecoderOrdersNum(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Unlike the other callbacks, this one clears every listener for the ID instead of
            // removing only itself.
            EventMgr.ClearListener(DecoderOrdersNum._ID);
            DecoderOrdersNum res = pArgs as DecoderOrdersNum;
            if (res?.data != null)
            {
                res.data.effectCount = res.data.useCount + res.data.availableCount;
            }
            // When the reply is not a DecoderOrdersNum, null is stored, so the poller keeps
            // waiting until it times out.
            CodingHelper.SetCache(_cacheUrlKey, res?.data);
        }

        /// <summary>
        /// Stores the consume reply in the cache under its response ID, where OnWall and the batch
        /// methods poll for it; the callback removes itself, so each request must register it
        /// again.
        /// </summary>
        private void CallBackUpperWallConsume(object pArgs)
        {
            try
            {
                if (pArgs == null)
                {
                    return;
                }
                EventMgr.RemoveListener(UpperWallConsume._ID, CallBackUpperWallConsume);
                UpperWallConsume reply = pArgs as UpperWallConsume;
                CodingHelper.SetCache(UpperWallConsume._ID, reply);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the layout create/save reply for TryAddOrUpdateWall to pick up, then removes
        /// itself so a later request must register again.
        /// </summary>
        private void CallBackSetLayoutInfo(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            EventMgr.RemoveListener(S_SetLayoutInfo._ID, CallBackSetLayoutInfo);
            S_SetLayoutInfo reply = pArgs as S_SetLayoutInfo;
            CodingHelper.SetCache(S_SetLayoutInfo._ID, reply);
        }

        /// <summary>
        /// Runs synchronously on a pool thread; the lock keeps two overlapping calls from sharing
        /// one cache slot and taking each other's reply.
        /// </summary>
        public Task<OrderNum> GetOrderNum()
        {
            return Task.Run(() =>
            {
                lock (this)
                {
                    EventMgr.AddListener(DecoderOrdersNum._ID, CallBackDecoderOrdersNum);
                    Dictionary<string, string> parDic = new Dictionary<string, string>();
                    HttpMgr.SendPost(DecoderOrdersNum._ID, DecoderOrdersNum._URL, parDic);
                    int timeout = 0;
                    // Polls every 5 ms; the loop breaks once the counter passes 1000, so it sleeps
                    // 1002 times, about five seconds or more depending on timer resolution.
                    while (CodingHelper.GetCache(_cacheUrlKey) == null)
                    {
                        System.Threading.Thread.Sleep(5);
                        if (timeout > 1000)
                        {
                            break;
                        }
                        timeout++;
                    }

                    // Pop removes the entry, so the next call cannot read a stale count.
                    _orderNum = CodingHelper.PopCache(_cacheUrlKey) as OrderNum;
                    // A timeout or a wrong reply type gives an all-zero order, so callers see no
                    // available slots rather than null.
                    if (_orderNum == null)
                    {
                        _orderNum = new OrderNum
                        {
                            expireCount = 0,
                            availableCount = 0,
                            orderTotalCount = 0,
                            useCount = 0
                        };
                    }

                    return _orderNum;
                }
            });
        }

        /// <summary>
        /// Grants a slot to one device by asking the server to consume one more than the number of
        /// devices that already hold one. With 3 holders it sends consumeNum 4.
        /// </summary>
        public async Task<bool> ApplyAbility(DeviceFormItem deviceFormItem)
        {
            await _semaphoreSlim.WaitAsync();

            // The semaphore is released inside this task's finally, after OnWall's reply or
            // timeout, so the next wall operation cannot start before then.
            return await Task.Run(async () =>
            {
                try
                {
                    int availableCount = (await GetOrderNum()).availableCount;
                    // Only an exact zero stops the request here; any other count moves on to the
                    // server call.
                    if (availableCount == 0)
                    {
                        deviceFormItem.HasAbility = false;

                        return false;
                    }
                    int count = MultiTvWallManager<IBlockGridItemSelector>.Instance.HasAbilityCount();
                    var res = await OnWall(deviceFormItem.TvId, count + 1);
                    deviceFormItem.HasAbility = res;
                    return res;
                }
                finally
                {
                    _semaphoreSlim.Release();
                }
            });
        }

        /// <summary>
        /// Asks the server to consume one fewer slot than the current holder count, never below
        /// zero (0 holders sends 0). The device loses its flag only when the server confirms.
        /// </summary>
        public async Task<bool> ReleaseAbility(DeviceFormItem deviceFormItem)
        {
            await _semaphoreSlim.WaitAsync();

            return await Task.Run(async () =>
            {
                try
                {
                    var count = MultiTvWallManager<IBlockGridItemSelector>.Instance.HasAbilityCount();
                    var newcount = count > 0 ? count - 1 : 0;
                    var res = await OnWall(deviceFormItem.TvId, newcount);
                    if (res)
                    {
                        deviceFormItem.HasAbility = false;
                    }
                    else
                    {
                        Console.WriteLine("release fail");
                    }

                    return res;
                }
                finally
                {
                    _semaphoreSlim.Release();
                }
            });
        }

        /// <summary>
        /// Grants slots to as many decoder groups as the order covers: the count is the smaller of
        /// available plus used and the group count. With 3 available, 2 used and 8 groups,
        /// consumeNum is 5, and the first item of the first five groups is marked.
        /// </summary>
        public async Task BatchApplyAbilityAsync(string tvId)
        {
            await _semaphoreSlim.WaitAsync();
            try
            {
                var orderNum = await GetOrderNum();
                var tmpList = MultiTvWallManager<IBlockGridItemSelector>.Instance.BlockSplitByDecoder();
                // Used slots are added back because consumeNum is the total for the wall, not an
                // increment.
                int count = Math.Min(orderNum.availableCount + orderNum.useCount, tmpList.Count);

                EventMgr.AddListener(UpperWallConsume._ID, CallBackUpperWallConsume);
                Dictionary<string, string> parDic = new Dictionary<string, string>();
                parDic.Add("consumeNum", count.ToString());
                parDic.Add("tvWallLayoutId", tvId);
                HttpMgr.SendPost(UpperWallConsume._ID, UpperWallConsume._URL, parDic);
                await Task.Run(() =>
                {
                    int timeout = 0;
                    while (CodingHelper.GetCache(UpperWallConsume._ID) == null)
                    {
                        System.Threading.Thread.Sleep(5);
                        if (timeout > 1000)
                        {
                            break;
                        }
                        timeout++;
                    }
                });

                var upperRes = (CodingHelper.PopCache(UpperWallConsume._ID) as UpperWallConsume) ?? new UpperWallConsume();
                // A rejected request marks no device and leaves all flags as they were.
                if (upperRes.code != 0)
                {
                    Console.WriteLine("没有可用的能力继续申请 ");
                    return;
                }

                for (int i = 0; i < count; i++)
                {
                    // Only the first item of each decoder group gets the flag.
                    tmpList[i][0].DeviceFormItem.HasAbility = true;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                LogHelperExtends.Error(exception);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Sets the wall's consumption to zero and discards the reply; device flags are left
        /// unchanged.
        /// </summary>
        public async Task BatchReleaseAbilityAsync(string tvId)
        {
            await _semaphoreSlim.WaitAsync();

            EventMgr.AddListener(UpperWallConsume._ID, CallBackUpperWallConsume);
            Dictionary<string, string> parDic = new Dictionary<string, string>();
            parDic.Add("consumeNum", "0");
            parDic.Add("tvWallLayoutId", tvId);
            HttpMgr.SendPost(UpperWallConsume._ID, UpperWallConsume._URL, parDic);
            await Task.Run(() =>
            {
                int timeout = 0;
                while (CodingHelper.GetCache(UpperWallConsume._ID) == null)
                {
                    System.Threading.Thread.Sleep(5);
                    if (timeout > 1000)
                    {
                        break;
                    }
                    timeout++;
                }
            });
            // The reply is popped only to clear the cache slot, so a later consume request does
            // not read this reply.
            CodingHelper.PopCache(UpperWallConsume._ID);
            _semaphoreSlim.Release();
        }

        /// <summary>
        /// Sends the wall's total consumption and waits about five seconds for the reply. It
        /// returns true only when a real reply arrived with code 0, because the null check rejects
        /// the empty placeholder object.
        /// </summary>
        private async Task<bool> OnWall(string tvId, int count)
        {
            try
            {
                EventMgr.AddListener(UpperWallConsume._ID, CallBackUpperWallConsume);
                Dictionary<string, string> parDic = new Dictionary<string, string>();
                parDic.Add("consumeNum", count.ToString());
                parDic.Add("tvWallLayoutId", tvId);
                HttpMgr.SendPost(UpperWallConsume._ID, UpperWallConsume._URL, parDic);
                await Task.Run(() =>
                {
                    int timeout = 0;
                    while (CodingHelper.GetCache(UpperWallConsume._ID) == null)
                    {
                        System.Threading.Thread.Sleep(5);
                        if (timeout > 1000)
                        {
                            break;
                        }

                        timeout++;
                    }
                });
                var poppedRes = CodingHelper.PopCache(UpperWallConsume._ID) as UpperWallConsume;
                var upperRes = poppedRes ?? new UpperWallConsume();

                Console.WriteLine(upperRes.code);
                return poppedRes != null && upperRes.code == 0;
            }
            catch (Exception e)
            {
                LogHelperExtends.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Fire-and-forget delete; the result is only written to the console by the callback.
        /// </summary>
        public void TryDeleteTvWall(string id)
        {
            EventMgr.AddListener(DeleteTvWall._ID, TryDeleteTvWallCallBack);
            Dictionary<string, string> parDic = new Dictionary<string, string>();
            parDic.Add("tvWallLayoutId", id);
            HttpMgr.SendPost(DeleteTvWall._ID, DeleteTvWall._URL, parDic);
        }

        private void TryDeleteTvWallCallBack(object obj)
        {
            EventMgr.RemoveListener(DeleteTvWall._ID, TryDeleteTvWallCallBack);
            var res = obj as DeleteTvWall;
            if (res != null)
            {
                Console.WriteLine($"删除成功：{res.data}");
            }
        }

        /// <summary>
        /// Saves a layout, creating it first when it has no server ID. Returns true when the save
        /// reply's data matches the layout's ID. Any exception, such as a reply whose data is null,
        /// is caught and gives false.
        /// </summary>
        public async Task<bool> TryAddOrUpdateWall(TvWallTreeItem tvWallTreeItem)
        {
            await _semaphoreSlim.WaitAsync();
            try
            {
                if (string.IsNullOrWhiteSpace(tvWallTreeItem.TvId))
                {
                    // Creation step: the server returns the new layout ID in data, and that ID is
                    // copied to the tree and to every device item before the full save below.
                    EventMgr.AddListener(S_SetLayoutInfo._ID, CallBackSetLayoutInfo);
                    Dictionary<string, string> createParams = new Dictionary<string, string>();
                    createParams.Add("tvWallName", tvWallTreeItem.TvName);
                    int seconds = 0;
                    // Counts 5 ms polls, not seconds; it waits up to about five seconds for an
                    // access token, then sends the request even if none is set.
                    while (string.IsNullOrWhiteSpace(HttpMgr.accessToken))
                    {
                        System.Threading.Thread.Sleep(5);
                        if (seconds > 1000)
                        {
                            break;
                        }
                        seconds++;
                    }

                    HttpMgr.SendPost(S_SetLayoutInfo._ID, S_SetLayoutInfo._URL, createParams);
                    await Task.Run(() =>
                    {
                        seconds = 0;
                        while (CodingHelper.GetCache(S_SetLayoutInfo._ID) == null)
                        {
                            System.Threading.Thread.Sleep(5);
                            if (seconds > 1000)
                            {
                                break;
                            }
                            seconds++;
                        }
                    });
                    // The create reply is popped before the save request reuses the same response
                    // ID and cache key, so the save loop cannot mistake it for its own reply.
                    var layoutResInfo = (CodingHelper.PopCache(S_SetLayoutInfo._ID) as S_SetLayoutInfo) ?? new S_SetLayoutInfo();
                    if (layoutResInfo.code == 0)
                    {
                        tvWallTreeItem.TvId = layoutResInfo.data.ToString();
                        foreach (var tmpDeviceFormItem in tvWallTreeItem.DeviceFormItems)
                        {
                            tmpDeviceFormItem.TvId = tvWallTreeItem.TvId;
                        }
                    }
                    else
                    {
                        LogHelper.WriteLog("生成新的方案失败!", LogType.Error);
                        return false;
                    }
                }

                
                EventMgr.AddListener(S_SetLayoutInfo._ID, CallBackSetLayoutInfo);
                Dictionary<string, string> parDic = new Dictionary<string, string>();
                parDic.Add("tvWallLayoutId", tvWallTreeItem.TvId);
                parDic.Add("tvWallName", tvWallTreeItem.TvName);
                // The whole tree is serialized as the layout data;
                // GetLatestRecordAndDeleteDirtyData deserializes it again and checks it with
                // CheckDataValid.
                parDic.Add("tvWallLayoutData", JsonConvert.SerializeObject(tvWallTreeItem));
                HttpMgr.SendPost(S_SetLayoutInfo._ID, S_SetLayoutInfo._URL, parDic);
                await Task.Run(() =>
                {
                    int timeout = 0;
                    while (CodingHelper.GetCache(S_SetLayoutInfo._ID) == null)
                    {
                        System.Threading.Thread.Sleep(5);
                        if (timeout > 1000)
                        {
                            break;
                        }
                        timeout++;
                    }
                });

                var saveReply = (CodingHelper.PopCache(S_SetLayoutInfo._ID) as S_SetLayoutInfo) ?? new S_SetLayoutInfo();

                // Device items get the ID the server returned, which may differ from
                // tvWallTreeItem.TvId when the save went wrong; the return value below reports
                // that case.
                foreach (var tmpDeviceFormItem in tvWallTreeItem.DeviceFormItems)
                {
                    tmpDeviceFormItem.TvId = saveReply.data.ToString();
                }
                return tvWallTreeItem.TvId == saveReply.data.ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
            return false;
        }

        /// <summary>
        /// Requests one record per page only to read totalCount from the reply. Returns -1 when
        /// there is no reply, code is -1, or data or list is missing.
        /// </summary>
        private async Task<int> GetTotalSize()
        {
            EventMgr.AddListener(TvWallLayoutList._ID, CallBackTvWallTreeData);
            Dictionary<string, string> parDic = new Dictionary<string, string>();
            parDic.Add("userAccount", LoginUserModel.phone);
            parDic.Add("pageSize", 1.ToString());
            parDic.Add("pageNo", 1.ToString());
            HttpMgr.SendPost(TvWallLayoutList._ID, TvWallLayoutList._URL, parDic);
            await Task.Run(() =>
            {
                int timeout = 0;
                while (CodingHelper.GetCache(TvWallLayoutList._ID) == null)
                {
                    System.Threading.Thread.Sleep(5);
                    if (timeout > 1000)
                    {
                        break;
                    }
                    timeout++;
                }
            });
            TvWallLayoutList tvWallTreeInfo = (CodingHelper.PopCache(TvWallLayoutList._ID) as TvWallLayoutList) ?? new TvWallLayoutList();
            if (tvWallTreeInfo.code == -1 || tvWallTreeInfo.data == null || tvWallTreeInfo.data.list == null)
            {
                return -1 ;
            }
            // int.Parse throws if totalCount is not a number; the exception propagates to the
            // caller.
            return int.Parse(tvWallTreeInfo.data.totalCount);
        }

        /// <summary>
        /// Fetches the last page of the user's layouts, so the most recent records come back.
        /// </summary>
        private async Task<List<TvWallTreeItem>> GetLatestRecordAndDeleteDirtyData()
        {
            Random random = new Random();
            // Random.Next excludes the upper bound, so the page size is between 20 and 29.
            _PageSize = random.Next(20, 30);
            var totalCount = await GetTotalSize();
            // Ceiling division gives the last page number: 45 records at page size 20 gives
            // (45+19)/20 = 3, the page with records 41 to 45.
            var last = (totalCount + _PageSize - 1) / _PageSize;

            EventMgr.AddListener(TvWallLayoutList._ID, CallBackTvWallTreeData);
            Dictionary<string, string> parDic = new Dictionary<string, string>();
            parDic.Add("userAccount", LoginUserModel.phone);
            parDic.Add("pageSize", _PageSize.ToString());
            // Zero records give (0+19)/20 = 0, and a failed count of -1 gives 18/20 = 0; both fall
            // back to page 1.
            parDic.Add("pageNo", last <= 0 ? "1" : last.ToString());
            HttpMgr.SendPost(TvWallLayoutList._ID, TvWallLayoutList._URL, parDic);
            await Task.Run(() =>
            {
                int timeout = 0;
                while (CodingHelper.GetCache(TvWallLayoutList._ID) == null)
                {
                    System.Threading.Thread.Sleep(5);
                    if (timeout > 1000)
                    {
                        break;
                    }
                    timeout++;
                }
            });

            TvWallLayoutList tvWallTreeInfo = (CodingHelper.PopCache(TvWallLayoutList._ID) as TvWallLayoutList) ?? new TvWallLayoutList();
            if (tvWallTreeInfo.code == -1 || tvWallTreeInfo.data == null || tvWallTreeInfo.data.list == null)
            {
                return new List<TvWallTreeItem>();
            }

            List<TvWallTreeItem> list = new List<TvWallTreeItem>();
            foreach (var layout in tvWallTreeInfo.data.list)
            {
                // Records with empty layout data are deleted on the server without waiting for the
                // result; records that fail the checks below are skipped but kept.
                if (string.IsNullOrWhiteSpace(layout.tvWallLayoutData))
                {
                    TryDeleteTvWall(layout.id);
                    continue;
                }
                try
                {
                    // A record whose JSON cannot be parsed is written to the console and skipped,
                    // so one bad record does not stop the listing.
                    var tmpTreeItem = JsonConvert.DeserializeObject<TvWallTreeItem>(layout.tvWallLayoutData);
                    if (CheckDataValid(layout.id, tmpTreeItem))
                    {
                        list.Add(tmpTreeItem);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            return list;
        }

        /// <summary>
        /// Wraps the listing in the semaphore, so it cannot overlap a save or a consume request.
        /// </summary>
        public async Task<List<TvWallTreeItem>> GetTvWallTreeData()
        {
            await _semaphoreSlim.WaitAsync();
            try
            {
                return await GetLatestRecordAndDeleteDirtyData();
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Stores the listing reply for GetTotalSize and GetLatestRecordAndDeleteDirtyData; both
        /// register it again before each request because it removes itself.
        /// </summary>
        private void CallBackTvWallTreeData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            EventMgr.RemoveListener(TvWallLayoutList._ID, CallBackTvWallTreeData);
            TvWallLayoutList layoutList = pArgs as TvWallLayoutList;
            CodingHelper.SetCache(TvWallLayoutList._ID, layoutList);
        }

        /// <summary>
        /// Accepts a stored layout only when its TvId is set, matches the server record's id, and
        /// its Version equals TvWallTreeItem.CurrentVersion. Its device list must be present and
        /// every device must carry a non-empty TvId.
        /// </summary>
        private bool CheckDataValid(string tvid, TvWallTreeItem target)
        {
            if (target.TvId == null || target.DeviceFormItems == null ||
                !string.Equals(tvid, target.TvId) ||
                !string.Equals(TvWallTreeItem.CurrentVersion, target.Version))
            {
                return false;
            }

            foreach (var tmpDeviceFormItem in target.DeviceFormItems)
            {
                if (String.IsNullOrEmpty(tmpDeviceFormItem.TvId))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
