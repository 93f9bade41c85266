using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IModelDataHandle.Tests
{
    /// <summary>One request as the local cloud received it, with its params= field decrypted.</summary>
    public class CloudRequest
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Params;
    }

    /// <summary>
    /// Runs test code in an application domain whose config file points BASEURL, BaseURLs,
    /// BaseProURLs, UploadFileURL and PeltaroPCMsgURL at 127.0.0.1 (Mono reads appSettings once per domain, so the test domain's own
    /// config can't be changed once xunit has read it).
    /// </summary>
    public static class Cloud
    {
        private static readonly Runner s_Runner;

        static Cloud()
        {
            var _probe = new TcpListener(IPAddress.Loopback, 0);
            _probe.Start();
            string _host = "127.0.0.1:" + ((IPEndPoint)_probe.LocalEndpoint).Port;
            _probe.Stop();
            string _config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cloud-domain.config");
            File.WriteAllText(_config, "<?xml version=\"1.0\"?><configuration><appSettings>"
                + string.Concat(new[] { "BASEURL", "BaseURLs", "BaseProURLs" }.Select(k => "<add key=\"" + k + "\" value=\"" + _host + "\"/>"))
                + "<add key=\"UploadFileURL\" value=\"https://" + _host + "/upload\"/><add key=\"PeltaroPCMsgURL\" value=\"https://" + _host + "/collect\"/>"
                + "</appSettings></configuration>");
            var _setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = _config };
            AppDomain _domain = AppDomain.CreateDomain("cloud", null, _setup);
            s_Runner = (Runner)_domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
        }

        /// <summary>
        /// Runs pTest (a lambda that captures nothing) with pArgs in the cloud domain; a call that
        /// never returns (the login check waits without a timeout) fails after a minute.
        /// </summary>
        public static void Run(Action<object[]> pTest, params object[] pArgs)
        {
            Task<string> _run = Task.Run(() => s_Runner.Run(pTest, pArgs));
            Assert.True(_run.Wait(60000), "no answer within a minute");
            Assert.True(_run.Result == null, _run.Result);
        }

        public class Runner : MarshalByRefObject
        {
            public string Run(Action<object[]> pTest, object[] pArgs)
            {
                try
                {
                    pTest(pArgs);
                    return null;
                }
                catch (Exception ex)
                {
                    return ex.ToString();
                }
            }
        }
    }

    /// <summary>
    /// The cloud API for the tests, inside the cloud domain: a listener on the address the settings
    /// name, speaking HTTP over TLS (the code builds every API address as "https://" + a setting),
    /// with a self-signed test certificate (localhost-test.pfx, CN=127.0.0.1; the program accepts
    /// any server certificate).
    /// </summary>
    public static class LocalCloud
    {
        public const string Secret = "test-secret";
        private static Func<CloudRequest, string> s_Answer = r => "{\"code\":0}";
        public static readonly List<CloudRequest> Requests = new List<CloudRequest>();

        static LocalCloud()
        {
            var _cert = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localhost-test.pfx"), "test");
            var _listener = new TcpListener(IPAddress.Loopback, int.Parse(ConfigurationManager.AppSettings["BASEURL"].Split(':')[1]));
            _listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    TcpClient _client = _listener.AcceptTcpClient();
                    Task.Run(() => Serve(_client, _cert));
                }
            });

            NetConfig.appId = "app";
            NetConfig.appsecret = Secret;
            IFactory.BaseFactory.Create("Pro").initRegisterNetModel();
        }

        /// <summary>Answers every request with pAnswer's JSON until the next call.</summary>
        public static void Answer(Func<CloudRequest, string> pAnswer)
        {
            lock (Requests)
            {
                Requests.Clear();
                s_Answer = pAnswer;
            }
        }

        /// <summary>Runs pSend and waits for pEventId to be raised once; gives its argument.</summary>
        public static object Await(string pEventId, Action pSend)
        {
            object _result = null;
            var _done = new ManualResetEventSlim();
            EventCallBack _callBack = arg => { _result = arg; _done.Set(); };
            EventMgr.AddListener(pEventId, _callBack);
            try
            {
                pSend();
                Assert.True(_done.Wait(30000), "no " + pEventId);
            }
            finally
            {
                EventMgr.RemoveListener(pEventId, _callBack);
            }
            return _result;
        }

        private static void Serve(TcpClient pClient, X509Certificate2 pCert)
        {
            using (pClient)
            using (var _ssl = new SslStream(pClient.GetStream()))
            {
                _ssl.AuthenticateAsServer(pCert, false, SslProtocols.Tls12, false);
                string[] _head = ReadHead(_ssl);
                string[] _line = _head[0].Split(' ');
                int _length = _head.Where(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    .Select(h => int.Parse(h.Substring(15).Trim())).FirstOrDefault();
                byte[] _body = new byte[_length];
                for (int _read = 0; _read < _length;)
                {
                    _read += _ssl.Read(_body, _read, _length - _read);
                }
                string[] _target = _line[1].Split(new[] { '?' }, 2);
                string _form = _line[0] == "GET" ? (_target.Length > 1 ? _target[1] : "") : Encoding.UTF8.GetString(_body);
                var _request = new CloudRequest { Method = _line[0], Path = _target[0], Params = Decode(ToDict(_form)) };
                string _text;
                lock (Requests)
                {
                    Requests.Add(_request);
                    _text = s_Answer(_request);
                }
                byte[] _bytes = Encoding.UTF8.GetBytes(_text);
                byte[] _header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                    + _bytes.Length + "\r\nConnection: close\r\n\r\n");
                _ssl.Write(_header, 0, _header.Length);
                _ssl.Write(_bytes, 0, _bytes.Length);
                _ssl.Flush();
            }
        }

        private static string[] ReadHead(Stream pStream)
        {
            var _text = new StringBuilder();
            while (!_text.ToString().EndsWith("\r\n\r\n"))
            {
                int _b = pStream.ReadByte();
                if (_b < 0) break;
                _text.Append((char)_b);
            }
            return _text.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static Dictionary<string, string> ToDict(string pForm)
        {
            var _dict = new Dictionary<string, string>();
            foreach (string _pair in pForm.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] _kv = _pair.Split(new[] { '=' }, 2);
                _dict[_kv[0]] = _kv.Length > 1 ? _kv[1] : "";
            }
            return _dict;
        }

        /// <summary>The fields the client encrypted into params= (XXTEA with NetConfig.appsecret).</summary>
        private static Dictionary<string, string> Decode(Dictionary<string, string> pForm)
        {
            string _params;
            return pForm.TryGetValue("params", out _params) ? ToDict(XXTeaHelper.Decrypt(_params, Secret)) : pForm;
        }
    }
}
