/*
 * Holds process-wide settings in static fields and persists them to INI files through IniHelper.
 * LoadSettingData reads the app-wide AppName.ini under IniConfig first, then, only when
 * RunDataMgr.login is set, the per-user file named after the login's mobileName. The Save methods
 * write the same keys back with matching encodings. Channel and data-transfer notice values have
 * their own files and their own Save/Load pairs, independent of login. Private helpers query WMI
 * for the logical processor count and for whether a video controller appears on a decoder
 * blacklist, and a TcpClient pair connects and sends UTF-8 text.
 */
using IModelDataHandle.RunData;
using Lierda.WPFHelper;
using Newtonsoft.Json;
using NPinyin;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay;
using System.Configuration;
using ResolutionTypeEnum = CyveNo.Views.MultiLivePlay.ResolutionTypeEnum;

namespace CyveNo.SaveData
{
    /// <summary>
    /// Process-wide settings held in static fields. Per-user values go to Documents\&lt;assembly
    /// name&gt;\&lt;mobileName&gt;.ini. App-wide values go to IniConfig under the base directory.
    /// Flags are stored as "1"/"0" text unless a line notes an inverted encoding.
    /// </summary>
    public class SaveSettingData
    {
        /// <summary>
        /// A plain pair of a method name and an integer level; the methods shown here never create
        /// or read it.
        /// </summary>
        public class Msg
        {
            public string Method { get; set; }
            public int level { get; set; }
        }


        /// <summary>
        /// Set by ConnectToServer and read by SendData. SendData writes only when this is non-null
        /// and connected, so sending before a connect does nothing.
        /// </summary>
        private static TcpClient tcpClient;

        /// <summary>
        /// Per-user guide flags. IsGuideRead is persisted under a different key name than the
        /// field, while IsGuideRead263 uses its own name.
        /// </summary>
        public static bool IsGuideRead = false;
        public static bool IsGuideRead263 = false;
        public static bool IsWaterMarkEnable = false;
        /// <summary>
        /// These flags have no initialiser, so they start false. After login, LoadSettingData
        /// reassigns each from the user's file without an emptiness check.
        /// </summary>
        public static bool IsVideoMaxDuration;
        public static bool IsSnapshotEditing;
        public static bool IsSnapshotShowWindow;
        public static bool IsPatrolTimesLimit = false;
        public static bool IsOnlineReminder;
        public static bool IsOfflineReminder;
        /// <summary>
        /// Stays null until LoadChannelSettingData finds a non-blank value. It is stored in a file
        /// shared by every account.
        /// </summary>
        public static string ChannelNumber;
        /// <summary>
        /// Home page index, the main tab (CommonBase.SelectedTab) opened at load: 0 workbench,
        /// 1 live video.
        /// </summary>
        public static int DefaultIndex = 1;

        /// <summary>
        /// Kept as text in memory and on disk. It is loaded only when the stored value is
        /// non-blank, and it is never parsed in this class.
        /// </summary>
        public static string VideoMaxDurationMinute = "10";
        /// <summary>
        /// Each default path is built once during type initialisation, under Documents\&lt;assembly
        /// name&gt;, the same folder that holds the per-user ini files.
        /// </summary>
        public static string VideoFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + "Video";
        public static string SnapshotFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + "Picture";
        public static string DownLoadFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + "DownLoad";
        /// <summary>
        /// Kept as display text with its unit suffix and written back unchanged, so callers must
        /// parse it themselves.
        /// </summary>
        public static string PatrolInterval = "20秒";
        /// <summary>
        /// Stored and loaded as text, like PatrolInterval, and never parsed in this class.
        /// </summary>
        public static string PatrolTimes = "-1";
        public static bool IsNetWorkSpeed;
        /// <summary>
        /// Assigned only at the end of LoadSettingData, after the login check, so it stays 0 when
        /// no user is logged in.
        /// </summary>
        public static int logicalProcessorsCount;
        /// <summary>
        /// Unlike the flags above, these two are loaded only when their keys are non-blank. A
        /// missing key therefore keeps whatever value the field already holds.
        /// </summary>
        public static bool IsFaceAIAlarmMsg = false;
        public static bool IsCarAIAlarmMsg = false;

