/*
 * Prepares request material for a remote API. SetParams fills placeholders in a data template with
 * the access token, a sequence id and an optional device id, then AES-CBC encrypts it with appKey.
 * SetSignature computes an HMAC-SHA256 hex digest over the call's fields, also keyed by appKey.
 * GetTimeStamp gives Unix seconds and GuidTo16String a hex string built from a new GUID.
 * Configuration comes from static fields set from NetConfig, and HttpMgr.accessToken is read at
 * call time.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using DrareTra.Net;
using DrareTra.Helpers;
namespace DrareTra
{
    public static class ConnectSDKHelper
    {
        /// <summary>
        /// Set from NetConfig when the type is initialized. appKey is both the HMAC key and the AES
        /// key, and SetParams also takes its IV from it.
        /// </summary>
        public static string appId = NetConfig.appId;
        public static string appKey = NetConfig.appsecret;
        public static int clientType = 3001;
        public static string version = "1.0";

        /// <summary>
        /// 设置签名
        /// </summary>
        /// <param name="method"></param>
        /// <param name="nonce"></param>
        /// <param name="params_1"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static string SetSignature(string method, string nonce, string params_1, long timestamp)
        {
            string signature = "";
            try
            {
                // Formats the fields into one string and strips every '=' and '&', including any
                // inside method or params_1. The rest is signed with HMAC-SHA256 keyed by appKey,
                // giving 64 lowercase hex characters. On any error the failure is logged and an
                // empty string is returned.
                signature = HmacSHA256ToString(string.Format("appKey={0}clientType={1}method={2}nonce={3}params={4}timestamp{5}version={6}", ConnectSDKHelper.appId, ConnectSDKHelper.clientType, method, nonce, params_1, timestamp, ConnectSDKHelper.version).Replace("=", "").Replace("&", ""), ConnectSDKHelper.appKey);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("SetSignature 出错,错误信息:{0}", ex.Message), LogType.Error);
            }
            return signature;
        }

        /// <summary>
        /// 设置json参数
        /// </summary>
        /// <param name="dataStr"></param>
        /// <returns></returns>
        public static string SetParams(string dataStr, int seqId, string did = null)
        {
            string response = string.Empty;
            try
            {
                // The IV is the 16 characters of appKey starting at index 16, so appKey needs at
                // least 32 characters. Otherwise Substring throws, the error is logged, and an
                // empty string is returned.
                string vector = appKey.Substring(16, 16);
                // Placeholders are replaced in this order: tokenStr with the current access token,
                // SeqIdSTR with seqId, and userDid with did only when did is non-empty.
                dataStr = dataStr.Replace("tokenStr", Net.HttpMgr.accessToken).Replace("SeqIdSTR", seqId.ToString());
                if (!string.IsNullOrEmpty(did))
                {
                    dataStr = dataStr.Replace("userDid", did);
                }
                // The access token is also put in front as accessToken=...&data=..., and that
                // whole text is what gets encrypted.
                response = AESEncrypt(string.Format("accessToken={0}&data={1}", Net.HttpMgr.accessToken, dataStr), appKey, vector);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("SetParams 出错,错误信息:{0}", ex.Message), LogType.Error);
            }
            return response;
        }

        /// <summary>
        /// 获取当前时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimeStamp()
        {
            System.DateTime now = System.DateTime.Now;
            now = now.ToUniversalTime();
            // 621355968000000000 is the tick count at the Unix epoch, and a tick is 100 ns.
            // Subtracting it from UTC ticks and dividing by 10,000,000 therefore gives whole Unix
            // seconds.
            return (now.Ticks - 621355968000000000) / 10000000;
        }

        /// <summary>
        /// 获取GUID的16进制字符串
        /// </summary>
        /// <returns></returns>
        public static string GuidTo16String()
        {
            // Multiplies (byte + 1) over the 16 GUID bytes in a long, which wraps on overflow in
            // the default unchecked context. It then subtracts the current local ticks and prints
            // the result in lowercase hex; a negative result prints as its 16-digit
            // two's-complement form.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= b + 1;
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Key"></param>
        /// <param name="Vector"></param>
        /// <returns></returns>
        public static string AESEncrypt(string Data, string Key, string Vector)
        {
            byte[] bKey = Encoding.UTF8.GetBytes(Key);
            byte[] byteEncode = Encoding.UTF8.GetBytes(Data);
            // Key and IV are the UTF-8 bytes of the given strings, so the key must come to 16, 24
            // or 32 bytes and the IV to 16 bytes, or setting them throws. CBC with PKCS7 pads to
            // whole 16-byte blocks, so a 5-byte input yields one block, written as 32 lowercase
            // hex characters.
            RijndaelManaged aesProvider = new RijndaelManaged
            {
                Key = bKey,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(Vector)
            };
            var encryptor = aesProvider.CreateEncryptor();
            byte[] byteResult = encryptor.TransformFinalBlock(byteEncode, 0, byteEncode.Length);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in byteResult)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// HMACSHA256摘要算法
        /// </summary>
        /// <param name="text">获取摘要的字符串</param>
        /// <param name="key">加密秘钥</param>
        public static string HmacSHA256ToString(string text, string key)
        {
            string result = string.Empty;
            // The key is taken as UTF-8 bytes, and the 32-byte digest is written as two lowercase
            // hex digits per byte, 64 characters in all.
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text));

                StringBuilder strB = new StringBuilder();
                foreach (byte b in hash)
                {
                    strB.AppendFormat("{0:x2}", b);
                }
                result = strB.ToString();
            }
            return result;
        }
    }
}
