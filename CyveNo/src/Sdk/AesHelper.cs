/*
 * Wraps AES in two unrelated ways. The byte-array pair uses the key and IV given to the
 * constructor in CBC mode with no padding, so input must be whole 16-byte blocks and output has
 * the same length. The string pair ignores that state: it takes its key per call, runs ECB with
 * PKCS7 padding, and moves text through UTF-8 and Base64. Each call builds a fresh
 * RijndaelManaged, so calls share no cipher object.
 */
using System.Security.Cryptography;
using System.Text;

namespace CyveNo.Sdk
{
    public class AesHelper
    {
        private readonly byte[] _key = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        private readonly byte[] _iv = new byte[]
        {
            0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
        };

        /// <summary>
        /// Encoding.Default follows the machine's code page, so the byte count depends on the
        /// characters. The key must come out at 16, 24 or 32 bytes and the IV at 16, or assigning
        /// them in the byte-array methods throws.
        /// </summary>
        public AesHelper(string key, string iv)
        {
            _key = Encoding.Default.GetBytes(key);
            _iv = Encoding.Default.GetBytes(iv);
        }

        /// <summary>
        /// With PaddingMode.None the source length must be a multiple of 16 or TransformFinalBlock
        /// throws; a 2048-byte buffer gives 2048 bytes back.
        /// </summary>
        public byte[] AesEncrypt(byte[] source)
        {
            var rijndaelManaged = new RijndaelManaged()
            {
                Key = _key,
                IV = _iv,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.None
            };

            ICryptoTransform transForm = rijndaelManaged.CreateEncryptor();
            return transForm.TransformFinalBlock(source, 0, source.Length);
        }

        /// <summary>
        /// AES解密算法
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] AesDecrypt(byte[] source)
        {
            var rijndaelManaged = new RijndaelManaged()
            {
                Key = _key,
                IV = _iv,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.None
            };

            ICryptoTransform transForm = rijndaelManaged.CreateDecryptor();
            return transForm.TransformFinalBlock(source, 0, source.Length);
        }

        /// <summary>
        /// AES加密算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string AesEncrypt(string str,string key)
        {
            // Null or empty text gives null rather than an empty Base64 string.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

         
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // The UTF-8 bytes of key must also be 16, 24 or 32 long. As an example, "hello" (5
            // bytes) is padded to one 16-byte block, which Base64 renders as 24 characters.
            var rijndaelManaged = new RijndaelManaged()
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform transForm = rijndaelManaged.CreateEncryptor();
            byte[] resultArray = transForm.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return (System.Convert.ToBase64String(resultArray, 0, resultArray.Length));
        }

        /// <summary>
        /// AES解密算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string AesDecrypt(string str,string key)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            // FromBase64String throws on malformed text, and the PKCS7 padding check can throw
            // when the key differs from the one used to encrypt.
            byte[] toEncryptArray = System.Convert.FromBase64String(str);

            var rijndaelManaged = new RijndaelManaged()
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform transForm = rijndaelManaged.CreateDecryptor();
            byte[] resultArray = transForm.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }
    }
}
