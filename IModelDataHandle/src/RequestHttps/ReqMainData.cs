/*
 * Sends the logout and user-information calls. GetUserInformation adds a listener under the reply
 * class's _ID and sends a GET with no parameters; the callback removes itself and passes any
 * non-null result on as "GetUserInformation".
 */
using System.Collections.Generic;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.Common;
using DrareTra.Event;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;

namespace IModelDataHandle.RequestHttps
{
    public class ReqMainData
    {
        /// <summary>
        /// 退出登录
        /// </summary>
        public void LoginOut()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Uses NetConfig.tyLoginReturnURL as returnUrl, unlike GetLoginUrl, which sends the
            // base URL.
            param.Add("returnUrl", NetConfig.tyLoginReturnURL);
            HttpMgr.SendGet(S_OutLogin._ID, S_OutLogin._URL, param);
        }

        #region 获取用户信息
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public void GetUserInformation()
        {
            EventMgr.AddListener(S_GetUserInformation._ID, CallBackGetUserInformation);
            // Sends null for the parameters because this call needs none.
            HttpMgr.SendGet(S_GetUserInformation._ID, S_GetUserInformation._URL, null);
        }

        private void CallBackGetUserInformation(object pArg)
        {
            EventMgr.RemoveListener(S_GetUserInformation._ID, CallBackGetUserInformation);
            // A null reply is dropped here, so "GetUserInformation" subscribers never get null;
            // the listener has already been removed, so nothing fires for this call.
            if (pArg == null)
            {
                return;
            }
            EventMgr.TriggerEvent("GetUserInformation", pArg);
        }
        #endregion
    }
}
