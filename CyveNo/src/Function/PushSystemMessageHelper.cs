/*
 * Maps notification message types to list icons and to the follow-up action taken when a message
 * is opened. JumpToWebByType redirects most types to a management web page through EventMgr. For
 * type 11 it instead asks the server for an application URL. CallBackGetAppUrl receives that
 * reply, appends the message id and loads the URL in an in-app browser window, reusing an open
 * window of the same application name. The listener for the URL request is added per request and
 * removed on the first reply.
 */
using IModelDataHandle.NetData.CloudEyes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views;
using CyveNo.Views.WorkBenchs;

namespace CyveNo.Function
{
    public class PushSystemMessageHelper
    {
        /// <summary>
        /// 通知消息列表类型转icon
        /// </summary>
        /// <param name="type">消息类型</param>
        /// <returns>icon</returns>
        public static System.Windows.Media.ImageSource ConvertToIcon(int type)
        {
            // Types 1 and 7, types 2 and 8, and types 3, 9 and 10 share icons, and 11 has its own;
            // any other value, including 0 or a negative, falls through to the buy icon.
            if (1 == type || 7 == type)
            {
                return Application.Current.Resources["MessageDetailApplyIcon"] as System.Windows.Media.ImageSource;
            }
            else if (2 == type || 8 == type)
            {
                return Application.Current.Resources["MessageDetailPassIcon"] as System.Windows.Media.ImageSource;
            }
            else if (3 == type || 9 == type || 10 == type)
            {
                return Application.Current.Resources["MessageDetailFailedIcon"] as System.Windows.Media.ImageSource;
            }
            else if (11 == type)
            {
                return Application.Current.Resources["MessageDetailSearchImageIcon"] as System.Windows.Media.ImageSource;
            }
            else
            {
                return Application.Current.Resources["MessageDetailBuyIcon"] as System.Windows.Media.ImageSource;
            }
        }

        public static void JumpToWebByType(int type, string id = "")
        {
            // Users with roleType 0 or 1 get no redirect and no URL request.
            if (LoginUserModel.roleType == 0 || LoginUserModel.roleType == 1) return;
            // Type 10 has an icon but no action here, as does any type not listed below.
            if (1 == type)
            {
                EventMgr.TriggerEvent(EventId.RedirectToManageWeb, "cascade_unreviewed");
            }
            else if (7 == type)
            {
                EventMgr.TriggerEvent(EventId.RedirectToManageWeb, "authorize_unreviewed");
            }
            else if (2 == type || 8 == type)
            {
                EventMgr.TriggerEvent(EventId.RedirectToManageWeb, "cascade_pass");
            }
            else if (3 == type || 9 == type)
            {
                EventMgr.TriggerEvent(EventId.RedirectToManageWeb, "cascade_noPass");
            }
            else if (11 == type)
            {
                // The listener is removed again in CallBackGetAppUrl, so each pass through this
                // branch adds one listener for one reply. The message id rides in the extra
                // arguments and arrives as the second element of the callback argument.
                EventMgr.AddListener(S_GetAppUrl._ID, CallBackGetAppUrl);
                var dic = new Dictionary<string, string>();
                dic.Add("appServiceId", WorkBenchAppInfoCtrl.YtstApplicationDetailModel.thirdAppId);
                dic.Add("appEnterUrl", WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appEnterUrl);
                HttpMgr.SendPost(S_GetAppUrl._ID, S_GetAppUrl._URL, dic, new object[] { id });
            }
        }
        public static void CallBackGetAppUrl(object pArg)
        {
            // Removed first, so the listener is dropped even when the reply is null or an error.
            EventMgr.RemoveListener(S_GetAppUrl._ID, CallBackGetAppUrl);

            if (pArg == null) { return; }

            object[] argArray = pArg as object[];
            var data = argArray[0] as S_GetAppUrl;
            var id = argArray[1] as string;

            // Code 0 with a URL opens the app, code 1000 tells the user the business is not
            // activated, and any other code is shown through NetDataCommon.
            if (data.code == 0)
            {
                if (data.data == null || string.IsNullOrWhiteSpace(data.data))
                {
                    MessageBox_Ext.Show("获取" + WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName + "地址为空，请重试。", "授权登录失败");
                    return;
                }

                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("端内打开行业应用", () =>
                {
                    // An open window found by the application's name is reused. Otherwise a new
                    // WorkBenchAppWindow hosting an AppCenterWeb browser is created, and both are
                    // tagged with that name.
                    var window = AppWindowApiHelper.GetCurrentWindow(WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName);
                    if (window == null)
                    {
                        var browserWindow = new WorkBenchAppWindow(WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName, 1230);
                        var browser = new AppCenterWeb("");
                        browser.Tag = WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName;
                        EventMgr.TriggerEvent(EventId.NotifyMoreAppPageChooseApp, true);
                        //网页打开带着id
                        if (!string.IsNullOrWhiteSpace(id))
                        {
                            // An '&' is appended unless the URL already ends with one, and then
                            // Id=<id> follows. For example, "p?a=1" with id "42" becomes
                            // "p?a=1&Id=42", while an empty id leaves the URL unchanged.
                            if (data.data.LastOrDefault() != '&')
                            {
                                data.data += "&";
                            }
                            data.data += "Id=" + id;
                        }
                        EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, data.data);
                        browserWindow.contentControl.Children.Add(browser);
                        browserWindow.Tag = WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName;
                        AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(browserWindow);
                    }
                    else
                    {
                        //网页打开带着id
                        if (!string.IsNullOrWhiteSpace(id))
                        {
                            if (data.data.LastOrDefault() != '&')
                            {
                                data.data += "&";
                            }
                            data.data += "Id=" + id;
                        }
                        // The URL is announced through NotifyAppCenterLoadUrl before the existing
                        // window is brought to the foreground.
                        EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, data.data);
                        AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(window);
                    }
                });
            }
            else if (data.code == 1000)
            {

                MessageBox_Ext.Show("您尚未开通" + WorkBenchAppInfoCtrl.YtstApplicationDetailModel.appName + "业务，暂无法登录。", "授权登录失败");
            }
            else
            {
                NetDataCommon.ShowNetMsg(data);
            }

        }
    }
}
