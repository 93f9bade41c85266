/*
 * Implements the login operations: restores a saved login from LoginInfo.ini, drops it if it is
 * older than seven days or has no token, publishes it to RunDataMgr.login and HttpMgr.accessToken,
 * then asks the server whether that user is registered. The registration check is event-driven
 * underneath but blocking to callers: CheckUserRegister subscribes to "GetUserRegister", sends the
 * request, then polls every 10 ms until CallBackGetUserRegister sets the completion flag. The
 * remaining calls forward to one ReqLoginData instance.
 */
using IBusiness;

using IModelDataHandle.NetData.Common;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RequestHttps;
using IModelDataHandle.RunData;

using System;

using DrareTra.Helpers;
using DrareTra.Event;
using System.Threading;
using DrareTra.Net;

namespace IBusinessHandle.ProBusiness
{
    public class ProLoginBusiness : ILoginMethod
    {
        /// <summary>
        /// One request object shared by every call on this instance.
        /// </summary>
        private ReqLoginData m_reqLoginData = new ReqLoginData();
        /// <summary>
        /// true:已被注册 false:没被注册
        /// </summary>
        private bool m_IsRegister = false;

        /// <summary>
        /// 是否已经获取到用户 注册
        /// </summary>
        private bool m_IsCallBackRegister = false;

        /// <summary>
        /// 判断是否被注册
        /// </summary>
        /// <returns></returns>
        private bool CheckUserRegister(string accessToken)
        {
            // Both flags are reset before subscribing so a result left over from an earlier check
            // is not returned.
            m_IsRegister = false;
            m_IsCallBackRegister = false;
            // The listener is added before the request is sent so a fast reply is not missed.
            EventMgr.AddListener("GetUserRegister", CallBackGetUserRegister);

            m_reqLoginData.CheckUserRegister(accessToken);

            // The calling thread stays here until the callback sets m_IsCallBackRegister, which it
            // does on every path.
            while (!m_IsCallBackRegister)
            {
                Thread.Sleep(10);
            }

            return m_IsRegister;
        }

        private void CallBackGetUserRegister(object pArg)
        {
            // Unsubscribing first means each subscription handles one reply.
            EventMgr.RemoveListener("GetUserRegister", CallBackGetUserRegister);
            S_GetUserRegister getUserRegisterData = pArg as S_GetUserRegister;

            // A payload that is not S_GetUserRegister leaves m_IsRegister false, so the user
            // counts as unregistered.
            if (getUserRegisterData == null)
            {
                m_IsCallBackRegister = true;
                return;
            }

            // Codes 0 and 10521 both count as answered, but only result "1" or "2" means
            // registered; code 10521 with result "0" gives false without logging.
            if (getUserRegisterData.code == 0 ||
                getUserRegisterData.code == 10521)
            {
                if (getUserRegisterData.result == "1" ||
                    getUserRegisterData.result == "2")
                {
                    m_IsRegister = true;
                }
            }
            else
            {
                LogHelper.WriteLog("获取用户注册结果失败！" + JsonHelper.JsonSerializerByObj(pArg, false), DrareTra.Helpers.LogType.MAIN);
            }

            m_IsCallBackRegister = true;
        }

        #region ILoginMethod 成员

        public bool checkAutoLoginIn()
        {
            try
            {
                IniHelper ini;
                ini = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
                string str = ini.IniReadValue("LoginInfo", "user");

                S_Login login = null;
                try
                {
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        // The stored text is decrypted with a machine-derived key and
                        // deserialized; any failure is swallowed and leaves login null, replaced
                        // below by an empty S_Login.
                        login = JsonHelper.JsonDeserializeByObj<S_Login>(XXTeaHelper.Decrypt(str, DrareTra.ComputerSignHelper.MacId()));
                    }
                }
                catch (Exception ex)
                {


                }

                if (login == null)
                {
                    login = new S_Login();
                }

                #region 检测Token是否已经过期
                // Defaults to now, so a missing or unparsable time counts as a fresh login.
                DateTime loginDateTime = DateTime.Now;
                try
                {
                    if (!string.IsNullOrWhiteSpace(login.loginDateTime))
                    {
                        loginDateTime = DateTimeHelper.ConvertStringToDateTime(login.loginDateTime);
                    }
                }
                catch (Exception ex)
                {
                    loginDateTime = DateTime.Now;
                }

                // 604800 seconds is seven days; a login saved eight days ago, or one without a
                // token, is discarded and its INI entry cleared.
                if (DateTime.Now.Subtract(loginDateTime).TotalSeconds > 604800 ||
                    string.IsNullOrWhiteSpace(login.accessToken))
                {
                    login = new S_Login();
                    ini.IniWriteValue("LoginInfo", "user", "");
                }
                #endregion

                // A new object receives only these four fields; loginDateTime is not carried over.
                RunDataMgr.login = new S_Login();

                #region 把登录信息保存在内存中，登录用户 跨模块调用
                RunDataMgr.login.accessToken = HttpMgr.accessToken = login.accessToken;
                RunDataMgr.login.mobileName = login.mobileName;
                RunDataMgr.login.loginMode = login.loginMode;
                RunDataMgr.login.isSaveName = login.isSaveName;
                #endregion


                // Without a token this returns false before any network call.
                if (string.IsNullOrWhiteSpace(HttpMgr.accessToken))
                {
                    return false;
                }

                if (!CheckUserRegister(HttpMgr.accessToken))
                {
                    return false;
                }


                // Even a registered user auto-logs-in only when loginMode is -1 or the name was
                // saved.
                if (!string.IsNullOrWhiteSpace(HttpMgr.accessToken))
                {
                    if (login.loginMode == -1 || login.isSaveName)
                    {
                        return true;
                    }

                }

                return false;

            }
            catch (Exception ex)
            {
                // Any exception is logged and treated as no auto-login.
                LogHelper.WriteLog("checkAutoLoginIn throw Exception：" + ex.ToString(), LogType.MAIN);
                return false;
            }
        }

        public void loginIn(string paras)
        {
            m_reqLoginData.LoginIn(paras);
            LogHelper.WriteLog("loginIn", LogType.OPERATION);
        }

        public bool checkLoginUserRegister()
        {
            // Checks the token currently held in HttpMgr.accessToken, which checkAutoLoginIn sets.
            return CheckUserRegister(HttpMgr.accessToken);
        }

        public void getLoginUrl()
        {
            m_reqLoginData.GetLoginUrl();
        }


        #endregion
    }
}
