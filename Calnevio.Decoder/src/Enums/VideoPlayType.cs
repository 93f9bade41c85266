/*
 * Tells live playback apart from recorded playback, with values starting at 1.
 */
namespace Calnevio.Decoder.Enums
{
    public enum VideoPlayType
    {
        Live = 1,
        Record = 2
    }
}
