/*
 * Declares the reply models for the account service's login, login-address and logout calls, each
 * on the service base URL. Each Init override decrypts the encrypted reply fields in place with
 * XXTeaHelper and NetConfig.appsecret, turning the raw reply into readable values.
 */
using IModelDataHandle.ResponseModel;
using DrareTra.Helpers;
using DrareTra.Net;

namespace IModelDataHandle.NetData.Common
{
    /// <summary>
    /// 登录
    /// </summary>
    public class S_Login : NetDataBase
    {
        /// <summary>
        /// Starts at -1, so an outcome that is never assigned stands apart from 0.
        /// </summary>
        public int result = -1;
        public static string _ID = "getMobile";
        public static string _URL = _BaseURLs + "/accountservice/getMobile";
        public string openId;
        public string mobileName;
        public string accessToken;
        public bool isSaveName;
        /// <summary>
        /// 登录方式：0天翼账号 1公司账号
        /// </summary>
        public int loginMode;
        /// <summary>
        /// 进入主页的时间
        /// </summary>
        public string loginDateTime;
        /// <summary>
        /// 保存登录的期限：0不保存，1七天，2十五天，3三十天
        /// </summary>
        public string saveNameType;

        /// <summary>
        /// 加密过的参数 进行解密处理
        /// </summary>
        public override void Init()
        {
            // Init overwrites both fields with their plaintext, so running it a second time on the
            // same object would pass decrypted text to Decrypt again.
            mobileName = XXTeaHelper.Decrypt(mobileName, NetConfig.appsecret);
            accessToken = XXTeaHelper.Decrypt(accessToken, NetConfig.appsecret);
        }
    }

    /// <summary>
    /// 获取登录的url
    /// </summary>
    public class S_LoginEncode : NetDataBase
    {
        public int result = -1;
        public static string _ID = "login";
        public static string _URL = _BaseURLs + "/accountservice/login";
        /// <summary>
        /// 返回的URL加密过的 进行解密处理
        /// </summary>
        public string redirectUrl;
        public override void Init()
        {
            // Replaces the encrypted redirectUrl with its decrypted form in place, the same rule
            // as in S_Login.Init.
            redirectUrl = XXTeaHelper.Decrypt(redirectUrl, NetConfig.appsecret);
        }
    }

    /// <summary>
    /// 注销
    /// </summary>
    public class S_OutLogin : NetDataBase
    {
        public int result = -1;
        public static string _ID = "loginOut";
        public static string _URL = _BaseURLs + "/accountservice/loginOut";
        /// <summary>
        /// 返回的URL加密过的 进行解密处理
        /// </summary>
        public string redirectUrl;
        public override void Init()
        {
            // The same in-place decryption as S_LoginEncode, for the address returned on logout.
            redirectUrl = XXTeaHelper.Decrypt(redirectUrl, NetConfig.appsecret);
        }
    }
}
