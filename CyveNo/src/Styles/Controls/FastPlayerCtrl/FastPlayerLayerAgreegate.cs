using System.Windows;
using System.Windows.Controls;
using DrareTra.Utilities;

namespace CyveNo.Styles.Controls.FastPlayerCtrl
{
    /// <summary>
    /// The overlay side of a FastPlayerCtrl: one T per block on a 12 by 12 WPF grid, laid out like
    /// the players beneath so each overlay covers the player with the same id.
    /// </summary>
    public class FastPlayerLayerAgreegate<T> : UserControl where T : UIElement, IBlockGridItem, new()
    {
        public Grid GridAgreegate { get; private set; }

        public MultiBlocksGridTool<T> Agreegates { get; private set; }

        public FastPlayerLayerAgreegate()
        {
            GridAgreegate = new Grid();
            FastPlayerMutiGridHelper<T>.CreateDynamicLayout(GridAgreegate, 12, 12);
            Agreegates = new MultiBlocksGridTool<T>(CreateHandler,
                FastPlayerMutiGridHelper<T>.SetPositionOfGridHandler,
                FastPlayerMutiGridHelper<T>.SetRowSpanHandler,
                FastPlayerMutiGridHelper<T>.SetColumnSpanHander,
                FastPlayerMutiGridHelper<T>.GetPositionOfGridHandler,
                FastPlayerMutiGridHelper<T>.GetRowSpanHandler,
                FastPlayerMutiGridHelper<T>.GetColumnSpanHander);
            Content = GridAgreegate;
        }

        private T CreateHandler(int id)
        {
            var item = new T { Id = id };
            GridAgreegate.Children.Add(item);
            return item;
        }
    }
}
