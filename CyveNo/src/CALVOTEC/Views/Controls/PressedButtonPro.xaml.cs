/*
 * A ToggleButton subclass that loads its markup and registers ten dependency properties, each with
 * a wrapper limited to GetValue and SetValue. It holds four image slots (out, over, icon, focus)
 * and settings for corner radius, text and icon margins, background stretch, orientation and
 * pressed foreground. Nothing validates, coerces or watches these values, so they are stored
 * unchanged and only the markup bindings give them an effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// PressedButtonPro.xaml 的交互逻辑
    /// </summary>
    public partial class PressedButtonPro : ToggleButton
    {
        /// <summary>
        /// Loads PressedButtonPro.xaml into the instance; without this call the markup-declared
        /// elements and bindings never exist.
        /// </summary>
        public PressedButtonPro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registration uses this class as owner type. A second Register call with the same name
        /// for this class would throw during type initialization and make the control unusable.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty = DependencyProperty.Register(
            "ImageOut",
            typeof(ImageSource),
            typeof(PressedButtonPro),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageOverProperty = DependencyProperty.Register(
            "ImageOver",
            typeof(ImageSource),
            typeof(PressedButtonPro),
            new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// Stored as int with a default of 0; XAML accepts one integer here, not a per-corner list
        /// such as 4,4,0,0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(int),
            typeof(PressedButtonPro),
            new PropertyMetadata(default(int)));

        public static readonly DependencyProperty FontMarginProperty = DependencyProperty.Register(
            "FontMargin",
            typeof(Thickness),
            typeof(PressedButtonPro),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register(
            "IconMargin",
            typeof(Thickness),
            typeof(PressedButtonPro),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register(
            "IconImage",
            typeof(ImageSource),
            typeof(PressedButtonPro),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageFocusProperty = DependencyProperty.Register(
            "ImageFocus",
            typeof(ImageSource),
            typeof(PressedButtonPro),
            new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// Only this property, Orientation and PressedForeground have non-trivial defaults (Fill,
        /// Horizontal and white); every other property starts at null or zero.
        /// </summary>
        public static readonly DependencyProperty BackImageStretchProperty = DependencyProperty.Register(
            "BackImageStretch",
            typeof(Stretch),
            typeof(PressedButtonPro),
            new PropertyMetadata(Stretch.Fill));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(PressedButtonPro),
            new PropertyMetadata(Orientation.Horizontal));

        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register(
            "PressedForeground",
            typeof(Brush),
            typeof(PressedButtonPro),
            new PropertyMetadata(Brushes.White));

        /// <summary>
        /// Property-system callers such as bindings, styles and the XAML loader bypass these
        /// accessors, so anything added to them runs only on direct C# access.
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

        /// <summary>
        /// The int cast holds because SetValue rejects any value that is not of the registered int
        /// type.
        /// </summary>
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

        /// <summary>
        /// Until a local or style value is set, this reads back the white default.
        /// </summary>
        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
    }
}
