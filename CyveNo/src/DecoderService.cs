/*
 * Keeps an in-memory cache of the t_decoder rows, loaded on the first read and then changed
 * alongside each insert and delete, so the same DecoderItem objects are handed out for the life of
 * the process. All reads and writes of the cache take the static syncRoot lock. InsertDb and
 * DeleteDecoderItems call GetDecoderItemsSync first so the list exists before they change it.
 * Database errors are logged and swallowed, so callers get a false return, an unchanged row or an
 * empty list rather than an exception. Deletion events are raised only after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DrareTra.Helpers;

namespace CyveNo
{
    /// <summary>
    /// The decoders stored in t_decoder. They are read once and kept, so every caller gets the
    /// same DecoderItem objects (the connectors and wall cells compare decoders by reference).
    /// </summary>
    public class DecoderService
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so every caller works on this one
        /// cache.
        /// </summary>
        public static DecoderService Instance { get; } = new DecoderService();

        /// <summary>
        /// Raised once per DeleteDecoderItems call, with the same list the caller passed in.
        /// </summary>
        public event Action<List<DecoderItem>> OnDecoderItemsDeleted;
        /// <summary>
        /// Raised once for each item of a DeleteDecoderItems call, before OnDecoderItemsDeleted.
        /// </summary>
        public event Action<DecoderItem> OnDecoderItemDeleted;

        /// <summary>
        /// Static, but with only the one Instance it guards _decoderItems and every database write
        /// made here.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Null until the first GetDecoderItemsSync; after that it is never null again.
        /// </summary>
        private List<DecoderItem> _decoderItems;

        private DecoderService()
        {
        }

        /// <summary>
        /// A copy of the list; the items are the shared instances.
        /// </summary>
        public List<DecoderItem> GetDecoderItemsSync()
        {
            lock (syncRoot)
            {
                // A failed load still returns a non-null (possibly empty) list, and that list is
                // cached, so this instance does not read the table again.
                if (_decoderItems == null)
                {
                    _decoderItems = LoadFromDb();
                }
                // Returns a new list so callers can enumerate it while other threads add or remove
                // items; the DecoderItem objects themselves are shared, not copied.
                return new List<DecoderItem>(_decoderItems);
            }
        }

        public Task<List<DecoderItem>> GetDecoderItems()
        {
            // Runs the synchronous load on the thread pool; it can still wait on syncRoot if
            // another thread is loading or writing.
            return Task.Run(() => GetDecoderItemsSync());
        }

        public bool HasDecoders()
        {
            return GetDecoderItemsSync().Count > 0;
        }

        public void AddDecoderItem(DecoderItem decoderItem)
        {
            InsertDb(decoderItem);
        }

        /// <summary>
        /// Stores the decoder and adds it to the list. An item without an id (-1) gets the id the
        /// database assigns; an item that has one (from a wall pushed by the server) keeps it.
        /// </summary>
        public bool InsertDb(DecoderItem decoderItem)
        {
            // Fills the cache before _decoderItems.Add below; without it the Add would hit a null
            // list on a first-ever insert.
            GetDecoderItemsSync();
            lock (syncRoot)
            {
                try
                {
                    var values = ToRow(decoderItem);
                    // The decoderId column is written only for a known id; for -1 it is left out
                    // and the database chooses the id.
                    if (decoderItem.DecoderId >= 0)
                    {
                        values.Add("decoderId", decoderItem.DecoderId.ToString());
                    }
                    App.db.Insert("t_decoder", values);
                    if (decoderItem.DecoderId < 0)
                    {
                        // Takes the highest decoderId in the table as the new row's id: if the
                        // table holds ids 3 and 7 after the insert, DecoderId becomes 7.
                        DataTable dt = App.db.GetDataTable("select max(decoderId) from t_decoder;");
                        decoderItem.DecoderId = Convert.ToInt32(dt.Rows[0][0]);
                    }
                    // Reached only after the insert and id lookup succeed; any exception skips the
                    // add and the method returns false.
                    _decoderItems.Add(decoderItem);
                    return true;
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("添加解码器，数据库错误：" + e.Message, LogType.Error);
                }
                return false;
            }
        }

        public void UpdateDecoderItem(DecoderItem decoderItem)
        {
            if (decoderItem == null)
                return;
            lock (syncRoot)
            {
                try
                {
                    // The row is matched by DecoderId. The cached list is not changed because it
                    // holds objects by reference, so new field values on a cached item are already
                    // visible to readers.
                    App.db.Update("t_decoder", ToRow(decoderItem), "decoderId=@decoderId", new Dictionary<string, string> { { "@decoderId", decoderItem.DecoderId.ToString() } });
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("更新解码器，数据库错误：" + e.Message, LogType.Error);
                }
            }
        }

        /// <summary>
        /// Removes the decoders from the database and the list, then raises OnDecoderItemDeleted
        /// for each and OnDecoderItemsDeleted once.
        /// </summary>
        public void DeleteDecoderItems(List<DecoderItem> decoderItems)
        {
            // Null or empty input does nothing and raises no events.
            if (decoderItems == null || decoderItems.Count == 0)
                return;
            GetDecoderItemsSync();
            lock (syncRoot)
            {
                foreach (var decoderItem in decoderItems)
                {
                    try
                    {
                        // Each id is deleted separately; a failure is logged and the loop moves on
                        // to the next item.
                        App.db.ExecuteNonQuery("delete from t_decoder where decoderId=@decoderId;", new Dictionary<string, string> { { "@decoderId", decoderItem.DecoderId.ToString() } });
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteLog("删除解码器，数据库错误：" + e.Message, LogType.Error);
                    }
                    // Runs whether or not the database delete threw. List.Remove ignores an item
                    // that is not in the cache.
                    _decoderItems.Remove(decoderItem);
                }
            }

            // The handlers run outside the lock, so they do not hold syncRoot while they react.
            foreach (var decoderItem in decoderItems)
            {
                OnDecoderItemDeleted?.Invoke(decoderItem);
            }
            OnDecoderItemsDeleted?.Invoke(decoderItems);
        }

        /// <summary>
        /// Maps a decoder to t_decoder column values as strings. Null strings become "", and
        /// numbers use ToString.
        /// </summary>
        private static Dictionary<string, string> ToRow(DecoderItem decoderItem)
        {
            return new Dictionary<string, string>
            {
                { "decoderName", decoderItem.DecoderName ?? "" },
                { "IP", decoderItem.IP ?? "" },
                { "port", decoderItem.Port.ToString() },
                { "deviceType", decoderItem.deviceType ?? "" },
                { "deviceNumber", decoderItem.deviceNumber ?? "" },
                { "decoderClientAppVersion", decoderItem.decoderClientAppVersion ?? "" },
                { "netStatus", decoderItem.netStatus ?? "" },
                { "Channels", decoderItem.Channels ?? "" },
                { "windowAppVersionID", decoderItem.windowAppVersionID.ToString() },
                { "is64BitOperatingSystem", decoderItem.is64BitOperatingSystem.ToString() },
            };
        }

        /// <summary>
        /// Called only from GetDecoderItemsSync, inside syncRoot. If an error occurs partway, the
        /// rows read so far are kept.
        /// </summary>
        private List<DecoderItem> LoadFromDb()
        {
            var list = new List<DecoderItem>();
            try
            {
                DataTable dt = App.db.GetDataTable("select * from t_decoder;");
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(new DecoderItem
                    {
                        DecoderId = Convert.ToInt32(dr["decoderId"]),
                        DecoderName = Convert.ToString(dr["decoderName"]),
                        IP = Convert.ToString(dr["IP"]),
                        Port = dr["port"] == DBNull.Value ? 9090 : Convert.ToInt32(dr["port"]),
                        deviceType = Convert.ToString(dr["deviceType"]),
                        deviceNumber = Convert.ToString(dr["deviceNumber"]),
                        decoderClientAppVersion = Convert.ToString(dr["decoderClientAppVersion"]),
                        Channels = Convert.ToString(dr["Channels"]),
                        windowAppVersionID = dr["windowAppVersionID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["windowAppVersionID"]),
                        is64BitOperatingSystem = dr["is64BitOperatingSystem"] == DBNull.Value ? 1 : Convert.ToInt32(dr["is64BitOperatingSystem"]),
                    });
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("读取解码器，数据库错误：" + e.Message, LogType.Error);
            }
            return list;
        }
    }
}
