// Stand-in for Microsoft.DwayneNeed (a WPF interop library), which NuGet does not serve here:
// AirspaceDecorator, which in the real library lets WPF content overlap a hosted native window.
// Here it is a plain Decorator that lays out and draws its child.
using System.Windows.Controls;

namespace Microsoft.DwayneNeed.Interop
{
    public class AirspaceDecorator : Decorator
    {
    }
}
