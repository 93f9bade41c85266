/*
 * Handles HTTP calls: each Send method builds an HttpAsk for an event id, a method and a URL, then
 * starts it. Replies are turned back into objects through JsonToObject. Event ids map to response
 * types in a static dictionary filled by BindDataType. Ids without a binding use the base type,
 * which is ResponseModel unless SetBaseType changes it. CreateNetErrorObj builds a code -1 object
 * for network failures, and GetImageFromResponse is a separate blocking download that does not use
 * HttpAsk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using DrareTra.Helpers;
using Newtonsoft.Json;

namespace DrareTra.Net
{
    /// <summary>
    /// 网络请求入口：发送请求(HttpAsk)，把返回的json转成事件id绑定的类型，经EventMgr回调
    /// </summary>
    public class HttpMgr
    {
        /// <summary>
        /// 登录后的令牌，每个请求都会带上
        /// </summary>
        public static string accessToken;

        /// <summary>
        /// Maps each event id to its response type; GetEventObjectType reads it for every reply.
        /// </summary>
        private static Dictionary<string, Type> m_DataTypeDict = new Dictionary<string, Type>();
        private static Type m_BaseType = typeof(ResponseModel);

        /// <summary>
        /// 未绑定的事件id使用的返回类型
        /// </summary>
        public static void SetBaseType(Type pType)
        {
            m_BaseType = pType;
        }

        /// <summary>
        /// 绑定事件id与返回数据类型
        /// </summary>
        public static void BindDataType(string pEventId, Type pType)
        {
            // Uses indexer assignment, so binding an id again replaces the old type instead of
            // throwing.
            m_DataTypeDict[pEventId] = pType;
        }

        public static Type GetEventObjectType(string pEventId)
        {
            Type _type;
            // Unbound ids fall back to m_BaseType, so a reply is always deserialised to some type.
            return m_DataTypeDict.TryGetValue(pEventId, out _type) ? _type : m_BaseType;
        }

        public static void SendGet(string pEventId, string pURL, Dictionary<string, string> pParamDict = null, params object[] pArgs)
        {
            new HttpAsk(pEventId, "GET", pURL, pParamDict, pArgs).Send();
        }

        public static void SendPost(string pEventId, string pURL, Dictionary<string, string> pParamDict = null, params object[] pArgs)
        {
            new HttpAsk(pEventId, "POST", pURL, pParamDict, pArgs).Send();
        }

        /// <summary>
        /// This overload takes the parameters as one prepared string, such as the JSON array from
        /// TalleViaLogHelper, rather than as a dictionary.
        /// </summary>
        public static void SendPost(string pEventId, string pURL, string pParams, params object[] pArgs)
        {
            new HttpAsk(pEventId, "POST", pURL, pParams, pArgs).Send();
        }

        /// <summary>
        /// 上传日志文件
        /// </summary>
        public static void SendPostByLog(string pEventId, string pURL, string pFileName, params object[] pArgs)
        {
            // The cast picks the HttpAsk constructor that takes a string, since a bare null would
            // fit the dictionary one too.
            new HttpAsk(pEventId, "POST", pURL, (string)null, pArgs).UploadLog(pURL, pFileName);
        }

        /// <summary>
        /// 上传媒体文件(PUT)
        /// </summary>
        public static void SendPutByMediaFile(string pEventId, string pURL, string pFileName, string pAuthorization, string pContentType, string pDate)
        {
            // Uses the same cast; here no extra arguments are passed along.
            new HttpAsk(pEventId, "PUT", pURL, (string)null).UploadMediaFile(pURL, pFileName, pAuthorization, pContentType, pDate);
        }

        public static void SendPostSmartSpeaker(string pEventId, string pURL, Dictionary<string, string> pParamDict)
        {
            new HttpAsk(pEventId, "POST", pURL, pParamDict).SendSmartSpeaker();
        }

        /// <summary>
        /// 返回的json转为事件id绑定的类型，不是json时返回null
        /// </summary>
        public static object JsonToObject(string pEventId, string pJson, int pStatusCode, long pRequestTimeOut)
        {
            // A non-JSON body gives null before any deserialisation is tried.
            if (!JsonHelper.IsJson(pJson))
            {
                return null;
            }
            try
            {
                object _obj = JsonConvert.DeserializeObject(pJson, GetEventObjectType(pEventId));
                //返回对象填好后调用基类的Init(如解密字段)
                if (m_BaseType.IsInstanceOfType(_obj))
                {
                    // Init is looked up on the base type and invoked on the reply through
                    // reflection; if there is no public parameterless Init, GetMethod returns null
                    // and the call is skipped.
                    m_BaseType.GetMethod("Init", Type.EmptyTypes)?.Invoke(_obj, null);
                }
                return _obj;
            }
            catch (Exception ex)
            {
                // Parse errors are logged with the event id and give null, the same as a non-JSON
                // body.
                LogHelper.WriteLog("JsonToObject " + pEventId + "：" + ex.Message, LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// 网络错误时构造返回对象(code=-1)
        /// </summary>
        public static object CreateNetErrorObj(Type pType, string pMsg, int pStatusCode, long pRequestTimeOut)
        {
            // Goes through JSON so that any target type receives code, msg, statusCode and
            // requestTimeOut by matching property names; a network timeout, for example, becomes
            // an object of the bound type with code -1.
            string _json = JsonHelper.JsonSerializerByObj(new ResponseModel { code = -1, msg = pMsg, statusCode = pStatusCode, requestTimeOut = pRequestTimeOut });
            return JsonConvert.DeserializeObject(_json, pType);
        }

        /// <summary>
        /// 同步下载图片
        /// </summary>
        public static byte[] GetImageFromResponse(string pURL, Dictionary<string, string> pHeaders = null)
        {
            // Sets the process-wide certificate callback before the request is made.
            HttpUtil.SetCertificatePolicy();
            HttpWebRequest _request = WebRequest.CreateHttp(pURL);
            _request.Method = "GET";
            // The request has a 60 s timeout and blocks the caller; exceptions such as timeouts
            // propagate out of the method.
            _request.Timeout = 60000;
            if (pHeaders != null)
            {
                foreach (var item in pHeaders)
                {
                    _request.Headers.Add(item.Key, item.Value);
                }
            }
            using (WebResponse _response = _request.GetResponse())
            using (Stream _stream = _response.GetResponseStream())
            using (MemoryStream _ms = new MemoryStream())
            {
                _stream.CopyTo(_ms);
                // The whole body is buffered in memory and returned as one array.
                return _ms.ToArray();
            }
        }
    }
}
