/*
 * A ToggleButton subclass whose code-behind loads its markup and registers fourteen dependency
 * properties, each with a plain GetValue/SetValue wrapper. Eight of them are image slots: the out,
 * over, icon and focus set, plus four more named after the normal, hover, checked and
 * checked-hover states. None has a change callback, coercion or validation, so values are stored
 * as given and matter only where the markup binds them. Every image defaults to null, CornerRadius
 * and both margins to zero, and the remaining three to Fill, Horizontal and white.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// PressedButtonEx.xaml 的交互逻辑
    /// </summary>
    public partial class PressedButtonEx : ToggleButton
    {
        /// <summary>
        /// Builds the content declared in PressedButtonEx.xaml; any binding in that markup to the
        /// properties below starts working only after this call.
        /// </summary>
        public PressedButtonEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static initializers register these in declaration order before the first instance is
        /// created. A duplicate name for this owner type would throw at that point and keep the
        /// class from loading.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty = DependencyProperty.Register(
            "ImageOut",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageOverProperty = DependencyProperty.Register(
            "ImageOver",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// Typed int, so XAML parses it as one integer such as 6; a four-corner value like 6,6,0,0
        /// is rejected by the parser.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(int),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(int)));

        public static readonly DependencyProperty FontMarginProperty = DependencyProperty.Register(
            "FontMargin",
            typeof(Thickness),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register(
            "IconMargin",
            typeof(Thickness),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register(
            "IconImage",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageFocusProperty = DependencyProperty.Register(
            "ImageFocus",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// The four state images are independent properties with no fallback between them. If
        /// ImageCheckedHover is left unset, its value stays null rather than taking ImageChecked's.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty = DependencyProperty.Register(
            "ImageNormal",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageHoverProperty = DependencyProperty.Register(
            "ImageHover",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageCheckedProperty = DependencyProperty.Register(
            "ImageChecked",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageCheckedHoverProperty = DependencyProperty.Register(
            "ImageCheckedHover",
            typeof(ImageSource),
            typeof(PressedButtonEx),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty BackImageStretchProperty = DependencyProperty.Register(
            "BackImageStretch",
            typeof(Stretch),
            typeof(PressedButtonEx),
            new PropertyMetadata(Stretch.Fill));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(PressedButtonEx),
            new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// Brushes.White is frozen, so this single default object can be shared by every instance.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register(
            "PressedForeground",
            typeof(Brush),
            typeof(PressedButtonEx),
            new PropertyMetadata(Brushes.White));

        /// <summary>
        /// Bindings, styles and the XAML loader go through the property system and bypass these
        /// accessors, so anything added here runs only on direct C# access.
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

        public ImageSource ImageNormal
        {
            get { return (ImageSource)GetValue(ImageNormalProperty); }
            set { SetValue(ImageNormalProperty, value); }

        }

        public ImageSource ImageHover
        {
            get { return (ImageSource)GetValue(ImageHoverProperty); }
            set { SetValue(ImageHoverProperty, value); }
        }

        public ImageSource ImageChecked
        {
            get { return (ImageSource)GetValue(ImageCheckedProperty); }
            set { SetValue(ImageCheckedProperty, value); }
        }

        /// <summary>
        /// A value assigned here in code is a local value, and it outranks any style setter or
        /// trigger for the same property.
        /// </summary>
        public ImageSource ImageCheckedHover
        {
            get { return (ImageSource)GetValue(ImageCheckedHoverProperty); }
            set { SetValue(ImageCheckedHoverProperty, value); }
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
        /// Unless a value is set, this returns the shared white default; assigning a brush replaces
        /// that reference for this button only.
        /// </summary>
        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
    }
}
