/*
 * Sends one HTTP request per instance through HttpWebRequest and reports the outcome by
 * triggering, through EventMgr, the event named by the constructor's event id. Send builds the
 * parameter string with GetAllParam, configures the request, records the start time and hands off
 * to TryBeginGetResponse, which writes any POST body on a thread-pool thread and starts
 * BeginGetResponse. SendCallBack then reads the reply in GetAsyncResultMsg, converts it with
 * HttpMgr.JsonToObject and raises the event. The field m_Request is the shared state: Release
 * aborts and nulls it, and SendCallBack and TryBeginGetResponse check it for null to stop.
 * WebExceptions go through PubPoliy, which gives each instance one Polly retry run. Other failures
 * go to PubErrorExcetionHandle, which raises the same event with an error object, and the upload
 * methods build their own bodies but reuse this response path.
 */
using Newtonsoft.Json.Linq;
using Polly;
using Polly.Retry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;

namespace DrareTra.Net
{
    /// <summary>
    /// Instance state outlives a single send: the request id, the retry-policy key and the timing
    /// map stay the same when the callback path calls Send again, so a second Send on the same
    /// instance reuses the id and finds its retry already spent.
    /// </summary>
    internal class HttpAsk
    {
        /// <summary>
        /// Compared with m_Method, which both constructors upper-case, so a caller passing "get" or
        /// "post" still matches; any other method gets neither URL parameters nor a body.
        /// </summary>
        private static string Method_Get = "GET";
        private static string Method_Post = "POST";
        private string m_URL;//请求地址
        private string m_Param;//请求参数
        /// <summary>
        /// Filled by GetAllParam only on the encrypted path, with the signed string that is
        /// actually sent; GetAsyncResultMsg logs it as RequestParams, and it stays null when
        /// sendNormal is true.
        /// </summary>
        private string m_ParamEncryption;
        /// <summary>
        /// Request id: sent as the reqId header, written into the log lines and error JSON,
        /// injected as "ri" into JSON replies, and part of the m_TimeSpanDict key; it stays fixed
        /// for the instance, including across a resend.
        /// </summary>
        private string m_ResId;//接口请求Id
        /// <summary>
        /// Empty until PubPoliy builds its first policy; once it holds the Polly policy key, later
        /// WebExceptions on this instance are reported without another retry.
        /// </summary>
        private string m_RetryPolicyKey;//重试Key
        /// <summary>
        /// Set only by the dictionary constructor and null after the string constructor;
        /// RecordRequestTimesAndOther indexes into it when the URL contains getDeviceMediaUrl.
        /// </summary>
        private Dictionary<string, string> m_ParamDict;//接口的表格参数
        private string m_Method;//GET | POST
        private string m_EventId;//回调事件名
        /// <summary>
        /// When true, GetAllParam returns the plain joined parameters with no common fields,
        /// encryption or signature; it must be set before Send because the parameter string is
        /// built there.
        /// </summary>
        public bool sendNormal;
        private HttpWebRequest m_Request;//网络请求的类
        /// <summary>
        /// Start time per request, keyed by URL + "——" + request id; the map belongs to this
        /// instance, and Send writes a single key into it that RecordRequestTotalSeconds reads
        /// back.
        /// </summary>
        private Dictionary<string, DateTime> m_TimeSpanDict = new Dictionary<string, DateTime>();//url：timespan

        /// <summary>
        ///     重试策略以及重试 类
        /// </summary>
        private RetryPolicy m_RetryPolicy;

        private DateTime m_requestTime = DateTime.Now;//请求时间
        private DateTime m_responseTime = DateTime.Now;//响应时间
        private object[] m_SenderArgs;//发前传参
        /// <summary>
        /// Elapsed time in milliseconds computed by RecordRequestTotalSeconds; it starts at 0 and
        /// is what GetAsyncResultMsg writes as requestTime into the reply JSON and the error JSON.
        /// </summary>
        private long m_TotalMilliseconds;//响应时间
        /// <summary>
        /// Overwritten in GetAsyncResultMsg with the completed request's own Timeout (60000 for
        /// Send), then passed to HttpMgr and into the error JSON alongside m_StatusCode.
        /// </summary>
        public long m_RequestTimeOut = 100000;//响应时间
        /// <summary>
        /// 0 until a response is seen; afterwards the numeric HTTP status, taken from either a
        /// normal or an error response. SetErrMsg looks for 504 here only when no message text
        /// matched.
        /// </summary>
        public int m_StatusCode = 0;

        /// <summary>
        /// The request id comes from GetReqId, which may lift it from a single caller argument;
        /// pArgs are kept so NoticeSendCallBack can merge them into the event arguments.
        /// </summary>
        public HttpAsk(string pEventId, string pMethod, string pURL, string pParams, params object[] pArgs)
        {
            m_EventId = pEventId;
            m_Method = pMethod.ToUpper();
            m_URL = pURL;
            m_Param = pParams;
            m_SenderArgs = pArgs;
            m_ResId = GetReqId(pArgs);
        }

