/*
 * Renders 4:2:0 planar frames into an existing window through SDL2. Init wraps the window handle
 * in an SDL window with an accelerated, vsync'd renderer. DrawFrame uploads each frame into a
 * streaming texture and presents it, and Dispose destroys those SDL objects. Drawing and disposal
 * run on the window's UI thread under one lock. SDL itself is initialised once per process and
 * tracked through a static list of window IDs, so SDL_Quit runs only when that list becomes empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.Utils;
using Calnevio.Decoder.Wrapper;
using Calnevio.Decoder.Wrapper.Sdl2;
using static Calnevio.Decoder.Wrapper.Sdl2.SDL;

namespace Calnevio.Decoder.VideoDrawer
{
    /// <summary>
    /// SDL图像绘制器
    /// </summary>
    class SdlDrawer : IDrawer
    {
        /// <summary>
        /// SDL类库初始化状态
        /// </summary>
        private static bool _isSdlInit;

        /// <summary>
        /// 初始化
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// 窗口句柄
        /// </summary>
        private IntPtr _windowHandle;

        /// <summary>
        /// 窗口控件
        /// </summary>
        private Control _windowControl;

        /// <summary>
        /// 窗口宽
        /// </summary>
        private int _windowWidth;

        /// <summary>
        /// 窗口高
        /// </summary>
        private int _windowHeight;

        /// <summary>
        /// SDL窗口句柄
        /// </summary>
        private IntPtr _sdlWindow;

        /// <summary>
        /// SDL动画渲染器
        /// </summary>
        private IntPtr _sdlRender;

        /// <summary>
        /// SDL纹理视频流画布
        /// </summary>
        private IntPtr _sdlTexture;

        /// <summary>
        /// 纹理宽
        /// </summary>
        private int _textureWidth;

        /// <summary>
        /// 纹理高
        /// </summary>
        private int _textureHeight;

        /// <summary>
        /// SDL实例列表
        /// </summary>
        private static List<uint> _instanceList = new List<uint>();

        /// <summary>
        /// SDL窗口Id
        /// </summary>
        private uint _sdlWindowId;

        /// <summary>
        /// SDL矩形框
        /// </summary>
        private SDL_Rect _dstRect;

        /// <summary>
        /// 绘制的窗口大小的方式
        /// </summary>
        public VideoDrawSizeMode DrawSizeMode { get; set; }

        /// <summary>
        /// SDL视频像素格式
        /// </summary>
        private uint _pixelFormat = SDL_PIXELFORMAT_IYUV;

        /// <summary>
        /// Serialises each queued drawing action against Dispose, so SDL objects are not destroyed
        /// while a frame is being rendered.
        /// </summary>
        private object _drawerLocker = new object();

        /// <summary>
        /// Returns false when the handle has no WinForms control. Otherwise the SDL setup runs on
        /// the control's UI thread, through a blocking Invoke when called from another thread, and
        /// its result is both stored and returned.
        /// </summary>
        public bool Init(IntPtr windowHandle, VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Fill)
        {
            // Cleared first so that a failed re-initialisation leaves DrawFrame returning at its
            // entry check.
            _isInit = false;
            _windowHandle = windowHandle;
            DrawSizeMode = drawSizeMode;

            if (windowHandle != IntPtr.Zero)
            {
                _windowControl = Control.FromHandle(_windowHandle);
                if (_windowControl == null)
                {
                    return _isInit;
                }
            }

            if (_windowControl.InvokeRequired)
            {
                _isInit = (bool) _windowControl.Invoke(new Func<bool>(LocalInit));
                return _isInit;
            }

            _isInit = LocalInit();

            return _isInit;
        }

        private bool LocalInit()
        {
            bool initResult = false;
            // The static flag makes SDL_Init run once for all drawers, until the last drawer's
            // Dispose clears it.
            if (_isSdlInit == false)
            {
                //使用SDL的视频输出功能
                SDL_Init(SDL_INIT_VIDEO);
                _isSdlInit = true;
            }

            //创建窗口
            _sdlWindow = SDL_CreateWindowFrom(_windowHandle);
            // Success needs both an SDL window wrapped around the existing handle and a renderer
            // for it. If either is zero, false is returned and DrawFrame draws nothing.
            if (_sdlWindow != IntPtr.Zero)
            {
                _sdlRender = SDL_CreateRenderer(_sdlWindow, -1,
                    SDL_RendererFlags.SDL_RENDERER_ACCELERATED | SDL_RendererFlags.SDL_RENDERER_PRESENTVSYNC);
                if (_sdlRender != IntPtr.Zero)
                {
                    SDL_ShowWindow(_sdlWindow);
                    _sdlWindowId = SDL_GetWindowID(_sdlWindow);
                    // Each window ID enters the static list once; Dispose removes it and shuts SDL
                    // down when the list is empty.
                    if (_instanceList.Contains(_sdlWindowId) == false)
                    {
                        _instanceList.Add(_sdlWindowId);
                    }

                    initResult = true;
                }
            }

            return initResult;
        }


        /// <summary>
        /// Frames are skipped before a successful Init and whenever the target area has no size.
        /// </summary>
        public void DrawFrame(int windowWidth, int windowHeight, IntPtr imgBuf, int bufSize, int imgWidth,
            int imgHeight)
        {
            if (_isSdlInit == false || _isInit == false)
            {
                return;
            }

            if (windowWidth <= 0 || windowHeight <= 0)
            {
                return;
            }


            // The frame is copied into a buffer owned by the UI-thread action, independent of the
            // caller's buffer, which HiSiliconH264 frees as soon as DrawFrame returns. The action
            // frees the copy after presenting.
            IntPtr pImgBuf = Marshal.AllocHGlobal(bufSize);
            WinApi.CopyMemory(pImgBuf, imgBuf, (uint) bufSize);
            _windowControl.UIThread(new Action(() =>
            {
                lock (_drawerLocker)
                {
                    // Dispose may already have destroyed the window or renderer before this action
                    // runs.
                    if (_sdlWindow == IntPtr.Zero || _sdlRender == IntPtr.Zero)
                    {
                        return;
                    }

                    if (_sdlTexture == IntPtr.Zero || _textureWidth != imgWidth || _textureHeight != imgHeight)
                    {
                        // The texture is created with the frame's size and created again whenever
                        // the frame resolution changes.
                        if (_sdlTexture != IntPtr.Zero)
                        {
                            SDL_DestroyTexture(_sdlTexture);
                            // Zeroing the cached window width forces Resize mode to recompute the
                            // destination rectangle, which depends on the image size as well as
                            // the window size.
                            _windowWidth = 0;
                        }

                        // IYUV expects the Y plane followed by U and then V, the packed layout
                        // HiSiliconH264 builds.
                        _sdlTexture = SDL_CreateTexture(_sdlRender, _pixelFormat,
                            (int) SDL_TextureAccess.SDL_TEXTUREACCESS_STREAMING, imgWidth, imgHeight);
                        _textureWidth = imgWidth;
                        _textureHeight = imgHeight;
                    }

                    // The pitch is the Y-plane row length in bytes; for this planar format SDL
                    // derives the half-size U and V planes from it.
                    SDL_UpdateTexture(_sdlTexture, IntPtr.Zero, pImgBuf, imgWidth);

                    SDL_RenderClear(_sdlRender);
                    // Null source and destination rectangles stretch the texture over the whole
                    // render target.
                    if (DrawSizeMode == VideoDrawSizeMode.Fill)
                    {
                        // 使用视频大小
                        SDL_RenderCopy(_sdlRender, _sdlTexture, IntPtr.Zero, IntPtr.Zero);
                    }
                    else
                    {
                        // The rectangle from SizeCalculator is cached and recalculated only when
                        // the window size changes or a texture rebuild has cleared the cached
                        // width.
                        if (_windowWidth != windowWidth || _windowHeight != windowHeight)
                        {
                            _windowWidth = windowWidth;
                            _windowHeight = windowHeight;
                            //计算目标矩形
                            Rectangle rect = SizeCalculator.CalcDestRect(_windowWidth, _windowHeight, imgWidth,
                                imgHeight);
                            _dstRect = new SDL_Rect()
                            {
                                h = rect.Height,
                                w = rect.Width,
                                x = rect.X,
                                y = rect.Y
                            };
                        }

                        // Keeps the SDL window the same size as the control on every frame before
                        // copying into the cached rectangle.
                        SDL_SetWindowSize(_sdlWindow, _windowWidth, _windowHeight);
                        SDL_RenderCopy(_sdlRender, _sdlTexture, IntPtr.Zero, ref _dstRect);
                    }

                    SDL_RenderPresent(_sdlRender);

                    Marshal.FreeHGlobal(pImgBuf);
                }
            }));
        }

        /// <summary>
        /// Runs on the UI thread under the drawing lock and destroys the texture, renderer and
        /// window in that order, clearing each handle so queued draw actions return early. Clearing
        /// _isInit also stops later DrawFrame calls at entry.
        /// </summary>
        public void Dispose()
        {
            _windowControl.UIThread(new Action(() =>
            {
                lock (_drawerLocker)
                {
                    _isInit = false;
                    if (_sdlTexture != IntPtr.Zero)
                    {
                        SDL_DestroyTexture(_sdlTexture);
                        _sdlTexture = IntPtr.Zero;
                    }

                    if (_sdlRender != IntPtr.Zero)
                    {
                        SDL_DestroyRenderer(_sdlRender);
                        _sdlRender = IntPtr.Zero;
                    }

                    if (_sdlWindow != IntPtr.Zero)
                    {
                        SDL_DestroyWindow(_sdlWindow);
                        _sdlWindow = IntPtr.Zero;
                    }

                    if (_instanceList.Contains(_sdlWindowId) == true)
                    {
                        _instanceList.Remove(_sdlWindowId);
                    }

                    // Only the drawer that empties the list shuts SDL down and clears the flag, so
                    // a later Init calls SDL_Init again.
                    if (_instanceList.Count <= 0)
                    {
                        SDL_Quit();
                        _isSdlInit = false;
                    }

                    // The host window is shown again once its SDL wrapper has been destroyed.
                    WinApi.ShowWindow(_windowHandle, WinApi.ShowWindowCommands.Show);
                }
            }));
        }
    }
}
