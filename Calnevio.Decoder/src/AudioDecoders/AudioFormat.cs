namespace Calnevio.Decoder.AudioDecoders
{
    /// <summary>
    /// Sample rate, sample size and channel count of an audio stream.
    /// </summary>
    public class AudioFormat
    {
        public AudioFormat(int samplesPerSecond, int bitsPerSample, int channels)
        {
            SamplesPerSecond = samplesPerSecond;
            BitsPerSample = bitsPerSample;
            Channels = channels;
        }

        public int SamplesPerSecond { get; }

        public int BitsPerSample { get; }

        public int Channels { get; }
    }
}
