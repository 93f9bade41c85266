/*
 * Records from a microphone through NAudio and optionally writes the PCM to a wav file.
 * AudioCaptureBuilder collects a device number and format, and build() returns a WaveInCapture
 * that forwards each NAudio DataAvailable as OnCapturedData and each RecordingStopped as a Stopped
 * state. A caller can pass every captured buffer to WavFileRecorder.write and call closeSilently
 * when done. The recorder's lock keeps writes and the close from overlapping.
 */
using System;
using NAudio.Mixer;
using NAudio.Wave;

namespace AudioIO
{
    /// <summary>
    /// 采集状态
    /// </summary>
    public enum CaptureState
    {
        /// <summary>
        /// 已停止
        /// </summary>
        Stopped,
        /// <summary>
        /// 采集中
        /// </summary>
        Capturing
    }

    /// <summary>
    /// 采集到的一段音频：Buffer 的前 BytesRecorded 个字节有效
    /// </summary>
    public class CaptureDataEventArgs : EventArgs
    {
        public CaptureDataEventArgs(byte[] buffer, int bytesRecorded)
        {
            Buffer = buffer;
            BytesRecorded = bytesRecorded;
        }

        public byte[] Buffer { get; private set; }

        public int BytesRecorded { get; private set; }
    }

    /// <summary>
    /// 采集状态变化；LastError 为停止时的异常，正常停止为 null
    /// </summary>
    public class CaptureStateEventArgs : EventArgs
    {
        public CaptureStateEventArgs(CaptureState state, Exception lastError)
        {
            State = state;
            LastError = lastError;
        }

        public CaptureState State { get; private set; }

        public Exception LastError { get; private set; }
    }

    /// <summary>
    /// 麦克风采集
    /// </summary>
    public interface IAudioCapture
    {
        event EventHandler<CaptureDataEventArgs> OnCapturedData;

        event EventHandler<CaptureStateEventArgs> OnStateChanged;

        /// <summary>
        /// 输入音量 0~100，开始采集后设置
        /// </summary>
        double Volume { get; set; }

        void StartCapture();

        void StopCapture();
    }

    /// <summary>
    /// 按设备号和格式构建麦克风采集
    /// </summary>
    public class AudioCaptureBuilder
    {
        private int m_DeviceNumber = 0;
        /// <summary>
        /// Default format is 8000 Hz, 16-bit, mono, used when withFormat is not called.
        /// </summary>
        private WaveFormat m_WaveFormat = new WaveFormat(8000, 16, 1);

        /// <summary>
        /// 录音设备序号，0 为第一个设备
        /// </summary>
        public AudioCaptureBuilder fromSourceDevice(int deviceNumber)
        {
            m_DeviceNumber = deviceNumber;
            return this;
        }

        /// <summary>
        /// 采集格式
        /// </summary>
        public AudioCaptureBuilder withFormat(WaveFormat waveFormat)
        {
            m_WaveFormat = waveFormat;
            return this;
        }

        public IAudioCapture build()
        {
            // Each call creates a new, independent capture with the current settings.
            return new WaveInCapture(m_DeviceNumber, m_WaveFormat);
        }
    }

    /// <summary>
    /// 基于 NAudio WaveInEvent 的采集；StopCapture 后可再次 StartCapture
    /// </summary>
    class WaveInCapture : IAudioCapture
    {
        private readonly WaveInEvent m_WaveIn;
        /// <summary>
        /// The getter returns this stored value and does not read the device; it starts at 100 even
        /// before anything is set.
        /// </summary>
        private double m_Volume = 100d;

        public event EventHandler<CaptureDataEventArgs> OnCapturedData;

        public event EventHandler<CaptureStateEventArgs> OnStateChanged;

        public WaveInCapture(int deviceNumber, WaveFormat waveFormat)
        {
            m_WaveIn = new WaveInEvent();
            m_WaveIn.DeviceNumber = deviceNumber;
            m_WaveIn.WaveFormat = waveFormat;
            m_WaveIn.DataAvailable += (sender, e) =>
            {
                // Only the first BytesRecorded bytes of e.Buffer hold audio.
                OnCapturedData?.Invoke(this, new CaptureDataEventArgs(e.Buffer, e.BytesRecorded));
            };
            m_WaveIn.RecordingStopped += (sender, e) =>
            {
                // The only place a Stopped state is reported; e.Exception is null for a normal
                // stop and set when recording ended with an error.
                OnStateChanged?.Invoke(this, new CaptureStateEventArgs(CaptureState.Stopped, e.Exception));
            };
        }

        public double Volume
        {
            get { return m_Volume; }
            set
            {
                m_Volume = value;
                // 设置录音设备混音线路上的音量控件
                foreach (MixerControl control in m_WaveIn.GetMixerLine().Controls)
                {
                    if (control.ControlType == MixerControlType.Volume)
                    {
                        ((UnsignedMixerControl)control).Percent = value;
                        break;
                    }
                }
            }
        }

        public void StartCapture()
        {
            m_WaveIn.StartRecording();
            // Raised right after StartRecording returns; if StartRecording throws, no Capturing
            // event is raised.
            OnStateChanged?.Invoke(this, new CaptureStateEventArgs(CaptureState.Capturing, null));
        }

        public void StopCapture()
        {
            // No event is raised here; Stopped arrives later through RecordingStopped.
            m_WaveIn.StopRecording();
        }
    }

    /// <summary>
    /// 把采集的 PCM 写成 wav 文件
    /// </summary>
    public class WavFileRecorder
    {
        /// <summary>
        /// Serializes write and closeSilently so a capture-thread write cannot hit a writer that is
        /// being disposed.
        /// </summary>
        private readonly object m_Lock = new object();
        private WaveFileWriter m_Writer;

        private WavFileRecorder(WaveFileWriter writer)
        {
            m_Writer = writer;
        }

        /// <summary>
        /// 新建（覆盖）wav 文件，文件头按 waveFormat 写
        /// </summary>
        public static WavFileRecorder open(string path, WaveFormat waveFormat)
        {
            return new WavFileRecorder(new WaveFileWriter(path, waveFormat));
        }

        public void write(byte[] buffer, int offset, int count)
        {
            lock (m_Lock)
            {
                // After closeSilently, m_Writer is null and further writes are dropped without
                // error.
                m_Writer?.Write(buffer, offset, count);
            }
        }

        /// <summary>
        /// 关闭文件（补全文件头长度），不抛异常
        /// </summary>
        public void closeSilently()
        {
            lock (m_Lock)
            {
                try
                {
                    // Disposing WaveFileWriter fills in the header lengths; any exception is
                    // swallowed and the writer is discarded anyway.
                    m_Writer?.Dispose();
                }
                catch (Exception)
                {
                }
                m_Writer = null;
            }
        }
    }
}
