/*
 * Contract for a disposable renderer: Init binds it to a window handle and size mode, then
 * DrawFrame paints image buffers into that window.
 */
using System;
using Calnevio.Decoder.Enums;

namespace Calnevio.Decoder.Interface
{
    public interface IDrawer : IDisposable
    {
        /// <summary>
        /// 画出大小模式
        /// </summary>
        VideoDrawSizeMode DrawSizeMode { get; set; }

        bool Init(IntPtr windowHandle, VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Fill);

        void DrawFrame(int windowWidth, int windowHeight,IntPtr imgBuf, int bufSize, int imgWidth, int imgHeight);
    }
}
