/*
 * Starts live playback of a device in one block of the multi-player grid and sends the server
 * requests that block needs before video plays. OpenDevice accepts a device-tree item or a ready
 * UserInfor, and turns a tree item into a UserInfor through InitPlayInfo. It then picks a block,
 * clears that block's previous device and state, and calls the request helpers one after another.
 * Each helper keys its HTTP request by a request ID plus the block index and binds that block's
 * own callback to the key, so each block's reply is routed to its own callback. One shared
 * instance is reached through GetInstance.
 */
using IModelDataHandle.NetData.CloudEyes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DrareTra.Actions;
using DrareTra.Enums;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Sdk;
using CyveNo.SaveData;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using CyveNo.Device;
using CyveNo.Live;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Views.WorkBenchs;

namespace CyveNo.Function
{
    /// <summary>
    /// Held as a process-wide singleton: the constructor is private and GetInstance creates the
    /// instance on first use.
    /// </summary>
    public class LivePlayHelper : ViewModelBase
    {
        // 用户情况改变回放视频通知事件
        public static Action<UserInfor, int, bool> UserToMultiPlayHandler = null;

        /// <summary>
        /// Set to false each time GetDeviceAbility2 sends its request; nothing in this class sets
        /// it to true.
        /// </summary>
        public bool CallBackGetDeviceAbility2 = false;

        private static LivePlayHelper instance = null;
        /// <summary>
        /// Lock object for GetInstance, so two threads calling it at once cannot each construct an
        /// instance.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// 用户情况改变回放视频通知
        /// </summary>
        /// <param name="r"></param>
        /// <param name="frame"></param>
        /// <param name="isSetResolution"></param>
        public static void UserToMultiPlay(UserInfor r, int frame, bool isSetResolution = false)
        {
            // The handler is optional; with no subscriber the notification is dropped.
            if (UserToMultiPlayHandler != null)
            {
                UserToMultiPlayHandler(r, frame, isSetResolution);
            }
        }

