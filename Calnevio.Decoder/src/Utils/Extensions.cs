/*
 * Converts between DateTime and Unix time in seconds or milliseconds. The conversions go through
 * UTC ticks, offset by the tick count of the Unix epoch. The From methods return local time.
 */
using System;
using System.Text;

namespace Calnevio.Decoder.Utils
{
    public static class Extensions
    {
        public static long ToUnixTimeSeconds(this DateTime dt)
        {
            DateTime utcDateTime = dt.ToUniversalTime();

            // ToUniversalTime treats an Unspecified kind as local. Ticks are never negative, so
            // the division truncates before the epoch offset is subtracted.
            return utcDateTime.Ticks / TimeSpan.TicksPerSecond - 62135596800L;
        }

        public static long ToUnixTimeMilliseconds(this DateTime dt)
        {
            DateTime utcDateTime = dt.ToUniversalTime();

            return utcDateTime.Ticks / TimeSpan.TicksPerMillisecond - 62135596800000L;
        }

        public static DateTime FromUnixTimeSeconds(this long seconds)
        {
            // The accepted range is DateTime's minimum and maximum expressed in Unix seconds;
            // values outside it throw before any tick arithmetic.
            if (seconds < -62135596800L || seconds > 253402300799L)
            {
                throw new ArgumentOutOfRangeException(nameof(seconds),
                    $@"有效值介于 {-62135596800L} 和 {253402300799L} 之间(包括这两个值)。");
            }

            long result = seconds * TimeSpan.TicksPerSecond + 621355968000000000L;

            return new DateTime(result, DateTimeKind.Utc).ToLocalTime();
        }

        public static DateTime FromUnixTimeMilliseconds(this long milliseconds)
        {
            if (milliseconds < -62135596800000L ||
                milliseconds > 253402300799999L)
            {
                throw new ArgumentOutOfRangeException(nameof(milliseconds),
                    $@"有效值介于 {-62135596800000L} 和 {253402300799999L} 之间(包括这两个值)。");
            }

            long result = milliseconds * TimeSpan.TicksPerMillisecond + 621355968000000000L;

            return new DateTime(result, DateTimeKind.Utc).ToLocalTime();
        }
    }
}
