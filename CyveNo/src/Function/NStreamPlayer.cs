/*
 * Records audio from the first capture device into a WAV file, using static state shared by all
 * the methods. BeginGetAudioData builds a capture at 8 kHz mono, opens the recorder at the given
 * path and attaches the data and state handlers. After that, ContinueGetAudioData restarts the
 * same capture, SuspendGetAudioData stops it but leaves the recorder open, and StopGetAudioData
 * stops it and closes the recorder. A non-null recorder marks an open session, so
 * ContinueGetAudioData does nothing before a successful Begin or after Stop. CloudRadioPlayer
 * holds a media player object set up for playback without controls, at full volume, played once.
 */
using LumiSoft.Net.Media;
using AudioIO;
using NAudio.Wave;
using System;
using System.Windows.Threading;
using DrareTra.Helpers;
using WMPLib;

namespace CyveNo.Function
{
    /// <summary>
    /// 对讲播放器
    /// </summary>
    public static class CloudRadioNAudioHelper
    {
        /// <summary>
        /// 开始获取数据的状态
        /// </summary>
        static AudioIO.CaptureState lastState;

        /// <summary>
        /// Set only by BeginGetAudioData; the other three methods reuse this instance and the
        /// handlers attached to it.
        /// </summary>
        static AudioIO.IAudioCapture capture;

        /// <summary>
        /// Non-null only between a successful BeginGetAudioData and the next StopGetAudioData or
        /// failed restart; ContinueGetAudioData uses this as its precondition.
        /// </summary>
        static WavFileRecorder recorder;

        /// <summary>
        /// 开始获取音频数据
        /// <param name="path">保存文件</param>
        /// </summary>
        public static void BeginGetAudioData(string path)
        {
            // An empty or null path leaves nothing to record into, so nothing is built or started.
            if (string.IsNullOrEmpty(path))
                return;
            // Taken from the calling thread so the data handler can post work back to that
            // thread's dispatcher.
            var uiDispatcher = Dispatcher.CurrentDispatcher;
            AudioCaptureBuilder builder = new AudioCaptureBuilder();
            // The same format goes to both the capture and the recorder, so the file header
            // matches the captured bytes; NAudio's two-argument constructor gives 8000 Hz, one
            // channel, 16 bits.
            var waveFormat = new NAudio.Wave.WaveFormat(8000, 1);
            builder.fromSourceDevice(0);
            builder.withFormat(waveFormat);
            // Reset before starting; SuspendGetAudioData reads the real state only once the
            // capture has reported a change.
            lastState = CaptureState.Stopped;
            capture = builder.build();
            try
            {
                recorder = WavFileRecorder.open(path, waveFormat);
                capture.OnCapturedData += (sender, e) =>
                {
                    byte[] buffer = e.Buffer;
                    int bytesRecorded = e.BytesRecorded;
                    // Only the first BytesRecorded bytes of the buffer are new audio, so that
                    // count is passed instead of the buffer length; the null-conditional call
                    // ignores chunks arriving after the recorder is cleared.
                    recorder?.write(buffer, 0, bytesRecorded);//写文件
                    uiDispatcher.BeginInvoke(new Action(() =>
                    {
                    }));
                };
                capture.OnStateChanged += (sender, e) =>
                {
                    // Kept so SuspendGetAudioData can skip stopping a capture that already
                    // reported Stopped.
                    lastState = e.State;
                    var state = e.State;
                    var lastError = e.LastError;
                };
                capture.StartCapture();
                capture.Volume = 100;
            }
            catch (Exception)
            {
                // A failed open or start leaves recorder null, which turns later
                // ContinueGetAudioData calls into no-ops.
                recorder?.closeSilently();
                recorder = null;
            }
        }  /// <summary>
           /// 继续获取音频数据
           /// </summary>
        public static void ContinueGetAudioData()
        {
            if (recorder == null)
                return;
            // The handlers attached in BeginGetAudioData stay on this same capture, so restarting
            // needs no rewiring.
            lastState = CaptureState.Stopped;
            try
            {
                capture.StartCapture();
                capture.Volume = 100;
            }
            catch (Exception)
            {
                recorder?.closeSilently();
                recorder = null;
            }
        }
        /// <summary>
        /// 停止获取音频数据
        /// </summary>
        public static void StopGetAudioData()
        {
            try
            {
                // Capture stops before the recorder is closed and cleared; if StopCapture throws,
                // the recorder stays open and only the message is logged.
                capture.StopCapture();
                recorder?.closeSilently();
                recorder = null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("停止录音发生异常:{0}", ex.Message));
            }


        }
        /// <summary>
        /// 暂停获取音频数据
        /// </summary>
        public static void SuspendGetAudioData()
        {
            try
            {
                // The recorder is left open here so ContinueGetAudioData can resume writing into
                // the same file.
                if (lastState != CaptureState.Stopped)
                {
                    capture.StopCapture();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("暂停录音发生异常:{0}", ex.Message));
            }
        }

        static LumiSoft.Net.Media.AudioIn _audioIn = null;
        static AudioIO.AudioCaptureBuilder builder = new AudioIO.AudioCaptureBuilder();
    }

    public class CloudRadioPlayer
    {

        public WindowsMediaPlayerClass player = new WindowsMediaPlayerClass();



        public CloudRadioPlayer()
        {
            // "None" hides the player's own controls; playCount 1 plays each item once.
            player.uiMode = "None";
            player.settings.volume = 100;
            player.settings.playCount = 1;
        }

        private void OnParentWindowActivated(int status)
        {
        }
    }
}
