using System;
using System.Text;

namespace DrareTra
{
    public class Base64Helper
    {
        /// <summary>
        /// Base64 of the UTF-8 bytes of the text.
        /// </summary>
        public static string base64Encode(string data)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(data ?? ""));
        }
    }
}
