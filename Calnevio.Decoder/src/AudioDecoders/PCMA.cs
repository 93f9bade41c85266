namespace Calnevio.Decoder.AudioDecoders
{
    /// <summary>
    /// G.711 A-law: 8000 Hz mono, each 16-bit little-endian PCM sample becomes one byte.
    /// </summary>
    public class PCMA : AudioCodec
    {
        private static readonly int[] SegmentEnds = { 0x1F, 0x3F, 0x7F, 0xFF, 0x1FF, 0x3FF, 0x7FF, 0xFFF };

        public override AudioFormat AudioFormat
        {
            get { return new AudioFormat(8000, 16, 1); }
        }

        public override AudioFormat CompressedAudioFormat
        {
            get { return new AudioFormat(8000, 8, 1); }
        }

        /// <summary>
        /// count is in PCM bytes; the result holds count / 2 A-law bytes. Silence gives 0xD5.
        /// </summary>
        public override byte[] Encode(byte[] buffer, int offset, int count)
        {
            byte[] result = new byte[count / 2];
            for (int i = 0; i < result.Length; i++)
            {
                short pcm = (short)(buffer[offset + i * 2] | (buffer[offset + i * 2 + 1] << 8));
                result[i] = LinearToALaw(pcm);
            }

            return result;
        }

        private static byte LinearToALaw(short pcm)
        {
            // A-law codes 13-bit magnitudes in 8 segments; even bits are inverted on the line.
            int value = pcm >> 3;
            int mask;
            if (value >= 0)
            {
                mask = 0xD5;
            }
            else
            {
                mask = 0x55;
                value = -value - 1;
            }

            int segment = 0;
            while (segment < SegmentEnds.Length && value > SegmentEnds[segment])
            {
                segment++;
            }

            if (segment >= SegmentEnds.Length)
            {
                return (byte)(0x7F ^ mask);
            }

            int aval = segment << 4;
            aval |= segment < 2 ? (value >> 1) & 0x0F : (value >> segment) & 0x0F;
            return (byte)(aval ^ mask);
        }
    }
}
