/*
 * Cdecl signature for a bitstream filter's flush callback, given only its context.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void AVBitStreamFilter_flush(AVBSFContext* ctx);
}
