/*
 * Code-behind for a plain window that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.Map
{
    /// <summary>
    /// MapDemoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MapDemoWindow : Window
    {
        public MapDemoWindow()
        {
            InitializeComponent();
        }
    }
}
