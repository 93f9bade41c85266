/*
 * Records patrol sessions and their per-device details in the local database, and loads the last
 * 30 days into static collections that views can bind to. CreateTable builds PatrolTable and
 * PatrolDetailTable, linked by PatrolTableID. DeleteOverdueMonthData drops sessions that ended
 * before the 30-day cutoff, deleting their details first. getMonthData fills PatrolLists and
 * PatrolItemDictionary for the logged-in user, using the same cutoff. Database errors are written
 * to the log and not rethrown, so callers never see an exception from these methods. PatrolItem
 * and PatrolDetailItem are view models that raise change notifications when their properties are
 * set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    public class PatrolMgr
    {
        /// <summary>
        /// 创建数据库表格
        /// </summary>
        public static void CreateTable()
        {
            // Each CREATE TABLE runs in its own try block, so an error in the first statement does
            // not stop the second. The statements have no existence check, so running them on an
            // existing database raises an error that is logged.
            try
            {
                // Column order matters, because getMonthData reads rows by index: 0 Id, 1 UserID,
                // 2 PatrolTimes, 3 DeviceCount, 4 SquareCount, 5 StartTime, 6 EndTime.
                App.db.ExecuteNonQuery("CREATE TABLE  PatrolTable (Id integer PRIMARY KEY AUTOINCREMENT ,UserID integer,PatrolTimes integer  ,DeviceCount integer ,SquareCount integer ,StartTime datetime NOT NULL ,EndTime datetime NOT NULL,CONSTRAINT fk_UserID  FOREIGN KEY(UserID) REFERENCES UserTable(Id))");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }
            try
            {
                // Detail rows point to their session through PatrolTableID and are read by index 0
                // to 6 in this order.
                App.db.ExecuteNonQuery("CREATE TABLE  PatrolDetailTable (Id integer PRIMARY KEY AUTOINCREMENT ,PatrolTableID integer  ,PatrolTimes integer,DeviceName varchar(200)  ,DeviceCode varchar(25) ,GroupName varchar(200),GroupId varchar(25) ,CONSTRAINT fk_PatrolTableID  FOREIGN KEY(PatrolTableID) REFERENCES PatrolTable(Id))");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }
        }
        /// <summary>
        /// 删除超出30天数据
        /// </summary>
        public static void DeleteOverdueMonthData()
        {
            DateTime endTime;
            DateTime dtNow = DateTime.Now;
            dtNow = dtNow.AddDays(-30);
            // The cutoff is midnight at the start of the day 30 days back. For example, a call at
            // 15:20 on day D gives 00:00 on day D-30.
            endTime = DateTime.Parse(dtNow.ToString("yyyy-MM-dd") + " 00:00:00");
            try
            {
                // date() compares whole days only. A session whose EndTime falls on the cutoff day
                // itself is kept, and only earlier days are removed.
                string sql = "select Id from PatrolTable WHERE date(EndTime) <date('" + endTime.ToString("yyyy-MM-dd HH:mm:ss") + "');";
                foreach (DataRow dr in App.db.GetDataTable(sql).AsEnumerable())
                {
                    string id = dr[0].ToString();
                    // The two deletes have separate try blocks, so a failure on one id is logged
                    // and the loop moves on to the next id.
                    try
                    {
                        // Details are removed before their parent row, so no detail row is left
                        // referring to a deleted session.
                        App.db.ExecuteNonQuery("DELETE FROM PatrolDetailTable WHERE PatrolTableID=" + id);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                    try
                    {
                        App.db.ExecuteNonQuery("DELETE FROM PatrolTable WHERE Id=" + id);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }
        }

        /// <summary>
        /// getMonthData adds to these static collections but does not clear them. The dictionary
        /// maps a PatrolTable Id to that session's detail rows.
        /// </summary>
        public static ObservableCollection<PatrolItem> PatrolLists = new ObservableCollection<PatrolItem>();
        public static Dictionary<int, ObservableCollection<PatrolDetailItem>> PatrolItemDictionary = new Dictionary<int, ObservableCollection<PatrolDetailItem>>();
        /// <summary>
        /// 获取最近一月内（30天）的数据在加载软件时
        /// </summary>
        public static void getMonthData()
        {
            try
            {
                DateTime startTime;
                string sql;
                DateTime dtNow = DateTime.Now;
                dtNow = dtNow.AddDays(-30);
                // The same midnight cutoff is used as in DeleteOverdueMonthData, so this query
                // selects the days that the deletion keeps, limited to the current user's table
                // Id.
                startTime = DateTime.Parse(dtNow.ToString("yyyy-MM-dd") + " 00:00:00");
                sql = "select * from PatrolTable WHERE date(EndTime) >=date('" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "') and UserID=" + LoginUserModel.userTableId.ToString() + ";";

                foreach (DataRow dr in App.db.GetDataTable(sql).AsEnumerable())
                {
                    // Fields are read by column position. The two times are parsed and stored
                    // again as "yyyy-MM-dd HH:mm:ss" strings, not as DateTime values.
                    PatrolItem item = new PatrolItem()
                    {
                        Id = Convert.ToInt32(dr[0]),
                        UserID = Convert.ToInt32(dr[1]),
                        PatrolTimes = Convert.ToInt32(dr[2]),
                        DeviceCount = Convert.ToInt32(dr[3]),
                        SquareCount = Convert.ToInt32(dr[4]),
                        StartTime = DateTime.Parse(dr[5].ToString()).ToString("yyyy-MM-dd HH:mm:ss"),
                        EndTime = DateTime.Parse(dr[6].ToString()).ToString("yyyy-MM-dd HH:mm:ss")
                    };
                    // Inserting at index 0 puts each row ahead of the ones read before it, so the
                    // list ends up in reverse of the query's row order.
                    PatrolLists.Insert(0, item);
                    ObservableCollection<PatrolDetailItem> items = new ObservableCollection<PatrolDetailItem>();
                    // Detail loading has its own try block. If it fails, the session is still
                    // listed and mapped, with whatever detail rows were read before the error.
                    try
                    {
                        sql = "select * from PatrolDetailTable WHERE  PatrolTableID=" + item.Id.ToString() + ";";
                        foreach (DataRow dr1 in App.db.GetDataTable(sql).AsEnumerable())
                        {
                            PatrolDetailItem item1 = new PatrolDetailItem()
                            {
                                Id = Convert.ToInt32(dr1[0]),
                                PatrolTableID = Convert.ToInt32(dr1[1]),
                                PatrolTimes = Convert.ToInt32(dr1[2]),
                                DeviceName = dr1[3].ToString(),
                                DeviceCode = dr1[4].ToString(),
                                GroupName = dr1[5].ToString(),
                                GroupId = dr1[6].ToString()
                            };
                            items.Add(item1);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                    // Every loaded session gets an entry here, even when it has no detail rows, in
                    // which case the collection is empty.
                    PatrolItemDictionary.Add(item.Id, items);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }
        }
        /// <summary>
        /// 列表
        /// </summary>
        public class PatrolItem : ViewModelBase
        {
            /// <summary>
            /// UserID is a plain field with no change notification, unlike the properties below.
            /// </summary>
            public int UserID;
            /// <summary>
            /// The backing fields are public. Writing them directly skips OnPropertyChanged, so
            /// bound views are not updated.
            /// </summary>
            public int _Id, _PatrolTimes, _DeviceCount, _SquareCount;
            public string _StartTime, _EndTime;

            /// <summary>
            /// 数据库Id
            /// </summary>
            public int Id
            {
                get { return _Id; }
                set
                {
                    _Id = value;
                    // Raises the change notification for Id so that bindings refresh. The other
                    // setters follow the same pattern.
                    OnPropertyChanged(() => Id);
                }
            }
            /// <summary>
            /// 巡更次数
            /// </summary>
            public int PatrolTimes
            {
                get { return _PatrolTimes; }
                set
                {
                    _PatrolTimes = value;
                    OnPropertyChanged(() => PatrolTimes);
                }
            }
            /// <summary>
            /// 设备数量
            /// </summary>
            public int DeviceCount
            {
                get { return _DeviceCount; }
                set
                {
                    _DeviceCount = value;
                    OnPropertyChanged(() => DeviceCount);
                }
            }
            /// <summary>
            /// 广场数量
            /// </summary>
            public int SquareCount
            {
                get { return _SquareCount; }
                set
                {
                    _SquareCount = value;
                    OnPropertyChanged(() => SquareCount);
                }
            }
            /// <summary>
            /// 开始时间
            /// </summary>
            public string StartTime
            {
                // Times are kept as preformatted strings, the form getMonthData builds from the
                // database values.
                get { return _StartTime; }
                set
                {
                    _StartTime = value;
                    OnPropertyChanged(() => StartTime);
                }
            }
            /// <summary>
            /// 结束时间
            /// </summary>
            public string EndTime
            {
                get { return _EndTime; }
                set
                {
                    _EndTime = value;
                    OnPropertyChanged(() => EndTime);
                }
            }
        }

        /// <summary>
        /// 详情
        /// </summary>
        public class PatrolDetailItem : ViewModelBase
        {
            /// <summary>
            /// These are the backing fields for the detail properties below; writing them directly
            /// raises no change notification.
            /// </summary>
            public int _Id, _PatrolTimes, _PatrolTableID;
            public string _DeviceName, _DeviceCode, _GroupId, _GroupName;

            /// <summary>
            /// 数据库Id
            /// </summary>
            public int Id
            {
                get { return _Id; }
                set
                {
                    _Id = value;
                    OnPropertyChanged(() => Id);
                }
            }
            /// <summary>
            /// 巡更次数
            /// </summary>
            public int PatrolTimes
            {
                get { return _PatrolTimes; }
                set
                {
                    _PatrolTimes = value;
                    OnPropertyChanged(() => PatrolTimes);
                }
            }
            /// <summary>
            /// 设备名称
            /// </summary>
            public string DeviceName
            {
                get { return _DeviceName; }
                set
                {
                    _DeviceName = value;
                    OnPropertyChanged(() => DeviceName);
                }
            }
            /// <summary>
            /// 设备Code
            /// </summary>
            public string DeviceCode
            {
                get { return _DeviceCode; }
                set
                {
                    _DeviceCode = value;
                    OnPropertyChanged(() => DeviceCode);
                }
            }
            /// <summary>
            /// 广场Id
            /// </summary>
            public string GroupId
            {
                get { return _GroupId; }
                set
                {
                    _GroupId = value;
                    OnPropertyChanged(() => GroupId);
                }
            }
            /// <summary>
            /// 广场名称
            /// </summary>
            public string GroupName
            {
                get { return _GroupName; }
                set
                {
                    _GroupName = value;
                    OnPropertyChanged(() => GroupName);
                }
            }
            /// <summary>
            /// PatrolTableId
            /// </summary>
            public int PatrolTableID
            {
                get { return _PatrolTableID; }
                set
                {
                    _PatrolTableID = value;
                    OnPropertyChanged(() => PatrolTableID);
                }
            }
        }
    }
}
