using System;
using System.IO;
using System.Windows.Forms;
using DrareTra.Enums;
using TELNERIO.VLCPlayerForm;
using TELNERIO.VLCPlayerForm.VlcPlayers;

namespace VlcPlayerExample
{
    /// <summary>
    /// Plays the file or URL given on the command line in a VlcPlayerFromCtl (left) and in the
    /// first tile of a MultiVlcPlayersFormCtl in four-tile mode (right). The window closes when
    /// the left player reports the end of a file (Stoped), or when it is closed.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: VlcPlayerExample.exe <video file or URL>");
                return;
            }
            // The players open a location (MRL), so a local file is handed over as a file:// URL.
            var url = File.Exists(args[0]) ? new Uri(Path.GetFullPath(args[0])).AbsoluteUri : args[0];

            var form = new Form { Text = "VlcPlayerExample - " + args[0], Width = 1280, Height = 480 };
            var split = new SplitContainer { Dock = DockStyle.Fill };
            form.Controls.Add(split);

            var player = new VlcPlayerFromCtl { Dock = DockStyle.Fill, Id = 0 };
            player.PlayerStateChanged += s =>
            {
                Console.WriteLine("VlcPlayerFromCtl: " + s);
                if (s == PlayerStateTypeEnum.Stoped)
                {
                    form.BeginInvoke(new Action(form.Close));
                }
            };
            split.Panel1.Controls.Add(player);

            var multi = new MultiVlcPlayersFormCtl { Dock = DockStyle.Fill };
            split.Panel2.Controls.Add(multi);
            multi.MultiBlocksTool.InitWithMode(4, 4);
            var tile = multi.MultiBlocksTool.BlockItemList[0];
            tile.PlayerStateChanged += s => Console.WriteLine("MultiVlcPlayersFormCtl tile 0: " + s);

            form.Shown += (s, e) =>
            {
                split.SplitterDistance = split.Width / 2;
                Console.WriteLine("PlayUrl: " + player.PlayUrl(url));
                Console.WriteLine("tile 0 PlayUrl: " + tile.PlayUrl(url));
            };
            form.FormClosed += (s, e) =>
            {
                // libVLC's threads have called into Mono and keep the process alive until the
                // players are released.
                foreach (var ctl in new[] { player, tile })
                {
                    ((SampeVlcPalyerV1)ctl.VlcPlayer).VLCPlayer.release();
                }
            };
            Application.Run(form);
        }
    }
}
