/*
 * Maps a VideoDrawerType to a new drawer: Gdi gives a VfwDrawer and DirectX gives a DirectxDraw.
 */
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;

namespace Calnevio.Decoder.VideoDrawer
{
    class DrawerFactory
    {
        public static IDrawer CreateDrawer(VideoDrawerType drawerType)
        {
            IDrawer drawer = null;
            switch (drawerType)
            {
                case VideoDrawerType.Gdi:
                    drawer = new VfwDrawer();
                    break;
                case VideoDrawerType.DirectX:
                    drawer = new DirectxDraw();
                    break;
                // Any other value leaves drawer null, so callers must check the result.
                default:
                    break;
            }

            return drawer;
        }
    }
}
