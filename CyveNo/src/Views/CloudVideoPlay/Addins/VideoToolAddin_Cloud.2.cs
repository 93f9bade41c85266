/*
 * Adds snapshot and recording to one cloud playback block's VLC player. SnapShot and StartRecord
 * build the same folder path from the save setting, the login account, the device name, the cloud
 * video date, the device code and "playback", and a file name from the first 20 characters of the
 * device name plus a timestamp. StartRecord turns recording on through HandleVideoRecord and
 * starts a one-second timer. Each tick raises RecordingProgress and, once the optional maximum
 * duration is reached, calls StopRecord. StopRecord makes the same VLC call again, schedules a
 * rename that adds the stop time, raises RecordCompleted, then clears the folder and name that
 * IsRecording reads.
 */
using CALVOTEC.Views.Controls;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using DrareTra.Contracts;
using DrareTra.Helpers;
using CyveNo.SaveData;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.Addins
{
    public class VideoToolAddin_Cloud : AddinAbstract_Cloud
    {
        public VideoToolAddin_Cloud(CloudPlayerBlockItemVM block) : base(block)
        {
            // Ticks every 1000 ms, so each tick adds exactly one to _recordedSeconds.
            _recordTimer = new System.Timers.Timer();
            _recordTimer.Interval = 1000;
            _recordTimer.Elapsed += _recordTimer_Elapsed;
        }

        /// <summary>
        /// True only between a successful StartRecord and the next StopRecord; a failed start sets
        /// the name to "" and a stop sets it to null, and both count as not recording.
        /// </summary>
        public bool IsRecording => !string.IsNullOrWhiteSpace(_recordingFileName);

        private string _recordingFolderPath;
        private string _recordingFileName;
        /// <summary>
        /// Whole seconds counted by timer ticks since StartRecord reset this to 0.
        /// </summary>
        private double _recordedSeconds;

        System.Timers.Timer _recordTimer = new System.Timers.Timer();

        /// <summary>
        /// Handlers receive the folder and the start-time file name, read before StopRecord clears
        /// them.
        /// </summary>
        public event Action<string, string> RecordCompleted;
        public event Action<TimeSpan> RecordingProgress;

        /// <summary>
        /// Returns at once, and the result comes later through callback as (success, folder, file
        /// name). If IsPauseEnable is true or there is no VLC player, callback is never invoked.
        /// </summary>
        public void SnapShot(Action<bool, string, string> callback)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_screenshot", PBlock?.PlayInfo?.uid);

            if(PBlock.IsPauseEnable)
            {
               MessageBox_Ext.Show("截图失败，请稍后重试！");

                return;
            }

            //抓拍的当前视频
            var vlc = PBlock.VlcPlayerCtl.VlcPlayer;

            //截图保存抓拍的视频文件
            var snapshotCurrentFileDirPath = SaveSettingData.SnapshotFilePath + "\\" + IModelDataHandle.RunData.RunDataMgr.login.mobileName + "\\" +
                IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentDeviceCode + "\\playback";

            // The path returned by CommonBase.GetStringFilePath is the one created on disk and
            // handed to VLC.
            snapshotCurrentFileDirPath = CommonBase.GetStringFilePath(snapshotCurrentFileDirPath);

            Console.WriteLine(snapshotCurrentFileDirPath);
            if(!Directory.Exists(snapshotCurrentFileDirPath))
            {
                Directory.CreateDirectory(snapshotCurrentFileDirPath);
            }

            // A device name longer than 20 characters keeps only its first 20, so "Cam1" gives
            // "Cam1_yyyyMMddHHmmss.jpg". A null device name throws here.
            string newChar = IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName.Length > 20 ? IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName.Substring(0, 20) : IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName;
            var filename = newChar + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            if (vlc != null)
            {
                var ok = false;
                // The capture runs on the thread pool, and ok is captured by both lambdas so the
                // continuation reads the result the capture set.
                Task.Run(async () =>
                {
                    // 开始截图
                    System.Diagnostics.Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename);

                    ok = vlc.VideoTakeSnapShot(snapshotCurrentFileDirPath, filename);
                    LogHelper.WriteLog(string.Format("设置vlc截屏为{0}，文件名为{1}完毕：{2}", filename, filename, ok));
                })
                .GetAwaiter()
                .OnCompleted(async () =>
                {
                    if(!ok)
                    {
                        callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
                        return;
                    }
                    
                    {
                        string localfile = snapshotCurrentFileDirPath + "\\" + filename;
                        // VLC's return value alone is not taken as success: the file must appear
                        // within the wait, and it is checked once more afterwards, otherwise ok
                        // becomes false.
                        await CodingHelper.WaitForTrue(() =>
                        {
                            return File.Exists(localfile);
                        }, 2);

                        if (!File.Exists(localfile))
                        {
                            ok = false;
                        }
                    }
                    callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
                });
            }
        }
        //录制视频
        public async Task<bool> StartRecord()
        {
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_recording", IModelDataHandle.RunData.RunDataMgr.CurrentDeviceCode);

            // Reset so progress events count from zero for this recording.
            _recordedSeconds = 0;

            var now = DateTime.Now;
            _recordingFolderPath = SaveSettingData.VideoFilePath + "\\" + IModelDataHandle.RunData.RunDataMgr.login.mobileName + "\\" +
                IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentCloudVideoDate + "\\" + IModelDataHandle.RunData.RunDataMgr.CurrentDeviceCode + "\\playback";

            string newChar = IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName.Length > 20 ? IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName.Substring(0, 20) : IModelDataHandle.RunData.RunDataMgr.CurrentDeviceName;
            // The start timestamp is written twice, giving prefix_S_S. On stop, the part after the
            // last underscore is replaced with the stop time, so the file ends up as prefix_S_E.
            _recordingFileName = newChar + "_" + now.ToString("yyyyMMddHHmmss") + "_" + now.ToString("yyyyMMddHHmmss");
            var ok = await HandleVideoRecord(_recordingFolderPath, _recordingFileName, true);
            if (ok)
            {
                _recordTimer.Start();
            }
            else
            {
                // Clearing the name keeps IsRecording false after a failed start.
                _recordingFileName = "";
                MessageBox_Ext.Show("录像失败，请稍后重试");
            }
            return ok;
        }

        public async Task StopRecord()
        {
            // Stopping the timer first keeps ticks from firing during the awaited stop.
            _recordTimer.Stop();

            await HandleVideoRecord(_recordingFolderPath, _recordingFileName, false);
            // Raised before the fields are cleared, so handlers still see the folder and name.
            RecordCompleted?.Invoke(_recordingFolderPath, _recordingFileName);

            _recordingFolderPath = null;
            _recordingFileName = null;
        }

        /// <summary>
        /// Both branches make the same VideoToggleRecord call, so the only difference between start
        /// and stop is the order of calls; StartRecord and StopRecord must alternate.
        /// </summary>
        private async Task<bool> HandleVideoRecord(string path, string newname, bool startRecord)
        {
            var ok = false;
            var vlc = PBlock.VlcPlayerCtl.VlcPlayer;
            if (vlc != null)
            {
                if (startRecord)
                {
                    ok = vlc.VideoToggleRecord(path, newname);
                }
                else
                {
                    ok = vlc.VideoToggleRecord(path, newname);

                    DateTime now = DateTime.Now;
                    string oldname = _recordingFileName;
                    newname = _recordingFileName;
                    // A name without an underscore keeps its old form, so the rename maps the file
                    // to the same name.
                    if (_recordingFileName.Contains("_"))
                    {
                        var index = _recordingFileName.LastIndexOf("_");
                        newname = _recordingFileName.Substring(0, index) + "_" + now.ToString("yyyyMMddHHmmss");
                    }

                    // The rename is passed to AsyncExecuteUIHelper with a 1000 argument instead of
                    // being done inline here.
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("更新云回看录像文件名称", () => {
                        FileHelper.UpdateFileName(path, oldname, newname);
                        }, 1000);
                }

                System.Diagnostics.Trace.WriteLine("设置vlc录像路径为" + path + "，文件名为" + newname + "完毕");
                LogHelper.WriteLog("设置vlc录像路径为" + path + "，文件名为" + newname + "完毕");
            }

            return ok;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so RecordingProgress and
        /// RecordCompleted reach handlers off the UI thread.
        /// </summary>
        private async void _recordTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _recordedSeconds++;

            var timeSpan = TimeSpan.FromSeconds(_recordedSeconds);

            int maxMinute = 0;
            // A setting of "30" gives 1800 seconds, so the 1800th tick stops recording.
            // Non-numeric text leaves maxMinute at 0, so with the limit on, the first tick stops
            // recording (1 ≥ 0).
            int.TryParse(SaveData.SaveSettingData.VideoMaxDurationMinute, out maxMinute);
            var maxSecond = maxMinute * 60;

            RecordingProgress?.Invoke(timeSpan);

            if (SaveData.SaveSettingData.IsVideoMaxDuration
                && timeSpan.TotalSeconds >= maxSecond)
            {
                _recordTimer.Stop();
                await StopRecord();
            }
        }
    }
}
