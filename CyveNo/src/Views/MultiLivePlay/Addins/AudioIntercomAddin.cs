/*
 * Runs two-way voice talk for one live-play block: it picks a device SDK path from the firmware
 * version and device source, opens a talk session, feeds microphone audio to the device and closes
 * the session again. Open settles on a VoiceTalkType, awaits the matching OpenTalking method and,
 * on success, starts a one-second timer that reports elapsed talk time through IntercomProgress.
 * Close cancels the background worker, waits a second and calls the matching CloseTalking method,
 * which stops the timer through ResetIntercomTimer. Most open paths post an HTTP request through
 * HttpMgr and get the reply in an EventMgr listener, which stores a cached handle, signals a wait
 * handle or sets a finish flag that the open method waits on. Audio is read by a BackgroundWorker
 * loop from a LumiSoft AudioIn or from the shared SDKDeviceOpenTalkMrg input, or pushed by an
 * AudioIO capture callback. Several fields and callbacks are static, so every instance shares
 * them.
 */
#region

using CyveNo.Sdk;
using TalraLio.Shared;
using IModelDataHandle.NetData.CloudEyes;
using LumiSoft.Net.Media;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using CyveNo.Device;
using CyveNo.ViewModels;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Net;
using CyveNo.SaveData;
using DrareTra;
using IModelDataHandle;
using NAudio.Wave;
using TELNERIO.VLCPlayerForm;
#endregion

namespace CyveNo.Views.MultiLivePlay.Addins
{
	/// <summary>
	/// Each instance is tied to the block passed to the base constructor, and PBlock.PlayInfo
	/// supplies the uid, firmware version and source that every path reads.
	/// </summary>
	public class AudioIntercomAddin : AddinAbstract
	{
		/// <summary>
		/// Set by the open paths and by SDK callbacks, which may run on other threads; cleared by
		/// Close, by ResetIntercomTimer and by failure callbacks.
		/// </summary>
		public bool IsOpened { get; private set; }

		/// <summary>
		/// Chooses the open and close pair: StreamMedia, Calnevio and Valdelio each have their own
		/// pair, and WebSocket or any other value falls to the GBSB methods; Default means
		/// GetDefaultType decides.
		/// </summary>
		public enum VoiceTalkType
		{
			Default = 0,

			StreamMedia,

			WebSocket,

			Calnevio,

			Valdelio
		}

		/// <summary>
		/// Ticks every 1000 ms; it is started only after a successful open and stopped in
		/// ResetIntercomTimer.
		/// </summary>
		private System.Timers.Timer m_intercomTimer;

		/// <summary>
		/// Counts whole seconds of talk; set to zero by Open and by ResetIntercomTimer.
		/// </summary>
		private double m_intercomSeconds;

		/// <summary>
		/// Raised with the elapsed time on each timer tick and with zero on reset, from the timer's
		/// thread rather than the caller's.
		/// </summary>
		public event Action<TimeSpan> IntercomProgress;

		/// <summary>
		/// Microphone input at 8000 Hz, 16 bits, mono, created by OpenTalking_Calnevio and read by
		/// the worker loop; the Calnevio and GBSB close methods close it and set it to null.
		/// </summary>
		private LumiSoft.Net.Media.AudioIn _audioIn;

		/// <summary>
		/// Kept from Open so that Close dispatches to the close method of the same path.
		/// </summary>
		private AudioIntercomAddin.VoiceTalkType _CurrentType;

		/// <summary>
		/// Only one of the two handles is used, chosen by Environment.Is64BitProcess; zero means no
		/// camera is open and a value above zero counts as a valid handle.
		/// </summary>
		private int m_DeviceHandle_Calnevio = 0;
		private long m_DeviceHandle_Calnevio64 = 0;

		//Valdelio
		private IntPtr m_StartTalkPtr_Valdelio = IntPtr.Zero;

		/// <summary>
		/// Static result of the add-device callback: it stays -1 until the callback reports code 0,
		/// and OpenTalking_Valdelio resets it before each attempt.
		/// </summary>
		private static int m_CallBackAddDevice_Valdelio = -1;

		/// <summary>
		/// Static flag set whenever the add-device callback fires, so OpenTalking_Valdelio can stop
		/// waiting even when no device pointer comes back.
		/// </summary>
		private static bool m_OccurCallBack = false;

		/// <summary>
		/// Held in a static field so the delegate given to native code stays referenced for as long
		/// as the SDK may call it.
		/// </summary>
		public static SetAddDeviceByCTEIEventCallback SetAddDeviceByCTEICallbackHandle = SetAddDeviceByCTEICallback;

		//流媒体
		private BackgroundWorker _bwTalk = new BackgroundWorker();

		/// <summary>
		/// -1 until Open reads it from PlayInfo; the worker loop dispatches on it (2 Valdelio, 3
		/// stream media, anything else Calnevio), and the Valdelio and stream-media close methods
		/// act only for 2 and 3.
		/// </summary>
		private int m_FwVersion = -1;

		/// <summary>
		/// Native voice object from UMPCreateVoice; IntPtr.Zero means none, and CloseTalking_PCSDK
		/// releases it and resets it to zero.
		/// </summary>
		private IntPtr m_StartTalkPtr_PCSDK = IntPtr.Zero;

		/// <summary>
		/// Static gate in the capture callback: while one buffer is being sent, a callback that
		/// arrives meanwhile is dropped rather than queued.
		/// </summary>
		private static bool bIsReady = true;

		/// <summary>
		/// Static, so the last capture state is shared by all instances and replaced on each
		/// BeginGetAudioData_PCSDK call.
		/// </summary>
		private static AudioIO.CaptureState lastState;

		/// <summary>
		/// Static capture object, rebuilt and overwritten on each BeginGetAudioData_PCSDK call.
		/// </summary>
		private static AudioIO.IAudioCapture capture;

		/// <summary>
		/// Device uid copied at open time for log messages and for the native voice object.
		/// </summary>
		private string m_deviceUid;

		/// <summary>
		/// Static delegate passed to UMPCreateVoice; keeping it in a field keeps it referenced
		/// while the native side holds it.
		/// </summary>
		public static UmpVoiceTalkSdk.EVENT_CALLBACK voiceStatusCallbackHandle = voiceTalkStatusCallback;

		private const int _Timeout = 10000;

		/// <summary>
		/// Unix-millisecond stamp of the current media-info request; a reply with another stamp is
		/// ignored, and close sets it to zero so late replies no longer match.
		/// </summary>
		private long _Ticket;

		/// <summary>
		/// Auto-reset, so each Set releases one WaitOne in OpenTalking_PCSDK; the status callback
		/// sets it, and so does a failed media-info reply.
		/// </summary>
		private AutoResetEvent _TelecomResultWaiter = new AutoResetEvent(false);

		/// <summary>
		/// Joins the request id, block id and device uid, so two blocks or two devices never read
		/// each other's cached handle.
		/// </summary>
		private string _cacheUrlKey
		{
			get
			{
				return S_GetVideoSecurityCode._ID + PBlock.Id.ToString() + PBlock.PlayInfo.uid;
			}
		}

		/// <summary>
		/// True when at least one audio input device exists; Open refuses to start without one.
		/// </summary>
		public bool IsTalkEnable
		{
			get
			{
				return LumiSoft.Net.Media.AudioIn.Devices.Length != 0;
			}
		}

