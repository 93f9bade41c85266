/*
 * Shows the credential-expired notice and broadcasts logout, so that two threads reporting a lost
 * login at the same time do not each open a dialog and trigger logout. Callers are serialized by a
 * lock, the UI work runs synchronously through the dispatcher, and a second caller returns early
 * because the first has already set LoginWindow.isOutLogin.
 */
using System;
using System.Windows;
using DrareTra;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.ViewModels;
using CyveNo.Views;
using CyveNo.Event;

namespace CyveNo
{
    /// <summary>
    /// 防止多次出弹窗
    /// </summary>
    class LoginWinNotifySinglton
    {
        static bool isNotifing = false;

        static object loc = new object();

        /// <summary>
        /// 如果同时存在，在重复登录20004的同时还有令牌失效的情况
        /// 两个线程分别弹窗并通知退出，会导致频繁开关引起崩溃
        /// </summary>
        public static void NotifyLogin()
        {
            lock (loc)
            {
                if (isNotifing)
                {
                    return;
                }

                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (Application.Current.Windows == null)
                    {
                        return;
                    }

                    // Nothing is shown when the login window is the only open window, or once
                    // LoginWindow.isOutLogin has been set.
                    if (Application.Current.Windows.Count == 1 && Application.Current.Windows[0].Title == "登录")
                    {
                        return;
                    }

                    if (LoginWindow.isOutLogin)
                    {
                        return;
                    }

                    //非主动退出登录
                    if (Application.Current.Windows != null)
                    {
                        // Only the first open frmTipPro, matched by type name, is closed before
                        // the new notice appears.
                        foreach (Window _window in Application.Current.Windows)
                        {
                            if (_window.GetType().Name == "frmTipPro")
                            {
                                //关闭出现的信息提示
                                _window.Close();
                                break;
                            }
                        }
                    }


                    // Setting isOutLogin before the notice is shown is what makes later callers
                    // return at the check above.
                    LoginWindow.isOutLogin = true;
                    MessageBox_Ext.Show("您的登录凭证已过期，请您重新登录", () =>
                    {
                        isNotifing = false;
                    });

                    //广播退出
                    EventMgr.TriggerEvent(EventId.NotifyMainWindowInterfaceListen_10002, null);
                }));
            }
        }
    }
}
