/*
 * Handles snapshots and recording for cloud playback through the player's VLC calls. Files go into
 * per-device folders under the saved snapshot and video paths. Snapshot methods run the capture on
 * a worker task, then wait for the image file to appear before calling back. StartRecord turns
 * recording on and starts a one-second timer whose ticks raise RecordingProgress and can call
 * StopRecord at the configured limit. StopRecord turns recording off, schedules a rename that puts
 * the stop time into the file name, raises RecordCompleted and clears the state that IsRecording
 * reads.
 */
using IModelDataHandle.RunData;
using System;
using System.Linq;
using System.Threading.Tasks;
using DrareTra.Contracts;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CALVOTEC.Views.Controls;
using CyveNo.SaveData;
using System.IO;
using System.Timers;

namespace CyveNo.Views.CloudVideoPlay.Addins
{
    public class VideoToolAddin_Cloud : AddinAbstract_Cloud
    {
        /// <summary>
        /// Ticks once a second while recording, and its Elapsed handler counts the seconds; each
        /// constructor replaces it with a new timer and wires the handler.
        /// </summary>
        private System.Timers.Timer _recordTimer = new System.Timers.Timer();

        private string _recordingFolderPath;
        private string _recordingFileName;
        private double _recordedSeconds;

        /// <summary>
        /// True as soon as StartRecord sets a file name, even while the start call is still
        /// awaited. It turns false when a failed start blanks the name or StopRecord nulls it.
        /// </summary>
        public bool IsRecording
        {
            get { return !string.IsNullOrWhiteSpace(_recordingFileName); }
        }

        /// <summary>
        /// Raised by StopRecord with the folder and the file name as it was when recording started,
        /// before the stop-time rename.
        /// </summary>
        public event Action<string, string> RecordCompleted;
        public event Action<TimeSpan> RecordingProgress;

        public VideoToolAddin_Cloud(IVlcPlayer player)
            : base(player)
        {
            _recordTimer = new System.Timers.Timer();
            _recordTimer.Interval = 1000;
            _recordTimer.Elapsed += _recordTimer_Elapsed;
        }

        /// <summary>
        /// The callback gets the combined folder\name path on success, or the folder alone when the
        /// capture fails. Nothing happens, and no callback runs, when Player is null.
        /// </summary>
        public void SnapShotBySpecifyFile(string filePath,string filename, Action< bool, string, string> callback)
        {
            bool ok;

            var vlc = this.Player;
            if (vlc != null)
            {
                ok = false;
                Task.Run(async () =>
                {
                    System.Diagnostics.Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename);

                    ok = vlc.VideoTakeSnapShot(filePath, filename);

                    LogHelper.WriteLog($"设置vlc截屏为{filename}，文件名为{filename}完毕：{ok}", DrareTra.Helpers.LogType.用户操作);
                }).GetAwaiter().OnCompleted(async () =>
                {
                    if (!ok)
                    {
                        callback?.Invoke(ok, filePath, filename);
                        return;
                    }
                    string path = filePath + "\\" + filename;
                    // Polls for the file on disk, passing 2 to WaitForTrue, so that success is
                    // only reported once the image exists.
                    await CodingHelper.WaitForTrue(() => { return System.IO.File.Exists(path); }, 2);
                    if (!System.IO.File.Exists(path))
                    {
                        ok = false;
                        return;
                    }
                    callback?.Invoke(ok, path, filename);
                });

            }
        }


