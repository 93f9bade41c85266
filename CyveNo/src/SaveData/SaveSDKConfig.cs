/*
 * Process-wide static state for SDK start, P2P login, the login time and a status code that starts
 * at -1.
 */
using System;

namespace CyveNo.SaveData
{
    public class SaveSDKConfig
    {
        /// <summary>
        /// sdk是否开启，sdk是否登录
        /// </summary>
        public static bool _isStartSDK = false;
        public static bool _isLoginP2P = false;
        public static DateTime _LoginTime;
        //登录状态
        public static int _P2PCode = -1;
    }
}
