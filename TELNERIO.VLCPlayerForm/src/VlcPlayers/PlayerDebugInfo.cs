using System;
using DrareTra.Enums;
using DrareTra.Helpers;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    /// <summary>
    /// The readout the players give through IVlcPlayer.GetDebugInfo, as JSON: the url's protocol,
    /// the picture size and the player's state. Readings an engine does not offer are left out.
    /// </summary>
    internal static class PlayerDebugInfo
    {
        internal static string ToJson(string url, long width, long height, PlayerStateTypeEnum state)
        {
            Uri uri;
            return JsonHelper.JsonSerializerByObj(new
            {
                protocol = Uri.TryCreate(url ?? "", UriKind.Absolute, out uri) ? uri.Scheme : "",
                resW = width,
                resH = height,
                state = state.ToString()
            });
        }
    }
}
