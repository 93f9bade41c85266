// Stand-in for DotNetProjects.DataVisualization.Toolkit (the WPF charting toolkit), which NuGet
// does not serve here: the Chart control CyveNo's passenger statistics window places. It is a
// plain control; CyveNo adds no series to it.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
    }
}
