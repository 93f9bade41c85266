/*
 * View model for a window that lists the cameras linked to one IoT device and lets the user toggle
 * or remove those links. A constructor copies the device fields from a device or alarm detail view
 * model, then InitCommand creates the four commands. Loading queries the linked cameras, and when
 * the tree type is empty or "-1" it also fetches the icon and the tree type. Each request
 * registers a listener on EventMgr under the response type's fixed id, and the callbacks
 * unregister it once a reply arrives. Replies update InfoList, RelCount, IsReleatedIOT, TreeType
 * and CreateTime, whose setters raise change notifications for the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CyveNo.Views.IOT.Utils;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using static CyveNo.ViewModels.NetDataCommon;
using Newtonsoft.Json;
using DrareTra;
using IModelDataHandle;
using static CyveNo.Views.IOT.VM.IoTRelDeviceWindowVM;
using NetData = IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes.IOT;

namespace CyveNo.Views.IOT.VM
{
    public class IoTRelDeviceWindowVM : ViewModelBase
    {

        /// <summary>
        /// Starts at "-1", which LoadedCommand_Excute treats like an empty value: the tree source
        /// is unknown and has to be fetched through GetStatuInfo.
        /// </summary>
        private string m_treeType = "-1";
        public string Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                _Icon = value;
                OnPropertyChanged(() => Icon);
            }
        }
        public string TreeType
        {
            get
            {
                return m_treeType;
            }
            set
            {
                m_treeType = value;
                OnPropertyChanged(() => TreeType);
            }
        }
        /// <summary>
        /// The setter also raises IsReleatedIOT, so anything bound to that flag is re-read whenever
        /// a new list is assigned.
        /// </summary>
        public List<RelDeviceDetailVM> InfoList
        {
            get { return _InfoList; }
            set
            {
                _InfoList = value;
                OnPropertyChanged(() => InfoList);
                OnPropertyChanged(() => IsReleatedIOT);
            }
        }

        
        /// <summary>
        /// Adding items to this list raises no notification; only assigning InfoList does, which is
        /// why CallBackQueryDevice assigns a copy after filling it.
        /// </summary>
        public List<RelDeviceDetailVM> _InfoList = new List<RelDeviceDetailVM>();

        private string deviceCode = "";

        public string DeviceType
        {
            get
            {
                return deviceType;
            }
            set
            {
                deviceType = value;
                OnPropertyChanged(() => DeviceType);
            }
        }


        public string DeviceCode
        {
            get
            {
                return deviceCode;
            }
            set
            {
                deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }
        private string deviceName = "";
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }
        public int RelCount
        {
            get
            {
                return relCount;
            }
            set
            {
                relCount = value;
                OnPropertyChanged(() => RelCount);
            }
        }
        /// <summary>
        /// Starts true. It becomes false when a query fails, returns no cameras or yields no reply
        /// object, and true when at least one camera comes back.
        /// </summary>
        private bool isReletedIOT = true;
        public bool IsReleatedIOT
        {
            get
            {
                return isReletedIOT;
            }
            set
            {
                isReletedIOT = value;
                OnPropertyChanged(() => IsReleatedIOT);
            }
        }

        public string CreateTime
        {
            get
            {
                return createTime;
            }
            set
            {
                createTime = value;
                OnPropertyChanged(() => CreateTime);
            }
        }



        #region "IOT属性"

        /// <summary>
        /// Public field. Writing it directly skips the change notification that DeviceTreeLocation
        /// raises.
        /// </summary>
        public string deviceTreeLocation;

        private string longitude;

        private string deviceType;

        private string deviceModel;

        private string latitude;

        private bool onlineStatus;

        private int relCount;

        private string createTime;
    

        public string DeviceTreeLocation
        {
            get => deviceTreeLocation;
            set
            {
                deviceTreeLocation = value;
                OnPropertyChanged(() => DeviceTreeLocation);
            }
        }

        public string Longitude
        {
            get => longitude;
            set
            {
                longitude = value;
                OnPropertyChanged(() => Longitude);
            }
        } 
        public string DeviceModel
        {
            get => deviceModel;
            set
            {
                deviceModel = value;
                OnPropertyChanged(() => DeviceModel);
            }
        }

        public string Latitude
        {
            get => latitude;
            set
            {
                latitude = value;
                OnPropertyChanged(() => Latitude);
            }
        }
        public bool OnlineStatus
        {
            get => onlineStatus;
            set
            {
                onlineStatus = value;
                OnPropertyChanged(() => OnlineStatus);
                // OnlineStatusStr has no setter of its own, so its change is announced here
                // whenever OnlineStatus is set.
                OnPropertyChanged(() => OnlineStatusStr);
            }
        }
        public string OnlineStatusStr
        {
            get
            {
                // Online or offline label derived from OnlineStatus.
                return this.OnlineStatus ? "在线" : "离线";
            }
        }
        #endregion

        public CommandBase LoadedCommand
        {
            get;
            set;
        }
        public CommandBase DoCheckCommand
        {
            get;
            set;
        }
        public CommandBase UnSetRelCmd
        {
            get;
            set;
        }
        public CommandBase RefleshCmd
        {
            get;
            set;
        }

        /// <summary>
        /// Copies the device's fields and sets RelCount to 0 until the camera query answers. A null
        /// TreeType becomes "", which loading treats as unknown, so the tree type is then fetched.
        /// </summary>
        public IoTRelDeviceWindowVM(IoTDeviceDetailVM origin)
        {
            this.DeviceCode = origin.DeviceCode;
            this.DeviceName = origin.DeviceName;
            this.RelCount = 0;

            this.Longitude = origin.Longitude;
            this.Latitude = origin.Latitude;
            this.DeviceTreeLocation = origin.deviceTreeLocation;
            this.DeviceType = origin.DeviceType;
            this.DeviceModel = origin.DeviceModel;
            this.OnlineStatus = origin.OnlineStatus;
            this.CreateTime = origin.CreateTime;
            this.TreeType = origin.TreeType??"";
            this.Icon = origin.Icon;
            InitCommand();
        }
        /// <summary>
        /// Same copy as the device constructor, taking the fields from an alarm detail view model
        /// instead.
        /// </summary>
        public IoTRelDeviceWindowVM(IoTAlarmDetailVM origin)
        {
            this.DeviceCode = origin.DeviceCode;
            this.DeviceName = origin.DeviceName;
            this.RelCount = 0;

            this.Longitude = origin.Longitude;
            this.Latitude = origin.Latitude;
            this.DeviceTreeLocation = origin.deviceTreeLocation;
            this.DeviceModel = origin.DeviceModel;
            this.DeviceType = origin.DeviceType;
            this.OnlineStatus = origin.OnlineStatus;
            this.CreateTime = origin.CreateTime;
            this.TreeType = origin.TreeType??"";
            this.Icon = origin.Icon;
            InitCommand();
        }
        /// <summary>
        /// Leaves DeviceCode as "" and TreeType as "-1". CreateTime is the current time, for
        /// example "14:05".
        /// </summary>
        public IoTRelDeviceWindowVM()
        {
            CreateTime = DateTime.Now.ToString("HH:mm");
            InitCommand();
        }

        /// <summary>
        /// Every constructor calls this; until it runs, the command properties are null.
        /// </summary>
        private void InitCommand()
        {
            this.LoadedCommand = new CommandBase(LoadedCommand_Excute, null);
            this.DoCheckCommand = new CommandBase(DoCheckCmd_Excute, null);
            this.UnSetRelCmd = new CommandBase(UnSetRelCmd_Excute, null);
            this.RefleshCmd = new CommandBase(RefleshCmd_Excute, null);
        }
        private string _Icon;

        /// <summary>
        /// Always refreshes the camera list. The icon and the tree type are requested only while
        /// TreeType is empty or "-1". A new IOTUtils is created per call, and the icon arrives
        /// later through the callback.
        /// </summary>
        private void LoadedCommand_Excute(object obj)
        {
            this.GetRelDeviceByIotDeviceCode();
            if (string.IsNullOrWhiteSpace(TreeType) || TreeType == "-1")
            {
                new IOTUtils().GetIcon(DeviceCode,(url)=> 
                {
                    Icon = url;
                });
                GetStatuInfo();
            }
        }

        /// <summary>
        /// Runs after a camera's switches are toggled. Only one camera may keep its video pop-up
        /// on. For example, if camera A is on and the user turns on B, opens holds A and B and the
        /// user is asked to confirm. If the user cancels, B is switched back off and nothing is
        /// sent. If the user confirms, A is turned off and both its switches are posted, and then
        /// B's capture and pop-up switches are posted.
        /// </summary>
        private void DoCheckCmd_Excute(object obj)
        {

            var info = obj as RelDeviceDetailVM;
            if (info.OpenVideoPopUp)
            {
                //关闭其他避免关联弹窗
                var opens = InfoList.Where(p => p.OpenVideoPopUp).ToList();
                // The threshold is above 1 because opens also contains info itself.
                if (opens.Count > 1)
                {
                    bool? result = MessageBox_Ext.Show("联动视频弹窗，限定只能开启一路，若确认要开启该路的摄像头的联动直播弹窗，将关闭其他摄像头的联动弹窗？", "提示", "取消", "确认开启");
                    if (result != true)
                    {
                        // B's flag is reset about 1000 ms later through the helper, and the method
                        // returns before any request is sent, so the server keeps the earlier
                        // state.
                        AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("关闭视频弹窗开关选项",()=>
                        {
                            info.OpenVideoPopUp = false;
                        },1000);
                      
                        return;
                    }
                }
                for (int i = 0; i < opens.Count; i++)
                {
                    var target = opens[i];
                    if(target.DeviceCode!= info.DeviceCode)
                    {
                        target.OpenVideoPopUp = false;
                        // The capture switch for the target is re-sent with its current value, so
                        // only its pop-up actually changes.
                        SetVideoPopUpSwitch(target);
                        SetCaptureSwitch(target);
                    }
                }
            }
            // Both switches are posted even if only one changed; each request carries just its own
            // flag as "1" or "0".
            this.SetCaptureSwitch(info);
            this.SetVideoPopUpSwitch(info);
        }
        private void UnSetRelCmd_Excute(object obj)
        {
            var info = obj as RelDeviceDetailVM;
            UnSetRel(info);
        }

        private void RefleshCmd_Excute(object obj)
        {
            this.GetRelDeviceByIotDeviceCode();
        }

        /// <summary>
        /// 获取相关联的摄像头
        /// </summary>
        private void GetRelDeviceByIotDeviceCode()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("iotDeviceCode", DeviceCode);

            EventMgr.AddListener(S_QueryByIOTDevice._ID, CallBackQueryDevice);
            HttpMgr.SendPost(S_QueryByIOTDevice._ID, S_QueryByIOTDevice._URL, dict);
        }


        /// <summary>
        /// 获取IOT状态数据
        /// </summary>
        private void GetStatuInfo()
        {
            EventMgr.AddListener(NetData.CloudEyes.S_GatherStateInfo._ID, this.CallBackGatherStatuInfo);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCodeList", DeviceCode);
            dict.Add("infoType", "2");
            HttpMgr.SendPost(NetData.CloudEyes.S_GatherStateInfo._ID, NetData.CloudEyes.S_GatherStateInfo._URL, dict, DeviceCode);
        }


        /// <summary>
        /// Sends this camera's pop-up flag to the same endpoint and callback that SetCaptureSwitch
        /// uses.
        /// </summary>
        private void SetVideoPopUpSwitch(RelDeviceDetailVM info)
        {

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("iotDeviceCode", DeviceCode);
            dict.Add("deviceCode", info.DeviceCode);
            dict.Add("openVideoPopUp", info.OpenVideoPopUp ? "1" : "0");

            EventMgr.AddListener(NetData.CloudEyes.IOT.S_SetIotCapAndVideo._ID, CallBackSetIotCapAndVideo);
            HttpMgr.SendPost(NetData.CloudEyes.IOT.S_SetIotCapAndVideo._ID, NetData.CloudEyes.IOT.S_SetIotCapAndVideo._URL, dict);
        }
        /// <summary>
        /// Sends this camera's capture flag as "1" or "0"; a failure is only reported, and the
        /// local flag is not rolled back.
        /// </summary>
        private void SetCaptureSwitch(RelDeviceDetailVM info)
        {

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("iotDeviceCode", DeviceCode);
            dict.Add("deviceCode", info.DeviceCode);
            dict.Add("openCaptrue", info.OpenCapture ? "1" : "0");

            EventMgr.AddListener(NetData.CloudEyes.IOT.S_SetIotCapAndVideo._ID, CallBackSetIotCapAndVideo);
            HttpMgr.SendPost(NetData.CloudEyes.IOT.S_SetIotCapAndVideo._ID, NetData.CloudEyes.IOT.S_SetIotCapAndVideo._URL, dict);
        }



        /// <summary>
        /// 解除关联关系
        /// </summary>
        /// <param name="info"></param>
        private void UnSetRel(RelDeviceDetailVM info)
        {
            var devices = new List<DeviceObject>() {
                new DeviceObject()
                {
                    deviceCode = info.DeviceCode,
                    deviceTreeType = info.deviceTreeType.ToString()
                }
            };
          var json = JsonConvert.SerializeObject(devices);

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("iotDeviceCode", DeviceCode);
            dict.Add("deviceObject", json);
            dict.Add("eventType", "0");
            dict.Add("iotDeviceTreeType", TreeType);
            EventMgr.AddListener(NetData.CloudEyes.IOT.S_AddOrDelRelDevice._ID, CallBackAddOrDelRelDevice);
            HttpMgr.SendPost(NetData.CloudEyes.IOT.S_AddOrDelRelDevice._ID, NetData.CloudEyes.IOT.S_AddOrDelRelDevice._URL, dict);

        }

        #region 回调

        /// <summary>
        /// 回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackGatherStatuInfo(object pArgs)
        {
            // Expects an array whose first item is the response. Any other shape, or a null
            // response, returns before the listener is removed.
            object[] arr = pArgs as object[];
            if (arr == null || arr.Count() != 2)
            {
                return;
            }

            NetData.CloudEyes.S_GatherStateInfo data = arr[0] as NetData.CloudEyes.S_GatherStateInfo;

            if (data == null)
            {
                return;
            }
            EventMgr.RemoveListener(NetData.CloudEyes.S_GatherStateInfo._ID, CallBackGatherStatuInfo);
            if (data.code != 0)
            {
                LogHelper.WriteLog("获取iot设备树来源失败", LogType.Error);
                return;
            }

            // Exactly one entry is expected because only one device code was sent. A tree type
            // like "3,5" becomes "3". With zero or several entries an error is logged and TreeType
            // keeps its old value.
            if (data.data != null && data.data.Length == 1)
            {
                //iot树的值有可能是以逗号分开的
                TreeType = data.data[0].treeType.Contains(",")?data.data[0].treeType.Split(',')[0] : data.data[0].treeType;
                return;
            }
            LogHelper.WriteLog("获取iot设备树来源异常", LogType.Error);
        }

        private void CallBackQueryDevice(object pArgs)
        {
            EventMgr.RemoveListener(S_QueryByIOTDevice._ID, CallBackQueryDevice);
            // Here the argument is the response object itself, not an array as in
            // CallBackGatherStatuInfo.
            S_QueryByIOTDevice data = pArgs as S_QueryByIOTDevice;

            if (data != null)
            {
                if (data.code != 0)
                {
                    NetDataCommon.ShowNetMsg(data);
                    LogHelper.WriteLog("根据iot设备码查询关联摄像头失败", LogType.Error);
                    // On failure the server's message is shown and the view is marked as having no
                    // links, but InfoList keeps its earlier items.
                    RelCount = 0;
                    this.IsReleatedIOT = false;
                    return;
                }
                if (data.data != null && data.data.Count > 0)
                {
                    // This assignment notifies the view while the list is still empty; the items
                    // are added afterwards.
                    InfoList = new List<RelDeviceDetailVM>();
                    foreach (var item in data.data)
                    {
                        RelDeviceDetailVM vm = new RelDeviceDetailVM()
                        {
                            DeviceCode = item.deviceCode,
                            OpenCapture = item.openCaptrue == 1,
                            OpenVideoPopUp = item.openVideoPopUp == null ? false : item.openVideoPopUp.Value == 1,
                            OnlineStatus = item.onlineStatus,
                            DeviceName=item.deviceName,
                            deviceTreeType=item.deviceTreeType,
                        };
                        InfoList.Add(vm);
                    }
                    // Reassigning a copy raises the InfoList notification again, now with every
                    // item present.
                    InfoList = new List<RelDeviceDetailVM>(InfoList);
                    RelCount = InfoList.Count;
                    // Always true in this branch, since at least one camera was returned.
                    this.IsReleatedIOT = RelCount > 0;
                }
                else
                {
                    RelCount = 0;
                    this.IsReleatedIOT = false;
                }

                //更新时间
                CreateTime = DateTime.Now.ToString("HH:mm");
            }
            else
            {
                RelCount = 0;
                this.IsReleatedIOT = false;
            }
        }

        /// <summary>
        /// Only reports failures. On success nothing changes, because the switch was already set
        /// locally.
        /// </summary>
        private void CallBackSetIotCapAndVideo(object pArgs)
        {
            EventMgr.RemoveListener(NetData.CloudEyes.IOT.S_SetIotCapAndVideo._ID, CallBackSetIotCapAndVideo);
            NetData.CloudEyes.IOT.S_SetIotCapAndVideo data = pArgs as NetData.CloudEyes.IOT.S_SetIotCapAndVideo;

            if (data != null)
            {
                if (data.code != 0)
                {
                    NetDataCommon.ShowNetMsg(data);
                    LogHelper.WriteLog("根据iot设备码查询关联摄像头失败", LogType.Error);
                    return;
                }
            }
        }
        private void CallBackAddOrDelRelDevice(object pArgs)
        {
            EventMgr.RemoveListener(NetData.CloudEyes.IOT.S_AddOrDelRelDevice._ID, CallBackAddOrDelRelDevice);
            NetData.CloudEyes.IOT.S_AddOrDelRelDevice data = pArgs as NetData.CloudEyes.IOT.S_AddOrDelRelDevice;

            if (data != null)
            {
                if (data.code != 0)
                {
                    NetDataCommon.ShowNetMsg(data);
                    LogHelper.WriteLog("取消关联失败" + data,LogType.Error);
                    return;
                }

                // After a successful unlink the load command runs again. It re-queries the camera
                // list, and it also fetches the icon and tree type if TreeType is still empty or
                // "-1".
                LoadedCommand.Execute(null);
            }
        }

        #endregion

    }

    /// <summary>
    /// Serialized by Newtonsoft.Json with its field names as the JSON keys, for the deviceObject
    /// parameter in UnSetRel.
    /// </summary>
    public class DeviceObject
    {
        public string deviceCode;
        public string deviceTreeType;
    }
}
