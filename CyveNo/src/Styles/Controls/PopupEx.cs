using System.Windows.Controls.Primitives;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// The drop-down popup of the pickers and the car-number keyboard; it adds nothing to Popup
    /// that its callers use.
    /// </summary>
    public class PopupEx : Popup
    {
    }
}
