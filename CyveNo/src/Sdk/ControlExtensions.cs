/*
 * Runs an action on the thread that owns a WinForms control, WPF window or WPF user control. It
 * runs inline when already on that thread and is marshalled otherwise.
 */
using System;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows;
using CyveNo.Views;

namespace CyveNo.Sdk
{
    public static class ControlExtensions
    {
        /// <summary>
        /// BeginInvoke queues the action and returns at once, so code after the call may run first;
        /// UIThreadInvoke below waits for the action.
        /// </summary>
        public static void UIThread(this System.Windows.Forms.Control control, Action code)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(code);
            else
                code.Invoke();
        }

        public static void UIThreadInvoke(this System.Windows.Forms.Control control, Action code)
        {
            if (control.InvokeRequired)
                control.Invoke(code);
            else
                code.Invoke();
        }


        public static void UIThread(this Window control, Action code)
        {
            // In WPF, calls from other threads queue the action on the dispatcher and return
            // without waiting.
            if (!control.Dispatcher.CheckAccess())
            {
                control.Dispatcher.BeginInvoke(code);
            }
            else
            {
                code.Invoke();
            }

        }

        public static void UIThread(this System.Windows.Controls.UserControl control, Action code)
        {
            if (!control.Dispatcher.CheckAccess())
            {
                control.Dispatcher.BeginInvoke(code);
            }
            else
            {
                code.Invoke();
            }

        }
    }
}
