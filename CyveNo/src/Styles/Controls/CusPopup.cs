using System.Windows.Controls.Primitives;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// The recording-time popup laid over the player; it adds nothing to Popup that its callers use.
    /// </summary>
    public class CusPopup : Popup
    {
    }
}
