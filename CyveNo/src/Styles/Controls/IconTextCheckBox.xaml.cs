/*
 * Check box with its own XAML layout plus an IconColor brush dependency property, null by default,
 * so the template can color the icon apart from the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// IconTextCheckBox.xaml 的交互逻辑
    /// </summary>
    public partial class IconTextCheckBox : CheckBox
    {
        public static readonly DependencyProperty IconColorProperty = DependencyProperty.Register("IconColor", typeof(Brush), typeof(IconTextCheckBox), new PropertyMetadata(null));

        public IconTextCheckBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper for use from code.
        /// </summary>
        public Brush IconColor
        {
            get { return (Brush)this.GetValue(IconColorProperty); }
            set { this.SetValue(IconColorProperty, value); }
        }
    }
}
