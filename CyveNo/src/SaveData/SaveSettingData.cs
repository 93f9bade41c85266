/*
 * Keeps application-wide and per-user settings in static fields and persists them to INI files
 * through IniHelper. The Save methods write the current static values, and the Load methods read
 * them back, usually keeping the existing value when a key is blank. There are three stores:
 * AppName.ini and DataTransferNoticeSetting.ini in an IniConfig folder under the application base
 * directory, a per-user file named after login.mobileName under the Personal folder, and
 * ChannelSetting.ini in the same Personal subfolder. The per-user parts of SaveSetting and
 * LoadSettingData run only when RunDataMgr.login is set, and LoadSettingData also queries WMI to
 * choose player defaults and to count logical processors.
 */
using IModelDataHandle.RunData;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using DrareTra;
using DrareTra.Helpers;
using CyveNo.ViewModels;

namespace CyveNo.SaveData
{
    /// <summary>
    /// All members are static, so every caller shares one copy of the settings, and a Load call
    /// overwrites whatever values were there before.
    /// </summary>
    public class SaveSettingData
    {
        #region Normal Setting

        /// <summary>
        /// Persisted under the VersionGuide section with the key IsGuideRead230, not under its own
        /// name, and loaded only when that key is non-blank.
        /// </summary>
        public static bool IsGuideRead;

        /// <summary>
        /// 是否开启水印
        /// </summary>
        public static bool IsWaterMarkEnable;
        /// <summary>
        /// 视频截取最大分钟数
        /// </summary>
        public static bool IsVideoMaxDuration;
        /// <summary>
        /// 截图是否按编辑过的截图存储
        /// </summary>
        public static bool IsSnapshotEditing;
        /// <summary>
        /// 截图后是否弹出窗体
        /// </summary>
        public static bool IsSnapshotShowWindow;


        /// <summary>
        /// Saved as the HomeIndex key and read back with Int32.Parse, so a non-numeric stored value
        /// throws out of LoadSettingData.
        /// </summary>
        public static int DefaultIndex = 1;

        /// <summary>
        /// 视频截取最大分钟数
        /// </summary>
        public static string VideoMaxDurationMinute = "10";

        /// <summary>
        /// 视频保存的路径
        /// </summary>
        public static string VideoFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\Video";
        /// <summary>
        /// 截图保存的路径
        /// </summary>
        public static string SnapshotFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\Picture";
        /// <summary>
        /// 文件下载缓冲保存路径
        /// </summary>
        public static string DownLoadFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\DownLoad";

        /// <summary>
        /// 巡航间隔
        /// </summary>
        public static string PatrolInterval = "10";

        /// <summary>
        /// 巡航轮数
        /// </summary>
        public static string PatrolTimes = "-1";

        /// <summary>
        /// 是否限制巡航轮数
        /// </summary>
        public static bool IsPatrolTimesLimit;

        /// <summary>
        /// 是否开启消息提醒：在线提醒
        /// </summary>
        public static bool IsOnlineReminder;
        /// <summary>
        /// 是否开启消息提醒：离线提醒
        /// </summary>
        public static bool IsOfflineReminder;

        /// <summary>
        /// 通道号
        /// </summary>
        public static string ChannelNumber;

        /// <summary>
        /// 应用版本
        /// </summary>
        public static string AppVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString();

        /// <summary>
        /// 应用名称
        /// </summary>
        public static string AppName = "视频监控客户端";

        /// <summary>
        /// Logo
        /// </summary>
        public static LogoEnum logoEnum = LogoEnum.Default;

        /// <summary>
        /// 是否开启网速监测
        /// </summary>
        public static bool IsNetWorkSpeed;

        /// <summary>
        /// 是否默认展开高级设置
        /// </summary>
        public static bool IsDefaultHigh;
        /// <summary>
        /// cpu逻辑处理器数量
        /// </summary>
        public static int logicalProcessorsCount;
        /// <summary>
        /// 是否启用硬解码能力
        /// </summary>
        public static bool IsHardDecoder = true;

        /// <summary>
        /// 是否开启人脸守护消息推送
        /// </summary>
        public static bool IsFaceAIAlarmMsg;

        /// <summary>
        /// 是否开启智能分析 - 车牌分析 消息推送
        /// </summary>
        public static bool IsCarAIAlarmMsg;

        /// <summary>
        /// 是否开启消息提醒：AI守护提醒
        /// </summary>
        public static bool IsMsgPush;