        /// <summary>
        /// 单例初始化
        /// </summary>
        public static LivePlayHelper GetInstance()
        {
            // The lock covers both the null check and the assignment, so the first caller creates
            // the instance and every later caller receives the same one.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new LivePlayHelper();
                }
                return instance;
            }
        }

        private LivePlayHelper()
        {
        }

        public void Init()
        {

        }

        /// <summary>
        /// 打开设备
        /// </summary>
        /// <param name="obj">播放对象为CameraItemVM或UserInfor</param>
        /// <param name="isChooseDevice">是否手动选择设备播放</param>
        public void OpenDevice(object obj, bool isChooseDevice = false)
        {
            // When MyBase is not set yet, it is fetched from the main window's view model on the
            // UI thread; it supplies CurrentPage for the page check further down.
            if (MyBase == null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取MyBase对象", () =>
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                });
            }

            CameraItemVM Item = null;
            UserInfor PlayInfo = null;
            // Only CameraItemVM and UserInfor are accepted; any other type, including null, is
            // logged as a warning and ignored.
            if (obj is CameraItemVM)
            {
                Item = obj as CameraItemVM;
            }
            else if (obj is UserInfor)
            {
                PlayInfo = obj as UserInfor;
            }
            else
            {
                LogHelper.WriteLog("OpenDevice传入对象类型错误", LogType.Warning);
                return;
            }
            if (Item != null)
            {
                //设备树播放时标蓝
                Item.IsHighlight = true;
                // A tree item is converted to a new UserInfor that carries the item's requested
                // blockIndex, so both input kinds continue with PlayInfo from here.
                PlayInfo = InitPlayInfo(Item);
            }

            // On the TV-wall page the device goes to the UserToMultiPlay subscribers with frame
            // -1, and no local block is used.
            if (PageHelper.IsPage("TvWallCtrl"))
            {
                UserToMultiPlay(PlayInfo, -1, false);
                return;
            }

            //不是实时视频页面，则return
            if (MyBase?.CurrentPage != "PreViewCtl")
            {
                Console.WriteLine("当前操作不在实时视频TAB页面");
                return;
            }

            // A device with a blank uid stops here, before any block is chosen or changed.
            if (string.IsNullOrWhiteSpace(PlayInfo.uid))
            {
                LogHelper.WriteLog("设备码为空，停止继续播放流程", LogType.Error);
                return;
            }

            //查找能播放的控件块
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetNextPlayBlockItem();

            // The default target is the block from GetNextPlayBlockItem, and a requested index
            // overrides it only when it lies in 0..Mode-1. With Mode 4, for example, index 2
            // selects block 2, while 4 or -1 keeps the default. The index is then reset to -1, so
            // a later call with the same object does not reuse the old slot.
            if (Item != null)
            {
                if (Item.blockIndex < MultiLivePlayersCtr.Current.Mode && Item.blockIndex > -1)
                {
                    blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Item.blockIndex);
                }
                Item.blockIndex = -1;
            }
            else if (PlayInfo != null)
            {
                if (PlayInfo.index < MultiLivePlayersCtr.Current.Mode && PlayInfo.index > -1)
                {
                    blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(PlayInfo.index);
                }
                PlayInfo.index = -1;
            }

            // If the chosen block already shows another device, that device's playing marker is
            // cleared in the device tree and in the personal group tree. Its uid is also recorded
            // with SaveDataPlayDevice before the block is reassigned.
            if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
            {
                //同时取消设备树/个人组织机构的播放标记
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid }, false);
                EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid }, false);

                SaveDataPlayDevice.AddPlayingDeviceList(blockItem.PlayInfo.uid);
            }

            // The block's Id is written back into PlayInfo.index, and every request helper below
            // builds its listener key from this index.
            PlayInfo.index = blockItem.Id;
            blockItem.PlayInfo = PlayInfo;

            //设备名称显示
            blockItem.LayerItem.Dispatcher.Invoke(() =>
            {
                // Runs synchronously on the layer's dispatcher thread; the trimmed device name is
                // stored on the block and shown in its overlay.
                blockItem.LayerItem.tDeviceName.Text = blockItem.DeviceName = blockItem.PlayInfo.currentDevice.Trim();
                blockItem.LayerItem.tDeviceName.Visibility = Visibility.Visible;
            });

            //假如正在录制视频，则停止之
            if (blockItem._videoToolAddin.IsRecording || blockItem._audioIntercomAddin.IsOpened)
            {
                LogHelper.WriteLog("if (_videoToolAddin.IsRecording || _audioIntercomAddin.IsOpened)", LogType.Error);
                // An active recording or audio intercom on the block is closed before the new
                // stream is set up.
                blockItem.CloseViewTemp(true);
            }

            // Cancelling the block's token source signals cancellation to work started for the
            // block's previous playback.
            if (blockItem._cancellationTokenSource != null)
            {
                blockItem._cancellationTokenSource.Cancel();
            }

            MaskBackgroundPic(blockItem.PlayInfo, blockItem);

            //取消暂停状态
            blockItem.IsSuspend = false;
            // The block leaves any paused state, and its reconnect timer is switched off before
            // the new connection starts.
            blockItem.SetReconnectTimer(false);

            // Requests are sent only when videoIsDisable is 1 or 4; for any other value the block
            // is assigned and labelled, but no stream request is made.
            if (blockItem.PlayInfo.videoIsDisable == 1 || blockItem.PlayInfo.videoIsDisable == 4)
            {
                if (blockItem.PlayInfo == null
                    || string.IsNullOrWhiteSpace(blockItem.PlayInfo.uid))
                {
                    Console.WriteLine("设备对象为空，或设备码为空！");
                    return;
                }

                if (blockItem.PlayInfo?.deviceSource == "20")
                {
                    // For deviceSource "20" the media SDK must pass its check for this block
                    // first; when the check fails, playback stops here.
                    if (!MediaSdkHelper.GetInstance().CheckMediaSdkInit(blockItem))
                    {
                        return;
                    }

                    // Counts the blocks that are playing, whose last player state is PlayerLogIn
                    // and whose deviceSource is "20".
                    int currPlayCount = MultiLivePlayersCtr.Current.GetAllPlayBlocks()
                        .Where(t => t.IsPlaying && t.m_lastPlayerState == PlayerStateTypeEnum.PlayerLogIn)
                        .ToList()
                        .Where(p => p.PlayInfo?.deviceSource == "20").Count();

                    // A difference between this count and the SDK's count is only logged; the
                    // limit below is checked against the SDK's count.
                    if (Media35114Mgr.m_UkeyStatus == 0 &&
                        Media35114Mgr.GetInstance().GetSdkInfo() == 0 &&
                        currPlayCount != Media35114Mgr.m_UkeyCurrentPlayCount)
                    {
                        LogHelper.WriteLog(string.Format("35114设备占用播放数量与实际不一致，客户端记录：{0}，SDK记录：{1}", currPlayCount, Media35114Mgr.m_UkeyCurrentPlayCount), LogType.Warning);
                    }
                    // With a maximum of 4 and 4 streams already counted by the SDK, for example,
                    // the block is closed, set to disconnected and the user is told the limit.
                    if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
                    {
                        blockItem.CloseView();
                        blockItem.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.disconnect);
                        MessageBox_Ext.Show(string.Format("当前Ukey最多支持{0}路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放", Media35114Mgr.m_UkeyMaxPlayCount), "Ukey提示");
                        return;
                    }
                }

                blockItem.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Connecting);

                if (!string.IsNullOrWhiteSpace(blockItem?.PlayInfo.userName))
                {
                    blockItem.PlayInfo.userName = Guid.NewGuid().ToString();
                }

                // is_upload is 0 for a manually chosen device and 1 otherwise; only manual choices
                // are reported through TalleViaLogHelper here.
                blockItem.PlayInfo.is_upload = isChooseDevice ? 0 : 1;
                if (isChooseDevice)
                {
                    TalleViaLogHelper.playInfoToReport(blockItem?.PlayInfo, "30000", "", "live_chooseDevice", ModeFactory.CurrentMode(), "", 3);
                }

                //获取设备的输入源
                GetMediaUrl(blockItem);

                //设备前置权限
                GetDevicePre(blockItem);

                //获取设备采集状态
                GetGatherStateInfo(blockItem);

                // The listed deviceSource values request only the GB ability set. Any other value
                // requests it and also the second ability set through GetDeviceAbility2. The
                // requests above and below are sent one after another without waiting, and their
                // replies arrive through the block's callbacks.
                if (blockItem.PlayInfo?.deviceSource == "20" ||
                    blockItem.PlayInfo?.deviceSource == "6" ||
                    blockItem.PlayInfo?.deviceSource == "6" ||
                    blockItem.PlayInfo?.deviceSource == "8" ||
                    blockItem.PlayInfo?.deviceSource == "7" ||
                    blockItem.PlayInfo?.deviceSource == "11")

                {
                    //国标设备
                    GetGBDeviceAbility(blockItem);
                }
                else
                {
                    //国标设备和汉邦设备
                    GetGBDeviceAbility(blockItem);
                    //雷达能力集中的接口不全，故判断GB设备获取能力集失败的话，还是需要获取下雷达能力集
                    //汉邦设备
                    GetDeviceAbility2(blockItem);
                }
            }
        }

        /// <summary>
        ///  初始化用户对象
        /// </summary>
        /// <param name="item">角标对象</param>
        /// <returns></returns>
        public UserInfor InitPlayInfo(CameraItemVM item)
        {
            // One GUID string serves as both userName and ddns.
            string name = Guid.NewGuid().ToString();
            // regionId takes realRegionCode when treeType is "1" and regionCode otherwise, and
            // deviceBind is 0 when SourceTypeFlag is null. The three control status fields are
            // computed from the device id and tree type when the object is created.
            return new UserInfor
            {
                index = item.blockIndex,
                userName = name,
                ddns = name,
                uid = item.id,
                currentDevice = item.DisplayName,
                resolution = (int)VlcPlayerBlockItemVM.DefaultSettingResolution,
                deviceSource = item.deviceSource.ToString() ?? "",
                fwVersion = item.fwVersion,
                deviceBind = item.SourceTypeFlag == null ? 0 : Convert.ToInt32(item.SourceTypeFlag),
                actionType = 1,
                regionId = item.treeType == "1" ? item.realRegionCode : item.regionCode,
                treeType = item.treeType,
                onlineStatus = item.onlineStatus,
                cloudStatus = item.cloudStatus,

                videoIsDisable = item.videoIsDisable,
                isDoubleClick = item.isDoubleClick,
                deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType),
                focusControlStatus = DeviceTreeFunction.CanFocusControlNew(item.id, item.treeType),
                zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(item.id, item.treeType),
            };
        }

        private void MaskBackgroundPic(UserInfor PlayInfo, VlcPlayerBlockItemVM blockItem)
        {
            // During patrol playback, a device whose videoIsDisable is neither 1 nor 4 is reported
            // to SquaredAction with status -3.
            if (LivePatrol.IsPlayPatroling && PlayInfo.videoIsDisable != 1 && PlayInfo.videoIsDisable != 4)
            {
                SquaredAction.NotifyPlayingStatus(PlayInfo.uid, -3);
            }

            // 在UI线程中设置直播底图数据
            System.Windows.Media.ImageSource defPic = Application.Current.Resources["LiveBackBackgroundNomarl"] as System.Windows.Media.ImageSource;
            try
            {
                // The block's background becomes the device's picture from
                // DeviceBackGroundImageMgr only while the block still shows the default resource
                // and no patrol is running. The test is a reference comparison of the two image
                // sources.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("在UI线程中设置直播底图数据", () =>
                {
                    if ((defPic == blockItem.LayerItem.ImgBackground.Source) && !LivePatrol.IsPlayPatroling)
                    {
                        EventMgr.TriggerEvent(EventId.NotifyLiveBackgroundChanged, new object[] { blockItem.Id, DeviceBackGroundImageMgr.getPicture(PlayInfo.uid) });
                    }
                });
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("设置底图异常：" + exp.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 直播前获取设备能力
        /// </summary>
        /// <param name="item">角标对象</param>
        private void GetDeviceAbility(VlcPlayerBlockItemVM blockItem)
        {
            // Sends the device code to the pre-live ability endpoint, and the reply goes to the
            // block's CallBackAbilityGot.
            UserInfor PlayInfo = blockItem.PlayInfo;
            var dic = new Dictionary<string, string>()
            {
                { "deviceCode", PlayInfo.uid },
            };

            // A block at index 3, for example, uses the request ID followed by "3". Because the
            // key's listeners are cleared before one is added, a repeated request for the same
            // block notifies only the current callback.
            string uniqueId = S_GetDeviceAbilityBeforeLive._ID + PlayInfo.index.ToString();
            // Registers the response class HttpMgr should produce for this key.
            HttpMgr.BindDataType(uniqueId, typeof(S_GetDeviceAbilityBeforeLive));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.CallBackAbilityGot);
            // The extra argument array carries the uid along with the request.
            HttpMgr.SendPost(uniqueId, S_GetDeviceAbilityBeforeLive._URL, dic, new object[] { PlayInfo.uid });
        }

        /// <summary>
        ///  雷达设备获取设备能力集
        /// </summary>
        /// <param name="item">角标对象</param>
        private void GetDeviceAbility2(VlcPlayerBlockItemVM blockItem)
        {
            CallBackGetDeviceAbility2 = false;
            UserInfor PlayInfo = blockItem.PlayInfo;
            string uniqueId = S_GetDeviceAbility2._ID + PlayInfo.index.ToString();
            HttpMgr.BindDataType(uniqueId, typeof(S_GetDeviceAbility2));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.OnDeviceAbility2);
            var dic = new Dictionary<string, string>();
            // The request body is a JSON RequestDevice with the uid and type 5, sent as the single
            // form field reqParam.
            var requestDevice = new RequestDevice()
            {
                deviceId = PlayInfo.uid,
                type = 5
            };
            var reqParam = JsonConvert.SerializeObject(requestDevice);
            dic.Add("reqParam", reqParam);
            HttpMgr.SendPost(uniqueId, S_GetDeviceAbility2._URL, dic, new object[] { PlayInfo.uid });
        }


        /// <summary>
        ///  汉邦设备获取设备配置
        /// </summary>
        /// <param name="item">角标对象</param>
        public void GetDeviceConfig2(VlcPlayerBlockItemVM blockItem)
        {
            // Sends the same body as GetDeviceAbility2 to the configuration endpoint, with the
            // block's CallBackGetDeviceConfig as the listener.
            UserInfor PlayInfo = blockItem.PlayInfo;
            string uniqueId = S_GetDeviceConfig2._ID + PlayInfo.index.ToString();
            HttpMgr.BindDataType(uniqueId, typeof(S_GetDeviceConfig2));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.CallBackGetDeviceConfig);
            var dic = new Dictionary<string, string>();
            var requestDevice = new RequestDevice()
            {
                deviceId = PlayInfo.uid,
                type = 5
            };
            var reqParam = JsonConvert.SerializeObject(requestDevice);
            dic.Add("reqParam", reqParam);
            HttpMgr.SendPost(uniqueId, S_GetDeviceConfig2._URL, dic, new object[] { PlayInfo.uid });
        }

        /// <summary>
        /// 获取网络状态，获取网关摄像机IPC的wifi状态
        /// </summary>
        /// <param name="blockItem"></param>
        public void GetNetInfo(VlcPlayerBlockItemVM blockItem)
        {
            // The body holds a deviceIds list containing only this device, serialised to JSON
            // under reqParam; the reply goes to CallBackGetNetInfo.
            UserInfor PlayInfo = blockItem.PlayInfo;
            string uniqueId = S_GetNetInfo._ID + PlayInfo.index.ToString();
            HttpMgr.BindDataType(uniqueId, typeof(S_GetNetInfo));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.CallBackGetNetInfo);
            var dic = new Dictionary<string, string>();
            var devices = new List<string>();
            devices.Add(PlayInfo.uid);
            var requestDevice = new RequestDevice2()
            {
                deviceIds = devices
            };
            var reqParam = JsonConvert.SerializeObject(requestDevice);
            dic.Add("reqParam", reqParam);
            HttpMgr.SendPost(uniqueId, S_GetNetInfo._URL, dic, new object[] { PlayInfo.uid });
        }

        /// <summary>
        ///  所有设备获取设备能力集
        /// </summary>
        /// <param name="item">角标对象</param>
        private void GetGBDeviceAbility(VlcPlayerBlockItemVM blockItem)
        {
            // OpenDevice calls this for every deviceSource that reaches the request stage; it
            // sends the device code and routes the reply to CallBackGBAbilityGot.
            UserInfor PlayInfo = blockItem.PlayInfo;
            var dic = new Dictionary<string, string>()
            {
                { "deviceCode", PlayInfo.uid },
            };
            string uniqueId = S_GetGDDeviceAbility._ID + PlayInfo.index.ToString();
            HttpMgr.BindDataType(uniqueId, typeof(S_GetGDDeviceAbility));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.CallBackGBAbilityGot);
            HttpMgr.SendPost(uniqueId, S_GetGDDeviceAbility._URL, dic, new object[] { PlayInfo.uid });
        }


        private void GetDevicePre(VlcPlayerBlockItemVM blockItem)
        {
            UserInfor PlayInfo = blockItem.PlayInfo;
            // Cascading permission for the device is also requested from GroupDataMgr and from
            // CusDeviceMgr, the latter with tree type and region.
            GroupDataMgr.GetDeviceCascadingPermission(PlayInfo?.uid);
            CusDeviceMgr.GetDeviceCascadingPermission(PlayInfo?.uid, PlayInfo?.treeType, PlayInfo?.regionId);

            #region 设备前置权限
            string uniqueId = S_QryDevicePerBeforeLive._ID + PlayInfo.index.ToString();
            HttpMgr.BindDataType(uniqueId, typeof(S_QryDevicePerBeforeLive));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.CallBackQryDevicePerGot);
            var dic = new Dictionary<string, string>()
            {
                { "deviceCode", PlayInfo.uid },
            };
            // type is sent only when treeType is not blank.
            if (!string.IsNullOrWhiteSpace(PlayInfo.treeType))
            {
                dic.Add("type", PlayInfo.treeType);
            }
            HttpMgr.SendPost(uniqueId, S_QryDevicePerBeforeLive._URL, dic, new object[] { PlayInfo.uid });
            #endregion
        }

        private void GetGatherStateInfo(VlcPlayerBlockItemVM blockItem)
        {
            UserInfor PlayInfo = blockItem.PlayInfo;
            string uniqueId = S_GatherStateInfo._ID + PlayInfo.index.ToString();
            HttpMgr.BindDataType(uniqueId, typeof(S_GatherStateInfo));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.CallBackGatherStateInfo);

            //故障状态
            var dic = new Dictionary<string, string>()
            {
                 { "deviceCodeList", PlayInfo.uid },
                 { "infoType", "8,10" },
            };
            // Asks for info types "8,10" for a single device code; the reply goes to
            // CallBackGatherStateInfo.
            HttpMgr.SendPost(uniqueId, S_GatherStateInfo._URL, dic, new object[] { PlayInfo.uid });

        }

        /// <summary>
        /// 获取设备输入源
        /// </summary>
        public void GetMediaUrl(VlcPlayerBlockItemVM blockItem)
        {
            UserInfor PlayInfo = blockItem.PlayInfo;
            string uniqueId = S_GetDeviceMediaUrl._ID + PlayInfo.index.ToString();
            HttpMgr.BindDataType(uniqueId, typeof(S_GetDeviceMediaUrl));
            EventMgr.ClearListener(uniqueId);
            EventMgr.AddListener(uniqueId, blockItem.CallBackLiveMediaUrl);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", PlayInfo.uid);
            // mediaType is the requested resolution as an integer string; for a UserInfor built by
            // InitPlayInfo it starts at DefaultSettingResolution.
            dic.Add("mediaType", Convert.ToInt32(PlayInfo.resolution).ToString());

            #region 直接加密输入源
            // encrypt is always sent as "1".
            dic.Add("encrypt", "1");
            #endregion

            // Unlike the other helpers, the extra arguments carry the block index as a string
            // ahead of the uid.
            HttpMgr.SendPost(uniqueId, S_GetDeviceMediaUrl._URL, dic, new object[] { PlayInfo.index.ToString(), PlayInfo.uid });
        }
    }
}
