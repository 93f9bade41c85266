/*
 * Replaces the process-wide certificate validation callback with one that returns true for every
 * server certificate.
 */
using System.Net;

namespace DrareTra.Net
{
    public class HttpUtil
    {
        /// <summary>
        /// 接受服务器的证书(https请求不校验证书)
        /// </summary>
        public static void SetCertificatePolicy()
        {
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }
    }
}
