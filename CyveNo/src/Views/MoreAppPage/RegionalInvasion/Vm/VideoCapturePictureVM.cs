/*
 * Shows one alarm's captured snapshot and, on request, its recorded clip, with zoom, download,
 * feedback, live view, playback and paging to the neighbouring alarm. The constructor takes the
 * snapshot response and the alarm row, starts loading the image in the background and wires the
 * commands. Loading the window builds the player control and posts device state and ability
 * requests, whose replies come back through EventMgr listeners filtered by device code and by this
 * instance. Choosing the video tab posts a detail request whose reply supplies the clip address
 * for PlayUrl. Player state and position callbacks then drive SetPlayUI, the slider and the time
 * labels; closing removes the listeners and releases the player.
 */
using IModelDataHandle;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AlertInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra;
using DrareTra.Contracts;
using DrareTra.DownLoad;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CALVOTEC.Views.Controls;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.ViewModels;
using CyveNo.Event;
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using CyveNo.Sdk;

namespace CyveNo.Views.MoreAppPage.RegionalInvasion.Vm;

public class VideoCapturePictureVM : ViewModelBase
{
	/// <summary>
	/// Built in Init when the window loads, so it is null before that; PlayUrl, Pause and Dispose
	/// check for null. Every player call goes through its player at index 0.
	/// </summary>
	private CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer> m_fastPlayerCtrl;

	/// <summary>
	/// One-shot 30-second timer, created disabled. CallBackGetMsgDataDetail enables it after
	/// starting a play, and it is disposed when the player reports Playing or when the window
	/// closes.
	/// </summary>
	private System.Timers.Timer timer;

	/// <summary>
	/// Last position, in seconds, reported through PositionChangedCallBack; PlayUrl resets it to 0.
	/// </summary>
	private long m_currentSeconds = 0L;

	/// <summary>
	/// Clip length in seconds, read from the player's duration in milliseconds divided by 1000 when
	/// SetPlayUI(3) runs. Zero means the length is not known yet, and the slider handlers then
	/// leave the labels alone.
	/// </summary>
	private long m_totalSeconds = 0L;

	public DateTime DtSeekTime;

	/// <summary>
	/// Set when a slider drag starts and cleared by Seek or by a drag that ends with no known
	/// length. While it is set, PositionChangedCallBack ignores the player's position so the
	/// dragged time label is not overwritten.
	/// </summary>
	public bool m_IsDraggingVideoSilder = false;

	/// <summary>
	/// Number of zoom-in steps not yet undone. ZoomOut does nothing at zero, so zooming out stops
	/// at the scale the image started with.
	/// </summary>
	private int zoomfactor = 0;

	/// <summary>
	/// Pixel size of the loaded snapshot, filled in by getPicture once the image decodes on the UI
	/// thread.
	/// </summary>
	public double width = 0.0;

	public double height = 0.0;

	private MsgMoveModel detailModel = new MsgMoveModel();

	private string sortArrStr = "";

	/// <summary>
	/// Response code from the snapshot request. Look uses it to choose between a message, the video
	/// window and a network message.
	/// </summary>
	private int code = -1;

	private S_GetSnapImgV4 dataModel = new S_GetSnapImgV4();

	private ImageSource _videoImage;

	private string _createDateTime = "";

	private string _devicePath = "";

	private string _deviceName = "";

	private string _deviceCode = "";

	private string _MsgTypeName = "";

	private bool _IsMsgBar;

	private bool _PictureVis;

	private bool _VideoVis;

	/// <summary>
	/// Guards the play-again button against repeated clicks. VideoPlayAgainExcute clears it, and it
	/// is set again when the player reports PlayEnd or when progress reaches 100.
	/// </summary>
	private bool _hadCompleted = true;

	/// <summary>
	/// Page of alarm rows shared with the list that opened this window. Pre, Next and Playback look
	/// up neighbouring rows in it by their Index string.
	/// </summary>
	private ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();

	private VideoCapturePictureWindow win;

	/// <summary>
	/// Clip address. It starts with the value from the constructor's response and is replaced by
	/// the address in each detail reply.
	/// </summary>
	private string currentUrl = string.Empty;

	private bool _playing = true;

	private bool _useFP;

	/// <summary>
	/// Camera node for this alarm's device, handed to AlarmMessageMgr.GotoPreView.
	/// CallBackDeviceInfo fills in its other fields, including the treeType and deviceSource that
	/// later requests and PlayUrl read.
	/// </summary>
	private CameraItemVM cameraItem = new CameraItemVM();

	private string _cloudStartTime;

	private string _cloudEndTime;

	private bool _isEnabledToolsBar;

	private int _VideoValue;

	private bool _videoValueEnabled = true;

	private bool _canBePlayBtnControl = true;

	private bool _canBePlayAgainBtnControl = true;

	private bool _isPauseEnable;

	private bool _isShowWeakNet = false;

	private bool _isShowBackground = true;

	private bool _isLoading = false;

	private bool _isPlayAgainVisible = false;

	private string _titleStr;

	private bool _videoWait;

	private string _errorMsg;

	/// <summary>
	/// Each bindable property below stores its value and raises change notification on every set,
	/// even when the value does not change.
	/// </summary>
	public ImageSource VideoImage
	{
		get
		{
			return _videoImage;
		}
		set
		{
			_videoImage = value;
			OnPropertyChanged(() => VideoImage);
		}
	}

	public string CreateDateTime
	{
		get
		{
			return _createDateTime;
		}
		set
		{
			_createDateTime = value;
			OnPropertyChanged(() => CreateDateTime);
		}
	}

	public string DevicePath
	{
		get
		{
			return _devicePath;
		}
		set
		{
			_devicePath = value;
			OnPropertyChanged(() => DevicePath);
		}
	}

	public string DeviceName
	{
		get
		{
			return _deviceName;
		}
		set
		{
			_deviceName = value;
			OnPropertyChanged(() => DeviceName);
		}
	}

	public string DeviceCode
	{
		get
		{
			return _deviceCode;
		}
		set
		{
			_deviceCode = value;
			OnPropertyChanged(() => DeviceCode);
		}
	}

	public string MsgTypeName
	{
		get
		{
			return _MsgTypeName;
		}
		set
		{
			_MsgTypeName = value;
			OnPropertyChanged(() => MsgTypeName);
		}
	}

	public bool IsMsgBar
	{
		get
		{
			return _IsMsgBar;
		}
		set
		{
			_IsMsgBar = value;
			OnPropertyChanged(() => IsMsgBar);
		}
	}

	public bool PictureVis
	{
		get
		{
			return _PictureVis;
		}
		set
		{
			_PictureVis = value;
			OnPropertyChanged(() => PictureVis);
		}
	}

	public bool VideoVis
	{
		get
		{
			return _VideoVis;
		}
		set
		{
			_VideoVis = value;
			OnPropertyChanged(() => VideoVis);
		}
	}

	public bool UseFP
	{
		get
		{
			return _useFP;
		}
		set
		{
			_useFP = value;
			OnPropertyChanged(() => UseFP);
		}
	}

	/// <summary>
	/// Elapsed-time label as "mm:ss"; CloudEndTime holds the clip length in the same form.
	/// </summary>
	public string CloudStartTime
	{
		get
		{
			return _cloudStartTime;
		}
		set
		{
			_cloudStartTime = value;
			OnPropertyChanged(() => CloudStartTime);
		}
	}

	public string CloudEndTime
	{
		get
		{
			return _cloudEndTime;
		}
		set
		{
			_cloudEndTime = value;
			OnPropertyChanged(() => CloudEndTime);
		}
	}

	public bool Playing
	{
		get
		{
			return _playing;
		}
		set
		{
			_playing = value;
			OnPropertyChanged(() => Playing);
		}
	}

	public bool IsEnabledToolsBar
	{
		get
		{
			return _isEnabledToolsBar;
		}
		set
		{
			_isEnabledToolsBar = value;
			OnPropertyChanged(() => IsEnabledToolsBar);
		}
	}

