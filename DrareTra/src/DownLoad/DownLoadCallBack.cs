/*
 * Callback signatures through which download progress and completion reach callers, reusing
 * WebClient's event argument types.
 */
using System.ComponentModel;
using System.Net;

namespace DrareTra.DownLoad
{
    public delegate void DownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent);

    public delegate void DownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent);
}
