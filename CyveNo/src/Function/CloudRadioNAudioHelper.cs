/*
 * Records the first input device to a WAV file, keeping all its state in static fields.
 * BeginGetAudioData builds the capture, opens the recorder at the given path and starts capturing.
 * Each captured buffer is written straight to the recorder. SuspendGetAudioData stops capture but
 * keeps the recorder open, so ContinueGetAudioData can restart capture into the same file;
 * StopGetAudioData stops capture and closes the file. BeginGetAudioData must run first, because
 * the other three use the capture object it creates.
 */
using NAudio.Wave;
using System;
using System.Linq;
using System.Windows.Threading;

namespace CyveNo.Function
{
    //CloudRadio专用Handler
    public static class CloudRadioNAudioHelper
    {
        private static AudioCaptureBuilder builder = new AudioCaptureBuilder();
        /// <summary>
        /// Holds the latest capture state reported by OnStateChanged. SuspendGetAudioData reads it
        /// so that it does not stop a capture that is already stopped.
        /// </summary>
        private static CaptureState lastState = CaptureState.Stopped;
        private static AudioIO.IAudioCapture capture;
        private static AudioIO.WavFileRecorder recorder;

        /// <summary>
        /// 开始获取语音对讲的音频
        /// </summary>
        public static void BeginGetAudioData(string path)
        {
            if(string.IsNullOrEmpty(path))
            {
                return;
            }
            // CurrentDispatcher returns the dispatcher of the calling thread, creating one if
            // needed. The data handler below posts to this dispatcher.
            var uiDispatcher = Dispatcher.CurrentDispatcher; // must be called from UI thread
            AudioCaptureBuilder builder = new AudioCaptureBuilder();
            builder.fromSourceDevice(0);
            // set using sound card's format
            var waveFormat = new WaveFormat(8000, 1);//16bit
            // 8000 Hz mono. NAudio's two-argument WaveFormat is 16-bit PCM, and the same object
            // describes both the capture and the WAV header.
            builder.withFormat(waveFormat);

            // Reset so that a state left over from an earlier session cannot make
            // SuspendGetAudioData call StopCapture.
            lastState = CaptureState.Stopped;
            capture = builder.build();

            try
            {
                // The recorder is opened before the handlers are attached, so the first captured
                // buffer already has a file to go into.
                recorder = WavFileRecorder.open(path, waveFormat);
                capture.OnCapturedData += (object sender, CaptureDataEventArgs e) =>
                {
                    var bytes = e.Buffer;
                    var length = e.BytesRecorded;

                    // recorder is null after StopGetAudioData or after a failed start, and buffers
                    // that arrive then are dropped.
                    recorder?.write(bytes, 0, length);

                    uiDispatcher.BeginInvoke(new Action(() => {

                    }));
                };
                capture.OnStateChanged += (object sender, CaptureStateEventArgs e) =>
                {
                    lastState = e.State;
                    var state = e.State;
                    var lastError = e.LastError;
                };
                capture.StartCapture();
                capture.Volume = 100d;
            }
            catch (Exception)
            {
                // Clearing recorder on any failure makes ContinueGetAudioData return without
                // restarting capture.
                recorder?.closeSilently();
                recorder = null;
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

            // The state reads Stopped until OnStateChanged reports the restarted capture.
            lastState = CaptureState.Stopped;

            try
            {
                capture.StartCapture();
                capture.Volume = 100d;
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
                // If BeginGetAudioData never ran, capture is null. The resulting exception is
                // logged here rather than thrown to the caller.
                capture.StopCapture();

                recorder?.closeSilently();
                recorder = null;
            }
            catch (Exception e)
            {
                DrareTra.Helpers.LogHelper.WriteLog($"停止录音发生异常:{e.Message}", DrareTra.Helpers.LogType.ERROR);
            }
        }

        /// <summary>
        /// Pauses capture without closing the recorder, so ContinueGetAudioData resumes writing
        /// into the same file.
        /// </summary>
        public static void SuspendGetAudioData()
        {
            try
            {
                if (lastState != CaptureState.Stopped)
                {
                    capture.StopCapture();
                }
            }
            catch (Exception e)
            {
                DrareTra.Helpers.LogHelper.WriteLog($"暂停录音发生异常:{e.Message}", DrareTra.Helpers.LogType.ERROR);
            }
        }
    }
}
