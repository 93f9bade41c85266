/*
 * Extends the WPF Button with dependency properties that its markup and styles can bind to:
 * separate images for normal, hover and focus, an icon with its own margin, a text margin, corner
 * radius, background stretch, orientation, and normal and pressed text brushes. Each property is
 * registered once in a static field and exposed through a wrapper, so XAML, styles, bindings and
 * code can all set it. The constructor loads the companion markup; the class holds no other state
 * or logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// IconButton.xaml 的交互逻辑
    /// </summary>
    public partial class IconButton : Button
    {
        /// <summary>
        /// The name string given to Register must match the wrapper property name, because XAML and
        /// bindings find the property by that string. Registering the same name twice for one owner
        /// type throws when the type is first initialised. The default is null until a style or a
        /// caller supplies an image.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty =
            DependencyProperty.Register("ImageOut", typeof(ImageSource ), typeof(IconButton), new PropertyMetadata(null));
        public static readonly DependencyProperty ImageOverProperty =
            DependencyProperty.Register("ImageOver", typeof(ImageSource), typeof(IconButton), new PropertyMetadata(null));
        /// <summary>
        /// 圆角
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(int), typeof(IconButton), new PropertyMetadata(0));
        /// <summary>
        /// 文字边距
        /// </summary>
        public static readonly DependencyProperty FontMarginProperty =
            DependencyProperty.Register("FontMargin", typeof(Thickness), typeof(IconButton), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 图标边距
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(IconButton), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 图标图片
        /// </summary>
        public static readonly DependencyProperty IconImageProperty =
            DependencyProperty.Register("IconImage", typeof(ImageSource), typeof(IconButton), new PropertyMetadata(null));
        /// <summary>
        /// 选中焦点图片
        /// </summary>
        public static readonly DependencyProperty ImageFocusProperty =
            DependencyProperty.Register("ImageFocus", typeof(ImageSource), typeof(IconButton), new PropertyMetadata(null));
        /// <summary>
        /// 背景图片平铺样式
        /// </summary>
        public static readonly DependencyProperty BackImageStretchProperty =
            DependencyProperty.Register("BackImageStretch", typeof(Stretch), typeof(IconButton), new PropertyMetadata(Stretch.Fill));
        /// <summary>
        /// 排列方向
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(IconButton), new PropertyMetadata(Orientation.Horizontal));

        public static readonly DependencyProperty PressedForegroundProperty=
            DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(IconButton), new PropertyMetadata(Brushes.White));
        /// <summary>
        /// Registers a second property named Foreground, owned by IconButton, and the wrapper below
        /// hides the Foreground inherited from Control. Code that uses Control.ForegroundProperty,
        /// or holds the button as a Control, reaches the inherited value and not this one. The
        /// default is the shared Brushes.White, which is frozen and cannot be modified.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.Register("Foreground", typeof(Brush), typeof(IconButton), new PropertyMetadata(Brushes.White));
        /// <summary>
        /// Like every wrapper here, it only forwards to GetValue and SetValue. WPF sets values from
        /// XAML and bindings through the dependency property directly, so logic added to a setter
        /// would not run for them.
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

        /// <summary>
        /// Typed as int, so the getter's cast expects an int, and SetValue with a value of another
        /// type, such as a double, throws.
        /// </summary>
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
            set { SetValue(ImageFocusProperty, value); }
            get { return (ImageSource)GetValue(ImageFocusProperty); }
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
        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }
        /// <summary>
        /// InitializeComponent loads the markup half of this partial class, so code that depends on
        /// what the markup sets must come after this call.
        /// </summary>
        public IconButton()
        {
            InitializeComponent();
        }
    }
}
