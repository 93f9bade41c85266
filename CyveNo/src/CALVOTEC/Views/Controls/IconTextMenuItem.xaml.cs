/*
 * A menu item that adds an icon image and a text string as dependency properties, both null by
 * default, so they can be set or bound from XAML and styles.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// IconTextMenuItem.xaml 的交互逻辑
    /// </summary>
    public partial class IconTextMenuItem : MenuItem
    {
        /// <summary>
        /// The CLR wrappers below only call GetValue and SetValue, so any logic attached to these
        /// values has to go through the property system.
        /// </summary>
        public static readonly DependencyProperty MenuIconProperty =
            DependencyProperty.Register("MenuIcon", typeof(ImageSource), typeof(IconTextMenuItem), new PropertyMetadata(null));

        public static readonly DependencyProperty MenuTextProperty =
            DependencyProperty.Register("MenuText", typeof(string), typeof(IconTextMenuItem), new PropertyMetadata(null));

        public IconTextMenuItem()
        {
            InitializeComponent();
        }

        public ImageSource MenuIcon
        {
            get { return (ImageSource)GetValue(MenuIconProperty); }
            set { SetValue(MenuIconProperty, value); }
        }

        public string MenuText
        {
            get { return (string)GetValue(MenuTextProperty); }
            set { SetValue(MenuTextProperty, value); }
        }
    }
}
