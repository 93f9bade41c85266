/*
 * Turns loosely typed coordinate values into doubles and Bing map Location objects, and does
 * repeated string replacement for display text. A failed parse gives 0 rather than throwing.
 */
using CyveNo.VM;
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Linq;
using System.Windows.Controls;

namespace CyveNo.Helpers
{
    /// <summary>
    /// 地图字符串转换类
    /// </summary>
    public static class MapStringHelper
    {
        /// <summary>
        /// 转换数据类型为double
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double ParseToDouble(object obj)
        {
            string strEmpty = string.Empty;
            if (obj != null)
            {
                // A null input stays empty, so TryParse fails and the method returns 0; TryParse
                // follows the current culture's number format.
                strEmpty = obj.ToString();
            }

            double result = 0;
            double.TryParse(strEmpty, out result);
            return result;

        }

        /// <summary>
        /// 转换数据类型为double
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ParseToDouble(this string str)
        {
            double result = 0;
            double.TryParse(str, out result);
            return result;

        }

        /// <summary>
        /// 转换成Bing的坐标对象
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public static Location ParseToLocation(object latitude, object longitude)
        {
            var latitudeParse = ParseToDouble(latitude);
            var longitudeParse = ParseToDouble(longitude);

            // Only values above the limits are wrapped: latitude 100 becomes 10 and longitude 200
            // becomes 20, while negative values pass through unchanged.
            if (latitudeParse > 90)
            {
                latitudeParse = latitudeParse % 90;
            }

            if (longitudeParse > 180)
            {
                longitudeParse = longitudeParse % 180;
            }

            return new Location(latitudeParse, longitudeParse);
        }

        public static string ReplaceAll(this string source , string oldStr , string newStr)
        {
            if (source == null)
                return null;

            // Replace runs again while oldStr is still present, which catches matches that the
            // previous pass created: ReplaceAll("a---b", "--", "-") goes to "a--b" and then to
            // "a-b".
            while (source.Contains(oldStr))
            {
                source = source.Replace(oldStr, newStr);
            }

            return source;
        }
    }
}
