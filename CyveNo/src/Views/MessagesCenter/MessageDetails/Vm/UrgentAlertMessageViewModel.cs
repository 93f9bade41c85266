/*
 * Backs the detail view of one urgent alert message, filling bound fields for device, time,
 * snapshot image and device path from a message model and several server replies. The constructor
 * binds the commands, stores the message, then GetDetail sets the known fields and starts two
 * requests: alert detail, which supplies the snapshot URL, and device info, whose reply starts a
 * third request for the device's full path. Each request registers an EventMgr listener for its
 * response ID and then posts with this view model as sender. Each handler moves to the UI
 * dispatcher, ignores replies whose sender slot holds another instance, and removes its listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.ResponseModel;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views;
using MsgMove = CyveNo.Models.DataModel.MsgCenter.MsgMove;

namespace CyveNo.Views.MessagesCenter.MessageDetails.Vm;

public class UrgentAlertMessageViewModel : ViewModelBase
{
    /// <summary>
    /// Tree type of the device, parsed from the first entry of the device-info reply; it stays 0
    /// until that reply arrives and is passed as TreeNodeType when opening live preview.
    /// </summary>
    private int _TreeType;

    private string _DeviceCode = string.Empty;

    public string DeviceCode
    {
        get => _DeviceCode;
        set
        {
            _DeviceCode = value;
            this.OnPropertyChanged(() => this.DeviceCode);
        }
    }


    private string _DeviceName = string.Empty;

    public string DeviceName
    {
        get => _DeviceName;
        set
        {
            _DeviceName = value;
            this.OnPropertyChanged(() => this.DeviceName);
        }
    }

    private string _DateTime = string.Empty;

    /// <summary>
    /// 发生时间
    /// </summary>
    public string DateTime
    {
        get => _DateTime;
        set
        {
            _DateTime = value;
            this.OnPropertyChanged(() => this.DateTime);
        }
    }

    private string _SnapImageUrl = string.Empty;

    /// <summary>
    /// 图片地址
    /// </summary>
    public string SnapImageUrl
    {
        get => _SnapImageUrl;
        set
        {
            _SnapImageUrl = value;
            this.OnPropertyChanged(() => this.SnapImageUrl);
        }
    }

    private string _DevicePath = string.Empty;

    /// <summary>
    /// 设备路径
    /// </summary>
    public string DevicePath
    {
        get => _DevicePath;
        set
        {
            _DevicePath = value;
            this.OnPropertyChanged(() => this.DevicePath);
        }
    }

    public CommandBase LoadedCommand { get; set; } //页面显示后执行命令（请求数据）
    public CommandBase UnLoadedCommand { get; set; } //页面销毁前执行命令
    public CommandBase NotifySettingCommand { get; set; } //通知设置命令

    public CommandBase PlaybackCommand { get; set; } //播放跳转

    public CommandBase LiveCommand { get; set; } //预览跳转 

    /// <summary>
    /// Message this page shows; GetAlertInfoDetailV3 reads its msgId and MsgType when building the
    /// request.
    /// </summary>
    private MsgMove.MsgMoveModel _CurrentMessage = new();

    public UrgentAlertMessageViewModel(MsgMove.MsgMoveModel model)
    {
        //绑定通知设置命令
        NotifySettingCommand = new CommandBase(OnNotifySettingCommand);

        //绑定跳转命令
        PlaybackCommand = new CommandBase(OnPlaybackCommand);
        LiveCommand = new CommandBase(OnLiveCommand);
        // Assigned before GetDetail, since the alert-detail request started inside it reads this
        // field.
        _CurrentMessage = model;
        GetDetail(model.DeviceCode, model.DeviceName, model.DateTime, model.msgId);
    }

    #region 跳转命令绑定（预览和回放）

    /// <summary>
    /// 打开通知设置命令
    /// </summary>
    /// <param name="param"></param>
    private void OnNotifySettingCommand(object param)
    {
        // Opens the settings dialog modally on the app UI thread, passing 13 to the constructor
        // and also setting it as the selected tab index.
        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("打开设置窗口", () =>
        {
            SettingPage.SettingWindow settingWindow = new SettingPage.SettingWindow(13);
            settingWindow.VM.SelectTabIndex = 13;
            settingWindow.ShowDialog();
        });
    }

    private void OnPlaybackCommand(object param)
    {
        // Playback receives the current message both as the target and as a one-item list.
        AlarmMessageMgr.GotoPlayBack(_CurrentMessage, _CurrentMessage.MsgTypeName, new System.Collections.ObjectModel.ObservableCollection<MsgMove.MsgMoveModel>{_CurrentMessage});
    }

    private void OnLiveCommand(object param)
    {
        // Uses the bound device code and name plus _TreeType, so a live preview opened before the
        // device-info reply arrives carries tree type 0.
        AlarmMessageMgr.GotoPreView(new CameraItemVM
        {
            id = DeviceCode,
            TreeNodeType = _TreeType,
            DisplayName = DeviceName,
            videoIsDisable = 1
        });
    }

    #endregion


    /// <summary>
    /// 重新获取详细信息
    /// </summary>
    /// <param name="deviceCode"></param>
    /// <param name="deviceName"></param>
    /// <param name="dateTime"></param>
    /// <param name="msgId"></param>
    private void GetDetail(string deviceCode, string deviceName, string dateTime, string msgId)
    {
        // Setting the bound properties below raises change notifications, so a call from another
        // thread re-runs itself synchronously on the UI dispatcher and returns.
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                GetDetail(deviceCode, deviceName, dateTime, msgId);
            });
            return;
        }

        DeviceCode = deviceCode;
        DeviceName = deviceName;
        DateTime = dateTime;
        // Both requests are only sent here; their results arrive later through the EventMgr
        // handlers, not as return values.
        GetAlertInfoDetailV3();
        GetDeviceInfo(deviceCode);
    }
    
    private void GetDeviceInfo(string deviceCode)
    {
        Dictionary<string, string> dic = new();
        // The single device code is sent under the list key, and infoType is sent as the string
        // "2".
        dic.Add("deviceCodeList", deviceCode);
        dic.Add("infoType", "2");

        // The listener is added before sending so an early reply is not missed. this is sent as
        // the sender, so the reply arrives as [response, sender].
        EventMgr.AddListener(S_GatherStateInfoForUrgent._ID, OnGetDeviceInfo);
        HttpMgr.SendPost(S_GatherStateInfoForUrgent._ID, S_GatherStateInfoForUrgent._URL, dic, this);
    }
    
    private void OnGetDeviceInfo(object obj)
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                OnGetDeviceInfo(obj);
            });
            return;
        }

        try
        {
            // The reply is expected as [response, sender]; anything else, or a reply for another
            // view model, is ignored and leaves the listener in place.
            object[] paras = obj as object[];
            if (paras == null || paras.Length != 2 || paras[1] != this)
            {
                return;
            }

            // Removed on the first reply for this instance, whatever its code.
            EventMgr.RemoveListener(S_GatherStateInfoForUrgent._ID, OnGetDeviceInfo);

            // A reply with a nonzero code or an empty data array changes nothing.
            S_GatherStateInfoForUrgent response = paras[0] as S_GatherStateInfoForUrgent;
            if (response is { code: 0 })
            {
                if (response.data.Length > 0)
                {
                    // treeType is a comma-separated list and only its first entry is used, e.g.
                    // "1,3" gives "1" for the path request and 1 for _TreeType. The path request
                    // is sent before the parse, so a non-numeric entry still requests the path
                    // while the thrown exception is swallowed below and _TreeType keeps its old
                    // value.
                    GetDeviceFullPath(DeviceCode, response.data[0].treeType.Split(',')[0]); //调用设备路径接口
                    _TreeType = int.Parse(response.data[0].treeType.Split(',')[0]);
                }
                    
            }
            
        }
        catch
        {
            // ignored
        }
    }
    
    private void GetDeviceFullPath(string deviceCode, string treeType)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("deviceCode", deviceCode);
        dic.Add("type", treeType);

        // The reply is matched to this instance through the sender slot passed to SendPost.
        EventMgr.AddListener(S_GetDeviceFullPathForLiveMessage._ID, OnGetDeviceFullPath);
        HttpMgr.SendPost(S_GetDeviceFullPathForLiveMessage._ID, S_GetDeviceFullPathForLiveMessage._URL, dic, this);
    }

    private void OnGetDeviceFullPath(object pArg)
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                OnGetDeviceFullPath(pArg);
            });
            return;
        }

        object[] paras = pArg as object[];

        // Replies for other instances are skipped without removing the listener.
        if (paras.Count() != 2 || paras[1] != this)
        {
            return;
        }

        EventMgr.RemoveListener(S_GetDeviceFullPathForLiveMessage._ID, OnGetDeviceFullPath);

        S_GetDeviceFullPathForLiveMessage response = paras[0] as S_GetDeviceFullPathForLiveMessage;

        //失败处理
        if (response is null)
        {
            return;
        }

        if (response.code != 0)
        {
            return;
        }

        if (response.data is { Count: > 0 })
        {
            if (response.data?.Count > 0)
            {
                //reading paths
                List<NetDataGroupInfo> paths = new List<NetDataGroupInfo>();

                // Starts as the parent id of a root node, found below as any node whose pid
                // matches no node's id; if several such nodes exist, the last one in the list
                // wins.
                string forntStepId = "";

                // The walk is bounded by the node count, so it stops even if the chain breaks; a
                // failed lookup leaves forntStepId unchanged, so every later step also misses.
                int count = response.data.Count;
                //查找叶子节点
                foreach (NetDataGroupInfo note in response.data)
                {
                    var parentNode = response.data.Find(t => t.id == note.pid);
                    if (parentNode == null)
                    {
                        forntStepId = note.pid;
                    }
                }

                // Walks from the root down by repeatedly taking the first node whose pid is the
                // previous node's id. Example: A(id 1, pid 0), B(id 2, pid 1), C(id 3, pid 2) give
                // start pid 0, then A, B, C over three steps and DevicePath "A>B>C". Where a node
                // has several children, only the first in the list is followed.
                do
                {
                    var forntStep = response.data.Find(t => t.pid == forntStepId);
                    if (forntStep is not null)
                    {
                        forntStepId = forntStep.id;
                        paths.Add(forntStep);
                    }

                    count--;
                } while (count > 0);

                DevicePath = string.Join(">", paths.Select(t => t.name));
            }
        }
    }
    
    /// <summary>
    /// 请求快照数据
    /// </summary>
    private void GetSnapImgV4(string msgId)
    {
        // Asks for the snapshot of one message by its id; the reply is handled by OnGetSnapImgV4.
        Dictionary<string, string> dic = new();
        dic.Add("id", msgId);

        EventMgr.AddListener(S_GetSnapImgV4ForMessageDetail._ID, OnGetSnapImgV4);
        HttpMgr.SendPost(S_GetSnapImgV4ForMessageDetail._ID, S_GetSnapImgV4ForMessageDetail._URL, dic,
            this);
    }

    /// <summary>
    /// 获取快照数据返回
    /// </summary>
    /// <param name="param"></param>
    private void OnGetSnapImgV4(object param)
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                OnGetSnapImgV4(param);
            });
            return;
        }

        EventMgr.RemoveListener(S_GetSnapImgV4ForMessageDetail._ID, OnGetSnapImgV4);
        object[] paras = param as object[];
        if (paras.Length != 2 || paras[1] != this)
        {
            return;
        }

        S_GetSnapImgV4ForMessageDetail res = paras[0] as S_GetSnapImgV4ForMessageDetail;

        if (res.code == 0)
        {
            // catchMediaUrl is preferred over catchPatImageUrl; a nonzero code or both fields
            // empty falls through to the error log and leaves SnapImageUrl unchanged.
            if (!string.IsNullOrEmpty(res.data.catchMediaUrl) || !string.IsNullOrEmpty(res.data.catchPatImageUrl))
            {
                SnapImageUrl = string.IsNullOrEmpty(res.data.catchMediaUrl)
                    ? res.data.catchPatImageUrl
                    : res.data.catchMediaUrl;
                return;
            }
        }

        LogHelper.WriteLog("图片获取失败!", LogType.Error, "", "");
    }
    
    
    /// <summary>
    /// 拉取消息详情（3.0）
    /// </summary>
    private void GetAlertInfoDetailV3()
    {
        Dictionary<string, string> dic = new();
        dic.Add("id", _CurrentMessage.msgId);
        // MsgType is sent as its ToString text alongside the message id.
        dic.Add("alertType", _CurrentMessage.MsgType.ToString());


        EventMgr.AddListener(S_GetAlertInfoDetailV3._ID, OnGetAlertInfoDetailV3);
        HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, dic,
            this);
    }

    /// <summary>
    /// 获取拉取消息详情（3.0）
    /// </summary>
    /// <param name="obj"></param>
    private void OnGetAlertInfoDetailV3(object obj)
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                OnGetAlertInfoDetailV3(obj);
            });
            return;
        }

        object[] paras = obj as object[];
        if (paras == null || paras.Length != 2 || paras[1] != this)
        {
            return;
        }

        EventMgr.RemoveListener(S_GetAlertInfoDetailV3._ID, OnGetAlertInfoDetailV3);

        S_GetAlertInfoDetailV3 response = paras[0] as S_GetAlertInfoDetailV3;

        if (response is null)
        {
            return;
        }

        if (response.code != 0)
        {
            // A failed code is shown to the user through NetDataCommon before returning.
            NetDataCommon.ShowNetMsg(response);
            return;
        }

        // Picks the first non-empty URL in the order bgImageUrl, catchPatImageUrl, imageUrl; if
        // all are empty, SnapImageUrl keeps its previous value.
        if (!string.IsNullOrEmpty(response?.data?.@params.bgImageUrl))
        {
            SnapImageUrl = response?.data?.@params.bgImageUrl;
            return;
        }
        else if (!string.IsNullOrEmpty(response?.data?.@params.catchPatImageUrl))
        {
            SnapImageUrl = response?.data?.@params.catchPatImageUrl;
            return;
        }
        else if (!string.IsNullOrEmpty(response?.data?.@params.imageUrl))
        {
            SnapImageUrl = response?.data?.@params.imageUrl;
        }
    }
}
