/*
 * A pair of unsigned values holding pixel width and height for video dimensions.
 */
namespace TELNERIO.VLC
{
    public struct mediaSize
    {
        public uint width;
        public uint height;
    }
}
