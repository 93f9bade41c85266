using CALVOTEC.Views.Controls;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// An IconButton placed in the tool bars of the TV-wall views.
    /// </summary>
    public class IconButtonExtend : IconButton
    {
    }
}