	/// <summary>
	/// Slider position from 0 to 100, as a percentage of the clip.
	/// </summary>
	public int VideoValue
	{
		get
		{
			return _VideoValue;
		}
		set
		{
			_VideoValue = value;
			OnPropertyChanged(() => VideoValue);
		}
	}

	public bool VideoValueEnabled
	{
		get
		{
			return _videoValueEnabled;
		}
		set
		{
			_videoValueEnabled = value;
			OnPropertyChanged(() => VideoValueEnabled);
		}
	}

	public bool CanBePlayBtnControl
	{
		get
		{
			return _canBePlayBtnControl;
		}
		set
		{
			_canBePlayBtnControl = value;
			OnPropertyChanged(() => CanBePlayBtnControl);
		}
	}

	public bool CanBePlayAgainBtnControl
	{
		get
		{
			return _canBePlayAgainBtnControl;
		}
		set
		{
			_canBePlayAgainBtnControl = value;
			OnPropertyChanged(() => CanBePlayAgainBtnControl);
		}
	}

	public bool IsPauseEnable
	{
		get
		{
			return _isPauseEnable;
		}
		set
		{
			_isPauseEnable = value;
			OnPropertyChanged(() => IsPauseEnable);
		}
	}

	public bool IsShowWeakNet
	{
		get
		{
			return _isShowWeakNet;
		}
		set
		{
			_isShowWeakNet = value;
			OnPropertyChanged(() => IsShowWeakNet);
		}
	}

	public bool IsShowBackground
	{
		get
		{
			return _isShowBackground;
		}
		set
		{
			_isShowBackground = value;
			OnPropertyChanged(() => IsShowBackground);
		}
	}

	public bool IsShowLoading
	{
		get
		{
			return _isLoading;
		}
		set
		{
			_isLoading = value;
			OnPropertyChanged(() => IsShowLoading);
		}
	}

	public bool IsPlayAgainVisible
	{
		get
		{
			return _isPlayAgainVisible;
		}
		set
		{
			_isPlayAgainVisible = value;
			OnPropertyChanged(() => IsPlayAgainVisible);
		}
	}

	public string TitleStr
	{
		get
		{
			return _titleStr;
		}
		set
		{
			_titleStr = value;
			OnPropertyChanged(() => TitleStr);
		}
	}

	public bool VideoWait
	{
		get
		{
			return _videoWait;
		}
		set
		{
			_videoWait = value;
			OnPropertyChanged(() => VideoWait);
		}
	}

	public string ErrorMsg
	{
		get
		{
			return _errorMsg;
		}
		set
		{
			_errorMsg = value;
			OnPropertyChanged(() => ErrorMsg);
		}
	}

	public CommandBase Window_LoadedCommand { get; set; }

	public CommandBase Window_ClosingCommand { get; set; }

	public CommandBase Window_DeactivatedCmd { get; set; }

	public CommandBase VoiceIntercomCommand { get; set; }

	public CommandBase PlaybackCommand { get; set; }

	public CommandBase PreviewCommand { get; set; }

	public CommandBase LookCommand { get; set; }

	public CommandBase ZoomInCommand { get; set; }

	public CommandBase ZoomOutCommand { get; set; }

	public CommandBase DownloadCommand { get; set; }

	public CommandBase VideoDownloadCommand { get; set; }

	public CommandBase FeedbackCommand { get; set; }

	public CommandBase PreCommand { get; set; }

	public CommandBase NextCommand { get; set; }

	public CommandBase VideoPauseCommand { get; set; }

	public CommandBase VideoPlayAgainCommand { get; set; }

	public CommandBase RefreshCmd { get; set; }

	public CommandBase FullScreen_MouseLeftButtonUpCommand { get; set; }

