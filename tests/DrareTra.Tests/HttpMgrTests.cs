/*
 * Drives HttpMgr against real loopback sockets and reads its results through EventMgr: every
 * request carries an event id, HttpMgr raises that id when done, and Await blocks on a listener
 * until then. The tests check that a POST's parameters reach the server XXTea-encrypted in a
 * params form field along with the access token. Answers, HTTP errors, refused connections,
 * non-JSON bodies and a failed retry must each arrive as an instance of the type bound to the id,
 * with code -1 on failure.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using Xunit;

namespace DrareTra.Tests
{
    public class HttpMgrTests
    {
        /// <summary>
        /// code, msg and statusCode are filled for success and failure alike; name is read only
        /// from a JSON body.
        /// </summary>
        public class T_Answer
        {
            public int code;
            public string msg;
            public int statusCode;
            public string name;
        }

        static HttpMgrTests()
        {
            NetConfig.appId = "app";
            NetConfig.appsecret = "secret-key";
        }

        /// <summary>
        /// The listener is registered before sending so an early callback can't be missed. It waits
        /// up to 30 s and is then removed so later tests aren't delivered to it. Whatever HttpMgr
        /// raised is returned as is.
        /// </summary>
        private static object Await(string pEventId, System.Action pSend)
        {
            object _result = null;
            var _done = new ManualResetEventSlim();
            EventCallBack _callBack = arg => { _result = arg; _done.Set(); };
            EventMgr.AddListener(pEventId, _callBack);
            pSend();
            Assert.True(_done.Wait(30000), "no callback for " + pEventId);
            EventMgr.RemoveListener(pEventId, _callBack);
            return _result;
        }

        [Fact]
        public void Post_IsSentEncryptedAndAnswerArrivesAsBoundTypeWithSenderArgs()
        {
            HttpMgr.accessToken = "token-1";
            string _sent = null;
            using (var _server = new LocalServer((req, body, resp) =>
            {
                // The form body is split on & and each pair on its first =, so the params value is
                // decrypted with the app secret to recover the plain parameter string.
                var _form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
                _sent = XXTeaHelper.Decrypt(_form["params"], NetConfig.appsecret);
                LocalServer.Write(resp, 200, "{\"code\":0,\"msg\":\"ok\",\"name\":\"camera\"}");
            }))
            {
                HttpMgr.BindDataType("T_Post", typeof(T_Answer));
                // With an extra argument the callback receives an object array: the parsed answer
                // first and the extra second.
                var _args = (object[])Await("T_Post", () =>
                    HttpMgr.SendPost("T_Post", _server.BaseUrl + "post", new Dictionary<string, string> { { "deviceCode", "D1" } }, "extra"));

                var _answer = Assert.IsType<T_Answer>(_args[0]);
                Assert.Equal("camera", _answer.name);
                // The body carries no statusCode, so the 200 here is filled in from the HTTP
                // response.
                Assert.Equal(200, _answer.statusCode);
                Assert.Equal("extra", _args[1]);
                Assert.StartsWith("deviceCode=D1&", _sent);
                Assert.Contains("&accessToken=token-1", _sent);
            }
        }

        [Fact]
        public void HttpError_ComesBackAsErrorObjectOfBoundType()
        {
            int _count = 0;
            using (var _server = new LocalServer((req, body, resp) =>
            {
                // The server handles requests on its own thread, so the count is raised with
                // Interlocked.
                Interlocked.Increment(ref _count);
                LocalServer.Write(resp, 500, "server down");
            }))
            {
                HttpMgr.BindDataType("T_Error", typeof(T_Answer));
                var _answer = Assert.IsType<T_Answer>(Await("T_Error", () => HttpMgr.SendGet("T_Error", _server.BaseUrl + "get")));

                Assert.Equal(-1, _answer.code);
                Assert.Equal(500, _answer.statusCode);
                Assert.False(string.IsNullOrEmpty(_answer.msg));
                // Two hits mean a GET that gets a 500 is sent once more before the error is
                // raised.
                Assert.Equal(2, _count);
            }
        }

        [Fact]
        public void UnreachableServer_ComesBackAsErrorObjectOfBoundType()
        {
            // Port 0 makes the OS pick a free port; stopping at once leaves nothing listening
            // there, so the connection is refused.
            var _probe = new TcpListener(IPAddress.Loopback, 0);
            _probe.Start();
            string _url = "http://127.0.0.1:" + ((IPEndPoint)_probe.LocalEndpoint).Port + "/get";
            _probe.Stop();
            HttpMgr.BindDataType("T_Refused", typeof(T_Answer));
            var _answer = Assert.IsType<T_Answer>(Await("T_Refused", () => HttpMgr.SendGet("T_Refused", _url)));

            Assert.Equal(-1, _answer.code);
            // SetErrMsg's answer for a request that got no response, not the one for an unreadable body.
            Assert.DoesNotContain("json can not to object", _answer.msg);
        }

        [Theory]
        [InlineData("<html>gateway</html>")]
        // Braces in the body once broke the log line that quotes it.
        [InlineData("<html><style>body{color:red}</style></html>")]
        public void NonJsonBody_ComesBackAsErrorObjectOfBoundType(string pBody)
        {
            using (var _server = new LocalServer((req, body, resp) => LocalServer.Write(resp, 200, pBody)))
            {
                HttpMgr.BindDataType("T_Html", typeof(T_Answer));
                var _answer = Assert.IsType<T_Answer>(Await("T_Html", () => HttpMgr.SendGet("T_Html", _server.BaseUrl + "get")));

                Assert.Equal(-1, _answer.code);
                Assert.Equal(200, _answer.statusCode);
            }
        }

        [Fact]
        public void PostRetriedAfterServerStopped_ComesBackAsErrorObjectOfBoundType()
        {
            var _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            string _url = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/post";
            // A raw TcpListener takes one connection and reads the whole POST before answering, so
            // the 500 always follows a complete request.
            Task.Run(() =>
            {
                using (var _client = _listener.AcceptTcpClient())
                {
                    var _stream = _client.GetStream();
                    string _request = "";
                    var _buffer = new byte[4096];
                    // Reading stops once the blank line has arrived and the characters after it
                    // reach Content-Length. For example, with Content-Length 40 it reads until 40
                    // characters follow the \r\n\r\n. A zero-byte read means the client closed and
                    // also ends the loop.
                    while (!_request.Contains("\r\n\r\n") || _request.Length - _request.IndexOf("\r\n\r\n") - 4 < ContentLength(_request))
                    {
                        int _read = _stream.Read(_buffer, 0, _buffer.Length);
                        if (_read == 0) break;
                        _request += Encoding.ASCII.GetString(_buffer, 0, _read);
                    }
                    // The first answer fails; the retry then finds no server.
                    _listener.Stop();
                    byte[] _answer = Encoding.ASCII.GetBytes("HTTP/1.1 500 Internal Server Error\r\nContent-Length: 11\r\nConnection: close\r\n\r\nserver down");
                    _stream.Write(_answer, 0, _answer.Length);
                }
            });
            HttpMgr.BindDataType("T_Stopped", typeof(T_Answer));
            var _result = Assert.IsType<T_Answer>(Await("T_Stopped", () =>
                HttpMgr.SendPost("T_Stopped", _url, new Dictionary<string, string> { { "deviceCode", "D1" } })));

            Assert.Equal(-1, _result.code);
        }

        private static int ContentLength(string pRequest)
        {
            var _line = pRequest.Split(new[] { "\r\n" }, System.StringSplitOptions.None)
                .FirstOrDefault(l => l.StartsWith("Content-Length:", System.StringComparison.OrdinalIgnoreCase));
            // Substring(15) skips the 15 characters of "Content-Length:" to reach the number; with
            // no such header the result is 0, so a request without a body ends at the blank line.
            return _line == null ? 0 : int.Parse(_line.Substring(15).Trim());
        }

        [Fact]
        public void UnboundId_UsesBaseTypeAndNonJsonGivesNull()
        {
            // For an id with no binding, GetEventObjectType falls back to the base type set here.
            // JsonToObject gives null for a body that isn't JSON, while CreateNetErrorObj builds
            // the -1 error carrying the given status.
            HttpMgr.SetBaseType(typeof(ResponseModel));
            Assert.Equal(typeof(ResponseModel), HttpMgr.GetEventObjectType("T_NotBound"));
            Assert.Null(HttpMgr.JsonToObject("T_NotBound", "<html/>", 200, 0));
            var _error = (ResponseModel)HttpMgr.CreateNetErrorObj(typeof(ResponseModel), "down", 503, 10);
            Assert.Equal(-1, _error.code);
            Assert.Equal(503, _error.statusCode);
        }

        [Fact]
        public void GetImageFromResponse_ReturnsTheBytes()
        {
            using (var _server = new LocalServer((req, body, resp) => LocalServer.Write(resp, 200, "PNGDATA")))
            {
                Assert.Equal("PNGDATA", System.Text.Encoding.UTF8.GetString(HttpMgr.GetImageFromResponse(_server.BaseUrl + "a.png")));
            }
        }
    }
}
