/*
 * String extension checks that test a string against a list of candidates; each returns false for
 * a null or empty string or a null list, and stops at the first match.
 */
using System.Collections.Generic;

namespace DrareTra.Helpers
{
    public static class ComStr
    {
        /// <summary>
        /// 检查字符串数组中的元素，是不是以某字符开头
        /// </summary>
        /// <param name="pStr"></param>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static bool StrStartWith(this string pStr, List<string> pList)
        {
            // This guard lets callers pass nulls without an exception; an empty list also yields
            // false because the loop never runs.
            if (string.IsNullOrEmpty(pStr) || pList == null)
                return false;
            foreach (var item in pList)
                if (pStr.StartsWith(item))
                    return true;
            return false;
        }

        /// <summary>
        /// 检查第四位是否为数据列表中的数据
        /// </summary>
        /// <param name="pStr"></param>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static bool StrIndexThreeWith(this string pStr, List<string> pList)
        {
            if (string.IsNullOrEmpty(pStr) || pList == null)
                return false;
            foreach (var item in pList)
                if (pStr.Length > 3 && pStr.Substring(3, 1) == item)
                    return true;
            return false;
        }
    }
}
