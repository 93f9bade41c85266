/*
 * A static front door for the app's tip dialogs. Most methods build one dialog window inside
 * AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke, set it topmost and show it, modally except for
 * ShowPopup. The overloads differ mainly in which window type they create and what they pass to
 * it, plus extras such as a closing callback, a caller's Closing handler or a timed close. Each
 * returns the local IsOK, which carries ShowDialog's result only if the helper has run the lambda
 * before returning.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using CyveNo.Helpers;
using CyveNo.Views;
using CyveNo.Views.TipWindow;

namespace CyveNo.ViewModels
{
    public class MessageBox_Ext
    {
        //显示统一提示
        public static bool? Show(string msg)
        {
            // If the dialog result is not yet in place when the method returns, callers get false,
            // not null.
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipPro _frmTipPro = new frmTipPro(msg);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        //显示统一提示
        public static bool? Show(string msg, Action onClosed)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipPro _frmTipPro = new frmTipPro(msg);
                  // onClosed runs from Closing, so it fires as the window starts to close;
                  // LoginWinNotifySinglton uses this to reset its flag.
                  _frmTipPro.Closing += (s, e) => {
                      onClosed?.Invoke();
                  };
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        /// <summary>
        /// 显示统一提示,x秒后自动关闭
        /// </summary>
        /// <param name="msg">msg</param>
        /// <param name="seconds">秒</param>
        /// <returns></returns>
        public static bool? Show(string msg, int seconds)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  // The close is scheduled before ShowDialog, which blocks this lambda until the
                  // window closes, and the delay passed is seconds * 1000.
                  frmTipPro _frmTipPro = new frmTipPro(msg);

                  // Schedules Close after the given number of seconds. The null check
                  // covers the reference only, not a window the user has already closed.
                  AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke
                  (
                  "统一弹窗提示延时自动关闭"
                  ,
                     () =>
                     {
                         _frmTipPro?.Close();
                     }
                     , seconds * 1000
                  );

                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        /// <summary>
        /// Uses a non-modal frmTipProPopup and returns nothing. Its seconds argument is handed to
        /// the delayed close unchanged, whereas Show(string, int) multiplies its argument by 1000.
        /// </summary>
        public static void ShowPopup(string msg, int seconds = 3000)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipProPopup _frmTipPro = new frmTipProPopup(msg);

                  AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke
                  (
                  "统一弹窗提示延时自动关闭"
                  ,
                     () =>
                     {
                         _frmTipPro?.Close();
                     }
                     , seconds
                  );

                  _frmTipPro.Topmost = true;
                  // Show returns at once, so the caller carries on while the popup stays up until
                  // the scheduled close.
                  _frmTipPro.Show();
              });           
        }



        //显示统一提示
        public static bool? Show(string msg, string title)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipPro _frmTipPro = new frmTipPro(msg, title);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }


        //显示统一提示
        public static bool? Show(string msg, string title, MessageBox_ExtButton messageBox_ExtButton)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipPro _frmTipPro = new frmTipPro(msg, title, messageBox_ExtButton);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }
        //显示统一提示
        public static bool? ShowDelete(string msg, string title, MessageBox_ExtButton messageBox_ExtButton)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipProDelete _frmTipPro = new frmTipProDelete(msg, title, messageBox_ExtButton);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        public static bool? Show(string msg, string title, MessageBox_ExtButton messageBox_ExtButton,System.ComponentModel.CancelEventHandler cancelEvent)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipPro _frmTipPro = new frmTipPro(msg, title, messageBox_ExtButton);
                  _frmTipPro.Topmost = true;
                  // Attaching the caller's handler to Closing lets it see each close request and
                  // set Cancel to keep the dialog open.
                  _frmTipPro.Closing += cancelEvent;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        //显示统一提示
        public static bool? Show(string msg, string title, MessageBox_ExtButton messageBox_ExtButton, MessageBox_ExtImage messageBox_ExtImage)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  frmTipPro _frmTipPro = new frmTipPro(msg, title, messageBox_ExtButton, messageBox_ExtImage);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }
        /// <summary>
        /// 统一弹窗提示强调变色
        /// </summary>
        /// <param name="msg">提示图标</param>
        /// <param name="count">提示数量</param>
        /// <param name="msg2">提示标题</param>
        /// <param name="title">标题</param>
        /// <param name="messageBox_ExtButton"></param>
        /// <param name="messageBox_ExtImage"></param>
        /// <returns></returns>
        public static bool? Show(string msg,int count,string msg2, string title, MessageBox_ExtButton messageBox_ExtButton, MessageBox_ExtImage messageBox_ExtImage)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  // Uses frmEmphasizeTipPro; this is the only overload that passes a count.
                  frmEmphasizeTipPro _frmTipPro = new frmEmphasizeTipPro(msg, count, msg2,title, messageBox_ExtButton, messageBox_ExtImage);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }
        public static bool? Show(string msg, string title,
            string cancelMsg, string okMsg, Action okCallBack = null)
        {

            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  // okCallBack, which may be null, goes to the dialog along with the custom button
                  // texts; the buttons are always OKCancel here.
                  frmTipPro _frmTipPro = new frmTipPro(msg, title, cancelMsg, okMsg,
                      okCallBack, MessageBox_ExtButton.OKCancel);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        //显示删除设备组提示
        public static bool? ShowDelGroupOKCancel(string msg)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + msg + ")"
              , () =>
              {
                  // All three ShowDelGroupOKCancel overloads use fmDelGroupDataOKorCancel and
                  // differ only in which texts they pass.
                  fmDelGroupDataOKorCancel _frmTipPro = new fmDelGroupDataOKorCancel(msg);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        //显示删除设备组提示
        public static bool? ShowDelGroupOKCancel(string titile, string context)
        {
            bool? IsOK = false;

            // This overload and the next label the UI call with the context text rather than the
            // title.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + context + ")"
              , () =>
              {
                  fmDelGroupDataOKorCancel _frmTipPro = new fmDelGroupDataOKorCancel(titile, context);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        //显示删除设备组提示
        public static bool? ShowDelGroupOKCancel(string titile, string context, string cancelStr, string delStr)
        {
            bool? IsOK = false;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("MessageBox_Ext.Show(" + context + ")"
              , () =>
              {
                  fmDelGroupDataOKorCancel _frmTipPro = new fmDelGroupDataOKorCancel(titile, context, cancelStr, delStr);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }

        /// <summary>
        /// Runs the action on a new background thread, which does not keep the process alive. The
        /// try covers only creating and starting the thread, since an exception thrown inside the
        /// action happens on that thread.
        /// </summary>
        public static void MessageTips(Action action)
        {
            try
            {
                Thread thread = new Thread(action.Invoke);
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 显示包含人脸抓拍图片的提示框
        /// </summary>
        /// <param name="imageSource"></param>
        /// <param name="titls"></param>
        /// <returns></returns>
        public static bool? ShowFacePic(System.Windows.Media.ImageSource imageSource,string titls="")
        {
            bool? IsOK = false;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("统一弹窗提示图标+标题"
              , () =>
              {
                  // Passes zero width and height when no size is given; the second ShowFacePic
                  // overload passes the caller's size.
                  fmShowFacePicture _frmTipPro = new fmShowFacePicture(imageSource, titls, 0d, 0d);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }
        public static bool? ShowFacePic(System.Windows.Media.ImageSource imageSource,double w,double h,string title="")
        {
            bool? IsOK = false;
            // The label passed here is a fixed string rather than the message.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("统一弹窗提示图标+标题"
              , () =>
              {
                  fmShowFacePicture _frmTipPro = new fmShowFacePicture(imageSource, title,w,h);
                  _frmTipPro.Topmost = true;
                  IsOK = _frmTipPro.ShowDialog();
              });

            return IsOK;
        }
        /// <summary>
        /// 显示巡检抓拍图片的提示框
        /// </summary>
        /// <param name="imageSource"></param>
        /// <param name="titls"></param>
        /// <returns></returns>
        public static bool? ShowPatrolPic(System.Windows.Media.ImageSource imageSource,string titls = "")
        {
            bool? IsOK = false;
            // Unlike the other dialogs, this one goes through Dispatcher.Invoke directly, which
            // waits for the lambda, so IsOK holds the ShowDialog result on return.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                fmShowPatrolPicture _frmTipPro = new fmShowPatrolPicture(imageSource, titls);
                // This is also the only dialog here that sets its start location, centring it on
                // the screen.
                _frmTipPro.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                _frmTipPro.Topmost = true;
                IsOK = _frmTipPro.ShowDialog();
            }));
            return IsOK;
        }
    }
}
