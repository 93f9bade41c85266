/*
 * Draws 4:2:0 planar frames into a window with the Video for Windows DrawDib API, converting each
 * frame to 24-bit RGB and drawing it through the window's device context into a destination
 * rectangle. Init opens the DrawDib context and window DC that DrawFrame uses and Dispose
 * releases. In Resize mode the rectangle comes from SizeCalculator, and the margins around it are
 * repainted when the window size changes. In the other mode the frame fills the window.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.Utils;
using Calnevio.Decoder.Wrapper;
using Calnevio.Decoder.Wrapper.Vfw;

namespace Calnevio.Decoder.VideoDrawer
{
    /// <summary>
    /// Video for windows 绘制器
    /// </summary>
    class VfwDrawer : IDrawer
    {
        /// <summary>
        /// Held only around DrawDibDraw and the release in Dispose, so handles are not released
        /// mid-draw; colour conversion happens outside it.
        /// </summary>
        private object _drawerLocker = new object();

        /// <summary>
        /// 窗口句柄
        /// </summary>
        private IntPtr _windowHandle;

        /// <summary>
        /// 窗口HDC
        /// </summary>
        private IntPtr _windowHdc;

        /// <summary>
        /// 窗口宽
        /// </summary>
        private int _windowWidth;

        /// <summary>
        /// 窗口高
        /// </summary>
        private int _windowHeight;

        /// <summary>
        /// 目标矩形框
        /// </summary>
        private Rectangle _dstRect;

        /// <summary>
        /// DC句柄
        /// </summary>
        private IntPtr _dcHandle;

        /// <summary>
        /// 初始化
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// 绘图时图像大小的方式
        /// </summary>
        public VideoDrawSizeMode DrawSizeMode { get; set; }

        /// <summary>
        /// Both steps always run. _isInit ends false if either the DrawDib context or the window DC
        /// could not be obtained, and DrawFrame then draws nothing.
        /// </summary>
        public bool Init(IntPtr windowHandle, VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Fill)
        {
            _isInit = true;
            _dcHandle = VfwSharp.DrawDibOpen();
            if (_dcHandle == IntPtr.Zero)
            {
                _isInit = false;
            }

            _windowHandle = windowHandle;
            _windowHdc = WinApi.GetWindowDC(_windowHandle);
            if (_windowHdc == IntPtr.Zero)
            {
                _isInit = false;
            }

            DrawSizeMode = drawSizeMode;

            return _isInit;
        }

        public void DrawFrame(int windowWidth, int windowHeight, IntPtr imgBuf, int bufSize, int imgWidth,
            int imgHeight)
        {
            if (!_isInit)
            {
                return;
            }
            if (windowWidth <= 0 || windowHeight <= 0)
            {
                return;
            }

            if (DrawSizeMode == VideoDrawSizeMode.Resize)
            {
                // Recomputed only on a window size change; every other frame reuses the cached
                // rectangle.
                if (_windowWidth != windowWidth || _windowHeight != windowHeight)
                {
                    _windowWidth = windowWidth;
                    _windowHeight = windowHeight;

                    _dstRect = SizeCalculator.CalcDestRect(_windowWidth, _windowHeight, imgWidth, imgHeight);

                    //计算要重绘的矩形
                    Rectangle[] rectRedraw = SizeCalculator.GetRectanglesNeedRedraw(_dstRect, _windowWidth,
                        _windowHeight).ToArray();

                    // For each area outside the video rectangle, ValidateRect then InvalidateRect
                    // marks it for repainting and UpdateWindow repaints it immediately.
                    foreach (Rectangle rect in rectRedraw)
                    {
                        WinApi.RECT r = new WinApi.RECT()
                        {
                            X = rect.X,
                            Y = rect.Y,
                            Width = rect.Width,
                            Height = rect.Height
                        };
                        if (WinApi.ValidateRect(_windowHandle, ref r))
                        {
                            WinApi.InvalidateRect(_windowHandle, ref r, false);
                            WinApi.UpdateWindow(_windowHandle);
                        }
                    }
                }
            }
            else
            {
                // The frame is stretched across the whole window.
                _dstRect = new Rectangle(0, 0, windowWidth, windowHeight);
            }

            // RGB24 needs three bytes per pixel, twice the 4:2:0 input size. A 1920x1080 frame has
            // bufSize 3,110,400 and needs 6,220,800 bytes of RGB.
            IntPtr rgbData = Marshal.AllocHGlobal(bufSize * 2);

            IntPtr pY = imgBuf;
            // Plane offsets assume the tightly packed layout with Y first: the second plane starts
            // at w*h and the third at w*h + w*h/4.
            IntPtr pU = IntPtr.Add(imgBuf, (imgWidth * imgHeight));
            IntPtr pV = IntPtr.Add(imgBuf, (imgWidth * imgHeight + imgWidth * imgHeight / 4));

            unsafe
            {
                CsscLib.ColorSpaceConvert.YV12_to_RGB24((byte*)pY, (byte*)pU, (byte*)pV, (byte*)rgbData, imgWidth,
                    imgHeight);
            }

            // The header describes an uncompressed 24-bit bitmap of the image size; compression 0
            // is BI_RGB, for which biSizeImage may be 0. DrawDibDraw scales it from the full
            // source into _dstRect.
            VfwSharp.BitmapInfoHeader bitmapHeader = new VfwSharp.BitmapInfoHeader();
            bitmapHeader.biBitCount = 24;
            bitmapHeader.biClrImportant = 0;
            bitmapHeader.biCompression = 0;
            bitmapHeader.biHeight = imgHeight;
            bitmapHeader.biWidth = imgWidth;
            bitmapHeader.biPlanes = 1;
            bitmapHeader.biXPelsPerMeter = 0;
            bitmapHeader.biYPelsPerMeter = 0;
            bitmapHeader.biClrUsed = 0;
            bitmapHeader.biSize = (uint)Marshal.SizeOf(bitmapHeader);
            bitmapHeader.biSizeImage = 0;
            lock (_drawerLocker)
            {
                // Rechecked under the lock because Dispose may have closed the handles after the
                // entry check.
                if (_isInit)
                {
                    VfwSharp.DrawDibDraw(_dcHandle, _windowHdc, _dstRect.X, _dstRect.Y,
                        _dstRect.Width, _dstRect.Height,
                        ref bitmapHeader, rgbData, 0, 0, imgWidth, imgHeight, 0);
                }
            }

            Marshal.FreeHGlobal(rgbData);
        }

        /// <summary>
        /// Releases the window DC and DrawDib context under the lock. It then invalidates and
        /// updates the whole window so the window repaints its own content.
        /// </summary>
        public void Dispose()
        {
            if (_isInit == false)
            {
                return;
            }

            lock (_drawerLocker)
            {
                if (_windowHdc != IntPtr.Zero)
                {
                    WinApi.ReleaseDC(_windowHandle, _windowHdc);
                }

                if (_dcHandle != IntPtr.Zero)
                {
                    VfwSharp.DrawDibClose(_dcHandle);
                }

                _isInit = false;
                WinApi.InvalidateRect(_windowHandle, IntPtr.Zero, false);
                WinApi.UpdateWindow(_windowHandle);
            }
        }
    }
}
