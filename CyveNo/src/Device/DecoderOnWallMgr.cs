/*
 * Creates or upgrades three SQLite tables for the decoder and TV wall features: t_decoder,
 * t_tv_form and t_tv. Each table is made with CREATE TABLE IF NOT EXISTS. Columns added later are
 * checked against the stored CREATE text in sqlite_master and appended with ALTER TABLE when
 * judged absent. t_tv is also rebuilt when its stored definition mentions UNIQUE. Every step has
 * its own try block, so a failure is logged or ignored and the later steps still run.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DrareTra.Helpers;

namespace CyveNo.Device
{
    public class DecoderOnWallMgr
    {
        /// <summary>
        /// 创建表 t_decoder
        /// </summary>
        public static void CreateTable()
        {
            #region 解码器 t_decoder表
            //201903版本开始启用 t_device表已弃用
            try
            {
                App.db.ExecuteNonQuery(
                    "CREATE TABLE IF NOT EXISTS t_decoder (" +
                    "decoderId  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL," +
                    "decoderName  TEXT(32)," +
                    "IP  TEXT(20)," +
                    "port  INTEGER," +
                    "deviceType  TEXT(20)," +
                    "deviceNumber  TEXT(64)," +
                    "decoderClientAppVersion  TEXT(32)," + //解码器(电视墙客户端)版本
                    "netStatus  TEXT(20)," + //在线or离线
                    "acceptance  INTEGER," + //bool 0 1
                    "Channels  TEXT(1000)," +
                    "windowAppVersionID INTEGER DEFAULT 0," +
                    "is64BitOperatingSystem INTEGER DEFAULT 1" +
                    ")"
                    );
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("数据库错误：" + ex.Message, DrareTra.Helpers.LogType.DEFAULT, "", "");
            }

            try
            {
                List<object> listAlter = new List<object>();
                listAlter.Add(new { n = "windowAppVersionID", d = "INTEGER" });
                listAlter.Add(new { n = "is64BitOperatingSystem", d = "INTEGER" });
                foreach (dynamic item in listAlter)
                {
                    try
                    {
                        // The LIKE pattern matches the column name anywhere in the stored CREATE
                        // text, so a column whose name contains a listed name also counts as
                        // present. The code takes -1 as meaning the text was not found.
                        if (App.db.ExecuteNonQuery($"select * from sqlite_master where name='t_decoder' and sql like '%{item.n}%'") == -1) //不存在则新加字段
                        {
                            // The ALTER result is only printed to the console. A failure is caught
                            // and logged for this column alone, so the next column is still tried.
                            Console.WriteLine(App.db.ExecuteNonQuery($"ALTER TABLE t_decoder ADD COLUMN {item.n} {item.d}"));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                }
            }
            catch
            {

            }
            #endregion


            #region 电视墙 t_tv表
            try
            {
                App.db.ExecuteNonQuery(
                    "CREATE TABLE IF NOT EXISTS t_tv_form (" +
                    "winId  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL," +
                    "winNumber  INTEGER," +
                    "tvId  TEXT(64)," +
                    "decoderId  INTEGER," +
                    "channel  TEXT(10)," +
                    "squareCount  INTEGER," +
                    "row  INTEGER," +
                    "column  INTEGER" +
                    ");"
                    );
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("数据库错误：" + ex.Message, DrareTra.Helpers.LogType.DEFAULT, "", "");
            }

            try
            {
                // The phone default is the logged-in user's phone, XXTea-encrypted with the app
                // secret. It is fixed into the table definition when the table is created, so
                // later logins do not change it.
                string createSql = "CREATE TABLE IF NOT EXISTS t_tv (" +
                    "tvId  TEXT(64) PRIMARY KEY NOT NULL," +
                    "tvName  TEXT(64)," +
                    "formCount  INTEGER," +
                    "row  INTEGER," +
                    "column  INTEGER," +
                    "isUsing INTEGER default 0," +
                    $"phone TEXT(64) DeFault '{DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret)}'" +
                    ");";
                App.db.ExecuteNonQuery(createSql);
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("数据库错误：" + ex.Message, DrareTra.Helpers.LogType.DEFAULT, "", "");
            }

            try
            {
                List<object> newCol = new List<object>();
                newCol.Add(new { name = "isUsing", type = "INTEGER", dv = 0 });
                // dv is spliced into the ALTER text unquoted, so the phone default carries its own
                // single quotes while the integer default does not.
                newCol.Add(new { name = "phone", type = "TEXT(64)", dv = $"'{DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret)}'" });

                foreach (dynamic item in newCol)
                {
                    try
                    {
                        if (App.db.ExecuteNonQuery($"select * from sqlite_master where name='t_tv' and sql like '%{item.name}%'") == -1)
                        {
                            // Example: the first entry builds ALTER TABLE t_tv ADD COLUMN isUsing
                            // INTEGER DeFault 0, and existing rows then read that default.
                            string add = $"ALTER TABLE t_tv ADD COLUMN {item.name} {item.type} DeFault {item.dv}";

                            App.db.ExecuteNonQuery(add);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("数据库错误：" + ex.Message);
                    }
                }

                // COUNT(*) yields exactly one row, so the loop below only reads that number. It is
                // 1 when the stored t_tv definition contains UNIQUE anywhere.
                string sql = $"SELECT COUNT(*)  from sqlite_master where name='t_tv' and sql like '%UNIQUE%'; ";
                DataTable dataTable = App.db.GetDataTable(sql);
                int uniqueExist = 0;
                foreach (DataRow dataRow in dataTable.AsEnumerable())
                {
                    uniqueExist = Convert.ToInt32(dataRow[0]);
                }

                // Only the value 1 triggers the rebuild. With no UNIQUE text the count is 0 and
                // the table is left as is.
                if (uniqueExist == 1)
                {
                    #region 处理旧版本数据UNIQUE冲突
                    string newCreateTable = "CREATE TABLE IF NOT EXISTS new_t_tv (" +
                      "tvId  TEXT(64) PRIMARY KEY NOT NULL," +
                      "tvName  TEXT(64)," +
                      "formCount  INTEGER," +
                      "row  INTEGER," +
                      "column  INTEGER," +
                      "isUsing INTEGER default 0," +
                      $"phone TEXT(64) DeFault '{DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret)}'" +
                      ");";
                    App.db.ExecuteNonQuery(newCreateTable);
                    // These steps depend on their order. Rows are copied before t_tv is dropped,
                    // and the rename follows the drop so the name t_tv is free. A failure part way
                    // jumps to the silent outer catch and skips the remaining steps.
                    App.db.ExecuteNonQuery($"INSERT INTO new_t_tv (tvId, tvName, formCount,row,column,isUsing,phone) SELECT tvId, tvName, formCount,row,column,isUsing,phone FROM t_tv; ");
                    App.db.ExecuteNonQuery($"DROP TABLE t_tv;");
                    App.db.ExecuteNonQuery($"ALTER TABLE new_t_tv RENAME TO t_tv; ");
                    #endregion
                }

            }
            catch
            {

            }
            #endregion
        }
    }
}
