/*
 * Holds one static flag that marks whether data has changed, read with GetDataChange and written
 * with SetDataChange. The field is public, so it can also be read or set directly.
 */
using System.Collections.Concurrent;
using DrareTra.Helpers;
using DrareTra;

namespace CyveNo.Device
{
    /// <summary>
    /// 录音文件数据管理类
    /// </summary>
    public static class CloudRadioMediaFileDataMgr
    {
        ///新文件来了?
        public static bool m_IsDataChange = false;

        /// <summary>
        /// 获取数据是否有变化
        /// </summary>
        /// <returns></returns>
        public static bool GetDataChange()
        {
            return m_IsDataChange;
        }

        /// <summary>
        /// 设置数据是否有变化
        /// </summary>
        /// <param name="isChange"></param>
        public static void SetDataChange(bool isChange)
        {
            // Writes only when the value differs, so setting the same value again does nothing.
            if (m_IsDataChange != isChange)
            {
                m_IsDataChange = isChange;
            }
        }
    }
}