        /// <summary>
        /// 是否开启默认直播背景
        /// </summary>
        public static bool IsDefaultLiveBackground = true;

        /// <summary>
        /// 是否开启流量提醒
        /// </summary>
        public static bool IsDataTransferNoticeRead = false;
        /// <summary>
        /// 消息提醒是否有声音
        /// </summary>
        public static bool IsHasSound = false;
        #endregion
        #region 保存数据

        /// <summary>
        /// Writes the per-user settings to the INI file of the logged-in user, encoding each
        /// boolean as "1" or "0" except IsDefaultLiveBackground, which is inverted.
        /// </summary>
        public static void SaveSetting()
        {
            string path = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            var login = RunDataMgr.login;
            // With no logged-in user there is no file name to write to, so the method returns and
            // nothing is saved, although the IniConfig folder has already been created.
            if (login == null)
            {
                return;
            }

            // The file is Personal\<assembly name>\<mobileName>.ini, so each mobileName gets its
            // own settings file and switching users switches files.
            IniHelper iniHelperUser = new IniHelper(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + login.mobileName + ".ini");
            //普通设置
            iniHelperUser.IniWriteValue("WaterMarkSetting", "IsWaterMarkEnable", IsWaterMarkEnable ? "1" : "0");
            iniHelperUser.IniWriteValue("VideoPictureSetting", "IsVideoMaxDuration", IsVideoMaxDuration ? "1" : "0");
            iniHelperUser.IniWriteValue("VideoPictureSetting", "IsSnapshotEditing", IsSnapshotEditing ? "1" : "0");
            iniHelperUser.IniWriteValue("VideoPictureSetting", "IsSnapshotShowWindow", IsSnapshotShowWindow ? "1" : "0");
            // Minutes, patrol values and paths are written as the raw strings held in the fields,
            // with no validation.
            iniHelperUser.IniWriteValue("VideoPictureSetting", "VideoMaxDurationMinute", VideoMaxDurationMinute);
            iniHelperUser.IniWriteValue("FilePathSetting", "VideoFilePath", VideoFilePath);
            iniHelperUser.IniWriteValue("FilePathSetting", "SnapshotFilePath", SnapshotFilePath);
            iniHelperUser.IniWriteValue("FilePathSetting", "DownLoadFilePath", DownLoadFilePath);
            iniHelperUser.IniWriteValue("PatrolSetting", "PatrolInterval", PatrolInterval);
            iniHelperUser.IniWriteValue("PatrolSetting", "PatrolTimes", PatrolTimes);
            iniHelperUser.IniWriteValue("PatrolSetting", "IsPatrolTimesLimit", IsPatrolTimesLimit ? "1" : "0");

            iniHelperUser.IniWriteValue("MessageAlertSetting", "IsOnlineReminder", IsOnlineReminder ? "1" : "0");
            iniHelperUser.IniWriteValue("MessageAlertSetting", "IsOfflineReminder", IsOfflineReminder ? "1" : "0");

            // LoadSettingData never reads this key back; AppVersion always comes from the
            // windowAppVersion app setting when the type is initialized.
            iniHelperUser.IniWriteValue("AppUpdateSetting", "AppVersion", AppVersion);

            iniHelperUser.IniWriteValue("MoreSetting", "IsNetWorkSpeed", IsNetWorkSpeed ? "1" : "0");
            iniHelperUser.IniWriteValue("FaceAISetting", "IsFaceAIAlarmMsg", IsFaceAIAlarmMsg ? "1" : "0");
            iniHelperUser.IniWriteValue("CarAISetting", "IsCarAIAlarmMsg", IsCarAIAlarmMsg ? "1" : "0");
            iniHelperUser.IniWriteValue("JpushSetting", "IsMsgPush", IsMsgPush ? "1" : "0");
            iniHelperUser.IniWriteValue("PlayerSetting", "IsDefaultLiveBackground", IsDefaultLiveBackground ? "0" : "1");
            iniHelperUser.IniWriteValue("JpushSetting", "IsHasSound", IsHasSound ? "1" : "0");
            iniHelperUser.IniWriteValue("VersionGuide", "IsGuideRead230", IsGuideRead ? "1" : "0");
            iniHelperUser.IniWriteValue("VersionGuide", "HomeIndex", DefaultIndex.ToString());

        }
        /// <summary>
        /// Writes app-wide settings that need no login: the client name, the logo and the
        /// hardware-decoder flag, all in IniConfig\AppName.ini.
        /// </summary>
        public static void SaveAppSetting()
        {
            string path = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            IniHelper iniHelperApp = new IniHelper(path + "\\"+ "AppName.ini");
            iniHelperApp.IniWriteValue("AppSetting", "ClientName", AppName);
            iniHelperApp.IniWriteValue("AppSetting", "LogoEnum", logoEnum.ToString());

            //播放器设置
            iniHelperApp.IniWriteValue("PlayerSetting", "IsHardDecoder", IsHardDecoder ? "1" : "0");
        }
        /// <summary>
        /// Writes the channel number to a fixed file shared by all users; unlike the other Save
        /// methods, it creates no directory first.
        /// </summary>
        public static void SaveChannelSetting()
        {
            IniHelper iniHelper = new IniHelper(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + "ChannelSetting.ini");

            // ChannelNumber has no initializer, so it stays null unless it was set or loaded.
            iniHelper.IniWriteValue("ChannelSetting", "ChannelNumber", ChannelNumber);
        }
        /// <summary>
        /// Saves the data-transfer notice flag as "1" or "0" in its own file under IniConfig,
        /// independent of the logged-in user.
        /// </summary>
        public static void SaveDataTransferNoticeSetting()
        {
            string path = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            IniHelper iniHelperApp = new IniHelper(path + "\\" + "DataTransferNoticeSetting.ini");
            iniHelperApp.IniWriteValue("DataTransferNoticeSetting", "IsDataTransferNoticeRead", IsDataTransferNoticeRead ? "1" : "0");
        }

