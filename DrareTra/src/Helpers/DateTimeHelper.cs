/*
 * Static helpers around System.DateTime that mostly read the machine's current local time and
 * return it as text in one of many layouts. They also parse the compact yyyyMMddHHmmss form and
 * convert to and from Unix-epoch timestamps. Most members read the clock through the dt property,
 * which calls DateTime.Now again on every access, so separate calls never share one captured
 * instant. The class keeps no data, so the members can be called in any order, and the object from
 * GetInstance carries no state. Unless a member passes the invariant culture or a custom pattern,
 * its output follows the thread's current culture.
 */
using System;
using System.Globalization;

namespace DrareTra.Helpers
{
    /// <summary>
    /// Every helper is static, so callers can use the class name directly; an instance adds nothing
    /// beyond the type itself.
    /// </summary>
    public class DateTimeHelper
    {


        /// <summary>
        /// Not a cached field: each read of dt runs DateTime.Now again, and the result has Kind
        /// Local. A helper that read dt twice could see two different instants.
        /// </summary>
        static DateTime dt { get { return DateTime.Now; } }

        /// <summary>
        /// 公共线程锁
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// 公共静态变量
        /// </summary>
        private static DateTimeHelper instance = null;

        public DateTimeHelper()
        {
        }
        /// <summary>
        /// 获取该类实例
        /// </summary>
        /// <returns></returns>
        public static DateTimeHelper GetInstance()
        {
            // Creates the shared instance on first use; afterwards the same object is returned.
            // Because the class has no instance fields, any instance behaves the same.
            if (instance == null)
            {
                lock (lockObj)
                {
                    instance = new DateTimeHelper();
                }
            }
            return instance;
        }

        /// <summary>
        /// 返回当前时间 ：格式：2014/3/21 9:53:33
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeNow()
        {
            // Uses DateTime.ToString() with no arguments, so both the date and time layout come
            // from the current culture's general pattern.
            return dt.ToString();
        }

        /// <summary>
        /// 返回当前时间：格式：2014/3/21 9:53:33
        /// </summary>
        /// <returns></returns>
        public static string GetString_DateTime()
        {
            // Gives the same result as GetDateTimeNow: the current culture's general date-and-time
            // pattern for the moment of the call.
            return dt.ToString();
        }

        /// <summary>
        /// 1393900413744254495
        /// </summary>
        /// <returns></returns>
        public static string GetToFile_DateTime()
        {
            // ToFileTime converts the local value to UTC and counts 100-nanosecond intervals since
            // the start of 1601 UTC; the count is returned as decimal digits.
            return dt.ToFileTime().ToString();
        }
        /// <summary>
        /// 1393871613744254495
        /// </summary>
        /// <returns></returns>
        public static string GetToFileUtc_DateTime()
        {
            // Returns the same kind of 1601-based 100-nanosecond count as GetToFile_DateTime,
            // produced by ToFileTimeUtc instead.
            return dt.ToFileTimeUtc().ToString();
        }

        /// <summary>
        /// 2014/3/21 9:53:33
        /// </summary>
        /// <returns></returns>
        public static string GetToLocalDate_DateTime()
        {
            // dt already has Kind Local, so ToLocalTime returns the value unchanged, and the text
            // matches GetDateTimeNow.
            return dt.ToLocalTime().ToString();
        }

        /// <summary>
        /// 2014年03月21日
        /// </summary>
        /// <returns></returns>
        public static string GetToLongDateStr_DateTime()
        {
            // The custom pattern zero-pads month and day and keeps the literal 年/月/日 characters,
            // so the result is always four digits, 年, two digits, 月, two digits, 日.
            return dt.ToString("yyyy年MM月dd日");
        }

        /// <summary>
        /// 09:53:21
        /// </summary>
        /// <returns></returns>
        public static string GetToLongTimeStr_DateTime()
        {
            // HH is the 24-hour clock, zero-padded, so 3 p.m. prints as 15 and 9 a.m. as 09.
            return dt.ToString("HH:mm:ss");
        }

        /// <summary>
        /// -4156.0274232530896
        /// </summary>
        /// <returns></returns>
        public static string GetToOADate_DateTime()
        {
            // ToOADate returns the OLE Automation day count from 1899-12-30, with the time of day
            // as the fraction; for example, noon adds .5.
            return dt.ToOADate().ToString();
        }

