/*
 * Receives push notifications from the native JpushDll library and turns them into a capped,
 * newest-first list of alert items for a popup message bar. JpushSubscribeMsg runs on
 * NotifyConnectJpushMsg: it sets up the library once, starts runLoop on its own thread, then
 * registers the user alias. The native loop calls MsgProcCallBackFunc, which parses the JSON and
 * raises NotifySetMsgWindowsShowMsg. CallBackGetMsgPushWindowsVisiable handles that event on the
 * UI dispatcher, inserting the item and possibly playing a warning sound. Window events resize,
 * hide or reopen the shared static popup, which must be assigned before the singleton is created.
 */
using NAudio.Wave;
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.Jpush;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.SettingPage;

namespace CyveNo.Views.MessageSend.VM
{
	public class MessageBoxBarVM : ViewModelBase
	{
		/// <summary>
		/// Shape of the JSON push payload parsed in MsgProcCallBackFunc. The top-level extras
		/// carries only alertType, which is checked for the log-upload command, while the alert
		/// details sit in m_content.n_extras.
		/// </summary>
		[Serializable]
		public struct jpushMsg
		{
			public int show_type;

			public string ad_id;

			public int n_only;

			public mContent m_content;

			public string message;

			public messageExtras extras;
		}

		/// <summary>
		/// Alert details that are copied field by field into a MsgMoveModel; alertType selects the
		/// icon and the emphasis.
		/// </summary>
		public struct extras
		{
			public int alertType;

			public string deviceName;

			public string alertTime;

			public string deviceCode;

			public string detailMsg;

			public string alertId;

			public string featureId;
		}

		public struct mContent
		{
			public int ad_t;

			public int n_flag;

			public string n_content;

			public extras n_extras;
		}

		public struct messageExtras
		{
			public int alertType;
		}

		/// <summary>
		/// Status record serialized and sent through TalleViaLogHelper during setup; connectStatus
		/// is 2 for each failed init attempt and 1 once init succeeds.
		/// </summary>
		public class JpushInitTalleVia
		{
			public string behaviorId;

			public string behaviorName;

			public string registrationId;

			public int connectStatus;
		}

		/// <summary>
		/// Status record sent for each alias attempt; aliasCode holds the value setAlias returned.
		/// </summary>
		public class JpushAliasTalleVia
		{
			public string behaviorId;

			public string behaviorName;

			public string alias;

			public int aliasCode;
		}

		/// <summary>
		/// Created once, under padlock, by GetInstance.
		/// </summary>
		private static MessageBoxBarVM instance = null;

		private static readonly object padlock = new object();

		/// <summary>
		/// These delegates are kept in fields so they stay reachable for the life of this instance,
		/// because native code holds only a function pointer to them.
		/// </summary>
		private JpushDll.MsgProcCallBackFunc JpushMsgCallBack;

		private JpushDll.TagAliasCallBackFunc JpushTagaliasCallBack;

		private bool isInit;

		/// <summary>
		/// True when the jpush folder was created; it decides which setAlias result ends the alias
		/// retry loop.
		/// </summary>
		private bool createData;

		/// <summary>
		/// Set inside PlayingVoice when the sound is found already playing, which stops it from
		/// being restarted.
		/// </summary>
		private bool isPlayingMp3 = false;

		private AudioFilePlayer audioFilePlayer;

		private IWavePlayer wavePlayer;

		/// <summary>
		/// Shared static popup read by GetInstance, so it must be assigned before the first
		/// GetInstance call; the handlers below use it without null checks.
		/// </summary>
		public static MessageBoxBar popup;

		private bool _msgBoxVisiable;

		/// <summary>
		/// Records that the popup was open when the main window was minimized, so updatePopup
		/// reopens it later; only HideBar_Excute clears it.
		/// </summary>
		private bool needShow;

		/// <summary>
		/// True when the list has reached the 999-item cap.
		/// </summary>
		private bool _BigerThan999;

		public bool BigerThan999
		{
			get
			{
				return _BigerThan999;
			}
			set
			{
				_BigerThan999 = value;
				OnPropertyChanged(() => BigerThan999);
			}
		}

		public bool MsgBoxVisiable
		{
			get
			{
				return _msgBoxVisiable;
			}
			set
			{
				_msgBoxVisiable = value;
				OnPropertyChanged(() => MsgBoxVisiable);
			}
		}

