/*
 * Drives one playback tile that plays a camera's cloud recordings, local recordings or
 * storage-card recordings for a chosen day, with seek, speed, volume, snapshot, recording,
 * download and alert markers on the time bar. OpenDevice stops the current playback through
 * CloseView, then picks the camera and a FileSource. Assigning FileSource runs Playback, which
 * checks rights and asks for device ability, possibly polling and waking a sleeping device, before
 * GetRecord has the strategy context fetch the record list. OnGetMediaListResult builds
 * PlayRegion.RegionList and opens a region; OpenVideo asks the strategy for a media address,
 * OnGetMediaAddressResult starts the player, and PlayAndCheckAccess also queries device
 * permissions, which may stop playback again. Player state events and BusinessCallback then update
 * progress, apply a pending start offset and advance region by region, while most HTTP reply
 * handlers ignore replies whose echoed request state does not hold this instance.
 */
using HandyControl.Controls;
using IModelDataHandle;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.RunData;
using Ionic.Zip;
using Lierda.WPFHelper;
using Newtonsoft.Json;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using DrareTra.Contracts;
using DrareTra.DownLoad;
using DrareTra.Enums;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using TELNERIO.VLCPlayerForm;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.Styles.Controls;
using CyveNo.Sdk;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay.Addins;
using CyveNo.Views.CloudVideoPlay.Factory;
using CyveNo.Views.CloudVideoPlay.Model;
using CyveNo.Views.CloudVideoPlay.Strategy;
using CyveNo.Views.WorkBenchs;
using PlayType = DrareTra.Contracts.PlayType;
using NetDataBase = IModelDataHandle.NetData.NetDataBase;
using NetData = IModelDataHandle.NetData;

#nullable disable
namespace CyveNo.Views.CloudVideoPlay.VM;

public class PlaybackBlockItemViewModel : ViewModelBase
{
  private double _CurPos;
  private string _TotalTime = "";
  private string _CurTime = "";
  private bool _CanSeekShow;
  private ObservableCollection<DateTime> _MarkDays = new ObservableCollection<DateTime>();
  private bool _IsSupportRecord = true;
  private bool _IsSupportDownload = true;
  private string _MarkContent = "";
  private bool _IsShowWaterMark;
  private bool _IsCutWaterMark;
  private bool _IsZoomEnable;
  private ObservableCollection<AlertMessageItem> _alertMessages = new ObservableCollection<AlertMessageItem>();
  /// <summary>
  /// Milliseconds to wait before the delayed cloud reconnect that BusinessCallback schedules on
  /// "CloudReplay"; the seek-control hide timer in MouseMove uses the same 3000 ms as a literal.
  /// </summary>
  private const int _CountDownPeroid = 3000;
  private System.Timers.Timer _CountDownTimer;
  private const int blockSize = 10;
  /// <summary>
  /// Page size reported by the first page of the AI alert list; the item count of each later page
  /// is compared against it, and a page whose count differs ends the paging for that list.
  /// </summary>
  private int _iAi1stPageSize;
  /// <summary>
  /// First-page size of the other alert list, used the same way as the AI one by
  /// HandleGetPageAlertMessageListCallback.
  /// </summary>
  private int _iOther1stPageSize;
  /// <summary>
  /// Next page number of the AI alert list; set back to 1 when page 1 is requested and raised by
  /// one after each reply.
  /// </summary>
  private int _iAiPage = 1;
  private int _iOtherPage = 1;
  /// <summary>
  /// Alert markers collected from both alert lists during one pass; they reach AlertMessages only
  /// through SetAlertMessage once both lists are done.
  /// </summary>
  private ObservableCollection<AlertMessageItem> _gotMesssages = new ObservableCollection<AlertMessageItem>();
  /// <summary>
  /// Set by whichever alert list finishes first, so the second finish knows both are in and
  /// publishes the merged markers; cleared in HandleGetAlertTypeList before page 1 is requested.
  /// </summary>
  private bool _anotherMsgGot;
  /// <summary>
  /// Alert types whose Selected flags decide which alerts are requested and kept; replaced with a
  /// new model in OpenDevice and updated from the server in HandleGetAlertTypeList.
  /// </summary>
  private AlertMessageModel _MessageConfig;
  public VideoToolAddin_Cloud VideoToolAddin;
  private string _SpeedApparence = "1X";
  private bool _IsSpeedPopup;
  private bool _isOneSpeed = true;
  private float _SpeedNumber = 1f;
  private bool _VoicePermission = true;
  private int _VideoVolume;
  private bool _IsPause;
  private bool _IsRecording;
  /// <summary>
  /// While true, a region's start offset is applied by a strategy seek after the Playing state
  /// arrives, and the player's "Start" tag gets 0 instead of the offset.
  /// </summary>
  private bool _SeekAfterPlay = true;
  public long StartPos;
  private CameraItemVM _CameraItem;
  private UserInfor _PlayInfo;
  /// <summary>
  /// Which side withheld a right, taken from the permission reply: 1 and 2 select different refusal
  /// messages in VideoVolume and OnQryDevicePer; -1 until a reply arrives.
  /// </summary>
  private int DeviceCascadingPermissionSource = -1;
  /// <summary>
  /// Permission flags start as allowed and are overwritten by OnQryDevicePer, where a server value
  /// of "1" or "-1" counts as granted.
  /// </summary>
  private bool PlaybackPictureEnable = true;
  private bool IsSdOrRecordPer = true;
  private bool IsIfEnabled = true;
  private bool IsAiServicePer = true;
  private PlaybackStrategyContext _StrategyContext = new PlaybackStrategyContext();
  private PlayRegion PlayRegion = new PlayRegion();
  private bool _IsSelected;
  private PlayerStateTypeEnum _State;
  private bool _IsPlaying;
  private bool _Is35114Device;
  private bool _IsOpened;
  private int _ToolbarIndex;
  private int _ApprenceIndex;
  private PlayType _FileSource = PlayType.VideoPlayCloudPlayback;
  /// <summary>
  /// Day range used by GetRecord and by the start and end times in FromCameraItem: midnight to
  /// 23:59:59 of the selected day, recomputed by the SelectedDate setter.
  /// </summary>
  private DateTime _BeginDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
  private DateTime _EndDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(1.0).AddSeconds(-1.0);
  private string _SelectedDate = DateTime.Now.ToString("yyyy-MM-dd");
  /// <summary>
  /// Day shown on the time bar, kept at midnight; SetTimeBarSourceData moves it to the day of the
  /// first region.
  /// </summary>
  private DateTime _TimeBarDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd ") + "00:00:00");
  private DateTime _SelectedTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
  private ObservableCollection<VideoStateItem> _HisVideoSources = new ObservableCollection<VideoStateItem>();
  private ObservableCollection<RecordVideoItem> _RecordVideoItemList = new ObservableCollection<RecordVideoItem>();
  private bool _IsGB;
  private bool _IsSB;
  /// <summary>
  /// Together with IsQB4, routes card playback to local playback in SpecifyActualFileSource and
  /// lets it pass IfCanPlay.
  /// </summary>
  private bool _QB4UseLocalRecord = true;
  private bool _IsQB4;
  private bool _IsDragging;
  private bool _IsOnMouseWheel;
  private string _DeviceName = string.Empty;
  private bool _isDouble;
  /// <summary>
  /// Last second position reported by the player, stored by SecondPositionChanged.
  /// </summary>
  private long _CurrentPos;
  /// <summary>
  /// Work to run once the wake-up status poll sees the device awake; OnGetDeviceAbility2ForPlayback
  /// sets it to fetch the record list.
  /// </summary>
  private System.Action _CallbackAfterWakeup;
  /// <summary>
  /// True once the "playing" report for the current _Uuid has been sent, so RecordTimeSpan sends
  /// that report once per session.
  /// </summary>
  private bool _IsReported;
  private DateTime _Begin = DateTime.Now;
  private DateTime _End = DateTime.Now;
  /// <summary>
  /// Session id sent with play reports and player tags; RecordTimeSpan(true) renews it, while
  /// Seek(double) and ReSetAllStatus clear it, which drops the pending "playing" report and makes
  /// PlayAndCheckAccess send Guid.Empty.
  /// </summary>
  private string _Uuid = Guid.NewGuid().ToString();
  /// <summary>
  /// Number of wake-up status polls, about one second apart, made before the user is asked to wake
  /// the device.
  /// </summary>
  private static int iDefaultAovStatusCount = 10;

  /// <summary>
  /// Shows the seek control and starts a 3-second countdown; the timer is created on first use, and
  /// CountDown stops it and hides the control when it fires.
  /// </summary>
  public void MouseMove()
  {
    if (this._CountDownTimer == null)
    {
      this._CountDownTimer = new System.Timers.Timer(3000.0);
      this._CountDownTimer.Elapsed += new ElapsedEventHandler(this.CountDown);
    }
    this._CountDownTimer.Start();
    this.CanSeekShow = true;
  }

  public CommandBase Pre10SecondsCommand { get; set; }

  public CommandBase FullScreenCommand { get; set; }

  public CommandBase SearchImagesCmd { get; set; }

  public CommandBase DownloadCmd { get; set; }

  public CommandBase MessageSettingCMD { get; set; }

  public CommandBase SDCardInfoCMD { get; set; }

  /// <summary>
  /// Position within the current region as a percentage from 0 to 100, computed in
  /// SecondPositionChanged.
  /// </summary>
  public double CurPos
  {
    get => this._CurPos;
    set
    {
      this._CurPos = value;
      this.OnPropertyChanged<double>((System.Linq.Expressions.Expression<Func<double>>) (() => this.CurPos));
    }
  }

