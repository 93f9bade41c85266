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
            // A fixed seed means every run sends the same bytes.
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
                // The third argument comes back as the sender of the completion callback.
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
                // The header announces 10,000,000 bytes, but only 100 KB is sent over about 10 s,
                // so the download is still running when it is cancelled.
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

                // The cancel waits for the first progress report, so it hits a download that has
                // started.
                Assert.True(_started.Wait(30000));
                DownLoadMgr.CancelDownLoad(_handle);
                Assert.True(_done.Wait(30000));
                Assert.True(_completed.Cancelled);
            }
        }
    }
}
