/*
 * Cdecl signature for a filter's per-packet callback, taking context and packet, returning int.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVBitStreamFilter_filter(AVBSFContext* ctx, AVPacket* pkt);
}
