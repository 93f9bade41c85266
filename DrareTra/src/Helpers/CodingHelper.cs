/*
 * Small static utilities. It reads the description text from an enum member's attribute and keeps
 * a process-wide key/value cache behind one lock. It also offers an async poll that waits for a
 * condition with a time limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using DrareTra.Utilities;

namespace DrareTra.Helpers
{
    public class CodingHelper
    {
        private static Dictionary<string, object> m_Cache = new Dictionary<string, object>();

        /// <summary>
        /// 枚举成员上Desc特性的描述，没有时返回成员名
        /// </summary>
        public static string GetDesc(Enum pValue)
        {
            // A combined flags value or a number with no named member has no matching field, so
            // _field is null and the plain ToString() text is returned.
            FieldInfo _field = pValue.GetType().GetField(pValue.ToString());
            DescAttribute _desc = _field?.GetCustomAttribute<DescAttribute>();
            return _desc != null ? _desc.Desc : pValue.ToString();
        }

        public static void SetCache(string pKey, object pValue)
        {
            lock (m_Cache)
            {
                m_Cache[pKey] = pValue;
            }
        }

        public static object GetCache(string pKey)
        {
            lock (m_Cache)
            {
                object _value;
                return m_Cache.TryGetValue(pKey, out _value) ? _value : null;
            }
        }

        /// <summary>
        /// 取出并移除缓存
        /// </summary>
        public static object PopCache(string pKey)
        {
            lock (m_Cache)
            {
                object _value;
                // When the key is absent, TryGetValue leaves _value at null, so a miss returns
                // null and nothing is removed.
                if (m_Cache.TryGetValue(pKey, out _value))
                {
                    m_Cache.Remove(pKey);
                }
                return _value;
            }
        }

        /// <summary>
        /// 等待条件成立，每50毫秒检查一次
        /// </summary>
        /// <param name="pCondition">条件</param>
        /// <param name="waitTimeoutSeconds">最长等待的秒数</param>
        /// <returns>条件是否成立</returns>
        public static async Task<bool> WaitForTrue(Func<bool> pCondition, int waitTimeoutSeconds)
        {
            Stopwatch _watch = Stopwatch.StartNew();
            // The condition is checked before the clock, so a condition that is already true
            // returns true even when the timeout is 0. With a 1-second limit, the condition is
            // checked about 20 times before giving up.
            while (!pCondition())
            {
                if (_watch.Elapsed.TotalSeconds >= waitTimeoutSeconds)
                {
                    return false;
                }
                await Task.Delay(50);
            }
            return true;
        }
    }
}