        /// <summary>
        /// Read during type initialisation. If the config has no windowAppVersion key, ToString
        /// throws, the type initialiser fails, and every member of this class becomes unusable.
        /// </summary>
        public static string AppVersion = System.Configuration.ConfigurationManager.AppSettings["windowAppVersion"].ToString();
        /// <summary>
        /// App-wide value. LoadSettingData replaces it with ClientName from AppName.ini when that
        /// key is non-blank, and SaveAppSetting writes it back.
        /// </summary>
        public static string AppName = "天翼云眼";
        /// <summary>
        /// Persisted by name through ToString and read back with Enum.Parse.
        /// </summary>
        public static LogoEnum logoEnum = LogoEnum.Default;
        /// <summary>
        /// Written as decimal text under JpushSetting and read back with int.Parse.
        /// </summary>
        public static int MsgCloseMethod = 0;
        /// <summary>
        /// App-wide player flag. It defaults to true and keeps that value when AppName.ini has no
        /// IsHardDecoder key.
        /// </summary>
        public static bool IsHardDecoder = true;
        public static bool IsGaussiblurFilter = false;
        public static bool IsDeviceNameVis = true;
        public static bool IsLiveSensitive = true;
        /// <summary>
        /// Besides its own value, this decides IsNormal and the log level during LoadSettingData.
        /// </summary>
        public static bool IsDebug = false;
        /// <summary>
        /// Assigned only as the negation of IsDebug, inside LoadSettingData.
        /// </summary>
        public static bool IsNormal = false;

        /// <summary>
        /// Read after the log level has been set, so it has no effect on the level.
        /// </summary>
        public static bool IsDebugVis = false;

        public static int VideoPopUpSwitch = 0;

        /// <summary>
        /// An int despite its Is prefix. It is saved with ToString and read back with
        /// Convert.ToInt32.
        /// </summary>
        public static int IsRealTimeVideoPopupWindowLoad = 0;

        public static bool IsDefaultLiveBackground = true;

        /// <summary>
        /// Handled only by SaveDataTransferNoticeSetting and LoadDataTransferNoticeSettingData, not
        /// by the main load and save.
        /// </summary>
        public static bool IsDataTransferNoticeRead = false;

        public static bool IsHasSound = false;

        private static bool _isPublicNetType = true;
        /// <summary>
        /// The getter and setter only read and assign the backing field. No change notification is
        /// raised.
        /// </summary>
        public static bool IsPublicNetType
        {
            get { return _isPublicNetType; }
            set { _isPublicNetType = value; }
        }

