/*
 * Reads the windows of one TV wall from t_tv_form, ordered by winNumber, into new DeviceFormItem
 * objects. It keeps no cache, so each call queries the table again. Database errors are logged and
 * produce an empty or partial list instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DrareTra.Helpers;

namespace CyveNo
{
    /// <summary>
    /// Reads the windows of a TV wall from t_tv_form.
    /// </summary>
    public class DeviceFormService
    {
        /// <summary>
        /// Single shared instance; the constructor is private.
        /// </summary>
        public static DeviceFormService Instance { get; } = new DeviceFormService();

        private DeviceFormService()
        {
        }

        /// <summary>
        /// The wall's windows in window-number order; an empty list on a database error.
        /// </summary>
        public List<DeviceFormItem> GetDeviceForms(string tvId)
        {
            var list = new List<DeviceFormItem>();
            try
            {
                // tvId is passed as a parameter; a null tvId is sent as "" and so only matches
                // rows whose tvId is an empty string.
                DataTable dt = App.db.GetDataTable("select * from t_tv_form where tvId=@tvId order by winNumber;",
                    new Dictionary<string, string> { { "@tvId", tvId ?? "" } });
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(new DeviceFormItem
                    {
                        WinId = Convert.ToInt32(dr["winId"]),
                        WinNumber = Convert.ToInt32(dr["winNumber"]),
                        TvId = Convert.ToString(dr["tvId"]),
                        DecoderId = dr["decoderId"] == DBNull.Value ? -1 : Convert.ToInt32(dr["decoderId"]),
                        channel = Convert.ToString(dr["channel"]),
                        squareCount = dr["squareCount"] == DBNull.Value ? 1 : Convert.ToInt32(dr["squareCount"]),
                        row = dr["row"] == DBNull.Value ? 0 : Convert.ToInt32(dr["row"]),
                        column = dr["column"] == DBNull.Value ? 0 : Convert.ToInt32(dr["column"]),
                    });
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("读取电视墙窗口，数据库错误：" + e.Message, LogType.Error);
            }
            return list;
        }
    }
}
