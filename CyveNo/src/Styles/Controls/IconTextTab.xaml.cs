/*
 * A RadioButton subclass that adds dependency properties for several images, margins, corner
 * radius, stretch mode, orientation and a pressed-state foreground. Because they are dependency
 * properties, XAML styles, templates and bindings can set and read them. The class itself only
 * stores the values; none of its own code reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyveNo.Styles.Controls {
    /// <summary>
    /// IconTextTab.xaml 的交互逻辑
    /// </summary>
    public partial class IconTextTab : RadioButton {
        /// <summary>
        /// No image is set by default, so any consumer of ImageOut or ImageOver has to cope with a
        /// null value.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty = DependencyProperty.Register(
            "ImageOut", typeof(ImageSource), typeof(IconTextTab), new PropertyMetadata(null));
        public static readonly DependencyProperty ImageOverProperty = DependencyProperty.Register(
            "ImageOver", typeof(ImageSource), typeof(IconTextTab), new PropertyMetadata(null));

        /// <summary>
        /// Typed as int, not as the WPF CornerRadius struct, so a binding to a Border.CornerRadius
        /// needs a type conversion. The default is 0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
           "CornerRadius", typeof(int), typeof(IconTextTab), new PropertyMetadata(0));

        /// <summary>
        /// Both margin properties default to a zero Thickness on every side.
        /// </summary>
        public static readonly DependencyProperty FontMarginProperty = DependencyProperty.Register(
           "FontMargin", typeof(Thickness), typeof(IconTextTab), new PropertyMetadata(new Thickness()));

        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register(
           "IconMargin", typeof(Thickness), typeof(IconTextTab), new PropertyMetadata(new Thickness()));

        public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register(
           "IconImage", typeof(ImageSource), typeof(IconTextTab), new PropertyMetadata(null));

        public static readonly DependencyProperty ImageFocusProperty = DependencyProperty.Register(
           "ImageFocus", typeof(ImageSource), typeof(IconTextTab), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Stretch.Fill, which scales an image to fill its area without keeping its
        /// aspect ratio.
        /// </summary>
        public static readonly DependencyProperty BackImageStretchProperty = DependencyProperty.Register(
           "BackImageStretch", typeof(Stretch), typeof(IconTextTab), new PropertyMetadata(Stretch.Fill));

        /// <summary>
        /// Defaults to Horizontal. The property name hides nothing in RadioButton, so it needs no
        /// new modifier.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
           "Orientation", typeof(Orientation), typeof(IconTextTab), new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// The default is the shared frozen Brushes.White instance, which all tabs without their
        /// own value use.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(IconTextTab), new PropertyMetadata(Brushes.White));

        /// <summary>
        /// InitializeComponent loads the markup part of this partial class and must run before any
        /// named element in it is used.
        /// </summary>
        public IconTextTab() {
            InitializeComponent();
        }

        public ImageSource ImageOut {
            get { return (ImageSource)GetValue(ImageOutProperty); }
            set { SetValue(ImageOutProperty, value); }
        }
        public int CornerRadius {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public Thickness FontMargin {
            get { return (Thickness)GetValue(FontMarginProperty); }
            set { SetValue(FontMarginProperty, value); }
        }

        public Thickness IconMargin {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        public ImageSource ImageOver {

            get { return (ImageSource)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        public ImageSource IconImage {

            get { return (ImageSource)GetValue(IconImageProperty); }
            set { SetValue(IconImageProperty, value); }
        }

        public ImageSource ImageFocus {

            get { return (ImageSource)GetValue(ImageFocusProperty); }
            set { SetValue(ImageFocusProperty, value); }
        }
        public Stretch BackImageStretch {

            get { return (Stretch)GetValue(BackImageStretchProperty); }
            set { SetValue(BackImageStretchProperty, value); }
        }

        public Orientation Orientation {

            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public Brush PressedForeground {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
    }
}
