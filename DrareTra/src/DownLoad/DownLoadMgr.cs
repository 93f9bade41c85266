/*
 * Tracks downloads in a static dictionary keyed by positive int handles and caps how many exist at
 * once. CreateDownLoad registers an item without starting it, and StartDownLoad and CancelDownLoad
 * look items up by handle. Each item removes itself through _DeleteDownLoad when its download
 * completes. A returned handle of 0 means creation was refused, and every method taking a handle
 * ignores values of 0 or below.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrareTra.DownLoad
{
    public class DownLoadMgr
    {
        /// <returns>0表示创建失败，其他大于0值，表示成功</returns>
        public static int CreateDownLoad(string pURL, string pSavePath,object pUserToken, DownLoadProgress pProgressCB, DownLoadCompleted pCompletedCB)
        {
            // Items count toward the cap from creation until completion, so created but unstarted
            // items also block new ones; with the default cap of 5, a sixth create returns 0.
            if (m_DownLoadDict.Count >= DownLoadMaxCount)
                return 0;

            int index = GetNextIndex();
            DownLoadItem item = new DownLoadItem(index,pURL, pSavePath, pUserToken, pProgressCB, pCompletedCB);

            // After the counter wraps, a reused handle may still be present, and the new item then
            // replaces the old entry.
            if (m_DownLoadDict.Keys.Contains(index))
                m_DownLoadDict[index] = item;
            else
                m_DownLoadDict.Add(index, item);

            return index;
        }

        /// <returns>0表示创建失败，其他大于0值，表示成功</returns>
        public static int CreateAndStartDownLoad(string pURL, string pSavePath, object pUserToken, DownLoadProgress pProgressCB, DownLoadCompleted pCompletedCB)
        {
            if (m_DownLoadDict.Count >= DownLoadMaxCount)
                return 0;

            int handle = CreateDownLoad(pURL, pSavePath,pUserToken, pProgressCB, pCompletedCB);

            // If creation returned 0, this call returns at once because of its handle check.
            StartDownLoad(handle);

            return handle;
        }

        public static void StartDownLoad(int pHandle)
        {
            if (pHandle <= 0) return;

            DownLoadItem item = null;
            if (m_DownLoadDict.TryGetValue(pHandle, out item))
                 item.StartDownLoad();
        }

        public static void CancelDownLoad(int pHandle)
        {
            if (pHandle <= 0) return;

            DownLoadItem item = null;
            if (m_DownLoadDict.TryGetValue(pHandle, out item))
                item.Cancel();
        }

        public static void _DeleteDownLoad(int pHandle)
        {
            if (pHandle <= 0) return;

            m_DownLoadDict.Remove(pHandle);
        }

        static int GetNextIndex()
        {
            // Handles run 1, 2, and so on up to Int32.MaxValue; then the counter resets to 0 and
            // the next handle is 1 again, so 0 is never returned.
            if (m_Index >= Int32.MaxValue)
                m_Index = 0;

            m_Index++;
            return m_Index;
        }

        /// <summary>
        /// 设置最大下载数量
        /// </summary>
        /// <param name="count"></param>
        public static void setDownLoadMaxCount(int count) { DownLoadMaxCount = count; }

        /// <summary>
        /// 获取当前最大下载数量
        /// </summary>
        public static int getDownLoadMaxCount() { return DownLoadMaxCount; }
        /// <summary>
        /// 最大下载数量
        /// </summary>
        static int DownLoadMaxCount = 5;
        static int m_Index = 0;

        static Dictionary<int, DownLoadItem> m_DownLoadDict = new Dictionary<int, DownLoadItem>();
    }
}
