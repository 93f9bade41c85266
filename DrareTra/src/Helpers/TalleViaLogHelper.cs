/*
 * Builds telemetry records and posts them to the S_PeltaroPCMsg endpoint. Every public report
 * method starts from CreateModel, which stamps the current time, the static actionType and the app
 * and device details from TalleViaCommon. Each method then overrides a few fields for its event
 * and hands the record to Send. Send serialises the record as a one-element JSON array and posts
 * it through HttpMgr, logging failures instead of throwing. Init should run first, so that the
 * endpoint's reply is bound to S_PeltaroPCMsg rather than to the default response type.
 */
using System;
using System.Collections.Generic;
using DrareTra.Net;
using DrareTra.UserInfors;
using Newtonsoft.Json.Linq;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 埋点日志：按事件组装TalleViaLogModel，上报到埋点服务(S_PeltaroPCMsg)
    /// </summary>
    public class TalleViaLogHelper
    {
        /// <summary>
        /// 调用场景 1：启动初始化，2：重要动作或结果，3：普通动作
        /// </summary>
        public static int actionType = 3;

        /// <summary>
        /// 设备当前的清晰度(设备编号：2高清，1标清)
        /// </summary>
        public static Dictionary<string, int> cr = new Dictionary<string, int>();

        /// <summary>
        /// 当前角色的埋点编码前缀
        /// </summary>
        public static string talleviaRolePrefix;

        /// <summary>
        /// Chooses the action name in ExceptionReport: CRASH gives exception_crash and HANG gives
        /// exception_hang.
        /// </summary>
        public enum DumpType
        {
            CRASH,
            HANG
        }

        /// <summary>
        /// 电脑配置信息
        /// </summary>
        public class ComputerMessage
        {
            public float PhysicalMemory { get; set; }
            public float AvailablePhysicalMemory { get; set; }
            public string OSName { get; set; }
            public string CpuName { get; set; }
            public string GraphicsBoardsName { get; set; }
            public string AppVersion { get; set; }
        }

        /// <summary>
        /// Binds the event id that Send posts under to S_PeltaroPCMsg; without it, the reply is
        /// parsed as the HttpMgr fallback type.
        /// </summary>
        public static void Init()
        {
            HttpMgr.BindDataType(S_PeltaroPCMsg._ID, typeof(S_PeltaroPCMsg));
        }

        /// <summary>
        /// 接口结果或页面动作的埋点
        /// </summary>
        /// <param name="snt">接口返回对象，可为空</param>
        /// <param name="pCode">埋点编码</param>
        /// <param name="pUrl">接口地址</param>
        /// <param name="pAction">动作名</param>
        /// <param name="pDeviceCode">设备编号</param>
        /// <param name="pEt">附加信息</param>
        public static void AddTalleViaLog(object snt, string pCode, string pUrl, string pAction = "", string pDeviceCode = "", string pEt = null)
        {
            TalleViaLogModel _model = CreateModel(pCode, pAction, pDeviceCode, pEt);
            _model.url = pUrl ?? "";
            if (snt != null)
            {
                // The response is turned into a JObject so that fields are read by name whatever
                // its class; a missing or null field falls back to an empty string or zero.
                JObject _data = JObject.FromObject(snt);
                _model.ri = (string)_data["ri"] ?? "";
                _model.msg = (string)_data["msg"] ?? "";
                _model.at = (int?)_data["at"] ?? 0;
                _model.tdi = (long?)_data["tdi"] ?? 0L;
                _model.td = (long?)_data["td"] ?? 0L;
                _model.totalms = (double?)_data["requestTime"] ?? 0d;
                // A missing code also counts as a failure: (int?)null != 0 is true, so errmsg is
                // copied from msg whenever code is absent or non-zero.
                if ((int?)_data["code"] != 0)
                {
                    _model.errmsg = _model.msg;
                }
            }
            Send(_model);
        }

        /// <summary>
        /// 按钮、菜单等用户动作的埋点
        /// </summary>
        public static void AddTalleViaLogByAction(string pCode, string pName)
        {
            // Only the code and the action name are set; the device fields and et stay empty.
            Send(CreateModel(pCode, pName, "", null));
        }

        /// <summary>
        /// 播放结果的埋点
        /// </summary>
        public static void playInfoToReport(UserInfor pPlayInfo, string pCode, string pResult, string pAction, int pMode = 0, string pEt = "", int pCt = 1)
        {
            // The session uid doubles as the device code; an empty pEt becomes null here and then
            // an empty string in CreateModel.
            TalleViaLogModel _model = CreateModel(pCode, pAction, pPlayInfo?.uid, string.IsNullOrEmpty(pEt) ? null : pEt);
            _model.ct = pCt;
            _model.msg = pResult ?? "";
            _model.pt = pMode.ToString();
            if (pPlayInfo != null)
            {
                _model.dd = pPlayInfo.currentDevice ?? "";
                _model.url = pPlayInfo.url ?? "";
                int _cr;
                // A resolution recorded in cr for this uid wins over the one in pPlayInfo; a null
                // uid is looked up as the empty string because dictionary keys cannot be null.
                _model.cr = cr.TryGetValue(pPlayInfo.uid ?? "", out _cr) ? _cr : pPlayInfo.resolution;
                // Zero means the session set no action type, so the static default from
                // CreateModel stays.
                if (pPlayInfo.actionType != 0)
                {
                    _model.actionType = pPlayInfo.actionType;
                }
            }
            Send(_model);
        }

        /// <summary>
        /// 设备树操作的埋点
        /// </summary>
        public static void treeInfoToReport(UserInfor pInfo, string pRegionId, string pCode, string pResult, string pAction, string pLogVersion)
        {
            // The region id fills both device fields, uid and dc, in CreateModel.
            TalleViaLogModel _model = CreateModel(pCode, pAction, pRegionId, null);
            _model.logVersion = pLogVersion;
            _model.msg = pResult ?? "";
            if (pInfo != null)
            {
                _model.ri = pInfo.userName ?? "";
                _model.dd = pInfo.currentDevice ?? "";
                _model.fty = pInfo.treeType ?? "";
                // Unlike playInfoToReport, the session's action type is copied even when it is
                // zero.
                _model.actionType = pInfo.actionType;
            }
            Send(_model);
        }

        /// <summary>
        /// 推送(极光)结果的埋点
        /// </summary>
        public static void SendJpushTalleViaLog(string pJson)
        {
            // The raw push JSON travels in et under the code 90000.
            Send(CreateModel("90000", "jpush", "", pJson));
        }

        /// <summary>
        /// 解码器(电视墙)日志
        /// </summary>
        public static void SendDecoderLog(string pCode, string pCtid, string pMsg)
        {
            TalleViaLogModel _model = CreateModel(pCode, "", "", pMsg);
            _model.ctid = pCtid ?? "";
            Send(_model);
        }

        /// <summary>
        /// 程序崩溃或卡死的上报
        /// </summary>
        public static void ExceptionReport(DumpType pType, string pTime, string pStackInfo, string pReportTime)
        {
            // The record's time fields are then replaced by the caller's strings: operateTime gets
            // pTime and t gets pReportTime.
            TalleViaLogModel _model = CreateModel("80001", pType == DumpType.CRASH ? "exception_crash" : "exception_hang", "", pStackInfo);
            _model.operateTime = pTime;
            _model.t = pReportTime;
            Send(_model);
        }

        private static TalleViaLogModel CreateModel(string pCode, string pAction, string pDeviceCode, string pEt)
        {
            // A new record is made for each call, so reports share only the static inputs. ctid
            // holds the event code, api the action name, and the device code goes into both uid
            // and dc. Each nullable string set here is turned into an empty one.
            return new TalleViaLogModel
            {
                actionType = actionType,
                clientType = TalleViaCommon.appType,
                logVersion = "1.7",
                operateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                channel = "PC",
                model = TalleViaCommon.appOSName ?? "",
                osVersion = TalleViaCommon.appOSVersion ?? "",
                ct = 1,
                ctid = pCode ?? "",
                api = pAction ?? "",
                uid = pDeviceCode ?? "",
                dc = pDeviceCode ?? "",
                et = pEt ?? "",
                appId = TalleViaCommon.appId ?? "",
                v = TalleViaCommon.appVersion ?? "",
                ch = TalleViaCommon.appChannel ?? "",
                ip = TalleViaCommon.appAdreessIP ?? "",
                mac = TalleViaCommon.appMacId ?? "",
                scrsz = TalleViaCommon.appScreenSize ?? "",
                osty = TalleViaCommon.appOSName ?? "",
                osvs = TalleViaCommon.appOSVersion ?? "",
                ntype = TalleViaCommon.networkType,
                scrrs = TalleViaCommon.appResolutionRatio ?? "",
                ph = TalleViaCommon.mobileName ?? "",
                t = DateTimeHelper.GetTimeStamp()
            };
        }

        private static void Send(TalleViaLogModel pModel)
        {
            try
            {
                // The service takes a list, so even a single record is wrapped in an array; the
                // same JSON is also passed again as the trailing argument.
                string _json = JsonHelper.JsonSerializerByObj(new[] { pModel });
                HttpMgr.SendPost(S_PeltaroPCMsg._ID, S_PeltaroPCMsg._URL, _json, _json);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a reporting error does not reach the
                // caller of Send.
                LogHelper.WriteLog("埋点上报异常：" + ex.Message, LogType.Error);
            }
        }
    }
}
