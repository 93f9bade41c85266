// Stand-in for Taygeta.Core's Direct3D 9 video renderer (D3D9Renderer), an outside Windows library
// that can't be had here. It reports no Direct3D device, so DirectxDraw never builds a surface
// and draws nothing; the members are the ones DirectxDraw calls.
using System;

namespace Taygeta.Core
{
    public enum PixelFormat
    {
        YV12
    }

    public enum VideoDisplayMode
    {
        Stretch,
        KeepRatio
    }

    public class D3D9Renderer : IDisposable
    {
        private readonly IntPtr _windowHandle;

        public D3D9Renderer(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
        }

        /// <summary>
        /// There is no Direct3D 9 device here.
        /// </summary>
        public bool IsDeviceAvailable
        {
            get { return false; }
        }

        public VideoDisplayMode DisplayMode { get; set; }

        public bool CheckFormatConversion(PixelFormat format)
        {
            return false;
        }

        public void CreateVideoSurface(int width, int height, PixelFormat format)
        {
        }

        public void OnWindowSizeChanged()
        {
        }

        public void Display(IntPtr y, IntPtr u, IntPtr v, bool isInterlaced)
        {
        }

        public void Dispose()
        {
        }
    }
}
