/*
 * Sends the login calls and the register check of the account service. LoginIn and GetLoginUrl
 * only send GET requests keyed by their reply class's _ID. CheckUserRegister adds a listener
 * first, and its callback removes itself and re-raises the result as "GetUserRegister".
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.Common;
using IModelDataHandle.NetData.CloudEyes;
using System.Collections.Generic;
using DrareTra.Event;
using DrareTra.Net;

namespace IModelDataHandle.RequestHttps
{
    public class ReqLoginData
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="paras"></param>
        public void LoginIn(string paras)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("paras", paras);
            // No listener is added here, so handling the reply under S_Login._ID is left to code
            // that subscribes to that id.
            HttpMgr.SendGet(S_Login._ID, S_Login._URL, param);
        }

        /// <summary>
        /// 获取登录Url
        /// </summary>
        public void GetLoginUrl()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Passes the service base address as returnUrl, so the login address the server
            // returns points back to that base.
            param.Add("returnUrl", NetDataBase._BaseURLs);
            HttpMgr.SendGet(S_LoginEncode._ID, S_LoginEncode._URL, param);
        }

        #region 释能监控登录注册
        /// <summary>
        /// 检查是否可注册
        /// </summary>
        /// <param name="accessToken"></param>
        public void CheckUserRegister(string accessToken)
        {
            // The listener is added before the request is sent, so a reply that arrives quickly
            // still finds it.
            EventMgr.AddListener(S_GetUserRegister._ID, CallBackGetUserRegister);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("accessToken", accessToken);
            HttpMgr.SendGet(S_GetUserRegister._ID, S_GetUserRegister._URL, param);
        }
        private void CallBackGetUserRegister(object pArg)
        {
            // Removing the listener first means each CheckUserRegister call is served once; a
            // later call adds it again.
            EventMgr.RemoveListener(S_GetUserRegister._ID, CallBackGetUserRegister);
            EventMgr.TriggerEvent("GetUserRegister", pArg);
        }
        #endregion
    }
}
