/*
 * Turns a hex string back into bytes and decrypts them with AES-CBC and PKCS7 padding. The key and
 * IV are read from configuration on each call, and the plaintext is returned as UTF-8 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DrareTra.Helpers
{
    /// <summary>
    /// AES解密(AES/CBC/PKCS7，密文为16进制串，与ConnectSDKHelper.AESEncrypt的输出相对)
    /// 秘钥和Vector取自appSettings的AESKey、AESVector
    /// </summary>
    public class AESHelper
    {
        public static string AESDecrypt(string pText)
        {
            // Two hex digits make one byte, so "0AFF" becomes { 0x0A, 0xFF }. A digit pair that is
            // not hex makes Convert.ToByte throw.
            byte[] _cipher = new byte[pText.Length / 2];
            for (int i = 0; i < _cipher.Length; i++)
            {
                _cipher[i] = Convert.ToByte(pText.Substring(i * 2, 2), 16);
            }
            // The UTF-8 key must come to 16, 24 or 32 bytes, and the IV must come to 16 bytes, or
            // the provider rejects them.
            RijndaelManaged aesProvider = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(ConfigHelper.GetAppSetting("AESKey")),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(ConfigHelper.GetAppSetting("AESVector"))
            };
            byte[] _plain = aesProvider.CreateDecryptor().TransformFinalBlock(_cipher, 0, _cipher.Length);
            return Encoding.UTF8.GetString(_plain);
        }
    }
}
