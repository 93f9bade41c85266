/*
 * Process-wide access to the local SQLite database data.db. One lock guards both the creation of
 * the single instance and every statement run through it, so only one statement runs at a time.
 * Each statement opens its own connection and disposes it when done. Insert and Update build their
 * SQL from the dictionary keys and pass the values as numbered parameters @p0, @p1 and so on.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 本地数据库(程序目录下的 data.db，|DataDirectory| 可改)
    /// </summary>
    public class SQLiteHelper
    {
        private static SQLiteHelper m_Instance;
        private static readonly object m_Lock = new object();
        private readonly string m_ConnectionString = "Data Source=|DataDirectory|data.db;Foreign Keys=False";

        public static SQLiteHelper GetInstance()
        {
            // The instance is created lazily on first use under the same lock that serializes
            // queries, so GetInstance waits while another thread is running a statement.
            lock (m_Lock)
            {
                return m_Instance ?? (m_Instance = new SQLiteHelper());
            }
        }

        private SQLiteConnection Open()
        {
            SQLiteConnection _conn = new SQLiteConnection(m_ConnectionString);
            _conn.Open();
            return _conn;
        }

        public int ExecuteNonQuery(string pSql)
        {
            return ExecuteNonQuery(pSql, null);
        }

        /// <summary>
        /// 执行，值以参数传入（键为 SQL 中的参数名）
        /// </summary>
        public int ExecuteNonQuery(string pSql, Dictionary<string, string> pParams)
        {
            // The lock is static, so statements from every caller run one after another, never at
            // the same time.
            lock (m_Lock)
            {
                // A new connection per call means no connection state, such as an open
                // transaction, carries over from one call to the next.
                using (SQLiteConnection _conn = Open())
                using (SQLiteCommand _cmd = new SQLiteCommand(pSql, _conn))
                {
                    if (pParams != null)
                    {
                        foreach (var item in pParams)
                        {
                            _cmd.Parameters.AddWithValue(item.Key, item.Value);
                        }
                    }
                    return _cmd.ExecuteNonQuery();
                }
            }
        }

        public DataTable GetDataTable(string pSql)
        {
            return GetDataTable(pSql, null);
        }

        /// <summary>
        /// 查询，值以参数传入（键为 SQL 中的参数名，如 @tvId）
        /// </summary>
        public DataTable GetDataTable(string pSql, Dictionary<string, string> pParams)
        {
            lock (m_Lock)
            {
                using (SQLiteConnection _conn = Open())
                using (SQLiteDataAdapter _adapter = new SQLiteDataAdapter(pSql, _conn))
                {
                    if (pParams != null)
                    {
                        foreach (var item in pParams)
                        {
                            _adapter.SelectCommand.Parameters.AddWithValue(item.Key, item.Value);
                        }
                    }
                    DataTable _table = new DataTable();
                    _adapter.Fill(_table);
                    return _table;
                }
            }
        }

        /// <summary>
        /// 插入一行，值以参数传入
        /// </summary>
        public int Insert(string pTable, Dictionary<string, string> pValues)
        {
            string _columns = string.Join(",", pValues.Keys);
            // Column names come from the keys and placeholders come from their positions. For {
            // name: "a", age: "3" } this builds "INSERT INTO t (name,age) VALUES (@p0,@p1)" with
            // @p0="a" and @p1="3".
            string _names = string.Join(",", pValues.Keys.Select((key, i) => "@p" + i));
            return ExecuteNonQuery("INSERT INTO " + pTable + " (" + _columns + ") VALUES (" + _names + ")", ToParams(pValues));
        }

        /// <summary>
        /// 按条件更新，值以参数传入（条件中的值在 pWhereParams，键为其参数名）
        /// </summary>
        public int Update(string pTable, Dictionary<string, string> pValues, string pWhere, Dictionary<string, string> pWhereParams = null)
        {
            string _sets = string.Join(",", pValues.Keys.Select((key, i) => key + "=@p" + i));
            Dictionary<string, string> _params = ToParams(pValues);
            // The condition parameters are merged into the same dictionary, so a condition key
            // such as "@p0" that matches a generated name makes Add throw ArgumentException.
            foreach (var item in pWhereParams ?? new Dictionary<string, string>())
            {
                _params.Add(item.Key, item.Value);
            }
            // An empty or blank pWhere leaves out the WHERE clause, so the update applies to every
            // row of the table.
            return ExecuteNonQuery("UPDATE " + pTable + " SET " + _sets + (string.IsNullOrWhiteSpace(pWhere) ? "" : " WHERE " + pWhere), _params);
        }

        private static Dictionary<string, string> ToParams(Dictionary<string, string> pValues)
        {
            // The names are numbered by their position in Values, which follows the same order as
            // Keys in the same dictionary. That keeps each @pN in step with the column placed at
            // position N by Insert and Update.
            return pValues.Values.Select((value, i) => new { value, i }).ToDictionary(item => "@p" + item.i, item => item.value);
        }
    }
}
