/*
 * Bridges a CefSharp-hosted web page and the app in both directions. The page calls jsBridge with
 * a JSON message whose operation field selects a handler that logs, opens a download URL, raises
 * an app event or parses map data. The page also hands over JavaScript callbacks through the
 * EventArgs-suffixed methods, and the constructor subscribes to app events whose handlers push
 * strings back through those stored callbacks. A callback slot is replaced only once its current
 * callback can no longer execute, and each push logs instead of calling when its callback is
 * missing or dead.
 */
using System;
using System.Diagnostics;
using System.Text;
using CefSharp;
using Newtonsoft.Json.Linq;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.ViewModels.Map;

namespace CyveNo.VM
{
    public class ScriptCallbackManager
    {
        /// <summary>
        /// Created on the first GetInstance call; the constructor is also public, and each
        /// construction adds its own set of event listeners.
        /// </summary>
        private static ScriptCallbackManager m_Instance;

        /// <summary>
        /// Callbacks supplied by the page, one per kind of push; each stays null until the page
        /// registers it.
        /// </summary>
        private IJavascriptCallback m_setPageStyleCallBack;
        private IJavascriptCallback m_mapListDataCallBack;
        private IJavascriptCallback m_singleMapDataCallBack;
        private IJavascriptCallback m_setLocationStateCallBack;
        private IJavascriptCallback m_setLocationCallBack;

        /// <summary>
        /// 网页是否已注册设置云图片的回调
        /// </summary>
        public bool m_IsLoadSetCloudImagesEvent;

