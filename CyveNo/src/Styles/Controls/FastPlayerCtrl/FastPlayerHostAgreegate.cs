using System.Windows.Controls;
using DrareTra.Utilities;

namespace CyveNo.Styles.Controls.FastPlayerCtrl
{
    /// <summary>
    /// The player side of a FastPlayerCtrl: PlayerHosts on a 12 by 12 WPF grid, laid out by the
    /// block grid tool. A host is added to the grid when its id is first asked for, so the grid's
    /// children stand in id order.
    /// </summary>
    public class FastPlayerHostAgreegate : UserControl
    {
        public Grid GridAgreegate { get; private set; }

        public MultiBlocksGridTool<PlayerHost> Agreegates { get; private set; }

        public FastPlayerHostAgreegate()
        {
            GridAgreegate = new Grid();
            FastPlayerMutiGridHelper<PlayerHost>.CreateDynamicLayout(GridAgreegate, 12, 12);
            Agreegates = new MultiBlocksGridTool<PlayerHost>(CreateHandler,
                FastPlayerMutiGridHelper<PlayerHost>.SetPositionOfGridHandler,
                FastPlayerMutiGridHelper<PlayerHost>.SetRowSpanHandler,
                FastPlayerMutiGridHelper<PlayerHost>.SetColumnSpanHander,
                FastPlayerMutiGridHelper<PlayerHost>.GetPositionOfGridHandler,
                FastPlayerMutiGridHelper<PlayerHost>.GetRowSpanHandler,
                FastPlayerMutiGridHelper<PlayerHost>.GetColumnSpanHander);
            Content = GridAgreegate;
        }

        private PlayerHost CreateHandler(int id)
        {
            var host = new PlayerHost { Id = id };
            GridAgreegate.Children.Add(host);
            return host;
        }
    }
}
