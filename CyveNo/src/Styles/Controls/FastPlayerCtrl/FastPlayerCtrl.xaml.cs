/*
 * Hosts the video players and their overlay tiles as one control. An AirControl holds the player
 * host aggregate at Back and the layer aggregate of T at Front. Each public method forwards the
 * same tile id or mode to one or both aggregates, so a player and its overlay tile are found by
 * the same number.
 */
using IModelDataHandle;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Contracts;
using DrareTra.Utilities;
using DrareTra.Event;
using CyveNo.Function;
using TELNERIO.VLCPlayerForm;

namespace CyveNo.Styles.Controls.FastPlayerCtrl
{
    public class FastPlayerCtrl<T> : UserControl
        where T : UIElement, IBlockGridItem, new()
    {
        Airhack.AirControl _air;
        FastPlayerHostAgreegate _players = new FastPlayerHostAgreegate();
        FastPlayerLayerAgreegate<T> _layers = new FastPlayerLayerAgreegate<T>();

        public FastPlayerCtrl()
        {
            Init();
        }

        public void Release()
        {
            _players.Agreegates.Release();
            _layers.Agreegates.Release();
        }


        public IVlcPlayer GetPlayer(int id = 0)
        {
            return _players.Agreegates.GetVlcPlayerCtl(id).CloudVlcPlayersFormCtl.VlcPlayer;
        }
        public IVlcPlayerCtl GetPlayerFormCtl(int id = 0)
        {
            return _players.Agreegates.GetVlcPlayerCtl(id).CloudVlcPlayersFormCtl;
        }
        public T GetPlayerFormLayerCtl(int id = 0)
        {
            return _layers.Agreegates.GetVlcPlayerCtl(id);
        }

        public void SwitchMode(int toMode = 1)
        {
            // The overlay layer switches before the players, and both get the same mode number.
            _layers.Agreegates.SwitchMode(toMode);
            _players.Agreegates.SwitchMode(toMode);
        }

        /// <summary>
        /// Layouts by their number of tiles.
        /// </summary>
        public enum PlayerMode
        {
            /// <summary>
            /// Only a single-tile value is defined here; other modes go through the int or
            /// FastPlayerSwitchModeEnum overloads, whose value is passed on unchanged.
            /// </summary>
            One = 1
        }

        public void SwitchMode(PlayerMode toMode)
        {
            SwitchMode((int)toMode);
        }

        public void SwitchMode(FastPlayerSwitchModeEnum toMode)
        {
            SwitchMode((int)toMode);
        }

        public void DoubleClick(int id = 0)
        {

            // Each aggregate looks up its own item for the id, overlay first and then the player.
            _layers.Agreegates.HandleItemDoubleClicked(_layers.Agreegates.GetVlcPlayerCtl(id), id);
            _players.Agreegates.HandleItemDoubleClicked(_players.Agreegates.GetVlcPlayerCtl(id), id);

        }
        private void Init()
        {
            // Runs once from the constructor. The AirControl built here becomes this control's
            // only child.
            _air = new Airhack.AirControl();
            _air.Back = _players;
            _air.Front = _layers;
            this.AddChild(_air);

        }
    }
}
