/*
 * Abstract codec base that requires subclasses to report a plain and a compressed audio format.
 */
namespace Calnevio.Decoder.AudioDecoders
{
    public abstract class AudioCodec : Codec
    {
        public abstract AudioFormat AudioFormat { get; }
        public abstract AudioFormat CompressedAudioFormat { get; }
    }
}