	public VideoCapturePictureVM(VideoCapturePictureWindow window, MsgMoveModel m_detailModel, string m_sortArrStr, int m_code, S_GetSnapImgV4 m_dataModel, ObservableCollection<MsgMoveModel> objList)
	{
		// Queued to the UI thread, so it runs after the constructor returns. Codes 0, 10161,
		// 10162, 10163 and 20001 pass silently, and any other code shows the network message.
		AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区域入侵获取图片", delegate
		{
			switch (m_code)
			{
			case 0:
			case 10161:
			case 10162:
			case 10163:
			case 20001:
				break;
			default:
				NetDataCommon.ShowNetMsg(dataModel);
				break;
			}
		});
		// The picture tab is shown only when the response carries a snapshot address, and the
		// video tab only when it carries a clip address.
		if (string.IsNullOrEmpty(m_dataModel.data.catchPatImageUrl))
		{
			PictureVis = false;
		}
		else
		{
			PictureVis = true;
		}
		if (string.IsNullOrEmpty(m_dataModel.data.catchMediaUrl))
		{
			VideoVis = false;
		}
		else
		{
			VideoVis = true;
		}
		// Returns at once; the image arrives later on the UI thread through VideoImage.
		getPicture(m_dataModel.data.catchPatImageUrl);
		currentUrl = m_dataModel.data.catchMediaUrl;
		CreateDateTime = m_detailModel.createTime;
		MsgTypeName = m_detailModel.MsgTypeName;
		DeviceCode = m_detailModel.DeviceCode;
		DeviceName = m_detailModel.DeviceName;
		win = window;
		sortArrStr = m_sortArrStr;
		code = m_code;
		dataModel = m_dataModel;
		detailModel = m_detailModel;
		// The camera node is built here so Preview can open live view for this alarm's device
		// without waiting for the device info reply.
		cameraItem.id = DeviceCode;
		cameraItem.DisplayName = DeviceName;
		cameraItem.TreeNodeType = TreeNodeType.camera;
		cameraItem.videoIsDisable = 1;
		IsMsgBar = m_detailModel.IsMsgBar;
		msgMoveModelList = objList;
		Window_LoadedCommand = new CommandBase(Window_Load, null);
		Window_ClosingCommand = new CommandBase(Window_Closing, null);
		PlaybackCommand = new CommandBase(Playback, null);
		VoiceIntercomCommand = new CommandBase(VoiceIntercom, null);
		PreviewCommand = new CommandBase(Preview, null);
		LookCommand = new CommandBase(Look, null);
		ZoomInCommand = new CommandBase(ZoomIn, null);
		ZoomOutCommand = new CommandBase(ZoomOut, null);
		DownloadCommand = new CommandBase(Download, null);
		Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
		FeedbackCommand = new CommandBase(Feedback, null);
		PreCommand = new CommandBase(Pre, null);
		NextCommand = new CommandBase(Next, null);
		VideoDownloadCommand = new CommandBase(VideoDownload, null);
		// Both time labels start as "00:00" until a clip is played.
		CloudStartTime = (CloudEndTime = "00:00");
		VideoPauseCommand = new CommandBase(VideoPauseExcute, null);
		VideoPlayAgainCommand = new CommandBase(VideoPlayAgainExcute, null);
		RefreshCmd = new CommandBase(RefreshExcute, null);
		FullScreen_MouseLeftButtonUpCommand = new CommandBase(VideoFullScreen, null);
		// The title is replaced only when the row has a type name; otherwise it stays null.
		if (!string.IsNullOrEmpty(m_detailModel.MsgTypeName))
		{
			TitleStr = m_detailModel.MsgTypeName;
		}
		// AutoReset false makes the timer fire at most once each time it is enabled.
		timer = new System.Timers.Timer(30000.0);
		timer.Elapsed += Timer_Elapsed;
		timer.AutoReset = false;
		timer.Enabled = false;
	}

	/// <summary>
	/// Only the tab with this header starts a query, and selecting it again sends the query again.
	/// </summary>
	public void MyTabControl_SelectionChanged(string tabname)
	{
		if (tabname == "视频")
		{
			QueryVideo();
		}
	}

	private void Timer_Elapsed(object sender, ElapsedEventArgs e)
	{
	}

	/// <summary>
	/// The order matters: SetPlayUI(1) queues the idle layout, Init needs the window's player grid,
	/// and the listeners are added before the posts so no reply is missed. DeviceCode and this go
	/// out with each request and come back in the reply, where the callbacks use them to ignore
	/// replies meant for other windows.
	/// </summary>
	private void Window_Load(object obj)
	{
		SetPlayUI(1);
		Init();
		EventMgr.AddListener(S_GatherStateInfo._ID, CallBackDeviceInfo);
		EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
		EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
		Dictionary<string, string> url_Param_Dic = new Dictionary<string, string>
		{
			{ "deviceCodeList", detailModel.DeviceCode },
			{ "infoType", "1,2,3,5,11,16" }
		};
		HttpMgr.SendPost(S_GatherStateInfo._ID, S_GatherStateInfo._URL, url_Param_Dic, DeviceCode, this);
		url_Param_Dic = new Dictionary<string, string> { { "deviceCode", DeviceCode } };
		HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, url_Param_Dic, DeviceCode, this);
	}

	/// <summary>
	/// Any exception is logged, and the steps after the one that threw are skipped.
	/// </summary>
	private void Window_Closing(object obj)
	{
		try
		{
			m_totalSeconds = 0L;
			// Rows opened from the message bar trigger NotifyMsgDeleteChange with the alarm row
			// when the window closes.
			if (IsMsgBar)
			{
				EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel, false);
			}
			EventMgr.RemoveListener(S_GatherStateInfo._ID, CallBackDeviceInfo);
			EventMgr.RemoveListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
			EventMgr.RemoveListener(S_GetDeviceAbility._ID, OnDeviceAbility);
			EventMgr.RemoveListener(S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
			// The player is paused before it is disposed, and the control is released after that
			// through the private Dispose.
			Pause();
			m_fastPlayerCtrl.GetPlayer(0).Dispose();
			if (timer != null)
			{
				timer.Enabled = false;
				timer.Elapsed -= Timer_Elapsed;
				timer.Dispose();
			}
			Dispose();
		}
		catch (Exception ex)
		{
			LogHelper.WriteLog("关闭区域入侵窗口发生异常：" + ex.ToString(), LogType.Error);
		}
	}

	/// <summary>
	/// Dropping Topmost when the window loses focus lets other windows come in front of it.
	/// </summary>
	private void RalleRel_Deactivated(object sender)
	{
		win.Topmost = false;
	}

	/// <summary>
	/// The listener is added on each click. SubmitErrorAlertCallback clears every listener for this
	/// ID on its first reply, so each click gets one answer.
	/// </summary>
	private void Feedback(object obj)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string> { { "id", detailModel.msgId } };
		EventMgr.AddListener(S_SubmitErrorAlert._ID, SubmitErrorAlertCallback);
		HttpMgr.SendPost(S_SubmitErrorAlert._ID, S_SubmitErrorAlert._URL, dictionary);
	}

	private void Next(object obj)
	{
		// If the current alarm is not in the list, index stays 0 and the lookup below looks for
		// Index "1". For current Index "7", the row with Index "8" is looked for.
		int index = 0;
		foreach (MsgMoveModel item in msgMoveModelList)
		{
			if (item.msgId == detailModel.msgId)
			{
				index = Convert.ToInt32(detailModel.Index);
			}
		}
		index++;
		MsgMoveModel msgMoveModel = msgMoveModelList.FirstOrDefault((MsgMoveModel p) => p.Index == index.ToString());
		MsgDataSortDto msgDataSortDto = new MsgDataSortDto();
		string alertInfoDtoStr = "";
		if (msgMoveModel != null)
		{
			msgDataSortDto.createTime = msgMoveModel.createTime;
			msgDataSortDto.id = msgMoveModel.msgId;
			msgDataSortDto.alertType = msgMoveModel.MsgType.ToString();
			msgDataSortDto.deviceCode = msgMoveModel.DeviceCode;
			msgDataSortDto.deviceName = msgMoveModel.DeviceName;
			msgDataSortDto.alertSource = msgMoveModel.alertSource.ToString();
			msgDataSortDto.featureId = msgMoveModel.featureId.ToString();
			msgDataSortDto.msg_req_no = msgMoveModel.msgReqNo;
			alertInfoDtoStr = BuildSortArrStr(msgDataSortDto);
			// This window closes before the request is sent. This instance's callback still
			// receives the reply and opens a new window for the next row.
			win.Close();
		}
		else
		{
			// With no next row, a tip is shown and a 3000 ms timer hides it again on the UI
			// thread; the window stays open.
			win.lastPageTip.Visibility = Visibility.Visible;
			win.lastPageTipLb.Content = "已是最后一页";
			System.Timers.Timer timer = new System.Timers.Timer
			{
				Interval = 3000.0
			};
			timer.Elapsed += delegate
			{
				AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情当前已是首页", delegate
				{
					win.lastPageTip.Visibility = Visibility.Hidden;
				});
			};
			timer.Start();
			return;
		}
		// CallBackGetRegionalInvasionSnapImg removes itself on its first call, so each paging
		// request is answered once.
		EventMgr.AddListener(S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
		Dictionary<string, string> dictionary = new Dictionary<string, string> { { "id", msgMoveModel.msgId } };
		HttpMgr.SendPost(S_GetSnapImgV4._ID, S_GetSnapImgV4._URL, dictionary, msgMoveModel, alertInfoDtoStr);
	}

	private void VideoPauseExcute(object obj)
	{
		try
		{
			// The flag is flipped before Pause is called and logged, so it holds the new state
			// when Pause runs.
			IsPauseEnable = !IsPauseEnable;
			LogHelper.WriteLog($"设置区域入侵视频是否暂停：{IsPauseEnable}", LogType.Debug);
			Pause();
		}
		catch (Exception ex)
		{
			LogHelper.WriteLog("设置区域入侵视频暂停播放发生异常！" + ex.ToString(), LogType.Error);
		}
	}

	private void VideoPlayAgainExcute(object obj)
	{
		// Without network only a message is shown. While a play started here has not finished,
		// further clicks are only logged.
		if (!InternetHelper.Status)
		{
			MessageBox_Ext.Show("无法连接网络！");
		}
		else if (_hadCompleted)
		{
			_hadCompleted = false;
			SetVideoUIToReadyPlay(currentUrl);
		}
		else
		{
			LogHelper.WriteLog($"区域入侵重新播放对象为空或连点按钮：{_hadCompleted}！", LogType.Info);
		}
	}

	private void RefreshExcute(object obj)
	{
		QueryVideo();
	}

	/// <summary>
	/// Playback opens the playback view for this alarm with the page list and then closes this
	/// window.
	/// </summary>
	private void Playback(object obj)
	{
		AlarmMessageMgr.GotoPlayBack(detailModel, detailModel.MsgTypeName, msgMoveModelList);
		win.Close();
	}

	private void VoiceIntercom(object obj)
	{
	}

	private void Preview(object obj)
	{
		AlarmMessageMgr.GotoPreView(cameraItem);
		win.Close();
	}

	private void VideoFullScreen(object obj)
	{
	}

	/// <summary>
	/// The reply is [response, row, sort string], as passed by Pre or Next. A null or shorter
	/// reply, or one with no data, opens nothing, but the listener is still removed.
	/// </summary>
	public void CallBackGetRegionalInvasionSnapImg(object pArg)
	{
		EventMgr.RemoveListener(S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
		if (pArg != null && (pArg as object[]).Count() >= 3)
		{
			object[] replyArgs = pArg as object[];
			S_GetSnapImgV4 dataModel = replyArgs[0] as S_GetSnapImgV4;
			MsgMoveModel curRow = replyArgs[1] as MsgMoveModel;
			string sortArrStr = replyArgs[2] as string;
			if (dataModel.data == null)
			{
				return;
			}
			AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区域入侵获取图片", delegate
			{
				// Codes 10163 and 20001 with no snapshot show a message about the missing cloud
				// storage plan. Codes 0, 10161 and 10162 with no snapshot open the video window
				// instead. When a snapshot is present, a new picture window is opened for either
				// group.
				switch (dataModel.code)
				{
				case 10163:
				case 20001:
					if (string.IsNullOrEmpty(dataModel.data.catchPatImageUrl))
					{
						MessageBox_Ext.Show("设备尚未开通绑定云存套餐，无法查看对应时间点的视频", "无法查看回放视频", MessageBox_ExtButton.JmmpToGuide);
					}
					else
					{
						// The new window receives the response code.
						new VideoCapturePictureWindow(curRow, sortArrStr, dataModel.code, dataModel, msgMoveModelList).Show();
					}
					break;
				case 0:
				case 10161:
				case 10162:
					if (string.IsNullOrEmpty(dataModel.data.catchPatImageUrl))
					{
						new RegionVideoWindow(curRow, "区域入侵", msgMoveModelList).Show();
					}
					else
					{
						new VideoCapturePictureWindow(curRow, sortArrStr, dataModel.code, dataModel, msgMoveModelList).Show();
					}
					break;
				default:
					NetDataCommon.ShowNetMsg(dataModel);
					break;
				}
				// Runs after each branch, so the row's detail button is enabled again whichever
				// window, if any, was opened.
				curRow.IsDetailEnable = true;
			});
		}
	}

	/// <summary>
	/// Joins the eight values with commas in the fixed key order below, and a null value becomes an
	/// empty slot. If reading a property throws, the values gathered so far are joined and
	/// returned.
	/// </summary>
	private string BuildSortArrStr(MsgDataSortDto alertInfoDto)
	{
		List<string> sortArr = new List<string>();
		List<string> sortKeys = new List<string>
		{
			"id", "alertType", "deviceCode", "deviceName", "createTime", "alertSource", "featureId", "msg_req_no"
		};
		PropertyValue<MsgDataSortDto> propertyValue = new PropertyValue<MsgDataSortDto>(alertInfoDto);
		try
		{
			foreach (string item in sortKeys)
			{
				string itemValue = ((propertyValue.Get(item) == null) ? "" : propertyValue.Get(item).ToString());
				sortArr.Add(itemValue);
			}
		}
		catch (Exception ex)
		{
			LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + ex.Message, LogType.Error);
		}
		return string.Join(",", sortArr);
	}

	private void Pre(object obj)
	{
		int index = 0;
		foreach (MsgMoveModel item in msgMoveModelList)
		{
			if (item.msgId == detailModel.msgId)
			{
				index = Convert.ToInt32(detailModel.Index);
			}
		}
		// Index values 1, 21, 41 and so on count as the first row of a 20-row page. Index 21 shows
		// the first-page tip, and Index 22 looks for Index "21".
		if (index % 20 == 1)
		{
			win.lastPageTip.Visibility = Visibility.Visible;
			win.lastPageTipLb.Content = "当前已是首页";
			System.Timers.Timer timer = new System.Timers.Timer
			{
				Interval = 3000.0
			};
			timer.Elapsed += delegate
			{
				AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情最后一页", delegate
				{
					win.lastPageTip.Visibility = Visibility.Hidden;
				});
			};
			timer.Start();
			return;
		}
		index--;
		MsgMoveModel msgMoveModel = msgMoveModelList.FirstOrDefault((MsgMoveModel p) => p.Index == index.ToString());
		MsgDataSortDto msgDataSortDto = new MsgDataSortDto();
		string alertInfoDtoStr = "";
		// A missing previous row, for example when index was 0 and becomes -1, returns silently
		// and leaves the window open.
		if (msgMoveModel != null)
		{
			msgDataSortDto.createTime = msgMoveModel.createTime;
			msgDataSortDto.id = msgMoveModel.msgId;
			msgDataSortDto.alertType = msgMoveModel.MsgType.ToString();
			msgDataSortDto.deviceCode = msgMoveModel.DeviceCode;
			msgDataSortDto.deviceName = msgMoveModel.DeviceName;
			msgDataSortDto.alertSource = msgMoveModel.alertSource.ToString();
			msgDataSortDto.featureId = msgMoveModel.featureId.ToString();
			msgDataSortDto.msg_req_no = msgMoveModel.msgReqNo;
			alertInfoDtoStr = BuildSortArrStr(msgDataSortDto);
			win.Close();
		}
		else
		{
			return;
		}
		EventMgr.AddListener(S_GetSnapImgV4._ID, CallBackGetRegionalInvasionSnapImg);
		Dictionary<string, string> dictionary = new Dictionary<string, string> { { "id", msgMoveModel.msgId } };
		HttpMgr.SendPost(S_GetSnapImgV4._ID, S_GetSnapImgV4._URL, dictionary, msgMoveModel, alertInfoDtoStr);
	}

	/// <summary>
	/// Uses the code from the original response, not a new request. Codes 0, 10161 and 10162 close
	/// this window and open the video window, titled with the alarm type or a default title.
	/// </summary>
	private void Look(object obj)
	{
		AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区域入侵获取视频", delegate
		{
			switch (code)
			{
			case 10163:
			case 20001:
				MessageBox_Ext.Show("设备尚未开通绑定云存套餐，无法查看对应时间点的视频", "无法查看回放视频", MessageBox_ExtButton.JmmpToGuide);
				break;
			case 0:
			case 10161:
			case 10162:
				win.Close();
				new RegionVideoWindow(detailModel, string.IsNullOrWhiteSpace(detailModel.MsgTypeName) ? "区域入侵" : detailModel.MsgTypeName, msgMoveModelList).Show();
				break;
			default:
				NetDataCommon.ShowNetMsg(dataModel);
				break;
			}
		});
	}

	/// <summary>
	/// Assumes the image grid's RenderTransform is a TransformGroup with a ScaleTransform at index
	/// 0 and a TranslateTransform at index 1. Each step adds 0.125 to both axes, so 1.0 becomes
	/// 1.125, and the translation is reset to 0 so any panning is undone.
	/// </summary>
	private void ZoomIn(object obj)
	{
		zoomfactor++;
		double step = 0.125;
		TransformGroup transformGroup = win.grdMap.RenderTransform as TransformGroup;
		ScaleTransform scaleTransform = transformGroup.Children[0] as ScaleTransform;
		if (scaleTransform.ScaleX + step >= 0.1)
		{
			scaleTransform.ScaleX += step;
			scaleTransform.ScaleY += step;
			TranslateTransform translateTransform = transformGroup.Children[1] as TranslateTransform;
			translateTransform.Y = 0.0;
			translateTransform.X = 0.0;
		}
	}

	/// <summary>
	/// The 0.1 check keeps the scale from going below 0.1. Because zoomfactor counts the steps,
	/// after two zoom-ins (1.0 to 1.25) two zoom-outs return to 1.0 and a third does nothing.
	/// </summary>
	private void ZoomOut(object obj)
	{
		if (zoomfactor != 0)
		{
			zoomfactor--;
			double step = -0.125;
			TransformGroup transformGroup = win.grdMap.RenderTransform as TransformGroup;
			ScaleTransform scaleTransform = transformGroup.Children[0] as ScaleTransform;
			if (scaleTransform.ScaleX + step >= 0.1)
			{
				scaleTransform.ScaleX += step;
				scaleTransform.ScaleY += step;
				TranslateTransform translateTransform = transformGroup.Children[1] as TranslateTransform;
				translateTransform.Y = 0.0;
				translateTransform.X = 0.0;
			}
		}
	}

	private void Download(object obj)
	{
		// Does nothing until getPicture has set an image.
		if (VideoImage == null) return;
		ImageFileManager.DownLoadMsgImage(VideoImage);
	}

	private void VideoDownload(object obj)
	{
		// The dialog offers only .mp4. FilePath is the chosen name up to its last backslash:
		// C:\clips\a.mp4 gives C:\clips.
		SaveFileDialog saveFileDialog = new SaveFileDialog();
		saveFileDialog.Filter = "（*.mp4）|*.mp4";
		saveFileDialog.FilterIndex = 1;
		saveFileDialog.RestoreDirectory = true;
		if (saveFileDialog.ShowDialog() == DialogResult.OK)
		{
			FileDownLoadMgrVMModel inputData = new FileDownLoadMgrVMModel
			{
				FileName = CommonBase.GetStringFilePath(saveFileDialog.FileName),
				DownLoadUrl = currentUrl,
				FilePath = CommonBase.GetStringFilePath(saveFileDialog.FileName.Substring(0, saveFileDialog.FileName.LastIndexOf("\\")))
			};
			DownLoadMgr.StartDownLoad(DownLoadMgr.CreateDownLoad(currentUrl, saveFileDialog.FileName, inputData, CallBackDownLoadProgress, CallBackDownLoadCompleted));
		}
	}

	/// <summary>
	/// Only logs the time and the percentage for each progress event.
	/// </summary>
	private void CallBackDownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
	{
		LogHelper.WriteLog("回调文件下载中时间：" + DateTime.Now.TimeOfDay.ToString() + " 下载中百分比：" + pEvent.ProgressPercentage + "%");
	}

	private void CallBackDownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent)
	{
		// The sender is taken to be the FileDownLoadMgrVMModel passed to CreateDownLoad, and its
		// DownLoadUrl is cleared once the download ends.
		FileDownLoadMgrVMModel fileDownLoadMgrVMModel = sender as FileDownLoadMgrVMModel;
		fileDownLoadMgrVMModel.DownLoadUrl = null;
		LogHelper.WriteLog(fileDownLoadMgrVMModel.DeviceCode + "-" + fileDownLoadMgrVMModel.StartTime + "-" + fileDownLoadMgrVMModel.EndTime + "请求文件下载完成时间：" + DateTime.Now.TimeOfDay.ToString() + "");
		// A cancelled download, or one with no error, stops here after the completion log.
		if (pEvent.Cancelled || pEvent.Error == null)
		{
			return;
		}
		LogHelper.WriteLog(fileDownLoadMgrVMModel.DeviceCode + "-" + fileDownLoadMgrVMModel.StartTime + "-" + fileDownLoadMgrVMModel.EndTime + "-文件下载失败！\r\n" + pEvent.Error.Message, LogType.Error);
		// An error with the file-in-use message is logged without its inner exception; any other
		// error also logs the inner message when one exists.
		if ((bool?)pEvent.Error?.Message.Contains("正由另一进程使用，因此该进程无法访问此文件") == true)
		{
			return;
		}
		if (!string.IsNullOrWhiteSpace(pEvent.Error?.InnerException?.Message))
		{
			LogHelper.WriteLog(pEvent.Error?.InnerException?.Message, LogType.Info);
		}
	}

	/// <summary>
	/// A null address loads nothing. The fetch runs on the thread pool and any failure there
	/// becomes a null result, which leaves VideoImage unchanged.
	/// </summary>
	private void getPicture(string url)
	{
		try
		{
			if (url == null)
			{
				return;
			}
			Task<byte[]> taskbgImageUrl = Task.Run(delegate
			{
				try
				{
					return HttpMgr.GetImageFromResponse(url);
				}
				catch
				{
					return (byte[])null;
				}
			});
			// The continuation wraps the bytes in a stream and decodes it on the UI thread.
			// BitmapFrame.Create throws NotSupportedException for data it cannot decode, which is
			// only logged.
			taskbgImageUrl.GetAwaiter().OnCompleted(delegate
			{
				if (taskbgImageUrl.Result == null)
				{
					return;
				}
				MemoryStream ms = new MemoryStream(taskbgImageUrl.Result);
				AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置区域入侵详情的背景图片", delegate
				{
					try
					{
						VideoImage = BitmapFrame.Create(ms);
						width = VideoImage.Width;
						height = VideoImage.Height;
					}
					catch (NotSupportedException ex)
					{
						LogHelper.WriteLog("设置区域入侵详情的背景图片失败：" + ex.Message, LogType.Error);
					}
				});
			});
		}
		catch (Exception)
		{
		}
	}

	private void OnDeviceFullPath(object pArg)
	{
		if (pArg == null)
		{
			return;
		}
		object[] replyArgs = pArg as object[];
		// Replies must be a three-item replyArgs, and the device code in the second slot must match
		// this window's.
		if (replyArgs == null || replyArgs.Count() != 3)
		{
			return;
		}
		S_GetDeviceFullPath s_GetDeviceFullPath = replyArgs[0] as S_GetDeviceFullPath;
		if (replyArgs[1] as string != DeviceCode || s_GetDeviceFullPath == null)
		{
			return;
		}
		if (s_GetDeviceFullPath.code != 0)
		{
			return;
		}
		if (s_GetDeviceFullPath.data?.Count > 0)
		{
			List<NetDataGroupInfo> pathGroups = new List<NetDataGroupInfo>();
			string pNodeId = "";
			// The root's parent is the pid of a node whose parent is not in the list; if several
			// such nodes exist, the last one wins. The loop then walks down, each time taking the
			// first node whose pid is the current id. For A (pid X), B (pid A) and C (pid B), the
			// walk starts at X and gives "A > B > C". It runs at most Count times, so the path
			// cannot be longer than the list.
			int stepsLeft = s_GetDeviceFullPath.data.Count;
			foreach (NetDataGroupInfo note in s_GetDeviceFullPath.data)
			{
				if (s_GetDeviceFullPath.data.Find((NetDataGroupInfo t) => t.id == note.pid) == null)
				{
					pNodeId = note.pid;
				}
			}
			do
			{
				NetDataGroupInfo netDataGroupInfo = s_GetDeviceFullPath.data.Find((NetDataGroupInfo t) => t.pid == pNodeId);
				if (netDataGroupInfo != null)
				{
					pNodeId = netDataGroupInfo.id;
					pathGroups.Add(netDataGroupInfo);
				}
				stepsLeft--;
			}
			while (stepsLeft > 0);
			string path = string.Join(" > ", pathGroups.Select((NetDataGroupInfo t) => t.name));
			AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", delegate
			{
				// An empty path sets DevicePath to null, the same as a reply with no data.
				if (!(path == null) && path != "")
				{
					DevicePath = path;
				}
				else
				{
					DevicePath = null;
				}
			});
		}
		else
		{
			AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", delegate
			{
				DevicePath = null;
			});
		}
	}

	private void OnDeviceAbility(object pArg)
	{
		if (pArg == null)
		{
			return;
		}
		object[] replyArgs = pArg as object[];
		if (replyArgs == null || replyArgs.Count() != 3)
		{
			return;
		}
		S_GetDeviceAbility s_GetDeviceAbility = replyArgs[0] as S_GetDeviceAbility;
		// Replies for another device or another window are ignored. A device with channelAbility 1
		// widens the window to 1240.
		if (!(replyArgs[1] as string != DeviceCode))
		{
			if (s_GetDeviceAbility != null && !(replyArgs[2] as VideoCapturePictureVM != this))
			{
				if (s_GetDeviceAbility.deviceList != null && s_GetDeviceAbility.deviceList.Count > 0)
				{
					foreach (NetDataDeviceAbility device in s_GetDeviceAbility.deviceList)
					{
						if (device.channelAbility == 1)
						{
							win.Width = 1240.0;
						}
					}
				}
				// Code 10002 shows the network message and logs the whole reply as JSON.
				if (s_GetDeviceAbility.code == 10002)
				{
					NetDataCommon.ShowNetMsg(s_GetDeviceAbility);
					LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(s_GetDeviceAbility, false), LogType.Warning);
				}
			}
		}
	}

	private void SubmitErrorAlertCallback(object pArg)
	{
		// Clearing every listener for this ID makes the callback one-shot. When called off the UI
		// thread, it calls itself again through Dispatcher.Invoke and returns, so the rest always
		// runs on the UI thread.
		EventMgr.ClearListener(S_SubmitErrorAlert._ID);
		if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
		{
			System.Windows.Application.Current.Dispatcher.Invoke(delegate
			{
				SubmitErrorAlertCallback(pArg);
			});
			return;
		}
		// A null reply means the request failed; otherwise a non-zero code shows the server
		// message and zero confirms the feedback.
		if (pArg == null)
		{
			MessageBox_Ext.Show("网络请求错误");
			return;
		}
		S_SubmitErrorAlert s_SubmitErrorAlert = pArg as S_SubmitErrorAlert;
		if (s_SubmitErrorAlert.code != 0)
		{
			NetDataCommon.ShowNetMsg(s_SubmitErrorAlert);
		}
		else
		{
			MessageBox_Ext.Show("已反馈结果");
		}
	}

	private void CallBackDeviceInfo(object pArg)
	{
		if (pArg == null)
		{
			return;
		}
		object[] replyArgs = pArg as object[];
		if (!(replyArgs == null) && replyArgs.Count() == 3)
		{
			S_GatherStateInfo s_GatherStateInfo = replyArgs[0] as S_GatherStateInfo;
			if (!(replyArgs[1] as string != DeviceCode) && !(replyArgs[2] as VideoCapturePictureVM != this))
			{
				// GetDeviceInfomation fills cameraItem from the reply, including treeType, which
				// the path request below sends.
				UIHelper.GetDeviceInfomation(cameraItem, s_GatherStateInfo, this, replyArgs[2]);
				// Carried over from VideoCapturePictureVM.2.cs: the path is asked for once the
				// device info has given the tree type; DeviceCode and this come back as replyArgs[1]
				// and replyArgs[2].
				if (s_GatherStateInfo?.code == 0)
				{
					HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, new Dictionary<string, string> { { "deviceCode", DeviceCode }, { "type", cameraItem.treeType } }, DeviceCode, this);
				}
			}
		}
	}

	/// <summary>
	/// Expects "start-end..." where both stamps use yyyyMMddHHmmss and only the first 14 characters
	/// after the dash are read, so a suffix such as ".mp4" is allowed. Two stamps 1 minute 30
	/// seconds apart give 90. An end before the start gives 0. A missing dash, a short end part or
	/// a parse error is logged and also gives 0.
	/// </summary>
	public long GetDuation(string fileName)
	{
		long result = 0L;
		if (string.IsNullOrEmpty(fileName))
		{
			return result;
		}
		try
		{
			string[] stampParts = fileName.Split('-');
			string startStamp = stampParts[0];
			string endStamp = stampParts[1].Substring(0, 14);
			DateTime startTime = DateTime.ParseExact(startStamp, "yyyyMMddHHmmss", CultureInfo.CurrentUICulture);
			DateTime endTime = DateTime.ParseExact(endStamp, "yyyyMMddHHmmss", CultureInfo.CurrentUICulture);
			if (startTime > endTime)
			{
				return 0L;
			}
			return Convert.ToInt64(endTime.Subtract(startTime).TotalSeconds);
		}
		catch (Exception ex)
		{
			LogHelper.WriteLog("尝试获取时长失败 + " + ex.Message, LogType.Error);
			return 0L;
		}
	}

	public void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
	{
		if (m_IsDraggingVideoSilder)
		{
			// The slider runs from 0 to 100, so each step is a hundredth of the clip. With 300
			// total seconds, a value of 40 maps to 120 seconds and shows "02:00". Before the
			// duration is known, secondsPerStep is 0 and the label is left alone.
			double secondsPerStep = (double)m_totalSeconds / 100.0;
			long second = Convert.ToInt64(e.NewValue * secondsPerStep);
			if (secondsPerStep != 0.0)
			{
				CloudStartTime = ConvertLongToTimeStr(second);
			}
		}
	}

	/// <summary>
	/// Pauses position updates until the drag is finished.
	/// </summary>
	public void videoSilder_DragStarted(object sender, DragStartedEventArgs e)
	{
		m_IsDraggingVideoSilder = true;
	}

	/// <summary>
	/// Both the drag end and the mouse-up seek, so clicking the track also seeks. When both events
	/// fire for one drag, the seek runs twice.
	/// </summary>
	public void videoSilder_DragCompleted(object sender, DragCompletedEventArgs e)
	{
		if (sender is Slider slider)
		{
			SetDragCompletedToPlay(slider);
		}
	}

	public void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
	{
		if (sender is Slider slider)
		{
			SetDragCompletedToPlay(slider);
		}
	}

	/// <summary>
	/// With a known length of 120 seconds, slider value 25 gives 30 seconds, shows "00:30" and
	/// seeks there. With no known length, the slider goes back to 0, the label is emptied and
	/// dragging ends without a seek.
	/// </summary>
	private void SetDragCompletedToPlay(Slider slider)
	{
		double secondsPerStep = (double)m_totalSeconds / 100.0;
		long second = Convert.ToInt64(slider.Value * secondsPerStep);
		if (m_totalSeconds != 0L)
		{
			CloudStartTime = ConvertLongToTimeStr(second);
			Seek(second);
			return;
		}
		CloudStartTime = "";
		slider.Value = 0.0;
		m_IsDraggingVideoSilder = false;
	}

	/// <summary>
	/// Minutes are not limited to an hour: 3725 seconds gives "62:05".
	/// </summary>
	private string ConvertLongToTimeStr(long seconds)
	{
		try
		{
			long minutes = seconds / 60;
			long remainingSeconds = seconds % 60;
			return (((minutes < 10) ? ("0" + minutes) : minutes.ToString()) + ":") + ((remainingSeconds < 10) ? ("0" + remainingSeconds) : remainingSeconds.ToString());
		}
		catch
		{
			return "00:00";
		}
	}

	/// <summary>
	/// Euclid's algorithm for the greatest common divisor: 1920 and 1080 give 120. A second
	/// argument of 0 throws DivideByZeroException.
	/// </summary>
	private int GetMaxGys(int widthNum, int heightNum)
	{
		int remainder = 1;
		while ((remainder = widthNum % heightNum) != 0)
		{
			widthNum = heightNum;
			heightNum = remainder;
		}
		return heightNum;
	}

	private void CheckNetWork()
	{
		if (!InternetHelper.Status)
		{
			MessageBox_Ext.Show("无法连接网络！");
		}
	}

	private void ShowPlayErrorTip()
	{
		MessageBox_Ext.Show("视频无法播放，请重试！");
	}

	/// <summary>
	/// Every change is queued to the UI thread, so the flags change after the caller returns. 1 is
	/// the idle layout over the background image, 2 is loading, 3 and 6 are playing with the
	/// toolbar and slider enabled, 4 is playing with the toolbar off, 5 is stopped with play-again
	/// shown, and 7 is waiting with no clip. Only 3 reads the player's duration into m_totalSeconds
	/// and CloudEndTime.
	/// </summary>
	private void SetPlayUI(int uiType)
	{
		AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置区域入侵播放页面的UI页面交互", delegate
		{
			switch (uiType)
			{
			case 1:
				Playing = false;
				IsShowLoading = false;
				IsShowBackground = true;
				IsEnabledToolsBar = false;
				IsPlayAgainVisible = false;
				VideoWait = false;
				break;
			case 2:
				VideoWait = false;
				Playing = false;
				IsShowLoading = true;
				IsShowBackground = false;
				IsEnabledToolsBar = true;
				CanBePlayBtnControl = false;
				VideoValueEnabled = false;
				CanBePlayAgainBtnControl = true;
				IsPlayAgainVisible = false;
				break;
			case 3:
				m_totalSeconds = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
				CloudEndTime = ConvertLongToTimeStr(m_totalSeconds);
				VideoWait = false;
				Playing = true;
				IsShowLoading = false;
				IsShowBackground = false;
				CanBePlayBtnControl = true;
				IsEnabledToolsBar = true;
				VideoValueEnabled = true;
				IsPauseEnable = false;
				IsPlayAgainVisible = false;
				break;
			case 4:
				VideoWait = false;
				Playing = true;
				IsShowLoading = false;
				IsShowBackground = false;
				IsEnabledToolsBar = false;
				IsPlayAgainVisible = false;
				break;
			case 5:
				VideoWait = false;
				Playing = false;
				IsShowLoading = false;
				IsShowBackground = true;
				IsEnabledToolsBar = true;
				CanBePlayBtnControl = false;
				VideoValueEnabled = false;
				CanBePlayAgainBtnControl = true;
				IsPlayAgainVisible = true;
				break;
			case 6:
				VideoWait = false;
				Playing = true;
				IsShowLoading = false;
				IsShowBackground = false;
				CanBePlayBtnControl = true;
				IsEnabledToolsBar = true;
				VideoValueEnabled = true;
				IsPlayAgainVisible = false;
				break;
			case 7:
				VideoWait = true;
				Playing = false;
				IsShowLoading = false;
				IsShowBackground = false;
				CanBePlayBtnControl = false;
				IsEnabledToolsBar = false;
				VideoValueEnabled = false;
				IsPlayAgainVisible = false;
				break;
			}
		});
	}

	private void Init()
	{
		// Hooks the state and business callbacks of player 0 before the control is added to the
		// window's player grid, at the grid's size.
		UseFP = true;
		m_fastPlayerCtrl = new CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer>();
		m_fastPlayerCtrl.GetPlayerFormCtl(0).PlayerStateChanged += PlayerStateChangedHandle;
		m_fastPlayerCtrl.GetPlayerFormCtl(0).BusinessCallback += BusinessCallBack;
		m_fastPlayerCtrl.Name = "fastPlayerCtrl";
		m_fastPlayerCtrl.Width = win.grPlayer.Width;
		m_fastPlayerCtrl.Height = win.grPlayer.Height;
		m_fastPlayerCtrl.Visibility = Visibility.Visible;
		m_fastPlayerCtrl.SwitchMode(1);
		win.grPlayer.Children.Add(m_fastPlayerCtrl);
		// The layout update runs before the child count is checked, and an empty grid is only
		// logged.
		win.grPlayer.UpdateLayout();
		if (win.grPlayer.Children.Count == 0)
		{
			LogHelper.WriteLog("m_fastPlayerCtrl控件没有正确添加显示", LogType.Info);
		}
	}

	private void PlayUrl(string playUrl)
	{
		if (m_fastPlayerCtrl == null)
		{
			LogHelper.WriteLog("m_fastPlayerCtrl对象为空");
			return;
		}
		if (IsShowWeakNet)
		{
			IsShowWeakNet = false;
		}
		try
		{
			// Key, Iv and Start are reset before every play.
			m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Key", "");
			m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Iv", "");
			m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Start", 0);
			// For deviceSource 20, playing needs an initialized media SDK and a free Ukey play
			// slot; without them the method returns before the position reset below. The tags send
			// the security level, DeviceCode as both device and channel id, the token, and a time
			// range from CreateDateTime to CreateDateTime plus m_totalSeconds.
			if (cameraItem.deviceSource == 20)
			{
				if (!MediaSdkHelper.GetInstance().MsgCheckMediaSdkInit(null))
				{
					return;
				}
				if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
				{
					MessageBox_Ext.Show($"当前Ukey最多支持{Media35114Mgr.m_UkeyMaxPlayCount}路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放", "Ukey提示");
					return;
				}
				m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/security_level", Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel });
				m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/device_id", DeviceCode });
				m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/channel_id", DeviceCode });
				m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/token", Media35114Mgr.m_UkeyToken });
				// DateTime.Parse uses the current culture. A value it cannot read throws, which is
				// caught below and logged, so the play does not start.
				DateTime videoStart = DateTime.Parse(CreateDateTime);
				DateTime videoEnd = videoStart.AddSeconds(m_totalSeconds);
				m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/video_start_time", videoStart.ToString("yyyy-MM-ddTHH:mm:ss") });
				m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[] { "fp/codec/video_end_time", videoEnd.ToString("yyyy-MM-ddTHH:mm:ss") });
			}
			m_fastPlayerCtrl.GetPlayer(0).Play(playUrl, PlayType.VodPlayer, true, 1);
		}
		catch (Exception ex)
		{
			LogHelper.WriteLog(ex.Message, LogType.Error);
		}
		// Runs even when Play threw, so the slider and labels are always reset after the try
		// block.
		m_currentSeconds = 0L;
		SetVideoUIInfo();
	}

	private void SetVideoUIInfo()
	{
		VideoValue = 0;
		IsPauseEnable = false;
		CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
		CloudEndTime = ConvertLongToTimeStr(m_totalSeconds);
	}

	private void Pause()
	{
		if (m_fastPlayerCtrl != null)
		{
			m_fastPlayerCtrl.GetPlayer(0).Pause();
		}
	}

	private void Dispose()
	{
		if (m_fastPlayerCtrl != null)
		{
			m_fastPlayerCtrl.Release();
		}
	}

	/// <summary>
	/// The player takes milliseconds, so 30 seconds becomes 30000. Clearing the drag flag lets
	/// position updates move the slider again.
	/// </summary>
	private void Seek(long totalseconds)
	{
		m_fastPlayerCtrl.GetPlayer(0).setVideoTime(totalseconds * 1000);
		m_IsDraggingVideoSilder = false;
	}

	/// <summary>
	/// Shows the loading layout and sends this instance with the request so
	/// CallBackGetMsgDataDetail can tell its own reply from replies meant for other windows.
	/// </summary>
	private void QueryVideo()
	{
		SetPlayUI(2);
		EventMgr.AddListener(S_GetSnapImgV4ForSwitchPage._ID, CallBackGetMsgDataDetail);
		Dictionary<string, string> url_Param_Dic = new Dictionary<string, string> { { "id", detailModel.msgId } };
		HttpMgr.SendPost(S_GetSnapImgV4ForSwitchPage._ID, S_GetSnapImgV4ForSwitchPage._URL, url_Param_Dic, this);
	}

	/// <summary>
	/// The address is only logged, in the form returned by RetEncrptMsg; the clip is fetched again
	/// through QueryVideo.
	/// </summary>
	private void SetVideoUIToReadyPlay(string playUrl)
	{
		LogHelper.WriteLog("区域入侵播放地址:" + LogHelper.RetEncrptMsg(playUrl));
		QueryVideo();
	}

	private void M_MediaPlayer_Playing(object sender, EventArgs e)
	{
		Console.WriteLine("区域入侵视频回调M_MediaPlayer_Playing");
		LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Playing", LogType.Info);
	}

	private void M_MediaPlayer_Opening(object sender, EventArgs e)
	{
		Console.WriteLine("区域入侵视频回调M_MediaPlayer_Opening");
		LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Opening", LogType.Info);
	}

	private void M_MediaPlayer_Stopped(object sender, EventArgs e)
	{
		Console.WriteLine("区域入侵视频回调M_MediaPlayer_Stopped");
		LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Stopped", LogType.Info);
	}

	private void M_MediaPlayer_Corked(object sender, EventArgs e)
	{
		Console.WriteLine("区域入侵视频回调M_MediaPlayer_Corked");
		LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Corked", LogType.Info);
	}

	private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
	{
		Console.WriteLine("区域入侵视频回调M_MediaPlayer_Uncorked");
		LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Uncorked", LogType.Info);
	}

	/// <summary>
	/// A media error switches to the stopped layout with play-again and then shows a failure
	/// message.
	/// </summary>
	private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
	{
		SetPlayUI(5);
		MessageBox_Ext.Show("视频播放失败，请稍后再试");
	}

	private void M_MediaPlayer_EndReached(object sender, EventArgs e)
	{
		SetPlayUI(5);
		Console.WriteLine("区域入侵视频播放结束：EndReached playFinished");
	}

	/// <summary>
	/// Each state is handled on the UI thread. PlayEnd fills the slider and the label and allows
	/// play again. UnInited returns to the idle layout. PlayError and MediaVideoError show the
	/// network check and error messages and then close the window.
	/// </summary>
	public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
	{
		Console.WriteLine($"PlayerStateChangedHandle--{playerStateType}");
		AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新播放器状态", delegate
		{
			switch (playerStateType)
			{
			case PlayerStateTypeEnum.PlayEnd:
				SetPlayUI(5);
				CloudStartTime = CloudEndTime;
				VideoValue = 100;
				_hadCompleted = true;
				LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "结束：PlayEnd", LogType.Temp);
				break;
			case PlayerStateTypeEnum.UnInited:
				SetPlayUI(1);
				VideoValue = 0;
				IsPauseEnable = true;
				CloudStartTime = "00:00";
				break;
			case PlayerStateTypeEnum.RequestError:
				LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：RequestError", LogType.Temp);
				break;
			case PlayerStateTypeEnum.PlayError:
			case PlayerStateTypeEnum.MediaVideoError:
				SetPlayUI(5);
				CheckNetWork();
				ShowPlayErrorTip();
				LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：PlayError", LogType.Temp);
				win.Close();
				break;
			case PlayerStateTypeEnum.StopError:
				LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：StopError", LogType.Temp);
				break;
			case PlayerStateTypeEnum.MediaParsed:
				LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：MediaParsed", LogType.Temp);
				break;
			case PlayerStateTypeEnum.Play:
				SetPlayUI(3);
				LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：Play", LogType.Temp);
				break;
			case PlayerStateTypeEnum.Playing:
			{
				SetPlayUI(3);
				long duration = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
				// Disposing here means a later play finds a disposed timer, which
				// CallBackGetMsgDataDetail replaces when enabling it throws.
				timer.Enabled = false;
				timer.Elapsed -= Timer_Elapsed;
				timer.Dispose();
				LogHelper.WriteLog($"{TitleStr}当前{DeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}时长为：{duration}", LogType.Temp);
				break;
			}
			case PlayerStateTypeEnum.VideoWaiting:
				// The weak-network notice is cleared again by the next PlayUrl or when progress
				// reaches the end.
				IsShowWeakNet = true;
				break;
			}
		});
	}

	/// <summary>
	/// Only "SecondPositionChanged" is handled, with the position in seconds as the argument text.
	/// The return value is always null.
	/// </summary>
	private object BusinessCallBack(object method, object args)
	{
		if ("SecondPositionChanged" == method.ToString())
		{
			PositionChangedCallBack(long.Parse(args.ToString()));
		}
		return null;
	}

	private void PositionChangedCallBack(long second)
	{
		if (m_IsDraggingVideoSilder)
		{
			return;
		}
		Console.WriteLine("区域入侵视频回调播放时间：" + second);
		m_currentSeconds = second;
		// Blank labels, as left by a drag that ended with no known length, stop the update.
		if (string.IsNullOrWhiteSpace(CloudStartTime) || string.IsNullOrWhiteSpace(CloudEndTime))
		{
			return;
		}
		double secondsPerPercent = (double)m_totalSeconds / 100.0;
		AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度", delegate
		{
			if (secondsPerPercent > 0.0)
			{
				double percent = (double)second / secondsPerPercent;
				// Progress is shown one percent ahead, capped at 100. With 200 total seconds and
				// second 50, secondsPerPercent is 2, percent is 25 and VideoValue becomes 26.
				VideoValue = ((Convert.ToInt32(percent) + 1 <= 100) ? (Convert.ToInt32(percent) + 1) : Convert.ToInt32(percent));
			}
			// While before the end, the label runs one second ahead. With 200 total seconds,
			// second 198 shows "03:19". At second 199, percent is 99.5, which Convert.ToInt32
			// rounds to 100, so VideoValue is 100 and the clip is marked complete with the stopped
			// layout.
			if (m_currentSeconds + 1 < m_totalSeconds)
			{
				CloudStartTime = ConvertLongToTimeStr(m_currentSeconds + 1);
			}
			else if (VideoValue >= 100)
			{
				CloudStartTime = ConvertLongToTimeStr(m_totalSeconds);
				_hadCompleted = true;
				SetPlayUI(5);
				if (IsShowWeakNet)
				{
					IsShowWeakNet = false;
				}
			}
			else
			{
				CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
			}
		});
	}

	private void CallBackGetMsgDataDetail(object pArg)
	{
		if (pArg == null)
		{
			return;
		}
		object[] replyArgs = pArg as object[];
		if (replyArgs == null || replyArgs.Count() != 2)
		{
			return;
		}
		S_GetSnapImgV4ForSwitchPage dataModel;
		// The reply replyArgs is [response, sender view model]. Several windows can listen at once, so
		// a reply sent for another instance is ignored and this listener stays registered.
		if ((dataModel = replyArgs[0] as S_GetSnapImgV4ForSwitchPage) == null || replyArgs[1] as VideoCapturePictureVM != this)
		{
			return;
		}
		// Removed only after a reply for this instance, so each QueryVideo gets one answer here.
		EventMgr.RemoveListener(S_GetSnapImgV4ForSwitchPage._ID, CallBackGetMsgDataDetail);
		AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载区域视频数据", async delegate
		{
			switch (dataModel.code)
			{
			case 0:
				if (dataModel.data != null)
				{
					currentUrl = dataModel.data.catchMediaUrl;
					// The address is saved before the check, so an empty address also replaces
					// currentUrl. The message asks the user to come back later and the waiting
					// layout is shown.
					if (string.IsNullOrWhiteSpace(dataModel.data.catchMediaUrl))
					{
						MessageBox_Ext.Show("云存视频暂未生成，请5分钟后再来查看");
						SetPlayUI(7);
					}
					else
					{
						PlayUrl(currentUrl);
						// Enabling a timer that was disposed on an earlier Playing state throws
						// ObjectDisposedException. The catch then builds a new 30-second one-shot
						// timer and starts it.
						try
						{
							timer.Enabled = true;
						}
						catch (Exception)
						{
							timer = new System.Timers.Timer(30000.0);
							timer.Elapsed += Timer_Elapsed;
							timer.AutoReset = false;
							timer.Enabled = true;
						}
					}
				}
				break;
			case 10161:
			case 10162:
				// Codes 10161 and 10162 put the server message into ErrorMsg for the waiting
				// layout instead of showing a dialog.
				ErrorMsg = dataModel.msg;
				SetPlayUI(7);
				break;
			default:
				NetDataCommon.ShowNetMsg(dataModel);
				break;
			}
		});
	}

        // members carried over from VideoCapturePictureVM.2.cs, a repeat of this class left out of the build
        public VideoCapturePictureVM(VideoCapturePictureWindow window, MsgMoveModel m_detailModel, string m_sortArrStr, int m_code, S_GetSnapImgV3 m_dataModel)
        {
            // Takes the older response, whose data is the snapshot address string. Unlike the
            // first constructor, it sets no tab visibility, page list, timer or the remaining
            // commands, and it does not check the response code.
            getPicture(m_dataModel.data);
            CreateDateTime = m_detailModel.createTime;
            MsgTypeName = m_detailModel.MsgTypeName;
            DeviceCode = m_detailModel.DeviceCode;
            DeviceName = m_detailModel.DeviceName;

            win = window;
            sortArrStr = m_sortArrStr;
            code = m_code;
            // The 3.0 answer carries only the snapshot address; it is kept in the 4.0 form.
            dataModel = new S_GetSnapImgV4 { code = m_dataModel.code, msg = m_dataModel.msg, data = new SnapImgV4Dto { catchPatImageUrl = m_dataModel.data } };
            detailModel = m_detailModel;

            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = TreeNodeType.camera;

            IsMsgBar = m_detailModel.IsMsgBar;
            Window_LoadedCommand = new CommandBase(Window_Load, null);
            Window_ClosingCommand = new CommandBase(Window_Closing, null);
            PlaybackCommand = new CommandBase(Playback, null);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom, null);
            PreviewCommand = new CommandBase(Preview, null);
            LookCommand = new CommandBase(Look, null);
            ZoomInCommand = new CommandBase(ZoomIn, null);
            ZoomOutCommand = new CommandBase(ZoomOut, null);
            DownloadCommand = new CommandBase(Download, null);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
        }
}
