/*
 * Shared helpers for network-request results and login state. ShowNetMsg turns a response's code
 * into a log entry and a message box, run through AsyncExecuteAppUIInvoke, first closing an open
 * frmTipPro waiting window so the message is not left behind it. ClearLoginInfo resets the stored
 * role, the login file and two browser cookies. The two static collections are filled by
 * SetChooseDateTime with zero-padded names for time pickers, and ValidateTxtNumBerOrEnglish checks
 * text against a letters, digits and hyphen pattern.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using CefSharp;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 网络请求公共数据
    /// </summary>
    public class NetDataCommon
    {
        /// <summary>
        /// Static and shared by every caller; empty until SetChooseDateTime runs.
        /// </summary>
        public static ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> Hourlist = new ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel>();
        public static ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel> MinutesSecondslist = new ObservableCollection<Views.LeftDevicesTreeViews.ChooseDateTimeModel>();
        /// <summary>
        /// 显示请求出现的错误信息
        /// </summary>
        /// <param name="obj"></param>
        public static void ShowNetMsg(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("统一弹窗提示", () =>
            {
                // obj must be a NetDataBase; anything else leaves p null.
                IModelDataHandle.NetDataBase p = obj as IModelDataHandle.NetDataBase;
                switch (p.code)
                {
                    // Code 0 is success and shows nothing.
                    case 0://请求成功
                        break;
                    case -1://内部错误
                        try
                        {
                            LogHelper.WriteLog("内部错误：" + p.statusCode + "——" + p.msg, LogType.Error);
                            // Only the first frmTipPro window found is closed, then the loop
                            // stops.
                            foreach (Window window in Application.Current.Windows)
                            {
                                if (window.GetType().Name == "frmTipPro")
                                {
                                    window.Close();
                                    break;
                                }
                            }
                            // With no connection a generic network message replaces p.msg;
                            // otherwise status 502 gets a retry hint and any other status shows
                            // p.msg as is.
                            if (!InternetHelper.Status)
                            {
                                LogHelper.WriteLog("无法连接网络，请检查网络：" + p.msg, LogType.Error);
                                MessageBox_Ext.Show("无法连接网络，请检查网络。");
                            }
                            else
                            {
                                if (p.statusCode == 502)
                                {
                                    MessageBox_Ext.Show("网络较差或者网络不稳定，请稍后重试！");
                                }
                                else
                                {
                                    MessageBox_Ext.Show(p.msg);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("内部错误异常：" + ex.ToString(), LogType.Error);
                        }
                        break;
                    case 10002:

                        try
                        {
                            LogHelper.WriteLog("接口错误信息：" + p.msg, LogType.Error);
                            foreach (Window window in Application.Current.Windows)
                            {
                                if (window.GetType().Name == "frmTipPro")
                                {
                                    window.Close();
                                    break;
                                }
                            }
                            // Code 10002 means the login credential expired: the LoginWindow flag
                            // is set before the message box, and
                            // NotifyMainWindowInterfaceListen_10002 is raised with no payload
                            // after it.
                            LoginWindow.isOutLogin = true;
                            MessageBox_Ext.Show("您的登录凭证已过期，请您重新登录");
                            EventMgr.TriggerEvent(EventId.NotifyMainWindowInterfaceListen_10002, null);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("接口错误信息10002异常：" + ex.ToString(), LogType.Error);
                        }
                        break;
                    default:
                        LogHelper.WriteLog("接口错误信息：" + p.code + "——" + p.msg, LogType.Error);
                        //显示错误信息之前先销毁等待页面
                        foreach (Window window in Application.Current.Windows)
                        {
                            if (window.GetType().Name == "frmTipPro")
                            {
                                window.Close();
                                break;
                            }
                        }
                        // Any other code shows code and message joined by a comma, e.g. code 404
                        // with msg "x" shows "404,x".
                        MessageBox_Ext.Show(string.Format("{0},{1}", p.code, p.msg));
                        break;
                }
            });

        }

        /// <summary>
        /// 清空登录存储的覆盖用户信息
        /// </summary>
        public static void ClearLoginInfo()
        {
            // Any exception is swallowed, so a failing step silently skips every step after it.
            try
            {
                NetConfig.roleId = "";
                DrareTra.LoginUserModel.roleName = "";
                // The keys are blanked before the file itself is deleted when present.
                IniHelper iniHelper = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
                iniHelper.IniWriteValue("LoginInfo", "user", "");
                iniHelper.IniWriteValue("RoleId", "roleId", "");
                iniHelper.IniWriteValue("RoleName", "roleName", "");
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini"))
                {
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
                }
                // Removes the SSON and OPENINFO cookies for the single-sign-on address from
                // CefSharp's global cookie store.
                Cef.GetGlobalCookieManager().DeleteCookies("https://sso.example", "SSON", null);
                Cef.GetGlobalCookieManager().DeleteCookies("https://sso.example", "OPENINFO", null);
            }
            catch
            {

            }

        }

        /// <summary>
        /// 判断是否只包含数字和英文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool ValidateTxtNumBerOrEnglish(string str)
        {
            // str must not be null; it is trimmed first, so surrounding whitespace does not fail
            // the check.
            str = str.Trim();
            // One or more ASCII letters, digits or hyphens and nothing else: "AB-12" passes, while
            // "AB 12" and an empty string fail.
            string strRegex = @"^[A-Za-z0-9-]+$";
            return Regex.IsMatch(str, strRegex);
        }

        /// <summary>
        /// 创建小时和分钟、秒列表
        /// </summary>
        public static void SetChooseDateTime()
        {
            // Each list is cleared before refilling, so repeated calls do not duplicate entries.
            Hourlist.Clear();
            for (int i = 0; i < 24; i++)
            {
                var model = new Views.LeftDevicesTreeViews.ChooseDateTimeModel();
                // Single-digit values get a leading zero: 7 becomes "07" and 23 stays "23"; hours
                // run 00 to 23.
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                Hourlist.Add(model);
            }
            MinutesSecondslist.Clear();
            // Minutes and seconds share one list, 00 to 59.
            for (int i = 0; i < 60; i++)
            {
                var model = new Views.LeftDevicesTreeViews.ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    model.TimeName = "0" + i.ToString();
                }
                else
                {
                    model.TimeName = i.ToString();
                }
                MinutesSecondslist.Add(model);
            }
        }
    }
}
