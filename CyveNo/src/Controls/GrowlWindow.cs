/*
 * Borderless transparent window whose top-aligned panel, wrapped in a scroll viewer with a hidden
 * scrollbar, holds stacked items; Init stretches it to the work-area height at the right edge.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Controls
{
    public sealed class GrowlWindow : Window
    {
        internal Panel GrowlPanel { get; set; }

        internal GrowlWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            GrowlPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 10, 10, 10) };
            Content = new HandyControl.Controls.ScrollViewer() { VerticalScrollBarVisibility = ScrollBarVisibility.Hidden, IsInertiaEnabled = true, Content = GrowlPanel };
        }

        internal void Init()
        {
            var workArea = SystemParameters.WorkArea;
            Height = workArea.Height;
            // Width must already be set before Init runs, since Left is derived from it.
            Left = workArea.Right - Width;
            Top = 0;
        }
    }
}
