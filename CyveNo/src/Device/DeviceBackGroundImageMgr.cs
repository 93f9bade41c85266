/*
 * Keeps a SQLite record of background image paths per device and user phone, with a use count
 * (Frequent) and a last-use time. It trims old records together with their files on disk.
 * InsertTable adds a row with Frequent 1, or raises Frequent on matching rows and rewrites their
 * values. getPicture reads the path back for the logged-in user. UpdateTable keeps the 1000
 * highest-ranked rows. Phone and Picture are written encrypted, while lookups also accept rows
 * holding the plain phone or path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DrareTra.Helpers;

namespace CyveNo.Device
{
    public class DeviceBackGroundImageMgr
    {
        /// <summary>
        /// 创建表 DeviceBackGroundImageTable
        /// </summary>
        public static void CreateTable()
        {

            try
            {
                // Picture holds a file path, which UpdateTable deletes from disk. RecentDatetime
                // is required and the other columns may be null.
                App.db.ExecuteNonQuery
                    ("CREATE TABLE IF NOT EXISTS " + " DeviceBackGroundImageTable" +
                    " (" +
                    "Id" +
                    " integer PRIMARY KEY AUTOINCREMENT" +
                    " ," +
                    "Phone" +
                    "  varchar(200)" +
                    "," +
                    "Devicecode" +
                    "  varchar(200)" +
                    "  " +
                    "," +
                    "Picture" +
                    "   varchar(1000000)" +
                    " " +
                    "," +
                    "BlockIndex" +
                    "  integer" +
                    "  " +
                    "," +
                    "Frequent" +
                    "  " +
                    "integer" +
                    " " +
                    "," +
                    "RecentDatetime" +
                    "  " +
                    "datetime NOT NULL" +
                   " " +
                    ")");
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("数据库错误：" + ex.Message, DrareTra.Helpers.LogType.DEFAULT, "", "");
            }
        }
        /// <summary>
        /// 更新表DeviceBackGroundImageTable——记录SQLite，同时，处理磁盘文件存储
        /// </summary>
        public static void UpdateTable()
        {
            //应用程序处理磁盘文件，后删除记录。
            try
            {

                // Rows are ranked by Frequent, with ties broken by the newest RecentDatetime.
                // Every row outside the top 1000 is selected, so with 1000 rows or fewer nothing
                // is returned and no file is touched.
                string sql = "select Picture from DeviceBackGroundImageTable WHERE Id NOT IN(SELECT Id  FROM DeviceBackGroundImageTable  order by Frequent DESC, RecentDatetime DESC LIMIT 1000)";
                DataTable dt = App.db.GetDataTable(sql);
                foreach (DataRow dr in dt.AsEnumerable())
                {
                    // An exception here ends the file loop. The row delete below runs in its own
                    // try and still happens.
                    // InsertTable writes the path encrypted; older rows hold it as is.
                    string picture = dr[0].ToString();
                    try
                    {
                        // Decrypt returning null and Decrypt throwing FormatException both leave
                        // the stored text as the path.
                        picture = XXTeaHelper.Decrypt(picture, DrareTra.Net.NetConfig.appsecret) ?? picture;
                    }
                    catch (FormatException)
                    {
                    }
                    System.IO.File.Delete(picture);
                }
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("数据库错误：" + ex.Message, DrareTra.Helpers.LogType.DEFAULT, "", "");
            }
            
            try
            {
                // This runs after the file pass because the paths are read from these very rows.
                // The same ranking subquery picks the rows to remove.
                App.db.ExecuteNonQuery
                    ($"delete FROM DeviceBackGroundImageTable WHERE Id NOT IN(SELECT Id  FROM DeviceBackGroundImageTable  order by Frequent DESC, RecentDatetime DESC LIMIT 1000)");
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("数据库错误：" + ex.Message, DrareTra.Helpers.LogType.DEFAULT, "", "");
            }
        }
        //插入item，类INSERT OR REPLACE INTO a (id,xxx) values (1,‘xxx’);模式
        //blockIndex时间段索引从0开始，0代表0点0分0秒start——59分59秒end,1代表1点0分0秒start——1点59分59秒end，依次到23代表23点0分0秒start——23点59分59秒end。
        public static void InsertTable(string deviceCode, string Picture, int blockIndex)
        {
            try
            {
                int count = 0;
                int oldFrequent = 0;
                try
                {
                    // The lookup matches both the encrypted phone and the plain phone, so rows
                    // stored with an unencrypted phone are found too.
                    string sql = $"select Devicecode,frequent from DeviceBackGroundImageTable WHERE Devicecode='{EscapeSqlValue(deviceCode)}' and (Phone='{DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret)}' or Phone='{EscapeSqlValue(DrareTra.LoginUserModel.phone)}');";

                    DataTable dt = App.db.GetDataTable(sql);
                    count= dt.AsEnumerable().Count();
                    foreach (DataRow dr in dt.AsEnumerable())
                    {
                        // If several rows match, the loop keeps the Frequent of the last row
                        // returned.
                        oldFrequent= Convert.ToInt32(dr[1]);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"搜索同名记录表格数据错误：{ex.Message}", DrareTra.Helpers.LogType.HANDLE_API, "", "");
                }
                // count also stays 0 when the lookup above failed, so a failed lookup leads to a
                // new row rather than an update.
                if (count == 0)
                {
                    //新纪录
                    Dictionary<string, string> row = new Dictionary<string, string>();
                    row.Add("Phone",DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret));
                    row.Add("Devicecode", deviceCode);
                    row.Add("Picture", DrareTra.Helpers.XXTeaHelper.Encrypt(Picture, DrareTra.Net.NetConfig.appsecret));
                    row.Add("BlockIndex", blockIndex.ToString());
                    row.Add("Frequent", "1");
                    // This zero-padded format sorts as text in time order, which the
                    // RecentDatetime DESC ranking in UpdateTable relies on.
                    row.Add("RecentDatetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    App.db.Insert("DeviceBackGroundImageTable", row);
                }
                else
                {
                    //重复纪录
                    Dictionary<string, string> row = new Dictionary<string, string>();
                    row.Add("Phone", DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret));
                    row.Add("Devicecode", deviceCode);
                    row.Add("Picture", DrareTra.Helpers.XXTeaHelper.Encrypt(Picture, DrareTra.Net.NetConfig.appsecret));
                    row.Add("BlockIndex", blockIndex.ToString());
                    // Example: a matching row with Frequent 4 is rewritten with Frequent 5. All
                    // matching rows get this value and the encrypted phone, so a plain-phone row
                    // is converted.
                    row.Add("Frequent", (oldFrequent + 1).ToString());
                    row.Add("RecentDatetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // The phone values go through named parameters, while the device code is
                    // quoted inline after escaping.
                    string where = $"Devicecode = '{EscapeSqlValue(deviceCode)}' and (Phone=@phone or Phone=@plainPhone)";
                    App.db.Update("DeviceBackGroundImageTable", row, where, new Dictionary<string, string> { { "@phone", DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret) }, { "@plainPhone", DrareTra.LoginUserModel.phone } });
                }
            }
            catch
            {
                // Any other failure ends here, and the method returns normally even when nothing
                // was written.
                Console.WriteLine("ddda");
            }
        }

        public static string getPicture(string deviceCode)
        {
            string PictureSave = "";
            try
            {
                // The first pass looks for a row stored with the encrypted phone and decrypts the
                // Picture of its first row only.
                string sql = $"select Picture from DeviceBackGroundImageTable WHERE Devicecode='{EscapeSqlValue(deviceCode)}' and Phone='{DrareTra.Helpers.XXTeaHelper.Encrypt(DrareTra.LoginUserModel.phone, DrareTra.Net.NetConfig.appsecret)}';";

                DataTable dt = App.db.GetDataTable(sql);

                foreach (DataRow dr in dt.AsEnumerable())
                {
                    PictureSave = XXTeaHelper.Decrypt(dr[0].ToString(), DrareTra.Net.NetConfig.appsecret);
                    break;
                }
                //用登陆手机号码查找记录
                sql = $"select Picture from DeviceBackGroundImageTable WHERE Devicecode='{EscapeSqlValue(deviceCode)}' and  Phone='{EscapeSqlValue(DrareTra.LoginUserModel.phone)}';";
                // A row stored with the plain phone is checked second. When present, its Picture
                // replaces the first result without decryption.
                dt = App.db.GetDataTable(sql);
                foreach (DataRow dr in dt.AsEnumerable())
                {
                    PictureSave = dr[0].ToString();
                    break;
                }

                // When neither query found a path, the application resource LiveBackBackgroundName
                // is returned. On an exception the method returns an empty string instead.
                return PictureSave == "" ? (System.Windows.Application.Current.Resources["LiveBackBackgroundName"] as string) : PictureSave;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("数据库错误：" + ex.Message, DrareTra.Helpers.LogType.DEFAULT, "", "");
                return "";
            }


        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b. A null value stays null.
            return value?.Replace("'", "''");
        }
    }
}
