/*
 * Drives the JpushDll static entry points in order: init with zero-terminated key, package and
 * path, then registration-ID reads, alias setting with its callback, and a run loop fed by a
 * loopback TCP server. Each test builds byte buffers, calls the native functions, and checks the
 * return codes and what the registered callbacks collected. Callback delegates are held with
 * GC.KeepAlive until the native calls that may invoke them have returned. Every test calls init
 * itself before reading any result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using TELNERIO.Jpush;
using Xunit;

namespace TalraLio.Tests
{
    /// <summary>
    /// JpushDll over the stand-in of jpush-sdk-win.dll, called in the order JPushMgr calls it.
    /// Text goes as zero-terminated bytes, as the wrapper's note asks of native C strings.
    /// </summary>
    public class JpushDllTests
    {
        /// <summary>
        /// Appends the terminating zero before encoding, so "ab" becomes the three bytes 0x61 0x62
        /// 0x00.
        /// </summary>
        static byte[] C(string s) => Encoding.ASCII.GetBytes(s + "\0");

        [Fact]
        public void Init_GivesARegistrationId_AndAliasResultsReachTheCallback()
        {
            var results = new List<byte[]>();
            JpushDll.TagAliasCallBackFunc onTagAlias = (data, size) => { results.Add(data); return 0; };
            JpushDll.setTagAliasCallback(onTagAlias);

            Assert.Equal(0, JpushDll.init(C("appkey-1"), C("com.example.app.pro"), C("/tmp/jpush/")));
            // Each 32-byte buffer holds the 16-character ID followed by zeros, which TrimEnd
            // strips.
            var first = new byte[32];
            var second = new byte[32];
            Assert.Equal(0, JpushDll.getRegistrationID(first));
            JpushDll.getRegistrationID(second);
            Assert.Equal(0, JpushDll.setAlias(C("vcp_alert_42")));

            var regid = Encoding.ASCII.GetString(first).TrimEnd('\0');
            Assert.Equal(16, regid.Length);
            // Two reads after one init must yield identical bytes.
            Assert.Equal(first, second);
            // The one setAlias call must produce exactly one callback, whose first four bytes
            // carry the error code.
            var result = Assert.Single(results);
            Assert.Equal(0, BitConverter.ToInt32(result, 0));   // TagAliasResult.ErrCode
            GC.KeepAlive(onTagAlias);
        }

        [Fact]
        public void StringToBytes_EndsTheText_SoA16CharacterKeyIsReadAsGiven()
        {
            // StringToBytes is a private instance method, so it is reached through reflection.
            var toBytes = typeof(JpushDll).GetMethod("StringToBytes", BindingFlags.Instance | BindingFlags.NonPublic);
            var key = (byte[])toBytes.Invoke(new JpushDll(), new object[] { "0123456789abcdef" });
            // An object allocated right after the key: where a C reader would go on without the zero.
            var after = new byte[] { 0x41, 0x41, 0x41, 0x41, 0x41, 0x41, 0x41, 0x41 };
            var viaWrapper = new byte[32];
            var plain = new byte[32];

            JpushDll.init(key, C("com.example.app.pro"), C("/tmp/jpush/"));
            JpushDll.getRegistrationID(viaWrapper);
            JpushDll.init(C("0123456789abcdef"), C("com.example.app.pro"), C("/tmp/jpush/"));
            JpushDll.getRegistrationID(plain);

            // Equal IDs show both inits read the same 16-character key, so the wrapper's bytes end
            // where the text ends.
            Assert.Equal(plain, viaWrapper);
            GC.KeepAlive(after);
        }

        [Fact]
        public void RunLoop_HandsEachPushedMessageToTheCallback_UntilTheServerCloses()
        {
            // Port 0 lets the OS choose a free port, read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var server = new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    // Disposing the client after this write closes the connection, which is what
                    // lets runLoop return.
                    var bytes = Encoding.UTF8.GetBytes("{\"extras\":{\"alertType\":-1}}\n{\"extras\":{\"alertType\":5}}\n");
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
            });
            server.Start();

            var messages = new List<string>();
            JpushDll.MsgProcCallBackFunc onMessage = (data, size) => { messages.Add(Encoding.UTF8.GetString(data, 0, size)); return 0; };
            JpushDll.init(C("appkey-1"), C("com.example.app.pro"), C("/tmp/jpush/"));
            JpushDll.addConnectAddress(C("127.0.0.1"), port);
            JpushDll.setMsgCallback(onMessage);

            Assert.Equal(0, JpushDll.runLoop());
            server.Join();
            listener.Stop();

            // Each message reaches the callback without its newline.
            Assert.Equal(new[] { "{\"extras\":{\"alertType\":-1}}", "{\"extras\":{\"alertType\":5}}" }, messages);
            GC.KeepAlive(onMessage);
        }
    }
}
