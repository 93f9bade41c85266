/*
 * Builds the signed and encrypted pieces of a device SDK request. SetParams fills the token,
 * sequence and device-id placeholders of a request template and AES-encrypts it with the app
 * secret. SetSignature HMAC-SHA256-signs the request fields with the same secret, and GetTimeStamp
 * and GuidTo16String supply the timestamp and nonce. Both crypto helpers return lowercase hex, and
 * SetSignature and SetParams log any exception and return an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DrareTra.Helpers;
using DrareTra.Net;


namespace CyveNo.Function
{
    /// <summary>
    ///调用设备SDK连接帮助类
    /// </summary>
    public static class ConnectSDKHelper
    {
        /// <summary>
        /// Copied from NetConfig once, when the class is first initialized.
        /// </summary>
        public static string appId = NetConfig.appId;
        public static string appKey = NetConfig.appsecret;


        public static int clientType = 3001;

        public static string version = "1.0";

        public static string SetSignature(string method, string nonce, string params_1, long timestamp)
        {
            string strHmacSHA256 = "";
            try
            {
                // Every '=' and '&' is stripped after formatting, so the signed text is each label
                // directly followed by its value, e.g. clientType3001 and version1.0; the HMAC key
                // is appKey.
                strHmacSHA256 = HmacSHA256ToString(string.Format("appKey={0}clientType={1}method={2}nonce={3}params={4}timestamp{5}version={6}",
           appId, clientType, method, nonce, params_1, timestamp, version).Replace("=", "").Replace("&", ""), appKey);

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("SetSignature 出错,错误信息:{0}", ex.Message), LogType.ConsoleLog);
            }
            return strHmacSHA256;
        }

        /// <summary>
        /// 设置请求主体
        /// </summary>
        /// <param name="dataStr"></param>
        /// <param name="seqId"></param>
        /// <param name="did"></param>
        /// <returns></returns>
        public static string SetParams(string dataStr, int seqId, string did = null)
        {

            string strAESEncrypt = string.Empty;
            try
            {
                // The IV is the 16 characters of appKey starting at index 16, so appKey needs at
                // least 32 characters or Substring throws and the method returns empty.
                string fileName = appKey.Substring(16, 16);
                // The literal placeholders tokenStr and SeqIdSTR are always replaced; userDid is
                // replaced only when a device id is given.
                dataStr = dataStr.Replace("tokenStr", HttpMgr.accessToken).Replace("SeqIdSTR", seqId.ToString());
                if (!string.IsNullOrEmpty(did))
                {
                    dataStr = dataStr.Replace("userDid", did);
                }

                strAESEncrypt = AESEncrypt(string.Format("accessToken={0}&data={1}", HttpMgr.accessToken, dataStr), appKey, fileName);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("SetParams 出错,错误信息:{0}", ex.Message), LogType.ConsoleLog);
            }
            return strAESEncrypt;
        }

        /// <summary>
        /// 取得当前时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimeStamp()
        {
            DateTime nowtime = DateTime.Now;
            nowtime = nowtime.ToUniversalTime();
            // 621355968000000000 is the tick count of 1970-01-01 UTC, and dividing by 10,000,000
            // ticks per second gives Unix seconds.
            long ret = (nowtime.Ticks - 621355968000000000) / 10000000;
            return ret;
        }

        public static string GuidTo16String()
        {
            // The product of each GUID byte plus one wraps around in a long; subtracting the
            // current ticks and printing hex gives up to 16 digits, with negatives shown in two's
            // complement, e.g. -1 as ffffffffffffffff.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);

        }
        #region 加密相关
        /// <summary>  
        /// AES加密  
        /// </summary>  
        /// <param name="Data">被加密的明文</param>  
        /// <param name="Key">密钥</param>  
        /// <param name="Vector">向量</param>  
        /// <returns>密文</returns>  
        public static string AESEncrypt(string Data, string Key, string Vector)
        {
            Byte[] plainBytes = Encoding.UTF8.GetBytes(Data);

            Byte[] bKey = Encoding.UTF8.GetBytes(Key);

            // CBC with PKCS7 needs a 16-byte IV, and the UTF-8 key must be 16, 24 or 32 bytes
            // long.
            RijndaelManaged Aes = new RijndaelManaged
            {
                Key = bKey,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(Vector),
            };

            ICryptoTransform transform = Aes.CreateEncryptor();

            byte[] resultArray = transform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
            StringBuilder ret = new StringBuilder();
            foreach (byte b in resultArray)
            {
                ret.AppendFormat("{0:x2}", b);
            }

            return ret.ToString();
        }


        public static string HmacSHA256ToString(string text, string key)
        {
            string strHmacSHA256 = string.Empty;

            using (HMACSHA256 hmacsha256 = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                // The 32-byte hash becomes 64 lowercase hex characters.
                byte[] hashmessage = hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder ret = new StringBuilder();
                foreach (byte b in hashmessage)
                {
                    ret.AppendFormat("{0:x2}", b);
                }
                strHmacSHA256 = ret.ToString();
            }
            return strHmacSHA256;
        }
        #endregion
    }

}
