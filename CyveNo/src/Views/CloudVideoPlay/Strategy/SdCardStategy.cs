/*
 * Plays back a device's SD card recordings through the player's SDK, which calls back into this
 * class through BusinessCallback. GetRecordList first asks the HTTP service for the card status.
 * On status 0, OnGetSDCardInfo resets the player and asks the SDK for that day's playlist, and SDK
 * callbacks later bring back JSON that is parsed into record lists or highlighted dates. When the
 * SDK asks for P2P registration or STUN/TURN data, SDKGetLoginParam sends an HTTP request and
 * blocks on an AutoResetEvent until the listener fills _sdkResp or the timeout passes.
 * _DeviceCode, _clientId and _sdkResp are shared across these calls, so registration (arg 1) has
 * to come before the P2P info request (arg 2).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json;
using DrareTra.Contracts;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay.Model;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    public class SdCardStategy : PlaybackStrategy
    {
        /// <summary>
        /// ClientID taken from the registration reply and sent with the later P2P info request; it
        /// is empty until a registration succeeds.
        /// </summary>
        private string _clientId;
        /// <summary>
        /// JSON returned to the SDK; it is cleared before each request, so a failed or timed-out
        /// request returns an empty string.
        /// </summary>
        private string _sdkResp;
        /// <summary>
        /// Set by GetRecordList and returned when the SDK asks for GetDeviceCode; it is empty until
        /// a list has been requested.
        /// </summary>
        private string _DeviceCode = "";
        //等待p2p注册信息
        private AutoResetEvent _RegisterEvent = new AutoResetEvent(false);
        //等待p2p信息
        private AutoResetEvent _InfoEvent = new AutoResetEvent(false);
        /// <summary>
        /// Milliseconds each blocking wait in SDKGetLoginParam allows before giving up.
        /// </summary>
        private int _WaitTimeout = 5000;

        /// <summary>
        /// The card-info listener stays registered for the life of the instance, which is why
        /// OnGetSDCardInfo filters replies by context. Removing the callback before adding it keeps
        /// BusinessCallBack attached only once.
        /// </summary>
        internal SdCardStategy(IVlcPlayerCtl player) : base(player)
        {
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetSDCardInfo._ID, this.OnGetSDCardInfo);
            _player.BusinessCallback -= BusinessCallBack;
            _player.BusinessCallback += BusinessCallBack;
        }
        /// <summary>
        /// Only deviceCode is sent. begin goes in the context so OnGetSDCardInfo can use its date
        /// for the SDK playlist query, and end, treeType and size are not used.
        /// </summary>
        internal override void GetRecordList(string deviceCode, string treeType, DateTime begin, DateTime end,int size)
        {
            _DeviceCode = deviceCode;
            Dictionary<string, string> params_dict = new Dictionary<string, string>();
            params_dict.Add("deviceCode", deviceCode);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetSDCardInfo._ID, IModelDataHandle.NetData.CloudEyes.S_GetSDCardInfo._URL, params_dict, new object[] { this, deviceCode, begin });
        }
        internal override void GetLastestRecord(string deviceCode)
        {
            // The SDK is given the date 30 days before now as yyyy-MM-dd, and its answer comes
            // back through UserDelegate with arg 4 to HandleLastestResult.
            _player.VlcPlayer.UserAction("GetLastest30Days", DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd"));
        }

        //注意：该拖拽对秒数没有误差要求
        internal override void Seek(string deviceCode, RegionItem region, double seekTo)
        {
            // Same percentage mapping as the cloud strategies: a region from 20:00:00 to 21:00:00
            // with seekTo 50 gives 1800 s and a seek to 20:30:00.
            double deltaSec = seekTo / 100 * (region.endDateTime - region.beginDateTime).TotalSeconds;
            DateTime seekBeginDT = region.beginDateTime.AddSeconds(deltaSec);

            LogHelper.WriteLog("Seek begin:" + seekBeginDT.ToString("yyyy-MM-dd HH:mm:ss"), DrareTra.Helpers.LogType.Info);

            // The SDK seeks by a wall-clock time string, so no HTTP request is needed here.
            _player.VlcPlayer.setVideoTime(seekBeginDT.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// 注意：清除注册事件
        /// </summary>
        internal override void Cancel()
        {
            _player.BusinessCallback -= BusinessCallBack;
            // Setting both events releases any blocked SDKGetLoginParam wait at once, and it
            // returns whatever _sdkResp holds at that moment. If nothing is waiting, the event
            // stays signalled and the next wait on it returns immediately.
            _RegisterEvent.Set();
            _InfoEvent.Set();
        }

        /// <summary>
        /// BusinessCallback回调方法（VLC控件业务中转回调）
        /// </summary>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private object BusinessCallBack (Object method, Object args)
        {
            if (method.ToString() == "GetDeviceCode")
            {//SDK回调参数：设备唯一ID
                // Tells the SDK which device to open.
                return _DeviceCode;
            }
            else if (method.ToString() == "UserDelegate")
            {
                object[] arr_args = args as object[];
                // UserDelegate arguments are unpacked in the order handle, userdata, what, arg,
                // strarg.
                return SDKGetLoginParam((IntPtr)arr_args[0], (IntPtr)arr_args[1], (int)arr_args[2], (int)arr_args[3], (string)arr_args[4]);//SDK业务回调处理
            }
            // Any other method name gets null.
            return null;
        }

        /// <summary>
        /// SDK业务回调，此接口请求被测试sdk接口
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="userdata"></param>
        /// <param name="what"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        private string SDKGetLoginParam(IntPtr handle, IntPtr userdata, int what, int arg, string strarg)
        {
            try
            {
                Console.WriteLine(string.Format("handle ;{0}, userdata : {1}, what: {2}, arg:{3},strarg:{4}", handle, userdata, what, arg, strarg));
                // Dispatch is on arg; what is only logged.
                switch (arg)
                {
                    case 1://SDK请求p2p注册信息
                        Dictionary<string, string> params_dict = new Dictionary<string, string>();
                        params_dict.Add("deviceCode", _DeviceCode);
                        //处理监听回调
                        EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister._ID, HandleGetP2PDeviceRegister);
                        // Both values are cleared so a failed or timed-out registration hands the
                        // SDK an empty string and no ClientID left from an earlier call is reused.
                        _sdkResp = "";
                        _clientId = "";
                        HttpMgr.SendPost(
                                        IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister._ID,
                                        IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister._URL,
                                        params_dict, new object[] { this });//发送请求，带上参数

                        //等待接口数据返回
                        if (!_RegisterEvent.WaitOne(_WaitTimeout))
                        {
                            LogHelper.WriteLog(typeof(IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister).ToString() + "请求超时！", DrareTra.Helpers.LogType.Error);
                            // On timeout the listener is removed so it no longer stays registered.
                            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister._ID, HandleGetP2PDeviceRegister);
                            _RegisterEvent.Reset();
                        }

                        return _sdkResp;
                    case 2://SDK请求P2P信息
                        Dictionary<string, string> p2pParams = new Dictionary<string, string>();
                        p2pParams.Add("deviceCode", _DeviceCode);
                        // _clientId comes from the preceding registration and is empty if that
                        // step failed.
                        p2pParams.Add("clientId", _clientId);
                        EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice._ID, HandleGetP2PDevice);
                        _sdkResp = "";
                        HttpMgr.SendPost(
                                        IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice._ID,
                                        IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice._URL,
                                        p2pParams, new object[] { this });

                        //等待接口数据返回
                        if (!_InfoEvent.WaitOne(_WaitTimeout))
                        {
                            LogHelper.WriteLog(typeof(IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice).ToString() + "请求超时！", DrareTra.Helpers.LogType.Error);
                            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice._ID, HandleGetP2PDevice);
                            _InfoEvent.Reset();
                        }
                        return _sdkResp;
                    case 3://SDK检查token
                        // The token check and any unknown arg get an empty string.
                        return "";
                    case 4: //SDK请求最近30天
                        // For arg 4 and 5 the SDK delivers its JSON in strarg; the results go to
                        // the UI, and the SDK itself gets an empty string.
                        HandleLastestResult(strarg);
                        return "";
                    case 5://SDK请求手动输入日期查询
                        HandleDailyResult(strarg);
                        return "";
                    default:
                        return "";
                }
            }
            catch(Exception ex)
            {
                // Any exception is logged and the SDK receives an empty string.
                LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.Error);
            }
            return "";
        }
        private void HandleLastestResult(string result)
        {
            LogHelper.WriteLog("请求最近30天记录结果:"+result.ToString(), DrareTra.Helpers.LogType.Info);
            ObservableCollection<DateTime> records = new ObservableCollection<DateTime>();
            // The reply's data is a list of date strings; Convert.ToDateTime parses each one using
            // the current culture.
            var data = JsonHelper.JsonDeserializeByObj<GetLastestListResp>(result.ToString()).data;
            foreach (var j in data)
            {
                records.Add(Convert.ToDateTime(j));

            }
            // Subscribers are invoked through the application UI dispatcher at Background
            // priority.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步刷新高亮日历", () =>
            {
                this.OnGetLastestRecordsResult?.Invoke(records);
            }, DispatcherPriority.Background);
        }
        private void HandleDailyResult(string json)
        {
            GetSDListResp record = JsonConvert.DeserializeObject<GetSDListResp>(json);
            // code arrives as a string and is parsed as an int; a nonzero code shows an error, and
            // the records in data are still listed after it.
            if (int.Parse(record.code) != 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("SDK报错提示", () =>
                {
                    MessageBox_Ext.Show("SDK报错:"+record.code);
                }, DispatcherPriority.Background);
            }
            List<NetDataLocalRecord> records = new List<NetDataLocalRecord>();
            foreach (var i in record.data)
            {
                NetDataLocalRecord lo_record = new NetDataLocalRecord();
                lo_record.deviceCode = _DeviceCode;
                // recordName holds the SDK's file_id.
                lo_record.recordName = i.file_id;
                lo_record.beginTime = i.src_time;
                DateTime st = DateTime.ParseExact(i.src_time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);//把string转DateTime
                // End time is start time plus duration in seconds, so a start of 08:00:00 with
                // duration 90 gives 08:01:30.
                st = st.AddSeconds(double.Parse(i.duration));
                lo_record.endTime = st.ToString("yyyy-MM-dd HH:mm:ss");
                records.Add(lo_record);
            }

            // Sorted newest first on the yyyy-MM-dd HH:mm:ss start string, the same order the
            // cloud list uses.
            records = records.OrderByDescending(x => x.beginTime).ToList();
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步刷新录像列表", () =>
            {
                OnGetMediaListResult?.Invoke(records);
            }, DispatcherPriority.Background);
        }
        private void HandleGetP2PDeviceRegister(object obj)
        {
            object[] objects = obj as object[];
            // P2P requests send the context {this}, so a matching reply is a two-element array
            // with this instance at index 1.
            if (objects == null || objects.Length != 2 || objects[1] != this)
                return;

            //清空事件监听列表
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister._ID, HandleGetP2PDeviceRegister);
            IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister response = objects[0] as IModelDataHandle.NetData.CloudEyes.S_GetP2PDeviceRegister;
            GetP2PInfo modelInfo = new GetP2PInfo();
            try
            {
                // On a nonzero code _sdkResp stays empty, and the wait is still released below.
                if (response.code == 0)
                {
                    //SignalingAddr的格式是0.0.0.0:1111，那么IP为0.0.0.0，端口为1111
                    string[] splAddr = response.data?.BODY.SignalingAddr.Split(new char[] { ':' });
                    if (splAddr == null || splAddr.Length == 0)
                        return;
                    string IP = splAddr[0];
                    string Port = splAddr[1];
                    modelInfo.ip = IP;
                    modelInfo.port = Port;
                    modelInfo.client_id = response.data.BODY.ClientID;
                    modelInfo.client_token = response.data.BODY.ClientToken;
                    // The encryption type and timeout arrive as strings. If parsing throws, the
                    // catch below leaves _sdkResp empty because it is only assigned at the end.
                    modelInfo.enc_type = int.Parse(response.data.BODY.SignalingEncType);
                    modelInfo.enc_key = response.data.BODY.SignalingEncKey;
                    modelInfo.enc_load = response.data.BODY.SignalingEncLoad;
                    modelInfo.timeout = int.Parse(response.data.BODY.SignalingTimeOut);
                    // Kept for the arg 2 request, which sends it as clientId.
                    _clientId = response.data.BODY.ClientID;
                    _sdkResp = JsonConvert.SerializeObject(modelInfo);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.Error);
            }
            // Set outside the try so the waiting SDK call is released even when parsing throws.
            _RegisterEvent.Set();
        }

        private void HandleGetP2PDevice(object obj)
        {
            object[] objects = obj as object[];
            if (objects == null || objects.Length != 2 || objects[1] != this)
                return;

            //清空事件监听列表
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice._ID, HandleGetP2PDevice);
            IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice response = objects[0] as IModelDataHandle.NetData.CloudEyes.S_GetP2PDevice;
            GetStunTurnInfo p2pInfoModel = new GetStunTurnInfo();
            try
            {
                if (response.code == 0)
                {
                    // The STUN and TURN addresses and credentials are copied into GetStunTurnInfo,
                    // whose JSON becomes the SDK's reply.
                    p2pInfoModel.stun = response.data.BODY.StunUrl;
                    p2pInfoModel.turn = response.data.BODY.TurnUrl;
                    p2pInfoModel.turnUser = response.data.BODY.TurnUsername;
                    p2pInfoModel.turnPwd = response.data.BODY.TurnCredential;
                    _sdkResp = JsonConvert.SerializeObject(p2pInfoModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.Error);
            }
            // Releases the wait for arg 2 whether or not the code was 0.
            _InfoEvent.Set();
        }

        private void OnGetSDCardInfo(object param)
        {
            object[] args = param as object[];
            // The context {this, deviceCode, begin} comes back as a four-element array with the
            // response first.
            if (4 != args.Length)
            {
                return;
            }
            if (this != args[1])
            {
                return;
            }

            IModelDataHandle.NetData.CloudEyes.S_GetSDCardInfo response = args[0] as IModelDataHandle.NetData.CloudEyes.S_GetSDCardInfo;
            object records = null;
            if (null == response)
            {
                MessageBox_Ext.Show("请求SD卡信息失败!");
            }
            else if (response.code != 0)
            {
                NetDataCommon.ShowNetMsg(response);
            }
            else
            {
                // Status 0 hands the query to the SDK and returns without raising a list event.
                // Statuses 1, 2 and 3 show a message and then report null, and any other status
                // reports null with no message.
                switch (response.data.cardStatus)
                {
                    case 0:
                        //重置播放控件
                        _player.VlcPlayer.Reset(DrareTra.Contracts.PlayType.SdCardPlayBack);
                        // The result is only turned into a string and not used; in this class, SD
                        // card records reach subscribers only through HandleDailyResult.
                        var ret = _player.VlcPlayer.UserAction("GetSDCardPlayList", ((DateTime)args[3]).ToString("yyyy-MM-dd")).ToString();
                        return;
                    case 1:
                        MessageBox_Ext.Show("存储卡不可用!");
                        break;
                    case 3:
                        MessageBox_Ext.Show("存储卡格式化中!");
                        break;
                    case 2:
                        MessageBox_Ext.Show("设备暂未安装存储卡!");
                        break;
                }
            }
            // Reached on failure and on non-zero card statuses, always passing null.
            this.OnGetMediaListResult?.Invoke(records);
        }
    }
}
