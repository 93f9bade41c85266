/*
 * Decrypts, in place, the bytes that follow a four-byte marker in the caller's own array. Markers
 * are checked in order, and the low five bits of the byte after each one must be 1 to 10 or 13;
 * the scan stops at any other value. At the first 13, up to 2048 following bytes go through the
 * CBC decrypt and that byte becomes 0x65. The same array is returned, or null if no 13 was
 * reached.
 */
using System;
using Calnevio.Decoder.Algorithm;
using System.Linq;

namespace CyveNo.Sdk
{
    public class FrameDeCryptor
    {
        private readonly byte[] _pattern = new byte[]
        {
                0x00, 0x00, 0x00, 0x01
        };

        private AesHelper _aes;

        private BoyerMoore _boyerMoore;

        public FrameDeCryptor(string key,string iv)
        {
            _aes = new AesHelper(key, iv);
            _boyerMoore = new BoyerMoore(_pattern);
        }

        public byte[] Decrypt(byte[] input)
        {
            var frame = input;
            var indexs = _boyerMoore.SearchAll(input, 0);
            bool foundNalUnit = false;
            if (indexs.Count > 0)
            {
				// 自定义关键帧头可能出现伪造字符
				for (int i = 0;i< indexs.Count; i++)
				{
					var nalLeader = Convert.ToInt32(input[indexs[i] + _pattern.Length]) & 0x1f;
					if (nalLeader != 13 && (nalLeader < 1 || nalLeader > 10))
						break;

					if (nalLeader == 13)
					{
						int from = indexs[i] + _pattern.Length + 1;
						byte[] encryptFrame = null;
						if (input.Length - from >= 2048)
						{
							encryptFrame = new byte[2048];
						}
						else
						{
							// Trims to whole 16-byte blocks for the no-padding decrypt. With 95
							// bytes left this gives 80, and the trailing 15 stay as they were.
							encryptFrame = new byte[input.Length - from - (input.Length - from) % 16];
						}
						Array.Copy(frame, from, encryptFrame, 0, encryptFrame.Length);
						var decryptFrame = _aes.AesDecrypt(encryptFrame);

						Array.Copy(decryptFrame, 0, frame, from, decryptFrame.Length);
						frame[indexs[i] + _pattern.Length] = 0x65;
						foundNalUnit = true;
						break;
					}
				}
            }
            else
            {
                frame = null;
            }

            if(!foundNalUnit)
            {
                frame = null;
            }

            return frame;
        }
    }
}
