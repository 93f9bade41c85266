/*
 * Runs a delegate on a WinForms control's UI thread, quietly skipping it when the control has no
 * handle yet or is disposed; Invoke blocks the caller until the delegate finishes.
 */
using System.Windows.Forms;

namespace CyveNo.ViewModels
{
    public static class ControlInvoker
    {
        public static void Invoke(Control ctl, MethodInvoker method)
        {
            if (!ctl.IsHandleCreated)
            {
                return;
            }

            if (ctl.IsDisposed)
            {
                return;
            }

            if (ctl.InvokeRequired)
            {
                ctl.Invoke(method);
            }
            else
            {
                method.Invoke();
            }
        }
    }
}
