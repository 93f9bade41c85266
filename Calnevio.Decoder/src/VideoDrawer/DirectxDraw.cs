/*
 * Shows YV12 video frames in a window through a D3D9Renderer. Init only stores the window handle
 * and size mode. The renderer and its video surface are created lazily in the first DrawFrame,
 * using that frame's size. Later DrawFrame calls tell the renderer when the window size changes
 * and pass the three plane pointers of each frame to Display. Dispose and the display step share
 * _drawerLocker, but renderer creation runs outside the lock.
 */
using System;
using Taygeta.Core;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;
using PixelFormat = Taygeta.Core.PixelFormat;

namespace Calnevio.Decoder.VideoDrawer
{
    public class DirectxDraw : IDrawer, IDisposable
    {
        private D3D9Renderer _render;
        private bool _isInit;
        private IntPtr _handle;
        private VideoDrawSizeMode _drawSizeMode;
        private int _windowWidth;
        private int _windowHeight;
        public VideoDrawSizeMode DrawSizeMode { get; set; }
        private object _drawerLocker = new object();
        /// <summary>
        /// Calling Init on a drawer that is already set up disposes the current renderer first, so
        /// the next DrawFrame builds a new one for the new handle; the method always returns true.
        /// </summary>
        public bool Init(IntPtr windowHandle, VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Fill)
        {
            if (_isInit)
            {
                Dispose();
            }
            _isInit = false;
            _handle = windowHandle;
            _drawSizeMode = drawSizeMode;

            return true;
        }
        public void Dispose()
        {
            if (_isInit || _render != null)
            {
                lock (_drawerLocker)
                {
                    _render.Dispose();
                    _render = null;
                    _handle = IntPtr.Zero;
                    _isInit = false;
                }
            }
        }

        public void DrawFrame(int windowWidth, int windowHeight, IntPtr imgBuf, int bufSize, int imgWidth, int imgHeight)
        {
            if (!_isInit)
            {
                _windowWidth = windowWidth;
                _windowHeight = windowHeight;

                if (_render != null)
                {
                    _render.Dispose();
                }
                _render = new D3D9Renderer(_handle);
                // If the device is unavailable or cannot convert YV12, _isInit stays false, so the
                // next DrawFrame disposes the renderer and creates it again.
                if (_render.IsDeviceAvailable && _render.CheckFormatConversion(PixelFormat.YV12))
                {
                    if (_drawSizeMode == VideoDrawSizeMode.Fill)
                    {
                        _render.DisplayMode = VideoDisplayMode.Stretch;
                    }
                    else
                    {
                        _render.DisplayMode = VideoDisplayMode.KeepRatio;
                    }

                    // The surface takes the size of this first frame, and later frames are
                    // expected to keep the same dimensions.
                    _render.CreateVideoSurface(imgWidth, imgHeight, PixelFormat.YV12);
                    _isInit = true;
                }
            }

            lock (_drawerLocker)
            {
                if (null != _render)
                {
                    try
                    {
                        if (_windowWidth != windowWidth || _windowHeight != windowHeight)
                        {
                            _render.OnWindowSizeChanged();

                            _windowWidth = windowWidth;
                            _windowHeight = windowHeight;
                        }

                        // These are plane offsets in one contiguous YV12 buffer: for 640x480 the
                        // full-size plane starts at 0, the next at 307200 and the last
                        // quarter-size plane at 384000; Display gets them in the order first,
                        // last, second.
                        IntPtr p = imgBuf;
                        IntPtr p1 = IntPtr.Add(imgBuf, imgWidth * imgHeight);
                        IntPtr p2 = IntPtr.Add(imgBuf, imgWidth * imgHeight + imgWidth * imgHeight / 4);
                        _render.Display(p, p2, p1, false);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
