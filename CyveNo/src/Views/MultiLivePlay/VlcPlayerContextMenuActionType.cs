namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Context menu items of a live tile by their index in VlcPlayerLayerItem's menu (its
    /// menuItemList numbering). PreposeSite is the PTZ item (云台控制), through which the camera's
    /// preset points are reached.
    /// </summary>
    public enum VlcPlayerContextMenuActionType
    {
        PreposeSite = 19
    }
}
