/*
 * Writes timestamped log entries to text files named by day in a logs folder beside the running
 * program, and masks chosen values in HTTP response bodies before they are logged. WriteLog picks
 * a file from the entry type on the calling thread, then hands the write to a background task, and
 * all such tasks share one static lock object. For HttpInfo entries that carry both a URL and a
 * response, EncrptLogContent matches the URL path against a fixed set of endpoints and passes
 * chosen JSON fields, or the whole body, through RetEncrptMsg. The level and program-log switch
 * are static and read on every call; until they are set, the level is 0 and ProgromDebug entries
 * are skipped.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.IO;
using System.Threading.Tasks;

namespace DrareTra.Helpers
{
    /// <summary>
    /// Static-only logger: all state lives in static fields shared by every caller in the process,
    /// so setLevel and EnableProgramLog change behaviour for the whole program at once.
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// 日志写入锁
        /// </summary>
        private static object _writeLock = new object();

        /// <summary>
        /// 是否写程序调试日志文件
        /// </summary>
        private static bool _writeProgramLog;

        /// <summary>
        /// 日志级别：0 全部写入(调试)，1 及以上不写 Debug 日志
        /// </summary>
        private static int _level;

        /// <summary>
        /// 设置日志级别：0 调试时全部写入，1 不写 Debug 日志
        /// </summary>
        public static void setLevel(int level)
        {
            // Any value above 0 drops Debug entries at call time, before a task is started; other
            // types are unaffected, and negative values behave like 0.
            _level = level;
        }

        /// <summary>
        /// The form without a type, as many callers write it: the entry is written as Debug.
        /// </summary>
        public static void WriteLog(string msg)
        {
            // Since the level starts at 0, these entries are written unless setLevel was given a
            // value above 0.
            WriteLog(msg, LogType.Debug);
        }

        /// <summary>
        /// Picks the target file on the calling thread, then queues the write with
        /// Task.Factory.StartNew and returns at once, so the caller never waits for disk and never
        /// sees an I/O exception. httpUrl and httpResult are used only for HttpInfo entries. Each
        /// call starts its own task, so two quick calls may reach the lock in either order, and
        /// lines in a file are not guaranteed to follow call order.
        /// </summary>
        public static void WriteLog(string msg, LogType type, string httpUrl = "", string httpResult = "")
        {
            // At level 1 and above (a non-debug run) Debug entries are dropped.
            if (_level > 0 && type == LogType.Debug)
            {
                return;
            }
            // An empty file name marks a type that is written nowhere; PlayerDebug, PlayerInfo and
            // PlayerWarning are the only types that leave it empty.
            var logFileName = "";
            if (type != LogType.PlayerDebug && type != LogType.PlayerInfo && type != LogType.PlayerWarning)
            {
                // PlayerManMade and PlayerError go to the _player file, SystemLog to _system and
                // WebInfo to _web. Every other type, including Debug, Error, HttpInfo and
                // ProgromDebug, goes to the plain day file. The prefix is the local date as eight
                // digits: year, then month, then day.
                if (type == LogType.PlayerManMade || type == LogType.PlayerError)
                {
                    logFileName = DateTime.Now.ToString("yyyyMMdd") + "_player.txt";
                }
                else if (type == LogType.SystemLog)
                {
                    logFileName = DateTime.Now.ToString("yyyyMMdd") + "_system.txt";
                }
                else if (type == LogType.WebInfo)
                {
                    logFileName = DateTime.Now.ToString("yyyyMMdd") + "_web.txt";
                }
                else
                {
                    logFileName = DateTime.Now.ToString("yyyyMMdd") + ".txt";
                }
            }
            // Player debug, info and warning entries end here without starting a task.
            if (logFileName == "")
            {
                return;
            }
            Task.Factory.StartNew(() =>
            {
                // The single static lock lets only one task write at a time within this process.
                // FileShare.ReadWrite below still lets other processes open the same file.
                lock (_writeLock)
                {
                    // Any exception, from building the folder to the write itself, is caught and
                    // discarded, so a failed entry is simply lost and nothing is reported.
                    try
                    {
                        // The program-log switch is read inside the task, so a value set by
                        // EnableProgramLog after the call but before the task runs still decides
                        // the outcome. Returning from the lambda here writes nothing.
                        if (type == LogType.ProgromDebug)
                        {
                            //获取当前程序开关 
                            if (!_writeProgramLog)
                            {
                                return;
                            }
                        }
                        //根据程序环境，写不同目录的日志文件
                        var envPath = GetEnvironmentPath();
                        #region 规范日志文件存放地址
                        string logPath;
                        // When the program runs from the add-in subfolder, that segment is
                        // removed. The logs folder then sits under the folder that contains
                        // AddIns, not under the add-in's own folder.
                        if (envPath.Contains(@"\AddIns\VlcPlayerAddin"))
                        {
                            envPath = envPath.Replace(@"\AddIns\VlcPlayerAddin", "");
                        }
                        logPath = envPath + "\\logs\\";
                        #endregion
                        // The folder's security setting is applied only when this call creates the
                        // folder; an existing logs folder is used as it is.
                        if (!Directory.Exists(logPath))
                        {
                            Directory.CreateDirectory(logPath);
                            SecurityControllHelper.AddSecurityControll2Folder(logPath);
                        }
                        var logFile = logPath + logFileName;
                        // Each entry is one line: a timestamp with milliseconds, the type name and
                        // the message, separated by tabs and ending in CRLF. The timestamp is
                        // taken here inside the task, but the file name's date was taken on the
                        // calling thread, so near midnight an entry can carry the next day's time
                        // in the previous day's file.
                        var entry = string.Format("{0}\t{1}\t: {2}\r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), type, msg);
                        // The masked response is added on a second line only when both httpUrl and
                        // httpResult are non-blank; otherwise an HttpInfo entry is just the
                        // message line. Re-serialized JSON is indented, so that second part can
                        // span many lines.
                        if (type == LogType.HttpInfo && !string.IsNullOrWhiteSpace(httpUrl) && !string.IsNullOrWhiteSpace(httpResult))
                        {
                            // EncrptLogContent runs on this task thread while the lock is held. If
                            // it logs its own error, that nested WriteLog starts another task,
                            // which waits for the lock until this write finishes instead of
                            // blocking it.
                            var logContent = EncrptLogContent(httpUrl, httpResult);
                            entry = string.Format("{0}\t{1}\t: {2}\r\n{3}\r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), type, msg, logContent);
                        }
                        var buff = Encoding.UTF8.GetBytes(entry);

                        // OpenOrCreate keeps the existing content, and the seek to the end makes
                        // each write an append. The using block closes the file after every entry,
                        // so no handle is held between writes.
                        using (var fs = new FileStream(logFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                        {
                            fs.Seek(0, SeekOrigin.End);
                            fs.Write(buff, 0, buff.Length);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }

        /// <summary>
        /// 对关键日志中的关键字使用字典算法进行加密
        /// </summary>
        /// <param name="httpUrl">请求URL</param>
        /// <param name="result">完整的日志内容</param>
        /// <returns></returns>
        public static string EncrptLogContent(string httpUrl, string result)
        {
            // Starts as the raw result and is replaced only after a branch finishes all its edits.
            // If parsing or a missing field throws partway, the original text is returned
            // unchanged.
            string logContent = result;
            httpUrl = httpUrl.Replace("https://", "");
            var connUrl = httpUrl.Substring(httpUrl.IndexOf("/"));
            try
            {
                // Paths are compared for exact, case-sensitive equality, so the casing of each
                // endpoint (proapp versus proApp, for instance) must match what callers pass.
                if (connUrl == "/gw/vcppro/user/getUserInformation")
                {
                    /*登陆成功的用户信息返回接口，该返回信息包括 手机号和用户名称*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var phone = (string)logContentObj["phone"];
                        var userName = (string)logContentObj["userName"];
                        logContentObj["phone"] = RetEncrptMsg(phone);
                        logContentObj["userName"] = RetEncrptMsg(userName);
                        // Fields are masked in place in the parsed tree, and ToString then
                        // re-serializes the tree as indented JSON, so the logged body differs in
                        // layout from the raw response.
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/vcppro/user/getUserRoles")
                {
                    /*查询该用户下所有有权限的设备列表。该返回列表较长，以 手机号为 crm帐号，且与账号名称有相关性，需要对两项账户敏感信息进行加密*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    // DeserializeObject<object> yields a JObject for an object body, and dynamic
                    // indexing then reaches into it. If data is missing, the foreach over a null
                    // array throws; if data is not an array, the cast throws. Either way the catch
                    // keeps the raw result.
                    if (logContentObj != null)
                    {
                        // Each element is edited in place, so the change shows up when the outer
                        // object is serialized afterwards.
                        foreach (JToken innerObj in (JArray)logContentObj["data"])
                        {
                            var entPhone = (string)innerObj["entPhone"];
                            innerObj["entPhone"] = RetEncrptMsg(entPhone);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proApp/share/device/getShareDeviceList")
                {
                    /*运维APP 部分获取分享设备列表*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        foreach (JToken innerObj in (JArray)logContentObj["data"])
                        {
                            var hostPhoneId = (string)innerObj["hostPhoneId"];
                            innerObj["hostPhoneId"] = RetEncrptMsg(hostPhoneId);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/user/log/getInfo")
                {
                    /*获取实时操作日志列表*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        // The array sits one level deeper here, at data.log rather than directly
                        // under data.
                        foreach (JToken innerObj in (JArray)logContentObj["data"]["log"])
                        {
                            var phone = (string)innerObj["phone"];
                            innerObj["phone"] = RetEncrptMsg(phone);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/vcppro/user/getSubAccountList")
                {
                    /*获取当前账户下的子账户列表*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        foreach (JToken innerObj in (JArray)logContentObj["data"])
                        {
                            var subAccount = (string)innerObj["subAccount"];
                            innerObj["subAccount"] = RetEncrptMsg(subAccount);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/vcppro/video/getVideoSecurityCode")
                {
                    // For this endpoint and the next two, the whole response body is masked as one
                    // string rather than field by field.
                    logContent = RetEncrptMsg(result);
                }
                else if (connUrl == "/gw/vcppro/device/getP2PCode")
                {
                    logContent = RetEncrptMsg(result);
                }
                else if (connUrl == "/gw/vcppro/sigtran/getMediaInfo")
                {
                    logContent = RetEncrptMsg(result);
                }
                else if (connUrl == "/gw/vcppro/cloud/getCloudFileList")
                {
                    /*获取云存文件列表*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        // Unlike the other list branches, fileList is read at the top level and a
                        // missing list is tolerated: the body is then serialized without changes.
                        JArray fileList = logContentObj["fileList"];
                        if (fileList != null)
                        {
                            foreach (JToken innerObj in fileList)
                            {
                                var iconUrl = (string)innerObj["iconUrl"];
                                innerObj["iconUrl"] = RetEncrptMsg(iconUrl);
                            }
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/vcppro/alert/alertinfo/getAlertInfoDetail")
                {
                    /*智能报警详情*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        // All five fields sit under data.params. If data or params is absent,
                        // indexing a null token throws and the raw result is returned through the
                        // catch.
                        logContentObj["data"]["params"]["catchPatImageUrl"] = RetEncrptMsg((string)logContentObj["data"]["params"]["catchPatImageUrl"]);
                        logContentObj["data"]["params"]["imageUrl"] = RetEncrptMsg((string)logContentObj["data"]["params"]["imageUrl"]);
                        logContentObj["data"]["params"]["bgImageUrl"] = RetEncrptMsg((string)logContentObj["data"]["params"]["bgImageUrl"]);
                        logContentObj["data"]["params"]["cloudFileDownUrl"] = RetEncrptMsg((string)logContentObj["data"]["params"]["cloudFileDownUrl"]);
                        logContentObj["data"]["params"]["cloudFileIconUrl"] = RetEncrptMsg((string)logContentObj["data"]["params"]["cloudFileIconUrl"]);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/face/getFaceListByAccount")
                {
                    /*通过账户获取人脸库群组，在获取人脸库群组详情时为 ImageUrl*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        // The face groups array is read from data.FaceGroups; the control list
                        // below uses data.FacesControls and the alarm list data.Alarms.
                        foreach (JToken innerObj in (JArray)logContentObj["data"]["FaceGroups"])
                        {
                            var imageUrl = (string)innerObj["imageUrl"];
                            innerObj["imageUrl"] = RetEncrptMsg(imageUrl);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/face/getFaceDetail")
                {
                    /*获取单个人脸库数据详情，ImageUrl为敏感数据*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var imageUrl = (string)logContentObj["imageUrl"];
                        logContentObj["imageUrl"] = RetEncrptMsg(imageUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/face/getFaceControlList")
                {
                    /*获取所有的人脸管控组*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        foreach (JToken innerObj in (JArray)logContentObj["data"]["FacesControls"])
                        {
                            var imageUrl = (string)innerObj["imageUrl"];
                            innerObj["imageUrl"] = RetEncrptMsg(imageUrl);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/face/getAlarmMsg")
                {
                    /*获取人脸报警消息*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        // Each alarm element has two image fields masked, both inside the same
                        // element.
                        foreach (JToken innerObj in (JArray)logContentObj["data"]["Alarms"])
                        {
                            var imageUrl = (string)innerObj["imageUrl"];
                            innerObj["imageUrl"] = RetEncrptMsg(imageUrl);
                            var catchPatImageUrl = (string)innerObj["catchPatImageUrl"];
                            innerObj["catchPatImageUrl"] = RetEncrptMsg(catchPatImageUrl);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/face/getAlarmMsgDetail")
                {
                    /*查询人脸报警消息详情*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var imageUrl = (string)logContentObj["imageUrl"];
                        logContentObj["imageUrl"] = RetEncrptMsg(imageUrl);
                        var catchPatImageUrl = (string)logContentObj["catchPatImageUrl"];
                        logContentObj["catchPatImageUrl"] = RetEncrptMsg(catchPatImageUrl);
                        var bgImageUrl = (string)logContentObj["bgImageUrl"];
                        logContentObj["bgImageUrl"] = RetEncrptMsg(bgImageUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/car/getCarAlarmMsg")
                {
                    /*查询车辆报警消息*/
                    dynamic logContentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(result);
                    if (logContentObj != null)
                    {
                        foreach (JToken innerObj in (JArray)logContentObj["data"])
                        {
                            var carImageUrl = (string)innerObj["carImageUrl"];
                            innerObj["carImageUrl"] = RetEncrptMsg(carImageUrl);
                        }
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/car/getCarAlarmMsgDetail")
                {
                    /*查询车辆报警消息详情*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var carImageUrl = (string)logContentObj["carImageUrl"];
                        logContentObj["carImageUrl"] = RetEncrptMsg(carImageUrl);
                        var bgImageUrl = (string)logContentObj["bgImageUrl"];
                        logContentObj["bgImageUrl"] = RetEncrptMsg(bgImageUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/deviceRound/queryDeviceRoundReportXygj")
                {
                    /*获取人脸网关3.0设备列表*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var imageUrl = (string)logContentObj["data"]["imageUrl"];
                        logContentObj["data"]["imageUrl"] = RetEncrptMsg(imageUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/vcppro/alert/alertinfo/getSnapImg")
                {
                    /*通过图片ID获取报警的小图，ID为敏感数据*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        // Here data is itself the value, so the whole data field is replaced
                        // rather than a field inside it.
                        var imageUrl = (string)logContentObj["data"];
                        logContentObj["data"] = RetEncrptMsg(imageUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/vcppro/video/getDeviceMediaUrl")
                {
                    //暂不处理该接口的返回数据
                }
                else if (connUrl == "/gw/vcppro/cloud/getFileUrlById")
                {
                    /*根据云存文件ID获取下载路径，获取的URL为敏感数据*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var url = (string)logContentObj["url"];
                        logContentObj["url"] = RetEncrptMsg(url);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/vcppro/record/getRecordUrl")
                {
                    /*通过录像ID获取URL，为敏感数据*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var url = (string)logContentObj["data"]["url"];
                        logContentObj["data"]["url"] = RetEncrptMsg(url);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/RegionalInvasion/getRegion")
                {
                    /*获取设备的区域侦测信息*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        // Both URL fields under data are masked. data must be an object, since
                        // indexing an array with a string key throws and sends control to the
                        // catch.
                        var rtspUrl = (string)logContentObj["data"]["rtspUrl"];
                        logContentObj["data"]["rtspUrl"] = RetEncrptMsg(rtspUrl);
                        var interUrl = (string)logContentObj["data"]["interUrl"];
                        logContentObj["data"]["interUrl"] = RetEncrptMsg(interUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/timePhoto/queryTimePhotoList")
                {
                    /*获取定时拍照列表*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        // Although this endpoint returns a list, it is handled as a single object:
                        // videoUrl is read directly under data, so a data array would throw and
                        // the raw body would be returned.
                        var videoUrl = (string)logContentObj["data"]["videoUrl"];
                        logContentObj["data"]["videoUrl"] = RetEncrptMsg(videoUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/timePhoto/queryTimePhotoVideo")
                {
                    /*获取定时拍照视频*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var videoUrl = (string)logContentObj["data"]["videoUrl"];
                        logContentObj["data"]["videoUrl"] = RetEncrptMsg(videoUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/media/getUrl")
                {
                    /*图片上传*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        // The value is two levels deep under data.uploadUrlBo, and each level must
                        // exist for the masking to succeed.
                        var requestURL = (string)logContentObj["data"]["uploadUrlBo"]["requestURL"];
                        logContentObj["data"]["uploadUrlBo"]["requestURL"] = RetEncrptMsg(requestURL);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/media/getMediaInfo")
                {
                    /*对讲媒体下载*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var mediaUrl = (string)logContentObj["data"]["broadcastMedia"]["mediaUrl"];
                        logContentObj["data"]["broadcastMedia"]["mediaUrl"] = RetEncrptMsg(mediaUrl);
                        logContent = logContentObj.ToString();
                    }
                }
                else if (connUrl == "/gw/proapp/media/getMediaUrl")
                {
                    /*广播媒体下载*/
                    JObject logContentObj = JObject.Parse(result);
                    if (logContentObj != null)
                    {
                        var mediaUrl = (string)logContentObj["data"]["mediaUrl"];
                        logContentObj["data"]["mediaUrl"] = RetEncrptMsg(mediaUrl);
                        logContent = logContentObj.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged as an Error entry in the plain day file. It goes through
                // the same asynchronous path and waits for the lock held by the current write, so
                // it lands after the entry being written.
                LogHelper.WriteLog("关键日志加密处理异常：" + ex.ToString(), LogType.Error);
            }
            return logContent;
        }

        /// <summary>
        ///  返回加密数据
        /// </summary>
        /// <param name="content">待加密的数据</param>
        /// <returns></returns>
        public static string RetEncrptMsg(string content)
        {
            // Blank or null values come back as they are, so a field missing from the JSON stays
            // null instead of being replaced with a marker.
            if (string.IsNullOrWhiteSpace(content))
            {
                return content;
            }
            // Non-blank text is passed with NetConfig.appsecret to XXTeaHelper.Encrypt, and the
            // returned text is wrapped between fixed start and end markers, so each masked value
            // in the log is bounded by the same two markers.
            return "tyyy-enc::" + XXTeaHelper.Encrypt(content, Net.NetConfig.appsecret) + "::dnc-tyyy";
        }


        //载入安全控制
        public static void InitSecurityControll()
        {

        }

        /// <summary>
        /// 设置是否允许写入非UFM的日志文件
        /// </summary>
        /// <param name="isEnable"></param>
        public static void EnableProgramLog(bool isEnable)
        {
            // The switch is read inside each write task, so a change here also affects
            // ProgromDebug entries that are queued but not yet written.
            _writeProgramLog = isEnable;
        }

        /// <summary>
        /// 返回当前主程序目录
        /// </summary>
        /// <returns></returns>
        public static string GetEnvironmentPath()
        {
            // The base directory of the current application domain. WriteLog removes the add-in
            // segment from it and appends the logs folder.
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
