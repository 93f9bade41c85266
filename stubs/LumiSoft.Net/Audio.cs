// Stand-in for LumiSoft.Net (LumiSoft.Net.dll), which NuGet does not serve here: the sound-card
// capture and playback classes of LumiSoft.Net.Media that CyveNo's talk-back code uses. The real
// ones drive the Windows waveIn/waveOut devices; this machine has none for them, so the device
// list is empty and CyveNo's "is talk possible" checks answer no.
using System;

namespace LumiSoft.Net.Media
{
    public class AudioInDevice
    {
        internal AudioInDevice()
        {
        }
    }

    /// <summary>Records from a capture device. No device exists here, so nothing is ever recorded.</summary>
    public class AudioIn : IDisposable
    {
        private bool _isDisposed;

        public AudioIn(AudioInDevice device, int samplesPerSec, int bitsPerSample, int channels)
        {
            if (device == null) throw new ArgumentNullException("device");
            if (samplesPerSec < 8000) throw new ArgumentException("Argument 'samplesPerSec' value must be >= 8000.");
            if (bitsPerSample < 8) throw new ArgumentException("Argument 'bitsPerSample' value must be >= 8.");
            if (channels < 1) throw new ArgumentException("Argument 'channels' value must be >= 1.");
        }

        /// <summary>The capture devices of the machine: none here.</summary>
        public static AudioInDevice[] Devices
        {
            get { return new AudioInDevice[0]; }
        }

        /// <summary>Bytes recorded and not yet read.</summary>
        public int Available
        {
            get { return 0; }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            if (_isDisposed) throw new ObjectDisposedException("AudioIn");
            if (buffer == null) throw new ArgumentNullException("buffer");
            if (offset < 0 || count < 0 || offset + count > buffer.Length) throw new ArgumentOutOfRangeException("count");
            return 0;
        }

        /// <summary>Drops what was recorded and not read.</summary>
        public void Flush()
        {
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            _isDisposed = true;
        }
    }

    public class AudioOut : IDisposable
    {
        private int _volume = 100;
        private bool _isDisposed;

        /// <summary>Output volume, 0 to 100.</summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                if (_isDisposed) throw new ObjectDisposedException("AudioOut");
                if (value < 0 || value > 100) throw new ArgumentException("Property 'Volume' value must be >=0 and <= 100.");
                _volume = value;
            }
        }

        public void Dispose()
        {
            _isDisposed = true;
        }
    }
}
