/*
 * Cdecl signature for a bitstream filter's close callback, given only its context.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void AVBitStreamFilter_close(AVBSFContext* ctx);
}
