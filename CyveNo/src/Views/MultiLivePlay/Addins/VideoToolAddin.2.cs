/*
 * Takes snapshots and records video from one player block's VLC player. SnapShot writes a
 * timestamped JPEG into a folder built from the account, device, date and device code, then
 * reports through a callback whether the file appeared. SnapShotTemp writes one fixed file per
 * block index into a temp folder under the user's documents. StartRecord names the file, toggles
 * recording on, waits for the player state to reach the I-frame search, and only then starts a
 * one-second timer. StopRecord toggles recording off and then either deletes the file or renames
 * it with the end time. The timer reports progress and calls StopRecord once the configured
 * maximum length is reached, and a non-null _recordingFileName marks a recording in progress
 * across these methods.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using DrareTra.Contracts;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.RunData;
using DrareTra.Enums;
using DrareTra.Net;
using System.Text.RegularExpressions;
using System.IO.Pipes;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 视频相关工具
    /// </summary>
    public class VideoToolAddin : AddinAbstract
    {
        /**
         * @brief 录像的文件夹目录
         */
        private string _recordingFolderPath;

        /**
         * @brief 录像的文件名
         */
        private string _recordingFileName;

        /**
         * @brief 录像的录制时长，单位秒
         */
        private double _recordedSeconds;

        /**
         * @brief 是有开始录像
         */
        private bool m_IsBeginRecordVideo;

        /**
         * @brief 是否停止录像
         */
        private bool m_IsStopRecordVideo;
        /// <summary>
        /// 录像状态
        /// </summary>
        public bool IsRecording => !string.IsNullOrWhiteSpace(_recordingFileName);
        /// <summary>
        /// 录像状态改变
        /// </summary>
        public event Action<string, string, bool> RecordStateChanged;

        /// <summary>
        /// 录像进度
        /// </summary>
        public event Action<TimeSpan> RecordingProgress;

        /// <summary>
        /// Set by CallBackGetDeviceType from the device-type reply; it starts at "-1".
        /// </summary>
        string urlType = "-1";

        /**
         * @brief 录像停止定时器
         */
        private Timer _recordTimer = new Timer();

        /// <summary>
        /// 构造函数
        /// </summary>
        public VideoToolAddin(VlcPlayerBlockItemVM block) : base(block)
        {
            // Replaces the instance created by the field initializer. Because this is a
            // System.Timers.Timer, Elapsed runs on a thread-pool thread, not the UI thread.
            _recordTimer = new Timer();
            // A 1000 ms interval lets each Elapsed call count as one recorded second.
            _recordTimer.Interval = 1000;
            _recordTimer.Elapsed += _recordTimer_Elapsed;
        }
        /// <summary>
        /// 截屏
        /// </summary>
        public async void SnapShot(Action<bool, string, string> callback)
        {
            // Writes a usage log entry for the screenshot action with the current device code.
            TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_screenshot", RunDataMgr.CurrentDeviceCode);
            IVlcPlayer player = this.PBlock.VlcPlayerCtl.VlcPlayer;
            // When no date is set, today's date in yyyyMMdd form is stored in shared RunDataMgr,
            // and later snapshots and recordings reuse it.
            if (RunDataMgr.CurrentCloudVideoDate == null)
            {
                RunDataMgr.CurrentCloudVideoDate = System.DateTime.Now.ToString("yyyyMMdd");
            }

            // Folder layout: snapshot root, account mobile name, device name, date, device code,
            // then "live".
            string snapshotCurrentFileDirPath = SaveSettingData.SnapshotFilePath + "\\" + RunDataMgr.login.mobileName + "\\" + RunDataMgr.CurrentDeviceName + "\\" + RunDataMgr.CurrentCloudVideoDate + "\\" + RunDataMgr.CurrentDeviceCode + "\\live";
            snapshotCurrentFileDirPath = CommonBase.GetStringFilePath(snapshotCurrentFileDirPath);
            Console.WriteLine(snapshotCurrentFileDirPath);
            if (!Directory.Exists(snapshotCurrentFileDirPath))
            {
                Directory.CreateDirectory(snapshotCurrentFileDirPath);
            }
            // Device names longer than 20 characters are cut to their first 20; for example, a
            // 25-character name keeps 20.
            string deviceName = RunDataMgr.CurrentDeviceName.Length > 20 ? RunDataMgr.CurrentDeviceName.Substring(0, 20) : RunDataMgr.CurrentDeviceName;
            // The timestamp has one-second resolution, so two snapshots taken in the same second
            // get the same file name.
            string filename = deviceName + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            filename = CommonBase.GetStringFilePath(filename);
            bool ok = false;
            // With no player, ok stays false and the callback reports failure.
            if (player != null)
            {
                Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename);
                ok = player.VideoTakeSnapShot(snapshotCurrentFileDirPath, filename);

                Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename + "完毕");
            }

            if (ok)
            {
                string filePath = snapshotCurrentFileDirPath + "\\" + filename;
                // WaitForTrue polls for the file. Its result is not used, because the existence
                // check below decides.
                bool result = await CodingHelper.WaitForTrue(() =>
                {
                    return File.Exists(filePath);
                }, 2);

                if (!File.Exists(filePath))
                {
                    ok = false;
                }
            }
            // The callback receives the folder and file name even when ok is false.
            callback?.Invoke(ok, snapshotCurrentFileDirPath, filename);
        }

        /// <summary>
        /// 截屏
        /// </summary>
        public bool SnapShotTemp(int blockIndex)
        {
            try
            {
                IVlcPlayer player = this.PBlock.VlcPlayerCtl.VlcPlayer;

                // Temp folder path: the user's Personal folder, then the executing assembly's
                // name, the account mobile name, and "PictureTemp".
                string snapshotCurrentFileDirPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "\\" + RunDataMgr.login.mobileName + "\\PictureTemp";
                if (!Directory.Exists(snapshotCurrentFileDirPath))
                {
                    Directory.CreateDirectory(snapshotCurrentFileDirPath);
                }
                // The name depends only on the block index, so each call overwrites that block's
                // previous temp snapshot.
                string filename = "Block_" +  blockIndex.ToString() + ".jpg";
                bool ok = false;
                if (player != null)
                {
                    Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename);

                    ok = player.VideoTakeSnapShot(snapshotCurrentFileDirPath, filename);

                    Trace.WriteLine("设置vlc截屏为" + filename + "，文件名为" + filename + "完毕");
                }
                // Returns the player's own result without waiting for the file to appear on disk.
                return ok;
               
            }
            catch(Exception ex)
            {
                // Any exception, for example from creating the folder, is logged and turned into
                // false.
                LogHelper.WriteLog("截图发生异常！" + ex.ToString(), LogType.Error);
                return false;
            }
             
        }

        private void CallBackGetDeviceType(object pArgs)
        {
            // Expects an object array with the reply at index 0 and the device name at index 1;
            // anything else is ignored.
            if (pArgs == null)
            {
                return;
            }
            object[] pList = pArgs as object[];
            if (pList == null) return;
            string deviceName = pList[1] as string;
            //获得设备类型后取消监听
            EventMgr.RemoveListener(IModelDataHandle.NetData.AlroRen.S_GetDeviceType_Pro._ID, this.CallBackGetDeviceType);
            // The listener is removed before the reply is read, so only the first reply after
            // registration is handled.
            S_GetDeviceType_Pro deviceTypeReply = pList[0] as S_GetDeviceType_Pro;
            LogHelper.WriteLog(string.Format("当前设备【{0}】的标识为：{1}", deviceName, deviceTypeReply.type), DrareTra.Helpers.LogType.Info);
            // A reply type of "-1" is stored as "0"; any other type is stored as its string.
            urlType = deviceTypeReply.type.ToString() == "-1" ? "0" : deviceTypeReply.type.ToString();
        }
        /// <summary>
        /// 开始录像
        /// </summary>
        public async void StartRecord()
        {
            // Writes a usage log entry for the recording action.
            TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_recording", RunDataMgr.CurrentDeviceCode);

            // Resets the counter that the timer increments, so progress starts again from zero.
            _recordedSeconds = 0;
            DateTime baginTime = System.DateTime.Now;

            if (RunDataMgr.CurrentCloudVideoDate == null)
            {
                RunDataMgr.CurrentCloudVideoDate = System.DateTime.Now.ToString("yyyyMMdd");
            }

            string directory = SaveSettingData.VideoFilePath + "\\" + RunDataMgr.login.mobileName + "\\" + PBlock.PlayInfo.currentDevice + "\\" + RunDataMgr.CurrentCloudVideoDate + "\\" + PBlock.PlayInfo.uid + "\\live";
            var deviceName = RunDataMgr.CurrentDeviceName.Length > 20 ? RunDataMgr.CurrentDeviceName.Substring(0, 20) : RunDataMgr.CurrentDeviceName;
            // The begin time appears twice, as name_T1_T1. StopRecord replaces the part after the
            // last underscore with the end time, giving name_T1_T2. Underscores in the device name
            // are unaffected because only the last one is used.
            string chooseName = deviceName + "_" + baginTime.ToString("yyyyMMddHHmmss") + "_" + baginTime.ToString("yyyyMMddHHmmss");

            // Both fields are set before the background work starts; from here IsRecording is
            // true, and StopRecord can act on them.
            _recordingFolderPath = CommonBase.GetStringFilePath(directory);
            _recordingFileName = CommonBase.GetStringFilePath(chooseName);
            // Reports zero elapsed time at once so listeners can reset their display.
            RecordingProgress?.Invoke(TimeSpan.FromSeconds(0));

            //开启录像
            await Task.Run(async () =>
            {
                // Skipped while StopRecord is running, since StopRecord sets this flag until it
                // has toggled recording off.
                if (!this.m_IsStopRecordVideo)
                {
                    // Toggles recording on and raises RecordStateChanged with the path, name and
                    // true.
                    await HandleVideoRecord(_recordingFolderPath, _recordingFileName, true, true);
                    LogHelper.WriteLog(_recordingFileName + " 启动录像处理", LogType.Info);
                      
                    DateTime waitStart = DateTime.Now;
                    // Cleared before the wait so that StopRecord sees the recording as not begun
                    // until the I-frame state is confirmed.
                    this.m_IsBeginRecordVideo = false;
                    // Busy-waits in 20 ms steps, with no timeout, until the player reports
                    // RECORDSEARCHIFRAMESTART or RECORDSTART, or StopRecord clears the file name.
                    while (_recordingFileName != null && this.PBlock.VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.RECORDSEARCHIFRAMESTART)
                    {
                        await Task.Delay(20);
                        if (this.PBlock.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.RECORDSTART)
                        {
                            break;
                        }
                    }
                    DateTime waitEnd = DateTime.Now;
                    LogHelper.WriteLog($"{DateTime.Now} {_recordingFileName} 等待I帧到来耗时：{waitEnd.Subtract(waitStart).TotalSeconds} 秒", LogType.Info);
                    // Only the I-frame search state starts the timer and marks the recording as
                    // begun. If the loop ended on RECORDSTART or because the name was cleared,
                    // neither happens, and StopRecord takes its failed path.
                    if (_recordingFileName != null && this.PBlock.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.RECORDSEARCHIFRAMESTART)
                    {
                        _recordTimer.Start();
                        this.m_IsBeginRecordVideo = true;
                    }
                    LogHelper.WriteLog($"当前设备{this.PBlock.PlayInfo?.uid}的{_recordingFileName}录像回调状态为{this.PBlock.VlcPlayerCtl.PlayerStateType}", LogType.Info);

                }
            });
        }

        /// <summary>
        /// 停止录像
        /// </summary>
        public async Task StopRecord()
        {
            // When no recording is active, the call only stops the timer.
            if (_recordingFileName == null)
            {
                _recordTimer.Stop();
                return;
            }
            // Set first so that a StartRecord task that has not yet toggled will skip its start.
            this.m_IsStopRecordVideo = true;
            _recordTimer.Stop();
            // Copied into a local because the fields are cleared before the delayed file work
            // below runs.
            string folderPath = _recordingFolderPath = CommonBase.GetStringFilePath(_recordingFolderPath);
            DateTime endTime = DateTime.Now;
            // oldName keeps the file's current name (with the begin time twice) for the delete or
            // rename that runs later.
            string oldName = _recordingFileName;
            string newName = _recordingFileName;
            // Only a name containing an underscore gets the end time. Names from StartRecord
            // always contain one, so newName differs from oldName only in its last segment.
            if (_recordingFileName.Contains("_"))
            {
                int lastIndex = _recordingFileName.LastIndexOf("_");
                newName = _recordingFileName.Substring(0, lastIndex) + "_" + endTime.ToString("yyyyMMddHHmmss");
            }
            _recordingFileName = CommonBase.GetStringFilePath(_recordingFileName);
            // Not begun means the I-frame state was never confirmed. Recording is toggled off,
            // RecordStateChanged is raised with null path and name, the user sees a failure
            // message, and oldName.avi is deleted after 500 ms.
            if (!this.m_IsBeginRecordVideo)
            {
                await HandleVideoRecord(_recordingFolderPath, _recordingFileName, false, false);
                _recordingFolderPath = null;
                _recordingFileName = null;
                CyveNo.ViewModels.MessageBox_Ext.Show("录像失败！");
                this.m_IsStopRecordVideo = false;
                await Task.Run(async () =>
                {
                    //删除无效录像文件
                    await Task.Delay(500);
                    // The file is deleted only after a 500 ms pause following the toggle-off.
                    FileHelper.DeleteFileName(folderPath, oldName + ".avi");
                    return "异步执行result";
                });
            }
            else
            {
                // Cleared before the toggle-off here, whereas the failed path clears it
                // afterwards.
                this.m_IsStopRecordVideo = false;
                // Toggles recording off and raises RecordStateChanged with the path, name and
                // false.
                await HandleVideoRecord(_recordingFolderPath, _recordingFileName, false);
                _recordingFolderPath = null;
                _recordingFileName = null;
                await Task.Run(async () =>
                {
                    //去掉时间，再次改名
                    await Task.Delay(500);
                    // After a 500 ms pause, renames oldName to newName, replacing the second begin
                    // timestamp with the end time.
                    FileHelper.UpdateFileName(folderPath, oldName, newName);
                    return "异步执行result";
                });
            }
        }
        /// <summary>
        /// 录像处理
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="name">录像名称</param>
        /// <param name="startRecord">是否开始录像</param>
        /// <param name="validRecord">录像是否有效</param>
        private async Task HandleVideoRecord(string path, string name, bool startRecord, bool validRecord = true)
        {
            // Without a player, nothing is toggled, but RecordStateChanged is still raised below.
            IVlcPlayer player = this.PBlock.VlcPlayerCtl.VlcPlayer;
            if (player != null)
            {
                if (startRecord)
                {
                    // Both branches make the same toggle call, so whether recording starts or
                    // stops depends on the player's current state; startRecord affects only the
                    // event argument.
                    player.VideoToggleRecord(path, name);
                }
                else
                {
                    player.VideoToggleRecord(path, name);
                }
                Trace.WriteLine("设置vlc录像路径为" + path + "，文件名为" + name);

                Trace.WriteLine("设置vlc录像路径为" + path + "，文件名为" + name + "完毕");
            }
            //录像事件
            if (validRecord)
            {
                //调用录像改变事件
                RecordStateChanged?.Invoke(path, name, startRecord);
            }
            else
            {
                // Invalid recordings are announced with null path and name, so listeners cannot
                // pick up the file.
                RecordStateChanged?.Invoke(null, null, startRecord);
            }
        }

        /// <summary>
        /// 录像定时器
        /// </summary>
        private async void _recordTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Called once per second on a thread-pool thread; progress is derived from the tick
            // count, not from wall-clock time.
            ++_recordedSeconds;
            TimeSpan ts = TimeSpan.FromSeconds(_recordedSeconds);
            int maxMinute = 0;
            // If the setting does not parse, maxMinute stays 0. With the limit enabled, the first
            // tick (1 second ≥ 0) then stops the recording.
            int.TryParse(SaveSettingData.VideoMaxDurationMinute, out maxMinute);
            // For example, a setting of "30" gives 1800, so the 1800th tick stops the recording.
            int maxTime = maxMinute * 60;
            // Progress is reported before the limit check, so the final second is still reported.
            RecordingProgress?.Invoke(ts);
            if (SaveSettingData.IsVideoMaxDuration && ts.TotalSeconds >= maxTime)
            {
                _recordTimer.Stop();
                // Stops through the same path as a user stop, so the file is renamed or deleted in
                // the same way.
                await StopRecord();
            }

        }

        /// <summary>
        /// 录像等待I帧到来
        /// </summary>
        private async Task WaitVideoRecordSearchIFrame(bool isEnabled)
        {
            // Asks the block's player, when one exists, to search for an I-frame for recording;
            // with no player nothing happens.
            IVlcPlayer player = this.PBlock.VlcPlayerCtl.VlcPlayer;
            if (player != null)
            {
                player.VideoRecordSearchIFrame(true);
            }
        }
        /// <summary>
        /// 显示截图结果
        /// </summary>
        /// <param name="directory">保存路径</param>
        /// <param name="filename">保存成功后的文件名</param>
        /// <param name="bSetMark">是否打水印</param>
        private async void ShowScreenShotResultAsync(string directory, string filename, bool bSetMark)
        {
            // Waits for the snapshot file and shows a failure message on the UI thread if it never
            // appears.
            string filePath = directory + "\\" + filename;
            bool result = await CodingHelper.WaitForTrue(() =>
            {
                return File.Exists(filePath);
            }, 2);
            if (!File.Exists(filePath))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("截图失败，请稍后重试！");
                });
                return;
            }
            if (bSetMark)
            {
                string watermarkText = RunDataMgr.login.mobileName;
                // Masks the middle four digits of any 11-digit run; for example, 12345678901
                // becomes 123****8901.
                var phoneNumberMask = new System.Text.RegularExpressions.Regex("(\\d{3})\\d{4}(\\d{4})");
                watermarkText = phoneNumberMask.Replace(watermarkText, "$1****$2");
                // The watermark is written back over the same file.
                WaterMarkTagger.AddWaterMark(watermarkText, filePath, filePath, -30);
            }
            if (SaveSettingData.IsSnapshotEditing)
            {
                // When editing is enabled, the file opens in Paint and no result window is shown.
                Process.Start("mspaint.exe", filePath);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The result window appears only when IsSnapshotShowWindow is false, and it
                    // blocks as a modal dialog on the UI thread.
                    if (!SaveSettingData.IsSnapshotShowWindow)
                    {
                        VideoFunShowMessageWindow win = new VideoFunShowMessageWindow();
                        VideoFunShowMessageVM viewVm = win.DataContext as VideoFunShowMessageVM;
                        viewVm.DeviceName = RunDataMgr.CurrentDeviceName;
                        viewVm.SaveFilePath = directory;
                        viewVm.FunType = 1;
                        win.ShowDialog();
                    }
                });
            }
        }

    }
   
}