		/// <summary>
		/// The worker reports progress and can be cancelled, and Close relies on that; it only
		/// starts when an open path calls RunWorkerAsync.
		/// </summary>
		public AudioIntercomAddin(VlcPlayerBlockItemVM block) : base(block)
		{
			this._bwTalk.WorkerReportsProgress = true;
			this._bwTalk.WorkerSupportsCancellation = true;
			this._bwTalk.DoWork += this.bwTalk_DoWork;
			this.m_intercomTimer = new System.Timers.Timer();
			this.m_intercomTimer.Interval = 1000;
			this.m_intercomTimer.Elapsed += this._intercomTimer_Elapsed;
		}

		/// <summary>
		/// Device sources "6", "7", "8", "20" and "11" always get WebSocket with a notice; on a
		/// public network the firmware version picks the path, so fwVersion 3 gives StreamMedia and
		/// 5 gives WebSocket; otherwise WebSocket. It must run after m_FwVersion is set, and an
		/// exception still returns WebSocket because that is the initial value.
		/// </summary>
		private VoiceTalkType GetDefaultType()
		{
			VoiceTalkType type = VoiceTalkType.WebSocket;
			try
			{
				if (PBlock.PlayInfo.deviceSource == "6" || PBlock.PlayInfo.deviceSource == "7" || PBlock.PlayInfo.deviceSource == "8" || PBlock.PlayInfo.deviceSource == "20" || PBlock.PlayInfo.deviceSource == "11")
				{
					CyveNo.ViewModels.MessageBox_Ext.Show("如果设备不支持，设备不会有反应提示");
					type = VoiceTalkType.WebSocket;
				}
				else if (CyveNo.SaveData.SaveSettingData.IsPublicNetType)
				{
					switch (this.m_FwVersion)
					{
					case 1:
						type = VoiceTalkType.Calnevio;
						break;
					case 2:
						type = VoiceTalkType.Valdelio;
						break;
					case 3:
						type = VoiceTalkType.StreamMedia;
						break;
					default:
						type = VoiceTalkType.WebSocket;
						break;
					}
				}
				else
				{
					type = VoiceTalkType.WebSocket;
				}
			}
			catch (Exception)
			{
			}
			return type;
		}

		/// <summary>
		/// Open requires a microphone, resets the counter and reads the firmware version before
		/// choosing a type, because GetDefaultType and the worker loop both depend on that version.
		/// </summary>
		public async Task<bool> Open(VoiceTalkType type = VoiceTalkType.Default)
		{
			if (!this.IsTalkEnable)
			{
				CyveNo.ViewModels.MessageBox_Ext.Show("未检测到麦克风");
				return false;
			}
			this.m_intercomSeconds = 0.0;
			this.m_FwVersion = PBlock.PlayInfo.fwVersion;
			if (type == VoiceTalkType.Default)
			{
				this._CurrentType = this.GetDefaultType();
			}
			else
			{
				this._CurrentType = type;
			}
			if (VoiceTalkType.StreamMedia == this._CurrentType)
			{
				this.IsOpened = await this.OpenTalking_PCSDK();
				if (!this.IsOpened)
				{
					LogHelper.WriteLog("设备" + this.m_deviceUid + "尝试用流媒体方式打开对讲失败,使用WebSocket回落", LogType.Error, "", "");
					// The fallback is a full second call, so its result and its
					// AudioIntercomAddinTalkOpen event replace those of this call; for example, a
					// failed StreamMedia open returns whatever OpenTalkingGBSB_PCSDK returns.
					return await this.Open(VoiceTalkType.WebSocket);
				}
			}
			else if (VoiceTalkType.Calnevio == this._CurrentType)
			{
				this.IsOpened = await this.OpenTalking_Calnevio();
			}
			else if (VoiceTalkType.Valdelio == this._CurrentType)
			{
				this.IsOpened = await this.OpenTalking_Valdelio();
			}
			else
			{
				this.IsOpened = await this.OpenTalkingGBSB_PCSDK();
			}
			// The failure message is skipped for firmware 2 because the Valdelio path shows its
			// own messages for each failure.
			if (this.IsOpened)
			{
				this.m_intercomTimer.Start();
			}
			else if (this.m_FwVersion != 2)
			{
				CyveNo.ViewModels.MessageBox_Ext.Show("开启语音对讲失败，请稍后再试！");
			}
			// The event carries the block id and the outcome and is raised for success and failure
			// alike.
			object[] args = new object[] { PBlock.Id, this.IsOpened };
			EventMgr.TriggerEvent(EventId.AudioIntercomAddinTalkOpen, args, false);
			return this.IsOpened;
		}