  public string TotalTime
  {
    get => this._TotalTime;
    set
    {
      this._TotalTime = value;
      this.OnPropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.TotalTime));
    }
  }

  public string CurTime
  {
    get => this._CurTime;
    set
    {
      this._CurTime = value;
      this.OnPropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.CurTime));
    }
  }

  public bool CanSeekShow
  {
    get => this._CanSeekShow;
    set
    {
      this._CanSeekShow = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.CanSeekShow));
    }
  }

  public ObservableCollection<DateTime> MarkDays
  {
    get => this._MarkDays;
    set
    {
      this._MarkDays = value;
      this.OnPropertyChanged<ObservableCollection<DateTime>>((System.Linq.Expressions.Expression<Func<ObservableCollection<DateTime>>>) (() => this.MarkDays));
    }
  }

  public bool IsSupportRecord
  {
    get => this._IsSupportRecord;
    set
    {
      this._IsSupportRecord = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsSupportRecord));
    }
  }

  public bool IsSupportDownload
  {
    get => this._IsSupportDownload;
    set
    {
      this._IsSupportDownload = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsSupportDownload));
    }
  }

  public string MarkContent
  {
    get => this._MarkContent;
    set
    {
      this._MarkContent = value;
      this.OnPropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.MarkContent));
    }
  }

  public bool IsShowWaterMark
  {
    get => this._IsShowWaterMark;
    set
    {
      this._IsShowWaterMark = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsShowWaterMark));
    }
  }

  public bool IsCutWaterMark
  {
    get => this._IsCutWaterMark;
    set
    {
      this._IsCutWaterMark = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsCutWaterMark));
    }
  }

  public bool IsZoomEnable
  {
    get => this._IsZoomEnable;
    set
    {
      this._IsZoomEnable = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsZoomEnable));
    }
  }

  public ObservableCollection<AlertMessageItem> AlertMessages
  {
    get => this._alertMessages;
    set
    {
      this._alertMessages = value;
      this.OnPropertyChanged<ObservableCollection<AlertMessageItem>>((System.Linq.Expressions.Expression<Func<ObservableCollection<AlertMessageItem>>>) (() => this.AlertMessages));
    }
  }

  /// <summary>
  /// Elapsed runs on a thread-pool thread, so stopping the timer and hiding the control are
  /// marshalled to the UI dispatcher; the null-conditional skips the work when there is no current
  /// Application.
  /// </summary>
  private void CountDown(object sender, ElapsedEventArgs e)
  {
    System.Windows.Application.Current?.Dispatcher.Invoke((Action) (() =>
    {
      this._CountDownTimer.Stop();
      this.CanSeekShow = false;
    }));
  }

  /// <summary>
  /// Download needs the download right granted by OnQryDevicePer and a selected camera; SetTempInfo
  /// runs first so the shared RunDataMgr device code, name and date describe this tile when the
  /// modal download window opens.
  /// </summary>
  private void DownloadExcute(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0313", "云回看_云存下载");
    if (!this.IsSupportDownload)
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => MessageBox_Ext.Show("企业主给您分配该设备时未授权下载权限，您无法使用下载功能")));
    }
    else
    {
      if (this.CameraItem == null)
      {
        MessageBox_Ext.Show("没有选择摄像头设备！");
        LogHelper.WriteLog("云存管理，未选择摄像头！", LogType.WARN);
      }
      else
      {
        this.SetTempInfo();
        new frmCloudVideoDownLoad().ShowDialog();
      }
    }
  }

  /// <summary>
  /// Takes a snapshot, optionally stamps the masked login mobile as a watermark, then sends the
  /// image as Base64 along with a request for an app address; the Base64 travels as request state
  /// and CallBackGetAppUrl gets it back in the reply array.
  /// </summary>
  private void SearchImagesExcute(object obj)
  {
    this.SetTempInfo();
    this.VideoToolAddin.SnapShot((ok, directory, filename) =>
    {
      if (!ok)
      {
        MessageBox_Ext.Show("截图失败，请稍后再试！");
      }
      else
      {
        string imagePath = directory + "\\" + filename;
        if (this.IsCutWaterMark)
        {
          // Masks the middle four of eleven digits, so "13812345678" becomes "138****5678"; text
          // that does not match the pattern stays unchanged.
          string maskedMobile = Regex.Replace(IModelDataHandle.RunData.RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
          WaterMarkTagger.AddWaterMark(maskedMobile, imagePath, imagePath, -30);
        }
        // Checked after watermarking, which writes the result back to the same path it reads.
        if (!System.IO.File.Exists(imagePath))
        {
          MessageBox_Ext.Show("截图文件不存在，请稍后再试！");
        }
        else
        {
          string imageBase64 = string.Empty;
          // The whole image is read into one byte array sized from the stream length and converted
          // to Base64 in memory.
          using (FileStream fileStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
          {
            byte[] imageBytes = new byte[fileStream.Length];
            fileStream.Read(imageBytes, 0, imageBytes.Length);
            imageBase64 = Convert.ToBase64String(imageBytes);
            fileStream.Close();
          }
          // The listener is registered before the post so the reply finds a handler;
          // CallBackGetAppUrl removes it again.
          EventMgr.AddListener(NetData.CloudEyes.S_GetAppUrl._ID, new EventCallBack(this.CallBackGetAppUrl));
          Dictionary<string, string> dictionary = new Dictionary<string, string>();
          dictionary.Add("appServiceId", WorkBenchAppInfoCtrl.YtstApplicationDetailModel.thirdAppId);
          dictionary.Add("appEnterUrl", WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appEnterUrl);
          HttpMgr.SendPost(NetData.CloudEyes.S_GetAppUrl._ID, NetData.CloudEyes.S_GetAppUrl._URL, dictionary, new object[1]
          {
            imageBase64
          });
        }
      }
    });
  }

  /// <summary>
  /// One-shot reply handler: the listener is removed first, and the reply array holds the response
  /// at index 0 and the Base64 image at index 1. Code 0 with a non-empty address opens or refreshes
  /// the in-app window, code 1000 shows the not-opened message, and any other code goes to the
  /// shared network message.
  /// </summary>
  private void CallBackGetAppUrl(object pArg)
  {
    EventMgr.RemoveListener(NetData.CloudEyes.S_GetAppUrl._ID, new EventCallBack(this.CallBackGetAppUrl));
    if (pArg == null)
      return;
    object[] appUrlArgs = pArg as object[];
    NetData.CloudEyes.S_GetAppUrl s_GetAppUrl = appUrlArgs[0] as NetData.CloudEyes.S_GetAppUrl;
    string base64Str = appUrlArgs[1] as string;
    if (s_GetAppUrl.code == 0)
    {
      if (s_GetAppUrl.data == null || string.IsNullOrWhiteSpace(s_GetAppUrl.data))
      {
        MessageBox_Ext.Show($"获取{WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName}地址为空，请重试。", "授权登录失败");
        return;
      }
      AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("端内打开行业应用", (Action) (() =>
      {
        // A window already open for the app is reused: only the new address is loaded and the
        // window is brought forward; otherwise a new window is built around a web control that
        // receives the image.
        System.Windows.Window window = AppWindowApiHelper.GetCurrentWindow(WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName);
        if (window == null)
        {
          WorkBenchAppWindow target = new WorkBenchAppWindow(WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName, 1230);
          AppCenterWeb appCenterWeb = new AppCenterWeb(base64Str);
          appCenterWeb.Tag = WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName;
          EventMgr.TriggerEvent(EventId.NotifyMoreAppPageChooseApp, true);
          // Makes sure the address ends in '&' before the query pairs are appended, so "…?a=1"
          // becomes "…?a=1&origin=catchPic&deviceCode=…&deviceName=…" and an address already
          // ending in '&' gets no second one.
          if (s_GetAppUrl.data.LastOrDefault<char>() != '&')
            s_GetAppUrl.data += "&";
          s_GetAppUrl.data = s_GetAppUrl.data + "origin=catchPic&deviceCode=" + this.CameraItem?.id + "&deviceName=" + this.CameraItem?.DisplayName;
          EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, s_GetAppUrl.data);
          target.contentControl.Children.Add((UIElement) appCenterWeb);
          target.Tag = WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName;
          AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(target);
        }
        else
        {
          if (s_GetAppUrl.data.LastOrDefault<char>() != '&')
            s_GetAppUrl.data += "&";
          s_GetAppUrl.data = s_GetAppUrl.data + "origin=catchPic&deviceCode=" + this.CameraItem?.id + "&deviceName=" + this.CameraItem?.DisplayName;
          EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, s_GetAppUrl.data);
          AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(window);
        }
      }));
    }
    else
    {
      if (s_GetAppUrl.code == 1000)
        MessageBox_Ext.Show($"您尚未开通{WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName}业务，暂无法登录。", "授权登录失败");
      else
        NetDataCommon.ShowNetMsg(s_GetAppUrl);
    }
  }

  /// <summary>
  /// Returns true for the first clip that contains the alert time; that successful GetRationalItem
  /// call also fills the item's startTime and endTime, and later clips are not tried.
  /// </summary>
  private bool MatchVideoList(AlertMessageItem item, List<NetDataVideoCloud> videos)
  {
    foreach (NetDataVideoCloud video in videos)
    {
      if (this.GetRationalItem(item, video.startTime, video.endTime))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Clip times use "yyyyMMddHHmmss" and the alert time "yyyy-MM-dd HH:mm:ss:fff"; a malformed
  /// value throws into the callers' handlers. An alert inside the clip gets a marker 10 seconds
  /// each side, clipped to the clip: alert 10:00:05.500 in clip 10:00:00–10:01:00 gives 10:00:00 to
  /// 10:00:15.500.
  /// </summary>
  private bool GetRationalItem(AlertMessageItem item, string startTime, string endTime)
  {
    DateTime clipStart = DateTime.ParseExact(startTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
    DateTime clipEnd = DateTime.ParseExact(endTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
    DateTime alertTime = DateTime.ParseExact(item.actualTime, "yyyy-MM-dd HH:mm:ss:fff", CultureInfo.CurrentCulture);
    if (alertTime < clipStart || alertTime > clipEnd)
      return false;
    DateTime earliest = alertTime.AddSeconds(-10.0);
    DateTime markStart = earliest < clipStart ? clipStart : earliest;
    DateTime latest = alertTime.AddSeconds(10.0);
    DateTime markEnd = latest > clipEnd ? clipEnd : latest;
    // The epoch is built with unspecified kind, which ToLocalTime treats as UTC, so subtracting it
    // from local times yields Unix seconds; the (long) casts drop fractions, turning 15.5 s into
    // 15.
    DateTime epoch = new DateTime(1970, 1, 1).ToLocalTime();
    item.startTime = (long) (markStart - epoch).TotalSeconds;
    item.endTime = (long) (markEnd - epoch).TotalSeconds;
    return true;
  }

  /// <summary>
  /// Asks for the device's selected alert types. The request state {this, videos, start, end} comes
  /// back after the response, which is why HandleGetAlertTypeList checks for five elements. The
  /// device code comes from the first clip, so the list must not be empty; GetMarkMessage ensures
  /// that.
  /// </summary>
  private void ReqAlertMessageTypeList(
    List<NetDataVideoCloud> videos,
    string starttime,
    string endtime)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("deviceCode", videos.FirstOrDefault<NetDataVideoCloud>().deviceCode);
    EventMgr.AddListener(NetData.CloudEyes.S_GetAlertMessageConfig._ID, new EventCallBack(this.HandleGetAlertTypeList));
    HttpMgr.SendPost(NetData.CloudEyes.S_GetAlertMessageConfig._ID, NetData.CloudEyes.S_GetAlertMessageConfig._URL, dictionary, new object[4]
    {
      this,
      videos,
      starttime,
      endtime
    });
  }

  /// <summary>
  /// Requests one page of one alert list, AI or other, chosen by id, for the device and time range.
  /// Selected type ids are joined with commas, so selected ids 3 and 7 give "3,7"; with none
  /// selected the alertTypeList field is left out. Errors while building the request are only
  /// logged.
  /// </summary>
  private async Task ReqAlertMessageListByPage(
    string id,
    string url,
    string deviceCode,
    string startTime,
    string endTime,
    int pageNo,
    List<NetDataVideoCloud> videos)
  {
    try
    {
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      dictionary.Add("startTime", startTime);
      dictionary.Add("endTime", endTime);
      dictionary.Add("deviceCode", deviceCode);
      dictionary.Add("pageNo", pageNo.ToString());
      dictionary.Add("alertSearchSwitch", "1");
      string alertTypeIds = "";
      foreach (AlertMessageTypeItem alertMessageType in this._MessageConfig.allAlertTypeList)
      {
        if (alertMessageType.Selected)
          alertTypeIds = alertTypeIds + alertMessageType.ID.ToString() + ",";
      }
      if (alertTypeIds.Length > 0)
      {
        alertTypeIds = alertTypeIds.Substring(0, alertTypeIds.Length - 1);
        dictionary.Add("alertTypeList", alertTypeIds);
      }
      // Added for each page; the handler removes it on every reply, and it is added again here for
      // the next page.
      EventMgr.AddListener(id, new EventCallBack(this.HandleGetPageAlertMessageListCallback));
      // Requesting page 1 restarts that list's page counter, which also makes its first reply
      // record the reference page size.
      if (1 == pageNo)
      {
        if (id == NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._ID)
          this._iAiPage = 1;
        else if (id == NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._ID)
          this._iOtherPage = 1;
        LogHelper.WriteLog("First time load alert list.", LogType.INFO);
      }
      HttpMgr.SendPost(id, url, dictionary, new object[2]
      {
        this,
        videos
      });
    }
    catch (Exception ex)
    {
      LogHelper.WriteLog(ex.Message, LogType.ERROR);
    }
  }

  /// <summary>
  /// Shared reply handler for both alert lists, with the response type telling which list replied.
  /// Alerts of selected types that fall inside a clip become markers in _gotMesssages, then the
  /// list either asks for its next page or reports itself finished through SetAlertMessage.
  /// </summary>
  private void HandleGetPageAlertMessageListCallback(object obj)
  {
    try
    {
      int pageSize = 0;
      int total = 0;
      string id = "";
      string url = "";
      object[] objArray = obj as object[];
      // The reply array is the response followed by the request state {this, videos}; replies for
      // other tiles are ignored.
      if (objArray == null || objArray.Length != 3 || objArray[1] != this)
        return;
      NetDataBase netDataBase = objArray[0] as NetDataBase;
      // A reply with an error code drops both listeners, and this list makes no SetAlertMessage
      // call in this pass.
      if (netDataBase.code != 0)
      {
        EventMgr.RemoveListener(NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._ID, new EventCallBack(this.HandleGetPageAlertMessageListCallback));
        EventMgr.RemoveListener(NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._ID, new EventCallBack(this.HandleGetPageAlertMessageListCallback));
      }
      else
      {
        AlertInfoDto[] data;
        if (objArray[0] is NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList)
        {
          EventMgr.RemoveListener(NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._ID, new EventCallBack(this.HandleGetPageAlertMessageListCallback));
          data = (objArray[0] as NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList).data;
          pageSize = (objArray[0] as NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList).pageSize;
          total = (objArray[0] as NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList).total;
          id = NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._ID;
          url = NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._URL;
        }
        else if (objArray[0] is NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3)
        {
          EventMgr.RemoveListener(NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._ID, new EventCallBack(this.HandleGetPageAlertMessageListCallback));
          data = (objArray[0] as NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3).data;
          pageSize = (objArray[0] as NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3).pageSize;
          total = (objArray[0] as NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3).total;
          id = NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._ID;
          url = NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._URL;
        }
        else
          return;
        List<NetDataVideoCloud> videos = objArray[2] as List<NetDataVideoCloud>;
        System.Windows.Application.Current.Dispatcher.Invoke((Action) (() =>
        {
          foreach (AlertInfoDto alertInfoDto in data)
          {
            // An alert is kept only if its type is selected; the second loop finds that type again
            // to take its text and colour, and int.Parse throws on a non-numeric alertType, ending
            // the page in the outer catch.
            bool typeSelected = false;
            foreach (AlertMessageTypeItem alertMessageType in this._MessageConfig.allAlertTypeList)
            {
              if (alertMessageType.ID.ToString() == alertInfoDto.alertType && alertMessageType.Selected)
              {
                typeSelected = true;
                break;
              }
            }
            if (typeSelected)
            {
              foreach (AlertMessageTypeItem alertMessageType in this._MessageConfig.allAlertTypeList)
              {
                if (alertMessageType.ID == int.Parse(alertInfoDto.alertType))
                {
                  AlertMessageItem alertMessageItem = new AlertMessageItem();
                  alertMessageItem.actualTime = alertInfoDto.createTime;
                  // An alert that falls in none of the clips is dropped.
                  if (this.MatchVideoList(alertMessageItem, videos))
                  {
                    alertMessageItem.tips = alertMessageType.Text;
                    alertMessageItem.color = alertMessageType.MessageColor;
                    this._gotMesssages.Add(alertMessageItem);
                  }
                }
              }
            }
          }
          // The first reply of a list stores its page size as the reference; the counter then
          // points at the next page to request.
          int page = 0;
          int firstPageSize = 0;
          if (id == NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._ID)
          {
            if (1 == this._iAiPage)
              this._iAi1stPageSize = pageSize;
            ++this._iAiPage;
            page = this._iAiPage;
            firstPageSize = this._iAi1stPageSize;
          }
          else if (id == NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._ID)
          {
            if (1 == this._iOtherPage)
              this._iOther1stPageSize = pageSize;
            ++this._iOtherPage;
            page = this._iOtherPage;
            firstPageSize = this._iOther1stPageSize;
          }
          // An empty clip list ends the pass here without a SetAlertMessage call.
          if (videos.FirstOrDefault<NetDataVideoCloud>() == null)
            return;
          string start = DateTime.ParseExact(videos.FirstOrDefault<NetDataVideoCloud>()?.startTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
          string end = DateTime.ParseExact(videos.LastOrDefault<NetDataVideoCloud>()?.endTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
          string deviceCode = videos.FirstOrDefault<NetDataVideoCloud>()?.deviceCode;
          // Paging stops when a page's item count differs from the first page's size or the total
          // is 0. With a first page size of 20 and 45 alerts, two pages of 20 request more, and
          // the third page of 5 ends the list.
          if (firstPageSize != data.Length || total == 0)
            this.SetAlertMessage(id);
          else
            this.ReqAlertMessageListByPage(id, url, deviceCode, start, end, page, videos);
        }));
      }
    }
    catch (Exception ex)
    {
      LogHelper.WriteLog(ex.Message, LogType.ERROR);
    }
  }

  /// <summary>
  /// Starts a marker refresh for a clip list: the range runs from the first clip's start to the
  /// last clip's end, reformatted from "yyyyMMddHHmmss" to "yyyy-MM-dd HH:mm:ss:fff", so a start
  /// ending in 083000 becomes "… 08:30:00:000". A null, non-clip or empty argument does nothing;
  /// parse errors are logged.
  /// </summary>
  private void GetMarkMessage(object obj)
  {
    try
    {
      List<NetDataVideoCloud> videos = obj as List<NetDataVideoCloud>;
      if (videos == null || videos.Count == 0)
        return;
      string starttime = DateTime.ParseExact(videos.FirstOrDefault<NetDataVideoCloud>().startTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
      string endtime = DateTime.ParseExact(videos.LastOrDefault<NetDataVideoCloud>().endTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss:fff");
      this.ReqAlertMessageTypeList(videos, starttime, endtime);
    }
    catch (Exception ex)
    {
      LogHelper.WriteLog(ex.Message, LogType.DEBUG);
    }
  }

  /// <summary>
  /// Applies the server's selected alert types, then starts both alert lists at page 1. The
  /// response data is a comma-separated id list; each configured type is marked Selected when its
  /// id appears, and int.Parse throws on a non-numeric entry. Null data leaves the selection
  /// unchanged; an error code returns before anything is cleared.
  /// </summary>
  private void HandleGetAlertTypeList(object obj)
  {
    try
    {
      object[] objArray = obj as object[];
      if (objArray == null || objArray.Length != 5 || objArray[1] != this)
        return;
      EventMgr.RemoveListener(NetData.CloudEyes.S_GetAlertMessageConfig._ID, new EventCallBack(this.HandleGetAlertTypeList));
      NetData.CloudEyes.S_GetAlertMessageConfig alertMessageConfig = objArray[0] as NetData.CloudEyes.S_GetAlertMessageConfig;
      if (alertMessageConfig.code != 0)
        return;
      if (alertMessageConfig.data != null)
      {
        string[] strArray = alertMessageConfig.data.Split(',');
        foreach (AlertMessageTypeItem alertMessageType in this._MessageConfig.allAlertTypeList)
        {
          bool selected = false;
          foreach (string str in strArray)
          {
            if (alertMessageType.ID == int.Parse(str))
            {
              selected = true;
              break;
            }
          }
          alertMessageType.Selected = selected;
        }
      }
      // Old markers and the merge flag are cleared on the UI thread before either page request
      // goes out, so replies of the new pass start from an empty set.
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() =>
      {
        this.AlertMessages.Clear();
        this._gotMesssages.Clear();
        this._anotherMsgGot = false;
      }));
      if (((List<NetDataVideoCloud>) objArray[2]).Count == 0)
        return;
      // Both lists run side by side with the same device, range and clips; SetAlertMessage
      // publishes only after both have finished.
      this.ReqAlertMessageListByPage(NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._ID, NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._URL, ((List<NetDataVideoCloud>) objArray[2]).FirstOrDefault<NetDataVideoCloud>().deviceCode, (string) objArray[3], (string) objArray[4], 1, (List<NetDataVideoCloud>) objArray[2]);
      this.ReqAlertMessageListByPage(NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._ID, NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._URL, ((List<NetDataVideoCloud>) objArray[2]).FirstOrDefault<NetDataVideoCloud>().deviceCode, (string) objArray[3], (string) objArray[4], 1, (List<NetDataVideoCloud>) objArray[2]);
    }
    catch (Exception ex)
    {
      LogHelper.WriteLog(ex.Message, LogType.DEBUG);
    }
  }

  /// <summary>
  /// Called once per finished alert list: the first call only sets _anotherMsgGot, and the second
  /// replaces AlertMessages with the collected markers sorted by startTime.
  /// </summary>
  private void SetAlertMessage(string id)
  {
    LogHelper.WriteLog("All alert list got.", LogType.INFO);
    System.Windows.Application.Current.Dispatcher.Invoke((Action) (() =>
    {
      if (!this._anotherMsgGot)
      {
        this._anotherMsgGot = true;
      }
      else
      {
        List<AlertMessageItem> list = this._gotMesssages.OrderBy<AlertMessageItem, long>(item => item.startTime).ToList<AlertMessageItem>();
        this.AlertMessages = new ObservableCollection<AlertMessageItem>((IEnumerable<AlertMessageItem>) list);
      }
    }));
  }

  private void OnSDCardInfoCMD(object obj)
  {
    if (this.CameraItem == null)
      return;
    new SDCardInfoWindow(this.CameraItem._id).ShowDialog();
  }

  /// <summary>
  /// Opens the alert settings dialog on the shared _MessageConfig; when it closes with Confirm,
  /// markers are reloaded from the cloud clip list stored in PlayRegion.
  /// </summary>
  private void OnMessageSettingCMD(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0311", "云回看_消息设置");
    AlertMessageSettingWindow messageSettingWindow = new AlertMessageSettingWindow(this._MessageConfig, this.CameraItem.id);
    messageSettingWindow.Closed += (EventHandler) ((sender, e) =>
    {
      if (!messageSettingWindow.Confirm)
        return;
      this.GetMarkMessage(this.PlayRegion.netDataVideoCloud.ToList<NetDataVideoCloud>());
    });
    messageSettingWindow.ShowDialog();
  }

  /// <summary>
  /// Runs asynchronously on the UI dispatcher and drops the result if the camera was cleared in the
  /// meantime, so a closed tile shows no marked days.
  /// </summary>
  private void OnGetLastestRecordsResult(ObservableCollection<DateTime> lastest)
  {
    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action) (() =>
    {
      if (this.CameraItem == null)
        return;
      this.MarkDays = lastest;
    }));
  }

  /// <summary>
  /// The sender is the download model passed to CreateDownLoad; the percentage is truncated to an
  /// int and sent to listeners through NotifyDownLoadStatesChanged.
  /// </summary>
  private void CallBackDownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
  {
    LogHelper.WriteLog("回调文件下载中时间：" + DateTime.Now.TimeOfDay.ToString() + " 下载中百分比：" + (int) pEvent.ProgressPercentage + "%", LogType.DEBUG);
    FileDownLoadMgrVMModel pArg = sender as FileDownLoadMgrVMModel;
    pArg.DownLoadProgress = ((int) pEvent.ProgressPercentage).ToString();
    pArg.DownLoadPercent = ((int) pEvent.ProgressPercentage).ToString() + "%";
    EventMgr.TriggerEvent(EventId.NotifyDownLoadStatesChanged, pArg);
  }

  /// <summary>
  /// Clears the model's download URL and raises NotifyDownLoadCompletedException for a cancelled or
  /// failed download, NotifyDownLoadCompleted otherwise. A failure's message is logged, and its
  /// inner message too unless the error text says the file is in use by another process;
  /// Convert.ToBoolean turns a null from the null-conditional into false.
  /// </summary>
  private void CallBackDownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent)
  {
    FileDownLoadMgrVMModel pArg = sender as FileDownLoadMgrVMModel;
    pArg.DownLoadUrl = null;
    LogHelper.WriteLog(pArg.DeviceCode + "-" + pArg.StartTime + "-" + pArg.EndTime + "请求文件下载完成时间：" + DateTime.Now.TimeOfDay.ToString(), LogType.DEBUG);
    if (pEvent.Cancelled || pEvent.Error != null)
    {
      if (!pEvent.Cancelled)
      {
        LogHelper.WriteLog(pArg.DeviceCode + "-" + pArg.StartTime + "-" + pArg.EndTime + "-文件下载失败！\r\n" + pEvent.Error.Message, LogType.ERROR);
        if (!Convert.ToBoolean(pEvent.Error?.Message.Contains("正由另一进程使用，因此该进程无法访问此文件")) && !string.IsNullOrWhiteSpace(pEvent.Error?.InnerException?.Message))
          LogHelper.WriteLog(pEvent.Error?.InnerException?.Message, LogType.INFO);
      }
      EventMgr.TriggerEvent(EventId.NotifyDownLoadCompletedException, pArg);
    }
    else
      EventMgr.TriggerEvent(EventId.NotifyDownLoadCompleted, pArg);
  }

  /// <summary>
  /// Turns "yyyyMMddHHmmss" into "HH:mm:ss" by reading the six characters after position 8, so a
  /// value ending in 083015 gives "08:30:15". Empty input, or too few characters after position 8,
  /// gives "未知".
  /// </summary>
  private string GetTimeFormat(string datetime)
  {
    string timeFormat = "未知";
    if (!string.IsNullOrWhiteSpace(datetime))
    {
      string startIndex = datetime.Substring(8);
      if (startIndex.Length > 5)
        timeFormat = startIndex.Substring(0, 2) + ":" + startIndex.Substring(2, 2) + ":" + startIndex.Substring(4, 2);
    }
    return timeFormat;
  }

  /// <summary>
  /// Steps the selected time back 10 seconds and seeks through the DateTime overload, which also
  /// handles landing in another region or in a gap.
  /// </summary>
  private void OnPre10SecondsCommand(object obj)
  {
    this.SelectedTime = this.SelectedTime.AddSeconds(-10.0);
    this.Seek(this.SelectedTime);
  }

  /// <summary>
  /// Publishes this tile's camera code, name and selected day as yyyyMMdd into RunDataMgr, where
  /// the download and snapshot paths in this class read them. An unparsable SelectedDate falls back
  /// to the current region's start day.
  /// </summary>
  public void SetTempInfo()
  {
    IModelDataHandle.RunData.RunDataMgr.CurrentDeviceCode = this.CameraItem?.id;
    IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName = this.CameraItem?.DisplayName;
    try
    {
      IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate = DateTime.Parse(this.SelectedDate).ToString("yyyyMMdd");
    }
    catch (Exception ex)
    {
      IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate = this.CurrentRegionItem.beginDateTime.ToString("yyyyMMdd");
      LogHelper.WriteLog("日期获取失败" + ex.Message, LogType.INFO);
    }
  }

  /// <summary>
  /// Toggles local zoom; when the OS name contains "Windows 7" the state is left unchanged and a
  /// message is shown instead.
  /// </summary>
  public void LocalZoomCamera(object obj)
  {
    if (TalleViaCommon.appOSName.Contains("Windows 7"))
    {
      MessageBox_Ext.Show("Windows7暂不支持局部放大，请升级操作系统到Windows10以上");
    }
    else
    {
      if (!this.IsZoomEnable)
        LogHelper.WriteLog("开启局部放大功能", LogType.INFO);
      else
        LogHelper.WriteLog("关闭局部放大功能", LogType.INFO);
      this.IsZoomEnable = !this.IsZoomEnable;
    }
  }

  /// <summary>
  /// Queues a download of the current region's file and opens the download manager. Files go under
  /// the download folder, login mobile, device name, day and device code. The name drops everything
  /// from the last '_' if there is one, otherwise the extension, so "clip_01.mp4" and "clip.mp4"
  /// both become "clip".
  /// </summary>
  public void DownloadCurrentVideo()
  {
    this.SetTempInfo();
    string directoryPath = SaveSettingData.DownLoadFilePath + "\\" + IModelDataHandle.RunData.RunDataMgr.login.mobileName + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentDeviceCode;
    string downloadName;
    if (this.CurrentRegionItem.pFileName.Contains<char>('_'))
      downloadName = this.CurrentRegionItem.pFileName.Substring(0, this.CurrentRegionItem.pFileName.LastIndexOf('_'));
    else
      downloadName = this.CurrentRegionItem.pFileName.Substring(0, this.CurrentRegionItem.pFileName.LastIndexOf('.'));
    FileDownLoadMgrVMModel downLoadModel = new FileDownLoadMgrVMModel()
    {
      RowId = 0,
      DownloadSpeed = "-",
      DownloadTime = DateTime.Now.Ticks,
      IsItemChecked = false,
      DT = this.CurrentRegionItem.beginDateTime.Date.ToString("yyyyMMdd"),
      DeviceName = IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName,
      StartTime = this.GetTimeFormat(this.CurrentRegionItem.beginDateTime.ToString("yyyyMMddHHmmss")),
      EndTime = this.GetTimeFormat(this.CurrentRegionItem.endDateTime.ToString("yyyyMMddHHmmss")),
      FileName = downloadName,
      ID = this.CurrentRegionItem.pFileId,
      FileType = 1,
      FilePath = ViewModels.CommonBase.GetStringFilePath(directoryPath) + "\\" + downloadName,
      DeviceCode = this.CurrentRegionItem.pDeviceCode,
      DownLoadUrl = this.CurrentRegionItem.currentUrl,
      FileSize = "0MB"
    };
    // Directory creation and the download start run as a background task while the modal window
    // opens; the temporary target is the file path plus "~", the file id and ".ps", then ".temp",
    // e.g. "…\clip~42.ps.temp".
    AsyncExecuteHelper.CreateTask("云存文件下载完成回调", (Action) (() =>
    {
      string downloadDirectory = downLoadModel.FilePath.Substring(0, downLoadModel.FilePath.LastIndexOf("\\"));
      if (!Directory.Exists(downloadDirectory))
        Directory.CreateDirectory(downloadDirectory);
      string extension = ".ps";
      downLoadModel.FileName = ViewModels.CommonBase.GetStringFilePath(downLoadModel.FileName);
      string FilePath = ViewModels.CommonBase.GetStringFilePath(downLoadModel.FilePath + "~" + downLoadModel.ID + extension) + ".temp";
      DownLoadMgr.StartDownLoad(DownLoadMgr.CreateDownLoad(downLoadModel.DownLoadUrl, FilePath, downLoadModel, new DownLoadProgress(this.CallBackDownLoadProgress), new DownLoadCompleted(this.CallBackDownLoadCompleted)));
    }));
    new frmFileDownLoad().ShowDialog();
  }

  /// <summary>
  /// Log prefix built from the player's Id, e.g. "[3宫格]" for Id 3.
  /// </summary>
  private string _SquareApprrence => $"[{this.Id}宫格]";

  public bool IsSelected
  {
    get => this._IsSelected;
    set
    {
      this._IsSelected = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsSelected));
    }
  }

  /// <summary>
  /// Besides storing the state, derives IsPlaying and latches IsOpened to true on Playing; IsOpened
  /// goes back to false only in ReSetAllStatus.
  /// </summary>
  public PlayerStateTypeEnum State
  {
    get => this._State;
    set
    {
      this._State = value;
      this.IsPlaying = this._State == PlayerStateTypeEnum.PlayerStatePlaying;
      if (this._State == PlayerStateTypeEnum.PlayerStatePlaying)
        this.IsOpened = true;
      this.OnPropertyChanged<PlayerStateTypeEnum>((System.Linq.Expressions.Expression<Func<PlayerStateTypeEnum>>) (() => this.State));
    }
  }

  /// <summary>
  /// Also pushes the flag to the player control's IsPictureShow.
  /// </summary>
  public bool IsPlaying
  {
    get => this._IsPlaying;
    set
    {
      this._IsPlaying = value;
      this.VlcPlayerCtl.IsPictureShow = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsPlaying));
    }
  }

  public bool Is35114Device
  {
    get => this._Is35114Device;
    set
    {
      this._Is35114Device = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.Is35114Device));
    }
  }

  public bool IsOpened
  {
    get => this._IsOpened;
    set
    {
      this._IsOpened = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsOpened));
    }
  }

  public int ToolbarIndex
  {
    get => this._ToolbarIndex;
    set
    {
      this._ToolbarIndex = value;
      this.OnPropertyChanged<int>((System.Linq.Expressions.Expression<Func<int>>) (() => this.ToolbarIndex));
    }
  }

  public int ApprenceIndex
  {
    get => this._ApprenceIndex;
    set
    {
      this._ApprenceIndex = value;
      this.OnPropertyChanged<int>((System.Linq.Expressions.Expression<Func<int>>) (() => this.ApprenceIndex));
    }
  }

  /// <summary>
  /// Every assignment, even of the same value, runs Playback and so starts a new ability check and
  /// record fetch; SpecifyActualFileSource and OnGatherStateInfoForCloudPlay rely on this to start
  /// playback.
  /// </summary>
  public PlayType FileSource
  {
    get => this._FileSource;
    set
    {
      this._FileSource = value;
      this.OnPropertyChanged<PlayType>((System.Linq.Expressions.Expression<Func<PlayType>>) (() => this.FileSource));
      this.Playback();
    }
  }

  /// <summary>
  /// Recomputes the day range from the new value, midnight to 23:59:59 of that day; DateTime.Parse
  /// throws on an unparsable value after _SelectedDate has already been stored.
  /// </summary>
  public string SelectedDate
  {
    get => this._SelectedDate;
    set
    {
      this._SelectedDate = value;
      this._BeginDateTime = DateTime.Parse(this.SelectedDate);
      this._EndDateTime = this._BeginDateTime.AddDays(1.0).AddSeconds(-1.0);
      this.OnPropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.SelectedDate));
    }
  }

  public DateTime TimeBarDate
  {
    get => this._TimeBarDate;
    set
    {
      this._TimeBarDate = value;
      this.OnPropertyChanged<DateTime>((System.Linq.Expressions.Expression<Func<DateTime>>) (() => this.TimeBarDate));
    }
  }

  public DateTime SelectedTime
  {
    get => this._SelectedTime;
    set
    {
      this._SelectedTime = value;
      this.OnPropertyChanged<DateTime>((System.Linq.Expressions.Expression<Func<DateTime>>) (() => this.SelectedTime));
    }
  }

  public ObservableCollection<VideoStateItem> HisVideoSources
  {
    get => this._HisVideoSources;
    set
    {
      this._HisVideoSources = value;
      this.OnPropertyChanged<ObservableCollection<VideoStateItem>>((System.Linq.Expressions.Expression<Func<ObservableCollection<VideoStateItem>>>) (() => this.HisVideoSources));
    }
  }

  public ObservableCollection<RecordVideoItem> RecordVideoItemList
  {
    get => this._RecordVideoItemList;
    set
    {
      this._RecordVideoItemList = value;
      this.OnPropertyChanged<ObservableCollection<RecordVideoItem>>((System.Linq.Expressions.Expression<Func<ObservableCollection<RecordVideoItem>>>) (() => this.RecordVideoItemList));
    }
  }

  public bool IsGB
  {
    get => this._IsGB;
    set
    {
      this._IsGB = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsGB));
    }
  }

  public bool IsSB
  {
    get => this._IsSB;
    set
    {
      this._IsSB = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsSB));
    }
  }

  public bool IsQB4
  {
    get => this._IsQB4;
    set
    {
      this._IsQB4 = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsQB4));
    }
  }

  public bool IsDragging
  {
    get => this._IsDragging;
    set
    {
      this._IsDragging = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsDragging));
    }
  }

  public bool IsOnMouseWheel
  {
    get => this._IsOnMouseWheel;
    set
    {
      this._IsOnMouseWheel = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsOnMouseWheel));
    }
  }

  public string DeviceName
  {
    get => this._DeviceName;
    set
    {
      this._DeviceName = value;
      this.OnPropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.DeviceName));
    }
  }

  /// <summary>
  /// Maps the speed label to a rate; a label outside the eight listed leaves SpeedNumber unchanged.
  /// Setting it does not touch the player; OnSpeedCmd and the Opening state apply SpeedNumber.
  /// </summary>
  public string SpeedApparence
  {
    get => this._SpeedApparence;
    set
    {
      this._SpeedApparence = value;
      this.OnPropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.SpeedApparence));
      switch (this._SpeedApparence)
      {
        case "1/8":
          this.SpeedNumber = 0.125f;
          break;
        case "1/4":
          this.SpeedNumber = 0.25f;
          break;
        case "1/2":
          this.SpeedNumber = 0.5f;
          break;
        case "1X":
          this.SpeedNumber = 1f;
          break;
        case "2X":
          this.SpeedNumber = 2f;
          break;
        case "4X":
          this.SpeedNumber = 4f;
          break;
        case "8X":
          this.SpeedNumber = 8f;
          break;
        case "16X":
          this.SpeedNumber = 16f;
          break;
      }
    }
  }

  public bool IsSpeedPopup
  {
    get => this._IsSpeedPopup;
    set
    {
      this._IsSpeedPopup = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsSpeedPopup));
    }
  }

  /// <summary>
  /// Plain flag with no change notification, kept in step with SpeedNumber by its setter.
  /// </summary>
  public bool IsOneSpeed
  {
    get => this._isOneSpeed;
    set => this._isOneSpeed = value;
  }

  public float SpeedNumber
  {
    get => this._SpeedNumber;
    set
    {
      this._SpeedNumber = value;
      // True only for the rate 1.
      this.IsOneSpeed = this.SpeedNumber == 1.0;
    }
  }

  public bool VoicePermission
  {
    get => this._VoicePermission;
    set
    {
      this._VoicePermission = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.VoicePermission));
    }
  }

  public int VideoVolume
  {
    get => this._VideoVolume;
    set
    {
      // For cloud playback without voice permission the new value is dropped and a refusal is
      // shown when the source is 1 or 2, with no message for other sources; otherwise the volume
      // is stored and applied to the player.
      if (this.FileSource == PlayType.VideoPlayCloudPlayback && !this.VoicePermission)
      {
        if (this.DeviceCascadingPermissionSource == 1)
          MessageBox_Ext.Show("下级未授权直播回看声音权限，您无法听到该级联设备的声音", "暂无声音权限");
        else if (this.DeviceCascadingPermissionSource == 2)
          MessageBox_Ext.Show("企业主未授权直播回看声音权限，您无法听到该设备的声音", "暂无声音权限");
      }
      else
      {
        this._VideoVolume = value;
        this.OnPropertyChanged<int>((System.Linq.Expressions.Expression<Func<int>>) (() => this.VideoVolume));
        this.VlcPlayerCtl.VlcPlayer.SetVideoVolume(value);
      }
    }
  }

  public bool IsPause
  {
    get => this._IsPause;
    set
    {
      this._IsPause = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsPause));
    }
  }

  public bool IsRecording
  {
    get => this._IsRecording;
    set
    {
      this._IsRecording = value;
      this.OnPropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsRecording));
    }
  }

  public CommandBase IsSoundCheckedCommand { get; set; }

  public CommandBase NextFrame_MouseLeftButtonUpCommand { get; set; }

  public CommandBase Play_MouseLeftButtonUpCommand { get; set; }

  public CommandBase SpeedCmd { get; set; }

  public CommandBase SpeedSelectCmd { get; set; }

  public CommandBase SwitchRecordVideoCmd { get; set; }

  public CommandBase SnapShotCmd { get; set; }

  private void OnSpeedSelectCmd(object param) => this.IsSpeedPopup = true;

  /// <summary>
  /// SpeedApparence sets SpeedNumber first, then that rate goes to the player and the popup closes.
  /// </summary>
  private void OnSpeedCmd(object param)
  {
    this.SpeedApparence = param as string;
    this.VlcPlayerCtl.VlcPlayer.VideoMediaPlayerSetRate(this.SpeedNumber);
    this.IsSpeedPopup = false;
  }

  private void NextFrameExcute(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0306", "云回看_播放下一帧");
    this.NextFrame();
  }

  /// <summary>
  /// Toggles between mute (0) and 50; the VideoVolume setter may still refuse the change when voice
  /// permission is missing.
  /// </summary>
  public void SetCloudVideoMute(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0310", "云回看_音频");
    this.VideoVolume = this.VideoVolume == 0 ? 50 : 0;
  }

  private void CloudVideoFullScreen(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0312", "云回看_全屏");
    EventMgr.TriggerEvent(EventId.PlaybackFullScreenSwitch, true);
  }

  /// <summary>
  /// Toggles the player and flips IsPause locally; the flag matches the player only while pause and
  /// resume go through here, and OnGetMediaAddressResult sets it back to false for new media.
  /// </summary>
  public void PlayOrPauseCloudVideo(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0304", "云回看_播放/暂停");
    this.PauseVideo();
    this.IsPause = !this.IsPause;
  }

  public void PauseVideo()
  {
    this.VlcPlayerCtl.VlcPlayer.Pause();
    LogHelper.WriteLog("设置云回看视频暂停/开始播放", LogType.DEBUG);
  }

  /// <summary>
  /// Seeks within the current region by the strategy's offset value; clearing _Uuid drops the
  /// pending "playing" report for this session.
  /// </summary>
  public void Seek(double seekTo)
  {
    this._Uuid = "";
    this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateReconnect);
    this._StrategyContext.Seek(this.CameraItem?.id, this.CurrentRegionItem, seekTo);
  }

  /// <summary>
  /// Moves playback to a wall-clock time across the day's regions. Inside a region, startProgress
  /// becomes milliseconds from the region start, measured from datetime000 when the time is earlier
  /// than it: region 10:00:00–10:05:00 and 10:02:30 give 150000. The region is then reopened, and
  /// the offset is applied once play begins.
  /// </summary>
  public void Seek(DateTime seekTo)
  {
    // With no regions nothing happens.
    if (this.PlayRegion.RegionList.Count<RegionItem>() <= 0)
      return;
    int count = this.PlayRegion.RegionList.Count<RegionItem>();
    RegionItem[] array = this.PlayRegion.RegionList.ToArray();
    this.CurrentRegionItem = this.BinarySearch(array, 0, count - 1, seekTo);
    if (this.CurrentRegionItem != null)
    {
      if (seekTo < this.CurrentRegionItem.datetime000)
        this.CurrentRegionItem.startProgress = (long) (int) this.CurrentRegionItem.datetime000.Subtract(this.CurrentRegionItem.beginDateTime).TotalMilliseconds;
      else
        this.CurrentRegionItem.startProgress = (long) (int) seekTo.Subtract(this.CurrentRegionItem.beginDateTime).TotalMilliseconds;
      if (this.CurrentRegionItem.startProgress < 0L)
        this.CurrentRegionItem.startProgress = 0L;
      this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateReconnect);
      this._StrategyContext.RefreshVideoURL(this.CameraItem?.id, this.CameraItem?.treeType, this.CurrentRegionItem);
    }
    else
    {
      // A time outside every region: after the last region replays the last one, before the first
      // replays the first, and a gap jumps to the next region from its start unless that region is
      // already current.
      Trace.WriteLine("拖动在区域范围之外");
      if (seekTo > this.PlayRegion.RegionList[count - 1].endDateTime)
      {
        LogHelper.WriteLog(string.Format("回放拖动 -范围外 nowSecond:{0} beginDateTime:{1}", seekTo, this.PlayRegion.RegionList[count - 1].beginDateTime), LogType.DEBUG);
        this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateReconnect);
        this._StrategyContext.RefreshVideoURL(this.CameraItem?.id, this.CameraItem?.treeType, this.PlayRegion.RegionList[count - 1]);
      }
      else if (seekTo < this.PlayRegion.RegionList[0].beginDateTime)
      {
        LogHelper.WriteLog(string.Format("回放拖动 -范围外 nowSecond:{0} beginDateTime:{1}", seekTo, this.PlayRegion.RegionList[0].beginDateTime), LogType.DEBUG);
        this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateReconnect);
        this._StrategyContext.RefreshVideoURL(this.CameraItem?.id, this.CameraItem?.treeType, this.PlayRegion.RegionList[0]);
      }
      else
      {
        foreach (RegionItem region in this.PlayRegion.RegionList)
        {
          if (seekTo < region.beginDateTime)
          {
            LogHelper.WriteLog(string.Format("回放拖动 -范围外 nowSecond:{0} beginDateTime:{1}", seekTo, region.beginDateTime), LogType.DEBUG);
            if (this.CurrentRegionItem == region)
              break;
            region.startProgress = 0L;
            this.CurrentRegionItem = region;
            this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateReconnect);
            this._StrategyContext.RefreshVideoURL(this.CameraItem?.id, this.CameraItem?.treeType, this.CurrentRegionItem);
            break;
          }
        }
      }
    }
  }

  public void SetVolume(int volume) => this.VlcPlayerCtl.VlcPlayer.SetVideoVolume(volume);

  public void NextFrame() => this.VlcPlayerCtl.VlcPlayer.VideoNextFrame();

  private void VideoToolAddinRecordingProgress(TimeSpan ts)
  {
    // Recording progress arrives off the UI thread and is shown as hh:mm:ss on the layer.
    this.LayerItem.Dispatcher.Invoke((Action) (() => this.LayerItem.tRecordTime.Text = ts.ToString("hh\\:mm\\:ss")));
  }

  /// <summary>
  /// Resets the layer's record time text and shows the saved-folder message window, function type
  /// 2, for the finished recording.
  /// </summary>
  private void VideoToolAddinRecordCompleted(string folderPath, string fileName)
  {
    this.LayerItem.Dispatcher.Invoke((Action) (() =>
    {
      this.LayerItem.tRecordTime.Text = "准备中";
      VideoFunShowMessageWindow functionShowMessageWindow = new VideoFunShowMessageWindow();
      VideoFunShowMessageVM dataContext = functionShowMessageWindow.DataContext as VideoFunShowMessageVM;
      dataContext.DeviceName = this.CameraItem?.DisplayName;
      dataContext.SaveFilePath = folderPath;
      dataContext.FunType = 2;
      functionShowMessageWindow.ShowDialog();
    }));
  }

  /// <summary>
  /// Takes a snapshot and optionally watermarks it with the masked login mobile; with snapshot
  /// editing enabled the image opens in Paint, otherwise a result window shows it, skipped when no
  /// camera is set.
  /// </summary>
  public void SnapShot()
  {
    this.SetTempInfo();
    this.VideoToolAddin.SnapShot((ok, directory, filename) =>
    {
      if (!ok)
      {
        MessageBox_Ext.Show("截图失败，请稍后再试！");
      }
      else
      {
        string imagePath = directory + "\\" + filename;
        if (this.IsCutWaterMark)
        {
          string maskedMobile = Regex.Replace(IModelDataHandle.RunData.RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
          WaterMarkTagger.AddWaterMark(maskedMobile, imagePath, imagePath, -30);
        }
        if (SaveSettingData.IsSnapshotEditing)
        {
          Process.Start("mspaint.exe", "\"" + imagePath + "\"");
        }
        else
        {
          if (this.CameraItem == null)
            return;
          System.Windows.Application.Current.Dispatcher.Invoke((Action) (() =>
          {
            ScreenshotResultWindow screenshotResultWindow = new ScreenshotResultWindow(this._isDouble, this.CameraItem.DisplayName, directory, filename);
            screenshotResultWindow.ShowDialog();
          }));
        }
      }
    });
  }

  /// <summary>
  /// Saves a thumbnail under the snapshot folder, login mobile, device name, day, device code and
  /// "playback", named after the first 20 characters of the device name, and shows it as the layer
  /// background. Called on each Playing state; the background path is set whether or not the
  /// snapshot succeeded.
  /// </summary>
  private void BackgroundSnapShoot()
  {
    string path = SaveSettingData.SnapshotFilePath + "\\" + IModelDataHandle.RunData.RunDataMgr.login.mobileName + "\\" + this.CameraItem.DisplayName + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate + "\\" + this.CameraItem.id + "\\playback";
    string directoryPath = ViewModels.CommonBase.GetStringFilePath(path);
    if (!Directory.Exists(directoryPath))
      Directory.CreateDirectory(directoryPath);
    string shortName = this.CameraItem.DisplayName.Length > 20 ? this.CameraItem.DisplayName.Substring(0, 20) : this.CameraItem.DisplayName;
    string filename = $"{shortName}.jpg";
    this.VideoToolAddin.SnapShotBySpecifyFile(directoryPath, filename, (ok, directory, name) =>
    {
      this.LayerItem.BackImage = $"{directoryPath}\\{filename}";
    });
  }

  /// <summary>
  /// Toggles recording on the tool addin: IsRecording is cleared before stopping and set only after
  /// a successful start. Returns the addin's state afterwards, so true means recording is running.
  /// </summary>
  public async Task<bool> SwitchRecordVideo()
  {
    if (this.VideoToolAddin.IsRecording)
    {
      this.IsRecording = false;
      await this.VideoToolAddin.StopRecord();
    }
    else
    {
      this.SetTempInfo();
      if (await this.VideoToolAddin.StartRecord())
        this.IsRecording = true;
    }
    return this.VideoToolAddin.IsRecording;
  }

  public void SnapShot(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0308", "云回看_截图");
    this.SnapShot();
  }

  public void SwitchRecoredVideo(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0309", "云回看_录制");
    // Recording needs the record right from OnQryDevicePer; the toggle is started without awaiting
    // it.
    if (!this.IsSupportRecord)
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => MessageBox_Ext.Show("企业主给您分配该设备时未授权录像权限，您无法使用录像功能")));
    }
    else
    {
      this.SwitchRecordVideo();
    }
  }

  public CommandBase ClickCardItem { get; set; }

  public CommandBase Stop_MouseLeftButtonUpCommand { get; set; }

  public CommandBase PlayTypeCheckedCMD { get; set; }

  public CameraItemVM CameraItem
  {
    get => this._CameraItem;
    set
    {
      this._CameraItem = value;
      this.OnPropertyChanged<CameraItemVM>((System.Linq.Expressions.Expression<Func<CameraItemVM>>) (() => this.CameraItem));
    }
  }

  /// <summary>
  /// Id and PlayInfo are read straight from the player control.
  /// </summary>
  public int Id => this.VlcPlayerCtl.Id;

  public UserInfor PlayInfo => this.VlcPlayerCtl.userInfor;

  private RegionItem CurrentRegionItem { get; set; }

  private IVlcPlayerCtl VlcPlayerCtl { get; set; }

  private CloudPlayerLayerItem LayerItem { get; set; }

  /// <summary>
  /// Wires the player control, layer, recording addin and strategy context events to this instance
  /// and becomes the layer's data context. The strategy results (media list, media address, latest
  /// record days) drive playback after GetRecord and OpenVideo.
  /// </summary>
  public PlaybackBlockItemViewModel(IVlcPlayerCtl vlcCtl, CloudPlayerLayerItem layer)
  {
    this.VlcPlayerCtl = vlcCtl;
    this.VlcPlayerCtl.PlayerStateChanged += new Action<PlayerStateTypeEnum>(this.PlayerStateChanged);
    this.VlcPlayerCtl.BusinessCallback += new Func<string, object, object>(this.BusinessCallback);
    this.LayerItem = layer;
    layer.DataContext = this;
    this.VideoToolAddin = new VideoToolAddin_Cloud(vlcCtl.VlcPlayer);
    this.VideoToolAddin.RecordingProgress += new Action<TimeSpan>(this.VideoToolAddinRecordingProgress);
    this.VideoToolAddin.RecordCompleted += new Action<string, string>(this.VideoToolAddinRecordCompleted);
    this._StrategyContext.GetMediaListResult += new Action<object>(this.OnGetMediaListResult);
    this._StrategyContext.GetMediaAddressResult += new Action<RegionItem, int, string>(this.OnGetMediaAddressResult);
    this._StrategyContext.GetLastestRecordsResult += new Action<ObservableCollection<DateTime>>(this.OnGetLastestRecordsResult);
    this.InitCmds();
  }

  /// <summary>
  /// Central player state handler; calls from other threads are re-posted synchronously to the UI
  /// dispatcher. State is always stored; the remaining handling runs only when a camera is set or
  /// the state is Init.
  /// </summary>
  private void PlayerStateChanged(PlayerStateTypeEnum playerStateType)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.PlayerStateChanged(playerStateType)));
    }
    else
    {
      this.State = playerStateType;
      if (string.IsNullOrWhiteSpace(this.CameraItem?.id) && playerStateType != PlayerStateTypeEnum.PlayerStateInit)
        return;
      switch (playerStateType)
      {
        case PlayerStateTypeEnum.PlayerStateStoped:
        case PlayerStateTypeEnum.PlayerStateEnded:
          // A stop or end while on the first region (Count 0) is reported as an unplayable address
          // for the current source; storage-card playback then closes the tile.
          if (this.CurrentRegionItem?.Count == 0)
          {
            if (this.FileSource == PlayType.VideoPlayCloudPlayback)
              TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "40002", "云存视频地址无法播放", "cloud_playError", ModeFactory.CurrentMode(), "", 3);
            else if (this.FileSource == PlayType.VideoPlayLoalPlayback)
              TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "50002", "本地录像回看无法播放", "record_playRtspError", ModeFactory.CurrentMode(), "", 3);
            else if (this.FileSource == PlayType.VideoPlayStoragePlayback)
              TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "50002", "本地录像回看无法播放", "record_playP2pError", ModeFactory.CurrentMode(), "", 3);
          }
          if (PlayType.VideoPlayStoragePlayback != this.FileSource)
            break;
          this.CloseView();
          break;
        // On each Opening state the chosen rate is applied for cloud and local playback, and the
        // volume when voice is permitted.
        case PlayerStateTypeEnum.PlayerStateOpening:
          if (this.FileSource == PlayType.VideoPlayLoalPlayback || this.FileSource == PlayType.VideoPlayCloudPlayback)
            this.VlcPlayerCtl.VlcPlayer?.VideoMediaPlayerSetRate(this.SpeedNumber);
          if (!this.VoicePermission)
            break;
          this.VlcPlayerCtl.VlcPlayer.SetVideoVolume(this.VideoVolume);
          break;
        case PlayerStateTypeEnum.PlayerStatePlaying:
          if (this.CameraItem == null || this.CurrentRegionItem == null)
            break;
          // Sends the one-time "playing" report for this session.
          this.RecordTimeSpan(false);
          // Applies a pending start offset once cloud play begins and clears it, so a later
          // Playing state does not seek again.
          if (this._SeekAfterPlay && this.CurrentRegionItem.startProgress != 0L && this.FileSource == PlayType.VideoPlayCloudPlayback)
          {
            this._StrategyContext.Seek(this.CameraItem?.id, this.CurrentRegionItem, this.CurrentRegionItem.startProgress);
            this.CurrentRegionItem.startProgress = 0L;
          }
          this.BackgroundSnapShoot();
          break;
        default:
          // Of the remaining states only FirstI is handled, by logging the tile, device and the
          // play URL passed through RetEncrptMsg.
          if (playerStateType != PlayerStateTypeEnum.PlayerStateFirstI)
            break;
          Console.WriteLine($"视窗【{(this.Id + 1).ToString()}】{this.CameraItem.DisplayName}的i帧来啦");
          LogHelper.WriteLog($"{this._SquareApprrence} 设备码【{this.CameraItem.id}】 回调状态：【{playerStateType.ToString()}】 Playurl:【{LogHelper.RetEncrptMsg(this.CurrentRegionItem.currentUrl)}】", LogType.INFO);
          break;
      }
    }
  }

  /// <summary>
  /// Player callbacks dispatched by name: "ErrorReport" reports its first argument as a play error
  /// for the current source, "PlayEnded" advances regions, "SecondPositionChanged" parses the
  /// argument as a second count, and "CloudReplay" reopens the current region after 3000 ms. The
  /// return value is null in every case.
  /// </summary>
  private object BusinessCallback(object method, object args)
  {
    if ("ErrorReport" == method.ToString())
    {
      object obj = (args as object[])[0];
      if (this.FileSource == PlayType.VideoPlayCloudPlayback && obj != null && this.CameraItem != null)
        TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "40002", obj.ToString(), "cloud_playError", ModeFactory.CurrentMode(), "", 3);
      else if (this.FileSource == PlayType.VideoPlayLoalPlayback && obj != null && this.CameraItem != null)
        TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "50002", obj.ToString(), "record_playRtspError", ModeFactory.CurrentMode(), "", 3);
      else if (this.FileSource == PlayType.VideoPlayStoragePlayback && obj != null && this.CameraItem != null)
        TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "50002", obj.ToString(), "record_playP2pError", ModeFactory.CurrentMode(), "", 3);
    }
    else if ("PlayEnded" == method.ToString())
      this.OnPlayEnded();
    else if ("SecondPositionChanged" == method.ToString())
      this.SecondPositionChanged(long.Parse(args.ToString()));
    else if ("CloudReplay" == method.ToString())
      AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("延迟重连云存", (Action) (() =>
      {
        if (this.CurrentRegionItem == null)
          return;
        this.OpenVideo(this.CurrentRegionItem);
      }), _CountDownPeroid);
    return null;
  }

  /// <summary>
  /// Tears down playback on the UI thread: stops any recording first so it finishes before the
  /// player is stopped and disposed, then resets all tile state and the layer, and finally runs
  /// onComplete. An exception is logged and onComplete is skipped, so a pending OpenDevice step
  /// does not run.
  /// </summary>
  public async void CloseView(System.Action onComplete = null)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.CloseView(onComplete)));
    }
    else
    {
      try
      {
        if (this.IsRecording)
          await this.SwitchRecordVideo();
        this.ReSetAllStatus();
        this.VlcPlayerCtl.VlcPlayer?.Stop();
        this.VlcPlayerCtl.VlcPlayer?.Dispose();
        this.LayerItem.ReSetStatus();
        if (onComplete != null)
          onComplete();
      }
      catch (Exception ex)
      {
        LogHelper.WriteLog(ex.Message, LogType.ERROR);
      }
    }
  }

  /// <summary>
  /// Makes the region current and asks the strategy for its media address, which arrives in
  /// OnGetMediaAddressResult. The selected day is also published to RunDataMgr, with the region's
  /// start day as fallback.
  /// </summary>
  public void OpenVideo(RegionItem regionItem)
  {
    this.CurrentRegionItem = regionItem;
    this._StrategyContext.RefreshVideoURL(regionItem.pDeviceCode, this.CameraItem?.treeType, regionItem);
    try
    {
      IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate = DateTime.Parse(this.SelectedDate).ToString("yyyyMMdd");
    }
    catch (Exception ex)
    {
      IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate = this.CurrentRegionItem.beginDateTime.ToString("yyyyMMdd");
      LogHelper.WriteLog("日期获取失败" + ex.Message, LogType.INFO);
    }
  }

  /// <summary>
  /// Starts the player with a URL or time string, then checks permissions. The user-info tag
  /// carries the channel ("default" if empty), app version, session id (Guid.Empty when cleared)
  /// and a flag that is 0 only while this session is unreported and has an id; the same flag goes
  /// to Play. The permission reply may stop playback again in OnQryDevicePer.
  /// </summary>
  private void PlayAndCheckAccess(object param, PlayType type, bool bReset)
  {
    LogHelper.WriteLog($"{this._SquareApprrence} 调用SDK播放地址", LogType.INFO);
    this.VlcPlayerCtl.VlcPlayer.SetTags("SetUserInfo", new object[4]
    {
      string.IsNullOrWhiteSpace(CyveNo.Net.NetAutoUpdateEyes.m_Channel) ? "default" : CyveNo.Net.NetAutoUpdateEyes.m_Channel,
      NetConfig.appVersion,
      !string.IsNullOrWhiteSpace(this._Uuid) ? this._Uuid : Guid.Empty.ToString(),
      !this._IsReported && !string.IsNullOrEmpty(this._Uuid) ? 0 : 1
    });
    this.VlcPlayerCtl.VlcPlayer.Play(param, type, bReset, !this._IsReported && !string.IsNullOrEmpty(this._Uuid) ? 0 : 1);
    Dictionary<string, string> dictionary = new Dictionary<string, string>()
    {
      {
        "deviceCode",
        this.CameraItem?.id
      }
    };
    if (!string.IsNullOrWhiteSpace(this.CameraItem.treeType))
      dictionary.Add("type", this.CameraItem.treeType);
    EventMgr.AddListener(NetData.CloudEyes.S_QryDevicePer._ID, new EventCallBack(this.OnQryDevicePer));
    HttpMgr.SendPost(NetData.CloudEyes.S_QryDevicePer._ID, NetData.CloudEyes.S_QryDevicePer._URL, dictionary, new object[2]
    {
      this,
      this.CameraItem.id
    });
  }

  /// <summary>
  /// Converts "yyyyMMddHHmmss" into a DateTime by rebuilding it as "yyyy-MM-dd HH:mm:ss", so a
  /// value ending in 083015 gives 08:30:15 on that day. Any other length, or empty input, gives
  /// default(DateTime).
  /// </summary>
  private DateTime DateTimeStringToDateTime(string DateTimeString)
  {
    DateTime dateTime = new DateTime();
    if (!string.IsNullOrWhiteSpace(DateTimeString) && DateTimeString.Length == 14)
    {
      string year = DateTimeString.Substring(0, 4);
      string month = DateTimeString.Substring(4, 2);
      string day = DateTimeString.Substring(6, 2);
      string hour = DateTimeString.Substring(8, 2);
      string minute = DateTimeString.Substring(10, 2);
      string second = DateTimeString.Substring(12, 2);
      DateTimeFormatInfo provider = new DateTimeFormatInfo();
      provider.ShortDatePattern = "yyyy-MM-dd HH:mm:ss";
      dateTime = DateTime.Parse(year + "-" + month + "-" + day + " " + hour + ":" + minute + ":" + second, provider);
    }
    return dateTime;
  }

  private void InitCmds()
  {
    this.SnapShotCmd = new CommandBase(new System.Action<object>(this.SnapShot), null);
    this.SwitchRecordVideoCmd = new CommandBase(new System.Action<object>(this.SwitchRecoredVideo), null);
    this.SpeedCmd = new CommandBase(new System.Action<object>(this.OnSpeedCmd), null);
    this.SpeedSelectCmd = new CommandBase(new System.Action<object>(this.OnSpeedSelectCmd), null);
    this.DownloadCmd = new CommandBase(new System.Action<object>(this.DownloadExcute), null);
    this.SearchImagesCmd = new CommandBase(new System.Action<object>(this.SearchImagesExcute), null);
    this.NextFrame_MouseLeftButtonUpCommand = new CommandBase(new System.Action<object>(this.NextFrameExcute), null);
    this.Play_MouseLeftButtonUpCommand = new CommandBase(new System.Action<object>(this.PlayOrPauseCloudVideo), null);
    this.Stop_MouseLeftButtonUpCommand = new CommandBase(new System.Action<object>(this.OnStopCommand), null);
    this.IsSoundCheckedCommand = new CommandBase(new System.Action<object>(this.SetCloudVideoMute), null);
    this.FullScreenCommand = new CommandBase(new System.Action<object>(this.CloudVideoFullScreen), null);
    this.ClickCardItem = new CommandBase(new System.Action<object>(this.OnClickCardItem), null);
    this.MessageSettingCMD = new CommandBase(new System.Action<object>(this.OnMessageSettingCMD), null);
    this.PlayTypeCheckedCMD = new CommandBase(new System.Action<object>(this.OnPlayTypeCheckedCMD), null);
    this.Pre10SecondsCommand = new CommandBase(new System.Action<object>(this.OnPre10SecondsCommand), null);
    this.SDCardInfoCMD = new CommandBase(new System.Action<object>(this.OnSDCardInfoCMD), null);
  }

  /// <summary>
  /// Plays the card item's region, indexed by the item's ItemIdx; any exception, such as a
  /// parameter that is not a RecordVideoItem, is swallowed.
  /// </summary>
  private void OnClickCardItem(object param)
  {
    try
    {
      RecordVideoItem item = param as RecordVideoItem;
      item.isSelected = true;
      this.OpenVideo(this.PlayRegion.RegionList[item.ItemIdx]);
    }
    catch
    {
    }
  }

  private void StopCurrentPlayingVideo(object obj)
  {
    this.CloseView(obj == null ? (System.Action) null : obj as System.Action);
  }

  /// <summary>
  /// Applies the per-device permission reply, where "1" and "-1" grant a right and other values
  /// deny it. Outside the enabled time window, or without the picture right for cloud or the
  /// card/record right for other sources, playback is stopped and a refusal shown; source 1 selects
  /// the lower-level wording, other values the owner wording. Code 10002 also shows the network
  /// message, and every failure is logged.
  /// </summary>
  private void OnQryDevicePer(object pArg)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.OnQryDevicePer(pArg)));
    }
    else
    {
      object[] objArray = pArg as object[];
      // The reply array is the response followed by the request state {this, device id}; replies
      // for other tiles are ignored.
      if (objArray == null || objArray.Length != 3 || objArray[1] != this)
        return;
      EventMgr.RemoveListener(NetData.CloudEyes.S_QryDevicePer._ID, new EventCallBack(this.OnQryDevicePer));
      if (!(objArray[0] is NetData.CloudEyes.S_QryDevicePer s_QryDevicePer))
        return;
      if (s_QryDevicePer.code == 0)
      {
        // The watermark text is the masked login mobile, e.g. "138****5678".
        this.MarkContent = Regex.Replace(IModelDataHandle.RunData.RunDataMgr.login.mobileName, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
        this.VoicePermission = "1" == s_QryDevicePer.data.voicePer || "-1" == s_QryDevicePer.data.voicePer;
        this.PlaybackPictureEnable = "1" == s_QryDevicePer.data.backSeePer || "-1" == s_QryDevicePer.data.backSeePer;
        this.DeviceCascadingPermissionSource = Convert.ToInt32(s_QryDevicePer.data.source);
        this.IsShowWaterMark = 1 == s_QryDevicePer.data.playWaterPer || -1 == s_QryDevicePer.data.playWaterPer;
        this.IsCutWaterMark = 1 == s_QryDevicePer.data.cutWaterPer || -1 == s_QryDevicePer.data.cutWaterPer;
        this.IsSupportDownload = 1 == s_QryDevicePer.data.cloudDownPer || -1 == s_QryDevicePer.data.cloudDownPer;
        this.IsSupportRecord = 1 == s_QryDevicePer.data.recordPer || -1 == s_QryDevicePer.data.recordPer;
        this.IsSdOrRecordPer = 1 == s_QryDevicePer.data.sdOrRecordPer || -1 == s_QryDevicePer.data.sdOrRecordPer;
        this.IsIfEnabled = 1 == s_QryDevicePer.data.ifEnabled || -1 == s_QryDevicePer.data.ifEnabled;
        this.IsAiServicePer = "1" == s_QryDevicePer.data.aiServicePer || "-1" == s_QryDevicePer.data.aiServicePer;
        string tipTitle = this.FileSource == PlayType.VideoPlayCloudPlayback ? "暂无回看权限" : "暂无卡回看权限";
        if (!this.IsIfEnabled)
        {
          this.StopCurrentPlayingVideo(null);
          MessageBox_Ext.Show("不在可用时间段内", tipTitle);
        }
        else
        {
          bool pictureAllowed = true;
          bool sdOrRecordAllowed = true;
          if (this.FileSource == PlayType.VideoPlayCloudPlayback)
            pictureAllowed = this.PlaybackPictureEnable;
          else
            sdOrRecordAllowed = this.IsSdOrRecordPer;
          if (pictureAllowed && sdOrRecordAllowed)
            return;
          this.StopCurrentPlayingVideo(null);
          if (this.DeviceCascadingPermissionSource == 1)
            MessageBox_Ext.Show("下级未授权回看权限，您无法看到该级联设备的回看画面", tipTitle);
          else if (this.DeviceCascadingPermissionSource == 2)
            MessageBox_Ext.Show("企业主未授权回看权限，您无法看到该设备的回看画面", tipTitle);
          else
            MessageBox_Ext.Show("企业主未授权回看权限，您无法看到该设备的回看画面", tipTitle);
        }
      }
      else
      {
        if (s_QryDevicePer.code == 10002)
        {
          NetDataCommon.ShowNetMsg(s_QryDevicePer);
          LogHelper.WriteLog($"{this._SquareApprrence} S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(s_QryDevicePer, false), LogType.FATAL);
        }
        else
          LogHelper.WriteLog($"{this._SquareApprrence} S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(s_QryDevicePer, false), LogType.FATAL);
      }
    }
  }

  /// <summary>
  /// Opens the first region of the strategy's existing list for the camera, or shows the Unknown
  /// state when there is none.
  /// </summary>
  private void HandleCloudPlaybackListToGetUrl(object pArg)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.HandleCloudPlaybackListToGetUrl(pArg)));
    }
    else
    {
      RegionItem listDataExist = this._StrategyContext.CheckListDataExist(this.CameraItem?.id);
      if (listDataExist == null)
      {
        LogHelper.WriteLog($"{this._SquareApprrence} 没有获取到网络视频列表数据", LogType.ERROR);
        this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateUnknown);
      }
      else
        this.OpenVideo(listDataExist);
    }
  }

  /// <summary>
  /// Checks whether the camera can use the current source. Cloud playback of a device with
  /// shareType "1" needs "2" in ownedPrivilege; local playback needs deviceSource 6, 7, 8, 11 or
  /// 20, or a QB4 device with local recording enabled; card playback needs fwVersion 3. A refusal
  /// shows a message or notifies the layer and returns false.
  /// </summary>
  private bool IfCanPlay()
  {
    switch (this.FileSource)
    {
      case PlayType.VideoPlayCloudPlayback:
        if (this.CameraItem.shareType == "1" && (string.IsNullOrWhiteSpace(this.CameraItem.ownedPrivilege) || !this.CameraItem.ownedPrivilege.Contains("2")))
        {
          MessageBox_Ext.Show("您暂无云回看查看权限");
          return false;
        }
        break;
      case PlayType.VideoPlayLoalPlayback:
        if (this.CameraItem.deviceSource != 6 && this.CameraItem.deviceSource != 7 && this.CameraItem.deviceSource != 8 && this.CameraItem.deviceSource != 11 && this.CameraItem.deviceSource != 20 && (!this._QB4UseLocalRecord || !this.IsQB4))
        {
          this.LayerItem.CallBackPlaybackTypeNotSupportNotify(new object[1]
          {
            this.FileSource
          });
          return false;
        }
        break;
      case PlayType.VideoPlayStoragePlayback:
        if (this.CameraItem.fwVersion != 3)
        {
          this.LayerItem.CallBackPlaybackTypeNotSupportNotify(new object[1]
          {
            this.FileSource
          });
          return false;
        }
        break;
    }
    return true;
  }

  /// <summary>
  /// Sets SelectedTime to midnight of the given day.
  /// </summary>
  private void SetAxisTime000(DateTime dt)
  {
    string dayStartText = dt.ToString("yyyy-MM-dd ") + "00:00:00";
    this.SelectedTime = Convert.ToDateTime(dayStartText);
  }

  /// <summary>
  /// Classifies the camera: deviceSource 6, 7 and 8 set IsGB, 11 sets IsSB, and fwVersion 3 sets
  /// IsQB4 only when neither of those applies.
  /// </summary>
  private void SpecifyDeviceInfo()
  {
    this.IsGB = this.CameraItem.deviceSource == 8 || this.CameraItem.deviceSource == 7 || this.CameraItem.deviceSource == 6;
    this.IsSB = this.CameraItem.deviceSource == 11;
    this.IsQB4 = !this.IsSB && !this.IsGB && this.CameraItem.fwVersion == 3;
    this.Is35114Device = this.CameraItem.deviceSource == (int)DeviceSource.GB35114;
  }

  /// <summary>
  /// ApprenceIndex 0 selects cloud playback; 1 selects local playback for GB, SB, GB35114 and
  /// QB4-with-local-recording devices and storage-card playback otherwise. The FileSource setter
  /// then starts Playback; other index values start nothing.
  /// </summary>
  private void SpecifyActualFileSource()
  {
    if (this.ApprenceIndex == 0)
    {
      this.FileSource = PlayType.VideoPlayCloudPlayback;
    }
    else
    {
      if (1 != this.ApprenceIndex)
        return;
      if (this.IsGB || this.IsSB || this.Is35114Device || this._QB4UseLocalRecord && this.IsQB4)
        this.FileSource = PlayType.VideoPlayLoalPlayback;
      else
        this.FileSource = PlayType.VideoPlayStoragePlayback;
    }
  }

  /// <summary>
  /// Chooses the card source from the device state reply: isRelatedNvr 1 selects local playback,
  /// anything else, including a failed reply, selects storage-card playback; assigning FileSource
  /// starts Playback.
  /// </summary>
  private void OnGatherStateInfoForCloudPlay(object obj)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.OnGatherStateInfoForCloudPlay(obj)));
    }
    else
    {
      EventMgr.RemoveListener(NetData.CloudEyes.S_GatherStateInfoForCloudPlay._ID, new EventCallBack(this.OnGatherStateInfoForCloudPlay));
      object[] objArray = obj as object[];
      if (objArray[1] != this)
        return;
      NetData.CloudEyes.S_GatherStateInfoForCloudPlay cloudPlay = objArray[0] as NetData.CloudEyes.S_GatherStateInfoForCloudPlay;
      if (cloudPlay != null && cloudPlay.code == 0 && cloudPlay.data.Length != 0 && 1 == cloudPlay.data[0].isRelatedNvr)
      {
        LogHelper.WriteLog($"{this._SquareApprrence} 4.0设备，已关联NVR,启动国标本地录像流程", LogType.INFO);
        this.FileSource = PlayType.VideoPlayLoalPlayback;
      }
      else
      {
        LogHelper.WriteLog($"{this._SquareApprrence} 4.0设备，未关联NVR或者网络请求失败，走SD卡流程", LogType.INFO);
        this.FileSource = PlayType.VideoPlayStoragePlayback;
      }
    }
  }

  /// <summary>
  /// Puts the player into Reconnect and asks for device ability with {"deviceId": id, "type": 5};
  /// OnGetDeviceAbility2ForPlayback decides whether a wake-up must come before the record list is
  /// fetched.
  /// </summary>
  private void GetAblity(DateTime beginDateTime, DateTime endDateTime)
  {
    this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateReconnect);
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    string json = JsonConvert.SerializeObject(new { deviceId = this.CameraItem?.id, type = 5 });
    dictionary.Add("reqParam", json);
    EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceAbility2ForPlayback._ID, new EventCallBack(this.OnGetDeviceAbility2ForPlayback));
    HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceAbility2ForPlayback._ID, NetData.CloudEyes.S_GetDeviceAbility2ForPlayback._URL, dictionary, new object[1]
    {
      this
    });
  }

  /// <summary>
  /// Clears the strategy's cached list, installs a strategy made for the current FileSource and
  /// asks it for records in the range; the list arrives through GetMediaListResult. Any exception
  /// sets the Error state.
  /// </summary>
  private void GetRecord(DateTime beginDateTime, DateTime endDateTime)
  {
    LogHelper.WriteLog($"{this._SquareApprrence} 获取记录列表>>>", LogType.INFO);
    try
    {
      this._StrategyContext.ClearCurrntListData();
      this._StrategyContext.SetVideoStrategy(PlaybackStrategyFactory.CreateVideoStrategy(this.FileSource, this.VlcPlayerCtl));
      this._StrategyContext.RefreshVideo(this.CameraItem.id, this.CameraItem.treeType, beginDateTime, endDateTime, false);
    }
    catch
    {
      this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateError);
    }
    LogHelper.WriteLog($"{this._SquareApprrence} 获取记录列表<<<", LogType.INFO);
  }

  /// <summary>
  /// Opens the first playable region as soon as the list arrives, then on the UI dispatcher fills
  /// the time bar, loads alert markers and asks for the days that have records; that UI part is
  /// skipped if the camera was cleared meanwhile.
  /// </summary>
  private void OnGetMediaListResult(object obj)
  {
    RegionItem listDataExist = this._StrategyContext.CheckListDataExist(this.CameraItem?.id);
    if (listDataExist == null)
    {
      this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateUnknown);
      LogHelper.WriteLog($"{this._SquareApprrence} 没有获取到网络视频列表数据", LogType.ERROR);
    }
    else
      this.OpenVideo(listDataExist);
    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action) (() =>
    {
      if (this.CameraItem == null)
        return;
      if (obj != null)
      {
        this.SetRecord(obj);
        this.GetMarkMessage(obj);
      }
      this._StrategyContext.GetLastestRecords(this.CameraItem.id);
    }));
  }

  /// <summary>
  /// Builds the time bar from a cloud clip list or a local record list; other types do nothing. For
  /// cloud clips the first region becomes current and SelectedTime moves to its start. Errors are
  /// logged.
  /// </summary>
  private void SetRecord(object obj)
  {
    try
    {
      if (obj is List<NetDataVideoCloud>)
      {
        List<NetDataVideoCloud> netDataVideoCloudList = obj as List<NetDataVideoCloud>;
        if (!this.CheckNetDataVideoCloud(netDataVideoCloudList.ToArray()))
          return;
        this.SetTimeBarSourceData(netDataVideoCloudList.ToArray());
        this.CurrentRegionItem = this.PlayRegion.RegionList[0];
        this.SetAxisTime000(this.SelectedTime);
        this.SelectedTime = this.CurrentRegionItem.beginDateTime;
      }
      if (!(obj is List<NetDataLocalRecord>))
        return;
      List<NetDataLocalRecord> dataLocalRecordList = obj as List<NetDataLocalRecord>;
      if (!this.CheckNetDataVideoCloud(dataLocalRecordList.ToArray()))
        return;
      this.SetTimeBarSourceData(dataLocalRecordList.ToArray());
    }
    catch (Exception ex)
    {
      LogHelper.WriteLog($"{this._SquareApprrence} 云回看视频播放成功设置时间轴对象异常：" + ex.ToString(), LogType.ERROR);
    }
  }

  /// <summary>
  /// Stores the array in PlayRegion by element type and returns false for an empty array, so no
  /// time bar is built.
  /// </summary>
  private bool CheckNetDataVideoCloud(object obj)
  {
    object[] objArray = (object[]) null;
    if (obj is NetDataVideoCloud[])
    {
      objArray = (NetDataVideoCloud[]) obj;
      if (objArray == null)
      {
        LogHelper.WriteLog($"{this._SquareApprrence} 获取不到云存数据", LogType.WARN);
        return false;
      }
      this.PlayRegion.netDataVideoCloud = (NetDataVideoCloud[]) objArray;
    }
    else if (obj is NetDataLocalRecord[])
    {
      objArray = (NetDataLocalRecord[]) obj;
      if (objArray == null)
      {
        LogHelper.WriteLog($"{this._SquareApprrence} 获取不到存储卡数据", LogType.WARN);
        return false;
      }
      this.PlayRegion.netDataLocalRecords = (NetDataLocalRecord[]) objArray;
    }
    if (objArray.Length == 0)
    {
      LogHelper.WriteLog($"{this._SquareApprrence} CheckNetDataVideoCloud数据返回空，请检查", LogType.WARN);
      return false;
    }
    return true;
  }

  /// <summary>
  /// Rebuilds the cloud regions and time-bar items on the UI thread. Clips ending before they start
  /// are skipped. Count comes from its own counter, so it equals the region's position in
  /// RegionList, which CheckIsPlayCompletedAndToPlayNext relies on.
  /// </summary>
  private void SetTimeBarSourceData(NetDataVideoCloud[] _netDataVideoCloud)
  {
    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"{this._SquareApprrence} 设置时间轴数据对象数据", (Action) (() =>
    {
      if (_netDataVideoCloud == null || _netDataVideoCloud.Length == 0)
        return;
      this.HisVideoSources.Clear();
      this.PlayRegion.RegionList.Clear();
      this.SelectedTime = DateTimeHelper.GetTimeof000(this.SelectedTime);
      this.TimeBarDate = DateTimeHelper.GetTimeof000(this.TimeBarDate);
      this.SetAxisTime000(this.TimeBarDate);
      this.SetAxisTime000(this.SelectedTime);
      int regionIndex = 0;
      ObservableCollection<VideoStateItem> observableCollection = new ObservableCollection<VideoStateItem>();
      for (int index = 0; index < _netDataVideoCloud.Length; ++index)
      {
        try
        {
          NetDataVideoCloud dataVideoCloud = _netDataVideoCloud[index];
          DateTime clipBegin = this.DateTimeStringToDateTime(dataVideoCloud.startTime);
          DateTime clipEnd = this.DateTimeStringToDateTime(dataVideoCloud.endTime);
          if (clipEnd < clipBegin)
          {
            LogHelper.WriteLog($"{this._SquareApprrence} 返回云存列表数据时间异常！id=" + dataVideoCloud.id + ",deviceCode=" + dataVideoCloud.deviceCode + ",startTime=" + dataVideoCloud.startTime + ",endTime=" + dataVideoCloud.endTime, LogType.DEBUG);
            continue;
          }
          // Clips longer than 6 minutes are cut at the next clip's start, or to 5 minutes for the
          // last one: 10:00–10:20 followed by a clip at 10:05 becomes 10:00–10:05.
          if (clipEnd.Subtract(clipBegin).TotalMinutes > 6.0)
          {
            string message = string.Format("{0} 开始时间和结束时间相差异常：{1}分钟,id={2},deviceCode={3},开始时间：{4},结束时间：{5}", this._SquareApprrence, clipEnd.Subtract(clipBegin).TotalMinutes, dataVideoCloud.id, dataVideoCloud.deviceCode, clipBegin, clipEnd);
            Console.WriteLine(message);
            LogHelper.WriteLog(message, LogType.INFO);
            if (index + 1 < _netDataVideoCloud.Length)
              clipEnd = this.DateTimeStringToDateTime(_netDataVideoCloud[index + 1].startTime);
            else
              clipEnd = clipBegin.AddMinutes(5.0);
          }
          this.PlayRegion.RegionList.Add(new RegionItem()
          {
            Count = regionIndex,
            beginSecond = DateTimeHelper.GetTimeOfDayForSecond(dataVideoCloud.startTime),
            endSecond = DateTimeHelper.GetTimeOfDayForSecond(dataVideoCloud.endTime),
            pDeviceCode = dataVideoCloud.deviceCode,
            pFileId = dataVideoCloud.id,
            pFileName = dataVideoCloud.name,
            datetime000 = DateTime.ParseExact(dataVideoCloud.startTime.Substring(0, 8), "yyyyMMdd", CultureInfo.CurrentCulture),
            beginDateTime = clipBegin,
            endDateTime = clipEnd,
            playType = this.FileSource == PlayType.VideoPlayCloudPlayback ? Model.PlayType.Cloud : (this.FileSource == PlayType.VideoPlayLoalPlayback ? Model.PlayType.Local : Model.PlayType.SDCard)
          });
          ++regionIndex;
          // A first clip that starts before its end day has its time-bar begin and its datetime000
          // moved to midnight of the end day; the region's beginDateTime keeps the real start.
          if (index == 0)
          {
            DateTime dayStart = DateTime.ParseExact(dataVideoCloud.endTime.Substring(0, 8), "yyyyMMdd", CultureInfo.CurrentCulture);
            if (clipBegin < dayStart)
            {
              clipBegin = dayStart;
              this.PlayRegion.RegionList[this.PlayRegion.RegionList.Count - 1].datetime000 = dayStart;
            }
          }
          observableCollection.Add(new VideoStateItem()
          {
            beginsecond = DateTimeHelper.GetTotalSecond(clipBegin),
            endsecond = DateTimeHelper.GetTotalSecond(clipEnd)
          });
        }
        catch (Exception ex)
        {
          LogHelper.WriteLog($"{this._SquareApprrence} 设置时间轴数据对象异常：index " + regionIndex.ToString() + " :" + ex.Message, LogType.DEBUG);
        }
      }
      // After the loop the first region becomes current, and the bar and selection move to its day
      // and start.
      this.HisVideoSources = observableCollection;
      if (this.PlayRegion.RegionList == null || this.PlayRegion.RegionList.Count <= 0)
        return;
      this.CurrentRegionItem = this.PlayRegion.RegionList[0];
      this.TimeBarDate = this.PlayRegion.RegionList[0].datetime000;
      this.SelectedTime = this.PlayRegion.RegionList[0].beginDateTime;
    }));
  }

  /// <summary>
  /// Rebuilds regions and card items from local records on the UI thread; records ending before
  /// they start are skipped. Each card item keeps its source index in ItemIdx, and the first source
  /// record is marked selected.
  /// </summary>
  private void SetTimeBarSourceData(NetDataLocalRecord[] _netDataLocalRecord)
  {
    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时间轴数据对象数据", (Action) (() =>
    {
      this.RecordVideoItemList.Clear();
      if (_netDataLocalRecord == null || _netDataLocalRecord.Length == 0)
        return;
      this.ToolbarIndex = 1;
      this.PlayRegion.RegionList.Clear();
      this.SelectedTime = DateTimeHelper.GetTimeof000(this.SelectedTime);
      this.TimeBarDate = DateTimeHelper.GetTimeof000(this.TimeBarDate);
      this.SetAxisTime000(this.TimeBarDate);
      this.SetAxisTime000(this.SelectedTime);
      int regionIndex = 0;
      for (int index = 0; index < _netDataLocalRecord.Length; ++index)
      {
        try
        {
          NetDataLocalRecord netDataLocalRecord = _netDataLocalRecord[index];
          DateTime recordBegin = Convert.ToDateTime(netDataLocalRecord.beginTime);
          DateTime recordEnd = Convert.ToDateTime(netDataLocalRecord.endTime);
          if (recordEnd < recordBegin)
          {
            LogHelper.WriteLog($"{this._SquareApprrence} 返回本地录像列表数据时间异常！record=" + netDataLocalRecord.recordName + ",startTime=" + netDataLocalRecord.beginTime + ",endTime=" + netDataLocalRecord.endTime, LogType.ERROR);
          }
          else
          {
            this.PlayRegion.RegionList.Add(new RegionItem()
            {
              Count = regionIndex,
              beginSecond = DateTimeHelper.GetTimeOfDayForSecond(recordBegin),
              endSecond = DateTimeHelper.GetTimeOfDayForSecond(recordEnd),
              pDeviceCode = netDataLocalRecord.deviceCode,
              pFileId = netDataLocalRecord.recordName,
              datetime000 = DateTime.ParseExact(netDataLocalRecord.beginTime.Substring(0, 10), "yyyy-MM-dd", CultureInfo.CurrentCulture),
              beginDateTime = recordBegin,
              endDateTime = recordEnd,
              playType = this.FileSource == PlayType.VideoPlayCloudPlayback ? Model.PlayType.Cloud : (this.FileSource == PlayType.VideoPlayLoalPlayback ? Model.PlayType.Local : Model.PlayType.SDCard)
            });
            ++regionIndex;
            this.RecordVideoItemList.Add(new RecordVideoItem()
            {
              ItemIdx = index,
              text = recordBegin.ToString("HH:mm:ss") + "-" + recordEnd.ToString("HH:mm:ss"),
              startTime = recordBegin,
              endTime = recordEnd,
              isSelected = index == 0
            });
          }
        }
        catch (Exception ex)
        {
          LogHelper.WriteLog($"{this._SquareApprrence} 设置时间轴数据对象异常:" + ex.Message, LogType.DEBUG);
        }
      }
      if (this.PlayRegion.RegionList == null || this.PlayRegion.RegionList.Count <= 0)
        return;
      this.CurrentRegionItem = this.PlayRegion.RegionList[0];
      this.SelectedTime = this.PlayRegion.RegionList[0].beginDateTime;
    }));
  }

  /// <summary>
  /// Handles the media address for a region, re-posted asynchronously to the UI dispatcher when
  /// needed. A non-zero ret shows the message and the Error state. Otherwise recording stops, the
  /// region becomes current and playback starts: storage cards play from the region's start time,
  /// other sources need a non-empty URL, whose absence is reported and logged.
  /// </summary>
  private async void OnGetMediaAddressResult(RegionItem regionItem, int ret, string msg)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.BeginInvoke((Action) (() => this.OnGetMediaAddressResult(regionItem, ret, msg)));
    }
    else
    {
      if (this.CameraItem == null)
        return;
      if (ret != 0)
      {
        this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateError);
        MessageBox_Ext.Show(msg);
      }
      else
      {
        if (this.IsRecording)
          await this.SwitchRecordVideo();
        this.CurrentRegionItem = regionItem;
        this.IsPause = false;
        if (this.FileSource == PlayType.VideoPlayStoragePlayback)
        {
          string param = regionItem.beginDateTime.ToString("yyyy-MM-dd HH:mm:ss");
          this.PlayAndCheckAccess(param, PlayType.VideoPlayStoragePlayback, false);
        }
        else if (string.IsNullOrEmpty(this.CurrentRegionItem.currentUrl))
        {
          if (this.FileSource == PlayType.VideoPlayCloudPlayback)
            TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "40001", "获取云存视频地址失败", "cloud_getMediaUrlError", ModeFactory.CurrentMode(), "", 3);
          else if (this.FileSource == PlayType.VideoPlayLoalPlayback)
            TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "50001", "获取本地录像回看地址失败", "record_getRtspUrlError", ModeFactory.CurrentMode(), "", 3);
          LogHelper.WriteLog($"{this._SquareApprrence} --打开失败重试rtspUrl为空 " + this.CurrentRegionItem.currentUrl, LogType.ERROR);
        }
        else
        {
          // Key and IV tags default to empty strings; "Start" is 0 while the offset is applied
          // after play begins.
          this.VlcPlayerCtl.userInfor = this.FromCameraItem();
          this.VlcPlayerCtl.VlcPlayer?.SetTags("Key", this.CurrentRegionItem.encodeKey ?? "");
          this.VlcPlayerCtl.VlcPlayer?.SetTags("Iv", this.CurrentRegionItem.encodeV ?? "");
          this.VlcPlayerCtl.VlcPlayer?.SetTags("Start", this._SeekAfterPlay ? 0L : this.CurrentRegionItem.startProgress);
          // GB35114 devices need an initialised media SDK and a free Ukey play slot; otherwise the
          // tile is closed and reset to Init, with a message naming the slot limit when all slots
          // are in use.
          if (this.VlcPlayerCtl.userInfor?.deviceSource == ((int)DeviceSource.GB35114).ToString())
          {
            if (!MediaSdkHelper.GetInstance().CheckMediaSdkInit(null))
            {
              this.CloseView();
              this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateInit);
              return;
            }
            if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
            {
              this.CloseView();
              this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateInit);
              MessageBox_Ext.Show(string.Format("当前Ukey最多支持{0}路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放", Media35114Mgr.m_UkeyMaxPlayCount), "Ukey提示");
              return;
            }
            this.VlcPlayerCtl.VlcPlayer?.SetTags("Media35114Init", new object[2]
            {
              "fp/codec/security_level",
              Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel
            });
            this.VlcPlayerCtl.VlcPlayer?.SetTags("Media35114Init", new object[2]
            {
              "fp/codec/device_id",
              this.VlcPlayerCtl.userInfor.uid
            });
            this.VlcPlayerCtl.VlcPlayer?.SetTags("Media35114Init", new object[2]
            {
              "fp/codec/channel_id",
              this.VlcPlayerCtl.userInfor.uid
            });
            this.VlcPlayerCtl.VlcPlayer?.SetTags("Media35114Init", new object[2]
            {
              "fp/codec/token",
              Media35114Mgr.m_UkeyToken
            });
            // The stream starts at region start plus startProgress: 10:00:00 plus 150000 ms gives
            // 10:02:30.
            DateTime dateTime = this.CurrentRegionItem.beginDateTime.AddMilliseconds(this.CurrentRegionItem.startProgress);
            this.VlcPlayerCtl.VlcPlayer?.SetTags("Media35114Init", new object[2]
            {
              "fp/codec/video_start_time",
              dateTime.ToString("yyyy-MM-ddTHH:mm:ss")
            });
            this.VlcPlayerCtl.VlcPlayer?.SetTags("Media35114Init", new object[2]
            {
              "fp/codec/video_end_time",
              this.CurrentRegionItem.endDateTime.ToString("yyyy-MM-ddTHH:mm:ss")
            });
          }
          // Initing is shown before the player starts; the success report follows the Play call,
          // not the first picture.
          this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateIniting);
          this.PlayAndCheckAccess(this.CurrentRegionItem.currentUrl, this.FileSource, true);
          TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "40000", "", "cloud_getMediaUrlSuccess", ModeFactory.CurrentMode(), "", 3);
        }
      }
    }
  }

  /// <summary>
  /// Recursive binary search over regions sorted by start time: a region matches when beginDateTime
  /// ≤ key ≤ endDateTime, a region entirely after the key sends the search left, anything else
  /// right. With regions 08:00–08:05, 09:00–09:05, 10:00–10:05, key 09:02 matches the middle one at
  /// once, and key 08:30 goes left, then right, and returns null because it lies in a gap.
  /// </summary>
  private RegionItem BinarySearch(RegionItem[] regions, int low, int high, DateTime key)
  {
    int index = (low + high) / 2;
    if (low > high)
      return (RegionItem) null;
    if (regions[index].beginDateTime <= key && regions[index].endDateTime >= key)
      return regions[index];
    if (regions[index].beginDateTime > key && regions[index].endDateTime > key)
      return this.BinarySearch(regions, low, index - 1, key);
    return this.BinarySearch(regions, index + 1, high, key);
  }

  /// <summary>
  /// Turns the player's second count into progress for the current region on the UI thread, while
  /// playing and not dragging or scrolling. Local playback adds startProgress read as a percent of
  /// the region length; other sources add nothing. For a 5-minute region and second 90: CurPos 30,
  /// CurTime "00:01:30", TotalTime "00:05:00", SelectedTime start plus 90 s. Exceptions go to the
  /// console.
  /// </summary>
  private void SecondPositionChanged(long second)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.SecondPositionChanged(second)));
    }
    else
    {
      try
      {
        if (this.CurrentRegionItem != null && !this.IsDragging && !this.IsOnMouseWheel && this.IsPlaying)
        {
          this._CurrentPos = second;
          TimeSpan timeSpan = this.CurrentRegionItem.endDateTime - this.CurrentRegionItem.beginDateTime;
          double startRatio = 0.0;
          if (PlayType.VideoPlayLoalPlayback == this.FileSource)
            startRatio = this.CurrentRegionItem.startProgress / 100.0;
          else
            startRatio = 0.0;
          long offsetSeconds = (long) (timeSpan.TotalSeconds * startRatio);
          long positionSeconds = second + offsetSeconds;
          if (this.PlayRegion.RegionList.Count<RegionItem>() <= 0)
            return;
          this.CurPos = 100.0 * (positionSeconds / (this.CurrentRegionItem.endDateTime - this.CurrentRegionItem.beginDateTime).TotalSeconds);
          this.TotalTime = timeSpan.Hours.ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
          this.CurTime = (positionSeconds / 3600L).ToString().PadLeft(2, '0') + ":" + (positionSeconds % 3600L / 60L).ToString().PadLeft(2, '0') + ":" + (positionSeconds % 3600L % 60L).ToString().PadLeft(2, '0');
          this.SelectedTime = this.CurrentRegionItem.beginDateTime.AddSeconds(positionSeconds);
        }
      }
      catch (Exception ex)
      {
        Console.Write(ex.Message);
      }
    }
  }

  /// <summary>
  /// Stops any recording without waiting, then moves to the next region.
  /// </summary>
  private void OnPlayEnded()
  {
    if (this.IsRecording)
      this.SwitchRecordVideo();
    if (this.CurrentRegionItem == null)
      return;
    LogHelper.WriteLog(string.Format("{0} vlc -- PlayEnded 当前块号:{1}", this._SquareApprrence, this.CurrentRegionItem.Count), LogType.DEBUG);
    this.CheckIsPlayCompletedAndToPlayNext();
  }

  /// <summary>
  /// Plays the region after the current one from its start, using Count as its RegionList index;
  /// after the last region the background image is cleared. For card and local sources the card
  /// item indexed by the new region's Count is marked selected.
  /// </summary>
  private void CheckIsPlayCompletedAndToPlayNext()
  {
    if (this.CurrentRegionItem == null || this.PlayRegion == null)
      return;
    if (this.CurrentRegionItem.Count + 1 >= this.PlayRegion.RegionList.Count<RegionItem>())
    {
      this.LayerItem.BackImage = "";
      LogHelper.WriteLog(this._SquareApprrence + " " + this.PlayRegion.RegionList[0].pDeviceCode + " 视频完整播放完毕", LogType.DEBUG);
    }
    else
    {
      RegionItem region = this.PlayRegion.RegionList[this.CurrentRegionItem.Count + 1];
      region.startProgress = 0L;
      this.OpenVideo(region);
      if (PlayType.VideoPlayStoragePlayback == this.FileSource || PlayType.VideoPlayLoalPlayback == this.FileSource)
        this.RecordVideoItemList[this.CurrentRegionItem.Count].isSelected = true;
      LogHelper.WriteLog(string.Format("{0} {1} 开始播放，块号:{2}", this._SquareApprrence, region.pDeviceCode, region.Count), LogType.DEBUG);
    }
  }

  /// <summary>
  /// Returns the tile to its empty state: clears regions, bar data, markers and marked days, resets
  /// time, speed, zoom and voice, cancels the strategy, and notifies the device tree and group
  /// lists with flag "1" (OpenDevice sends "0") before removing the device from the playing list.
  /// Those notifications use the camera id, so CameraItem is cleared only afterwards.
  /// </summary>
  private void ReSetAllStatus()
  {
    this.TimeBarDate = DateTimeHelper.GetTimeof000(this.TimeBarDate);
    this.SelectedTime = DateTimeHelper.GetTimeof000(this.SelectedTime);
    this.CurrentRegionItem = (RegionItem) null;
    this.PlayRegion?.RegionList.Clear();
    this.HisVideoSources?.Clear();
    this.RecordVideoItemList?.Clear();
    this.AlertMessages = new ObservableCollection<AlertMessageItem>();
    // SelectedTime ends at midnight today: set to now, then truncated by SetAxisTime000.
    this.SelectedTime = DateTime.Now;
    this.SetAxisTime000(this.SelectedTime);
    this.VoicePermission = false;
    this.SpeedApparence = "1X";
    this.IsOneSpeed = true;
    this._StrategyContext.ClearCurrntListData();
    this._StrategyContext.Cancel();
    EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[2]
    {
      "1",
      this.CameraItem?.id
    });
    EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[2]
    {
      "1",
      this.CameraItem?.id
    });
    SaveDataPlayDevice.RemovePlayingDeviceList(this.CameraItem?.id);
    this.MarkDays = new ObservableCollection<DateTime>();
    this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateInit);
    this._Uuid = "";
    this.CameraItem = (CameraItemVM) null;
    this.DeviceName = "";
    this.IsZoomEnable = false;
    this.LayerItem.BackImage = "";
    this.IsOpened = false;
  }

  /// <summary>
  /// Sets the toolbar layout (0 for cloud, 2 otherwise), checks IfCanPlay and starts the ability
  /// request for the selected day; errors are logged.
  /// </summary>
  private void Playback()
  {
    try
    {
      this.ToolbarIndex = this.FileSource == PlayType.VideoPlayCloudPlayback ? 0 : 2;
      if (!this.IfCanPlay())
        return;
      DateTime dateTime = DateTime.Parse(this.SelectedDate);
      DateTime endDateTime = dateTime.AddDays(1.0).AddSeconds(-1.0);
      this.GetAblity(dateTime, endDateTime);
    }
    catch (Exception ex)
    {
      LogHelper.WriteLog(this._SquareApprrence + " Playback:" + ex.ToString(), LogType.INFO);
    }
  }

  private void OnStopCommand(object obj)
  {
    TalleViaLogHelper.AddTalleViaLogByAction("0305", "云回看_停止");
    this.CloseView();
  }

  /// <summary>
  /// Switches between cloud (parameter 0) and card (any other integer) on the same camera by
  /// reopening with a null camera; a non-integer parameter makes int.Parse throw.
  /// </summary>
  private void OnPlayTypeCheckedCMD(object obj)
  {
    string apprence = "cloud";
    if (int.Parse(obj.ToString()) == 0)
    {
      TalleViaLogHelper.AddTalleViaLogByAction("0301", "云回看_云回看");
      apprence = "cloud";
    }
    else
    {
      TalleViaLogHelper.AddTalleViaLogByAction("0302", "云回看_存储卡回看");
      apprence = "card";
    }
    this.OpenDevice((CameraItemVM) null, apprence);
  }

  /// <summary>
  /// Ability reply for this tile while a camera is set. A device with aovAbility 1 that can wake
  /// (awakeAbility non-zero, or no device info) is polled for its wake state in card mode before
  /// records are fetched; every other case, including error codes and exceptions, fetches the
  /// record list at once.
  /// </summary>
  private void OnGetDeviceAbility2ForPlayback(object obj)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.OnGetDeviceAbility2ForPlayback(obj)));
    }
    else
    {
      object[] objArray = obj as object[];
      if (objArray.Length != 2 || this != objArray[1] || this.CameraItem == null)
        return;
      LogHelper.WriteLog($"{this._SquareApprrence} 获取设备能力返回", LogType.INFO);
      EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceAbility2ForPlayback._ID, new EventCallBack(this.OnGetDeviceAbility2ForPlayback));
      try
      {
        NetData.CloudEyes.S_GetDeviceAbility2ForPlayback abilityResp = objArray[0] as NetData.CloudEyes.S_GetDeviceAbility2ForPlayback;
        if (abilityResp.code == 0)
        {
          if (abilityResp.data.getDeviceAbility2 != null && abilityResp.data.getDeviceAbility2.Count > 0)
          {
            bool supportsWakeup;
            if (abilityResp.data.getDeviceAbility2[0].ai?.aovAbility == 1)
            {
              DeviceInfo3 deviceInfo = abilityResp.data.getDeviceAbility2[0].deviceInfo;
              if (deviceInfo == null)
                supportsWakeup = true;
              else
                supportsWakeup = deviceInfo.awakeAbility != 0;
            }
            else
              supportsWakeup = false;
            if (supportsWakeup && this.ApprenceIndex != 0)
            {
              this._CallbackAfterWakeup = (System.Action) (() => this.GetRecord(this._BeginDateTime, this._EndDateTime));
              this.GetCurrentWakeupStatus(PlaybackBlockItemViewModel.iDefaultAovStatusCount);
            }
            else
            {
              this.GetRecord(this._BeginDateTime, this._EndDateTime);
            }
          }
          else
            this.GetRecord(this._BeginDateTime, this._EndDateTime);
        }
        else
          this.GetRecord(this._BeginDateTime, this._EndDateTime);
      }
      catch
      {
        this.GetRecord(this._BeginDateTime, this._EndDateTime);
      }
    }
  }

  /// <summary>
  /// Polls the wake state with iReserve tries left. At 0 the user is asked: OK restarts with 10
  /// tries, Cancel closes the tile.
  /// </summary>
  private void GetCurrentWakeupStatus(int iReserve)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.GetCurrentWakeupStatus(iReserve)));
    }
    else
    {
      if (0 >= iReserve)
      {
        if (MessageBox_Ext.Show("当前设备处于休眠状态，查看回看前请先唤醒设备", "唤醒", MessageBox_ExtButton.OKCancel) == true)
          this.GetCurrentWakeupStatus(PlaybackBlockItemViewModel.iDefaultAovStatusCount);
        else
          this.CloseView();
      }
      else
      {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        string json = JsonConvert.SerializeObject(new { deviceIds = new List<string>()
        {
          this.CameraItem?.id
        } });
        dictionary.Add("reqParam", json);
        EventMgr.AddListener(NetData.CloudEyes.S_BatchGetDidStatus._ID, new EventCallBack(this.OnBatchGetDidStatus));
        // The request state {this, id, tries left} lets OnBatchGetDidStatus filter the reply and
        // continue the countdown.
        HttpMgr.SendPost(NetData.CloudEyes.S_BatchGetDidStatus._ID, NetData.CloudEyes.S_BatchGetDidStatus._URL, dictionary, new object[3]
        {
          this,
          this.CameraItem?.id,
          iReserve
        });
      }
    }
  }

  /// <summary>
  /// Acts only for this tile, the same camera and card mode. Status 1 runs the stored work, status
  /// 0 shows the Offline state, and any other status sends a wake request and polls again after
  /// 1000 ms with one try fewer, so 10 tries span about 10 seconds before the prompt. Exceptions
  /// are swallowed.
  /// </summary>
  private void OnBatchGetDidStatus(object pArg)
  {
    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.OnBatchGetDidStatus(pArg)));
    }
    else
    {
      object[] objArray = pArg as object[];
      if (objArray == null || objArray.Length != 4 || this != objArray[1] || this.CameraItem == null || (this.CameraItem?.id != objArray[2].ToString() || this.ApprenceIndex != 1))
        return;
      try
      {
        EventMgr.RemoveListener(NetData.CloudEyes.S_BatchGetDidStatus._ID, new EventCallBack(this.OnBatchGetDidStatus));
        NetData.CloudEyes.S_BatchGetDidStatus batchGetDidStatus = objArray[0] as NetData.CloudEyes.S_BatchGetDidStatus;
        if (batchGetDidStatus == null)
          return;
        if (batchGetDidStatus.data.batchGetDidStatus[0].status == 1)
        {
          this._CallbackAfterWakeup?.Invoke();
        }
        else
        {
          if (batchGetDidStatus.data.batchGetDidStatus[0].status == 0)
          {
            this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateOffline);
            return;
          }
          this.WakeupDevice();
          AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("请求休眠设备状态", (System.Action) (() =>
          {
            int reserve = int.Parse(objArray[3].ToString());
            this.GetCurrentWakeupStatus(reserve - 1);
          }), 1000);
        }
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Sends the wake command {"deviceId": id, "status": "1"} without a listener; its effect shows
  /// only through the next status poll.
  /// </summary>
  private void WakeupDevice()
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    string json = JsonConvert.SerializeObject(new { deviceId = this.CameraItem?.id, status = "1" });
    dictionary.Add("reqParam", json);
    HttpMgr.SendPost(NetData.CloudEyes.S_SetDeviceSwitchStatus._ID, NetData.CloudEyes.S_SetDeviceSwitchStatus._URL, dictionary);
  }

  /// <summary>
  /// Play-time reporting: start (camera click) makes a new session id, clears the reported flag and
  /// sends a "choose device" report; stop (Playing state) sends the "playing" report once per
  /// session, and not at all after the id is cleared. ApprenceIndex picks the cloud or record event
  /// names.
  /// </summary>
  private void RecordTimeSpan(bool start)
  {
    if (!System.Windows.Application.Current.CheckAccess())
    {
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.RecordTimeSpan(start)));
    }
    else
    {
      if (start)
      {
        this._Uuid = Guid.NewGuid().ToString();
        this._Begin = DateTime.Now;
        this._IsReported = false;
        if (this.ApprenceIndex == 0)
          TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "40000", "", "cloud_chooseDevice", ModeFactory.CurrentMode(), "", 3);
        else
          TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "50000", "", "record_chooseDevice", ModeFactory.CurrentMode(), "", 3);
      }
      else
      {
        if (this._IsReported || string.IsNullOrEmpty(this._Uuid))
          return;
        this._End = DateTime.Now;
        this._IsReported = true;
        if (this.ApprenceIndex == 0)
          TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "40000", "", "cloud_playingDevice", ModeFactory.CurrentMode(), "", 3);
        else
          TalleViaLogHelper.playInfoToReport(this.FromCameraItem(), "50000", "", "record_playingDevice", ModeFactory.CurrentMode(), "", 3);
      }
    }
  }

  /// <summary>
  /// Builds report info from the camera: the session id fills userName and ddns, actionType is 2
  /// for cloud and 4 for card, the range is the selected day, and regionId comes from
  /// realRegionCode when treeType is "1".
  /// </summary>
  private UserInfor FromCameraItem()
  {
    UserInfor userInfor = new UserInfor()
    {
      userName = this._Uuid,
      ddns = this._Uuid,
      uid = this.CameraItem.id,
      currentDevice = this.CameraItem.DisplayName
    };
    userInfor.actionType = this.ApprenceIndex == 0 ? 2 : 4;
    int deviceSource = this.CameraItem.deviceSource;
    userInfor.deviceSource = deviceSource.ToString() ?? "";
    userInfor.fwVersion = this.CameraItem.fwVersion;
    userInfor.treeType = this.CameraItem.treeType;
    userInfor.start_time = this._BeginDateTime.ToString("yyyy-MM-dd HH:mm:ss");
    userInfor.end_time = this._EndDateTime.ToString("yyyy-MM-dd HH:mm:ss");
    userInfor.regionId = this.CameraItem.treeType == "1" ? this.CameraItem.realRegionCode : this.CameraItem.regionCode;
    return userInfor;
  }

  public NetDataVideoCloud[] GetCloudList() => this.PlayRegion?.netDataVideoCloud;

  public void OpenDevice(CameraItemVM camera, string apprence)
  {
    // "card" selects card mode (1); any other text selects cloud mode (0).
    this.ApprenceIndex = string.Equals(apprence, "card") ? 1 : 0;
    this.OpenDevice(camera);
  }

  public void SetCurrentDate(string date) => this.SelectedDate = date;

  /// <summary>
  /// Closes the current playback and, once that completes, opens the given camera, or the previous
  /// one when null; with neither it stops there. It then marks the device as playing, resets the
  /// alert config, classifies the device and picks the source, whose setter starts Playback.
  /// </summary>
  public void OpenDevice(CameraItemVM camera = null)
  {
    CameraItemVM previousCamera = this.CameraItem;
    this.StopCurrentPlayingVideo((System.Action) (() =>
    {
      this.VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayerStateReconnect);
      if (camera != null)
        this.CameraItem = camera;
      else
      {
        this.CameraItem = previousCamera;
        if (this.CameraItem == null)
          return;
      }
      EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[2]
      {
        "0",
        this.CameraItem?.id
      });
      EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[2]
      {
        "0",
        this.CameraItem?.id
      });
      System.Windows.Application.Current.Dispatcher.Invoke((Action) (() => this.DeviceName = this.CameraItem.DisplayName));
      this._MessageConfig = new AlertMessageModel();
      this.SpecifyDeviceInfo();
      this.SpecifyActualFileSource();
    }));
  }

  /// <summary>
  /// Begins a play-time session for reporting.
  /// </summary>
  public void ReportCameraClick(CameraItemVM cameraItemVM) => this.RecordTimeSpan(true);

  public bool HasDevice() => this.CameraItem != null;
}
