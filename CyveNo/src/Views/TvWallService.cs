/*
 * Keeps the logged-in user's TV walls in step across three places: an in-memory list, the local
 * database (one t_tv row per wall and one t_tv_form row per window) and the remote wall service.
 * GetTvWallItemsAsync loads once under a semaphore. It returns the cached list if it has items;
 * otherwise it copies remote walls into the local tables, reads them back with their window forms
 * and decoders, and creates a default 2x2 wall if none exist. Add, update and remove call the
 * remote service first, then the local database under a shared static lock, then the cached list,
 * and raise the matching event when those steps succeed. Wall rows are scoped by the encrypted
 * login phone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Views.DecodingOnWall;



namespace CyveNo.Views
{
    public class TvWallService
    {
        /// <summary>
        /// Single shared instance; GetTvWallItemsAsync also goes through it to create the default
        /// wall and insert synced walls.
        /// </summary>
        public static TvWallService Instance { get; } = new TvWallService();

        public event Action<TvWallTreeItem> OnAddCompleted;
        /// <summary>
        /// Receives the removed wall and the cached list as it stands after the removal.
        /// </summary>
        public event Action<TvWallTreeItem, List<TvWallTreeItem>> OnDeleteCompleted;
        public event Action<TvWallTreeItem> OnUpdateCompleted;


        /// <summary>
        /// Cache of walls; while it is empty, the next GetTvWallItemsAsync call reloads it. That
        /// method hands out this same list reference, so callers see later Add/Remove/Update
        /// changes made to it.
        /// </summary>
        private List<TvWallTreeItem> _tvWallTreeItems = new List<TvWallTreeItem>();
        /// <summary>
        /// If set, GetTvWallItemsAsync awaits it before syncing from the server.
        /// </summary>
        private Task InitTask { get; set; }
        /// <summary>
        /// Initial count 1, so only one GetTvWallItemsAsync load runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Static lock held around every insert, update and delete this class makes on the wall
        /// tables.
        /// </summary>
        private static object dbLock = new object();

        public int TvCount{ get { return _tvWallTreeItems.Count; }}

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null value yields null, which interpolates as an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
        

        /// <summary>
        /// 创建默认电视墙
        /// </summary>
        /// <returns></returns>
        public async Task CreateDefaultTvWall()
        {

            try
            {
                // 2 rows by 2 columns gives the 4 windows built below; TvId stays empty until the
                // remote call fills it in.
                TvWallTreeItem tvWallTreeItem = new TvWallTreeItem
                {
                    Version = TvWallTreeItem.CurrentVersion,
                    TvId = "",
                    TvName = "默认电视墙",
                    FormCount = 4,
                    Row = 2,
                    Column = 2,
                    IsUsing = true,
                };
                tvWallTreeItem.DeviceFormItems = new List<DeviceFormItem>();
                // Windows are numbered 1 to 4 with DecoderId -1, the same values written into
                // t_tv_form further down.
                for (int i = 0; i < 4; i++)
                {
                    tvWallTreeItem.DeviceFormItems.Add(new DeviceFormItem()
                    {
                        TvId = "",
                        WinNumber = i + 1,
                        DecoderId = -1,
                        squareCount = 1,
                        row = 0,
                        column = 0,
                    });
                }



                // Nothing is saved when this returns false, so the caller's reload after creation
                // still finds no walls.
                bool isEnable = await TvOnWallEnableProvider.IsEnableAsync();
                if (isEnable)
                {
                    // The local rows below use whatever TvId holds after this call; an empty id is
                    // logged but the method still goes on to insert.
                    await global::CyveNo.Views.DecodingOnWall.TvManagerRemoteService.Instance.TryAddOrUpdateWall(tvWallTreeItem);
                    if (string.IsNullOrWhiteSpace(tvWallTreeItem.TvId))
                    {
                        LogHelper.WriteLog("添加电视墙2，数据库错误：" + tvWallTreeItem.TvName + " 后台无法返回id", LogType.All);
                    }

                    string tvId = tvWallTreeItem.TvId;
                    // 如果数据库已经存在该电视墙，静默退出
                    var countSql = @"SELECT COUNT(*)  from t_tv where tvName='默认电视墙' and phone = '" +
                    XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret) + "'; ";
                    // The name and encrypted phone in the WHERE clause make this a per-user check
                    // for an existing default wall.
                    DataTable countTable = App.db.GetDataTable(countSql);

                    int existingWallCount = 0;

                    // COUNT(*) yields a single row; the loop keeps the value of the last row read.
                    foreach (DataRow dr in countTable.AsEnumerable())
                    {
                        existingWallCount = Convert.ToInt32(dr[0]);
                    }
                    // A default wall already stored for this user ends the method without any
                    // insert.
                    if (existingWallCount > 0)
                    {
                        // 有数据不用添加
                        return;
                    }
                    // 本地插入电视墙



                    App.db.ExecuteNonQuery("insert into t_tv (tvId,tvName, formCount, row,column,isUsing,phone) values('" + SqlText(tvId) + "','默认电视墙',4,2,2,1,'" + XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret) + "');");
                    // Form insert failures are logged here and do not remove the t_tv row already
                    // written.
                    try
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            App.db.ExecuteNonQuery($@"insert into t_tv_form (winNumber, tvId, decoderId,channel,squareCount,row,column) 
                    values('{i + 1}','{SqlText(tvId)}', -1,'',1,0,0);");

                        }

                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("添加电视墙2，数据库错误：" + ex.Message, LogType.All);
                        Console.WriteLine(ex);

                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("添加电视墙，数据库错误：" + ex.Message, LogType.Error);
            };


        }


        public Task<List<TvWallTreeItem>> GetTvWallItemsAsync()
        {
            // The load runs on a pool thread, so the remote calls and database reads are off the
            // caller's thread.
            return Task.Run(async () =>
            {

                await _semaphoreSlim.WaitAsync();

                try
                {

                    // Once the cache has items, server-side changes are not pulled again; the
                    // cache is kept current only by this class's add, remove and update methods.
                    if (_tvWallTreeItems.Count > 0)
                    {
                        // 有数据优先从内存获取，不再尝试从服务器获取
                        return _tvWallTreeItems;
                    }

                    if (InitTask != null)
                    {
                        await InitTask;
                    }

                    // 同步服务器侧多余的电视墙
                    await SyncServerData();

                    // Replaces the cache with a new list object; references handed out by earlier
                    // calls keep the old list.
                    _tvWallTreeItems = await GetLocalData();

                    // After the default wall is created the data is read again, so the cache holds
                    // the row ids and forms as stored.
                    if (_tvWallTreeItems == null || _tvWallTreeItems.Count == 0)
                    {
                        await Instance.CreateDefaultTvWall();
                        _tvWallTreeItems = await GetLocalData();
                    }
                    return _tvWallTreeItems;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    // Rethrown to the awaiting caller; the finally block still releases the
                    // semaphore.
                    throw;
                }
                finally
                {
                    _semaphoreSlim.Release();
                }



            });
        }

        /// <summary>
        /// 获取本地数据库数据（不请求服务器）
        /// </summary>
        /// <returns></returns>
        private async Task<List<TvWallTreeItem>> GetLocalData()
        {
            // LoadFromDb returns an empty or partial list on a database error, which here leads to
            // default wall creation.
            var localData = LoadFromDb();

            var decoders = await DecoderService.Instance.GetDecoderItems();
            foreach (var tvWallTreeItem in localData)
            {
                // Each wall gets its stored window forms and only the decoders those forms refer
                // to by DecoderId.
                var deviceFormItems = DeviceFormService.Instance.GetDeviceForms(tvWallTreeItem.TvId);

                tvWallTreeItem.DeviceFormItems = deviceFormItems;
                var decoderIds = deviceFormItems.Select(obj => obj.DecoderId).ToList();
                var items = decoders.Where(obj => decoderIds.Contains(obj.DecoderId)).ToList();
                tvWallTreeItem.DecoderItems = items;
            }

            return localData;
        }


        /// <summary>
        /// 同步服务器侧推送的电视墙
        /// </summary>
        private async Task SyncServerData()
        {
            // Remote walls are written into the local tables; an empty or null result leaves local
            // data as it is.
            var data = await global::CyveNo.Views.DecodingOnWall.TvManagerRemoteService.Instance.GetTvWallTreeData();
            if (data == null || data.Count == 0)
            {
                return;
            }

            var decoders = await DecoderService.Instance.GetDecoderItems();
            foreach (var wall in data)
            {
                for (var index = 0; index < wall.DecoderItems.Count; index++)
                {
                    // Remote decoders are matched to local ones by IP, and the local object
                    // replaces the remote one in the wall.
                    var decoderItem = decoders.FirstOrDefault(obj => obj.IP == wall.DecoderItems[index].IP);
                    if (decoderItem != null)
                    {
                        wall.DecoderItems[index] = decoderItem;
                    }
                    else
                    {
                        //  解码器并不在列表中，补充新增
                        var newItem = new DecoderItem()
                        {
                            IP = wall.DecoderItems[index].IP,
                            DecoderName = wall.DecoderItems[index].DecoderName,
                            Port = wall.DecoderItems[index].Port,
                            DecoderId = wall.DecoderItems[index].DecoderId
                        };
                        wall.DecoderItems[index] = newItem;
                        // The new decoder is stored and added to the working list, so a later wall
                        // with the same IP matches it instead of inserting it again.
                        DecoderService.Instance.InsertDb(wall.DecoderItems[index]);
                        decoders.Add(newItem);
                    }
                }
                // A failed insert is caught and logged inside InsertIntoDb, so the loop goes on
                // with the next wall.
                Instance.InsertIntoDb(wall);
            }
        }



        private List<TvWallTreeItem> LoadFromDb()
        {
            var tvWallTreeItems = new List<TvWallTreeItem>();
            try
            {
                string sql = @"select * from t_tv where   phone='" + XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret)
                + "';";
                DataTable dt = App.db.GetDataTable(sql);
                foreach (DataRow dr in dt.AsEnumerable())
                {
                    // Reads columns by position in the order tvId, tvName, formCount, row, column,
                    // isUsing; a null or DBNull isUsing counts as false.
                    var item = new TvWallTreeItem
                    {
                        Version = TvWallTreeItem.CurrentVersion, TvId = dr[0].ToString(),
                        TvName = Convert.ToString(dr[1]), FormCount = Convert.ToInt32(dr[2]),
                        Row = Convert.ToInt32(dr[3]), Column = Convert.ToInt32(dr[4]),
                        IsUsing = dr[5] != null && dr[5] != DBNull.Value && Convert.ToBoolean(dr[5])
                    };
                    tvWallTreeItems.Add(item);
                }
                
            }
            catch (Exception ex)
            {
               
                // Rows read before the error stay in the returned list.
                LogHelper.WriteLog("数据库错误：" + ex.Message, LogType.Error);

            }
            return tvWallTreeItems;
        }



        /// <summary>
        /// With onlyAdd true, the cache and OnAddCompleted are skipped but the local insert still
        /// runs; the insert also runs when the remote call returns false, and its result is not
        /// part of the return value.
        /// </summary>
        public async Task<bool> AddTvWall(TvWallTreeItem tvWallTreeItem,bool onlyAdd=false)
        {
            var res= await global::CyveNo.Views.DecodingOnWall.TvManagerRemoteService.Instance.TryAddOrUpdateWall(tvWallTreeItem);
            if (res && !onlyAdd)
            {
                _tvWallTreeItems.Add(tvWallTreeItem);

                LogHelper.WriteLog($"新增电视墙成功,当前电视墙数量：{_tvWallTreeItems.Count}", LogType.All);
                OnAddCompleted?.Invoke(tvWallTreeItem);

            }

            InsertIntoDb(tvWallTreeItem);


            return res;
        }

        private bool InsertIntoDb(TvWallTreeItem tvWallTreeItem)
        {

            lock (dbLock)
            {
                try
                {
                    
                    // isUsing is always stored as 0 here, whatever the item's IsUsing;
                    // UpdateTvWallUsing and UpdateDb write the real flag.
                    App.db.ExecuteNonQuery(
                        $@"insert into t_tv (tvId,tvName, formCount, row,column,isUsing,phone) 
                    values('{SqlText(tvWallTreeItem.TvId)}','{SqlText(tvWallTreeItem.TvName)}',{tvWallTreeItem.FormCount}, {tvWallTreeItem.Row},{tvWallTreeItem.Column},0,'{XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret)}');");
                    if (tvWallTreeItem.DeviceFormItems != null)
                    {
                        foreach (var deviceFormItem in tvWallTreeItem.DeviceFormItems)
                        {
                            // Each form insert has its own try, so one failed form does not stop
                            // the rest and the method still returns true.
                            try
                            {
                                App.db.ExecuteNonQuery($@"insert into t_tv_form (winNumber, tvId, decoderId,channel,squareCount,row,column) 
                    values('{deviceFormItem.WinNumber}','{SqlText(deviceFormItem.TvId)}', {deviceFormItem.DecoderId},'{SqlText(deviceFormItem.channel)}',{deviceFormItem.squareCount},{deviceFormItem.row},{deviceFormItem.column});");
                            }
                            catch (Exception ex)
                            {

                                LogHelper.WriteLog("插入form数据失败:" + ex.Message + ":", LogType.Error);
                            }
                        }
                    }

                    return true;
                }
                catch (Exception e)
                {
                    // A failed wall insert skips every form insert and returns false.
                    LogHelper.WriteLog("插入电视墙方案失败，可能方案已经存在"+ tvWallTreeItem.TvId + " :" + e.Message, LogType.Error);
                }

                return false;
            }
        }

        /// <summary>
        /// 删除电视墙
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        public void RemoveTvWall(TvWallTreeItem tvWallTreeItem)
        {

            // The remote delete result is not checked; local removal goes ahead regardless.
            TvManagerRemoteService.Instance.TryDeleteTvWall(tvWallTreeItem.TvId);


            if (RemoveFromDb(tvWallTreeItem))
            {
                var count = _tvWallTreeItems.Count;
                // First removes by the list's equality; if the count did not change, the wall is
                // looked up by TvId instead. When neither matches, Remove receives null and the
                // list is left unchanged.
                _tvWallTreeItems.Remove(tvWallTreeItem);
                if (count == _tvWallTreeItems.Count)
                {
                    var found = _tvWallTreeItems.FirstOrDefault(obj => obj.TvId == tvWallTreeItem.TvId);
                    _tvWallTreeItems.Remove(found);
                }

                LogHelper.WriteLog($"删除电视墙成功,当前电视墙数量：{_tvWallTreeItems.Count}", LogType.All);
                OnDeleteCompleted?.Invoke(tvWallTreeItem, _tvWallTreeItems);
            }
        }

        private bool RemoveFromDb(TvWallTreeItem tvWallTreeItem)
        {
            lock (dbLock)
            {
                try
                {
                    // Zero matched rows returns false, which leaves the form rows, the cache and
                    // the event untouched.
                    int count = App.db.ExecuteNonQuery(@"delete from t_tv where tvId='" + SqlText(tvWallTreeItem.TvId)
                        + "'and phone='" + XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret) + "';");
                    if (count <= 0)
                    {
                        return false;
                    }

                    var winIds = string.Join(",",
                        tvWallTreeItem.DeviceFormItems.Select(obj => obj.WinId).ToArray()
                    );
                    // Form rows are deleted by tvId alone, without the phone filter used for t_tv.
                    App.db.ExecuteNonQuery(@"delete from  t_tv_form where tvId ='" + SqlText(tvWallTreeItem.TvId) + "';");

                    return true;
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("删除电视墙，数据库错误：" + e.Message, LogType.Error);
                    Console.WriteLine(e);
                }

                return false;
            }
        }


        public async Task<bool> UpdateTvWall(TvWallTreeItem tvWallTreeItem)
        {


            // The remote result is what the method returns, while the local update below runs
            // whatever it is.
            var res = await global::CyveNo.Views.DecodingOnWall.TvManagerRemoteService.Instance.TryAddOrUpdateWall(tvWallTreeItem);


            if (UpdateDb(tvWallTreeItem))
            {
                var item = _tvWallTreeItems.FirstOrDefault(obj => obj.TvId == tvWallTreeItem.TvId);
                // A different object with the same TvId is swapped for the passed one; a wall
                // missing from the cache is not added.
                if (item != null && !ReferenceEquals(item, tvWallTreeItem))
                {
                    _tvWallTreeItems[_tvWallTreeItems.IndexOf(item)] = tvWallTreeItem;
                }

                OnUpdateCompleted?.Invoke(tvWallTreeItem);
            }

            return res;

        }

        /// <summary>
        /// 仅在本地切换，不更新服务器端
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        public void UpdateTvWallUsing(TvWallTreeItem tvWallTreeItem)
        {

            // The flags change through the application Dispatcher, which blocks until the UI
            // thread has run the loop, so the database loop below reads the new values.
            App.Current.Dispatcher.Invoke(() =>
            {
                for (int i = 0; i < _tvWallTreeItems.Count; i++)
                {
                    // Only the entry equal to the argument under == is marked in use; if the
                    // argument is not in the list, every wall ends up unmarked.
                    _tvWallTreeItems[i].IsUsing = _tvWallTreeItems[i] == tvWallTreeItem;
                }
            });

            lock (dbLock)
            {
                for (int i = 0; i < _tvWallTreeItems.Count; i++)
                {
                    try
                    {
                        // Every cached wall is rewritten, not just the two whose flag changed; an
                        // exception is rethrown, leaving later rows unwritten.
                        App.db.ExecuteNonQuery(
                            $@"update t_tv set tvName='{SqlText(_tvWallTreeItems[i].TvName)}',formCount={_tvWallTreeItems[i].FormCount},
                        row={_tvWallTreeItems[i].Row},column={_tvWallTreeItems[i].Column},isUsing={_tvWallTreeItems[i].UsingIntValue} 
                        where tvId ='{SqlText(_tvWallTreeItems[i].TvId)}'and phone='{XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret)}';");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        throw;
                    }
                }
            }

        }


        /// <summary>
        /// Two steps: update the t_tv row, then replace its forms; a failure in either returns
        /// false.
        /// </summary>
        private bool UpdateDb(TvWallTreeItem tvWallTreeItem)
        {
            lock (dbLock)
            {
                try
                {
                    int updatedRows = App.db.ExecuteNonQuery($@"update t_tv set tvName='{SqlText(tvWallTreeItem.TvName)}',formCount={tvWallTreeItem.FormCount},
                        row={tvWallTreeItem.Row},column={tvWallTreeItem.Column},isUsing={tvWallTreeItem.UsingIntValue} 
                        where tvId ='{SqlText(tvWallTreeItem.TvId)}'and phone='{XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret)}';");
                    // No row for this id and phone means the forms are left untouched.
                    if (updatedRows <= 0)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("更新电视墙，数据库错误：" + e.Message, LogType.Error);
                    Console.WriteLine(e);
                    return false;
                }

                try
                {
                    // A null form list keeps the stored forms; otherwise all are deleted and
                    // reinserted under the wall's TvId. A failure partway leaves the forms partly
                    // rewritten while the t_tv change stays.
                    if (tvWallTreeItem.DeviceFormItems != null)
                    {
                        App.db.ExecuteNonQuery(@"delete from t_tv_form where tvId='" + SqlText(tvWallTreeItem.TvId) + "';");
                        foreach (var deviceFormItem in tvWallTreeItem.DeviceFormItems)
                        {
                            App.db.ExecuteNonQuery($@"insert into t_tv_form (winNumber, tvId, decoderId,channel,squareCount,row,column) 
                    values('{deviceFormItem.WinNumber}','{SqlText(tvWallTreeItem.TvId)}', {deviceFormItem.DecoderId},'{SqlText(deviceFormItem.channel)}',{deviceFormItem.squareCount},{deviceFormItem.row},{deviceFormItem.column});");
                        }
                    }

                    return true;
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("更新电视墙2，数据库错误：" + e.Message, LogType.Error);
                    Console.WriteLine(e);
                }

                return false;
            }
        }
    }
}