        /// <summary>
        /// Writes the per-user file only. Without a login it returns after creating IniConfig and
        /// writes nothing, so changes made before login are kept only in memory.
        /// </summary>
        public static void SaveSetting()
        {
            string baseDirectory = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");
            if (!Directory.Exists(baseDirectory))
            {
                Directory.CreateDirectory(baseDirectory);
            }

            if (RunDataMgr.login == null)
            {
                return;
            }
            // The file name comes from the login's mobileName, so each account gets its own file.
            // It lives under Documents, not IniConfig.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + RunDataMgr.login.mobileName + ".ini";
            IniHelper mySetting = new IniHelper(path);

            // Booleans become "1" or "0". The loader compares with "1", so any other stored text
            // reads back as false for these keys.
            mySetting.IniWriteValue("WaterMarkSetting", "IsWaterMarkEnable", IsWaterMarkEnable == true ? "1" : "0");
            mySetting.IniWriteValue("VideoPictureSetting", "IsVideoMaxDuration", IsVideoMaxDuration == true ? "1" : "0");
            mySetting.IniWriteValue("VideoPictureSetting", "IsSnapshotEditing", IsSnapshotEditing == true ? "1" : "0");
            mySetting.IniWriteValue("VideoPictureSetting", "IsSnapshotShowWindow", IsSnapshotShowWindow == true ? "1" : "0");
            mySetting.IniWriteValue("VideoPictureSetting", "VideoMaxDurationMinute", VideoMaxDurationMinute);
            // Full path strings are written as they stand. A folder chosen by one account
            // therefore persists only in that account's file.
            mySetting.IniWriteValue("FilePathSetting", "VideoFilePath", VideoFilePath);
            mySetting.IniWriteValue("FilePathSetting", "SnapshotFilePath", SnapshotFilePath);
            mySetting.IniWriteValue("FilePathSetting", "DownLoadFilePath", DownLoadFilePath);
            mySetting.IniWriteValue("PatrolSetting", "PatrolInterval", PatrolInterval);
            mySetting.IniWriteValue("PatrolSetting", "PatrolTimes", PatrolTimes);
            mySetting.IniWriteValue("PatrolSetting", "IsPatrolTimesLimit", IsPatrolTimesLimit == true ? "1" : "0");
            mySetting.IniWriteValue("MessageAlertSetting", "IsOnlineReminder", IsOnlineReminder == true ? "1" : "0");
            mySetting.IniWriteValue("MessageAlertSetting", "IsOfflineReminder", IsOfflineReminder == true ? "1" : "0");
            // AppVersion, taken from the app config, is written into the per-user file.
            // LoadSettingData never reads this key back.
            mySetting.IniWriteValue("AppUpdateSetting", "AppVersion", AppVersion);
            mySetting.IniWriteValue("MoreSetting", "IsNetWorkSpeed", IsNetWorkSpeed == true ? "1" : "0");
            mySetting.IniWriteValue("FaceAISetting", "IsFaceAIAlarmMsg", IsFaceAIAlarmMsg == true ? "1" : "0");
            mySetting.IniWriteValue("CarAISetting", "IsCarAIAlarmMsg", IsCarAIAlarmMsg == true ? "1" : "0");
            // Written as decimal text. Non-numeric text placed in the file would make the matching
            // int.Parse in LoadSettingData throw.
            mySetting.IniWriteValue("JpushSetting", "MsgCloseMethod", MsgCloseMethod.ToString());
            // Inverted encoding: "0" means true. This must stay in step with the read in
            // LoadSettingData.
            mySetting.IniWriteValue("PlayerSetting", "IsDefaultLiveBackground", IsDefaultLiveBackground == true ? "0" : "1");
            mySetting.IniWriteValue("JpushSetting", "IsHasSound", IsHasSound == true ? "1" : "0");
            // Key name IsGuideRead230 backs the IsGuideRead field. Renaming either side loses the
            // stored value.
            mySetting.IniWriteValue("VersionGuide", "IsGuideRead230", IsGuideRead == true ? "1" : "0");
            mySetting.IniWriteValue("VersionGuide", "IsGuideRead263", IsGuideRead263 == true ? "1" : "0");
            // Decimal text. For example, DefaultIndex 0 is written as "0" and parsed back to 0 by
            // int.Parse.
            mySetting.IniWriteValue("VersionGuide", "HomeIndex", DefaultIndex.ToString());
            // Inverted encoding: "0" means public network. It must match the read in
            // LoadSettingData.
            mySetting.IniWriteValue("NetWorkSetting", "IsPublicNetType", IsPublicNetType == true ? "0" : "1");
            mySetting.IniWriteValue("PlayerSetting", "IsDeviceNameVis", IsDeviceNameVis == true ? "1" : "0"); //切换设备显示昵称或者序列号
            mySetting.IniWriteValue("PlayerSetting", "IsLiveSensitive", IsLiveSensitive == true ? "1" : "0"); //设备通道前开关
        }
        /// <summary>
        /// App默认配置
        /// </summary>
        public static void SaveAppSetting()
        {
            // Runs whether or not a user is logged in. This matches the app-wide half of
            // LoadSettingData, which also runs before the login check.
            string baseDirectory = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");
            if (!Directory.Exists(baseDirectory))
            {
                Directory.CreateDirectory(baseDirectory);
            }

            string path = $"{baseDirectory}\\AppName.ini";
            IniHelper mySetting = new IniHelper(path);

            mySetting.IniWriteValue("AppSetting", "ClientName", AppName);
            // ToString gives the enum member name, or the number when the value has no name.
            // Enum.Parse accepts either form on load.
            mySetting.IniWriteValue("AppSetting", "LogoEnum", logoEnum.ToString());
            mySetting.IniWriteValue("PlayerSetting", "IsHardDecoder", IsHardDecoder == true ? "1" : "0");
            mySetting.IniWriteValue("PlayerSetting", "IsGaussiblurFilter", IsGaussiblurFilter == true ? "1" : "0");
            mySetting.IniWriteValue("PlayerSetting", "IsDebug", IsDebug == true ? "1" : "0");
            mySetting.IniWriteValue("PlayerSetting", "IsDebugVis", IsDebugVis == true ? "1" : "0");
            // Example: VideoPopUpSwitch 2 is written as "2" and read back by Convert.ToInt32 as 2.
            mySetting.IniWriteValue("PlayerSetting", "VideoPopUpSwitch", VideoPopUpSwitch.ToString());
            mySetting.IniWriteValue("PlayerSetting", "IsRealTimeVideoPopupWindowLoad", IsRealTimeVideoPopupWindowLoad.ToString());
        }