        /// <summary>
        /// Dictionary variant: the request id is always a fresh GUID with the hyphens removed, 32
        /// hex characters, regardless of pArgs.
        /// </summary>
        public HttpAsk(string pEventId, string pMethod, string pURL, Dictionary<string, string> pParamDict, params object[] pArgs)
        {
            m_EventId = pEventId;
            m_Method = pMethod.ToUpper();
            m_URL = pURL;
            m_ParamDict = pParamDict;
            m_SenderArgs = pArgs;
            m_ResId = Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// Returns as soon as the background work is started; the result or error arrives only as
        /// the event. GetAllParam runs before the URL is built because a GET carries the whole,
        /// possibly encrypted, string in the query.
        /// </summary>
        public void Send()
        {
            string urlAddr = m_URL;

            string _param = GetAllParam();

            //配置GET请求方式的参数
            if (!string.IsNullOrEmpty(_param) && Method_Get.Equals(m_Method))
            {
                urlAddr = urlAddr + "?" + _param;
            }

            // Certificate and ServicePointManager settings are process-wide and affect every
            // request in the process, not only this one, so they are applied before the request
            // object is created.
            HttpUtil.SetCertificatePolicy();

            ServicePointManager.DefaultConnectionLimit = 1024;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            m_Request = WebRequest.CreateHttp(urlAddr);

            //配置请求体
            m_Request.ContentType = "application/x-www-form-urlencoded";
            m_Request.Method = m_Method;
            // The header carries m_ResId, while GetAllParam puts its own random reqId inside the
            // encrypted parameters, so the two values differ.
            m_Request.Headers.Add("reqId", m_ResId);
            // Both timeouts are in milliseconds; Timeout is read back into m_RequestTimeOut when
            // the reply arrives and is reported with the result.
            m_Request.Timeout = 60000;
            m_Request.ReadWriteTimeout = 60000;
            m_Request.ServicePoint.Expect100Continue = false;
            // With KeepAlive off, the connection is closed after the reply, so each Send,
            // including a resend, opens a new connection.
            m_Request.KeepAlive = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;


            // Recorded before the background work starts, so the stored start time always precedes
            // the callback that could read it.
            RecordRequestTimesAndOther(_param);

            // Not awaited: TryBeginGetResponse is async void and catches its own exceptions, so
            // Send returns at once.
            TryBeginGetResponse(_param);
        }


        /// <summary>
        /// 处理获取http响应
        /// </summary>
        /// <param name="pParams"></param>
        private async void TryBeginGetResponse(string pParams)
        {
            // Task.Run keeps the blocking GetRequestStream call off the caller's thread; the
            // lambda holds all error handling because nothing awaits this method's outcome.
            await Task.Run(() =>
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                //请求写入
                if (!string.IsNullOrEmpty(pParams) && Method_Post.Equals(m_Method))
                {
                    // Encoding.Default is the system code page, and PubGetRequestStream encodes
                    // with the same encoding, so ContentLength matches the bytes it writes;
                    // ContentLength must be set before the stream is opened.
                    var _playloadData = Encoding.Default.GetBytes(pParams);
                    m_Request.ContentLength = _playloadData.Length;
                    //写数据

                    if (_playloadData.Length != 0)
                    {
                        // A WebException while writing the body gets the PubPoliy retry treatment;
                        // any other exception is reported and ends the attempt, since no response
                        // has been started.
                        try
                        {
                            PubGetRequestStream(pParams);
                        }
                        catch (Exception ex)
                        {
                            if (ex is WebException)
                            {
                                WebException webEx = ex as WebException;
                                PubPoliy("GetRequestStream", () =>
                                {
                                    PubGetRequestStream(pParams);
                                }, webEx);
                                // If the retry run failed, PubErrorExcetionHandle has already
                                // raised the error event and Release has nulled m_Request, so
                                // there is no request left to start.
                                if (m_Request == null) return;
                            }
                            else
                            {
                                PubErrorExcetionHandle("GetRequestStream", ex);
                                return;
                            }
                        }
                    }
                }
                try
                {
                    // Returns immediately; SendCallBack runs when the response or the failure
                    // arrives.
                    PubBeginGetResponse(m_Request);
                }
                catch (Exception ex)
                {
                    if (ex is WebException)
                    {
                        WebException webEx = ex as WebException;
                        // Only the begin call is retried here; a body written earlier is not
                        // written again.
                        PubPoliy("BeginGetResponse", () =>
                        {
                            PubBeginGetResponse(m_Request);
                        }, webEx);
                    }
                    else
                    {
                        PubErrorExcetionHandle("BeginGetResponse", ex);
                    }
                }

            });
        }

        /// <summary>
        /// 记录请求 时间 以及 其它信息
        /// </summary>
        /// <param name="pParams"></param>
        private void RecordRequestTimesAndOther(string pParams)
        {
            //请求时间记录
            m_requestTime = DateTime.Now;
            if (!m_TimeSpanDict.ContainsKey(m_URL + "——" + m_ResId))
            {
                m_TimeSpanDict.Add(m_URL + "——" + m_ResId, m_requestTime);
            }
            else
            {
                m_TimeSpanDict[m_URL + "——" + m_ResId] = m_requestTime;
            }

            //获取讯飞的getDeviceMediaUrl
            if (m_URL.Contains("getDeviceMediaUrl") &&
                m_ParamDict.ContainsKey("deviceCode") &&
                m_ParamDict["deviceCode"] != "")
            {
                // For URLs containing getDeviceMediaUrl with a non-empty deviceCode, the static
                // TalleViaLogModel.deviceCode2ri map is pointed at this request id, so it holds
                // the latest id per device code.
                string _deviceCode = m_ParamDict["deviceCode"];
                if (TalleViaLogModel.deviceCode2ri.ContainsKey(_deviceCode))
                {
                    TalleViaLogModel.deviceCode2ri[_deviceCode] = m_ResId;
                }
                else
                {
                    TalleViaLogModel.deviceCode2ri.Add(_deviceCode, m_ResId);
                }
            }
        }

        /// <summary>
        /// 写数据
        /// </summary>
        private void PubGetRequestStream(string pParams)
        {
            // Closing the stream finishes the body. GetRequestStream can throw WebException when
            // the connection fails, and the callers route that to PubPoliy.
            var _playloadData = Encoding.Default.GetBytes(pParams);
            Stream _stream = m_Request.GetRequestStream();
            _stream.Write(_playloadData, 0, _playloadData.Length);
            _stream.Close();
        }

        /// <summary>
        /// 获取返回值
        /// </summary>
        /// <param name="httpWebRequest"></param>
        private void PubBeginGetResponse(HttpWebRequest httpWebRequest)
        {
            // The request itself travels as AsyncState, so GetAsyncResultMsg reads the request
            // that completed, and its Timeout, back from the IAsyncResult.
            httpWebRequest.BeginGetResponse(SendCallBack, httpWebRequest);
        }

