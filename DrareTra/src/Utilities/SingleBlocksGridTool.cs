/*
 * Static events relay grid requests from any raiser to any subscriber: full screen, item
 * double-click, context menu, and changes to the viewed items. Each Invoke method raises its event
 * only when a handler is attached, so raising with no subscribers does nothing.
 */
using System;

namespace DrareTra.Utilities

{
    public partial class SingleBlocksGridTool
    {
        public static event Action<int?> FullScreenRequest;
        public static event Action<IBlockGridItem, int?> ItemDoubleClicked;
        public static event Action<int> ContextMenuRequest;
        public static event Action<int[]> ViewingItemsChanged;

        public static void InvokeFullScreenRequest(int? id)
        {
            if (FullScreenRequest != null)
                FullScreenRequest(id);
        }

        public static void InvokeItemDoubleClicked(IBlockGridItem blockItem, int? id)
        {
            if (ItemDoubleClicked != null)
                ItemDoubleClicked(blockItem, id);

        }

        public static void InvokeContextMenuRequest(int id)
        {
            if (ContextMenuRequest != null)
                ContextMenuRequest(id);
        }
        /// <summary>
        /// With params, calling this with no arguments passes an empty array to the handlers.
        /// </summary>
        public static void InvokeViewingItemsChanged(params int[] ids)
        {
            if (ViewingItemsChanged != null)
                ViewingItemsChanged(ids);
        }
    }
}
