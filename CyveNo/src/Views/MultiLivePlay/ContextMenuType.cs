namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Items of a live tile's context menu, by their index in VlcPlayerLayerItem's menu (the same
    /// numbering as its menuItemList). DoubleShots is the HD/SD switch, which the 25- and 36-tile
    /// layouts allow only while a tile is maximised by a double click.
    /// </summary>
    public enum ContextMenuType
    {
        DoubleShots = 7
    }
}
