using System.Windows.Controls;
using System.Windows.Forms.Integration;
using TELNERIO.VLCPlayerForm;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// Back layer of FastPlayerCtrl: a WindowsFormsHost around the WinForms player grid whose
    /// SingleBlocksTool places the player tiles.
    /// </summary>
    public class PlayerHost : UserControl
    {
        public SingleVlcPlayersFormCtl CloudVlcPlayersFormCtl { get; private set; }

        public PlayerHost()
        {
            CloudVlcPlayersFormCtl = new SingleVlcPlayersFormCtl();
            Content = new WindowsFormsHost { Child = CloudVlcPlayersFormCtl };
        }
    }
}
