/*
 * Tab item that loads its own XAML layout and adds TagHover, an image kept in a dependency
 * property so styles and triggers can bind to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// Interaction logic for BarTab.xaml
    /// </summary>
    public partial class BarTab : TabItem
    {
        public static readonly DependencyProperty TagHoverProperty = DependencyProperty.Register("TagHover",
            typeof (ImageSource), typeof (TabItem), new PropertyMetadata(default(ImageSource)));

        public BarTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper only; XAML bindings bypass it.
        /// </summary>
        public ImageSource TagHover{
            get { return (ImageSource)GetValue(TagHoverProperty); }
            set { this.SetValue(TagHoverProperty, value); }
        }
    }
}
