namespace CyveNo.Styles.Controls.FastPlayerCtrl
{
    /// <summary>
    /// Layouts of a FastPlayerCtrl by their number of tiles: the preview shows one player.
    /// </summary>
    public enum FastPlayerSwitchModeEnum
    {
        Preview = 1
    }
}