		private ObservableCollection<MsgMoveModel> _messageModelList = new ObservableCollection<MsgMoveModel>();

		public ObservableCollection<MsgMoveModel> MessageModelList
		{
			get
			{
				return _messageModelList;
			}
			set
			{
				_messageModelList = value;
				OnPropertyChanged(() => MessageModelList);
			}
		}

		public CommandBase HideBarCmd { get; set; }

		public CommandBase AllReadCmd { get; set; }

		public CommandBase SettingCmd { get; set; }

		/// <summary>
		/// Alias results from the native loop arrive here and are ignored; 0 is returned.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I4)]
		public int TagAliasCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] data, [MarshalAs(UnmanagedType.I4)] int size)
		{
			return 0;
		}

		/// <summary>
		/// Registers this instance for window, message and connection events and wires up the
		/// commands; obj, cast to MessageBoxBar, replaces the shared popup.
		/// </summary>
		public MessageBoxBarVM(object obj)
		{
			popup = obj as MessageBoxBar;
			JpushMsgCallBack = MsgProcCallBackFunc;
			JpushTagaliasCallBack = TagAliasCallBackFunc;
			EventMgr.AddListener(EventId.NotifySetMsgWindowsShowMsgBar, CallBackGetMsgPushWindowsBarVisiable);
			EventMgr.AddListener(EventId.NotifySetMsgWindowsShowMsg, CallBackGetMsgPushWindowsVisiable);
			EventMgr.AddListener(EventId.NotifyConnectJpushMsg, CallBackGetConnectJpushMsg);
			EventMgr.AddListener(EventId.WindowMaxOrNormal, HandleWindowMaxOrNormal);
			EventMgr.AddListener(EventId.WindowActive, HandleWindowMaxOrNormal);
			EventMgr.AddListener(EventId.WindowMove, HandleWindowMove);
			EventMgr.AddListener(EventId.NotifyMsgDeleteChange, DeleteExcute);
			EventMgr.AddListener(EventId.WindowDeactivated, HandleWindowDeactivated);
			EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
			AllReadCmd = new CommandBase(AllRead_Excute);
			SettingCmd = new CommandBase(Setting_Excute);
			HideBarCmd = new CommandBase(HideBar_Excute);
		}

		/// <summary>
		/// Locks on every call and builds the instance on first use with whatever popup is
		/// currently set.
		/// </summary>
		public static MessageBoxBarVM GetInstance()
		{
			lock (padlock)
			{
				if (instance == null)
				{
					instance = new MessageBoxBarVM(popup);
				}
				return instance;
			}
		}

		/// <summary>
		/// Empties the list, clears the overflow flag and reports a count of 0 to
		/// NotifyMsgCountChange listeners.
		/// </summary>
		public void AllRead_Excute(object obj)
		{
			MessageModelList.Clear();
			BigerThan999 = false;
			EventMgr.TriggerEvent(EventId.NotifyMsgCountChange, 0);
		}

		public void Setting_Excute(object obj)
		{
			NotifyMsgTypeWindow notifyMsgTypeWindow = new NotifyMsgTypeWindow();
			notifyMsgTypeWindow.ShowDialog();
		}

		/// <summary>
		/// Clearing needShow here keeps later resizes and moves from reopening the popup.
		/// </summary>
		public void HideBar_Excute(object obj)
		{
			popup.IsOpen = false;
			needShow = false;
		}

		/// <summary>
		/// Called by the native loop on the runLoop thread with a UTF-8 JSON payload. An alertType
		/// of -1 in the top-level extras asks for a log upload. Anything else becomes a
		/// MsgMoveModel built from m_content.n_extras and is raised as NotifySetMsgWindowsShowMsg,
		/// which this class handles itself. Any exception is logged, and 0 is still returned to the
		/// library.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I4)]
		public int MsgProcCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] msg, [MarshalAs(UnmanagedType.I4)] int size)
		{
			try
			{
				string text = Encoding.UTF8.GetString(msg);
				Console.WriteLine("消息通知内容：" + text);
				LogHelper.WriteLog("消息通知内容：" + text, LogType.INFO, "", "");
				jpushMsg jpushMsg = JsonHelper.JsonDeserializeByObj<jpushMsg>(text);
				if (jpushMsg.extras.alertType == -1)
				{
					EventMgr.TriggerEvent(EventId.NotifyUploadLog);
				}
				else
				{
					MsgMoveModel msgMoveModel = new MsgMoveModel();
					msgMoveModel.msgType = jpushMsg.m_content.n_extras.alertType;
					msgMoveModel.DateTime = jpushMsg.m_content.n_extras.alertTime;
					msgMoveModel.createTime = jpushMsg.m_content.n_extras.alertTime;
					msgMoveModel.MsgTypeName = jpushMsg.m_content.n_extras.detailMsg;
					msgMoveModel.DeviceCode = jpushMsg.m_content.n_extras.deviceCode;
					msgMoveModel.DeviceName = jpushMsg.m_content.n_extras.deviceName;
					msgMoveModel.msgId = jpushMsg.m_content.n_extras.alertId;
					msgMoveModel.featureId = jpushMsg.m_content.n_extras.featureId;
					msgMoveModel.IsEmphasize = false;
					// Picks the icon resource by alert type; types 3, 5, 14, 17, 20, 21 and 23 are
					// also emphasized. Types with no case, such as 8, 9 or anything above 28,
					// leave BgImageUrl unset.
					switch (msgMoveModel.msgType)
					{
					case 1:
						msgMoveModel.BgImageUrl = Application.Current.Resources["OfflineIcon"] as ImageSource;
						break;
					case 2:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ScreenChangeIcon"] as ImageSource;
						break;
					case 3:
						msgMoveModel.BgImageUrl = Application.Current.Resources["PictureAbnormalIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 4:
						msgMoveModel.BgImageUrl = Application.Current.Resources["EpitomeOfTimeIcon"] as ImageSource;
						break;
					case 5:
						msgMoveModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskAiIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 6:
						msgMoveModel.BgImageUrl = Application.Current.Resources["CarAiIcon"] as ImageSource;
						break;
					case 7:
						msgMoveModel.BgImageUrl = Application.Current.Resources["FaceIcon"] as ImageSource;
						break;
					case 10:
						msgMoveModel.BgImageUrl = Application.Current.Resources["OnLineIcon"] as ImageSource;
						break;
					case 11:
						msgMoveModel.BgImageUrl = Application.Current.Resources["SomeoneMovesIcon"] as ImageSource;
						break;
					case 12:
						msgMoveModel.BgImageUrl = Application.Current.Resources["PassengerFlowStatisticsIcon"] as ImageSource;
						break;
					case 13:
						msgMoveModel.BgImageUrl = Application.Current.Resources["KitchenIcon"] as ImageSource;
						break;
					case 14:
						msgMoveModel.BgImageUrl = Application.Current.Resources["SmokeIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 15:
						msgMoveModel.BgImageUrl = Application.Current.Resources["MaskIcon"] as ImageSource;
						break;
					case 16:
						msgMoveModel.BgImageUrl = Application.Current.Resources["PhoneIcon"] as ImageSource;
						break;
					case 17:
						msgMoveModel.BgImageUrl = Application.Current.Resources["FireIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 18:
						msgMoveModel.BgImageUrl = Application.Current.Resources["FacePinganIcon"] as ImageSource;
						break;
					case 19:
						msgMoveModel.BgImageUrl = Application.Current.Resources["CarPinganIcon"] as ImageSource;
						break;
					case 20:
						msgMoveModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskPinganIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 21:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ElephantIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 22:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ElectricVehicleIcon"] as ImageSource;
						break;
					case 23:
						msgMoveModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskWaterIcon"] as ImageSource;
						msgMoveModel.IsEmphasize = true;
						break;
					case 24:
						msgMoveModel.BgImageUrl = Application.Current.Resources["DetentionAlarmIcon"] as ImageSource;
						break;
					case 25:
						msgMoveModel.BgImageUrl = Application.Current.Resources["CrowdGatheringIcon"] as ImageSource;
						break;
					case 26:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ProtectiveClothingIcon"] as ImageSource;
						break;
					case 27:
						msgMoveModel.BgImageUrl = Application.Current.Resources["ParabolaIcon"] as ImageSource;
						break;
					case 28:
						msgMoveModel.BgImageUrl = Application.Current.Resources["SafeCapIcon"] as ImageSource;
						break;
					}
					EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsg, msgMoveModel);
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("消息通知错误：" + ex.Message, LogType.ERROR, "", "");
			}
			return 0;
		}

		private void CallBackGetConnectJpushMsg(object obj)
		{
			JpushSubscribeMsg();
		}

		/// <summary>
		/// Losing focus hides the popup, but needShow keeps its value.
		/// </summary>
		private void HandleWindowDeactivated(object obj)
		{
			AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变消息菜单栏页面", delegate
			{
				popup.IsOpen = false;
			});
		}

		/// <summary>
		/// Also handles WindowActive, so both events must pass a boxed WindowState. Maximized and
		/// Normal resize the popup to the main window height minus 50 (800 gives 750) and refresh
		/// it. Minimized closes the popup and, if it was open, sets needShow so a later restore
		/// brings it back.
		/// </summary>
		private void HandleWindowMaxOrNormal(object obj)
		{
			WindowState windowState = (WindowState)obj;
			if (windowState == WindowState.Maximized)
			{
				AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变消息菜单栏页面", delegate
				{
					popup.Height = Application.Current.MainWindow.Height - 50.0;
					updatePopup();
				});
			}
			else if (windowState == WindowState.Normal)
			{
				AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变消息菜单栏页面", delegate
				{
					popup.Height = Application.Current.MainWindow.Height - 50.0;
					updatePopup();
				});
			}
			else if (windowState == WindowState.Minimized)
			{
				AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变消息菜单栏页面", delegate
				{
					if (popup.IsOpen)
					{
						needShow = true;
					}
					popup.IsOpen = false;
				});
			}
		}

		/// <summary>
		/// A true payload closes the popup directly on the caller's thread, without dispatching;
		/// false restores the height and refreshes the popup.
		/// </summary>
		private void HandleToMulitLivingFullScreen(object obj)
		{
			if (Convert.ToBoolean(obj))
			{
				popup.IsOpen = false;
			}
			else
			{
				AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("主窗口大小改变时触发改变消息菜单栏页面", delegate
				{
					popup.Height = Application.Current.MainWindow.Height - 50.0;
					updatePopup();
				});
			}
		}

		/// <summary>
		/// When the popup is open or flagged by needShow, closing and reopening it shows it again.
		/// Popup's non-public UpdatePosition is then called through reflection to place it against
		/// the window's new size or position; this relies on that internal method existing.
		/// </summary>
		private void updatePopup()
		{
			if (needShow || popup.IsOpen)
			{
				popup.IsOpen = false;
				popup.IsOpen = true;
			}
			typeof(System.Windows.Controls.Primitives.Popup).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, null);
		}

		/// <summary>
		/// obj is an object array whose second element is the window height as a boxed double; for
		/// example, 700 gives a popup height of 650.
		/// </summary>
		private void HandleWindowMove(object obj)
		{
			double height = (double)(obj as object[])[1];
			popup.Height = height - 50.0;
			updatePopup();
		}

		private void HandleWindowSizeChange(object obj)
		{
			_ = (double)obj;
		}

		/// <summary>
		/// Performs the native setup while isInit is false, then on every call schedules alias
		/// registration through AsyncExecuteHelper with a delay argument of 1000. init and
		/// getRegistrationID are retried at once until they return 0, with each failure reported,
		/// so this call blocks until the library starts.
		/// </summary>
		private void JpushSubscribeMsg()
		{
			LogHelper.WriteLog("订阅 消息推送isInit:" + isInit, LogType.RUNNING, "", "");
			if (!isInit)
			{
				LogHelper.WriteLog("初始化jpush", LogType.RUNNING, "", "");
				try
				{
					// createData records whether the jpush folder under the base directory could
					// be made; it changes the exit test of the alias loop below.
					System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/jpush");
					createData = true;
				}
				catch (System.IO.IOException ex)
				{
					createData = false;
					LogHelper.WriteLog("消息通知创建文件夹错误：" + ex, LogType.INFO, "", "");
				}
				isInit = true;
				// Picks the connect address by whether the BASEURL app setting contains "beta", so
				// that setting must be present.
				if (ConfigurationManager.AppSettings["BASEURL"].Contains("beta"))
				{
					JpushDll.addConnectAddress(Encoding.ASCII.GetBytes("203.0.113.10"), 3000);
				}
				else
				{
					JpushDll.addConnectAddress(Encoding.ASCII.GetBytes("connect-push.example"), 3000);
				}
				string jpushDecryptAppsecret = NetConfig.jpushDecryptAppsecret;
				byte[] value = Encoding.ASCII.GetBytes(jpushDecryptAppsecret);
				byte[] value2 = Encoding.ASCII.GetBytes("YOUR_APP_PACKAGE_ID");
				// init receives the app secret, the package identifier and this folder path, each
				// encoded as ASCII bytes.
				string text = System.Windows.Forms.Application.StartupPath + "\\jpush\\";
				Console.WriteLine(text);
				byte[] value3 = Encoding.ASCII.GetBytes(text);
				JpushInitTalleVia jpush = new JpushInitTalleVia();
				jpush.behaviorId = "10001";
				jpush.behaviorName = "极光初始化";
				int value4 = JpushDll.init(value, value2, value3);
				while (value4 != 0)
				{
					jpush.connectStatus = 2;
					jpush.registrationId = "";
					isInit = false;
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush));
					value4 = JpushDll.init(value, value2, value3);
				}
				jpush.connectStatus = 1;
				// The ID is read into a fixed 32-byte zeroed buffer and decoded as ASCII, so an ID
				// shorter than 32 bytes keeps trailing NUL characters in the string.
				byte[] array = new byte[32];
				value4 = JpushDll.getRegistrationID(array);
				string text2 = Encoding.ASCII.GetString(array);
				while (value4 != 0)
				{
					jpush.registrationId = "";
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush));
					value4 = JpushDll.getRegistrationID(array);
					text2 = Encoding.ASCII.GetString(array);
				}
				jpush.registrationId = text2;
				TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush));
				LogHelper.WriteLog("regid:" + text2, LogType.RUNNING, "", "");
				// Starts the native event loop on a dedicated thread; from this point callbacks
				// arrive off the UI thread.
				new Thread(runLoop).Start();
			}
			// First clears the alias by setting an empty one, retrying every second until 0. Then
			// it sets vcp_alert_ plus the user id, retrying every second. That loop ends on 0 when
			// createData is true, and only on -899 when it is false. Each attempt is reported
			// through TalleViaLogHelper.
			AsyncExecuteHelper.AsyncExecuteWaitForSeconds("消息通知内容订阅", delegate
			{
				JpushAliasTalleVia jpush2 = new JpushAliasTalleVia();
				jpush2.behaviorId = "10003";
				jpush2.behaviorName = "删除极光别名";
				jpush2.alias = "";
				int num = JpushDll.setAlias(Encoding.ASCII.GetBytes(""));
				jpush2.aliasCode = num;
				LogHelper.WriteLog("消息通知内容解订阅的状态：" + num, LogType.RUNNING, "", "");
				TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush2));
				while (num != 0)
				{
					Thread.Sleep(1000);
					num = JpushDll.setAlias(Encoding.ASCII.GetBytes(""));
					jpush2.aliasCode = num;
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush2));
				}
				LogHelper.WriteLog("消息通知内容解订阅成功", LogType.RUNNING, "", "");
				JpushAliasTalleVia jpush3 = new JpushAliasTalleVia();
				jpush3.behaviorId = "10002";
				jpush3.behaviorName = "设置极光别名";
				int num2 = JpushDll.setAlias(Encoding.ASCII.GetBytes("vcp_alert_" + LoginUserModel.userId));
				LogHelper.WriteLog("消息通知内容订阅的状态：" + num2, LogType.RUNNING, "", "");
				jpush3.alias = "vcp_alert_" + LoginUserModel.userId;
				jpush3.aliasCode = num2;
				TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush3));
				while (createData ? (num2 != 0) : (num2 != -899))
				{
					Thread.Sleep(1000);
					num2 = JpushDll.setAlias(Encoding.ASCII.GetBytes("vcp_alert_" + LoginUserModel.userId));
					jpush3.alias = "vcp_alert_" + LoginUserModel.userId;
					jpush3.aliasCode = num2;
					TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpush3));
				}
				LogHelper.WriteLog("消息通知内容订阅的状态：" + num2, LogType.RUNNING, "", "");
				if (num2 == 0)
				{
					LogHelper.WriteLog("消息通知内容订阅成功", LogType.RUNNING, "", "");
				}
			}, 1000);
			LogHelper.WriteLog("消息通知内容订阅的id：vcp_alert_" + LoginUserModel.userId, LogType.INFO, "", "");
		}

		/// <summary>
		/// Both callbacks are registered before entering the blocking native loop, so no message
		/// arrives without a handler; this thread stays inside JpushDll.runLoop.
		/// </summary>
		public void runLoop()
		{
			JpushDll.setTagAliasCallback(JpushTagaliasCallBack);
			JpushDll.setMsgCallback(JpushMsgCallBack);
			JpushDll.runLoop();
		}

		/// <summary>
		/// Shows the message bar by setting MsgBoxVisiable on the dispatcher at background
		/// priority; the payload is ignored.
		/// </summary>
		private void CallBackGetMsgPushWindowsBarVisiable(object obj)
		{
			AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", delegate
			{
				MsgBoxVisiable = true;
			}, DispatcherPriority.Background);
		}

		/// <summary>
		/// Plays the warning sound when the push and sound settings are on, then inserts the item
		/// at the top. The list is capped at 999. With 999 items, the last one is removed and the
		/// new one inserted, so the count stays 999 and BigerThan999 is true. With 500 items, the
		/// flag is false and the count becomes 501.
		/// </summary>
		private void CallBackGetMsgPushWindowsVisiable(object obj)
		{
			AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", delegate
			{
				if (SaveSettingData.IsMsgPush && SaveSettingData.IsHasSound)
				{
					PlayingVoice();
				}
				MsgMoveModel item = obj as MsgMoveModel;
				if (MessageModelList.Count >= 999)
				{
					BigerThan999 = true;
					MessageModelList.Remove(MessageModelList.Last());
				}
				else
				{
					BigerThan999 = false;
				}
				MessageModelList.Insert(0, item);
			}, DispatcherPriority.Background);
		}

		/// <summary>
		/// Asks the message center to show the item and reports the current list count.
		/// </summary>
		public void ShowMsgExcute(object obj)
		{
			AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("显示消息", delegate
			{
				MsgMoveModel obj2 = obj as MsgMoveModel;
				EventMgr.TriggerEvent(EventId.NotifySwitchMessageCenterMsg, obj2);
				EventMgr.TriggerEvent(EventId.NotifyMsgCountChange, MessageModelList.Count);
			}, DispatcherPriority.Background);
		}

		/// <summary>
		/// Removes the item whose msgId matches. SingleOrDefault throws if two items share that id,
		/// and an id that isn't found makes Remove do nothing. BigerThan999 is then recomputed;
		/// after removing from a capped list of 999, it becomes false.
		/// </summary>
		public void DeleteExcute(object obj)
		{
			AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("删除消息", delegate
			{
				MsgMoveModel model = obj as MsgMoveModel;
				MsgMoveModel item = MessageModelList.SingleOrDefault((MsgMoveModel t) => t.msgId == model.msgId);
				MessageModelList.Remove(item);
				if (MessageModelList.Count >= 999)
				{
					BigerThan999 = true;
				}
				else
				{
					BigerThan999 = false;
				}
			}, DispatcherPriority.Background);
		}

		/// <summary>
		/// Work runs on a separate task, so the dispatcher callback returns at once. The player is
		/// created lazily, and its lock makes overlapping calls queue. If the sound is already
		/// playing, the task waits in 100 ms steps and does not restart it; otherwise it reopens
		/// warning.mp3 from the Music folder.
		/// </summary>
		public void PlayingVoice()
		{
			try
			{
				Task.Factory.StartNew(delegate
				{
					isPlayingMp3 = false;
					if (audioFilePlayer == null)
					{
						audioFilePlayer = new AudioFilePlayer();
					}
					lock (audioFilePlayer)
					{
						if (wavePlayer == null)
						{
							Console.WriteLine("wavePlayer == null进行第一次播放！");
							wavePlayer = audioFilePlayer.openAudioFile(System.Windows.Forms.Application.StartupPath + "\\Music\\warning.mp3");
						}
						Console.WriteLine($"此时的告警音频播放状态为：{wavePlayer.PlaybackState}");
						while (wavePlayer.PlaybackState == PlaybackState.Playing)
						{
							isPlayingMp3 = true;
							Thread.Sleep(100);
							Console.WriteLine("告警声音正在播放中，不反复播放！");
						}
						if (!isPlayingMp3)
						{
							Console.WriteLine("再次触发告警声音！");
							wavePlayer = audioFilePlayer.openAudioFile(System.Windows.Forms.Application.StartupPath + "\\Music\\warning.mp3");
							Thread.Sleep(20);
						}
					}
				});
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("播放告警声音发生异常！" + ex.ToString(), LogType.ERROR, "", "");
			}
		}
	}
}
