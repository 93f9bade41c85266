using NAudio.Wave;

namespace CyveNo.Views.MessageSend.VM
{
    /// <summary>
    /// 播放音频文件（告警提示音）
    /// </summary>
    public class AudioFilePlayer
    {
        /// <summary>
        /// Opens the file and starts playing it at once; the returned player reports the playback
        /// state and releases the file when playback stops.
        /// </summary>
        public IWavePlayer openAudioFile(string fileName)
        {
            var reader = new AudioFileReader(fileName);
            var player = new WaveOutEvent();
            player.PlaybackStopped += (sender, e) => reader.Dispose();
            player.Init(reader);
            player.Play();
            return player;
        }
    }
}
