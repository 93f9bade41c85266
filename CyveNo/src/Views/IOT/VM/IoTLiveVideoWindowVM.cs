/*
 * Shows live video from the camera linked to an IoT device, in a window opened either from an IoT
 * alert (IotLiveVideoDto) or from a message-centre entry (MsgMoveModel). Loading puts a
 * single-pane FastPlayerCtrl into the window and then sends HTTP requests. Each request registers
 * an EventMgr listener under its ID just before it is sent, and the matching callback removes that
 * listener when it accepts a reply. The gather-state reply fills the shared cameraItem and starts
 * playback, either from a URL the message model carried in or from a media URL requested first,
 * after a GB35114 Ukey play-count check. Player state changes are mapped onto bound UI flags
 * through SetPlayUI, and closing the window unhooks the player and releases it.
 */
using CefSharp;
using HandyControl.Controls;
using ICSharpCode.SharpZipLib.Zip;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPinyin;
using QRCoder;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Json;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Security.Principal;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xaml;
using CALVOTEC.Views.Controls;
using DrareTra;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.Jpush;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Net;
using CyveNo.SaveData;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.ViewModels;
using CyveNo.Views.IOT.Model;
using CyveNo.Views.IOT.Utils;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Views.SettingPage;
using IModelDataHandle.NetData.CloudEyes.IOT;
using CyveNo.Event;
using CyveNo.Sdk;

namespace CyveNo.Views.IOT.VM
{
    /// <summary>
    /// View model bound by IoTLiveVideoWindow; the window is handed in through the constructor so
    /// the player can be placed into its grPlayer and the window closed from here.
    /// </summary>
    public class IoTLiveVideoWindowVM : ViewModelBase
    {
        /// <summary>
        /// Related cameras other than the one being played. Both relation callbacks replace the
        /// whole list rather than editing it.
        /// </summary>
        public List<RelDeviceDetailVM> _InfoList = new List<RelDeviceDetailVM>();
        public List<RelDeviceDetailVM> InfoList
        {
            get => _InfoList;
            set
            {
                // The setter also raises IsReleatedIOT so bindings re-read it, although its value
                // is actually derived in the RelCount setter.
                _InfoList = value;
                this.OnPropertyChanged(() => InfoList);
                this.OnPropertyChanged(() => IsReleatedIOT);
            }
        }
        /// <summary>
        /// The instance created here is changed in place by CallBackGetIotDeviceDetai (IsMsDevice
        /// and GetLiveMsInfo), not replaced.
        /// </summary>
        private MsDeviceInfo _MsDevice = new MsDeviceInfo();
        public MsDeviceInfo MsDevice
        {
            get => _MsDevice;
            set
            {
                _MsDevice = value;
                this.OnPropertyChanged(() => MsDevice);
            }
        }

        /// <summary>
        /// Backing fields for the playback UI flags, mostly written in groups by SetPlayUI.
        /// _playing, both _canBe… flags and _isShowBackground start true until the first SetPlayUI
        /// call overwrites them.
        /// </summary>
        bool _useFP;
        bool _videoWait;
        bool _playing = true;
        bool _isEnabledToolsBar;
        bool _canBePlayBtnControl = true;
        bool _canBePlayAgainBtnControl = true;
        bool _isShowWeakNet;
        bool _isShowBackground = true;
        bool _isLoading;
        bool _isPlayAgainVisible;
        string _titleStr;

        public bool UseFP
        {
            get => _useFP;
            set
            {
                _useFP = value;
                this.OnPropertyChanged(() => UseFP);
            }
        }

        public bool VideoWait
        {
            get => _videoWait;
            set
            {
                _videoWait = value;
                this.OnPropertyChanged(() => VideoWait);
            }
        }

        public bool Playing
        {
            get => _playing;
            set
            {
                _playing = value;
                this.OnPropertyChanged(() => Playing);
            }
        }

        public bool IsEnabledToolsBar
        {
            get => _isEnabledToolsBar;
            set
            {
                _isEnabledToolsBar = value;
                this.OnPropertyChanged(() => IsEnabledToolsBar);
            }
        }

        public bool CanBePlayBtnControl
        {
            get => _canBePlayBtnControl;
            set
            {
                _canBePlayBtnControl = value;
                this.OnPropertyChanged(() => CanBePlayBtnControl);
            }
        }

        public bool CanBePlayAgainBtnControl
        {
            get => _canBePlayAgainBtnControl;
            set
            {
                _canBePlayAgainBtnControl = value;
                this.OnPropertyChanged(() => CanBePlayAgainBtnControl);
            }
        }

        public bool IsShowWeakNet
        {
            get => _isShowWeakNet;
            set
            {
                _isShowWeakNet = value;
                this.OnPropertyChanged(() => IsShowWeakNet);
            }
        }

        public bool IsShowBackground
        {
            get => _isShowBackground;
            set
            {
                _isShowBackground = value;
                this.OnPropertyChanged(() => IsShowBackground);
            }
        }

