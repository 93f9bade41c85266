using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm;

namespace CyveNo.Styles.Controls.FastPlayerCtrl
{
    /// <summary>
    /// One block of the FastPlayerHostAgreegate: a WindowsFormsHost around the WinForms player tile.
    /// The block id is the tile's id.
    /// </summary>
    public class PlayerHost : UserControl, IBlockGridItem
    {
        public FastPlayerFormCtl CloudVlcPlayersFormCtl { get; private set; }

        public PlayerHost()
        {
            CloudVlcPlayersFormCtl = new FastPlayerFormCtl();
            Content = new WindowsFormsHost { Child = CloudVlcPlayersFormCtl };
        }

        public int Id
        {
            get { return CloudVlcPlayersFormCtl.Id; }
            set { CloudVlcPlayersFormCtl.Id = value; }
        }

        public bool Visible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
