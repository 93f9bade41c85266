namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Tiles selected by default when the layout changes: the first tile has id 0.
    /// </summary>
    public enum SelectedBlocksEnum
    {
        FirstBlockSelected = 0
    }
}
