using System;
using System.Text;

namespace Calnevio.Decoder.AudioEncoders
{
    /// <summary>
    /// Builds the 7-byte ADTS header that goes before each raw AAC frame.
    /// </summary>
    class AdtsHelper
    {
        public enum MpegVersion : byte
        {
            Mpeg4 = 0,
            Mpeg2 = 1,
        }

        /// <summary>
        /// Values are the 2-bit ADTS profile field, which is the audio object type minus one.
        /// </summary>
        public enum Profile : byte
        {
            Main = 0,
            LC = 1,
            SSR = 2,
            Reserved = 3
        }

        // The sampling frequency index of the Sampling frequency index AAC standard. 
        public enum SampleRate : byte
        {
            SampleRate96000 = 0,
            SampleRate88200 = 1,
            SampleRate64000 = 2,
            SampleRate48000 = 3,
            SampleRate44100 = 4,
            SampleRate32000 = 5,
            SampleRate24000 = 6,
            SampleRate22050 = 7,
            SampleRate16000 = 8,
            SampleRate12000 = 9,
            SampleRate11025 = 10,
            SampleRate8000 = 11,
            SampleRate7350 = 12,
            Reserved1 = 13,
            Reserved2 = 14,
            Explictly = 15
        }

        /// <summary>
        /// Values 0 to 7 fit the 3-bit field; higher values would lose bits to the masks.
        /// </summary>
        public enum Channel : byte
        {
            Adts = 0,
            Channel1 = 1,
            Channel2 = 2,
            Channel3 = 3,
            Channel4 = 4,
            Channel5 = 5,
            Channel6 = 6,
            Channel7 = 7,
            Reserved1 = 8,
            Reserved2 = 9,
            Reserved3 = 10,
            Reserved4 = 11,
            Reserved5 = 12,
            Reserved6 = 13,
            Reserved7 = 14,
            Reserved8 = 15
        }

        /// <summary>
        /// dataLength excludes the header; the frame length written in the header adds the 7 header
        /// bytes.
        /// </summary>
        public static byte[] GetAdtsData(int dataLength,
           MpegVersion id = MpegVersion.Mpeg4,
           Profile profile = Profile.LC,
           SampleRate sampleRate = SampleRate.SampleRate8000,
           Channel channel = Channel.Channel1)
        {
            byte[] packet = new byte[7];
            // The 13-bit frame length covers header and payload; a packetLen above 8191 is cut off
            // by the masks.
            int packetLen = dataLength + packet.Length;
            // 12 bits Syncword always: '1111 1111 1111'
            packet[0] = 0xff;
            packet[1] = 0xf0;
            // 1 bit ID 0 for MPEG-4, 1 for MPEG-2
            packet[1] |= (byte)((byte)id << 3);
            // 2 bits Layer always: '00'
            packet[1] |= (0 << 1);
            // 1 bit protection absent
            packet[1] |= 1;

            // 2 bits profile
            packet[2] = (byte)(((byte)profile & 0x3) << 6);
            // 4 bits Sampling Frequency Index
            packet[2] |= (byte)(((byte)sampleRate & 0xF) << 2);
            // 1 bit private bit 
            packet[2] |= (0 << 1);
            // 3 bits Channel Configuration, first bit
            packet[2] |= (byte)(((byte)channel & 0x4) >> 2);

            // Channel Configuration, 2-3 bits
            packet[3] = (byte)(((byte)channel & 0x3) << 6);
            // Copyright bit 1
            packet[3] |= 0 << 5;
            // Copyright Start bit 1
            packet[3] |= 0 << 4;
            // Frame Length, 13 bits
            packet[3] |= 0;
            packet[3] |= 0;
            // 2 high bits
            packet[3] |= (byte)((0x1800 & packetLen) >> 11);
            // Frame Length,
            packet[4] = (byte)((0x7f8 & packetLen) >> 3);
            // 3 last bits
            packet[5] = (byte)((0x7 & packetLen) << 5);
            // ADTS buffer fullness: 0x7FF for VBR, 5 bits
            packet[5] |= 0x1f;
            // Low 6 bits of the 0x7FF fullness value; the two remaining bits mean one raw data
            // block.
            packet[6] = 0xfc;
            // 2 last bits
            packet[6] |= 0;
            return packet;
        }
    }
}
