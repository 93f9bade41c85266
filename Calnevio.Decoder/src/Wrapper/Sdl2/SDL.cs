/*
 * Declares the SDL2 calls a drawer needs to show planar video frames in a native window it already
 * owns. The usual order is SDL_Init with SDL_INIT_VIDEO, SDL_CreateWindowFrom on the window
 * handle, SDL_CreateRenderer on that window, then SDL_CreateTexture in IYUV format on that
 * renderer. Each frame then runs SDL_UpdateTexture, SDL_RenderClear, SDL_RenderCopy and
 * SDL_RenderPresent. Teardown goes the other way: texture, renderer, window, then SDL_Quit.
 */
using System;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper.Sdl2
{
    /// <summary>
    /// The SDL2 calls the SDL drawer uses (SDL2.dll on Windows).
    /// </summary>
    public static class SDL
    {
        /// <summary>
        /// There is no extension, so on Windows DllImport appends ".dll" and loads SDL2.dll.
        /// </summary>
        private const string NativeLibName = "SDL2";

        public const uint SDL_INIT_VIDEO = 0x00000020;

        /// <summary>
        /// Planar Y, U, V 4:2:0 ('IYUV' FourCC).
        /// </summary>
        public const uint SDL_PIXELFORMAT_IYUV = 0x56555949;

        /// <summary>
        /// These are bit flags and can be combined; for example ACCELERATED | PRESENTVSYNC is 0x6.
        /// </summary>
        [Flags]
        public enum SDL_RendererFlags : uint
        {
            SDL_RENDERER_SOFTWARE = 0x00000001,
            SDL_RENDERER_ACCELERATED = 0x00000002,
            SDL_RENDERER_PRESENTVSYNC = 0x00000004,
            SDL_RENDERER_TARGETTEXTURE = 0x00000008
        }

        /// <summary>
        /// The members take the implicit values 0, 1 and 2, which is SDL's numbering, and
        /// SDL_CreateTexture takes the value as an int, so it must be cast.
        /// </summary>
        public enum SDL_TextureAccess
        {
            SDL_TEXTUREACCESS_STATIC,
            SDL_TEXTUREACCESS_STREAMING,
            SDL_TEXTUREACCESS_TARGET
        }

        /// <summary>
        /// Returns 0 on success and a negative value on failure.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_Init(uint flags);

        /// <summary>
        /// Shuts down every initialized subsystem, so it belongs after all textures, renderers and
        /// windows have been destroyed.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_Quit();

        /// <summary>
        /// Wraps an existing native window.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SDL_CreateWindowFrom(IntPtr data);

        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_ShowWindow(IntPtr window);

        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SDL_GetWindowID(IntPtr window);

        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_SetWindowSize(IntPtr window, int w, int h);

        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_DestroyWindow(IntPtr window);

        /// <summary>
        /// An index of -1 picks the first driver that supports the flags; the result is IntPtr.Zero
        /// on failure.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SDL_CreateRenderer(IntPtr window, int index, SDL_RendererFlags flags);

        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_DestroyRenderer(IntPtr renderer);

        /// <summary>
        /// Width and height are in pixels, and the result is IntPtr.Zero on failure; a streaming
        /// texture suits content replaced every frame.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SDL_CreateTexture(IntPtr renderer, uint format, int access, int w, int h);

        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_DestroyTexture(IntPtr texture);

        /// <summary>
        /// IntPtr.Zero for rect updates the whole texture.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_UpdateTexture(IntPtr texture, IntPtr rect, IntPtr pixels, int pitch);

        /// <summary>
        /// Fills the whole target with the renderer's current draw colour, so areas the copied
        /// frame does not cover are cleared.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_RenderClear(IntPtr renderer);

        /// <summary>
        /// IntPtr.Zero for a rectangle means the whole texture or the whole target.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_RenderCopy(IntPtr renderer, IntPtr texture, IntPtr srcrect, IntPtr dstrect);

        /// <summary>
        /// This overload passes the managed rectangle by reference, so the frame is scaled into
        /// that area while the null source rectangle still takes the whole texture.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_RenderCopy(IntPtr renderer, IntPtr texture, IntPtr srcrect, ref SDL_Rect dstrect);

        /// <summary>
        /// Nothing drawn since the last present becomes visible until this call.
        /// </summary>
        [DllImport(NativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_RenderPresent(IntPtr renderer);
    }

    /// <summary>
    /// Four sequential ints give the same layout as SDL's native rectangle, so the struct can be
    /// passed by ref.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SDL_Rect
    {
        public int x;
        public int y;
        public int w;
        public int h;
    }
}