		/// <summary>
		/// IsOpened is cleared first, then the worker is cancelled; the one-second delay gives the
		/// worker loop, which checks CancellationPending on each pass and sleeps at most 100 ms,
		/// time to stop before the close method releases handles and input. Any exception is logged
		/// and reported as false.
		/// </summary>
		public async Task<bool> Close()
		{
			bool result;
			try
			{
				this.IsOpened = false;
				if (this._bwTalk.IsBusy)
				{
					this._bwTalk.CancelAsync();
				}
				// Refreshed because the Valdelio and stream-media close methods act only for their
				// own firmware version.
				this.m_FwVersion = PBlock.PlayInfo.fwVersion;
				await Task.Delay(1000);
				bool closed = false;
				if (VoiceTalkType.StreamMedia == this._CurrentType)
				{
					closed = this.CloseTalking_PCSDK();
				}
				else if (VoiceTalkType.Calnevio == this._CurrentType)
				{
					closed = this.CloseTalking_Calnevio();
				}
				else if (VoiceTalkType.Valdelio == this._CurrentType)
				{
					closed = this.CloseTalking_Valdelio();
				}
				else
				{
					closed = this.CloseTalkingGBSB_PCSDK();
				}
				result = closed;
			}
			catch (Exception e)
			{
				LogHelper.WriteLog("audiointercomaddin close:" + e.ToString(), LogType.Error, "", "");
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Loops until cancelled and sends fixed-size PCM frames to whichever SDK the firmware
		/// version selects; when too little audio is buffered it sleeps 100 ms rather than sending
		/// a short frame.
		/// </summary>
		private void bwTalk_DoWork(object sender, DoWorkEventArgs e)
		{
			while (!this._bwTalk.CancellationPending)
			{
				// 1024 bytes is 512 samples, or 64 ms of audio at 8000 Hz 16-bit mono; the
				// firmware 3 branch sets it to 640 instead.
				int len = 1024;
				switch (this.m_FwVersion)
				{
				case 2:
					// The input and the _bytes buffer belong to the static SDKDeviceOpenTalkMrg,
					// so the lock keeps this read from overlapping other code that locks the same
					// object.
					lock(SDKDeviceOpenTalkMrg._audioInSDK)
					{
						if (SDKDeviceOpenTalkMrg._audioInSDK.Available >= len)
						{
							SDKDeviceOpenTalkMrg._bytes = new byte[len];
							SDKDeviceOpenTalkMrg._audioInSDK.Read(SDKDeviceOpenTalkMrg._bytes, 0, len);
							IntPtr voiceData = Marshal.AllocHGlobal(SDKDeviceOpenTalkMrg._bytes.Length);
							Marshal.Copy(SDKDeviceOpenTalkMrg._bytes, 0, voiceData, SDKDeviceOpenTalkMrg._bytes.Length);
							ValdelioSdk.api_write_audio_frame(0, SDKDeviceOpenTalkMrg._bytes, (uint)len, 0u);
							Marshal.FreeHGlobal(voiceData);
						}
						else
						{
							Thread.Sleep(100);
						}
					}
					// continue goes straight to the next pass, so the Calnevio branch below only
					// runs for firmware versions other than 2 and 3.
					continue;
				case 3:
					try
					{
						if (this._audioIn != null)
						{
							len = 640;
							if (this._audioIn.Available >= len)
							{
								byte[] audiodata = new byte[len];
								this._audioIn.Read(audiodata, 0, len);
								IntPtr voiceData = Marshal.AllocHGlobal(audiodata.Length);
								Marshal.Copy(audiodata, 0, voiceData, audiodata.Length);
								KjPCSdk.sendVoiceData(this.m_StartTalkPtr_PCSDK, audiodata, len);
								Marshal.FreeHGlobal(voiceData);
							}
						}
						else
						{
							Thread.Sleep(100);
						}
					}
					catch (Exception ex)
					{
						LogHelper.WriteLog("4.0设备" + this.m_deviceUid + "发生语音数据异常：" + ex.ToString(), LogType.Error, "", "");
					}
					continue;
				}
				// Calnevio path: each pass first polls the device event state, and audio is only
				// read and sent once IsTalk has become true.
				if (this._audioIn != null)
				{
					if (this._audioIn.Available >= len)
					{
						int event_state = 0;
						if (System.Environment.Is64BitProcess)
						{
							event_state = RayNetSdk64.COM_AVD_DEV_EventNotify(this.m_DeviceHandle_Calnevio64);
						}
						else
						{
							event_state = RayNetSdk.COM_AVD_DEV_EventNotify(this.m_DeviceHandle_Calnevio);
						}
						// State 5 asks the device to start voice, and state 12 sets IsTalk; until
						// then no input is read, so captured audio stays buffered.
						if (event_state == 5)
						{
							if (System.Environment.Is64BitProcess)
							{
								RayNetSdk64.COM_AVD_DEV_StartVoice(this.m_DeviceHandle_Calnevio64);
							}
							else
							{
								RayNetSdk.COM_AVD_DEV_StartVoice(this.m_DeviceHandle_Calnevio);
							}
						}
						if (event_state == 12)
						{
							this.IsTalk = true;
						}
						if (this.IsTalk)
						{
							byte[] audiodata = new byte[len];
							this._audioIn.Read(audiodata, 0, len);
							IntPtr voiceData = Marshal.AllocHGlobal(audiodata.Length);
							Marshal.Copy(audiodata, 0, voiceData, audiodata.Length);
							if (System.Environment.Is64BitProcess)
							{
								RayNetSdk64.COM_AVD_DEV_SendVoiceData(this.m_DeviceHandle_Calnevio64, voiceData, (uint)len);
							}
							else
							{
								RayNetSdk.COM_AVD_DEV_SendVoiceData(this.m_DeviceHandle_Calnevio, voiceData, (uint)len);
							}
							Marshal.FreeHGlobal(voiceData);
						}
					}
					else
					{
						Thread.Sleep(100);
					}
				}
			}
		}

		/// <summary>
		/// Runs on the timer thread once per second; after the third tick subscribers receive
		/// 00:00:03.
		/// </summary>
		private void _intercomTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			this.m_intercomSeconds += 1.0;
			TimeSpan t = TimeSpan.FromSeconds(this.m_intercomSeconds);
			Action<TimeSpan> intercomProgress = this.IntercomProgress;
			if (intercomProgress != null)
			{
				intercomProgress(t);
			}
		}

		/// <summary>
		/// Subscribers get a zero time before the timer stops, and both flags are cleared, so every
		/// close path that calls this leaves the addin marked as not open and not talking.
		/// </summary>
		private void ResetIntercomTimer()
		{
			this.m_intercomSeconds = 0.0;
			TimeSpan t = TimeSpan.FromSeconds(0.0);
			Action<TimeSpan> intercomProgress = this.IntercomProgress;
			if (intercomProgress != null)
			{
				intercomProgress(t);
			}
			this.m_intercomTimer.Stop();
			this.IsOpened = false;
			this.IsTalk = false;
		}

		/// <summary>
		/// Set by the worker loop on device state 12 and cleared only by ResetIntercomTimer.
		/// </summary>
		public bool IsTalk { get; private set; }

		/// <summary>
		/// The cache entry is cleared so a handle left by an earlier attempt cannot be read, and
		/// the listener is added before the request is posted so the reply cannot arrive unheard.
		/// CallBackSecurityCode stores the handle, -1 on failure or nothing on an error reply; when
		/// the cache is still null after the wait, Convert returns 0 and the result is false.
		/// </summary>
		private async Task<bool> OpenTalking_Calnevio()
		{
			if (this._audioIn == null)
			{
				this._audioIn = new LumiSoft.Net.Media.AudioIn(LumiSoft.Net.Media.AudioIn.Devices[0], 8000, 16, 1);
			}
			CodingHelper.SetCache(this._cacheUrlKey, null);
			string deviceCode = PBlock.PlayInfo.uid;
			EventMgr.AddListener(S_GetVideoSecurityCode._ID, new EventCallBack(this.CallBackSecurityCode));
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("deviceCode", deviceCode);
			dic.Add("type", PBlock.PlayInfo.treeType);
			HttpMgr.SendPost(S_GetVideoSecurityCode._ID, S_GetVideoSecurityCode._URL, dic, new object[]
			{
				PBlock.Id.ToString(),
				deviceCode,
				PBlock.PlayInfo?.deviceSource
			});
			await CodingHelper.WaitForTrue(() => CodingHelper.GetCache(this._cacheUrlKey) != null, 5);
			bool result;
			if (System.Environment.Is64BitProcess)
			{
				this.m_DeviceHandle_Calnevio64 = Convert.ToInt64(CodingHelper.GetCache(this._cacheUrlKey));
				result = (this.m_DeviceHandle_Calnevio64 > 0L);
			}
			else
			{
				this.m_DeviceHandle_Calnevio = Convert.ToInt32(CodingHelper.GetCache(this._cacheUrlKey));
				result = (this.m_DeviceHandle_Calnevio > 0);
			}
			return result;
		}

		/// <summary>
		/// Acts only on the reply whose block id matches this block; an error code leaves the cache
		/// empty, so Open runs until its wait ends. The device must have dormancy status "2", and
		/// the Base64 name and key are decoded before the camera is opened with PCM.
		/// </summary>
		private void CallBackSecurityCode(object pArgs)
		{
			if (pArgs != null)
			{
				object[] args = pArgs as object[];
				if (args != null)
				{
					string pId = args[1] as string;
					object pVodData = args[2];
					object pOperate = args[3];
					if (Convert.ToInt32(pId) == PBlock.Id)
					{
						string realNameStr = "";
						string realPwdStr = "";
						string ddns = "";
						string dormancyStatus = "";
						// Removed only once the reply for this block arrives, so replies meant for
						// other blocks leave the listener in place.
						EventMgr.RemoveListener(S_GetVideoSecurityCode._ID, new EventCallBack(this.CallBackSecurityCode));
						S_GetVideoSecurityCode pData = args[0] as S_GetVideoSecurityCode;
						if (pData.code != 0)
						{
							NetDataCommon.ShowNetMsg(pData);
						}
						else
						{
							// A null dormancy status becomes an empty string, which takes the
							// failure branch below.
							dormancyStatus = ((pData.dormancyStatus != null) ? pData.dormancyStatus.ToString() : null) ?? "";
							realNameStr = pData.videoSecretName;
							realPwdStr = pData.videoSecretKey;
							ddns = pData.ddns;
							try
							{
								if ("2" == dormancyStatus)
								{
									int handle = 0;
									long handle64 = 0;
									string sn = PBlock.PlayInfo.uid;
									string realName = realNameStr.Trim();
									string realPwd = realPwdStr.Trim();
									byte[] bytes_user = Convert.FromBase64String(realName);
									byte[] bytes_pwd = Convert.FromBase64String(realPwd);
									int isSuccess = 0;
									if (System.Environment.Is64BitProcess)
									{
										isSuccess = RayNetSdk64.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref handle64, ddns, sn, null, null, bytes_user, bytes_user.Length, bytes_pwd, bytes_pwd.Length, (int)CODEC_ID.PCM, 0u);
									}
									else
									{
										isSuccess = RayNetSdk.COM_AVD_DEV_OpenCameraEncByDDNSV2(ref handle, ddns, sn, null, null, bytes_user, bytes_user.Length, bytes_pwd, bytes_pwd.Length, (int)CODEC_ID.PCM, 0u);
									}
									// The worker starts only when the SDK returns 1, but the
									// handle is cached either way; a handle left at 0 makes
									// OpenTalking_Calnevio return false.
									if (isSuccess == 1 && !this._bwTalk.IsBusy)
									{
										this._bwTalk.RunWorkerAsync();
									}
									if (System.Environment.Is64BitProcess)
									{
										CodingHelper.SetCache(this._cacheUrlKey, handle64);
									}
									else
									{
										CodingHelper.SetCache(this._cacheUrlKey, handle);
									}
								}
								else
								{
									CodingHelper.SetCache(this._cacheUrlKey, -1);
									LogHelper.WriteLog(string.Concat(new string[]
									{
										"打开2.0设备语音对讲失败，uid: ",
										PBlock.PlayInfo.uid,
										" voicePlayFlag: ",
										PBlock.PlayInfo.voicePlayFlag,
										" deviceBind: ",
										PBlock.PlayInfo.deviceBind.ToString(),
										" onlineStatus: ",
										PBlock.PlayInfo.onlineStatus.ToString(),
										" fwVersion: ",
										PBlock.PlayInfo.fwVersion.ToString(),
										" deviceSource: ",
										PBlock.PlayInfo.deviceSource
									}), LogType.Error, "", "");
								}
							}
							catch (Exception ex)
							{
								LogHelper.WriteLog("打开2.0设备出错:" + ex.ToString(), LogType.Error, "", "");
								// Invalid Base64 also lands here and caches -1, so the open fails
								// at once rather than timing out.
								CodingHelper.SetCache(this._cacheUrlKey, -1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Input is released before StopVoice. A zero result counts as failure and returns false
		/// with the camera, handle and timer untouched; any non-zero result resets the timer and
		/// closes the camera when the handle is above zero.
		/// </summary>
		private bool CloseTalking_Calnevio()
		{
			if (this._audioIn != null)
			{
				this._audioIn.Close();
				this._audioIn.Dispose();
				this._audioIn = null;
			}
			int ret = 0;
			if (System.Environment.Is64BitProcess)
			{
				ret = RayNetSdk64.COM_AVD_DEV_StopVoice(this.m_DeviceHandle_Calnevio64);
			}
			else
			{
				ret = RayNetSdk.COM_AVD_DEV_StopVoice(this.m_DeviceHandle_Calnevio);
			}
			LogHelper.WriteLog(string.Format("COM_AVD_DEV_StopVoice：{0}", ret), LogType.Result, "", "");
			bool result;
			if (!Convert.ToBoolean(ret))
			{
				result = false;
			}
			else
			{
				this.ResetIntercomTimer();
				this._audioIn?.Dispose();
				if (System.Environment.Is64BitProcess)
				{
					if (this.m_DeviceHandle_Calnevio64 > 0L)
					{
						RayNetSdk64.COM_AVD_DEV_CloseCamera(this.m_DeviceHandle_Calnevio64);
					}
					this.m_DeviceHandle_Calnevio64 = 0L;
				}
				else
				{
					if (this.m_DeviceHandle_Calnevio > 0)
					{
						RayNetSdk.COM_AVD_DEV_CloseCamera(this.m_DeviceHandle_Calnevio);
					}
					this.m_DeviceHandle_Calnevio = 0;
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Called by native code on an unknown thread; because it is static it cannot tell which
		/// instance asked. Only code 0 marks success, 34001 and 34008 show a retry message, and any
		/// other code is only logged.
		/// </summary>
		private static void SetAddDeviceByCTEICallback(int code = -1)
		{
			int resultCode = code;
			AudioIntercomAddin.m_OccurCallBack = true;
			LogHelper.WriteLog(string.Format("3.0设备语音对讲SetAddDeviceByCTEICallback 回调{0}", resultCode), LogType.Result, "", "");
			if (resultCode == 0)
			{
				AudioIntercomAddin.m_CallBackAddDevice_Valdelio = 0;
			}
			else if (resultCode == 34001)
			{
				CyveNo.ViewModels.MessageBox_Ext.Show("语音对讲打开失败，请重试");
			}
			else if (resultCode == 34008)
			{
				CyveNo.ViewModels.MessageBox_Ext.Show("语音对讲打开失败，请重试！");
			}
		}

		/// <summary>
		/// Registers the uid with SDKDeviceOpenTalkMrg, checks the P2P login (a non-zero code
		/// aborts and triggers a new login, and a login older than three hours is renewed), then
		/// resolves the device id from the uid. The device status must read 5, then receive audio
		/// and the shared-input worker start.
		/// </summary>
		private async Task<bool> OpenTalking_Valdelio()
		{
			SDKDeviceOpenTalkMrg.Add(PBlock.PlayInfo.uid);
			SDKDeviceOpenTalkMrg.Start();
			bool result;
			if (0 != SaveSDKConfig._P2PCode)
			{
				CyveNo.ViewModels.MessageBox_Ext.Show(string.Format("开启语音对讲失败，请稍后再试:{0}", SaveSDKConfig._P2PCode));
				LogHelper.WriteLog(string.Concat(new string[]
				{
					"打开3.0设备语音对讲失败，uid: ",
					PBlock.PlayInfo.uid,
					" _P2PCode: ",
					SaveSDKConfig._P2PCode.ToString(),
					" voicePlayFlag: ",
					PBlock.PlayInfo.voicePlayFlag,
					" deviceBind: ",
					PBlock.PlayInfo.deviceBind.ToString(),
					" onlineStatus: ",
					PBlock.PlayInfo.onlineStatus.ToString(),
					" fwVersion: ",
					PBlock.PlayInfo.fwVersion.ToString(),
					" deviceSource: ",
					PBlock.PlayInfo.deviceSource
				}), LogType.Error, "", "");
				SaveSDKConfig._isLoginP2P = false;
				NetDataSDKLogic.P2PCodeLogin();
				result = false;
			}
			else
			{
				if (DateTime.Now.Subtract(SaveSDKConfig._LoginTime).TotalHours > 3.0)
				{
					SaveSDKConfig._isLoginP2P = false;
					NetDataSDKLogic.P2PCodeLogin();
				}
				int waitTimes = 0;
				// The non-short-circuit | evaluates both sides, so waitTimes increases on every
				// check; the wait ends once login is true or after more than 300 checks.
				await CodingHelper.WaitForTrue(() => ++waitTimes > 300 | SaveSDKConfig._isLoginP2P, 10);
				AudioIntercomAddin.m_CallBackAddDevice_Valdelio = -1;
				AudioIntercomAddin.m_OccurCallBack = false;
				ValdelioSdk.setAddDeviceByCTEICallBackFunc(AudioIntercomAddin.SetAddDeviceByCTEICallbackHandle);
				byte[] uidByteArr = Encoding.Default.GetBytes(PBlock.PlayInfo.uid);
				IntPtr devicePtr = IntPtr.Zero;
				// The lookup runs on a separate task and writes devicePtr through the closure, so
				// the wait below can end on either that pointer or the callback flag.
				AsyncExecuteHelper.CreateTask("获取易莱芙对应的设备码CTEI", delegate
				{
					devicePtr = ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
				});
				LogHelper.WriteLog("SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址：" + devicePtr.ToString(), LogType.Debug, "", "");
				await CodingHelper.WaitForTrue(() => m_OccurCallBack || devicePtr != IntPtr.Zero, 10);
				if (devicePtr == IntPtr.Zero)
				{
					// With no pointer, only a callback that reported code 0 allows one direct
					// retry of the lookup; otherwise the code shown is the callback's, or -1 when
					// no callback came.
					if (m_CallBackAddDevice_Valdelio != 0)
					{
						CyveNo.ViewModels.MessageBox_Ext.Show(string.Format("开启语音对讲失败，请稍后再试：{0}", m_CallBackAddDevice_Valdelio));
						return false;
					}
					else
					{
						devicePtr = ValdelioSdk.api_user_device_get_deviceId_by_CTEI(uidByteArr);
						LogHelper.WriteLog(string.Format("补偿结果 SDK方法：api_user_device_get_deviceId_by_CTEI 指针地址{0}：", devicePtr.ToString()), LogType.Debug, "", "");
					}
				}
				// PtrToStringAnsi returns null for IntPtr.Zero, so a retry that still gives no
				// pointer ends here.
				string deviceIdStr = Marshal.PtrToStringAnsi(devicePtr);
				if (deviceIdStr == null)
				{
					CyveNo.ViewModels.MessageBox_Ext.Show("开启语音对讲失败，请稍后再试！");
					return false;
				}
				byte[] byteDeviceId = Encoding.Default.GetBytes(deviceIdStr);
				bool isCanuse = false;
				// Up to three checks, with a one-second delay after each check that is not 5;
				// statuses 3, 3, 5 succeed on the third check, while three misses take about three
				// seconds and fail.
				for (int i = 0; i < 3; i++)
				{
					int res = -1;
					res = ValdelioSdk.api_user_device_get_status(byteDeviceId);
					LogHelper.WriteLog("SDK方法：api_user_device_get_status res:" + res.ToString(), LogType.Debug, "", "");
					if (res == 5)
					{
						isCanuse = true;
						break;
					}
					else
					{
						await Task.Delay(1000);
					}
				}
				if (!isCanuse)
				{
					CyveNo.ViewModels.MessageBox_Ext.Show("该设备暂不支持对讲，请稍后重试");
					result = false;
				}
				else
				{
					this.m_StartTalkPtr_Valdelio = ValdelioSdk.api_start_rev_audio(byteDeviceId);
					LogHelper.WriteLog("SDK方法：api_start_rev_audio res:" + this.m_StartTalkPtr_Valdelio.ToString(), LogType.Result, "", "");
					if (!this._bwTalk.IsBusy)
					{
						this._bwTalk.RunWorkerAsync();
					}
					this.IsOpened = true;
					result = this.IsOpened;
				}
			}
			return result;
		}

		/// <summary>
		/// Acts only for firmware 2 and returns true even when the stop call reports an error.
		/// </summary>
		public bool CloseTalking_Valdelio()
		{
			if (2 == this.m_FwVersion)
			{
				int res = ValdelioSdk.api_stop_start_rev_audio(this.m_StartTalkPtr_Valdelio);
				LogHelper.WriteLog("SDK方法：api_stop_start_rev_audio res:" + res.ToString(), LogType.Debug, "", "");
				this.ResetIntercomTimer();
				SDKDeviceOpenTalkMrg.Remove(PBlock.PlayInfo?.uid);
				SDKDeviceOpenTalkMrg.Close();
			}
			return true;
		}

		/// <summary>
		/// userdata is the weak GCHandle made in OpenTalking_PCSDK, so the target is null once the
		/// instance has been collected. Any event signals the waiter, so an event other than
		/// TALK_OPENED makes the open fail at once instead of at the timeout.
		/// </summary>
		public static void voiceTalkStatusCallback(IntPtr pHandle, IntPtr userdata, int what, long arg1, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string strarg1)
		{
			GCHandle gch = (GCHandle)userdata;
			if (gch.IsAllocated && gch.Target is AudioIntercomAddin)
			{
				AudioIntercomAddin audioIntercomAddin = gch.Target as AudioIntercomAddin;
				if (what == (int)UmpVoiceTalkSdk.PLAY_EVENTS_CALLBACK.TALK_OPENED)
				{
					audioIntercomAddin.IsOpened = true;
				}
				else
				{
					LogHelper.WriteLog(string.Format("4.0设备{0} 播放失败,播放器报错 what：{1}；arg1：{2}；strarg1：{3}", audioIntercomAddin.m_deviceUid, what, arg1, strarg1), LogType.Result, "", "");
				}
				audioIntercomAddin._TelecomResultWaiter.Set();
			}
			else
			{
				Console.WriteLine("Object has been garbage collected.");
			}
		}

		/// <summary>
		/// The weak GCHandle lets the native callback find this instance without keeping it alive.
		/// After posting the media-info request, WaitOne blocks the calling thread for up to 10 000
		/// ms; a timeout or a failed callback releases the voice object, and the result is whatever
		/// IsOpened holds.
		/// </summary>
		private async Task<bool> OpenTalking_PCSDK()
		{
			this.IsOpened = false;
			this.m_deviceUid = PBlock.PlayInfo.uid;
			IntPtr userdataPtr = (IntPtr)GCHandle.Alloc(this, GCHandleType.Weak);
			this.m_StartTalkPtr_PCSDK = UmpVoiceTalkSdk.UMPCreateVoice(UmpVoiceTalkSdk.UMP_TUNNEL_MODE.UMPT_GBTYPE, this.m_deviceUid, userdataPtr, AudioIntercomAddin.voiceStatusCallbackHandle);
			bool result;
			if (IntPtr.Zero == this.m_StartTalkPtr_PCSDK)
			{
				LogHelper.WriteLog("设备" + this.m_deviceUid + " 尝试使用流媒体方式打开对讲失败,原因:申请SDK对讲对象失败", LogType.Error, "", "");
				result = this.IsOpened;
			}
			else
			{
				EventMgr.AddListener(S_GetMediaInfoService._ID, new EventCallBack(this.CallBackGetMediaInfoService));
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("deviceCode", PBlock.PlayInfo.uid);
				// The ticket goes with the request and comes back in the reply, tying the reply to
				// this attempt.
				this._Ticket = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				HttpMgr.SendPost(S_GetMediaInfoService._ID, S_GetMediaInfoService._URL, dic, new object[]
				{
					this,
					this._Ticket
				});
				if (this._TelecomResultWaiter.WaitOne(10000))
				{
					if (this.IsOpened)
					{
						LogHelper.WriteLog("设备" + this.m_deviceUid + " 打开成功", LogType.Result, "", "");
					}
					else
					{
						LogHelper.WriteLog("设备" + this.m_deviceUid + " 尝试使用流媒体方式打开对讲失败,原因:接口或者播放器报错,详情查看日志上下文", LogType.Error, "", "");
						this.CloseTalking_PCSDK();
					}
				}
				else
				{
					LogHelper.WriteLog(string.Format("设备{0} 尝试使用流媒体方式打开对讲失败,原因:接口超时或者播放器返回超时({1}ms)", this.m_deviceUid, 10000), LogType.Error, "", "");
					this.CloseTalking_PCSDK();
				}
				result = this.IsOpened;
			}
			return result;
		}

		/// <summary>
		/// Accepts only a three-element reply whose second element is this instance; a matching
		/// ticket with an error signals the waiter so the open fails at once. On success the IPv6
		/// address is given the same MediaPort, voice starts, and the status callback reports the
		/// outcome later.
		/// </summary>
		private void CallBackGetMediaInfoService(object pArg)
		{
			object[] parasp = pArg as object[];
			if (parasp != null && parasp.Length == 3 && parasp[1] == this)
			{
				EventMgr.RemoveListener(S_GetMediaInfoService._ID, new EventCallBack(this.CallBackGetMediaInfoService));
				if ((long)parasp[2] == this._Ticket)
				{
					S_GetMediaInfoService pGMIService = parasp[0] as S_GetMediaInfoService;
					if (pGMIService == null || pGMIService.code != 0)
					{
						LogHelper.WriteLog("设备" + this.m_deviceUid + "对讲失败,原因:平台接口报错", LogType.Error, "", "");
						this._TelecomResultWaiter.Set();
					}
					else
					{
						UmpVoiceTalkSdk.UMPSetMediaForwardParam(this.m_StartTalkPtr_PCSDK, pGMIService.data.MediaIP, pGMIService.data.MediaPort, pGMIService.data.MediaIPv6, pGMIService.data.MediaPort, pGMIService.data.AccessToken, HttpMgr.accessToken, pGMIService.data.ResourceID, pGMIService.data.EncType, pGMIService.data.EncKey, pGMIService.data.EncLoad, pGMIService.data.Expiration);
						UmpVoiceTalkSdk.UMPStartVoice(this.m_StartTalkPtr_PCSDK);
					}
				}
			}
		}

		/// <summary>
		/// Captures from input device 0 at 8000 Hz 16-bit mono and sends each buffer in chunks of
		/// 640 bytes, ending with the remainder. For example, 1600 bytes go out as 640, 640 and
		/// 320, while 1280 bytes go out as 640 and a final 640 because the loop only runs while
		/// more than 640 remain; an empty buffer sends a zero-length chunk.
		/// </summary>
		public void BeginGetAudioData_PCSDK()
		{
			AudioIO.AudioCaptureBuilder builder = new AudioIO.AudioCaptureBuilder();
			NAudio.Wave.WaveFormat opusFormat = new NAudio.Wave.WaveFormat(8000, 16, 1);
			builder.fromSourceDevice(0);
			builder.withFormat(opusFormat);
			AudioIntercomAddin.lastState = AudioIO.CaptureState.Stopped;
			AudioIntercomAddin.capture = builder.build();
			try
			{
				AudioIntercomAddin.capture.OnCapturedData += delegate(object sender, AudioIO.CaptureDataEventArgs e)
				{
					if (this.m_StartTalkPtr_PCSDK != IntPtr.Zero)
					{
						if (AudioIntercomAddin.bIsReady)
						{
							AudioIntercomAddin.bIsReady = false;
							byte[] buffer = e.Buffer;
							int bytesRecorded = e.BytesRecorded;
							int totalSize = 0;
							while (bytesRecorded > 640)
							{
								byte[] tempBuffer = new byte[640];
								Array.Copy(buffer, totalSize, tempBuffer, 0, 640);
								KjPCSdk.sendVoiceData(this.m_StartTalkPtr_PCSDK, tempBuffer, 640);
								totalSize += 640;
								bytesRecorded -= 640;
							}
							byte[] tempBufferLast = new byte[bytesRecorded];
							Array.Copy(buffer, totalSize, tempBufferLast, 0, bytesRecorded);
							KjPCSdk.sendVoiceData(this.m_StartTalkPtr_PCSDK, tempBufferLast, bytesRecorded);
							AudioIntercomAddin.bIsReady = true;
						}
					}
				};
				AudioIntercomAddin.capture.OnStateChanged += delegate(object sender, AudioIO.CaptureStateEventArgs e)
				{
					LogHelper.WriteLog(string.Format("4.0设备{0}设置状态回调处理：{1}", PBlock.PlayInfo.uid, e.State), LogType.Result, "", "");
					AudioIntercomAddin.lastState = e.State;
					if (e.State == AudioIO.CaptureState.Stopped)
					{
						LogHelper.WriteLog(string.Format("4.0设备{0}设置状态回调处理：{1}", PBlock.PlayInfo.uid, e.State), LogType.Error, "", "");
					}
					if (e.LastError != null)
					{
						LogHelper.WriteLog("4.0设备" + PBlock.PlayInfo.uid + "设置状态回调处理：" + e.LastError.ToString(), LogType.Error, "", "");
					}
				};
				AudioIntercomAddin.capture.StartCapture();
				// Volume is set after capture has started.
				AudioIntercomAddin.capture.Volume = 100.0;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("4.0设备" + PBlock.PlayInfo.uid + "发送语音数据异常：" + ex.ToString(), LogType.Error, "", "");
			}
		}

		/// <summary>
		/// Releases the voice object and resets state only for firmware 3; the result is true on
		/// both branches.
		/// </summary>
		public bool CloseTalking_PCSDK()
		{
			bool result;
			if (3 == this.m_FwVersion)
			{
				if (IntPtr.Zero != this.m_StartTalkPtr_PCSDK)
				{
					UmpVoiceTalkSdk.UMPReleaseVoice(this.m_StartTalkPtr_PCSDK);
					this.m_StartTalkPtr_PCSDK = IntPtr.Zero;
				}
				this._Ticket = 0L;
				this.ResetIntercomTimer();
				result = true;
			}
			else
			{
				result = true;
			}
			return result;
		}

		//易瑞通
		public class GetWSBody
		{
			/// <summary>
			/// Defaults for the WebSocket login body; CallBackGetGatewayByVoice makes a new
			/// instance and overwrites scheme, host, port, session id and token, while the URL and
			/// IPv6 fields keep these values.
			/// </summary>
			public string scheme = "ws";
			public string hostIP = "203.0.113.10";
			public string hostPort = "8788";
			public string getURL = "/";

			public string scheme6 = "";
			public string hostIP6 = "";
			public string hostPort6 = "";
			public string getURL6 = "";

			public string sessionId = "32900";
			public string token = "YOUR_WS_TOKEN";
		}

		/// <summary>
		/// Native talk object made by CallBackDeviceOperationByVoice and stopped and disposed by
		/// CloseTalkingGBSB_PCSDK or by eventCallBack.
		/// </summary>
		KJuniVoiceTalk handle;

		/// <summary>
		/// Completion flag that OpenTalkingGBSB_PCSDK waits on; every callback on that path that
		/// ends the attempt sets it.
		/// </summary>
		private bool _isFinish;

		/// <summary>
		/// Event arg1 43006 carries JSON whose data.talkStatus[0].status is read: zero changes
		/// nothing, and a non-zero value ends the talk, through PBlock.SwitchIntercom when already
		/// open or by stopping the handle otherwise. Any other event except KJUNI_RESQUEST_SUCC,
		/// including KJUNI_RESQUESTING, ends the attempt as failed, and so does a parse error.
		/// </summary>
		public void eventCallBack(IntPtr hand, IntPtr userdata, int what, long arg1, long arg2, string strarg1, string strarg2)
		{
			try
			{
				if (arg1 == 43006L)
				{
					JObject json = (JObject)JsonConvert.DeserializeObject(strarg1);
					JArray talkStatus = (JArray)((JObject)json["data"])["talkStatus"];
					int status = (int)talkStatus[0]["status"];
					if (status != 0)
					{
						if (this.IsOpened)
						{
							AsyncExecuteHelper.AsyncExecuteWaitForTrueOrCancel("成功后异常调用停止对讲", () =>
							{
								try
								{
									EventMgr.TriggerEvent("MessageLiveSwitchAudioUI", false, false);
									MessageBox_Ext.Show("语音对讲发生异常，请稍后重试");
									PBlock.SwitchIntercom(PBlock.Id);
								}
								catch (Exception ex)
								{
									LogHelper.WriteLog("停止对讲 Exception：" + ex.ToString() + ex.StackTrace, LogType.Error, "", "");
								}
								this.IsOpened = false;
								return true;
							}, 0);
						}
						else
						{
							AsyncExecuteHelper.AsyncExecuteWaitForTrueOrCancel("停止对讲", () =>
							{
								try
								{
									EventMgr.TriggerEvent("MessageLiveSwitchAudioUI", false, false);
									handle.stopTalk();
									handle.Dispose();
								}
								catch (Exception ex)
								{
									LogHelper.WriteLog("停止对讲 Exception：" + ex.ToString() + ex.StackTrace, LogType.Error, "", "");
								}
								this.IsOpened = false;
								return true;
							}, 0);
						}
						LogHelper.WriteLog("语音对讲 KJUNI_RESQUEST_FAILED Exception：" + arg1.ToString() + arg2.ToString(), LogType.Error, "", "");
						_isFinish = true;
					}
				}
				else
				{
					switch (what)
					{
						case (int)KJUNI_VOICE_STATUS.KJUNI_RESQUEST_FAILED:
							System.Console.WriteLine("KJUNI_RESQUEST_FAILED");
							break;
						case (int)KJUNI_VOICE_STATUS.KJUNI_RESQUEST_SUCC:
							System.Console.WriteLine("KJUNI_RESQUEST_SUCC");

							LogHelper.WriteLog("KJUNI_RESQUEST_SUCC", LogType.Debug, "", "");
							IsOpened = true;
							_isFinish = true;
							return;
						case (int)KJUNI_VOICE_STATUS.KJUNI_RESQUESTING:
							System.Console.WriteLine("KJUNI_RESQUESTING");
							LogHelper.WriteLog("KJUNI_RESQUESTING", LogType.Error, "", "");
							break;
						case (int)KJUNI_VOICE_STATUS.KJUNI_IDLE:
							System.Console.WriteLine("KJUNI_IDLE");
							LogHelper.WriteLog("KJUNI_IDLE", LogType.Error, "", "");
							break;
						case (int)KJUNI_VOICE_STATUS.KJUNI_CONNECT_INTERRUPT:
							System.Console.WriteLine("KJUNI_CONNECT_INTERRUPT");
							LogHelper.WriteLog("KJUNI_CONNECT_INTERRUPT", LogType.Error, "", "");
							break;
						default:
							break;

					}
					IsOpened = false;
					LogHelper.WriteLog("语音对讲 KJUNI_RESQUEST_FAILED Exception：" + arg1.ToString() + arg2.ToString(), LogType.Error, "", "");
					_isFinish = true;
				}


			}
			catch (Exception ex)
			{
				LogHelper.WriteLog(ex.Message, LogType.Error, "", "");
				IsOpened = false;
				_isFinish = true;
			}
		}

		/// <summary>
		/// Held in fields so the delegates handed to the native talk object stay referenced while
		/// it may call them.
		/// </summary>
		KJUNI_USER_DELEGATE kj_delegate;
		KJUNI_EVENT_CALLBACK kj_eventcb;
		/// <summary>
		/// JSON of the GetWSBody, set before startTalk so GetLoginParam has it when the SDK asks.
		/// </summary>
		string _resp = "";

		/// <summary>
		/// Returns the login JSON only for what -3 with arg 100001; any other non-zero arg is
		/// logged, and every other request gets an empty string.
		/// </summary>
		public string GetLoginParam(IntPtr handle, IntPtr userdata, int what, int arg, string strarg)
		{
			if (what == -3 && arg != 0)
			{
				if (arg == 100001)
				{
					return _resp;
				}
				else
				{
					LogHelper.WriteLog("语音对讲 GetLoginParam Exception：" + what.ToString() + ",arg:" + arg.ToString(), LogType.Error, "", "");
				}
			}
			return "";
		}

		/// <summary>
		/// Requests a gateway with one link, then checks in an empty loop until a callback sets
		/// _isFinish or 60 seconds pass, and returns IsOpened as it stands at that moment.
		/// </summary>
		private async Task<bool> OpenTalkingGBSB_PCSDK()
		{
			this.m_deviceUid = PBlock.PlayInfo.uid;
			_isFinish= false;
			EventMgr.AddListener(S_GetGatewayByVoice._ID, new EventCallBack(this.CallBackGetGatewayByVoice));
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("linkNum", "1");
			HttpMgr.SendPost(S_GetGatewayByVoice._ID, S_GetGatewayByVoice._URL, dic, new object[] { });
			var opentime = DateTime.Now;
			while (DateTime.Now.Subtract(opentime).TotalSeconds <= 60 && _isFinish == false)
			{
			}

			return this.IsOpened;
		}
		GetWSBody info;
		private void CallBackGetGatewayByVoice(object pArg)
		{
			EventMgr.RemoveListener(S_GetGatewayByVoice._ID, new EventCallBack(this.CallBackGetGatewayByVoice));
			S_GetGatewayByVoice pData = pArg as S_GetGatewayByVoice;
			info = new GetWSBody();
			try
			{
				if (pData.code != 0)
				{
					IsOpened = false;
					_isFinish = true;
					NetDataCommon.ShowNetMsg(pData);
				}
				else
				{
					string[] urlParts = pData.data.wss.Split(':');
					string hostip = urlParts[1].Substring(2, urlParts[1].Length - 2);
					string port = urlParts[2];
					info.scheme = urlParts[0];
					info.hostIP = hostip;
					info.hostPort = port;

					info.sessionId = pData.data.sessionId;
					info.token = pData.data.token;
					if (!string.IsNullOrWhiteSpace(PBlock.PlayInfo.uid))
					{
						EventMgr.AddListener(S_DeviceOperationByVoice._ID, new EventCallBack(this.CallBackDeviceOperationByVoice));
						Dictionary<string, string> dic = new Dictionary<string, string>();
						dic = new Dictionary<string, string>();
						dic.Add("sessionId", info.sessionId);
						dic.Add("operationType", "0");
						dic.Add("deviceIds", PBlock.PlayInfo.uid);
						HttpMgr.SendPost(S_DeviceOperationByVoice._ID, S_DeviceOperationByVoice._URL, dic, new object[] { });
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog(ex.Message, LogType.Error, "", "");
				IsOpened = false;
				_isFinish = true;
			}
		}

		/// <summary>
		/// On code 0 it serializes the gateway data before creating the P2P talk object, then sets
		/// the login delegate and the event callback before startTalk, so both are in place when
		/// the SDK calls back; the result arrives later through eventCallBack. A zero native
		/// handle, an error code or an exception ends the attempt as failed.
		/// </summary>
		private void CallBackDeviceOperationByVoice(object pArg)
		{
			EventMgr.RemoveListener(S_DeviceOperationByVoice._ID, new EventCallBack(this.CallBackDeviceOperationByVoice));
			S_DeviceOperationByVoice pData = pArg as S_DeviceOperationByVoice;
			try
			{
				if (pData.code == 0)
				{
					//获取连接参数
					_resp = JsonConvert.SerializeObject(info);
					handle = new KJuniVoiceTalk(PBlock.PlayInfo.uid, KJUNI_GET_MODE.KJUNI_P2P);
					if (IntPtr.Zero == handle.m_handle)
					{
						IsOpened = false;
						_isFinish = true;
					}
					else
					{
						kj_delegate = GetLoginParam;
						kj_eventcb = eventCallBack;

						handle.setDelegate(handle.m_handle, kj_delegate);
						handle.setEventCallBack(handle.m_handle, kj_eventcb);

						handle.setDefaultDevice();
						handle.startTalk();
					}
				}
				else
				{
					IsOpened = false;
					_isFinish = true;
					NetDataCommon.ShowNetMsg(pData);
				}
			}
			catch (Exception ex)
			{
				IsOpened = false;
				_isFinish = true;
				CloseTalkingGBSB_PCSDK();
				LogHelper.WriteLog(ex.Message, LogType.Error, "", "");
			}
		}

		/// <summary>
		/// Stops the native talk object if one exists, resets the timer state and returns true in
		/// every case.
		/// </summary>
		public bool CloseTalkingGBSB_PCSDK()
		{
			if (this._audioIn != null)
			{
				this._audioIn.Close();
				this._audioIn.Dispose();
				this._audioIn = null;
			}
			if (this.handle != null)
			{
				this.handle.stopTalk();
				this.handle.Dispose();
			}
			this.ResetIntercomTimer();
			return true;
		}

        // members carried over from AudioIntercomAddin.2.cs, a repeat of this class left out of the build
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetAddDeviceByCTEIEventCallback(int msg);

        /// <summary>
        /// Signature for a native status callback with status, a pointer passed by reference, an
        /// error code and an ANSI error message, matching the KjPCSdk voiceTalkStatusCallback
        /// below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void statusCallback(KjPCSdk.VOICE_TALK_STATUS status, ref IntPtr p, KjPCSdk.VOICE_TALK_ERROR_CODE errCode, [MarshalAs(UnmanagedType.LPStr)] string errMsg);

        /// <summary>
        /// Static, so it holds the last status reported for any instance.
        /// </summary>
        private static KjPCSdk.VOICE_TALK_STATUS m_CallBackStatus_PCSDK;

        /// <summary>
        /// 开启语音对讲
        /// </summary>
        /// <returns>开启是否成功</returns>
        public async Task<bool> Open()
        {
            // A failure record with the device uid is logged before the message is shown.
            if (!IsTalkEnable)
            {
                DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_talk_fail", PBlock.PlayInfo.uid);

                MessageBox_Ext.Show("未检测到麦克风");
                return false;
            }

            // The device item looked up by uid and tree type must exist; its deviceSource decides
            // the WebSocket path here instead of PlayInfo.deviceSource.
            var deviceItem = DeviceTreeFunction.GetCurrentDeviceItem(PBlock.PlayInfo.uid, PBlock.PlayInfo.treeType);
            if (deviceItem == null)
            {
                MessageBox_Ext.Show("开启语音对讲失败，请稍后再试！");
                return false;
            }

            m_intercomSeconds = 0;

            m_FwVersion = PBlock.PlayInfo.fwVersion;

            // These four sources use the WebSocket path; other devices go by firmware version with
            // no stream-media fallback. _CurrentType is not set here, so Close uses the value left
            // by the last Open(VoiceTalkType) call, or Default, which maps to the GBSB close.
            if (deviceItem.deviceSource == (int)TYDeviceSource.SecurityNVRLocal || deviceItem.deviceSource == (int)TYDeviceSource.SecurityIPCLocal || deviceItem.deviceSource == (int)TYDeviceSource.ServerPlatform || deviceItem.deviceSource == (int)TYDeviceSource.ESeeBoxLocal)
            {
                MessageBox_Ext.Show(@"如果设备不支持，设备不会有反应提示");
                IsOpened = await OpenTalkingGBSB_PCSDK();
            }
            else
            {   
                switch (m_FwVersion)
                {
                    case 2: //3.0设备
                        IsOpened = await OpenTalking_Valdelio();
                        break;
                    case 3: //4.0设备
                        IsOpened = await OpenTalking_PCSDK();
                        break;
                    default: //2.0设备
                        IsOpened = await OpenTalking_Calnevio();
                        break;
                }
            }
            

            // As in the other overload, the timer starts only on success, and firmware 2 shows its
            // own failure messages.
            if (IsOpened)
            {
                m_intercomTimer.Start();
            }
            else if (m_FwVersion != 2)
                MessageBox_Ext.Show("开启语音对讲失败，请稍后再试！");

            EventMgr.TriggerEvent(EventId.AudioIntercomAddinTalkOpen, new object[] { PBlock.Id, IsOpened});
            return IsOpened;
        }

        /// <summary>
        /// 语音对讲Callback回调
        /// </summary>
        /// <param name="status"></param>
        /// <param name="p"></param>
        /// <param name="errCode"></param>
        /// <param name="errMsg"></param>
        public static void voiceTalkStatusCallback(KjPCSdk.VOICE_TALK_STATUS status, ref IntPtr p, KjPCSdk.VOICE_TALK_ERROR_CODE errCode, [MarshalAs(UnmanagedType.LPStr)] string errMsg)
        {
            // Stores the status in the shared static field and logs it with the error code and
            // message.
            m_CallBackStatus_PCSDK = status;
            LogHelper.WriteLog(String.Format("4.0设备{0}回调状态：{1}；errCode：{2}；errMsg：{3}", string.Empty, status, errCode, errMsg), LogType.Server);
            switch (status)
            {
                case KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_CONNECT_FAILED:
                    {
                        break;
                    }
                case KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_CONNECTED:
                    {
                        break;
                    }
                case KjPCSdk.VOICE_TALK_STATUS.VOICE_TALK_STATUS_LOGINED:
                    {
                        break;
                    }
            }
        }
	}
}
