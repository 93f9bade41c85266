/*
 * Closes every window that WPF is currently showing as a modal dialog. It finds them by reading a
 * private field of Window through reflection.
 */
using DrareTra.Net;
using System.Reflection;
using System.Windows;
using DrareTra.Event;

namespace CyveNo.Function
{
    public class CloseWindowHelper
    {
        /// <summary>
        /// 遍历所有窗口，关闭所有模态窗口
        /// </summary>
        public static void CloseAllModal()
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭所有模态窗口", () =>
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (IsModal(window))
                        window.Close();
                }
            });
        }

        public static bool IsModal(Window window)
        {
            // The field is private WPF state, so if it cannot be found the null check makes
            // IsModal return false rather than throw.
            FieldInfo fi = typeof(Window).GetField("_showingAsDialog", BindingFlags.Instance | BindingFlags.NonPublic);

            return fi != null && (bool)fi.GetValue(window);
        }

    }


}
