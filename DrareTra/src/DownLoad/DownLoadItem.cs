/*
 * Wraps a single WebClient file download. The constructor stores the URL, target path, caller
 * token and two callbacks, StartDownLoad begins an asynchronous download, and the WebClient events
 * feed back into this object. Progress events are filtered to whole-percent changes before
 * reaching the caller. The completion event unregisters the item from DownLoadMgr by its handle,
 * calls the caller's completion callback and releases the client. Callers get their own token as
 * the sender instead of the WebClient.
 */
using System;
using System.Net;
using System.ComponentModel;

namespace DrareTra.DownLoad
{
    class DownLoadItem
    {
        int m_Handle;
        string m_URL;
        string m_SavePath;
        /// <summary>
        /// -1 is below any reported percentage, so the first progress event always passes the
        /// change check, even at 0%.
        /// </summary>
        int m_Progress = -1;//百分比

        object m_userToken;
        WebClient m_WebClient;

        DownLoadProgress m_DownLoadProgressCB;
        DownLoadCompleted m_DownLoadCompletedCB;

        public DownLoadItem(int pHandle,string pURL,string pSavePath,object pUserToken,
            DownLoadProgress pProgressCB,DownLoadCompleted pCompletedCB)
        {
            m_Handle = pHandle;
            m_URL = pURL;
            m_SavePath = pSavePath;
            m_userToken = pUserToken;

            m_DownLoadProgressCB = pProgressCB;
            m_DownLoadCompletedCB = pCompletedCB;
        }

        public void StartDownLoad()
        {
            if (m_WebClient != null)
                return;

            using (m_WebClient = new WebClient())
            {
                // This is a process-wide setting, so it applies to every later request made
                // through ServicePointManager, not just this download.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // Handlers are attached before the async call starts, so a download that fails or
                // ends at once still reaches them.
                m_WebClient.DownloadProgressChanged += DownloadProgressChanged;
                m_WebClient.DownloadFileCompleted += DownloadFileCompleted;
                m_WebClient.DownloadFileAsync(new Uri(m_URL), m_SavePath, m_userToken);
            }
        }

        /// <summary>
        /// 取消传送
        /// </summary>
        public void Cancel()
        {
            if (m_WebClient == null) return;

            m_WebClient.CancelAsync();
        }

        void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (m_DownLoadProgressCB == null) return;

            // Only changed percentages are forwarded; for example, several events at 42% produce
            // one callback.
            if (m_Progress != e.ProgressPercentage)
            {
                m_Progress = e.ProgressPercentage;

                try
                {
                    m_DownLoadProgressCB.Invoke(m_userToken,e);
                }
                catch (Exception exp)
                {
                    Console.WriteLine(exp.ToString());
                }
            }
        }

        void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Removal comes first, so the manager's slot is freed even when the callback is null
            // or throws.
            DownLoadMgr._DeleteDownLoad(m_Handle);

            if (m_DownLoadCompletedCB == null) return;

            try
            {
                m_DownLoadCompletedCB.Invoke(m_userToken,e);
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp.ToString());
            }

            Close();
        }

        void Close()
        {
            if (m_WebClient == null) return;

            m_WebClient.Dispose();
            m_WebClient = null;
        }
    }
}
