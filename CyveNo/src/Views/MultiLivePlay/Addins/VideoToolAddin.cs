/*
 * Takes snapshots and recordings from one block's VLC player and reports the outcome through
 * callbacks and events. SnapShot writes a dated JPEG and calls back once the file exists.
 * SnapShotTemp writes a per-device image and registers it with DeviceBackGroundImageMgr.
 * StartRecord turns recording on in a background task and starts a one-second timer only after the
 * player reports key frame sync; each tick raises RecordingProgress and may end the recording at a
 * configured length. StopRecord runs once per recording, turns recording off, has
 * HandleVideoRecord convert the capture to MP4, then renames or deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using IModelDataHandle.RunData;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay;
using IModelDataHandle.NetData.AlroRen;
using DrareTra.Net;
using DrareTra.Event;
using DrareTra.Enums;
using System.Reflection;
using System.Diagnostics;
using System.Text.RegularExpressions;
using DrareTra.Contracts;
using CyveNo.SaveData;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 视频工具插件
    /// </summary>
    public class VideoToolAddin : AddinAbstract
    {
        /// <summary>
        /// Folder and base file name of the current recording. StartRecord sets both and StopRecord
        /// sets both to null, and a non-blank name is what IsRecording reports.
        /// </summary>
        private string _recordingFolderPath;

        private string _recordingFileName;

        /// <summary>
        /// Counts up by one on each timer tick, so it holds the whole seconds since key frame sync.
        /// </summary>
        private double _recordedSeconds;

        /// <summary>
        /// Set to true only when StartRecord saw key frame sync; StopRecord treats false as a
        /// failed recording.
        /// </summary>
        private bool m_IsBeginRecordVideo;

        /// <summary>
        /// The StartRecord task checks this flag before turning recording on. StopRecord sets it
        /// and resets it to false in both of its branches.
        /// </summary>
        private bool m_IsStopRecordVideo;

        /// <summary>
        /// Holds 0 or 1 and is swapped with Interlocked. StartRecord resets it to 0, and the first
        /// StopRecord after that sets it to 1, so a manual stop and a timer stop cannot both run.
        /// </summary>
        private int _stopRequested;

        private Timer _recordTimer = new Timer();

        public VideoToolAddin(VlcPlayerBlockItemVM block)
            : base(block)
        {
            this._recordTimer = new Timer();
            // Ticks once per second. The Elapsed event of a System.Timers.Timer is raised on a
            // thread-pool thread, not the UI thread.
            this._recordTimer.Interval = 1000;
            this._recordTimer.Elapsed += new ElapsedEventHandler(_recordTimer_Elapsed);
        }

        /// <summary>
        /// Starts as -1 until CallBackGetDeviceType stores the reported type.
        /// </summary>
        string urlType = "-1";

        /// <summary>
        /// async void, so the callback is the only way to learn the result. If the file never
        /// appears after a successful capture, the callback is called with false.
        /// </summary>
        public async void SnapShot(Action<bool, string, string> callback)
        {
            IVlcPlayer player = this.PBlock.VlcPlayerCtl.VlcPlayer;
            // A missing date is filled with today's date as yyyyMMdd and written back to the
            // shared RunDataMgr, so later snapshots and recordings reuse it.
            if (IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate == null)
            {
                IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate = System.DateTime.Now.ToString("yyyyMMdd");
            }
            
            string snapshotCurrentFileDirPath = CyveNo.SaveData.SaveSettingData.SnapshotFilePath + "\\" + RunDataMgr.login.mobileName + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName 
                + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentDeviceCode + "\\" + "live";
            snapshotCurrentFileDirPath = CyveNo.ViewModels.CommonBase.GetStringFilePath(
                snapshotCurrentFileDirPath);
            Console.WriteLine(snapshotCurrentFileDirPath);
            if (!Directory.Exists(snapshotCurrentFileDirPath))
            {
                Directory.CreateDirectory(snapshotCurrentFileDirPath);
            }

            string deviceName = IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName;
            // Device names longer than 20 characters are cut to their first 20 before being used
            // in the file name.
            deviceName = (deviceName.Length > 20 ? deviceName.Substring(0, 20) : deviceName);


            // The name has one-second resolution, so two snapshots of the same device within the
            // same second get the same name.
            string filename = deviceName + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            filename = CyveNo.ViewModels.CommonBase.GetStringFilePath(filename);
            bool ok = false;
            if (player != null)
            {
                Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename);
                ok = player.VideoTakeSnapShot(snapshotCurrentFileDirPath, filename);
                Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename + "完毕");
            }

            if (ok == false)
            {
                // A null player leaves ok false, so the callback reports failure without any
                // capture.
                callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
                return;
            }

            string image_name = snapshotCurrentFileDirPath + "\\" + filename;

            // After VideoTakeSnapShot returns true, the method waits for the file to exist,
            // passing a limit of 2 to WaitForTrue, before deciding the result.
            await DrareTra.Helpers.CodingHelper.WaitForTrue(() => { return File.Exists(image_name); }, 2);
            if (!File.Exists(image_name))
            {
                ok = false;
                callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
                return;
            }

            callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
        }

        public bool SnapShotTemp(int blockIndex)
        {
            try
            {
                IVlcPlayer player = this.PBlock.VlcPlayerCtl.VlcPlayer;
                // The temporary image goes under the user's Documents folder, in a subfolder named
                // after the running assembly, then PictureTemp and the login's mobileName.
                string snapshotCurrentFileDirPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                    + "\\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "\\PictureTemp\\" + RunDataMgr.login.mobileName;

                if (!Directory.Exists(snapshotCurrentFileDirPath))
                {
                    Directory.CreateDirectory(snapshotCurrentFileDirPath);
                }

                // A blank uid returns false after the folder has been created but before any
                // capture.
                if (string.IsNullOrWhiteSpace(this.PBlock.PlayInfo.uid))
                    return false;

                // The file is named only by device uid, so each device has a single temporary
                // image path whatever the block or time.
                string filename = this.PBlock.PlayInfo.uid + ".jpg";
                bool ok = false;
                if (player != null)
                {
                    Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename);
                    ok = player.VideoTakeSnapShot(snapshotCurrentFileDirPath, filename);
                    Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename + "完毕");
                }

                if (filename != "" && ok)
                {
                    try
                    {
                        // A failed insert is only printed to the console and does not change the
                        // returned result.
                        DeviceBackGroundImageMgr.InsertTable(this.PBlock.PlayInfo.uid, System.IO.Path.Combine(snapshotCurrentFileDirPath, filename), PBlock.Id);
                    }
                    catch (Exception em)
                    {
                        Console.WriteLine(em.Message);
                    }
                }
                return ok;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("截图发生异常！" + ex.ToString());
                return false;
            }
        }

        private void CallBackGetDeviceType(object pArgs)
        {
            // Returns early when the argument is null or not an object array. Otherwise item 0 is
            // read as the device type reply and item 1 as the device name.
            if (pArgs == null)
                return;
            object[] data = pArgs as object[];
            if (data == null)
                return;
            string deviceName = data[1] as string;

            // The handler unregisters itself on the first reply, so it must be added again for
            // each request.
            EventMgr.RemoveListener(S_GetDeviceType_Pro._ID, CallBackGetDeviceType);
            S_GetDeviceType_Pro info = data[0] as S_GetDeviceType_Pro;
            LogHelper.WriteLog("当前设备【" + deviceName + "】的标识为：" + info.type.ToString(), LogType.Debug);
            // A reported type of -1 is stored as 0; any other type is stored as its string, so 2
            // stays 2.
            urlType = info.type.ToString() == "-1" ? "0" : info.type.ToString();
        }

        public bool IsRecording
        {
            get { return string.IsNullOrWhiteSpace(this._recordingFileName) ? false : true; }
        }

        public async void StartRecord()
        {
            // Resets the second count and the stop guard, so StopRecord will accept one call for
            // this recording.
            this._recordedSeconds = 0;
            System.Threading.Interlocked.Exchange(ref this._stopRequested, 0);
            DateTime dtRecordBegin = DateTime.Now;

            if (IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate == null)
            {
                IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate = System.DateTime.Now.ToString("yyyyMMdd");
            }
            this._recordingFolderPath = CyveNo.SaveData.SaveSettingData.VideoFilePath + "\\" + RunDataMgr.login.mobileName + "\\" + this.PBlock.PlayInfo.currentDevice + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate + "\\" + this.PBlock.PlayInfo.uid + "\\live";


            string deviceName = IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName;
            deviceName = (deviceName.Length > 20 ? deviceName.Substring(0, 20) : deviceName);

            // Both timestamps start as the start time in yyyyMMddHHmmss. StopRecord swaps the part
            // after the last underscore for the end time, so Cam_A_A becomes Cam_A_B, where A is
            // the start time and B the end time.
            this._recordingFileName = deviceName + "_" + dtRecordBegin.ToString("yyyyMMddHHmmss") + "_" + dtRecordBegin.ToString("yyyyMMddHHmmss");
            this._recordingFolderPath = CyveNo.ViewModels.CommonBase.GetStringFilePath(this._recordingFolderPath);
            this._recordingFileName = CyveNo.ViewModels.CommonBase.GetStringFilePath(this._recordingFileName);

            // Subscribers get a zero reading at once, before the player has started.
            RecordingProgress?.Invoke(TimeSpan.FromSeconds(0));
            await Task.Run(async () =>
            {
                // If StopRecord has already set the stop flag, the task ends without touching the
                // player, leaving the timer off and m_IsBeginRecordVideo unchanged.
                if (m_IsStopRecordVideo != true)
                {
                    await this.HandleVideoRecord(this._recordingFolderPath, this._recordingFileName, true);
                    LogHelper.WriteLog(this._recordingFileName + " 启动录像处理", LogType.Debug);

                    DateTime dt1 = DateTime.Now;
                    // Cleared before the wait, so a StopRecord call during the wait takes the
                    // failed-recording path.
                    m_IsBeginRecordVideo = false;
                    //等待recordStateChanged回调
                    while (this._recordingFileName != null && this.PBlock.VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.PlayerKeyframeSynced)
                    {
                        // The loop polls every 20 ms and leaves on key frame sync, a player
                        // error, or StopRecord clearing the file name.
                        await Task.Delay(20);
                        if (this.PBlock.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.PlayerError)
                        {
                            break;
                        }
                    }
                    LogHelper.WriteLog(string.Format("{0} {1} 等待I帧到来耗时：{2} 秒", DateTime.Now, this._recordingFileName, DateTime.Now.Subtract(dt1).TotalSeconds), LogType.Debug);

                    // The timer starts only if StopRecord has not cleared the name and sync was
                    // reached. After a player error the recording stays marked as not begun.
                    if (this._recordingFileName != null && this.PBlock.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.PlayerKeyframeSynced)
                    {
                        this._recordTimer.Start();
                        m_IsBeginRecordVideo = true;
                    }
                    
                    LogHelper.WriteLog(string.Format("当前设备{0}的{1}录像回调状态为{2}", this.PBlock.PlayInfo?.uid, this._recordingFileName, this.PBlock.VlcPlayerCtl.PlayerStateType), LogType.Debug);
                }
            });
        }

        public async Task StopRecord()
        {
            // A second call, from the timer or from the user, returns at once while the flag is
            // still 1.
            if (System.Threading.Interlocked.Exchange(ref this._stopRequested, 1) == 1)
            {
                return;
            }
            // This is set next so that a StartRecord task that has not yet toggled the player
            // skips its start.
            m_IsStopRecordVideo = true;
            this._recordTimer.Stop();

            // The folder is copied to a local here because the fields are set to null before the
            // delayed file tasks run.
            string path = this._recordingFolderPath = CyveNo.ViewModels.CommonBase.GetStringFilePath(this._recordingFolderPath);
            DateTime dtRecortEnd = DateTime.Now;
            string oldname = this._recordingFileName;
            string newname = this._recordingFileName;
            // Without an underscore, the new name equals the old one, so UpdateFileName is given
            // the same name twice.
            if (this._recordingFileName.Contains("_"))
            {
                var strLastIndex = this._recordingFileName.LastIndexOf("_");
                newname = this._recordingFileName.Substring(0, strLastIndex) + "_" + dtRecortEnd.ToString("yyyyMMddHHmmss");
            }
            this._recordingFileName = CyveNo.ViewModels.CommonBase.GetStringFilePath(this._recordingFileName);

            if (m_IsBeginRecordVideo == false)
            {
                // Passing false for validRecord makes HandleVideoRecord raise RecordStateChanged
                // with a null path and name.
                await this.HandleVideoRecord(this._recordingFolderPath, this._recordingFileName, false, false);
                this._recordingFolderPath = null;
                this._recordingFileName = null;
                MessageBox_Ext.Show("录像失败！");
                m_IsStopRecordVideo = false;
                await Task.Run(async () =>
                {
                    await Task.Delay(500);
                    // After 500 ms on a pool thread, the .avi file with the original name is
                    // deleted from the captured folder.
                    DrareTra.Helpers.FileHelper.DeleteFileName(path, oldname + ".avi");
                    return "异步执行result";
                });
            }
            else
            {
                m_IsStopRecordVideo = false;
                await this.HandleVideoRecord(this._recordingFolderPath, this._recordingFileName, false, true);
                this._recordingFolderPath = null;
                this._recordingFileName = null;

                await Task.Run(async () =>
                {
                    await Task.Delay(500);
                    // After 500 ms on a pool thread, FileHelper.UpdateFileName is given the
                    // start-stamped and end-stamped names for the captured folder.
                    DrareTra.Helpers.FileHelper.UpdateFileName(path, oldname, newname);
                    return "异步执行result";
                });
            }
        }

        /// <summary>
        /// The start and stop branches make the same VideoToggleRecord call; only the stop branch
        /// then looks for the captured file and converts it to MP4. RecordStateChanged is raised
        /// even when the player is null.
        /// </summary>
        private async Task HandleVideoRecord(string path, string name, bool startRecord, bool validRecord = true)
        {
            IVlcPlayer player = this.PBlock.VlcPlayerCtl.VlcPlayer;
            if (player != null)
            {
                if (startRecord)
                {
                    player.VideoToggleRecord(path, name);
                }
                else
                {
                    player.VideoToggleRecord(path, name);
                    //录像ts-》avi
                    try
                    {
                        int ret = 0;

                        // Searches the folder and its subfolders for files not ending in .mp4
                        // whose full path contains the recording name; the last match wins.
                        var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).Where(file=> file.EndsWith(".mp4") == false).ToArray();
                        bool hasFound = false;
                        string fileName = "";
                        for (int file_Index = 0; file_Index < files.Length; file_Index++)
                        {
                            if (files[file_Index].Contains(name))
                            {
                                hasFound = true;
                                fileName = files[file_Index];
                            }
                        }
                        if (hasFound)
                        {
                            string mp4_path = path + "\\" + name + ".mp4";
                            // Backslashes are doubled in both paths before they are passed to the
                            // transcoder.
                            mp4_path = mp4_path.Replace(@"\", @"\\");
                            fileName = fileName.Replace(@"\", @"\\");
                            ret = TranscoderSdk.ffcmd_ehome_mpeg2ps_transcode_mpeg4p14(fileName, mp4_path, "", "", TranscoderSdk.FF_OS_PLATFORM.FF_OS_PLATFORM_WIN);
                            // A nonzero result from the first transcoder leads, after 50 ms, to
                            // one retry with the second. Only a zero result from either one leads
                            // to deleting the source file.
                            if (ret != 0)
                            {
                                System.Threading.Thread.Sleep(50);
                                ret = TranscoderSdk.ffcmd_mpeg2ps_transcode_mpeg4p14(fileName, mp4_path);
                            }
                            if (ret == 0)
                            {
                                LogHelper.WriteLog("录像文件：" + fileName + "——avi转码mp4成功！", LogType.Debug);
                                System.Threading.Thread.Sleep(50);
                                try
                                {
                                    if (System.IO.File.Exists(fileName))
                                    {
                                        System.IO.File.Delete(fileName);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WriteLog("删除录像的源文件：" + ex.ToString());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                Trace.WriteLine("设置vlc录像路径为" + path + "，文件名为" + name);

                Trace.WriteLine("设置vlc录像路径为" + path + "，文件名为" + name + "完毕");
            }
            if (validRecord)
            {
                this.RecordStateChanged?.Invoke(path, name, startRecord);
            }
            else
            {
                this.RecordStateChanged?.Invoke(null, null, startRecord);
            }
        }

        public event Action<string, string, bool> RecordStateChanged;

        public event Action<TimeSpan> RecordingProgress;

        private async void _recordTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this._recordedSeconds++;
            TimeSpan recordedTime = TimeSpan.FromSeconds(this._recordedSeconds);
            int maxMinutes = 0;
            // An unparsable or empty setting gives 0, so with the limit on, the very first tick
            // stops the recording. A setting of 30 gives 1800 seconds, which is reached on the
            // 1800th tick.
            int.TryParse(CyveNo.SaveData.SaveSettingData.VideoMaxDurationMinute, out maxMinutes);
            int maxSeconds = maxMinutes * 60;
            RecordingProgress?.Invoke(recordedTime);
            if (CyveNo.SaveData.SaveSettingData.IsVideoMaxDuration && recordedTime.TotalSeconds >= maxSeconds)
            {
                // Stopping the timer here, together with the guard in StopRecord, keeps a later
                // tick from stopping the recording twice.
                this._recordTimer.Stop();
                await this.StopRecord();
            }
        }

        private async void ShowScreenShotResultAsync(string directory, string filename, bool bSetMark)
        {
            // Waits for the image, passing a limit of 2 to WaitForTrue. If the file is still
            // missing, a retry message is shown on the UI thread.
            string path = directory + "\\" + filename;
            
            await CodingHelper.WaitForTrue(() => { return File.Exists(path); }, 2);
            if (!File.Exists(path))
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox_Ext.Show("截图失败，请稍后重试！");
                });
                return;
            }

            if (bSetMark)
            {
                // In the login's mobileName, each run of 11 digits has its middle four masked, so
                // 12345678901 becomes 123****8901. The image is overwritten in place.
                WaterMarkTagger.AddWaterMark(
                    Regex.Replace(RunDataMgr.login.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2")
                    ,path, path, -30);
            }



            if (CyveNo.SaveData.SaveSettingData.IsSnapshotEditing)
            {
                // With IsSnapshotEditing on, the image opens in Paint and no window is shown.
                Process.Start("mspaint.exe", path);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The summary window appears only when IsSnapshotShowWindow is false, and
                    // ShowDialog blocks this dispatcher call until the window closes.
                    if (!CyveNo.SaveData.SaveSettingData.IsSnapshotShowWindow)
                    {
                        VideoFunShowMessageWindow messageWindow = new VideoFunShowMessageWindow();
                        VideoFunShowMessageVM vm = messageWindow.DataContext as VideoFunShowMessageVM;
                        vm.DeviceName = IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName;
                        vm.SaveFilePath = directory;
                        vm.FunType = 1;
                        messageWindow.ShowDialog();
                    }
                });
            }
        }
    }
}
