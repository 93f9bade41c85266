/*
 * Exposes a single property that reports whether WinINet considers the machine connected.
 */
using System.Runtime.InteropServices;

namespace DrareTra.Helpers
{
    public class InternetHelper
    {
        //引入API函数   
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        //判断网络联接状态   
        public static bool Status
        {
            get
            {

                int dwFlag = 0;
                // The connection flags written to dwFlag are discarded; only the return value
                // decides the result.
                if (!InternetGetConnectedState(ref dwFlag, 0))
                {
                    return false;
                }
                return true;
            }
        }
    }
}
