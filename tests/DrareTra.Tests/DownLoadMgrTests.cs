/*
 * Runs DownLoadMgr downloads against a LocalServer whose handler writes each response, and waits
 * on events set from the callbacks because completion arrives asynchronously; the cases cover a
 * full download with progress, cancelling by handle, and a failure raised before the start call
 * returns.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using DrareTra.DownLoad;
using Xunit;

namespace DrareTra.Tests
{
    public class DownLoadMgrTests
    {
        [Fact]
        public void Download_ReportsProgressAndCompletesWithTheFile()
        {
            // 200000 seeded random bytes, enough to raise progress events, compared with the saved
            // file at the end.
            byte[] _data = new byte[200000];
            new Random(1).NextBytes(_data);
            using (var _server = new LocalServer((req, body, resp) =>
            {
                resp.ContentLength64 = _data.Length;
                resp.OutputStream.Write(_data, 0, _data.Length);
            }))
            {
                string _path = Path.GetTempFileName();
                int _lastProgress = -1;
                AsyncCompletedEventArgs _completed = null;
                var _done = new ManualResetEventSlim();
                // The handle is positive on success, and the state object passed as the third
                // argument comes back as the completion's sender.
                int _handle = DownLoadMgr.CreateAndStartDownLoad(_server.BaseUrl + "file.bin", _path, "token",
                    (sender, e) => _lastProgress = e.ProgressPercentage,
                    (sender, e) => { Assert.Equal("token", sender); _completed = e; _done.Set(); });

                Assert.True(_handle > 0);
                Assert.True(_done.Wait(30000));
                Assert.Null(_completed.Error);
                Assert.True(_lastProgress > 0, "no progress reported");
                Assert.Equal(_data, File.ReadAllBytes(_path));
            }
        }

        [Fact]
        public void Cancel_StopsTheDownload()
        {
            using (var _server = new LocalServer((req, body, resp) =>
            {
                // The header promises 10 MB but the handler sends 1000 bytes every 100 ms, about
                // 100 KB over ten seconds, so the transfer is still running when it is cancelled.
                resp.ContentLength64 = 10000000;
                for (int i = 0; i < 100; i++)
                {
                    resp.OutputStream.Write(new byte[1000], 0, 1000);
                    Thread.Sleep(100);
                }
            }))
            {
                AsyncCompletedEventArgs _completed = null;
                var _started = new ManualResetEventSlim();
                var _done = new ManualResetEventSlim();
                int _handle = DownLoadMgr.CreateAndStartDownLoad(_server.BaseUrl + "slow.bin", Path.GetTempFileName(), null,
                    (sender, e) => _started.Set(),
                    (sender, e) => { _completed = e; _done.Set(); });

                // The first progress event shows bytes are flowing before the cancel is issued.
                Assert.True(_started.Wait(30000));
                DownLoadMgr.CancelDownLoad(_handle);
                Assert.True(_done.Wait(30000));
                Assert.True(_completed.Cancelled);
            }
        }

        [Fact]
        public void Download_ThatFailsAtOnce_StillReportsItsCompletion()
        {
            // The save folder does not exist, so the download fails before DownloadFileAsync
            // returns; a context that runs posts at once delivers that completion there and then.
            string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "file.bin");
            AsyncCompletedEventArgs _completed = null;
            var _old = SynchronizationContext.Current;
            // InlineContext runs the completion during the start call; the previous context is
            // restored in finally.
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            try
            {
                DownLoadMgr.CreateAndStartDownLoad("http://127.0.0.1:9/file.bin", _path, null, null,
                    (sender, e) => _completed = e);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(_old);
            }

            // Checked without waiting, which works only because the completion already ran inline.
            Assert.NotNull(_completed);
            Assert.NotNull(_completed.Error);
        }

        /// <summary>
        /// Post runs the callback on the calling thread at once instead of queueing it.
        /// </summary>
        private sealed class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                d(state);
            }
        }
    }
}
