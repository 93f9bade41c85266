using System.Windows.Forms.Integration;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// The WindowsFormsHost that carries the WinForms player panel inside the WPF views.
    /// </summary>
    public class ExtendedWindowsFormsHost : WindowsFormsHost
    {
    }
}
