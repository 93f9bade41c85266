/*
 * Turns a duration in seconds into a Chinese-labelled text, a TimeSpan, or a DateTime offset from
 * DateTime.MinValue. The text and TimeSpan forms round fractional seconds up, while the DateTime
 * form truncates them.
 */
using System;

namespace CyveNo.Function
{
    public static class CloudRadioTimeHelper
    {
        /// <summary>
        /// 获取播放时间
        /// </summary>
        public static string GetPlayDuration(double inputDuration)
        {
            // Math.Ceiling rounds any fraction up, so 61.2 becomes 62 and formats as 1分2秒;
            // Convert.ToInt32 throws OverflowException for values beyond the int range.
            int duration = Convert.ToInt32(Math.Ceiling(inputDuration));
            TimeSpan timeSpan = new TimeSpan(0, 0, duration);

            string durationStr = string.Empty;

            // The largest nonzero unit picks the format, and the smaller units are printed even
            // when zero, so 3600 gives 1小时0分0秒.
            if (timeSpan.Days > 0)
            {
                durationStr = $"{timeSpan.Days}天{timeSpan.Hours}小时{timeSpan.Minutes}分{timeSpan.Seconds}秒";
            }
            else if (timeSpan.Hours > 0)
            {
                durationStr = $"{timeSpan.Hours}小时{timeSpan.Minutes}分{timeSpan.Seconds}秒";
            }
            else if (timeSpan.Minutes > 0)
            {
                durationStr = $"{timeSpan.Minutes}分{timeSpan.Seconds}秒";
            }
            else
            {
                durationStr = $"{timeSpan.Seconds}秒";
            }

            return durationStr;
        }

        /// <summary>
        /// 获取播放时间
        /// </summary>
        public static TimeSpan GetPlayDurationTimeSpan(double inputDuration)
        {
            int duration = Convert.ToInt32(Math.Ceiling(inputDuration));
            return new TimeSpan(0, 0, duration);
        }

        /// <summary>
        /// 获取播放时间
        /// </summary>
        public static DateTime GetPlayDurationDateTime(double inputDuration)
        {
            // The cast truncates toward zero, unlike the other two methods, so 61.9 gives 61
            // seconds here but 62 there.
            int duration = (int)inputDuration;
            TimeSpan timeSpan = new TimeSpan(0, 0, duration);

            // Adding the span to DateTime.MinValue puts the duration into the time-of-day part,
            // for example 00:01:01 for 61 seconds.
            DateTime time = DateTime.MinValue;
            return time.Add(timeSpan);
        }
    }
}
