/*
 * Payload carrying a single float volume value for the volume event.
 */
namespace TELNERIO.VLC
{
    public struct media_player_audio_volume
    {
        public float volume;
    }
}