        /// <summary>
        /// One file for all accounts, stored beside the per-user files rather than inside one of
        /// them.
        /// </summary>
        public static void SaveChannelSetting()
        {
            // Unlike the IniConfig paths, this method creates no directory before building the
            // path.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + "ChannelSetting.ini";
            IniHelper mySetting = new IniHelper(path);
            // Written as it stands. LoadChannelSettingData assigns it back only when it is
            // non-blank.
            mySetting.IniWriteValue("ChannelSetting", "ChannelNumber", ChannelNumber);
        }

        /// <summary>
        /// Stored under IniConfig, so once one user reads the notice it counts as read for every
        /// account on this installation.
        /// </summary>
        public static void SaveDataTransferNoticeSetting()
        {

            // IniConfig is created first, so the file path below always has an existing parent
            // folder.
            string baseDirectory = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");
            if (!Directory.Exists(baseDirectory))
            {
                Directory.CreateDirectory(baseDirectory);
            }

            string path = $"{baseDirectory}\\DataTransferNoticeSetting.ini";
            IniHelper mySetting = new IniHelper(path);
            // Same "1"/"0" encoding as the other flags. It is read back only when non-blank.
            mySetting.IniWriteValue("DataTransferNoticeSetting", "IsDataTransferNoticeRead", IsDataTransferNoticeRead == true ? "1" : "0");

        }

        /// <summary>
        /// App-wide values load first, and the log level is set even without a login. Per-user
        /// values load only after login. Keys that are missing or blank leave the current field
        /// value in place, except the flags read without an emptiness check, which fall back to
        /// false.
        /// </summary>
        public static void LoadSettingData()
        {
            // The directory is ensured even on a pure load, so a first run creates IniConfig.
            string baseDirectory = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");
            if (!Directory.Exists(baseDirectory))
            {
                Directory.CreateDirectory(baseDirectory);
            }

            string AppNamePath = $"{baseDirectory}\\AppName.ini";
            IniHelper mySetting = new IniHelper(AppNamePath);

            // Example: a stored "Default" parses to LogoEnum.Default. A blank or missing key keeps
            // the current enum value.
            string logoEnumstr = mySetting.IniReadValue("AppSetting", "LogoEnum");
            if (!string.IsNullOrWhiteSpace(logoEnumstr))
            {
                // Enum.Parse throws on a name LogoEnum does not define. Nothing here catches it,
                // so the rest of the load is skipped.
                logoEnum = (LogoEnum)Enum.Parse((typeof(LogoEnum)), logoEnumstr);
            }

            // This local variable shadows the static field, which is why the assignment below
            // qualifies the class name.
            string AppName = mySetting.IniReadValue("AppSetting", "ClientName");
            if (!string.IsNullOrWhiteSpace(AppName))
            {
                SaveSettingData.AppName = AppName;
            }

            // Reset to HD on every load; it is not read from any file.
            VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.HD;
            // Each key is read twice: once to test it for blank, and again to convert it.
            if (!string.IsNullOrWhiteSpace(mySetting.IniReadValue("PlayerSetting", "IsHardDecoder")))
            {
                SaveSettingData.IsHardDecoder = mySetting.IniReadValue("PlayerSetting", "IsHardDecoder") == "1" ? true : false;
            }
			
			// Same pattern as the decoder flag: blank keeps the default false, "1" gives true, and
			// any other text gives false.
			if (!string.IsNullOrWhiteSpace(mySetting.IniReadValue("PlayerSetting", "IsGaussiblurFilter")))
            {
                SaveSettingData.IsGaussiblurFilter = mySetting.IniReadValue("PlayerSetting", "IsGaussiblurFilter") == "1" ? true : false;
            }

            if (!string.IsNullOrWhiteSpace(mySetting.IniReadValue("PlayerSetting", "IsDebug")))
            {
                SaveSettingData.IsDebug = mySetting.IniReadValue("PlayerSetting", "IsDebug") == "1" ? true : false;
                // IsNormal changes only when the IsDebug key exists. Without that key it keeps its
                // initial false, even though IsDebug is also false.
                SaveSettingData.IsNormal = !SaveSettingData.IsDebug;
            }


            // Example: a stored "3" sets VideoPopUpSwitch to 3.
            if (!string.IsNullOrWhiteSpace(mySetting.IniReadValue("PlayerSetting", "VideoPopUpSwitch")))
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, which aborts the
                // remaining load.
                SaveSettingData.VideoPopUpSwitch = Convert.ToInt32(mySetting.IniReadValue("PlayerSetting", "VideoPopUpSwitch"));
            }