        #endregion

        #region 读取数据
        /// <summary>
        /// Loads the app-wide values first, then applies the hardware-based player default, and
        /// then loads the per-user values only if a user is logged in. That means
        /// logicalProcessorsCount is set only on the logged-in path.
        /// </summary>
        public static void LoadSettingData()
        {
            string path = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            IniHelper iniHelperApp = new IniHelper(path + "\\" + "AppName.ini");

            string logoEnum1 = iniHelperApp.IniReadValue("AppSetting", "LogoEnum");
            if (!string.IsNullOrWhiteSpace(logoEnum1))
            {
                // Enum.Parse is case-sensitive and throws for a name that is not a LogoEnum
                // member, so a hand-edited value stops the whole load at this point.
                logoEnum = (LogoEnum)Enum.Parse(typeof(LogoEnum), logoEnum1);
            }
            string client = iniHelperApp.IniReadValue("AppSetting", "ClientName");
            if (!string.IsNullOrWhiteSpace(client))
            {
                AppName = client;
            }

            //第一次启动程序：没有存配置文件的时候：先判断是不是要改变播放器高级设置
            IsDefaultHigh = gpu();

            // Runs on every load, before any saved player setting is read. A machine that passes
            // gpu() gets SD, and every other machine gets AutoSD.
            CyveNo.Views.MultiLivePlay.VlcPlayerBlockItemVM.DefaultSettingResolution = IsDefaultHigh ? CyveNo.Views.MultiLivePlay.ResolutionTypeEnum.SD : CyveNo.Views.MultiLivePlay.ResolutionTypeEnum.AutoSD;



            // A blank key keeps the default of true; any stored value other than "1", including
            // unexpected text, turns hardware decoding off.
            if (!string.IsNullOrWhiteSpace(iniHelperApp.IniReadValue("PlayerSetting", "IsHardDecoder")))
            {
                IsHardDecoder = iniHelperApp.IniReadValue("PlayerSetting", "IsHardDecoder") == "1" ? true : false;
            }

            var login = RunDataMgr.login;
            if (login == null)
            {
                // An early return here skips all per-user values and the processor count, which
                // then stays at its default of 0.
                return;
            }
            System.String Guid_tmp = login.mobileName;

            IniHelper iniHelperUser = new IniHelper(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + Guid_tmp + ".ini");
            //普通设置
            IsWaterMarkEnable = iniHelperUser.IniReadValue("WaterMarkSetting", "IsWaterMarkEnable") == "1" ? true : false;
            // These flags are read without a blank check, so a missing key gives false and
            // overwrites the current value, even one set earlier in the session.
            IsVideoMaxDuration = iniHelperUser.IniReadValue("VideoPictureSetting", "IsVideoMaxDuration") == "1" ? true : false;
            IsSnapshotEditing = iniHelperUser.IniReadValue("VideoPictureSetting", "IsSnapshotEditing") == "1" ? true : false;
            IsSnapshotShowWindow = iniHelperUser.IniReadValue("VideoPictureSetting", "IsSnapshotShowWindow") == "1" ? true : false;
            IsPatrolTimesLimit = iniHelperUser.IniReadValue("PatrolSetting", "IsPatrolTimesLimit") == "1" ? true : false;

            IsOnlineReminder = iniHelperUser.IniReadValue("MessageAlertSetting", "IsOnlineReminder") == "1" ? true : false;
            IsOfflineReminder = iniHelperUser.IniReadValue("MessageAlertSetting", "IsOfflineReminder") == "1" ? true : false;
            IsNetWorkSpeed = iniHelperUser.IniReadValue("MoreSetting", "IsNetWorkSpeed") == "1" ? true : false;

            // The string settings are replaced only by non-blank values. A fresh user file
            // therefore keeps the defaults, such as "10" minutes or the Personal\<assembly>\Video
            // path.
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("VideoPictureSetting", "VideoMaxDurationMinute")))
            {
                VideoMaxDurationMinute = iniHelperUser.IniReadValue("VideoPictureSetting", "VideoMaxDurationMinute");
            }

            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("FilePathSetting", "VideoFilePath")))
            {
                VideoFilePath = iniHelperUser.IniReadValue("FilePathSetting", "VideoFilePath");
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("FilePathSetting", "SnapshotFilePath")))
            {
                SnapshotFilePath = iniHelperUser.IniReadValue("FilePathSetting", "SnapshotFilePath");
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("FilePathSetting", "DownLoadFilePath")))
            {
                DownLoadFilePath = iniHelperUser.IniReadValue("FilePathSetting", "DownLoadFilePath");
            }

            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("PatrolSetting", "PatrolInterval")))
            {
                PatrolInterval = iniHelperUser.IniReadValue("PatrolSetting", "PatrolInterval");
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("PatrolSetting", "PatrolTimes")))
            {
                PatrolTimes = iniHelperUser.IniReadValue("PatrolSetting", "PatrolTimes");
            }

            // Unlike the flags above, these booleans keep their current value when the key is
            // blank. For example, IsDefaultLiveBackground stays true for a user with no saved
            // file.
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("FaceAISetting", "IsFaceAIAlarmMsg")))
            {
                IsFaceAIAlarmMsg = iniHelperUser.IniReadValue("FaceAISetting", "IsFaceAIAlarmMsg") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("CarAISetting", "IsCarAIAlarmMsg")))
            {
                IsCarAIAlarmMsg = iniHelperUser.IniReadValue("CarAISetting", "IsCarAIAlarmMsg") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("JpushSetting", "IsMsgPush")))
            {
                IsMsgPush = iniHelperUser.IniReadValue("JpushSetting", "IsMsgPush") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("PlayerSetting", "IsDefaultLiveBackground")))
            {
                IsDefaultLiveBackground = iniHelperUser.IniReadValue("PlayerSetting", "IsDefaultLiveBackground") == "0" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("JpushSetting", "IsHasSound")))
            {
                IsHasSound = iniHelperUser.IniReadValue("JpushSetting", "IsHasSound") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("VersionGuide", "IsGuideRead230")))
            {
                IsGuideRead = iniHelperUser.IniReadValue("VersionGuide", "IsGuideRead230") == "1" ? true : false;
            }
            if (!string.IsNullOrWhiteSpace(iniHelperUser.IniReadValue("VersionGuide", "HomeIndex")))
            {
                // Int32.Parse throws FormatException on text like "abc", which would also skip the
                // processor count below.
                DefaultIndex = Int32.Parse(iniHelperUser.IniReadValue("VersionGuide", "HomeIndex"));

            }
            // Uses WMI to fill the processor count; see logicalProcessors for what is returned on
            // failure or when nothing is found.
            logicalProcessorsCount = logicalProcessors();
        }
        /// <summary>
        /// Reads the shared channel number and leaves ChannelNumber unchanged when the key is
        /// blank.
        /// </summary>
        public static void LoadChannelSettingData()
        {
            IniHelper iniHelper = new IniHelper(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + "ChannelSetting.ini");

            if (!string.IsNullOrWhiteSpace(iniHelper.IniReadValue("ChannelSetting", "ChannelNumber")))
            {
                ChannelNumber = iniHelper.IniReadValue("ChannelSetting", "ChannelNumber");
            }
        }
        /// <summary>
        /// Loads the data-transfer notice flag from IniConfig. When the key is blank, the flag
        /// keeps its current value, which is false by default.
        /// </summary>
        public static void LoadDataTransferNoticeSettingData()
        {
            string path = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "IniConfig");

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            IniHelper iniHelperApp = new IniHelper(path + "\\" + "DataTransferNoticeSetting.ini");
            string IsDataTransferNoticeReadIni = iniHelperApp.IniReadValue("DataTransferNoticeSetting", "IsDataTransferNoticeRead");
            if (!string.IsNullOrWhiteSpace(IsDataTransferNoticeReadIni))
            {
                IsDataTransferNoticeRead = IsDataTransferNoticeReadIni == "1" ? true : false;
            }
        }
        #endregion

        /// <summary>
        /// Decides whether hardware decoding looks suitable: it returns true only when memory
        /// passes the threshold and at least one video controller name matches no blacklist entry.
        /// Any exception, including a WMI failure, gives false.
        /// </summary>
        private static bool gpu()
        {
            try
            {
                // The threshold compares the helper's result with 8; the log text treats this as 8
                // GB.
                if (ComputerSignHelper.GetTotalPhysicalMemory() < 8)
                {
                    LogHelper.WriteLog("该硬盘内存不足8G", LogType.DEBUG);

                    return false;
                }
                // Starts as true, so if WMI reports no video controllers the loop never runs and
                // the method returns true.
                bool ischeck = true;
                //获得显卡信息
                System.Management.ManagementObjectSearcher driverInfo = new System.Management.ManagementObjectSearcher("select * from Win32_VideoController");
                dxva_blacklist dxva_blackLlst = new dxva_blacklist();
                List<string> blacklist = new List<string>();
                // The blacklist combines the six entry lists of dxva_blacklist, so a match against
                // any one of them rejects a controller.
                blacklist.AddRange(dxva_blackLlst.NoDriver);
                blacklist.AddRange(dxva_blackLlst.AmdDecoder);
                blacklist.AddRange(dxva_blackLlst.intelDecoder);
                blacklist.AddRange(dxva_blackLlst.NVIDIADecoder);
                blacklist.AddRange(dxva_blackLlst.VLCAnyDecoder);
                blacklist.AddRange(dxva_blackLlst.VLCNoHevc);
                foreach (System.Management.ManagementBaseObject mo in driverInfo.Get())
                {
                    // The name is lowercased, trimmed and stripped of spaces, and the same is done
                    // to each entry, so "Foo Bar 10" and "foobar10" compare equal. A null Name
                    // throws here and falls through to the catch, which returns false.
                    string MName = ((System.Management.ManagementObject)mo)["Name"].ToString().ToLower().Trim().Replace(" ", "");
                    // The flag is reset for each controller, so one blacklisted adapter does not
                    // count against the next.
                    ischeck = true;
                    LogHelper.WriteLog("xianka:" + MName, LogType.DEBUG);
                    foreach (string item in blacklist)
                    {
                        // This is a substring test: an entry "foo" rejects any controller whose
                        // normalized name contains "foo", such as "foobar".
                        if (MName.Contains(item.ToLower().Trim().Replace(" ", "")))
                        {
                            ischeck = false;
                            break;
                        }
                    }
                    if (ischeck)
                    {
                        // The first controller that clears every entry ends the search with true.
                        // For example, if the first adapter is blacklisted and the second is not,
                        // the result is true.
                        break;
                    }

                }
                if (!ischeck)
                {
                    LogHelper.WriteLog("该显卡对硬解的支持不是很友好", LogType.DEBUG);
                }
                return ischeck;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns NumberOfLogicalProcessors from Win32_ComputerSystem. It returns 0 when the query
        /// gives no instances and 1 when any exception occurs.
        /// </summary>
        private static int logicalProcessors()
        {
            try
            {
                int count = 0;
                System.Management.ManagementObjectSearcher driverInfo = new System.Management.ManagementObjectSearcher("Select * from Win32_ComputerSystem");
                foreach (System.Management.ManagementBaseObject mo in driverInfo.Get())
                {
                    // Each instance overwrites count, so if several instances were returned, only
                    // the last one's value would be kept.
                    count = Convert.ToInt32(mo["NumberOfLogicalProcessors"].ToString());
                }
                return count;
            }
            catch
            {
                return 1;
            }
        }
    }
}
