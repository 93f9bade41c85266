/*
 * Computes HMAC signatures of UTF-8 text under a UTF-8 key, using SHA-1 or SHA-256, and renders
 * the digest as Base64 or as hex. The two hex variants differ in case: SHA-1 gives lowercase and
 * SHA-256 gives uppercase. Callers comparing signatures must match the variant the other side
 * uses.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DrareTra.Helpers
{
    public class HmacSHAHelper
    {
        public static string HMACSHA1TextToString(string text, string key)
        {
            HMACSHA1 hmac;
            using (hmac = new HMACSHA1())
            {
                hmac.Key = Encoding.UTF8.GetBytes(key);

                byte[] buffer = Encoding.UTF8.GetBytes(text);
                byte[] hash = hmac.ComputeHash(buffer);

                // result 
                StringBuilder result = new StringBuilder();
                foreach (byte i in hash)
                {
                    // Appends two lowercase hex digits per byte, so the 20-byte SHA-1 digest
                    // becomes 40 characters.
                    result.AppendFormat("{0:x2}", i);
                }

                return result.ToString();
            }
        }

        public static string HMACSHA1TextToBase64(string text, string key)
        {
            var hmac = new HMACSHA1();
            hmac.Key = Encoding.UTF8.GetBytes(key);
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            // The 20-byte SHA-1 digest encodes to 28 Base64 characters.
            return Convert.ToBase64String(hmac.ComputeHash(buffer));
        }

        public static string HmacSHA256ToBase64(string text, string key)
        {
            string signRet = string.Empty;
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                // The 32-byte SHA-256 digest encodes to 44 Base64 characters.
                signRet = Convert.ToBase64String(mac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
            return signRet;
        }

        public static string HmacSHA256ToString(string text, string key)
        {
            string signRet = string.Empty;
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = mac.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder result = new StringBuilder();
                foreach (byte i in hash)
                {
                    result.AppendFormat("{0:x2}", i);
                }
                // Uppercased after hex formatting, so byte 0xAB renders as "AB" and the 32-byte
                // digest as 64 characters.
                signRet = result.ToString().ToUpper();
            }
            return signRet;
        }
    }
}
