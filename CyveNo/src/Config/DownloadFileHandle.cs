/*
 * Lets CefSharp downloads proceed by saving each file to the Downloads folder under the user's
 * profile with the name the browser suggests, with the save dialog shown because Continue's second
 * argument is true; progress updates are ignored.
 */
using System;
using CefSharp;

namespace CyveNo.Config
{
    /// <summary>
    /// DownloadHandler
    /// </summary>
    class DownloadFileHandle : IDownloadHandler
    {
        void IDownloadHandler.OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            if (!callback.IsDisposed)
            {
                // The callback is disposed once Continue returns, however that call ends.
                using (callback)
                {
                    callback.Continue(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads\" + downloadItem.SuggestedFileName, true);
                }
            }
        }

        void IDownloadHandler.OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {

        }
    }
}