            if (!string.IsNullOrWhiteSpace(mySetting.IniReadValue("PlayerSetting", "IsRealTimeVideoPopupWindowLoad")))
            {
                SaveSettingData.IsRealTimeVideoPopupWindowLoad = Convert.ToInt32(mySetting.IniReadValue("PlayerSetting", "IsRealTimeVideoPopupWindowLoad"));
            }

            // Runs after IsDebug has been read, so the file value decides the level: 0 when
            // debugging, 1 otherwise.
            LogHelper.setLevel((IsDebug ? 0 : 1));

            // Read after the log level is chosen, so this value cannot influence the level.
            if (!string.IsNullOrWhiteSpace(mySetting.IniReadValue("PlayerSetting", "IsDebugVis")))
            {
                SaveSettingData.IsDebugVis = mySetting.IniReadValue("PlayerSetting", "IsDebugVis") == "1" ? true : false;
            }

            // Returning here skips both the per-user values and the logical processor query.
            if (RunDataMgr.login == null)
            {
                return;
            }
            // Built with the same formula as in SaveSetting, so load and save address the same
            // per-user file.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + RunDataMgr.login.mobileName + ".ini";

            IniHelper myIni = new IniHelper(path);
            // These flags have no emptiness check. A missing file or key makes them false, not
            // their field initialisers.
            SaveSettingData.IsWaterMarkEnable = myIni.IniReadValue("WaterMarkSetting", "IsWaterMarkEnable") == "1" ? true : false;
            SaveSettingData.IsVideoMaxDuration = myIni.IniReadValue("VideoPictureSetting", "IsVideoMaxDuration") == "1" ? true : false;
            SaveSettingData.IsSnapshotEditing = myIni.IniReadValue("VideoPictureSetting", "IsSnapshotEditing") == "1" ? true : false;
            SaveSettingData.IsSnapshotShowWindow = myIni.IniReadValue("VideoPictureSetting", "IsSnapshotShowWindow") == "1" ? true : false;
            SaveSettingData.IsPatrolTimesLimit = myIni.IniReadValue("PatrolSetting", "IsPatrolTimesLimit") == "1" ? true : false;
            SaveSettingData.IsOnlineReminder = myIni.IniReadValue("MessageAlertSetting", "IsOnlineReminder") == "1" ? true : false;
            SaveSettingData.IsOfflineReminder = myIni.IniReadValue("MessageAlertSetting", "IsOfflineReminder") == "1" ? true : false;
            SaveSettingData.IsNetWorkSpeed = myIni.IniReadValue("MoreSetting", "IsNetWorkSpeed") == "1" ? true : false;
            // String settings are copied verbatim. Nothing checks that they are numbers or that
            // the folders exist.
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("VideoPictureSetting", "VideoMaxDurationMinute")))
            {
                SaveSettingData.VideoMaxDurationMinute = myIni.IniReadValue("VideoPictureSetting", "VideoMaxDurationMinute");
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("FilePathSetting", "VideoFilePath")))
            {
                SaveSettingData.VideoFilePath = myIni.IniReadValue("FilePathSetting", "VideoFilePath");
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("FilePathSetting", "SnapshotFilePath")))
            {
                SaveSettingData.SnapshotFilePath = myIni.IniReadValue("FilePathSetting", "SnapshotFilePath");
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("FilePathSetting", "DownLoadFilePath")))
            {
                SaveSettingData.DownLoadFilePath = myIni.IniReadValue("FilePathSetting", "DownLoadFilePath");
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("PatrolSetting", "PatrolInterval")))
            {
                SaveSettingData.PatrolInterval = myIni.IniReadValue("PatrolSetting", "PatrolInterval");
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("PatrolSetting", "PatrolTimes")))
            {
                SaveSettingData.PatrolTimes = myIni.IniReadValue("PatrolSetting", "PatrolTimes");
            }
            // Because these flags use an emptiness check, after an account switch a missing key
            // keeps the previous account's value. The unchecked flags above reset to false
            // instead.
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("FaceAISetting", "IsFaceAIAlarmMsg")))
            {
                SaveSettingData.IsFaceAIAlarmMsg = myIni.IniReadValue("FaceAISetting", "IsFaceAIAlarmMsg") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("CarAISetting", "IsCarAIAlarmMsg")))
            {
                SaveSettingData.IsCarAIAlarmMsg = myIni.IniReadValue("CarAISetting", "IsCarAIAlarmMsg") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("JpushSetting", "MsgCloseMethod")))
            {
                // int.Parse throws on non-numeric text and stops everything after it, including
                // the guide flags.
                SaveSettingData.MsgCloseMethod = int.Parse(myIni.IniReadValue("JpushSetting", "MsgCloseMethod"));
            }
            // Example: a stored "0" gives true, and "1" or any other non-blank text gives false.
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("PlayerSetting", "IsDefaultLiveBackground")))
            {
                SaveSettingData.IsDefaultLiveBackground = myIni.IniReadValue("PlayerSetting", "IsDefaultLiveBackground") == "0" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("JpushSetting", "IsHasSound")))
            {
                SaveSettingData.IsHasSound = myIni.IniReadValue("JpushSetting", "IsHasSound") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("VersionGuide", "IsGuideRead230")))
            {
                SaveSettingData.IsGuideRead = myIni.IniReadValue("VersionGuide", "IsGuideRead230") == "1" ? true : false;
            }
            // A stored "1" gives DefaultIndex 1. Non-numeric text throws here, and the remaining
            // keys are then skipped.
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("VersionGuide", "HomeIndex")))
            {
                SaveSettingData.DefaultIndex = int.Parse(myIni.IniReadValue("VersionGuide", "HomeIndex"));
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("VersionGuide", "IsGuideRead263")))
            {
                SaveSettingData.IsGuideRead263 = myIni.IniReadValue("VersionGuide", "IsGuideRead263") == "1" ? true : false;
            }
            // Inverted like IsDefaultLiveBackground: "0" gives true, and any other non-blank text
            // gives false.
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("NetWorkSetting", "IsPublicNetType")))
            {
                SaveSettingData.IsPublicNetType = myIni.IniReadValue("NetWorkSetting", "IsPublicNetType") == "0" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("PlayerSetting", "IsDeviceNameVis")))
            {
                SaveSettingData.IsDeviceNameVis = myIni.IniReadValue("PlayerSetting", "IsDeviceNameVis") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("PlayerSetting", "IsLiveSensitive")))
            {
                SaveSettingData.IsLiveSensitive = myIni.IniReadValue("PlayerSetting", "IsLiveSensitive") == "1" ? true : false;
            }

            // Queried through WMI on every load. It is 0 if no row comes back and 1 if the query
            // fails.
            SaveSettingData.logicalProcessorsCount = logicalProcessors();
        }

        /// <summary>
        /// 连接socket服务器
        /// </summary>
        static void ConnectToServer(string host, int port)
        {
            // A new client replaces the field on each call. Connect blocks until it succeeds or
            // throws, and no exception is caught here, so callers see the failure.
            tcpClient = new TcpClient();
            tcpClient.Connect(host, port);
        }

        /// <summary>
        /// 向服务器发送数据
        /// </summary>
        static void SendData(string data)
        {
            if (tcpClient != null && tcpClient.Connected)
            {
                NetworkStream stream = tcpClient.GetStream();
                // The text is sent as raw UTF-8 bytes with no length prefix or terminator, so the
                // receiver must find message boundaries itself.
                byte[] dataBytes = Encoding.UTF8.GetBytes(data);
                stream.Write(dataBytes, 0, dataBytes.Length);
            }
        }


        /// <summary>
        /// Needs no login and creates no folder. A blank or missing key keeps the current
        /// ChannelNumber.
        /// </summary>
        public static void LoadChannelSettingData()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + "ChannelSetting.ini";
            IniHelper myIni = new IniHelper(path);
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("ChannelSetting", "ChannelNumber")))
            {
                SaveSettingData.ChannelNumber = myIni.IniReadValue("ChannelSetting", "ChannelNumber");
            }
        }

        /// <summary>
        /// Ensures IniConfig exists before reading, mirroring SaveDataTransferNoticeSetting.
        /// </summary>
        public static void LoadDataTransferNoticeSettingData()
        {

            string baseDirectory = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");
            if (!Directory.Exists(baseDirectory))
            {
                Directory.CreateDirectory(baseDirectory);
            }

            string path = $"{baseDirectory}\\DataTransferNoticeSetting.ini";
            IniHelper myIni = new IniHelper(path);
            if (!string.IsNullOrWhiteSpace(myIni.IniReadValue("DataTransferNoticeSetting", "IsDataTransferNoticeRead")))
            {
                SaveSettingData.IsDataTransferNoticeRead = myIni.IniReadValue("DataTransferNoticeSetting", "IsDataTransferNoticeRead") == "1" ? true : false;
            }

        }

        /// <summary>
        /// Decides whether hardware decoding suits this machine. It returns false when physical
        /// memory is below 8 or when every video controller name contains a blacklist entry. It
        /// returns true once any controller matches no entry, and also when WMI lists no
        /// controllers, since the flag starts true. Any exception gives false.
        /// </summary>
        private static bool gpu()
        {
            try
            {
                if (ComputerSignHelper.GetTotalPhysicalMemory() < 8.0f)
                {
                    LogHelper.WriteLog($"该硬盘内存不足8G");
                    return false;
                }

                bool xiankaIsSupper = true;
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_VideoController");

                // The six blacklist groups are merged into one list, so a match against any group
                // counts as unsupported.
                dxva_blacklist dxva_blacklist = new dxva_blacklist();
                List<string> list = new List<string>();
                list.AddRange(dxva_blacklist.NoDriver);
                list.AddRange(dxva_blacklist.AmdDecoder);
                list.AddRange(dxva_blacklist.intelDecoder);
                list.AddRange(dxva_blacklist.NVIDIADecoder);
                list.AddRange(dxva_blacklist.VLCAnyDecoder);
                list.AddRange(dxva_blacklist.VLCNoHevc);
                foreach (var queryObj in searcher.Get())
                {
                    // The name is normalised by lowercasing, trimming and removing spaces. A
                    // controller with no Name throws here, and the catch below then returns false.
                    string newxiankaName = queryObj["Name"].ToString().ToLower().Trim().Replace(" ", "");
                    // Reset for each controller so that one match does not carry over to the next.
                    xiankaIsSupper = true;
                    LogHelper.WriteLog("xianka:" + newxiankaName);
                    foreach (string xinaka in list)
                    {
                        // Entries are normalised the same way. Example: "Vendor Model 100" becomes
                        // "vendormodel100", and an entry "Model 100" becomes "model100", a
                        // substring that marks it unsupported.
                        if (newxiankaName.Contains(xinaka.ToLower().Trim().Replace(" ", "")))
                        {
                            xiankaIsSupper = false;
                            break;
                        }
                    }

                    // Stops at the first controller that matches no entry, so one supported
                    // controller is enough.
                    if (xiankaIsSupper)
                    {
                        break;
                    }
                }

                if (!xiankaIsSupper)
                {
                    LogHelper.WriteLog($"该显卡对硬解的支持不是很友好");
                }
                return xiankaIsSupper;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the logical processor count from Win32_ComputerSystem. With several rows, the last
        /// one wins.
        /// </summary>
        private static int logicalProcessors()
        {
            try
            {
                int logicalProcessorsCount = 0;
                foreach (var item in new ManagementObjectSearcher("Select * from Win32_ComputerSystem").Get())
                {
                    // The value is converted from its string form. A missing property throws, and
                    // the catch returns 1.
                    logicalProcessorsCount = Convert.ToInt32(item["NumberOfLogicalProcessors"].ToString());
                }
                return logicalProcessorsCount;
            }
            catch
            {
                return 1;
            }
        }

        // members carried over from SaveSettingData.cs, a repeat of this class left out of the build

        /// <summary>
        /// 是否默认展开高级设置
        /// </summary>
        public static bool IsDefaultHigh;

        /// <summary>
        /// 是否开启消息提醒：AI守护提醒
        /// </summary>
        public static bool IsMsgPush;
    }
}
