// Stand-in for Interop.SHDocVw (the COM interop assembly of the Windows web browser control),
// which can't be had here. CyveNo's own SHDocVw folder holds IWebBrowser2, IWebBrowserApp and
// OLECMDEXECOPT; this supplies the two it names but does not hold: the base interface and the
// command ids, with the type library's GUID and values.
using System.Runtime.InteropServices;

namespace SHDocVw
{
    [ComImport, Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowser
    {
    }

    public enum OLECMDID
    {
        OLECMDID_OPTICAL_ZOOM = 63,
    }
}
