/*
 * Keeps one RPC connector per decoder in a concurrent map and manages each connector's life: it
 * creates and connects them, stops and removes them, and finds the decoder behind a connector when
 * that connector's callbacks fire. The callbacks set the decoder's online state on the UI
 * dispatcher, send incoming messages to handlers chosen by method name, and drop the connectors of
 * decoders that DecoderService no longer lists. A broadcaster searches for decoders, and its
 * replies are sent to handlers in the same way. A one-minute timer asks every connected decoder
 * for a snapshot and, once per calendar day, sends an activity record for each one. All writes to
 * the map are made under lock(_connectors); that lock is reentrant, so locked methods can call one
 * another.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using DrareTra.Helpers;
using DrareTra.Rpc;

namespace CyveNo.Views
{
    /// <summary>
    /// 电视墙设备连接适配器
    /// </summary>
    public class TvWallDecoderAdapter
    {
        #region Ctor

        /// <summary>
        /// Initialized with the type; its constructor starts the timer and the broadcaster, so the
        /// first use of Instance starts background activity.
        /// </summary>
        public static TvWallDecoderAdapter Instance { get; } = new TvWallDecoderAdapter();
        /// <summary>
        /// Keyed by decoder item. GetConnector finds the decoder for a connector by scanning this
        /// map in a line.
        /// </summary>
        private readonly ConcurrentDictionary<DecoderItem, Connector> _connectors = new ConcurrentDictionary<DecoderItem, Connector>();
        private Boardcaster _boardcaster = new Boardcaster();
        private System.Timers.Timer _routine = new System.Timers.Timer();
        private SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);

        /// <summary>
        /// Midnight of the last day checked. It starts at the minimum value, so the first
        /// routine tick already counts as a new day.
        /// </summary>
        private DateTime _last = DateTime.MinValue;

        private TvWallDecoderAdapter()
        {
            ActiveRoutine();
            StartBoardcastService();
        }

        /// <summary>
        /// 创建连接器
        /// </summary>
        /// <param name="decoderItem"></param>
        public Connector CreateConnecter(DecoderItem decoderItem,bool needRemove=true)
        {
            // Monitor locks are reentrant, so TryGetConnecter can call this method while it
            // already holds the same lock.
            lock (_connectors)
            {
                try
                {
                    // Status is reset before any connect attempt; only OnConencted sets it back to
                    // connected.
                    decoderItem.netStatus = "未连接";

                    #region 源码中加锁
                    if (_connectors.TryGetValue(decoderItem, out var oldConnector))
                    {
                        // With needRemove false, the old connector is not stopped here; the
                        // indexer assignment below replaces its entry in the map.
                        if (needRemove)
                        {
                            _connectors.TryRemove(decoderItem, out oldConnector);
                            oldConnector?.Stop();
                            Console.WriteLine($"解码器 {decoderItem.DecoderName} 停止");
                            oldConnector = null;
                        }
                    }
                    #endregion

                    // DecoderConnencted completes after the first OnConencted call; TrySetResult
                    // makes any later call a no-op for this source instead of throwing.
                    var wait = new TaskCompletionSource<bool>();
                    decoderItem.DecoderConnencted = wait.Task.ContinueWith(t =>
                    {
                        Console.WriteLine("完成");
                    });

                    var connector = new Connector(decoderItem.IP, decoderItem.Port);
                    // The entry must exist before Connect, because every callback finds its
                    // decoder through GetConnector; a connector missing from the map gets a null
                    // decoder.
                    _connectors[decoderItem] = connector;

                    connector.OnConencted = () =>
                    {
                        Console.WriteLine(" connect");
                        // The lookup happens when the callback runs, so a connector removed from
                        // the map in the meantime skips all decoder updates.
                        var (decoder, con) = GetConnector(connector);
                        if (decoder!=null)
                        {
                            // State changes are queued on the dispatcher and not awaited, so the
                            // code below may run before they are applied.
                            Application.Current.Dispatcher.InvokeAsync(()=> 
                            {
                                decoder.netStatus = "已连接";
                                decoder.IsOnline = true;
                                MultiTvWallManager<IBlockGridItemSelector>.Instance.OnDecoderConnectedRecovery(decoder);
                            });
                        }
                        wait.TrySetResult(true);

                        if (decoder != null)
                        {
                            new ConnecterConnectHandler().OnRequest(decoder, con);
                            DrareTra.Helpers.LogHelper.WriteLog($"{ decoder.DecoderName} 已连接");
                        }
                    };

                    // The handler's returned task is not awaited, so the handler's work and any
                    // exception it throws stay inside that task.
                    connector.OnReceived = (method, type, reqID, agrs) =>
                    {
                        var (decoder, con) = GetConnector(connector);
                        if (decoder == null)
                        {
                            DrareTra.Helpers.LogHelper.WriteLog("未找到对应的解码器");
                            Console.WriteLine("未找到对应的解码器");
                            return;
                        }

                        Console.WriteLine($"{method}  {type} {reqID} {agrs}");
                        var handler = ReceiveHandlerFactory.Create(method);
                        if (handler == null)
                        {
                            DrareTra.Helpers.LogHelper.WriteLog("针对方法为：" + method + " 的回复逻辑不支持");
                            return;
                        }
                        handler.OnReceive(type, reqID, agrs, con, decoder);
                    };

                    // Marks the decoder offline on the UI thread and tells the tv wall manager
                    // even when the decoder is null. It then asks DecoderService whether the
                    // decoder still exists.
                    connector.OnError = (err) =>
                    {
                        try
                        {
                            int tid = Thread.CurrentThread.ManagedThreadId;
                            var (decoder, con) = GetConnector(connector);

                            if (decoder != null)
                            {
                                Application.Current?.Dispatcher.InvokeAsync(() =>
                                {
                                    decoder.netStatus = "未连接";
                                    decoder.IsOnline = false;
                                });
                            }

                            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnDecoderDisconnected(decoder);

                            if (decoder == null)
                                return;

                            DecoderService.Instance.UpdateDecoderItem(decoder);
                            try
                            {
                                Console.WriteLine($"err:{tid} " + err);
                                List<DecoderItem> list = DecoderService.Instance.GetDecoderItemsSync();
                                DrareTra.Helpers.LogHelper.WriteLog(decoder.DecoderName + " 出错 详细信息"+ JsonConvert.SerializeObject(list) + " " + err);
                                // A decoder still in the service list keeps its connector in the
                                // map; only a deleted decoder has its connector removed and
                                // stopped.
                                if (!list.Contains(decoder))
                                {
                                    DrareTra.Helpers.LogHelper.WriteLog(decoder.DecoderName + " 已删除，不再重连 详细信息" + JsonConvert.SerializeObject(list) + " " + err);
                                    lock (_connectors)
                                    {
                                        _connectors.TryRemove(decoder, out var removed);
                                    }

                                    // Stop runs on a pool thread, outside both the lock and this
                                    // callback.
                                    Task.Run(async () =>
                                    {
                                        //出错后连接器停止
                                        connector.Stop();
                                        connector = null;
                                    });

                                    return;
                                }
                            }
                            catch (Exception e)
                            {
                                DrareTra.Helpers.LogHelper.WriteLog(e.Message, DrareTra.Helpers.LogType.Error);
                            }
                        }
                        catch (Exception e)
                        {
                            DrareTra.Helpers.LogHelper.WriteLog(e.Message, DrareTra.Helpers.LogType.Error);
                        }
                            
                    };

                    connector.Connect();

                    return connector;
                }
                catch(Exception e)
                {
                    DrareTra.Helpers.LogHelper.WriteLog(e.Message, DrareTra.Helpers.LogType.Error);
                }

                // Reached only when setup throws; the exception is logged and the caller gets
                // null.
                return null;
            }
        }

        /// <summary>
        /// 删除解码器 停止并移除其连接器
        /// </summary>
        /// <param name="decoderItem"></param>
        public void DeleteDecoder(DecoderItem decoderItem)
        {
            // Removal happens under the lock, but Stop runs on a pool thread, so this method
            // returns before the connector has stopped.
            lock (_connectors)
            {
                if (_connectors.TryRemove(decoderItem, out var connector))
                {
                    Task.Run(()=> 
                    {
                        try
                        {
                            connector.Stop();
                            Console.WriteLine($"解码器 {decoderItem.DecoderName} 停止");
                            connector = null;
                        }
                        catch (Exception e)
                        {
                            DrareTra.Helpers.LogHelper.WriteLog(e.Message, DrareTra.Helpers.LogType.Error);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 批量删除解码器
        /// </summary>
        /// <param name="decoderItems"></param>
        public void DeleteDecoders(List<DecoderItem> decoderItems)
        {
            // Does the same as DeleteDecoder for each item; decoders without a connector are
            // skipped.
            lock (_connectors)
            {
                foreach (var decoder in decoderItems)
                {
                    if (_connectors.TryRemove(decoder, out var connector))
                    {
                        Task.Run(() =>
                        {
                            try
                            {
                                connector.Stop();
                                connector = null;
                            }
                            catch (Exception e)
                            {
                                DrareTra.Helpers.LogHelper.WriteLog(e.Message, DrareTra.Helpers.LogType.Error);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 尝试获取连接器
        /// </summary>
        /// <param name="decoderItem"></param>
        /// <returns></returns>
        public Connector TryGetConnecter(DecoderItem decoderItem)
        {
            lock (_connectors)
            {
                // Returns the existing connector, or creates and connects a new one; the result is
                // null if creation throws.
                if (_connectors.TryGetValue(decoderItem, out var connector))
                    return connector;
                else
                    return CreateConnecter(decoderItem);
            }
        }

        #endregion

        #region Connector Helpler

        /// <summary>
        /// 获取某连接器对应的解码器
        /// </summary>
        /// <param name="connector"></param>
        /// <returns></returns>
        private (DecoderItem, Connector) GetConnector(Connector connector)
        {
            try
            {
                lock (_connectors)
                {
                    // When no entry matches, FirstOrDefault returns a default pair, so both values
                    // in the result are null.
                    var pair = _connectors.FirstOrDefault(obj => obj.Value == connector);
                    return (pair.Key, pair.Value);
                }
            }
            catch (Exception e)
            {
                // If the locked search throws, the map is scanned again without the lock; the
                // method returns (null, connector) only when this scan also finds nothing.
                foreach (var entry in _connectors)
                {
                    if (entry.Value == connector)
                        return (entry.Key, entry.Value);
                }
            }
            return (null, connector);
        }

        /// <summary>
        /// 开启电视墙
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        public Task<bool> StartTvOnWall(TvWallTreeItem tvWallTreeItem)
        {
            // Creates connectors for all of the wall's decoders, then polls every 100 ms until at
            // least one of them is online. Example: with three decoders and one online after 2 s,
            // it returns true after about 2 s; with none online within 30 s, all three are stopped
            // and it returns false.
            return Task.Run<bool>(() =>
            {
                var decoderItems = tvWallTreeItem.DecoderItems;
                try
                {
                    foreach (var decoderItem in decoderItems)
                    {
                        CreateConnecter(decoderItem);
                    }

                    // The sleeping task serves only as a 30-second clock; each poll checks whether
                    // it has completed.
                    var timeoutTask = Task.Run(() =>
                    {
                        Thread.Sleep(30000);
                    });

                    // Reads the map without the lock. Any succeeds as soon as one decoder of this
                    // wall is online; the others need not be.
                    while (!_connectors.Keys.Any(obj => obj.IsOnline && decoderItems.Contains(obj)))
                    {
                        Thread.Sleep(100);

                        if (timeoutTask.IsCompleted)
                        {
                            StopTvOnWall(tvWallTreeItem);
                            return false;
                        }
                    }

                    return true;
                }
                catch (Exception e)
                {
                    // On an exception the whole wall is disconnected and false is returned.
                    StopTvOnWall(tvWallTreeItem);
                    DrareTra.Helpers.LogHelper.WriteLog(e.Message, DrareTra.Helpers.LogType.Error);
                }
                return false;
            });
        }

        /// <summary>
        /// 断开电视墙连接
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        public void StopTvOnWall(TvWallTreeItem tvWallTreeItem)
        {
            foreach (var decoderItem in tvWallTreeItem.DecoderItems)
            {
                DestroyDecoderConnecter(decoderItem);
            }
        }

        /// <summary>
        /// 停止连接
        /// </summary>
        /// <param name="decoder"></param>
        public void DestroyDecoderConnecter(DecoderItem decoderItem)
        {
            // Unlike DeleteDecoder, Stop runs synchronously while the lock is held, and the
            // offline state is set directly rather than through the dispatcher.
            lock (_connectors)
            {
                if (_connectors.TryRemove(decoderItem, out var con))
                {
                    decoderItem.netStatus = "未连接";
                    decoderItem.IsOnline = false;
                    con.Stop();
                    Console.WriteLine("断开解码器的连接");
                    con = null;
                }
            }
        }

        /// <summary>
        /// 停止所有连接
        /// </summary>
        public void StopAll()
        {
            // Stops every connector, then empties the map.
            lock (_connectors)
            {
                // Enumerating a ConcurrentDictionary does not throw if it changes, and the lock
                // keeps other writers out until Clear runs.
                foreach (var entry in _connectors)
                {
                    _connectors.TryGetValue(entry.Key, out var connector);
                    connector?.Stop();
                    connector = null;
                }
                _connectors.Clear();
            }
        }

        #endregion

        #region Search & Snapshot & Alive

        /// <summary>
        /// 搜索解码器
        /// </summary>
        public void SearchForDecoder()
        {
            // Replies come back through the broadcaster's OnReceived handler, which
            // StartBoardcastService sets up.
            _boardcaster.Request("Projector/ManageProjector/OrderToMulticastInfo", "");
        }

        /// <summary>
        /// 执行例行函数
        /// </summary>
        private void ActiveRoutine()
        {
            // Elapsed is raised on a thread-pool thread, not the UI thread.
            _routine.Interval = 60_000; // 1分钟检查一次情况
            _routine.AutoReset = true;
            _routine.Elapsed += Routine;
            _routine.Start();
        }

        /// <summary>
        /// 启动广播服务
        /// </summary>
        private void StartBoardcastService()
        {
            _boardcaster.OnReceived += (method, ip, type, reqID, param) =>
            {
                var handler = ReceiveHandlerFactory.Create(method);
                if (handler == null)
                {
                    DrareTra.Helpers.LogHelper.WriteLog("针对方法为：" + method + " 的回复逻辑不支持");
                    return;
                }

                // Broadcast replies have no connector or decoder, so both are passed as null and
                // the sender's ip is given instead; handlers must accept a null decoder.
                handler.OnReceive(type, reqID, param, null, null, ip);
            };

            _boardcaster.Connect();
        }

        /// <summary>
        /// 例行函数体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Routine(object sender, ElapsedEventArgs e)
        {
            // A snapshot request goes out on every tick; UploadAlive skips every tick except the
            // first of each calendar day.
            SnapShot();
            UploadAlive();
        }

        /// <summary>
        /// WebApi:抓拍
        /// </summary>
        private void SnapShot()
        {
            // The lock is held for the whole loop, so the map cannot change until every request
            // has been sent.
            lock (_connectors)
            {
                foreach (var pair in _connectors)
                {
                    // The request body is a JSON object whose only field, identify, is the
                    // decoder's TempUid.
                    dynamic snapshotInfo = new
                    {
                        identify = pair.Key.TempUid
                    };

                    string json = JsonConvert.SerializeObject(snapshotInfo);
                    pair.Value.Request("Projector/Background/Snapshot", json);
                }
            }
        }

        /// <summary>
        /// WebApi:打开活跃统计接口
        /// </summary>
        private void UploadAlive()
        {
            // Each call to IsNextDay moves _last forward, so a second caller on the same day would
            // get false.
            if (!IsNextDay()) return;
            lock (_connectors)
            {
                foreach (var pair in _connectors)
                {
                    RegisterOutputInfo activeInfo = new RegisterOutputInfo();
                    activeInfo.identify = pair.Key.TempUid;
                    activeInfo.windowAppVersionID = pair.Key.windowAppVersionID;
                    activeInfo.is64BitOperatingSystem = pair.Key.is64BitOperatingSystem;
                    activeInfo.outputs = pair.Key.Channels;

                    // Sends one record per mapped decoder, with its version ID, operating system
                    // bitness and channels.
                    LogHelperExtends.SendDecoderLog("app_dailyActive",JsonConvert.SerializeObject(activeInfo));
                }
            }
        }

        private bool IsNextDay()
        {
            // now is today's local midnight. Example: ticks at 23:59 and 00:00 give different
            // midnights, so the 00:00 tick returns true and later ticks that day return false.
            var now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            var res = _last != now;
            _last = now;
            return res;
        }
        #endregion
    }
}
