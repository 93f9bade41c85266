/*
 * Converts a duration in seconds into three display forms: a Chinese unit string, a TimeSpan, or a
 * DateTime counted from DateTime.MinValue.
 */
using System;

namespace CyveNo.Function
{
    public static class CloudRadioTimeHelper
    {
        /// <summary>
        /// 获取播放时长
        /// </summary>
        /// <param name="inputDuration"></param>
        /// <returns></returns>
        public static string GetPlayDuration(double inputDuration)
        {
            // Rounds up to whole seconds. For example, 3725.2 becomes 3726, which is 1 h 2 min 6 s
            // and formats as "1小时2分6秒". NaN, or a value beyond the int range, makes
            // Convert.ToInt32 throw OverflowException.
            int duration = Convert.ToInt32(Math.Ceiling(inputDuration));
            TimeSpan ts = new TimeSpan(0, 0, duration);
            string durationResult = string.Empty;
            // Only the largest nonzero unit chooses the format. Smaller units are printed even
            // when zero, so 3600 gives "1小时0分0秒".
            if (ts.Days > 0)
            {
                durationResult = string.Format("{0}天{1}小时{2}分{3}秒", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
            }
            else if (ts.Hours > 0)
            {
                durationResult = string.Format("{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds);
            }
            else if (ts.Minutes > 0)
            {
                durationResult = string.Format("{0}分{1}秒", ts.Minutes, ts.Seconds);
            }
            else
            {
                durationResult = string.Format("{0}秒", ts.Seconds);
            }
            return durationResult;
        }

        /// <summary>
        /// 获取播放时长
        /// </summary>
        /// <param name="inputDuration"></param>
        /// <returns></returns>
        public static TimeSpan GetPlayDurationTimeSpan(double inputDuration)
        {
            int duration = Convert.ToInt32(Math.Ceiling(inputDuration));
            return  new TimeSpan(0, 0, duration);
        }

        /// <summary>
        /// 获取播放时长
        /// </summary>
        /// <param name="inputDuration"></param>
        /// <returns></returns>
        public static DateTime GetPlayDurationDateTime(double inputDuration)
        {
            // Truncates instead of rounding up, so 59.9 gives 59 s. The result holds the duration
            // as a time of day on DateTime.MinValue's date. A negative input throws, because the
            // result would fall before MinValue.
            int duration = (int)inputDuration;
            TimeSpan ts = new TimeSpan(0, 0, duration);
            DateTime dateTime = DateTime.MinValue;
            return dateTime.Add(ts);
        }
    }
}
