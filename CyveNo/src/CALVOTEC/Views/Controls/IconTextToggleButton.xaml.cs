/*
 * A ToggleButton subclass whose code-behind does two things: load its markup and register ten
 * dependency properties. Each property is exposed through a CLR wrapper that only reads and writes
 * via GetValue and SetValue. No property has a change callback, coercion or validation, so values
 * from XAML, styles or bindings are stored exactly as given and affect rendering only through what
 * the markup binds to them. Defaults are null for the four images, zero for CornerRadius and both
 * margins, Fill for the stretch, Horizontal for the orientation and white for the pressed
 * foreground.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// IconTextToggleButton.xaml 的交互逻辑
    /// </summary>
    public partial class IconTextToggleButton : ToggleButton
    {
        /// <summary>
        /// InitializeComponent builds the elements declared in IconTextToggleButton.xaml; without
        /// it none of that markup is applied to the instance.
        /// </summary>
        public IconTextToggleButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static fields are initialized once, top to bottom, before the first instance exists.
        /// Register throws on a second registration of the same name for this owner type, so any
        /// added property needs a fresh name.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty = DependencyProperty.Register(
            "ImageOut",
            typeof(ImageSource),
            typeof(IconTextToggleButton),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageOverProperty = DependencyProperty.Register(
            "ImageOver",
            typeof(ImageSource),
            typeof(IconTextToggleButton),
            new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// Typed int, not the CornerRadius struct, so XAML accepts a single number such as 4 but
        /// rejects a four-part value like 4,4,0,0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(int),
            typeof(IconTextToggleButton),
            new PropertyMetadata(default(int)));

        public static readonly DependencyProperty FontMarginProperty = DependencyProperty.Register(
            "FontMargin",
            typeof(Thickness),
            typeof(IconTextToggleButton),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register(
            "IconMargin",
            typeof(Thickness),
            typeof(IconTextToggleButton),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register(
            "IconImage",
            typeof(ImageSource),
            typeof(IconTextToggleButton),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageFocusProperty = DependencyProperty.Register(
            "ImageFocus",
            typeof(ImageSource),
            typeof(IconTextToggleButton),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty BackImageStretchProperty = DependencyProperty.Register(
            "BackImageStretch",
            typeof(Stretch),
            typeof(IconTextToggleButton),
            new PropertyMetadata(Stretch.Fill));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(IconTextToggleButton),
            new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// Brushes.White is frozen, so this one default brush can be shared by every instance
        /// without any of them changing it for the others.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register(
            "PressedForeground",
            typeof(Brush),
            typeof(IconTextToggleButton),
            new PropertyMetadata(Brushes.White));

        /// <summary>
        /// XAML, styles and bindings set the value through the property system and bypass these
        /// accessors, so code added to a setter would not run on those paths.
        /// </summary>
        public ImageSource ImageOut
        {
            get { return (ImageSource)GetValue(ImageOutProperty); }
            set { SetValue(ImageOutProperty , value); }
        }

        public ImageSource ImageOver
        {
            get { return (ImageSource)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty , value); }
        }

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty , value); }
        }

        public Thickness FontMargin
        {
            get { return (Thickness)GetValue(FontMarginProperty); }
            set { SetValue(FontMarginProperty, value); }
        }
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }
        public ImageSource IconImage
        {
            get { return (ImageSource)GetValue(IconImageProperty); }
            set { SetValue(IconImageProperty, value); }
        }

        public ImageSource ImageFocus
        {
            get { return (ImageSource)GetValue(ImageFocusProperty); }
            set { SetValue(ImageFocusProperty, value); }

        }

        public Stretch BackImageStretch
        {
            get { return (Stretch)GetValue(BackImageStretchProperty); }
            set { SetValue(BackImageStretchProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
    }
}
