/*
 * Runs an action on the thread that owns a Windows Forms control. When marshaling is needed,
 * UIThread queues the action with BeginInvoke and returns at once, while UIThreadInvoke blocks
 * until it finishes. On the owning thread both run the action inline.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace Calnevio.Decoder.Utils
{
    static class ControlExtensions
    {
        internal static void UIThread(this Control control, Action code)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(code);
                return;
            }

            code.Invoke();
        }

        internal static void UIThreadInvoke(this Control control, Action code)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(code);
                return;
            }

            code.Invoke();
        }

    }
}
