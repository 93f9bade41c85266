/*
 * Backs an IoT device detail view with status text, identifiers, coordinates, tree location and a
 * date-grouped status log. An instance is filled either by copying an IoTAlarmDetailVM or from
 * just a device code with an optional location and tree type, and every constructor calls InitCmd
 * to build the commands. LoadedCmd then requests whatever is still missing: detail, status log,
 * full tree path and icon. Each request registers an EventMgr listener for its response ID before
 * sending through HttpMgr. The matching callback removes that listener and writes the reply into
 * properties, whose setters notify the view.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Utils;
using CyveNo.ViewModels;
using CyveNo.Views.IOT.Model;
using CyveNo.Views.IOT.Utils;
using IModelDataHandle.NetData.CloudEyes.IOT;

namespace CyveNo.Views.IOT.VM
{
    public class IoTDeviceDetailVM : ViewModelBase
    {
        private string _IMEI = "";
        public string IMEI
        {
            get => _IMEI;
            set
            {
                _IMEI = value;
                OnPropertyChanged(() => IMEI);
            }
        }
        private string _MAC = "";
        public string MAC
        {
            get => _MAC;
            set
            {
                _MAC = value;
                OnPropertyChanged(() => MAC);
            }
        }
        private string _CTEI = "";
        public string CTEI
        {
            get => _CTEI;
            set
            {
                _CTEI = value;
                OnPropertyChanged(() => CTEI);
            }
        }

        private string _Icon = "";
        public string Icon
        {
            get => _Icon;
            set
            {
                _Icon = value;
                OnPropertyChanged(() => Icon);
            }
        }
        
        #region --属性--
        private bool isShowIOTSetting;
        public bool IsShowIOTSetting
        {
            get { return isShowIOTSetting; }
            set { isShowIOTSetting = value; OnPropertyChanged(() => IsShowIOTSetting); }
        }

        private bool isException;
        public bool IsException
        {
            get { return isException; }
            // Also notifies StatusStr, because that text depends on this flag.
            set { isException = value; OnPropertyChanged(() => IsException); OnPropertyChanged(() => StatusStr); }
        }

        /// <summary>
        /// Shows the exception text only for device types "1" and "2"; for any other type the flag
        /// is ignored and the online state decides. For example, with DeviceType "3", IsException
        /// true and OnlineStatus false, this returns the offline text.
        /// </summary>
        public string StatusStr
        {
            get
            {
                if (isException)
                {
                    if (DeviceType == "1" || DeviceType == "2")
                        return "异常";
                }

                return OnlineStatus ? "设备正常" : "设备离线";
            }
        }
        /// <summary>
        /// Defaults to "0", so StatusStr cannot show the exception text until a real type arrives.
        /// </summary>
        private string deviceType = "0";
        public string DeviceType
        {
            get { return deviceType; }
            // Notifies StatusStr, since the type decides whether the exception flag is shown.
            set { deviceType = value; OnPropertyChanged(() => DeviceType); OnPropertyChanged(() => StatusStr); }
        }
        private string deviceName;
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; OnPropertyChanged(() => DeviceName); }
        }

        private string deviceCode;
        public string DeviceCode
        {
            get { return deviceCode; }
            set { deviceCode = value; OnPropertyChanged(() => DeviceCode); }
        }
        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; OnPropertyChanged(() => Content); }
        }
        private string createTime;
        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; OnPropertyChanged(() => CreateTime); }
        }
        public string deviceTreeLocation;
        public string DeviceTreeLocation
        {
            get { return deviceTreeLocation; }
            set { deviceTreeLocation = value; OnPropertyChanged(() => DeviceTreeLocation); }
        }
        private string longitude;
        public string Longitude
        {
            get { return longitude; }
            set { longitude = value; OnPropertyChanged(() => Longitude); }
        }
        private string latitude;
        public string Latitude
        {
            get { return latitude; }
            set { latitude = value; OnPropertyChanged(() => Latitude); }
        }
        private bool onlineStatus;
        public bool OnlineStatus
        {
            get { return onlineStatus; }
            // Raises both derived texts, because StatusStr and OnlineStatusStr each read this
            // flag.
            set { onlineStatus = value; OnPropertyChanged(() => OnlineStatus); OnPropertyChanged(() => StatusStr); OnPropertyChanged(() => OnlineStatusStr); }
        }
        public string OnlineStatusStr => OnlineStatus ? "在线" : "离线";

        // 产品型号
        private string deviceModel;
        public string DeviceModel
        {
            get { return deviceModel; }
            set { deviceModel = value; OnPropertyChanged(() => DeviceModel); }
        }

        // 01序列号
        private string ctei;
        public string Ctei
        {
            get { return ctei; }
            set { ctei = value; OnPropertyChanged(() => Ctei); }
        }
        /// <summary>
        /// Created non-null, so the log callback can call Count, FirstOrDefault and Add on it
        /// without a null check; each element is one day's group of entries.
        /// </summary>
        private ObservableCollection<IoTDeviceLogs> statuLogs = new ObservableCollection<IoTDeviceLogs>();
        public ObservableCollection<IoTDeviceLogs> StatuLogs
        {
            get { return statuLogs; }
            set { statuLogs = value; OnPropertyChanged(() => StatuLogs); }
        }

        /// <summary>
        /// Defaults to "-1", which is non-blank, so LoadedCmd treats it as a usable tree type for
        /// the path request unless a constructor overwrites it.
        /// </summary>
        private string m_treeType = "-1";
        public string TreeType
        {
            get { return m_treeType; }
            set { m_treeType = value; OnPropertyChanged(() => TreeType); }
        }

        /// <summary>
        /// Always constructed up front; the constructors call GetLiveMsInfo on it, and the detail
        /// callback sets IsMsDevice from the device type.
        /// </summary>
        MsDeviceInfo _MsDevice = new MsDeviceInfo();
        public MsDeviceInfo MsDevice
        {
            get { return _MsDevice; }
            set { _MsDevice = value;OnPropertyChanged(() => MsDevice); }
        }

        #endregion

        #region --命令--
        /// <summary>
        /// 刷新
        /// </summary>
        public CommandBase RefleshCmd { get; set; }

        /// <summary>
        /// Re-fetches only the detail; the status log, path and icon are not reloaded.
        /// </summary>
        private void RefleshCmd_Excute(object obj)
        {
            GetIotDeviceDetail();
        }

        /// <summary>
        /// 加载
        /// </summary>
        public CommandBase LoadedCmd { get; set; }

        /// <summary>
        /// Fetches detail only while DeviceName is blank, which is the case after the code-only
        /// constructor; the copy constructor has already filled it. The status log is requested on
        /// every load.
        /// </summary>
        private void LoadedCmd_Excute(object obj)
        {
            if (string.IsNullOrWhiteSpace(DeviceName))
            {
                GetIotDeviceDetail();
            }

            GetStatusLog();
            // The path is requested only when no location is known and a tree type is available to
            // send as "type".
            if (string.IsNullOrWhiteSpace(DeviceTreeLocation)
                && !string.IsNullOrWhiteSpace(TreeType))
            {
                GetFullPath();
            }
            // The icon arrives through a callback and is assigned to Icon when it is reported.
            new Utils.IOTUtils().GetIcon(DeviceCode, (url) =>
            {
                Icon = url;
            });

        }

        #endregion

        #region --构造函数--
        /// <summary>
        /// Builds only the commands, so DeviceCode stays null until it is set from outside.
        /// </summary>
        public IoTDeviceDetailVM()
        {
            InitCmd();
        }

        /// <summary>
        /// Copies the alarm view model's fields so the view can show them before any request
        /// returns. CreateTime is stamped with the current hour and minute.
        /// </summary>
        public IoTDeviceDetailVM(IoTAlarmDetailVM origin)
        {
            this.DeviceName = origin.DeviceName;
            this.DeviceCode = origin.DeviceCode;
            this.DeviceModel = origin.DeviceModel;
            this.DeviceTreeLocation = origin.DeviceTreeLocation;
            this.Ctei = origin.Ctei;
            this.Content = origin.Content;
            this.Latitude = origin.Latitude;

            this.Longitude = origin.Longitude;
            // Stored as text because the path request sends it as a string parameter.
            this.TreeType = origin.TreeType.ToString();
            this.DeviceType = origin.DeviceType;
            this.OnlineStatus = origin.OnlineStatus;
            CreateTime = DateTime.Now.ToString("HH:mm");
            IMEI=origin.Imei;
            CTEI=origin.Ctei;
            // Joins the two MAC values with a slash, for example "A" and "B" give "A/B".
            MAC=origin.MAC1+"/"+origin.MAC2;
            InitCmd();

            // The flag is copied from the source, and live info is then requested for the same
            // device code.
            MsDevice.IsMsDevice = origin.MsDevice.IsMsDevice;
            MsDevice.GetLiveMsInfo(origin.DeviceCode);
        }

        /// <summary>
        /// DeviceName stays null here, so LoadedCmd will always request the detail.
        /// </summary>
        public IoTDeviceDetailVM(string deviceCode, string deviceTreeLocation = null, string treeType = null)
        {
            this.DeviceTreeLocation = deviceTreeLocation;
            this.DeviceCode = deviceCode;
            this.TreeType = treeType;
            InitCmd();
            MsDevice.GetLiveMsInfo(deviceCode);
        }

        private void InitCmd()
        {
            // The settings entry is shown for every role type except 4.
            IsShowIOTSetting = LoginUserModel.roleType != 4;
            LoadedCmd = new CommandBase(LoadedCmd_Excute, null);
            RefleshCmd = new CommandBase(RefleshCmd_Excute, null);
        }

        /// <summary>
        /// 获取设备路径
        /// </summary>
        void GetFullPath()
        {
            // The listener is registered before sending so the response has a handler;
            // CallBackGetFullPath removes it.
            EventMgr.AddListener(S_GetDeviceFullPath._ID, CallBackGetFullPath);
            Dictionary<string, string> pPostData = new Dictionary<string, string>();
            pPostData.Add("deviceCode", this.DeviceCode);
            pPostData.Add("type", this.TreeType);
            // Sent as GET, unlike the detail and log requests, which are POSTs.
            HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, pPostData);
        }

        void GetIotDeviceDetail()
        {
            Dictionary<string, string> pPostData = new Dictionary<string, string>();
            pPostData.Add("deviceCodes", this.DeviceCode);
            // "reqSource" is sent only when no location is known yet, and in that case the detail
            // callback fills DeviceTreeLocation from the reply.
            if (string.IsNullOrWhiteSpace(DeviceTreeLocation))
            {
                pPostData.Add("reqSource", "1");
            }
            EventMgr.AddListener(S_GetIotDeviceDetail._ID, CallBackGetIotDevcieDetail);
            HttpMgr.SendPost(S_GetIotDeviceDetail._ID, S_GetIotDeviceDetail._URL, pPostData);
        }

        /// <summary>
        /// LoadedCmd uses the defaults, so only the first page of up to 20 entries is loaded.
        /// </summary>
        void GetStatusLog(string pageNo="1", string pageSize = "20")
        {
            Dictionary<string, string> pPostData = new Dictionary<string, string>();
            pPostData.Add("pageSize", pageSize);
            pPostData.Add("pageNo", pageNo);
            pPostData.Add("deviceCode", this.DeviceCode);
            EventMgr.AddListener(S_GetIotStatusLog._ID, CallBackGetIotStatusLog);
            HttpMgr.SendPost(S_GetIotStatusLog._ID, S_GetIotStatusLog._URL, pPostData);
        }


        private void CallBackGetFullPath(object pArg)
        {
            S_GetDeviceFullPath pNetData = pArg as S_GetDeviceFullPath;

            if (pNetData == null)
                return;
            // Removed only after the cast succeeds, so a payload of another type leaves the
            // listener registered.
            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, CallBackGetFullPath);
            if (pNetData.code != 0)
            {
                LogHelper.WriteLog("打开IOT设备详情窗口获取设备路径失败", DrareTra.Helpers.LogType.ERROR);
                return;
            }
            else
            {
                if (pNetData.data != null && pNetData.data.Count > 0)
                {
                    if (pNetData.data?.Count > 0)
                    {
                        List<NetDataGroupInfo> ListName = new List<NetDataGroupInfo>();
                        string pid="";
                        int num = pNetData.data.Count;                    
                        // Finds the root node, meaning one whose pid matches no node's id in the
                        // list; if several qualify, the last one wins.
                        foreach (NetDataGroupInfo note in pNetData.data)
                        {
                            if (pNetData.data.Find(t => t.id == note.pid) != null)
                                continue;
                            pid = note.pid;
                        }
                        // Walks down from the root by repeatedly taking the first node whose pid
                        // equals the current id, for at most data.Count steps. For example, A(id
                        // 1, pid 0), B(id 2, pid 1) and C(id 3, pid 2) give root pid "0", then A,
                        // B and C in turn. If no child matches, pid stays the same and the loop
                        // just counts down.
                        do
                        {
                            NetDataGroupInfo item = pNetData.data.Find(t => t.pid== pid);
                            if (item != null)
                            {
                                pid = item.id;
                                ListName.Add(item);                               
                            }
                            num--;
                        }
                        while (num>0);
                        
                        // Overwrites any existing location with the names joined by " > ", for
                        // example "A > B > C".
                        DeviceTreeLocation = string.Join(" > ", ListName.Select(t => t.name));

                    }


                }
            }


        }

        private void CallBackGetIotDevcieDetail(object pArg)
        {
            // Removed before the null check, unlike the path callback, so the listener is gone
            // even for an unexpected payload.
            EventMgr.RemoveListener(S_GetIotDeviceDetail._ID, CallBackGetIotDevcieDetail);
            S_GetIotDeviceDetail pNetData = pArg as S_GetIotDeviceDetail;

            if (pNetData == null)
                return;
            if (pNetData.code != 0)
            {
                NetDataCommon.ShowNetMsg(pNetData);
                LogHelper.WriteLog("获取iot设备详情失败", DrareTra.Helpers.LogType.ERROR);
                return;
            }
            else
            {
                if (pNetData.data != null && pNetData.data.Count > 0)
                {
                    // Only the first returned record is used.
                    IotDeviceDetailDto item = pNetData.data[0];
                    
                    Ctei = item.ctei;
                    DeviceModel = item.deviceModel;
                    // Only the value 1 counts as online; any other value shows the device as
                    // offline.
                    OnlineStatus = item.onlineStatus == 1;
                    DeviceName = item.deviceName;
                    DeviceType = item.deviceType;
                    IMEI = item.imei;
                    CTEI = item.ctei;
                    MAC = $"{item.MAC1}/{item.MAC2}";
                    if (!string.IsNullOrWhiteSpace(item.longitude))
                    {
                        Double longitudeValue = Convert.ToDouble(item.longitude);
                        Longitude = longitudeValue.ToString("f6");
                    }
                    if (!string.IsNullOrWhiteSpace(item.latitude))
                    {
                        Double latitudeValue = Convert.ToDouble(item.latitude);
                        Latitude = latitudeValue.ToString("f6");
                    }

                    // Device type "3" is what marks the device for MsDevice here.
                    MsDevice.IsMsDevice = item.deviceType == "3";
                    // A location already supplied by a constructor or the path lookup takes
                    // priority over the reply's location.
                    if (string.IsNullOrWhiteSpace(DeviceTreeLocation))
                    {
                        DeviceTreeLocation = item.location;                   
                    }
                }
            }
            // Runs after an empty reply too, but not after an error code, which returns earlier.
            CreateTime = DateTime.Now.ToString("HH:mm");

        }

        private void CallBackGetIotStatusLog(object obj)
        {
            EventMgr.RemoveListener(S_GetIotStatusLog._ID, CallBackGetIotStatusLog);
            S_GetIotStatusLog pNetData = obj as S_GetIotStatusLog;

            if (pNetData == null)
                return;
            // Cleared before the result is examined, so a failed request shows no exception. A
            // failure also replaces StatuLogs with an empty collection.
            IsException = false;
            if (pNetData.code != 0)
            {
                NetDataCommon.ShowNetMsg(pNetData);
                LogHelper.WriteLog("获取iot状态日志失败", DrareTra.Helpers.LogType.ERROR);
                StatuLogs = new ObservableCollection<IoTDeviceLogs>();

                return;
            }
            else
            {
                if (pNetData.data != null && pNetData.data.Count > 0)
                {
                    // The ObservableCollection bound to the view is changed on the UI dispatcher
                    // at Background priority rather than on the calling thread.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新数据",
                        () =>
                        {
                            // Set true if any entry in this page has exception == 1.
                            IsException = pNetData.data.Any(p => p.exception == 1);
                            for (int i = 0; i < pNetData.data.Count; i++)
                            {
                                IotStatusLogDto item = pNetData.data[i];

                                // DateTime.Parse throws if createTime cannot be parsed, which ends
                                // the rest of this batch.
                                DateTime time = DateTime.Parse(item.createTime);

                                // The date text is the grouping key; entries from the same day
                                // share one IoTDeviceLogs group.
                                var dateStr = time.ToString("yyyy年MM月dd日");

                                var data = new IoTDeviceLog() { Time = time.ToString("HH:mm:ss"), HasException = item.exception == 1 };
                                // For alertType 7, the description comes from antiBullyType and
                                // goes into FanBaLing. Only case 0 also fills Content, with the
                                // keyword, and an unlisted antiBullyType leaves both fields empty.
                                if (item.alertType == 7)
                                {
                                    switch (item.antiBullyType)
                                    {
                                        case 0:
                                            data.FanBaLing = "识别到关键词告警,";
                                            data.Content = "关键词：" + item.keyWord;
                                            break;
                                        case 1:
                                            data.FanBaLing = "有人按下拾音器告警键";
                                            break;
                                        case 2:
                                            data.FanBaLing = "识别到哭闹声";
                                            break;
                                        case 3:
                                            data.FanBaLing = "识别到打砸声";
                                            break;
                                        case 4:
                                            data.FanBaLing = "识别到尖叫声";
                                            break;
                                        case 5:
                                            data.FanBaLing = "识别到其他异常声";
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    data.Content = item.content;
                                }

                                IoTDeviceLogs exList = null;
                                if (StatuLogs.Count > 0)
                                {
                                    // Groups already in StatuLogs are matched too, including ones
                                    // added by earlier loads, because a successful load does not
                                    // clear the collection.
                                    exList = StatuLogs.FirstOrDefault(p => p.Date.Equals(dateStr));
                                }
                                if (exList == null)
                                {
                                    var log = new IoTDeviceLogs() { Date = dateStr, LogsDatas = new ObservableCollection<IoTDeviceLog>() { data } };


                                    StatuLogs.Add(log);
                                }
                                else
                                {
                                    // If the matched group's LogsDatas is null, the entry is
                                    // dropped.
                                    exList.LogsDatas?.Add(data);
                                }
                            }
                            return;
                        }, DispatcherPriority.Background);
                }


            }


        }

        #endregion
    }

    /// <summary>
    /// One date heading with its entries; Date holds text such as the formatted day built in the
    /// log callback.
    /// </summary>
    public class IoTDeviceLogs : ViewModelBase
    {
        private string date;
        public string Date
        {
            get { return date; }
            set { date = value; OnPropertyChanged(() => Date); }
        }

        private ObservableCollection<IoTDeviceLog> logsDatas = new ObservableCollection<IoTDeviceLog>();
        public ObservableCollection<IoTDeviceLog> LogsDatas
        {
            get { return logsDatas; }
            set { logsDatas = value; OnPropertyChanged(() => LogsDatas); }
        }
    }

    /// <summary>
    /// One log line: Time is the hour, minute and second, FanBaLing holds the type-7 alert
    /// description, and HasException marks entries whose exception value was 1.
    /// </summary>
    public class IoTDeviceLog : ViewModelBase
    {

        private string time;
        public string Time
        {
            get { return time; }
            set { time = value; OnPropertyChanged(() => Time); }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; OnPropertyChanged(() => Content); }
        }

        private string fanBaLing;
        public string FanBaLing
        {
            get { return fanBaLing; }
            set { fanBaLing = value; OnPropertyChanged(() => FanBaLing); }
        }

        private bool hasException;
        public bool HasException
        {
            get { return hasException; }
            set { hasException = value; OnPropertyChanged(() => HasException); }
        }


    }
}
