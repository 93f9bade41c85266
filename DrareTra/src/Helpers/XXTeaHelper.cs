/*
 * Encrypts and decrypts strings with XXTEA. The text becomes UTF-8 bytes packed into little-endian
 * 32-bit words, with the byte count appended as an extra word; the words are mixed in place and
 * the result is Base64. Decrypt reverses these steps and accepts the trailing count only if it
 * fits within the data words, returning null otherwise.
 */
using System;
using System.Text;

namespace DrareTra.Helpers
{
    /// <summary>
    /// XXTEA加解密：UTF-8明文，密钥取UTF-8的前16字节(不足补0)，密文为Base64
    /// </summary>
    public class XXTeaHelper
    {
        /// <summary>
        /// The standard XXTEA round constant; sum grows by it each round in Encode and shrinks by
        /// it each round in Decode.
        /// </summary>
        private const uint Delta = 0x9E3779B9;

        public static string Encrypt(string pData, string pKey)
        {
            if (string.IsNullOrEmpty(pData))
            {
                return pData;
            }
            byte[] _data = Encoding.UTF8.GetBytes(pData);
            // Appends the byte length: 5 bytes give two data words plus a length word holding 5,
            // so the decrypted bytes can be cut back to size.
            uint[] _v = ToUInts(_data, _data.Length);
            uint[] _k = ToKey(pKey);
            Encode(_v, _k);
            return Convert.ToBase64String(ToBytes(_v, _v.Length * 4));
        }

        public static string Decrypt(string pData, string pKey)
        {
            if (string.IsNullOrEmpty(pData))
            {
                return pData;
            }
            byte[] _data = Convert.FromBase64String(pData);
            // No length is appended here, because the ciphertext already carries it as its last
            // word.
            uint[] _v = ToUInts(_data, -1);
            uint[] _k = ToKey(pKey);
            Decode(_v, _k);
            // The uint is read as an int, so values above int.MaxValue turn negative and are
            // rejected; a length beyond the data words also gives null.
            int _length = (int)_v[_v.Length - 1];
            if (_length < 0 || _length > (_v.Length - 1) * 4)
            {
                return null;
            }
            return Encoding.UTF8.GetString(ToBytes(_v, _length));
        }

        private static uint[] ToKey(string pKey)
        {
            byte[] _key = new byte[16];
            byte[] _bytes = Encoding.UTF8.GetBytes(pKey ?? string.Empty);
            // Keys longer than 16 UTF-8 bytes are cut, and shorter ones are padded with zero
            // bytes, which always gives four key words.
            Array.Copy(_bytes, _key, Math.Min(16, _bytes.Length));
            return ToUInts(_key, -1);
        }

        /// <summary>
        /// 字节转uint数组(小端)，pLength不小于0时在末尾追加长度
        /// </summary>
        private static uint[] ToUInts(byte[] pData, int pLength)
        {
            // Rounds up: 5 bytes need 2 words.
            int _n = (pData.Length + 3) / 4;
            uint[] _result = new uint[pLength >= 0 ? _n + 1 : _n];
            for (int i = 0; i < pData.Length; i++)
            {
                // Byte i lands in word i/4 at bit offset 8*(i%4), so the first byte becomes the
                // lowest byte of its word.
                _result[i >> 2] |= (uint)pData[i] << ((i & 3) << 3);
            }
            if (pLength >= 0)
            {
                _result[_n] = (uint)pLength;
            }
            return _result;
        }

        private static byte[] ToBytes(uint[] pData, int pLength)
        {
            byte[] _result = new byte[pLength];
            // Reads bytes back from the same positions; a pLength below the array's size drops the
            // padding bytes.
            for (int i = 0; i < pLength; i++)
            {
                _result[i] = (byte)(pData[i >> 2] >> ((i & 3) << 3));
            }
            return _result;
        }

        private static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            // (p & 3) ^ e picks one of the four key words, so the choice varies with position and
            // round.
            return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
        }

        private static void Encode(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            uint z = v[n], y, sum = 0, e;
            // The round count falls as the block grows: three words (n = 2) give 6 + 52/3 = 23
            // rounds.
            int p, q = 6 + 52 / (n + 1);
            while (q-- > 0)
            {
                sum += Delta;
                e = (sum >> 2) & 3;
                for (p = 0; p < n; p++)
                {
                    y = v[p + 1];
                    z = v[p] += Mx(sum, y, z, p, e, k);
                }
                y = v[0];
                // After the inner loop p equals n, so this wrap-around step mixes the last word
                // using the first.
                z = v[n] += Mx(sum, y, z, p, e, k);
            }
        }

        private static void Decode(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            uint z, y = v[0], sum, e;
            int p, q = 6 + 52 / (n + 1);
            // Starts from the sum Encode ended with (q times Delta, wrapping modulo 2^32) and
            // counts down, so the loop runs q rounds until sum is back to zero.
            sum = unchecked((uint)(q * Delta));
            while (sum != 0)
            {
                e = (sum >> 2) & 3;
                for (p = n; p > 0; p--)
                {
                    z = v[p - 1];
                    y = v[p] -= Mx(sum, y, z, p, e, k);
                }
                z = v[n];
                // Here p is 0, which mirrors the last step of Encode in reverse order.
                y = v[0] -= Mx(sum, y, z, p, e, k);
                sum -= Delta;
            }
        }
    }
}
