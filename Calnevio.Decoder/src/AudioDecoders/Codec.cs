namespace Calnevio.Decoder.AudioDecoders
{
    /// <summary>
    /// Base of the codecs.
    /// </summary>
    public abstract class Codec
    {
        /// <summary>
        /// Encodes count bytes of buffer, starting at offset, and returns the encoded bytes.
        /// </summary>
        public abstract byte[] Encode(byte[] buffer, int offset, int count);
    }
}
