/*
 * Shapes request and callback data: it builds query strings from dictionaries, builds callback
 * argument arrays, and removes the scheme from URLs.
 */
using System.Collections.Generic;
using System.Linq;

namespace DrareTra.Net
{
    /// <summary>
    /// 请求参数与回调参数的处理
    /// </summary>
    public class NetDispose
    {
        /// <summary>
        /// 字典参数拼成 key=value&amp;key=value
        /// </summary>
        public static string ParamDictToStr(Dictionary<string, string> pParamDict)
        {
            if (pParamDict == null || pParamDict.Count == 0)
            {
                return string.Empty;
            }
            // Pairs are joined in dictionary order with no encoding; for example, {a:1, b:2} gives
            // a=1&b=2.
            return string.Join("&", pParamDict.Select(item => item.Key + "=" + item.Value));
        }

        /// <summary>
        /// 回调参数：返回对象在前，发送时带的参数在后
        /// </summary>
        public static object[] ToEventCallBackParam(object[] pSenderArgs, object pObj)
        {
            // The reply always comes first: reply o with sent args [x, y] gives [o, x, y], and
            // null args give just [o].
            List<object> _list = new List<object> { pObj };
            if (pSenderArgs != null)
            {
                _list.AddRange(pSenderArgs);
            }
            return _list.ToArray();
        }

        /// <summary>
        /// 去掉地址的 http:// 或 https:// 头
        /// </summary>
        public static string RemoveHttpHeader(string pUrl)
        {
            if (string.IsNullOrEmpty(pUrl))
            {
                return pUrl;
            }
            int _index = pUrl.IndexOf("://");
            return _index < 0 ? pUrl : pUrl.Substring(_index + 3);
        }
    }
}
