/*
 * Runs an HttpListener on a free loopback port and serves it from one background task. Each
 * request's body is read in full as UTF-8 and handed, with the request and response, to the test's
 * handler, after which the response is closed. Exceptions from the handler or from closing are
 * swallowed so the loop goes on. A throwing GetContext, as when Dispose closes the listener, ends
 * the task.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DrareTra.Tests
{
    /// <summary>A local HTTP listener on 127.0.0.1 that answers each request with the handler's result.</summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        public string BaseUrl { get; }

        public LocalServer(Action<HttpListenerRequest, string, HttpListenerResponse> pHandler)
        {
            // A probe listener on port 0 finds a free port, then releases it so the HttpListener
            // prefix can use it.
            var _probe = new TcpListener(IPAddress.Loopback, 0);
            _probe.Start();
            int _port = ((IPEndPoint)_probe.LocalEndpoint).Port;
            _probe.Stop();
            BaseUrl = "http://127.0.0.1:" + _port + "/";
            m_Listener.Prefixes.Add(BaseUrl);
            m_Listener.Start();
            Task.Run(() =>
            {
                while (m_Listener.IsListening)
                {
                    HttpListenerContext _ctx;
                    try { _ctx = m_Listener.GetContext(); } catch { return; }
                    string _body = new StreamReader(_ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    try { pHandler(_ctx.Request, _body, _ctx.Response); } catch { }
                    try { _ctx.Response.Close(); } catch { }
                }
            });
        }

        /// <summary>
        /// Status and length are set before the body is written, because HttpListener sends the
        /// headers with the first bytes of output.
        /// </summary>
        public static void Write(HttpListenerResponse pResponse, int pStatus, string pText)
        {
            byte[] _bytes = Encoding.UTF8.GetBytes(pText);
            pResponse.StatusCode = pStatus;
            pResponse.ContentLength64 = _bytes.Length;
            pResponse.OutputStream.Write(_bytes, 0, _bytes.Length);
        }

        public void Dispose()
        {
            m_Listener.Close();
        }
    }
}
