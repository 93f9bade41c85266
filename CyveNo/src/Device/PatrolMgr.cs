/*
 * Stores patrol history in a local SQLite database and loads the current user's last 30 days into
 * static collections for display. CreateTable creates the patrol and patrol-detail tables and then
 * adds newer columns that are missing. DeleteOverdueMonthData removes patrols whose end date falls
 * before the cutoff, detail rows first. getMonthData puts patrols into PatrolLists, newest first,
 * and their details into PatrolItemDictionary, keyed by patrol Id. CreateTable has to run before
 * the other two. getMonthData never clears the collections, so a second call meets existing Ids.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using DrareTra;
using System.Data;
using DrareTra.Helpers;
using CyveNo.ViewModels;


namespace CyveNo.Device
{
    public class PatrolMgr
    {
        /// <summary>
        /// Patrols loaded by getMonthData, in the reverse of query order, because each one is
        /// inserted at index 0.
        /// </summary>
        public static ObservableCollection<PatrolItem> PatrolLists = new ObservableCollection<PatrolItem>();
        /// <summary>
        /// Detail rows for each patrol, keyed by PatrolItem.Id. Each key appears once;
        /// Dictionary.Add throws on a repeated Id.
        /// </summary>
        public static Dictionary<int, ObservableCollection<PatrolDetailItem>> PatrolItemDictionary = new Dictionary<int, ObservableCollection<PatrolDetailItem>>();

        public static void CreateTable()
        {
            #region 巡航
            try
            {
                // UserID refers to UserTable(Id), and StartTime and EndTime may not be NULL, so
                // inserts must supply both.
                App.db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  PatrolTable (Id integer PRIMARY KEY AUTOINCREMENT ,UserID integer,PatrolTimes integer  ,DeviceCount integer ,SquareCount integer ,StartTime datetime NOT NULL ,EndTime datetime NOT NULL,CONSTRAINT fk_UserID  FOREIGN KEY(UserID) REFERENCES UserTable(Id))");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }

            try
            {
                // Columns added after the first table layout. Each one is added only when the
                // stored CREATE statement does not mention its name.
                List<dynamic> tempColumnList = new List<dynamic>();
                tempColumnList.Add(new { Name = "PatrolMode", Type = "INTEGER" });
                tempColumnList.Add(new { Name = "Resolution", Type = "INTEGER" });
                tempColumnList.Add(new { Name = "PatrolInterval", Type = "INTEGER" });
                tempColumnList.Add(new { Name = "isOnline", Type = "INTEGER" });
                tempColumnList.Add(new { Name = "PullFlowMethod", Type = "INTEGER" });
                tempColumnList.Add(new { Name = "TotalPatrolTimes", Type = "INTEGER" });
                foreach (var item in tempColumnList)
                {
                    // Each column has its own try, so a failed check or ALTER for one column does
                    // not stop the rest.
                    try
                    {
                        // The check is a substring match on the table's CREATE sql in
                        // sqlite_master. A return of -1 is treated as "not found", and the column
                        // is then added.
                        if (App.db.ExecuteNonQuery(string.Format("select * from sqlite_master where name='PatrolTable' and sql like '%{0}%'", item.Name)) == -1)
                        {//未找到
                            // ALTER TABLE ADD COLUMN puts the column at the end of the row, after
                            // the seven original columns. The result is written to the console.
                            Console.WriteLine(App.db.ExecuteNonQuery(string.Format("ALTER TABLE PatrolTable ADD COLUMN {0} {1}", item.Name, item.Type)));
                        }
                    }
                    catch(Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                }
            }
            catch (Exception){}

            try
            {//已巡航设备表,DeviceName设备名称，DeviceCode设备编码；PatrolTableID关联巡航的巡航表id
                // Each detail row points at its patrol through PatrolTableID, and the delete and
                // load methods find details through that column.
                App.db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS  PatrolDetailTable (Id integer PRIMARY KEY AUTOINCREMENT ,PatrolTableID integer  ,PatrolTimes integer,DeviceName varchar(200)  ,DeviceCode varchar(25) ,GroupName varchar(200),GroupId varchar(25) ,CONSTRAINT fk_PatrolTableID  FOREIGN KEY(PatrolTableID) REFERENCES PatrolTable(Id))");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }
            #endregion

        }

        public static void DeleteOverdueMonthData()
        {
            #region 巡航
            DateTime expireDateTime;
            DateTime dateTime = DateTime.Now;
            // The cutoff is 00:00 on the day 30 days before now, so the time of day of the run has
            // no effect.
            dateTime = dateTime.AddDays(-30);
            expireDateTime = DateTime.Parse(dateTime.ToString("yyyy-MM-dd") + " 00:00:00");

            try
            {
                // Both sides go through SQLite date(), so only the day is compared. A patrol that
                // ends on the cutoff day is kept and is loaded by getMonthData.
                string sql = "select Id from PatrolTable WHERE date(EndTime) <date('" + expireDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "');";
                foreach (DataRow dr in App.db.GetDataTable(sql).AsEnumerable())
                {
                    string idStr = dr[0].ToString();
                    try
                    {
                        // Details are deleted before their patrol, so no detail row is left
                        // pointing at a patrol Id that is gone.
                        App.db.ExecuteNonQuery("DELETE FROM PatrolDetailTable WHERE PatrolTableID=" + idStr);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                    // The patrol delete has its own try, so it is still attempted when the detail
                    // delete fails.
                    try
                    {
                        App.db.ExecuteNonQuery("DELETE FROM PatrolTable WHERE Id=" + idStr);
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
            #endregion

        }

        public static void getMonthData()
        {
            try
            {
                //查询最近一个月的数据
                DateTime expireDateTime;
                string sql;
                DateTime dateTime = DateTime.Now;
                dateTime = dateTime.AddDays(-30);
                expireDateTime = DateTime.Parse(dateTime.ToString("yyyy-MM-dd") + " 00:00:00");

                // Uses the same cutoff with >=, the complement of the delete query, and keeps only
                // rows whose UserID matches the logged-in user's table id.
                sql = "select * from PatrolTable WHERE date(EndTime) >=date('" + expireDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "') and UserID=" + LoginUserModel.userTableId + ";";

                foreach (DataRow dr in App.db.GetDataTable(sql).AsEnumerable())
                {
                    PatrolItem model = new PatrolItem();
                    // Columns are read by position in CREATE order: Id, UserID, PatrolTimes,
                    // DeviceCount, SquareCount, StartTime, EndTime. Columns added later by ALTER
                    // come after these and are not read.
                    model.Id = Convert.ToInt32(dr[0]);
                    model.UserID = Convert.ToInt32(dr[1]);
                    model.PatrolTimes = Convert.ToInt32(dr[2]);
                    model.DeviceCount = Convert.ToInt32(dr[3]);
                    model.SquareCount = Convert.ToInt32(dr[4]);
                    // Stored times are parsed and rewritten in one fixed format, whatever text
                    // form the database returns.
                    model.StartTime = DateTime.Parse(dr[5].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    model.EndTime = DateTime.Parse(dr[6].ToString()).ToString("yyyy-MM-dd HH:mm:ss");

                    // Inserting at index 0 reverses the query order; for example, rows returned as
                    // 1, 2, 3 end up listed as 3, 2, 1.
                    PatrolLists.Insert(0, model);

                    ObservableCollection<PatrolDetailItem> list = new ObservableCollection<PatrolDetailItem>();
                    // A failure while reading details is logged, and the patrol keeps any detail
                    // rows read before the error.
                    try
                    {
                        string sqlDetail;
                        sqlDetail = "select * from PatrolDetailTable WHERE  PatrolTableID=" + model.Id + ";";
                        foreach (DataRow detailRow in App.db.GetDataTable(sqlDetail).AsEnumerable())
                        {
                            PatrolDetailItem detailModel = new PatrolDetailItem();
                            detailModel.Id = Convert.ToInt32(detailRow[0]);
                            detailModel.PatrolTableID = Convert.ToInt32(detailRow[1]);
                            detailModel.PatrolTimes = Convert.ToInt32(detailRow[2]);
                            detailModel.DeviceName = detailRow[3].ToString();
                            detailModel.DeviceCode = detailRow[4].ToString();
                            detailModel.GroupName = detailRow[5].ToString();
                            detailModel.GroupId = detailRow[6].ToString();
                            list.Add(detailModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                    // If this Id is already a key, Add throws. The outer catch then logs the
                    // error, and the remaining rows are not loaded.
                    PatrolItemDictionary.Add(model.Id, list);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }

        }

        /// <summary>
        /// 巡航模型
        /// </summary>
        public class PatrolItem : ViewModelBase
        {

            /// <summary>
            /// A plain field: writing it raises no property change, unlike the properties below.
            /// </summary>
            public int UserID;

            /// <summary>
            /// The backing fields are public. Assigning one directly skips the OnPropertyChanged
            /// call that its setter makes.
            /// </summary>
            public int _Id;
            public int Id
            {
                get { return _Id; }
                set
                {
                    _Id = value;
                    OnPropertyChanged(() => Id);
                }
            }
            //巡航次数
            public int _PatrolTimes;
            public int PatrolTimes
            {
                get { return _PatrolTimes; }
                set
                {
                    _PatrolTimes = value;
                    OnPropertyChanged(() => PatrolTimes);
                }
            }
            //巡航设备数量
            public int _DeviceCount;
            public int DeviceCount
            {
                get { return _DeviceCount; }
                set
                {
                    _DeviceCount = value;
                    OnPropertyChanged(() => DeviceCount);
                }
            }
            //巡航分屏数量
            public int _SquareCount;
            public int SquareCount
            {
                get { return _SquareCount; }
                set
                {
                    _SquareCount = value;
                    OnPropertyChanged(() => SquareCount);
                }
            }
            //开始巡航时间
            public string _StartTime;
            public string StartTime
            {
                get { return _StartTime; }
                set
                {
                    _StartTime = value;
                    OnPropertyChanged(() => StartTime);
                }
            }
            //结束巡航时间
            public string _EndTime;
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
        /// 巡航明细模型
        /// </summary>
        public class PatrolDetailItem : ViewModelBase
        {


            /// <summary>
            /// As in PatrolItem, writing the public backing field skips the change notification.
            /// </summary>
            public int _Id;
            public int Id
            {
                get { return _Id; }
                set
                {
                    _Id = value;
                    OnPropertyChanged(() => Id);
                }
            }
            public int _PatrolTimes;
            public int PatrolTimes
            {
                get { return _PatrolTimes; }
                set
                {
                    _PatrolTimes = value;
                    OnPropertyChanged(() => PatrolTimes);
                }
            }
            public string _DeviceName;
            //设备名称
            public string DeviceName
            {
                get { return _DeviceName; }
                set
                {
                    _DeviceName = value;
                    OnPropertyChanged(() => DeviceName);
                }
            }
            public string _DeviceCode;
            //设备编码
            public string DeviceCode
            {
                get { return _DeviceCode; }
                set
                {
                    _DeviceCode = value;
                    OnPropertyChanged(() => DeviceCode);
                }
            }

            public string _GroupId;
            //设备所在分组id
            public string GroupId
            {
                get { return _GroupId; }
                set
                {
                    _GroupId = value;
                    OnPropertyChanged(() => GroupId);
                }
            }

            public string _GroupName;
            //设备所在分组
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
            /// Holds the Id of the owning PatrolItem, which is also its key in
            /// PatrolItemDictionary.
            /// </summary>
            public int _PatrolTableID;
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