        /// <summary>
        /// 2014-03-21
        /// </summary>
        /// <returns></returns>
        public static string GetToShortDateStr_ToDay()
        {
            // .Date drops the time part before formatting; yyyy-MM-dd is zero-padded, giving a
            // fixed 10-character string.
            return dt.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 昨天日期
        /// </summary>
        /// <returns></returns>
        public static string GetToShortDateStr_Yesterday()
        {
            // The step back is done on the DateTime, not the string, so month and year boundaries
            // roll over correctly: the 1st of a month yields the last day of the previous month.
            return dt.Date.AddDays(-1).ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// 明天日期
        /// </summary>
        /// <returns></returns>
        public static string GetToShortDateStr_Tomorrow()
        {
            // AddDays(1) on the truncated date likewise rolls over month and year ends, so the
            // last day of December yields the 1st of January of the next year.
            return dt.Date.AddDays(1).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 09:53
        /// </summary>
        /// <returns></returns>
        public static string GetToShortTimeStr_DateTime()
        {
            // Hours and minutes only, in 24-hour form, zero-padded to five characters.
            return dt.ToString("HH:mm");
        }

        /// <summary>
        /// 2014/3/21 1:53:33
        /// </summary>
        /// <returns></returns>
        public static string GetToUniversalTime_DateTime()
        {
            // The local value is shifted to UTC using the machine's time zone, then printed with
            // the current culture's general pattern. At UTC+8, for example, 09:53 local prints as
            // 01:53.
            return dt.ToUniversalTime().ToString();
        }

        /// <summary>
        /// 返回2014
        /// </summary>
        /// <returns></returns>
        public static string GetYear()
        {
            // Year, month, day, hour, minute, second and millisecond getters below return plain
            // integers without zero padding; for example, a month of 3 gives "3", not "03".
            return dt.Year.ToString();
        }

        /// <summary>
        /// 返回2014-03-21 0:00
        /// </summary>
        /// <returns></returns>
        public static string GetDate()
        {
            // The date at midnight printed with the culture's general pattern, so a midnight time
            // part is still included in the text.
            return dt.Date.ToString();
        }

        /// <summary>
        /// 返回Friday
        /// </summary>
        /// <returns></returns>
        public static string GetDayOfWeek()
        {
            // DayOfWeek is an enum, and its ToString gives the English member name whatever the
            // culture, for example Friday.
            return dt.DayOfWeek.ToString();
        }

        /// <summary>
        /// 返回80
        /// </summary>
        /// <returns></returns>
        public static string GetDayOfYear()
        {
            // Day of the year, from 1 to 366.
            return dt.DayOfYear.ToString();
        }

        /// <summary>
        /// 返回9：当前小时
        /// </summary>
        /// <returns></returns>
        public static string GetHour()
        {
            return dt.Hour.ToString();
        }

        /// <summary>
        /// 返回857：当前毫秒
        /// </summary>
        /// <returns></returns>
        public static string GetMillisecond()
        {
            // Milliseconds within the current second, 0 to 999.
            return dt.Millisecond.ToString();
        }

        /// <summary>
        /// 返回56：当前分钟
        /// </summary>
        /// <returns></returns>
        public static string GetMinute()
        {
            return dt.Minute.ToString();
        }

        /// <summary>
        /// 当前月份
        /// </summary>
        /// <returns></returns>
        public static string GetMonth()
        {
            return dt.Month.ToString();
        }

        /// <summary>
        /// 返回15：当前秒
        /// </summary>
        /// <returns></returns>
        public static string GetSecond()
        {
            return dt.Second.ToString();
        }

        /// <summary>
        /// 返回 当前时间的刻度数  623688581748578919
        /// </summary>
        /// <returns></returns>
        public static string GetTicks()
        {
            // Ticks are 100-nanosecond units counted from 0001-01-01 in local clock time, returned
            // as decimal digits.
            return dt.Ticks.ToString();
        }

        /// <summary>
        /// 返回0.09:42:30.8574578
        /// </summary>
        /// <returns></returns>
        public static string GetTimeOfDay()
        {
            // TimeOfDay is the span since local midnight; TimeSpan.ToString prints it as hh:mm:ss,
            // followed by seven fractional digits when the span has a sub-second part.
            return dt.TimeOfDay.ToString();
        }

        /// <summary>
        /// 返回0.09:42:30.8574578
        /// </summary>
        /// <returns></returns>
        public static string GetTimeOfDay(DateTime dtime)
        {
            // Same as the overload above, but for a caller-supplied value instead of the current
            // time.
            return dtime.TimeOfDay.ToString();
        }

        /// <summary>
        /// 将时间：20150605072223 的  072223转换成对应的秒数
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long GetTimeOfDayForSecond(string time)
        {
            // The input must be exactly 14 digits in yyyyMMddHHmmss form; otherwise ParseExact
            // throws FormatException.
            DateTime parsedTime = DateTime.ParseExact(time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            // Midnight of the same day, rebuilt by formatting the date and parsing it back with
            // the current culture.
            DateTime dayStart = DateTime.Parse(parsedTime.ToString("yyyy-MM-dd"));
            // The difference is whole seconds since midnight, 0 to 86399. A string ending in
            // 072223 gives 7*3600 + 22*60 + 23 = 26543.
            return (int)(parsedTime - dayStart).TotalSeconds;
        }
        /// <summary>
        /// 将时间：20150605072223 的  072223转换成对应的秒数
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long GetTimeOfDayForSecond(DateTime time)
        {
            // The round trip through yyyyMMddHHmmss drops everything below a second, so 07:22:23.9
            // counts as 07:22:23 and the result is an exact number of seconds.
            DateTime parsedTime = DateTime.ParseExact(time.ToString("yyyyMMddHHmmss"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            DateTime dayStart = DateTime.Parse(parsedTime.ToString("yyyy-MM-dd"));
            // Seconds since midnight of the given day, from the truncated time. For example,
            // 01:00:05 gives 3605.
            return (int)(parsedTime - dayStart).TotalSeconds;
        }


        /// <summary>
        /// 由字符串20150608080328转换成日期的对象
        /// </summary>
        /// <param name="timeStr"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFrom_yyyyMMddHHmmss(string timeStr)
        {
            // Strict parse of the 14-digit form using the invariant culture. A wrong length,
            // non-digits, or an impossible value such as month 13 throws FormatException.
            return DateTime.ParseExact(timeStr, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 获取指定时间，时分秒为0的时间值  
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DateTime GetTimeof000(DateTime dt)
        {
            // Formatting only yyyyMMdd and parsing it back leaves hour, minute and second at zero.
            // The returned value has Kind Unspecified.
            return DateTime.ParseExact(dt.ToString("yyyyMMdd"), "yyyyMMdd", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 获取指定时间，时分秒为0的时间值  
        /// </summary>
        /// <param name="timeStr"></param>
        /// <returns></returns>
        public static DateTime GetTimeof000(string timeStr)
        {
            // The parsed time is printed with the culture's long-date pattern, which has no time
            // part. Convert.ToDateTime parses that text back with the current culture, giving
            // midnight of that day.
            return Convert.ToDateTime(DateTime.ParseExact(timeStr, "yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToString("D"));
        }


        /// <summary>
        /// 返回2014/3/21 10:44:14
        /// </summary>
        /// <returns></returns>
        public static string GetAddOneYears()
        {
            // AddYears keeps month and day where possible; from 29 February it lands on 28
            // February of a non-leap year.
            return (dt.AddYears(1)).ToString();
        }

        /// <summary>
        /// 返回2014/3/22 3:44:56
        /// </summary>
        /// <returns></returns>
        public static string GetAddDays()
        {
            try
            {
                // 1.1 days is 1 day 2 h 24 min, so 09:53:33 becomes 12:17:33 on the next day. The
                // catch only rethrows, so callers see the original exception unchanged; the same
                // holds for the other try blocks below.
                return (dt.AddDays(1.1)).ToString();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 返回2014/3/21 20:45:38
        /// </summary>
        /// <returns></returns>
        public static string GetAddHours()
        {
            try
            {
                // 1.1 hours is 1 h 6 min, so 09:53:33 becomes 10:59:33.
                return (dt.AddHours(1.1)).ToString();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 返回2014/3/21 10:46:23
        /// </summary>
        /// <returns></returns>
        public static string GetAddMilliseconds()
        {
            try
            {
                // Adds about a millisecond. The default ToString shows whole seconds only, so the
                // printed text usually equals the current time.
                return (dt.AddMilliseconds(1.1)).ToString();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 返回2014/4/21 10:48:09
        /// </summary>
        /// <returns></returns>
        public static string GetAddMonths()
        {
            try
            {
                // AddMonths clamps to the last valid day, so the 31st of a month followed by a
                // 30-day month becomes the 30th.
                return (dt.AddMonths(1)).ToString();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 返回2014/3/21 10:49:07
        /// </summary>
        /// <returns></returns>
        public static string GetAddSeconds()
        {
            try
            {
                // Adds 1.1 seconds. In the default whole-second output, the tenth of a second is
                // not shown.
                return (dt.AddSeconds(1.1)).ToString();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 返回2014/3/21 10:50:17
        /// </summary>
        /// <returns></returns>
        public static string GetAddMinutes()
        {
            try
            {
                // 1.1 minutes is 1 min 6 s, so 09:53:33 becomes 09:54:39.
                return (dt.AddMinutes(1.1)).ToString();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 返回2014/3/21 10:51:42
        /// </summary>
        /// <returns></returns>
        public static string GetAddTicks()
        {
            try
            {
                // 1000 ticks is 100 microseconds, below the resolution of the printed text.
                return (dt.AddTicks(1000)).ToString();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 返回1  //获取的值如果大于1则implicationNow大于parameterNow ；如果是=1，程序运行的时间为1秒，则相等；如果小于1，则 implicationNow小于parameterNow
        /// </summary>
        /// <returns></returns>
        public static string GetCompareTo(DateTime dateTime)
        {
            // CompareTo gives a negative value when the moment of the call is earlier than the
            // argument, zero when equal, and positive when later. An argument captured from
            // DateTime.Now before this call usually gives a positive result.
            return (dt.CompareTo(dateTime)).ToString();
        }

        /// <summary>
        /// 返回False -是否判断相等 ：需要比较的实例是相同的类型并表示相同的值。
        /// </summary>
        /// <returns></returns>
        public static string GetEquals(string dateTime)
        {
            return (dt.Equals(dateTime)).ToString();
        }

        /// <summary>
        /// 返回 -2078576423 返回哈希码，比较特殊
        /// </summary>
        /// <returns></returns>
        public static string GetHashCode_DateTime()
        {
            // DateTime's hash is derived from its tick value, so it changes from call to call as
            // the clock advances.
            return (dt.GetHashCode()).ToString();
        }

        /// <summary>
        /// 获取当前现实例的类型
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeType()
        {
            // The full type name of DateTime, System.DateTime.
            return dt.GetType().ToString();
        }

        /// <summary>
        /// 返回11
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeTypeCode()
        {
            // GetTypeCode returns TypeCode.DateTime; ToString on the enum prints the member's name
            // rather than its number.
            return (dt.GetTypeCode()).ToString();
        }

        /// <summary>
        /// 返回2014-03-21T11:15:44
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_S()
        {
            try
            {
                // GetDateTimeFormats returns every string the current culture produces for the
                // given standard format. Element 0 uses the culture's first pattern; 's' gives the
                // sortable yyyy-MM-ddTHH:mm:ss form.
                return dt.GetDateTimeFormats('s')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回11:16
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_T()
        {
            try
            {
                // 't' is the culture's short time pattern.
                return dt.GetDateTimeFormats('t')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回2014年3月
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_Y()
        {
            try
            {
                // 'y' is the culture's year-month pattern.
                return dt.GetDateTimeFormats('y')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回2014年3月21日
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_D_Index0()
        {
            try
            {
                // 'D' can expand to several long-date patterns in some cultures. These four
                // members each take a fixed position in that array.
                return dt.GetDateTimeFormats('D')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回2014年3月21日
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_D_Index1()
        {
            try
            {
                // Index 1 exists only if the current culture defines at least two long-date
                // patterns; otherwise IndexOutOfRangeException is thrown.
                return dt.GetDateTimeFormats('D')[1];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回2014年3月21日
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_D_Index2()
        {
            try
            {
                // Needs at least three long-date patterns in the current culture, or indexing
                // throws.
                return dt.GetDateTimeFormats('D')[2];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回2014年3月21日
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_D_Index3()
        {
            try
            {
                // Needs at least four long-date patterns in the current culture, or indexing
                // throws.
                return dt.GetDateTimeFormats('D')[3];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回3月21日
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_M()
        {
            try
            {
                // 'M' is the culture's month-and-day pattern, with no year.
                return dt.GetDateTimeFormats('M')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回2014年3月21日 11:21
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_F()
        {
            try
            {
                // 'f' is the full long date plus the short time, without seconds.
                return dt.GetDateTimeFormats('f')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回2014/3/21 11:21
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_G()
        {
            try
            {
                // 'g' is the short date plus the short time, without seconds.
                return dt.GetDateTimeFormats('g')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }


        /// <summary>
        /// 返回Fri, 21 Mar 2014 11:28:57 GMT
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_R()
        {
            try
            {
                // 'r' is the RFC 1123 layout. It uses the invariant culture, so day and month
                // names are always English.
                return dt.GetDateTimeFormats('r')[0];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// {0}05/23/2013 18:05:07
        /// </summary>
        /// <returns></returns>
        public static string GetFromat()
        {
            try
            {
                // With the invariant format info, "{0}" uses the invariant general pattern
                // MM/dd/yyyy HH:mm:ss, whatever the machine's culture.
                return string.Format(DateTimeFormatInfo.InvariantInfo, "{0}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[d],返回2014/3/21
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_d()
        {
            try
            {
                // The format calls from here on pass no provider, so the current culture's pattern
                // for each specifier decides the text.
                return string.Format("{0:d}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[D],返回2014年3月21日 
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_D()
        {
            try
            {
                return string.Format("{0:D}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[f],返回2014年3月21日 11:34
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_f()
        {
            try
            {
                return string.Format("{0:f}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[F],返回2014年3月21日 11:35:50
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_F()
        {
            try
            {
                // 'F' is the long date plus the long time, with seconds.
                return string.Format("{0:F}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[g],返回2014/3/21 11:37
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_g()
        {
            try
            {
                return string.Format("{0:g}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[G],返回2014/3/21 11:38:15
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_G()
        {
            try
            {
                // 'G' is the short date plus the long time; this matches the parameterless
                // ToString.
                return string.Format("{0:G}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[m],返回3月21日
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_M()
        {
            try
            {
                return string.Format("{0:M}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[R],返回Fri, 21 Mar 2014 11:42:24 GMT
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_R()
        {
            try
            {
                // 'R' is the same RFC 1123 layout as 'r', in the invariant culture.
                return string.Format("{0:R}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[s],返回2014-03-21T11:43:21
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_s()
        {
            try
            {
                // 's' is the culture-independent sortable form yyyy-MM-ddTHH:mm:ss.
                return string.Format("{0:s}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[t],返回11:45
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_t()
        {
            try
            {
                return string.Format("{0:t}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[T],返回11:52:15
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_T()
        {
            try
            {
                return string.Format("{0:T}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[u],返回2014-03-21 11:54:01Z
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_u()
        {
            try
            {
                // 'u' is the culture-independent yyyy-MM-dd HH:mm:ssZ layout.
                return string.Format("{0:u}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[U],返回2014年3月21日 3:55:20
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_U()
        {
            try
            {
                // 'U' first converts the local time to UTC, then prints the full date and time. At
                // UTC+8, for example, 11:55 local prints as 3:55.
                return string.Format("{0:U}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式模板[Y],返回2014年3月
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_Y()
        {
            try
            {
                return string.Format("{0:Y}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 根据格式，返回：201406050717440000 的 字符串，精确到万分之一秒
        /// </summary>
        /// <returns></returns>
        public static string GetFromat_yyyyMMddHHmmssffff()
        {
            try
            {
                // An 18-digit string with no separators: 14 digits down to the second, then four
                // digits of ten-thousandths. For example, 08:03:28.1234 ends the string with
                // 0803281234.
                return string.Format("{0:yyyyMMddHHmmssffff}", dt);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 返回当前日期 星期一
        /// </summary>
        public static string GetCurrentWeekDay()
        {
            try
            {
                // The array order matches DayOfWeek's numbering, where Sunday is 0 and Saturday is
                // 6.
                string[] _sCurWeekDays = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
                DateTime time_Now = DateTime.Now;
                // The enum value is used directly as the array index, so Sunday maps to 星期日 and
                // Saturday to 星期六.
                return _sCurWeekDays[Convert.ToInt16(time_Now.DayOfWeek)];
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 当月第一天
        /// </summary>
        public static string GetCurrentMonthFirstDay()
        {
            try
            {
                // The year, month and "1" are joined without padding or separators. March gives
                // the four-digit year followed by 31; November gives the year followed by 111.
                return DateTime.Now.Year + DateTime.Now.Month.ToString() + "1";
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 获取当前季度的第一个月
        /// </summary>
        public static string GetBeforeMonthFirstDay()
        {
            try
            {
                // (Month - 1) % 3 is how far the month lies into its quarter, and subtracting it
                // moves back to the quarter's first month. For example, May gives (5 - 1) % 3 = 1,
                // one month back, so the result is yyyy-04-01. The pattern fixes the day to the
                // literal 01.
                return DateTime.Now.AddMonths(0 - (DateTime.Now.Month - 1) % 3).ToString("yyyy-MM-01");
            }
            catch (Exception)
            {

                throw;
            }
        }     
        /// <summary>
        /// 获取当前时间时间戳
        /// </summary>
        /// <returns>毫秒</returns>
        public static long GetMillitSecTimeStamp()
        {
            // The epoch constant has Kind Unspecified. Subtraction ignores Kind, so the UTC clock
            // is measured directly against 1970-01-01 00:00.
            TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            // Convert.ToInt64(double) rounds to the nearest whole number, with halves going to the
            // even neighbour, instead of truncating.
            return Convert.ToInt64(ts.TotalMilliseconds);
        }
        /// <summary>
        /// 获取当前时间时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetSecTimeStamp()
        {
            TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            // Whole seconds since the Unix epoch, rounded the same way; 1.6 s past a second
            // boundary counts as the next second.
            return Convert.ToInt64(ts.TotalSeconds);
        }
        /// <summary>
        /// 获取当前时间时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Milliseconds since the Unix epoch, the same value as GetMillitSecTimeStamp but
            // returned as text.
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }

        /// <summary>
        /// 计算指定时间离1970-01-01相差的时间秒数   得到时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long GetTotalSecond(DateTime time)
        {
            //待计算的日期与1970-01-01的差值
            DateTime stampTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // stampTime is the Unix epoch, treated as UTC and shown in local clock time; at UTC+8
            // it is 08:00 on 1970-01-01. The argument must be in local clock time too, because
            // subtraction ignores Kind. The cast truncates fractional seconds toward zero.
            return (long)(time - stampTime).TotalSeconds;
        }

        /// <summary>
        /// 将字符串时间转换成一般时间格式
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime ConvertStringToDateTime(string timeStamp)
        {
            // The epoch expressed in local clock time, as in GetTotalSecond, so the result comes
            // back as a local time.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Appending four zeros multiplies by 10000 and turns milliseconds into 100-nanosecond
            // ticks; for example, "1000" becomes 10,000,000 ticks, which is one second. Non-digit
            // text throws FormatException, and values too large for a long throw
            // OverflowException.
            long lTime = long.Parse(timeStamp + "0000");
            System.TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }
        /// <summary>
        /// 获取当前时间戳
        /// </summary>     
        /// <param name="millisecond">时间戳类型，默认为true，即13位的时间戳； 为false则为10位的时间戳</param>     
        /// <returns></returns>   
        public static string GetCurrentTimestamp(bool millisecond = true)
        {
            //得到1970年1月 1日零时到目前所经历的时间的时间间隔        
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // false selects whole seconds, ten digits for present-day times; otherwise
            // milliseconds, thirteen digits. Both are rounded by Convert.ToInt64.
            if (!millisecond)
            {
                return Convert.ToInt64(ts.TotalSeconds).ToString();
            }
            else
            {
                return Convert.ToInt64(ts.TotalMilliseconds).ToString();
            }
        }
        /// <summary>
        /// 时间戳转换为时间
        /// </summary>
        /// <param name="timestamp">毫秒级(13)或秒级(10)</param>
        /// <returns></returns>
        public static DateTime ToDateTime(string timestamp)
        {
            // Start point is the Unix epoch in local clock time, so the returned value is local as
            // well.
            var start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            // Only length decides the unit: exactly 13 characters are read as milliseconds, and
            // any other length, including 11 or 12, as seconds. A null argument throws at the
            // Length check.
            if (timestamp.Length != 13)
            {
                return start.AddSeconds(Convert.ToInt64(timestamp));//10位为秒级
            }
            else
            {
                return start.AddMilliseconds(Convert.ToInt64(timestamp));//13位为毫秒级
            }

        }
        
    }
}
