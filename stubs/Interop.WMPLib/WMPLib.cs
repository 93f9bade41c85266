// Stand-in for Interop.WMPLib (the COM interop assembly of Windows Media Player), which can't be
// had here. There is no player behind it: it keeps the address, volume and play count it is given
// and moves between the play states it is told to, starting on a new address as the real one does
// with autoStart on. No sound is made, so no position is ever reached.
using System;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
    }

    public interface IWMPSettings
    {
        int volume { get; set; }
        int playCount { get; set; }
    }

    public interface IWMPControls
    {
        string currentPositionString { get; }
        void play();
        void pause();
        void stop();
    }

    public class WindowsMediaPlayerClass : IWMPControls
    {
        private readonly Settings _settings = new Settings();
        private string _url = string.Empty;
        private WMPPlayState _playState = WMPPlayState.wmppsUndefined;

        public string uiMode { get; set; }

        public IWMPSettings settings
        {
            get { return _settings; }
        }

        public IWMPControls controls
        {
            get { return this; }
        }

        public WMPPlayState playState
        {
            get { return _playState; }
        }

        public string URL
        {
            get { return _url; }
            set
            {
                _url = value ?? string.Empty;
                _playState = _url.Length == 0 ? WMPPlayState.wmppsUndefined : WMPPlayState.wmppsPlaying;
            }
        }

        /// <summary>Empty: nothing is being played.</summary>
        public string currentPositionString
        {
            get { return string.Empty; }
        }

        public void play()
        {
            if (_url.Length > 0) _playState = WMPPlayState.wmppsPlaying;
        }

        public void pause()
        {
            if (_playState == WMPPlayState.wmppsPlaying) _playState = WMPPlayState.wmppsPaused;
        }

        public void stop()
        {
            if (_playState != WMPPlayState.wmppsUndefined) _playState = WMPPlayState.wmppsStopped;
        }

        private sealed class Settings : IWMPSettings
        {
            private int _volume = 50;

            /// <summary>0 to 100; other values are clipped as the player does.</summary>
            public int volume
            {
                get { return _volume; }
                set { _volume = Math.Max(0, Math.Min(100, value)); }
            }

            public int playCount { get; set; } = 1;
        }
    }
}
