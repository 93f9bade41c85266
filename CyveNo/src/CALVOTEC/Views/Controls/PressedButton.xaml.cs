/*
 * A ToggleButton that exposes its styling values as dependency properties: images for the out,
 * over and focus states, an icon image and its margin, a text margin, a corner radius, how the
 * background image stretches, an orientation and a foreground for the pressed state. Its code only
 * declares these values; how they are drawn is decided by the markup loaded through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    public partial class PressedButton : ToggleButton
    {
        public PressedButton()
        {
            // Loads the markup half of this partial class, which builds the control's content.
            InitializeComponent();
        }

        #region property

        public static readonly DependencyProperty ImageOutProperty =
    DependencyProperty.Register("ImageOut", typeof(ImageSource), typeof(PressedButton),
    new PropertyMetadata(null));

        /// <summary>
        /// The wrapper only calls GetValue and SetValue. WPF bindings, styles and XAML set the
        /// property directly, so any logic added to this setter would not run for them.
        /// </summary>
        public ImageSource ImageOut {
            get { return (ImageSource)GetValue(ImageOutProperty); }
            set { SetValue(ImageOutProperty, value); }
        }

        public static readonly DependencyProperty ImageOverProperty =
    DependencyProperty.Register("ImageOver", typeof(ImageSource), typeof(PressedButton),
    new PropertyMetadata(null));

        public ImageSource ImageOver {
            get { return (ImageSource)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        /// <summary>
        /// Registered as int rather than the WPF CornerRadius struct, so it holds a single value
        /// for all corners; the default is 0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
    DependencyProperty.Register("CornerRadius", typeof(int), typeof(PressedButton),
    new PropertyMetadata(default(int)));

        public int CornerRadius {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// FontMargin and IconMargin both default to a zero Thickness, so text and icon get no
        /// offset unless one is set.
        /// </summary>
        public static readonly DependencyProperty FontMarginProperty =
    DependencyProperty.Register("FontMargin", typeof(Thickness), typeof(PressedButton),
    new PropertyMetadata(default(Thickness)));

        public Thickness FontMargin {
            get { return (Thickness)GetValue(FontMarginProperty); }
            set { SetValue(FontMarginProperty, value); }
        }

        public static readonly DependencyProperty IconMarginProperty =
    DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(PressedButton),
    new PropertyMetadata(default(Thickness)));

        public Thickness IconMargin {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }
        public static readonly DependencyProperty IconImageProperty =
    DependencyProperty.Register("IconImage", typeof(ImageSource), typeof(PressedButton),
    new PropertyMetadata(null));

        public ImageSource IconImage {
            get { return (ImageSource)GetValue(IconImageProperty); }
            set { SetValue(IconImageProperty, value); }
        }

        public static readonly DependencyProperty ImageFocusProperty =
    DependencyProperty.Register("ImageFocus", typeof(ImageSource), typeof(PressedButton),
    new PropertyMetadata(null));

        public ImageSource ImageFocus {
            get { return (ImageSource)GetValue(ImageFocusProperty); }
            set { SetValue(ImageFocusProperty, value); }
        }

        /// <summary>
        /// Defaults to Stretch.Fill, which fills the area without keeping the image's aspect ratio.
        /// </summary>
        public static readonly DependencyProperty BackImageStretchProperty =
    DependencyProperty.Register("BackImageStretch", typeof(Stretch), typeof(PressedButton),
    new PropertyMetadata(Stretch.Fill));

        public Stretch BackImageStretch {
            get { return (Stretch)GetValue(BackImageStretchProperty); }
            set { SetValue(BackImageStretchProperty, value); }
        }

        /// <summary>
        /// ToggleButton has no Orientation of its own, so this property is new to the control; it
        /// defaults to Horizontal.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
    DependencyProperty.Register("Orientation", typeof(Orientation), typeof(PressedButton),
    new PropertyMetadata(Orientation.Horizontal));

        public Orientation Orientation {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Defaults to white when no brush is set.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(PressedButton), new PropertyMetadata(Brushes.White));

        public Brush PressedForeground {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
        #endregion
    }
}
