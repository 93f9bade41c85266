/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the digest as lowercase hex.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace DrareTra
{
    public class Md5Helper
    {
        public static string Md5Hex(string data)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            // The 16 digest bytes become 32 hex characters; byte 0x0A becomes "0a".
            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(data));
            StringBuilder result = new StringBuilder();
            foreach (byte _byte in bytes)
            {
                result.Append(_byte.ToString("x2").ToLower());
            }
            return result.ToString();
        }
    }
}
