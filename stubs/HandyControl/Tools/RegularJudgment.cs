// Stand-in for HandyControl (HandyControl.dll): the text checks the product calls.
using System.Text.RegularExpressions;

namespace HandyControl.Tools
{
    public static class RegularJudgment
    {
        /// <summary>
        /// True for a dotted IPv4 address whose four parts are 0 to 255.
        /// </summary>
        public static bool IsIp(string str)
        {
            return str != null && Regex.IsMatch(str, @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$");
        }
    }
}
