/*
 * Records microphone audio into a WAV file through shared static state: the current capture
 * device, one BackgroundWorker and the open recorder. BeginGetAudioData opens the first input
 * device (up to three tries) and the file, then starts the worker. The worker pulls 1024-byte
 * blocks from the device and writes them to the recorder until it is cancelled.
 * SuspendGetAudioData cancels the worker but leaves the file open, so ContinueGetAudioData can
 * restart it; StopGetAudioData cancels the worker and closes the file, and ResetAudio swaps in a
 * new device on a background task.
 */
using LumiSoft.Net.Media;
using NAudio.Wave;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Shell;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using static AudioIO.Utils;

namespace CyveNo.Function
{
    public static class CloudRadioWaveInHelper
    {
        /// <summary>
        /// Null whenever no recording is open; ContinueGetAudioData returns early in that case.
        /// </summary>
        private static AudioIO.WavFileRecorder recorder;

        public static bool IsTalkEnable
        {
            get
            {
                // Talk counts as available when at least one capture device is listed.
                return AudioIn.Devices.Length > 0;
            }
        }

        public static bool BeginGetAudioData(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            bool issetaudioisScuess = false;

            #region 麦克风未打开，重试3次

            // Each try replaces the capture device, and the first success ends the loop.
            for (int k = 0; k < 3; k++)
            {
                issetaudioisScuess = IsSuccessSetAudio();
                if (issetaudioisScuess == true)
                {
                    break;
                }
            }

            if (issetaudioisScuess == false)
            {
                MessageBox_Ext.Show("请检查是否已打开麦克风权限，是否已安装好音频驱动。");
                return false;
            }

            #endregion

            _bwTalk.WorkerReportsProgress = true;
            _bwTalk.WorkerSupportsCancellation = true;
            _bwTalk.DoWork += new DoWorkEventHandler(bwTalk_DoWork);
            // 8000 Hz mono matches the capture settings of 8000 Hz, 16-bit, mono, so the bytes
            // read can be written to the file unchanged.
            NAudio.Wave.WaveFormat wf = new NAudio.Wave.WaveFormat(8000, 1);
            recorder = AudioIO.WavFileRecorder.open(path, wf);
            // The IsBusy check keeps RunWorkerAsync from throwing if the worker is still running.
            if (!_bwTalk.IsBusy)
                _bwTalk.RunWorkerAsync();
            return true;
        }

        private static bool IsSuccessSetAudio()
        {
            try
            {
                var oldAudioIn = _audioIn;
                // The new device is built before the old one is disposed, so _audioIn keeps
                // pointing at a device while the swap happens; a creation failure is logged and
                // reported as false.
                _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
                oldAudioIn?.Dispose();
                return true;
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("音频采集异常，可能是未打开麦克风权限，错误信息: " + exp.Message, LogType.WriteLog);
                return false;
            }
        }

        public static void ContinueGetAudioData()
        {
            if (recorder == null)
                return;

            try
            {
                if (!_bwTalk.IsBusy)
                {
                    // Buffered device input is flushed before the worker restarts after a suspend.
                    _audioIn.Flush();
                    _bwTalk.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                // Any failure here closes and drops the recorder, so later resume calls return
                // early until BeginGetAudioData runs again.
                recorder?.closeSilently();
                recorder = null;
            }
        }

        public static void StopGetAudioData()
        {
            try
            {
                // CancelAsync only sets CancellationPending; the worker leaves its loop at the
                // next check.
                if (_bwTalk.IsBusy)
                    _bwTalk.CancelAsync();
                recorder?.closeSilently();
                recorder = null;
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog($"停止录音发生异常:{exp.Message}", LogType.WriteLog);
            }
        }

        public static void SuspendGetAudioData()
        {
            try
            {
                // Only the worker is cancelled; the recorder stays open for ContinueGetAudioData.
                if (_bwTalk.IsBusy)
                    _bwTalk.CancelAsync();
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog($"暂停录音发生异常:{exp.Message}", LogType.WriteLog);
            }
        }

        private static AudioIn _audioIn = null;
        private static BackgroundWorker _bwTalk = new BackgroundWorker();

        private static void bwTalk_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!_bwTalk.CancellationPending)
            {
                int cx = 1024;
                if (_audioIn != null)
                {
                    // Only whole 1024-byte blocks are read, and with less data available the
                    // worker sleeps 100 ms; at 8000 Hz, 16-bit mono (16000 bytes per second) one
                    // block is 64 ms of audio.
                    if (_audioIn.Available >= cx)
                    {
                        byte[] buffer = new byte[cx];
                        _audioIn.Read(buffer, 0, cx);
                        IntPtr tempPtr = Marshal.AllocHGlobal(buffer.Length);
                        Marshal.Copy(buffer, 0, tempPtr, buffer.Length);
                        // 写文件
                        recorder?.write(buffer, 0, buffer.Length);

                        Marshal.FreeHGlobal(tempPtr);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
        }

        public static void ResetAudio()
        {
            // Does nothing when no input device exists; otherwise it waits one second on a named
            // task, then replaces the device with a new one for the first input device.
            AsyncExecuteHelper.CreateTask("CloudRadioMediaFileResetAudio", () =>
            {
                if (AudioIn.Devices.Length > 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    var oldAudioIn = _audioIn;
                    _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
                    oldAudioIn?.Dispose();
                }
            });
        }
    }
}
