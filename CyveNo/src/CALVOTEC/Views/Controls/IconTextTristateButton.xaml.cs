/*
 * A Button subclass, not a toggle, so it has no IsChecked state; its code-behind loads its markup
 * and registers eleven dependency properties. Each property is reached through a wrapper that only
 * calls GetValue or SetValue. Beyond a plain Button it adds five image slots, including
 * ImagePress, plus corner, margin, stretch, orientation and pressed-foreground settings. No
 * property validates, coerces or reacts to changes, so every value is stored as given and shows up
 * only where the markup binds it. Unset images stay null, CornerRadius and the margins stay zero,
 * and the other three start at Fill, Horizontal and white.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// IconTextTristateButton.xaml 的交互逻辑
    /// </summary>
    public partial class IconTextTristateButton : Button
    {
        /// <summary>
        /// Loads IconTextTristateButton.xaml into this instance; none of the markup-defined content
        /// exists until this call returns.
        /// </summary>
        public IconTextTristateButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each field is registered with this class as owner, so the same property names can be
        /// registered by other controls without a clash. Registering a name twice for this class
        /// would throw during static initialization.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty = DependencyProperty.Register(
            "ImageOut",
            typeof(ImageSource),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageOverProperty = DependencyProperty.Register(
            "ImageOver",
            typeof(ImageSource),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// Declared as int, so a XAML value must parse as a single integer; a per-corner list such
        /// as 2,2,0,0 fails to parse.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(int),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(int)));

        public static readonly DependencyProperty FontMarginProperty = DependencyProperty.Register(
            "FontMargin",
            typeof(Thickness),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register(
            "IconMargin",
            typeof(Thickness),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register(
            "IconImage",
            typeof(ImageSource),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty ImageFocusProperty = DependencyProperty.Register(
            "ImageFocus",
            typeof(ImageSource),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// ImagePress starts as null like the other image slots, so an Image bound to it shows
        /// nothing until a source is assigned.
        /// </summary>
        public static readonly DependencyProperty ImagePressProperty = DependencyProperty.Register(
            "ImagePress",
            typeof(ImageSource),
            typeof(IconTextTristateButton),
            new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty BackImageStretchProperty = DependencyProperty.Register(
            "BackImageStretch",
            typeof(Stretch),
            typeof(IconTextTristateButton),
            new PropertyMetadata(Stretch.Fill));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(IconTextTristateButton),
            new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// The default is the frozen Brushes.White instance, shared by all buttons that leave this
        /// property unset.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register(
            "PressedForeground",
            typeof(Brush),
            typeof(IconTextTristateButton),
            new PropertyMetadata(Brushes.White));

        /// <summary>
        /// Bindings and XAML assignments go straight to the property system and skip these get and
        /// set bodies, so logic placed in them would run only for direct C# access.
        /// </summary>
        public ImageSource ImageOut
        {
            get { return (ImageSource)GetValue(ImageOutProperty); }
            set { SetValue(ImageOutProperty, value); }
        }

        public ImageSource ImageOver
        {
            get { return (ImageSource)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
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

        public ImageSource ImagePress
        {
            get { return (ImageSource)GetValue(ImagePressProperty); }
            set { SetValue(ImagePressProperty, value); }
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
