/*
 * Two ways to test connectivity: asking WinINet whether the machine reports any connection, and
 * sending one ICMP echo to a host. The first reflects only local connection state. The ping
 * succeeds only when the target answers within the timeout.
 */
using System;
using System.Runtime.InteropServices;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 网络连接类;
    /// </summary>
    public class InternetCheck
    {
        /// <summary>
        /// 声明API函数;
        /// </summary>
        /// <param name="Description"></param>
        /// <param name="ReservedValue"></param>
        /// <returns></returns>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(int Description, int ReservedValue);
        /// <summary>
        /// 判断是否连接网络;
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectInternet()
        {
            // Both arguments are passed as 0, and only the boolean result is used.
            return InternetGetConnectedState(0, 0);
        }

        /// <summary>
        /// 判断是否连接到输入的Ip地址 或域名;
        /// </summary>
        /// <param name="strIpOrDName">输入参数,表示IP地址或域名;</param>
        /// <returns></returns>
        public static bool PingIpOrDomainName(string strIpOrDName)
        {
            try
            {
                System.Net.NetworkInformation.Ping objPingSender = new System.Net.NetworkInformation.Ping();
                System.Net.NetworkInformation.PingOptions objPinOptions = new System.Net.NetworkInformation.PingOptions();
                // DontFragment asks that the echo packet not be split along the route.
                objPinOptions.DontFragment = true;
                string data = "";
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(data);

                // Timeout in milliseconds to wait for the echo reply.
                int intTimeout = 120;
                System.Net.NetworkInformation.PingReply objPinReply = objPingSender.Send(strIpOrDName, intTimeout, buffer, objPinOptions);
                string strInfo = objPinReply.Status.ToString();
                // The status is compared by name, so anything other than Success, such as
                // TimedOut, returns false.
                if (strInfo == "Success")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {

                // Unresolvable names and ping errors surface as false rather than as exceptions.
                return false;
            }


        }

    }
}