        public bool IsShowLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                this.OnPropertyChanged(() => IsShowLoading);
            }
        }

        public bool IsPlayAgainVisible
        {
            get => _isPlayAgainVisible;
            set
            {
                _isPlayAgainVisible = value;
                this.OnPropertyChanged(() => IsPlayAgainVisible);
            }
        }

        public string TitleStr
        {
            get => _titleStr;
            set
            {
                _titleStr = value;
                this.OnPropertyChanged(() => TitleStr);
            }
        }

        /// <summary>
        /// All commands are built by InitCommand at the end of the constructor, so they exist
        /// before the window binds to them.
        /// </summary>
        public CommandBase LoadCmd { get; set; }
        public CommandBase ShowDetailCmd { get; set; }
        public CommandBase SettingCmd { get; set; }
        public CommandBase VideoWinClosedCmd { get; set; }
        public CommandBase Window_DeactivatedCmd { get; set; }
        public CommandBase PreviewCmd { get; set; }
        public CommandBase RefreshCmd { get; set; }
        string _Icon;
        public string Icon
        {
            get => _Icon; set
            {
                _Icon = value;
                this.OnPropertyChanged(() => Icon);
            }
        }
        /// <summary>
        /// Close path: notifies other listeners, drops the pending gather-state listener, detaches
        /// the player state handler and releases the player.
        /// </summary>
        private void VideoWinCloseExcute(object obj)
        {
            // The payload is the IoT code and camera code joined with no separator, e.g. "A1" +
            // "C9" gives "A1C9".
            EventMgr.TriggerEvent(EventId.NotifyCloseMsgLiveBox, IotDeviceCode + FreDeviceCode);
            // Needed when the window closes before the gather-state reply arrived; otherwise
            // CallBackDeviceInfo has already removed this listener and the call has nothing to
            // remove.
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
            // m_fastPlayerCtrl is still null if the window closes before LoadCmd ran Init, so both
            // the unhooking and Dispose are skipped then.
            if (m_fastPlayerCtrl != null)
            {
                (m_fastPlayerCtrl.GetPlayerFormCtl(0)).PlayerStateChanged -= PlayerStateChangedHandle;
            }
            Dispose();
        }

        /// <summary>
        /// Target of Window_DeactivatedCmd; deactivating the window does nothing.
        /// </summary>
        private void RalleRel_Deactivated(object sender)
        {
        }

        /// <summary>
        /// Order matters: Init must create m_fastPlayerCtrl before LoadData sends requests, because
        /// the callbacks end in PlayUrl, which only logs and returns while the player is null.
        /// SetPlayUI(1) resets the UI and SetPlayUI(2) then shows the loading state.
        /// </summary>
        private void LoadCmd_Excute(object obj)
        {
            SetPlayUI(1);
            Init();
            SetPlayUI(2);
            LoadData();
        }
        /// <summary>
        /// Set once in InitCommand from the login role.
        /// </summary>
        private bool isShowIOTSetting;
        public bool IsShowIOTSetting
        {
            get => isShowIOTSetting;
            set
            {
                isShowIOTSetting = value;
                this.OnPropertyChanged(() => IsShowIOTSetting);
            }
        }

        string deviceType;
        public string DeviceType
        {
            get => deviceType;
            set
            {
                deviceType = value;
                this.OnPropertyChanged(() => DeviceType);
            }
        }
        string msgId;
        public string MsgId
        {
            get => msgId;
            set
            {
                msgId = value;
                this.OnPropertyChanged(() => MsgId);
            }
        }
        string iotDeviceCode;
        public string IotDeviceCode
        {
            get => iotDeviceCode;
            set
            {
                iotDeviceCode = value;
                this.OnPropertyChanged(() => IotDeviceCode);
            }
        }
        string freDeviceCode;
        public string FreDeviceCode
        {
            get => freDeviceCode;
            set
            {
                freDeviceCode = value;
                this.OnPropertyChanged(() => FreDeviceCode);
            }
        }
        string _ioTDeviceName;
        public string IoTDeviceName
        {
            get => _ioTDeviceName;
            set
            {
                _ioTDeviceName = value;
                this.OnPropertyChanged(() => IoTDeviceName);
            }
        }
        string content;
        public string Content
        {
            get => content;
            set
            {
                content = value;
                this.OnPropertyChanged(() => Content);
            }
        }
        /// <summary>
        /// Starts as "-1" and keeps that until the IoT device detail reply overwrites it with the
        /// device type.
        /// </summary>
        string m_treeType = "-1";
        public string TreeType
        {
            get => m_treeType;
            set
            {
                m_treeType = value;
                this.OnPropertyChanged(() => TreeType);
            }
        }
        string createTime;
        public string CreateTime
        {
            get => createTime;
            set
            {
                createTime = value;
                this.OnPropertyChanged(() => CreateTime);
            }
        }
        ImageSource iotIcon;
        public ImageSource IotIcon
        {
            get => iotIcon;
            set
            {
                iotIcon = value;
                this.OnPropertyChanged(() => IotIcon);
            }
        }


        /// <summary>
        /// IoT device online state; true only when the detail reply reports onlineStatus 1.
        /// </summary>
        bool onlineStatus;
        public bool OnlineStatus
        {
            get => onlineStatus;
            set
            {
                onlineStatus = value;
                // OnlineStatusStr is computed from this value, so its change is raised here as
                // well.
                this.OnPropertyChanged(() => OnlineStatus);
                this.OnPropertyChanged(() => OnlineStatusStr);
            }
        }

        /// <summary>
        /// Display label: 在线 when OnlineStatus is true, 离线 otherwise.
        /// </summary>
        public string OnlineStatusStr => OnlineStatus ? "在线" : "离线";

        RelDeviceDetailVM currentRelDevice;
        public RelDeviceDetailVM CurrentRelDevice
        {
            get => currentRelDevice;
            set
            {
                currentRelDevice = value;
                this.OnPropertyChanged(() => CurrentRelDevice);
            }
        }

        bool isReletedIOT;
        public bool IsReleatedIOT
        {
            get => isReletedIOT;
            set
            {
                isReletedIOT = value;
                this.OnPropertyChanged(() => IsReleatedIOT);
            }
        }

        /// <summary>
        /// Number of entries in InfoList, set right after each list replacement.
        /// </summary>
        int relCount;
        public int RelCount
        {
            get => relCount;
            set
            {
                relCount = value;
                // Derives IsReleatedIOT: 0 gives false, 2 gives true.
                IsReleatedIOT = relCount > 0;
                this.OnPropertyChanged(() => RelCount);
            }
        }

        string deviceModel;
        public string DeviceModel
        {
            get => deviceModel;
            set
            {
                deviceModel = value;
                this.OnPropertyChanged(() => DeviceModel);
            }
        }

        /// <summary>
        /// Longitude and Latitude hold text already formatted to six decimals by
        /// CallBackGetIotDeviceDetai.
        /// </summary>
        string longitude;
        public string Longitude
        {
            get => longitude;
            set
            {
                longitude = value;
                this.OnPropertyChanged(() => Longitude);
            }
        }

        string latitude;
        public string Latitude
        {
            get => latitude;
            set
            {
                latitude = value;
                this.OnPropertyChanged(() => Latitude);
            }
        }

        /// <summary>
        /// Written by both GetIotAlertInfoCallBack (from the alert) and CallBackGetIotDeviceDetai
        /// (from the device detail); whichever reply is handled last sets the shown value. The
        /// constructor also sets it for message-centre windows.
        /// </summary>
        string deviceTreeLocation;
        public string DeviceTreeLocation
        {
            get => deviceTreeLocation;
            set
            {
                deviceTreeLocation = value;
                this.OnPropertyChanged(() => DeviceTreeLocation);
            }
        }

        /// <summary>
        /// Path of the played camera in the device tree, built by CallBackGetFullPath with " &gt; "
        /// between names.
        /// </summary>
        string fredeviceTreeLocation;
        public string FreDeviceTreeLocation
        {
            get => fredeviceTreeLocation;
            set
            {
                fredeviceTreeLocation = value;
                this.OnPropertyChanged(() => FreDeviceTreeLocation);
            }
        }

        /// <summary>
        /// Chooses which requests LoadData sends. A constructor argument of any other type leaves
        /// it at 0.
        /// </summary>
        int videoWindowType = 0;    // 0：Iot告警  1：消息中心或消息回放

        /// <summary>
        /// Alert detail kept from GetIotAlertInfoCallBack; its icon URL and friend device list are
        /// read right after it is stored.
        /// </summary>
        IModelDataHandle.NetData.CloudEyes.AlertInfo.IOTAlertInfoDetailDto m_AlertInfo;
        IModelDataHandle.NetData.CloudEyes.IOT.IotDeviceDetailDto m_IotDeviceInfo;
        /// <summary>
        /// Host window: Init puts the player into its grPlayer, and Preview and the play-error path
        /// close it.
        /// </summary>
        IoTLiveVideoWindow m_VideoWin;
        CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer> m_fastPlayerCtrl;

        /// <summary>
        /// Describes the camera being played. Its id, name and flags come from the constructor; the
        /// object is then passed to UIHelper.GetDeviceInfomation, and its deviceSource is read for
        /// the GB35114 checks.
        /// </summary>
        CameraItemVM cameraItem = new CameraItemVM();
        /// <summary>
        /// Takes its data from either a MsgMoveModel or an IotLiveVideoDto; for any other object
        /// only the commands are created and every code stays null.
        /// </summary>
        public IoTLiveVideoWindowVM(object obj, IoTLiveVideoWindow videoWindow)
        {
            if (obj is MsgMoveModel)
            {
                var model = obj as MsgMoveModel;

                // Message-centre case. currentUrl is preset from model.PlayUrl, so once the camera
                // info arrives CallBackDeviceInfo plays that URL directly instead of requesting a
                // new one.
                videoWindowType = 1;
                m_VideoWin = videoWindow;

                IotDeviceCode = model.IotDeviceCode;
                FreDeviceCode = model.DeviceCode;
                IotIcon = model.IconImageUrl;
                currentUrl = model.PlayUrl;
                Content = model.Content;
                // A time that cannot be parsed leaves CreateTime empty; CallBackQueryDevice later
                // fills in the current time in that case.
                if (!string.IsNullOrWhiteSpace(model?.createTime))
                {
                    DateTime pvalue = System.DateTime.Today;
                    if (DateTime.TryParse(model.createTime, out pvalue))
                    {
                        // Output is the year followed by 年, the month by 月 and the day by 日, then
                        // the 24-hour time with seconds.
                        CreateTime = pvalue.ToString("yyyy年MM月dd日 HH:mm:ss");
                    }
                }
                DeviceTreeLocation = model.DeviceTreeLocation;
                IoTDeviceName = model.IotDeviceName;

                cameraItem.id = model.DeviceCode;
                cameraItem.DisplayName = model.IotDeviceName;
                cameraItem.TreeNodeType = (int)ChannelTreeItemTypeEnum.Normal;
                cameraItem.videoIsDisable = 1;
            }
            else if (obj is IotLiveVideoDto)
            {
                var model = obj as IotLiveVideoDto;
                // Alert case: only the IDs are known here. Content, time and names come from
                // GetIotAlertInfoCallBack, and the play URL from GetDeviceMediaUrl.
                videoWindowType = 0;
                m_VideoWin = videoWindow;

                MsgId = model.id;
                IotDeviceCode = model.iotDeviceCode;
                FreDeviceCode = model.freDeviceCode;

                cameraItem.id = model.freDeviceCode;
                cameraItem.DisplayName = model.iotDeviceName;
                cameraItem.TreeNodeType = (int)ChannelTreeItemTypeEnum.Normal;
                cameraItem.videoIsDisable = 1;
            }

            InitCommand();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // Both window types fetch the IoT device detail. They differ only in where the
            // related-camera list comes from: the IoT-code query for message-centre windows, the
            // alert detail for alert windows.
            if (videoWindowType == 1)
            {
                GetRelDeviceByIotDeviceCode();
                GetDeviceDetail();
            }
            else if (videoWindowType == 0)
            {
                GetIotAlertInfo();
                GetDeviceDetail();
            }

            // Sent for both types; its reply is what starts playback.
            GetGatherStateInfo();
            //加载IOT设备的图标
            IOTUtils utils = new IOTUtils();
            // Icon is filled from the URL passed to the callback and is separate from IotIcon,
            // which GetIotAlertInfoCallBack sets.
            utils.GetIcon(IotDeviceCode, (url) => { Icon = url; });
        }
        private void InitCommand()
        {
            // Role type 4 hides the IoT setting entry.
            IsShowIOTSetting = DrareTra.LoginUserModel.roleType != 4;


            LoadCmd = new CommandBase(LoadCmd_Excute, null);
            ShowDetailCmd = new CommandBase(ShowDetailCmd_Excute, null);
            SettingCmd = new CommandBase(SettingCmd_Excute, null);
            VideoWinClosedCmd = new CommandBase(VideoWinCloseExcute, null);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
            PreviewCmd = new CommandBase(Preview, null);
            RefreshCmd = new CommandBase(RefreshExcute, null);
        }

        /// <summary>
        /// Refresh re-requests a media URL through QueryVideo; it does not reuse the current
        /// currentUrl.
        /// </summary>
        private void RefreshExcute(object obj)
        {
            QueryVideo();
        }

        private void ShowDetailCmd_Excute(object obj)
        {
            // The detail window is created and shown modally through AsyncExecuteAppUIInvoke, with
            // the IoT code and the current DeviceTreeLocation.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"打开设备详情窗口", () =>
            {
                IoTDeviceDetailWindow win = new IoTDeviceDetailWindow(IotDeviceCode, DeviceTreeLocation);
                win.ShowDialog();
            });
        }

        /// <summary>
        /// obj is the device code of the clicked camera. The played camera is kept apart from
        /// InfoList, so it is checked first and InfoList is searched only for the others.
        /// </summary>
        private void Preview(object obj)
        {
            CameraItemVM pvalue = new CameraItemVM();
            RelDeviceDetailVM pDto = null;
            string deviceCode = obj as string;
            if (deviceCode == CurrentRelDevice?.DeviceCode)
            {
                pDto = CurrentRelDevice;
            }
            else
            {
                pDto = InfoList.Where(p => p.DeviceCode == deviceCode).FirstOrDefault();
            }
            // An unknown code builds no preview, but the window is still closed below.
            if (pDto != null)
            {
                pvalue.id = pDto.DeviceCode;
                pvalue.DisplayName = pDto.DeviceName;
                pvalue.TreeNodeType = (int)ChannelTreeItemTypeEnum.Normal;
                pvalue.videoIsDisable = 1;
                pvalue.onlineStatus = pDto.OnlineStatus;
                pvalue.treeType = pDto.deviceTreeType.ToString();
                // The preview item copies the online status and tree type from the relation entry,
                // which the item built in the constructor does not have.
                AlarmMessageMgr.GotoPreView(pvalue);
            }
            // Only windows opened from an alert also tell the IoT web window to close.
            if (videoWindowType == 0)
            {
                DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyCloseIotWebWindow, null);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"关闭联动直播窗口", () =>
            {
                // Runs for every preview request, whether or not a device was found.
                m_VideoWin?.Close();
            });
        }

        /// <summary>
        /// 打开设置页面IOT页去
        /// </summary>
        /// <param name="obj"></param>
        private void SettingCmd_Excute(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"打开设置窗口", () =>
            {
                // Tab index 10 is passed to the constructor and also written to VM.SelectTabIndex.
                SettingWindow window = new SettingWindow(10);
                window.VM.SelectTabIndex = 10;
                window.ShowDialog();
            });
        }

        /// <summary>
        /// 获取摄像头绑定的设备信息
        /// </summary>
        private void GetRelDeviceByIotDeviceCode()
        {
            // The listener is added before posting so that a fast reply is not missed;
            // CallBackQueryDevice removes it.
            Dictionary<string, string> formItems = new Dictionary<string, string>();
            formItems.Add("iotDeviceCode", IotDeviceCode);
            DrareTra.Event.EventMgr.AddListener(S_QueryByIOTDevice._ID, CallBackQueryDevice);
            HttpMgr.SendPost(S_QueryByIOTDevice._ID,
                             S_QueryByIOTDevice._URL,
                             formItems);
        }


        /// <summary>
        /// 查看了消息，设置已读
        /// </summary>
        private void SetIotAlertViewStatus()
        {
            // Marks the alert MsgId as viewed; the reply is only checked so that a failure can be
            // logged.
            Dictionary<string, string> formItems = new Dictionary<string, string>();
            formItems.Add("id", MsgId);
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.IOT.S_SetIotAlertViewStatus._ID, CallBackSetIotAlertViewStatus);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.IOT.S_SetIotAlertViewStatus._ID,
                             IModelDataHandle.NetData.CloudEyes.IOT.S_SetIotAlertViewStatus._URL,
                             formItems);
        }

        /// <summary>
        /// 获取IOT信息
        /// </summary>
        private void GetDeviceDetail()
        {
            // deviceCodes carries just the one IoT code, and the callback reads only the first
            // element of the reply.
            Dictionary<string, string> formItems = new Dictionary<string, string>();
            formItems.Add("deviceCodes", IotDeviceCode);
            formItems.Add("reqSource", "1");
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.IOT.S_GetIotDeviceDetail._ID, CallBackGetIotDeviceDetai);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.IOT.S_GetIotDeviceDetail._ID,
                             IModelDataHandle.NetData.CloudEyes.IOT.S_GetIotDeviceDetail._URL,
                             formItems);
        }

        /// <summary>
        /// 获取摄像头信息
        /// </summary>
        private void GetGatherStateInfo()
        {
            // The extra arguments FreDeviceCode and this come back as elements 1 and 2 of the
            // reply array, where CallBackDeviceInfo uses them to accept only its own reply.
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
            Dictionary<string, string> formItems = new Dictionary<string, string>();
            formItems.Add("deviceCodeList", FreDeviceCode);
            // The info type list is sent exactly as written here.
            formItems.Add("infoType", "1,2,3,5,11,16");
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID,
                             IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._URL,
                             formItems,
                             FreDeviceCode, this);
        }

        /// <summary>
        /// 若窗口是IoT告警打开，根据iot告警警情Id获取相关信息
        /// </summary>
        private void GetIotAlertInfo()
        {
            // Only used for alert windows, where MsgId is the alert id taken from the
            // IotLiveVideoDto.
            Dictionary<string, string> formItems = new Dictionary<string, string>();
            formItems.Add("id", MsgId);
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetIotAlertInfo._ID, GetIotAlertInfoCallBack);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetIotAlertInfo._ID,
                             IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetIotAlertInfo._URL,
                             formItems);
        }

        /// <summary>
        /// 获取摄像头播放地址
        /// </summary>
        private void GetDeviceMediaUrl()
        {
            // Used both for the first play (from CallBackDeviceInfo) and for refresh (from
            // QueryVideo); the reply goes to CallBackGetLiveUrl.
            Dictionary<string, string> formItems = new Dictionary<string, string>();
            formItems.Add("deviceCode", FreDeviceCode);
            formItems.Add("mediaType", "1");//实时播放
            formItems.Add("encrypt", "1");
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._ID, CallBackGetLiveUrl);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._ID,
                             IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._URL,
                             formItems);
        }

        /// <summary>
        /// deviceCode is also passed as the extra argument, so CallBackGetFullPath can ignore
        /// replies for other devices.
        /// </summary>
        private void GetFullPath(string deviceCode, string treeType)
        {
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, CallBackGetFullPath);

            Dictionary<string, string> formItems = new Dictionary<string, string>();
            formItems.Add("deviceCode", deviceCode);
            formItems.Add("type", treeType);
            HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID,
                            IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._URL,
                             formItems, deviceCode);
        }

        /// <summary>
        /// Builds the relation list for message-centre windows from the cameras linked to the IoT
        /// code.
        /// </summary>
        private void CallBackQueryDevice(object pArgs)
        {
            DrareTra.Event.EventMgr.RemoveListener(S_QueryByIOTDevice._ID, CallBackQueryDevice);
            S_QueryByIOTDevice backInfo = pArgs as S_QueryByIOTDevice;
            if (backInfo != null)
            {
                // On a non-zero code the method shows the server message, logs and returns, which
                // also skips the CreateTime fallback below.
                if (backInfo.code != 0)
                {
                    NetDataCommon.ShowNetMsg(backInfo);
                    DrareTra.Helpers.LogHelper.WriteLog("根据iot设备码查询关联摄像头失败", LogType.Error);
                    return;
                }
                else
                {

                    if (backInfo.data != null && backInfo.data.Count > 0)
                    {
                        var relList = new List<RelDeviceDetailVM>();
                        foreach (var item in backInfo.data)
                        {
                            // openVideoPopUp is nullable; a missing value counts as false, and
                            // only 1 counts as true for both flags.
                            RelDeviceDetailVM vm = new RelDeviceDetailVM()
                            {
                                DeviceCode = item.deviceCode,//String	摄像头设备码
                                OpenCapture = item.openCaptrue == 1,
                                OpenVideoPopUp = item.openVideoPopUp.HasValue ? item.openVideoPopUp.Value == 1 : false,
                                OnlineStatus = item.onlineStatus,//Number	在线状态（1在线  2不在线）
                                DeviceName = item.deviceName,//String	String 摄像头设备名称
                                deviceTreeType = item.deviceTreeType,
                            };
                            // The played camera becomes CurrentRelDevice and gets its tree path
                            // requested; every other camera goes into the list. A reply of 3
                            // cameras that includes FreDeviceCode gives InfoList 2 entries and
                            // RelCount 2.
                            if (vm.DeviceCode == FreDeviceCode)
                            {
                                CurrentRelDevice = vm;
                                GetFullPath(vm.DeviceCode, vm.deviceTreeType.ToString());
                            }
                            else
                            {
                                relList.Add(vm);
                            }
                        }
                        // Replaced only when the reply has data; an empty reply keeps the previous
                        // list and count.
                        InfoList = relList;
                        RelCount = InfoList.Count;
                    }
                }
                // The only place CreateTime falls back to the current time, so alert windows with
                // an unparsable time keep it empty.
                if (string.IsNullOrWhiteSpace(CreateTime))
                {
                    CreateTime = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
                }
            }
        }

        /// <summary>
        /// Removes its listener and logs when the server reports a failure; nothing else depends on
        /// this reply.
        /// </summary>
        private void CallBackSetIotAlertViewStatus(object obj)
        {
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.IOT.S_SetIotAlertViewStatus._ID, CallBackSetIotAlertViewStatus);
            var model = obj as IModelDataHandle.NetData.CloudEyes.IOT.S_SetIotAlertViewStatus;
            if (model != null)
            {
                if (model.code != 0)
                {
                    LogHelper.WriteLog($"设置iot联动直播已读失败", LogType.Error);
                }
            }
        }

        /// <summary>
        /// Fills the IoT device fields from the first detail entry. A null reply returns before
        /// anything is touched.
        /// </summary>
        private void CallBackGetIotDeviceDetai(object obj)
        {
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.IOT.S_GetIotDeviceDetail._ID, CallBackGetIotDeviceDetai);
            var backInfo = obj as IModelDataHandle.NetData.CloudEyes.IOT.S_GetIotDeviceDetail;

            if (backInfo == null)
            {
                return;
            }
            // A non-zero code shows the server message and logs; the fields keep their earlier
            // values.
            if (backInfo.code != 0)
            {
                NetDataCommon.ShowNetMsg(backInfo);
                DrareTra.Helpers.LogHelper.WriteLog($"获取iot设备详情失败", DrareTra.Helpers.LogType.Error);
            }
            else
            {
                if (backInfo.data != null && backInfo.data.Count > 0)
                {
                    var item = backInfo.data[0];
                    DeviceModel = item.deviceModel;
                    // 1 is online; any other value counts as offline.
                    OnlineStatus = item.onlineStatus == 1;

                    DeviceTreeLocation = item.location;
                    if (!string.IsNullOrWhiteSpace(item.longitude))
                    {
                        double pvalue= Convert.ToDouble(item.longitude);
                        Longitude = pvalue.ToString("f6");
                    }
                    if (!string.IsNullOrWhiteSpace(item.latitude))
                    {
                        double pvalue = Convert.ToDouble(item.latitude);
                        Latitude = pvalue.ToString("f6");
                    }

                    TreeType = item.deviceType;
                    m_IotDeviceInfo = item;
                    // deviceType "3" marks an Ms device; GetLiveMsInfo is then called with the
                    // device code either way.
                    MsDevice.IsMsDevice = (item.deviceType == "3");
                    MsDevice.GetLiveMsInfo(item.deviceCode);

                }
            }
        }

        /// <summary>
        /// Handles the media URL reply and hands the URL to PlayUrl, which also covers refresh.
        /// </summary>
        private void CallBackGetLiveUrl(object obj)
        {
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._ID, CallBackGetLiveUrl);
            var backInfo = obj as IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl;
            if (backInfo == null)
            {
                return;
            }
            if (backInfo.code != 0)
            {
                NetDataCommon.ShowNetMsg(backInfo);
            }
            else
            {
                // A reply without data yields a null URL here.
                currentUrl = backInfo.data?.url;
                if (string.IsNullOrWhiteSpace(currentUrl))
                {
                    LogHelper.WriteLog("联动直播窗口获取url为空:", LogType.Error);
                    // An empty URL is logged and the UI reset to state 1, then the same value is
                    // passed on to PlayUrl.
                    SetPlayUI(1);
                }
                PlayUrl(currentUrl);
            }
        }


        ///<summary>
        ///iot告警警情回调
        /// </summary>
        private void GetIotAlertInfoCallBack(object pArg)
        {
            // Fills alert text, time, names, icon and the relation list for alert windows. A reply
            // of another type returns before the listener is removed.
            var backInfo = pArg as IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetIotAlertInfo;
            if (backInfo == null)
            {
                return;
            }

            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetIotAlertInfo._ID, GetIotAlertInfoCallBack);

            if (backInfo.code != 0)
            {
                // A non-zero code shows the server message and leaves every field unchanged.
                NetDataCommon.ShowNetMsg(backInfo);
                return;
            }


            // 添加的告警详情
            Content = backInfo.data?.content;
            if (!string.IsNullOrWhiteSpace(backInfo.data?.createTime))
            {
                DateTime pvalue = System.DateTime.Today;
                if (DateTime.TryParse(backInfo.data?.createTime, out pvalue))
                {
                    CreateTime = pvalue.ToString("yyyy年MM月dd日 HH:mm:ss");
                }
            }
            IoTDeviceName = backInfo.data?.deviceName;
            // Tree location segments are joined with ">" and no spaces, unlike the " > " used for
            // FreDeviceTreeLocation.
            DeviceTreeLocation = string.Join(">", backInfo.data?.deviceTreeLocation);
            m_AlertInfo = backInfo.data;
            if (!string.IsNullOrWhiteSpace(m_AlertInfo.iotIcon))
            {
                // The BitmapImage is created through AsyncExecuteAppUIInvoke, so the image object
                // is made on the UI side the bindings use.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备图标", () =>
                {
                    IotIcon = new BitmapImage(new Uri(m_AlertInfo.iotIcon));
                });
            }

            // Same split as CallBackQueryDevice, but built from the alert's friend devices and
            // without the capture and pop-up flags.
            if (m_AlertInfo.friendDeviceInfoList != null && m_AlertInfo.friendDeviceInfoList.Count > 0)
            {
                var relList = new List<RelDeviceDetailVM>();
                foreach (var item in m_AlertInfo.friendDeviceInfoList)
                {
                    RelDeviceDetailVM vm = new RelDeviceDetailVM();
                    vm.DeviceCode = item.deviceCode;
                    vm.DeviceName = item.deviceName;
                    vm.deviceTreeType = item.treeType;
                    vm.OnlineStatus = item.onlineStatus;
                    if (vm.DeviceCode == FreDeviceCode)
                    {
                        CurrentRelDevice = vm;
                        GetFullPath(vm.DeviceCode, vm.deviceTreeType.ToString());
                    }
                    else
                    {
                        relList.Add(vm);
                    }
                }
                InfoList = relList;
                RelCount = InfoList.Count;
            }
        }

        ///<summary>
        ///-> 获取设备全路径
        /// </summary>
        private void CallBackGetFullPath(object pArg)
        {
            // Expects [response, deviceCode]. Replies for other devices return early and leave the
            // listener registered until this device's reply arrives.
            object[] objArgs = pArg as object[];
            if (objArgs == null || objArgs.Count() != 2)
            {
                return;
            }
            if (objArgs[1] as string != FreDeviceCode)
            {
                return;
            }
            var backInfo = objArgs[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath;
            if (backInfo == null)
            {
                return;
            }
            else
            {
                DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, CallBackGetFullPath);
                if (backInfo.code != 0)
                {
                    DrareTra.Helpers.LogHelper.WriteLog("打开IOT设备详情窗口获取设备路径失败", DrareTra.Helpers.LogType.Error);
                }
                else
                {
                    if (backInfo.data != null && backInfo.data.Count > 0)
                    {
                        if (backInfo.data?.Count > 0)
                        {
                            var list = new List<IModelDataHandle.ResponseModel.NetDataGroupInfo>();
                            string pid = "";
                            int count = backInfo.data.Count;
                            foreach (var note in backInfo.data)
                            {
                                // The root is any node whose pid matches no id in the list; if
                                // several match, the last one found wins.
                                if (backInfo.data.Find(t => t.id == note.pid) == null)
                                {
                                    pid = note.pid;
                                }
                            }

                            // Walks down from the root, picking each time the first node whose pid
                            // is the current id. For A(id 1, pid 0), B(id 2, pid 1), C(id 3, pid
                            // 2) the root pid is "0", the loop adds A, B, C and the result is "A >
                            // B > C".
                            do
                            {
                                var child = backInfo.data.Find(t => t.pid == pid);
                                if (child != null)
                                {
                                    pid = child.id;
                                    list.Add(child);
                                }

                                // count limits the walk to as many steps as there are nodes; a
                                // step that finds no child adds nothing but still uses up one
                                // step.
                                count--;
                            } while (count > 0);

                            FreDeviceTreeLocation = string.Join(" > ", list.Select(t => t.name));
                        }
                    }
                }
            }

        }

        #region 播放摄像头实时视频

        /// <summary>
        /// 检查网络
        /// </summary>
        private void CheckNetWork()
        {
            // Only shows a notice when InternetHelper.Status is false; the return ends this method
            // and does not stop the caller.
            if (!DrareTra.Helpers.InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
        }

        /// <summary>
        /// 播放错误提示
        /// </summary>
        private void ShowPlayErrorTip()
        {
            // Shown by the PlayError and StopError path, right after CheckNetWork.
            MessageBox_Ext.Show("视频无法播放，请重试！");
        }

        /// <summary>
        /// Set from the message model or from the media URL reply; it is played by
        /// CallBackDeviceInfo and used in the player state log lines.
        /// </summary>
        string currentUrl = string.Empty;//当前播放地址
        /// <summary>
        /// 播放窗口的UI交互相关
        /// </summary>
        private void SetPlayUI(int uiType)
        {
            // Sets the UI flags for one state: 1 reset before play, 2 loading, 3 and 6 playing
            // (identical values), 4 playing with the toolbar off, 5 failed or ended with the
            // replay button, 7 waiting for video. States 1 and 4 leave the two CanBe… flags as
            // they were, and any other number changes nothing.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放页面的UI页面交互", () =>
            {
                switch (uiType)
                {
                    //播放之前重置UI
                    case 1:
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = true;
                        IsEnabledToolsBar = false;
                        IsPlayAgainVisible = false;
                        VideoWait = false;
                        break;

                    //播放中UI
                    case 2:
                        VideoWait = false;
                        Playing = false;
                        IsShowLoading = true;
                        IsShowBackground = false;
                        IsEnabledToolsBar = true;
                        CanBePlayBtnControl = false;
                        CanBePlayAgainBtnControl = true;
                        IsPlayAgainVisible = false;
                        break;

                    //播放状态UI
                    case 3:
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = true;
                        IsEnabledToolsBar = true;
                        IsPlayAgainVisible = false;
                        VideoWait = false;
                        break;
                    // Like state 3, but the toolbar is disabled and CanBePlayBtnControl is left as
                    // it was.
                    case 4:
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        IsEnabledToolsBar = false;
                        IsPlayAgainVisible = false;
                        VideoWait = false;
                        break;

                    //播放失败或者播放结束
                    case 5:
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = true;
                        IsEnabledToolsBar = true;
                        CanBePlayBtnControl = false;
                        CanBePlayAgainBtnControl = true;
                        IsPlayAgainVisible = true;
                        VideoWait = false;
                        break;
                    //设置摄像头界面为播放状态
                    case 6:
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = true;
                        IsEnabledToolsBar = true;
                        IsPlayAgainVisible = false;
                        VideoWait = false;
                        break;
                    //设置视频侦
                    case 7:
                        // State 7 is the only one that turns VideoWait on; every other state
                        // clears it except state 2, which also sets it false.
                        VideoWait = true;
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = false;
                        IsEnabledToolsBar = false;
                        IsPlayAgainVisible = false;
                        break;
                }
            });
        }


        /// <summary>
        /// 播放器初始化/兼容性处理
        /// </summary>
        private void Init()
        {
            //虹软1.0播放器兼容
            UseFP = true;

            //2.0播放器
            m_fastPlayerCtrl = new CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer>();
            (m_fastPlayerCtrl.GetPlayerFormCtl(0)).PlayerStateChanged += PlayerStateChangedHandle;
            // The size is read from grPlayer.ActualWidth/ActualHeight, so the window must already
            // be laid out (WPF reports 0 before that); LoadCmd supplies that timing.
            m_fastPlayerCtrl.Width = m_VideoWin.grPlayer.ActualWidth;
            m_fastPlayerCtrl.Height = m_VideoWin.grPlayer.ActualHeight;
            // Single-pane mode, which is why index 0 is used for every GetPlayer and
            // GetPlayerFormCtl call.
            m_fastPlayerCtrl.SwitchMode(CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer>.PlayerMode.One);
            // Replaces whatever grPlayer held before; calling Init again makes a new player and
            // hooks a new state handler.
            m_VideoWin.grPlayer.Child = m_fastPlayerCtrl;
        }
        /// <summary>
        /// 播放视频地址
        /// </summary>
        private void PlayUrl(string playUrl)
        {
            // Without a player the call only logs at Debug level and returns, which happens when a
            // reply arrives before Init.
            if (m_fastPlayerCtrl == null)
            {
                LogHelper.WriteLog("m_fastPlayerCtrl对象为空", LogType.Debug);
                return;
            }
            ////重置弱网提示
            if (IsShowWeakNet)
            {
                IsShowWeakNet = false;
            }

            try
            {
                // Picture display is switched on before each play.
                m_fastPlayerCtrl.GetPlayerFormCtl(0).IsPictureShow = true;
                // A new GUID on every call, so each play reports a new user identifier.
                string userId = Guid.NewGuid().ToString();//新用户使用新标识
                #region 敏感直播报警

                // All tags are set before Play so the player has them when playback starts.
                m_fastPlayerCtrl.GetPlayer(0).SetTags("LiveSensitive", SaveSettingData.IsLiveSensitive);
                #endregion
                #region 是否录屏
                // The user info array holds the channel (or "default" when empty), the app
                // version, the user id and 0.
                m_fastPlayerCtrl.GetPlayer(0).SetTags("SetUserInfo", new object[] {
                    String.IsNullOrWhiteSpace( NetAutoUpdateEyes.m_Channel )?"default":NetAutoUpdateEyes.m_Channel,//渠道标识
                    NetConfig.appVersion,//应用版本
                    String.IsNullOrWhiteSpace(userId)?Guid.Empty.ToString() :userId,//用户标识
                    0}//标识是录屏传 1 标识是录音传2
                  );
                #endregion

                #region GB35114再次播放相关
                // GB35114 cameras also get the security level, the camera code as channel id and
                // the Ukey token before playing.
                if (cameraItem.deviceSource == (int)DeviceSource.GB35114)
                {
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/security_level", Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/channel_id", FreDeviceCode });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/token", Media35114Mgr.m_UkeyToken });
                }
                #endregion
                m_fastPlayerCtrl.GetPlayer(0).Play(playUrl, PlayType.Url);

            }
            catch (Exception ex)
            {
                // Any exception is logged with its message only; the UI flags stay as they were.
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }

        }

        /// <summary>
        /// 获取设备状态信息成功
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackDeviceInfo(object pArg)
        {
            // Accepts only a three-element array [response, camera code, view model] that matches
            // this window.
            if (pArg == null)
            {
                return;
            }
            object[] objArg = pArg as object[];
            if (objArg == null)
                return;
            if (objArg.Count() != 3)
                return;
            var backInfo = objArg[0] as IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo;
            string deviceCode = objArg[1] as string;
            if (deviceCode != FreDeviceCode)
                return;
            // Other windows can listen on the same event ID for the same camera, so the view-model
            // identity check makes sure only the window that sent the request handles the reply.
            IoTLiveVideoWindowVM win = objArg[2] as IoTLiveVideoWindowVM;
            if (win != this)
                return;
            // Removed only after the reply is accepted, so replies meant for other windows leave
            // this listener in place.
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
            // cameraItem is filled here; its deviceSource as it stands after this call drives the
            // GB35114 branch below.
            UIHelper.GetDeviceInfomation(cameraItem, backInfo, this, objArg[2]);

            //获取完摄像头信息后将播放器播放
            if (!string.IsNullOrWhiteSpace(currentUrl))
            {
                PlayUrl(currentUrl);
            }
            else if (!string.IsNullOrWhiteSpace(FreDeviceCode))
            {
                #region 播放GB35114设备拦截
                if (cameraItem.deviceSource == (int)DeviceSource.GB35114)
                {
                    // Playback stops here if the media SDK check fails.
                    if (!MediaSdkHelper.GetInstance().MsgCheckMediaSdkInit(null))
                    {
                        return;
                    }

                    // Counts play blocks in the multi-live view that are playing GB35114 devices
                    // and whose last state was PlayResume.
                    int pCount = MultiLivePlayersCtr.Current.GetAllPlayBlocks()
                        .Where(t => t.IsPlaying && t.m_lastPlayerState == PlayerStateTypeEnum.PlayResume)
                        .ToList()
                        .Where(p => p.PlayInfo?.deviceSource == ((int)DeviceSource.GB35114).ToString()).Count();
                    // When the Ukey status is 0 and GetSdkInfo returns 0, the client count is
                    // compared with the SDK's count, and only a warning is logged if they differ.
                    if (Media35114Mgr.m_UkeyStatus == 0)
                    {
                        int count = Media35114Mgr.GetInstance().GetSdkInfo();
                        if (count == 0)
                        {
                            if (pCount != Media35114Mgr.m_UkeyCurrentPlayCount)
                            {
                                LogHelper.WriteLog($"35114设备占用播放数量与实际不一致，客户端记录：{pCount}，SDK记录：{Media35114Mgr.m_UkeyCurrentPlayCount}", LogType.Warn);
                            }
                        }
                    }
                    // The limit uses the SDK's current count, not pCount; with a maximum of 4 and
                    // 4 in use, the user is told and no URL is requested.
                    if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
                    {
                        MessageBox_Ext.Show($"当前Ukey最多支持{Media35114Mgr.m_UkeyMaxPlayCount}路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放", "Ukey提示");
                        return;
                    }
                }
                #endregion

                // Requests the live URL; CallBackGetLiveUrl then plays it.
                GetDeviceMediaUrl();
            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        private void Pause()
        {
            // Pauses pane 0 when a player exists.
            if (m_fastPlayerCtrl != null)
            {
                m_fastPlayerCtrl.GetPlayer(0).Pause();
            }
        }

        /// <summary>
        /// Releases the player; called from the close command after the state handler is detached.
        /// </summary>
        private void Dispose()
        {
            if (m_fastPlayerCtrl != null)
            {
                m_fastPlayerCtrl.Release();
            }
        }

        /// <summary>
        /// Shows the loading state, then requests a fresh media URL whose reply replaces currentUrl
        /// and plays it.
        /// </summary>
        private void QueryVideo()
        {
            SetPlayUI(2);

            GetDeviceMediaUrl();
        }

        /// <summary>
        /// 实时视频播放器准备播放
        /// </summary>
        /// <param name="playUrl"></param>
        private void SetVideoUIToReadyPlay(string playUrl)
        {
            // Logs the play URL only in the form returned by RetEncrptMsg.
            LogHelper.WriteLog("播放地址:" + LogHelper.RetEncrptMsg(playUrl), LogType.Debug);
        }

        /// <summary>
        /// The M_MediaPlayer handlers below write a console line and a Warn log entry, apart from
        /// the error and end handlers, which also change the UI.
        /// </summary>
        private void M_MediaPlayer_Playing(object sender, EventArgs e)
        {
            System.Console.WriteLine("视频回调M_MediaPlayer_Playing");
            DrareTra.Helpers.LogHelper.WriteLog("视频回调M_MediaPlayer_Playing", DrareTra.Helpers.LogType.Warn);
        }

        private void M_MediaPlayer_Opening(object sender, EventArgs e)
        {
            System.Console.WriteLine("视频回调M_MediaPlayer_Opening");
            DrareTra.Helpers.LogHelper.WriteLog("视频回调M_MediaPlayer_Opening", DrareTra.Helpers.LogType.Warn);
        }

        ///<summary>
        /// 播放停止
        ///</summary>
        private void M_MediaPlayer_Stopped(object sender, EventArgs e)
        {
            System.Console.WriteLine("视频回调M_MediaPlayer_Stopped");
            DrareTra.Helpers.LogHelper.WriteLog("视频回调M_MediaPlayer_Stopped", DrareTra.Helpers.LogType.Warn);
        }

        private void M_MediaPlayer_Corked(object sender, EventArgs e)
        {
            System.Console.WriteLine("视频回调M_MediaPlayer_Corked");
            DrareTra.Helpers.LogHelper.WriteLog("视频回调M_MediaPlayer_Corked", DrareTra.Helpers.LogType.Warn);
        }

        private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
        {
            System.Console.WriteLine("视频回调M_MediaPlayer_Uncorked");
            DrareTra.Helpers.LogHelper.WriteLog("视频回调M_MediaPlayer_Uncorked", DrareTra.Helpers.LogType.Warn);
        }

        /// <summary>
        /// A player error sets the failed state 5 and shows a message box.
        /// </summary>
        private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            SetPlayUI(5);

            MessageBox_Ext.Show("视频播放失败，请稍后再试");
        }

        /// <summary>
        /// 播放结束
        /// </summary>
        private void M_MediaPlayer_EndReached(object sender, EventArgs e)
        {
            // End of playback sets state 5, which shows the replay button.
            SetPlayUI(5);
            System.Console.WriteLine("视频播放结束：EndReached playFinished");
        }

        #endregion

        #region 播放器状态变化函数暴露给外部对象的事件处理
        /// <summary>
        /// Maps FastPlayerCtrl states onto the UI. The switch runs through AsyncExecuteAppUIInvoke,
        /// and SetPlayUI wraps its own changes the same way.
        /// </summary>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            System.Console.WriteLine($"PlayerStateChangedHandle--{playerStateType}");
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新播放器状态", () =>
            {
                switch (playerStateType)
                {
                    //视频结束
                    case PlayerStateTypeEnum.PlayEnd:
                        SetPlayUI(5);
                        LogHelper.WriteLog(TitleStr + "当前" + FreDeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "结束：PlayEnd", LogType.Information);
                        break;

                    //播放地址为空
                    case PlayerStateTypeEnum.None:
                        // None (no play address) resets the UI to state 1.
                        SetPlayUI(1);
                        break;

                    //播放地址错误
                    case PlayerStateTypeEnum.RequestError:
                        // A request error is only logged; the UI is left in its current state.
                        LogHelper.WriteLog(TitleStr + "当前" + FreDeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：RequestError", LogType.Information);
                        break;

                    //播放出错
                    case PlayerStateTypeEnum.PlayError:
                    // Both error states set state 5, check the network, show the retry tip, log
                    // and then close the window.
                    case PlayerStateTypeEnum.StopError:
                        SetPlayUI(5);
                        CheckNetWork();
                        ShowPlayErrorTip();
                        LogHelper.WriteLog(TitleStr + "当前" + FreDeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：PlayError", LogType.Information);
                        m_VideoWin.Close();
                        break;

                    //停止播放
                    case PlayerStateTypeEnum.Stop:
                        // Stop is only logged and does not change the UI.
                        LogHelper.WriteLog(TitleStr + "当前" + FreDeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：StopError", LogType.Information);
                        break;

                    //解析成功
                    case PlayerStateTypeEnum.MediaParsed:
                        LogHelper.WriteLog(TitleStr + "当前" + FreDeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：MediaParsed", LogType.Information);
                        break;

                    //正在播放
                    case PlayerStateTypeEnum.Play:
                        SetPlayUI(3);
                        LogHelper.WriteLog(TitleStr + "当前" + FreDeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：Play", LogType.Information);
                        break;
                    case PlayerStateTypeEnum.PlayResume:
                        SetPlayUI(3);
                        // The duration is integer-divided by 1000 before logging, e.g. 65432 gives
                        // 65.
                        long playerDuration = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
                        LogHelper.WriteLog(String.Format($"{TitleStr}当前{FreDeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}时长为：{playerDuration}"), LogType.Information);
                        break;
                    case PlayerStateTypeEnum.Buffering:
                        // Buffering turns on the weak-network hint; the next PlayUrl call clears
                        // it.
                        IsShowWeakNet = true;
                        break;
                }
            });

        }
        #endregion
    }
}