        public static ScriptCallbackManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new ScriptCallbackManager();
            }
            return m_Instance;
        }

        public ScriptCallbackManager()
        {
            // Each listener forwards the event payload, turned into a string with ToString, to the
            // matching web callback.
            EventMgr.AddListener(EventId.NotifyWebWiewSetStyle, new EventCallBack(gotoSetPageStyle));
            EventMgr.AddListener(EventId.NotifyWebWiewSetModifyPoint, new EventCallBack(CallBackModifyPoint));
            EventMgr.AddListener(EventId.NotifyWebWiewSetMapListData, new EventCallBack(gotoSetMapData));
            EventMgr.AddListener(EventId.NotifyWebWiewSetSingleMapData, new EventCallBack(gotoSetSingleMapData));
            EventMgr.AddListener(EventId.NotifyWebWiewSetLocation, new EventCallBack(gotoSetLocation));
        }

        /// <summary>
        /// 网页调用C#的统一入口
        /// </summary>
        public string jsBridge(string msg)
        {
            Console.WriteLine("MoreAppWeb Params：" + msg);
            LogHelper.WriteLog("MoreAppWeb Params：" + msg, LogType.Info, "", "");
            // Default reply: an unknown operation also gets this success code, and the handlers'
            // return strings are never sent back to the page.
            string result = "{\"code\":0,\"msg\":\"成功\"}";
            if (!JsonHelper.IsJson(msg))
            {
                // Non-JSON input is rejected with code -1 and no handler runs.
                result = "{\"code\":-1,\"msg\":\"Not a json string\"}";
            }
            else
            {
                JObject json = JObject.Parse(msg);
                // A missing field makes the JObject indexer return null, so ToString throws
                // NullReferenceException out of jsBridge.
                string operation = json["operation"].ToString();
                if (string.Equals("gotoDownload", operation))
                {
                    string appType = json["appType"].ToString();
                    string url = json["url"].ToString();
                    gotoDownload(appType, url);
                }
                else if (string.Equals("gotoAiCenter", operation))
                {
                    string appType = json["appType"].ToString();
                    string aiType = json["aiType"].ToString();
                    gotoAiCenter(appType, aiType);
                }
                else if (string.Equals("gotoLoginWeb", operation))
                {
                    string appType = json["appType"].ToString();
                    string webType = json["webType"].ToString();
                    gotoLoginWeb(appType, webType);
                }
                else if (string.Equals("gotoWriteLog", operation))
                {
                    string appType = json["appType"].ToString();
                    string webType = json["webType"].ToString();
                    string logMsg = json["msg"].ToString();
                    gotoWriteLog(appType, webType, logMsg);
                }
                else if (operation == "gotoPlayVideo")
                {
                    // Both map operations pass the raw message on, because MapCallBack
                    // deserializes it into its own model instead of using the parsed JObject.
                    MapCallBack(msg);
                }
                else if (operation == "gotoSetLocaltion")
                {
                    MapCallBack(msg);
                }
            }
            return result;
        }

        public void gotoSetPageStyleEventArgs(IJavascriptCallback javascriptCallback)
        {
            // A registered callback is kept until it can no longer execute, and then a later
            // registration replaces it. It immediately receives the current skin so the page
            // matches the app theme from the start.
            if (m_setPageStyleCallBack == null || !m_setPageStyleCallBack.CanExecute)
            {
                m_setPageStyleCallBack = javascriptCallback;
                if (m_setPageStyleCallBack.CanExecute)
                {
                    m_setPageStyleCallBack?.ExecuteAsync(SkinHelper.GetCurrentSkinStyle());
                    LogHelper.WriteLog("通知WebView设置" + SkinHelper.GetCurrentSkinStyle(), LogType.Info, "", "");
                    return;
                }
                // Reached when the newly passed callback cannot execute either; it stays stored,
                // so the next registration replaces it.
                LogHelper.WriteLog("js换肤回调失效，无法通知Web换肤", LogType.Error, "", "");
            }
        }

        protected void ShowAlertMsg(string msg)
        {
            MessageBox_Ext.Show(msg);
        }

        protected string GetCSharpMsg()
        {
            return "调用C#函数成功";
        }

        protected string gotoDownload(string appType, string url)
        {
            LogHelper.WriteLog("gotoDownload：appType：" + appType + "，url：" + LogHelper.RetEncrptMsg(url), LogType.Info, "", "");
            // Only absolute http or https URLs are opened: a relative path fails TryCreate and a
            // file URL fails the scheme check. The reply text is the same either way.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri downloadUri)
                || (downloadUri.Scheme != Uri.UriSchemeHttp && downloadUri.Scheme != Uri.UriSchemeHttps))
            {
                LogHelper.WriteLog("gotoDownload：url无效", LogType.Error, "", "");
                return "调用C#跳转下载安装";
            }
            Process.Start(downloadUri.AbsoluteUri);
            return "调用C#跳转下载安装";
        }

        protected string gotoAiCenter(string appType, string aiType)
        {
            LogHelper.WriteLog("gotoAiCenter：appType：" + appType + "，aiType：" + aiType, LogType.Info, "", "");
            // appType and aiType are only logged; the event carries a fixed text payload.
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "返回AI服务");
            return "调用C#跳转返回AI服务";
        }

        protected void gotoSetPageStyle(object obj)
        {
            // Three cases: no callback registered, callback no longer executable, or the style is
            // sent; the first two only log. ExecuteAsync is not awaited, so this returns before
            // the page runs the callback. The map and location pushes below follow the same
            // pattern.
            if (m_setPageStyleCallBack != null)
            {
                if (m_setPageStyleCallBack.CanExecute)
                {
                    string style = obj.ToString();
                    m_setPageStyleCallBack?.ExecuteAsync(style);
                    LogHelper.WriteLog("通知WebView设置" + style, LogType.Info, "", "");
                    return;
                }
                LogHelper.WriteLog("js换肤回调失效，无法通知Web换肤", LogType.Error, "", "");
                return;
            }
            LogHelper.WriteLog("js换肤回调为空", LogType.Error, "", "");
        }

        protected string gotoLoginWeb(string appType, string webType)
        {
            LogHelper.WriteLog("gotoLoginWeb：appType：" + appType + "，aiType：" + webType, LogType.Info, "", "");
            // webType is the event payload, telling listeners which web page to refresh.
            EventMgr.TriggerEvent(EventId.NotifyRefreshWebToLogin, webType);
            return "调用C#刷新对应的web网页";
        }

        protected string gotoWriteLog(string appType, string webType, string logMsg)
        {
            LogHelper.WriteLog("gotoWriteLog：appType：" + appType + "，aiType：" + webType, LogType.Info, "", "");
            // The page's own message goes to the Web log type, prefixed with webType, separate
            // from the Info entry above.
            LogHelper.WriteLog(webType + "：" + logMsg, LogType.Web, "", "");
            return "调用C#写入网页日志";
        }

        /// <summary>
        /// Sends list data through the callback registered by gotoSetMapDataEventArgs.
        /// </summary>
        protected void gotoSetMapData(object obj)
        {
            if (m_mapListDataCallBack != null)
            {
                if (m_mapListDataCallBack.CanExecute)
                {
                    string data = obj.ToString();
                    m_mapListDataCallBack?.ExecuteAsync(data);
                    LogHelper.WriteLog("通知WebView设置坐标数据", LogType.Info, "", "");
                    return;
                }
                LogHelper.WriteLog("js设置地图数据回调失效，无法通知Web更新地图数据", LogType.Error, "", "");
                return;
            }
            LogHelper.WriteLog("js设置地图数据回调为空", LogType.Error, "", "");
        }

        public void gotoSetMapDataEventArgs(IJavascriptCallback javascriptCallback)
        {
            // The stored callback wins until it can no longer execute, and the same holds for the
            // other map and location callbacks.
            if (m_mapListDataCallBack == null || !m_mapListDataCallBack.CanExecute)
            {
                m_mapListDataCallBack = javascriptCallback;
            }
        }

        /// <summary>
        /// Sends single-device data through the callback registered by
        /// gotoSetMapSingleDataEventArgs.
        /// </summary>
        protected void gotoSetSingleMapData(object obj)
        {
            if (m_singleMapDataCallBack != null)
            {
                if (m_singleMapDataCallBack.CanExecute)
                {
                    string data = obj.ToString();
                    m_singleMapDataCallBack?.ExecuteAsync(data);
                    LogHelper.WriteLog("通知WebView设置坐标数据", LogType.Info, "", "");
                    return;
                }
                LogHelper.WriteLog("js设置单个设备定位展示回调失效，无法通知Web更新设备定位数据", LogType.Error, "", "");
                return;
            }
            LogHelper.WriteLog("js设置单个设备定位数据回调为空", LogType.Error, "", "");
        }

        public void gotoSetMapSingleDataEventArgs(IJavascriptCallback javascriptCallback)
        {
            if (m_singleMapDataCallBack == null || !m_singleMapDataCallBack.CanExecute)
            {
                m_singleMapDataCallBack = javascriptCallback;
            }
        }

        private void MapCallBack(string input)
        {
            try
            {
                // Encoding to UTF-8 and back yields the same text; the bytes are kept to look for
                // a leading UTF-8 byte-order mark.
                byte[] bytes = Encoding.UTF8.GetBytes(input);
                string json = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                byte[] bom = new byte[] { 0xEF, 0xBB, 0xBF };
                // A message that begins with the byte-order mark is decoded again without its
                // first three bytes. Input shorter than three bytes throws on indexing, and the
                // catch below logs it.
                if (bytes[0] == bom[0] && bytes[1] == bom[1] && bytes[2] == bom[2])
                {
                    int length = bytes.Length - 3;
                    byte[] content = new byte[length];
                    Buffer.BlockCopy(bytes, 3, content, 0, length);
                    json = Encoding.UTF8.GetString(content);
                }
                // A null result or a failed parse throws inside the try and is only logged, while
                // jsBridge still returns its success reply.
                BaiduMapOperatModel operat = JsonHelper.JsonDeserializeByObj<BaiduMapOperatModel>(json);
                string playType = operat.playType;
                DeviceMapModel device = operat.deviceMapItem;
                // Any playType other than "1" or "2", including null, falls through to
                // ConfirmElectronicMapPageModifyPoint.
                if (playType == "1")
                {
                    EventMgr.TriggerEvent(EventId.NotifyLivePageClick, device);
                }
                else if (playType == "2")
                {
                    EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, device);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.ConfirmElectronicMapPageModifyPoint, device);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("MapCallBack 数据解析错误:" + ex.Message, LogType.Error, "", "");
            }
        }

        public void gotoSetLocationStateEventArgs(IJavascriptCallback javascriptCallback)
        {
            // Same replacement rule: a new callback is taken only when none is stored or the
            // stored one can no longer execute.
            if (m_setLocationStateCallBack == null || !m_setLocationStateCallBack.CanExecute)
            {
                m_setLocationStateCallBack = javascriptCallback;
            }
        }

        /// <summary>
        /// Runs on NotifyWebWiewSetModifyPoint and sends the point state through the callback from
        /// gotoSetLocationStateEventArgs.
        /// </summary>
        private void CallBackModifyPoint(object obj)
        {
            if (m_setLocationStateCallBack != null)
            {
                if (m_setLocationStateCallBack.CanExecute)
                {
                    string data = obj.ToString();
                    m_setLocationStateCallBack?.ExecuteAsync(data);
                    LogHelper.WriteLog("通知WebView调整坐标数据状态", LogType.Info, "", "");
                    return;
                }
                LogHelper.WriteLog("js调整坐标回调失败", LogType.Error, "", "");
                return;
            }
            LogHelper.WriteLog("js调整坐标回调为空", LogType.Error, "", "");
        }

        public void gotoSetLocationEventArgs(IJavascriptCallback javascriptCallback)
        {
            if (m_setLocationCallBack == null || !m_setLocationCallBack.CanExecute)
            {
                m_setLocationCallBack = javascriptCallback;
            }
        }

        /// <summary>
        /// Runs on NotifyWebWiewSetLocation and sends its payload through the callback from
        /// gotoSetLocationEventArgs.
        /// </summary>
        protected void gotoSetLocation(object obj)
        {
            if (m_setLocationCallBack != null)
            {
                if (m_setLocationCallBack.CanExecute)
                {
                    string data = obj.ToString();
                    m_setLocationCallBack?.ExecuteAsync(data);
                    LogHelper.WriteLog("通知WebView开始调整坐标", LogType.Info, "", "");
                    return;
                }
                LogHelper.WriteLog("js设置单个设备调整坐标回调失效，无法通知Web启动调整坐标", LogType.Error, "", "");
                return;
            }
            LogHelper.WriteLog("js设置单个设备调整坐标回调为空", LogType.Error, "", "");
        }
    }
}