        /// <summary>
        /// Builds the folder SnapshotFilePath\mobileName\device name\cloud video date\device
        /// code\playback and creates it if needed. Unlike SnapShotBySpecifyFile, every callback
        /// here gets the folder and the file name separately. ok is false if the capture fails or
        /// the file never appears.
        /// </summary>
        public void SnapShot(Action< bool, string, string> callback)
        {
            bool ok;

            var vlc = this.Player;
            string snapshotCurrentFileDirPath = SaveData.SaveSettingData.SnapshotFilePath  + "\\" +
                RunDataMgr.login.mobileName + "\\" + RunDataMgr.CurrentDeviceName + "\\" +
                RunDataMgr.CurrentCloudVideoDate + "\\" +RunDataMgr.CurrentDeviceCode + "\\playback";
            snapshotCurrentFileDirPath = ViewModels.CommonBase.GetStringFilePath(snapshotCurrentFileDirPath);
            Console.WriteLine(snapshotCurrentFileDirPath);
            if (!System.IO.Directory.Exists(snapshotCurrentFileDirPath))
                System.IO.Directory.CreateDirectory(snapshotCurrentFileDirPath);

            // Keeps at most the first 20 characters of the device name, giving names like
            // name_yyyyMMddHHmmss.jpg at seconds precision.
            var name = RunDataMgr.CurrentDeviceName.Length > 20 ? RunDataMgr.CurrentDeviceName.Substring(0, 20) : RunDataMgr.CurrentDeviceName;
            var filename = $"{name}_{DateTime.Now.ToString("yyyyMMddHHmmss")}.jpg";

            if (vlc != null)
            {
                ok = false;
                Task.Run(async () =>
                {
                    System.Diagnostics.Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename);

                    ok = vlc.VideoTakeSnapShot(snapshotCurrentFileDirPath, filename);

                    LogHelper.WriteLog($"设置vlc截屏为{filename}，文件名为{filename}完毕：{ok}", DrareTra.Helpers.LogType.用户操作);
                }).GetAwaiter().OnCompleted(async () =>
                {
                    if (!ok)
                    {
                        callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
                        return;
                    }
                    string path = snapshotCurrentFileDirPath + "\\" + filename;
                    await CodingHelper.WaitForTrue(() => { return System.IO.File.Exists(path); }, 2);
                    if (!System.IO.File.Exists(path))
                    {
                        ok = false;
                        callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
                        return;
                    }
                    callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
                });

            }
        }

        /// <summary>
        /// Uses the same folder layout as snapshots, but under VideoFilePath. The file name is the
        /// device name cut to 20 characters plus the start time twice, as name_START_START. The
        /// timer only starts on success; a failed start clears the name and shows an error box.
        /// </summary>
        public async Task<bool> StartRecord()
        {
            _recordedSeconds = 0;
            var now = DateTime.Now;
            _recordingFolderPath = SaveData.SaveSettingData.VideoFilePath + "\\" + RunDataMgr.login.mobileName + "\\" +
                RunDataMgr.CurrentDeviceName + "\\" + RunDataMgr.CurrentCloudVideoDate + "\\" +
                RunDataMgr.CurrentDeviceCode + "\\playback";
            var name = RunDataMgr.CurrentDeviceName.Length > 20 ? RunDataMgr.CurrentDeviceName.Substring(0, 20) : RunDataMgr.CurrentDeviceName;
            _recordingFileName = $"{name}_{now.ToString("yyyyMMddHHmmss")}_{now.ToString("yyyyMMddHHmmss")}";
            var result = await HandleVideoRecord(_recordingFolderPath, _recordingFileName, true);
            if (result)
            {
                _recordTimer.Start();
            }
            else
            {
                _recordingFileName = "";
                MessageBox_Ext.Show("录像失败，请稍后重试");
            }
            return result;
        }

        /// <summary>
        /// Stops the tick count first, then turns VLC recording off and raises RecordCompleted
        /// while the folder and name are still set.
        /// </summary>
        public async Task StopRecord()
        {
            _recordTimer.Stop();
            await HandleVideoRecord(_recordingFolderPath, _recordingFileName, false);
            if (RecordCompleted != null)
                RecordCompleted(_recordingFolderPath, _recordingFileName);
            _recordingFolderPath = null;
            _recordingFileName = null;
        }

        /// <summary>
        /// Start and stop both call VideoToggleRecord with the same arguments; the flag only
        /// decides whether the rename follows. Returns false when Player is null.
        /// </summary>
        private async Task<bool> HandleVideoRecord(string path, string newname, bool startRecord)
        {
            bool result = false;


            var vlc = Player;
            if (vlc != null)
            {
                if (startRecord)
                {
                    result = vlc.VideoToggleRecord(path, newname);
                }
                else
                {
                    result = vlc.VideoToggleRecord(path, newname);

                    DateTime now = DateTime.Now;
                    var oldname = _recordingFileName;
                    newname = _recordingFileName;
                    // Replaces the text after the last underscore, which is the second start
                    // timestamp, with the stop time, so name_START_START becomes name_START_STOP.
                    // Underscores inside the device name don't matter because only the last one is
                    // used.
                    if (_recordingFileName.Contains("_"))
                    {
                        int index = _recordingFileName.LastIndexOf("_");
                        newname = _recordingFileName.Substring(0, index) + "_" + now.ToString("yyyyMMddHHmmss");
                    }

                    // Hands the rename from oldname to newname to the UI helper, passing 1000,
                    // instead of renaming inline.
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("更新云回看录像文件名称", () =>
                    {
                        FileHelper.UpdateFileName(path, oldname, newname);
                    }, 1000);
  
                }
           
                System.Diagnostics.Trace.WriteLine("设置vlc录像路径为" + path + "，文件名为" + newname + "完毕");

                LogHelper.WriteLog("设置vlc录像路径为" + path + "，文件名为" + newname + "完毕", DrareTra.Helpers.LogType.用户操作);
            }

            return result;
        }

        // Timer触发录像时间
        private async void _recordTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers raises Elapsed on a thread-pool thread, so this handler runs off the
            // UI thread; each tick adds one second.
            _recordedSeconds++;
            var span = TimeSpan.FromSeconds(_recordedSeconds);

            // 录制超过指定时长时 停止
            int maxDuration = 0;
            // An empty or unparsable setting leaves maxDuration at 0, and with the limit on, the
            // first tick stops recording. A setting of "30" gives 1800 seconds.
            Int32.TryParse(SaveData.SaveSettingData.VideoMaxDurationMinute, out maxDuration);
            int maxSeconds = maxDuration * 60;

            if (RecordingProgress != null)
                RecordingProgress(span);

            // Progress is raised before this check, so the final second is still reported before
            // stopping.
            if (SaveData.SaveSettingData.IsVideoMaxDuration && span.TotalSeconds >= maxSeconds)
            {
                _recordTimer.Stop();
                await StopRecord();
            }
        }

        // members carried over from VideoToolAddin_Cloud.2.cs, a repeat of this class left out of the build
        public VideoToolAddin_Cloud(CloudPlayerBlockItemVM block) : base(block)
        {
            _recordTimer = new System.Timers.Timer();
            _recordTimer.Interval = 1000;
            _recordTimer.Elapsed += _recordTimer_Elapsed;
        }
    }
}
