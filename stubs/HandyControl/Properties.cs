// Stand-in for HandyControl (HandyControl.dll, a WPF control library), which NuGet does not serve
// here: the XAML namespace map for the names CyveNo's XAML uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Interactivity")]