        /// <summary>
        /// Polly重试策略
        /// </summary>
        /// <param name="errorMsg">请求方法的描述</param>
        /// <param name="method">请求方法</param>
        /// <param name="isCallBackError">是否是响应异常</param>
        private void PubPoliy(string errorMsg, Action method, WebException webEx, bool isCallBackError = false)
        {
            // On the first failure for this instance a new policy is built, its key is stored, and
            // the action runs at once. If it throws, Polly runs it up to three more times, logging
            // through RetryCountMsg, and after the fourth failure the exception reaches the catch
            // below. Once the key is set, later failures skip retrying and are only reported. With
            // isCallBackError true nothing is reported here, because GetAsyncResultMsg has already
            // turned the failure into error JSON that CallBackResultHandle delivers.
            try
            {
                if (string.IsNullOrWhiteSpace(m_RetryPolicyKey))
                {
                    GetRetryObject(errorMsg);

                    // PolicyKey is Polly's generated, non-empty identifier, so storing it marks
                    // the retry budget as spent even when the first attempt succeeds.
                    m_RetryPolicyKey = m_RetryPolicy.PolicyKey;

                    m_RetryPolicy.Execute(() =>
                    {
                        // Logged before each attempt, including the first, so one retry run can
                        // log the original failure up to four times.
                        LogHelper.WriteLog(errorMsg + ":执行失败! 重试" + method.Method.Name + "，异常原因 " + (webEx.InnerException != null ? webEx.InnerException?.Message : webEx.Message), LogType.Error, "", "");
                        method();
                    });
                }
                else if (!isCallBackError)
                {
                    PubErrorExcetionHandle(errorMsg, webEx);
                }
            }
            catch (Exception ex)
            {
                if (!isCallBackError)
                {
                    PubErrorExcetionHandle(errorMsg, ex);
                }
            }

            // Runs on every path, including after a successful retry, so the original WebException
            // is always logged once more here.
            Console.WriteLine(string.Format("网络库请求发生错误异常: 来源：{0}；类型：{1}；原因：({2})", errorMsg, webEx.Status, webEx.Message));
            LogHelper.WriteLog(string.Format("网络库请求发生错误异常: 来源：{0}；类型：{1}；原因：({2})", errorMsg, webEx.Status, webEx.Message), LogType.Error, "", "");
        }

        /// <summary>
        /// 发送异常 错误处理
        /// </summary>
        /// <param name="ex"></param>
        private void PubErrorExcetionHandle(string errorMsg, Exception ex)
        {
            // Ends a request on failure: the full exception is logged, the event is raised with an
            // error object built from SetErrMsg's text, and Release then aborts and clears
            // m_Request so any pending callback is dropped.
            Console.WriteLine(errorMsg + " error: Message: (" + ex.Message + ")");
            LogHelper.WriteLog(errorMsg + " error:" + ex.ToString(), LogType.Error, "", "");
            //由于构造错误等导致请求发送失败 此时没有响应 故判断为503 表示服务器不可用
            string errMsg = SetErrMsg(ex);
            NoticeSendError(errMsg);
            Release();
        }

        /// <summary>
        /// 发送请求的回调函数
        /// </summary>
        private void SendCallBack(IAsyncResult pAsyncResult)
        {
            // A null request means Release already ran, either after an error was reported or
            // before a resend, so this late callback is ignored instead of raising a second event.
            if (m_Request == null) return;

            CallBackResultHandle(pAsyncResult);
        }

        /// <summary>
        /// 记录时间 总计
        /// </summary>
        private void RecordRequestTotalSeconds()
        {
            // Example: a start of 10:00:00.000 stored under the URL-and-id key and a current time
            // of 10:00:01.250 give 1250 milliseconds; without a stored entry, the last
            // m_requestTime is used.
            m_responseTime = DateTime.Now;
            if (m_TimeSpanDict.ContainsKey(m_URL + "——" + m_ResId))
            {
                m_requestTime = m_TimeSpanDict[m_URL + "——" + m_ResId];
            }
            TimeSpan _timeSpan = m_responseTime.Subtract(m_requestTime);
            m_TotalMilliseconds = Convert.ToInt64(_timeSpan.TotalMilliseconds);
        }

        /// <summary>
        /// 响应 异步回调 的结果处理
        /// </summary>
        /// <param name="pAsyncResult"></param>
        private void CallBackResultHandle(IAsyncResult pAsyncResult)
        {
            // m_TotalMilliseconds is passed as it stands, which is 0 unless
            // RecordRequestTotalSeconds has run.
            string _resMsg = GetAsyncResultMsg(pAsyncResult, m_TotalMilliseconds);

            // "Poliy" means GetAsyncResultMsg already released this request and called Send again.
            // The new request's callback will report, so neither an event nor Release happens
            // here; a Release would cancel the new request.
            if (_resMsg == "Poliy")
            {
                return;
            }

            object _eventObj;
            // A null result is treated as a body that could not be converted to the event's
            // object.
            _eventObj = HttpMgr.JsonToObject(m_EventId, _resMsg, m_StatusCode, m_RequestTimeOut);

            if (_eventObj == null)
            {
                Console.WriteLine("httpAsk error, json can not to object:{0}", _resMsg);
                LogHelper.WriteLog("httpAsk error, json can not to object:" + _resMsg, LogType.Error, "", "");
                NoticeSendError("服务器不稳定，请稍后重试，具体原因：json can not to object");
            }
            else
            {
                NoticeSendCallBack(_eventObj);
            }

            // Release after either outcome aborts and clears the finished request.
            Release();
        }

