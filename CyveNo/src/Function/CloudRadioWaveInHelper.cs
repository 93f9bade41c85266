/*
 * Records microphone audio from the first input device to a WAV file. It uses a LumiSoft AudioIn
 * (8000 Hz, 16-bit, mono) that a shared BackgroundWorker polls. BeginGetAudioData creates the
 * device, trying up to three times, then opens the recorder and starts the worker, which copies
 * 1024-byte blocks into the recorder until it is cancelled. Suspend cancels the worker but keeps
 * the file open, Continue flushes the device and restarts the worker, and Stop cancels the worker
 * and closes the file. ResetAudio swaps in a freshly built device, and the worker reads the new
 * _audioIn on its next pass.
 */
using HandyControl.Data;
using LumiSoft.Net.Media;
using AudioIO;
using NAudio.Wave;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using CyveNo.ViewModels;

namespace CyveNo.Function
{
    //CloudRadio专用Handler
    public static class CloudRadioWaveInHelper
    {
        /// <summary>
        /// 音频录制线程
        /// </summary>
        static BackgroundWorker _bwTalk = new BackgroundWorker();

        /// <summary>
        /// 录音接口
        /// </summary>
        static AudioIn _audioIn = null;

        static AudioIO.WavFileRecorder recorder;

        /// <summary>
        /// False when no input device exists. Both BeginGetAudioData and ResetAudio use device
        /// index 0.
        /// </summary>
        public static bool IsTalkEnable => AudioIn.Devices.Length > 0;

        /// <summary>
        /// 开始获取语音对讲的音频
        /// </summary>
        public static bool BeginGetAudioData(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            bool isCorrect = false;
            // Makes up to three attempts; the first success ends the loop.
            for(int i = 0;i < 3; i++)
            {
                isCorrect = IsSuccessSetAudio();
                if (isCorrect)
                {
                    break;
                }
            }
            if (!isCorrect)
            {
                MessageBox_Ext.Show("请检查是否已打开麦克风权限，是否已安装好音频驱动。");
                return false;
            }
            _bwTalk.WorkerReportsProgress = true;
            _bwTalk.WorkerSupportsCancellation = true;
            _bwTalk.DoWork += new DoWorkEventHandler(bwTalk_DoWork);

            // NAudio's two-argument WaveFormat is 16-bit PCM, so the WAV header matches the 8000
            // Hz, 16-bit, mono data that AudioIn delivers.
            var waveFormat = new WaveFormat(8000, 1);//16bit
            recorder = WavFileRecorder.open(path, waveFormat);

            // A worker still running from an earlier session keeps running and writes into the
            // newly opened recorder.
            if (!_bwTalk.IsBusy)
            {
                _bwTalk.RunWorkerAsync();
            }

            return true;
        }

        private static bool IsSuccessSetAudio()
        {
            try
            {
                // The new device is built before the old one is disposed. A failed construction
                // therefore leaves the previous _audioIn in place.
                var oldAudioIn = _audioIn;
                _audioIn = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
                oldAudioIn?.Dispose();
                return true;
            }
            catch(Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("音频采集异常，可能是未打开麦克风权限，错误信息: " + ex.Message, DrareTra.Helpers.LogType.ERROR);
                return false;
            }
        }

        /// <summary>
        /// 继续获取音频对讲的音频
        /// </summary>
        public static void ContinueGetAudioData()
        {


            if (recorder == null)
            {
                return;
            }
            try
            {
                // A worker that has not yet seen its cancellation still counts as busy, and in
                // that case this call does nothing.
                if (!_bwTalk.IsBusy)
                {
                    _audioIn.Flush();
                    _bwTalk.RunWorkerAsync();
                }

            }
            catch (Exception)
            {
                recorder?.closeSilently();
                recorder = null;
            }

        }

        /// <summary>
        /// 停止获取语音对讲的音频
        /// </summary>
        public static void StopGetAudioData()
        {
            try
            {
                if (_bwTalk.IsBusy)
                {
                    // CancelAsync only sets CancellationPending. The loop exits after its current
                    // read or its 100 ms sleep.
                    _bwTalk.CancelAsync();
                }
                // The recorder is closed without waiting for the worker. The null-conditional
                // write in the loop drops any block read after this point.
                recorder?.closeSilently();
                recorder = null;
            }
            catch (Exception e)
            {
                DrareTra.Helpers.LogHelper.WriteLog($"停止录音发生异常:{e.Message}", DrareTra.Helpers.LogType.ERROR);
            }
        }

        /// <summary>
        /// Cancels the worker but keeps the recorder, so ContinueGetAudioData can resume writing
        /// into the same file.
        /// </summary>
        public static void SuspendGetAudioData()
        {
            try
            {
                if (_bwTalk.IsBusy)
                {
                    _bwTalk.CancelAsync();
                }
            }
            catch (Exception e)
            {
                DrareTra.Helpers.LogHelper.WriteLog($"暂停录音发生异常:{e.Message}", DrareTra.Helpers.LogType.ERROR);
            }
        }

        /// <summary>
        /// 音频数据读取线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void bwTalk_DoWork(object sender, DoWorkEventArgs e)
        {
            // The condition is checked once per block read or per sleep.
            while (!_bwTalk.CancellationPending)
            {
                int singleReadSize = 1024;
                if (_audioIn != null)
                {
                    // 1024 bytes of 16-bit mono audio at 8000 Hz is 512 samples, about 64 ms. When
                    // less than that is buffered, the loop sleeps 100 ms and checks again.
                    if (_audioIn.Available >= singleReadSize)
                    {
                        //获取单次数据（二进制流数据）1024
                        byte[] record = new byte[singleReadSize];
                        _audioIn.Read(record, 0, singleReadSize);
                        // 先非托管内存开好空间
                        IntPtr data = Marshal.AllocHGlobal(record.Length);
                        Marshal.Copy(record, 0, data, record.Length);
                        recorder?.write(record, 0, record.Length);
                        //释放
                        Marshal.FreeHGlobal(data);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a background task. It waits one second, rebuilds device 0, and disposes the
        /// previous device only after the swap. If no device is present, nothing changes.
        /// </summary>
        public static void ResetAudio()
        {
            AsyncExecuteHelper.CreateTask("CloudRadioMediaFileResetAudio", () =>
            {
                if (AudioIn.Devices.Length > 0)
                {
                    //延时重建录音设备
                    System.Threading.Thread.Sleep(1000);
                    var oldAudioIn = _audioIn;
                    _audioIn = new LumiSoft.Net.Media.AudioIn(LumiSoft.Net.Media.AudioIn.Devices[0], 8000, 16, 1);
                    oldAudioIn?.Dispose();
                }
            });
        }
    }
}
