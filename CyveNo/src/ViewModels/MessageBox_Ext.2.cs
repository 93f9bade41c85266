/*
 * Static helpers that show topmost modal dialogs for tips, delete confirmations and face or patrol
 * pictures. Each one builds its window inside a delegate handed to a UI-dispatch helper and
 * captures ShowDialog's result in a local IsOK, which starts as false. The method returns IsOK
 * once the helper returns, so the caller gets the dialog result only when that helper has run the
 * delegate to completion by then. ShowPatrolPic uses Dispatcher.Invoke, which waits for the
 * dialog. MessageTips instead runs an arbitrary action on a new background thread.
 */
using HandyControl.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 统一弹窗提示
    /// </summary>
    public class MessageBox_Ext
    {
        /// <summary>
        /// 无标题默认弹窗 MessageBox.Show
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool? Show(string msg)
        {
            // IsOK is captured by the lambda, so the assignment inside it updates this local.
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({msg})", () =>
            {
                frmTipPro frm = new frmTipPro(msg);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        /// <summary>
        /// 无标题默认弹窗 MessageBox.Show  延时自动关闭
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static bool? Show(string msg, int seconds)
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({msg})", () =>
            {
                frmTipPro frm = new frmTipPro(msg);//创建弹出窗口实例
                // The close timer is queued before ShowDialog, because ShowDialog blocks until the
                // window closes. The delay is taken from the seconds argument.
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke($"统一弹窗提示延时自动关闭", () =>
                {
                    frm?.Close();
                }, seconds * 1000);//根据窗口标记设置延时关闭
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        /// <summary>
        /// 自定义标题默认弹窗  MessageBox.Show
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public static bool? Show(string msg, string title)
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({msg})", () =>
            {
                frmTipPro frm = new frmTipPro(msg, title);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        /// <summary>
        /// 自定义标题按钮弹窗提示
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="messageBox_ExtButton"></param>
        /// <returns></returns>
        public static bool? Show(string msg, string title, MessageBox_ExtButton messageBox_ExtButton)
        {
            // The button enum is passed to frmTipPro unchanged.
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({msg})", () =>
            {
                frmTipPro frm = new frmTipPro(msg, title, messageBox_ExtButton);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        /// <summary>
        /// 自定义标题按钮监听关闭弹窗提示
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="messageBox_ExtButton"></param>
        /// <returns></returns>
        public static bool? Show(string msg, string title, MessageBox_ExtButton messageBox_ExtButton, CancelEventHandler cancelEvent)
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({msg})", () =>
            {
                frmTipPro frm = new frmTipPro(msg, title, messageBox_ExtButton);
                frm.Topmost = true;
                // Attached before ShowDialog so the handler sees every close, including the
                // user's. Setting Cancel on its CancelEventArgs keeps the window open.
                frm.Closing += cancelEvent;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        /// <summary>
        /// 自定义标题+按钮(图片+提示)弹窗提示
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="messageBox_ExtButton"></param>
        /// <returns></returns>
        public static bool? Show(string msg, string title, MessageBox_ExtButton messageBox_ExtButton, MessageBox_ExtImage messageBox_ExtImage)
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({msg})", () =>
            {
                // Like the other title-and-button overload, with an image enum also passed to
                // frmTipPro.
                frmTipPro frm = new frmTipPro(msg, title, messageBox_ExtButton, messageBox_ExtImage);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        /// <summary>
        /// 自定义-按钮弹窗提示
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool? ShowDelGroupOKCancel(string msg)
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({msg})", () =>
            {
                // Confirmation dialog built from a message only. The overloads below also take a
                // title and button captions.
                fmDelGroupDataOKorCancel frm = new fmDelGroupDataOKorCancel(msg);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        public static bool? ShowDelGroupOKCancel(string titile, string context)
        {
            bool? IsOK = false;
            // The label passed to the helper uses the context text, not the title.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({context})", () =>
            {
                fmDelGroupDataOKorCancel frm = new fmDelGroupDataOKorCancel(titile, context);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        public static bool? ShowDelGroupOKCancel(string titile, string context, string cancelStr, string delStr)
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"MessageBox_Ext.Show({context})", () =>
            {
                fmDelGroupDataOKorCancel frm = new fmDelGroupDataOKorCancel(titile, context, cancelStr, delStr);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        #region 非堵塞型---启动新线程提示
        /// <summary>
        /// 非堵塞--开启线程提示
        /// </summary>
        /// <param name="action"></param>
        /// <exception cref="Exception"></exception>
        public static void MessageTips(Action action)
        {
            // The try covers only creating and starting the thread. Exceptions thrown by the
            // action occur on the new thread and are not caught here.
            try
            {
                System.Threading.Thread thread = new System.Threading.Thread(action.Invoke);
                // As a background thread it does not keep the process running after the foreground
                // threads end. The action runs off the UI thread, so any UI work inside it must be
                // dispatched.
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 显示人脸图片
        public static bool? ShowFacePic(ImageSource imageSource, string titls = "")
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("统一弹窗提示图标+标题", () =>
            {
                // Passes 0 for both size arguments. The overload below lets the caller supply
                // them.
                fmShowFacePicture frm = new fmShowFacePicture(imageSource, titls, 0, 0);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;

        }
        public static bool? ShowFacePic(ImageSource imageSource, double w, double h, string title = "")
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("统一弹窗提示图标+标题", () =>
            {
                fmShowFacePicture frm = new fmShowFacePicture(imageSource, title, w, h);
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            });
            return IsOK;
        }
        #endregion
        #region 显示巡检图片
        public static bool? ShowPatrolPic(ImageSource imageSource, string titls = "")
        {
            bool? IsOK = false;
            // Dispatcher.Invoke is synchronous, so IsOK holds the dialog's result when the method
            // returns. Called from a worker thread, the call blocks until the dialog closes.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                fmShowPatrolPicture frm = new fmShowPatrolPicture(imageSource, titls);
                frm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                frm.Topmost = true;
                IsOK = frm.ShowDialog();
            }));
            return IsOK;
        }
        #endregion
    }

}