        /// <summary>
        /// Returns the body text with request metadata injected when it is JSON, an error JSON from
        /// ExceptionCallBack, or "Poliy" when a resend was started. The reader, stream and response
        /// are closed at the end.
        /// </summary>
        private string GetAsyncResultMsg(IAsyncResult asyncResult, long pTotalMilliseconds)
        {
            string _resText = string.Empty;
            Stream responseStream = null;
            HttpWebResponse _tempWebResponse = null;
            StreamReader _sr = null;
            HttpWebRequest _tempWebRequest = null;

            try
            {
                //配置请求体
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                _tempWebRequest = asyncResult.AsyncState as HttpWebRequest;

                if (!m_URL.Contains("peltaroZyProPCMsg"))
                    LogHelper.WriteLog(string.Format("RequestUri：{0} \r\nMethod：{1}\r\nHeaders：{2}", _tempWebRequest.RequestUri, _tempWebRequest.Method, _tempWebRequest.Headers), LogType.InterFace, "", "");

                m_RequestTimeOut = _tempWebRequest.Timeout;
                // EndGetResponse throws WebException for non-success statuses such as 404 or 500
                // as well as for network failures, so both reach the catch branch below.
                _tempWebResponse = _tempWebRequest.EndGetResponse(asyncResult) as HttpWebResponse;
                m_StatusCode = Convert.ToInt32(_tempWebResponse.StatusCode);
                responseStream = _tempWebResponse.GetResponseStream();
                _sr = new StreamReader(responseStream, Encoding.UTF8);
                _resText = _sr.ReadToEnd();

                if (JsonHelper.IsJson(_resText))
                {
                    JObject jObject = JObject.Parse(_resText);
                    // The first of code, CODE or Code that exists wins; a numeric 0 also converts
                    // to the string "0", and a field missing under all three names gives null.
                    string code = (string)jObject["code"] ?? (string)jObject["CODE"] ?? (string)jObject["Code"];

                    // Replies with code "0" are logged at HttpInfo with the body passed
                    // separately; others are logged with the body inline, except for URLs
                    // containing peltaroZyProPCMsg.
                    if (code == "0")
                    {
                        LogHelper.WriteLog("RequestUri：" + m_URL + " UUID：" + m_ResId + " \r\nRequestParams：" + m_ParamEncryption + " \r\nBody：", LogType.HttpInfo, m_URL, _resText);
                    }
                    else if (m_URL.Contains("peltaroZyProPCMsg") == false)
                    {
                        LogHelper.WriteLog("RequestUri：" + m_URL + " UUID：" + m_ResId + " \r\nRequestParams：" + m_ParamEncryption + " \r\nBody：" + _resText, LogType.InterFace, "", "");
                    }

                    // Example: the body {"code":"0"} with id ab12, 0 ms, status 200 and timeout
                    // 60000 becomes
                    // {"ri":"ab12","requestTime":0,"statusCode":200,"requestTimeOut":60000,"code":"0"},
                    // inserted right after the first opening brace.
                    int _firstKuohao = _resText.IndexOf("{");
                    _resText = _resText.Insert(_firstKuohao + 1, "\"ri\":\""
                        + m_ResId + "\",\"requestTime\":" + pTotalMilliseconds + ",\"statusCode\":" + Convert.ToInt32(_tempWebResponse.StatusCode) + ",\"requestTimeOut\":" + _tempWebRequest.Timeout + ",");
                }
            }
            catch (Exception e)
            {
                // A WebException may still carry the server's error response; its status and body
                // are read here only for logging, and the returned text becomes error JSON either
                // way.
                if (e is WebException)
                {
                    WebException webEx = e as WebException;
                    try
                    {
                        _tempWebResponse = webEx.Response as HttpWebResponse;
                        if (_tempWebResponse != null)
                        {
                            m_StatusCode = Convert.ToInt32(_tempWebResponse.StatusCode);
                            responseStream = _tempWebResponse.GetResponseStream();
                            _sr = new StreamReader(responseStream, Encoding.UTF8);
                            _resText = _sr.ReadToEnd();
                            LogHelper.WriteLog("RequestUri：" + m_URL + " UUID：" + m_ResId + " \r\nRequestParams：" + m_ParamEncryption + " \r\nBody：" + "\r\n" + _resText, LogType.InterFace, "", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("GetAsyncResultMsg 发生WebException异常获取服务器返回对象异常：" + ex.ToString(), LogType.Error, "", "");
                    }
                    // This error JSON is what the caller delivers unless the retry action below
                    // replaces it with "Poliy".
                    _resText = ExceptionCallBack(e, pTotalMilliseconds);

                    // The callback-time retry resends the whole request: the action marks the
                    // result "Poliy", releases the old request and calls Send, which returns at
                    // once. So the first WebException of an instance leads to one resend, and
                    // later ones are delivered as error JSON; isCallBackError keeps PubPoliy from
                    // also raising an error event.
                    PubPoliy("GetAsyncResultMsg", () =>
                    {
                        _resText = "Poliy";
                        Release();
                        Send();
                    }, webEx, true);
                }
                else
                {
                    _resText = ExceptionCallBack(e, pTotalMilliseconds);
                }
            }

            //关闭 数据流
            if (_sr != null) _sr.Close();
            //关闭 数据流
            if (responseStream != null) responseStream.Close();
            //关闭 响应 对象
            if (_tempWebResponse != null) _tempWebResponse.Close();
            //关闭 响应 对象
            if (_tempWebResponse != null) _tempWebResponse.Dispose();

            return _resText;
        }

        /// <summary>
        /// Example: a timeout with id ab12 and status 0 serializes code -1, ri ab12, msg
        /// "网络不稳定，请稍后重试，具体原因：The operation has timed out", statusCode 0, and the current timeout
        /// and elapsed time.
        /// </summary>
        private string ExceptionCallBack(Exception ex, long pTotalMilliseconds)
        {
            string errMsg = SetErrMsg(ex);
            return JsonHelper.JsonSerializerByObj(new ResponseModel { code = -1, ri = m_ResId, msg = errMsg, statusCode = m_StatusCode, requestTimeOut = m_RequestTimeOut, requestTime = pTotalMilliseconds }, false);
        }

        /// <summary>
        /// 获得重试对象
        /// </summary>
        /// <param name="errorMsg"></param>
        private RetryPolicy GetRetryObject(string errorMsg)
        {
            //此处实现多种异常重试 重试3次请求
            m_RetryPolicy = Policy
                .Handle<Exception>()
                .Or<WebException>()
                .Or<InvalidOperationException>()
                .Or<ProtocolViolationException>()
                .Retry(3, (e, count) => RetryCountMsg(e, count, errorMsg));
            // Handle<Exception> makes every exception retryable; Retry(3) allows three retries
            // after the first failure and calls RetryCountMsg with counts 1, 2 and 3 before each
            // one.
            Console.WriteLine("retryTwoTimesPolicy.PolicyKey：" + m_RetryPolicy.PolicyKey);
            // The policy is also stored in m_RetryPolicy, which is what PubPoliy executes.
            return m_RetryPolicy;
        }

        /// <summary>
        /// 重试  消息
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="retryCount"></param>
        private void RetryCountMsg(Exception ex, int retryCount, string errorMsg)
        {
            // Called by Polly before each retry; retryCount starts at 1.
            Console.WriteLine("执行失败! 重试次数 {0}", retryCount);
            Console.WriteLine("异常来自 {0}", ex.GetType().Name);
            Console.WriteLine("异常原因 {0}", ex.InnerException != null ? ex.InnerException?.Message : ex.Message);
            LogHelper.WriteLog(string.Format("{0}:执行失败! 重试次数 {1}，异常原因 {2}", errorMsg, retryCount, ex.InnerException != null ? ex.InnerException?.Message : ex.Message), LogType.Error, "", "");
        }

        /// <summary>
        /// 参数回调
        /// </summary>
        /// <param name="pObj"></param>
        private void NoticeSendCallBack(object pObj)
        {
            // NetDispose.ToEventCallBackParam combines the constructor's extra arguments with the
            // result object.
            object[] _args = NetDispose.ToEventCallBackParam(m_SenderArgs, pObj);
            // A single argument is passed on unwrapped; otherwise listeners receive the whole
            // array.
            EventMgr.TriggerEvent(m_EventId, _args.Length == 1 ? _args[0] : _args);
        }

        /// <summary>
        /// 参数回调 网络错误 
        /// </summary>
        /// <param name="pMsg"></param>
        private void NoticeSendError(string pMsg)
        {
            // The error object is built for the type that the event id maps to, so listeners get
            // the same event with the message, status and timeout filled in rather than a separate
            // error event.
            object _eventObj = HttpMgr.CreateNetErrorObj(HttpMgr.GetEventObjectType(m_EventId), pMsg, m_StatusCode, m_RequestTimeOut);
            NoticeSendCallBack(_eventObj);
        }

        /// <summary>
        /// 格式化所有请求字符串
        /// </summary>
        /// <returns></returns>
        public string GetAllParam()
        {
            // Example: m_Param "a=1" and a dictionary formatted as "b=2" join to "a=1&b=2", and if
            // either is empty the other is used alone. Unless sendNormal is set, the common fields
            // are appended, the whole string is XXTEA-encrypted with NetConfig.appsecret, and the
            // result goes out as signature, params, appId, version and clientType. Each call takes
            // a new timestamp and a new random reqId, so a resend produces different params and a
            // different signature.
            string _paramOrigin = m_Param;  //原始字符串
            string _paramDictToStr = NetDispose.ParamDictToStr(m_ParamDict);   //字典格式化
            string _contentStr = string.Empty;  //最后请求的字符串

            if (string.IsNullOrEmpty(_paramOrigin))
            {
                _contentStr = _paramDictToStr;
            }
            else if (string.IsNullOrEmpty(_paramDictToStr))
            {
                _contentStr = _paramOrigin;
            }
            else
            {
                _contentStr = _paramOrigin + "&" + _paramDictToStr;
            }

            if (sendNormal == true)
            {
                return _contentStr;
            }

            // The separator is added only when there are caller parameters, so a call without any
            // starts directly with appVersion.
            if (!string.IsNullOrEmpty(_contentStr))
            {
                //除拼接加密数据外，必须还包含一组参数
                _contentStr += "&";
            }

            _contentStr = _contentStr + "appVersion=" + NetConfig.appVersion;
            _contentStr = _contentStr + "&osVersion=0";
            _contentStr = _contentStr + "&mobileBrand=0";
            _contentStr = _contentStr + "&mobileModel=0";
            _contentStr = _contentStr + "&timestamp=" + DateTimeHelper.GetTimeStamp().ToString();
            // A new Random is created per call; this reqId is unrelated to m_ResId.
            _contentStr = _contentStr + "&reqId=" + new Random().Next().ToString();
            _contentStr = _contentStr + "&roleId=" + NetConfig.roleId;
            _contentStr = _contentStr + "&appId=" + NetConfig.appId;
            _contentStr = _contentStr + "&version=" + NetConfig.apiVersion;
            _contentStr = _contentStr + "&clientType=" + NetConfig.clientType;

            if (!string.IsNullOrEmpty(HttpMgr.accessToken))
            {
                _contentStr = _contentStr + "&accessToken=" + HttpMgr.accessToken;
            }

            //加密请求参数
            string _requestXXTeaStr = XXTeaHelper.Encrypt(_contentStr, NetConfig.appsecret);

            //headers中signature，数字签名，使用HMAC_SHA256算法生成
            string _requestSignature = HmacSHAHelper.HmacSHA256ToString(_requestXXTeaStr + NetConfig.appId + NetConfig.apiVersion + "3", NetConfig.appsecret);
            //拼接单独headers中signature数据 +参数中params、sysVersion、
            string _requestKeyStr = "signature=" + _requestSignature;
            // The signature set above is an HMAC-SHA256 keyed with appsecret over the encrypted
            // params followed by appId, apiVersion and a literal suffix; changing any of these or
            // their order changes the signature.
            _requestKeyStr += "&params=" + _requestXXTeaStr;
            _requestKeyStr += "&appId=" + NetConfig.appId;
            _requestKeyStr += "&version=" + NetConfig.apiVersion;
            _requestKeyStr += "&clientType=" + NetConfig.clientType;

            // Stored for logging only; the same string is returned.
            m_ParamEncryption = _requestKeyStr;

            return _requestKeyStr;
        }

        /// <summary>
        /// Example: a dictionary {a:1, b:2} gives "&amp;a=1&amp;b=2", with a leading separator; a
        /// null or empty dictionary gives an empty string.
        /// </summary>
        private string ParamDictToStr()
        {
            string _contentStr = "";
            if (m_ParamDict != null && m_ParamDict.Count > 0)
            {
                //拼凑Get或Post的请求参数
                _contentStr = "";
                foreach (var item in m_ParamDict)
                {
                    _contentStr = _contentStr + "&" + item.Key + "=" + item.Value;
                }
            }
            return _contentStr;
        }

        /// <summary>
        /// Abort makes a pending BeginGetResponse complete with a cancellation error, and nulling
        /// m_Request makes SendCallBack drop that callback; calling this again with m_Request
        /// already null does nothing.
        /// </summary>
        private void Release()
        {
            if (m_Request != null)
            {
                m_Request.Abort();
            }
            m_Request = null;
        }

        /// <summary>
        /// 异步上传文件到[转化内容，原文，笔记，录音]的远程服务器
        /// </summary>
        /// <param name="url">上传文件路径</param>
        /// <param name="fileName">文件绝对路径</param>
        public async void UploadLog(string url, string fileName)
        {
            // Builds a multipart/form-data body in memory: the file part, then sign, then t, then
            // the closing boundary, and POSTs it with a 300000 ms timeout. The response goes
            // through SendCallBack like Send, so the result is raised under this instance's event
            // id. Failures before the response is started are reported by the outer catch.
            await Task.Run(() =>
            {
                try
                {
                    HttpUtil.SetCertificatePolicy();
                    ServicePointManager.DefaultConnectionLimit = 1024;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    //post的url
                    m_Request = (HttpWebRequest)WebRequest.Create(url);

                    //设置超时时间
                    m_Request.Timeout = 300000;
                    m_Request.ReadWriteTimeout = 300000;
                    m_Request.ServicePoint.Expect100Continue = false;

                    //定义request并设置request的路径
                    m_Request.Method = "POST";

                    //平台、手机号、应用版本
                    m_Request.Headers.Add("productId", NetConfig.productId);
                    m_Request.Headers.Add("osType", NetConfig.osType);
                    // The phone header is XXTEA-encrypted with NetConfig.phone as the key.
                    m_Request.Headers.Add("phone", XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.phone));
                    m_Request.Headers.Add("version", NetConfig.appVersion);
                    //HttpWebRequest对象内用户的headers里面的时间限制 7分半 --->>>
                    CallPrivateMethod(m_Request, "SetSpecialHeaders", "date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    //非客户端修改，防止服务端出现异常
                    Stream bodyStream = new MemoryStream();

                    //分割线 用于区分普通参数和文件参数，防止文件内容与参数混淆误判
                    var boundary = "----" + DateTime.Now.Ticks.ToString("x"); // 分隔符

                    // The boundary is "----" plus the current tick count in hex, so it changes per
                    // upload; each part header starts with CRLF to end the previous part's
                    // content.
                    string headerTemplate = "\r\n--" + boundary + "\r\n"
                          + "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n"
                          + "Content-Type: application/octet-stream\r\n\r\n";

                    // 写入文件
                    using (var fileStream = FileToStream(fileName))
                    {
                        string header = string.Format(headerTemplate, "file", Path.GetFileName(fileName));

                        // The body is still empty at this point, so the leading CRLF is cut and
                        // the body begins directly with "--" plus the boundary.
                        byte[] headerbytes = Encoding.UTF8.GetBytes(bodyStream.Length == 0 ? header.Substring(2, header.Length - 2) : header);
                        bodyStream.Write(headerbytes, 0, headerbytes.Length);

                        // Copies the already-buffered file in 1 KB chunks; FileToStream has read
                        // the whole file into memory.
                        var bytes = new byte[1024];
                        int bytesRead = 0;
                        while ((bytesRead = fileStream.Read(bytes, 0, bytes.Length)) != 0)
                        {
                            bodyStream.Write(bytes, 0, bytesRead);
                        }
                    }

                    string enter = "\r\n";//加密串加入表单赋值回车
                    string timestamp = DateTimeHelper.GetTimeStamp().ToString();
                    // sign is the MD5 hex digest of the timestamp followed by NetConfig.publicKey,
                    // and t carries the same timestamp, so the two fields are built from one
                    // value.
                    string signature = Md5Helper.Md5Hex(timestamp + NetConfig.publicKey);
                    string tParam = enter + "--" + boundary + enter + "Content-Disposition: form-data; name=\"t\"" + enter + enter + timestamp;
                    string signParam = enter + "--" + boundary + enter + "Content-Disposition: form-data; name=\"sign\"" + enter + enter + signature;
                    //文件类型参数之后，需转换为byte[]类型,最后一个参数用于文件末尾的分隔符
                    var tParambytes = Encoding.UTF8.GetBytes(tParam);
                    var signParambytes = Encoding.UTF8.GetBytes(signParam);
                    //字典参数和加密签名参数写入
                    bodyStream.Write(signParambytes, 0, signParambytes.Length);
                    // sign is written before t; each begins with CRLF, which ends the file content
                    // or the previous field.
                    bodyStream.Write(tParambytes, 0, tParambytes.Length);
                    // 写入最后的结束边界
                    byte[] endBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                    // The closing delimiter is the boundary followed by "--".
                    bodyStream.Write(endBytes, 0, endBytes.Length);
                    //获取长度之后copy到用于pos的数据流
                    m_Request.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
                    // ContentLength must be known before GetRequestStream and equals the buffered
                    // body length.
                    m_Request.ContentLength = bodyStream != null ? bodyStream.Length : 0;
                    m_Request.Accept = "*/*";
                    m_Request.KeepAlive = true;
                    m_Request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/31.0.1650.57 Safari/537.36";
                    // 写入请求
                    if (bodyStream != null)
                    {
                        // The MemoryStream is rewound after writing; without this, Read returns 0
                        // and no body is sent.
                        bodyStream.Position = 0;
                        Stream tempStream = m_Request.GetRequestStream();
                        byte[] tempBuffer = new byte[1024];
                        int bytesRead = 0;
                        while ((bytesRead = bodyStream.Read(tempBuffer, 0, tempBuffer.Length)) != 0)
                        {
                            tempStream.Write(tempBuffer, 0, bytesRead);
                        }

                        // 关闭临时流
                        bodyStream.Close();
                    }

                    try
                    {
                        // Same retry path as Send: a WebException from the begin call gets one
                        // PubPoliy retry run.
                        PubBeginGetResponse(m_Request);
                    }
                    catch (WebException webEx)
                    {
                        PubPoliy("BeginGetResponse", () =>
                        {
                            PubBeginGetResponse(m_Request);
                        }, webEx);
                    }
                    catch (Exception ex)
                    {
                        PubErrorExcetionHandle("BeginGetResponse", ex);
                    }
                }
                catch (Exception ex)
                {
                    // Covers file-read failures such as a missing file as well as request setup
                    // errors; the event is raised with the error text.
                    PubErrorExcetionHandle("UploadLog", ex);
                }
            });
        }

        /// <summary>
        /// 异步上传文件到OBS远程服务器
        /// </summary>
        /// <param name="url"></param>
        /// <param name="fileName">文件绝对路径，去掉协议</param>
        /// <param name="Authorization"></param>
        /// <param name="Content_Type"></param>
        /// <param name="Date"></param>
        public async void UploadMediaFile(string url, string fileName, string Authorization, string Content_Type, string Date)
        {
            // PUTs the raw file bytes with the caller-supplied Authorization, Date and
            // Content-Type values, placing Date and Content-Type through SetSpecialHeaders. The
            // body is buffered in memory before sending, and the reply goes through SendCallBack
            // under this instance's event id.
            await Task.Run(() =>
            {
                try
                {
                    HttpUtil.SetCertificatePolicy();

                    ServicePointManager.DefaultConnectionLimit = 1024;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    m_Request = (HttpWebRequest)WebRequest.Create(url);

                    //设置超时时间
                    m_Request.Timeout = 120000;
                    m_Request.ReadWriteTimeout = 120000;
                    m_Request.ServicePoint.Expect100Continue = false;

                    //定义request并设置request的路径
                    m_Request.Method = "PUT";

                    m_Request.Headers.Add("Authorization", Authorization);
                    m_Request.CookieContainer = new CookieContainer();
                    m_Request.UseDefaultCredentials = true;
                    m_Request.Credentials = CredentialCache.DefaultCredentials;

                    //HttpWebRequest对象内用户的headers里面的时间限制 7分半 --->>>
                    CallPrivateMethod(m_Request, "SetSpecialHeaders", "Date", Date);
                    CallPrivateMethod(m_Request, "SetSpecialHeaders", "Content-Type", Content_Type);

                    Stream bodyStream = new MemoryStream();

                    // 写入文件
                    using (var fileStream = FileToStream(fileName))
                    {
                        var bytes = new byte[1024];
                        int bytesRead = 0;
                        while ((bytesRead = fileStream.Read(bytes, 0, bytes.Length)) != 0)
                        {
                            bodyStream.Write(bytes, 0, bytesRead);
                        }
                    }
                    //获取长度之后copy到用于pos的数据流
                    m_Request.ContentLength = bodyStream != null ? bodyStream.Length : 0;
                    m_Request.Accept = "*/*";
                    m_Request.KeepAlive = true;
                    m_Request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/31.0.1650.57 Safari/537.36";
                    m_Request.Headers.Add("Accept-Encoding", "gzip, deflate, br");
                    //语言
                    CultureInfo provider = new CultureInfo("en-US");
                    DateTime parsedDate;
                    DateTime.TryParseExact(Date, "r", provider, DateTimeStyles.None, out parsedDate);
                    m_Request.ContentType = "application/octet-stream";
                    // 写入请求
                    if (bodyStream != null)
                    {
                        bodyStream.Position = 0;
                        Stream tempStream = m_Request.GetRequestStream();
                        byte[] tempBuffer = new byte[1024];
                        int bytesRead = 0;
                        while ((bytesRead = bodyStream.Read(tempBuffer, 0, tempBuffer.Length)) != 0)
                        {
                            tempStream.Write(tempBuffer, 0, bytesRead);
                        }

                        // 关闭临时流
                        bodyStream.Close();
                    }

                    try
                    {
                        PubBeginGetResponse(m_Request);
                    }
                    catch (WebException webEx)
                    {
                        PubPoliy("BeginGetResponse", () =>
                        {
                            PubBeginGetResponse(m_Request);
                        }, webEx);
                    }
                    catch (Exception ex)
                    {
                        PubErrorExcetionHandle("BeginGetResponse", ex);
                    }
                }
                catch (Exception ex)
                {
                    PubErrorExcetionHandle("UploadFile", ex);
                }
            });
        }

        /// <summary>
        /// FileStream转Stream流
        /// </summary>
        /// <param name="fileName">文件绝对路径</param>
        /// <returns></returns>
        public Stream FileToStream(string fileName)
        {
            // Reads the whole file into a byte array and returns a MemoryStream over it at
            // position 0, so the file handle is closed before the upload; a 3 MB file means a 3 MB
            // buffer. FileShare.Read lets other readers open the file meanwhile, and a missing
            // file throws FileNotFoundException to the caller.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            //根据文件的bt数流获取文件流
            byte[] bytes = new byte[fileStream.Length];
            //读取文件流
            fileStream.Read(bytes, 0, bytes.Length);
            fileStream.Close();
            return new MemoryStream(bytes);
        }

        /// <summary>
        /// 调用HttpWebRequest类的非公共方法
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="name"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static void CallPrivateMethod(object instance, string name, params object[] param)
        {
            // Looks up a non-public instance method by name on the runtime type and invokes it. If
            // no such method exists, GetMethod returns null and the call throws
            // NullReferenceException; an overloaded name throws AmbiguousMatchException. The
            // upload methods use it with SetSpecialHeaders for headers such as Date that
            // Headers.Add refuses on HttpWebRequest.
            BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic;
            instance.GetType().GetMethod(name, Flags).Invoke(instance, param);
        }

        /// <summary>
        /// 检测网络再次处理异常
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string SetErrMsg(Exception ex)
        {
            // The inner exception's message is used unless it is blank. The checks run in order
            // and the first match wins, and m_StatusCode 504 counts only when no text matched.
            // Example: "The remote name could not be resolved: 'host'" gets the
            // check-network-or-DDNS prefix, and "The operation has timed out" gets the
            // unstable-network prefix.
            string middleErrMsg = string.IsNullOrWhiteSpace(ex.InnerException?.Message) ? ex.Message : ex.InnerException?.Message;
            string outerErrMsg = middleErrMsg;

            if (outerErrMsg.Contains("未能解析此远程名称") || outerErrMsg.Contains("The remote name could not be resolved"))
            {
                outerErrMsg = string.Format("请检查网络或者DDNS，具体原因：{0}", middleErrMsg);
            }
            else if (outerErrMsg.Contains("远程服务器返回错误") || outerErrMsg.Contains("错误的网关"))
            {
                outerErrMsg = string.Format("服务器不稳定，请稍后重试，具体原因：{0}", middleErrMsg);
            }
            else if (outerErrMsg.Contains("SSL/TLS"))
            {
                outerErrMsg = string.Format("网络不稳定，请稍后重试，具体原因：{0}", middleErrMsg);
            }
            else if (outerErrMsg.Contains("timed out") || outerErrMsg.Contains("操作超时"))
            {
                outerErrMsg = string.Format("网络不稳定，请稍后重试，具体原因：{0}", middleErrMsg);
            }
            else if (outerErrMsg.Contains("127.0.0.1") || outerErrMsg.Contains("目标计算机积极拒绝"))
            {
                outerErrMsg = string.Format("代理服务器没有响应，具体原因：{0}", middleErrMsg);
            }
            else if (m_StatusCode == 504)
            {
                outerErrMsg = string.Format("服务器不稳定，请稍后重试，具体原因：{0}", middleErrMsg);
            }
            else
            {
                //其他情况 中文提示
                outerErrMsg = string.Format("网络错误，请稍后重试，具体原因：{0}", middleErrMsg);
            }

            return outerErrMsg;
        }

        /// <summary>
        /// 与讯飞智能音铎fast跳转
        /// </summary>

        [Obsolete("作废，已通过接口返回地址访问")]
        public async void SendSmartSpeaker()
        {
            // Marked obsolete. Sends the dictionary parameters unencrypted with an appId header
            // from NetConfig.smartSpeakerAppId and records the start time under the plain URL
            // rather than URL plus id. On a request-stream failure it reports at once instead of
            // retrying; the response path is the same as Send.
            await Task.Run(() =>
            {
                try
                {
                    string _urlAddr = m_URL;

                    string _param = NetDispose.ParamDictToStr(m_ParamDict);

                    //配置GET请求方式的参数
                    if (!string.IsNullOrEmpty(_param) && Method_Get.Equals(m_Method))
                    {
                        _urlAddr = _urlAddr + "?" + _param;
                    }

                    HttpUtil.SetCertificatePolicy();

                    ServicePointManager.DefaultConnectionLimit = 1024;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    m_Request = WebRequest.CreateHttp(_urlAddr);

                    //设置超时时间
                    m_Request.Timeout = 60000;
                    m_Request.ReadWriteTimeout = 60000;
                    m_Request.ServicePoint.Expect100Continue = false;

                    //配置请求体
                    m_Request.ContentType = "application/x-www-form-urlencoded";
                    m_Request.Accept = "*/*";
                    m_Request.Method = m_Method;

                    //讯飞智能声源内部添加必须的参数
                    m_Request.Headers.Add("appId", NetConfig.smartSpeakerAppId);

                    //请求时间记录
                    m_requestTime = DateTime.Now;
                    if (!m_TimeSpanDict.ContainsKey(m_URL))
                    {
                        m_TimeSpanDict.Add(m_URL, m_requestTime);
                    }
                    else
                    {
                        m_TimeSpanDict[m_URL] = m_requestTime;
                    }

                    //请求写入
                    if (!string.IsNullOrEmpty(_param) && Method_Post.Equals(m_Method))
                    {
                        var _playloadData = Encoding.UTF8.GetBytes(_param);
                        m_Request.ContentLength = _playloadData.Length;
                        //写数据

                        if (_playloadData.Length != 0)
                        {
                            try
                            {
                                PubGetRequestStream(_param);
                            }
                            catch (Exception ex)
                            {
                                PubErrorExcetionHandle("GetRequestStream", ex);
                                return;
                            }
                        }
                    }


                    try
                    {
                        PubBeginGetResponse(m_Request);
                    }
                    catch (WebException webEx)
                    {
                        PubPoliy("BeginGetResponse", () =>
                        {
                            PubBeginGetResponse(m_Request);
                        }, webEx);
                    }
                    catch (Exception ex)
                    {
                        PubErrorExcetionHandle("BeginGetResponse", ex);
                    }
                }
                catch (Exception ex)
                {
                    PubErrorExcetionHandle("SendSmartSpeaker", ex);
                }
            });

        }
        /// <summary>
        /// The default is a new hyphen-free GUID. A single argument whose text contains "et" must
        /// parse as a one-element JSON array whose element has a non-empty "et" value that itself
        /// parses as a JSON object with reqId. Example: [{"et":"{\"reqId\":\"r1\"}"}] yields r1,
        /// while [{"set":1}] passes the text test, has no et key and keeps the GUID.
        /// </summary>
        private string GetReqId(params object[] pArgs)
        {
            string _resId = Guid.NewGuid().ToString().Replace("-", "");
            if (pArgs.Length == 1 && pArgs[0].ToString().Contains("et"))
            {
                try
                {
                    JArray oJsonArray = JArray.Parse(pArgs[0].ToString());
                    if (oJsonArray != null)
                    {
                        if (oJsonArray.Count == 1)
                        {
                            Dictionary<string, object> oDictionary = JsonHelper.JObject2Dictionary(oJsonArray.ElementAt(0));
                            if (oDictionary != null && oDictionary.ContainsKey("et") && !string.IsNullOrEmpty(oDictionary["et"].ToString()))
                            {
                                JObject oEtObject = JObject.Parse(oDictionary["et"].ToString());
                                if (oEtObject.ContainsKey("reqId") && oEtObject["reqId"] != null)
                                {
                                    _resId = oEtObject["reqId"].ToString();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any parse failure is only printed, and the GUID stays as the request id.
                    Console.WriteLine("GetReqId 发生异常：" + ex.Message);
                }
            }
            return _resId;
        }
    }
}
