/*
 * Tests the watchdog's part of uploading logs. The first test has the client write its login into
 * IniConfig/UserInfo.ini and decrypts it again with the watchdog's settings. The second test posts
 * a zip through HttpMgr.SendPostByLog to an HttpListener on a free loopback port, then checks the
 * headers, the multipart body, the sign and the callback arguments. The client's and the
 * watchdog's NetRegister.Init both fill the shared static NetConfig, so the order of the Init
 * calls decides which keys are in force at each step.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using IModelDataHandle.RunData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.Common;
using Xunit;

namespace dorteRo.Tests
{
    /// <summary>
    /// The watchdog's log upload, through the steps of App.getUserInfo / getUserInfoAndUpload that
    /// load without WPF: NetRegister.Init, the login the main program stores (with the client's own
    /// NetRegister and ErrorReporterHelper, compiled in from CyveNo), and HttpMgr.SendPostByLog
    /// answered by a listener on 127.0.0.1.
    /// </summary>
    public class LogUploadTests
    {
        static LogUploadTests()
        {
            // Registers the watchdog's settings once, before any test of the class runs.
            WatchdogInit();
        }

        // NetRegister is the watchdog's own (internal) registration, run as App.OnStartup runs it.
        private static void WatchdogInit()
        {
            // NetRegister is internal to the watchdog's assembly, so it is found through
            // EntryPoint's assembly and its static Init is invoked by reflection.
            typeof(EntryPoint).Assembly.GetType("dorteRo.NetRegister").GetMethod("Init").Invoke(null, null);
        }

        [Fact]
        public void LoginTheClientWrote_IsReadByTheWatchdog()
        {
            // The client after a login: its NetRegister, then ErrorReporterHelper.WriteLoginMsg.
            CyveNo.Net.NetRegister.Init();
            RunDataMgr.login = new S_Login { mobileName = "13800005678", accessToken = "tk" };
            string _path = AppDomain.CurrentDomain.BaseDirectory + "IniConfig/UserInfo.ini";
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            // Deleting the file first means the polling below cannot read a login left there by an
            // earlier run.
            File.Delete(_path);
            ErrorReporterHelper.WriteLoginMsg();
            var _ini = new IniHelper(_path);
            // Polls at most 100 times, 100 ms apart (about 10 s), until the login value shows up
            // in the ini file.
            for (int i = 0; i < 100 && string.IsNullOrEmpty(_ini.IniReadValue("UserInfo", "login")); i++) Thread.Sleep(100);

            // The watchdog after the crash: its NetRegister, then getUserInfo's reading.
            WatchdogInit();
            // Decrypts with the productId the watchdog's Init set, so the test passes only when
            // both sides use the same key.
            S_Login _login = JsonHelper.JsonDeserializeByObj<S_Login>(XXTeaHelper.Decrypt(_ini.IniReadValue("UserInfo", "login"), NetConfig.productId));

            Assert.Equal("13800005678", _login?.mobileName);
            Assert.Equal("tk", _login?.accessToken);
        }

        [Fact]
        public void LogZip_IsPostedAndTheAnswerComesBackAsUploadFileWithPathAndProcessId()
        {
            // The upload's sign and phone are checked with the client's keys (one product).
            CyveNo.Net.NetRegister.Init();
            // The client's keys are kept before WatchdogInit replaces NetConfig, and are used
            // below to check the sign and the phone.
            string _publicKey = NetConfig.publicKey, _phoneKey = NetConfig.phone;
            WatchdogInit();
            LoginUserModel.phone = "13800005678";
            HttpMgr.accessToken = "tk";
            string _zip = Path.Combine(Path.GetTempPath(), "PC_1.0_5678_" + Path.GetRandomFileName() + ".zip");
            File.WriteAllText(_zip, "zipped-log");

            // Port 0 lets the system pick a free port; the probe is stopped so the HttpListener
            // can take that port.
            var _probe = new TcpListener(IPAddress.Loopback, 0);
            _probe.Start();
            string _url = "http://127.0.0.1:" + ((IPEndPoint)_probe.LocalEndpoint).Port + "/uploadFile/";
            _probe.Stop();
            string _body = null, _productId = null, _phone = null;
            object[] _callBackArgs = null;
            var _done = new ManualResetEventSlim();
            EventCallBack _callBack = arg => { _callBackArgs = arg as object[]; _done.Set(); };

            using (var _listener = new HttpListener())
            {
                _listener.Prefixes.Add(_url);
                _listener.Start();
                // Serves exactly one request: it records the headers and body and answers with
                // code 0.
                Task.Run(() =>
                {
                    var _ctx = _listener.GetContext();
                    _productId = _ctx.Request.Headers["productId"];
                    _phone = _ctx.Request.Headers["phone"];
                    _body = new StreamReader(_ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] _answer = Encoding.UTF8.GetBytes("{\"code\":0,\"msg\":\"ok\"}");
                    _ctx.Response.ContentLength64 = _answer.Length;
                    _ctx.Response.OutputStream.Write(_answer, 0, _answer.Length);
                    _ctx.Response.Close();
                });

                EventMgr.AddListener(S_UploadFile._ID, _callBack);
                // The object array with the zip path and 4242 is handed back to the callback after
                // the answer.
                HttpMgr.SendPostByLog(S_UploadFile._ID, _url, _zip, new object[] { _zip, 4242 });
                Assert.True(_done.Wait(30000), "no answer to the log upload");
                EventMgr.RemoveListener(S_UploadFile._ID, _callBack);
            }
            File.Delete(_zip);

            // CallBackUploadFile reads [answer, path, process id] and counts code 0 as uploaded.
            Assert.Equal(0, Assert.IsType<S_UploadFile>(_callBackArgs[0]).code);
            Assert.Equal(_zip, _callBackArgs[1]);
            Assert.Equal(4242, _callBackArgs[2]);
            Assert.Equal("YOUR_PRODUCT_ID", _productId);
            Assert.Contains("filename=\"" + Path.GetFileName(_zip) + "\"", _body);
            Assert.Contains("zipped-log", _body);
            Assert.Equal("13800005678", XXTeaHelper.Decrypt(_phone, _phoneKey));
            // Takes the digits of the multipart field t; the sign must be the MD5 hex of t
            // followed by the client's public key.
            string _t = Regex.Match(_body, "name=\"t\"\r\n\r\n(\\d+)").Groups[1].Value;
            Assert.Contains("name=\"sign\"\r\n\r\n" + Md5Helper.Md5Hex(_t + _publicKey) + "\r\n", _body);
        }
    }
}
