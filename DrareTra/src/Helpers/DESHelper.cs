/*
 * Wraps TripleDES to turn a UTF-8 string into Base64 ciphertext and back, with the key and
 * optional IV taken as UTF-8 text. Encrypt3Des and Decrypt3Des need the same key, mode and IV for
 * a round trip. Both catch every exception and return an empty string, so an empty result is how
 * failure is reported.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace DrareTra.Helpers
{
    public class DESHelper
    {/// <summary>
     /// 3DES加密算法【加密】
     /// </summary>
     /// <param name="aStrString">要加密的字符串</param>
     /// <param name="aStrKey">加密秘钥,要求为16或24位</param>
     /// <param name="mode">加密方式,默认Cipher.ECB</param>
     /// <param name="iv">加密向量,(CBC模式时需输入，非空)</param>
     /// <returns>base64编码的加密字符串</returns>
        public static string Encrypt3Des(string aStrString, string aStrKey, CipherMode mode = CipherMode.ECB, string iv = "12345678")
        {
            try
            {
                TripleDESCryptoServiceProvider mDes = new TripleDESCryptoServiceProvider();
                // The UTF-8 byte count of the key must be a valid TripleDES key size (16 or 24
                // bytes); otherwise the setter throws and the method returns an empty string.
                mDes.Key = Encoding.UTF8.GetBytes(aStrKey);
                mDes.Mode = mode;
                // The IV is set only in CBC mode; other modes keep the provider's own IV. In CBC
                // mode the IV string must encode to 8 bytes.
                if (mode == CipherMode.CBC)
                    mDes.IV = Encoding.UTF8.GetBytes(iv);

                ICryptoTransform DESEncrypt = mDes.CreateEncryptor();
                byte[] Buffer = Encoding.UTF8.GetBytes(aStrString);
                // TransformFinalBlock pads the plaintext to the 8-byte block size with the
                // provider's default PKCS7 padding, so 5 bytes of text become one 8-byte block and
                // 12 Base64 characters.
                return Convert.ToBase64String(DESEncrypt.TransformFinalBlock(Buffer, 0, Buffer.Length));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 3DES加密算法【解密】
        /// </summary>
        /// <param name="aStrString">要解密的字符串[base64编码的加密字符串]</param>
        /// <param name="aStrKey">加密秘钥,要求为16或24位</param>
        /// <param name="mode">加密方式,默认Cipher.ECB</param>
        /// <param name="iv">加密向量,(CBC模式时需输入，非空)</param>
        /// <returns>解密后的字符串</returns>
        public static string Decrypt3Des(string aStrString, string aStrKey, CipherMode mode = CipherMode.ECB, string iv = "12345678")
        {
            try
            {
                TripleDESCryptoServiceProvider mDes = new TripleDESCryptoServiceProvider();
                mDes.Key = Encoding.UTF8.GetBytes(aStrKey);
                mDes.Mode = mode;
                mDes.Padding = PaddingMode.PKCS7;
                if (mode == CipherMode.CBC)
                    mDes.IV = Encoding.UTF8.GetBytes(iv);
                ICryptoTransform DESDecrypt = mDes.CreateDecryptor();
                // Invalid Base64, a wrong key or bad padding throws here or in the transform and
                // ends in the empty-string return.
                byte[] Buffer = Convert.FromBase64String(aStrString);
                return Encoding.UTF8.GetString(DESDecrypt.TransformFinalBlock(Buffer, 0, Buffer.Length));
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

    }
}
