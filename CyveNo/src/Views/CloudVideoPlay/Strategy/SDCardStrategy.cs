/*
 * Gets a device's SD card recording list for one day through the player SDK and turns it into
 * local record items. RefreshVideo runs on a background task: it posts a card-status query and
 * polls _abilityResp every 100 ms until HandleSDCardInfo fills it. Only when the card is usable
 * does it create an SD card player and ask it for the day's list. During that SDK work,
 * SDKGetLoginParam may be called back; it posts a P2P request and polls until
 * HandleGetP2PDeviceRegister or HandleGetP2PDevice stores JSON in _sdkResp. The raw list is raised
 * under the class-name event, and HandleNetDataVideoList converts it into records sorted newest
 * first.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay.Model;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    public class SDCardStrategy : VideoStrategy
    {
        private Random _rand = new Random();
        /// <summary>
        /// Log prefix carrying the current list request's sequence number.
        /// </summary>
        private string _sdkHead = "";
        /// <summary>
        /// These belong to each instance, so every instance keeps its own P2P handshake state.
        /// </summary>
        private string _clientId;
        /// <summary>
        /// Handoff between the P2P handlers and the polling loops in SDKGetLoginParam. The loops
        /// wait while it is an empty string, and both handlers end by storing serialized JSON here,
        /// even after a caught error.
        /// </summary>
        private string _sdkResp;
        /// <summary>
        /// Static, so all instances share it. Each list request draws a new random value, and a
        /// request that finds the value changed after its SDK call drops its own result.
        /// </summary>
        private static int _seqId = -1;
        /// <summary>
        /// Empty means no card-status answer yet, "true" means the card can be played, and any
        /// other text is a message shown to the user.
        /// </summary>
        private string _abilityResp = "";

        /// <summary>
        /// Set by RefreshVideo and read by SDKGetLoginParam for the P2P requests, so it holds the
        /// device from the most recent refresh.
        /// </summary>
        private string deviceCode = "";

        public SDCardStrategy() { }

        public override Task RefreshVideo(string pDeviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, EventCallBack handleNetRawData)
        {
            // The try only covers starting the task; exceptions thrown inside the lambda are not
            // caught by it.
            try
            {
                deviceCode = pDeviceCode;

                Task.Run(() =>
                {
                    //数据监听
                    EventMgr.AddListener(typeof(SDCardStrategy).ToString(), handleNetRawData);

                    // Reset before the query so the wait below cannot pass on an answer from an
                    // earlier refresh.
                    _abilityResp = "";

                    //获取设备能力,判断是否能播放该设备
                    Dictionary<string, string> xParamList = new Dictionary<string, string>();
                    xParamList.Add("deviceCode", pDeviceCode);
                    EventMgr.AddListener(S_GetSDCardInfo._ID, HandleSDCardInfo);
                    HttpMgr.SendPost(
                            S_GetSDCardInfo._ID,
                            S_GetSDCardInfo._URL,
                            xParamList);

                    // Blocks this pool thread, with no timeout, until HandleSDCardInfo answers.
                    while ("" == _abilityResp)
                    {
                        Thread.Sleep(100);
                    }
                    // The default payload is the JSON of an empty response, which listeners
                    // receive when the card cannot be used.
                    string sdkResp = JsonConvert.SerializeObject(new GetSDListResp());

                    if ("true" == _abilityResp)
                    {
                        CloudPlayerBlockItemVM videoCtrlVM = MultiCloudPlayersCtr.Current.GetPlayBlockItem(-1);
                        // The delegate handed to the SDK forwards its callbacks to
                        // SDKGetLoginParam.
                        Func<IntPtr, IntPtr, int, int, string, string> getLoginParam = (handle, userdata, what, arg, strarg) =>
                        {
                            return SDKGetLoginParam(handle, userdata, what, arg, strarg);
                        };

                        videoCtrlVM.VlcPlayerCtl.VlcPlayer.UserAction("CreateSDCardPlayer", new object[] { pDeviceCode, getLoginParam });

                        //拿sd卡列表
                        _seqId = _rand.Next();
                        _sdkHead = string.Format("sdk request===>seqID:{0}:", _seqId);
                        LogHelper.WriteLog(_sdkHead + "请求sdcard列表", LogType.Debug);

                        // Example: request A stores seq 5 and waits, then request B stores 9. When
                        // A's call returns, 5 no longer equals 9, so A sends null and only B's
                        // list survives.
                        int myseqid = _seqId;
                        sdkResp = videoCtrlVM.VlcPlayerCtl.VlcPlayer.UserAction("GetSDCardPlayList", BeginDateTime.ToString("yyyy-MM-dd")).ToString();
                        if (myseqid != _seqId)
                        {
                            //轮次过期了 取消本次操作
                            sdkResp = null;
                        }
                        else
                        {
                            LogHelper.WriteLog(_sdkHead + "拿到sdcard列表" + sdkResp, LogType.Debug);
                        }
                    }
                    else
                    {
                        // The status message is shown, and listeners still get the empty default
                        // payload.
                        MessageBox_Ext.Show(_abilityResp);
                    }

                    //数据回调
                    EventMgr.TriggerEvent(typeof(SDCardStrategy).ToString(), new object[] { sdkResp, pDeviceCode, BeginDateTime, EndDateTime });
                });
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.Message);
            }

            // Returns null at once; the list arrives through the class-name event.
            return null;
        }

        public override Task RefreshVideoURL(string pDeviceCode, object obj, EventCallBack handleVideoUrl, bool isgain = false)
        {
            // Sends nothing and returns null.
            return null;
        }

        /// <summary>
        /// obj is read as a JSON string and RealDate is not used. The list is raised on EventId in
        /// every case, and it is empty when obj is null.
        /// </summary>
        public override void HandleNetDataVideoList(string deviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, int EventId, object obj)
        {
            List<NetDataLocalRecord> m_Videolist = new List<NetDataLocalRecord>();

            try
            {
                // A null obj, which a dropped stale request produces, becomes an exception, so it
                // ends up in the log and an empty list is raised.
                if (obj == null)
                {
                    throw new Exception("处理网络视频列表对象为空！");
                }

                string resp = obj as string;
                LogHelper.WriteLog(_sdkHead + "sdk返回resp:" + resp, LogType.Debug);
                GetSDListResp xsdResp = JsonConvert.DeserializeObject<GetSDListResp>(resp);
                // A nonzero code shows a message, but the loop below still runs over whatever data
                // holds.
                if (int.Parse(xsdResp.code) != 0)
                {
                    MessageBox_Ext.Show("sd卡列表获取失败:" + xsdResp.code);
                }
                foreach (SDCardVideoItem sditem in xsdResp.data)
                {
                    NetDataLocalRecord ndlItem = new NetDataLocalRecord();
                    ndlItem.deviceCode = deviceCode;
                    ndlItem.recordName = sditem.file_id;
                    ndlItem.beginTime = sditem.src_time;
                    // End time is start time plus duration in seconds, so a src_time of 10:00:00
                    // with duration 90 gives 10:01:30. A src_time not in yyyy-MM-dd HH:mm:ss form
                    // throws and stops the loop, leaving the items added so far unsorted.
                    DateTime finishTime = DateTime.ParseExact(sditem.src_time, "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
                    finishTime = finishTime.AddSeconds(double.Parse(sditem.duration));
                    ndlItem.endTime = finishTime.ToString("yyyy-MM-dd HH:mm:ss");
                    m_Videolist.Add(ndlItem);
                }

                // beginTime strings all share one fixed format, so descending string order puts
                // the newest recording first.
                m_Videolist = m_Videolist.OrderByDescending(x => x.beginTime).ToList();
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("Stack: " + e.StackTrace + "---Message: " + e.Message);
            }

            EventMgr.TriggerEvent(EventId, m_Videolist);
        }

        //处理虚拟视频地址
        public override string HandleNetDataVideoURL(object obj)
        {
            return "";
        }

        public override void ClearListener()
        {
            EventMgr.ClearListener(typeof(SDCardStrategy).ToString());
        }

        /// <summary>
        /// Answers SDK callbacks whose what is -3: arg 1 asks for client registration and arg 2 for
        /// the P2P settings. The arg 2 request sends the _clientId saved by arg 1, so arg 1 must
        /// come first. Each branch posts a request and blocks the calling thread until a handler
        /// fills _sdkResp; other callbacks get an empty string.
        /// </summary>
        private string SDKGetLoginParam(IntPtr handle, IntPtr userdata, int what, int arg, string strarg)
        {
            try
            {
                Console.WriteLine(string.Format("handle ;{0}, userdata : {1}, what: {2}, arg:{3},strarg:{4}", handle, userdata, what, arg, strarg));
                if (what == -3)
                {
                    switch (arg)
                    {
                        case 1://向服务器请求clientId，在strarg(strarg有传入工厂代号，由sdk传过来的工厂代号由上层业务区分)
                            LogHelper.WriteLog(_sdkHead + "sdk请求client id", LogType.Debug);

                            Dictionary<string, string> xP2pParamList = new Dictionary<string, string>();
                            xP2pParamList.Add("deviceCode", deviceCode);
                            EventMgr.AddListener(S_GetP2PDeviceRegister._ID, HandleGetP2PDeviceRegister);

                            // Both fields are cleared before the post so the wait cannot pass on
                            // an older answer.
                            _sdkResp = "";
                            _clientId = "";
                            HttpMgr.SendPost(
                                    S_GetP2PDeviceRegister._ID,
                                    S_GetP2PDeviceRegister._URL,
                                    xP2pParamList);

                            while ("" == _sdkResp)
                            {
                                Thread.Sleep(100);
                            }
                            LogHelper.WriteLog(_sdkHead + "client id 反馈sdk", LogType.Debug);
                            return _sdkResp;
                        case 2://向服务器请求ptp配置()
                            LogHelper.WriteLog(_sdkHead + "sdk请求ptp 信息", LogType.Debug);

                            Dictionary<string, string> xP2pHandleList = new Dictionary<string, string>();
                            xP2pHandleList.Add("deviceCode", deviceCode);
                            // Holds the ID saved by the last arg 1 registration answer.
                            xP2pHandleList.Add("clientId", _clientId);
                            EventMgr.AddListener(S_GetP2PDevice._ID, HandleGetP2PDevice);

                            _sdkResp = "";
                            HttpMgr.SendPost(
                                    S_GetP2PDevice._ID,
                                    S_GetP2PDevice._URL,
                                    xP2pHandleList);

                            while ("" == _sdkResp)
                            {
                                Thread.Sleep(100);
                            }
                            LogHelper.WriteLog(_sdkHead + "ptp 反馈sdk", LogType.Debug);
                            return _sdkResp;
                        case 3:
                            //向服务器请求stun/turn服务器配置
                            return "";
                        default:
                            return "";
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.Message);
            }
            return "";
        }

        /// <summary>
        /// Removes itself first, so each request gets one answer. With code 0 the STUN and TURN
        /// details are copied; otherwise, or after an error, the empty settings object is
        /// serialized so the waiting call still returns.
        /// </summary>
        private void HandleGetP2PDevice(object obj)
        {
            EventMgr.RemoveListener(S_GetP2PDevice._ID, HandleGetP2PDevice);
            S_GetP2PDevice resp = obj as S_GetP2PDevice;
            GetStunTurnInfo stunTurnInfo = new GetStunTurnInfo();
            try
            {
                if (resp.code == 0)
                {
                    stunTurnInfo.stun = resp.data.BODY.StunUrl;
                    stunTurnInfo.turn = resp.data.BODY.TurnUrl;
                    stunTurnInfo.turnUser = resp.data.BODY.TurnUsername;
                    stunTurnInfo.turnPwd = resp.data.BODY.TurnCredential;
                    _sdkResp = JsonConvert.SerializeObject(stunTurnInfo);
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.Message);
            }
            _sdkResp = JsonConvert.SerializeObject(stunTurnInfo);
        }
        private void HandleGetP2PDeviceRegister(object obj)
        {
            EventMgr.RemoveListener(S_GetP2PDeviceRegister._ID, HandleGetP2PDeviceRegister);
            S_GetP2PDeviceRegister resp = obj as S_GetP2PDeviceRegister;
            GetP2PInfo p2pInfo = new GetP2PInfo();
            try
            {
                if (resp.code == 0)
                {
                    // SignalingAddr is split at colons, so host:7000 gives ip host and port 7000.
                    // A parse error is logged and leaves the fields set so far, and that partial
                    // object is still serialized.
                    string[] addrParts = resp.data.BODY.SignalingAddr.Split(':');
                    string ip = addrParts[0];
                    string port = addrParts[1];

                    p2pInfo.ip = ip;
                    p2pInfo.port = port;
                    p2pInfo.client_id = resp.data.BODY.ClientID;
                    p2pInfo.client_token = resp.data.BODY.ClientToken;
                    p2pInfo.enc_type = int.Parse(resp.data.BODY.SignalingEncType);
                    p2pInfo.enc_key = resp.data.BODY.SignalingEncKey;
                    p2pInfo.enc_load = resp.data.BODY.SignalingEncLoad;
                    p2pInfo.timeout = int.Parse(resp.data.BODY.SignalingTimeOut);
                    // Saved for the arg 2 request in SDKGetLoginParam.
                    _clientId = resp.data.BODY.ClientID;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.Message);
            }

            _sdkResp = JsonConvert.SerializeObject(p2pInfo);
        }

        /// <summary>
        /// Sets _abilityResp to "true" before any check, so it stays "true" for card status 0, for
        /// any status other than 1, 2 or 3, and when a caught exception occurs after that point.
        /// </summary>
        private void HandleSDCardInfo(object obj)
        {
            try
            {
                EventMgr.RemoveListener(S_GetSDCardInfo._ID, HandleSDCardInfo);
                S_GetSDCardInfo resp = obj as S_GetSDCardInfo;
                _abilityResp = "true";
                if (resp == null)
                {
                    _abilityResp = "网络请求异常，请查看日志！";
                    return;
                }
                // The server's own message is preferred; the code is shown only when msg is empty.
                if (resp.code != 0)
                {
                    _abilityResp = string.IsNullOrEmpty(resp.msg) ? "存储卡信息获取失败:" + resp.code : resp.msg;
                    return;
                }
                if (resp.data.cardStatus != 0)
                {
                    if (1 == resp.data.cardStatus)
                    {
                        _abilityResp = "存储卡不可用！";
                    }
                    else if (3 == resp.data.cardStatus)
                    {
                        _abilityResp = "存储卡格式化中！";
                    }
                    else if (2 == resp.data.cardStatus)
                    {
                        _abilityResp = "设备暂未安装存储卡！";
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.Message);
            }
        }
    }
}
