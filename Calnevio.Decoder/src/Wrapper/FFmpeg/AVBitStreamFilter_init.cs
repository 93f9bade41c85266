/*
 * Cdecl signature for a bitstream filter's init callback, returning an int status.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVBitStreamFilter_init(AVBSFContext* ctx);
}
